using System;
using System.Collections.Specialized;

namespace QuataTro.Automation
{
    /// <summary>
    /// Locator - Provides a (relatively) unique identification for live client objects
    /// </summary>
    public class Locator : StringCollection, ILocatable, IComparable
    {
        /// <summary>
        /// An empty hint counts as no hint; ToString writes it only when it is non-empty.
        /// </summary>
        private string  m_Hint;
		private string	m_DisplayText;

        #region Public Properties
        /// <summary>
        /// Hint - is an optional DataBlock "name" hint that speeds up location of the block
        /// that accompanies the ID (Useful when a Location includes an array or collection)
        /// </summary>
        public string Hint
        {
            get { return m_Hint; }
            set { m_Hint = value; }
        }

		/// <summary>
		/// Display Text - is an optional text parameter used when displaying
		/// a locator in a dialog.  A null DisplayText gives the locator
		/// text without its first element.
		/// </summary>
		public string DisplayText
		{
			// With no display text set, the first element is dropped and the hint kept, so
			// "a:B|c:D" with hint "h" shows as "c:D:h".
			get { return (m_DisplayText == null) ? ToString(1) : m_DisplayText; }
			set { m_DisplayText = value; }
		}
        #endregion Properties

        /// <summary>
        /// Case-insensitive, using the current culture.
        /// </summary>
        public static bool IsEqual(string id1, string id2)
        {
            return String.Compare(id1, id2, true) == 0;
        }

        #region Constructors
        /// <summary>
        /// Constructor without params
        /// </summary>
        public Locator()
            : base()
        {
            m_Hint = "";
        }

        /// <summary>
        /// Loading Constructor with a locator string that has hierarchy of ids seperated
        /// by """, and objects separated by "|", where each object is described as ("Type:Name").
        /// E.g.: @"mescon.mcap:MotorContol|mpacti.mean:MotionAxis|setaccel:StepsPerTenMs".
        /// </summary>
        /// <param name="locstring">Locator string to initialize the object from.</param>
        public Locator(string locstring)
        {
            m_Hint = "";

            // Check for a Hint
            int hintStart = locstring.LastIndexOf("(");
            int hintEnd = locstring.LastIndexOf(")");
            // A parenthesised hint counts only if it is non-empty, ends the string, and comes
            // after a '|' that is not the first character. "a:B|c:D(7)" gives elements "a:B" and
            // "c:D" with hint "7", while "a:B(7)" keeps the parentheses in its single element.
            if ((hintStart > 0)
                && (hintEnd > (hintStart + 1))
                && (hintEnd == (locstring.Length - 1))
                && (locstring.IndexOf('|') > 0)
                && (locstring.IndexOf('|') < hintStart))
            {
                // It looks like the string has a hint in it
                m_Hint = locstring.Substring(hintStart + 1, hintEnd - hintStart - 1);
                locstring = locstring.Substring(0, hintStart);
            }

            // split the string into locstring elements
            char[] delim = new char[] { '|' };
            string[] splitLocString = locstring.Split(delim);

            // add each element of the string to the StringCollection
            foreach (string identifier in splitLocString)
            {
                string s = identifier;
                
                // check for doubled colon
                if (s.IndexOf(':') != s.LastIndexOf(':'))
                {
                    int n = s.IndexOf(':', s.IndexOf(':') + 1);
                    m_Hint = s.Substring(n + 1);
                    s = s.Substring(0, n);
                }

                // Calls the chaining Add below. Elements are stored as given, including empty ones
                // produced by "||".
                Add(s);
            }
        }

        /// <summary>
        /// Locator copy
        /// </summary>
        /// <param name="loc">Locator to copy.</param>
        public Locator(Locator loc)
        {
            m_Hint = loc.Hint;
			// Goes through the getter, so an unset display text is frozen as the source's computed
			// text and no longer follows later changes to this copy.
			m_DisplayText = loc.DisplayText;

            for (int s = 0; s < loc.Count; s++)
                base.Add(loc[s]);
        }

        /// <summary>
        /// Locator partial copy - only some terms copied
        /// </summary>
        /// <param name="loc">Locator to copy.</param>
        /// <param name="terms">Number of terms to copy.</param>
        public Locator(Locator loc, int terms)
        {
            m_Hint = loc.Hint;
			m_DisplayText = loc.DisplayText;

            // terms must not exceed loc.Count. The display text still comes from the whole source
            // locator, not from the copied terms.
            for (int s = 0; s < terms; s++)
                base.Add(loc[s]);
        }
        #endregion Constructors

        /// <summary>
        /// Add a slash delimited identifier to the locator.
        /// </summary>
        /// <param name="id">Locator identification string.</param>
        public Locator Add(string id)
        {
            // Hides StringCollection.Add so calls can be chained; it returns this instead of the
            // new index.
            base.Add(id);
            return this;
        }

        public override string ToString()
        {
            return ToString(0);
        }

        /// <summary>
        /// Joins elements from index onward with '|' and appends ":hint". The hint is added
        /// whatever index is.
        /// </summary>
        public string ToString(int index)
        {
            System.Text.StringBuilder ss = new System.Text.StringBuilder();

            for (int i = index; i < Count; i++)
            {
                if (i > index)
                    ss.Append('|');
                ss.Append(this[i]);
            }

            if (!String.IsNullOrEmpty(m_Hint))
            {
                ss.Append(':');
                ss.Append(m_Hint);
            }

            return ss.ToString();
        }
            
