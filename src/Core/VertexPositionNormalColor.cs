/*
 * Defines a vertex that holds a position, a normal and a colour, with a VertexDeclaration that
 * tells the graphics device its layout in draw calls such as VertexBuffer's PositionNormalColor
 * kind. Equality compares all three fields.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Runtime.InteropServices;

namespace Core
{
	/// <summary>
	/// Pack = 1 lays out two 12-byte Vector3 fields and then a 4-byte Color, so the declared
	/// offsets 0, 12 and 24 match and each vertex takes 28 bytes.
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
	[Serializable]
	public struct VertexPositionNormalColor : IVertexType
	{
		public Vector3 Position;
		public Vector3 Normal;
		public Color Color;
		public static readonly VertexDeclaration Declaration = new VertexDeclaration(new VertexElement[3]
		{
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
			new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0)
		});
		VertexDeclaration IVertexType.VertexDeclaration {
			get {
				return Declaration;
			}
		}
		public VertexPositionNormalColor(Vector3 d, Vector3 e, Color f) {
			Position = d;
			Normal = e;
			Color = f;
		}
		/// <summary>
		/// Every value hashes to 0, which still agrees with Equals because equal values share a
		/// hash.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
		public override string ToString()
		{
			return "{{Position:" + Position.ToString() + " Normal:" + Normal.ToString() + " Color:" + Color.ToString() + "}}";
		}
		public static bool operator ==(VertexPositionNormalColor d, VertexPositionNormalColor e)
		{
			return d.Position == e.Position && d.Normal == e.Normal && d.Color == e.Color;
		}
		public static bool operator !=(VertexPositionNormalColor d, VertexPositionNormalColor e)
		{
			return !(d == e);
		}
		public override bool Equals(object d)
		{
			// Checks the exact runtime type before unboxing, so an object of another type returns
			// false instead of throwing.
			return d != null && d.GetType() == base.GetType() && (VertexPositionNormalColor)d == this;
		}
	}
}
