/*
 * Holds the state of one element of a message window: its kind, state flags, a rectangle in window
 * coordinates (Bounds), the screen rectangle derived from it (Bounds2), a clip area, two text
 * slots, colours, font, textures and callbacks. The constructor clears every field, sets defaults
 * from the host, fills in default size and centred position for negative inputs, then runs Arrange
 * for the kind's own setup. Every size or position setter ends in UpdateLayout. UpdateLayout maps
 * Bounds to the screen through the parent window, clips to the window, recomputes Padding and the
 * on-screen flag, then runs LayoutChildren. Many setters call Host.RequestRedraw, so Host must be
 * set before they run.
 */
using System;
using Engine;
using Microsoft.Xna.Framework;

namespace Core {
	public partial class Control {
		
		/// <summary>
		/// SetKind rejects any kind whose integer value is negative or at least this count.
		/// </summary>
		public const int MaxKindCount = 19;
		
		/// <summary>
		/// Arrange sets this for kinds that need no extra setup, and ResetState3 clears it.
		/// IsArranged and IsArrangedNow both return it.
		/// </summary>
		internal bool initialized;
		
		/// <summary>
		/// Returned by IsHovered. When it is set, Hide calls Release before hiding.
		/// </summary>
		internal bool IsActive3;
		
		internal bool IsFocusable2;
		
		/// <summary>
		/// The enabled flag, true after construction and read by IsEnabled and IsDisabled. While it
		/// is false, GetBoundsForIndex returns the whole screen rectangle.
		/// </summary>
		internal bool IsActive4;
		
		private bool IsOverridden;
		
		/// <summary>
		/// Visibility flag. Show sets it without a redraw request, while Hide clears it and
		/// requests one.
		/// </summary>
		internal bool IsShown2;
		
		private bool IsHoverable;
		
		/// <summary>
		/// The pressed flag behind SetPressed and IsPressedNow.
		/// </summary>
		private bool FallbackToDefault;
		
		/// <summary>
		/// When set, ApplySize takes the width from the text metrics default and ignores the value
		/// passed in. SetBounds turns it on for a negative width but never turns it off; only
		/// FitWidth and ResetState3 clear it.
		/// </summary>
		private bool usesStandardWidth;
		
		/// <summary>
		/// Same as usesStandardWidth, for height. UpdateLayout also uses it to fix the screen
		/// height at the scaled default, centred on the control.
		/// </summary>
		private bool usesStandardHeight;
		
		internal bool IsAccepting;
		
		/// <summary>
		/// Zero after construction and after every Arrange call.
		/// </summary>
		internal float Opacity;
		
		internal float PulseScale;
		
		/// <summary>
		/// UpdateLayout sets this to false when the screen rectangle lies wholly outside the
		/// viewport, and to true otherwise.
		/// </summary>
		internal bool IsAnimated;
		
		internal bool HoverNotified;
		
		internal bool IsChecked3;
		
		internal float ScrollOffset;
		
		internal ButtonRings Style;
		
		internal Placeholder Placement;
		
		internal TextureButtonManager.ButtonState2? StateOverride;
		
		internal bool HasLeftArrow;
		
		internal bool HasRightArrow;
		
		internal DrawHandler OnDraw;
		
		internal int DrawArgument;
		
		internal bool IsChecked2;
		
		/// <summary>
		/// The constructor sets this to true and the finalizer clears it.
		/// </summary>
		private bool primed;
		
		/// <summary>
		/// The constructor fills this from a random draw plus one and sets currentStep one above
		/// it; the finalizer zeroes it.
		/// </summary>
		private short requiredStep;

		private short currentStep;
		
		/// <summary>
		/// Returned by ToString.
		/// </summary>
		public string Label;
		
		/// <summary>
		/// The host's own Host, read in UpdateLayout for the current viewport size.
		/// </summary>
		public App.AppGame Host2;
		
		public MessageWindowManager Host;
		
		/// <summary>
		/// Parent window, taken from the page's Window. It is null when there is no page, and most
		/// parent queries then log "No parent".
		/// </summary>
		public Window Controller;
		
		/// <summary>
		/// Page that holds the control. The constructor marks the control detached when this is
		/// null.
		/// </summary>
		public Page Canvas;
		
		public bool IsDetached;
		
		/// <summary>
		/// Position and size relative to the parent window's content. After ApplySize, each size is
		/// at least 2.
		/// </summary>
		public Engine.Dimension Bounds;
		
		/// <summary>
		/// Screen rectangle computed from Bounds by UpdateLayout. It is stale if Bounds is changed
		/// without a relayout, for example through GetBoundsRef.
		/// </summary>
		public Engine.Dimension Bounds2;
		
		/// <summary>
		/// Bounds2 grown by the base layer's shadow offsets and cut to the parent window. Width and
		/// height are both zero when nothing is left.
		/// </summary>
		public Engine.Dimension ClipBounds;
		
		public ControlKind Kind;
		
		/// <summary>
		/// Text scale, X part, set by SetScale and multiplied by the layout's TextScale in
		/// GetScaledSize.
		/// </summary>
		public float OffsetX;
		
		public float OffsetY;
		
		/// <summary>
		/// Tint colour. HasTint says whether it applies.
		/// </summary>
		public Engine.ColourRGBA BaseColour;
		
		public bool HasBackground;
		
		public bool HasTint;
		
		/// <summary>
		/// Background colour, copied here by SetBackground. HasBackground says whether it applies.
		/// </summary>
		public Engine.ColourRGBA Tint;
		
		public bool HasForeground;
		
		public Engine.ColourRGBA ForegroundColour;
		
		public Engine.ColourRGBA BlendedColour;
		
		/// <summary>
		/// Font name last set through SetFont. CopyFrom reads it to copy the font.
		/// </summary>
		public string FontId2;
		
		/// <summary>
		/// Font index: -1 for MWIN_FONT_DEFAULT, -2 for MWIN_FONT_NONE, otherwise the slot found in
		/// the host's font list.
		/// </summary>
		public int FontId;
		
		public App.TextRenderer.HorizontalAlignment Alignment;
		
		public bool HasBorder;
		
		/// <summary>
		/// Set by SetWrapText. The constructor starts it from the host settings' ClipText.
		/// </summary>
		public bool ClipText;
		
		/// <summary>
		/// Inset from each side of the screen rectangle. UpdateLayout recomputes it, so a value
		/// written here or copied by CopyFrom lasts only until the next layout.
		/// </summary>
		public float Padding;
		
		/// <summary>
		/// True after a successful SetTextKey. The direct text setters clear it.
		/// </summary>
		public bool IsLookupText;
		
		public string LookupKey;
		
		/// <summary>
		/// Index of LookupKey in the language table, or -1 when there is no valid key.
		/// </summary>
		public int TextTableId;
		
		/// <summary>
		/// Count of sub-texts found for LookupKey. A count of 1 or more fills Frames[0], and 2 or
		/// more also fills Frames[1].
		/// </summary>
		public int LayoutMode;
		
		private Engine.Dimension SavedBounds;
		
		private Engine.Dimension SavedClip;
		
		private Microsoft.Xna.Framework.Vector2 SavedOffset;
		
		private bool IsRefreshing;

		internal CheckState Check;
		
		internal ControlHandler IndexedCallback;
		
		internal SimpleHandler SimpleCallback;
		
		internal ControllerAction ControllerCallback;
		
		internal DragHandler ObjectCallback;
		
		internal object pendingObject;
		
		internal ScrollHandler OnShow;
		
