/*
 * Turns 0–255 byte channels into the engine's 0–1 float colours by dividing each by 255, as
 * XnaColourExtensions uses it.
 */
using App;
using Microsoft.Xna.Framework;

namespace App
{
	public static class ByteColourConverter
	{
        public static Engine.ColourRGB FromBytes(byte r, byte g, byte b)
        {
            // The float cast comes before the division, so integer division cannot occur; for
            // example, a byte of 51 gives 0.2.
            return new Engine.ColourRGB(((float)(r) / 255), ((float)(g) / 255), ((float)(b) / 255));
        }

        public static Engine.ColourRGBA FromBytesWithAlpha(byte r, byte g, byte b, byte a)
        {
            return new Engine.ColourRGBA(((float)(r) / 255), ((float)(g) / 255), ((float)(b) / 255), ((float)(a) / 255));
        }
	}
}
