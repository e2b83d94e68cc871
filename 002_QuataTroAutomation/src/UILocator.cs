using System;
using System.Collections.Specialized;

namespace QuataTro.Automation
{
    /// <summary>
    /// UILocator - Provides a (relatively) unique identification for live client objects
    /// Consists of five elements - the IdType ("ProgramVar") the scope ("System") the type of object
    /// ("Process"), the name of the object("mescon"), and specific instance of the object ("mcpact").
    /// You can access each element via the index property.
    ///
    /// This class is used when handling a selection in the UI.  It contains more specific information about which one
    /// of the many things the given locator may be referring to.  This distinction is chiefly necessary for DataViews
    /// and Machine Applications Sub-Form views, where the Locator can point at an entire block, but the UILocator tells
    /// the Sub-Form which of the block's variables is really being affected.
    /// 
    /// </summary>
    public class UILocator : StringCollection
    {
        private string m_ShortText;
        private string m_FullText;
        private string m_Hint;

        #region Public Properties

        /// <summary>
        /// Hint - is an optional DataBlock "name" hint that speeds up location of the block
        /// that accompanies the ID (Useful when a Location includes an array or collection)
        /// </summary>
        public string Hint
        {
            // ToString reads Hint.Length, so Hint must not be set to null; the constructors start
            // it as an empty string.
            get { return m_Hint; }
            set { m_Hint = value; }
        }
        #endregion Properties

        public static bool IsEqual(string id1, string id2)
        {
            return String.Compare(id1, id2, true) == 0;
        }

        #region Constructors

        /// <summary>
        /// Constructor without params
        /// </summary>
        public UILocator()
            : base()
        {
            m_ShortText = "";
            m_FullText = "";
            m_Hint = "";
        }

        /// <summary>
        /// Loading Constructor with a locator string that has hierarchy of ids seperated
        /// by """, and objects separated by "|", where each object is described as ("Type:Name").
        /// E.g.: @"mescon.mcap:MotorContol|mpacti.mean:MotionAxis|setaccel:StepsPerTenMs".
        /// </summary>
        /// <param name="locstring">UILocator string to initialize the object from.</param>
        public UILocator(string locstring)
            : base()
        {
            m_ShortText = "";
            m_FullText = "";
            m_Hint = "";

            // Check for a Hint
            int hintStart = locstring.IndexOf("(");
            int hintEnd = locstring.IndexOf(")");
            // Uses the first '(' and the first ')' with a non-empty hint between them; anything
            // after ')' is dropped. "a;b(h)x" gives elements "a" and "b" with hint "h".
            if ((hintStart > 0)
                && (hintEnd > (hintStart + 1)))
            {
                // It looks like the string has a hint in it
                m_Hint = locstring.Substring(hintStart + 1, hintEnd - hintStart - 1);
                locstring = locstring.Substring(0, hintStart);
            }

            // split the string into locstring elements
            char[] delim = new char[] { ';' };
            // Elements here are separated by ';', not the '|' used by Locator.
            string[] splitLocString = locstring.Split(delim);

            // add each element of the string to the StringCollection
            foreach (string identifier in splitLocString)
            {
                Add(identifier);
            }
        }

        #endregion Constructors

        public string ShortText
        {
            get { return m_ShortText; }
            set { this.m_ShortText = value; }
        }

        public string FullText
        {
            get { return m_FullText; }
            set { this.m_FullText = value; }
        }

        /// <summary>
        /// Add a slash delimited identifier to the locator.
        /// </summary>
        /// <param name="id">UILocator identification string.</param>
        public UILocator Add(string id)
        {
            base.Add(id);
            return this;
        }

        public override string ToString()
        {
            return ToString(0);
        }

        public string ToString(int index)
        {
            string retval = "";

            for (int i = index; i < Count; i++)
            {
                if (i > index)
                    retval += ';';
                retval += this[i];
            }

            // The hint is written back in parentheses, so the output parses again with the string
            // constructor.
            if (Hint.Length > 0)
            {
                retval = retval + "(" + Hint + ")";
            }

            return retval;
        }

        /// <summary>
        /// Abbreviates against a reference prefix: with elements "a", "b", "c" and a reference
        /// "a|b", the result is "..\c". Elements compare case-insensitively, and without a full
        /// prefix match the whole text is returned.
        /// </summary>
        public string ToString(Locator reference)
        {
            if (Count < reference.Count) return ToString();
            int i;
            for (i = 0; i < reference.Count; ++i)
                if (!Locator.IsEqual(this[i], reference[i]))
                    break;
            if (i < reference.Count)
                return ToString();
            else
                return "..\\" + ToString(i);
        }

        /// <summary>
        /// Builds a Locator from '|'-separated text, not a UILocator.
        /// </summary>
        public static Locator Parse(string locstring)
        {
            return new Locator(locstring);
        }

        public static bool operator ==(UILocator loc1, UILocator loc2)
        {
            if (ReferenceEquals(loc1, null) && ReferenceEquals(loc2, null))
                return true;
            if (ReferenceEquals(loc1, null) || ReferenceEquals(loc2, null))
                return false;
            // Unlike Locator, elements compare case-sensitively and the hint must match too.
            // ShortText and FullText are ignored.
            if (loc1.Count != loc2.Count)
                return false;
            for (int i = 0; i < loc1.Count; ++i)
                if (loc1[i] != loc2[i])
                    return false;
            if (loc1.Hint != loc2.Hint)
                return false;
            return true;
        }

        public static bool operator !=(UILocator loc1, UILocator loc2)
        {
            return !(loc1 == loc2);
        }

        public override bool Equals(object o)
        {
            // Requires the exact runtime type, so a derived instance never equals a plain
            // UILocator.
            if (o == null || o.GetType() != this.GetType())
                return false;
            else
                return (this == (UILocator)o) ? true : false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Count;
                foreach (string s in this)
                    hash = hash * 31 + (s == null ? 0 : s.GetHashCode());
                hash = hash * 31 + (m_Hint == null ? 0 : m_Hint.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Returns the IDs type (extracted from type:instance format)
        /// </summary>
        public string IDTypeName(int index)
        {
            // Requires a colon; an element without one throws, unlike Locator.IDTypeName, which
            // returns an empty string.
            string s = this[index];
            string type = s.Substring(0, s.IndexOf(":"));
            return type;
        }

        /// <summary>
        /// Returns the IDs instance name (extracted from type:instance format)
        /// </summary>
        public string IDInstanceName(int index)
        {
            // Without a colon the whole element is returned as the name.
            string s = this[index];
            string name = s.Substring(s.IndexOf(":") + 1);
            return name;
        }
    }
}
