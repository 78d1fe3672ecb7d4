/*
 * Manages a control's colours and renders it each frame, and also holds its clipping, press and
 * enable state and its checkbox value binding. Tint (the background colour) and ForegroundColour
 * are combined into BlendedColour. The drawing code multiplies by BlendedColour when a foreground
 * is set, by Tint when only a background is set, and by neither otherwise. Draw may first enlarge
 * the bounds for a pulse effect. It then checks visibility and sets a scissor through
 * CanBeClicked, resolves a ButtonState2, draws textures with ApplyState, text with RenderState,
 * then the optional callback, then ends the crop and restores the saved bounds. Setting a checkbox
 * writes the value back to whichever holder is bound, then either raises an event or runs the
 * click handler.
 */
namespace Core {
	public partial class Control {
		/// <summary>
		/// Sets HasBackground even when every component is 1, because Tint only reaches drawing
		/// while that flag is on. The blend is recomputed so that BlendedColour follows the new
		/// tint when a foreground exists.
		/// </summary>
		public void SetColour(float red, float green, float blue, float alpha) {
			HasBackground = true;
			Tint.Set(red, green, blue, alpha);
			this.UpdateBlendedColour ();
			Host.RequestRedraw ();
		}
		/// <summary>
		/// A null value turns the background off and resets the RGB part of Tint to white, leaving
		/// Tint.A as it was. The getters report opaque white while HasBackground is false, whatever
		/// Tint holds.
		/// </summary>
		public void SetBackground(in System.Nullable<Engine.ColourRGB> col) {
			if (!col.HasValue) {
				Tint.R = 1f;
				Tint.G = 1f;
				Tint.B = 1f;
				HasBackground = false;
				this.UpdateBlendedColour ();
				Host.RequestRedraw ();
				return;
			}
			HasBackground = true;
			Engine.ColourRGB colour = col.Value;
			Tint.CopyFrom(in colour);
			this.UpdateBlendedColour ();
			Host.RequestRedraw ();
		}
		/// <summary>
		/// An alpha of 1 with no background keeps the background off and only normalises the stored
		/// alpha to 1. Any other value turns the background on, so the tint's RGB starts to apply
		/// too (white after SetBackground(null)). A redraw is requested only when the stored alpha
		/// actually changes.
		/// </summary>
		public void SetTintAlpha2(float alpha) {
			if (alpha == 1f && !HasBackground) {
				if (Tint.A != 1f) {
					Tint.A = 1f;
					this.UpdateBlendedColour ();
					Host.RequestRedraw ();
				}
				return;
			}
			HasBackground = true;
			if (Tint.A != alpha) {
				Tint.A = alpha;
				this.UpdateBlendedColour ();
				Host.RequestRedraw ();
			}
		}
		/// <summary>
		/// Reports opaque white when no background is set, so callers never see a stale stored
		/// tint.
		/// </summary>
		public void GetTint(out Engine.ColourRGBA colour) {
			if (HasBackground) {
				colour = new Engine.ColourRGBA(in Tint);
				return;
			}
			colour = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
		}
		public Engine.ColourRGBA GetTintValue() {
			if (!HasBackground) {
				return new Engine.ColourRGBA(1f, 1f, 1f, 1f);
			}
			return new Engine.ColourRGBA(in Tint);
		}
		/// <summary>
		/// Returns 1 without a background, matching GetTint and GetTintValue.
		/// </summary>
		public float GetTintAlphaValue() {
			if (!HasBackground) {
				return 1f;
			}
			return Tint.A;
		}
		/// <summary>
		/// Clearing skips UpdateBlendedColour because BlendedColour is read only while
		/// HasForeground is true.
		/// </summary>
		public void SetOverlay(in System.Nullable<Engine.ColourRGBA> col) {
			if (!col.HasValue) {
				ForegroundColour.Reset ();
				HasForeground = false;
				Host.RequestRedraw ();
				return;
			}
			HasForeground = true;
			Engine.ColourRGBA colour = col.Value;
			ForegroundColour.CopyFrom(in colour);
			this.UpdateBlendedColour ();
			Host.RequestRedraw ();
		}
		/// <summary>
		/// Turns the foreground on and recomputes the blend, which DrawStateAt then prefers over
		/// Tint.
		/// </summary>
		public void SetForegroundRgba(float red, float green, float blue, float alpha) {
			HasForeground = true;
			ForegroundColour.Set(red, green, blue, alpha);
			this.UpdateBlendedColour ();
			Host.RequestRedraw ();
		}
		/// <summary>
		/// Multiplies tint and foreground component by component. For example, tint (1, 0.5, 1,
		/// 0.8) with foreground (0.5, 1, 1, 0.5) gives (0.5, 0.5, 1, 0.4). Without a background the
		/// foreground is copied as is. Without a foreground nothing changes, and the old value
		/// stays unused until a foreground is set again.
		/// </summary>
		private void UpdateBlendedColour() {
			if (!HasForeground) {
				return;
			}
			if (HasBackground) {
				BlendedColour.Set(Tint.R * ForegroundColour.R, Tint.G * ForegroundColour.G, Tint.B * ForegroundColour.B, Tint.A * ForegroundColour.A);
				return;
			}
			BlendedColour.CopyFrom(in ForegroundColour);
		}
		/// <summary>
		/// Looks up a named glyph style for this control's FontId. An empty name reports
		/// IncorrectParameters, and an unknown style returns silently. The style's size and colour
		/// are each wrapped as nullables and passed to the SetScaleOrDefault overloads.
		/// </summary>
		internal void ApplyLocalisedText(string styleName) {
			if (global::App.StringExtensions.IsNullOrEmpty(styleName)) {
				global::App.Log2.ReportCode(global::App.Log2.ErrorCode.IncorrectParameters);
				return;
			}
			System.Nullable<FontManager.GlyphStyle> style = Host.GetFonts ().FindStyle(FontId, styleName);
			if (!style.HasValue) {
				return;
			}
			System.Nullable<Microsoft.Xna.Framework.Vector2> size = new System.Nullable<Microsoft.Xna.Framework.Vector2>(style.Value.Size);
			this.SetScaleOrDefault(in size);
			System.Nullable<Engine.ColourRGBA> colour = new System.Nullable<Engine.ColourRGBA>(style.Value.Colour);
			this.SetScaleOrDefault(in colour);
		}
		/// <summary>
		/// ResolveState uses a stored override only when its integer value is non-negative, so a
		/// negative value behaves like no override.
		/// </summary>
		internal void SetForcedState(System.Nullable<TextureButtonManager.ButtonState2> state) {
			StateOverride = state;
		}
		/// <summary>
		/// Draw and DrawFrame invoke the handler after rendering, passing the current bounds, the
		/// resolved state and this argument. List controls are skipped.
		/// </summary>
		public void SetDrawCallback(Control.DrawHandler handler, int argument) {
			OnDraw = handler;
			DrawArgument = argument;
		}
		/// <summary>
		/// All three conditions must hold: initialized (set by ResetState or InitialiseCheckState),
		/// IsActive4 (set by Enable) and IsShown2.
		/// </summary>
		internal bool IsReady() {
			if (!initialized) {
				return false;
			}
			if (!IsActive4) {
				return false;
			}
			if (!IsShown2) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns false without touching anything when the control is not ready. Otherwise it
		/// calls NotifyPressed first, so the highlight moves to this control before the
		/// kind-specific handler runs, and returns that handler's result.
		/// </summary>
		internal virtual bool ProcessInput() {
			if (!this.IsReady ()) {
				return false;
			}
			this.NotifyPressed ();
			switch (Kind) {
			case global::Core.Control.ControlKind.Field:
				return UpdateToggle ();
			case global::Core.Control.ControlKind.Dropdown:
				return HandleScrollHold ();
			case global::Core.Control.ControlKind.List:
				return ApplyInertia ();
			default:
				if (RenderSprite ()) {
					return true;
				}
				return false;
			}
		}
		internal virtual void OnPress() {
		}
		/// <summary>
		/// Moves the host highlight to this control only while it is pressed (IsActive3) and
		/// CanFocus allows it; no index is passed.
		/// </summary>
		internal void NotifyPressed() {
			if (IsActive3 && this.CanFocus ()) {
				Host.SetHighlightedControl(this, default(System.Nullable<int>));
			}
		}
		/// <summary>
		/// Draw uses this as its gate. A hidden control, a background with zero alpha, or a failed
		/// ApplyScissor stops drawing. ApplyScissor may set a crop as a side effect, which
		/// RefreshBounds later ends through EndClip.
		/// </summary>
		protected bool CanBeClicked() {
			if (!IsShown2) {
				return false;
			}
			// A zero stored alpha matters only while the background flag is on; with HasBackground
			// false it is ignored.
			if (HasBackground && Tint.A == 0f) {
				return false;
			}
			if (!this.ApplyScissor ()) {
				return false;
			}
			return true;
		}
		protected void RefreshBounds() {
			this.EndClip ();
		}
		/// <summary>
		/// Does nothing unless IsAnimated is set. The pulse block changes Bounds2, ClipBounds and
		/// the text offsets in place, so every exit path after it must restore them from the saved
		/// copies.
		/// </summary>
		internal virtual void Draw() {
			if (!IsAnimated) {
				return;
			}
			TextureButtonManager.ButtonState2 state;
			// The pulse is the product of a rising sine and a damped wobble. For Opacity 0.4, the
			// first term is sin(0.6π) ≈ 0.951. The wobble is 3.6, which is above 3, so damping is
			// 0.2 and the wobble term is sin(3.6π) × 0.2 ≈ -0.190. The pulse is about -0.181
			// before PulseScale. From Opacity 2/3 upward the first term is sin(π), so the effect
			// fades to nothing.
			if (Host.IsPulseEnabled () && Opacity > 0f) {
				float pulse = Opacity * 1.5f;
				if (pulse > 1f) {
					pulse = 1f;
				}
				pulse = (float)System.Math.Sin ((double)(pulse * 3.1415927f));
				float wobble = Opacity * 9f;
				float damping = 1f;
				if (wobble > 6f) {
					damping = 0.5f;
				} else if (wobble > 3f) {
					damping = 0.2f;
				}
				wobble = (float)System.Math.Sin ((double)(wobble * 3.1415927f)) * damping;
				pulse *= wobble;
				pulse *= PulseScale;
				// Saves the live bounds, clip and offsets before changing them; both restore
				// blocks below depend on these copies.
				SavedBounds.CopyFrom(in Bounds2);
				SavedClip.CopyFrom(in ClipBounds);
				SavedOffset = new Microsoft.Xna.Framework.Vector2(OffsetX, OffsetY);
				// Widens by 4% of width per unit of pulse on each side, keeping the centre fixed.
				// For example, W 100 and pulse 0.5 give growX 2, so X drops by 2 and W grows by 4.
				// The vertical term uses the negated pulse, so height shrinks while width grows.
				float growX = pulse * Bounds2.W * 0.04f;
				float growWidth = growX + growX;
				Bounds2.X -= growX;
				Bounds2.W += growWidth;
				ClipBounds.X -= growX;
				ClipBounds.W += growWidth;
				float growY = -pulse * Bounds2.H * 0.04f;
				float growHeight = growY + growY;
				Bounds2.Y -= growY;
				Bounds2.H += growHeight;
				ClipBounds.Y -= growY;
				ClipBounds.H += growHeight;
				// Scales the offsets that PrepareFrame passes to the text renderer, so text
				// stretches along with the bounds.
				OffsetX *= 1f + pulse * 0.05f;
				OffsetY *= 1f - pulse * 0.06f;
			}
			// A control that cannot be drawn still has to undo the pulse changes before returning.
			if (!this.CanBeClicked ()) {
				if (Host.IsPulseEnabled () && Opacity > 0f) {
					Bounds2.CopyFrom(in SavedBounds);
					ClipBounds.CopyFrom(in SavedClip);
					OffsetX = SavedOffset.X;
					OffsetY = SavedOffset.Y;
				}
				return;
			}
			// Order matters: textures first (ApplyState), then text (RenderState), then the
			// callback. RefreshBounds ends the crop afterwards, and the restore comes last so the
			// callback still sees the pulsed bounds.
			state = this.ResolveState ();
			this.ApplyState(state);
			this.RenderState(state);
			// List controls never invoke the draw callback.
			if (OnDraw != null && Kind != global::Core.Control.ControlKind.List) {
				OnDraw.Invoke(this, in Bounds2, state, DrawArgument);
			}
			this.RefreshBounds ();
			if (Host.IsPulseEnabled () && Opacity > 0f) {
				Bounds2.CopyFrom(in SavedBounds);
				ClipBounds.CopyFrom(in SavedClip);
				OffsetX = SavedOffset.X;
				OffsetY = SavedOffset.Y;
			}
		}
		/// <summary>
		/// Runs the same state, texture, text and callback sequence as Draw, but with no pulse, no
		/// visibility or scissor check, and no EndClip.
		/// </summary>
		internal virtual void DrawFrame() {
			if (!IsAnimated) {
				return;
			}
			TextureButtonManager.ButtonState2 state = this.ResolveState ();
			this.ApplyState(state);
			this.RenderState(state);
			if (OnDraw != null && Kind != global::Core.Control.ControlKind.List) {
				OnDraw.Invoke(this, in Bounds2, state, DrawArgument);
			}
		}
		/// <summary>
		/// With FallbackToDefault, a Normal state is drawn as Hover; only the local copy changes.
		/// Dropdown, Input2 and List use their own drawers. Every other kind draws the skin
		/// background first, then a checkmark or ring meshes where the kind needs them, then the
		/// picture layer on top.
		/// </summary>
		internal virtual void ApplyState(TextureButtonManager.ButtonState2 state) {
			if (FallbackToDefault && state == global::Core.TextureButtonManager.ButtonState2.Normal) {
				state = global::Core.TextureButtonManager.ButtonState2.Hover;
			}
			switch (Kind) {
			case global::Core.Control.ControlKind.Dropdown:
				DrawButton(state);
				return;
			case global::Core.Control.ControlKind.Input2:
				this.DrawChoice(state);
				return;
			case global::Core.Control.ControlKind.List:
				DrawItems(state);
				return;
			default:
				this.DrawCurrentState(state);
				switch (Kind) {
				case global::Core.Control.ControlKind.CheckBox:
					this.DrawCheckmark(state);
					break;
				case global::Core.Control.ControlKind.PieChart:
					DrawRingMeshes(state);
					break;
				}
				RenderPictureLayer ();
				return;
			}
		}
		/// <summary>
		/// Precedence is: a non-negative override, then Disabled when not enabled, then Pressed for
		/// IsFocusable2, then Hover while pressed (IsActive3), otherwise Normal.
		/// </summary>
		protected TextureButtonManager.ButtonState2 ResolveState() {
			if (StateOverride.HasValue && (int)StateOverride.Value >= 0) {
				return StateOverride.Value;
			}
			if (!IsActive4) {
				return global::Core.TextureButtonManager.ButtonState2.Disabled;
			}
			if (IsFocusable2) {
				return global::Core.TextureButtonManager.ButtonState2.Pressed;
			}
			if (IsActive3) {
				return global::Core.TextureButtonManager.ButtonState2.Hover;
			}
			return global::Core.TextureButtonManager.ButtonState2.Normal;
		}
		/// <summary>
		/// Returns without drawing when the host or its textures are missing. A custom skin picks
		/// Skin.States by the state's integer value and falls back to entry 0 when that entry has
		/// neither a file name nor a texture. The colour multiplier is chosen in this order:
		/// BlendedColour, then Tint, then none. An overlay layer with a non-negative index is drawn
		/// over the base with the same colour choice.
		/// </summary>
		protected void DrawStateAt(TextureButtonManager.ButtonState2 state, Engine.Dimension bounds) {
			if (Host == null || Host.Textures == null) {
				return;
			}
			if (HasCustomSkin) {
				MessageWindowManager.ButtonLayout layout = Skin.States[(int)state];
				if (global::App.StringExtensions.IsNullOrEmpty(layout.FileName) && layout.Texture == null) {
					layout = Skin.States[0];
				}
				// With or without a file name, a skin layout draws only when its Texture is
				// loaded. The texture is resized to the target bounds before its quad is drawn.
				if (global::App.StringExtensions.IsNotNullOrEmpty(layout.FileName)) {
					if (layout.Texture != null) {
						layout.Texture.SetDimension(in bounds);
						if (HasForeground) {
							layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red * BlendedColour.R, layout.Green * BlendedColour.G, layout.Blue * BlendedColour.B, layout.Alpha * BlendedColour.A, true);
						} else if (HasBackground) {
							layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red * Tint.R, layout.Green * Tint.G, layout.Blue * Tint.B, layout.Alpha * Tint.A, true);
						} else {
							layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red, layout.Green, layout.Blue, layout.Alpha, true);
						}
					}
				} else if (layout.Texture != null) {
					layout.Texture.SetDimension(in bounds);
					if (HasForeground) {
						layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red * BlendedColour.R, layout.Green * BlendedColour.G, layout.Blue * BlendedColour.B, layout.Alpha * BlendedColour.A, true);
					} else if (HasBackground) {
						layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red * Tint.R, layout.Green * Tint.G, layout.Blue * Tint.B, layout.Alpha * Tint.A, true);
					} else {
						layout.Texture.DrawQuad(layout.U0, layout.V0, layout.U1, layout.V1, layout.Red, layout.Green, layout.Blue, layout.Alpha, true);
					}
				}
			} else if (HasForeground) {
				// Without a custom skin, the texture manager draws BaseLayer. A null colour is
				// passed when neither the foreground nor the background is set.
				Host.Textures.DrawButton(BaseLayer, state, bounds, new System.Nullable<Engine.ColourRGBA>(BlendedColour));
			} else if (HasBackground) {
				Host.Textures.DrawButton(BaseLayer, state, bounds, new System.Nullable<Engine.ColourRGBA>(Tint));
			} else {
				Host.Textures.DrawButton(BaseLayer, state, bounds, default(System.Nullable<Engine.ColourRGBA>));
			}
			if (OverlayLayer >= 0) {
				if (HasForeground) {
					Host.Textures.DrawButton(OverlayLayer, state, bounds, new System.Nullable<Engine.ColourRGBA>(BlendedColour));
					return;
				}
				if (HasBackground) {
					Host.Textures.DrawButton(OverlayLayer, state, bounds, new System.Nullable<Engine.ColourRGBA>(Tint));
					return;
				}
				Host.Textures.DrawButton(OverlayLayer, state, bounds, default(System.Nullable<Engine.ColourRGBA>));
			}
		}
		protected void DrawStateRect(TextureButtonManager.ButtonState2 state, float x, float y, float width, float height) {
			this.DrawStateAt(state, new Engine.Dimension(x, y, width, height));
		}
		/// <summary>
		/// On phone or tablet platforms a Hover state is drawn with the Normal texture; every other
		/// state passes through unchanged.
		/// </summary>
		protected void DrawCurrentState(TextureButtonManager.ButtonState2 state) {
			if (global::App.PlatformDetector.IsPhoneOrTablet () && state == global::Core.TextureButtonManager.ButtonState2.Hover) {
				this.DrawStateAt(global::Core.TextureButtonManager.ButtonState2.Normal, Bounds2);
				return;
			}
			this.DrawStateAt(state, Bounds2);
		}
		/// <summary>
		/// PrepareFrame runs first, so every kind-specific text drawer uses the font tint and scale
		/// it sets.
		/// </summary>
		internal virtual void RenderState(TextureButtonManager.ButtonState2 state) {
			this.PrepareFrame ();
			switch (Kind) {
			case global::Core.Control.ControlKind.Dropdown:
				DrawListItems ();
				return;
			case global::Core.Control.ControlKind.CheckBox:
				this.LayoutText(state);
				return;
			case global::Core.Control.ControlKind.Input2:
				this.DrawContent ();
				return;
			case global::Core.Control.ControlKind.List:
				DrawItemTexts ();
				return;
			case global::Core.Control.ControlKind.Field:
				DrawText ();
				return;
			default:
				this.RenderDefault ();
				return;
			}
		}
		/// <summary>
		/// HasBorder controls draw only the first frame across the whole bounds; the others may
		/// draw two frames.
		/// </summary>
		protected void RenderDefault() {
			if (HasBorder) {
				this.RenderSingleFrame ();
				return;
			}
			this.RenderFrames ();
		}
		/// <summary>
		/// Lookup text comes from TextTableId. LayoutMode 1 draws one line, mode 2 draws two
		/// sub-texts moved apart vertically, and any other mode draws nothing. For the shift,
		/// TwoLineOffset 10 with OffsetY 1 and no vertical scale gives -10, so the first line sits
		/// 10 up and the second 10 down. A FrameOffsetScale.Y of 2 doubles that to 20. The focus
		/// flag is the controller's IsFocusedNow, or true when there is no controller.
		/// </summary>
		protected void RenderFrames() {
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics ();
			System.Nullable<Engine.Dimension> noClip = default(System.Nullable<Engine.Dimension>);
			float shift;
			if (IsLookupText) {
				if (LayoutMode == 1) {
					Host.DrawText(FontId, Alignment, Padding, in Bounds2, in noClip, global::App.LanguageManager.FetchTokenText(TextTableId), Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
					return;
				}
				if (LayoutMode == 2) {
					if (layout.FrameOffsetScale.Y > 0f) {
						shift = -layout.TwoLineOffset * OffsetY * layout.FrameOffsetScale.Y;
					} else {
						shift = -layout.TwoLineOffset * OffsetY;
					}
					Host.DrawText(FontId, Alignment, Padding, Bounds2.X, Bounds2.Y + shift, Bounds2.W, Bounds2.H, noClip, global::App.LanguageManager.FetchTokenSubText(TextTableId, 0), Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
					shift = -shift;
					Host.DrawText(FontId, Alignment, Padding, Bounds2.X, Bounds2.Y + shift, Bounds2.W, Bounds2.H, noClip, global::App.LanguageManager.FetchTokenSubText(TextTableId, 1), Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
				}
				return;
			}
			// Without a first frame nothing is drawn. With only a first frame it fills the bounds.
			// With two frames they are split vertically in the same way as the lookup case above.
			if (!this.HasText(0)) {
				return;
			}
			if (!this.HasText(1)) {
				Host.DrawText(FontId, Alignment, Padding, in Bounds2, in noClip, Frames[0], Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
				return;
			}
			if (layout.FrameOffsetScale.Y > 0f) {
				shift = -layout.TwoLineOffset * OffsetY * layout.FrameOffsetScale.Y;
			} else {
				shift = -layout.TwoLineOffset * OffsetY;
			}
			Host.DrawText(FontId, Alignment, Padding, Bounds2.X, Bounds2.Y + shift, Bounds2.W, Bounds2.H, noClip, Frames[0], Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
			shift = -shift;
			Host.DrawText(FontId, Alignment, Padding, Bounds2.X, Bounds2.Y + shift, Bounds2.W, Bounds2.H, noClip, Frames[1], Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
		}
		protected void RenderSingleFrame() {
			if (!this.HasText(0)) {
				return;
			}
			Host.DrawText(FontId, Alignment, Padding, Bounds2, default(System.Nullable<Engine.Dimension>), Frames[0], Controller != null ? Controller.IsFocusedNow () : true, true, ClipText);
		}
		/// <summary>
		/// A negative FontId goes through GetFontGraphics, and a non-negative one through
		/// GetGraphicsAt. Null is returned when there is no host, or when the font set is missing
		/// in the negative case.
		/// </summary>
		public global::App.TextRenderer GetFrame() {
			if (Host == null) {
				return null;
			}
			if (FontId < 0) {
				if (Host.Fonts == null) {
					return null;
				}
				return Host.Fonts.GetFontGraphics(FontId);
			}
			return Host.Fonts.GetGraphicsAt(FontId);
		}
		/// <summary>
		/// Applies the BaseColour-based tint (no explicit colour), then the text scale taken from
		/// OffsetX and OffsetY. IsChecked2 also multiplies by the desktop scaleRatio. For example,
		/// OffsetX 1 with scaleRatio.X 1.5 and FrameOffsetScale.X 2 gives a horizontal scale of 3.
		/// </summary>
		protected void PrepareFrame() {
			global::App.TextRenderer renderer = this.GetFrame ();
			if (renderer == null) {
				return;
			}
			this.SetFontTint(renderer, default(System.Nullable<Engine.ColourRGBA>));
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics ();
			if (IsChecked2) {
				this.SetFrameOffset(renderer, in layout.FrameOffsetScale, OffsetX * Host.Desktop.scaleRatio.X, OffsetY * Host.Desktop.scaleRatio.Y);
				return;
			}
			this.SetFrameOffset(renderer, in layout.FrameOffsetScale, OffsetX, OffsetY);
		}
		/// <summary>
		/// A null renderer falls back to GetFrame. A scaling controller makes the values relative
		/// through ScaleRelative; otherwise SetScale replaces the scale.
		/// </summary>
		public void SetFrameOffset(global::App.TextRenderer renderer, float x, float y) {
			if (renderer == null) {
				renderer = this.GetFrame ();
				if (renderer == null) {
					return;
				}
			}
			if (Controller != null && Controller.UsesScaling) {
				renderer.ScaleRelative(x, y);
				return;
			}
			renderer.SetScale(x, y);
		}
		public void SetFrameOffset(global::App.TextRenderer renderer, in Microsoft.Xna.Framework.Vector2 v) {
			if (renderer == null) {
				renderer = this.GetFrame ();
				if (renderer == null) {
					return;
				}
			}
			if (Controller != null && Controller.UsesScaling) {
				renderer.ScaleRelative(in v);
				return;
			}
			renderer.SetScale(in v);
		}
		/// <summary>
		/// The multiplier applies only when both of its components are positive; a zero or negative
		/// component leaves x and y unscaled.
		/// </summary>
		public void SetFrameOffset(global::App.TextRenderer renderer, in Microsoft.Xna.Framework.Vector2 scaleMult, float x, float y) {
			if (renderer == null) {
				renderer = this.GetFrame ();
				if (renderer == null) {
					return;
				}
			}
			if (scaleMult.X > 0f && scaleMult.Y > 0f) {
				this.SetFrameOffset(renderer, x * scaleMult.X, y * scaleMult.Y);
				return;
			}
			this.SetFrameOffset(renderer, x, y);
		}
		/// <summary>
		/// Same rule as the float overload: scaled components go through the float path, unscaled
		/// ones through the vector path.
		/// </summary>
		public void SetFrameOffset(global::App.TextRenderer renderer, in Microsoft.Xna.Framework.Vector2 scaleMult, in Microsoft.Xna.Framework.Vector2 v) {
			if (renderer == null) {
				renderer = this.GetFrame ();
				if (renderer == null) {
					return;
				}
			}
			if (scaleMult.X > 0f && scaleMult.Y > 0f) {
				this.SetFrameOffset(renderer, v.X * scaleMult.X, v.Y * scaleMult.Y);
				return;
			}
			this.SetFrameOffset(renderer, in v);
		}
		/// <summary>
		/// An explicit colour is used as is while the control is enabled or overridden; otherwise
		/// its alpha is multiplied by settings.InactiveAlpha. Without a colour, BaseColour is used,
		/// multiplied by Tint when a background is set. For example, BaseColour alpha 1, Tint.A 0.8
		/// and InactiveAlpha 0.5 on a disabled control give alpha 0.4.
		/// </summary>
		internal void SetFontTint(global::App.TextRenderer renderer, System.Nullable<Engine.ColourRGBA> colour) {
			if (renderer == null) {
				return;
			}
			MessageWindowManager.WindowSettings settings = Host.Settings;
			if (colour.HasValue) {
				if (IsActive4 || IsOverridden) {
					Engine.ColourRGBA value = colour.Value;
					renderer.SetTint(in value);
					return;
				}
				renderer.SetTint(colour.Value.R, colour.Value.G, colour.Value.B, colour.Value.A * settings.InactiveAlpha);
				return;
			}
			if (IsActive4 || IsOverridden) {
				if (HasBackground) {
					renderer.SetTint(BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.B * Tint.B, BaseColour.A * Tint.A);
					return;
				}
				renderer.SetTint(in BaseColour);
				return;
			}
			if (HasBackground) {
				renderer.SetTint(BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.B * Tint.B, BaseColour.A * Tint.A * settings.InactiveAlpha);
				return;
			}
			renderer.SetTint(BaseColour.R, BaseColour.G, BaseColour.B, BaseColour.A * settings.InactiveAlpha);
		}
		/// <summary>
		/// Prefers the Canvas configuration, then the host slot, and falls back to a
		/// default-constructed layout when neither exists.
		/// </summary>
		protected MessageWindowManager.WindowLayout GetTextMetrics() {
			if (Canvas == null) {
				if (Host == null) {
					return new MessageWindowManager.WindowLayout();
				}
				return Host.GetSlot ();
			}
			return Canvas.GetConfig ();
		}
		/// <summary>
		/// Returns 0 for HasBorder controls, for a missing first frame, or when no renderer exists.
		/// FontId -1 and below use the standard graphics. PrepareFrame runs so the renderer's scale
		/// matches drawing. A cached number is multiplied by the horizontal scale, so 40 at scale
		/// 1.5 gives 60; otherwise the key text is measured.
		/// </summary>
		internal float MeasureWidth() {
			if (HasBorder) {
				return 0f;
			}
			if (!this.HasText(0)) {
				return 0f;
			}
			global::App.TextRenderer renderer;
			if (FontId >= 0) {
				renderer = Host.Fonts.GetGraphicsAt(FontId);
			} else {
				renderer = Host.Fonts.GetStandardGraphics(true);
			}
			if (renderer == null) {
				return 0f;
			}
			this.PrepareFrame ();
			if (Frames[0] != null && Frames[0].CachedNumber.HasValue) {
				return Frames[0].CachedNumber.Value * renderer.GetScale().X;
			}
			return renderer.MeasureTextWidth(Frames[0].GetKey(), true);
		}
		/// <summary>
		/// Both outputs start at 0, so every false return leaves a zero size. Only HasBorder
		/// controls are measured. FontId -1 uses the standard graphics, and any lower value is
		/// rejected. The layout is top-aligned within the current bounds, and the line count and
		/// truncation results are discarded.
		/// </summary>
		internal bool MeasureText(out float width, out float height) {
			width = 0f;
			height = 0f;
			if (!HasBorder) {
				return false;
			}
			if (!this.HasText(0)) {
				return false;
			}
			if (FontId < -1) {
				return false;
			}
			global::App.TextRenderer renderer;
			if (FontId >= 0) {
				renderer = Host.Fonts.GetGraphicsAt(FontId);
			} else {
				renderer = Host.Fonts.GetStandardGraphics(true);
			}
			if (renderer == null) {
				return false;
			}
			this.PrepareFrame ();
			int lineCount;
			bool truncated;
			renderer.LayoutText(Bounds2.X, Bounds2.Y, Bounds2.W, Bounds2.H, Alignment, global::App.TextRenderer.VerticalAlignment.Top, Frames[0], false, 0, (System.Collections.Generic.List<global::App.TextRenderer.LineSegment>)null, out width, out height, out lineCount, out truncated);
			return true;
		}
		/// <summary>
		/// Only a visible Dropdown draws itself with its resolved state and reports true; every
		/// other kind reports false.
		/// </summary>
		internal bool TryActivate() {
			if (!IsShown2) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.Dropdown) {
				Draw(this.ResolveState ());
				return true;
			}
			return false;
		}
		/// <summary>
		/// No renderer, or a clip height of zero or less, returns false, which makes CanBeClicked
		/// skip drawing. A Text2 control with neither a texture nor a picture succeeds without
		/// cropping. When clipping is on, the default viewport goes through the display handler or
		/// a scaled crop; any other viewport uses SetBoundsAbove or a plain crop.
		/// </summary>
		public bool ApplyScissor() {
			if (Host.Renderer == null) {
				return false;
			}
			if (ClipBounds.H <= 0f) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.Text2 && !HasPrimaryTexture () && !HasPicture ()) {
				return true;
			}
			if (Host.IsClippingEnabled()) {
				if (Host.Renderer.IsViewportDefault()) {
					if (Host.Desktop.displayHandler != null) {
						Host.Desktop.displayHandler.SetBounds(ClipBounds);
					} else {
						Host.Renderer.SetCropScaledDimension(ClipBounds);
					}
				} else if (Host.Desktop.displayHandler != null) {
					Host.Desktop.displayHandler.SetBoundsAbove(ClipBounds);
				} else {
					Host.Renderer.SetCropDimension(ClipBounds);
				}
			}
			return true;
		}
		/// <summary>
		/// Crops to the controller's ScreenBounds. It fails without a renderer or a controller, and
		/// succeeds without cropping when clipping is off.
		/// </summary>
		protected bool ApplyScissorToSource() {
			if (Host.Renderer == null) {
				return false;
			}
			if (Controller == null) {
				return false;
			}
			if (!Host.IsClippingEnabled()) {
				return true;
			}
			if (Host.Renderer.IsViewportDefault()) {
				if (Host.Desktop.displayHandler != null) {
					Host.Desktop.displayHandler.SetBounds(Controller.ScreenBounds);
				} else {
					Host.Renderer.SetCropScaledDimension(Controller.ScreenBounds);
				}
			} else {
				Host.Renderer.SetCropDimension(Controller.ScreenBounds);
			}
			return true;
		}
		/// <summary>
		/// A null area means the controller's whole screen rectangle.
		/// </summary>
		protected bool ApplyScissor(System.Nullable<Engine.Dimension> area) {
			if (!area.HasValue) {
				return this.ApplyScissorToSource ();
			}
			return this.ApplyScissor(area.Value.X, area.Value.Y, area.Value.W, area.Value.H);
		}
		/// <summary>
		/// Only the top and left edges are trimmed to the controller. For example, y 5,
		/// ScreenBounds.Y 20 and height 100 become y 20 and height 85; the right and bottom edges
		/// are not trimmed. A non-default viewport uses SetCropRect directly.
		/// </summary>
		protected bool ApplyScissor(float x, float y, float width, float height) {
			if (Host.Renderer == null) {
				return false;
			}
			if (Controller == null) {
				return false;
			}
			if (!Host.IsClippingEnabled()) {
				return true;
			}
			if (Controller != null) {
				if (y < Controller.ScreenBounds.Y) {
					height -= Controller.ScreenBounds.Y - y;
					y = Controller.ScreenBounds.Y;
				}
				if (x < Controller.ScreenBounds.X) {
					width -= Controller.ScreenBounds.X - x;
					x = Controller.ScreenBounds.X;
				}
			}
			if (Host.Renderer.IsViewportDefault()) {
				if (Host.Desktop.displayHandler != null) {
					Host.Desktop.displayHandler.SetBounds(new Engine.Dimension(x, y, width, height));
				} else {
					Host.Renderer.SetCropScaledDimension(new Engine.Dimension(x, y, width, height));
				}
			} else {
				Host.Renderer.SetCropRect(x, y, width, height);
			}
			return true;
		}
		/// <summary>
		/// Repeats ApplyScissor's early exits (no renderer, textless Text2, clipping off, zero clip
		/// height), so a crop is disabled only in the cases where one may have been set, and only
		/// while a crop is active.
		/// </summary>
		public void EndClip() {
			if (Host.Renderer == null) {
				return;
			}
			if (Kind == global::Core.Control.ControlKind.Text2 && !HasPrimaryTexture () && !HasPicture ()) {
				return;
			}
			if (!Host.IsClippingEnabled()) {
				return;
			}
			if (ClipBounds.H <= 0f) {
				return;
			}
			if (Host.Renderer.IsCropActive()) {
				Host.Renderer.DisableCrop();
			}
		}
		/// <summary>
		/// Repeated presses do nothing. A List captures input when pressed, and a redraw shows the
		/// new state.
		/// </summary>
		internal virtual void Press() {
			if (IsActive3) {
				return;
			}
			IsActive3 = true;
			if (Kind == global::Core.Control.ControlKind.List) {
				Capture ();
			}
			Host.RequestRedraw ();
		}
		/// <summary>
		/// Kind-specific cleanup and Deselect run even when the control is not pressed; a redraw is
		/// requested only when the pressed flag actually clears.
		/// </summary>
		internal virtual void Release() {
			switch (Kind) {
			case global::Core.Control.ControlKind.Field:
				ResetOnFocusLoss ();
				break;
			case global::Core.Control.ControlKind.Dropdown:
				this.CommitSelection(false, true);
				break;
			case global::Core.Control.ControlKind.List:
				ResetDragState ();
				break;
			}
			this.Deselect ();
			if (IsActive3) {
				IsActive3 = false;
				Host.RequestRedraw ();
			}
		}
		/// <summary>
		/// IsRefreshing stops a nested Enable from running while the controller handles input. If
		/// the pointer is already over the bounds, the controller is asked to handle input so hover
		/// state is picked up without waiting for the next move.
		/// </summary>
		internal void Enable() {
			if (IsActive4) {
				return;
			}
			if (IsRefreshing) {
				return;
			}
			IsRefreshing = true;
			IsActive4 = true;
			if (IsShown() && Host != null && Controller != null) {
				if (Host.IsMouseOver(in Bounds2, default(System.Nullable<Engine.Dimension>))) {
					Controller.HandleInput ();
				}
			}
			if (Host != null) {
				Host.RequestRedraw ();
			}
			IsRefreshing = false;
		}
		/// <summary>
		/// A pressed control is released first, so its kind-specific cleanup runs before it becomes
		/// disabled.
		/// </summary>
		internal void Disable() {
			if (!IsActive4) {
				return;
			}
			if (IsActive3) {
				Release();
			}
			IsActive4 = false;
			Host.RequestRedraw ();
		}
		/// <summary>
		/// The control must be enabled, shown and currently hoverable. Text2, ActionButton, Graph
		/// and PieChart are never focusable. A Text control is refused only when it is a
		/// DialogueBox without a scroll bar; for any other Text control the cast gives null, which
		/// is not equal to false.
		/// </summary>
		internal bool CanFocus() {
			if (!IsEnabled()) {
				return false;
			}
			if (!IsShown()) {
				return false;
			}
			if (!IsHoverableNow()) {
				return false;
			}
			// A Button control is activated only when the controller has a popup menu or the
			// control is busy.
			if (Kind == global::Core.Control.ControlKind.Button && Controller != null && Controller.GetPopupMenu(false) == null && !IsBusy(true)) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.Text2) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.ActionButton) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.Text) {
				if ((this as global::DeckGenerator.DialogueBox)?.HasScrollBar() == false) {
					return false;
				}
			}
			if (Kind == global::Core.Control.ControlKind.Graph) {
				return false;
			}
			if (Kind == global::Core.Control.ControlKind.PieChart) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Neighbours come from the Canvas button list without wrap-around, so the first button has
		/// no previous button and a control not in the list gets null.
		/// </summary>
		public Control GetPreviousButton() {
			int index = this.GetGroupIndex ();
			if (index < 0) {
				return null;
			}
			if (index == 0) {
				return null;
			}
			return Canvas.Buttons[index - 1];
		}
		public Control GetNextItemLink() {
			int index = this.GetGroupIndex ();
			if (index < 0) {
				return null;
			}
			if (index >= Canvas.Buttons.Count - 1) {
				return null;
			}
			return Canvas.Buttons[index + 1];
		}
		/// <summary>
		/// Searches the list by reference and logs an error, returning -1, when there is no Canvas
		/// or this control is missing from it.
		/// </summary>
		public int GetGroupIndex() {
			if (Canvas == null) {
				global::App.Log2.Error("No group.");
				return -1;
			}
			for (int index = 0;index < Canvas.Buttons.Count;index++) {
				if ((object)Canvas.Buttons[index] == (object)this) {
					return index;
				}
			}
			global::App.Log2.Error("Could not find ourself in group.");
			return -1;
		}
		/// <summary>
		/// Clears the checked flag and scroll offset and marks the control initialized, which
		/// IsReady requires.
		/// </summary>
		public virtual void ResetState() {
			IsChecked3 = false;
			ScrollOffset = 0f;
			initialized = true;
		}
		/// <summary>
		/// A non-checkbox logs and returns unchanged. Arrows only log; the method continues. The
		/// value is written as true/false or 1/0 to whichever holder matches Binding.Kind, skipping
		/// null holders. With notify set and IsBusy(false) true, an event carrying WasSelected is
		/// activated; otherwise the click handler runs, even when notify is false.
		/// </summary>
		public void SetChecked2(bool isChecked, bool notify) {
			if (Kind != global::Core.Control.ControlKind.CheckBox) {
				global::App.Log2.Error("Button " + Label + " is not a checkbox.");
				return;
			}
			if (HasLeftArrow || HasRightArrow) {
				global::App.Log2.Error("Arrows must be false");
			}
			IsChecked3 = isChecked;
			if (Binding.Kind == global::Core.Control.SourceKind.Bool) {
				if (Binding.BoolState != null) {
					Binding.BoolState.SetValue(isChecked);
				}
			} else if (Binding.Kind == global::Core.Control.SourceKind.SByte) {
				if (Binding.SByteValue != null) {
					Binding.SByteValue.SetValue((sbyte)(isChecked ? 1 : 0));
				}
			} else if (Binding.Kind == global::Core.Control.SourceKind.Byte) {
				if (Binding.ByteValue != null) {
					Binding.ByteValue.SetValue((byte)(isChecked ? 1 : 0));
				}
			} else if (Binding.Kind == global::Core.Control.SourceKind.Int && Binding.IntValue != null) {
				Binding.IntValue.SetValue(isChecked ? 1 : 0);
			}
			if (notify && IsBusy(false)) {
				Control.ControlEvent args = CreateEventArgs ();
				args.WasSelected = isChecked;
				this.Activate(args);
				return;
			}
			RunClickHandler ();
		}
		/// <summary>
		/// Clears the click callback before setting the value, so the RunClickHandler step inside
		/// SetChecked2 runs with no callback, then installs the new one.
		/// </summary>
		public void BindValue<T>(T value, Control.IndexChangedCallback callback) {
			this.SetOnClick((Control.IndexChangedCallback)null);
			this.BindValueInternal<T>(value, false);
			this.SetOnClick(callback);
		}
		/// <summary>
		/// Dispatches on the runtime type code. Numbers count as checked only when greater than 0,
		/// so an sbyte of -3 is unchecked. Other types are logged and ignored.
		/// </summary>
		private void BindValueInternal<T>(T value, bool notify) {
			switch (System.Type.GetTypeCode (value.GetType ())) {
			case System.TypeCode.Boolean:
				this.SetChecked2((bool)(object)value, notify);
				return;
			case System.TypeCode.Byte:
				this.SetChecked2(((byte)(object)value > 0), notify);
				return;
			case System.TypeCode.SByte:
				this.SetChecked2(((sbyte)(object)value > 0), notify);
				return;
			case System.TypeCode.Int32:
				this.SetChecked2(((int)(object)value > 0), notify);
				return;
			default:
				global::App.Log2.Error("Unsupported type:" + value.GetType ().ToString ());
				return;
			}
		}
		/// <summary>
		/// Each holder overload works only on checkboxes, binds the holder first and stops if
		/// binding fails, then takes the initial checked state from the holder's current value.
		/// </summary>
		private void BindValue(Engine.BoolHolder holder, bool notify) {
			if (Kind != global::Core.Control.ControlKind.CheckBox) {
				return;
			}
			if (!this.BindBool(holder)) {
				return;
			}
			this.SetChecked2(holder.GetValue(), notify);
		}
		private void BindValue(Engine.IntHolder holder, bool notify) {
			if (Kind != global::Core.Control.ControlKind.CheckBox) {
				return;
			}
			// The integer holder is bound with an extra argument of 1; the value counts as checked
			// when greater than 0.
			if (!this.BindInt(holder, 1)) {
				return;
			}
			this.SetChecked2((holder.GetValue() > 0), notify);
		}
		private void BindValue(Engine.SByteHolder holder, bool notify) {
			if (Kind != global::Core.Control.ControlKind.CheckBox) {
				return;
			}
			if (!this.BindSByte(holder)) {
				return;
			}
			this.SetChecked2((holder.GetValue() > 0), notify);
		}
		private void BindValue(Engine.ByteHolder holder, bool notify) {
			if (Kind != global::Core.Control.ControlKind.CheckBox) {
				return;
			}
			if (!this.BindByte(holder)) {
				return;
			}
			this.SetChecked2((holder.GetValue() > 0), notify);
		}
		public bool IsChecked() {
			return IsChecked3;
		}
		/// <summary>
		/// Reserves room for the box: boxWidth + margin + gap, scaled by fitX when the controller
		/// scales. Left alignment narrows W by the reserve and moves X right by reserve minus
		/// padding; for example, reserve 30 and padding 5 give X + 25 and W - 30. Right alignment
		/// moves X by padding only. Each case restores Bounds2 after drawing, because it is the
		/// live field. Other alignments draw nothing.
		/// </summary>
		private void LayoutText(TextureButtonManager.ButtonState2 state) {
			if (!this.HasText(0)) {
				return;
			}
			global::App.TextRenderer renderer = this.GetFrame ();
			if (renderer == null) {
				return;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics ();
			float boxWidth = layout.CheckBoxWidth;
			float margin = layout.CheckBoxMargin;
			float gap = layout.CheckBoxGap;
			float padding = Padding;
			if (Controller != null && Controller.UsesScaling && Host.Desktop.fitX != 1f) {
				boxWidth *= Host.Desktop.fitX;
				margin *= Host.Desktop.fitX;
				gap *= Host.Desktop.fitX;
				padding *= Host.Desktop.fitX;
			}
			float reserved = boxWidth + margin + gap;
			switch (Alignment) {
			default:
				return;
			case global::App.TextRenderer.HorizontalAlignment.Left:
				Bounds2.W -= reserved;
				Bounds2.X += reserved - padding;
				this.RenderDefault ();
				Bounds2.X -= reserved - padding;
				Bounds2.W += reserved;
				return;
			// Centring shrinks both sides. The cursor measure is primed with the longer frame's
			// key length, and MeasureCursorX(-1) after rendering is stored in ScrollOffset, which
			// DrawCheckmark uses as its x position.
			case global::App.TextRenderer.HorizontalAlignment.Center:
				Bounds2.W -= reserved + reserved;
				Bounds2.X += reserved;
				if (global::App.LocalizedTextExtensions.GetKeyLength(Frames[1]) > global::App.LocalizedTextExtensions.GetKeyLength(Frames[0])) {
					renderer.MeasureCursorX(global::App.LocalizedTextExtensions.GetKeyLength(Frames[1]));
				} else {
					renderer.MeasureCursorX(global::App.LocalizedTextExtensions.GetKeyLength(Frames[0]));
				}
				this.RenderDefault ();
				ScrollOffset = renderer.MeasureCursorX(-1);
				Bounds2.X -= reserved;
				Bounds2.W += reserved + reserved;
				return;
			case global::App.TextRenderer.HorizontalAlignment.Right:
				Bounds2.W -= reserved;
				Bounds2.X += padding;
				this.RenderDefault ();
				Bounds2.X -= padding;
				Bounds2.W += reserved;
				return;
			}
		}
		/// <summary>
		/// StandardButton17 is drawn when checked and StandardButton18 otherwise, tinted only when
		/// a background is set. Width, margin and gap scale by fitX, and height by pointScaleY,
		/// when the controller scales. The box is centred vertically in every case.
		/// </summary>
		private void DrawCheckmark(TextureButtonManager.ButtonState2 state) {
			TextureButtonManager.StandardButton mark;
			if (IsChecked3) {
				mark = global::Core.TextureButtonManager.StandardButton.StandardButton17;
			} else {
				mark = global::Core.TextureButtonManager.StandardButton.StandardButton18;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics ();
			System.Nullable<Engine.ColourRGBA> colour;
			colour = default(System.Nullable<Engine.ColourRGBA>);
			if (HasBackground) {
				colour = new System.Nullable<Engine.ColourRGBA>(Tint);
			}
			float boxWidth = layout.CheckBoxWidth;
			float boxHeight = layout.CheckBoxHeight;
			float margin = layout.CheckBoxMargin;
			float gap = layout.CheckBoxGap;
			if (Controller != null && Controller.UsesScaling) {
				if (Host.Desktop.fitX != 1f) {
					boxWidth *= Host.Desktop.fitX;
					margin *= Host.Desktop.fitX;
					gap *= Host.Desktop.fitX;
				}
				if (Host.Desktop.pointScaleY != 1f) {
					boxHeight *= Host.Desktop.pointScaleY;
				}
			}
			// With text, the x position depends on alignment. For example, X 0, W 200, margin 4
			// and box width 20 give leftmost 4 and rightmost 176. Centring uses ScrollOffset +
			// gap, clamped to that range, and draws nothing while ScrollOffset is 0. ApplyState
			// runs before RenderState, so the centred case uses the ScrollOffset stored by
			// LayoutText on the previous draw.
			if (this.HasText(0)) {
				float leftmost = Bounds2.X + margin;
				float rightmost = Bounds2.X + Bounds2.W - boxWidth - margin;
				float x;
				switch (Alignment) {
				case global::App.TextRenderer.HorizontalAlignment.Left:
					x = leftmost;
					break;
				case global::App.TextRenderer.HorizontalAlignment.Center:
					if (ScrollOffset == 0f) {
						return;
					}
					x = ScrollOffset + gap;
					if (x > rightmost) {
						x = rightmost;
					}
					if (x < leftmost) {
						x = leftmost;
					}
					break;
				case global::App.TextRenderer.HorizontalAlignment.Right:
					x = rightmost;
					break;
				default:
					x = leftmost;
					break;
				}
				Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(mark), state, x, Bounds2.Y + Bounds2.H / 2f - boxHeight / 2f, boxWidth, boxHeight, colour);
				return;
			}
			// Without text, the box is centred both horizontally and vertically in the bounds.
			Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(mark), state, Bounds2.X + Bounds2.W / 2f - boxWidth / 2f, Bounds2.Y + Bounds2.H / 2f - boxHeight / 2f, boxWidth, boxHeight, colour);
		}
		/// <summary>
		/// Toggles with notification only for button 0 on release; anything else is ignored.
		/// </summary>
		private void SetFromByte(sbyte button, bool released) {
			if (button != 0 || !released) {
				return;
			}
			this.SetChecked2(!IsChecked3, true);
		}
		/// <summary>
		/// Toggles on button 0 and reports whether it did.
		/// </summary>
		private bool SetFromSByte(sbyte button) {
			if (button != 0) {
				return false;
			}
			this.SetChecked2(!IsChecked3, true);
			return true;
		}
		/// <summary>
		/// Enter and Space toggle with notification and report the key as handled.
		/// </summary>
		private bool HandleArrowKey(global::App.VirtualKey key) {
			if (key == global::App.VirtualKey.Enter || key == global::App.VirtualKey.Space) {
				this.SetChecked2(!IsChecked3, true);
				return true;
			}
			return false;
		}
		/// <summary>
		/// The unsigned cast makes negative kind values fail the check, so only kind values 0 to 2
		/// are accepted. Those are consumed even when not pressed, and a press toggles through the
		/// Enter path.
		/// </summary>
		private bool HandleMouseEvent(MessageWindowManager.InputEvent input) {
			MessageWindowManager.InputKind kind = input.Kind;
			if ((uint)(int)kind <= 2u) {
				if (input.Pressed) {
					this.HandleArrowKey(global::App.VirtualKey.Enter);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Creates a fresh CheckState with MaxLength -1 and marks the control initialized, so
		/// IsReady can pass.
		/// </summary>
		private void InitialiseCheckState() {
			Check = new Control.CheckState();
			Check.MaxLength = -1;
			initialized = true;
		}
		/// <summary>
		/// Logs and returns when no CheckState exists. An unchanged value does nothing; a change
		/// updates the arrows.
		/// </summary>
		public void SetCycling(bool wrapped, bool refresh = false) {
			if (Check == null) {
				global::App.Log2.ReportNotSetup(null);
				return;
			}
			if (Check.IsWrapped == wrapped) {
				return;
			}
			Check.IsWrapped = wrapped;
			this.UpdateArrows ();
		}
		public bool IsRadioChecked() {
			// Only Input2 reports a radio state; every other kind reports false.
			if (Kind != global::Core.Control.ControlKind.Input2) {
				return false;
			}
			// Reports the same IsWrapped flag that SetCycling sets.
			return Check.IsWrapped;
		}
	}
}
