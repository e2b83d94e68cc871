/*
 * Gives typed wrappers over the non-generic CollectionBase and DictionaryBase: a list of doubles,
 * plus hashtable maps from string to int, string to object and int to IReasonCode. Each member
 * boxes or casts between its typed signature and the object-based inner storage. DoubleCollection
 * adds its own enumerator so foreach yields double directly.
 */
using System;
using System.Collections;

namespace QuataTro.Util
{
    /// <summary>
    /// Each double is stored boxed in CollectionBase's inner list. A non-double value added through
    /// the untyped IList interface is not rejected here, and it later makes the indexer and
    /// enumerator throw InvalidCastException.
    /// </summary>
    public class DoubleCollection : CollectionBase
    {
        public DoubleCollection()
        {
        }

        public DoubleCollection(double[] items)
            : base()
        {
            // Appends the values in array order; a null array makes the foreach throw
            // NullReferenceException.
            this.AddRange(items);
        }

        public DoubleCollection(DoubleCollection items)
            : base()
        {
            // Walks the source through its typed Enumerator and boxes each value again, so both
            // collections hold equal values in the same order.
            this.AddRange(items);
        }

        public virtual void AddRange(double[] items)
        {
            foreach (double i in items)
            {
                double d = (double)i;
                List.Add(d);
            }
        }

        public virtual void AddRange(DoubleCollection items)
        {
            foreach (double i in items)
            {
                double d = (double)i;
                List.Add(d);
            }
        }

        public virtual int Add(double value)
        {
            return List.Add(value);
        }

        public virtual bool Contains(double value)
        {
            // Matches by value equality on the boxed double, so a 1.0 added earlier is found by
            // Contains(1.0); IndexOf returns -1 when the value is absent.
            return List.Contains(value);
        }

        public virtual int IndexOf(double value)
        {
            return List.IndexOf(value);
        }

        public virtual void Insert(int index, double value)
        {
            List.Insert(index, value);
        }

        public virtual double this[int index]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException before the unboxing
            // cast runs.
            get { return (double)List[index]; }
            set { List[index] = value; }
        }

        public virtual void Remove(double value)
        {
            // Removes only the first equal value; when none matches, CollectionBase throws
            // ArgumentException.
            List.Remove(value);
        }

        public void CopyTo(double[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public double[] ToArray()
        {
            // Sizes the array to Count and fills it from index 0, giving a snapshot that later
            // changes to the collection do not affect.
            double[] items = new double[this.Count];
            this.CopyTo(items, 0);
            return items;
        }

        //Enumerator
        public virtual Enumerator GetEnumerator()
        {
            // Hides CollectionBase.GetEnumerator, so foreach over a DoubleCollection variable
            // binds to this typed enumerator.
            return new Enumerator(this);
        }

        public class Enumerator : IEnumerator
        {
            private IEnumerator wrapped;

            public Enumerator(DoubleCollection collection)
            {
                // Casts to CollectionBase so the call reaches the base list enumerator rather than
                // this class's GetEnumerator, which would build another Enumerator and recurse.
                this.wrapped = ((CollectionBase)collection).GetEnumerator();
            }

            public double Current
            {
                get { return (double)(wrapped.Current); }
            }

            object IEnumerator.Current
            {
                get { return (double)(wrapped.Current); }
            }

            public bool MoveNext()
            {
                return wrapped.MoveNext();
            }

            public void Reset()
            {
                wrapped.Reset();
            }
        }
    }

    public class StringToIntAssociation : DictionaryBase
    {
        public StringToIntAssociation()
        {
        }

        public virtual int this[string key]
        {
            // A missing key gives null from the hashtable, and unboxing null to int throws
            // NullReferenceException, so check ContainsKey first; the setter adds the key or
            // overwrites its value.
            get { return (int)Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        public virtual void Add(string key, int value)
        {
            // Throws ArgumentException when the key already exists, unlike the indexer setter,
            // which replaces the value.
            Dictionary.Add(key, value);
        }

        public virtual bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsKey(string key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsValue(int value)
        {
            // Scans every value linearly and compares ints by value, so the cost grows with Count.
            foreach (int _value in Dictionary.Values)
            {
                if (_value == value)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        public virtual ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public virtual ICollection Values
        {
            get { return Dictionary.Values; }
        }
    }

    public class StringToObjectAssociation:DictionaryBase
    {
        public StringToObjectAssociation()
        {
        }

        public virtual object this[string key]
        {
            get { return Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        public virtual void Add(string key, object value)
        {
            Dictionary.Add(key, value);
        }

        public virtual bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsKey(string key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsValue(object value)
        {
            foreach (object _value in Dictionary.Values)
            {
                // == on object compares references, so a separately boxed equal value, such as
                // another boxed 5, is not found.
                if (_value == value)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        public virtual ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public virtual ICollection Values
        {
            get { return Dictionary.Values; }
        }
    }

    public class IntToIReasonCodeAssociation : DictionaryBase
    {
        public IntToIReasonCodeAssociation()
        {
        }

        public virtual QuataTro.Automation.IReasonCode this[int key]
        {
            get { return (QuataTro.Automation.IReasonCode)Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        public virtual void Add(int key, QuataTro.Automation.IReasonCode value)
        {
            Dictionary.Add(key, value);
        }

        public virtual bool Contains(int key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsKey(int key)
        {
            return Dictionary.Contains(key);
        }

        public virtual bool ContainsValue(QuataTro.Automation.IReasonCode value)
        {
            foreach (QuataTro.Automation.IReasonCode _value in Dictionary.Values)
            {
                // == on an interface type compares references, so only the very instance that was
                // stored matches.
                if (_value == value)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Remove(int key)
        {
            Dictionary.Remove(key);
        }

        public virtual ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public virtual ICollection Values
        {
            get { return Dictionary.Values; }
        }
    }
}
