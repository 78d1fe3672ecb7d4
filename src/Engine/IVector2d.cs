/*
 * Small value types: an integer pair, a byte pair, a float pair, a bool triple, and float and
 * integer sizes. Each Serializable variant carries protobuf field numbers 1 and 2 and converts
 * implicitly to and from its plain counterpart, so plain values can be stored through it. The
 * mutating methods change the struct in place; called on a copy, such as one read from a property,
 * they change only that copy.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using ProtoBuf;
using Newtonsoft.Json;
using App;

namespace Engine
{

	[Obfuscation(ApplyToMembers = false)]
	public struct IVector2d
	{
		[Obfuscation]
		public int X;

		[Obfuscation]
		public int Y;

		public IVector2d(int x, int y)
		{
			X = x;
			Y = y;
		}

		public IVector2d(int v)
		{
			X = v;
			Y = v;
		}

		public IVector2d(in IVector2d v)
		{
			X = v.X;
			Y = v.Y;
		}

		public void CopyFrom(in IVector2d v)
		{
			X = v.X;
			Y = v.Y;
		}

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}

		public void SetZero()
		{
			X = 0;
			Y = 0;
		}

		public void SetOne()
		{
			X = 1;
			Y = 1;
		}

        public bool IsEqualTo(IVector2d d)
		{
			if (X == d.X && Y == d.Y)
			{
				return true;
			}
			return false;
		}

		public static IVector2d operator *(IVector2d d, int e)
		{
			return new IVector2d(d.X * e, d.Y * e);
		}

		public static IVector2d operator /(IVector2d d, int e)
		{
			// Integer division truncates toward zero, so (7, -7) / 2 is (3, -3); dividing by 0
			// throws DivideByZeroException.
			return new IVector2d(d.X / e, d.Y / e);
		}

		public override string ToString()
		{
			return X.ToString() + ", " + Y.ToString();
		}
	}


	[ProtoContract]
	[Obfuscation(ApplyToMembers = false)]
	public struct SerializableIVector2d
	{
		/// <summary>
		/// The ProtoMember numbers identify the fields in stored data; changing them makes existing
		/// data read into the wrong fields.
		/// </summary>
		[Obfuscation]
		[ProtoMember(1)]
		public int X;

		[Obfuscation]
		[ProtoMember(2)]
		public int Y;

		public SerializableIVector2d(int x, int y)
		{
			X = x;
			Y = y;
		}

		public override string ToString()
		{
			// Writes "[x, y]", unlike the "x, y" form of IVector2d.ToString.
			return string.Format("[{0}, {1}]", X, Y);
		}

		/// <summary>
		/// Both conversions copy the two fields unchanged, so the plain and serializable forms can
		/// be assigned to each other freely.
		/// </summary>
		public static implicit operator IVector2d(SerializableIVector2d d)
		{
			return new IVector2d(d.X, d.Y);
		}

		public static implicit operator SerializableIVector2d(IVector2d d)
		{
			return new SerializableIVector2d(d.X, d.Y);
		}
	}

	[Obfuscation(ApplyToMembers = false)]
	public struct UCVector2d
	{
		/// <summary>
		/// Each component is a byte and holds 0 to 255.
		/// </summary>
		[Obfuscation]
		public byte X;

		[Obfuscation]
		public byte Y;

		public UCVector2d(byte x, byte y)
		{
			X = x;
			Y = y;
		}

		public UCVector2d(byte xAndY)
		{
			X = xAndY;
			Y = xAndY;
		}

		public UCVector2d(in UCVector2d v)
		{
			X = v.X;
			Y = v.Y;
		}

		public void CopyFrom(in UCVector2d v)
		{
			X = v.X;
			Y = v.Y;
		}

		public void Set(byte x, byte y)
		{
			X = x;
			Y = y;
		}

		public void SetZero()
		{
			X = 0;
			Y = 0;
		}

		public void SetOne()
		{
			X = 1;
			Y = 1;
		}

		public bool IsEqualTo(UCVector2d d)
		{
			if (X == d.X && Y == d.Y)
			{
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return X.ToString() + ", " + Y.ToString();
		}
	}

	[Obfuscation(ApplyToMembers = false)]
	public struct Array2
	{
		[Obfuscation]
		public float V0;

		[Obfuscation]
		public float V1;

		public Array2(float v0, float v1)
		{
			V0 = v0;
			V1 = v1;
		}

		public void SetComponent(int i, float v)
		{
			// Only indices 0 and 1 are valid; any other index logs an error and leaves both values
			// unchanged.
			if (i == 0)
			{
				V0 = v;
			}
			else if (i == 1)
			{
				V1 = v;
			}
			else
			{
				Log2.Error("Bad index: " + i);
			}
		}

		public void Set(float v0, float v1)
		{
			V0 = v0;
			V1 = v1;
		}
	}

	[ProtoContract]
	[Obfuscation(ApplyToMembers = false)]
	public struct SerializableArray2
	{
		[Obfuscation]
		[ProtoMember(1)]
		public float V0;

		[Obfuscation]
		[ProtoMember(2)]
		public float V1;

		public SerializableArray2(float v0, float v1)
		{
			V0 = v0;
			V1 = v1;
		}

		public override string ToString()
		{
			return string.Format("[{0}, {1}]", V0, V1);
		}

		public static implicit operator Array2(SerializableArray2 d)
		{
			return new Array2(d.V0, d.V1);
		}

		public static implicit operator SerializableArray2(Array2 d)
		{
			return new SerializableArray2(d.V0, d.V1);
		}

		/// <summary>
		/// Same index rule as Array2.SetComponent.
		/// </summary>
		public void SetComponent(int i, float v)
		{
			if (i == 0)
			{
				V0 = v;
			}
			else if (i == 1)
			{
				V1 = v;
			}
			else
			{
				Log2.Error("Bad index: " + i);
			}
		}
	}

	[Obfuscation(ApplyToMembers = false)]
	public struct BVector3d
	{
		[Obfuscation]
		public bool X;

		[Obfuscation]
		public bool Y;

		[Obfuscation]
		public bool Z;

		public BVector3d(bool x, bool y, bool z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public void Set(bool x, bool y, bool z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	[Obfuscation(ApplyToMembers = false)]
	public struct Size
	{
		[Obfuscation]
		public float W;

		[Obfuscation]
		public float H;

		public Size(float x, float y)
		{
			W = x;
			H = y;
		}

		public Size(float v)
		{
			W = v;
			H = v;
		}

		public Size(in Size v)
		{
			W = v.W;
			H = v.H;
		}

		public void CopyFrom(in Size v)
		{
			W = v.W;
			H = v.H;
		}

		public void Set(float x, float y)
		{
			W = x;
			H = y;
		}

		public void SetZero()
		{
			W = 0f;
			H = 0f;
		}

		public void SetOne()
		{
			W = 1f;
			H = 1f;
		}

		public bool IsEqualTo(in Size s)
		{
			return W == s.W && H == s.H;
		}

		/// <summary>
		/// Derived values, so Newtonsoft.Json leaves them out of serialized output.
		/// </summary>
		[JsonIgnore]
		public float HalfWidth
		{
			get
			{
				return W / 2f;
			}
		}

		[JsonIgnore]
		public float HalfHeight
		{
			get
			{
				return H / 2f;
			}
		}

		public static Size operator -(Size d)
		{
			return new Size(-d.W, -d.H);
		}

		public static Size operator +(Size d, float e)
		{
			return new Size(d.W + e, d.H + e);
		}

		public static Size operator -(Size d, float e)
		{
			return new Size(d.W - e, d.H - e);
		}

		public static Size operator *(Size d, float e)
		{
			return new Size(d.W * e, d.H * e);
		}

		/// <summary>
		/// Float division by zero gives infinity or NaN rather than throwing.
		/// </summary>
		public static Size operator /(Size d, float e)
		{
			return new Size(d.W / e, d.H / e);
		}

		public static Size operator +(Size d, Size e)
		{
			return new Size(d.W + e.W, d.H + e.H);
		}

		public static Size operator -(Size d, Size e)
		{
			return new Size(d.W - e.W, d.H - e.H);
		}

		public static Size operator *(Size d, Size e)
		{
			return new Size(d.W * e.W, d.H * e.H);
		}

		public static Size operator /(Size d, Size e)
		{
			return new Size(d.W / e.W, d.H / e.H);
		}

		public override string ToString()
		{
			// Three decimals in the current culture, for example "1.500 x 2.000".
			return W.ToString("F3") + " x " + H.ToString("F3");
		}
	}

	[Obfuscation(ApplyToMembers = false)]
	public struct ISize
	{
		[Obfuscation]
		public int W;

		[Obfuscation]
		public int H;

		public ISize(int x, int y)
		{
			W = x;
			H = y;
		}

		public ISize(int v)
		{
			W = v;
			H = v;
		}

		public ISize(in ISize v)
		{
			W = v.W;
			H = v.H;
		}

		public void CopyFrom(in ISize v)
		{
			W = v.W;
			H = v.H;
		}

		public void Set(int x, int y)
		{
			W = x;
			H = y;
		}

		public void SetZero()
		{
			W = 0;
			H = 0;
		}

		public void SetOne()
		{
			W = 1;
			H = 1;
		}

		public bool IsEqualTo(in ISize s)
		{
			return W == s.W && H == s.H;
		}

		[JsonIgnore]
		public float HalfWidth
		{
			get
			{
				// Float division keeps the half for odd sizes: a width of 5 gives 2.5.
				return W / 2f;
			}
		}

		[JsonIgnore]
		public float HalfHeight
		{
			get
			{
				return H / 2f;
			}
		}

		public static ISize operator *(ISize d, int e)
		{
			return new ISize(d.W * e, d.H * e);
		}

		public static ISize operator /(ISize d, int e)
		{
			// Truncates toward zero and throws on division by 0, as with IVector2d.
			return new ISize(d.W / e, d.H / e);
		}

		/// <summary>
		/// Scales a Vector2 per axis: (0.5, 0.25) × (800, 600) gives (400, 150).
		/// </summary>
		public static Vector2 operator *(Vector2 d, ISize e)
		{
			return new Vector2(d.X * (float)e.W, d.Y * (float)e.H);
		}

		public static Vector2 operator /(Vector2 d, ISize e)
		{
			// A zero W or H gives infinity or NaN in that component.
			return new Vector2(d.X / (float)e.W, d.Y / (float)e.H);
		}

		public override string ToString()
		{
			return W.ToString() + " x " + H.ToString();
		}
	}
}
