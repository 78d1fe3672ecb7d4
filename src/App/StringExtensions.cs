/*
 * Extension helpers for strings: emptiness checks, comparisons, parsing, counting, casing,
 * truncation and substring extraction. Most of them return false, null or empty for null input
 * instead of throwing, but CountOccurrences, ToTitleCase and SubstringBetween dereference their
 * input and need it non-null.
 */
using System;

namespace App
{
	public static class StringExtensions
	{
        /**
         * Returns True if the string is null or Empty
         */
        public static bool IsNullOrEmpty(this string current)
        {
            if (string.IsNullOrEmpty(current))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the negation of IsNullOrEmpty.
        /// </summary>
        public static bool IsNotNullOrEmpty(this string current)
        {
            if (string.IsNullOrEmpty(current))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null current gives false even when compare is also null; otherwise the comparison is
        /// ordinal and case-sensitive, and a null compare gives false.
        /// </summary>
        public static bool EqualsNullSafe(this string current, string compare)
        {
            if (current == null)
            {
                return false;
            }
            return current.Equals(compare);
        }
        public static bool EqualsOrdinalIgnoreCase(this string current, string compare)
        {
            if (current == null)
            {
                return false;
            }
            // Ordinal case-insensitive comparison, with the same null rule as EqualsNullSafe.
            return current.Equals(compare, System.StringComparison.OrdinalIgnoreCase);
        }
        public static bool EqualsCultureIgnoreCase(this string current, string compare)
        {
            if (current == null)
            {
                return false;
            }
            // Case-insensitive comparison under the current culture's casing rules, with the same
            // null rule.
            return current.Equals(compare, System.StringComparison.CurrentCultureIgnoreCase);
        }

        /**
         * Return Empty string if the string is null
         */
        public static string OrEmpty(this string current)
        {
            if (current == null)
            {
                return "";
            }
            return current;
        }

        /**
         * Parses an Int.Returns Null if it does not parse.
         */
        public static int? ToNullableInt(this string current)
        {
            if (current == null)
            {
                return null;
            }
            int val = 0;
            // TryParse uses the current culture and accepts surrounding whitespace and a leading
            // sign; for example, " 42 " gives 42, while "4.2" or an out-of-range number gives
            // null.
            if (int.TryParse(current, out val))
            {
                return val;
            }
            return null;
        }

        /**
         * Find the number of times a string occurs in another string
         */
        public static int CountOccurrences(this string input, string pattern)
        {
            // A null input or pattern throws here, and characters are compared ordinally.
            char[] chArr = input.ToCharArray();
            char[] chArrPattern = pattern.ToCharArray();

            int len = chArr.Length;
            int patternLen = chArrPattern.Length;
            if (len<=0 || patternLen <= 0 || len<patternLen)
            {
                return 0;
            }

            int count = 0;

            // The last start position is len − patternLen, so a match never runs past the end.
            for(int x = 0; x <= len - patternLen; x++)
            {
                bool bEqual = true;

                for (int y = 0; y < patternLen; y++)
                {
                    if (chArr[x + y] != chArrPattern[y])
                    {
                        bEqual = false;
                        break;
                    }
                }

                if (bEqual)
                {
                    count++;
                    // Together with the loop's increment, this jumps past the whole match, so
                    // matches do not overlap: "aaaa" with "aa" counts 2, not 3.
                    x += (patternLen - 1);
                }

            }

            return count;
        }

        /**
         * Capitalizes the first character of the string
         */
        public static string CapitalizeFirst(this string str)
        {
            if(string.IsNullOrEmpty(str))
            {
                // Null input also becomes an empty string, not null.
                return string.Empty;
            }

            // char.ToUpper uses the current culture.
            return char.ToUpper(str[0]) + str.Substring(1);
        }

        /**
         * Capitalizes the first character of the string
        */
        public static string CapitalizeFirstLower(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            // Unlike CapitalizeFirst, this also lowercases everything after the first character;
            // "hELLO" gives "Hello".
            return char.ToUpper(str[0]) + str.Substring(1).ToLower();
        }

        /**
         * Capitalizes every word in string
        */
        public static string ToTitleCase(this string str)
        {
            // Only a space or a hyphen starts a new word, and all other letters are lowercased;
            // "mcDONALD-smith jr" gives "Mcdonald-Smith Jr", and "o'neil" gives "O'neil".
            char[] chArr = str.ToCharArray();

            if (chArr.Length >= 1)
            {
                if (char.IsLower(chArr[0]))
                {
                    chArr[0] = char.ToUpper(chArr[0]);
                }
            }

            for (int i = 1; i < chArr.Length; i++)
            {
                if (chArr[i - 1] == ' ' || chArr[i - 1] == '-')
                {
                    if (char.IsLower(chArr[i]))
                    {
                        chArr[i] = char.ToUpper(chArr[i]);
                    }
                }
                else
                {
                    // ToLower leaves non-letters unchanged, so digits and punctuation pass
                    // through.
                    if (!char.IsLower(chArr[i]))
                    {
                        chArr[i] = char.ToLower(chArr[i]);
                    }
                }
            }
            return new string(chArr);
        }


        /**
         * Cut off string after a certain length
         */
        public static string Truncate(this string current, int length, bool bAddEllipsis)
        {
            if (current == null)
            {
                return current;
            }
            // length counts characters before the ellipsis, so the result can be length + 3
            // characters long, and a negative length makes Substring throw.
            if (current.Length <= length)
            {
                return current;
            }
            if (bAddEllipsis)
            {
                return current.Substring(0, length) + "...";
            }
            else
            {
                return current.Substring(0, length);
            }
        }

        public static bool ContainsIgnoreCase(this string current, string compare)
        {
            if (current == null)
            {
                return false;
            }

            if (compare == null)
            {
                return false;
            }

            // An empty compare is found at index 0, so it returns true.
            if (current.IndexOf(compare, System.StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }

            return true;
        }

        /** 
         * Returns part from startString onwards
         */
        public static string SubstringFrom(this string current, string startString, bool bExactMatch = true)
        {
            if (current == null)
            {
                return null;
            }

            if (startString == null)
            {
                return null;
            }

            int iStart;
            if (bExactMatch)
            {
                // IndexOf with a string and no comparison argument is culture-sensitive, while the
                // inexact branch is ordinal.
                iStart = current.IndexOf(startString);
            }
            else
            {
                iStart = current.IndexOf(startString, System.StringComparison.OrdinalIgnoreCase);
            }

            if (iStart < 0)
            {
                return null;
            }

            // The match itself is kept; "key=value" with "=" gives "=value".
            return current.Substring(iStart);
        }

        /** 
         * Returns string without startString and endString
         */
        public static string SubstringBetween(this string current, string startString, string endString, bool bExactMatch = true)
        {
            System.StringComparison curr;
            if (bExactMatch)
            {
                curr = System.StringComparison.Ordinal;
            }
            else
            {
                curr = System.StringComparison.OrdinalIgnoreCase;
            }

            // Both searches use ordinal comparison, and a null argument throws here.
            int start = current.IndexOf(startString, curr);
            if (start < 0)
            {
                return null;
            }
            // The search for the end string begins after the start string, so identical delimiters
            // still work: "|x|" with "|" and "|" gives "x"; "a[b]c" with "[" and "]" gives "b".
            start += startString.Length;

            int end = current.IndexOf(endString, start, curr);
            if (end < 0)
            {
                return null;
            }

            return current.Substring(start, end - start);
        }
    }
}
