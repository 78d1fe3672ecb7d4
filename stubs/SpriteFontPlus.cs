// Stand-in for the SpriteFontPlus package (DynamicSpriteFont, TtfFontBaker, CharacterRange), with the members
// Hud/FontLoader.cs and App/TextRenderer.cs call. DynamicSpriteFont draws through FontStashSharp.MonoGame
// (glyphs rasterised on demand into atlas textures); TtfFontBaker bakes the asked character ranges of a TTF
// file into one texture with StbTrueTypeSharp and builds a real MonoGame SpriteFont from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StbTrueTypeSharp;

namespace SpriteFontPlus
{
	/// <summary>A run of Unicode code points, first to last inclusive.</summary>
	public struct CharacterRange
	{
		public static readonly CharacterRange BasicLatin = new CharacterRange('\u0020', '\u007F');
		public static readonly CharacterRange Latin1Supplement = new CharacterRange('\u00A0', '\u00FF');
		public static readonly CharacterRange LatinExtendedA = new CharacterRange('\u0100', '\u017F');
		public static readonly CharacterRange Cyrillic = new CharacterRange('\u0400', '\u04FF');
		public static readonly CharacterRange Hiragana = new CharacterRange('\u3040', '\u309F');
		public static readonly CharacterRange Katakana = new CharacterRange('\u30A0', '\u30FF');

		public CharacterRange(char start, char end)
		{
			Start = start;
			End = end;
		}

		public CharacterRange(char single) : this(single, single)
		{
		}

		public char Start { get; }

		public char End { get; }
	}

	/// <summary>A font drawn through FontStashSharp, with an optional outline and drop shadow.</summary>
	public class DynamicSpriteFont
	{
		private readonly FontSystem fontSystem;
		private readonly FontStashSharp.DynamicSpriteFont font;
		private readonly int outline;
		private readonly int shadow;
		private readonly Vector2 shadowOffset;
		private readonly float shadowOpacity;

		private DynamicSpriteFont(FontSystem fontSystem, int size, int outline, int shadow, Vector2 shadowOffset, float shadowOpacity)
		{
			this.fontSystem = fontSystem;
			font = fontSystem.GetFont(size);
			this.outline = outline;
			this.shadow = shadow;
			this.shadowOffset = shadowOffset;
			this.shadowOpacity = shadowOpacity;
		}

		/// <summary>Extra space between characters, in pixels.</summary>
		public float Spacing { get; set; }

		/// <summary>The atlas textures the glyphs drawn so far were put in.</summary>
		public IEnumerable<Texture2D> Textures => fontSystem.Atlases.Select(a => a.Texture);

		/// <summary>
		/// Loads a TTF font from the stream (read whole here) with glyph atlases of textureWidth x textureHeight.
		/// A positive outline strokes the glyphs that many pixels wide. A positive shadow draws, under the text,
		/// a black copy blurred by that many pixels, moved by (shadowOffsetX, shadowOffsetY) and with shadowOpacity.
		/// </summary>
		public static DynamicSpriteFont FromTtf(Stream ttfStream, int size, int textureWidth, int textureHeight, int outline, int shadow, int shadowOffsetX, int shadowOffsetY, float shadowOpacity)
		{
			FontSystem system = new FontSystem(new FontSystemSettings() { TextureWidth = textureWidth, TextureHeight = textureHeight });
			system.AddFont(ReadAll(ttfStream));
			return new DynamicSpriteFont(system, size, outline, shadow, new Vector2(shadowOffsetX, shadowOffsetY), shadowOpacity);
		}

		/// <summary>Adds a fallback font, used for the characters the fonts added before it lack.</summary>
		public void AddTtf(byte[] ttf)
		{
			fontSystem.AddFont(ttf);
		}

		public Vector2 MeasureString(string text)
		{
			return outline > 0
				? font.MeasureString(text, null, Spacing, 0, FontSystemEffect.Stroked, outline)
				: font.MeasureString(text, null, Spacing);
		}

		public void DrawString(SpriteBatch batch, string text, Vector2 position, Color color, Vector2 scale, float depth)
		{
			if (shadow > 0)
			{
				font.DrawText(batch, text, position + shadowOffset * scale, Color.Black * shadowOpacity, 0, Vector2.Zero, scale, depth, Spacing, 0, TextStyle.None, FontSystemEffect.Blurry, shadow);
			}
			if (outline > 0)
			{
				font.DrawText(batch, text, position, color, 0, Vector2.Zero, scale, depth, Spacing, 0, TextStyle.None, FontSystemEffect.Stroked, outline);
			}
			else
			{
				font.DrawText(batch, text, position, color, 0, Vector2.Zero, scale, depth, Spacing);
			}
		}

		internal static byte[] ReadAll(Stream stream)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}

