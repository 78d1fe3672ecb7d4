using App;
using Microsoft.Xna.Framework;

namespace App
{
	/// <summary>
	/// Converts 0–1 float channels to an XNA Color by multiplying by 255 and casting to byte;
	/// FromFloats sets alpha to 255.
	/// </summary>
	public static class XnaColourConverter
	{
        public static Microsoft.Xna.Framework.Color FromFloats(float r, float g, float b)
        {
            // The cast truncates, so 0.5 gives 127 rather than 128, and inputs outside 0–1 are not
            // clamped before the cast.
            return new Microsoft.Xna.Framework.Color((byte)(r * 255), (byte)(g * 255), (byte)(b * 255), (byte)(255));
        }
        public static Microsoft.Xna.Framework.Color FromFloatsWithAlpha(float r, float g, float b, float a)
        {
            return new Microsoft.Xna.Framework.Color((byte)(r * 255), (byte)(g * 255), (byte)(b * 255), (byte)(a * 255));
        }
	}
}
