using System;
using System.Runtime.InteropServices;
using ProtoBuf;

namespace Engine
{
	/// <summary>
	/// A colour as hue H in degrees (0 up to 360), saturation S and value V from 0 to 1. It is
	/// turned into RGB by App.ColourHSVExtensions.ToColourRGB and made from RGB by
	/// App.ColourRGBExtensions.ToColourHSV.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[StructLayout(LayoutKind.Sequential)]
	[System.Reflection.Obfuscation(ApplyToMembers = false)]
	public struct ColourHSV
	{
		[ProtoMember(1)]
		[System.Reflection.Obfuscation]
		public float H;
		[ProtoMember(2)]
		[System.Reflection.Obfuscation]
		public float S;
		[ProtoMember(3)]
		[System.Reflection.Obfuscation]
		public float V;

		public ColourHSV(float h, float s, float v)
		{
			H = h;
			S = s;
			V = v;
		}

		public void CopyFrom(in ColourHSV colour)
		{
			H = colour.H;
			S = colour.S;
			V = colour.V;
		}

		/// <summary>
		/// Exact comparison of the three components.
		/// </summary>
		public bool IsSameAs(in ColourHSV other)
		{
			return H == other.H && S == other.S && V == other.V;
		}

		public override string ToString() => $"[{H}, {S}, {V}]";
	}
}
