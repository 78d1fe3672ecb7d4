/*
 * Date and time helpers for week boundaries, day bounds, Unix seconds, floor and round to interval
 * buckets, and display strings. Each Round method calls the matching Floor method and then picks
 * the nearer of that floor and the next bucket boundary. The superscript and subscript formatters
 * build their digits with NumberScriptExtensions.
 */
using System;

namespace App
{
	public static class DateTimeExtensions
	{
        /// <summary>
        /// Returns the date of the latest Monday on or before current, with the time dropped.
        /// </summary>
        public static DateTime PreviousMonday(this DateTime current)
        {
            if (current.DayOfWeek == System.DayOfWeek.Monday)
            {
                return current.Date;
            }
            // Six steps back always reach a Monday: Tuesday takes one step and Sunday takes six.
            for (int x = 0; x < 6; ++x)
            {
                current = current.AddDays(-1);
                if (current.DayOfWeek == System.DayOfWeek.Monday)
                {
                    return current.Date;
                }
            }
            return current.Date;
        }
        /// <summary>
        /// Returns the date of the first Sunday on or after current, stepping forward at most six
        /// days.
        /// </summary>
        public static DateTime NextSunday(this DateTime current)
        {
            if (current.DayOfWeek == System.DayOfWeek.Sunday)
            {
                return current.Date;
            }
            for (int x = 0; x < 6; ++x)
            {
                current = current.AddDays(1);
                if (current.DayOfWeek == System.DayOfWeek.Sunday)
                {
                    return current.Date;
                }
            }
            return current.Date;
        }
        public static DateTime StartOfDay(this DateTime current)
        {
            // The constructor without a kind argument gives Kind Unspecified, whatever the input's
            // Kind was.
            return new DateTime(current.Year, current.Month, current.Day, 0, 0, 0, 0);
        }
        public static DateTime EndOfDay(this DateTime current)
        {
            // This ends at the last whole millisecond, so ticks within the final millisecond fall
            // after EndOfDay.
            return new DateTime(current.Year, current.Month, current.Day, 23, 59, 59, 999);
        }
        public static long ToUnixTimeSeconds(this DateTime current)
        {
            DateTime from = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            // ToUniversalTime treats Unspecified as local, and Convert.ToInt64 rounds to the
            // nearest second (ties to even) instead of truncating.
            return Convert.ToInt64((current.ToUniversalTime() - from).TotalSeconds);
        }
        public static long ToUnixTimeSecondsLocal(this DateTime current)
        {
            DateTime from = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Local);
            return Convert.ToInt64((current.ToUniversalTime() - from).TotalSeconds);
        }
        public static DateTime FloorToSecond(this DateTime current, int secondInterval = 1)
        {
            // Subtracts the remainder of the ticks modulo the interval, so buckets are aligned to
            // tick zero; for example, 10:07:45 with an interval of 5 floors to 10:05:00 in
            // FloorToMinute. Kind is kept, and an interval of 0 throws DivideByZeroException.
            return current.AddTicks(-(current.Ticks % (TimeSpan.TicksPerSecond * secondInterval)));
        }
        public static DateTime FloorToMinute(this DateTime current, int minuteInterval = 1)
        {
            return current.AddTicks(-(current.Ticks % (TimeSpan.TicksPerMinute * minuteInterval)));
        }
        public static DateTime FloorToHour(this DateTime current, int hourInterval = 1)
        {
            return current.AddTicks(-(current.Ticks % (TimeSpan.TicksPerHour * hourInterval)));
        }
        public static DateTime FloorToDay(this DateTime current, int dayInterval = 1)
        {
            // Intervals above one day are counted from 0001-01-01, not from the start of a month
            // or week.
            return current.AddTicks(-(current.Ticks % (TimeSpan.TicksPerDay * dayInterval)));
        }
        public static DateTime RoundToSecond(this DateTime current, int secondInterval = 1)
        {
            DateTime first = current.FloorToSecond(secondInterval);
            DateTime second = first.AddSeconds(secondInterval);

            TimeSpan firstDiff = current - first;
            TimeSpan secondDiff = second - current;

            // The strict comparison sends ties to the floor; 10:07:30 rounds to 10:07 with minute
            // interval 1, while 10:07:31 rounds to 10:08.
            if (secondDiff < firstDiff)
            {
                return second;
            }
            else
            {
                return first;
            }            
        }
        public static DateTime RoundToMinute(this DateTime current, int minuteInterval = 1)
        {
            DateTime first = current.FloorToMinute(minuteInterval);
            DateTime second = first.AddMinutes(minuteInterval);

            TimeSpan firstDiff = current - first;
            TimeSpan secondDiff = second - current;

            if (secondDiff < firstDiff)
            {
                return second;
            }
            else
            {
                return first;
            }
        }
        public static DateTime RoundToHour(this DateTime current, int hourInterval = 1)
        {
            DateTime first = current.FloorToHour(hourInterval);
            DateTime second = first.AddHours(hourInterval);

            TimeSpan firstDiff = current - first;
            TimeSpan secondDiff = second - current;

            if (secondDiff < firstDiff)
            {
                return second;
            }
            else
            {
                return first;
            }
        }
        public static DateTime RoundToDay(this DateTime current, int dayInterval = 1)
        {
            DateTime first = current.FloorToDay(dayInterval);
            DateTime second = first.AddDays(dayInterval);

            TimeSpan firstDiff = current - first;
            TimeSpan secondDiff = second - current;

            if (secondDiff < firstDiff)
            {
                return second;
            }
            else
            {
                return first;
            }
        }
        public static bool IsSameSecond(this DateTime a, DateTime b)
        {
            // Both values are floored before comparing, and == compares ticks only, so two values
            // with different Kinds can still match.
            DateTime a1 = a.FloorToSecond(1);
            DateTime b1 = b.FloorToSecond(1);
            return a1 == b1;
        }
        public static string FormatDateHourMinuteSuperscript(this DateTime current)
        {
            // The month abbreviation follows the current culture.
            string str = current.ToString("MMM dd");
            str += " ";
            if (current.Hour < 10)
            {
                // ToSuperscript does no padding, so a single-digit hour gets a superscript zero
                // first; 9:05 renders as ⁰⁹⁻⁰⁵ after the date.
                str += NumberScriptExtensions.ToSuperscript(0);
            }
            str += NumberScriptExtensions.ToSuperscript(current.Hour);
            str += "⁻";
            if (current.Minute < 10)
            {
                str += NumberScriptExtensions.ToSuperscript(0);
            }
            str += NumberScriptExtensions.ToSuperscript(current.Minute);
            return str;
        }
        public static string FormatDateHourSuperscript(this DateTime current)
        {
            string str = current.ToString("MMM dd");
            str += " ";
            if (current.Hour < 10)
            {
                str += NumberScriptExtensions.ToSuperscript(0);
            }
            str += NumberScriptExtensions.ToSuperscript(current.Hour);
            return str;
        }
        public static string FormatDateHourMinuteSubscript(this DateTime current)
        {
            string str = current.ToString("MMM dd");
            str += " ";
            if (current.Hour < 10)
            {
                str += NumberScriptExtensions.ToSubscript(0);
            }
            str += NumberScriptExtensions.ToSubscript(current.Hour);
            // The subscript form uses a dot operator as the separator and pads with zeros in the
            // same way.
            str += "⋅";
            if (current.Minute < 10)
            {
                str += NumberScriptExtensions.ToSubscript(0);
            }
            str += NumberScriptExtensions.ToSubscript(current.Minute);
            return str;
        }
        public static string FormatLongDate(this DateTime current)
        {
            // Day and month names follow the current culture.
            return current.ToString("dddd, MMMM d, yyyy");
        }
        public static string FormatTime(this DateTime current)
        {
            // HH is the 24-hour clock.
            return current.ToString("HH:mm:ss");
        }
        public static string FormatTimeMilliseconds(this DateTime current)
        {
            return current.ToString("HH:mm:ss.fff");
        }
        public static string FormatIsoDate(this DateTime current)
        {
            return current.ToString("yyyy-MM-dd");
        }
	}
}
