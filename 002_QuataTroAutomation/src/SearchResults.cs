/*
 * Holds the unique results of a search or replace pass over ILocatable items, reporting each new
 * item and any progress text through AddEvent before the item is stored. Static helpers do string
 * matching and replacement for HowToSearch modes. They use the shared static SearchCancelled flag,
 * which every new SearchResults resets to false. An optional IErrorContext lets Errors report only
 * the errors raised since this result set was created.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
    public class SearchResults : System.Collections.CollectionBase
    {
        private int m_FoundItemCount;
        private IErrorContext m_ErrorContext;
        private int m_ErrorsAtStart;

        /// <summary>
        /// Static, so one flag is shared by every SearchResults instance and is passed by ref into
        /// SearchResultsEx.SearchString by both SearchString overloads.
        /// </summary>
        public static bool SearchCancelled;

        public SearchResults() : this(null) {}
        public SearchResults(IErrorContext errorContext)
        {
            m_ErrorContext = errorContext;
            // Records the context's error count now, so that Errors can later return only the
            // errors added during this search.
            if (m_ErrorContext != null)
                m_ErrorsAtStart = m_ErrorContext.Errors;
            AddEvent = null;
            SearchCancelled = false;
            m_FoundItemCount = 0;
        }

        /// <summary>
        /// Counts only items reported through AddEvent, so it stays zero when no handler is
        /// attached, even though items are still stored.
        /// </summary>
        public int FoundItemCount
        {
            get { return m_FoundItemCount; }
        }

        public ILocatable this[int index]
        {
            // An index at or past the end yields null instead of throwing.
            get { return (List.Count > index) ? (ILocatable)List[index] : null; }
            // The setter inserts rather than overwrites, so later items shift up one position and
            // Count grows.
            set { Insert(index, value); }
        }
        /// <summary>
        /// Adds an item to the list of results.  The item is not added if it is already in the list.
        /// When an item is added, the AddEvent (if present) is called prior to actually adding the item.
        /// This allows the caller, perhaps a dialog, to add the item to some alternate form of results.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public int Add(ILocatable location)
        {
            // Duplicates are detected with List.IndexOf, so a repeated location returns its
            // existing index and raises no event.
            int index = IndexOf(location);
            if (index >= 0)
                return index;

            // The handler runs before the item is stored, so during the event the item is not yet
            // in the list.
            if (AddEvent != null)
            {
                SearchResultsEventArgs ea = new SearchResultsEventArgs(location);
                AddEvent(this, ea);
                ++m_FoundItemCount;
            }
            return List.Add(location);

        }

        public int Add(ILocatable location, CommonBitmaps imageIndex)
        {
            int index = IndexOf(location);
            if (index >= 0)
                return index;

            if (AddEvent != null)
            {
                SearchResultsEventArgs ea = new SearchResultsEventArgs(location, imageIndex);
                AddEvent(this, ea);
                ++m_FoundItemCount;
            }
            return List.Add(location);
        }

		/// <summary>
		/// Sends a progress message rather than an item; with clear set it also resets
		/// FoundItemCount to zero. Nothing happens when no handler is attached.
		/// </summary>
		public void AddProgress(bool clear, string text)
		{
			if (AddEvent != null)
			{
                if (clear)
                    m_FoundItemCount = 0;
				SearchResultsEventArgs ea = new SearchResultsEventArgs(clear, text);
				AddEvent(this, ea);
			}
		}

        public IErrorContext ErrorContext { get { return m_ErrorContext; } }

        public int Errors
        {
            get
            {
                // Without an error context there is nothing to count, so zero is returned.
                if (m_ErrorContext == null)
                    return 0;
                else
                    return (m_ErrorContext.Errors - m_ErrorsAtStart);
            }
        }

        /// <summary>
        /// Runs after Clear empties the list, so the found count starts again at zero.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            m_FoundItemCount = 0;
        }

		public bool Contains(ILocatable location)
		{
			return List.Contains(location);
		}

        public int IndexOf(ILocatable location)
        {
            return List.IndexOf(location);
        }

        public void Insert(int index, ILocatable location)
        {
            List.Insert(index, location);
        }

        public void Remove(ILocatable location)
        {
            List.Remove(location);
        }

        public void CopyTo(ILocatable[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public event SearchResultsEventHandler AddEvent;

		static public bool SearchString(string searchText, string textToBeSearched, HowToSearch howTo, SearchOptions options)
		{
			return SearchResultsEx.SearchString(searchText, textToBeSearched, howTo, options, false, ref SearchCancelled);
		}

        /// <summary>
        /// Passes searchWhenReplacing through to SearchResultsEx; ReplaceString calls this overload
        /// with true.
        /// </summary>
        static public bool SearchString(string searchText, string textToBeSearched, HowToSearch howTo, SearchOptions options, bool searchWhenReplacing)
        {
			return SearchResultsEx.SearchString(searchText, textToBeSearched, howTo, options, searchWhenReplacing, ref SearchCancelled);
		}

        static public bool ReplaceString(string textToBeSearched, out string modifiedText, string textToBeReplaced, 
                                         string textToReplaceWith, HowToSearch howTo, SearchOptions options)
        {
            // Stays null, and false is returned, when SearchString reports no match.
            modifiedText = null;
            if (!SearchString(textToBeReplaced, textToBeSearched, howTo, options, true))
                return false;
            // ExactMatch replaces the whole text. BeginsWith keeps the tail after the prefix, so
            // "MotorAxis" with "Motor" replaced by "Drive" becomes "DriveAxis". EndsWith keeps the
            // head, so "Axis" replaced by "Shaft" gives "MotorShaft".
            if (howTo == HowToSearch.ExactMatch)
            {
                modifiedText = textToReplaceWith;
                return true;
            }
            else if (howTo == HowToSearch.BeginsWith)
                modifiedText = textToReplaceWith + textToBeSearched.Substring(textToBeReplaced.Length);
            else if (howTo == HowToSearch.EndsWith)
                modifiedText = textToBeSearched.Substring(0, textToBeSearched.Length - textToBeReplaced.Length) + textToReplaceWith;
            else
            {
                // HowToSearch values other than the five handled here throw TalbeDex.
                string srchstring = textToBeSearched;
                string repstring = textToBeReplaced;
                // Without MatchCase, both strings are upper-cased so IndexOf matches regardless of
                // case. Slices are still cut from the original text, which keeps its case.
                if ((options & SearchOptions.MatchCase) == 0)
                {
                    srchstring = textToBeSearched.ToUpper();
                    repstring = textToBeReplaced.ToUpper();
                }
                if (howTo == HowToSearch.Anywhere)
                {
                    int p = srchstring.IndexOf(repstring);
                    while (p != -1)
                    {
                        modifiedText = textToBeSearched.Substring(0, p);
                        modifiedText = modifiedText + textToReplaceWith;
                        // The next search starts just past the inserted text, so the replacement
                        // is never searched again. For example, "abab" with "b" replaced by "X"
                        // gives "aXab", searching from 2, then "aXaX".
                        int nextsearch = modifiedText.Length;
                        modifiedText = modifiedText + textToBeSearched.Substring(p + textToBeReplaced.Length);
                        textToBeSearched = modifiedText;
                        if ((options & SearchOptions.MatchCase) == 0)
                            srchstring = modifiedText.ToUpper();
                        else
                            srchstring = modifiedText;
                        // The upper-cased copy is rebuilt from the modified text so that positions
                        // match the new string.
                        p = srchstring.IndexOf(repstring, nextsearch);
                    }
                }
                else if (howTo == HowToSearch.MatchWholeWord)
                {
                    // A match counts only when the characters before and after it are not letters
                    // or digits. For example, "AX MAX" with "AX" replaced by "Y" gives "Y MAX",
                    // because the "AX" inside "MAX" follows the letter "M".
                    int p = srchstring.IndexOf(repstring);
                    while (p != -1)
                    {
                        // A rejected match resumes one character later, so overlapping candidates
                        // are still tried.
                        int nextsearch = p + 1;
                        
                        // check for a valid whole word
                        if ((p != 0) && (Char.IsLetterOrDigit(srchstring[p-1])))
                            // p-1 is a digit or letter, so this is not a whole word
                            p = srchstring.IndexOf(repstring, nextsearch);
                        else if ((p + repstring.Length < srchstring.Length) &&
                                 Char.IsLetterOrDigit(srchstring[p + repstring.Length]))
                            // the character after the match is a letter or digit, not a whole word
                            p = srchstring.IndexOf(repstring, nextsearch);
                        else
                        {
                            modifiedText = textToBeSearched.Substring(0, p);
                            modifiedText = modifiedText + textToReplaceWith;
                            // After a replacement, searching resumes after the inserted text, as
                            // in the Anywhere branch.
                            nextsearch = modifiedText.Length;
                            modifiedText = modifiedText + textToBeSearched.Substring(p + repstring.Length);
                            textToBeSearched = modifiedText;
                            if ((options & SearchOptions.MatchCase) == 0)
                                srchstring = modifiedText.ToUpper();
                            else
                                srchstring = modifiedText;
                            p = srchstring.IndexOf(repstring, nextsearch);
                        }

                    }
                }
                else
                    throw new TalbeDex("Should not be here!");
            }
            // For Anywhere and MatchWholeWord this is false when no occurrence was actually replaced,
            // even though the search matched.
            return (modifiedText != null);
        }


    }
}
