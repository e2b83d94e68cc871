/*
 * Records objects renamed during an XML import. The records are kept in a shared hint dictionary
 * under the key "ObjectRenameEvents", as an ArrayList created on first use. AddToList appends one
 * event per call, and GetEvents reads the list back. When nothing has been added, GetEvents
 * returns a new empty list that is not stored in the dictionary, so items added to it are not seen
 * by later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
    public class XmlImportObjectRenameEvent
    {
        protected string m_OldName;
        protected string m_NewName;
        protected object m_Target;
        /// <summary>
        /// Starts false, since no constructor sets it; only the property changes it.
        /// </summary>
        protected bool m_KeepExistingReferences;

        public XmlImportObjectRenameEvent(string oldName, string newName, object target)
        {
            m_OldName = oldName;
            m_NewName = newName;
            m_Target = target;
        }

        /// <summary>
        /// Events are not merged: two renames of the same name add two entries.
        /// </summary>
        public static void AddToList(IDictionary contextHints, string oldName, string newName, object target)
        {
            ArrayList l;
            if (contextHints.Contains("ObjectRenameEvents"))
            {
                // The stored value is cast to ArrayList, so the key must hold that type.
                l = (ArrayList)contextHints["ObjectRenameEvents"];
            }
            else
            {
                l = new ArrayList();
                contextHints.Add("ObjectRenameEvents", l);
            }
            l.Add(new XmlImportObjectRenameEvent(oldName, newName, target));
        }

        public static ArrayList GetEvents(IDictionary contextHints)
        {
            ArrayList objrenameEvents;
            if (contextHints.Contains("ObjectRenameEvents"))
            {
                objrenameEvents = (ArrayList)contextHints["ObjectRenameEvents"];
            }
            else
            {
                objrenameEvents = new ArrayList();
            }
            return objrenameEvents;
        }

        public string OldName
        {
            get
            {
                return m_OldName;
            }
        }

        /// <summary>
        /// Unlike OldName and Target, the new name can be replaced after the event is recorded.
        /// </summary>
        public string NewName
        {
            get
            {
                return m_NewName;
            }
            set
            {
                m_NewName = value;
            }
        }

        public object Target
        {
            get
            {
                return m_Target;
            }
        }
        public bool KeepExistingReferences
        {
            set
            {
                m_KeepExistingReferences = value;
            }
            get
            {
                return m_KeepExistingReferences;
            }
        }
    }
}
