using System;
using System.Text.RegularExpressions;

namespace QuataTro.Automation
{
	public class SearchResultsEx
	{
		public SearchResultsEx()
		{
		}

		public static bool SearchString(string searchText, string textToBeSearched, HowToSearch howTo, SearchOptions options, ref bool searchCancelled)
		{
			return SearchString(searchText, textToBeSearched, howTo, options, false, ref searchCancelled);
		}

		/// <summary>
		/// A cancelled search throws instead of returning false, so every caller stops. Without
		/// MatchCase, both strings are upper-cased before any mode runs, except that a regular
		/// expression keeps its pattern and ignores case instead.
		/// </summary>
		public static bool SearchString(string searchText, string textToBeSearched, HowToSearch howTo, SearchOptions options, bool searchWhenReplacing, ref bool searchCancelled)
		{
			// Also stop searching if not find-replace by default
			if(searchCancelled)
				throw new GEException(CommonExceptionResources.SearchCancelled);

			// if we are replacing and we do not need to search
			if((options & SearchOptions.ForReplace) == SearchOptions.ForReplace && !searchWhenReplacing)
				return false; // do nothing

			// searchText must not be null, because only the searched text is checked for null
			// here.
			if( searchText.Length == 0 || textToBeSearched == null || textToBeSearched.Length == 0)
				return false;

			if((options & SearchOptions.MatchCase) != SearchOptions.MatchCase)
			{
				if(howTo != HowToSearch.RegExp)
					searchText = searchText.ToUpper();
				textToBeSearched = textToBeSearched.ToUpper();
			}

			if(howTo == HowToSearch.ExactMatch)
				return (searchText == textToBeSearched);

			if(howTo == HowToSearch.RegExp)
			{
				try
				{
					// An invalid pattern gives ArgumentException and is treated as no match. Other
					// exceptions pass through.
					return Regex.IsMatch(textToBeSearched, searchText, (options & SearchOptions.MatchCase) == SearchOptions.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
				}
				catch(Exception e)
				{
					if(e is ArgumentException)
						return false;  // Find it to end of world?  No return anyway of arg exception! :-)
					throw;
				}
			}
			else 	if(howTo == HowToSearch.Wildcards)
				return SearchStringWithWildcards(searchText, textToBeSearched);
			else
			if(howTo == HowToSearch.BeginsWith)
				return textToBeSearched.StartsWith(searchText);
			else
			if(howTo == HowToSearch.EndsWith)
				return textToBeSearched.EndsWith(searchText);

			//Anywhere

			int ncharpos = textToBeSearched.IndexOf(searchText);
			if(ncharpos == -1)
				return false;

			if(howTo == HowToSearch.Anywhere)
				return true;

			// A hit counts only when no letter or digit touches it on either side. For "cat" in
			// "concat cat", the first hit is refused and the one at index 7 is accepted.
			if(howTo == HowToSearch.MatchWholeWord)
			{
				// look for it until we get to end of string.
				while(ncharpos != -1)
				{
					int ninitial = ncharpos;
					int nnext = ninitial + 1;
					// check to see whether it is in the middle of a word,
					// if so, try again on the next one.
					if(ninitial != 0 && char.IsLetterOrDigit(textToBeSearched[ninitial - 1]) )
					{
						ncharpos = textToBeSearched.IndexOf(searchText, nnext);
						continue;
					}
					if(ninitial + searchText.Length < textToBeSearched.Length)
					{
						int nextchar = ninitial + searchText.Length;
						if(char.IsLetterOrDigit(textToBeSearched[nextchar]) )
						{
							ncharpos = textToBeSearched.IndexOf(searchText, nnext);
							continue;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The part before the first '*' must match at index 0 and the part after the last '*' must
		/// match at the very end. With no '*' both checks use the same token, so the whole text
		/// must match.
		/// </summary>
		protected static bool SearchStringWithWildcards(string searchText, string textToBeSearched)
		{
			char[] wildcard_seperator = {'*'};
			string[] tokens = searchText.Split( wildcard_seperator );

			// Look for first '*' part at the beginning
			if( FindToken( textToBeSearched, tokens[0] , 0 ) != 0 )
				return false;

			// Look for the third '*' part at the end
			int numtokens = tokens.GetLength(0);
			int start = Math.Max(0, textToBeSearched.Length - tokens[numtokens-1].Length );
			if( FindToken( textToBeSearched, tokens[numtokens-1] , start) != start )
				return false;

			if( numtokens == 1 )
				return tokens[0].Length == textToBeSearched.Length;

			if( numtokens == 2 )
				return tokens[0].Length <= start;

			// Now search all the middle parts
			int i= 1;
			int strstart = tokens[0].Length;
			// Starts at token 1 and stops before the last token. Each search resumes after the
			// previous match's end.
			for( ; i< numtokens - 1; i++ )
			{
				strstart = FindToken( textToBeSearched, tokens[i] , strstart);
				if( strstart == -1)
					return false;
				strstart += tokens[i].Length;
			}
			return strstart <= start;
		}

		// seach for a search string with wildcards within a string, firl ooking at start index,
		// and counting '?' and '#' as wildcard
		// returns index of first character that matches
		private static int FindToken( string textToBeSearched, string token, int startIndex )
		{
			if(token=="")
				return startIndex;

			int start = -1;
			int cur;

			for( cur = startIndex ; cur < textToBeSearched.Length ; cur++)
			{
				int i;
				int j;
				bool abort = false;
				for( i = 0, j = 0; !abort && j < token.Length  && cur + i < textToBeSearched.Length ; j++,i++)
				{
					if(token[j] == '#')
					{
						if(! Char.IsDigit(textToBeSearched, cur + i) )
							abort = true;
						continue;
					}
					else 
					if(token[j] == '?')
						continue;

					if(token[j] != textToBeSearched[cur+i] )
						abort = true;
				}
				// The length check refuses a partial match where the token runs past the end of
				// the text.
				if(!abort && cur + token.Length <= textToBeSearched.Length)
				{
					start = cur;
					break;
				}
			}
			return start;
		}
	} // class
}
