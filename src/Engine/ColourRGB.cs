using System;
using System.Runtime.InteropServices;
using ProtoBuf;

namespace Engine
{
	/// <summary>
	/// An opaque colour with red, green and blue channels from 0 to 1. The channels are plain
	/// float fields in a fixed order, so stored data (JSON fields R, G and B, ProtoMember 1 to 3)
	/// keeps its meaning. Methods that shade a colour return a new value and leave this one as it is.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[StructLayout(LayoutKind.Sequential)]
	[System.Reflection.Obfuscation(ApplyToMembers = false)]
	public struct ColourRGB : IEquatable<ColourRGB>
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

		public ColourRGB(float r, float g, float b)
		{
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// Byte-scale channels from 0 to 255, divided by 255. Example: (255, 215, 0) gives
		/// (1, 0.843, 0). Whole-number arguments pick this overload; float literals pick the 0 to 1 one.
		/// </summary>
		public ColourRGB(int r, int g, int b)
		{
			R = r / 255f;
			G = g / 255f;
			B = b / 255f;
		}

		public void Set(float r, float g, float b)
		{
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// Channel by index: 0 red, 1 green, 2 blue.
		/// </summary>
		public float Get(int index)
		{
			switch (index)
			{
				case 0: return R;
				case 1: return G;
				case 2: return B;
				default: throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Moves every channel toward white by amount (0 leaves the colour, 1 gives white).
		/// Example: 0.4 lightened by 0.5 gives 0.7.
		/// </summary>
		public ColourRGB Lighten(float amount)
		{
			return new ColourRGB(R + (1f - R) * amount, G + (1f - G) * amount, B + (1f - B) * amount);
		}

		/// <summary>
		/// Moves every channel toward black by amount (0 leaves the colour, 1 gives black).
		/// Example: 0.4 darkened by 0.5 gives 0.2.
		/// </summary>
		public ColourRGB Darken(float amount)
		{
			return new ColourRGB(R * (1f - amount), G * (1f - amount), B * (1f - amount));
		}

		/// <summary>
		/// Moves every channel toward the colour's grey level (luma 0.299 R + 0.587 G + 0.114 B)
		/// by amount: 0 leaves the colour, 1 gives the grey of the same brightness.
		/// </summary>
		public ColourRGB Desaturate(float amount)
		{
			float grey = 0.299f * R + 0.587f * G + 0.114f * B;
			return new ColourRGB(R + (grey - R) * amount, G + (grey - G) * amount, B + (grey - B) * amount);
		}

		/// <summary>
		/// Hue in degrees from 0 up to 360 (red 0, green 120, blue 240). Greys, where all three
		/// channels are equal, have no hue and give 0.
		/// </summary>
		public float GetHue()
		{
			float max = Math.Max(R, Math.Max(G, B));
			float min = Math.Min(R, Math.Min(G, B));
			float delta = max - min;
			if (delta <= 0f)
			{
				return 0f;
			}
			float hue;
			if (max == R)
			{
				hue = 60f * ((G - B) / delta);
			}
			else if (max == G)
			{
				hue = 60f * ((B - R) / delta + 2f);
			}
			else
			{
				hue = 60f * ((R - G) / delta + 4f);
			}
			if (hue < 0f)
			{
				hue += 360f;
			}
			return hue;
		}

		/// <summary>
		/// Exact comparison of the three channels.
		/// </summary>
		public bool Equals(ColourRGB other)
		{
			return R == other.R && G == other.G && B == other.B;
		}

		public override bool Equals(object obj)
		{
			return obj is ColourRGB other && Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(R, G, B);
		}

		public override string ToString() => $"[{R}, {G}, {B}]";
	}
}