		internal bool actionPending;
		
		internal IndexChangedCallback OnClick;
		
		internal ControlSelectHandler OnRelease;
		
		internal bool isSelectionDeferred;
		
		internal ClickHandler Filter;
		
		internal int Tag;
		
		internal int Tag2;
		
		internal Control Parent;
		
		internal sbyte DragState;
		
		internal float dragOffsetX;
		
		internal float DragOffset;

		private DateTime? cooldownEnd;

		private const int InitialScrollInterval = 400;

		private const int ScrollRepeatLimit = 5;

		private const int ScrollSpeedStep = 70;

		private const double ScrollHoldThreshold = 0.1;

		private LayoutState Layout;

		private double lastScrollTime;

		private bool IsScrollRetry;

		private bool IsKeyRetry;

		private const float MinDragTime = 1f;

		private const double ScrollEpsilon = 0.005;

		private const int MaxOverscroll = 100;

		private const float ScrollAcceleration = 2f;

		private const float ScrollRestSpeed = 12f;

		internal ListData Items;

		internal CaretState Picture;

		private const int MaxTextLength = 64;

		/// <summary>
		/// Triangles in each ring of a pie chart (DrawRings), and the triangle capacity of each ring's vertex buffer.
		/// </summary>
		private const short RingSegmentCount = 64;
		
		/// <summary>
		/// Together with a non-negative BaseLayer, makes Button, Text2 and Slider padding include a
		/// share of the width.
		/// </summary>
		internal bool HasCustomSkin;

		internal bool useTextureA;

		internal MessageWindowManager.ButtonLayoutSet Skin;

		internal bool hasSlotTextB;

		internal MessageWindowManager.ButtonLayoutSet TextureSetB;
		
		public string textureNameA;

		/// <summary>
		/// Layer index of the base texture. A negative value skips the shadow growth of the clip
		/// area and the width share of the padding in UpdateLayout.
		/// </summary>
		public int BaseLayer;

		public string textureNameB;
		
		public int OverlayLayer;

		private const double ToggleInterval = 0.3;

		internal bool isDataBound;

		internal ButtonState state;

		private double lastToggleTime;

		private Engine.StringHolder pressedText;

		/// <summary>
		/// Two text slots, caption at 0 and second text at 1. Either may be null.
		/// </summary>
		public App.LocalizedText[] Frames = new App.LocalizedText[2];

		internal int[] actionArgs = new int[2];

		/// <summary>
		/// Starts with no source kind.
		/// </summary>
		internal BindingSet Binding = new BindingSet() { Kind = SourceKind.None };

		private Binding2[] itemSlots = new Binding2[4];

		public void SetOpacity(float opacity) {
			this.Opacity = opacity;
		}

		/// <summary>
		/// Asserts that Host is set before returning it; the assertion message is empty.
		/// </summary>
		internal MessageWindowManager GetHost() {
			App.Log2.Assert(this.Host != null, "");
			return this.Host;
		}

		public ControlKind GetKind() {
			return this.Kind;
		}

		internal bool IsArranged() {
			return this.initialized;
		}

		internal bool IsArrangedNow() {
			return this.initialized;
		}

		public bool IsFocusable() {
			return this.IsFocusable2;
		}

		public bool IsHovered() {
			return this.IsActive3;
		}

		/// <summary>
		/// SetEnabled and SetDisabled are mirror images, each choosing Enable or Disable from its
		/// flag.
		/// </summary>
		public void SetEnabled(bool enabled) {
			if (enabled) {
				this.Enable();
				return;
			}
			this.Disable();
		}

		public void SetDisabled(bool disabled) {
			if (disabled) {
				this.Disable();
				return;
			}
			this.Enable();
		}

		public void MarkDirty() {
			this.IsOverridden = true;
		}

		public bool IsEnabled() {
			return this.IsActive4;
		}

		public bool IsDisabled() {
			return !this.IsActive4;
		}

		public void Show() {
			this.IsShown2 = true;
		}

		public void SetVisible(bool shown) {
			if (shown) {
				this.Show();
				return;
			}
			this.Hide();
		}

		public bool IsShown() {
			return this.IsShown2;
		}

		public bool IsOutOfView() {
			return !this.IsShown2;
		}

		public void SetHoverable(bool hoverable) {
			this.IsHoverable = hoverable;
		}

		public bool IsHoverableNow() {
			return this.IsHoverable;
		}

		public void SetPressed(bool pressed) {
			this.FallbackToDefault = pressed;
		}

		public bool IsPressedNow() {
			return this.FallbackToDefault;
		}

		public void Detach() {
			this.IsDetached = true;
		}

		public bool IsDetachedNow() {
			return this.IsDetached;
		}

		public void SetAccepting(bool accepting = true) {
			this.IsAccepting = accepting;
		}

		public void StopAccepting() {
			this.IsAccepting = false;
		}

		internal bool IsAcceptingNow() {
			return this.IsAccepting;
		}

		internal void SetTextScale(float scale) {
			this.PulseScale = scale;
		}

		internal Window GetWindow() {
			return this.Controller;
		}

		internal Page GetGroup() {
			return this.Canvas;
		}

		/// <summary>
		/// A control's children are the shown controls that follow it in its group, as the options
		/// page's type selector is followed by its tab's controls (OptionsScreen2.ApplySelectedType).
		/// The first of them is taken out of the group and hidden, so it no longer shows or takes
		/// presses, and is returned; null when none is left.
		/// </summary>
		internal Control PopChild() {
			for(Control child = this.GetNextItemLink(); child != null; child = child.GetNextItemLink()) {
				if(child.IsShown()) {
					child.Canvas.RemoveButton(child);
					child.SetVisible(false);
					return child;
				}
			}
			return null;
		}

		public void SetWrapText(bool wrap) {
			this.ClipText = wrap;
		}

		/// <summary>
		/// Goes through SetTextNoLookup, so it also turns off table lookup for the caption.
		/// </summary>
		public void SetText(string txt) {
			this.SetTextNoLookup(txt);
		}

		/// <summary>
		/// Returns the same value as GetFirstText.
		/// </summary>
		public string GetText2() {
			return App.LocalizedTextExtensions.GetKeyOrNull(this.Frames[0]);
		}

		public void SetTextSlot(DragHandler handler) {
			this.SetObjectCallback(handler, false);
		}

		public override string ToString() {
			return this.Label;
		}
		
