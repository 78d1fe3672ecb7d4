/*
 * Converts engine RGBA colours to XNA colours, or to RGB by folding alpha into the channels.
 */
using Engine;

namespace App
{
	public static class ColourRGBAExtensions
	{
        public static Microsoft.Xna.Framework.Color ToXnaColor(this ColourRGBA col)
        {
            return XnaColourConverter.FromFloatsWithAlpha(col.R, col.G, col.B, col.A);
        }
        public static ColourRGB ToColourRGB(this ColourRGBA col)
        {
            // Each channel is premultiplied by alpha, which is the same as blending over black;
            // red 1 at alpha 0.5 becomes 0.5.
            return new ColourRGB(col.R * col.A, col.G * col.A, col.B * col.A);
        }
	}
}
