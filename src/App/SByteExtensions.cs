/*
 * Reads an sbyte flag as a bool; only 0 and 1 are accepted, and any other value throws a plain
 * Exception.
 */
using System;

namespace App
{
	public static class SByteExtensions
	{
		public static bool ToBool(this sbyte a)
		{
            if (a == (sbyte)1)
            {
                return true;
            }
            else if (a == (sbyte)0)
            {
                return false;
            }
            else
            {
                throw new Exception("SByte value " + a + " is not 0 or 1.");
            }
		}
	}
}
