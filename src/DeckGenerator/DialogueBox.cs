/*
 * A scrolling text panel that splits its text into spans at newlines and at three-character markup
 * tags, wraps each span with the font into display lines, and draws the visible lines with
 * per-style colour, scale and alignment. LayoutLines parses state.Text into state.Spans and then
 * calls BuildTextRuns, which wraps the spans into state.Lines with a running Y offset and a total
 * height. UpdateLayout then sizes the scroll bar thumb, the swipe area and the scroll range from
 * those heights, so it must run after any relayout. All methods share one DialogueState object,
 * which Reset replaces as a whole. Scrolling comes from the ScrollBar child (wheel, keys, stick,
 * dragging), from a SwipeAnimator on phones and tablets, or from an automatic mode started by
 * StartScroll that advances the position each step and wraps it back below the view.
 */
using App;
using Core;

namespace DeckGenerator
{
	/// <summary>GUI text component. Displays text.</summary>
	public class DialogueBox : Control
	{
		/// <summary>
		/// Scroll bar track and thumb geometry, recomputed by UpdateLayout from Bounds2 and the
		/// window layout; DrawLines reads only ContentWidth from it.
		/// </summary>
		public class LayoutMetrics // text area dimensions
		{
			/// <summary>
			/// Width left for text: the full Bounds2.W, or that minus ScrollBarWidth while the bar
			/// is shown.
			/// </summary>
			public float ContentWidth;
			public float ScrollBarLeft;
			public float ViewTop;
			public float ViewRight;
			public float ViewBottom;
			public float ScrollBarWidth;
			public float ViewHeight;
			public float ThumbLeft;
			public float ThumbTop;
			public float ThumbRight;
			public float ThumbBottom;
			public float ThumbWidth;
			public float ThumbHeight;
		}

		/// <summary>
		/// One parsed span of Text, from Start up to but not including End, with its tag already
		/// skipped. Style is the tag digit 0 to 5, or -1 when the span has no tag.
		/// </summary>
		public class LineSpan // multiline text parsed
		{
			public sbyte Style;
			public int Start;
			public int End;
			public TextRenderer.HorizontalAlignment Alignment;
		}

		/// <summary>
		/// One wrapped display line ready to draw. Line stays null for spans that are empty or out
		/// of range, so they take up a line of height but draw nothing.
		/// </summary>
		public class LineItem // text render string
		{
			public sbyte StyleIndex;
			public TextRenderer.LineSegment Line;
		}

		/// <summary>
		/// Colour and size for one numbered style. A Scale of 0 or below means the font is drawn at
		/// its normal size.
		/// </summary>
		public class ColourStyle // text string style
		{
			public Engine.ColourRGBA Colour;
			public float Scale;
		}

		/// <summary>
		/// All mutable state of the control in one object, so Reset can drop text, lines, scrolling
		/// and centering with a single assignment.
		/// </summary>
		public class DialogueState // variables
		{
			public string Text;
			/// <summary>
			/// Filled by LayoutLines, in text order.
			/// </summary>
			public System.Collections.Generic.List<DialogueBox.LineSpan> Spans = new System.Collections.Generic.List<DialogueBox.LineSpan>();
			/// <summary>
			/// Filled by BuildTextRuns, with Line.Position.Y increasing down the list, which
			/// DrawLines relies on to stop early.
			/// </summary>
			public System.Collections.Generic.List<DialogueBox.LineItem> Lines = new System.Collections.Generic.List<DialogueBox.LineItem>();
			/// <summary>
			/// Sum of the heights of all display lines, each line scaled by its style's Scale.
			/// </summary>
			public float TotalHeight;
			/// <summary>
			/// Distance scrolled down from the top of the content; DrawLines subtracts it from each
			/// line's Y. It goes negative during auto-scroll so text can start below the view.
			/// </summary>
			public Engine.FloatHolder ScrollPosition = new Engine.FloatHolder(0.0f);
			/// <summary>
			/// Styles 1 to 4 live at index style minus 1. Styles 0 and 5 have no entry and draw in
			/// BaseColour.
			/// </summary>
			public DialogueBox.ColourStyle[] Styles = new DialogueBox.ColourStyle[4];
			public DialogueBox.LayoutMetrics Layout = new DialogueBox.LayoutMetrics();
			/// <summary>
			/// Set by BuildTextRuns when the text does not fit the box, and cleared again by
			/// UpdateLayout whenever scrolling is not needed.
			/// </summary>
			public bool ScrollBarVisible;
			public float ReserveHeight;
			/// <summary>
			/// Auto-scroll mode started by StartScroll; it hides the scroll bar and takes over
			/// ProcessInput.
			/// </summary>
			public bool IsScrolling;
			public float ScrollSpeed;
			public bool IsCentered;
			/// <summary>
			/// Text height inside the box: Bounds2.H minus the top and bottom padding.
			/// </summary>
			public float ViewHeight;
			/// <summary>
			/// Vertical shift that centers short text; null when centering is off or the text
			/// leaves no room.
			/// </summary>
			public System.Nullable<float> CenterOffset;
		}

		/// <summary>Text styles in use.</summary>
		public const int StyleLimit = 5;

		/// <summary>Collider to track mouse for scrolling.</summary>
		private SwipeAnimator swipe;

		/// <summary>Scroll bar.</summary>
		private ScrollBar scrollBar;

