/*
 * Converts engine RGB colours to XNA, to opaque RGBA, or to HSV.
 */
using System;
using Engine;

namespace App
{
	public static class ColourRGBExtensions
	{
        public static Microsoft.Xna.Framework.Color ToXnaColor(this ColourRGB col)
        {
            return XnaColourConverter.FromFloats(col.R, col.G, col.B);
        }
        public static ColourRGBA ToColourRGBA(this ColourRGB col)
        {
            return new ColourRGBA(col.R, col.G, col.B, 1);
        }
        public static ColourHSV ToColourHSV(this ColourRGB col)
        {
            float max = Math.Max(col.R, Math.Max(col.G, col.B));
            float min = Math.Min(col.R, Math.Min(col.G, col.B));
            // Saturation is 1 − min/max and value is max, and black is forced to saturation 0 so
            // there is no division by zero; for example, (1, 0.5, 0) gives S=1 and V=1.
            return new ColourHSV(col.GetHue(), (max == 0) ? (0) : (1f - (1f * min / max)), max);
        }
	}
}
