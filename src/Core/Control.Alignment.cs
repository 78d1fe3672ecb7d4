/*
 * Builds and draws three elliptical ring meshes for a control, positions and sizes it against its
 * Controller or against sibling controls, manages its primary and secondary button textures, and
 * holds its editable text state. The rings are pie wedges written into three vertex buffers kept
 * on Style; DrawRings must fill those buffers before DrawRingMeshes draws them. Every placement
 * helper reads the bounds with GetBounds, changes one or two fields and hands them back to
 * SetBounds. Texture setters first reset and unload the state they replace, then load, and on a
 * load failure they fall back to having no custom texture. Text setters clamp the caret, apply the
 * length limit and set a filter mode, and the caret toggle is driven by game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Engine;
using App;
namespace Core
{
	public partial class Control
	{
		/// <summary>
		/// Fills one triangle per segment for each of three rings centred on Bounds2. The buffers
		/// are created on the first call and reused afterwards. Ring 0 goes into DisabledStyle in
		/// SelectionColour, ring 1 into NormalStyle in BorderColour, and ring 2 into FocusStyle in
		/// TextColour.
		/// </summary>
		public void DrawRings()
		{
			if (Style.NormalStyle == null)
			{
				Style.NormalStyle = new VertexBuffer(Host2, VertexBuffer.VertexKind.PositionColor, RingSegmentCount, null);
			}
			if (Style.FocusStyle == null)
			{
				Style.FocusStyle = new VertexBuffer(Host2, VertexBuffer.VertexKind.PositionColor, RingSegmentCount, null);
			}
			if (Style.DisabledStyle == null)
			{
				Style.DisabledStyle = new VertexBuffer(Host2, VertexBuffer.VertexKind.PositionColor, RingSegmentCount, null);
			}
			// With no layout, nothing is written and the buffers keep the triangles from the
			// previous call.
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			if (layout == null)
			{
				return;
			}
			for (int ring = 0; ring < 3; ring++)
			{
				float radiusX = 1f;
				float radiusY = 1f;
				// The radii are half the bounds, so a non-square control gives an ellipse, not a
				// circle.
				radiusX = (float)this.Bounds2.W / 2f;
				radiusY = (float)this.Bounds2.H / 2f;
				// The inset is a fraction of the full size taken off the half-size radius. For
				// example, W 200 with RingInset 0.1 gives radiusX = 100 - 20 = 80, and an inset of
				// 0.5 already collapses the ring.
				if (layout.RingInset > 0f)
				{
					radiusX -= (float)this.Bounds2.W * layout.RingInset;
					radiusY -= (float)this.Bounds2.H * layout.RingInset;
				}
				// Only rings 1 and 2 shrink further, so they share one radius and sit inside ring
				// 0.
				if (layout.RingInnerInset > 0f && ring > 0)
				{
					radiusX -= (float)this.Bounds2.W * layout.RingInnerInset;
					radiusY -= (float)this.Bounds2.H * layout.RingInnerInset;
				}
				// Large insets could drive a radius to zero or below, which would flip the ring
				// through the centre; the floor of 1 prevents that.
				if (radiusX < 1f)
				{
					radiusX = 1f;
				}
				if (radiusY < 1f)
				{
					radiusY = 1f;
				}
				for (int i = 0; i < RingSegmentCount; i++)
				{
					float fraction;
					// The fraction is how much of a full turn the ring covers. Rings 0 and 2 are
					// always complete.
					if (ring == 0)
					{
						fraction = 1f;
					}
					else if (ring == 1)
					{
						if (this.Style.RightPadding > 0f)
						{
							// For example, LeftPadding 30 and RightPadding 120 give 0.25, a
							// quarter turn. The ratio is not clamped, so a value above 1 wraps
							// past a full turn.
							fraction = this.Style.LeftPadding / this.Style.RightPadding;
						}
						else
						{
							// With a zero fraction the start and end angles match, so every
							// triangle in this ring is degenerate.
							fraction = 0f;
						}
					}
					else
					{
						fraction = 1f;
					}
					float startOffset = 0.25f;
					// Each triangle covers fraction/RingSegmentCount of a turn, offset by a quarter turn so all
					// rings start at the same point. Triangle i spans fraction*i/RingSegmentCount to
					// fraction*(i+1)/RingSegmentCount of a turn, plus 0.25.
					float angleStart = 6.2831855f * fraction * ((float)i + 0f) / RingSegmentCount + 6.2831855f * startOffset;
					float angleEnd = 6.2831855f * fraction * ((float)(i + 1) + 0f) / RingSegmentCount + 6.2831855f * startOffset;
					// The angles are negated before Sin and Cos. For triangle 0 the start angle is
					// a quarter turn, so startX = -radiusX and startY = 0, which puts the first
					// point level with the centre on its left.
					float endX = (float)System.Math.Sin((double)(-angleEnd)) * radiusX;
					float endY = (float)System.Math.Cos((double)(-angleEnd)) * radiusY;
					float startX = (float)System.Math.Sin((double)(-angleStart)) * radiusX;
					float startY = (float)System.Math.Cos((double)(-angleStart)) * radiusY;
					float x1 = 0f;
					float y1 = 0f;
					float x2 = 0f;
					float y2 = 0f;
					float x3 = 0f;
					float y3 = 0f;
					// The centre does not change across the loop, so every wedge shares the same
					// apex.
					float centreX = (float)this.Bounds2.X + (float)this.Bounds2.W / 2f;
					float centreY = (float)this.Bounds2.Y + (float)this.Bounds2.H / 2f;
					x1 = centreX + startX;
					y1 = centreY + startY;
					x2 = centreX + endX;
					y2 = centreY + endY;
					// The third vertex is the centre, which makes each triangle a pie wedge.
					// Together the wedges form a filled sector rather than an outline.
					x3 = centreX;
					y3 = centreY;
					// The chosen colour's alpha is multiplied by this value. It stays 1 unless the
					// control has a background, in which case Tint's alpha is used.
					float alpha = 1f;
					if (this.HasBackground)
					{
						alpha = this.Tint.A;
					}
					// Triangles are written only while the matching setting is on. DrawRingMeshes
					// checks the same three settings, so a buffer left stale while its setting is
					// off is not drawn.
					if (ring == 0)
					{
						if (this.Host.Settings.DrawRingBackground)
						{
							this.Style.DisabledStyle.AddTriangleCoordinates(i, x1, y1, 0f, x2, y2, 0f, x3, y3, 0f);
							ColourRGBA colour = new ColourRGBA(this.Style.SelectionColour.R, this.Style.SelectionColour.G, this.Style.SelectionColour.B, this.Style.SelectionColour.A * alpha);
							this.Style.DisabledStyle.SetTriangleColour(i, in colour);
						}
					}
					else if (ring == 1)
					{
						if (this.Host.Settings.DrawRingProgress)
						{
							this.Style.NormalStyle.AddTriangleCoordinates(i, x1, y1, 0f, x2, y2, 0f, x3, y3, 0f);
							ColourRGBA colour2 = new ColourRGBA(this.Style.BorderColour.R, this.Style.BorderColour.G, this.Style.BorderColour.B, this.Style.BorderColour.A * alpha);
							this.Style.NormalStyle.SetTriangleColour(i, in colour2);
						}
					}
					else if (this.Host.Settings.DrawRingHighlight)
					{
						this.Style.FocusStyle.AddTriangleCoordinates(i, x1, y1, 0f, x2, y2, 0f, x3, y3, 0f);
						ColourRGBA colour3 = new ColourRGBA(this.Style.TextColour.R, this.Style.TextColour.G, this.Style.TextColour.B, this.Style.TextColour.A * alpha);
						this.Style.FocusStyle.SetTriangleColour(i, in colour3);
					}
				}
			}
		}
		/// <summary>
		/// Draws the buffers that DrawRings filled, in the order background, highlight, progress.
		/// DrawRings must have run first, because the buffers are created there. A non-negative
		/// RingStartAngle is only reported; drawing still goes ahead.
		/// </summary>
		public void DrawRingMeshes(TextureButtonManager.ButtonState2 buttonState)
		{
			if (this.Host.Settings.RingStartAngle >= 0)
			{
				Log2.ReportNeedsUpdating(null);
			}
			if (this.Host.Settings.DrawRingBackground)
			{
				this.Style.DisabledStyle.Draw();
			}
			if (this.Host.Settings.DrawRingHighlight)
			{
				this.Style.FocusStyle.Draw();
			}
			if (this.Host.Settings.DrawRingProgress)
			{
				this.Style.NormalStyle.Draw();
			}
		}
		/// <summary>
		/// Sets the control's height to the layout's ButtonHeight scaled by the controller's Y
		/// scale. For example, 24 × 1.5 gives 36. Without Host or Controller, or without a layout,
		/// it only logs and leaves the size unchanged.
		/// </summary>
		public void FitWidthToPanel()
		{
			if (this.Host == null || this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			MessageWindowManager.WindowLayout layout = this.Host.GetSlot();
			if (layout == null)
			{
				Log2.ReportInternalError(null);
				return;
			}
			this.SetHeight(layout.ButtonHeight * this.Controller.GetScaleY());
		}
		/// <summary>
		/// Keeps the bottom edge fixed while the height changes. The bottom is read before the
		/// resize and restored after it. For example, top 100 and height 20 give bottom 120; a new
		/// height of 36 then moves the top to 84. The layout check runs here too, so a failure
		/// returns before any change.
		/// </summary>
		public void FitWidthAndHeight()
		{
			if (this.Host == null || this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			if (this.Host.GetSlot() == null)
			{
				Log2.ReportInternalError(null);
				return;
			}
			float bottom = this.GetBottom();
			this.FitWidthToPanel();
			this.MoveToBottom(bottom);
		}
		/// <summary>
		/// Resizes while keeping the vertical centre. For example, centre 110 with a new height of
		/// 36 gives a top of 92.
		/// </summary>
		public void SetHeight2(float height)
		{
			float centreY = this.GetCentreY();
			this.SetHeight(height);
			this.SetTop(centreY - this.GetHeight() / 2f);
		}
		public void AlignLeftToPanel()
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// Centres the control horizontally on the controller's centre X.
			this.SetLeftCentred(this.Controller.Bounds.CenterX);
		}
		public void AlignCentreToPanel()
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// Centres the control one quarter of the controller's width in from its left. For
			// example, Left 0 and W 400 put the centre at 100, so a control 80 wide gets X 60.
			this.SetLeftCentred(this.Controller.Bounds.Left + this.Controller.Bounds.W / 4f);
		}
		public void AlignRightToPanel()
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// Centres at three quarters of the width instead; with the same numbers the centre is
			// at 300 and X is 260.
			this.SetLeftCentred(this.Controller.Bounds.Left + this.Controller.Bounds.W * 3f / 4f);
		}
		/// <summary>
		/// Puts the right edge at the controller's width minus the offset, ignoring the
		/// controller's Left. For example, W 400, offset 10 and width 80 give X 310.
		/// </summary>
		public void SetRightOffset(float offset)
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			this.SetLeftFromRight((float)this.Controller.Bounds.W - offset);
		}
		/// <summary>
		/// The bottom edge is measured from the controller's height less its title bar offset. For
		/// example, H 300, title bar 20 and offset 10 give bottom 270.
		/// </summary>
		public void SetBottomOffset(float offset)
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			this.MoveToBottom((float)this.Controller.Bounds.H - this.Controller.GetTitleBarOffset() - offset);
		}
		/// <summary>
		/// Keeps X and stretches or shrinks the width so the right edge lands at the controller's
		/// width minus the offset.
		/// </summary>
		public void SetWidthFromRight(float offset)
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			this.SetRightEdge((float)this.Controller.Bounds.W - offset);
		}
		/// <summary>
		/// Keeps Y and changes the height so the bottom edge lands at the controller's height, less
		/// the title bar offset and the offset.
		/// </summary>
		public void SetHeightFromBottom(float offset)
		{
			if (this.Controller == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			this.SetHeightValue2((float)this.Controller.Bounds.H - this.Controller.GetTitleBarOffset() - offset);
		}
		/// <summary>
		/// Moves the top edge to value while holding the bottom. A value past the bottom gives a
		/// negative height, because nothing checks it.
		/// </summary>
		public void SetBottomEdge2(float value)
		{
			Dimension dimension = this.GetBounds();
			float bottom = dimension.Bottom;
			dimension.Y = value;
			dimension.H = bottom - dimension.Y;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Treats value as the new bottom edge and keeps Y, so the height becomes value - Y.
		/// </summary>
		public void SetHeightValue2(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.H = value - dimension.Y;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Treats value as the new right edge and keeps X, so only the width changes.
		/// </summary>
		public void SetRightEdge(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.W = value - dimension.X;
			this.SetBounds(dimension);
		}
		public void SetLeftEdge(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.X = value;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Moves the control so its right edge is at value, keeping the width.
		/// </summary>
		public void SetLeftFromRight(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.X = value - dimension.W;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Moves the control so its horizontal centre is at value, keeping the width.
		/// </summary>
		public void SetLeftCentred(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.X = value - dimension.W / 2f;
			this.SetBounds(dimension);
		}
		public void SetTopEdge(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.Y = value;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Moves the control so its bottom edge is at value, keeping the height.
		/// </summary>
		public void MoveToBottom(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.Y = value - dimension.H;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Moves the control so its vertical centre is at value, keeping the height.
		/// </summary>
		public void SetTopCentred(float value)
		{
			Dimension dimension = this.GetBounds();
			dimension.Y = value - dimension.H / 2f;
			this.SetBounds(dimension);
		}
		/// <summary>
		/// Puts this control's right edge offset units to the left of the other control's left
		/// edge.
		/// </summary>
		public void AlignRightTo(Control other, float offset)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetLeftFromRight(other.GetLeft() - offset);
		}
		/// <summary>
		/// Puts this control's left edge offset units to the right of the other control's right
		/// edge.
		/// </summary>
		public void AlignLeftTo(Control other, float offset)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetLeftEdge(other.GetRight() + offset);
		}
		/// <summary>
		/// Puts this control's top offset units below the other control's bottom.
		/// </summary>
		public void AlignTopTo(Control other, float offset)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetTopEdge(other.GetBottom() + offset);
		}
		/// <summary>
		/// Aligns the right edge to the controller's right bound less the offset. Unlike
		/// SetRightOffset, this uses the controller's Right from GetBounds.
		/// </summary>
		public void SetLeftFromOtherRight(float offset)
		{
			this.SetLeftFromRight(this.Controller.GetBounds().Right - offset);
		}
		/// <summary>
		/// Sets this left edge to the other control's left plus the offset, which lines up the left
		/// edges.
		/// </summary>
		public void PlaceRightOf(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetLeftEdge(other.GetBounds().Left + offset);
		}
		/// <summary>
		/// Lines up the right edges, keeping this control's width.
		/// </summary>
		public void PlaceLeftOf(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetLeftFromRight(other.GetBounds().Right + offset);
		}
		/// <summary>
		/// Lines up the tops, keeping this control's height.
		/// </summary>
		public void PlaceAbove(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetTopEdge(other.GetBounds().Y + offset);
		}
		/// <summary>
		/// Lines up the bottoms, keeping this control's height.
		/// </summary>
		public void PlaceBelow(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.MoveToBottom(other.GetBounds().Bottom + offset);
		}
		/// <summary>
		/// Lines up the vertical centres.
		/// </summary>
		public void PlaceBelowTop(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetTopCentred(other.GetBounds().CenterY + offset);
		}
		/// <summary>
		/// Only the width changes: it becomes the other control's width plus the offset.
		/// </summary>
		public void PlaceOver(Control other, float offset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetWidth(other.GetWidth() + offset);
		}
		/// <summary>
		/// Copies the other control's horizontal span, with separate adjustments for the left edge
		/// and the width.
		/// </summary>
		public void AlignWithOffsets(Control other, float offset = 0f, float widthOffset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetLeft(other.GetLeft() + offset);
			this.SetWidth(other.GetWidth() + widthOffset);
		}
		/// <summary>
		/// Copies the other control's vertical span, with separate adjustments for the top and the
		/// height.
		/// </summary>
		public void AlignWithSize(Control other, float offset = 0f, float heightOffset = 0f)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetTop(other.GetTop() + offset);
			this.SetHeight(other.GetHeight() + heightOffset);
		}
		/// <summary>
		/// Keeps X and moves the right edge to the other control's right less the offset, so the
		/// width changes.
		/// </summary>
		public void AlignBottomTo(Control other, float offset)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetRightEdge(other.GetBounds().Right - offset);
		}
		/// <summary>
		/// Keeps X and moves the right edge to the other control's left plus the offset, so the
		/// width changes.
		/// </summary>
		public void AlignTopLeftTo(Control other, float offset)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			this.SetRightEdge(other.GetBounds().X + offset);
		}
		/// <summary>
		/// Returns the vertical gap between the two controls, whichever one is above. For example,
		/// other bottom 100 and this top 110 give 10. Touching edges give 0. Overlapping controls
		/// also give 0 but log an error, so 0 alone does not tell the two cases apart.
		/// </summary>
		public float GapToButton(Control other)
		{
			if (other == null)
			{
				Log2.ReportIncorrectParameters(null);
				return 0f;
			}
			if (other.GetBottom() <= this.GetTop())
			{
				return this.GetTop() - other.GetBottom();
			}
			if (this.GetBottom() <= other.GetTop())
			{
				return other.GetTop() - this.GetBottom();
			}
			Log2.Error("Buttons overlap (" + this.Label + ", " + other.Label + ").");
			return 0f;
		}
		/// <summary>
		/// Shares a row's total width among its buttons in proportion to each one's measured text
		/// width, keeping every gap between neighbours. For example, widths 100 and 60 (total 160)
		/// with text widths 30 and 50 (total 80) become 60 and 100. The list must run left to right
		/// with no null, hidden or zero-width entries.
		/// </summary>
		public static void EqualiseWidths(List<Control> buttons)
		{
			if (buttons == null || buttons.Count == 0)
			{
				return;
			}
			float totalTextWidth = 0f;
			float totalWidth = 0f;
			float? minLeft = null;
			float? maxRight = null;
			Control leftMost = null;
			Control rightMost = null;
			// One gap per neighbouring pair. A single button gets an empty array, and its width
			// works out unchanged.
			float[] gaps = new float[buttons.Count - 1];
			for (int i = 0; i < buttons.Count; i++)
			{
				Control button = buttons[i];
				if (object.Equals(button, null))
				{
					Log2.Error("No button (" + i.ToString() + ").");
					return;
				}
				if (!button.IsShown())
				{
					string prefix = "Button ";
					Control current = button;
					Log2.Error(prefix + ((current != null) ? current.ToString() : null) + " is not shown.");
					return;
				}
				// The refit happens during validation, so a later error return leaves the earlier
				// buttons already refitted.
				if (button.usesStandardWidth)
				{
					string prefix2 = "Button ";
					Control current2 = button;
					Log2.Warn(prefix2 + ((current2 != null) ? current2.ToString() : null) + " was using standard width.");
					button.FitWidth(false);
				}
				float width = button.GetWidth();
				float textWidth = button.MeasureWidth();
				if (width <= 0f)
				{
					string prefix3 = "Button ";
					Control current3 = button;
					Log2.Error(prefix3 + ((current3 != null) ? current3.ToString() : null) + " has no width.");
					return;
				}
				if (textWidth <= 0f)
				{
					string prefix4 = "Button ";
					Control current4 = button;
					Log2.Error(prefix4 + ((current4 != null) ? current4.ToString() : null) + " has no text width.");
					return;
				}
				totalWidth += width;
				totalTextWidth += textWidth;
				// The strict comparison keeps the earlier button on a tie. Two buttons sharing the
				// leftmost edge still pass, but a shared rightmost edge makes the check against
				// the last button fail.
				if (!minLeft.HasValue || button.GetLeft() < minLeft.GetValueOrDefault())
				{
					float? edge = new float?(button.GetLeft());
					minLeft = edge;
					leftMost = button;
				}
				if (!maxRight.HasValue || button.GetRight() > maxRight.GetValueOrDefault())
				{
					float? edge = new float?(button.GetRight());
					maxRight = edge;
					rightMost = button;
				}
				if (i < buttons.Count - 1)
				{
					// The gap runs from this button's right to the next one's left. It is negative
					// when they overlap, and it is kept as is.
					gaps[i] = buttons[i + 1].GetLeft() - button.GetRight();
				}
			}
			if (totalWidth <= 0f || totalTextWidth <= 0f)
			{
				Log2.ReportInternalError(null);
				return;
			}
			// The left-to-right order is only checked here, after the whole list has been scanned.
			if (leftMost != buttons[0])
			{
				Log2.Error("Left-most button is not the first button.");
				return;
			}
			if (rightMost != buttons[buttons.Count - 1])
			{
				Log2.Error("Right-most button is not the last button.");
				return;
			}
			for (int j = 0; j < buttons.Count; j++)
			{
				Control button2 = buttons[j];
				// Each new width is the button's share of the total text width applied to the
				// total width, so the new widths add up to the old total.
				float newWidth = button2.MeasureWidth() * totalWidth / totalTextWidth;
				if (newWidth <= 0f)
				{
					string prefix5 = "No new width for button ";
					Control current5 = button2;
					Log2.Error(prefix5 + ((current5 != null) ? current5.ToString() : null) + ".");
					return;
				}
				// The first button is only resized. Each later one is then placed after its
				// already resized predecessor plus the original gap, which is why the loop must
				// run in ascending order.
				button2.SetWidth(newWidth);
				if (j > 0)
				{
					button2.SetLeft(buttons[j - 1].GetRight() + gaps[j - 1]);
				}
			}
		}
		/// <summary>
		/// Caps each gap between neighbours at maxGap and spreads the removed space equally over
		/// all buttons, so the row keeps its overall span. For example, three buttons with gaps 30
		/// and 10 and maxGap 20 give capped gaps 20 and 10, an excess of 10, and each button grows
		/// by about 3.33. Fewer than two buttons does nothing.
		/// </summary>
		public static void CapGapsToWidth(List<Control> buttons, float maxGap)
		{
			if (buttons == null || buttons.Count < 2)
			{
				return;
			}
			if (maxGap <= 0f)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}
			float[] gaps = new float[buttons.Count - 1];
			float[] cappedGaps = new float[buttons.Count - 1];
			for (int i = 0; i < buttons.Count; i++)
			{
				Control button = buttons[i];
				if (!button.IsShown())
				{
					string prefix = "Button ";
					Control current = button;
					Log2.Error(prefix + ((current != null) ? current.ToString() : null) + " is not shown.");
					return;
				}
				if (i < buttons.Count - 1)
				{
					gaps[i] = buttons[i + 1].GetLeft() - button.GetRight();
				}
			}
			float totalGap = 0f;
			float totalCapped = 0f;
			for (int j = 0; j < buttons.Count - 1; j++)
			{
				if (gaps[j] > maxGap)
				{
					cappedGaps[j] = maxGap;
				}
				else
				{
					cappedGaps[j] = gaps[j];
				}
				totalGap += gaps[j];
				totalCapped += cappedGaps[j];
			}
			float excess = totalGap - totalCapped;
			// When no gap exceeded the cap, nothing is changed.
			if (totalGap == totalCapped)
			{
				return;
			}
			// The excess is divided by the number of buttons, not by the number of gaps.
			float extraWidth = excess / (float)buttons.Count;
			for (int k = 0; k < buttons.Count; k++)
			{
				Control button2 = buttons[k];
				button2.SetWidth(button2.GetWidth() + extraWidth);
				if (k > 0)
				{
					// As in EqualiseWidths, each button after the first is placed from its resized
					// predecessor, here using the capped gap.
					button2.SetLeft(buttons[k - 1].GetRight() + cappedGaps[k - 1]);
				}
			}
		}
		/// <summary>
		/// Puts both texture layers into the no-texture state: flags off, names null, layers -1 and
		/// new empty layout sets.
		/// </summary>
		private void ResetTextures()
		{
			this.HasCustomSkin = false;
			this.useTextureA = false;
			this.hasSlotTextB = false;
			this.Skin = new MessageWindowManager.ButtonLayoutSet();
			this.TextureSetB = new MessageWindowManager.ButtonLayoutSet();
			this.textureNameA = null;
			this.BaseLayer = -1;
			this.textureNameB = null;
			this.OverlayLayer = -1;
		}
		/// <summary>
		/// Switches the primary layer to the standard texture for this control's Kind, after
		/// releasing any custom skin. Without a host or texture manager, the name is still recorded
		/// but BaseLayer keeps its previous value.
		/// </summary>
		internal void SetDefaultTexture()
		{
			this.UnloadPrimaryTextures();
			this.HasCustomSkin = false;
			this.textureNameA = "MWIN_TEXBUT_DEFAULT";
			this.useTextureA = true;
			if (this.Host == null || this.Host.Textures == null)
			{
				return;
			}
			this.BaseLayer = this.Host.Textures.GetStandardButtonIndex(Control.MapStyleToFont(this.Kind));
		}
		/// <summary>
		/// Picks a standard button for each control kind. Several kinds share one: Button and
		/// CheckBox, Text2, Table and TextBox, Input2 and Dropdown, and Slider and ColourPicker.
		/// ActionButton and any unlisted kind get the default case's value.
		/// </summary>
		public static TextureButtonManager.StandardButton MapStyleToFont(Control.ControlKind kind)
		{
			switch (kind)
			{
			case Control.ControlKind.Button:
				return TextureButtonManager.StandardButton.StandardButton27;
			case Control.ControlKind.Text2:
				return TextureButtonManager.StandardButton.StandardButton4;
			case Control.ControlKind.Field:
				return TextureButtonManager.StandardButton.StandardButton28;
			case Control.ControlKind.Input2:
				return TextureButtonManager.StandardButton.StandardButton29;
			case Control.ControlKind.List:
				return TextureButtonManager.StandardButton.StandardButton30;
			case Control.ControlKind.Dropdown:
				return TextureButtonManager.StandardButton.StandardButton29;
			case Control.ControlKind.Table:
				return TextureButtonManager.StandardButton.StandardButton4;
			case Control.ControlKind.Slider:
				return TextureButtonManager.StandardButton.StandardButton10;
			case Control.ControlKind.ScrollBar:
				return TextureButtonManager.StandardButton.StandardButton12;
			case Control.ControlKind.ScrollBar2:
				return TextureButtonManager.StandardButton.StandardButton31;
			case Control.ControlKind.ColourPicker:
				return TextureButtonManager.StandardButton.StandardButton10;
			case Control.ControlKind.CheckBox:
				return TextureButtonManager.StandardButton.StandardButton27;
			case Control.ControlKind.ActionButton:
				return TextureButtonManager.StandardButton.StandardButton3;
			case Control.ControlKind.TextBox:
				return TextureButtonManager.StandardButton.StandardButton4;
			default:
				return TextureButtonManager.StandardButton.StandardButton3;
			}
		}
		/// <summary>
		/// Leaves the control with no primary texture: BaseLayer -1 makes HasPrimaryTexture false.
		/// </summary>
		internal void SetNoneTexture()
		{
			this.UnloadPrimaryTextures();
			this.HasCustomSkin = false;
			this.useTextureA = false;
			this.textureNameA = "MWIN_TEXBUT_NONE";
			this.BaseLayer = -1;
		}
		internal void ClearSecondaryTexture()
		{
			this.UnloadSecondaryTextures();
			this.hasSlotTextB = false;
			this.textureNameB = null;
			this.OverlayLayer = -1;
		}
		/// <summary>
		/// A layer index of -1 means no texture; a found texture has a non-negative index.
		/// </summary>
		internal bool HasPrimaryTexture()
		{
			return this.BaseLayer >= 0;
		}
		internal bool HasSecondaryTexture()
		{
			return this.OverlayLayer >= 0;
		}
		internal string PrimaryTextureName()
		{
			return this.textureNameA;
		}
		internal string SecondaryTextureName()
		{
			return this.textureNameB;
		}
		/// <summary>
		/// Sets the primary texture by id. The two reserved ids go to their own setters and return
		/// true. Null or empty gives the none texture and returns false. Any other id is looked up,
		/// and false is returned if there is no host or the id is not found.
		/// </summary>
		internal bool SetPrimaryTexture(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				Log2.Error("No id");
				this.SetNoneTexture();
				return false;
			}
			if (id.Equals("MWIN_TEXBUT_DEFAULT"))
			{
				this.SetDefaultTexture();
			}
			else if (id.Equals("MWIN_TEXBUT_NONE"))
			{
				this.SetNoneTexture();
			}
			else
			{
				// As for the default and none textures, a custom skin is released first.
				this.UnloadPrimaryTextures();
				this.HasCustomSkin = false;
				this.textureNameA = id;
				if (this.Host == null || this.Host.Textures == null)
				{
					return false;
				}
				this.BaseLayer = this.Host.Textures.FindButtonIndex(id);
				if (StringExtensions.IsNotNullOrEmpty(id) && this.BaseLayer < 0)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// An empty id clears the overlay and succeeds. Any other id is recorded before the lookup,
		/// so a false result still leaves textureNameB set.
		/// </summary>
		internal bool SetSecondaryTexture(string id)
		{
			if (StringExtensions.IsNullOrEmpty(id))
			{
				this.ClearSecondaryTexture();
			}
			else
			{
				this.textureNameB = id;
				if (this.Host == null || this.Host.Textures == null)
				{
					return false;
				}
				this.OverlayLayer = this.Host.Textures.FindButtonIndex(id);
				if (StringExtensions.IsNotNullOrEmpty(id) && this.OverlayLayer < 0)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Turns the standard button into its id and routes it through SetPrimaryTexture, so the
		/// reserved ids are handled there.
		/// </summary>
		public bool SetFontKind(TextureButtonManager.StandardButton button)
		{
			if (this.Host == null || this.Host.Textures == null)
			{
				Log2.ReportNotSetup(null);
				return false;
			}
			return this.SetPrimaryTexture(this.Host.Textures.GetStandardButtonId(button));
		}
		public bool SetOverlay(TextureButtonManager.Overlay overlay)
		{
			if (this.Host == null || this.Host.Textures == null)
			{
				Log2.ReportNotSetup(null);
				return false;
			}
			return this.SetSecondaryTexture(this.Host.Textures.GetOverlayId(overlay));
		}
		/// <summary>
		/// Gives one button state of the primary skin its own image file, UV rectangle and colour.
		/// The whole primary state is reset and unloaded first, so an empty file name leaves no
		/// primary texture and returns true. Other states that still hold file names are loaded
		/// again along with this one.
		/// </summary>
		internal bool SetSlotTextureA(TextureButtonManager.ButtonState2 buttonState, string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode, float left, float top, float right, float bottom, float red, float green, float blue, float alpha)
		{
			this.HasCustomSkin = false;
			this.useTextureA = false;
			this.BaseLayer = -1;
			this.textureNameA = "MWIN_TEXBUT_NONE";
			this.UnloadPrimaryTextures();
			if (string.IsNullOrEmpty(fileName))
			{
				return true;
			}
			// Unset is stored in the Normal slot.
			if (buttonState == TextureButtonManager.ButtonState2.Unset)
			{
				buttonState = TextureButtonManager.ButtonState2.Normal;
			}
			MessageWindowManager.ButtonLayout slot = this.Skin.States[(int)buttonState];
			// A texture left here by SetSlotHandler belongs to its caller and must not be loaded into.
			slot.Texture = null;
			slot.FileName = fileName;
			slot.LoadFlag = loadFlag;
			slot.AlphaMode = alphaMode;
			slot.SliceMode = mode;
			slot.U0 = left;
			slot.V0 = top;
			slot.U1 = right;
			slot.V1 = bottom;
			slot.Red = red;
			slot.Green = green;
			slot.Blue = blue;
			slot.Alpha = alpha;
			// The flag must be set before loading, because LoadPrimaryTextures returns true
			// straight away without it.
			this.HasCustomSkin = true;
			// On failure every primary slot with a file is unloaded, so a partly loaded skin is
			// not kept.
			if (!this.LoadPrimaryTextures())
			{
				this.UnloadPrimaryTextures();
				this.HasCustomSkin = false;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Does the same as SetSlotTextureA for the secondary layer, using TextureSetB and
		/// hasSlotTextB.
		/// </summary>
		internal bool SetSlotTextureB(TextureButtonManager.ButtonState2 buttonState, string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode, float left, float top, float right, float bottom, float red, float green, float blue, float alpha)
		{
			this.hasSlotTextB = false;
			this.OverlayLayer = -1;
			this.textureNameB = null;
			this.UnloadSecondaryTextures();
			if (string.IsNullOrEmpty(fileName))
			{
				return true;
			}
			if (buttonState == TextureButtonManager.ButtonState2.Unset)
			{
				buttonState = TextureButtonManager.ButtonState2.Normal;
			}
			MessageWindowManager.ButtonLayout slot = this.TextureSetB.States[(int)buttonState];
			slot.Texture = null;
			slot.FileName = fileName;
			slot.LoadFlag = loadFlag;
			slot.AlphaMode = alphaMode;
			slot.SliceMode = mode;
			slot.U0 = left;
			slot.V0 = top;
			slot.U1 = right;
			slot.V1 = bottom;
			slot.Red = red;
			slot.Green = green;
			slot.Blue = blue;
			slot.Alpha = alpha;
			this.hasSlotTextB = true;
			if (!this.LoadSecondaryTextures())
			{
				this.UnloadSecondaryTextures();
				this.hasSlotTextB = false;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Writes to the Normal slot with a white, fully opaque colour.
		/// </summary>
		internal bool SetTextureWithUv(string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode, float left, float top, float right, float bottom)
		{
			return this.SetSlotTextureA(TextureButtonManager.ButtonState2.Unset, fileName, loadFlag, alphaMode, mode, left, top, right, bottom, 1f, 1f, 1f, 1f);
		}
		internal bool SetTextureWithUvB(string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode, float left, float top, float right, float bottom)
		{
			return this.SetSlotTextureB(TextureButtonManager.ButtonState2.Unset, fileName, loadFlag, alphaMode, mode, left, top, right, bottom, 1f, 1f, 1f, 1f);
		}
		/// <summary>
		/// Uses the whole image: UV from 0,0 to 1,1.
		/// </summary>
		internal bool SetTexture(string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode)
		{
			return this.SetTextureWithUv(fileName, loadFlag, alphaMode, mode, 0f, 0f, 1f, 1f);
		}
		internal bool SetTextureB(string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte mode)
		{
			return this.SetTextureWithUvB(fileName, loadFlag, alphaMode, mode, 0f, 0f, 1f, 1f);
		}
		/// <summary>
		/// Loads with a false load flag, no alpha mode and slice mode 0.
		/// </summary>
		internal bool SetTextureNamed(string fileName)
		{
			return this.SetTextureWithUv(fileName, false, ManagedTexture.TextureAlphaMode.None, 0, 0f, 0f, 1f, 1f);
		}
		internal bool SetTextureNamedB(string fileName)
		{
			return this.SetTextureWithUvB(fileName, false, ManagedTexture.TextureAlphaMode.None, 0, 0f, 0f, 1f, 1f);
		}
		/// <summary>
		/// Puts a supplied texture into one state of the primary skin instead of a file. With no
		/// file name, LoadPrimaryTextures and UnloadPrimaryTextures skip this slot, so the texture
		/// is neither loaded nor released here. The load call still reloads other states that have
		/// files.
		/// </summary>
		internal bool SetSlotHandler(TextureButtonManager.ButtonState2 buttonState, ManagedTexture texture, byte mode, float left, float top, float right, float bottom, float red, float green, float blue, float alpha)
		{
			this.HasCustomSkin = false;
			this.useTextureA = false;
			this.BaseLayer = -1;
			this.textureNameA = "MWIN_TEXBUT_NONE";
			this.UnloadPrimaryTextures();
			if (buttonState == TextureButtonManager.ButtonState2.Unset)
			{
				buttonState = TextureButtonManager.ButtonState2.Normal;
			}
			MessageWindowManager.ButtonLayout slot = this.Skin.States[(int)buttonState];
			slot.FileName = null;
			slot.Texture = null;
			slot.Texture = texture;
			slot.LoadFlag = false;
			slot.AlphaMode = ManagedTexture.TextureAlphaMode.None;
			slot.SliceMode = mode;
			slot.U0 = left;
			slot.V0 = top;
			slot.U1 = right;
			slot.V1 = bottom;
			slot.Red = red;
			slot.Green = green;
			slot.Blue = blue;
			slot.Alpha = alpha;
			this.HasCustomSkin = true;
			if (!this.LoadPrimaryTextures())
			{
				this.UnloadPrimaryTextures();
				this.HasCustomSkin = false;
				return false;
			}
			return true;
		}
		internal bool SetSlotHandlerB(TextureButtonManager.ButtonState2 buttonState, ManagedTexture texture, byte mode, float left, float top, float right, float bottom, float red, float green, float blue, float alpha)
		{
			this.hasSlotTextB = false;
			this.OverlayLayer = -1;
			this.textureNameB = null;
			this.UnloadSecondaryTextures();
			if (buttonState == TextureButtonManager.ButtonState2.Unset)
			{
				buttonState = TextureButtonManager.ButtonState2.Normal;
			}
			MessageWindowManager.ButtonLayout slot = this.TextureSetB.States[(int)buttonState];
			slot.FileName = null;
			slot.Texture = null;
			slot.Texture = texture;
			slot.LoadFlag = false;
			slot.AlphaMode = ManagedTexture.TextureAlphaMode.None;
			slot.SliceMode = mode;
			slot.U0 = left;
			slot.V0 = top;
			slot.U1 = right;
			slot.V1 = bottom;
			slot.Red = red;
			slot.Green = green;
			slot.Blue = blue;
			slot.Alpha = alpha;
			this.hasSlotTextB = true;
			if (!this.LoadSecondaryTextures())
			{
				this.UnloadSecondaryTextures();
				this.hasSlotTextB = false;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Uses the supplied texture for the Normal state with full UV and a white colour.
		/// </summary>
		internal bool SetHandler(ManagedTexture texture)
		{
			return this.SetSlotHandler(TextureButtonManager.ButtonState2.Unset, texture, 0, 0f, 0f, 1f, 1f, 1f, 1f, 1f, 1f);
		}
		internal bool SetHandlerB(ManagedTexture texture)
		{
			return this.SetSlotHandlerB(TextureButtonManager.ButtonState2.Unset, texture, 0, 0f, 0f, 1f, 1f, 1f, 1f, 1f, 1f);
		}
		/// <summary>
		/// Returns the file name in state slot 0 of the custom skin, or null without a custom skin.
		/// A slot filled with a supplied texture also gives null.
		/// </summary>
		internal string GetPrimaryTextureName()
		{
			if (!this.HasCustomSkin)
			{
				return null;
			}
			return this.Skin.States[0].FileName;
		}
		internal string GetSecondaryTextureName()
		{
			if (!this.hasSlotTextB)
			{
				return null;
			}
			return this.TextureSetB.States[0].FileName;
		}
		/// <summary>
		/// Loads every one of the four primary states that has a file name, creating a texture
		/// object where the slot has none. The first failure logs, clears HasCustomSkin, drops that
		/// slot's texture and stops. Slots loaded before it stay loaded until the caller unloads
		/// them.
		/// </summary>
		private bool LoadPrimaryTextures()
		{
			if (!this.HasCustomSkin)
			{
				return true;
			}
			for (int i = 0; i < 4; i++)
			{
				MessageWindowManager.ButtonLayout slot = this.Skin.States[i];
				if (!string.IsNullOrEmpty(slot.FileName))
				{
					if (slot.Texture == null)
					{
						slot.Texture = new ManagedTexture(this.Host.Host, "Button - Custom", false);
					}
					if (!slot.Texture.LoadImage(slot.FileName, slot.LoadFlag, slot.AlphaMode))
					{
						Log2.Error("Could not load custom texture state " + i.ToString() + " <" + slot.FileName + ">");
						this.HasCustomSkin = false;
						slot.Texture = null;
						return false;
					}
				}
			}
			return true;
		}
		private bool LoadSecondaryTextures()
		{
			if (!this.hasSlotTextB)
			{
				return true;
			}
			for (int i = 0; i < 4; i++)
			{
				MessageWindowManager.ButtonLayout slot = this.TextureSetB.States[i];
				if (!string.IsNullOrEmpty(slot.FileName))
				{
					if (slot.Texture == null)
					{
						slot.Texture = new ManagedTexture(this.Host.Host, "Button - Custom", false);
					}
					if (!slot.Texture.LoadImage(slot.FileName, slot.LoadFlag, slot.AlphaMode))
					{
						Log2.Error("Could not load custom texture state " + i.ToString() + " <" + slot.FileName + ">");
						this.hasSlotTextB = false;
						slot.Texture = null;
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Releases only the textures of slots that have a file name. Textures supplied through
		/// SetSlotHandler have none, so they remain the caller's.
		/// </summary>
		private void UnloadPrimaryTextures()
		{
			for (int i = 0; i < 4; i++)
			{
				if (StringExtensions.IsNotNullOrEmpty(this.Skin.States[i].FileName))
				{
					if (this.Skin.States[i].Texture != null)
					{
						this.Skin.States[i].Texture.ReleaseTexture();
						this.Skin.States[i].Texture = null;
					}
				}
			}
		}
		private void UnloadSecondaryTextures()
		{
			for (int i = 0; i < 4; i++)
			{
				if (StringExtensions.IsNotNullOrEmpty(this.TextureSetB.States[i].FileName))
				{
					if (this.TextureSetB.States[i].Texture != null)
					{
						this.TextureSetB.States[i].Texture.ReleaseTexture();
						this.TextureSetB.States[i].Texture = null;
					}
				}
			}
		}
		/// <summary>
		/// Gives the control a fresh ButtonState and marks it initialised.
		/// </summary>
		private void InitialiseState()
		{
			this.state = new Control.ButtonState();
			// New controls start as kind Field, which MapStyleToFont maps to StandardButton28.
			this.Kind = Control.ControlKind.Field;
			this.initialized = true;
		}
		/// <summary>
		/// Only forwards the limit to SetMaxLength.
		/// </summary>
		internal void SetIntValue(int? maxLength = null)
		{
			this.SetMaxLength(maxLength);
		}
		public void SetFlagX()
		{
			this.state.CommitOnExit = true;
		}
		/// <summary>
		/// This clears KeepFocus, which SetFlagZ sets, so the result depends on which of the two is
		/// called last.
		/// </summary>
		public void SetFlagY()
		{
			this.state.IsMouseDown = true;
			this.state.KeepFocus = false;
		}
		public void SetFlagZ()
		{
			this.state.KeepFocus = true;
		}
		/// <summary>
		/// Null or empty text is stored as "". The caret is then clamped into 0 to length - 1: with
		/// 5 characters a caret at 7 becomes 4, and empty text gives -1, which then becomes 0.
		/// Activation is sent only when notify is set and the control is busy and shown.
		/// </summary>
		public void SetText(string text, bool notify = false)
		{
			if (StringExtensions.IsNotNullOrEmpty(text))
			{
				this.SetTextNoLookup(text);
			}
			else
			{
				this.SetTextNoLookup("");
			}
			if (this.state.CaretPosition >= LocalizedTextExtensions.GetKeyLength(this.state.CurrentText))
			{
				this.state.CaretPosition = LocalizedTextExtensions.GetKeyLength(this.state.CurrentText) - 1;
			}
			if (this.state.CaretPosition < 0)
			{
				this.state.CaretPosition = 0;
			}
			if (notify && this.IsBusy(false) && this.IsShown())
			{
				Control.ControlEvent controlEvent = this.CreateEventArgs();
				// Delta is 0 while a selection exists and 1 otherwise.
				controlEvent.Delta = (this.HasSelection() ? 0 : 1);
				this.Activate(controlEvent);
			}
		}
		private void SetNumberText(int number)
		{
			// Stores the decimal string, then switches the filter to Integer.
			this.SetText(number.ToString(), false);
			this.state.FilterMode = Control.ControlKind2.Integer;
		}
		private void SetTextDisplay(string text)
		{
			// The 63-character limit is set before the text, and the filter becomes Decimal.
			this.SetMaxLength(new int?(63));
			this.SetText(text, false);
			this.state.FilterMode = Control.ControlKind2.Decimal;
		}
		private void SetTextWithCount(string text, int maxLength)
		{
			// Sets the given limit before the text and uses the Signed filter.
			this.SetMaxLength(new int?(maxLength));
			this.SetText(text, false);
			this.state.FilterMode = Control.ControlKind2.Signed;
		}
		/// <summary>
		/// A data-bound control checks its own CurrentText; otherwise the first text entry decides.
		/// </summary>
		public bool HasTextValue()
		{
			if (this.isDataBound)
			{
				return LocalizedTextExtensions.IsNotBlank(this.state.CurrentText);
			}
			return this.HasFirstText();
		}
		/// <summary>
		/// Returns "" when there is no value, so callers never receive null from the no-value case.
		/// </summary>
		public string GetText()
		{
			if (!this.HasTextValue())
			{
				return "";
			}
			if (this.isDataBound)
			{
				return LocalizedTextExtensions.GetKeyOrNull(this.state.CurrentText);
			}
			return this.GetText3(0);
		}
		/// <summary>
		/// Text that does not parse, including empty text and values beyond the int range, gives 0.
		/// For example, "12a" returns 0.
		/// </summary>
		private int GetIntValue()
		{
			if (this.isDataBound)
			{
				int result;
				if (int.TryParse(LocalizedTextExtensions.GetKeyOrNull(this.state.CurrentText), out result))
				{
					return result;
				}
				return 0;
			}
			else
			{
				if (!this.HasText(0))
				{
					return 0;
				}
				int result2;
				if (int.TryParse(this.GetText3(0), out result2))
				{
					return result2;
				}
				return 0;
			}
		}
		/// <summary>
		/// A null or non-positive limit is stored but never truncates, because the lifted
		/// comparison is false. Otherwise longer text is cut: "abcdef" with a limit of 4 becomes
		/// "abcd".
		/// </summary>
		public void SetMaxLength(int? maxLength = null)
		{
			this.state.MaxLength = maxLength;
			if (maxLength > 0 && LocalizedTextExtensions.IsNotBlank(this.state.CurrentText))
			{
				int length = LocalizedTextExtensions.GetKeyLength(this.state.CurrentText);
				if (length > maxLength)
				{
					this.state.CurrentText.ChangeKey(this.state.CurrentText.GetKey().Substring(0, this.state.MaxLength.Value));
				}
			}
		}
		public void SetTextMode(Control.ControlKind2 mode)
		{
			this.state.FilterMode = mode;
		}
		private void SetDirtyFlag()
		{
			this.state.IsMultilineText = true;
		}
		/// <summary>
		/// Records the holder as the string sink and sets the limit before loading the holder's
		/// value.
		/// </summary>
		public void BindText(StringHolder holder, int? maxLength = null)
		{
			if (holder == null)
			{
				return;
			}
			this.Binding.Kind = Control.SourceKind.String;
			this.Binding.TextSink = holder;
			this.SetMaxLength(maxLength);
			this.SetText(holder.GetValue(), false);
			// The holder gets the text the field shows ("" for a null value), as an ended edit hands it.
			holder.SetValue(this.GetText());
		}
		/// <summary>
		/// Binds an int holder and shows its value as Integer-filtered text.
		/// </summary>
		public void BindInt(IntHolder holder, int? maxLength = null)
		{
			if (holder == null)
			{
				return;
			}
			this.Binding.Kind = Control.SourceKind.Int;
			this.Binding.IntValue = holder;
			this.SetMaxLength(maxLength);
			// The limit is applied before the number text is set.
			this.SetNumberText(holder.GetValue());
		}
		public void BindShort(ShortHolder holder, int? maxLength = null)
		{
			if (holder == null)
			{
				return;
			}
			this.Binding.Kind = Control.SourceKind.Short;
			this.Binding.ShortState = holder;
			this.SetMaxLength(maxLength);
			// The short value is widened to int and shown the same way as an int.
			this.SetNumberText((int)holder.GetValue());
		}
		public void BindUShort(UShortHolder holder, int? maxLength = null)
		{
			if (holder == null)
			{
				return;
			}
			this.Binding.Kind = Control.SourceKind.UShort;
			this.Binding.UShortState = holder;
			this.SetMaxLength(maxLength);
			// The unsigned short value is widened to int and shown the same way as an int.
			this.SetNumberText((int)holder.GetValue());
		}
		public void SetTextWithCallback(string text, Control.IndexChangedCallback callback, int? maxLength = null)
		{
			// Any earlier callback is detached first, and the new one is attached only after the
			// limit and text are in place.
			this.SetOnClick(null);
			this.SetMaxLength(maxLength);
			this.SetText(text, false);
			this.SetOnClick(callback);
		}
		public void SetOptionList(MessageWindowManager.TextValidator validator)
		{
			this.state.Validator = validator;
		}
		private void SetValueHandler(MessageWindowManager.CloseHandler handler)
		{
			this.state.Notifier = handler;
		}
		/// <summary>
		/// Drives the caret toggle. Outside edit mode it switches IsReady off once, with a redraw,
		/// and returns false. While editing it makes the control focusable and flips IsReady each
		/// time at least 0.3 of GameTime has passed since the last flip. For example, a flip at 1.0
		/// is followed by the next at 1.3 or later, not at 1.25.
		/// </summary>
		private bool UpdateToggle()
		{
			if (this.state.EditMode == 0)
			{
				if (this.state.IsReady)
				{
					this.state.IsReady = false;
					this.Host.RequestRedraw();
				}
				return false;
			}
			if (!this.IsFocusable2)
			{
				this.IsFocusable2 = true;
				this.Host.RequestRedraw();
			}
			double now = this.Host.Host.GameTime;
			if (now - this.lastToggleTime >= 0.3)
			{
				this.state.IsReady = !this.state.IsReady;
				this.ToggleValue();
				// The timestamp moves only on a flip, so the interval is measured from the last
				// toggle, not from the last call.
				this.lastToggleTime = now;
			}
			return true;
		}
		/// <summary>
		/// Only a data-bound control rewrites its text object and asks for a redraw.
		/// </summary>
		private void ToggleValue()
		{
			if (!this.isDataBound)
			{
				return;
			}
			this.SetTextObject(this.state.CurrentText);
			this.Host.RequestRedraw();
		}
		/// <summary>
		/// Moves the mouse to the centre of the control's screen bounds, truncated to whole pixels,
		/// then begins an edit. For example, X 10 and W 25 give x 22.
		/// </summary>
		internal void CentreCursor()
		{
			Dimension bounds = this.GetScreenBounds();
			int x = (int)(bounds.X + bounds.W / 2f);
			int y = (int)(bounds.Y + bounds.H / 2f);
			// The pointer override is in force only around SetMouseCoords and is cleared again
			// before BeginEdit runs.
			this.Host.SetPointerOverride(new Vector2((float)x, (float)y));
			this.Host.Desktop.SetMouseCoords((float)x, (float)y);
			this.Host.SetPointerOverride((Vector2?)null);
			this.BeginEdit(1);
		}
	}
}