		/// <summary>Scroll variables.</summary>
		private DialogueBox.DialogueState state = new DialogueBox.DialogueState();

		/// <summary>Constructor.</summary>
		public DialogueBox(MessageWindowManager manager, string name, Page page, string textureName, float x, float y, float width, float height) : base(manager, name, page, ControlKind.Text, textureName, "", x, y, width, height)
		{
			// Reset below builds the style table, so it must run before any SetStyle or text call.
			state = new DialogueBox.DialogueState();
			scrollBar = null;
			swipe = new SwipeAnimator(Host2);
			Reset();
			// Without a manager or its textures no scroll bar is created, and the null checks
			// below skip every scroll bar path.
			if (manager != null && manager.Textures != null)
			{
				MessageWindowManager.WindowLayout layout = manager.Slots[(int)manager.GetLayout()];
				// The bar sits along the right edge of the box and is as wide as the current
				// window layout's ScrollBarWidth.
				scrollBar = new ScrollBar(manager, "Script_VS", page, "MWIN_TEXBUT_DEFAULT", null, x + width - layout.ScrollBarWidth, y, layout.ScrollBarWidth, height);
				// Starts with a zero page and a zero range; UpdateLayout sets the real range once
				// text is laid out.
				scrollBar.SetRange(0, 1, 0, 0);
				scrollBar.SetValue(0, false);
			}
			else
			{
				scrollBar = null;
			}
		}

		/// <summary>Destructor.</summary>
		~DialogueBox()
		{
			// Runs when the garbage collector finalizes the control, so its timing is not tied to
			// when the dialogue closes.
			if (scrollBar != null)
			{
				scrollBar = null;
			}
			ClearLines();
			Reset();
		}

		/// <summary>Reset.</summary>
		public override void Reset()
		{
			// Replacing the whole state drops text, spans, lines, scroll position, auto-scroll and
			// centering at once.
			state = new DialogueBox.DialogueState();
			Kind = ControlKind.Text;
			// The style objects must exist before SetStyle writes into them.
			for (int i = 0; i < 4; i++)
			{
				state.Styles[i] = new DialogueBox.ColourStyle();
			}
			// Styles 1 to 4 become opaque white with scale 0, which means unscaled; style 0 is
			// rejected by SetStyle.
			for (int i = 1; i < 5; i++)
			{
				SetStyle(i, Engine.Colour.White, 1.0f);
			}
		}

		/// <summary>Refresh text layout.</summary>
		public void RefreshScroll()
		{
			// Goes back to the top before the relayout, so UpdateLayout sizes the thumb from
			// position 0.
			state.ScrollPosition.SetValue(0.0f);
			if (string.IsNullOrEmpty(state.Text))
			{
				state.Spans.Clear();
				state.Lines.Clear();
			}
			else
			{
				LayoutLines();
			}
			// Runs after the relayout because it reads the TotalHeight, Lines and ScrollBarVisible
			// values that the relayout produces.
			UpdateLayout();
		}

		/// <summary>Set text.</summary>
		public void SetText(string text)
		{
			state.Text = text;
			state.ScrollPosition.SetValue(0.0f);
			LayoutLines();
			// Displayed text cannot take focus or be activated, but it is made visible.
			IsFocusable2 = false;
			IsActive3 = false;
			IsShown2 = true;
			UpdateLayout();
		}

		/// <summary>Load text from source.</summary>
		public void LoadTextSource()
		{
			// With no source text, the current text and layout are kept and only an error is
			// logged.
			if (GetText2() == null)
			{
				Log2.Error("No text");
				return;
			}
			state.Text = GetText2();
			state.ScrollPosition.SetValue(0.0f);
			LayoutLines();
			IsFocusable2 = false;
			IsActive3 = false;
			IsShown2 = true;
			UpdateLayout();
		}

		/// <summary>Clear text.</summary>
		public void ClearText()
		{
			// Only the parsed spans and lines are dropped; state.Text stays, so a later
			// LayoutLines or RefreshScroll parses it again.
			ClearLines();
			state.ScrollPosition.SetValue(0.0f);
			UpdateLayout();
		}

		/// <summary>Set normal colour and alpha.</summary>
		public void SetColour(float red, float green, float blue, float alpha)
		{
			SetTextColour(red, green, blue, alpha);
		}

		/// <summary>Set normal colour and alpha.</summary>
		public void SetColour(Engine.ColourRGB colour, float alpha)
		{
			SetTextColour(colour.R, colour.G, colour.B, alpha);
		}

		/// <summary>Set normal colour and alpha.</summary>
		public void SetColour(Engine.ColourRGBA colour)
		{
			SetTextColour(colour.R, colour.G, colour.B, colour.A);
		}

		/// <summary>Set text style.</summary>
		public void SetStyle(int style, Engine.ColourRGB colour, float alpha = 1.0f, float scale = 0.0f)
		{
			// Valid numbers are 1 to 4; for example, style 2 writes Styles[1].
			if (style < 1 || style >= 5)
			{
				if (style == 0)
				{
					Log2.Error("Style " + 0 + " is the button style and cannot be changed");
					return;
				}
				Log2.Error("Invalid style num " + style);
				return;
			}
			// A scale of 0 keeps the font's normal size in both layout and drawing.
			state.Styles[style - 1].Colour = new Engine.ColourRGBA(colour, alpha);
			state.Styles[style - 1].Scale = scale;
		}

