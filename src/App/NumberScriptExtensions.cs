/*
 * Converts an int to a string of Unicode superscript or subscript digits by looking up each
 * decimal digit in a ten-entry table; the date formatters use it for hours and minutes.
 */
namespace App
{
	public static class NumberScriptExtensions
	{
        private static readonly char[] SuperscriptDigits=new char[] { '⁰','¹','²','³','⁴','⁵','⁶','⁷','⁸','⁹' };
        public static string ToSuperscript(this int a)
        {
            string str = a.ToString();
            int len = str.Length;
            string chrs = "";
            for (int x = 0; x < len; x++)
            {
                // The digit character minus '0' gives an index from 0 to 9, so a must not be
                // negative: the '-' sign maps to index −3 and throws IndexOutOfRangeException.
                chrs += SuperscriptDigits[str[x] - '0'].ToString();
            }

            return chrs;
        }

        private static readonly char[] SubscriptDigits = new char[] { '₀', '₁', '₂', '₃', '₄', '₅', '₆', '₇', '₈', '₉' };
        public static string ToSubscript(this int a)
        {
            string str = a.ToString();
            int len = str.Length;
            string chrs = "";
            for (int x = 0; x < len; x++)
            {
                // Has the same non-negative requirement as ToSuperscript.
                chrs += SubscriptDigits[str[x] - '0'].ToString();
            }

            return chrs;
        }
	}
}
