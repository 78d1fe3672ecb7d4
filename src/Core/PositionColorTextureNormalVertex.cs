using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Runtime.InteropServices;

namespace Core
{
	/// <summary>
	/// Packed and sequential, so the fields sit at byte offsets 0, 12, 16 and 24: a 12-byte
	/// Vector3, a 4-byte Color, an 8-byte Vector2 and a 12-byte Vector3, for a 36-byte stride.
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
	[Serializable]
	public struct PositionColorTextureNormalVertex : IVertexType
	{
		public Vector3 Position;
		public Color Color;
		public Vector2 TextureCoordinate;
		public Vector3 Normal;
		/// <summary>
		/// These offsets must match the field order and sizes above.
		/// </summary>
		public static readonly VertexDeclaration Declaration = new VertexDeclaration(new VertexElement[4]
		{
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
			new VertexElement(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
			new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0)
		});
		VertexDeclaration IVertexType.VertexDeclaration {
			get {
				return Declaration;
			}
		}
		public PositionColorTextureNormalVertex(Vector3 d, Color e, Vector2 f, Vector3 g) {
			Position = d;
			Color = e;
			TextureCoordinate = f;
			Normal = g;
		}
		public override string ToString()
		{
			return "{{Position:" + Position.ToString() + " Color:" + Color.ToString() + " TextureCoordinate:" + TextureCoordinate.ToString() + " Normal:" + Normal.ToString() + "}}";
		}
	}
}
