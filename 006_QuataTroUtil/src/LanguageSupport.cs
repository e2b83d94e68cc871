/*
 * Converts between two-letter ISO language codes and single uppercase letters, both ways, over the
 * same seventeen pairs. For example, "DE" maps to 'G', and 'G' maps back to "de". A code that
 * isn't known gives (char)0 in one direction and null in the other, so callers must check for
 * those values.
 */
using System;

using QuataTro.Automation;


namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for LanaguageSupport.
	/// </summary>
	public abstract class LanguageSupport
	{
		public static char SdbLanguageLetterFromTwoLetterISOLanguageCode(String langCode)
		{
			GEException.CheckForNullOrEmptyArgument(langCode, "landCode");

			// Only exactly two characters pass. "eng" or "e" throws here instead of falling
			// through to the unknown-code result.
			if(langCode.Length != 2)
				throw new GEException(CommonExceptionResources.InvalidTwoLetterISOLangCode, langCode);

			// Lowering first lets "EN", "En" and "en" all reach the 'E' case.
			switch(langCode.ToLower())
			{
				case "en": return 'E';
				case "ar": return 'A';
				case "zh": return 'C';
				case "nl": return 'D';
				case "fr": return 'F';
				case "de": return 'G';
				case "he": return 'H';
				case "it": return 'I';
				case "ja": return 'J';
				case "ko": return 'K';
				case "no": return 'N';
				case "pt": return 'P';
				case "ru": return 'R';
				case "es": return 'S';
				case "tr": return 'T';
				case "ur": return 'U';
				case "vi": return 'V';
				// A well-formed but unlisted code such as "xx" returns the NUL character rather
				// than throwing.
				default: return (char)0;
			}
			
		}

		public static String TwoLetterISOLanguageCodeFromSdbLanguageLetter(char langCode)
        {
            // Letters match case-sensitively, so 'e' returns null and only the uppercase letters
            // map.
            switch (langCode)
            {
                case 'E': return "en";
                case 'A': return "ar";
                case 'C': return "zh";
                case 'D': return "nl";
                case 'F': return "fr";
                case 'G': return "de";
                case 'H': return "he";
                case 'I': return "it";
                case 'J': return "ja";
                case 'K': return "ko";
                case 'N': return "no";
                case 'P': return "pt";
                case 'R': return "ru";
                case 'S': return "es";
                case 'T': return "tr";
                case 'U': return "ur";
                case 'V': return "vi";
                default: return null;
            }
        }
	}
}