		/// <summary>Set text style.</summary>
		public void SetStyle(int style, float red, float green, float blue, float alpha = 1.0f, float scale = 0.0f)
		{
			SetStyle(style, new Engine.ColourRGB(red, green, blue), alpha, scale);
		}

		/// <summary>Scroll down.</summary>
		public void StartScroll(float speed)
		{
			// UpdateLayout sees IsScrolling, hides the scroll bar and moves the position to minus
			// ViewHeight, so the text rolls in from below the box.
			state.IsScrolling = true;
			state.ScrollSpeed = speed;
			UpdateLayout();
		}

		/// <summary>Update text.</summary>
		public void LayoutLines()
		{
			// Spans and lines are cleared first, so empty text leaves nothing to draw.
			ClearLines();
			if (!StringExtensions.IsNotNullOrEmpty(state.Text))
			{
				return;
			}
			state.Spans.Clear();
			state.Lines.Clear();
			int length = state.Text.Length;
			int lineStart = 0;
			DialogueBox.LineSpan span = new DialogueBox.LineSpan();
			// Walks the text once, opening a span at each line start or tag and closing it at a
			// newline, at the last character, or at the character before a tag. For '<2>Hi\nBye'
			// this gives a centered style-2 span 3..5 ('Hi') and an untagged span 6..9 ('Bye').
			for (int i = 0; i < length; i++)
			{
				int tagStyle = -1;
				// A tag is three characters: '<' or '>', then a digit 0 to 5, then '<' or '>'.
				if (i < length - 2 && (state.Text[i] == '<' || state.Text[i] == '>') && state.Text[i + 1] >= '0' && state.Text[i + 1] <= '5' && (state.Text[i + 2] == '<' || state.Text[i + 2] == '>'))
				{
					tagStyle = (int)(state.Text[i + 1] - '0');
				}
				int nextTagStyle = -1;
				// Looks one character ahead, so the current span ends just before a tag and the
				// tag opens a new span.
				if (i < length - 3 && (state.Text[i + 1] == '<' || state.Text[i + 1] == '>') && state.Text[i + 2] >= '0' && state.Text[i + 2] <= '5' && (state.Text[i + 3] == '<' || state.Text[i + 3] == '>'))
				{
					nextTagStyle = (int)(state.Text[i + 2] - '0');
				}
				// The span object is reused; its fields are reset here whenever a new span begins.
				if (i == lineStart || tagStyle >= 0)
				{
					// An untagged start stores -1, which later draws in BaseColour.
					span.Style = (sbyte)tagStyle;
					if (tagStyle >= 0)
					{
						// The bracket pair chooses the alignment: '<n<' is left, '>n>' right,
						// '<n>' centered, and '>n<' unspecified.
						if (state.Text[i] == '<' && state.Text[i + 2] == '<')
						{
							span.Alignment = TextRenderer.HorizontalAlignment.Left;
						}
						else if (state.Text[i] == '>' && state.Text[i + 2] == '>')
						{
							span.Alignment = TextRenderer.HorizontalAlignment.Right;
						}
						else if (state.Text[i] == '<' && state.Text[i + 2] == '>')
						{
							span.Alignment = TextRenderer.HorizontalAlignment.Center;
						}
						else
						{
							span.Alignment = TextRenderer.HorizontalAlignment.Unspecified;
						}
					}
					else
					{
						span.Alignment = TextRenderer.HorizontalAlignment.Unspecified;
					}
					if (tagStyle >= 0)
					{
						// Skips the three tag characters. lineStart is the tag's position because
						// the look-ahead closed the previous span just before it.
						span.Start = lineStart + 3;
					}
					else
					{
						span.Start = lineStart;
					}
				}
				// A newline ends the span without being included in it; any other end keeps the
				// current character.
				if (state.Text[i] == '\n' || i == length - 1 || nextTagStyle >= 0)
				{
					if (state.Text[i] == '\n')
					{
						span.End = i;
					}
					else
					{
						span.End = i + 1;
						if (span.End >= length)
						{
							span.End = length;
						}
					}
					// A copy is stored because span is reused for the next line.
					state.Spans.Add(new DialogueBox.LineSpan
					{
						Alignment = span.Alignment,
						Style = span.Style,
						Start = span.Start,
						End = span.End
					});
					// The next span begins after the newline or at the tag.
					lineStart = i + 1;
				}
			}
			// Parsing alone does not wrap, so the display lines are rebuilt from the new spans.
			BuildTextRuns();
		}

