/*
 * Turns a Control into a scrolling list: it works out scroll bar geometry, draws rows, text, bar
 * and an attached picture, and turns mouse, touch, key and input events into selection and
 * scrolling. In the shown code, Items.MinWidth is used as the total number of rows,
 * Items.MinHeight as rows per page and Items.Gap as the fractional scroll offset in rows.
 * UpdateLayout2 stores the bar and thumb rectangles in Items.Padding, and the drawing and hit-test
 * code reads them back, so it is called again after each change to Gap. DragState links
 * HandleMouse, HandleDrag, UpdateVelocity and ApplyInertia: 0 is idle, 1 or 9 is a thumb drag, and
 * 2 to 4 are the touch stages from press to moving. Picture setters fill the Picture fields, and
 * ApplyPictureLayout and RenderPictureLayer later read them.
 */
using System;
using App;
using Engine;

namespace Core
{
  public partial class Control
  {
    /// <summary>
    /// Sets the row height, then decides whether a bar is needed and fills the Padding fields with
    /// the bar rectangle (x, y, width, height and the two far edges) and the thumb rectangle.
    /// Returns false and sets HasHeader to false when every row fits. Example: height 200, 40 rows,
    /// 10 per page, inset 0: the track is 200 long and the thumb is 200*10/40 = 50.
    /// </summary>
    private bool UpdateLayout2()
    {
      MessageWindowManager.WindowLayout sd = GetTextMetrics();
      // When rows per page is zero or less, the whole height is used as one row so that nothing
      // divides by zero.
      if (Items.MinHeight <= 0) Items.Spacing = Bounds2.H; else Items.Spacing = Bounds2.H / Items.MinHeight;
      // No bar is needed when a page holds all rows or there are no rows, so the text area gets
      // the full width.
      if (Items.MinHeight >= Items.MinWidth || Items.MinWidth <= 0) { Items.Padding.Left = Bounds2.W; Items.HasHeader = false; return false; }
      // Bar itself.
      Items.Padding.Left = Bounds2.W - sd.ListScrollBarWidth;
      // Bar x is the right edge minus the bar width. OuterTop holds the right edge itself.
      Items.Padding.Top = Bounds2.X + Bounds2.W - sd.ListScrollBarWidth;
      Items.Padding.OuterTop = Bounds2.X + Bounds2.W;
      Items.Padding.Right = sd.ListScrollBarWidth;
      Items.Padding.Bottom = Bounds2.Y;
      Items.Padding.OuterLeft = Bounds2.H;
      Items.Padding.OuterRight = Bounds2.Y + Bounds2.H;
      // Bar thumb
      float tcenter = Items.Padding.Top + Items.Padding.Right / 2f;
      // Centres a thumb of ListThumbWidth horizontally inside the bar.
      Items.Padding.OuterBottom = tcenter - sd.ListThumbWidth / 2f;
      Items.Padding.InnerLeft = sd.ListThumbWidth;
      // ShadowTop and ShadowRight are the track ends, inset from the bar ends. ShadowBottom is the
      // track length between them.
      Items.Padding.ShadowTop = Items.Padding.Bottom + sd.ListTrackInset;
      Items.Padding.ShadowRight = Items.Padding.OuterRight - sd.ListTrackInset;
      Items.Padding.ShadowBottom = Items.Padding.ShadowRight - Items.Padding.ShadowTop;
      // Thumb length is in proportion to the visible share of rows. Rows per page is below the row
      // count here, so the thumb is shorter than the track.
      Items.Padding.ShadowLeft = Items.Padding.ShadowBottom * Items.MinHeight / Items.MinWidth;
      Items.Padding.InnerBottom = Items.Padding.ShadowLeft;
      float addAtSide = 0.0f;
      // A thumb below the minimum is grown, and the added length comes off the track used for
      // positioning, so the thumb still ends inside the track. Example: thumb 5, minimum 20:
      // addAtSide is 15 and the effective track is 185.
      if (Items.Padding.InnerBottom < sd.ListMinThumbHeight) { addAtSide = sd.ListMinThumbHeight - Items.Padding.InnerBottom; Items.Padding.InnerBottom = sd.ListMinThumbHeight; }
      // The position
      float npos = Items.Gap;
      // Overscroll from touch dragging can push Gap out of range. The thumb is kept to the range 0
      // to (rows minus rows per page).
      if (npos < 0) npos = 0;
      if (npos > Items.MinWidth - Items.MinHeight) npos = Items.MinWidth - Items.MinHeight;
      // Example: Gap 30, 40 rows, 10 per page, track 200, thumb 50: top = 200*30/40 = 150 and
      // bottom = 200, so the thumb touches the end of the track.
      Items.Padding.InnerTop = Items.Padding.ShadowTop + (Items.Padding.ShadowBottom - addAtSide) * npos / Items.MinWidth;
      Items.Padding.InnerRight = Items.Padding.InnerTop + Items.Padding.InnerBottom;
      // All done.
      Items.HasHeader = true;
      return true;
    }

    /// <summary>
    /// Gives the thumb's top y for the current Gap, clamped the same way. It spreads the positions
    /// over (track minus thumb) in (rows minus rows per page plus 1) steps. Example: Gap 30, track
    /// 200, thumb 50, 40 rows, 10 per page: 30*150/31 is about 145.2, plus ShadowTop. HandleMouse
    /// uses it to work out where the thumb was grabbed.
    /// </summary>
    private float GetThumbTop()
    {
      double r, d;
      float ipos = Items.Gap;
      if (ipos < 0) ipos = 0;
      if (ipos > Items.MinWidth - Items.MinHeight) ipos = Items.MinWidth - Items.MinHeight;
      r = ipos;
      r *= (Items.Padding.ShadowBottom - Items.Padding.InnerBottom);
      d = Items.MinWidth - Items.MinHeight + 1;
      // Guards against a divisor of zero or less by returning 0.
      if (d <= 0) return 0.0f;
      r /= d;
      r += Items.Padding.ShadowTop;
      return (float) r;
    }

