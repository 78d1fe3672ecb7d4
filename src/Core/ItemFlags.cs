/*
 * Combinable bit flags, one bit per member; All, being -1, sets every bit.
 */
using System;

namespace Core
{
	[Flags]
	internal enum ItemFlags
	{
		WorldViewProjection = 1 << 0,
		World = 1 << 1,
		EyePosition = 1 << 2,
		Bit3 = 1 << 3,
		Fog = 1 << 4,
		FogEnabled = 1 << 5,
		Bit6 = 1 << 6,
		Bit7 = 1 << 7,

		All = -1,
	}
}
