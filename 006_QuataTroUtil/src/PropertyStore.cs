/*
 * Stores key/value pairs for IPropertyStore in a singly linked list of PropertyNode entries
 * starting at m_PropertyHead, and compares keys with Equals. The indexer getter, TryGetValue and
 * ContainsKey all use FindKey's linear scan. The indexer setter either overwrites an existing
 * node's value or pushes a new node onto the front, so each key appears at most once. Remove
 * unlinks the matching node. Every lookup walks the list, so its cost grows with the number of
 * keys.
 */
using System;
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Util
{
    public class PropertyStore<TKey, TValue> : IPropertyStore<TKey, TValue>
    {
        /// <summary>
        /// First node of the list, or null when the store is empty; the most recently added key
        /// sits here.
        /// </summary>
        PropertyNode<TKey, TValue> m_PropertyHead;

        public PropertyStore()
        {
        }

        // Find's the node according to the key, returns true if the key is found.
        // If getValue is true, the method sets value according to the node at that key (if found).
        private bool FindKey(TKey key, bool getValue, out TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            // value must be assigned because it is an out parameter, so a caller that gets false
            // sees default(TValue).
            value = default(TValue);

            for (PropertyNode<TKey, TValue> node = m_PropertyHead; node != null; node = node.Next)
            {
                if (node.Key.Equals(key))
                {
                    // ContainsKey passes false, because it only needs to know whether the key is
                    // present.
                    if (getValue)
                        value = node.Value;

                    return true;
                }
            }
            return false;
        }

        // Properties

        TValue IPropertyStore<TKey, TValue>.this[TKey key]
        {
            get
            {
                TValue value;
                // Unlike TryGetValue, a missing key is an exception here rather than a false
                // result.
                if (!FindKey(key, true, out value))
                {
                    throw new KeyNotFoundException();
                }
                return value;
            }
            set
            {
                if (key == null)
                {
                    throw new ArgumentNullException();
                }

                // Overwriting in place keeps keys unique, so a key set twice still has one node.
                for (PropertyNode<TKey, TValue> node = m_PropertyHead; node != null; node = node.Next)
                {
                    if (node.Key.Equals(key))
                    {
                        node.Value = value;
                        return;
                    }
                }
                // Add new node to front of list
                PropertyNode<TKey, TValue> newNode = new PropertyNode<TKey, TValue>();
                newNode.Key = key;
                newNode.Value = value;
                // Prepending takes constant time; for example, setting A and then B leaves the
                // list as B -> A.
                newNode.Next = m_PropertyHead;
                m_PropertyHead = newNode;
            }
        }

        // Methods
        bool IPropertyStore<TKey, TValue>.TryGetValue(TKey key, out TValue value)
        {
            return FindKey(key, true, out value);
        }

        bool IPropertyStore<TKey, TValue>.ContainsKey(TKey key)
        {
            TValue value;
            return FindKey(key, false, out value);
        }

        void IPropertyStore<TKey, TValue>.Remove(TKey key)
        {
            if (m_PropertyHead == null)
            {
                return;
            }

            // The head has no predecessor, so it is unlinked by moving m_PropertyHead forward.
            if (m_PropertyHead.Key.Equals(key))
            {
                m_PropertyHead = m_PropertyHead.Next;
                return;
            }

            PropertyNode<TKey, TValue> previousNode = m_PropertyHead;
            // previousNode trails node by one so that a match can be bypassed; a missing key
            // leaves the list unchanged.
            for (PropertyNode<TKey, TValue> node = m_PropertyHead.Next; node != null; node = node.Next)
            {
                if (node.Key.Equals(key))
                {
                    previousNode.Next = node.Next;
                    return;
                }
                previousNode = node;
            }
        }

        // This class uses a singly linked list to store the properties
        private class PropertyNode<TNodeKey, TNodeValue>
        {
            internal TNodeKey Key;
            internal PropertyNode<TNodeKey, TNodeValue> Next;
            internal TNodeValue Value;
        }
    }
}
