/*
 * Converts Unix seconds to a DateTime by adding them to the 1970 UTC epoch; the local variant then
 * converts to local time with Kind Local, and values outside DateTime's range make AddSeconds
 * throw.
 */
using System;

namespace App
{
	public static class UnixTimeExtensions
	{
        public static DateTime FromUnixSeconds(this long a)
        {
            DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return dt1970.AddSeconds(a);
        }
        public static DateTime FromUnixSecondsLocal(this long a)
        {
            DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            dt1970 = dt1970.AddSeconds(a);
            return dt1970.ToLocalTime();
        }
	}
}
