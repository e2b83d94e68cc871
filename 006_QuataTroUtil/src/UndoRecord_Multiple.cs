using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// UndoRecord_Multiple : Multiple undo record
    /// </summary>
    public class UndoRecord_Multiple : IUndoRecordMultiple
    {
        protected string m_Description;
        protected object m_UserData;

        /// <summary>
        /// Child records in the order they were applied; Undo and Redo rely on this order.
        /// </summary>
        protected ArrayList m_UndoRecords = new ArrayList();

        public UndoRecord_Multiple(string sDescription)
        {
            this.m_Description = sDescription;
        }

        // Properties
        public ArrayList UndoRecords
        {
            get { return m_UndoRecords; }
        }

        public object UserData
        {
            get { return m_UserData; }
            set { m_UserData = value; }
        }

        // IUndoRecord
        public virtual void Undo()
        {
            // Undoes on a copy in reverse, so the newest change is reverted first, and a child
            // that changes the list while undoing does not break the enumeration.
            ArrayList at = new ArrayList(m_UndoRecords);
            at.Reverse();
            foreach (QuataTro.Automation.IUndoRecord record in at)
            {
                if (record != null)
                {
                    record.Undo();
                }
            }
        }

        /// <summary>
        /// Redo replays in the original order. Unlike Undo it does not skip null entries, so a null
        /// child throws here.
        /// </summary>
        public virtual void Redo()
        {
            foreach (QuataTro.Automation.IUndoRecord record in m_UndoRecords)
            {
                record.Redo();
            }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// The strongest level among the children, by enum order. With no children it is Unknown.
        /// </summary>
        public ChangeEffectLevel ChangeLevel
        {
            get
            {
                ChangeEffectLevel level = ChangeEffectLevel.Unknown;
                foreach (IUndoRecord record in UndoRecords)
                {
                    if (record.ChangeLevel > level)
                    {
                        level = record.ChangeLevel;
                    }
                }
                return level;
            }
        }

        //GetChangesForLogging returns an array of strings that describe the change for the
        //change log.  If an empty array or null is returned, nothing is appended to the
        //change log.  I really want to make this a property but a string[] property
        //casues confusion for the code writer.
        public List<string> GetChangesForLogging()
        {
            //If the description exists, make this the first entry in the list of changes
            List<string> outstr = null;
            // Descriptions that are null, empty or whitespace add no heading line.
            if (!string.IsNullOrWhiteSpace(m_Description))
            {
                outstr = new List<string>();
                outstr.Add(m_Description);
            }

            //Iterate over all the children
            List<string> childchanges;
            foreach (IUndoRecord record in this.m_UndoRecords)
            {
                childchanges = record.GetChangesForLogging();
                // A child that returns null or an empty list adds nothing.
                if (childchanges != null && childchanges.Count > 0)
                {
                    if (outstr == null)
                    {
                        // With no heading, the first child's own list object becomes the result,
                        // and later children are added to that list. Example: no description, and
                        // children return ["a"] and ["b"]: the result is ["a", "    b"], and the
                        // first child's list now also holds the second line.
                        outstr = childchanges;
                    }
                    else
                    {
                        foreach(string ch in childchanges)
                        {
                            // Under a heading, child lines get a four-space indent.
                            outstr.Add("    " + ch);
                        }
                    }
                }
            }

            //return it
            return outstr;
        }
        // AnonymousDescription
        public string AnonymousDescription
        {
            get
            {
                // Joins the children's anonymous descriptions with "|"; no children gives "".
                StringBuilder sb = new StringBuilder();
                foreach (QuataTro.Automation.IUndoRecord record in UndoRecords)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("|");
                    }
                    sb.Append(record.AnonymousDescription);
                }
                return sb.ToString();
            }
        }
    }
}
