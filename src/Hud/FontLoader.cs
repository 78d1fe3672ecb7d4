using Microsoft.Xna.Framework.Graphics;
using SpriteFontPlus;
using System.IO;

namespace Hud
{
    public class FontLoader
    {
        public struct BakeOptions
        {
            public float FontSize;
            public int TextureWidth;
            public int TextureHeight;
        }

        /// <summary>
        /// Bakes a TrueType font file into a sprite font with a fixed atlas size and character set.
        /// </summary>
        /// <param name="filename"> A full file path to a TTF file. </param>
        /// <param name="device"> A graphics device to use for texture upload. </param>
        /// <param name="includeKana"> Whether Hiragana and Katakana characters are baked too. </param>
        /// <returns> An asset to be cached by content manager. </returns>
        public static SpriteFont LoadSpriteFont(string filename, GraphicsDevice device, bool includeKana)
        {
            var options = new BakeOptions()
            {
                FontSize = 100f,
                TextureWidth = 1024,
                TextureHeight = 1024
            };
            // The stream stays open only while baking; the returned font holds no reference to the
            // file.
            using (var stream = File.OpenRead(filename))
            {
                CharacterRange[] ranges;
                if (includeKana)
                {
                    // The single full-width exclamation mark is added outside the named ranges so
                    // it can be drawn next to kana.
                    ranges = new[] { CharacterRange.BasicLatin, CharacterRange.Latin1Supplement, CharacterRange.LatinExtendedA, CharacterRange.Cyrillic, CharacterRange.Hiragana, CharacterRange.Katakana, new CharacterRange('！') };
                }
                else
                {
                    // The full-width exclamation mark is baked even without kana, so text using it
                    // still renders.
                    ranges = new[] { CharacterRange.BasicLatin, CharacterRange.Latin1Supplement, CharacterRange.LatinExtendedA, CharacterRange.Cyrillic, new CharacterRange('！') };
                }
                // Bake returns plain glyph data; CreateSpriteFont uploads it as a texture on the
                // given device, so the device must be ready before this call. Every range must fit
                // in one 1024x1024 atlas at size 100, and adding ranges makes that harder.
                return TtfFontBaker.Bake(stream, options.FontSize, options.TextureWidth, options.TextureHeight, ranges).CreateSpriteFont(device);
            }
        }

        /// <summary>
        /// Create a new <see cref="DynamicSpriteFont"/> instance with custom baking settings.
        /// </summary>
        /// <param name="fontSize"> Font size.</param>
        /// <param name="primaryFontPath"> Path to TTF file to load. </param>
        /// <param name="secondaryFontPath">  Path to optional secondary TTF file to load for rendering characters not present in primary TTF file. </param>
        /// <param name="tertiaryFontPath"> Path to optional tertiary TTF file to load for rendering characters not present in primary and seconday TTF files. </param>
        /// <param name="outlineThickness"> The outline of the font in pixels. </param>
        /// <param name="shadowThickness"> The shadow of the font in pixels. </param>
        /// <param name="shadowOffsetX"> The horizontal offset of the font shadow in pixels. </param>
        /// <param name="shadowOffsetY"> The vertical offset of the font shadow in pixels. </param>
        /// <param name="shadowOpacity"> The opacity of the font shadow between 0 and 1. </param>
        /// <returns> The new dynamic sprite font. </returns>
        public static DynamicSpriteFont LoadDynamicFont(int fontSize, string primaryFontPath, string secondaryFontPath = null, string tertiaryFontPath = null, int outlineThickness = 0, int shadowThickness = 0, int shadowOffsetX = 0, int shadowOffsetY = 0, float shadowOpacity = 0F)
        {
            DynamicSpriteFont font;

            using (var stream = File.OpenRead(primaryFontPath))
            {
                // The primary file is read through a stream that closes after FromTtf, while the
                // fallbacks are read whole into byte arrays.
                font = DynamicSpriteFont.FromTtf(stream, fontSize, 1024, 1024, outlineThickness, shadowThickness, shadowOffsetX, shadowOffsetY, shadowOpacity);
            }

            // A null path skips the fallback, but an empty string reaches ReadAllBytes and throws.
            if (secondaryFontPath != null)
            {
                font.AddTtf(File.ReadAllBytes(secondaryFontPath));
            }

            // The tertiary font is added after the secondary one, so that order matches the lookup
            // order given in the summary.
            if (tertiaryFontPath != null)
            {
                font.AddTtf(File.ReadAllBytes(tertiaryFontPath));
            }

            return font;
        }
    }
}