		/// <summary>Update fit widget.</summary>
		public void BuildTextRuns()
		{
			// Needs text, a valid FontId and its font; if any of these is missing, Lines and
			// TotalHeight stay as they were.
			if (!StringExtensions.IsNotNullOrEmpty(state.Text))
			{
				return;
			}
			if (FontId < 0)
			{
				return;
			}
			TextRenderer font = Host.Fonts.GetFontGraphics(FontId);
			if (font == null)
			{
				return;
			}
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			// Saved so the font's scale can be put back after the per-style changes below.
			Microsoft.Xna.Framework.Vector2 savedScale = font.GetScale();
			SetFrameOffset(font, layout.FontScale, OffsetX, OffsetY);
			// The text rectangle is the bounds inset by the padding on each side.
			float left = Bounds2.X + layout.PaddingX;
			float right = Bounds2.X + Bounds2.W - layout.PaddingX;
			float top = Bounds2.Y + layout.PaddingY;
			float bottom = Bounds2.Y + Bounds2.H - layout.PaddingY;
			bool fitsInView = false;
			if (StringExtensions.IsNullOrEmpty(state.Text))
			{
				fitsInView = true;
			}
			else
			{
				// Measures the whole text with tags removed to learn whether it fits in the box;
				// for example, '<1<Hi' is measured as 'Hi'.
				int length = state.Text.Length;
				string text = "";
				for (int i = 0; i < length; i++)
				{
					if (i < length - 2 && (state.Text[i] == '<' || state.Text[i] == '>') && state.Text[i + 1] >= '0' && state.Text[i + 1] <= '5' && (state.Text[i + 2] == '<' || state.Text[i + 2] == '>'))
					{
						// Jumps past the tag; the loop's own increment skips its third character.
						i += 2;
					}
					else
					{
						text += state.Text[i].ToString();
					}
				}
				font.LayoutText(left, top, right - left, bottom - top, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Top, new LocalizedText(text), false, 0, null, out var _, out var _, out var _, out fitsInView);
				text = null;
			}
			if (fitsInView)
			{
				state.ScrollBarVisible = false;
			}
			else
			{
				state.ScrollBarVisible = true;
				// Text that overflows is wrapped in a narrower column so it does not run under the
				// scroll bar.
				right = Bounds2.X + Bounds2.W - layout.ScrollBarWidth - layout.PaddingX;
			}
			float lineHeight = font.GetLineHeightScaled(true, true);
			// A zero line height would put every line at the same Y, so the layout is dropped
			// instead.
			if (lineHeight <= 0.0f)
			{
				state.TotalHeight = 0.0f;
				state.ViewHeight = 0.0f;
				state.Lines.Clear();
				state.Spans.Clear();
				return;
			}
			state.Lines.Clear();
			if (StringExtensions.IsNotNullOrEmpty(state.Text))
			{
				float lineY = 0.0f;
				for (int j = 0; j < state.Spans.Count; j++)
				{
					DialogueBox.LineSpan span = state.Spans[j];
					// Empty spans, such as the gap between two newlines, and out-of-range spans
					// still add an empty line, so blank lines keep their height.
					if (span.Start >= 0 && span.End <= state.Text.Length && span.Start < span.End)
					{
						string lineText = state.Text.Substring(span.Start, span.End - span.Start);
						float scale;
						// Only styles 1 to 4 with a positive Scale change the size, and the frame
						// offset is scaled to match.
						if (span.Style > 0 && span.Style <= state.Styles.Length && state.Styles[span.Style - 1].Scale > 0.0f)
						{
							scale = state.Styles[span.Style - 1].Scale;
							SetFrameOffset(font, layout.FontScale, OffsetX * scale, OffsetY * scale);
						}
						else
						{
							scale = 1f;
							SetFrameOffset(font, layout.FontScale, OffsetX, OffsetY);
						}
						System.Collections.Generic.List<TextRenderer.LineSegment> segments = new System.Collections.Generic.List<TextRenderer.LineSegment>();
						// Wraps this span to the column width; each wrapped piece comes back as
						// one segment.
						font.LayoutText(left, top, right - left, bottom - top, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Top, new LocalizedText(lineText), false, 0, segments, out var _, out var _, out int lineCount, out var _);
						if (lineCount >= 1)
						{
							foreach (TextRenderer.LineSegment item in segments)
							{
								item.HorizontalAlign = span.Alignment;
								// Y is relative to the content top; DrawLines adds the box top,
								// scroll and centering. Each line advances by lineHeight times its
								// style scale, so with lineHeight 20 and scale 1.5 the next line
								// starts 30 lower.
								item.Position.Y = lineY;
								state.Lines.Add(new DialogueBox.LineItem
								{
									StyleIndex = span.Style,
									Line = new TextRenderer.LineSegment(item)
								});
								lineY += lineHeight * scale;
							}
						}
						else
						{
							// A span the font could not lay out still takes up one unscaled line.
							Log2.Error("Bad num lines (" + lineCount + ") for string <" + lineText + ">");
							state.Lines.Add(new DialogueBox.LineItem
							{
								StyleIndex = -1
							});
							lineY += lineHeight;
						}
					}
					else
					{
						state.Lines.Add(new DialogueBox.LineItem
						{
							StyleIndex = -1
						});
						lineY += lineHeight;
					}
				}
				state.TotalHeight = lineY;
			}
			else
			{
				state.Spans.Clear();
				state.TotalHeight = 0.0f;
			}
			// The padded inner height; with H 200 and PaddingY 10 it is 180.
			state.ViewHeight = Bounds2.H - layout.PaddingY - layout.PaddingY;
			font.SetScale(savedScale);
			// Centering depends on the TotalHeight just computed.
			UpdateCentering();
			if (StringExtensions.IsNotNullOrEmpty(state.Text))
			{
				bool valid = true;
				int textLength = state.Text.Length;
				// Any span that reaches past the text length empties the layout through ClearText.
				for (int k = 0; k < state.Spans.Count; k++)
				{
					DialogueBox.LineSpan checkSpan = state.Spans[k];
					if (checkSpan.Start > textLength)
					{
						Log2.Error(k + ": Bad start pos " + checkSpan.Start + " (" + textLength + ").");
						valid = false;
					}
					if (checkSpan.End > textLength)
					{
						Log2.Error(k + ": Bad end pos " + checkSpan.End + " (" + textLength + ").");
						valid = false;
					}
				}
				if (!valid)
				{
					ClearText();
				}
			}
		}

