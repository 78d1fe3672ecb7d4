/*
 * Compares doubles with a relative tolerance of 0.0001.
 */
using System;

namespace App
{
	public static class DoubleExtensions
	{
		public static bool IsApproximatelyEqual(this double a, double b)
		{
            // A zero b cannot be a divisor, so it matches only an exact zero; a tiny nonzero a
            // against zero is false.
            if (b == 0.0)
            {
                if (a == 0.0)
                {
                    return true;
                }
                return false;
            }
            // Handle finite precision
            if (Math.Abs(a / b - 1.0) < 0.0001)
            {
                return true;
            }
            return false;
		}
	}
}