		/// <summary>
		/// Host is dereferenced at once (host.Host, host.Settings), so a null host throws here.
		/// </summary>
		public Control(MessageWindowManager host, string label, Page canvas, ControlKind kind, string texture, string text, float x, float y, float width, float height) {
			// Clears every field first, including Host, which is why Host and the other links are
			// assigned afterwards.
			this.ResetState3();
            Host = host;
            Host2 = host.Host;
            Label = label;
            Canvas = canvas;
            Controller = ((canvas != null) ? (canvas.Window) : (null));
            if (Canvas == null) {
                this.IsDetached = true;
            }
            this.Kind = kind;
            this.IsActive4 = true;
            this.IsShown2 = true;
            this.IsHoverable = true;
            this.FallbackToDefault = false;
            this.IsAccepting = true;
            this.Opacity = 0.0f;
            this.PulseScale = 1f;
            this.ClipText = host.Settings.ClipText;
            this.SetPrimaryTexture(texture);
            // Only kinds whose value is not zero take the text metrics defaults here. For kind
            // zero, a negative size reaches SetBounds unchanged and turns on the fit-width or
            // fit-height flag. For other kinds the default is passed in, so the fit flag stays
            // off.
            if (this.Kind != 0 && Host != null)
            {
                MessageWindowManager.WindowLayout figureOut = this.GetTextMetrics();
                if (width < 0.0f) {
                    width = figureOut.DefaultWidth;
                }
                if (height < 0.0f) {
                    height = figureOut.DefaultHeight;
                }
            }
            if (Controller != null)
            {

                // A negative coordinate centres the control in the window. For example, window
                // width 800 and control width 200 give x 300.
                if (x < 0.0f) {
                    x = Controller.Bounds.W / 2f - width / 2f;
                }
                if (y < 0.0f) {
                    y = Controller.Bounds.H / 2f - height / 2f;
                }
            }
            this.IsChecked2 = false;
            this.SetScale(1f, 1f);
            this.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            
            this.HasBackground = false;
            
            this.Tint.Reset();
            
            this.HasForeground = false;
            
            this.ForegroundColour.Reset();
            
            this.BlendedColour.Reset();
            
            this.HasTint = false;
            
            this.BaseColour.Reset();
            
            // Sizing and positioning run before Arrange, so the kind's setup sees final bounds.
            this.SetBounds(x, y, width, height);
            this.SetFont("MWIN_FONT_DEFAULT");
            this.SetScale(1f, 1f);
            this.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.Arrange();
            // The caption is set last. SetTextKey("") then clears every lookup field, since an
            // empty key always takes the clearing branch.
            this.SetTextNoLookup(text);
            this.SetTextSecond("");
            this.SetTextKey("");
            this.primed = true;
            // requiredStep comes from the random draw plus one, and currentStep is set one above
            // it.
            this.requiredStep = ((short) (Hud.ObjectCopier.RandomInt(32765) + 1));
			this.currentStep = ((short) (this.requiredStep + 1));
		}
		
		/// <summary>
		/// Frees textures through Teardown, then clears all state.
		/// </summary>
		~Control() {
            this.Teardown();
            this.primed = false;
            this.requiredStep = 0;
            this.ResetState3();
		}
		
		/// <summary>
		/// Puts every field in its cleared state and gives the control new ListData, CaretState,
		/// ButtonRings and Placeholder objects. Host is null afterwards, so nothing that requests a
		/// redraw may run until Host is set again.
		/// </summary>
		private void ResetState3() {
			this.Host = null;
			this.Controller = null;
			this.Canvas = null;
			this.Label = null;
            this.Kind = ControlKind.Invalid;
            this.IsFocusable2 = false;
            this.IsActive3 = false;
            this.IsActive4 = false;
            this.IsShown2 = false;
            this.IsAnimated = true;
            this.IsAccepting = true;
            this.Opacity = 0.0f;
            this.PulseScale = 1f;
            this.ResetState2();
            this.ResetTextures();
            this.isDataBound = false;
			this.StateOverride = default(TextureButtonManager.ButtonState2?);
            this.HasLeftArrow = false;
            this.HasRightArrow = false;
            this.Tag = 0;
            this.Tag2 = 0;
            this.Frames[0] = null;
            this.Frames[1] = null;
            this.HasBorder = false;
            this.ClipText = false;
            this.Padding = 0f;
            this.usesStandardWidth = false;
            this.usesStandardHeight = false;
            this.OnDraw = null;
            this.DrawArgument = 0;
            this.state = new ButtonState();
            this.Layout = null;
            this.IsChecked3 = false;
            this.ScrollOffset = 0f;
            this.Check = null;
            this.Items = new ListData();
            this.Picture = new CaretState();
            this.Style = new ButtonRings();
            this.Placement = new Placeholder();
            this.initialized = false;
        }

		/// <summary>
		/// Puts the control back to the initial state of its kind.
		/// </summary>
		public virtual void Reset() {
			this.Arrange();
		}

		/// <summary>
		/// Kinds ImageText, Button and Text2 need no setup and are marked arranged here, and so are the
		/// widget kinds, whose own classes do their setup (Reset or ResetState). Other kinds listed
		/// hand off to their own setup, and kinds not listed leave the initialized flag unchanged.
		/// </summary>
		public virtual void Arrange() {
			// Reset is just Arrange, so resetting a control also zeroes its opacity.
			this.Opacity = 0f;
			switch(this.Kind) {
				case ControlKind.Field:
					this.InitialiseState();
					return;
				case ControlKind.Dropdown:
					this.InitListState();
					return;
				case ControlKind.CheckBox:
					this.ResetState();
					return;
				case ControlKind.Input2:
					this.InitialiseCheckState();
					return;
				case ControlKind.List:
					this.Setup();
					return;
				case ControlKind.PieChart:
					this.ResetStyle();
					return;
				case ControlKind.ImageText:
				case ControlKind.Button:
				case ControlKind.Text2:
				case ControlKind.Slider:
				case ControlKind.ScrollBar:
				case ControlKind.ScrollBar2:
				case ControlKind.ColourPicker:
				case ControlKind.Graph:
				case ControlKind.Text:
				case ControlKind.Table:
				case ControlKind.ActionButton:
				case ControlKind.TextBox:
					this.initialized = true;
					return;
				default:
					return;
			}
		}
		
		/// <summary>
		/// Both texture loads run even when the first fails. The result is false if either load
		/// fails, or if a PieChart is not active. UpdateLayout runs in every case.
		/// </summary>
		internal virtual bool CreateTextures() {
			bool flag = true;
			
            if (!this.LoadPrimaryTextures()) {
                flag = false;
            }
            if (!this.LoadSecondaryTextures()) {
                flag = false;
            }
			if(this.Kind == ControlKind.PieChart && !this.IsActive2()) {
				flag = false;
			}
            this.UpdateLayout();
			return flag;
		}
		
		/// <summary>
		/// Unloads both texture sets, and for PieChart also clears the ring style.
		/// </summary>
		internal virtual void Teardown() {
			this.UnloadPrimaryTextures();
			this.UnloadSecondaryTextures();
			if(this.Kind == ControlKind.PieChart) {
				this.ClearStyle();
			}
		}
		
		/// <summary>
		/// Does nothing without a Host. A negative width or height turns on the matching fit flag,
		/// which makes ApplySize use the default size; the flag stays on. SetPosition then runs
		/// UpdateLayout.
		/// </summary>
		public void SetBounds(float x, float y, float width, float height) {
			if(this.Host == null) {
				return;
			}
            if (width < 0.0f) {
                this.usesStandardWidth = true;
            }
            if (height < 0.0f) {
                this.usesStandardHeight = true;
            }
			this.ApplySize(new float?(width), new float?(height));
            this.SetPosition(x, y);
		}

        /// <summary>
        /// A null argument leaves that dimension unchanged unless its fit flag is on. Each size is
        /// then raised to at least 2, so a width of 0.5 becomes 2.
        /// </summary>
        private void ApplySize(float? width, float? height) {
			if (this.usesStandardWidth && this.Host != null) {
                this.Bounds.W = this.GetTextMetrics().DefaultWidth;
            } else if (width.HasValue) {
                this.Bounds.W = width.Value;
            }
            if (this.usesStandardHeight && this.Host != null) {
                this.Bounds.H = this.GetTextMetrics().DefaultHeight;
            } else if (height.HasValue) {
                this.Bounds.H = height.Value;
            }
            if (this.Bounds.W < 2.0f) {
                this.Bounds.W = 2.0f;
            }
            if (this.Bounds.H < 2.0f) {
                this.Bounds.H = 2.0f;
            }
        }
		
