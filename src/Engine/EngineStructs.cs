/*
 * Plain value structs holding small vectors and colours as bare public fields with no behaviour.
 * The component type of each struct fixes the range its fields can hold.
 */
using System.Reflection;

namespace Engine
{
	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct CVector2d
	{
		/// <summary>
		/// Signed byte components, so X and Y each range from -128 to 127.
		/// </summary>
		[ObfuscationAttribute]
		public sbyte X;
		[ObfuscationAttribute]
		public sbyte Y;
	}

	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct CVector3d
	{
		/// <summary>
		/// Unsigned byte components, each from 0 to 255.
		/// </summary>
		[ObfuscationAttribute]
		public byte X;
		[ObfuscationAttribute]
		public byte Y;
		[ObfuscationAttribute]
		public byte Z;
	}

	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct IVector3d
	{
		/// <summary>
		/// Full 32-bit signed integer components.
		/// </summary>
		[ObfuscationAttribute]
		public int X;
		[ObfuscationAttribute]
		public int Y;
		[ObfuscationAttribute]
		public int Z;
	}

	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct UCColourRGB
	{
		[ObfuscationAttribute]
		public byte R;
		[ObfuscationAttribute]
		public byte G;
		[ObfuscationAttribute]
		public byte B;
	}

	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct UCColourRGBA
	{
		/// <summary>
		/// Four byte channels, alpha included, each from 0 to 255.
		/// </summary>
		[ObfuscationAttribute]
		public byte R;
		[ObfuscationAttribute]
		public byte G;
		[ObfuscationAttribute]
		public byte B;
		[ObfuscationAttribute]
		public byte A;
	}

	[ObfuscationAttribute(ApplyToMembers = false)]
	public struct UCVector3d
	{
		[ObfuscationAttribute]
		public byte X;
		[ObfuscationAttribute]
		public byte Y;
		[ObfuscationAttribute]
		public byte Z;
	}
}
