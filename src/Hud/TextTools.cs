/*
 * Small string helpers: ASCII-only character tests, marker-based substring extraction, trimming
 * and truncation, one-shot regex replacement and simple pluralization. Null or empty text usually
 * comes back as it is, or as null, without logging. A missing marker, pattern or replacement is
 * reported through Log2.ReportIncorrectParameters.
 */
#region

using System;
using System.Text.RegularExpressions;
using App;

#endregion

namespace Hud
{
    public static class TextTools
    {

        /// <summary>
        /// Removes any run of trailing carriage returns and line feeds, so "a\r\n\r\n" gives "a";
        /// line breaks inside the text stay.
        /// </summary>
        public static string TrimNewlines(string text)
        {

			if (StringExtensions.IsNullOrEmpty(text)) {
                return text;
            }
            
			if (!text.Contains("\r")) {
				if (!text.Contains("\n")) {
	                return text;
				}
			}

            return text.TrimEnd(new []{'\r', '\n'});
        }

        /// <summary>
        /// Only A–Z and a–z count; accented or other Unicode letters give false.
        /// </summary>
        public static bool IsAsciiLetter(char c)
        {

            if(c >= 'A' && c <= 'Z') {
                return true;
            }

            if(c >= 'a' && c <= 'z') {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ASCII letters and digits always pass, and each flag admits exactly one extra character,
        /// so '-' passes only with dash set. Anything else, such as '_' or a tab, is rejected.
        /// </summary>
        public static bool IsSafeChar(char c, bool space = false, bool dot = false, bool comma = false, bool dash = false)
        {

            if(c >= 'A' && c <= 'Z') {
                return true;
            }

            if(c >= 'a' && c <= 'z') {
                return true;
            }

            if(c >= '0' && c <= '9') {
                return true;
            }

			if(space) {
				if(c == ' ') {
					return true;
				}
			}
             
			if(dot) {
				if(c == '.') {
					return true;
				}
			}

			if(comma) {
				if(c == ',') {
					return true;
				}
			}

			if(dash) {
				if(c == '-') {
					return true;
				}
			}

			return false;
        }

        /// <summary>
        /// Empty text is rejected; otherwise every character must pass IsSafeChar with the same
        /// flags.
        /// </summary>
        public static bool IsSafeText(string text, bool space = false, bool dot = false, bool comma = false, bool dash = false)
        {

            if (StringExtensions.IsNullOrEmpty(text)) {
                return false;
            }

            int length = text.Length;

            for (int i = 0; i < length; i++)
            {
                if(!IsSafeChar(text[i], space, dot, comma, dash)) {
                    return false;
                }
            }

            return true;
        }

		/// <summary>
		/// True as soon as one ASCII letter is found; digits and punctuation alone give false.
		/// </summary>
		public static bool HasLetter(string text)
		{
            if (StringExtensions.IsNullOrEmpty(text)) {
                return false;
            }
			
			string value = text;

			for(int i = 0; i < value.Length; i++) {
				
				char ch = value[i];

	            if(ch >= 'A' && ch <= 'Z') {
		            return true;
				}
				
	            if(ch >= 'a' && ch <= 'z') {
		            return true;
				}
			}
			
			return false;
		}

        /// <summary>
        /// Finds the first marker: "key=value" with "=" gives "value" when excludeMarker is set and
        /// "=value" otherwise. A missing marker gives null.
        /// </summary>
        public static string SubstringAfter(string text, string marker, bool excludeMarker)
        {

            if (StringExtensions.IsNullOrEmpty(text)) {
                return null;
            }

            if (marker == null || StringExtensions.IsNullOrEmpty(marker)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            int index = text.IndexOf(marker);

            if (index < 0) {
                return null;
            }

            return excludeMarker
                       ? text.Substring(index + marker.Length)
                       : text.Substring(index);
        }

        /// <summary>
        /// Returns the text between the first start and the next end after it, or null when either
        /// is missing; "[]" gives an empty string.
        /// </summary>
        public static string SubstringBetween(string text, string start, string end)
        {

            if (StringExtensions.IsNullOrEmpty(text)) {
                return null;
            }

            if (start == null || StringExtensions.IsNullOrEmpty(start)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if (end == null || StringExtensions.IsNullOrEmpty(end)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            int index = text.IndexOf(start);

            if (index < 0) {
                return null;
            }

            index += start.Length;

            int endLength = end.Length;

            // diff is the last offset at which end can still fit. For "a[bc]d" with "[" and "]",
            // index becomes 2 and diff is 6 - 2 - 1 = 3; the scan then finds "]" at offset 2,
            // giving "bc".
            int diff = text.Length - index - endLength;

            if (diff < 0) {
                return null;
            }

            for (int i = 0; i <= diff; i++)
            {
                if (StringExtensions.EqualsNullSafe(text.Substring(index + i).Substring(0, endLength), end.Substring(0, endLength))) {
                    string result = "";

                    if (i > 0) {
                        result = text.Substring(index, i);
                    }

                    return result;
                }
            }

            return null;

        }

        /// <summary>
        /// maxLength includes the ellipsis: "Hello world" with 8 gives "Hello...". With addEllipsis
        /// and a maxLength below 3, the call is reported and text is left unchanged.
        /// </summary>
        public static void Truncate(ref string text, int maxLength, bool addEllipsis = false)
        {
            
            if (StringExtensions.IsNullOrEmpty(text)) {
                return;
            }

            if (text.Length <= maxLength) {
                return;
            }

            if (addEllipsis) {
                if (maxLength < 3) {
                    Log2.ReportIncorrectParameters(null);
                    return;
                }
                text = text.Substring(0, maxLength - 3) + "...";
            } else {
                text = text.Substring(0, maxLength);
            }
        }

        /// <summary>
        /// Removes one trailing ", " or ",", so "a,," becomes "a,".
        /// </summary>
        public static string RemoveTrailingComma(string text)
        {

            if (text == null) {
                return text;
            }

            if (text.EndsWith(", ")) {
                return text.Substring(0, text.Length - 2);
            }

            if (text.EndsWith(",")) {
                return text.Substring(0, text.Length - 1);
            }

            return text;
        }

        public static int IndexOfChar(string text, char value)
        {

            if (StringExtensions.IsNullOrEmpty(text)) {
                return -1;
            }

            int length = text.Length;

            for (int i = 0; i < length; i++)
            {
                if (text[i] == value) {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// pattern is inserted into the regex unescaped, so it is itself a regular expression.
        /// Because the leading group is greedy, only the last match is replaced: "cat cat" with
        /// "cat" and "dog" gives "cat dog". Singleline lets the groups span newlines. No match
        /// gives null, and an empty replacement is reported and gives null.
        /// </summary>
        public static string ReplaceMatch(string text, string pattern, string replacement, bool caseSensitive, bool wholeWords)
        {

            if(text == null || pattern == null || StringExtensions.IsNullOrEmpty(pattern) || StringExtensions.IsNullOrEmpty(replacement)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if(StringExtensions.IsNullOrEmpty(text)) {
                return null;
            }

            Regex regex;

            if(wholeWords) {

                // Only select whole words
                regex = caseSensitive 
                            ? new Regex(@"^(.*)\b" + pattern + @"\b(.*)$", RegexOptions.Singleline) 
                            : new Regex(@"^(.*)\b" + pattern + @"\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            } else {
                
                // Select any instance 
                regex = caseSensitive 
                            ? new Regex(@"^(.*)" + pattern + @"(.*)$", RegexOptions.Singleline) 
                            : new Regex(@"^(.*)" + pattern + @"(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            Match match = regex.Match(text);

            if(!match.Success) {
                return null;
            }
            
            return match.Groups[1] + replacement + match.Groups[2];
        }

        /// <summary>
        /// Removes only the first occurrence and sets removed: "a-b-c" with "-" gives "ab-c". Empty
        /// text or an empty value returns text with removed false.
        /// </summary>
        public static string RemoveFirst(string text, string value, out bool removed)
        {

            removed = false;
            if (StringExtensions.IsNullOrEmpty(text) || value == null || StringExtensions.IsNullOrEmpty(value)) {
                return text;
            }

            int index = text.IndexOf(value);

            if (index < 0) {
                return text;
            }

            if (index + value.Length > text.Length) {
                return text;
            }

            try {

                string result = text.Remove(index, value.Length);
                removed = true;
                return result;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return text;
            }
        }

        /// <summary>
        /// A count of 1 or -1 keeps the word. Every other count, including 0, appends "s" unless
        /// the word already ends in lowercase "s", so "item" becomes "items" and "class" stays
        /// "class".
        /// </summary>
        public static string Pluralize(string word, int count)
        {
            
            if(Math.Abs(count) == 1) {
                return word;
            }
            
            if (StringExtensions.IsNullOrEmpty(word)) {
                return word;
            }
            
            if(word.EndsWith("s")) {
                return word;
            }
            
            return word + "s";
        }
    }
}
