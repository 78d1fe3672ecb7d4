/*
 * Renders text with either a bitmap SpriteFont or a SpriteFontPlus dynamic font, loaded from the
 * description held in Settings. LoadFont creates the font and a lighting effect, and for bitmap
 * fonts it fills a per-character width table that measuring and line layout read. Drawing is
 * bracketed: a BeginDrawing variant or BeginPureDrawing stops any running sprite batch and sets
 * blend or matrix state, DrawTextAligned and LayoutText place lines by alignment, and EndDrawing
 * restores what was active before. Scale and tint are shared state that every measure and draw
 * call reads, and a resize handler recomputes the combined render scale when the viewport changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteFontPlus;
using System;
using System.Collections.Generic;
using System.Linq;

using Core;
using Engine;
using Hud;

namespace App
{
	public class TextRenderer
	{
		/// <summary>
		/// Drawing mode. Mode 2 draws with the renderer's matrices instead of the sprite batch scaling.
		/// </summary>
		private sbyte drawMode = 0;

		/// <summary>
		/// Delegate used by LoadFont() if the load type is Callback.
		/// </summary>
		public static FontLoaderCallback TtfFontLoader = null;

		private AppGame game;
		private ScreenScaler screenScaler;
		private SpriteRenderer renderer;
		/// <summary>
		/// Built by LoadFont. In modes 0 and 1 a bitmap font is drawn only while this is non-null,
		/// and in mode 2 its matrices place bitmap text.
		/// </summary>
		private LightingEffect effect = null;

		/// <summary>
		/// User scale on top of Settings.Scale. Every path that clears hasScale also sets this to
		/// (1,1), so code that multiplies by it without checking hasScale gets the unscaled result.
		/// </summary>
		private Vector2 scaleFactor = new Vector2(1.0f, 1.0f);
		/// <summary>
		/// scaleFactor × Settings.Scale × renderer.ViewportScale, used by modes 0 and 1 whose
		/// positions are already in viewport pixels.
		/// </summary>
		private Vector2 renderScale = Vector2.Zero;
		/// <summary>
		/// Same product without the viewport scale, used in mode 2 where the renderer's matrices
		/// place the text.
		/// </summary>
		private Vector2 pureScale = Vector2.One;

		private bool hasScale = false;

		private ColourRGBA tint = new ColourRGBA();
		private bool hasTint = false;

		/// <summary>
		/// Colour passed to every draw call; white when no tint is set.
		/// </summary>
		private Color drawColour = Color.White;

		/// <summary>
		/// When non-zero, LayoutText advances by this per line instead of the scaled line height.
		/// </summary>
		private float lineSpacing = 0.0f;
		/// <summary>
		/// Tallest measured glyph, before Settings.Scale and LineHeightScale.
		/// </summary>
		private float maxCharHeight = 0.0f;

		/// <summary>
		/// maxCharHeight × Settings.Scale.Y × LineHeightScale; kept in step by UpdateMaxCharHeight.
		/// </summary>
		private float lineHeight = 0.0f;

		private bool isDrawing = false;

		/// <summary>
		/// Character index whose X position DrawString records into cursorX; -1 turns tracking off.
		/// </summary>
		private int cursorIndex = -1;
		private float cursorX = 0.0f;

		private bool limitEnabled = false;
		private float limitValue = 0.0f;

		/// <summary>
		/// Auto reset at Unload()
		/// </summary>
		public SpriteFont BitmapFont = null;
		public SpriteFontPlus.DynamicSpriteFont DynamicFont = null;

		/// <summary>
		/// Used by DrawText to set a cap on how many errors are recorded.
		/// </summary>
		public static int ExceptionCount = 0;

		/// <summary>
		/// Replacement characters for bitmap fonts, applied by ResolveCharacter,
		/// ReplaceMissingCharacters and LayoutText.
		/// </summary>
		private Dictionary<char, char> substitutions = new Dictionary<char, char>();

		/// <summary>
		/// Indexed by char. Only useful if the char is in the font.
		/// </summary>
		private float[] charWidths = null;

		/// <summary>
		/// Lowest and highest character codes in the bitmap font, or -1 before QueryCharacters
		/// finds any; LayoutText skips characters outside this range.
		/// </summary>
		private int minChar = -1;
		private int maxChar = -1;

		/// <summary>
		/// Static, so SetAutoRefresh on one instance changes it for all of them.
		/// </summary>
		private static bool autoRefresh = false;

		public TextRenderer(AppGame core)
		{
			game = core;
			screenScaler = core.GetGameData();
			renderer = core.GetSceneRenderer();

			ResetState();

			game.AddResizeHandler(OnScalingChanged);
		}

		public TextRenderer(AppGame core, FontSettings font)
		{
			game = core;
			screenScaler = core.GetGameData();
			renderer = core.GetSceneRenderer();

			ResetState();

			// ResetState already computed the scales from the default Settings, so they are
			// computed again once the real settings are in place.
			Settings = font;
			RecalculateRenderTransform();
			game.AddResizeHandler(OnScalingChanged);
		}

		/// <summary>
		/// Clears fonts and state through Dispose, then detaches the resize handler registered by
		/// the constructors.
		/// </summary>
		~TextRenderer()
		{
			Dispose();

			game.RemoveResizeHandler(OnScalingChanged);
		}

		private void ResetState()
		{
			BitmapFont = null;
			DynamicFont = null;

			scaleFactor = new Vector2(1.0f, 1.0f);
			hasScale = false;

			// scaleFactor has just returned to (1,1), so renderScale and pureScale are derived
			// again from it.
			RecalculateRenderTransform();

			tint.Reset();
			drawColour = Color.White;
			hasTint = false;

			lineSpacing = 0;

			lineHeight = 0;

			maxCharHeight = 0;

			cursorIndex = -1;
			cursorX = 0;

			limitEnabled = false;
			limitValue = 0;

			charWidths = null;
			effect = null;
		}

		public void SetAutoRefresh(bool enabled)
		{
			autoRefresh = enabled;
		}

		public float GetLineHeight()
		{
			return lineHeight;
		}

		/// <summary>
		/// Returns the bitmap font.
		/// 
		/// If silent is true, no error is logged when the font does not exist.
		/// </summary>
		/// <returns></returns>
		public SpriteFont GetSpriteFont(bool silent = false)
		{
			// silent only suppresses the log entry; null is returned either way.
			if (BitmapFont == null && !silent)
			{
				Log2.ReportNotSetup(null);
			}
			return BitmapFont;
		}

		public FontSettings Settings = new FontSettings("");

		public void ClearSubstitutions(char from, char to)
		{
			substitutions.Clear();
		}

		public void AddSubstitution(char from, char to)
		{
			// Dictionary.Add throws ArgumentException when the same source character is added
			// twice.
			substitutions.Add(from, to);
		}

		/// <summary>
		/// Load font described by Settings.
		/// </summary>
		/// <returns></returns>
		public bool LoadFont()
		{
			// Clearing first means a failed load leaves no font from an earlier call.
			BitmapFont = null;
			DynamicFont = null;
			effect = null;

			// An empty path counts as success with no font loaded; later draw calls then return
			// without output.
			if (StringExtensions.IsNullOrEmpty(Settings.FontPath))
			{
				return true;
			}

			try
			{
				switch (Settings.LoadType)
				{
					case FontSourceKind.Content:
						{
							// The content pipeline loads assets by name without extension.
							string font = PathUtil.GetPathWithoutExtension(Settings.FontPath, true);
							BitmapFont = game.GetContentManager().Load<SpriteFont>(font);
						}
						break;
					case FontSourceKind.Dynamic:
						{
							// Dynamic fonts rasterise glyphs on demand, so no width table is built
							// for them.
							DynamicFont = FontLoader.LoadDynamicFont(Settings.FontSize, Settings.FontPath, Settings.TexturePath, null, Settings.Outline, Settings.Blur, Settings.TextureSize.X, Settings.TextureSize.Y, Settings.Padding);
						}
						break;
					case FontSourceKind.Ttf:
						{
							BitmapFont = FontLoader.LoadSpriteFont(Settings.FontPath, game.GraphicsDevice, Settings.Premultiplied);
						}
						break;
					case FontSourceKind.Callback:
						{
							if (TtfFontLoader == null)
							{
								Log2.Error("TtfFontLoaderCB not set.");
								return false;
							}

							// The loader is the static TtfFontLoader delegate, which must be
							// assigned before a Callback load.
							BitmapFont = TtfFontLoader(Settings.FontPath, game.GraphicsDevice, Settings.Premultiplied);
						}
						break;
					default:
						{
							Log2.Error("Unsupported load type: " + Settings.LoadType.ToString());
							return false;
						}
				}

				if (BitmapFont == null && DynamicFont == null)
				{
					Log2.Error("Font was not created.");
					return false;
				}

				// Dynamic fonts leave the texture null; in mode 2 their atlas is bound on the
				// renderer by BeginPureDrawing instead.
				Texture2D texture = null;

				if (BitmapFont != null)
				{
					texture = BitmapFont.Texture;
				}

				effect = new LightingEffect(game.GraphicsDevice);
				effect.SetTexture(texture);
				effect.SetTextureEnabled(true);
				effect.SetVertexColourEnabled(true);

				effect.LightingEnabled = false;
				// Identity matrices until BeginPureDrawing copies the renderer's projection, view
				// and world.
				effect.Projection = Matrix.Identity;
				effect.View = Matrix.Identity;
				effect.World = Matrix.Identity;
			}
			catch (Exception ex)
			{
				// Any exception from a loader leaves the renderer with no font and no effect, the
				// same as before the call.
				Log2.LogException(ex, null);

				BitmapFont = null;
				DynamicFont = null;
				effect = null;

				return false;
			}

			// Spacing is set before QueryCharacters so the measured widths include it.
			if (BitmapFont != null)
			{
				BitmapFont.Spacing = Settings.Spacing;
			}
			if (DynamicFont != null)
			{
				DynamicFont.Spacing = Settings.Spacing;
			}

			// Its result is not checked here; a bitmap font with no characters is still reported
			// as loaded.
			QueryCharacters();

			// Dynamic fonts have no per-glyph heights here, so the font size serves as the tallest
			// character.
			if (DynamicFont != null)
			{
				UpdateMaxCharHeight(Settings.FontSize);
			}

			return true;
		}

		public bool EnsureLoaded()
		{
			// Loads only when neither font exists, so repeated calls are cheap.
			if (BitmapFont != null || DynamicFont != null)
			{
				return true;
			}
			return LoadFont();
		}

		/// <summary>
		/// Unload allocated resources.
		/// </summary>
		public void Unload()
		{
			BitmapFont = null;
			DynamicFont = null;
			effect = null;
		}

		private void OnScalingChanged()
		{
			RecalculateRenderTransform();
		}

		/// <summary>
		/// Enumerate all characters in the font and record a values table.
		/// </summary>
		/// <returns></returns>
		private bool QueryCharacters()
		{
			// Width table and range are rebuilt on every load so they never describe an older
			// font.
			charWidths = null;
			minChar = -1;
			maxChar = -1;

			// Dynamic fonts return success without a table; width lookups measure them directly.
			if (DynamicFont != null)
			{
				return true;
			}

			if (BitmapFont == null)
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if (BitmapFont != null)
			{
				// Scans the font's character list to find the lowest and highest codes.
				foreach (char ch in BitmapFont.Characters)
				{
					int i = ch;

					if (minChar == -1 || i < minChar)
					{
						minChar = i;
					}
					if (maxChar == -1 || i > maxChar)
					{
						maxChar = i;
					}
				}
			}

			if (maxChar < 0)
			{
				Log2.Error("No characters.");
				return false;
			}

			// Indexed directly by character code, so entries below minChar stay zero. For a font
			// whose highest character is 'z' (122) the array has 123 entries.
			charWidths = new float[maxChar + 1];
			maxCharHeight = 0.0f;

			float biggestCharHeight = 0;

			for (int i = minChar; i <= maxChar; i++)
			{
				// Codes in the range that are missing from the font are measured as their
				// substitute or '?', so gaps hold the replacement's width.
				char ch = ResolveCharacter((char)i);

				float charHeight;
				float? r = MeasureCharacterWidth(ch, out charHeight);
				if (r != null)
				{
					charWidths[i] = (float)r;
					if (charHeight > biggestCharHeight)
					{
						biggestCharHeight = charHeight;
					}
				}
			}
			// Grows maxCharHeight and lineHeight only when the tallest glyph beats the current
			// value, which was zeroed above.
			UpdateMaxCharHeight(biggestCharHeight);

			return true;
		}

		/// <summary>
		/// Measure a character's width in the font.
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		private float MeasureCharacterWidth(char character, out float charHeight)
		{
			// Width per character including one inter-character gap. If "A" measures 10 wide and
			// "AA" 22, spacing = 22/2 − 10 = 1 and the result is (10 + 1×2) × Scale.X = 12 at
			// scale 1.
			string single = "" + character;
			var singleSize = MeasureString(single);

			// A failed measurement gives a width and height of zero instead of null.
			if (singleSize == null)
			{
				charHeight = 0;
				return 0;
			}

			charHeight = singleSize.Value.Y;

			string pair = "" + character + character;
			var pairSize = MeasureString(pair);

			if (pairSize == null)
			{
				charHeight = 0;
				return 0;
			}

			float spacing = pairSize.Value.X / 2.0f - singleSize.Value.X;

			return (singleSize.Value.X + spacing * 2.0f) * Settings.Scale.X;
		}

		/// <summary>
		/// Measure a string's width in the font.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		private float LengthOfString(string str)
		{
			if (BitmapFont == null && DynamicFont == null)
			{
				return 0;
			}

			if (StringExtensions.IsNullOrEmpty(str))
			{
				return 0;
			}

			// Dynamic fonts are measured as a whole string here, so kerning between characters is
			// included.
			Vector2? r = MeasureString(str);

			if (r == null)
			{
				return 0;
			}

			return r.Value.X * Settings.Scale.X;
		}

		public Vector2? MeasureString(string str)
		{
			try
			{
				// A dynamic font takes precedence when both fonts are set.
				if (DynamicFont != null)
				{
					return DynamicFont.MeasureString(str);
				}
				else if (BitmapFont != null)
				{
					return BitmapFont.MeasureString(str);
				}
				else
				{
					Log2.ReportNotSetup(null);
					return default(Vector2?);
				}
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
				return default(Vector2?);
			}
		}

		/// <summary>
		/// Draws directly into a caller-owned sprite batch, without the Begin/End bracket or the
		/// renderer's offset and scale.
		/// </summary>
		public bool DrawText(SpriteBatch spriteBatch, string text, Vector2 position, Color color, Vector2 scale)
		{
			try
			{
				if (DynamicFont != null)
				{
					DynamicFont.DrawString(spriteBatch, text, position, color, scale, 0.0f);
					return true;
				}
				else if (BitmapFont != null)
				{
					spriteBatch.DrawString(BitmapFont, text, position, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
					return true;
				}
				else
				{
					Log2.ReportNotSetup(null);
					return false;
				}
			}
			catch (Exception ex)
			{
				// ExceptionCount is static, so the cap of 20 logged exceptions is shared by every
				// instance and never resets here.
				if (ExceptionCount < 20)
				{
					Log2.LogException(ex, null);
					ExceptionCount++;
					if (ExceptionCount >= 20)
					{
						Log2.Error("Not showing more DrawString exception errors.");
					}
				}
				return false;
			}
		}

		private void UpdateMaxCharHeight(float height)
		{
			// Height only ever grows, so a shorter font keeps the previous value unless
			// maxCharHeight is reset first.
			if (height <= maxCharHeight)
			{
				return;
			}

			maxCharHeight = height;
			// FontSize 24, Scale.Y 1.5 and LineHeightScale 1.2 give lineHeight 24 × 1.5 × 1.2 =
			// 43.2.
			lineHeight = maxCharHeight * Settings.Scale.Y * Settings.LineHeightScale;
		}

		public float GetCharWidth(char character)
		{
			// Dynamic fonts have no table, so each call measures the glyph again.
			if (DynamicFont != null)
			{
				float unusedHeight;
				return MeasureCharacterWidth(character, out unusedHeight);
			}

			if (charWidths == null)
			{
				Log2.ReportNotSetup(null);
				return 0;
			}

			// Codes past the table are resolved first; if the substitute is also past the table
			// the width is zero.
			if (character >= charWidths.Length)
			{
				char resolved = ResolveCharacter(character);
				if (resolved >= charWidths.Length)
				{
					return 0;
				}

				return charWidths[resolved];
			}
			// Zero marks a code with no stored width, so the substitute's width is used instead.
			if (charWidths[character] > 0)
			{
				return charWidths[character];
			}
			return charWidths[ResolveCharacter(character)];
		}

		#region Scaling

		/// <summary>
		/// Reset scale to no scaling.
		/// </summary>
		public void ResetScale()
		{
			hasScale = false;
			scaleFactor = new Vector2(1.0f, 1.0f);
			RecalculateRenderTransform();
		}

		/// <summary>
		/// Set scale transform.
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		public void SetScale(float scaleX, float scaleY)
		{
			scaleFactor.X = scaleX;
			scaleFactor.Y = scaleY;

			// Exactly (1,1) counts as unscaled, so the scale getters return 1 without consulting
			// scaleFactor.
			if (scaleX != 1.0f || scaleY != 1.0f)
			{
				hasScale = true;
			}
			else
			{
				hasScale = false;
			}

			// A zero on either axis would collapse the text, so it is treated as a reset to no
			// scaling.
			if (scaleX == 0.0f || scaleY == 0.0f)
			{
				hasScale = false;
				scaleFactor = new Vector2(1.0f);
				RecalculateRenderTransform();
				return;
			}
			RecalculateRenderTransform();
		}

		public void SetScale(in Vector2 scale)
		{
			SetScale(scale.X, scale.Y);
		}

		/// <summary>
		/// Set scale transform as a fraction of the viewport resolution.
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		public void ScaleRelative(float scaleX, float scaleY)
		{
			// Values are fractions of the reference resolution; 0.5 with a pointScaleX of 2 sets a
			// scale of 1.
			SetScale(scaleX * screenScaler.pointScaleX, scaleY * screenScaler.pointScaleY);
		}

		public void ScaleRelative(in Vector2 scale)
		{
			ScaleRelative(scale.X, scale.Y);
		}

		public void SetTint(Vector2? scale)
		{
			// Despite its name this overload sets scale: null restores (1,1), otherwise the values
			// are applied as a relative scale.
			if (scale == null)
			{
				hasScale = false;
				scaleFactor = new Vector2(1.0f, 1.0f);
				return;
			}
			ScaleRelative(scale.Value.X, scale.Value.Y);
		}

		/// <summary>
		/// Update render transform constant only when scaling is changed.
		/// </summary>
		void RecalculateRenderTransform()
		{
			// Scale 2, Settings.Scale 1 and ViewportScale 0.5 give renderScale 1 and pureScale 2.
			if (hasScale)
			{
				renderScale = scaleFactor * Settings.Scale * renderer.ViewportScale;
				pureScale = scaleFactor * Settings.Scale;
			}
			else
			{
				renderScale = Settings.Scale * renderer.ViewportScale;
				pureScale = Settings.Scale;
			}
		}

		/// <summary>
		/// Get scale amounts.
		/// Always returns a value.
		/// </summary>
		public Vector2 GetScale()
		{
			// Returns a fresh Vector2, so callers cannot change scaleFactor through it.
			if (!hasScale)
			{
				return new Vector2(1.0f, 1.0f);
			}
			return new Vector2(scaleFactor.X, scaleFactor.Y);
		}

		public void GetScaleParts(out float scaleX, out float scaleY)
		{
			if (hasScale)
			{
				scaleX = scaleFactor.X;
				scaleY = scaleFactor.Y;
				return;
			}
			scaleX = 1.0f;
			scaleY = 1.0f;
		}

		public float GetScaleX()
		{
			if (!hasScale)
			{
				return 1.0f;
			}
			return scaleFactor.X;
		}

		public float GetScaleY()
		{
			if (!hasScale)
			{
				return 1.0f;
			}
			return scaleFactor.Y;
		}

		#endregion
		#region Color

		/// <summary>
		/// Set color transform, or reset it to normal colors (all whites) when null.
		/// </summary>
		public void SetTint(ColourRGBA? colour)
		{
			// Null clears the tint and returns drawing to plain white.
			if (colour == null)
			{
				tint.Reset();
				drawColour = Color.White;
				hasTint = false;
				return;
			}
			tint.CopyFrom(colour.Value);
			// drawColour is rebuilt on every tint change because draw calls read it rather than
			// tint.
			drawColour = new Color(tint.R, tint.G, tint.B, tint.A);
			hasTint = true;
		}

		public void SetTint(in ColourRGBA col)
		{
			tint.CopyFrom(col);
			drawColour = new Color(tint.R, tint.G, tint.B, tint.A);
			hasTint = true;
		}

		public void SetTint(ColourRGB? colour)
		{
			if (colour == null)
			{
				tint.Reset();
				drawColour = Color.White;
				hasTint = false;
				return;
			}
			tint.CopyFrom(colour.Value);
			drawColour = new Color(tint.R, tint.G, tint.B, tint.A);
			hasTint = true;
		}

		/// <summary>
		/// Set transform color.
		/// </summary>
		public void SetTint(float red, float green, float blue, float alpha)
		{
			tint.Set(red, green, blue, alpha);
			drawColour = new Color(tint.R, tint.G, tint.B, tint.A);
			hasTint = true;
		}

		public void SetTint(ColourRGB colour, float alpha = 1.0f)
		{
			tint.Set(colour, alpha);
			drawColour = new Color(tint.R, tint.G, tint.B, tint.A);
			hasTint = true;
		}

		/// <summary>
		/// Get color transform.
		/// </summary>
		public ColourRGBA GetTint()
		{
			// Without a tint the reported colour is opaque white, matching drawColour.
			if (!hasTint)
			{
				return new ColourRGBA(1.0f, 1.0f, 1.0f, 1.0f);
			}
			return new ColourRGBA(tint);
		}

		#endregion

		/// <summary>
		/// Measure the width of a string.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="useScale"></param>
		/// <returns></returns>
		public float MeasureTextWidth(string str, bool useScale)
		{
			if (string.IsNullOrEmpty(str))
			{
				return 0.0f;
			}

			// LengthOfString already applies Settings.Scale.X, so only the user scale is added
			// here.
			if (DynamicFont != null)
			{
				float q = LengthOfString(str);
				if (useScale && hasScale)
				{
					q *= scaleFactor.X;
				}

				return q;
			}

			// Bitmap widths come from the table, which already includes Settings.Scale.X and font
			// spacing, and kerning is not applied.
			if (charWidths == null || charWidths.Length == 0)
			{
				return 0.0f;
			}
			float l = 0.0f;

			int m = str.Length;
			for (int i = 0; i < m; i++)
			{
				// Resolved characters beyond the table add nothing to the width.
				char c = ResolveCharacter(str[i]);
				if (c < charWidths.Length)
				{
					l += charWidths[c];
				}
			}
			if (useScale && hasScale)
			{
				l *= scaleFactor.X;
			}
			return l;
		}

		/// <summary>
		/// Get the line height.
		/// </summary>
		/// <param name="useScale"></param>
		/// <param name="withoutLineScale"></param>
		/// <returns></returns>
		public float GetLineHeightScaled(bool useScale, bool withoutLineScale)
		{
			// With lineHeight 43.2, scaleFactor.Y 2 and LineHeightScale 1.2, (true,true) returns
			// 43.2 × 2 / 1.2 = 72 and (true,false) returns 86.4.
			if (withoutLineScale)
			{
				if (useScale && hasScale)
				{
					return lineHeight * scaleFactor.Y / Settings.LineHeightScale;
				}
				return lineHeight / Settings.LineHeightScale;
			}
			if (useScale && hasScale)
			{
				return lineHeight * scaleFactor.Y;
			}
			return lineHeight;
		}

		/// <summary>
		/// Get the height of the tallest character.
		/// </summary>
		/// <param name="useScale"></param>
		/// <param name="withoutLineScale"></param>
		/// <returns></returns>
		public float GetMaxLineHeight(bool useScale, bool withoutLineScale)
		{
			// Same as GetLineHeightScaled but on the raw glyph height, which has neither
			// Settings.Scale nor LineHeightScale in it.
			if (useScale && hasScale)
			{
				if (withoutLineScale)
				{
					return maxCharHeight * scaleFactor.Y / Settings.LineHeightScale;
				}
				return maxCharHeight * scaleFactor.Y;
			}
			if (withoutLineScale)
			{
				return maxCharHeight / Settings.LineHeightScale;
			}
			return maxCharHeight;
		}

		#region Draw

		public void DrawTextAligned(int x, int y, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, bool prepare)
		{
			DrawTextInternal(x, y, horizontalAlign, verticalAlign, text, 0.0f, prepare);
		}

		public void DrawTextAligned(float x, float y, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, bool prepare)
		{
			DrawTextInternal(x, y, horizontalAlign, verticalAlign, text, 0.0f, prepare);
		}

		public void DrawTextAligned(float x, float y, LocalizedText str, bool prepare)
		{
			DrawTextInternal(x, y, HorizontalAlignment.Center, VerticalAlignment.Middle, str, 0.0f, prepare);
		}

		public void DrawTextAligned(float x, float y, LineSegment str, bool prepare)
		{
			if (str == null)
			{
				return;
			}

			// Segment positions from LayoutText are relative to the block, so the caller's origin
			// is added here.
			DrawTextInternal(x + str.Position.X, y + str.Position.Y, str.HorizontalAlign, str.VerticalAlign, str.Text, 0.0f, prepare);
		}

		public void DrawTextAligned(float x, float y, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, float rotation, bool prepare)
		{
			DrawTextInternal(x, y, horizontalAlign, verticalAlign, text, rotation, prepare);
		}

		#endregion Draw

		#region Helpers

		/// <summary>
		/// Return true if the string contains at least one character that has a substitution.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public bool HasSubstitutions(string str)
		{
			// Substitutions apply only to bitmap fonts, so dynamic fonts never report any.
			if (DynamicFont != null)
			{
				return false;
			}

			if (str == null)
			{
				return false;
			}
			int n = str.Length;
			if (n == 0)
			{
				return false;
			}
			for (int i = 0; i < n; i++)
			{
				if (substitutions.ContainsKey(str[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Return true if the string contains characters that are neither in the font nor substituted.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public bool HasMissingCharacters(string str)
		{
			if (DynamicFont != null)
			{
				return false;
			}

			if (BitmapFont == null)
			{
				return false;
			}
			if (str == null)
			{
				return false;
			}

			string s = str;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				// Whitespace counts as present even when the font has no glyph for it.
				if (!IsWhitespace(c) && !BitmapFont.Characters.Contains(c) && !substitutions.ContainsKey(c))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Apply unicode character remapping.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public string ReplaceMissingCharacters(string str)
		{
			if (DynamicFont != null)
			{
				return str;
			}

			if (BitmapFont == null)
			{
				return str;
			}
			string result = "";

			string s = str;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				// Whitespace and glyphs the font has pass through, mapped characters are replaced
				// and the rest become '?'; with a mapping from 'é' to 'e', "café✓" becomes
				// "cafe?".
				if (IsWhitespace(c) || (BitmapFont != null && BitmapFont.Characters.Contains(c)))
				{
					result += "" + c;
				}
				else if (substitutions.ContainsKey(c))
				{
					result += "" + substitutions[c];
				}
				else
				{
					result += "?";
				}
			}

			return result;
		}

		/// <summary>
		/// Apply unicode character remapping.
		/// </summary>
		/// <param name="baseChar"></param>
		/// <returns></returns>
		public char ResolveCharacter(char baseChar)
		{
			if (DynamicFont != null)
			{
				return baseChar;
			}

			if (BitmapFont == null)
			{
				return baseChar;
			}
			// Same rule as ReplaceMissingCharacters for a single character; '?' is returned even
			// when the font lacks it.
			if (IsWhitespace(baseChar) || (BitmapFont != null && BitmapFont.Characters.Contains(baseChar)))
			{
				return baseChar;
			}
			else if (substitutions.ContainsKey(baseChar))
			{
				return substitutions[baseChar];
			}
			return '?';
		}

		/// <summary>
		/// Covers carriage return, newline, tab and space, unlike IsSpaceOrTab which takes only tab
		/// and space.
		/// </summary>
		private static bool IsWhitespace(char c)
		{
			switch (c)
			{
				case '\r':
				case '\n':
				case '\t':
				case ' ':
					{
						return true;
					}
			}
			return false;
		}

		#endregion Helpers
		#region MainDrawMethods

		private void DrawTextInternal(float x, float y, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, float rotation, bool prepare)
		{
			// Quietly skips drawing when no font is loaded or the text is blank.
			if (BitmapFont == null && DynamicFont == null)
			{
				return;
			}

			if (LocalizedTextExtensions.IsBlank(text))
			{
				return;
			}

			// The unscaled width is cached on the text once and scaled at each use, so later scale
			// changes still align correctly but a later font change leaves the cached width as it
			// was.
			if (text.CachedNumber == null)
			{
				text.CachedNumber = MeasureTextWidth(text.GetDisplayText(), false);
			}

			switch (horizontalAlign)
			{
				// With a cached width 80 and scaleFactor.X 1.5, centring moves x left by 60; Right
				// moves it by 120. Any other alignment leaves x unchanged.
				case HorizontalAlignment.Center:
					{
						float width = text.CachedNumber.Value;
						if (hasScale)
						{
							width *= scaleFactor.X;
						}

						x -= width / 2;
						break;
					}
				case HorizontalAlignment.Right:
					{
						float width = text.CachedNumber.Value;
						if (hasScale)
						{
							width *= scaleFactor.X;
						}

						x -= width;
						break;
					}
			}
			switch (verticalAlign)
			{
				// Middle moves y up half a scaled line and Bottom a full line, so y names the
				// centre or bottom of the line.
				case VerticalAlignment.Middle:
					{
						y -= GetLineHeightScaled(true, false) / 2;
						break;
					}
				case VerticalAlignment.Bottom:
					{
						y -= GetLineHeightScaled(true, false);
						break;
					}
			}

			// Mode 2 adds Settings.Offset here because DrawString adds it only in the other modes.
			if (drawMode == 2)
			{
				if (hasScale)
				{
					x += Settings.Offset.X * scaleFactor.X;
					y += Settings.Offset.Y * scaleFactor.Y;
				}
				else
				{
					x += Settings.Offset.X;
					y += Settings.Offset.Y;
				}
			}

			// Begins in mode 1 only when no drawing is active, and ends only what it began so an
			// enclosing Begin/End pair stays open.
			if (prepare)
			{
				bool flag;
				BeginDrawingChecked2(1, out flag);
				DrawString(x, y, text.GetDisplayText(), false);
				if (flag)
				{
					EndDrawing();
				}
			}
			else
			{
				DrawString(x, y, text.GetDisplayText(), false);
			}
		}

		public void BeginDrawing(sbyte mode)
		{
			// Always uses portrait orientation, unlike BeginDrawingDefault which uses the game's
			// base orientation.
			BeginDrawingWithMode(AppGame.ScreenOrientation.Portrait, mode);
		}

		public void BeginDrawingDefault(sbyte mode)
		{
			BeginDrawingWithMode(game.GetBaseOrientation(), mode);
		}

		/// <summary>
		/// Prepare for drawing the string(s).
		/// Mode 2 is handled by BeginPureDrawing().
		/// </summary>
		/// <param name="orientation"></param>
		/// <param name="mode"></param>
		public void BeginDrawingWithMode(AppGame.ScreenOrientation orientation, sbyte mode)
		{
			// Mode 2 needs matrix set-up rather than blend swapping, so the request is logged and
			// redirected.
			if (mode == 2)
			{
				Log2.Error("Call PrepareForDrawingPure2() instead");
				BeginPureDrawing();
				return;
			}

			// The running batch is ended and remembered so EndDrawing can restart it, and whether
			// a frame was prepared here decides whether EndDrawing finishes it.
			spriteBatchWasActive = renderer.TryEndSpriteBatch();
			preparedFrame = renderer.TryPrepare(true);
			renderer.SwapBlendState(true);
			renderer.ResetBlendMode();
			renderer.BeginSpriteBatch(true);

			isDrawing = true;

			drawMode = mode;
		}

		/// <summary>
		/// Prepare for drawing strings with the renderer's matrices and lighting disabled.
		/// </summary>
		public void BeginPureDrawing()
		{
			// Mode 2 draws through the renderer's camera, so its projection and view are copied
			// into the effect.
			spriteBatchWasActive = renderer.TryEndSpriteBatch();

			if (effect != null)
			{
				effect.Projection = renderer.GetProjection();
				effect.View = renderer.GetView();
				// A half-turn about X flips the Y axis so text reads upright under a Y-up
				// projection; RefreshWorldMatrix repeats this after the world matrix changes.
				effect.World = Matrix.Multiply(Matrix.CreateRotationX(3.14159265f), renderer.GetWorldRef());
			}

			if (DynamicFont != null)
			{
				if (DynamicFont.Textures != null)
				{
					renderer.SetTexture(DynamicFont.Textures.FirstOrDefault());
				}

				// Dynamic text is drawn through the renderer's lighting effect, so lighting is
				// switched off and its previous state kept for EndDrawing.
				lightingWasEnabled = renderer.TryDisableLighting();
			}

			renderer.BeginSpriteBatch(true);

			// No frame is prepared in mode 2, so EndDrawing will not finish one.
			preparedFrame = false;
			isDrawing = true;
			drawMode = 2;
		}

		public void RefreshWorldMatrix()
		{
			// Only valid when drawing in mode 2.

			if (!isDrawing || drawMode != 2)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			if (effect == null)
			{
				Log2.ReportNotValid(null);
				return;
			}

			// Call between BeginPureDrawing and EndDrawing whenever the renderer's world matrix
			// moves.
			effect.World = Matrix.Multiply(Matrix.CreateRotationX(3.14159265f), renderer.GetWorldRef());
		}

		/// <summary>
		/// Must be called at end of drawing spritefont text when prepare for drawing was called.
		/// </summary>
		public void EndDrawing()
		{
			if (!isDrawing)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			// Undoes the Begin step for the current mode, then restores the caller's state in
			// reverse order of set-up.
			renderer.EndSpriteBatch();

			if (drawMode != 2)
			{
				renderer.SwapBlendState(false);
			}
			else
			{
				if (DynamicFont != null)
				{
					if (lightingWasEnabled)
					{
						renderer.EnableLighting();
					}

					renderer.ClearTexture();
				}
			}

			// Finishes only a frame this renderer prepared in BeginDrawingWithMode.
			if (preparedFrame)
			{
				renderer.FinishFrame();
			}

			// Restarts the sprite batch that BeginDrawing ended, so callers drawing sprites can
			// continue.
			if (spriteBatchWasActive)
			{
				spriteBatchWasActive = false;
				renderer.BeginSpriteBatch(false);
			}
			isDrawing = false;
		}

		private bool IsDrawing()
		{
			return isDrawing;
		}

		/// <summary>
		/// Intelligently handle prepare for drawing differences.
		/// 1) Handle case of error by ratios being passed.
		/// 2) If prepared, do nothing.
		/// 3) If not prepared, call prepared.
		/// </summary>
		/// <param name="ratio"></param>
		/// <param name="outPreparedHere"></param>
		/// <returns></returns>
		public bool BeginDrawingChecked(sbyte ratio, out bool outPreparedHere)
		{
			if (IsDrawing())
			{
				// Only zero against non-zero counts as a mismatch; modes 1 and 2 are treated as
				// compatible. On a mismatch the current drawing ends and the call recurses, which
				// then begins afresh.
				if (drawMode != 0 && ratio == 0 || drawMode == 0 && ratio != 0)
				{
					Log2.Error("Ratio mix problem");
					EndDrawing();
					return BeginDrawingChecked(ratio, out outPreparedHere);
				}
				// Already drawing in a compatible mode: returns true, and outPreparedHere false
				// tells the caller not to call EndDrawing.
				outPreparedHere = false;
				return true;
			}
			// Returns false when it had to begin here; outPreparedHere true means the caller owns
			// the matching EndDrawing.
			BeginDrawing(ratio);
			outPreparedHere = true;
			return false;
		}

		public bool BeginDrawingChecked2(sbyte ratio, out bool outPreparedHere)
		{
			if (IsDrawing())
			{
				if (drawMode != 0 && ratio == 0 || drawMode == 0 && ratio != 0)
				{
					Log2.Error("Ratio mix problem");
					EndDrawing();
					return BeginDrawingChecked2(ratio, out outPreparedHere);
				}
				outPreparedHere = false;
				return true;
			}
			// Identical to BeginDrawingChecked except it begins with the game's base orientation.
			BeginDrawingDefault(ratio);
			outPreparedHere = true;
			return false;
		}

		public bool EndDrawingIfActive()
		{
			if (IsDrawing())
			{
				EndDrawing();
				return true;
			}
			return false;
		}

		#endregion
		#region rich text important stuff

		/// <summary>
		/// Set the character index to track and return the X position measured for it at the last draw.
		/// </summary>
		/// <param name="characterIndex"></param>
		/// <returns></returns>
		public float MeasureCursorX(int characterIndex)
		{
			// The returned value was measured at the previous draw, so the new index takes effect
			// on the next draw.
			cursorIndex = characterIndex;
			return cursorX;
		}

		private void DrawString(float x, float y, string str)
		{
			DrawString(x, y, str, false);
		}

		private void SetLimit(bool enabled, float value)
		{
			limitEnabled = enabled;
			limitValue = value;
		}

		/// <summary>
		/// Draw a string at a position.
		/// </summary>
		/// <param name="posX"></param>
		/// <param name="posY"></param>
		/// <param name="str"></param>
		/// <param name="applyFilter"></param>
		private void DrawString(float posX, float posY, string str, bool applyFilter = false)
		{
			// A bitmap font needs the effect as well; a dynamic font draws without it.
			if (BitmapFont == null || effect == null)
			{
				if (DynamicFont == null)
				{
					return;
				}
			}

			if (string.IsNullOrEmpty(str))
			{
				return;
			}

			// Only strings with at least one mapped character are rewritten; others go to the font
			// unchanged.
			if (HasSubstitutions(str))
			{
				str = ReplaceMissingCharacters(str);
			}

			float x;
			if (drawMode == 2)
			{
				x = posX;
			}
			else
			{
				// Converts virtual units to viewport pixels: posX 50, Offset.X 4, scaleFactor.X 2
				// and ViewportScale.X 1.5 give (50 + 8) × 1.5 = 87.
				x = (posX + Settings.Offset.X * scaleFactor.X) * renderer.ViewportScale.X;
			}

			float y;
			if (drawMode == 2)
			{
				y = posY;
			}
			else
			{
				y = (posY + Settings.Offset.Y * scaleFactor.Y) * renderer.ViewportScale.Y;
			}

			try
			{
				if (drawMode == 2)
				{
					if (DynamicFont != null)
					{
						// Instead of positioning the glyphs, the world matrix carries scale, the Y
						// flip and the translation, the text is drawn at the origin, and the saved
						// world is put back afterwards.
						Matrix worldMatrix = renderer.GetWorld();
						Matrix translation = Matrix.CreateTranslation(x, -y, 0);

						Matrix transform = Matrix.Multiply(Matrix.CreateScale(pureScale.X, -pureScale.Y, 1), translation);
						transform = Matrix.Multiply(transform, worldMatrix);

						renderer.SetWorld(ref transform);

						renderer.FlushEffect();

						foreach (EffectPass pass in renderer.lightingEffect.CurrentTechnique.Passes)
						{
							pass.Apply();

							DynamicFont.DrawString(game.SceneRenderer.GetSpriteBatch(), str, Vector2.Zero, drawColour, Vector2.One, 0.0f);
						}

						renderer.SetWorldByValue(worldMatrix);
					}
					else if (BitmapFont != null && effect != null)
					{
						// Bitmap text is drawn once per pass of the font's own effect, whose world
						// was set by BeginPureDrawing or RefreshWorldMatrix.
						effect.ApplyChanges();

						foreach (EffectPass pass in effect.CurrentTechnique.Passes)
						{
							pass.Apply();

							game.SceneRenderer.GetSpriteBatch().DrawString(BitmapFont, str, new Vector2(x, y), drawColour, 0.0f, origin, pureScale, SpriteEffects.None, 0.0f);
						}
					}
				}
				else
				{
					// A bitmap font takes precedence here, unlike MeasureString and DrawText where
					// a dynamic font wins.
					if (BitmapFont != null)
					{
						game.SceneRenderer.GetSpriteBatch().DrawString(BitmapFont, str, new Vector2(x, y), drawColour, 0.0f, origin, renderScale, SpriteEffects.None, 0.0f);
					}
					else if (DynamicFont != null)
					{
						DynamicFont.DrawString(game.SceneRenderer.GetSpriteBatch(), str, new Vector2(x, y), drawColour, renderScale, 0.0f);
					}
				}
			}
			catch (Exception ex)
			{
				// Logs at most one drawing exception every two seconds so a failing per-frame draw
				// does not flood the log.
				if (nextErrorTime == null || nextErrorTime.Value < DateTime.Now)
				{
					Log2.LogException(ex, null);
					nextErrorTime = DateTime.Now.AddSeconds(2);
				}
				return;
			}

			// An index past the end measures the whole string, otherwise the prefix before the
			// index.
			if (cursorIndex >= 0)
			{
				Vector2? measured;

				if (cursorIndex >= str.Length)
				{
					measured = MeasureString(str);
				}
				else
				{
					measured = MeasureString(str.Substring(0, cursorIndex));
				}
				Vector2 size = measured == null ? new Vector2(x, 0.0f) : measured.Value;

				// Converts back to virtual units: x 100, measured width 40, renderScale.X 2 and
				// ViewportScale.X 2 give (100 + 80) / 2 = 90.
				cursorX = x + origin.X + size.X * renderScale.X;

				cursorX /= renderer.ViewportScale.X;
			}
		}

		/// <summary>
		/// Earliest time the next DrawString exception may be logged; null until the first one.
		/// </summary>
		private DateTime? nextErrorTime = null;
		/// <summary>
		/// Set by BeginDrawingWithMode when the renderer began a frame, telling EndDrawing to
		/// finish it.
		/// </summary>
		private bool preparedFrame = false;
		/// <summary>
		/// Whether a sprite batch was running when drawing began, so EndDrawing restarts it.
		/// </summary>
		private bool spriteBatchWasActive = false;
		/// <summary>
		/// Lighting state saved by BeginPureDrawing for a dynamic font, restored by EndDrawing.
		/// </summary>
		private bool lightingWasEnabled = false;

		private void SetLineSpacing(float spacing)
		{
			lineSpacing = spacing;
		}

		public void LayoutText(float x, float y, float width, float height, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, bool draw, int firstLine)
		{
			float textWidth, textHeight;
			int lines;
			bool complete;

			// Layout and drawing without collecting segments or returning sizes.
			LayoutText(x, y, width, height, horizontalAlign, verticalAlign, text, draw, firstLine, null, out textWidth, out textHeight, out lines, out complete);
		}

		/// <summary>
		/// Draw multi-line text. Returns width and height.
		/// </summary>
		public void LayoutText(float x, float y, float width, float height, HorizontalAlignment horizontalAlign, VerticalAlignment verticalAlign, LocalizedText text, bool draw, int firstLine, List<LineSegment> segments, out float textWidth, out float textHeight, out int lines, out bool complete)
		{
			// Lines before firstLine are measured but neither counted, drawn nor advanced, so the
			// visible block starts at y.
			textWidth = 0;
			textHeight = 0;
			lines = 0;
			complete = false;

			if ((BitmapFont == null && DynamicFont == null) || LocalizedTextExtensions.IsBlank(text))
			{
				complete = true;
				return;
			}

			// The bitmap width table is built on demand if loading did not produce one.
			if (BitmapFont != null)
			{
				if (charWidths == null && !QueryCharacters())
				{
					return;
				}
			}

			int index;
			int breakIndex;
			int lineStart;
			float lineSize = 0.0f;
			float maxLineSize = 0.0f;
			breakIndex = -1;
			lineStart = 0;

			float sum;

			// Advance per line: scaled line height without LineHeightScale.
			float hh = GetLineHeightScaled(true, true);
			// sum is the vertical centre of the current line and is passed as y with each line's
			// own vertical alignment.
			sum = y + hh / 2;

			int lineIndex = 0;

			string str1 = text.GetDisplayText();

			int textLength = str1.Length;

			// Empty text or a lone space or tab still occupies one line, recorded as a segment
			// with no text.
			if (textLength == 0 || (textLength == 1 && IsSpaceOrTab(str1[0])))
			{
				lines = 1;

				textWidth = 0;
				textHeight = hh;

				complete = true;

				if (segments != null)
				{
					segments.Add(new LineSegment()
					{
						Position = new Microsoft.Xna.Framework.Vector2(x, sum),
						HorizontalAlign = horizontalAlign,
						VerticalAlign = verticalAlign,
						Text = null
					});
				}

				return;
			}

			// Runs one step past the text; the extra index acts as a final space that flushes the
			// last line, and that step always returns.
			for (index = 0; index < textLength + 1; ++index)
			{
				char ch1 = ' ';
				if (index < textLength)
				{
					ch1 = str1[index];
					if (substitutions.ContainsKey(ch1))
					{
						ch1 = substitutions[ch1];
					}
				}

				// For bitmap fonts, characters outside the font's code range are skipped without
				// width; '\r' is skipped without logging.
				if (!(index == textLength || ch1 == '\n' || DynamicFont != null || (ch1 >= minChar && ch1 <= maxChar)))
				{
					if (index != textLength && ch1 != '\r')
					{
						Log2.Error("Character is not in font: 0x" + ((int)ch1).ToString("X") + "(" + ch1 + ").");
					}

					continue;
				}

				// Lookahead so a character only fits when the next one would also fit, which keeps
				// a word's last letter from ending flush at the edge.
				char ch2 = ' ';
				if (index < textLength - 1)
				{
					ch2 = str1[index + 1];

					if (substitutions.ContainsKey(ch2))
					{
						ch2 = substitutions[ch2];
					}
				}

				float num2 = 0.0f;
				float num3 = 0.0f;

				float ignorethis;
				float cw = 0;

				if (BitmapFont != null && ch1 < charWidths.Length)
				{
					cw = charWidths[ch1];
				}
				else if (DynamicFont != null)
				{
					cw = MeasureCharacterWidth(ch1, out ignorethis);
				}

				// Spaces, tabs and newlines add no width to the fit test, so trailing whitespace
				// never forces a wrap.
				if (index < textLength && ch1 != '\n' && !IsSpaceOrTab(ch1))
				{
					num2 = cw * scaleFactor.X;
				}

				if (index < textLength - 1 && ch2 != '\n' && !IsSpaceOrTab(ch2))
				{
					float nextWidth = 0.0f;
					if (BitmapFont != null && ch2 < charWidths.Length)
					{
						nextWidth = charWidths[ch2];
					}
					else if (DynamicFont != null)
					{
						nextWidth = MeasureCharacterWidth(ch2, out ignorethis);
					}

					num3 = nextWidth * scaleFactor.X;
				}

				// Inside the loop this reduces to: not a newline and still fits. Width is added
				// with scaleFactor.X, which is 1 when unscaled.
				if (index != textLength && (index >= textLength || ch1 != '\n' && lineSize + num2 + num3 < width))
				{
					lineSize += cw * scaleFactor.X;

					if (lineSize > maxLineSize)
					{
						maxLineSize = lineSize;
					}

					continue;
				}

				int breakPos;
				byte backtracked = 0;

				bool reachedEnd = false;

				if (index == textLength)
				{
					reachedEnd = true;
				}

				// Outside newlines, look back for the last space or tab to wrap at a word
				// boundary.
				if (!reachedEnd && ch1 != '\n' && (index <= 0 || str1[index - 1] != '\n'))
				{
					breakPos = index;
					while (breakPos > 0 && !IsSpaceOrTab(str1[breakPos]))
					{
						--breakPos;
					}
					// With 10-wide characters and width 85, "hello world" overflows at index 7;
					// the scan stops at the space at 5, so index becomes 6 and the line ends
					// before the space.
					if (breakPos > 0 && breakPos < index && breakPos > breakIndex)
					{
						index = breakPos + 1;

						if (index >= textLength)
						{
							reachedEnd = true;
						}
						breakIndex = breakPos;
						backtracked = 1;
					}
					else
					{
						breakIndex = index;
					}
				}
				else
				{
					breakIndex = index;
				}

				float num4;

				// Cuts the line from lineStart; a line starting at a newline has a zero-length
				// range unless it is the first character.
				if (lineIndex >= firstLine && lineStart < index)
				{
					string str2 = str1.Substring(lineStart);

					string str3;

					// In the example, 6 − 1 − 0 = 5 gives "hello"; the next line starts at the
					// space and is "␠world".
					int actualLength = index - ((int)backtracked) - lineStart;
					int length;
					if (actualLength > 0 && actualLength < textLength)
					{
						length = actualLength;
					}
					else
					{
						length = str2.Length;
					}

					// Lines are cut to 255 characters.
					if (length >= 256)
					{
						Log2.Error("Line part too long");
						length = 255;
					}
					// After a newline break the next line begins at the '\n' itself: "ab\ncd"
					// yields "ab", then "\ncd" trimmed to "cd".
					if (str2[0] == '\n')
					{
						--length;
						str3 = str2.Substring(1, length);
					}
					else
					{
						str3 = str2.Substring(0, length);
					}

					if (draw || segments != null)
					{
						if (str3.Length > 0 && !str3.Equals("\n"))
						{
							// Left-aligned lines drop the space they were wrapped at so they start
							// flush with x.
							if (horizontalAlign == HorizontalAlignment.Left && str3[0] == ' ')
							{
								if (draw)
								{
									DrawTextAligned(x, sum, horizontalAlign, verticalAlign, new LocalizedText(str3.Substring(1)), false);
								}
								if (segments != null)
								{
									segments.Add(new LineSegment()
									{
										Position = new Microsoft.Xna.Framework.Vector2(x, sum),
										HorizontalAlign = horizontalAlign,
										VerticalAlign = verticalAlign,
										Text = new LocalizedText(str3.Substring(1))
									});
								}
							}
							else
							{
								if (draw)
								{
									DrawTextAligned(x, sum, horizontalAlign, verticalAlign, new LocalizedText(str3), false);
								}
								if (segments != null)
								{
									segments.Add(new LineSegment()
									{
										Position = new Microsoft.Xna.Framework.Vector2(x, sum),
										HorizontalAlign = horizontalAlign,
										VerticalAlign = verticalAlign,
										Text = new LocalizedText(str3)
									});
								}
							}
						}
					}

					lines += 1;

					// Lines advance by lineSpacing when it is set, otherwise by the scaled line
					// height.
					if (lineSpacing != 0.0f)
					{
						sum += lineSpacing;
					}
					else
					{
						sum += hh;
					}
				}
				else if (lineIndex >= firstLine && index == 0)
				{
					// Text starting with a newline produces an empty first line, recorded as a
					// segment with null text.
					lines += 1;
					if (lineSpacing != 0.0f)
					{
						sum += lineSpacing;
					}
					else
					{
						sum += hh;
					}
					if (segments != null)
					{
						segments.Add(new LineSegment()
						{
							Position = new Microsoft.Xna.Framework.Vector2(x, sum),
							HorizontalAlign = horizontalAlign,
							VerticalAlign = verticalAlign,
							Text = null
						});
					}
				}

				// Stops when the next line's centre falls below the box; complete is true only
				// when the text ran out first.
				num4 = y + height - hh / 2;
				if (sum > num4 || reachedEnd)
				{
					if (!reachedEnd)
					{
						complete = false;
					}
					else
					{
						complete = true;
					}

					// textHeight is the total advance from the first line's centre, so three lines
					// of height 20 report 60.
					textWidth = maxLineSize;

					textHeight = sum - (y + hh / 2);

					return;
				}

				++lineIndex;
				// After a word-boundary wrap, the next line starts at the space so the loop's
				// increment resumes on the character after it.
				if (backtracked != 0)
				{
					index -= 1;
				}
				lineStart = index;
				lineSize = 0.0f;
			}

			// Logged only if the loop exits without returning.
			Log2.ReportShouldNotGetHere(null);
		}

		/// <summary>
		/// Returns true if a space or tab.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool IsSpaceOrTab(char c)
		{
			if (c == '\t' || c == ' ')
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true if the passed character is to be used as a break point for finding sensible wrap points in strings.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool IsBreakCharacter(char c)
		{
			// Codes up to 256 break only at tab, space, '[' or '|'; codes from 12288 to 12799
			// break unless listed in noBreakCharacters; every other code is a break point.
			if (c <= 256)
			{
				switch (c)
				{
					case '\t':
					case ' ':
					case '[':
					case '|':
						return true;
					default:
						return false;
				}
			}
			else
			{
				if (c >= 12288 && c <= 12799)
				{
					foreach (char doubleByte in noBreakCharacters)
					{
						if (c == doubleByte)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		private bool GetCharacterMetrics(int character, out float width, out float height, out float offset)
		{
			width = 0;
			height = 0;
			offset = 0;

			return true;
		}

		#endregion


		private readonly Vector2 origin = Vector2.Zero;
		/// <summary>
		/// Characters in the 12288–12799 range that IsBreakCharacter does not treat as break
		/// points.
		/// </summary>
		private readonly static string noBreakCharacters = "ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻";

		/// <summary>
		/// Drops the fonts and effect, then returns scale, tint, layout and cursor state to their
		/// defaults.
		/// </summary>
		private void Dispose()
		{
			Unload();
			ResetState();
		}

		/// <summary>
		/// Everything LoadFont and the scale calculations read; a change to Scale takes effect
		/// after RecalculateRenderTransform or the next resize.
		/// </summary>
		public class FontSettings
		{
			public int FontSize = 0;
			public int Outline = 0;
			public int Blur = 0;
			public IVector2d TextureSize;
			public float Padding;

			public FontSourceKind LoadType = FontSourceKind.Content;
			public string FontPath;
			public string TexturePath;
			public Vector2 Offset;
			public Vector2 Scale;
			public float Spacing;
			public float LineHeightScale;
			public bool Premultiplied = false;

			public FontSettings(string fontPath)
			{
				LoadType = FontSourceKind.Content;
				FontPath = fontPath;
				// Scale (1,1) and LineHeightScale 1 are the neutral values; LineHeightScale is
				// also a divisor in the line height getters.
				Scale = new Vector2(1.0f, 1.0f);
				LineHeightScale = 1.0f;
			}

			public FontSettings(FontSettings other)
			{
				// Copies every member from the other settings through ObjectCopier.
				ObjectCopier.CopyMembersFrom(this, other);
			}
			public void CopyFrom(FontSettings other)
			{
				ObjectCopier.CopyMembersFrom(this, other);
			}
		}
		public enum FontSourceKind
		{
			Content = 0,
			Ttf = 1,
			Dynamic = 2,
			Callback = 3
		}
		/// <summary>
		/// The bool is passed Settings.Premultiplied by LoadFont.
		/// </summary>
		public delegate SpriteFont FontLoaderCallback(string ttfFilename, GraphicsDevice gd, bool outputFile);
		public enum HorizontalAlignment
		{
			/// <summary>
			/// DrawTextInternal shifts x only for Center and Right, so Unspecified and Left both
			/// draw from x.
			/// </summary>
			Unspecified = -1,
			Left = 0,
			Center = 1,
			Right = 2
		}
		public enum VerticalAlignment
		{
			/// <summary>
			/// Top leaves y as given; Middle and Bottom shift by the scaled line height.
			/// </summary>
			Top = 0,
			Middle = 1,
			Bottom = 2
		}
		/// <summary>
		/// One laid-out line from LayoutText: position relative to the layout origin, alignment and
		/// text, or null text for an empty line.
		/// </summary>
		public class LineSegment
		{
			public HorizontalAlignment HorizontalAlign;
			public VerticalAlignment VerticalAlign;
			public Vector2 Position;
			public LocalizedText Text;

			public LineSegment()
			{
			}
			public LineSegment(LineSegment other)
			{
				if (other == null)
				{
					return;
				}
				Position = other.Position;
				HorizontalAlign = other.HorizontalAlign;
				VerticalAlign = other.VerticalAlign;
				if (other.Text != null)
				{
					// The copy gets a new LocalizedText built from the original's key.
					Text = new LocalizedText(other.Text.GetKey());
				}
			}
		}
	}
}