		/// <summary>
		/// Changes only the position, then recomputes the screen rectangle.
		/// </summary>
		public void SetPosition(in Microsoft.Xna.Framework.Vector2 pos) {
            this.Bounds.X = pos.X;
            this.Bounds.Y = pos.Y;
            this.UpdateLayout();
		}
		
		public void SetPosition(float x, float y) {
			Microsoft.Xna.Framework.Vector2 vector2 = new Microsoft.Xna.Framework.Vector2(x, y);
			this.SetPosition(in vector2);
		}
		
		/// <summary>
		/// Unlike SetBounds, this has no Host check and does not turn on fit flags. A negative size
		/// becomes 2 through the clamp in ApplySize unless a fit flag was already on.
		/// </summary>
		public void SetBoundsXY(float x, float y, float width, float height) {
            this.Bounds.X = x;
            this.Bounds.Y = y;
            this.ApplySize(new float?(width), new float?(height));
            this.UpdateLayout();
		}

		public void SetBoundsFrom(in Engine.Dimension area) {
            this.Bounds.X = area.X;
            this.Bounds.Y = area.Y;
            this.ApplySize(new float?(area.W), new float?(area.H));
            this.UpdateLayout();
		}
		
		/// <summary>
		/// Keeps Bounds and only recomputes the screen rectangle and clip area.
		/// </summary>
		public void RefreshBounds2() {
            this.SetPosition(this.Bounds.X, this.Bounds.Y);
		}

		public void SetBounds(in Engine.Dimension area) {
            this.SetBounds(area.X, area.Y, area.W, area.H);
        }
				
		public void SetSize(in Engine.Size size) {
            this.SetBounds(this.Bounds.X, this.Bounds.Y, size.W, size.H);
        }
		
		/// <summary>
		/// Turning fit off keeps the current width, because ApplySize gets null and leaves Bounds.W
		/// unchanged.
		/// </summary>
		public void FitWidth(bool fit = true) {
            this.usesStandardWidth = fit;
            this.ApplySize(null, null);
            this.RefreshBounds2();
		}
		
		public void FitHeight(bool fit = true) {
            this.usesStandardHeight = fit;
            this.ApplySize(null, null);
            this.RefreshBounds2();
		}
		
		public bool IsFitWidth() {
			return this.usesStandardWidth;
		}
		
		public bool IsFitHeight() {
			return this.usesStandardHeight;
		}
		
		/// <summary>
		/// Each single-value setter goes through SetBounds, so a negative width or height passed to
		/// SetWidth or SetHeight turns on fit mode.
		/// </summary>
		public void SetLeft(float x) {
            this.SetBounds(x, this.Bounds.Y, this.Bounds.W, this.Bounds.H);
		}
		
		public void SetTop(float y) {
            this.SetBounds(this.Bounds.X, y, this.Bounds.W, this.Bounds.H);
		}
		
		public void SetWidth(float width) {
            this.SetBounds(this.Bounds.X, this.Bounds.Y, width, this.Bounds.H);
		}
		
		public void SetHeight(float height) {
            this.SetBounds(this.Bounds.X, this.Bounds.Y, this.Bounds.W, height);
		}

		/// <summary>
		/// Moves only the top edge. A null argument does nothing.
		/// </summary>
		public void ApplyScissor(float? y) {
            if (y.HasValue)
				this.SetBounds(this.Bounds.X, y.Value, this.Bounds.W, this.Bounds.H);
		}
		
		/// <summary>
		/// Runs SetBounds twice, so the layout is recomputed twice.
		/// </summary>
		public void SetHorizontalFrom(in Engine.Dimension area) {
            this.SetLeft(area.X);
            this.SetWidth(area.W);
		}
		
		public void SetVerticalFrom(in Engine.Dimension area) {
            this.SetTop(area.Y);
            this.SetHeight(area.H);
		}
		
		/// <summary>
		/// Writes through this reference skip UpdateLayout, so Bounds2 and ClipBounds stay stale
		/// until a setter or RefreshBounds2 runs.
		/// </summary>
		public ref Engine.Dimension GetBoundsRef() {
            return ref this.Bounds;
		}
		
		public Engine.Dimension GetBounds() {
			return new Engine.Dimension(in this.Bounds);
		}
		
		public Microsoft.Xna.Framework.Vector2 GetPosition() {
            return new Microsoft.Xna.Framework.Vector2(this.Bounds.X, this.Bounds.Y);
		}
		
		public float GetLeft() {
            return this.Bounds.X;
		}
		
		public float GetTop() {
            return this.Bounds.Y;
		}
		
		public float GetWidth() {
            return this.Bounds.W;
		}
		
		public float GetHeight() {
            return this.Bounds.H;
		}
		
		public float GetRight() {
            return this.Bounds.X + this.Bounds.W;
		}
		
		public float GetBottom() {
            return this.Bounds.Y + this.Bounds.H;
		}
		
		public float GetCentreX() {
			return this.Bounds.X + this.Bounds.W / 2f;
		}
		
		public float GetCentreY() {
			return this.Bounds.Y + this.Bounds.H / 2f;
		}

		/// <summary>
		/// The methods from here to ScreenCentreY are other names for the getters and setters
		/// above. The Screen ones read Bounds2, which is only current after UpdateLayout.
		/// </summary>
		public float Left() {
			return this.GetLeft(); 
		}

		public void SetLeftValue(float x) {
			this.SetLeft(x);
		}

		public float Top() {
            return this.GetTop(); 
        }

        public void SetTopValue(float y) {
			this.SetTop(y);
		}

        public float Width() {
            return this.GetWidth(); 
        }

        public void SetWidthValue(float width) {
			this.SetWidth(width);
		}

        public float Height() {
            return this.GetHeight(); 
        }

        public void SetHeightValue(float height) {
			this.SetHeight(height);
		}

        public float OriginX() {
            return this.GetLeft(); 
        }

        public void SetOriginX(float x) {
            this.SetLeft(x);
        }

        public float OriginY() {
            return this.GetTop(); 
        }

        public void SetOriginY(float y) {
            this.SetTop(y);
        }

        public float RightEdge() {
            return this.GetRight(); 
        }

        public void SetRightEdge2(float x) {
            this.SetLeftFromRight(x);
        }

        public float BottomEdge() {
            return this.GetBottom();
        }

        public void SetBottomEdge(float y) {
            this.MoveToBottom(y);
        }

        public float CentreX() {
            return this.GetCentreX(); 
        }

        public void SetCentreX(float x) {
			this.SetLeftCentred(x);
		}

        public float CentreY() {
            return this.GetCentreY(); 
        }

        public void SetCentreY(float y) {
			this.SetTopCentred(y);
		}

        public float ScreenLeft() {
            return this.GetScreenX(); 
        }

        public float ScreenY() {
            return this.GetScreenY(); 
        }

        public float ScreenWidth() {
            return this.GetScreenWidth(); 
        }

        public float ScreenHeight() {
            return this.GetScreenHeight();
        }

        /// <summary>
        /// ScreenY, ScreenTop and ScreenOriginY all return the same value.
        /// </summary>
        public float ScreenTop() {
            return this.GetScreenY(); 
        }

        public float ScreenOriginY() {
            return this.GetScreenY(); 
        }

        public float ScreenEdgeRight() {
            return this.GetScreenRight(); 
        }

        public float ScreenEdgeBottom() {
            return this.GetScreenBottom();
        }

        public float ScreenCentreX() {
            return this.GetScreenCentreX(); 
        }

