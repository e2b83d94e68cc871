/*
 * Small string helpers that read a number in square brackets, count substring occurrences, and
 * detect non-ASCII text by how ASCII encoding rewrites it.
 */
namespace QuataTro.Util
{
    using System;


    #pragma warning disable 1591

    public class Utils
    {

        public static int ParseArrayIndex(string itemText)
        {
            int retval = -1;

            int indexOfOpenBracket = itemText.IndexOf('[');
            if (indexOfOpenBracket > -1)
            {
                int indexOfCloseBracket = itemText.IndexOf(']');
                // Needs at least one character between the first '[' and the first ']'. For
                // example, "item[12]" gives open 4 and close 7, so it parses two digits and
                // returns 12. "a[]" or a missing bracket returns -1, and "a[x]" makes Int32.Parse
                // throw.
                if (indexOfCloseBracket > indexOfOpenBracket + 1)
                {
                    int numOfDigits = indexOfCloseBracket - indexOfOpenBracket - 1;
                    retval = Int32.Parse(itemText.Substring(indexOfOpenBracket + 1, numOfDigits));
                }
            }
            return retval;
        }

        public static int NumberOfOccurrences(string searchString, string text)
        {
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // Jumps to the next match, and the loop's i++ resumes one past its start, so
                // overlapping matches count: "aa" in "aaa" counts 2.
                i = text.IndexOf(searchString, i);
                if (i >= 0)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }
            return count;
        }

        public static bool StringContainsNonAsciiCharacters(string text)
        {
            int numQuestions = NumberOfOccurrences("?", text);

            // Characters that are not mapped in the ASCII code page
            // are replaced with a question mark symbol.
            byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(text);
            string asciiText = System.Text.Encoding.ASCII.GetString(asciiBytes);
            // ASCII encoding turns each unmappable character into '?', so more '?' after the round
            // trip means non-ASCII input. For example, "é?" has one '?' before and two after,
            // giving true.
            int numQuestions2 = NumberOfOccurrences("?", asciiText);

            if (numQuestions2 > numQuestions)
            {
                return true;
            }
            return false;

        }

	};
}
