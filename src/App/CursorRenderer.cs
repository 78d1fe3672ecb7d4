/*
 * Draws a software mouse cursor from a sprite sheet. The style, scale level, opacity and mirror
 * flag are turned by BuildQuad into a source rectangle, a destination size, a tint and a hotspot,
 * and each property setter reruns it. TryLoad must succeed before Draw renders anything: it loads
 * the sheet and creates the sprite batch, and Unload drops them again. SetPosition places the
 * destination rectangle so the hotspot lands on the given point, using whatever hotspot the last
 * BuildQuad produced. Localized cursor names are rebuilt when the language changes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Core;

namespace App
{
	public class CursorRenderer {

		public const sbyte MinSizeLevel = 5;
		public const sbyte MaxSizeLevel = 8;
		public const float MinOpacity = 0.1f;
		public const float MaxOpacity = 1f;

		private static readonly string CursorFile = string.Concat(PlatformDetector.AssetsFolder, "/Common/Misc/Cursors.png");

		private AppGame game;
		private ManagedTexture CursorTexture;
		private Color CursorColor;
		public string[] CursorTypes;
		private sbyte Type;
		private sbyte Scale;
		private float Alpha;
		private sbyte Mirror;
		private Engine.Size CursorSize;
		private SpriteBatch CursorSpriteBatch;
		private BlendState CursorBlendState;
		private Vector2 Origin;
		private Rectangle Bounds;
		private Rectangle CursorBounds;
		private string LastLanguage;

		///The current cursor. Default: 0
		public sbyte CursorType {
			get { return Type; }
			set {
				Type = value;
				BuildQuad();
			}
		}

		///The current cursor scale. Default: 0
		public sbyte CursorScale {
			get { return Scale; }
			set {
				Scale = value;
				BuildQuad();
			}
		}

		///The current cursor alpha. Default: 1
		public float CursorAlpha {
			get { return Alpha; }
			set {
				Alpha = value;
				BuildQuad();
			}
		}

		///Whether the cursor is mirrored (1) or not. Default: 0
		public sbyte CursorMirror {
			get { return Mirror; }
			set {
				Mirror = value;
				BuildQuad();
			}
		}

		public CursorRenderer(AppGame game) {

			this.game = game;

			// Updates the cursor names array
			CheckLanguage();

			LanguageManager.AddLanguageChangedHandler(new LanguageManager.LanguageChangedHandler(this.LanguageChanged));

			// Backing fields are set directly so that BuildQuad runs once here rather than once
			// per property; Mirror keeps its default of 0.
			Type = 0;
			Scale = 0;
			Alpha = 1;
			CursorBounds = new Rectangle(0, 0, 10, 10); // X, Y, Width, Height
		
			// Build the cursor
			BuildQuad();
		}

		/// Handles language change
		private void LanguageChanged(string e) {
			CheckLanguage();
		}
	

		/// Updates the cursor names array
		private void CheckLanguage() {

			// If it's the same as last time, do nothing
			if (StringExtensions.EqualsNullSafe(LastLanguage, LanguageManager.GetCurrentFlagCode())) {
				return;
			}
		
			// Update the cursor names array
			CursorTypes = new string[] {"System", "Arrow 1", "Arrow 2", "Hand 1", "Hand 2"};
			if (LanguageManager.HasToken("Controllers_CursorTypes")) {
				for (var index = 0; index < CursorTypes.Length; index++) {
					// Each entry is replaced by the sub-text at the same index, and it becomes
					// null if no sub-text is returned.
					CursorTypes[index] = LanguageManager.FetchSubText("Controllers_CursorTypes", index)?.GetKey();
				}
			}
		
			// Set the last language used to the current language
			LastLanguage = LanguageManager.GetCurrentFlagCode();
		}

		///Loads the cursor texture and sprite batch
		public bool TryLoad() {

			// Caches texture and spritebatch in member variables
			if (CursorTexture == null) {
				CursorTexture = new ManagedTexture(game, null, false);
			}
			// On a failed load the texture is dropped, so Draw skips drawing until TryLoad
			// succeeds.
			if (!CursorTexture.LoadImage(CursorFile, true, ManagedTexture.TextureAlphaMode.RequireAlpha)) {
				CursorTexture = null;
				CursorSpriteBatch = null;
				return false;
			}
			try {
				CursorSpriteBatch = new SpriteBatch(game.GraphicsDevice);
			} catch (Exception e2) {
				Log2.LogException(e2, (string)null);
				CursorSpriteBatch = null;
				// Unload also releases the texture that was just loaded, so a half-loaded state is
				// never kept.
				Unload();
				return false;
			}
			
			CursorBlendState = game.SceneRenderer.CreateBlendState(SpriteRenderer.BlendMode.AlphaBlend);
			
			BuildQuad();
			return true;
		}

		/// Unloads content
		public void Unload() {

			if (CursorTexture != null) {
				CursorTexture.ReleaseTexture();
				CursorTexture = null;
			}

			CursorSpriteBatch = null;
		}

		/// Builds the cursors quad
		private void BuildQuad() {

			// Types 2, 3 and 4 select their own regions of the sheet, and every other value,
			// including 0, 1 and out-of-range ones, uses the top-left region.
			if (Type == 2) {
				Bounds = new Rectangle(0, 128, 95, 127);
			} else if (Type == 3) {
				Bounds = new Rectangle(128, 0, 127, 127);
			} else if (Type == 4) {
				Bounds = new Rectangle(128, 128, 127, 127);
			} else {
				Bounds = new Rectangle(0, 0, 95, 127);
			}

			// Each scale step adds 12 pixels to both sides, so scale 0 gives 17x23 and scale 1
			// gives 29x35.
			CursorSize = new Engine.Size((float)(17 + Scale * 12), (float)(23 + Scale * 12));

			// The hotspot at (12, 8) in sheet pixels is scaled to the drawn size; for type 0 at
			// scale 0 that is about 12*17/95 = 2.1 and 8*23/127 = 1.4 before rounding.
			Origin = new Vector2(12f, 8f);
			Origin.X = MathUtil.Round(Origin.X * CursorSize.W / Bounds.Width);
			Origin.Y = MathUtil.Round(Origin.Y * CursorSize.H / Bounds.Height);
			CursorColor = new Color(1f, 1f, 1f, Alpha);
			CursorBounds.Width = (int)CursorSize.W;
			CursorBounds.Height = (int)CursorSize.H;

			// Mirroring is expressed as a negative destination width together with a negated
			// hotspot X.
			if (Mirror == 1) {
				CursorBounds.Width = -CursorBounds.Width;
				Origin.X = -Origin.X;
			}
		}

		/// Moves the cursor to the given position
		internal void SetPosition(in Vector2 pos) {
			// Subtracting the hotspot places it on pos. The position is not recomputed when
			// BuildQuad changes the hotspot, so SetPosition must be called again afterwards.
			CursorBounds.X = MathUtil.Round(pos.X - Origin.X);
			CursorBounds.Y = MathUtil.Round(pos.Y - Origin.Y);
		}

		/// Draws the cursor
		public void Draw() {

			// Draw does nothing until TryLoad has created the batch and loaded the texture.
			if (CursorSpriteBatch == null || CursorSpriteBatch.IsDisposed) {
				return;
			}

			if (game.SceneRenderer == null) {
				return;
			}

			if (CursorTexture == null) {
				return;
			}

			bool viewportSaved = game.SceneRenderer.SaveViewport();

			CursorSpriteBatch.Begin(SpriteSortMode.Immediate, CursorBlendState, SamplerState.LinearWrap, DepthStencilState.None, RasterizerState.CullNone, null, null);
			CursorSpriteBatch.Draw(CursorTexture.Texture(), CursorBounds, Bounds, CursorColor);
			CursorSpriteBatch.End();

			// The viewport is restored only when the save reported success.
			if (viewportSaved) {
				game.SceneRenderer.RestoreViewport();
			}
		}
	}
}