        public float ScreenCentreY() {
            return this.GetScreenCentreY();
        }

        public Engine.Dimension GetScreenBounds() {
            return new Engine.Dimension(in this.Bounds2);
        }

        public ref Engine.Dimension GetScreenBoundsRef() {
            return ref this.Bounds2;
        }

		/// <summary>
		/// A null part, or a control that is not attached, returns the whole screen area. Only kind
		/// Input2 supports sub-part areas; other kinds report the call and return the whole area.
		/// </summary>
		public Engine.Dimension GetBoundsForIndex(int? part) {
			// The second test is the enabled flag, so a disabled control also gets the whole
			// screen rectangle.
			if (!part.HasValue || !this.IsEnabled()) {
				return this.Bounds2;
			}
			if (this.Kind == ControlKind.Input2) {
				Engine.Dimension dimension = this.Bounds2;
				float zoomed_x,zoomed_width;
				// Only X and width come from the part. Y and height stay those of the whole
				// control.
				this.GetPartBounds(part.Value, out zoomed_x, out zoomed_width);
				dimension.X = zoomed_x;
				dimension.W = zoomed_width;
				return dimension;
			}
			App.Log2.ReportNeedsUpdating(null);
			return new Engine.Dimension(in this.Bounds2);
		}

        public Microsoft.Xna.Framework.Vector2 GetScreenPosition() {
            return new Microsoft.Xna.Framework.Vector2(this.Bounds2.X, this.Bounds2.Y);
        }
		
		public float GetScreenX() {
			return this.Bounds2.X;
		}
		
		public float GetScreenY() {
			return this.Bounds2.Y;
		}
		
		public float GetScreenWidth() {
			return this.Bounds2.W;
		}
		
		public float GetScreenHeight() {
			return this.Bounds2.H;
		}
		
		public float GetScreenRight() {
			return this.Bounds2.X + this.Bounds2.W;
		}
		
		public float GetScreenBottom() {
			return this.Bounds2.Y + this.Bounds2.H;
		}
		
		public float GetScreenCentreX() {
			return this.Bounds2.X + this.Bounds2.W / 2f;
		}
		
		public float GetScreenCentreY() {
			return this.Bounds2.Y + this.Bounds2.H / 2f;
		}

		/// <summary>
		/// Casting truncates toward zero. For example, X 10.7 and W 20.6 give x 10 and right 31.
		/// </summary>
		public void GetIntBounds(out int x, out int y, out int right, out int bottom) {
            x = (int) this.Bounds.X;
            y = (int) this.Bounds.Y;
            right = (int) (this.Bounds.X + this.Bounds.W);
            bottom = (int) (this.Bounds.Y + this.Bounds.H);
		}

		/// <summary>
		/// -9999 means keep the current value. The last two arguments are right and bottom edges,
		/// turned into sizes by subtracting the new X and Y: x 10 and right 50 give W 40. A right
		/// edge left of x gives a negative size, which makes SetBounds turn on fit mode.
		/// </summary>
		private void SetIntBounds(int x, int y, int width, int height) {
            Engine.Dimension dimension = new Engine.Dimension(in this.Bounds);
            if (x != -9999) {
                dimension.X = x;
            }
            if (y != -9999) {
                dimension.Y = y;
            }
            if (width != -9999) {
                dimension.W = width - dimension.X;
            }
            if (height != -9999) {
                dimension.H = height - dimension.Y;
            }
            this.SetBounds(in dimension);
		}

		/// <summary>
		/// Maps the span [point, point+width] within a total of total onto a screen span of
		/// posWidth starting at pos+offset. For example, point 100, width 50, total 400, pos 0,
		/// posWidth 800 and offset 10 give position 210 and width 100.
		/// </summary>
		private void ScaleSpan(float point, float width, float total, float pos, float posWidth, float offset, out float zoomed_pos, out float zoomed_width) {
			float pc0 = point / total;
			float pc1 = (point + width) / total;
			
			float pos0 = pos + offset;
			float pos1 = pos0;
			
			pos0 += pc0 * posWidth;
			pos1 += pc1 * posWidth;
			
			zoomed_pos = pos0;
			zoomed_width = pos1 - pos0;
		}
		