        public static Locator Parse(string locstring)
        {
            return new Locator(locstring);
        }

        /// <summary>
        /// Compares two locators.  Two locators are equal only if they
        /// contain exactly the same elements, in the same order.
        /// </summary>
        /// <param name="loc1">first locator</param>
        /// <param name="loc2">second locator</param>
        /// <returns></returns>
        public static bool operator ==(Locator loc1, Locator loc2)
        {
			// Two nulls are equal and a single null is unequal. After these checks both operands
			// are non-null.
			if ((!ReferenceEquals(loc1, null) && ReferenceEquals(loc2, null)) ||
				(ReferenceEquals(loc1, null) && !ReferenceEquals(loc2, null)))
				return false;
			if (ReferenceEquals(loc1, null) && ReferenceEquals(loc2, null))
				return true;
            if (loc1.Count != loc2.Count)
                return false;
            // Elements compare case-insensitively in the invariant culture; Hint and DisplayText
            // play no part in equality.
            for (int i = 0; i < loc1.Count; ++i)
                if (String.Compare(loc1[i], loc2[i], true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    return false;
            return true;
        }

        public static bool operator !=(Locator loc1, Locator loc2)
        {
            return !(loc1 == loc2);
        }

        public override bool Equals(object o)
        {
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain Locator.
            if (o == null || o.GetType() != this.GetType())
                return false;
            else
                return (this == (Locator)o) ? true : false;
        }

        public override int GetHashCode()
        {
            int hash = Count;
            for (int i = 0; i < Count; ++i)
                hash = unchecked(hash * 31 + (this[i] == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this[i])));
            return hash;
        }

        /// <summary>
        /// Returns the IDs type (extracted from type:instance format)
        /// </summary>
		public string IDTypeName(int index)
		{
			// An element without a colon has no type part, so an empty string is returned instead
			// of throwing.
			string s = this[index];
			if (s == null)
				return string.Empty;
			else if (s == "")
				return string.Empty;
			else if (!s.Contains(":"))
				return string.Empty;
			else
				return s.Substring(0, s.IndexOf(":"));
		}

        /// <summary>
        /// Returns the IDs instance name (extracted from type:instance format)
        /// </summary>
        public string IDInstanceName(int index)
        {
            // Without a colon IndexOf gives -1, so the whole element is returned as the name.
            string s = this[index];
            string name = s.Substring(s.IndexOf(":") + 1);
            return name;
        }

		public bool Contains(Locator testLoc)
		{
			// True when this locator's elements are a leading run of testLoc's, compared
			// case-sensitively, unlike ==. An empty locator is contained by any locator.
			if (Count > testLoc.Count)
				return false;

			for (int i = 0; i < Count; ++i)
				if (this[i] != testLoc[i])
					return false;
			return true;
		}

		/// <summary>
		/// The root properties need at least one element. For an empty locator the target
		/// properties return an empty string and LocatorID returns null.
		/// </summary>
		public string RootType { get { return IDTypeName(0); } }
		public string RootName { get { return IDInstanceName(0); } }
		public string TargetType { get { return (Count == 0) ? string.Empty : IDTypeName(Count - 1); } }
		public string TargetName { get { return (Count == 0) ? string.Empty : IDInstanceName(Count - 1); } }
		public string LocatorID { get { return (Count < 1) ? null : this[Count - 1]; } }

		#region ILocatable Members

		public Locator Location
		{
			get { return this; }
		}

		public ILocatable Find(Locator loc, int index)
		{
			return null;
		}

		public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			
			return false;
		}

		public string FullName
		{
			get
			{
				// Joins instance names with '.', so
				// "mescon.mcap:MotorContol|setaccel:StepsPerTenMs" gives
				// "MotorContol.StepsPerTenMs".
				if (Count == 0)
					return string.Empty;
				System.Text.StringBuilder ss = new System.Text.StringBuilder();
				for (int i = 0; i < Count; i++)
				{
					if (i > 0)
						ss.Append('.');
					ss.Append(IDInstanceName(i));
				}
				return ss.ToString();
			}
		}

		public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			undoRecord = null;
			changeEffect = ChangeEffectLevel.None;
			return false;	// cannot replace a locator
		}
		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			Locator other = obj as Locator;
			// A null or non-Locator argument always sorts this locator after it.
			if (other == null)
				return 1;	// other does not compare (any number of other Locatables could be less than me
			// Elements compare case-sensitively with String.CompareTo, unlike ==. A shorter
			// locator that is a prefix of the other sorts first, so "a|b" comes before "a|b|c".
			for (int i = 0; i < Math.Min(Count, other.Count); ++i)
			{
				int val = this[i].CompareTo(other[i]);
				if (val != 0)
					return val;	// if unequal, return result of comparison since one is greater than the other
			}
			// if all corresponding strings equal, then length comparison determines result
			return Count.CompareTo(other.Count);
		}

		#endregion
	}
}
