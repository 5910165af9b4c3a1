using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Every method here throws ArgumentNullException for a null source or text. A search that
    /// finds nothing never throws: the LeftOf variants return the whole source and the RightOf
    /// variants return an empty string.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// This is only the starting capacity of the field buffer; a longer field grows it.
        /// </summary>
        const int DefaultLengthOfField = 256;

        /// <summary>
        /// Splits one line into trimmed fields. A delimiter inside quotes stays in the field, the
        /// quote characters themselves are dropped, and a doubled quote becomes one literal quote.
        /// With ',' and '"', the line a, "x""y, z" ,b gives a, x"y, z and b. Text inside and
        /// outside quotes joins, so ab"c,d"e gives abc,de.
        /// </summary>
        public static string[] ParseDelimitedLine(string line, char fieldDelimiter, char stringQuote)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }

            ArrayList values = new ArrayList();
            bool quoted = false;
            bool escaped = false;
            StringBuilder buffer = new StringBuilder(DefaultLengthOfField);

            char[] chars = line.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                // The doubled-quote test runs before the open/close toggle. Two adjacent quotes
                // therefore always give one literal quote and never open or close a quoted
                // section, even when they are written as an empty quoted field.
                if (chars[i] == stringQuote)
                {
                    // This is the second quote of a doubled pair: it is kept as text and the
                    // quoted state is left as it was.
                    if (escaped)
                    {
                        buffer.Append(chars[i]);
                        escaped = false;
                    }
                    else if (i + 1 < chars.Length && chars[i + 1] == stringQuote)
                    {
                        // The following code will translate 2 quotes to 1 quote.
                        escaped = true;
                    }
                    else if (quoted)
                    {
                        quoted = false;
                    }
                    else
                    {
                        quoted = true;
                    }
                }
                else if (chars[i] == fieldDelimiter)
                {
                    if (quoted)
                    {
                        buffer.Append(chars[i]);
                    }
                    else
                    {
                        // Trimming happens after the quotes are removed, so spaces at the edges of
                        // a quoted field are lost too.
                        values.Add(buffer.ToString().Trim());
                        // Clears the buffer so it can be reused for the next field.
                        buffer.Length = 0;
                    }
                }
                else
                {
                    buffer.Append(chars[i]);
                }
            }

            // The last field is only added after the loop. An empty line gives one empty field,
            // and a trailing delimiter gives a trailing empty field. An unclosed quote sends the
            // rest of the line, delimiters included, into this field.
            values.Add(buffer.ToString().Trim());

            return (string[])values.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns everything to the left of specified "testLetter" in string "source".  If "testLetter" is
        /// not found, the entire string is returned.
        /// </summary>
        public static string LeftOf(string source, char testLetter)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = source;
            int index = source.IndexOf(testLetter);

            if (index != -1)
            {
                bitOfSource = source.Substring(0, index);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the left of specified "testString" in string "source".  If "testString" is
        /// not found, the entire string is returned.
        /// </summary>
        public static string LeftOf(string source, string testString)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = source;
            // An empty testString matches at index 0, so this overload returns an empty string. A
            // null testString makes IndexOf throw.
            int index = source.IndexOf(testString, StringComparison.Ordinal);

            if (index != -1)
            {
                bitOfSource = source.Substring(0, index);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the left of Nth occurrence of "testLetter" in string "source".  If "testLetter" Nth is
        /// not found, the entire string is returned.
        /// </summary>
        public static string LeftOf(string source, char testLetter, int times)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = source;
            int index = -1;

            // Each search starts one past the previous hit. A times value of zero or less skips
            // the loop and returns the whole string. Example: ("a.b.c", '.', 2) gives "a.b"; with
            // times 3 the break leaves index at -1 and the whole string comes back.
            while (times > 0)
            {
                index = source.IndexOf(testLetter, index + 1);
                if (index == -1)
                {
                    break;
                }

                times--;
            }

            if (index != -1)
            {
                bitOfSource = source.Substring(0, index);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the right of specified "testLetter" in string "source".  If "testLetter" is
        /// not found, an empty string is returned.
        /// </summary>
        public static string RightOf(string source, char testLetter)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = string.Empty;
            int index = source.IndexOf(testLetter);

            if (index != -1)
            {
                bitOfSource = source.Substring(index + 1);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the right of specified "testString" in string "source".  If "testString" is
        /// not found, an empty string is returned.
        /// </summary>
        public static string RightOf(string source, string testString)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = string.Empty;
            // An empty testString matches at index 0, so the whole source is returned. A null
            // testString makes IndexOf throw.
            int index = source.IndexOf(testString, StringComparison.Ordinal);

            if (index != -1)
            {
                // The whole match is skipped, so ("key=>value", "=>") gives "value".
                bitOfSource = source.Substring(index + testString.Length);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the right of Nth occurrence of "testLetter" in string "source".  If "testLetter" Nth is
        /// not found, an empty string is returned.
        /// </summary>
        public static string RightOf(string source, char testLetter, int times)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = string.Empty;
            int index = -1;

            // A times value of zero or less skips the loop and returns an empty string. Example:
            // ("a.b.c", '.', 2) gives "c"; with times 3 the result is empty.
            while (times > 0)
            {
                index = source.IndexOf(testLetter, index + 1);
                if (index == -1)
                {
                    break;
                }

                times--;
            }

            if (index != -1)
            {
                bitOfSource = source.Substring(index + 1);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the left of rightmost "testLetter" in string "source".  If "testLetter" is
        /// not found, the entire string is returned.
        /// </summary>
        public static string LeftOfRightmostOf(string source, char testLetter)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = source;
            // Searches from the end, so ("a/b/c", '/') gives "a/b".
            int index = source.LastIndexOf(testLetter);

            if (index != -1)
            {
                bitOfSource = source.Substring(0, index);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything to the right of rightmost "testLetter" in string "source".  If "testLetter" is
        /// not found, an empty string is returned.
        /// </summary>
        public static string RightOfRightmostOf(string source, char testLetter)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = string.Empty;
            // Searches from the end, so ("a/b/c", '/') gives "c".
            int index = source.LastIndexOf(testLetter);

            if (index != -1)
            {
                bitOfSource = source.Substring(index + 1);
            }

            return bitOfSource;
        }

        /// <summary>
        /// Returns everything between the "start" and "end" characters.
        /// </summary>
        public static string Between(string source, char start, char end)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string bitOfSource = string.Empty;
            int startIndex = source.IndexOf(start);

            // The end is searched only after the start. When start and end are the same character,
            // the next occurrence closes the span: ("x|ab|y", '|', '|') gives "ab". A missing
            // start or end gives an empty string, and so does an end that appears only before the
            // start.
            if (startIndex != -1)
            {
                // start found, look for end starting from start
                startIndex++;

                // don't include
                int endIndex = source.IndexOf(end, startIndex);

                if (endIndex != -1)
                {
                    // end found
                    bitOfSource = source.Substring(
                        startIndex,
                        endIndex - startIndex);
                }
            }

            return bitOfSource;
        }

        /// <summary>
        /// Count the number of specified character found in string
        /// </summary>
        public static int Count(string source, char find)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            int count = 0;

            foreach (char character in source)
            {
                if (character == find)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Return the last character in the string
        /// </summary>
        public static char Rightmost(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            char rightmost = '\0';

            // An empty string gives '\0', which callers cannot tell apart from a real NUL last
            // character.
            if (source.Length > 0)
            {
                rightmost = source[source.Length - 1];
            }

            return rightmost;
        }

        /// <summary>
        /// Strings the format using InvariantCulture.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        /// <returns>The current objects string representation using InvariantCulture.</returns>
        public static string ENFormat(string format, params object[] args)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }

            // Invariant culture keeps numbers and dates the same whatever the user's regional
            // settings.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Compares the specified values.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <param name="ignoreCase">if set to <c>true</c> [ignore case].</param>
        /// <returns>Zero if the values are equal, otherwise a negative or positive value.</returns>
        public static int ENCompare(string first, string second, bool ignoreCase)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }

            if (second == null)
            {
                throw new ArgumentNullException("second");
            }

            // The order does not change with the user's locale, but the comparison is still
            // linguistic rather than ordinal.
            return string.Compare(first, second, ignoreCase, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Compares the specified values.
        /// </summary>
        /// <param name="first">The first string.</param>
        /// <param name="firstIndex">The first string index.</param>
        /// <param name="second">The second string.</param>
        /// <param name="secondIndex">The second string index.</param>
        /// <param name="lengthToCompare">The length to compare.</param>
        /// <param name="ignoreCase">if set to <c>true</c> [ignore case].</param>
        /// <returns>Zero if the values are equal, otherwise a negative or positive value.</returns>
        public static int ENCompare(string first, int firstIndex, string second, int secondIndex,
            int lengthToCompare, bool ignoreCase)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }

            if (second == null)
            {
                throw new ArgumentNullException("second");
            }

            // An index or length that falls outside either string makes string.Compare throw
            // ArgumentOutOfRangeException.
            return string.Compare(first, firstIndex, second, secondIndex, lengthToCompare, ignoreCase, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Return the index of first occurrence of the specified character found in string builder
        /// </summary>
        /// <param name="text">The string build.</param>
        /// <param name="testLetter">The test letter.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>The index of the specified character.</returns>
        public static int IndexOfBuffer(StringBuilder text, char testLetter, int startIndex)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // StringBuilder has no IndexOf, so the characters are scanned in place instead of
            // copying the builder with ToString. A startIndex at or past the end gives -1; a
            // negative one throws from the indexer.
            for (int i = startIndex; i < text.Length; i++)
            {
                if (text[i] == testLetter)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Return the index of last occurrence of the specified character found in string builder,
        /// searching backwards from the start index
        /// </summary>
        /// <param name="text">The string build.</param>
        /// <param name="testLetter">The test letter.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>The index of the specified character.</returns>
        public static int LastIndexOfBuffer(StringBuilder text, char testLetter, int startIndex)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // A startIndex past the end is clamped to the last character. An empty builder or a
            // negative startIndex gives -1 without reading anything.
            for (int i = Math.Min(startIndex, text.Length - 1); i >= 0; i--)
            {
                if (text[i] == testLetter)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Generates the key tag to be used as the xml attribute. This is used when generating metadata xml.
        /// </summary>
        /// <param name="id1">The first id.</param>
        /// <param name="id2">The second id.</param>
        /// <returns>The xml key as attribute tag.</returns>
        public static string GenerateKeyTag(int id1, int id2)
        {
            // Example: (3, 17) gives "3_17".
            return string.Format("{0}_{1}", id1, id2);
        }
    }
}