		/// <summary>Prepare scrolling variables.</summary>
		private void UpdateCentering()
		{
			// With H 200, PaddingY 10 and TotalHeight 100, the offset is (200 - 10 - 100) / 2 =
			// 45. Text taller than that space gets no offset and starts at the top.
			if (state.IsCentered)
			{
				MessageWindowManager.WindowLayout layout = GetTextMetrics();
				state.CenterOffset = (Bounds2.H - layout.PaddingY - state.TotalHeight) / 2f;
				if (state.CenterOffset <= 0f)
				{
					state.CenterOffset = null;
				}
			}
			else
			{
				state.CenterOffset = null;
			}
		}

		/// <summary>Set centered.</summary>
		public void SetCentered(bool centered = true)
		{
			// The offset is recomputed right away from the current TotalHeight.
			state.IsCentered = centered;
			UpdateCentering();
		}

		/// <summary>Update component.</summary>
		internal override void LayoutChildren()
		{
			// The size may have changed, so spans are rewrapped and the scroll geometry is
			// refreshed. Parsing is not repeated, since spans do not depend on size.
			BuildTextRuns();
			UpdateLayout();
		}

		/// <summary>Update component.</summary>
		internal override bool ProcessInput()
		{
			NotifyPressed();
			// Auto-scroll takes over the update and reports it as handled, ignoring touch and
			// scroll bar input.
			if (state.IsScrolling)
			{
				return AdvanceScroll();
			}
			if (!IsReady())
			{
				return false;
			}
			// Only phones and tablets use the swipe; elsewhere the scroll bar alone moves the
			// text.
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return false;
			}
			if (swipe.IsEnabled())
			{
				// Swiping is ignored while the scroll bar thumb is being dragged, so the two do
				// not pull the position in different directions.
				if (scrollBar == null || !scrollBar.IsDragging())
				{
					swipe.Update();
					state.ScrollPosition.SetValue(swipe.GetOffsetY());
					if (scrollBar != null)
					{
						// Keeps the scroll bar in step with the position the swipe just set.
						scrollBar.ApplyBoundValue(false);
					}
				}
			}
			return true;
		}

		/// <summary>Inertial scroll.</summary>
		internal override void OnPress()
		{
			if (state.IsScrolling)
			{
				AdvanceScroll();
			}
		}

		/// <summary>Scroll down.</summary>
		private bool AdvanceScroll()
		{
			if (!state.IsScrolling)
			{
				return false;
			}
			// Only a shown, active control advances.
			if (!IsShown2 || !IsActive4)
			{
				return false;
			}
			Engine.FloatHolder position = state.ScrollPosition;
			// Speed is scaled by the view height relative to the viewport height and by the fixed
			// step. With speed 2, ViewHeight 300, viewport height 600 and a step of 1/60 s, the
			// text moves 2 * 25 / 60, about 0.83 per step.
			position.SetValue(position.GetValue() + state.ScrollSpeed * (state.ViewHeight * 50f / (float)Host2.ViewportManager.CurrentSize().H) * Host2.FixedStepSeconds);
			// Once the last line has scrolled past the top, the text restarts from just below the
			// box, so the scroll loops.
			if (state.ScrollPosition.GetValue() > state.TotalHeight)
			{
				state.ScrollPosition.SetValue(0f - state.ViewHeight);
			}
			return true;
		}

		/// <summary>Display on current draw batch.</summary>
		internal override void Draw()
		{
			if (!CanBeClicked())
			{
				return;
			}
			TextureButtonManager.ButtonState2 buttonState = ResolveState();
			// Draws the background, narrowed while the scroll bar is shown.
			ApplyState(buttonState);
			DrawLines();
			EndClip();
			NotifyPressed();
			if (scrollBar != null)
			{
				// Drawn after the text so the bar is on top.
				scrollBar.Draw();
			}
		}

		/// <summary>Add quad to draw.</summary>
		internal override void ApplyState(TextureButtonManager.ButtonState2 buttonState)
		{
			if (!state.ScrollBarVisible)
			{
				DrawCurrentState(buttonState);
				return;
			}
			// Bounds2.W is narrowed only for this draw and restored right after, so the layout
			// code keeps the full width.
			Bounds2.W -= state.Layout.ScrollBarWidth;
			DrawCurrentState(buttonState);
			Bounds2.W += state.Layout.ScrollBarWidth;
		}