		public void UpdateLayout() {
			// Without a Host or its textures the method returns at once, leaving Bounds2,
			// ClipBounds and Padding as they were.
			if(this.Host == null || this.Host.Textures == null) {
				return;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			// Without scaling, the screen position is the window's screen origin plus its content
			// offset plus the local position.
			if(this.Controller != null) {
                this.Bounds2.X = this.Bounds.X + this.Controller.ScreenBounds.X + this.Controller.ContentOffset.X;
            } else {
                this.Bounds2.X = this.Bounds.X;
            }
            if (this.Controller != null)
            {
                this.Bounds2.Y = this.Bounds.Y + this.Controller.ScreenBounds.Y + this.Controller.ContentOffset.Y;
            }
            else
            {
                this.Bounds2.Y = this.Bounds.Y;
            }
			// A scaling window with a positive width maps X and W proportionally through
			// ScaleSpan, replacing the plain offsets just computed.
			if(this.Controller != null && this.Controller.UsesScaling && this.Controller.Bounds.W > 0f) {
                this.ScaleSpan(this.Bounds.X, this.Bounds.W, this.Controller.Bounds.W, this.Controller.ScreenBounds.X, this.Controller.ScreenBounds.W, this.Controller.ContentOffset.X, out this.Bounds2.X, out this.Bounds2.W);
                // Y and H are scaled the same way unless the window height is zero or the control
                // is the window's hide or extra button. Those buttons keep the unscaled position
                // and height.
                if (this.Controller.Bounds.H > 0f && this != this.Controller.GetHideButton() && this != this.Controller.GetExtraButton())
                {
                    float pc0 = this.Bounds.Y / this.Controller.Bounds.H;
                    float pc1 = (this.Bounds.Y + this.Bounds.H) / this.Controller.Bounds.H;
                    this.Bounds2.Y = this.Controller.ScreenBounds.Y + this.Controller.ContentOffset.Y;
                    this.Bounds2.Y += pc0 * this.Controller.ScreenBounds.H;
                    float pos1 = this.Controller.ScreenBounds.Y + this.Controller.ContentOffset.Y;
                    pos1 += pc1 * this.Controller.ScreenBounds.H;
                    this.Bounds2.H = pos1 - this.Bounds2.Y;
                } else {
                    this.Bounds2.H = this.Bounds.H;
                }
            } else {
                this.Bounds2.W = this.Bounds.W;
                this.Bounds2.H = this.Bounds.H;
            }
			// Fit height fixes the screen height at the default height times the desktop's
			// vertical point scale, keeping the centre. For example, centre 100 and a new height
			// of 30 give Y 85.
			if(this.usesStandardHeight) {
				float height = layout.DefaultHeight * this.Host.Desktop.pointScaleY;
				if(this.Bounds2.H != height) {
					float offset_centre = this.Bounds2.CenterY;
					this.Bounds2.H = height;
                    this.Bounds2.Y = offset_centre - this.Bounds2.H / 2f;
				}
			}
			// Screen sizes are raised to at least 2 only when there is a parent window.
			if(this.Controller != null) {
				if(this.Bounds2.W < 2.0f) {
					this.Bounds2.W = 2.0f;
				}
				if(this.Bounds2.H < 2f) {
					this.Bounds2.H = 2f;
				}
			}
			this.ClipBounds.CopyFrom(in this.Bounds2);
			float shadow_blur;
            float shadow_pos;
            float shadow_pos2;
			// Grows the clip area by the base layer's shadow offsets so the shadow is not cut off.
			// Kinds List and Text and a negative BaseLayer skip this step.
			if (this.BaseLayer >= 0 && this.Kind != ControlKind.List && this.Kind != ControlKind.Text && this.Host.Textures.GetButtonOffsets(this.BaseLayer, out shadow_blur, out shadow_pos, out shadow_pos2)) {
                // For example, blur 3 moves X left by 3 and widens by 6. The top grows by
                // shadow_pos and the height by shadow_pos plus shadow_pos2.
                this.ClipBounds.X -= shadow_blur;
                this.ClipBounds.W += shadow_blur * 2f;
                this.ClipBounds.Y -= shadow_pos;
                this.ClipBounds.H += shadow_pos + shadow_pos2;
            }
			if (this.Controller != null) {
                float rec_x1 = this.Controller.ScreenBounds.X;
                float rec_y1 = this.Controller.ScreenBounds.Y;
                float rec_x2 = this.Controller.ScreenBounds.X + this.Controller.ScreenBounds.W;
                float rec_y2 = this.Controller.ScreenBounds.Y + this.Controller.ScreenBounds.H;
                // A window that refreshes itself and has a background texture keeps its margins
                // clear. The margin is only applied on an axis where the window is smaller than
                // the viewport.
                if (this.Controller.AutoRefresh && App.StringExtensions.IsNotNullOrEmpty(this.Controller.Options.BackgroundTexture))
                {
                    if (this.Controller.Bounds.W < this.Host2.ViewportManager.CurrentSize().W)
                    {
                        rec_x1 += layout.MarginX;
                        rec_x2 -= layout.MarginX;
                    }
                    if (this.Controller.Bounds.H < this.Host2.ViewportManager.CurrentSize().H)
                    {
                        rec_y1 += layout.MarginY;
                        rec_y2 -= layout.MarginY;
                    }
                }
				if(this.ClipBounds.Y < rec_y1) {
					this.ClipBounds.H -= rec_y1 - this.ClipBounds.Y;
                    this.ClipBounds.Y = rec_y1;
                }
                if (this.ClipBounds.Y + this.ClipBounds.H > rec_y2)
                {
                    this.ClipBounds.H -= this.ClipBounds.Y + this.ClipBounds.H - rec_y2;
                }
                // Horizontal trimming only changes the width while it is positive, so a negative
                // width is not shrunk further. The check below then zeroes any empty result.
                if (this.ClipBounds.X < rec_x1)
                {
                    if(this.ClipBounds.W > 0f) {
						this.ClipBounds.W -= rec_x1 - this.ClipBounds.X;
					}
                    this.ClipBounds.X = rec_x1;
                }
                if (this.ClipBounds.X + this.ClipBounds.W > rec_x2 && this.ClipBounds.W > 0f)
                {
                    this.ClipBounds.W -= this.ClipBounds.X + this.ClipBounds.W - rec_x2;
                }
            }
            // An empty clip area is stored as zero width and zero height, never as a negative
            // size.
            if (this.ClipBounds.W <= 0f || this.ClipBounds.H <= 0f)
            {
                this.ClipBounds.W = 0f;
                this.ClipBounds.H = 0f;
            } 
            //Calculate border width
            if (this.Kind == ControlKind.Button || this.Kind == ControlKind.Text2 ||
                this.Kind == ControlKind.Slider) {
                // Kinds Button, Text2 and Slider with a base texture layer or custom skin add a share of
                // the unscaled width to the border. For example, BorderWidth 4, BorderScale 0.05
                // and W 200 give 14.
                if(this.BaseLayer >= 0 ||
                   this.HasCustomSkin) {
                    this.Padding = layout.BorderWidth + layout.BorderScale * Bounds.W;
                } else {
                    this.Padding = layout.BorderWidth;
                }
            } else {
                this.Padding = layout.BorderWidth;
            }
            //Check if visible
            this.IsAnimated = true;
            if(this.Bounds2.Y + this.Bounds2.H < 0f) {
				this.IsAnimated = false;
			} else if(this.Bounds2.Y > this.Host2.ViewportManager.CurrentSize().H) {
				this.IsAnimated = false;
			} else if(this.Bounds2.X + this.Bounds2.W < 0f) {
				this.IsAnimated = false;
			} else if(this.Bounds2.X > this.Host2.ViewportManager.CurrentSize().W) {
				this.IsAnimated = false;
			}
			// This runs last, so the kind's relayout sees the final screen rectangle, clip area
			// and padding.
			this.LayoutChildren();
		}
		
		/// <summary>
		/// Kind-specific relayout runs first, then the picture layout, then a redraw request. Host
		/// must be set, which UpdateLayout has already checked.
		/// </summary>
		internal virtual void LayoutChildren() {
			switch(this.Kind) {
				case ControlKind.Input2:
					this.RefreshLayout();
					break;
				case ControlKind.List:
					this.Refresh();
					break;
				case ControlKind.PieChart:
					this.DrawRings();
					break;
			}
			this.ApplyPictureLayout();
            this.Host.RequestRedraw();
		}

		/// <summary>
		/// Without a parent window both parent scales are 1.
		/// </summary>
		protected float GetParentScaleX() {
			if(this.Controller != null) {
				return this.Controller.GetScaleX();
			}
            return 1f;
		}
		
		protected float GetParentScaleY() {
			if(this.Controller != null) {
				return this.Controller.GetScaleY();
			}
            return 1f;
		}
		
		/// <summary>
		/// Release comes before the visibility change. The redraw is only requested when the
		/// control was shown, so hiding twice does nothing the second time.
		/// </summary>
		internal void Hide() {
			if(this.IsActive3) {
				this.Release();
			}
			if(this.IsShown2) {
				this.IsShown2 = false;
				this.Host.RequestRedraw();
			}
		}
		
		/// <summary>
		/// Makes this the window's focused button, the same slot IsParentsFirst compares against.
		/// </summary>
		internal bool AttachToParent() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            this.Controller.SetFocusedButton(this);
            return true;
		}
		