    /// <summary>
    /// Inverse of GetThumbTop: turns the y of the thumb centre into a scroll offset. Example: thumb
    /// 50 and track 200, with the centre at ShadowTop + 100, gives (100 - 25)*31/150 = 15.5 rows.
    /// </summary>
    private float GetPageFromY(float pos)
    {
      int tmaxAt = Items.MinWidth - Items.MinHeight + 1;
      double res;
      res = pos - Items.Padding.InnerBottom / 2f - Items.Padding.ShadowTop;
      res *= tmaxAt;
      double m;
      m = (Items.Padding.ShadowBottom - Items.Padding.InnerBottom);
      // Returns 0 when the thumb fills the whole track, since there is no range to map into.
      if (m == 0) return 0.0f;
      res /= m;
      // Limit the result in case of problems.
      float ret = (float) res;
      // Clamps to the range 0 to (rows minus rows per page), so dragging past either end of the
      // track stops at the first or last page.
      if (ret > tmaxAt - 1) ret = tmaxAt - 1;
      if (ret < 0) ret = 0;
      return ret;
    }

    /// <summary>
    /// Draws the frame, the row buttons, the picture layer and then the bar, in that order, so the
    /// bar and thumb appear above the picture.
    /// </summary>
    private void DrawItems(TextureButtonManager.ButtonState2 minfo)
    {
      // With a frame, the frame state comes from minfo only when ListShowsState is set. Otherwise
      // it is Hover if ListHoverWhenIdle is set, Normal if IsActive4, and Disabled in all other
      // cases.
      if (Host.Settings.ListDrawsFrame) {
        if (Host.Settings.ListShowsState) DrawCurrentState(minfo);
        else if (Host.Settings.ListHoverWhenIdle) DrawCurrentState(TextureButtonManager.ButtonState2.Hover);
        else if (IsActive4) DrawCurrentState(TextureButtonManager.ButtonState2.Normal);
        else DrawCurrentState(TextureButtonManager.ButtonState2.Disabled);
      }

      // Check for a bad control setup.
      if (Items.MinHeight <= 0)
      {
        Log2.Error("NUM PER PAGE <= 0 :" + Label);
        return;
      }

      ColourRGBA? tcol;
      // Rows and bar are tinted only when the control has a background. Otherwise null is passed
      // on.
      if (HasBackground) tcol = Tint;
      else tcol = null;

      int i, itemMin, itemMax, itemMaxNoLimit;
      float y;
      float x = Items.Padding.Left;
      // The cast truncates toward zero. One extra row past a full page is visited because a
      // fractional Gap shows part of one more row at the bottom.
      itemMin = (int) Items.Gap;
      itemMax = (int) Items.Gap + Items.MinHeight;
      itemMax++;
      // The unclamped end is kept so that the empty slots past the last row are still visited and
      // can be drawn as empty or disabled.
      itemMaxNoLimit = itemMax;
      if (itemMax > Items.MinWidth) itemMax = Items.MinWidth;
      if (itemMin < 0) itemMin = 0;
      // tpixout is the fraction of a row scrolled past. It is negative during top overscroll,
      // which shifts rows down. Example: Gap 2.25 with 20 px rows: itemMin is 2, row 2 is drawn at
      // Y-5 and row 3 at Y+15.
      float tpixout = Items.Gap - itemMin;

      for (i = itemMin; i < itemMaxNoLimit; i++) {
        TextureButtonManager.ButtonState2 ddt = TextureButtonManager.ButtonState2.Normal;
        y = (i - itemMin - tpixout) * Items.Spacing + Bounds2.Y;

        // When states are shown, marked rows (RowFlags, used when IsVisible) or the selected row
        // (ColumnCount) draw as Pressed and the others as Hover. Slots past the last row fall back
        // to Normal, and an inactive control disables every row except the selected one.
        if (IsActive3 && Host.Settings.ListShowsState) {
          if (Items.IsEnabled) {
            if (Items.IsVisible && Items.RowFlags != null && i >= 0 && i < Items.MinWidth) {
              if (Items.RowFlags[i]) ddt = TextureButtonManager.ButtonState2.Pressed;
              else ddt = TextureButtonManager.ButtonState2.Hover;
            }
            else if (Items.ColumnCount == i) ddt = TextureButtonManager.ButtonState2.Pressed;
            else ddt = TextureButtonManager.ButtonState2.Hover;
            if (i >= itemMax) ddt = TextureButtonManager.ButtonState2.Normal;
            if (!IsActive4 && Items.ColumnCount != i) ddt = TextureButtonManager.ButtonState2.Disabled;
          } else {
            ddt = TextureButtonManager.ButtonState2.Hover;
          }
        }
        else if (Items.IsEnabled) {
          // Without state display, marked or selected rows are highlighted as Hover and the rest
          // are Normal.
          if (Items.IsVisible && Items.RowFlags != null && i >= 0 && i < Items.MinWidth) {
            if (Items.RowFlags[i]) ddt = TextureButtonManager.ButtonState2.Hover;
            else ddt = TextureButtonManager.ButtonState2.Normal;
          }
          else if (Items.ColumnCount == i) ddt = TextureButtonManager.ButtonState2.Hover;
          else ddt = TextureButtonManager.ButtonState2.Normal;
          // Slots past the last row are hidden (None) when a frame is drawn and greyed out
          // (Disabled) when it is not.
          if (i >= itemMax) {
            if (Host.Settings.ListDrawsFrame) ddt = TextureButtonManager.ButtonState2.None;
            else ddt = TextureButtonManager.ButtonState2.Disabled;
          }
          if (!IsActive4 && Items.ColumnCount != i) ddt = TextureButtonManager.ButtonState2.Disabled;
        } else {
          ddt = TextureButtonManager.ButtonState2.Normal;
        }
        // Without a frame, slots past the last row are never drawn, whichever branch ran above.
        if (i >= itemMax && !Host.Settings.ListDrawsFrame) ddt = TextureButtonManager.ButtonState2.None;

        if (ddt != TextureButtonManager.ButtonState2.None) {
          if (IsActive4 || !Host.Settings.ListDrawsFrame) {
            // Buttons are Padding.Left wide, so rows stop at the bar's left edge when the bar is
            // visible. The draw handler gets the same rectangle, state and row index.
            Dimension odim = new Dimension(Bounds2.X, y, x, Items.Spacing);
            Host.Textures.DrawButton(BaseLayer, ddt, odim, tcol);
            Items.DrawHandler?.Invoke(this, in odim, ddt, i);
          }
        }
      }

      RenderPictureLayer();

      if (!Items.HasHeader) return;
      // The track is drawn with the control's state and the thumb always as Normal, using the
      // rectangles UpdateLayout2 stored.
      Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton12), minfo, Items.Padding.Top, Items.Padding.Bottom, Items.Padding.Right, Items.Padding.OuterLeft, tcol);
      Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton11), TextureButtonManager.ButtonState2.Normal, Items.Padding.OuterBottom, Items.Padding.InnerTop, Items.Padding.InnerLeft, Items.Padding.InnerBottom, tcol);
    }

    /// <summary>
    /// Draws the label of each visible row. Unlike DrawItems, the loop end is clamped to the row
    /// count, so empty slots get no text.
    /// </summary>
    private void DrawItemTexts()
    {
      int i, itemMin, itemMax;
      float startY, y, res1, res2, tpadX;
      MessageWindowManager.WindowLayout tSY = GetTextMetrics();
      if (Items.MinHeight <= 0)
      {
        Log2.Error(Label + ": NUM PER PAGE <= 0");
        return;
      }
      // The text width leaves ListPaddingX on both sides of the content width.
      res1 = Items.Padding.Left - tSY.ListPaddingX * 2f;
      res2 = Bounds2.H / Items.MinHeight;
      if (res2 <= 0) return;

      itemMin = (int) Items.Gap;
      itemMax = (int) Items.Gap + Items.MinHeight;
      itemMax++;
      if (itemMax > Items.MinWidth) itemMax = Items.MinWidth;
      if (itemMin < 0) itemMin = 0;
      // Checked after the range is set but before any text is drawn. With no rows there is nothing
      // to show.
      if (Items.MinWidth <= 0) return;
      float tpixout = Items.Gap - itemMin;
      ComputeSpanOut(out startY, out tpadX, tSY.ListPaddingX);
      if (Items.HasHeader) tpadX -= tSY.ListScrollBarWidth;
      bool cropped = Host.Renderer.IsCropActive();
      Dimension saved = default(Dimension);
      // A crop is already active, so its rectangle is narrowed to the text column for the loop and
      // restored exactly afterwards, which keeps text off the bar.
      if (cropped) {
        saved.CopyFrom(in ClipBounds);
        ClipBounds.X = Bounds2.X + tSY.ListPaddingX;
        ClipBounds.W = Items.Padding.Left - tSY.ListPaddingX - tSY.ListPaddingX;
        ApplyScissor();
      }
      TextRenderer frame = null;
      if (Items.Palette != null) frame = GetFrame();
      for (i = itemMin; i < itemMax; i++) {
        y = (i - itemMin - tpixout) * res2 + Bounds2.Y;

        // A per-row palette sets each row's font tint. The tint is cleared after the loop so later
        // text is not affected.
        if (Items.Palette != null) SetFontTint(frame, Items.Palette[i]);

        LocalizedText tw = null;
        // Text sources, tried in order: the Scroll callback, the Align callback, the Items array,
        // the Labels array, then the language table when IsSorted is set and TextTableId is not
        // negative.
        if (Items.Scroll != null) tw = Items.Scroll(i, this);
        else if (Items.Align != null) tw = new LocalizedText(Items.Align(i, this));
        else if (Items.Items != null && i < Items.Items.Length) tw = Items.Items[i];
        else if (Items.Labels != null && i < Items.Labels.Length) tw = new LocalizedText(Items.Labels[i]);
        else if (Items.IsSorted && TextTableId >= 0) tw = LanguageManager.FetchTokenSubText(TextTableId, i);

        if (tw != null) {
          // Text longer than Columns keys is cut to its first Columns characters. A Columns value
          // of 0 or less turns this off.
          if (Items.Columns > 0 && LocalizedTextExtensions.GetKeyLength(tw) > Items.Columns)
          {
            tw = new LocalizedText(tw.GetKey().Substring(0, Items.Columns));
          }
          Host.DrawTextTop(FontId, Alignment, tSY.ListPaddingX, startY, y, res1, res2, null, tw, Controller.IsFocused, true, ClipText);
        }
      }
      if (Items.Palette != null) SetFontTint(frame, null);
      if (cropped) {
        ClipBounds.CopyFrom(in saved);
        ApplyScissor();
      }
    }

    /// <summary>
    /// Hit-tests the pointer against the control. Presses on the bar start a thumb drag or page by
    /// one page. Touch drags are ended here. Row selection happens when the call has eWasInside
    /// false and no drag is in progress.
    /// </summary>
    private void HandleMouse(sbyte type, bool eWasInside)
    {
      int t;
      float tfc = 0.0f;
      if (Host == null) { Log2.ReportNotSetup(null); return; }

      bool tulla = true;
      // tulla is true only when the pointer is inside the bounds and a positive row height can be
      // worked out. tfc is that row height.
      if (Host.MouseLocal.X < Bounds2.X || Host.MouseLocal.X > Bounds2.X + Bounds2.W || Host.MouseLocal.Y < Bounds2.Y || Host.MouseLocal.Y > Bounds2.Y + Bounds2.H) tulla = false;
      if (Items.MinHeight <= 0) tulla = false;
      if (tulla) {
        tfc = Bounds2.H / Items.MinHeight;
        if (tfc <= 0) tulla = false;
      }

      // The pointer is over the bar, since the bar starts at x = Padding.Top. Bar actions need
      // type 0 and eWasInside true. Any other combination only resets the drag.
      if (tulla && Items.HasHeader && Host.MouseLocal.X >= Items.Padding.Top) {
        if (type != 0 || !eWasInside) {
          DragState = 0;
          if (Host != null & eWasInside) Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
          return;
        }
        if (Host.MouseLocal.Y >= Items.Padding.InnerTop && Host.MouseLocal.Y <= Items.Padding.InnerRight) {
          // We are in the slider.
          float sp2pos = GetThumbTop();
          // Stores the grab point relative to the thumb centre. HandleDrag subtracts it to get the
          // centre back, so the thumb does not jump to the pointer.
          DragOffset = Host.MouseLocal.Y - sp2pos - Items.Padding.InnerBottom / 2f;

          // Touch devices use state 9 for thumb drags, so the release is not treated as a finger
          // drag or a tap. Other devices use 1.
          DragState = PlatformDetector.IsPhoneOrTablet() ? (sbyte) 9 : (sbyte) 1;

          if (Host != null & eWasInside) Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
          return;
        }

        // Otherwise go back or forward by one page.
        if (Host.MouseLocal.Y < Items.Padding.InnerTop) {
          // Pressing above or below the thumb pages by one page, then the offset is clamped and
          // the geometry rebuilt.
          Items.Gap -= Items.MinHeight;
          ClampScroll();
        }
        else {
          Items.Gap += Items.MinHeight;
          ClampScroll();
        }

        if (Host != null & eWasInside) Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
        UpdateLayout2();
        return;
      }

      if (!tulla) {
        if (type != 0 || !eWasInside) {
          // UpdateVelocity only acts while DragState is 4, so it has to run before the state is
          // reset here, or a fling would lose its speed.
          if (PlatformDetector.IsPhoneOrTablet()) UpdateVelocity();
          DragState = 0;
          return;
        }
      }
      if (PlatformDetector.IsPhoneOrTablet()) {
        if (eWasInside) {
          // On touch, a press inside starts a possible drag (state 2). HandleDrag later moves it
          // to 3 and then 4.
          if (DragState == 0) DragState = 2;
          return;
        }

        // Releasing a touch thumb drag or a real finger drag ends it without selecting a row. A
        // finger drag also records its final velocity for ApplyInertia.
        if (DragState == 9) {
          DragState = 0;
          return;
        }
        if (DragState >= 4) {
          UpdateVelocity();
          DragState = 0;
          return;
        }
      }

      if (!eWasInside) {
        // A release selects a row only if the pointer never moved into a real drag: touch at state
        // 3 or below, or no drag on other devices.
        if ((PlatformDetector.IsPhoneOrTablet() && DragState <= 3) || (!PlatformDetector.IsPhoneOrTablet() && DragState == 0)) {
          if (tfc > 0) {
            DragState = 0;
            // Row under the pointer: Gap plus the offset divided by the row height, truncated.
            // Example: Gap 2.5, 45 px down, 20 px rows: 2.5 + 2.25 = 4.75, so row 4.
            t = (int) (Items.Gap + (Host.MouseLocal.Y - Bounds2.Y) / tfc);
            if (t >= Items.MinWidth) return;
            if (t < 0) return;
            int im2 = Items.ColumnCount;
            Select(t, 1, 1);
            if (Host != null) {
              if (Items.ColumnCount != im2) Host.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
            }
            return;
          }
        }
      }

      DragState = 0;
    }

    private bool MoveSelection(sbyte mb)
    {
      // Rebuilds the layout, saves state and selects the current row again with mode 2. A redraw
      // is asked for only if the selection changed. Always returns true.
      UpdateLayout2();
      SaveEntry(1);
      int before = Items.ColumnCount;
      Select(Items.ColumnCount, 2, 2);
      if (!ValidateState(1)) return true;
      if (Host != null && Items.ColumnCount != before) Host.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
      return true;
    }

    /// <summary>
    /// Called while the pointer moves. Returns false when the control is not a list or nothing is
    /// being dragged.
    /// </summary>
    private bool HandleDrag()
    {
      float rmouseY = Host.MouseLocal.Y;

      if (Kind != ControlKind.List) return false;

      // A thumb drag is cancelled if the bar went away, for example because the row count shrank.
      if (DragState == 1 && !Items.HasHeader) {
        DragState = 0;
        return true;
      }

      if (PlatformDetector.IsPhoneOrTablet()) {
        if (DragState == 2) {
          // State 2 records the start y as the current and previous velocity samples, the sample
          // times and the starting Gap (in Angle), and resets the fling velocity (Radius).
          Items.Scale = rmouseY;
          Items.Weight = rmouseY;
          Items.Rate = rmouseY;
          Items.StartTime = Host.Host.GameTime;
          Items.EndTime = Host.Host.GameTime;
          Items.Angle = Items.Gap;
          Items.Radius = 0f;
          UpdateLayout2();
          DragState = 3;
          return true;
        }
        if (DragState == 3) {
          // The pointer must move more than 3 pixels before a touch counts as a drag. Until then,
          // a release still selects a row.
          if (MathUtil.Abs(rmouseY - Items.Scale) > 3f)
            DragState = 4;
          return true;
        }
        if (DragState == 4) {
          if (Bounds2.H <= 0) return true;    // Block divide-by-0.
          // Moves the content with the finger: pixels are changed into rows. Example: 200 px high,
          // 10 rows per page, finger 40 px up: delta = +2 rows.
          float delta = -(rmouseY - Items.Scale) / Bounds2.H;
          delta *= Items.MinHeight;
          Items.Gap = Items.Angle + delta;

          // During a drag, Gap may pass either end by up to MaxOverscroll rows. ApplyInertia later
          // pulls it back.
          int tml = Items.MinWidth - Items.MinHeight + MaxOverscroll;
          if (Items.Gap >= tml) Items.Gap = tml - 1f;
          if (Items.Gap < -MaxOverscroll) Items.Gap = -MaxOverscroll;
          UpdateLayout2();

          // Every MinDragTime a new sample is taken: the last y moves to Rate, the current y to
          // Weight and the times shift, so UpdateVelocity can use the latest interval.
          if (Host.Host.GameTime - Items.StartTime > MinDragTime && rmouseY != Items.Weight) {
            Items.Rate = Items.Weight;
            Items.Weight = rmouseY;
            Items.EndTime = Items.StartTime;
            Items.StartTime = Host.Host.GameTime;
          }
          return true;
        }
      }

      if (DragState == 0) return false;
      // Removing DragOffset gives the thumb centre y, which is what GetPageFromY expects. Touch
      // state 9 also reaches here.
      rmouseY -= DragOffset;
      Items.Gap = GetPageFromY(rmouseY);
      UpdateLayout2();
      return true;
    }

    /// <summary>
    /// Adds the speed of the last sampled interval to Radius, in pixels per time unit. Example: 30
    /// px over 0.1 adds 300. It only acts during a touch drag in state 4.
    /// </summary>
    private void UpdateVelocity()
    {
      if (!PlatformDetector.IsPhoneOrTablet()) return;
      if (DragState != 4) return;

      if (Host.Host.GameTime - Items.StartTime > MinDragTime && Host.MouseLocal.Y != Items.Weight) {
        Items.Rate = Items.Weight;
        Items.Weight = Host.MouseLocal.Y;
        Items.EndTime = Items.StartTime;
        Items.StartTime = Host.Host.GameTime;
      }

      float tspeed = Items.Weight - Items.Rate;
      float estTime = (float) (Items.StartTime - Items.EndTime);
      if (estTime > 0 && tspeed != 0) {
        Items.Radius += tspeed / estTime;
      }
    }

    /// <summary>
    /// Runs each fixed step on touch devices. It moves Gap by the fling velocity and slows it down,
    /// and once no drag is active it eases any overscroll back into range. Always returns false.
    /// </summary>
    private bool ApplyInertia()
    {
      if (!PlatformDetector.IsPhoneOrTablet()) return false;
      if (Bounds2.H <= 0) return false;
      // Takes a velocity sample if one is due, the same as HandleDrag does.
      if (DragState == 4 && Host.Host.GameTime - Items.StartTime > MinDragTime) {
        Items.Rate = Items.Weight;
        Items.Weight = Host.MouseLocal.Y;
        Items.EndTime = Items.StartTime;
        Items.StartTime = Host.Host.GameTime;
      }
      if (Items.Radius != 0) {
        // Velocity in pixels becomes rows for this step. Example: Radius 300, step 0.01, 10 rows
        // per page, 200 px: 3 px, which is 0.15 rows. Positive velocity (finger moving down)
        // lowers Gap.
        float pixToMove = Items.Radius * Host.Host.FixedStepSeconds;
        pixToMove *= Items.MinHeight;
        pixToMove /= (float) Bounds2.H;
        pixToMove *= 1;
        Items.Gap -= pixToMove;
        // Reaching the overscroll limit stops the fling at once.
        if (Items.Gap > Items.MinWidth - Items.MinHeight + MaxOverscroll) {
          Items.Gap = Items.MinWidth - Items.MinHeight + MaxOverscroll;
          Items.Radius = 0.0f;
        }
        if (Items.Gap < -MaxOverscroll) {
          Items.Gap = -MaxOverscroll;
          Items.Radius = 0;
        }
        UpdateLayout2();
        if (Items.Radius > 0) {
          // Velocity decays by a factor of (1 - 2*step) each step. The sign check sets it to
          // exactly zero once it would cross zero.
          Items.Radius -= Items.Radius * 2 * Host.Host.FixedStepSeconds;
          if (Items.Radius <= 0) Items.Radius = 0;
        } else {
          Items.Radius -= Items.Radius * 2 * Host.Host.FixedStepSeconds;
          if (Items.Radius >= 0) Items.Radius = 0;
        }
      }
      if (DragState == 0) {
        // See if we should move up or down.
        if (Items.Gap < 0) {
          // The pull-back speed grows with the overshoot. The +1 keeps it from fading to nothing
          // near the limit, and the value is snapped to the limit so it never goes past it.
          Items.Gap += (-Items.Gap + 1) * ScrollRestSpeed * Host.Host.FixedStepSeconds;
          if (Items.Gap > 0) Items.Gap = 0;
        }
        int maxY = Items.MinWidth - Items.MinHeight;
        if (maxY < 0) maxY = 0;
        if (Items.Gap > maxY) {
          // Move down; limit is maxY.
          Items.Gap -= (Items.Gap - maxY + 1) * ScrollRestSpeed * Host.Host.FixedStepSeconds;
          if (Items.Gap < maxY) Items.Gap = maxY;
        }
      }
      return false;
    }

    /// <summary>
    /// Arrows move the selection by one row, Page keys by one page, and Enter confirms the current
    /// row. Any other key does a type-ahead search. Returns false when the key was not used or
    /// validation failed.
    /// </summary>
    private bool HandleKey4(VirtualKey key)
    {
      SaveEntry(1);
      int bwy = Items.ColumnCount;
      switch (key) {
        case VirtualKey.ArrowUp:
          if (Items.ColumnCount > 0) Select(Items.ColumnCount - 1, 1, 2);
          break;
        case VirtualKey.ArrowDown:
          // Moves down only while the selection is not already on the last row.
          if (Items.ColumnCount < Items.MinWidth - 1) Select(Items.ColumnCount + 1, 1, 2);
          break;
        case VirtualKey.PageUp:
          if (Items.ColumnCount > 0) Select(Items.ColumnCount - Items.MinHeight, 1, 2);
          break;
        case VirtualKey.PageDown:
          if (Items.ColumnCount < Items.MinWidth - 1) Select(Items.ColumnCount + Items.MinHeight, 1, 2);
          break;
        case VirtualKey.Enter:
          Select(Items.ColumnCount, 2, 0);
          break;
        default:
          // Search!
          if (!Items.IsVisible) {

            int curIndex = GetSelectedIndex();
            int resu = -1;
            // Searches down
            for (int i = curIndex + 1; i < Items.MinWidth; i++) {
              string tst = GetText2(i);
              // Compares the first character of each row's text, in upper case, with the key's
              // numeric value.
              if (StringExtensions.IsNotNullOrEmpty(tst) && tst.ToUpper()[0] == (ushort) key) {
                resu = i;
                // Setting the index to the loop bound ends the scan at the first match.
                i = Items.MinWidth;
              }
            }
            // Searches from the start up to the current item (if not found).
            if (resu < 1) {
              // The wrap-around scan covers rows before the current index, so a match below the
              // selection is preferred and the current row is never matched again.
              for (int i = 0; i < curIndex; i++) {
                string tst = GetText2(i);
                if (StringExtensions.IsNotNullOrEmpty(tst) && tst.ToUpper()[0] == (ushort) key) {
                  resu = i;
                  i = curIndex;
                }
              }
            }
            // A match is selected and centred. With no match, or when search is off because
            // IsVisible is set, the key is reported as not handled.
            if (resu >= 0) {
              Select(resu, 1, 0);
              if (!ValidateState(1)) return true;
              CenterOnSelection();
              break;
            }
          }
          return false;
      }
      if (!ValidateState(1)) return false;
      if (Host != null && Items.ColumnCount != bwy) Host.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
      return true;
    }

    /// <summary>
    /// Scrolls by mv rows, so positive mv moves toward the first row. The offset is clamped, and a
    /// refresh is asked for only when the whole row at the top changes. Always returns true.
    /// </summary>
    private bool Scroll(float mv)
    {
      int ics = (int) Items.Gap;
      Items.Gap -= mv;
      ClampScroll();
      if ((int) Items.Gap != ics) Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
      UpdateLayout2();
      return true;
    }

    /// <summary>
    /// Handles input in two modes. While this control is highlighted, events open the list or,
    /// under capture, move the active row, confirm it or end the capture. Otherwise events are
    /// mapped onto HandleKey4 keys. Returns true when the event kind was used.
    /// </summary>
    private bool HandleInput5(MessageWindowManager.InputEvent theE)
    {
      if (Host.GetHighlightedControl() == this) {
        if (!Host.IsCaptureActive()) {
          if (theE.Kind == default(MessageWindowManager.InputKind)) {
            // With no capture yet, releasing the default kind opens the list, but only if it has
            // rows.
            if (!theE.Pressed && Items.MinWidth > 0) Open(true);
            return true;
          }
        } else {
          switch (theE.Kind) {
            case MessageWindowManager.InputKind.Escape:
              // Under capture, Escape and Back move the active row up or down by one, and Scroll
              // and Zoom by one page, all on press.
              if (theE.Pressed) SelectBy(-1);
              return true;
            case MessageWindowManager.InputKind.Back:
              if (theE.Pressed) SelectBy(1);
              return true;
            case MessageWindowManager.InputKind.Scroll:
              if (theE.Pressed) SelectBy(-Items.MinHeight);
              return true;
            case MessageWindowManager.InputKind.Zoom:
              if (theE.Pressed) SelectBy(Items.MinHeight);
              return true;
            case MessageWindowManager.InputKind.None:
              // On release, makes the active row the selection if it differs.
              if (!theE.Pressed && GetSelectedIndex() != Host.ActiveButtonFrame) Select(Host.ActiveButtonFrame, 1, 0);
              return true;

            case MessageWindowManager.InputKind.DragEnd:
              if (!theE.Pressed) {
                Host.ReleaseCapture(true);
                // The capture is released first. Then the event is passed to Controller only when
                // IsPressed is set.
                if (Items.IsPressed) Controller.HandleMessage(theE);
              }
              return true;
          }
        }

        return false;
      }

      switch (theE.Kind) {
        case MessageWindowManager.InputKind.None:
          if (theE.Pressed) HandleKey4(VirtualKey.ArrowDown);
          return true;

        case MessageWindowManager.InputKind.Tap:
        case MessageWindowManager.InputKind.DragStart:
          if (theE.Pressed) HandleKey4(VirtualKey.ArrowUp);
          return true;

        case MessageWindowManager.InputKind.Wheel:
        case MessageWindowManager.InputKind.Hover:
        case MessageWindowManager.InputKind.PageUp:
        case MessageWindowManager.InputKind.PageDown:
          if (theE.Pressed) {
            if (theE.Kind == MessageWindowManager.InputKind.Wheel) HandleKey4(VirtualKey.ArrowUp);
            if (theE.Kind == MessageWindowManager.InputKind.Hover) HandleKey4(VirtualKey.ArrowDown);
            if (theE.Kind == MessageWindowManager.InputKind.PageUp) HandleKey4(VirtualKey.PageUp);
            if (theE.Kind == MessageWindowManager.InputKind.PageDown) HandleKey4(VirtualKey.PageDown);
          }
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Sets the two flags. IsPressed is what CanSelect reports and what Capture and HandleInput5
    /// check.
    /// </summary>
    public void SetFlags(bool onChange = true, bool closeOnChange = true)
    {
      Items.IsPressed = onChange;
      Items.IsSelected = closeOnChange;
    }

    public bool CanSelect()
    {
      return Items.IsPressed;
    }

    /// <summary>
    /// Takes the host's capture for this control. The first time after a Release(true), it picks
    /// the starting active row: the selection if there is one, otherwise the middle index if above
    /// 0, otherwise 0. SelectBy(0) then clamps it and moves the highlight frame.
    /// </summary>
    public void Open(bool setViewAtItem)
    {
      Host.CaptureHighlighted(setViewAtItem);

      if (!Items.IsHighlighted) {
        if (GetSelectedIndex() >= 0)
        {
          // The selected row is scrolled into view before it becomes the active row.
          ScrollIntoView(null);
          Host.ActiveButtonFrame = GetSelectedIndex();
        }
        else if (GetMiddleIndex() > 0) {
          Host.ActiveButtonFrame = GetMiddleIndex();
        }
        else Host.ActiveButtonFrame = 0;
        Items.IsHighlighted = true;
      }

      SelectBy(0);
    }

    /// <summary>
    /// Moves the active row by af, clamps it to the valid rows, and scrolls just enough to show it.
    /// Example: 10 rows per page, active row 25, visible end 20: scroll to 16, which shows rows 16
    /// to 25. Nothing happens when there are no rows.
    /// </summary>
    private void SelectBy(int af = 0)
    {
      if (Items.MinWidth <= 0) return;
      if (af != 0) Host.ActiveButtonFrame += af;
      if (Host.ActiveButtonFrame < 0) Host.ActiveButtonFrame = 0;
      else if (Host.ActiveButtonFrame >= Items.MinWidth) Host.ActiveButtonFrame = Items.MinWidth - 1;

      int st, ed;        // Start, end.
      if (GetVisibleRange(out st, out ed)) {
        if (st > Host.ActiveButtonFrame) SetScroll(Host.ActiveButtonFrame);
        else if (Host.ActiveButtonFrame >= ed) SetScroll(Host.ActiveButtonFrame - Items.MinHeight + 1);
      }

      // The highlight frame moves to the row's rectangle. It stays put if no rectangle is returned
      // for the row.
      Dimension? dim = GetItemBounds(Host.ActiveButtonFrame);
      if (!dim.HasValue) return;

      Host.ActiveFrame = dim.Value;
      Host.SetActiveFrame(ref Host.ActiveFrame, 3f, 1f);
    }

    /// <summary>
    /// Returns the active row under capture. Returns null when there is no capture, and logs and
    /// returns null when another control holds it or the index is out of range.
    /// </summary>
    public int? TryGetSelectedIndex()
    {
      if (!Host.IsCaptureActive()) return null;

      if (Host.GetHighlightedControl() != this) {
        Log2.Error("We are not captured.");
        return null;
      }
      if (Host.ActiveButtonFrame < 0 || Host.ActiveButtonFrame >= Items.MinWidth) {
        Log2.Error("Bad item: " + Host.ActiveButtonFrame.ToString());
        return null;
      }

      return Host.ActiveButtonFrame;
    }

    // Gets the active index, or the selected index when not captured.
    public int GetSelectedIndex2()
    {
      int? res = TryGetSelectedIndex();
      if (res.HasValue) return res.Value;
      return Items.ColumnCount;
    }

    /// <summary>
    /// Capture is released only if this control holds it. clearMyself makes the next Open pick its
    /// starting row again.
    /// </summary>
    public void Release(bool clearMyself)
    {
      if (Host.GetHighlightedControl() == this)
        Host.ReleaseCapture(false);

      if (clearMyself) Items.IsHighlighted = false;
    }

    private bool IsScrollBlocked(float ypos)
    {
      return false;
    }

    /// <summary>
    /// Starts capture during a host drag when the control allows selection and has rows.
    /// </summary>
    private void Capture()
    {
      if (Items.IsPressed && Host.IsDragging2() && Items.MinWidth > 0) {
        Host.SetHighlightedControl(this, default(int?));
        Open(false);
      }
    }

    private void ResetDragState()
    {
      DragState = 0;
    }

    private void ClearMarks()
    {
      // The palette is emptied before its reference is dropped.
      Items.RowFlags = null;
      if (Items.Palette != null) {
        Items.Palette.Clear();
        Items.Palette = null;
      }
    }

    private void ResetPicture()
    {
      Picture = new CaretState();
    }

    /// <summary>
    /// Attaches a texture. A texture that is not loaded only gets a warning and is still attached.
    /// Kind 4 + modN lets RenderPictureLayer use modN as the blend mode. Brush is cleared so the
    /// texture path is used.
    /// </summary>
    public void SetImage(ManagedTexture texture, sbyte modN = 0)
    {
      if (texture == null) {
        Log2.Error("No texture");
        ResetPicture();
        return;
      }
      if (!texture.HasTexture()) Log2.Error("Warning: texture is not loaded");
      Picture.Kind = (sbyte) (4 + modN);
      Picture.Shape = texture;
      Picture.Brush = null;
      Picture.IsFilled = false;
      Picture.ClipsContent = false;
      ApplyPictureLayout();
    }

    private void SetPictureMode(sbyte modN)
    {
      // Only Kind 3 or more has a blend selector to change, which rules out sprites (Kind 2).
      if (Picture.Kind < 3) { Log2.Error("No picture attached."); return; }
      Picture.Kind = (sbyte) (4 + modN);
    }

    public void SetPictureAlpha(float alpha)
    {
      Picture.Opacity = alpha;
    }

    public void SetTexCoords(in TexCoords tcs)
    {
      // UVs apply only to a loaded texture. Setting IsFilled makes RenderPictureLayer draw with
      // these coordinates.
      if (Picture.Shape == null || !Picture.Shape.HasTexture()) { Log2.Error("Texture Not Ok"); return; }
      Picture.IsFilled = true;
      Picture.UVs.CopyFrom(in tcs);
    }

    /// <summary>
    /// Attaches an animated picture and clears the texture. ptM decides whether RenderSprite
    /// advances its animation, and theTp is the amount passed to UpdateAnimation on each call.
    /// Returns false and resets the picture when given null.
    /// </summary>
    public bool SetSprite(PictureManager mov, bool ptM, float theTp = 1.0f)
    {
      if (mov == null) { Log2.Error("No picture"); ResetPicture(); return false; }

      Picture.Kind = 2;
      Picture.Brush = mov;
      Picture.IsRounded = ptM;
      Picture.Thickness = theTp;
      Picture.Shape = null;
      Picture.IsFilled = false;
      Picture.ClipsContent = false;
      return true;
    }

    /// <summary>
    /// The four values are percentages of the control's width or height, taken off each side.
    /// Example: 10 on a 200x100 control gives a 160x80 area. This mode takes precedence over
    /// SetPictureBounds.
    /// </summary>
    public void SetPadding(float left, float top, float right, float bottom)
    {
      Picture.IsTiled = true;
      Picture.Corners[0] = left;
      Picture.Corners[1] = top;
      Picture.Corners[2] = right;
      Picture.Corners[3] = bottom;
      ApplyPictureLayout();
    }

    public void SetPaddingXY(float x, float y)
    {
      SetPadding(x, y, x, y);
    }

    public void SetPaddingAll(float pad)
    {
      SetPadding(pad, pad, pad, pad);
    }

    /// <summary>
    /// x and y are the picture centre as percentages of the control size. width and height are in
    /// pixels. Example: (50, 50, 40, 20) on 200x100 at the origin gives (80, 40, 40, 20).
    /// </summary>
    public void SetPictureBounds(float x, float y, float width, float height)
    {
      Picture.IsMirrored = true;
      Picture.Area = new Dimension(x, y, width, height);
      ApplyPictureLayout();
    }

    /// <summary>
    /// Works out Picture.Bounds from the control rectangle using padding mode, centre mode or the
    /// full control. ClipsContent is set when the result sticks out of the control, and
    /// RenderPictureLayer then turns off the crop while drawing.
    /// </summary>
    internal void ApplyPictureLayout()
    {
      if (Picture.Kind == 0) return;

      if (Picture.IsTiled) {
        float left = Picture.Corners[0] * Bounds2.W / 100f;
        float top = Picture.Corners[1] * Bounds2.H / 100f;
        float right = Picture.Corners[2] * Bounds2.W / 100f;
        float bottom = Picture.Corners[3] * Bounds2.H / 100f;

        Picture.Bounds = new Dimension(Bounds2.X + left, Bounds2.Y + top, Bounds2.W - left - right, Bounds2.H - top - bottom);
      } else if (Picture.IsMirrored) {
        float x = Picture.Area.X * Bounds2.W / 100f;
        float y = Picture.Area.Y * Bounds2.H / 100f;

        x -= Picture.Area.W / 2f;
        y -= Picture.Area.H / 2f;

        Picture.Bounds = new Dimension(Bounds2.X + x, Bounds2.Y + y, Picture.Area.W, Picture.Area.H);
      } else
        Picture.Bounds = Bounds2;

      if (Picture.Bounds.X < Bounds2.X || Picture.Bounds.Right > Bounds2.Right || Picture.Bounds.Y < Bounds2.Y || Picture.Bounds.Bottom > Bounds2.Bottom)
        Picture.ClipsContent = true;
      else
        Picture.ClipsContent = false;
    }

    public void ClearImage()
    {
      ResetPicture();
    }

    private bool HasPicture()
    {
      return Picture.Kind > 0;
    }

    private bool RenderSprite()
    {
      // Only sprites with IsRounded set advance their animation.
      if (Picture.Kind == 0) return false;
      if (Picture.Brush == null || !Picture.IsRounded) return false;
      Picture.Brush.UpdateAnimation(Picture.Thickness);
      return true;
    }

    // Returns true if it was drawn, false if not.
    internal bool RenderPictureLayer()
    {
      // The picture is drawn in its own sprite batch with its own blend state. The steps are
      // undone in reverse order, and the caller's batch and crop are restored only if this method
      // ended or changed them.
      if (Picture.Kind == 0) return false;
      bool cropChanged = false;
      if (Picture.Brush != null) {
        if (Picture.ClipsContent)
          cropChanged = Host2.SceneRenderer.TryDisableCrop();
        bool batchEnded = Host.Renderer.TryEndSpriteBatch();
        Host.Renderer.SwapBlendState(true);

        Picture.Brush.SetDrawArea(in Picture.Bounds);
        // Alpha combines the background tint's alpha and the picture opacity, whichever of them
        // apply.
        if (HasBackground && Picture.Opacity != 1.0f)
          Picture.Brush.DrawAllSetsScaled(Tint.A * Picture.Opacity);
        else if (HasBackground) Picture.Brush.DrawAllSetsScaled(Tint.A);
        else if (Picture.Opacity != 1.0f)
          Picture.Brush.DrawAllSetsScaled(Picture.Opacity);
        else
          Picture.Brush.DrawAllSets();

        Host.Renderer.SwapBlendState(false);
        if (batchEnded) Host.Renderer.BeginSpriteBatch(false);
        if (cropChanged) Host2.SceneRenderer.EnableCrop();
        return true;
      }

      if (Picture.Shape == null) return false;

      if (Picture.ClipsContent)
        cropChanged = Host2.SceneRenderer.TryDisableCrop();
      bool ended = Host.Renderer.TryEndSpriteBatch();
      Host.Renderer.SwapBlendState(true);
      // Kind above 3 selects blend mode Kind - 4. Kind 3 or lower draws without blending.
      if (Picture.Kind >= 3) {
        if (Picture.Kind > 3) Host.Renderer.SetBlendMode((SpriteRenderer.BlendMode) (Picture.Kind - 4));
        else Host.Renderer.DisableBlend();
      } else
        Host.Renderer.DisableBlend();
      // A background tint keeps its colour with alpha times opacity. Without one, the texture is
      // drawn white with only the opacity as alpha.
      if (HasBackground && Picture.Opacity != 1.0f)
        Picture.Shape.SetTintRgba(Tint.R, Tint.G, Tint.B, Tint.A * Picture.Opacity);
      else if (HasBackground) Picture.Shape.SetTint(in Tint);
      else if (Picture.Opacity != 1.0f)
        Picture.Shape.SetTintRgba(1.0f, 1.0f, 1.0f, Picture.Opacity);
      else
        Picture.Shape.SetTintRgba(1.0f, 1.0f, 1.0f, 1.0f);
      Picture.Shape.SetDimension(in Picture.Bounds);

      Host.Renderer.BeginSpriteBatch(false);
      if (Picture.IsFilled)
        Picture.Shape.DrawNoColor(in Picture.UVs, true);
      else
        Picture.Shape.Flush();
      Host.Renderer.EndSpriteBatch();
      Host.Renderer.SwapBlendState(false);

      if (ended) Host.Renderer.BeginSpriteBatch(false);
      if (cropChanged) Host2.SceneRenderer.EnableCrop();
      return true;
    }

    public bool IsActive2()
    {
      return true;
    }

    public void ClearStyle()
    {
      Style.NormalStyle = null;
      Style.FocusStyle = null;
      Style.DisabledStyle = null;
    }

    /// <summary>
    /// Restores the default paddings (0.5 and 1) and takes the colours from the host settings.
    /// </summary>
    public void ResetStyle()
    {
      Style.RightPadding = 1f;
      Style.LeftPadding = 0.5f;
      Style.BorderColour = Host.Settings.ListBorderColour;
      Style.TextColour = Host.Settings.ListTextColour;
      Style.SelectionColour = Host.Settings.ListSelectionColour;
    }

    // The colours may be null.
    public void SetStyleColours(ColourRGBA? col1, ColourRGBA? col2, ColourRGBA? col3)
    {
      // Only non-null colours overwrite the current ones, and the rings are redrawn afterwards.
      if (col1.HasValue) Style.BorderColour = col1.Value;
      if (col2.HasValue) Style.TextColour = col2.Value;
      if (col3.HasValue) Style.SelectionColour = col3.Value;
      DrawRings();
    }

    public void SetStyleLimits(float low, float high)
    {
      // A pair with high below low, high of zero or less, or a negative low is ignored without any
      // change. The defaults 0.5 and 1 pass these checks.
      if (high < low) return;
      if (high <= 0) return;
      if (low < 0) return;

      Style.LeftPadding = low;
      Style.RightPadding = high;
      DrawRings();
    }
  }
}