		/// <summary>Display text.</summary>
		public void DrawLines()
		{
			// There is nothing to draw until BuildTextRuns has produced lines.
			if (state.Lines == null || state.Lines.Count <= 0)
			{
				return;
			}
			if (FontId < 0)
			{
				return;
			}
			TextRenderer font = Host.Fonts.GetFontGraphics(FontId);
			if (font == null)
			{
				return;
			}
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			float left = Bounds2.X + layout.PaddingX;
			// The right edge follows ContentWidth, so text stops short of a visible scroll bar.
			float right = left + state.Layout.ContentWidth - layout.PaddingX - layout.PaddingX;
			float top = Bounds2.Y + layout.PaddingY;
			float bottom = top + Bounds2.H - layout.PaddingY - layout.PaddingY;
			bool wasClipping = false;
			// The scissor covers the full padded width and the inner height, so lines scrolled
			// partly out are cut at the padding.
			if (Host.IsClippingEnabled())
			{
				wasClipping = Host.Renderer.IsCropActive();
				ApplyScissor(left - layout.PaddingX, top, right - left + layout.PaddingX + layout.PaddingX, bottom - top);
			}
			// startedDrawing tells whether this call opened a draw batch; only in that case is the
			// batch closed below.
			font.BeginDrawingChecked2(1, out var startedDrawing);
			float lineHeight = font.GetLineHeightScaled(true, true);
			for (int i = 0; i < state.Lines.Count; i++)
			{
				DialogueBox.LineItem item = state.Lines[i];
				if (item.Line == null)
				{
					continue;
				}
				// Screen Y comes from the stored content Y: add the box top, subtract the scroll,
				// and add any centering offset.
				float lineY = top + item.Line.Position.Y - state.ScrollPosition.GetValue();
				if (state.CenterOffset.HasValue)
				{
					lineY += state.CenterOffset.Value;
				}
				// Lines up to one line height above the top still draw, so a line partly scrolled
				// out is cut by the scissor instead of vanishing.
				if (lineY >= top - lineHeight && lineY <= bottom)
				{
					float scale = 1f;
					Engine.ColourRGBA colour;
					// Untagged (-1), style 0 and style 5 lines use the control's BaseColour.
					if (item.StyleIndex <= 0 || item.StyleIndex >= 5)
					{
						colour = BaseColour;
					}
					else
					{
						colour = state.Styles[item.StyleIndex - 1].Colour;
					}
					TextRenderer.HorizontalAlignment alignment;
					// A tag's own alignment comes first, then the control's Alignment, and Left if
					// both are unspecified.
					if (item.Line.HorizontalAlign == TextRenderer.HorizontalAlignment.Center)
					{
						alignment = TextRenderer.HorizontalAlignment.Center;
					}
					else if (item.Line.HorizontalAlign == TextRenderer.HorizontalAlignment.Left)
					{
						alignment = TextRenderer.HorizontalAlignment.Left;
					}
					else if (item.Line.HorizontalAlign == TextRenderer.HorizontalAlignment.Right)
					{
						alignment = TextRenderer.HorizontalAlignment.Right;
					}
					else if (Alignment == TextRenderer.HorizontalAlignment.Center)
					{
						alignment = TextRenderer.HorizontalAlignment.Center;
					}
					else if (Alignment == TextRenderer.HorizontalAlignment.Left)
					{
						alignment = TextRenderer.HorizontalAlignment.Left;
					}
					else if (Alignment == TextRenderer.HorizontalAlignment.Right)
					{
						alignment = TextRenderer.HorizontalAlignment.Right;
					}
					else
					{
						alignment = TextRenderer.HorizontalAlignment.Left;
					}
					float textX;
					// The x passed to DrawTextAligned is the anchor for the chosen alignment: the
					// left edge, the middle, or the right edge.
					if (alignment == TextRenderer.HorizontalAlignment.Left)
					{
						textX = left;
					}
					else if (alignment == TextRenderer.HorizontalAlignment.Center)
					{
						textX = (right - left) / 2f + left;
					}
					else
					{
						textX = right;
					}
					font.SetTint(colour);
					// Scale follows the same rule as in BuildTextRuns, so drawn lines match their
					// laid-out spacing.
					if (item.StyleIndex > 0 && item.StyleIndex <= state.Styles.Length && state.Styles[item.StyleIndex - 1].Scale > 0.0f)
					{
						scale = state.Styles[item.StyleIndex - 1].Scale;
						SetFrameOffset(font, layout.FontScale, OffsetX * scale, OffsetY * scale);
					}
					else
					{
						SetFrameOffset(font, layout.FontScale, OffsetX, OffsetY);
					}
					if (LocalizedTextExtensions.IsNotBlank(item.Line.Text))
					{
						font.DrawTextAligned(textX, lineY, alignment, item.Line.VerticalAlign, item.Line.Text, false);
					}
				}
				else if (lineY > bottom)
				{
					// Lines are stored in increasing Y, so once one line is below the bottom, all
					// later ones are too.
					break;
				}
			}
			if (Host.IsClippingEnabled())
			{
				if (wasClipping)
				{
					EndClip();
				}
				else
				{
					EndClip();
				}
			}
			if (startedDrawing)
			{
				font.EndDrawing();
			}
		}

