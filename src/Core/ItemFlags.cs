using System;

namespace Core
{
	/// <summary>
	/// Single-bit values can be combined.
	/// </summary>
	[Flags]
	internal enum ItemFlags
	{
		Bit0 = 1 << 0,
		Bit1 = 1 << 1,
		Bit2 = 1 << 2,
		Bit3 = 1 << 3,
		Bit4 = 1 << 4,
		Bit5 = 1 << 5,
		Bit6 = 1 << 6,
		Bit7 = 1 << 7,

		/// <summary>
		/// All bits set, which includes bits above Bit7.
		/// </summary>
		All = -1,
	}
}