	public static class TtfFontBaker
	{
		/// <summary>
		/// Rasterises the characters of the ranges that the font has, at fontPixelHeight pixels from the
		/// top of the highest glyph to the bottom of the lowest, into one textureWidth x textureHeight
		/// coverage map. Ranges are packed in the order given; the characters that no longer fit are left out.
		/// </summary>
		public static unsafe TtfFontBakerResult Bake(Stream ttfStream, float fontPixelHeight, int textureWidth, int textureHeight, IEnumerable<CharacterRange> characterRanges)
		{
			byte[] ttf = DynamicSpriteFont.ReadAll(ttfStream);
			StbTrueType.stbtt_fontinfo info = StbTrueType.CreateFont(ttf, 0);
			if (info == null)
			{
				throw new InvalidDataException("Not a TrueType font.");
			}
			float scale = StbTrueType.stbtt_ScaleForPixelHeight(info, fontPixelHeight);
			int ascent, descent, lineGap;
			StbTrueType.stbtt_GetFontVMetrics(info, &ascent, &descent, &lineGap);

			byte[] pixels = new byte[textureWidth * textureHeight];
			SortedDictionary<char, BakedGlyph> glyphs = new SortedDictionary<char, BakedGlyph>();
			int leftOut = 0;
			StbTrueType.stbtt_pack_context context = new StbTrueType.stbtt_pack_context();
			fixed (byte* ttfPtr = ttf)
			fixed (byte* pixelsPtr = pixels)
			{
				if (StbTrueType.stbtt_PackBegin(context, pixelsPtr, textureWidth, textureHeight, textureWidth, 1, null) == 0)
				{
					throw new InvalidOperationException("Could not start packing the font.");
				}
				StbTrueType.stbtt_PackSetSkipMissingCodepoints(context, 1);
				foreach (CharacterRange range in characterRanges)
				{
					StbTrueType.stbtt_packedchar[] packed = new StbTrueType.stbtt_packedchar[range.End - range.Start + 1];
					fixed (StbTrueType.stbtt_packedchar* packedPtr = packed)
					{
						StbTrueType.stbtt_PackFontRange(context, ttfPtr, 0, fontPixelHeight, range.Start, packed.Length, packedPtr);
					}
					for (int i = 0; i < packed.Length; i++)
					{
						char c = (char)(range.Start + i);
						if (glyphs.ContainsKey(c) || StbTrueType.stbtt_FindGlyphIndex(info, c) == 0)
						{
							continue;
						}
						StbTrueType.stbtt_packedchar p = packed[i];
						if (p.xadvance == 0 && p.x1 == 0 && p.y1 == 0)
						{
							leftOut++;
							continue;
						}
						glyphs[c] = new BakedGlyph(
							new Rectangle(p.x0, p.y0, p.x1 - p.x0, p.y1 - p.y0),
							new Point((int)Math.Round(p.xoff), (int)Math.Round(p.yoff + ascent * scale)),
							p.xadvance);
					}
				}
				StbTrueType.stbtt_PackEnd(context);
			}
			if (leftOut > 0)
			{
				Console.WriteLine("TtfFontBaker: " + leftOut + " characters did not fit in " + textureWidth + "x" + textureHeight + " and were left out.");
			}
			int lineSpacing = (int)Math.Round((ascent - descent + lineGap) * scale);
			return new TtfFontBakerResult(pixels, textureWidth, textureHeight, glyphs, lineSpacing);
		}
	}

	internal readonly struct BakedGlyph
	{
		public readonly Rectangle Bounds;
		public readonly Point Offset;
		public readonly float Advance;

		public BakedGlyph(Rectangle bounds, Point offset, float advance)
		{
			Bounds = bounds;
			Offset = offset;
			Advance = advance;
		}
	}

	/// <summary>The baked coverage map and glyph metrics, ready to be uploaded as a SpriteFont.</summary>
	public class TtfFontBakerResult
	{
		private readonly byte[] coverage;
		private readonly int width;
		private readonly int height;
		private readonly SortedDictionary<char, BakedGlyph> glyphs;
		private readonly int lineSpacing;

		internal TtfFontBakerResult(byte[] coverage, int width, int height, SortedDictionary<char, BakedGlyph> glyphs, int lineSpacing)
		{
			this.coverage = coverage;
			this.width = width;
			this.height = height;
			this.glyphs = glyphs;
			this.lineSpacing = lineSpacing;
		}

		/// <summary>
		/// Uploads the map as a white texture with premultiplied alpha (as SpriteBatch's default blend expects)
		/// and builds a SpriteFont on it. It has no default character: TextRenderer replaces missing ones.
		/// </summary>
		public SpriteFont CreateSpriteFont(GraphicsDevice device)
		{
			Color[] data = new Color[coverage.Length];
			for (int i = 0; i < coverage.Length; i++)
			{
				byte a = coverage[i];
				data[i] = new Color(a, a, a, a);
			}
			Texture2D texture = new Texture2D(device, width, height, false, SurfaceFormat.Color);
			texture.SetData(data);

			List<Rectangle> bounds = new List<Rectangle>();
			List<Rectangle> cropping = new List<Rectangle>();
			List<char> characters = new List<char>();
			List<Vector3> kerning = new List<Vector3>();
			foreach (KeyValuePair<char, BakedGlyph> g in glyphs)
			{
				characters.Add(g.Key);
				bounds.Add(g.Value.Bounds);
				cropping.Add(new Rectangle(g.Value.Offset.X, g.Value.Offset.Y, g.Value.Bounds.Width, g.Value.Bounds.Height));
				kerning.Add(new Vector3(0, g.Value.Advance, 0));
			}
			return new SpriteFont(texture, bounds, cropping, characters, lineSpacing, 0, kerning, null);
		}
	}
}