		/// <summary>Update scroll controls.</summary>
		public void UpdateLayout()
		{
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			// Centers the thumb in its slot: with a slot width of 16 and a bar width of 10, the
			// inset is 3 on each side.
			float thumbInset = (layout.ScrollBarSlotWidth - layout.ScrollBarWidth) / 2f;
			state.Layout.ScrollBarLeft = Bounds2.X + Bounds2.W - layout.ScrollBarSlotWidth;
			state.Layout.ViewTop = Bounds2.Y;
			state.Layout.ViewRight = Bounds2.X + Bounds2.W;
			state.Layout.ViewBottom = Bounds2.Y + Bounds2.H;
			state.Layout.ScrollBarWidth = state.Layout.ViewRight - state.Layout.ScrollBarLeft;
			state.Layout.ViewHeight = state.Layout.ViewBottom - state.Layout.ViewTop;
			state.Layout.ThumbLeft = state.Layout.ScrollBarLeft + thumbInset;
			state.Layout.ThumbRight = state.Layout.ViewRight - thumbInset;
			state.Layout.ThumbWidth = state.Layout.ThumbRight - state.Layout.ThumbLeft;
			// The bar is hidden when the text fits, when nothing is laid out, or during
			// auto-scroll; the text then spans the full width.
			if (!state.ScrollBarVisible || state.TotalHeight <= state.ViewHeight || state.Lines.Count == 0 || state.IsScrolling)
			{
				state.ScrollBarVisible = false;
				state.Layout.ContentWidth = Bounds2.W;
				state.Layout.ThumbTop = 0f;
				state.Layout.ThumbBottom = 0f;
				state.Layout.ThumbHeight = 0f;
				if (scrollBar != null)
				{
					scrollBar.Disable();
				}
				// Normal text returns to the top. Auto-scroll starts one view height below, so the
				// first line rolls in from the bottom.
				if (!state.IsScrolling)
				{
					state.ScrollPosition.SetValue(0f);
				}
				else
				{
					state.ScrollPosition.SetValue(0f - state.ViewHeight);
				}
				return;
			}
			// ViewHeight over TotalHeight is the visible share; 180 over 360 gives 0.5, which the
			// 3-unit minimum below then raises.
			state.Layout.ThumbHeight = state.ViewHeight / state.TotalHeight;
			if (state.Layout.ThumbHeight < 3f)
			{
				state.Layout.ThumbHeight = 3f;
			}
			// The position is truncated to a whole number first: with ViewHeight 180, TotalHeight
			// 360 and scroll 90.7, the thumb sits 180 * 90 / 360 = 45 below the top.
			state.Layout.ThumbTop = Bounds2.Y + state.ViewHeight * (int)state.ScrollPosition.GetValue() / state.TotalHeight;
			state.Layout.ThumbBottom = state.Layout.ThumbTop + state.Layout.ThumbHeight;
			// A thumb running past the bottom of the box is shifted up so it ends there.
			if (state.Layout.ThumbBottom > state.Layout.ViewBottom)
			{
				state.Layout.ThumbBottom = state.Layout.ViewBottom;
				state.Layout.ThumbTop = state.Layout.ThumbBottom - state.Layout.ThumbHeight;
			}
			state.ScrollBarVisible = true;
			state.Layout.ContentWidth = Bounds2.W - state.Layout.ScrollBarWidth;
			// On phones and tablets the swipe area covers the box and may scroll from 0 to
			// TotalHeight minus ViewHeight, starting at the current position.
			if (PlatformDetector.IsPhoneOrTablet())
			{
				Engine.Dimension holeRelDim;
				holeRelDim.X = Bounds2.X;
				holeRelDim.Y = Bounds2.Y;
				holeRelDim.W = Bounds2.W;
				holeRelDim.H = Bounds2.H;
				if (state.ViewHeight >= state.TotalHeight)
				{
					holeRelDim.W -= layout.ScrollBarWidth;
				}
				if (state.TotalHeight > 0f && state.ViewHeight > 0f)
				{
					float maxScroll;
					if (state.ViewHeight >= state.TotalHeight)
					{
						maxScroll = 0f;
					}
					else
					{
						maxScroll = state.TotalHeight - state.ViewHeight;
					}
					swipe.Configure(holeRelDim, true, false, 0f, 0f, 0f, 0f, 0f, false, true, state.ScrollPosition.GetValue(), 0f, maxScroll, state.ViewHeight, 0f, true, 1f);
				}
				else
				{
					swipe.Disable();
				}
			}
			if (scrollBar != null)
			{
				Engine.Dimension reldim = new Engine.Dimension(Bounds.X + Bounds.W - layout.ScrollBarWidth, Bounds.Y, layout.ScrollBarWidth, Bounds.H);
				scrollBar.SetBoundsFrom(reldim);
				scrollBar.UpdateLayout();
				// The range runs to TotalHeight minus ViewHeight, with a page of ViewHeight and a
				// step of 1; the bar then reads its value from ScrollPosition.
				scrollBar.SetRange(-0.1f, state.TotalHeight - state.ViewHeight, state.ViewHeight, 1f);
				scrollBar.SetValueFromHolder(state.ScrollPosition, 1f, false);
			}
		}

		/// <summary>String Needs Scrolling boolean.</summary>
		public bool HasScrollBar()
		{
			// Reflects the last layout: true only when the text overflowed and UpdateLayout kept
			// the bar.
			return state.ScrollBarVisible;
		}

