/*
 * Holds shared colour constants that are created once when the class is first used; the
 * translucent ones pair an engine colour with an alpha of 0.8 or 0.9.
 */
using Engine;

namespace App
{
	public static class ColourPresets
	{
		public static readonly ColourRGBA WhiteOpaque = new ColourRGBA(Colour.White, 1);
		public static readonly ColourRGBA GreenTranslucent = new ColourRGBA(Colour.GreenA.Darken(0.3f), 0.9f);
		public static readonly ColourRGBA RedTranslucent = new ColourRGBA(Colour.RedA, 0.9f);
		public static readonly ColourRGBA WhiteTranslucent = new ColourRGBA(Colour.White, 0.9f);
		public static readonly ColourRGBA GrayTranslucent = new ColourRGBA(Colour.Gray, 0.8f);
		/// <summary>
		/// Byte values 20, 25 and 28 are scaled to 0–1, the same division that ByteColourConverter
		/// performs.
		/// </summary>
		public static readonly ColourRGB BackgroundDark = new ColourRGB(20 / 255.0f, 25 / 255.0f, 28 / 255.0f);
	}
}
