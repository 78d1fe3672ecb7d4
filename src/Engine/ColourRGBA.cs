using System;
using System.Runtime.InteropServices;
using ProtoBuf;

namespace Engine
{
	/// <summary>
	/// A colour with red, green, blue and alpha channels from 0 to 1. The channels are plain float
	/// fields in a fixed order (JSON fields R, G, B and A, ProtoMember 1 to 4). The setters change
	/// this value in place, so a colour held in a field is changed where it is stored.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[StructLayout(LayoutKind.Sequential)]
	[System.Reflection.Obfuscation(ApplyToMembers = false)]
	public struct ColourRGBA : IEquatable<ColourRGBA>
	{
		[ProtoMember(1)]
		[System.Reflection.Obfuscation]
		public float R;
		[ProtoMember(2)]
		[System.Reflection.Obfuscation]
		public float G;
		[ProtoMember(3)]
		[System.Reflection.Obfuscation]
		public float B;
		[ProtoMember(4)]
		[System.Reflection.Obfuscation]
		public float A;

		public ColourRGBA(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public ColourRGBA(in ColourRGB colour, float a)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = a;
		}

		/// <summary>
		/// The RGB colour made fully opaque (alpha 1).
		/// </summary>
		public ColourRGBA(in ColourRGB colour)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = 1f;
		}

		public ColourRGBA(in ColourRGBA colour)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = colour.A;
		}

		public void Set(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public void Set(in ColourRGB colour, float a)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = a;
		}

		public void CopyFrom(in ColourRGBA colour)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = colour.A;
		}

		/// <summary>
		/// Copies red, green and blue; alpha keeps its value.
		/// </summary>
		public void CopyFrom(in ColourRGB colour)
		{
			R = colour.R;
			G = colour.G;
			B = colour.B;
		}

		/// <summary>
		/// Opaque white (1, 1, 1, 1): the neutral tint, which leaves what it multiplies unchanged.
		/// </summary>
		public void Reset()
		{
			R = 1f;
			G = 1f;
			B = 1f;
			A = 1f;
		}

		/// <summary>
		/// Opaque black (0, 0, 0, 1), as a material's emissive colour that gives off no light.
		/// </summary>
		public void SetBlack()
		{
			R = 0f;
			G = 0f;
			B = 0f;
			A = 1f;
		}

		/// <summary>
		/// Channel by index: 0 red, 1 green, 2 blue, 3 alpha.
		/// </summary>
		public float Get(int index)
		{
			switch (index)
			{
				case 0: return R;
				case 1: return G;
				case 2: return B;
				case 3: return A;
				default: throw new IndexOutOfRangeException();
			}
		}

		public void Set(int index, float value)
		{
			switch (index)
			{
				case 0: R = value; break;
				case 1: G = value; break;
				case 2: B = value; break;
				case 3: A = value; break;
				default: throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Limits every channel to the range 0 to 1.
		/// </summary>
		public void Clamp()
		{
			R = Math.Clamp(R, 0f, 1f);
			G = Math.Clamp(G, 0f, 1f);
			B = Math.Clamp(B, 0f, 1f);
			A = Math.Clamp(A, 0f, 1f);
		}

		/// <summary>
		/// Exact comparison of all four channels.
		/// </summary>
		public bool Equals(ColourRGBA other)
		{
			return R == other.R && G == other.G && B == other.B && A == other.A;
		}

		public override bool Equals(object obj)
		{
			return obj is ColourRGBA other && Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(R, G, B, A);
		}

		public static bool operator ==(ColourRGBA left, ColourRGBA right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(ColourRGBA left, ColourRGBA right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// The RGB colour made fully opaque (alpha 1), as the one-argument constructor does.
		/// </summary>
		public static explicit operator ColourRGBA(ColourRGB colour)
		{
			return new ColourRGBA(in colour, 1f);
		}

		public override string ToString() => $"[{R}, {G}, {B}, {A}]";
	}
}
