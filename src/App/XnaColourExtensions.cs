/*
 * Converts an XNA Color to engine colours through ByteColourConverter.
 */
using Engine;

namespace App
{
	public static class XnaColourExtensions
	{
        public static ColourRGB ToColourRGB(this Microsoft.Xna.Framework.Color col)
        {
            // Alpha is dropped without premultiplying, unlike ColourRGBAExtensions.ToColourRGB.
            return ByteColourConverter.FromBytes(col.R, col.G, col.B);
        }
        public static ColourRGBA ToColourRGBA(this Microsoft.Xna.Framework.Color col)
        {
            return ByteColourConverter.FromBytesWithAlpha(col.R, col.G, col.B, col.A);
        }
	}
}