		/// <summary>Check input.</summary>
		internal override bool HandleAction(sbyte pointerId, bool isDown, byte buttons, bool isMoving)
		{
			if (scrollBar != null)
			{
				// The scroll bar gets the event while it is being dragged or under the pointer.
				// The swipe is then moved to the same position, so a later swipe starts from
				// there.
				if (scrollBar.DragState != 0 || Host.IsMouseOver(scrollBar.Bounds2))
				{
					bool handled = scrollBar.HandleAction(pointerId, isDown, buttons, isMoving);
					if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled())
					{
						swipe.SetValueY(state.ScrollPosition.GetValue());
					}
					return handled;
				}
			}
			if (!CanHandle(pointerId, isDown, buttons))
			{
				return false;
			}
			// On phones and tablets, touch events in the text area go to the swipe.
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled() && swipe.ProcessTouch(pointerId, isDown, Host.MousePosition, false, false, isMoving))
			{
				return true;
			}
			return false;
		}

		/// <summary>Trigger mouse/touch exit response.</summary>
		internal override void CancelPress()
		{
			if (scrollBar != null)
			{
				scrollBar.CancelPress();
			}
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled())
			{
				swipe.ProcessTouch(0, false, Host.MousePosition, true, false, false);
			}
		}

		/// <summary>Respond to mouse up.</summary>
		internal override bool TryMoveFocus()
		{
			if (!IsActive())
			{
				return false;
			}
			// A drag on the scroll bar ends here, and the layout is refreshed so the thumb matches
			// the final position.
			if (scrollBar != null && scrollBar.DragState != 0)
			{
				scrollBar.TryMoveFocus();
				UpdateLayout();
				return true;
			}
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled() && swipe.ProcessDrag(Host.MousePosition, 0))
			{
				// A completed swipe has the manager redraw.
				Host.RequestRedraw();
				return true;
			}
			return false;
		}

		/// <summary>Respond to mouse wheel.</summary>
		internal override bool HandleScroll(float amount)
		{
			if (!IsFullyActive())
			{
				return false;
			}
			if (scrollBar != null)
			{
				float previous = scrollBar.GetFloatValue();
				// The wheel amount is multiplied by 25 before it reaches the scroll bar.
				if (scrollBar.HandleScroll(amount * 25f))
				{
					// When a positive wheel amount leaves a nonzero position unchanged, the
					// position is set to 0 and pushed back to the bar.
					if (scrollBar.GetFloatValue() == previous && previous > 0f && amount > 0f)
					{
						state.ScrollPosition.SetValue(0f);
						scrollBar.ApplyBoundValue(false);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>Check to see if the mouse is over the additional region of the component.</summary>
		internal override bool IsDragging()
		{
			if (scrollBar != null)
			{
				// Reports the scroll bar's drag, not the pointer position.
				return scrollBar.IsDragging();
			}
			return false;
		}

		/// <summary>Press key.</summary>
		internal override bool HandleCommand(VirtualKey key)
		{
			if (!IsReady2())
			{
				return false;
			}
			if (scrollBar != null)
			{
				// Key commands only move the scroll bar; without a bar they are not handled.
				return scrollBar.HandleCommand(key);
			}
			return false;
		}

		/// <summary>Handle cursors.</summary>
		internal override bool HandleInput(MessageWindowManager.InputEvent input)
		{
			// Input kinds become scroll keys. None acts on release as page down, and Tap or
			// DragStart as page up; Wheel, Hover and the shoulders act on press as arrow up, arrow
			// down, page up and page down. These kinds always report handled, even if the key did
			// nothing.
			switch (input.Kind)
			{
			case MessageWindowManager.InputKind.None:
				if (!input.Pressed)
				{
					HandleCommand(VirtualKey.PageDown);
				}
				return true;
			case MessageWindowManager.InputKind.Tap:
			case MessageWindowManager.InputKind.DragStart:
				if (!input.Pressed)
				{
					HandleCommand(VirtualKey.PageUp);
				}
				return true;
			case MessageWindowManager.InputKind.Wheel:
			case MessageWindowManager.InputKind.ShoulderLeft:
			case MessageWindowManager.InputKind.Hover:
			case MessageWindowManager.InputKind.ShoulderRight:
				if (input.Pressed)
				{
					if (input.Kind == MessageWindowManager.InputKind.Wheel)
					{
						HandleCommand(VirtualKey.ArrowUp);
					}
					if (input.Kind == MessageWindowManager.InputKind.Hover)
					{
						HandleCommand(VirtualKey.ArrowDown);
					}
					if (input.Kind == MessageWindowManager.InputKind.ShoulderLeft)
					{
						HandleCommand(VirtualKey.PageUp);
					}
					if (input.Kind == MessageWindowManager.InputKind.ShoulderRight)
					{
						HandleCommand(VirtualKey.PageDown);
					}
				}
				return true;
			default:
				return false;
			}
		}

		/// <summary>Respond to joypad stick.</summary>
		internal override bool HandleAxis(float x, float y)
		{
			if (scrollBar != null)
			{
				// A centred stick is not consumed, so other handlers can still use it.
				if (y == 0f)
				{
					return false;
				}
				// The stick deflection is applied per second through FixedStepSeconds, as a fraction of
				// the scroll range.
				scrollBar.AdjustByFraction(y * 1f * Host2.FixedStepSeconds, true);
				return true;
			}
			return false;
		}

		/// <summary>Activate component.</summary>
		internal override void Press()
		{
			// Press runs the base first and Release runs it last, so the two calls mirror each
			// other around the scroll bar.
			base.Press();
			if (scrollBar != null)
			{
				scrollBar.Press();
			}
		}

		/// <summary>Reset focus.</summary>
		internal override void Release()
		{
			if (scrollBar != null)
			{
				scrollBar.Release();
			}
			base.Release();
		}

		/// <summary>Clear up.</summary>
		public void ClearLines()
		{
			// Keeps the Text string and the scroll position; only the parsed results are removed.
			state.Spans?.Clear();
			state.Lines?.Clear();
		}
	}
}