		/// <summary>
		/// Moves the focus (and with it the pointer) onto this control, as the parent window does
		/// for controller navigation. It logs and does nothing when there is no parent.
		/// </summary>
		public void Focus() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return;
			}
			this.Controller.FocusButton(this);
		}

		/// <summary>
		/// Moves this control to the end of its page's list, so it is drawn over the others.
		/// </summary>
		public void BringToFront() {
			if(this.Canvas == null) {
                App.Log2.ReportNotSetup(null);
                return;
			}
			// The control is only added back if it was removed, so a control missing from its page
			// is not added.
			if(this.Canvas.RemoveButton(this)) {
				this.Canvas.Add(this);
			}
		}

		/// <summary>
		/// Makes this the window's pressed button, the slot IsParentsFirstChild compares against.
		/// </summary>
		internal bool SetDefault() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            this.Controller.SetPressedButton(this);
            return true;
		}
		
		/// <summary>
		/// Makes this the window's active button, the slot IsParentsLastChild compares against.
		/// </summary>
		internal bool AttachAsLast() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
			this.Controller.SetActiveButton(this);
			return true;
		}
		
		internal bool IsParentsFirst() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            if (this.Controller.GetFocusedButton() == this) {
                return true;
            }
            return false;
		}
		
		/// <summary>The window's Escape button or its hide (Back) button.</summary>
		internal bool IsBackButton() {
			return this.IsParentsFirst() || (this.Controller != null && this.Controller.IsHideButton(this));
		}
		
		internal bool IsParentsFirstChild() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            if (this.Controller.GetPressedButton() == this) {
                return true;
            }
            return false;
		}
		
		internal bool IsParentsLastChild() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            if (this.Controller.GetActiveButton() == this) {
                return true;
            }
            return false;
		}
		
		internal bool IsParentsPrimary() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            if (this.Controller.GetHideButton() == this) {
                return true;
            }
            return false;
		}
		
		internal bool IsParentsSecondary() {
			if(this.Controller == null) {
                App.Log2.Error("No parent");
                return false;
			}
            if (this.Controller.GetExtraButton() == this) {
                return true;
            }
            return false;
		}

		/// <summary>
		/// Gives the left and right edges of the screen rectangle inset by custom_offset, or by
		/// Padding when the offset is negative. The larger of the two insets is then used on both
		/// sides, so the span stays centred.
		/// </summary>
		public void ComputeSpanOut(out float left, out float right, float custom_offset) {
			if(custom_offset >= 0f) {
                left = this.Bounds2.X + custom_offset;
                right = this.Bounds2.X + this.Bounds2.W - custom_offset;
            } else {
                left = this.Bounds2.X + this.Padding;
                right = this.Bounds2.X + this.Bounds2.W - this.Padding;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			// Kind CheckBox reserves two arrow widths plus gaps on the right. For example, X 0, W
			// 200, Padding 10, ArrowWidth 20 and ArrowGap 5 give right 140. Symmetry then moves
			// left to 60.
			if(this.Kind == ControlKind.CheckBox) {
				right = right - (layout.ArrowWidth + layout.ArrowGap);
				right = right - (layout.ArrowWidth + layout.ArrowGap);
			}
            float ll = left - this.Bounds2.X;
            float rl = this.Bounds2.X + this.Bounds2.W - right;
			if(ll > rl) {
                right = this.Bounds2.X + this.Bounds2.W - ll;
            } else if(rl > ll) {
                left = this.Bounds2.X + rl;
			}
		}

		/// <summary>
		/// An out-of-range kind logs an error and leaves the control as Invalid.
		/// </summary>
		internal bool SetKind(ControlKind kind) {
			if ((int)kind < 0 || (int)kind >= MaxKindCount) {
				App.Log2.Error("Invalid Type: " + kind.ToString());
				this.Kind = ControlKind.Invalid;
				return false;
			}
			this.Kind = kind;
			return true;
		}
		
		/// <summary>
		/// An empty name falls back to the default font and returns false. An unknown name also
		/// falls back: "Main" (in any case) only warns and returns true, while other names log an
		/// error and return false. The recursion always ends, since the default name is handled
		/// without a lookup.
		/// </summary>
		internal bool SetFont(string fontId) {
			if (string.IsNullOrEmpty(fontId)) {
				App.Log2.Error("Font id is empty");
				this.SetFont("MWIN_FONT_DEFAULT");
				return false;
			}
			// Set before the lookup. A failed lookup replaces it with the default name through the
			// recursive call.
			this.FontId2 = fontId;
			if (fontId.Equals("MWIN_FONT_DEFAULT")) {
				this.FontId = -1;
			} else if (fontId.Equals("MWIN_FONT_NONE")) {
				this.FontId = -2;
			} else {
				this.FontId = this.Host.Fonts.FindSlotIndex(fontId, false);
				if (this.FontId < 0) {
					if (App.StringExtensions.EqualsOrdinalIgnoreCase(fontId, "Main")) {
						App.Log2.Warn("User font " + fontId + " not found. Using default.");
						return this.SetFont("MWIN_FONT_DEFAULT");
					}
					App.Log2.Error("User font " + fontId + " not found. Using default.");
					this.SetFont("MWIN_FONT_DEFAULT");
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Copies style only: colour, tint flag, alignment, padding, offsets and font. Bounds,
		/// texts and flags stay as they are.
		/// </summary>
		public bool CopyFrom(Control wnd) {
			if(wnd == null) {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }
            this.BaseColour = wnd.BaseColour;
            this.HasTint = wnd.HasTint;
            this.Alignment = wnd.Alignment;
            this.Padding = wnd.Padding;
            this.OffsetX = wnd.OffsetX;
            this.OffsetY = wnd.OffsetY;
            this.SetFont(wnd.FontId2);
			return true;
		}
		
		public void SetTextNoLookup(string txt) {
			this.IsLookupText = false;
            this.AssignText(0, txt);
		}
		
		public void SetTextObject(App.LocalizedText abl) {
			this.IsLookupText = false;
            this.AssignText(0, abl);
		}
		
		public void SetTextSecond(string txt) {
            this.AssignText(1, txt);
		}
		
		public void SetTextSecondObject(App.LocalizedText abl) {
            this.AssignText(1, abl);
		}
		
		public void SetBothTexts(string txt, string txtt) {
			this.IsLookupText = false;
            this.AssignText(0, txt);
            this.AssignText(1, txtt);
		}
		
		public void SetBothTextObjects(App.LocalizedText abl, App.LocalizedText ablbl) {
			this.IsLookupText = false;
            this.AssignText(0, abl);
            this.AssignText(1, ablbl);
		}
		
		/// <summary>
		/// A null string is still wrapped in a new LocalizedText, whereas the LocalizedText
		/// overload stores null as given. Both resolve against the current frame and request a
		/// redraw, so Host must be set.
		/// </summary>
		private void AssignText(int i, string txt) {
            this.Frames[i] = new App.LocalizedText(txt);
            this.Frames[i].ResolveText(this.GetFrame(), true);
			this.Host.RequestRedraw();
		}
		
		private void AssignText(int ln, App.LocalizedText lstr) {
            this.Frames[ln] = lstr;
            this.Frames[ln]?.ResolveText(this.GetFrame(), true);
            this.Host.RequestRedraw();
		}
		
		public void ClearText() {
            this.SetTextNoLookup(null);
		}
		
		/// <summary>
		/// Only slots 0 and 1 exist. Any other number logs an error and returns false.
		/// </summary>
		public bool HasText(int i) {
			if(i == 0) {
				return this.HasFirstText();
			} else if(i == 1) {
				return this.HasSecondText();
			}
            App.Log2.Error("Invalid text number: " + i.ToString());
			return false;
		}
		
		public bool HasFirstText() {
            return App.LocalizedTextExtensions.IsNotBlank(this.Frames[0]);
		}
		
		public bool HasSecondText() {
            return App.LocalizedTextExtensions.IsNotBlank(this.Frames[1]);
		}
		
		public string GetText3(int i) {
			if(i == 0) {
				return this.GetFirstText();
			} else if(i == 1) {
				return this.GetSecondText();
			}
            App.Log2.Error("Invalid text number: " + i.ToString());
			return null;
		}
		
		public string GetFirstText() {
            return App.LocalizedTextExtensions.GetKeyOrNull(this.Frames[0]);
        }

        public App.LocalizedText GetFirstTextObject() {
            return this.Frames[0];
        }

        public string GetSecondText() {
            return App.LocalizedTextExtensions.GetKeyOrNull(this.Frames[1]);
        }

        public App.LocalizedText GetSecondTextObject() {
            return this.Frames[1];
        }
		
		public void SetShowText(bool q) {
            this.HasBorder = q;
            this.Host.RequestRedraw();
		}

        public bool SetTextKey(string lst) {
            // With no languages loaded or an empty key, all lookup fields are cleared and false is
            // returned.
            if (!App.LanguageManager.HasLanguages() || App.StringExtensions.IsNullOrEmpty(lst))
            {
                this.IsLookupText = false;
                this.LookupKey = null;
                this.TextTableId = -1;
                this.LayoutMode = 0;
                return false;
            }
            this.LookupKey = lst;
            this.TextTableId = App.LanguageManager.GetTokenIndex(this.LookupKey);
            if (this.TextTableId < 0)
            {
                // An unknown key clears the lookup fields through the null-key branch.
                this.SetTextKey(null);
                return false;
            }
            // The second lookup returns the index again and also gives the sub-text count in
            // LayoutMode. Slots beyond the count are set to null.
            this.TextTableId = App.LanguageManager.FindTokenIndexWithCount(this.LookupKey, out this.LayoutMode);
            this.IsLookupText = true;
            if (this.LayoutMode >= 1)
            {
                this.Frames[0] = App.LanguageManager.FetchSubText(this.LookupKey, 0);
            }
            else
            {
                this.Frames[0] = null;
            }
            if (this.LayoutMode >= 2)
            {
                this.Frames[1] = App.LanguageManager.FetchSubText(this.LookupKey, 1);
            }
            else
            {
                this.Frames[1] = null;
            }
            this.Host.RequestRedraw();
            return true;
        }

        /// <summary>
        /// Looks a key up in the text table for a list whose entries are the key's sub-texts
        /// (TextTableId), as SetChoices' token mode reads them. Unlike SetTextKey it leaves the
        /// caption (Frames, IsLookupText) alone, so only the chosen entry is shown.
        /// </summary>
        public bool LookupText(string lst) {
            this.TextTableId = !App.LanguageManager.HasLanguages() || App.StringExtensions.IsNullOrEmpty(lst) ? -1 : App.LanguageManager.GetTokenIndex(lst);
            return this.TextTableId >= 0;
        }
		
		/// <summary>
		/// Reads both texts again from the table for the stored key. With no key, or a key no
		/// longer found, the lookup fields are cleared.
		/// </summary>
		public void RefreshLookup() {
            this.SetTextKey(LookupKey);
            this.Host.RequestRedraw();
		}

        /// <summary>
        /// A null colour only clears HasTint and requests no redraw. A value is copied into
        /// BaseColour and turns the tint on.
        /// </summary>
        public void SetScaleOrDefault(in Engine.ColourRGBA? col) {
			if(col == null) {
                this.HasTint = false;
            } else {
                this.BaseColour.CopyFrom(col.Value);
                this.HasTint = true;
                this.Host.RequestRedraw();
			}
		}
		
		public void SetScaleOrDefault(in Engine.ColourRGB? col) {
			if(col == null) {
                this.HasTint = false;
            } else {
                this.BaseColour.CopyFrom(col.Value);
                this.HasTint = true;
                this.Host.RequestRedraw();
			}
		}
		
		public void SetTintWithAlpha(in Engine.ColourRGB col, float al) {
			Engine.ColourRGBA? vector = new Engine.ColourRGBA?(new Engine.ColourRGBA(in col, al));
			this.SetScaleOrDefault(in vector);
		}
		
		/// <summary>
		/// A negative component leaves that channel unchanged. For example, (-1, 0.5, -1, -1)
		/// changes only green. The tint is turned on in every case.
		/// </summary>
		public void SetTextColour(float r, float g, float b, float a) {
			if(r >= 0f) {
                this.BaseColour.R = r;
            }
            if (g >= 0f) {
                this.BaseColour.G = g;
            }
            if (b >= 0f) {
                this.BaseColour.B = b;
            }
            if (a >= 0f) {
                this.BaseColour.A = a;
			}
            this.HasTint = true;
            this.Host.RequestRedraw();
		}
		
		public void SetTintRgbValues(float r, float g, float b) {
			if(r >= 0f) {
                this.BaseColour.R = r;
            }
            if (g >= 0f) {
                this.BaseColour.G = g;
            }
            if (b >= 0f) {
                this.BaseColour.B = b;
			}
            this.HasTint = true;
            this.Host.RequestRedraw();
		}
		
		/// <summary>
		/// Sets only alpha, without checking its range, and turns the tint on.
		/// </summary>
		public void SetTintAlpha(float a) {
            this.BaseColour.A = a;
            this.HasTint = true;
            this.Host.RequestRedraw();
		}
		
		public void CopyTintTo(ref Engine.ColourRGBA col) {
            col.CopyFrom(in this.BaseColour);
		}
		
		public bool HasTintSet() {
			return this.HasTint;
		}
		
		public void SetScale(float q, float r) {
            this.OffsetX = q;
            this.OffsetY = r;
            this.Host.RequestRedraw();
		}

		/// <summary>
		/// A null scale puts both offsets back to 1.
		/// </summary>
		public void SetScaleOrDefault(in Microsoft.Xna.Framework.Vector2? scale) {
            if (scale.HasValue) {
                this.SetScale(scale.Value.X, scale.Value.Y);
            } else {
                this.SetScale(1f, 1f);
            }
            this.Host.RequestRedraw();
		}
		
		public void SetUniformScale(float s) {
			Microsoft.Xna.Framework.Vector2? vector = new Microsoft.Xna.Framework.Vector2?(new Microsoft.Xna.Framework.Vector2(s));
			this.SetScaleOrDefault(in vector);
		}
		
		/// <summary>
		/// Turns on scaling the text offsets with the desktop scale (see PrepareFrame). Passing true as
		/// the second argument logs an error, but the flag is still set.
		/// </summary>
		public void SetAutoFit(bool iiii = true, bool iii = false) {
            // A true second argument only logs an error. IsChecked2 is still set from the first
            // argument.
            if (iii) {
                App.Log2.Error("Check call.");
            }
			this.IsChecked2 = iiii;
		}
				
		public void GetScale(out float q, out float r) {
			q = this.OffsetX;
			r = this.OffsetY;
		}
		
		public Microsoft.Xna.Framework.Vector2 GetScaleVector() {
			return new Microsoft.Xna.Framework.Vector2(this.OffsetX, this.OffsetY);
		}
		
		/// <summary>
		/// Multiplies the stored offsets by the layout's text scale. For example, OffsetX 2 and
		/// TextScale.X 0.5 give 1.
		/// </summary>
		public void GetScaledSize(out float q, out float r) {
			MessageWindowManager.WindowLayout figureOut = this.GetTextMetrics();
			q = this.OffsetX * (figureOut.TextScale.X);
			r = this.OffsetY * (figureOut.TextScale.Y);
		}
		
		public Microsoft.Xna.Framework.Vector2 GetScaledVector() {
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			return new Microsoft.Xna.Framework.Vector2(this.OffsetX * (layout.TextScale.X), this.OffsetY * (layout.TextScale.Y));
		}
		
		public void SetAlignment(App.TextRenderer.HorizontalAlignment imageDrawMode) {
            this.Alignment = imageDrawMode;
		}
		
		/// <summary>
		/// A null colour only clears HasBackground and requests no redraw. A value is copied into
		/// Tint, and the blended colour is then updated.
		/// </summary>
		public void SetBackground(in Engine.ColourRGBA? col) {
			if(col == null) {
                this.HasBackground = false;
            } else {
                this.HasBackground = true;
                this.Tint.CopyFrom(col.Value);
                this.UpdateBlendedColour();
                this.Host.RequestRedraw();
			}
		}
	}
}
