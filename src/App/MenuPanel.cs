/*
 * Draws and drives a menu bar across the top of the screen: titled columns, each with a drop-down
 * list of rows, where a row can open one level of sub-rows in a side cell. The building calls
 * change the nested lists in `state` and each reruns `UpdateLayout`. That layout pass stores
 * positions and widths on the columns and rows, and `Draw`, `HandlePointer` and `HandleClick` read
 * them without measuring again. `HandlePointer` tracks hover and switches columns, `HandleClick`
 * fires row actions with their tags, and `Update` opens hovered sub-menus after a delay and runs
 * the auto-hide slide. The constructor registers the panel as the screen's display handler,
 * `Reset` sets the default style and metrics, and `Show` must run before anything is drawn or
 * handled.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App
{
	/// <summary>
	/// Menu.
	/// </summary>
	public class MenuPanel
	{
		/// <summary>
		/// Layout metrics, colours and the column list shared by every method of the panel. Sizes
		/// are in the space that `HandlePointer` converts pointer positions into, which is screen
		/// position times `screen.inverseScale`.
		/// </summary>
		private class MenuState
		{
			public List<MenuPanel.MenuColumn> columns;
			public bool isOpen;
			/// <summary>
			/// When false (after `Collapse`), the pointer and click handlers only swallow input
			/// over the bar and do no hit testing; `Show` and `Expand` set it back to true.
			/// </summary>
			public bool isExpandedState;
			public int originX;
			/// <summary>
			/// Vertical offset of the bar in `Draw`, where the bar's Y is this minus `slideOffset`,
			/// capped at 0.
			/// </summary>
			public int scrollTop;
			/// <summary>
			/// Bar width; `Reset` sets it to the screen's current width.
			/// </summary>
			public int totalWidth;
			/// <summary>
			/// Bar height, the full slide distance for auto-hide, and the pointer-Y threshold that
			/// hide and reveal requests test against.
			/// </summary>
			public int baseHeight;
			/// <summary>
			/// Height of the bar still on screen, computed as (baseHeight - slideOffset) *
			/// screen.mouseScale.Y; the clip and crop methods move other content down by this
			/// amount.
			/// </summary>
			public int visibleHeight;
			/// <summary>
			/// Added to every column's x in `UpdateLayout`.
			/// </summary>
			public int extraSpacing;
			/// <summary>
			/// Top of the title strip; titles are hit-tested and highlighted between contentTop and
			/// contentTop + itemHeight.
			/// </summary>
			public int contentTop;
			/// <summary>
			/// This and the heights below are derived from baseHeight by `UpdateMetrics`.
			/// </summary>
			public int itemHeight;
			public int halfItemHeight;
			public int subItemHeight;
			public int textBaseline;
			public int compactHeight;
			public int secondaryGap;
			public int subHeaderHeight;
			public int footerHeight;
			public float textScaleX;
			public float textScaleY;
			public int padding;
			public int innerPadding;
			public int iconWidth;
			public int iconHeight;
			public int iconIndent;
			/// <summary>
			/// Multiplier that `SetStyle` applies to every size and to the text scale.
			/// </summary>
			public float zoom;
			/// <summary>
			/// Despite the name, `Draw` uses this as the tint for normal text; hovered and disabled
			/// items switch to the two colours below.
			/// </summary>
			public Engine.ColourRGBA backgroundColour;
			public Engine.ColourRGBA hoverColour;
			public Engine.ColourRGBA disabledColour;
			/// <summary>
			/// When set, `iconText` is drawn right-aligned at the right end of the bar.
			/// </summary>
			public bool hasIcon;
			public LocalizedText iconText;

			public MenuState()
			{
			}
		}

		/// <summary>
		/// Serves both as a row in a column and as a sub-row of a row; only one level of sub-rows
		/// is laid out, drawn or hit-tested. isExpanded marks a row that opens a sub-menu: such a
		/// row shows an arrow, and clicking it does not fire its action.
		/// </summary>
		private class MenuRow
		{
			public List<MenuPanel.MenuRow> subRows;
			/// <summary>
			/// True when the label is empty; the row is then laid out with compactHeight, drawn
			/// with the separator look, and gets no text.
			/// </summary>
			public bool isCompact;
			public LocalizedText label;
			public LocalizedText detailText;
			public MenuPanel.RowAction onAction;
			public bool isExpandable;
			public bool isExpanded;
			/// <summary>
			/// Left edge of the sub-menu cell: the right edge of the column's drop-down, or flipped
			/// to the left of the column when the cell would run past the screen width.
			/// </summary>
			public int cellX;
			/// <summary>
			/// Top of the sub-menu cell, equal to the row's own rowY.
			/// </summary>
			public int subRowsY;
			/// <summary>
			/// Width of the widest sub-row, which every sub-row in the cell uses.
			/// </summary>
			public int cellWidth;
			/// <summary>
			/// Sum of the sub-row heights; `Draw` uses it to place the cell's footer.
			/// </summary>
			public int subRowsHeight;
			public bool isChecked;
			public bool isDisabled;
			/// <summary>
			/// Top of the row in screen space, set by `UpdateLayout`.
			/// </summary>
			public int rowY;
			/// <summary>
			/// Passed to `onAction` on click and matched by exact type and `Equals` in the
			/// check-by-tag methods.
			/// </summary>
			public object tag;

			public MenuRow()
			{
			}
		}

		/// <summary>
		/// One entry on the bar. x and width span the title on the bar; contentWidth is the
		/// drop-down width, taken from the widest row.
		/// </summary>
		private class MenuColumn
		{
			public List<MenuPanel.MenuRow> rows;
			public LocalizedText title;
			public bool isVisible;
			public int x;
			public int width;
			public int contentWidth;
			/// <summary>
			/// rowY of the last row, or 0 with no rows; `Draw` adds contentTop + itemHeight to it
			/// to place the drop-down footer.
			/// </summary>
			public int bottomY;

			public MenuColumn()
			{
			}
		}

		/// <summary>
		/// Called with the clicked row's tag when an enabled row or sub-row is clicked.
		/// </summary>
		public delegate void RowAction(object tag);

		private AppGame game;
		private Core.ScreenScaler screen;
		private SpriteRenderer renderer;
		private bool isSetUp;
		/// <summary>
		/// Kept in step with openColumnIndex; null with -1 means no drop-down is open.
		/// </summary>
		private MenuPanel.MenuColumn openColumn;
		/// <summary>
		/// GameTime at which a sub-menu row was last found under the pointer or opened; `Update`
		/// measures its 0.2 s open delay and 0.25 s close delay from here.
		/// </summary>
		private double subMenuTime;
		private Core.ManagedTexture barTexture;
		private Core.ManagedTexture columnHighlightTexture;
		private Core.ManagedTexture dropTopTexture;
		private Core.ManagedTexture rowTexture;
		private Core.ManagedTexture dropBottomTexture;
		private Core.ManagedTexture rowHighlightTexture;
		private Core.ManagedTexture separatorTexture;
		private Core.ManagedTexture checkTexture;
		private Core.ManagedTexture skinTexture;
		/// <summary>
		/// 0 draws with the separate textures from `SetTextures`; 1 draws regions of the single
		/// `skinTexture` chosen by `SetSkinFile`.
		/// </summary>
		private sbyte skinMode;
		private bool skinLoaded;
		/// <summary>
		/// Last pointer position, already multiplied by screen.inverseScale; click handling reuses
		/// it because clicks carry no position.
		/// </summary>
		private int pointerX;
		private int pointerY;
		/// <summary>
		/// 0 turns auto-hide off; 1 makes closing a column or moving the pointer below the bar
		/// request a delayed hide; 3 hands the slide to `SetRevealAmount`, and `Update` does not
		/// animate it.
		/// </summary>
		private sbyte autoHideMode;
		private bool isHidden;
		/// <summary>
		/// 0 is idle, 1 is sliding out (slideOffset grows to baseHeight and then isHidden is set),
		/// and 2 is sliding in (slideOffset falls to 0).
		/// </summary>
		private sbyte slideState;
		/// <summary>
		/// How far the bar has slid up: 0 when fully shown, baseHeight when fully hidden.
		/// </summary>
		private float slideOffset;
		private double hideRequestTime;
		private double revealRequestTime;
		private bool hidePending;
		private bool revealPending;
		/// <summary>
		/// Records that a press was consumed, so the matching release is consumed too and does not
		/// fall through to the content below.
		/// </summary>
		private bool clickHandled;
		private TextRenderer font;
		private Viewport viewport;
		private string skinFile;
		/// <summary>
		/// Added to every text Y in `DrawText`; textScale multiplies measured text widths.
		/// </summary>
		private float textOffsetY;
		private MenuPanel.MenuState state = new MenuPanel.MenuState();
		private int hoverRow = -1;
		private int hoverSubRow = -1;
		private int openColumnIndex = -1;
		/// <summary>
		/// Row under the pointer that owns a sub-menu; `Update` promotes it to openSubMenuRow once
		/// 0.2 s have passed since subMenuTime.
		/// </summary>
		private int pendingSubMenuRow = -1;
		private int openSubMenuRow = -1;
		private Engine.ColourRGBA tint = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
		private Engine.ColourRGBA highlightTint = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
		/// <summary>
		/// When true, finishing a hide or calling `Deactivate` resets the renderer viewport to the
		/// default, so content is no longer clipped below the bar.
		/// </summary>
		private bool manageViewport = true;
		/// <summary>
		/// Slide speeds are in units per second and are multiplied by FixedStepSeconds in `Update`.
		/// With baseHeight 25, hiding takes 25/75 = 1/3 s and revealing 25/150 = 1/6 s.
		/// </summary>
		private float hideSpeed = 75f;
		private float revealSpeed = 150f;
		/// <summary>
		/// Seconds of GameTime that a hide or reveal request waits before the slide starts.
		/// </summary>
		private double hideDelay = 2.0;
		private double revealDelay = 0.75;
		private float textScale = 1f;
		private LocalizedText subMenuArrow = new LocalizedText(">");

		/// <summary>
		/// A screen that already has a display handler is reported through Log2.Fatal before this
		/// panel registers itself as the handler.
		/// </summary>
		public MenuPanel(AppGame game)
		{
			this.game = game;
			this.screen = game.GetGameData();
			this.renderer = game.GetSceneRenderer();
			if (this.screen.displayHandler != null)
				Log2.Fatal("The window already has a menu.");
			this.screen.SetDisplayHandler(this);
		}

		/// <summary>
		/// Drops any built columns, then restores defaults. Every SetStyle argument is negative, so
		/// each value takes its default, and alreadyScaled skips the inverseScale pass. The hover
		/// and open state is cleared. The panel stays closed, so `Show` is still needed.
		/// </summary>
		public void Reset()
		{
			if (this.isSetUp)
			{
				this.ClearColumns();
				this.isSetUp = false;
			}
			this.state.isOpen = false;
			this.state.columns = (List<MenuPanel.MenuColumn>)null;
			this.state.originX = 0;
			this.state.totalWidth = this.screen.CurrentSize().W;
			this.state.scrollTop = 0;
			this.SetStyle(-1, -1f, -1f, -1f, -1, -1, -1, -1, -1, -1, true);
			this.UpdateMetrics();
			this.SetColours(new Engine.ColourRGBA?(), new Engine.ColourRGBA?(), new Engine.ColourRGBA?());
			this.hoverRow = -1;
			this.hoverSubRow = -1;
			this.openColumnIndex = -1;
			this.openColumn = (MenuPanel.MenuColumn)null;
			this.pendingSubMenuRow = -1;
			this.openSubMenuRow = -1;
			this.isSetUp = true;
			// Returns at once here, because columns were just set to null.
			this.UpdateLayout();
			this.ResetAutoHide();
			this.clickHandled = false;
		}

		/// <summary>
		/// A negative argument selects its default (height 25, zoom 1, text scales 1, iconIndent 2,
		/// padding 12, innerPadding 8, secondaryGap 20, icon 8x10). Unless alreadyScaled is set,
		/// the sizes are multiplied by screen.inverseScale, then by zoom, with truncation to int.
		/// For example, height -1 with zoom 2 gives baseHeight 50, and padding -1 gives 24.
		/// </summary>
		public void SetStyle(int height, float zoom, float textScaleX, float textScaleY, int iconIndent, int padding, int innerPadding, int secondaryGap, int iconWidth, int iconHeight, bool alreadyScaled)
		{
			this.state.baseHeight = height < 0 ? 25 : height;
			this.state.zoom = zoom < 0f ? 1f : zoom;
			this.state.textScaleX = textScaleX < 0f ? 1f : textScaleX;
			this.state.textScaleY = textScaleY < 0f ? 1f : textScaleY;
			this.state.iconIndent = iconIndent < 0 ? 2 : iconIndent;
			this.state.padding = padding < 0 ? 12 : padding;
			this.state.innerPadding = innerPadding < 0 ? 8 : innerPadding;
			this.state.secondaryGap = secondaryGap < 0 ? 20 : secondaryGap;
			this.state.iconWidth = iconWidth < 0 ? 8 : iconWidth;
			this.state.iconHeight = iconHeight < 0 ? 10 : iconHeight;
			if (!alreadyScaled)
			{
				this.state.baseHeight = (int)(this.state.baseHeight * this.screen.inverseScale.Y);
				this.state.subItemHeight = (int)(this.state.baseHeight * this.screen.inverseScale.Y);
				this.state.textScaleX = this.state.textScaleX * this.screen.inverseScale.X;
				this.state.textScaleY = this.state.textScaleY * this.screen.inverseScale.Y;
				this.state.iconIndent = (int)(this.state.iconIndent * this.screen.inverseScale.X);
				this.state.padding = (int)(this.state.padding * this.screen.inverseScale.X);
				this.state.innerPadding = (int)(this.state.innerPadding * this.screen.inverseScale.X);
				this.state.secondaryGap = (int)(this.state.secondaryGap * this.screen.inverseScale.X);
				this.state.iconWidth = (int)(this.state.iconWidth * this.screen.inverseScale.X);
				this.state.iconHeight = (int)(this.state.iconHeight * this.screen.inverseScale.Y);
			}
			// The zoom argument is tested rather than the stored value, so a negative argument
			// (stored zoom 1) never scales anything.
			if (this.state.zoom != 1f && zoom > 0f)
			{
				this.state.baseHeight = (int)(this.state.baseHeight * this.state.zoom);
				this.state.textScaleX = this.state.textScaleX * this.state.zoom;
				this.state.textScaleY = this.state.textScaleY * this.state.zoom;
				this.state.iconIndent = (int)(this.state.iconIndent * this.state.zoom);
				this.state.padding = (int)(this.state.padding * this.state.zoom);
				this.state.innerPadding = (int)(this.state.innerPadding * this.state.zoom);
				this.state.secondaryGap = (int)(this.state.secondaryGap * this.state.zoom);
				this.state.iconWidth = (int)(this.state.iconWidth * this.state.zoom);
				this.state.iconHeight = (int)(this.state.iconHeight * this.state.zoom);
			}
			// Recomputes the derived heights and the layout from the new baseHeight.
			this.UpdateMetrics();
		}

		/// <summary>
		/// A null argument picks the default: black for normal text, white for hovered text,
		/// mid-grey for disabled text.
		/// </summary>
		public void SetColours(Engine.ColourRGBA? normal, Engine.ColourRGBA? hover, Engine.ColourRGBA? disabled)
		{
			this.state.backgroundColour = !normal.HasValue ? new Engine.ColourRGBA(0.0f, 0.0f, 0.0f, 1f) : normal.Value;
			this.state.hoverColour = !hover.HasValue ? new Engine.ColourRGBA(1f, 1f, 1f, 1f) : hover.Value;
			this.state.disabledColour = !disabled.HasValue ? new Engine.ColourRGBA(0.5f, 0.5f, 0.5f, 1f) : disabled.Value;
		}

		/// <summary>
		/// textScale enters every `MeasureText` result, so the layout is rerun to pick up the new
		/// widths.
		/// </summary>
		private void SetTextOffset(float offsetY, float scale)
		{
			this.textOffsetY = offsetY;
			this.textScale = scale;
			this.UpdateLayout();
		}

		/// <summary>
		/// Derives the per-row heights from baseHeight and reruns the layout. With baseHeight 25:
		/// itemHeight and subItemHeight are 25, halfItemHeight and textBaseline are 12, and
		/// subHeaderHeight, footerHeight and compactHeight are 6.
		/// </summary>
		private void UpdateMetrics()
		{
			this.state.itemHeight = this.state.baseHeight;
			this.state.halfItemHeight = this.state.itemHeight / 2;
			this.state.subItemHeight = this.state.baseHeight;
			this.state.textBaseline = this.state.subItemHeight / 2;
			this.state.subHeaderHeight = this.state.subItemHeight / 4;
			this.state.footerHeight = this.state.subHeaderHeight;
			this.state.compactHeight = this.state.subItemHeight / 4;
			// Assumes the bar is fully shown; the auto-hide code recomputes this while sliding.
			this.state.visibleHeight = (int)(this.state.baseHeight * this.screen.mouseScale.Y);
			this.UpdateLayout();
		}

		/// <summary>
		/// A missing required texture is only logged. checkTexture and columnHighlightTexture may
		/// be null, since `Draw` and `DrawCheckMark` test them before use. Calling this selects
		/// texture mode.
		/// </summary>
		public void SetTextures(Core.ManagedTexture bar, Core.ManagedTexture columnHighlight, Core.ManagedTexture dropTop, Core.ManagedTexture row, Core.ManagedTexture dropBottom, Core.ManagedTexture rowHighlight, Core.ManagedTexture separator, Core.ManagedTexture check)
		{
			this.barTexture = bar;
			this.columnHighlightTexture = columnHighlight;
			this.dropTopTexture = dropTop;
			this.rowTexture = row;
			this.dropBottomTexture = dropBottom;
			this.rowHighlightTexture = rowHighlight;
			this.separatorTexture = separator;
			this.checkTexture = check;
			if (this.barTexture == null || this.dropTopTexture == null || this.rowTexture == null || this.dropBottomTexture == null || this.rowHighlightTexture == null || this.separatorTexture == null)
				Log2.Error("Some textures not ok");
			this.skinMode = (sbyte)0;
		}

		/// <summary>
		/// skinMode becomes 1 before the checks. skinFile is recorded only when the name is
		/// non-empty and the data file exists, and only then is true returned.
		/// </summary>
		private bool SetSkinFile(string file, int unused)
		{
			this.skinMode = (sbyte)1;
			if (StringExtensions.IsNullOrEmpty(file))
			{
				Log2.Error("No Filename");
				return false;
			}
			if (!Hud.DataFile.FileExists(file, false))
			{
				Log2.Error("File does not exist");
				return false;
			}
			this.skinFile = file;
			return true;
		}

		/// <summary>
		/// In texture mode there is nothing to load, so it reports success. Once the skin loads,
		/// skinLoaded makes `Draw` reset the blend mode before the sprite pass and disable blending
		/// after it; the layout and auto-hide state are then refreshed.
		/// </summary>
		public bool LoadSkin()
		{
			if (this.skinMode != (sbyte)1)
				return true;
			if (!this.skinTexture.LoadImage(this.skinFile, false, Core.ManagedTexture.TextureAlphaMode.Auto))
				return false;
			this.skinLoaded = true;
			this.UpdateLayout();
			this.ResetAutoHide();
			this.clickHandled = false;
			return true;
		}

		/// <summary>
		/// Releases the skin texture only in skin mode.
		/// </summary>
		public void UnloadSkin()
		{
			if (this.skinMode != (sbyte)1)
				return;
			this.skinTexture.ReleaseTexture();
		}

		/// <summary>
		/// Switching auto-hide off shows the bar fully and cancels any slide or pending request;
		/// other modes keep the current slide state.
		/// </summary>
		private void SetAutoHideMode(sbyte mode)
		{
			this.autoHideMode = mode;
			if (this.autoHideMode != 0)
				return;
			this.ResetAutoHide();
		}

		/// <summary>
		/// Cancels both pending requests and any slide, and shows the bar at full height.
		/// </summary>
		private void ResetAutoHide()
		{
			this.hidePending = false;
			this.revealPending = false;
			this.slideState = (sbyte)0;
			this.slideOffset = 0.0f;
			this.state.visibleHeight = (int)(this.state.baseHeight * this.screen.mouseScale.Y);
			this.hideRequestTime = 0.0;
			this.revealRequestTime = 0.0;
			this.isHidden = false;
		}

		/// <summary>
		/// Opens and expands the bar and clears the auto-hide state, so the bar appears fully
		/// shown.
		/// </summary>
		public void Show()
		{
			this.state.isOpen = true;
			this.state.isExpandedState = true;
			this.ResetAutoHide();
		}

		/// <summary>
		/// Only clears isOpen; the open column, hover and slide state stay as they were, while
		/// every handler and `Draw` returns early.
		/// </summary>
		public void Hide()
		{
			this.state.isOpen = false;
		}

		/// <summary>
		/// Returns false when the panel is closed. TryExpand and TryCollapse repeat the same test
		/// before forwarding.
		/// </summary>
		public bool Expand()
		{
			if (!this.state.isOpen)
				return false;
			this.state.isExpandedState = true;
			return true;
		}

		/// <summary>
		/// Collapsing also closes any open drop-down and forgets a consumed press.
		/// </summary>
		public bool Collapse()
		{
			if (!this.state.isOpen)
				return false;
			this.state.isExpandedState = false;
			this.openColumnIndex = -1;
			this.openColumn = (MenuPanel.MenuColumn)null;
			this.clickHandled = false;
			return true;
		}

		public bool TryExpand()
		{
			if (!this.state.isOpen)
				return false;
			return this.Expand();
		}

		public bool TryCollapse()
		{
			if (!this.state.isOpen)
				return false;
			return this.Collapse();
		}

		/// <summary>
		/// False when the panel is closed, whatever the stored expanded state.
		/// </summary>
		public bool IsExpanded()
		{
			if (!this.state.isOpen)
				return false;
			return this.state.isExpandedState;
		}

		/// <summary>
		/// Arms a delayed hide that `Update` starts after hideDelay. It is ignored when the bar is
		/// already hidden, a hide is pending, or the bar is sliding out. It cancels a pending
		/// reveal, and does nothing while the pointer is over the bar (above baseHeight +
		/// slideOffset).
		/// </summary>
		private void RequestHide()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			if (this.isHidden || this.hidePending || this.slideState == 1)
				return;
			if (this.revealPending)
				this.revealPending = false;
			if (this.pointerY < this.state.baseHeight + this.slideOffset)
				return;
			this.hidePending = true;
			this.hideRequestTime = this.game.GameTime;
		}

		/// <summary>
		/// Starts the slide-out unless the pointer is over the bar. An in-progress slide-in is
		/// reversed from its current offset instead of restarting; an idle, shown bar starts from
		/// offset 0.
		/// </summary>
		private void StartHiding()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			this.hidePending = false;
			this.revealPending = false;
			if (this.pointerY < this.state.baseHeight + this.slideOffset)
				return;
			if (this.slideState != 0)
			{
				if (this.slideState == 2)
					this.slideState = (sbyte)1;
				return;
			}
			if (this.isHidden)
				return;
			this.slideState = (sbyte)1;
			this.slideOffset = 0.0f;
		}

		/// <summary>
		/// Arms a delayed reveal when the bar is hidden and the pointer is within baseHeight of the
		/// top. `Update` checks the pointer again when revealDelay expires.
		/// </summary>
		private void RequestReveal()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			if (!this.isHidden || this.revealPending || this.slideState == 2)
				return;
			if (this.hidePending)
				this.hidePending = false;
			if (this.pointerY > this.state.baseHeight)
				return;
			this.revealPending = true;
			this.revealRequestTime = this.game.GameTime;
		}

		/// <summary>
		/// Reverses a slide-out from its current offset. From an idle hidden bar it starts at
		/// offset baseHeight and clears isHidden at once, so `Draw` draws the bar while it slides
		/// in. A shown, idle bar is left alone.
		/// </summary>
		private void StartRevealing()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			if (!this.isHidden && this.slideState == 0)
				return;
			this.hidePending = false;
			this.revealPending = false;
			if (this.slideState != 0)
			{
				if (this.slideState == 1)
					this.slideState = (sbyte)2;
				return;
			}
			this.slideState = (sbyte)2;
			this.isHidden = false;
			this.slideOffset = (float)this.state.baseHeight;
		}

		/// <summary>
		/// Jumps straight to fully hidden with no slide, and resets the viewport when
		/// manageViewport is set.
		/// </summary>
		private void HideImmediately()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			this.hidePending = false;
			this.slideOffset = (float)this.state.baseHeight;
			this.slideState = (sbyte)0;
			this.isHidden = true;
			if (!this.manageViewport)
				return;
			this.renderer.ResetViewportToDefault();
		}

		/// <summary>
		/// Jumps straight to fully shown. The pointer and click handlers call it when a row is
		/// hovered or a column is opened, so using the menu keeps the bar on screen.
		/// </summary>
		private void RevealImmediately()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			this.hidePending = false;
			this.revealPending = false;
			this.slideState = (sbyte)0;
			this.isHidden = false;
			this.slideOffset = 0.0f;
			this.state.visibleHeight = (int)(this.state.baseHeight * this.screen.mouseScale.Y);
		}

		private bool IsAnimating()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return false;
			return this.slideState != 0;
		}

		/// <summary>
		/// Mode 3 only: amount is the shown fraction of the bar, where 0 or less hides and 1 or
		/// more shows. For baseHeight 25 and amount 0.4, slideOffset is 25 * 0.6 = 15 and
		/// visibleHeight is 10 * mouseScale.Y. `Update` does not animate in mode 3, so the offset
		/// stays where this puts it.
		/// </summary>
		private void SetRevealAmount(float amount)
		{
			if (!this.state.isOpen || this.autoHideMode != 3)
				return;
			if (amount <= 0f)
			{
				this.HideImmediately();
				return;
			}
			if (amount >= 1f)
			{
				this.RevealImmediately();
				return;
			}
			this.StartRevealing();
			this.slideOffset = (float)this.state.baseHeight * (1f - amount);
			this.state.visibleHeight = (int)((this.state.baseHeight - this.slideOffset) * this.screen.mouseScale.Y);
		}

		/// <summary>
		/// Per-step tick. A pending hide or reveal is handled first, and only while neither is
		/// pending does the slide advance, so each call runs at most one of these branches.
		/// Sub-menu timing runs only when the bar is shown and not sliding.
		/// </summary>
		private void Update()
		{
			if (!this.state.isOpen)
				return;
			if (this.autoHideMode != 0)
			{
				if (this.hidePending)
				{
					// The strict greater-than means the slide starts on the first step after
					// hideDelay has fully passed.
					if (this.game.GameTime > this.hideRequestTime + this.hideDelay)
					{
						this.hidePending = false;
						this.StartHiding();
					}
				}
				else if (this.revealPending)
				{
					if (this.game.GameTime > this.revealRequestTime + this.revealDelay)
					{
						this.revealPending = false;
						// The pointer may have left the top strip during the delay, so it is
						// tested again before revealing.
						if (this.pointerY <= this.state.baseHeight)
							this.StartRevealing();
					}
				}
				else if (this.autoHideMode != 3)
				{
					if (this.slideState == 1)
					{
						// Each step moves by speed * step length; for example, 75 * 1/60 s = 1.25
						// units, so a 25-high bar hides in 20 steps.
						this.slideOffset += (float)(this.hideSpeed * this.game.FixedStepSeconds);
						this.state.visibleHeight = (int)((this.state.baseHeight - this.slideOffset) * this.screen.mouseScale.Y);
						// Clamps to exactly baseHeight so the hidden offset matches what
						// `HideImmediately` sets.
						if (this.slideOffset >= this.state.baseHeight)
						{
							this.slideOffset = (float)this.state.baseHeight;
							this.slideState = (sbyte)0;
							this.isHidden = true;
							if (this.manageViewport)
								this.renderer.ResetViewportToDefault();
						}
					}
					else if (this.slideState == 2)
					{
						this.slideOffset -= (float)(this.revealSpeed * this.game.FixedStepSeconds);
						this.state.visibleHeight = (int)((this.state.baseHeight - this.slideOffset) * this.screen.mouseScale.Y);
						if (this.slideOffset <= 0f)
						{
							this.slideOffset = 0.0f;
							this.slideState = (sbyte)0;
							this.isHidden = false;
							this.state.visibleHeight = (int)(this.state.baseHeight * this.screen.mouseScale.Y);
						}
					}
				}
			}
			if (this.slideState == 0 && !this.isHidden)
			{
				// Opens the pending sub-menu 0.2 s after its row was last found under the pointer.
				// subMenuTime restarts so the 0.25 s close check below counts from the opening,
				// and the early return keeps that check from running in the same step.
				if (this.pendingSubMenuRow >= 0 && this.game.GameTime >= this.subMenuTime + 0.2)
				{
					this.openSubMenuRow = this.pendingSubMenuRow;
					this.pendingSubMenuRow = -1;
					this.subMenuTime = this.game.GameTime;
					return;
				}
				// Closes an open sub-menu once the pointer has rested 0.25 s on another row. A
				// sub-menu on any row, row 0 included, is subject to this check.
				if (this.pendingSubMenuRow < 0 && this.openSubMenuRow >= 0 && this.hoverRow >= 0 && this.hoverRow != this.openSubMenuRow && this.game.GameTime >= this.subMenuTime + 0.25)
				{
					this.openSubMenuRow = -1;
					this.pendingSubMenuRow = -1;
				}
			}
		}

		/// <summary>
		/// Starts the slide-in at once, without the revealDelay that `RequestReveal` imposes.
		/// </summary>
		private void Reveal()
		{
			if (!this.state.isOpen || this.autoHideMode == 0)
				return;
			this.StartRevealing();
		}

		/// <summary>
		/// With no font, `MeasureText` returns 0, so the layout widths shrink to paddings, and
		/// `Draw` returns before drawing anything.
		/// </summary>
		public void SetFont(TextRenderer font)
		{
			if (font == null)
			{
				Log2.Error("No font.");
				this.font = (TextRenderer)null;
			}
			else
				this.font = font;
		}

		/// <summary>
		/// Breaks down the nested lists from the inside out and marks the panel as not set up;
		/// `Reset` sets the flag again.
		/// </summary>
		private void ClearColumns()
		{
			if (this.state.columns == null)
				return;
			foreach (MenuPanel.MenuColumn column in this.state.columns)
			{
				if (column.rows != null)
				{
					foreach (MenuPanel.MenuRow row in column.rows)
					{
						if (row.subRows != null)
						{
							row.subRows.Clear();
							row.subRows = (List<MenuPanel.MenuRow>)null;
						}
					}
					column.rows.Clear();
					column.rows = (List<MenuPanel.MenuRow>)null;
				}
			}
			this.state.columns.Clear();
			this.state.columns = (List<MenuPanel.MenuColumn>)null;
			this.isSetUp = false;
		}

		/// <summary>
		/// An empty title is rejected with -1. Columns sit left to right in the order they are
		/// added, and the return value is the new column's index.
		/// </summary>
		public int AddColumn(string title)
		{
			if (StringExtensions.IsNullOrEmpty(title))
			{
				Log2.Error("No text");
				return -1;
			}
			if (this.state.columns == null)
				this.state.columns = new List<MenuPanel.MenuColumn>();
			MenuPanel.MenuColumn column = new MenuPanel.MenuColumn();
			column.title = new LocalizedText(title);
			column.isVisible = true;
			this.state.columns.Add(column);
			this.UpdateLayout();
			return this.state.columns.Count - 1;
		}

		/// <summary>
		/// A negative index returns -1 without logging; an index past the end is logged. An empty
		/// label makes a compact separator row. The return value is the row's index within its
		/// column.
		/// </summary>
		public int AddRow(int columnIndex, string label, string detail, MenuPanel.RowAction action, object tag)
		{
			if (columnIndex < 0)
				return -1;
			if (columnIndex < 0 || columnIndex >= this.GetColumnCount())
			{
				Log2.Error("Invalid col id: " + columnIndex.ToString());
				return -1;
			}
			MenuPanel.MenuColumn column;
			if (!this.TryGetColumn(columnIndex, out column))
			{
				Log2.ReportCode(Log2.ErrorCode.InternalError);
				return -1;
			}
			if (column.rows == null)
				column.rows = new List<MenuPanel.MenuRow>();
			MenuPanel.MenuRow row = new MenuPanel.MenuRow();
			row.label = new LocalizedText(label);
			row.isCompact = StringExtensions.IsNullOrEmpty(label);
			row.isExpandable = true;
			row.isExpanded = false;
			row.onAction = action;
			row.tag = tag;
			row.detailText = new LocalizedText(detail);
			column.rows.Add(row);
			this.UpdateLayout();
			return column.rows.Count - 1;
		}

		/// <summary>
		/// Adds a row with no action and a boxed int 0 tag, then marks it as opening a sub-menu.
		/// Sub-rows are added afterwards with `AddSubRow`. It returns 0 on success and -1 on
		/// failure, not the new row's index.
		/// </summary>
		private int AddSubMenuRow(int columnIndex, string label)
		{
			int rowIndex = this.AddRow(columnIndex, label, (string)null, (MenuPanel.RowAction)null, (object)0);
			if (rowIndex < 0)
			{
				Log2.Error("Problem adding row");
				return -1;
			}
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
			{
				Log2.ReportCode(Log2.ErrorCode.InternalError);
				return -1;
			}
			row.isExpanded = true;
			return 0;
		}

		/// <summary>
		/// The int tag is boxed, so check-by-tag calls must use T = int to match it. Sub-rows are
		/// shown only under rows marked by `AddSubMenuRow`.
		/// </summary>
		private int AddSubRow(int columnIndex, int rowIndex, string label, string detail, MenuPanel.RowAction action, int tag)
		{
			if (columnIndex < 0 || rowIndex < 0)
				return -1;
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return -1;
			if (row.subRows == null)
				row.subRows = new List<MenuPanel.MenuRow>();
			MenuPanel.MenuRow subRow = new MenuPanel.MenuRow();
			subRow.label = new LocalizedText(label);
			subRow.isCompact = StringExtensions.IsNullOrEmpty(label);
			subRow.isExpandable = true;
			subRow.isExpanded = false;
			subRow.onAction = action;
			subRow.detailText = new LocalizedText(detail);
			subRow.tag = tag;
			row.subRows.Add(subRow);
			this.UpdateLayout();
			return row.subRows.Count - 1;
		}

		/// <summary>
		/// Returns true when there was nothing to clear; false only when the column index is bad.
		/// </summary>
		public bool ClearRows(int columnIndex)
		{
			MenuPanel.MenuColumn column;
			if (!this.TryGetColumn(columnIndex, out column))
				return false;
			if (column.rows == null)
				return true;
			foreach (MenuPanel.MenuRow row in column.rows)
			{
				if (row.subRows != null)
				{
					row.subRows.Clear();
					row.subRows = (List<MenuPanel.MenuRow>)null;
				}
			}
			column.rows.Clear();
			column.rows = (List<MenuPanel.MenuRow>)null;
			this.UpdateLayout();
			return true;
		}

		/// <summary>
		/// Returns true when the row has no sub-rows; false only when the indices are bad.
		/// </summary>
		private bool ClearSubRows(int columnIndex, int rowIndex)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return false;
			if (row.subRows == null)
				return true;
			row.subRows.Clear();
			row.subRows = (List<MenuPanel.MenuRow>)null;
			this.UpdateLayout();
			return true;
		}

		/// <summary>
		/// `Draw` puts the check mark at the row's left edge plus iconIndent.
		/// </summary>
		private void SetRowChecked(int columnIndex, int rowIndex, bool isChecked)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return;
			row.isChecked = isChecked;
		}

		/// <summary>
		/// Only rows whose tag is exactly of type T take part, and rows with other tag types are
		/// untouched. With exclusive set while checking, matching rows are checked and the rest are
		/// unchecked, like a radio group. For example, int tags 1, 2, 3 with tag 2 leave only row 2
		/// checked.
		/// </summary>
		private void SetRowCheckedByTag<T>(int columnIndex, T tag, bool isChecked, bool exclusive)
		{
			MenuPanel.MenuColumn column;
			if (!this.TryGetColumn(columnIndex, out column))
				return;
			if (column.rows == null)
			{
				Log2.Error("No rows.");
			}
			else
			{
				foreach (MenuPanel.MenuRow row in column.rows)
				{
					if (row.tag != null && row.tag.GetType() == typeof(T))
					{
						if (((T)row.tag).Equals((object)tag))
							row.isChecked = isChecked;
						else if (isChecked && exclusive)
							row.isChecked = false;
					}
				}
			}
		}

		private void SetSubRowChecked(int columnIndex, int rowIndex, int subRowIndex, bool isChecked)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			MenuPanel.MenuRow subRow;
			if (!this.TryGetSubRow(columnIndex, rowIndex, subRowIndex, out column, out row, out subRow))
				return;
			subRow.isChecked = isChecked;
		}

		/// <summary>
		/// Works like `SetRowCheckedByTag`, over the sub-rows of one row.
		/// </summary>
		private void SetSubRowCheckedByTag<T>(int columnIndex, int rowIndex, T tag, bool isChecked, bool exclusive)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return;
			if (row.subRows == null)
			{
				Log2.Error("No sub rows.");
			}
			else
			{
				foreach (MenuPanel.MenuRow subRow in row.subRows)
				{
					if (subRow.tag.GetType() == typeof(T))
					{
						if (((T)subRow.tag).Equals((object)tag))
							subRow.isChecked = isChecked;
						else if (isChecked && exclusive)
							subRow.isChecked = false;
					}
				}
			}
		}

		/// <summary>
		/// A disabled row is drawn in the disabled colour, ignores clicks, and does not open its
		/// sub-menu.
		/// </summary>
		private void SetRowEnabled(int columnIndex, int rowIndex, bool isEnabled)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return;
			row.isDisabled = !isEnabled;
		}

		private void SetSubRowEnabled(int columnIndex, int rowIndex, int subRowIndex, bool isEnabled)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			MenuPanel.MenuRow subRow;
			if (!this.TryGetSubRow(columnIndex, rowIndex, subRowIndex, out column, out row, out subRow))
				return;
			subRow.isDisabled = !isEnabled;
		}

		private int GetColumnCount()
		{
			if (this.state.columns == null)
				return 0;
			return this.state.columns.Count;
		}

		private int GetRowCount(int columnIndex)
		{
			MenuPanel.MenuColumn column;
			if (!this.TryGetColumn(columnIndex, out column))
				return 0;
			if (column.rows == null)
				return 0;
			return column.rows.Count;
		}

		private int GetSubRowCount(int columnIndex, int rowIndex)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return 0;
			if (row.subRows == null)
				return 0;
			return row.subRows.Count;
		}

		/// <summary>
		/// Returns the label key as passed to `AddRow`, or null for a blank label or bad indices.
		/// </summary>
		private string GetRowText(int columnIndex, int rowIndex)
		{
			MenuPanel.MenuColumn column;
			MenuPanel.MenuRow row;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return (string)null;
			if (LocalizedTextExtensions.IsBlank(row.label))
				return (string)null;
			return row.label.GetKey();
		}

		/// <summary>
		/// Every failure is logged as well as returned; `TryGetRow` and `TryGetSubRow` build on
		/// this check one level at a time.
		/// </summary>
		private bool TryGetColumn(int columnIndex, out MenuPanel.MenuColumn column)
		{
			column = (MenuPanel.MenuColumn)null;
			if (this.state.columns == null)
			{
				Log2.Error("No columns");
				return false;
			}
			if (columnIndex < 0 || columnIndex >= this.state.columns.Count)
			{
				Log2.Error("Bad col num: " + columnIndex.ToString());
				return false;
			}
			column = this.state.columns[columnIndex];
			return true;
		}

		private bool TryGetRow(int columnIndex, int rowIndex, out MenuPanel.MenuColumn column, out MenuPanel.MenuRow row)
		{
			row = (MenuPanel.MenuRow)null;
			if (!this.TryGetColumn(columnIndex, out column))
				return false;
			if (column.rows == null)
			{
				Log2.Error("No rows");
				return false;
			}
			if (rowIndex < 0 || rowIndex >= column.rows.Count)
			{
				Log2.Error("Bad row num: " + rowIndex.ToString());
				return false;
			}
			row = column.rows[rowIndex];
			return true;
		}

		private bool TryGetSubRow(int columnIndex, int rowIndex, int subRowIndex, out MenuPanel.MenuColumn column, out MenuPanel.MenuRow row, out MenuPanel.MenuRow subRow)
		{
			subRow = (MenuPanel.MenuRow)null;
			row = (MenuPanel.MenuRow)null;
			if (!this.TryGetRow(columnIndex, rowIndex, out column, out row))
				return false;
			if (row.subRows == null)
			{
				Log2.Error("No sub rows");
				return false;
			}
			if (subRowIndex < 0 || subRowIndex >= row.subRows.Count)
			{
				Log2.Error("Bad sub row num: " + subRowIndex.ToString());
				return false;
			}
			subRow = row.subRows[subRowIndex];
			return true;
		}

		/// <summary>
		/// Walks the columns left to right in one pass. Each column's x is extraSpacing plus the
		/// widths of the columns before it. Rows are stacked below the title strip and the
		/// drop-down header band, and each row's width comes from its measured text plus paddings.
		/// A second loop per column places each sub-menu cell once the column's contentWidth is
		/// known.
		/// </summary>
		private void UpdateLayout()
		{
			if (this.state.columns == null)
				return;
			int lastRowY;
			int columnX = 0;
			foreach (MenuPanel.MenuColumn column in this.state.columns)
			{
				column.x = this.state.extraSpacing + columnX;
				lastRowY = 0;
				column.contentWidth = 0;
				if (column.rows != null)
				{
					// The first row starts below the title and the header band; with defaults and
					// contentTop 0 that is 0 + 25 + 6 = 31, the next row is at 56, and a separator
					// advances only 6.
					int rowY = this.state.contentTop + this.state.itemHeight + this.state.subHeaderHeight;
					foreach (MenuPanel.MenuRow row in column.rows)
					{
						row.rowY = rowY;
						row.cellWidth = 0;
						if (row.subRows != null)
						{
							row.subRowsHeight = 0;
							row.cellWidth = 0;
							row.subRowsY = rowY;
							// Sub-rows start one header band below their parent row's top, and the
							// cell height grows by each sub-row's height.
							int subRowY = rowY + this.state.subHeaderHeight;
							row.subRowsHeight = 0;
							foreach (MenuPanel.MenuRow subRow in row.subRows)
							{
								subRow.rowY = subRowY;
								if (subRow.isCompact)
									subRowY += this.state.compactHeight;
								else
									subRowY += this.state.subItemHeight;
								if (subRow.isCompact)
									row.subRowsHeight += this.state.compactHeight;
								else
									row.subRowsHeight += this.state.subItemHeight;
								// Sub-row width is label + padding + innerPadding, plus
								// secondaryGap and the detail text when there is one; the widest
								// sets cellWidth.
								int subRowWidth = this.MeasureText(subRow.label) + this.state.padding + this.state.innerPadding;
								if (LocalizedTextExtensions.IsNotBlank(subRow.detailText))
								{
									subRowWidth += this.state.secondaryGap;
									subRowWidth += this.MeasureText(subRow.detailText);
								}
								if (subRowWidth > row.cellWidth)
									row.cellWidth = subRowWidth;
							}
						}
						lastRowY = rowY;
						if (row.isCompact)
							rowY += this.state.compactHeight;
						else
							rowY += this.state.itemHeight;
						int rowWidth = this.MeasureText(row.label) + this.state.padding + this.state.innerPadding;
						if (row.subRows != null)
							rowWidth += this.state.padding + this.MeasureText(this.subMenuArrow);
						if (LocalizedTextExtensions.IsNotBlank(row.detailText))
						{
							rowWidth += this.state.secondaryGap;
							rowWidth += this.MeasureText(row.detailText);
						}
						if (rowWidth > column.contentWidth)
							column.contentWidth = rowWidth;
					}
				}
				column.bottomY = lastRowY;
				// The title's cell width; for a title measuring 40 with defaults that is 40 + 12 +
				// 8 - 2 = 58.
				column.width = this.MeasureText(column.title) + this.state.padding + this.state.innerPadding - this.state.iconIndent;
				columnX += column.width;
				if (column.rows != null)
				{
					foreach (MenuPanel.MenuRow row in column.rows)
					{
						row.cellX = column.x + column.contentWidth;
						// Flip example: screen width 800, column.x 700, contentWidth 80, cellWidth
						// 60 gives cellX 780; 780 + 60 > 800, so cellX becomes 700 - 60 = 640.
						if (row.cellX + row.cellWidth > this.screen.CurrentSize().W)
							row.cellX = column.x - row.cellWidth;
					}
				}
			}
		}

		/// <summary>
		/// The font is shared, so its scale is saved, set to the menu's text scale for the
		/// measurement, and restored. The width is then multiplied by textScale and rounded. Blank
		/// text or no font measures 0.
		/// </summary>
		private int MeasureText(LocalizedText text)
		{
			if (LocalizedTextExtensions.IsBlank(text))
				return 0;
			if (this.font == null)
				return 0;
			float scaleX;
			float scaleY;
			this.font.GetScaleParts(out scaleX, out scaleY);
			this.font.SetScale(this.state.textScaleX, this.state.textScaleY);
			int width = (int)this.font.MeasureTextWidth(text.GetKey(), true);
			this.font.SetScale(scaleX, scaleY);
			return MathUtil.Round((float)width * this.textScale);
		}

		/// <summary>
		/// textOffsetY shifts every piece of menu text vertically.
		/// </summary>
		private void DrawText(int x, float y, LocalizedText text, TextRenderer.HorizontalAlignment horizontal, TextRenderer.VerticalAlignment vertical)
		{
			if (LocalizedTextExtensions.IsBlank(text))
				return;
			if (this.textOffsetY != 0f)
				y += this.textOffsetY;
			if (this.font == null)
				return;
			this.font.DrawTextAligned((float)x, y, horizontal, vertical, text, false);
		}

		/// <summary>
		/// Needs a font; it is called only from `Draw` after the font null check.
		/// </summary>
		private void SetTextColour(Engine.ColourRGBA colour)
		{
			this.font.SetTint(in colour);
		}

		public void EndClip()
		{
			this.renderer.ResetViewportToDefault();
		}

		/// <summary>
		/// Limits other drawing to the area below the visible part of the bar. With base height 720
		/// and visibleHeight 25, the viewport starts at y 25 and is 695 high. It is stored for
		/// `GetViewport`.
		/// </summary>
		public void ClipToBody()
		{
			if (!this.state.isOpen || this.isHidden)
			{
				this.EndClip();
				return;
			}
			if (this.state.visibleHeight <= 0)
			{
				this.renderer.ResetViewportToDefault();
				return;
			}
			this.viewport = SpriteRenderer.CreateViewport(0, this.state.visibleHeight, this.screen.BaseSize().W, this.screen.BaseSize().H - this.state.visibleHeight);
			this.renderer.SetViewport(in this.viewport);
		}

		/// <summary>
		/// Same as `ClipToBody` for a given area: the area's top moves down and its height shrinks
		/// by visibleHeight, or the area is used unchanged when the bar is closed, hidden or fully
		/// slid away.
		/// </summary>
		public void ClipTo(in Engine.IDimension area)
		{
			if (!this.state.isOpen || this.isHidden)
			{
				this.renderer.SetViewportFromInterface(in area);
				return;
			}
			if (this.state.visibleHeight <= 0)
			{
				this.renderer.SetViewportFromInterface(in area);
				return;
			}
			this.viewport = SpriteRenderer.CreateViewport(area.X, area.Y + this.state.visibleHeight, area.W, area.H - this.state.visibleHeight);
			this.renderer.SetViewport(in this.viewport);
		}

		/// <summary>
		/// Hides the icon text when show is false or the text is empty; the previous text is kept
		/// but not drawn.
		/// </summary>
		private void SetIconText(bool show, string text)
		{
			if (!show || StringExtensions.IsNullOrEmpty(text))
			{
				this.state.hasIcon = false;
			}
			else
			{
				this.state.iconText = new LocalizedText(text);
				this.state.hasIcon = true;
			}
		}

		/// <summary>
		/// Draws in two passes: sprites first (bar, open column highlight, drop-down header, rows,
		/// open sub-menu cell, footers), then all text with the font set to the menu scale. Only
		/// the open column's drop-down is drawn. The font scale is restored at the end, and
		/// `FinishFrame` runs only when `TryPrepare` reported that it prepared the renderer.
		/// </summary>
		public void Draw()
		{
			if (this.font == null || !this.state.isOpen || this.isHidden || this.state.columns == null)
				return;
			Core.ManagedTexture texture = null;
			bool wasPrepared = this.renderer.TryPrepare(true);
			this.renderer.BeginSpriteBatch(false);
			if (this.skinLoaded)
				this.renderer.ResetBlendMode();
			// Slides the bar up by slideOffset; for example, scrollTop 0 and offset 10 give y -10.
			// The cap at 0 keeps a positive scrollTop from pushing the bar below the top edge.
			float barY = (float)this.state.scrollTop - this.slideOffset;
			if (barY > 0f)
				barY = 0.0f;
			if (this.skinMode == 0)
			{
				this.barTexture.SetRect((float)this.state.originX, barY, (float)this.state.totalWidth, (float)this.state.baseHeight);
				this.barTexture.Flush();
			}
			else
			{
				// In skin mode the bar is drawn as 16-unit left and right end pieces with a
				// stretched middle piece between them.
				float edgeWidth = 16f;
				this.skinTexture.SetRect((float)this.state.originX, barY, edgeWidth, (float)this.state.baseHeight);
				this.skinTexture.DrawRectWithColor(0.005f, 0.005f, 0.12f, 0.12f, new Engine.ColourRGBA?(this.tint), false);
				this.skinTexture.SetRect(edgeWidth, barY, this.state.totalWidth - edgeWidth - edgeWidth, (float)this.state.baseHeight);
				this.skinTexture.DrawRectWithColor(0.13f, 0.005f, 0.87f, 0.12f, new Engine.ColourRGBA?(this.tint), false);
				this.skinTexture.SetRect(this.state.originX + this.state.totalWidth - edgeWidth, barY, edgeWidth, (float)this.state.baseHeight);
				this.skinTexture.DrawRectWithColor(0.88f, 0.005f, 0.995f, 0.12f, new Engine.ColourRGBA?(this.tint), false);
			}
			int count = this.state.columns.Count;
			for (int columnIndex = 0; columnIndex < count; ++columnIndex)
			{
				MenuPanel.MenuColumn column = this.state.columns[columnIndex];
				// Only the open column gets a title highlight and a drop-down.
				if (columnIndex == this.openColumnIndex)
				{
					if (this.skinMode == 0)
					{
						if (this.columnHighlightTexture != null)
						{
							this.columnHighlightTexture.SetRect((float)column.x, (float)this.state.contentTop, (float)column.width, (float)this.state.itemHeight);
							this.columnHighlightTexture.DrawTinted(in this.highlightTint);
						}
					}
					else
					{
						this.skinTexture.SetRect((float)column.x, (float)this.state.contentTop, (float)column.width, (float)this.state.itemHeight);
						this.skinTexture.DrawRectWithColor(0.005f, 0.13f, 0.495f, 0.245f, new Engine.ColourRGBA?(this.tint), false);
					}
					if (this.skinMode == 0)
					{
						this.dropTopTexture.SetRect((float)column.x, (float)(this.state.contentTop + this.state.itemHeight), (float)column.contentWidth, (float)this.state.subHeaderHeight);
						this.dropTopTexture.Flush();
					}
					else
					{
						this.skinTexture.SetRect((float)column.x, (float)(this.state.contentTop + this.state.itemHeight), (float)column.contentWidth, (float)this.state.subHeaderHeight);
						this.skinTexture.DrawRectWithColor(0.005f, 0.255f, 0.495f, 0.37f, new Engine.ColourRGBA?(this.tint), false);
					}
					if (column.rows != null)
					{
						int rowCount = column.rows.Count;
						for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
						{
							MenuPanel.MenuRow row = column.rows[rowIndex];
							// skinStyle picks one of three skin regions: 0 plain, 1 hovered, 2
							// separator; -1 draws nothing. In texture mode the same choice is made
							// between rowTexture, rowHighlightTexture and separatorTexture. A
							// hovered disabled row gets the plain look.
							int skinStyle = -1;
							int rowHeight = 0;
							if (row.isCompact)
							{
								rowHeight = this.state.compactHeight;
								if (this.skinMode == 0)
									texture = this.separatorTexture;
								else
									skinStyle = 2;
							}
							else
							{
								if (rowIndex == this.hoverRow)
								{
									if (this.skinMode == 0)
									{
										if (!row.isDisabled)
											texture = this.rowHighlightTexture;
										else
											texture = this.rowTexture;
									}
									else
									{
										if (!row.isDisabled)
											skinStyle = 1;
										else
											skinStyle = 0;
									}
								}
								else if (this.skinMode == 0)
									texture = this.rowTexture;
								else
									skinStyle = 0;
								rowHeight = this.state.subItemHeight;
							}
							if (this.skinMode == 0)
							{
								if (texture != null)
								{
									texture.SetRect((float)column.x, (float)row.rowY, (float)column.contentWidth, (float)rowHeight);
									if (rowIndex == this.hoverRow)
										texture.DrawTinted(in this.highlightTint);
									else
										texture.DrawTinted(in this.tint);
								}
							}
							else if (skinStyle >= 0)
							{
								this.skinTexture.SetRect((float)column.x, (float)row.rowY, (float)column.contentWidth, (float)rowHeight);
								switch (skinStyle)
								{
									case 0:
										this.skinTexture.DrawRectWithColor(0.005f, 0.38f, 0.495f, 0.495f, new Engine.ColourRGBA?(this.tint), false);
										break;
									case 1:
										this.skinTexture.DrawRectWithColor(0.005f, 0.505f, 0.495f, 0.62f, new Engine.ColourRGBA?(this.highlightTint), false);
										break;
									case 2:
										this.skinTexture.DrawRectWithColor(0.005f, 0.63f, 0.495f, 0.745f, new Engine.ColourRGBA?(this.tint), false);
										break;
								}
							}
							// Centres the check mark vertically in the row; with defaults that is
							// (25 - 10) / 2 = 7 below the row top.
							if (row.isChecked)
								this.DrawCheckMark(column.x + this.state.iconIndent, row.rowY + (this.state.subItemHeight - this.state.iconHeight) / 2);
							// The sub-menu cell appears only for a sub-menu row that `Update` has
							// opened.
							if (row.isExpanded && rowIndex == this.openSubMenuRow && row.subRows != null)
							{
								if (this.skinMode == 0)
								{
									this.dropTopTexture.SetRect((float)row.cellX, (float)row.subRowsY, (float)row.cellWidth, (float)this.state.subHeaderHeight);
									this.dropTopTexture.Flush();
								}
								else
								{
									this.skinTexture.SetRect((float)row.cellX, (float)row.subRowsY, (float)row.cellWidth, (float)this.state.subHeaderHeight);
									this.skinTexture.DrawRectNoColor(0.005f, 0.255f, 0.495f, 0.37f, false);
								}
								int subRowCount = row.subRows.Count;
								for (int subRowIndex = 0; subRowIndex < subRowCount; ++subRowIndex)
								{
									MenuPanel.MenuRow subRow = row.subRows[subRowIndex];
									int subSkinStyle = -1;
									if (subRow.isCompact)
									{
										rowHeight = this.state.compactHeight;
										if (this.skinMode == 0)
											texture = this.separatorTexture;
										else
											subSkinStyle = 2;
									}
									else
									{
										if (subRowIndex == this.hoverSubRow)
										{
											if (this.skinMode == 0)
											{
												if (!subRow.isDisabled)
													texture = this.rowHighlightTexture;
												else
													texture = this.rowTexture;
											}
											else
											{
												if (!subRow.isDisabled)
													subSkinStyle = 1;
												else
													subSkinStyle = 0;
											}
										}
										else if (this.skinMode == 0)
											texture = this.rowTexture;
										else
											subSkinStyle = 0;
										rowHeight = this.state.subItemHeight;
									}
									if (this.skinMode == 0)
									{
										if (texture != null)
										{
											texture.SetRect((float)row.cellX, (float)subRow.rowY, (float)row.cellWidth, (float)rowHeight);
											if (subRowIndex == this.hoverSubRow)
												texture.DrawTinted(in this.highlightTint);
											else
												texture.DrawTinted(in this.tint);
										}
									}
									else if (subSkinStyle >= 0)
									{
										this.skinTexture.SetRect((float)row.cellX, (float)subRow.rowY, (float)row.cellWidth, (float)rowHeight);
										switch (subSkinStyle)
										{
											case 0:
												this.skinTexture.DrawRectWithColor(0.005f, 0.38f, 0.495f, 0.495f, new Engine.ColourRGBA?(this.tint), false);
												break;
											case 1:
												this.skinTexture.DrawRectWithColor(0.005f, 0.505f, 0.495f, 0.62f, new Engine.ColourRGBA?(this.highlightTint), false);
												break;
											case 2:
												this.skinTexture.DrawRectWithColor(0.005f, 0.63f, 0.495f, 0.745f, new Engine.ColourRGBA?(this.tint), false);
												break;
										}
									}
									if (subRow.isChecked)
										this.DrawCheckMark(row.cellX + this.state.iconIndent, subRow.rowY + (this.state.subItemHeight - this.state.iconHeight) / 2);
								}
								if (this.skinMode == 0)
								{
									// The cell footer sits below the header band and all sub-rows.
									this.dropBottomTexture.SetRect((float)row.cellX, (float)(row.subRowsY + row.subRowsHeight + this.state.subHeaderHeight), (float)row.cellWidth, (float)this.state.footerHeight);
									this.dropBottomTexture.Flush();
								}
								else
								{
									this.skinTexture.SetRect((float)row.cellX, (float)(row.subRowsY + row.subRowsHeight + this.state.subHeaderHeight), (float)row.cellWidth, (float)this.state.footerHeight);
									this.skinTexture.DrawRectNoColor(0.0f, 0.75f, 0.5f, 0.875f, false);
								}
							}
						}
						if (this.skinMode == 0)
						{
							// The column footer sits below the title strip, offset by the last
							// row's top.
							this.dropBottomTexture.SetRect((float)column.x, (float)(this.state.contentTop + this.state.itemHeight + column.bottomY), (float)column.contentWidth, (float)this.state.footerHeight);
							this.dropBottomTexture.Flush();
						}
						else
						{
							this.skinTexture.SetRect((float)column.x, (float)(this.state.contentTop + this.state.itemHeight + column.bottomY), (float)column.contentWidth, (float)this.state.footerHeight);
							this.skinTexture.DrawRectNoColor(0.005f, 0.755f, 0.495f, 0.87f, false);
						}
					}
				}
			}
			if (this.skinLoaded)
				this.renderer.DisableBlend();
			float scaleX;
			float scaleY;
			bool beganDrawing;
			this.font.GetScaleParts(out scaleX, out scaleY);
			this.font.SetScale(this.state.textScaleX, this.state.textScaleY);
			// `EndDrawing` is called later only when this call reports that it began drawing.
			this.font.BeginDrawingChecked((sbyte)1, out beganDrawing);
			// Normal text uses this colour. Each hovered or disabled item switches the colour and
			// then restores it, so the next item starts from normal again.
			this.SetTextColour(this.state.backgroundColour);
			// The icon text is right-aligned one padding in from the screen edge and rises with
			// the bar as it slides.
			if (this.state.hasIcon)
				this.DrawText(this.screen.CurrentSize().W - this.state.padding, this.state.contentTop + this.state.halfItemHeight - this.slideOffset, this.state.iconText, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle);
			count = this.state.columns.Count;
			for (int columnIndex = 0; columnIndex < count; ++columnIndex)
			{
				MenuPanel.MenuColumn column = this.state.columns[columnIndex];
				if (columnIndex == this.openColumnIndex)
					this.SetTextColour(this.state.hoverColour);
				// Titles are centred in the title strip and moved up by slideOffset together with
				// the bar.
				this.DrawText(column.x + this.state.padding - this.state.iconIndent, this.state.contentTop + this.state.halfItemHeight - this.slideOffset, column.title, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle);
				if (columnIndex == this.openColumnIndex)
					this.SetTextColour(this.state.backgroundColour);
				if (columnIndex == this.openColumnIndex && column.rows != null)
				{
					int rowCount = column.rows.Count;
					for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
					{
						MenuPanel.MenuRow row = column.rows[rowIndex];
						if (!row.isCompact)
						{
							if (row.isDisabled)
								this.SetTextColour(this.state.disabledColour);
							else if (rowIndex == this.hoverRow)
								this.SetTextColour(this.state.hoverColour);
							// Labels are left-aligned one padding into the row, centred on rowY +
							// textBaseline; details are right-aligned one innerPadding in from the
							// drop-down's right edge.
							this.DrawText(column.x + this.state.padding, (float)(row.rowY + this.state.textBaseline), row.label, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle);
							if (LocalizedTextExtensions.IsNotBlank(row.detailText))
								this.DrawText(column.x + column.contentWidth - this.state.innerPadding, (float)(row.rowY + this.state.textBaseline), row.detailText, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle);
							if (row.isDisabled || rowIndex == this.hoverRow)
								this.SetTextColour(this.state.backgroundColour);
							// The arrow and sub-menu text appear only for enabled rows with a
							// sub-menu.
							if (row.isExpanded && !row.isDisabled)
							{
								this.DrawText(column.x + column.contentWidth - this.state.padding, (float)(row.rowY + this.state.textBaseline), this.subMenuArrow, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle);
								if (rowIndex == this.openSubMenuRow && row.subRows != null)
								{
									int subRowCount = row.subRows.Count;
									for (int subRowIndex = 0; subRowIndex < subRowCount; ++subRowIndex)
									{
										MenuPanel.MenuRow subRow = row.subRows[subRowIndex];
										if (!subRow.isCompact)
										{
											if (subRow.isDisabled)
												this.SetTextColour(this.state.disabledColour);
											else if (subRowIndex == this.hoverSubRow)
												this.SetTextColour(this.state.hoverColour);
											this.DrawText(row.cellX + this.state.padding, (float)(subRow.rowY + this.state.textBaseline), subRow.label, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle);
											if (LocalizedTextExtensions.IsNotBlank(subRow.detailText))
												this.DrawText(row.cellX + row.cellWidth - this.state.innerPadding, (float)(subRow.rowY + this.state.textBaseline), subRow.detailText, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle);
											if (subRow.isDisabled || subRowIndex == this.hoverSubRow)
												this.SetTextColour(this.state.backgroundColour);
										}
									}
								}
							}
						}
					}
				}
			}
			if (beganDrawing)
				this.font.EndDrawing();
			this.font.SetScale(scaleX, scaleY);
			this.renderer.EndSpriteBatch();
			if (!wasPrepared)
				return;
			this.renderer.FinishFrame();
		}

		/// <summary>
		/// Draws nothing without a check texture. Otherwise it switches the blend state to
		/// SourceAlphaInvert for the mark and swaps the previous state back afterwards.
		/// </summary>
		private void DrawCheckMark(int x, int y)
		{
			if (this.checkTexture == null)
				return;
			this.renderer.SwapBlendState(true);
			this.renderer.SetBlendMode(SpriteRenderer.BlendMode.SourceAlphaInvert);
			this.checkTexture.SetRect((float)x, (float)y, (float)this.state.iconWidth, (float)this.state.iconHeight);
			this.checkTexture.Flush();
			this.renderer.SwapBlendState(false);
		}

		/// <summary>
		/// Returns true when the menu consumes the pointer. The position is converted by
		/// inverseScale, and a null position reuses the last one. The checks run in order: slide
		/// state, collapsed, hidden, no open column, then hit testing over the title strip and the
		/// open column's rows and sub-rows.
		/// </summary>
		public bool HandlePointer(in Vector2? pos)
		{
			if (!this.state.isOpen)
				return false;
			if (this.state.columns == null)
				return false;
			if (pos.HasValue)
			{
				this.pointerX = (int)(pos.Value.X * this.screen.inverseScale.X);
				this.pointerY = (int)(pos.Value.Y * this.screen.inverseScale.Y);
			}
			// While a hide is pending or sliding out, only a pointer inside the still-visible
			// strip counts; it cancels the hide and reverses any slide-out. During a reveal every
			// pointer is passed through.
			if (this.slideState == 1 || this.hidePending)
			{
				if (this.pointerY < this.state.baseHeight - this.slideOffset)
				{
					this.hidePending = false;
					this.StartRevealing();
					return true;
				}
				return false;
			}
			if (this.slideState == 2 || this.revealPending)
				return false;
			if (!this.state.isExpandedState)
			{
				// While collapsed, pointers over the bar, or within the top 2 units when hidden,
				// are swallowed and nothing else happens.
				if (!this.isHidden && this.pointerY <= this.state.baseHeight)
					return true;
				if (this.isHidden && this.pointerY < 2)
					return true;
				return false;
			}
			// A hidden bar reacts only to the top 2-unit strip, which requests a delayed reveal.
			if (this.isHidden)
			{
				if (this.pointerY < 2)
				{
					this.RequestReveal();
					return true;
				}
				return false;
			}
			if (this.openColumn == null)
			{
				if (this.pointerY <= this.state.baseHeight)
				{
					this.RequestReveal();
					return true;
				}
				// In mode 1, a pointer below the bar with no column open requests a delayed hide.
				if (this.autoHideMode == 1)
					this.RequestHide();
				return false;
			}
			// Hover is recomputed from scratch on each call, so leaving every row clears the
			// highlight.
			this.hoverRow = -1;
			this.hoverSubRow = -1;
			int count = this.state.columns.Count;
			for (int columnIndex = 0; columnIndex < count; ++columnIndex)
			{
				MenuPanel.MenuColumn column = this.state.columns[columnIndex];
				if (this.pointerX >= column.x && this.pointerX < column.x + column.width && this.pointerY >= this.state.contentTop && this.pointerY < this.state.contentTop + this.state.itemHeight)
				{
					// While a column is open, moving over another title switches to it and closes
					// any sub-menu.
					if (this.openColumnIndex != columnIndex)
					{
						this.openColumnIndex = columnIndex;
						this.openColumn = column;
						this.hoverRow = -1;
						this.openSubMenuRow = -1;
						this.pendingSubMenuRow = -1;
					}
					return true;
				}
			}
			// The title strip outside every title is still consumed.
			if (this.pointerY >= this.state.contentTop && this.pointerY < this.state.contentTop + this.state.itemHeight)
				return true;
			if (this.openColumn.rows != null)
			{
				int rowCount = this.openColumn.rows.Count;
				for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
				{
					MenuPanel.MenuRow row = this.openColumn.rows[rowIndex];
					// Rows are hit-tested with subItemHeight, whatever their laid-out height.
					if (this.pointerX >= this.openColumn.x && this.pointerX < this.openColumn.x + this.openColumn.contentWidth && this.pointerY >= row.rowY && this.pointerY < row.rowY + this.state.subItemHeight)
					{
						this.hoverRow = rowIndex;
						this.RevealImmediately();
					}
					else if (rowIndex == this.openSubMenuRow && row.subRows != null && !row.isDisabled)
					{
						int subRowCount = row.subRows.Count;
						for (int subRowIndex = 0; subRowIndex < subRowCount; ++subRowIndex)
						{
							MenuPanel.MenuRow subRow = row.subRows[subRowIndex];
							// A hovered sub-row keeps its parent highlighted by setting hoverRow
							// to the open sub-menu row.
							if (this.pointerX >= row.cellX && this.pointerX < row.cellX + row.cellWidth && this.pointerY >= subRow.rowY && this.pointerY < subRow.rowY + this.state.itemHeight)
							{
								this.hoverSubRow = subRowIndex;
								this.hoverRow = this.openSubMenuRow;
								this.pendingSubMenuRow = -1;
								this.RevealImmediately();
							}
						}
					}
				}
			}
			// Hovering an enabled sub-menu row marks it pending and restarts subMenuTime; `Update`
			// opens it 0.2 s later. Any other hover cancels a pending open.
			if (this.hoverRow >= 0)
			{
				MenuPanel.MenuRow hoveredRow;
				if (this.TryGetRow(this.openColumnIndex, this.hoverRow, out this.openColumn, out hoveredRow))
				{
					if (hoveredRow.isExpanded && !hoveredRow.isDisabled)
					{
						this.pendingSubMenuRow = this.hoverRow;
						this.subMenuTime = this.game.GameTime;
					}
					else
						this.pendingSubMenuRow = -1;
				}
			}
			else
				this.pendingSubMenuRow = -1;
			// With a column open, every pointer is consumed, even one outside the drop-down.
			return true;
		}

		/// <summary>
		/// Only button 0 is handled. A consumed press sets clickHandled so the release is consumed
		/// too. A press either opens a column from its title or acts on the open column. Any action
		/// also closes the column, and in mode 1 requests a delayed hide.
		/// </summary>
		public bool HandleClick(sbyte button, bool isPressed)
		{
			if (button != 0)
			{
				this.clickHandled = false;
				return false;
			}
			if (!this.state.isOpen)
			{
				this.clickHandled = false;
				return false;
			}
			if (this.state.columns == null)
			{
				this.clickHandled = false;
				return false;
			}
			// While collapsed, clicks over the bar (or the top 2 units when hidden) are swallowed
			// with no action.
			if (!this.state.isExpandedState)
			{
				if (!this.isHidden && this.pointerY <= this.state.baseHeight)
					return true;
				if (this.isHidden && this.pointerY < 2)
					return true;
				return false;
			}
			// Releases are consumed while a column is open or after a consumed press, and each
			// such release forgets the press.
			if (!isPressed)
			{
				if (this.openColumn != null)
				{
					this.clickHandled = false;
					return true;
				}
				if (this.clickHandled)
				{
					this.clickHandled = false;
					return true;
				}
				return false;
			}
			// While sliding, only a press above scrollTop - slideOffset is consumed.
			if (this.slideState != 0)
			{
				if (this.pointerY < this.state.scrollTop - this.slideOffset)
				{
					this.clickHandled = true;
					return true;
				}
				this.clickHandled = false;
				return false;
			}
			if (this.isHidden)
			{
				this.clickHandled = false;
				return false;
			}
			// With no column open, a press on a title opens that column and shows the bar fully;
			// anywhere else it is passed through.
			if (this.openColumn == null || this.openColumnIndex < 0)
			{
				int count = this.state.columns.Count;
				for (int columnIndex = 0; columnIndex < count; ++columnIndex)
				{
					MenuPanel.MenuColumn column = this.state.columns[columnIndex];
					if (this.pointerX >= column.x && this.pointerX < column.x + column.width && this.pointerY >= this.state.contentTop && this.pointerY < this.state.contentTop + this.state.itemHeight)
					{
						this.openColumnIndex = columnIndex;
						this.openColumn = column;
						this.hoverRow = -1;
						this.openSubMenuRow = -1;
						this.pendingSubMenuRow = -1;
						this.RevealImmediately();
						this.clickHandled = true;
						return true;
					}
				}
				this.clickHandled = false;
				return false;
			}
			// Set before the branches so that the release of any press made while a column is open
			// is consumed.
			this.clickHandled = true;
			// Pressing the title strip while a column is open closes it.
			if (this.pointerY >= this.state.contentTop && this.pointerY < this.state.contentTop + this.state.itemHeight)
			{
				this.openColumnIndex = -1;
				this.openColumn = (MenuPanel.MenuColumn)null;
				if (this.autoHideMode == 1)
					this.RequestHide();
				return true;
			}
			int rowCount = this.GetRowCount(this.openColumnIndex);
			// While a sub-menu is open, only a hovered sub-row acts; a press anywhere else, even
			// on the parent's other rows, closes the column.
			if (this.openSubMenuRow >= 0)
			{
				int subRowCount = this.GetSubRowCount(this.openColumnIndex, this.openSubMenuRow);
				if (this.hoverSubRow >= 0 && this.hoverSubRow < subRowCount)
				{
					MenuPanel.MenuColumn column;
					MenuPanel.MenuRow row;
					MenuPanel.MenuRow subRow;
					if (!this.TryGetSubRow(this.openColumnIndex, this.openSubMenuRow, this.hoverSubRow, out column, out row, out subRow))
					{
						Log2.Error("Internal Error true");
						return true;
					}
					// A disabled sub-row swallows the press and keeps everything open.
					if (!subRow.isDisabled)
					{
						subRow.onAction?.Invoke(subRow.tag);
						this.openSubMenuRow = -1;
						this.pendingSubMenuRow = -1;
						this.openColumnIndex = -1;
						this.openColumn = (MenuPanel.MenuColumn)null;
						if (this.autoHideMode == 1)
							this.RequestHide();
					}
				}
				else
				{
					this.openColumnIndex = -1;
					this.openColumn = (MenuPanel.MenuColumn)null;
					if (this.autoHideMode == 1)
						this.RequestHide();
				}
			}
			else if (this.hoverRow >= 0 && this.hoverRow < rowCount)
			{
				MenuPanel.MenuColumn column;
				MenuPanel.MenuRow row;
				if (!this.TryGetRow(this.openColumnIndex, this.hoverRow, out column, out row))
					Log2.Error("Internal Error 2");
				// Clicking a disabled row or a sub-menu row leaves the column open; other enabled
				// rows fire their action and close it.
				if (!row.isDisabled && !row.isExpanded)
				{
					row.onAction?.Invoke(row.tag);
					this.openColumnIndex = -1;
					this.openColumn = (MenuPanel.MenuColumn)null;
					if (this.autoHideMode == 1)
						this.RequestHide();
				}
			}
			else
			{
				this.openSubMenuRow = -1;
				this.pendingSubMenuRow = -1;
				this.openColumnIndex = -1;
				this.openColumn = (MenuPanel.MenuColumn)null;
				if (this.autoHideMode == 1)
					this.RequestHide();
			}
			return true;
		}

		public bool IsOpen()
		{
			return this.state.isOpen;
		}

		public bool IsShowing()
		{
			if (this.state.isOpen && !this.isHidden)
				return true;
			return false;
		}

		/// <summary>
		/// True when the panel is open but fully slid away.
		/// </summary>
		public bool IsScrolledAway()
		{
			if (this.state.isOpen && this.isHidden)
				return true;
			return false;
		}

		/// <summary>
		/// True when the bar is shown and a drop-down column is open.
		/// </summary>
		public bool IsRowHovered()
		{
			if (!this.IsShowing())
				return false;
			if (this.openColumn != null)
				return true;
			return false;
		}

		/// <summary>
		/// Closes the open drop-down; in mode 1 it also requests a delayed hide.
		/// </summary>
		public void ClearHover()
		{
			if (!this.IsRowHovered())
				return;
			this.openColumnIndex = -1;
			this.openColumn = (MenuPanel.MenuColumn)null;
			if (this.autoHideMode != 1)
				return;
			this.RequestHide();
		}

		/// <summary>
		/// Full bar height while shown, even mid-slide; 0 when closed or hidden.
		/// </summary>
		public int GetRowHeight()
		{
			if (!this.state.isOpen || this.isHidden)
				return 0;
			return this.state.baseHeight;
		}

		/// <summary>
		/// Returns visibleHeight, which shrinks while the bar slides out.
		/// </summary>
		public int GetScrollOffset()
		{
			if (!this.state.isOpen || this.isHidden)
				return 0;
			return this.state.visibleHeight;
		}

		/// <summary>
		/// The viewport last set by `ClipToBody` or `ClipTo`, or the renderer's default when closed
		/// or fully slid away.
		/// </summary>
		public Viewport GetViewport()
		{
			if (!this.state.isOpen || this.state.visibleHeight <= 0)
				return this.renderer.GetDefaultViewport();
			return this.viewport;
		}

		/// <summary>
		/// While the bar is shown, the crop height grows by visibleHeight; otherwise the bounds are
		/// used as given.
		/// </summary>
		public void SetBounds(Engine.Dimension bounds)
		{
			if (this.state.isOpen && !this.isHidden)
				this.renderer.SetCropScaled(bounds.X, bounds.Y, bounds.W, bounds.H + this.state.visibleHeight);
			else
				this.renderer.SetCropScaledDimension(bounds);
		}

		public void SetBounds(float x, float y, float width, float height)
		{
			if (this.state.isOpen && !this.isHidden)
				this.renderer.SetCropScaled(x, y, width, height + (float)this.state.visibleHeight);
			else
				this.renderer.SetCropScaled(x, y, width, height);
		}

		/// <summary>
		/// While the bar is shown, the crop rect is extended upward by the full bar height so it
		/// covers the bar.
		/// </summary>
		public void SetBoundsAbove(Engine.Dimension bounds)
		{
			if (this.state.isOpen && !this.isHidden)
				this.renderer.SetCropRect(bounds.X, bounds.Y - (float)this.state.baseHeight, bounds.W, bounds.H + (float)this.state.baseHeight);
			else
				this.renderer.SetCropDimension(bounds);
		}

		/// <summary>
		/// Drops all columns and closes the panel; `Reset` and `Show` are needed before it is used
		/// again.
		/// </summary>
		public void Deactivate()
		{
			if (this.isSetUp)
				this.ClearColumns();
			this.isSetUp = false;
			this.state.isOpen = false;
			if (this.manageViewport)
				this.renderer.ResetViewportToDefault();
			this.clickHandled = false;
		}
	}
}
