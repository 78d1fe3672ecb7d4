using System;
using App;
using Core;
using Engine;
using Hud;

namespace DeckGenerator
{
	/// <summary>
	/// A multi-line, scrollable text display.
	/// </summary>
	public class MultiLineTextBox : Control
	{
		#region Sub-Classes

		/// <summary>
		/// The callback delegate for
		/// a change in the scroll position.
		/// Send in the scrollbar position if there is a scrollbar,
		/// otherwise send in null.
		/// </summary>
		public delegate void PositionChangedHandler(float? scrollPos);

		/// <summary>
		/// Holds information about a line.
		/// </summary>
		class LineEntry
		{
			public LocalizedText Text;

			public ColourRGBA? ReplacementColour;

			public LineEntry()
			{
			}
		}

		/// <summary>
		/// A range of selected lines.
		/// </summary>
		public class LineRange
		{
			public int FirstLine;
			public int LastLine;

			public LineRange()
			{
			}

			public LineRange(int firstLine, int lastLine)
			{
				FirstLine = firstLine;
				LastLine = lastLine;
			}

			public LineRange(int line)
			{
				FirstLine = line;
				LastLine = line;
			}
		}

		#endregion

		#region Constants

		/// <summary>
		/// Name of vertical scroll bar graphic.
		/// </summary>
		public const string VerticalScrollBarId = "MWIN_ED_VS_ID";

		/// <summary>
		/// Name of horizontal scroll bar graphic.
		/// </summary>
		public const string HorizontalScrollBarId = "MWIN_ED_HS_ID";

		#endregion

		#region Fields

		public PositionChangedHandler PositionChanged;

		/// <summary>
		/// List of lines to display.
		/// </summary>
		LineEntry[] lines;

		/// <summary>
		/// The text is separated from the left and right border
		/// by this many pixels.
		/// </summary>
		float marginX;

		/// <summary>
		/// The text is separated from the top and bottom border
		/// by this many pixels.
		/// </summary>
		float marginY;

		/// <summary>
		/// The area the text is drawn into.
		/// </summary>
		Dimension textArea;

		/// <summary>
		/// How many lines fit into the text area.
		/// </summary>
		int visibleLineCount;

		/// <summary>
		/// If we have a vertical scrollbar.
		/// </summary>
		bool verticalBarOn;

		/// <summary>
		/// If we have a horizontal scrollbar.
		/// </summary>
		bool horizontalBarOn;

		/// <summary>
		/// Is the user allowed to select a
		/// range of lines with the mouse?
		/// </summary>
		bool selectionEnabled;

		/// <summary>
		/// The currently selected lines.
		/// </summary>
		LineRange selection;

		/// <summary>
		/// When we begin selecting a range,
		/// this is the initial line selected.
		/// </summary>
		int selectionAnchor;

		/// <summary>
		/// Do we draw the background?
		/// </summary>
		bool drawBackground;

		/// <summary>
		/// Are line numbers shown in front of each line?
		/// </summary>
		bool showLineNumbers;

		SwipeAnimator swipe;
		ScrollBar verticalBar;
		Slider horizontalBar;

		/// <summary>
		/// Non-null if we have a vertical scroll bar,
		/// this is the latest outputted scrollbar position,
		/// used to detect changes in scrollbar value.
		/// </summary>
		float? lastScrollPosition;

		/// <summary>
		/// Where we're at when we scroll, in lines.
		/// </summary>
		readonly FloatHolder scrollPosition = new FloatHolder(0f);

		/// <summary>
		/// How far the horizontal scrollbar is scrolled, in characters.
		/// </summary>
		readonly FloatHolder horizontalScroll = new FloatHolder(0f);

		#endregion

		#region Constructors

		public MultiLineTextBox(MessageWindowManager manager, string id, Page page,
			string buttonId, float x, float y, float w, float h)
			: base(manager, id, page, Control.ControlKind.TextBox, buttonId, "", x, y, w, h)
		{
			Log2.Assert(manager != null && manager.Host != null, "");

			// Margins and flags are set before the text area is sized from them.
			ResetState();

			if (manager.Textures != null) {
				MessageWindowManager.WindowLayout layout = manager.Slots[(int)manager.GetLayout()];

				verticalBar = new ScrollBar(manager, VerticalScrollBarId, page, "MWIN_TEXBUT_DEFAULT", null,
					x + w - layout.ScrollBarWidth,
					y, layout.ScrollBarWidth, h);
				verticalBar.SetRange(0d, 1d, 0.1, 0.01);
				verticalBar.SetValue(0, false);
				verticalBar.Hide();
				textArea.W = Bounds.W - marginX - marginX;

				horizontalBar = new Slider(manager, HorizontalScrollBarId, page, "MWIN_TEXBUT_DEFAULT", null,
					x, y + h - layout.ScrollBarHeight,
					w, layout.ScrollBarHeight);
				horizontalBar.SetRange(0d, 1d, 0.1, 0.01);
				horizontalBar.SetValue(0, false);
				// The horizontal bar starts at the bottom, so its height is taken from the text
				// area.
				textArea.H = Bounds.H - marginY - marginY - horizontalBar.Bounds.H;
			} else {
				verticalBar = null;
				horizontalBar = null;
				horizontalBarOn = false;
				textArea.W = Bounds.W - marginX - marginX;
				textArea.H = Bounds.H - marginY - marginY;
			}

			swipe = new SwipeAnimator(manager.Host);
			initialized = true;
		}

		#endregion

		#region Destructor

		~MultiLineTextBox()
		{
			verticalBar = null;
			horizontalBar = null;

			ReleaseLines();

			ResetState();
		}

		#endregion

		/// <summary>
		/// Set values to a default.
		/// </summary>
		public override void ResetState()
		{
			marginX = 2f;
			marginY = 2f;
			verticalBarOn = false;
			horizontalBarOn = true;
			selectionEnabled = true;
			selection = null;
			drawBackground = true;
			showLineNumbers = false;

			scrollPosition.SetValue(0f);
			horizontalScroll.SetValue(0f);

			Kind = Control.ControlKind.TextBox;
			PositionChanged = null;
		}

		#region Setup

		/// <summary>
		/// Turns line selection with the mouse on or off.
		/// </summary>
		public void SetSelectionEnabled(bool enabled)
		{
			selectionEnabled = enabled;
		}

		#region TextSetup

		/// <summary>
		/// Clears all the text.
		/// </summary>
		public void ClearText()
		{
			SetTextInternal(null, false, null, null);
			Host.RequestRedraw();
		}

		/// <summary>
		/// Replaces the text in the widget.
		/// </summary>
		public void SetText(string text)
		{
			if (!initialized) {
				Log2.ReportNotSetup(null);
				return;
			}
			SetTextInternal(text, false, null, null);
			Host.RequestRedraw();
		}

		/// <summary>
		/// Adds text to the end of the widget and
		/// scrolls to the bottom line.
		/// prefix: put in front of each added line
		/// colour: the replacement colour for the added lines
		/// </summary>
		public void AppendText(string text, string prefix = null, ColourRGBA? colour = null)
		{
			if (!initialized) {
				Log2.ReportNotSetup(null);
				return;
			}
			SetTextInternal(text, true, prefix, colour);
			ScrollToBottom();
			Host.RequestRedraw();
		}

		/// <summary>
		/// Replaces the text in the widget with the text looked up for the key.
		/// lineNumbers: show line numbers in front of each line
		/// </summary>
		public void SetLocalizedText(string key, bool lineNumbers = false)
		{
			if (!initialized) {
				Log2.ReportNotSetup(null);
				return;
			}
			showLineNumbers = lineNumbers;

			string text = DataFile.ReadText(key);
			SetTextInternal(text, false, null, null);
			Host.RequestRedraw();
		}

		/// <summary>
		/// The actual code for setting the text. If the string
		/// is null, the text is cleared.
		/// 
		/// append: if true, add the lines to the current ones.
		/// prefix: put in front of each new line.
		/// colour: an optional replacement colour for the new lines
		/// </summary>
		void SetTextInternal(string text, bool append = false,
			string prefix = null, ColourRGBA? colour = null)
		{
			//no text
			if (text == null) {
				if (!append) {
					ReleaseLines();
				}
				UpdateLayout();
				return;
			}

			//convert string into lines
			string[] newLines;
			// Tabs become four spaces before measuring, so the measured width matches the text
			// that is stored and drawn.
			if (text.Contains("\t")) {
				newLines = text.Replace("\t", "    ").Split('\n');
			} else {
				newLines = text.Split('\n');
			}
			if (newLines == null || newLines.Length == 0) {
				if (!append) {
					ReleaseLines();
				}
				UpdateLayout();
				return;
			}

			if (!append || lines == null) {
				//clear & add lines
				lines = new LineEntry[newLines.Length];
				for (int i = 0; i < newLines.Length; i++) {
					lines[i] = new LineEntry
					{
						Text = new LocalizedText(prefix + newLines[i].TrimEnd('\r')),
						ReplacementColour = colour
					};
				}
			} else {
				int num = lines.Length;
				Array.Resize(ref lines, num + newLines.Length);
				for (int i = 0; i < newLines.Length; i++) {
					lines[num + i] = new LineEntry
					{
						Text = new LocalizedText(prefix + newLines[i].TrimEnd('\r')),
						ReplacementColour = colour
					};
				}
			}

			// Any new text invalidates the selection, since stored line indices may no longer
			// point at the same lines.
			selection = null;
			float maxWidth = 0f;
			int maxLength = 0;
			TextRenderer font = GetFrame();
			if (font != null) {
				PrepareFrame();
				foreach (LineEntry line in lines) {
					if (LocalizedTextExtensions.IsNotBlank(line.Text)) {
						float width = font.MeasureTextWidth(line.Text.GetKey(), false);
						if (width > maxWidth) {
							maxWidth = width;
							maxLength = line.Text.GetKey().Length;
						}
					}
				}

				Log2.DebugMessage("Max line width: " + maxWidth.ToString() + " (" + textArea.W.ToString() + ")");
				// The horizontal bar is only needed when the widest line is wider than the text
				// area. It is created on demand and released again once every line fits.
				if (maxWidth > textArea.W) {
					horizontalBarOn = true;

					if (horizontalBar == null) {
						horizontalBar = new Slider(Host, HorizontalScrollBarId, Canvas, "MWIN_TEXBUT_DEFAULT", null,
							0f, 0f, 1f, 1f);
						horizontalBar.SetRange(0d, 1d, 0.1, 0.01);
						horizontalBar.SetValue(0, false);
					}
					UpdateHorizontalBar();
					((Control)horizontalBar).Activate();
					// Characters that fit across the text area, scaled from the widest line. With
					// maxLength 100, maxWidth 800 and textArea.W 400, pageSize is 50 and the bar
					// ranges over 0..50 characters.
					int pageSize = (int)(maxLength * textArea.W / maxWidth);
					horizontalBar.SetRange(0, maxLength - pageSize, pageSize, 1);
					horizontalBar.Bind(horizontalScroll, 1f, false);
					// The horizontal bar takes space from the bottom of the text area.
					textArea.H = Bounds.H - marginY - marginY - horizontalBar.Bounds.H;
					if (base.IsHovered()) {
						horizontalBar.Press();
					}

					verticalBarOn = true;
				} else {
					horizontalBarOn = false;
					textArea.H = Bounds.H - marginY - marginY;
					if (horizontalBar != null) {
						((Control)horizontalBar).SetClickHandler(null, 0, 0, false);
						horizontalBar = null;
						horizontalScroll.SetValue(0f);
					}
				}
			}
			UpdateLayout();
		}

		#endregion

		#region Internal, compute the output text

		/// <summary>
		/// Given the position and dimensions of
		/// our horizontal scrollbar, compute the
		/// correct position for it and write it
		/// to the scrollbar.
		/// </summary>
		void UpdateHorizontalBar()
		{
			if (horizontalBar == null) {
				return;
			}
			if (!horizontalBarOn) {
				return;
			}
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			Dimension barDim;
			if (verticalBarOn) {
				barDim = new Dimension(
					Bounds.X + marginX,
					Bounds.Y + Bounds.H - marginY - layout.ScrollBarHeight,
					Bounds.W - marginX - marginX - layout.ScrollBarWidth,
					layout.ScrollBarHeight);
				horizontalBar.SetBoundsFrom(in barDim);
				return;
			}
			barDim = new Dimension(
				Bounds.X + marginX,
				Bounds.Y + Bounds.H - marginY - layout.ScrollBarHeight,
				Bounds.W - marginX - marginX,
				layout.ScrollBarHeight);
			horizontalBar.SetBoundsFrom(in barDim);
		}

		#region Computation

		/// <summary>
		/// Returns the array of lines as strings,
		/// in the order they are stored (oldest lines first).
		/// </summary>
		public string[] GetAllLines()
		{
			if (lines == null) {
				return new string[0];
			}
			string[] toks = new string[lines.Length];
			for (int num = 0; num < lines.Length; num++) {
				LineEntry entry = lines[num];
				toks[num] = entry == null || entry.Text == null
					? null
					: LocalizedTextExtensions.GetKeyOrNull(entry.Text);
			}
			return toks;
		}

		/// <summary>
		/// Returns the texts of the selected lines.
		/// Null means no selection,
		/// or something is wrong with the values.
		/// </summary>
		public string[] GetSelectedLines()
		{
			if (lines == null) {
				return null;
			}
			if (selection == null) {
				return null;
			}
			if (selection.LastLine < selection.FirstLine) {
				Log2.ReportInternalError(null);
				return null;
			}
			// Count is inclusive: lines 2..5 give 4 entries.
			string[] toks = new string[selection.LastLine - selection.FirstLine + 1];
			for (int num = selection.FirstLine; num <= selection.LastLine; num++) {
				if (num < 0 || num >= lines.Length) {
					Log2.Error("No line at " + num.ToString());
					return null;
				}
				LineEntry entry = lines[num];
				toks[num - selection.FirstLine] = entry == null || entry.Text == null
					? null
					: LocalizedTextExtensions.GetKeyOrNull(entry.Text);
			}
			return toks;
		}

		/// <summary>
		/// Gets the current selection.
		/// Returns null for none.
		/// </summary>
		public LineRange GetSelection()
		{
			return selection;
		}

		/// <summary>
		/// Sets the selection lines.
		/// Returns false if something is wrong with the numbers.
		/// </summary>
		public bool SetSelection(LineRange range)
		{
			// Null clears the selection. Otherwise both ends must lie in 0..count-1 with FirstLine
			// <= LastLine.
			if (range == null) {
				selection = null;
				return true;
			}
			if (range.FirstLine < 0 || range.FirstLine >= lines.Length) {
				Log2.Error("Bad first line num: " + range.FirstLine.ToString());
				return false;
			}
			if (range.LastLine < 0 || range.LastLine >= lines.Length) {
				Log2.Error("Bad last line num: " + range.LastLine.ToString());
				return false;
			}
			if (range.LastLine < range.FirstLine) {
				Log2.Error(String.Format("Bad selection ({0},{1}).",
					range.FirstLine,
					range.LastLine));
				return false;
			}
			if (selection == null) {
				selection = new LineRange(range.FirstLine, range.LastLine);
			} else {
				// The existing object is updated, so a range returned earlier by GetSelection sees
				// the new values.
				selection.FirstLine = range.FirstLine;
				selection.LastLine = range.LastLine;
			}

			return true;
		}

		/// <summary>
		/// Returns the entire text of this widget.
		/// </summary>
		public string GetText()
		{
			if (lines == null) {
				return null;
			}
			string text = "";
			for (int num = 0; num < lines.Length; num++) {
				LineEntry entry = lines[num];
				string lineText = entry == null || entry.Text == null
					? null
					: LocalizedTextExtensions.GetKeyOrNull(entry.Text);
				text = text + lineText + "\n";
			}
			// This strips every trailing newline, so trailing empty lines are not returned.
			text = text.TrimEnd('\n'); //remove extra new-line
			return text;
		}

		/// <summary>
		/// Returns the current selected text.
		/// Returns null if nothing selected.
		/// </summary>
		public string GetSelectedText()
		{
			if (lines == null) {
				return null;
			}
			if (selection == null) {
				return null;
			}
			string text = "";
			for (int num = selection.FirstLine; num <= selection.LastLine; num++) {
				LineEntry entry = lines[num];
				string lineText = entry == null || entry.Text == null
					? null
					: LocalizedTextExtensions.GetKeyOrNull(entry.Text);
				text = text + lineText + "\n";
			}
			text = text.TrimEnd('\n'); //remove extra new-lines
			return text;
		}

		/// <summary>
		/// Returns the number of lines in the widget.
		/// </summary>
		public int GetLineCount()
		{
			if (lines == null) {
				return 0;
			}
			return lines.Length;
		}

		/// <summary>
		/// Jumps directly to the line at the position
		/// specified.
		/// </summary>
		public void ScrollToLine(int line)
		{
			if (GetLineCount() <= 0) {
				return;
			}
			if (line < 0 || line >= GetLineCount()) {
				return;
			}
			scrollPosition.SetValue((float)line);
			UpdateLayout();
		}

		#endregion

		/// <summary>
		/// Jumps to the bottom line.
		/// </summary>
		public void ScrollToBottom()
		{
			if (lines == null || lines.Length == 0) {
				return;
			}
			// When fewer lines exist than fit on screen, the view stays at the top. With 25 lines
			// and 10 visible, the top line becomes 15.
			if (lines.Length < visibleLineCount) {
				return;
			}
			float oldVal = scrollPosition.GetValue();
			scrollPosition.SetValue((float)(GetLineCount() - visibleLineCount));
			UpdateLayout();
			// A redraw is requested only if the position actually moved.
			if (scrollPosition.GetValue() != oldVal) {
				Host.RequestRedraw();
			}
		}

		/// <summary>
		/// Returns the position of the first line on the display,
		/// in lines. The top line is position zero.
		/// </summary>
		public int GetFirstVisibleLine()
		{
			if (scrollPosition.GetValue() < 0f) {
				return 0;
			}
			return (int)scrollPosition.GetValue();
		}

		/// <summary>
		/// Returns the position of the last line on the display.
		/// </summary>
		public int GetLastVisibleLine()
		{
			// Clamped to the last line. With no lines this returns -1, which GetVisibleLineCount
			// turns into a count of 0.
			int last = (int)scrollPosition.GetValue() + visibleLineCount - 1;
			if (last >= GetLineCount()) {
				return GetLineCount() - 1;
			}
			return last;
		}

		/// <summary>
		/// Returns the number of lines visible for the
		/// display. The full graphic may not be occupied!
		/// </summary>
		public int GetVisibleLineCount()
		{
			int first = GetFirstVisibleLine();
			int count = GetLastVisibleLine() - first + 1;
			if (count < 0) {
				return 0;
			}
			return count;
		}

		/// <summary>
		/// Given the position of a visible line relative
		/// to the top of the list, gets the true line
		/// position relative to the first line.
		/// There is no error checking.
		/// </summary>
		public int GetLineFromVisibleIndex(int index)
		{
			return GetFirstVisibleLine() + index;
		}

		/// <summary>
		/// Asks for the display to be redrawn.
		/// </summary>
		public void RequestRedraw()
		{
			Host.RequestRedraw();
		}

		/// <summary>
		/// Asks for the display to be redrawn.
		/// </summary>
		public void Invalidate()
		{
			Host.RequestRedraw();
		}

		/// <summary>
		/// Returns the vertical scrollbar position,
		/// or null if there is no vertical scrollbar.
		/// </summary>
		public float? GetScrollPosition()
		{
			if (!verticalBarOn) {
				return null;
			}
			if (verticalBar == null) {
				return null;
			}
			return verticalBar.GetFloatValue();
		}

		/// <summary>
		/// Sets the vertical scrollbar position.
		/// </summary>
		public void SetScrollPosition(float position, bool notify, bool reportError = true)
		{
			if (!verticalBarOn || verticalBar == null) {
				if (reportError) {
					Log2.Error("Scrollbar is not on.");
				}
				return;
			}
			if (position < 0f) {
				Log2.Error("Bad pos: " + position.ToString());
				return;
			}
			verticalBar.SetValue(position, notify);
		}

		/// <summary>
		/// Recompute which lines should be
		/// visible, the text area and the scrollbars.
		/// Returns true if the vertical scrollbar is on.
		/// </summary>
		public bool UpdateLayout()
		{
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			textArea.X = Bounds.X + marginX;
			textArea.Y = Bounds.Y + marginY;
			textArea.W = Bounds.W - marginX - marginX;
			textArea.H = Bounds.H - marginY - marginY;
			if (horizontalBarOn) {
				textArea.H -= horizontalBar.Bounds.H;
			}
			ComputeVisibleLineCount();
			// Without a horizontal bar, horizontal scrolling returns to the first character; with
			// one, it stays where the bar holds it.
			if (!horizontalBarOn) {
				horizontalScroll.SetValue(0f);
			}

			// On phones and tablets the swipe animator scrolls between 0 and the last line that
			// can be at the top. It is disabled when there are no lines or none fit.
			if (PlatformDetector.IsPhoneOrTablet()) {
				float maxScroll;
				if (visibleLineCount >= GetLineCount()) {
					maxScroll = 0f;
				} else {
					maxScroll = GetLineCount() - visibleLineCount;
				}
				Dimension swipeArea = Bounds;
				if (visibleLineCount >= GetLineCount()) {
					// When all lines fit, the swipe area is narrowed by the scroll bar width.
					swipeArea.W -= layout.ScrollBarWidth;
				}
				if (GetLineCount() > 0 && visibleLineCount > 0) {
					swipe.Configure(in swipeArea, true, false,
						0f, 0f, 0f, 0f, 0f, false, true,
						scrollPosition.GetValue(), 0f, maxScroll,
						visibleLineCount * Bounds.H / Bounds.H, 0f,
						true, 1f);
				} else {
					swipe.Disable();
				}
			}

			// The position is captured before the bars change, so the NotifyPositionChanged calls
			// below report only a real change.
			CaptureScrollPosition();
			// When every line fits, the vertical bar is released and scrolling returns to the top.
			if (visibleLineCount >= GetLineCount()) {
				verticalBarOn = false;
				if (verticalBar != null) {
					((Control)verticalBar).SetClickHandler(null, 0, 0, false);
					verticalBar = null;
					scrollPosition.SetValue(0f);
				}
				NotifyPositionChanged();
				UpdateHorizontalBar();
				return false;
			}

			if (verticalBar == null) {
				verticalBar = new ScrollBar(Host, VerticalScrollBarId, Canvas, "MWIN_TEXBUT_DEFAULT", null,
					0f, 0f, 1f, 1f);
				verticalBar.SetRange(0d, 1d, 0.1, 0.01);
				verticalBar.SetValue(0, false);
			}
			Dimension barDim = new Dimension(
				Bounds.X + Bounds.W - marginX - layout.ScrollBarWidth,
				Bounds.Y + marginY,
				layout.ScrollBarWidth,
				Bounds.H - marginY - marginY);
			verticalBar.SetBoundsFrom(in barDim);
			verticalBar.Activate();
			// The vertical bar counts whole lines. With 40 lines and 10 visible it ranges over
			// 0..30 with a page size of 10.
			verticalBar.SetRange(0, GetLineCount() - visibleLineCount, visibleLineCount, 1);
			verticalBar.SetValueFromHolder(scrollPosition, 1f, false);
			textArea.W = Bounds.W - marginX - marginX - verticalBar.Bounds.W;
			if (base.IsHovered()) {
				verticalBar.Press();
			}

			verticalBarOn = true;
			NotifyPositionChanged();
			UpdateHorizontalBar();
			return true;
		}

		/// <summary>
		/// Stores the current vertical scrollbar position,
		/// if anyone listens for changes.
		/// </summary>
		void CaptureScrollPosition()
		{
			// Without a listener nothing is stored, so lastScrollPosition can be out of date until
			// one is set.
			if (PositionChanged == null) {
				return;
			}
			if (!verticalBarOn || verticalBar == null) {
				lastScrollPosition = null;
				return;
			}
			lastScrollPosition = verticalBar.GetFloatValue();
		}

		/// <summary>
		/// Tells the listener if the vertical scrollbar
		/// position has changed since it was last stored.
		/// </summary>
		void NotifyPositionChanged()
		{
			if (PositionChanged == null) {
				return;
			}
			// The listener is called only when the value differs from the stored one. Null means
			// there is no vertical bar.
			float? previous = lastScrollPosition;
			CaptureScrollPosition();
			if (lastScrollPosition != previous) {
				PositionChanged(lastScrollPosition);
			}
		}

		/// <summary>
		/// Computes how many lines fit into the text area.
		/// </summary>
		void ComputeVisibleLineCount()
		{
			visibleLineCount = 0;
			PrepareFrame();
			TextRenderer font = Host.Fonts.GetFontGraphics(FontId);
			if (font == null) {
				return;
			}
			float lineHeight = font.GetLineHeight();
			if (lineHeight <= 0f) {
				return;
			}
			if (textArea.H <= 0f) {
				return;
			}
			// The count is rounded, so a partly fitting line may be counted. With textArea.H 100
			// and lineHeight 16, 6.25 rounds to 6.
			visibleLineCount = MathUtil.Round(textArea.H / lineHeight);
		}

		#endregion

		#endregion

		#region Ticking

		internal override void LayoutChildren()
		{
			// A null swipe means construction has not finished, so there is no layout to update
			// yet.
			if (swipe == null) {
				return;
			}
			UpdateLayout();
			Host.RequestRedraw();
		}

		/// <summary>
		/// Handle swipe updates.
		/// Called once per frame.
		/// </summary>
		internal override bool ProcessInput()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) {
				return false;
			}
			if (!IsInteractive()) {
				return false;
			}
			// Swipe inertia settles only while the vertical bar is not held, and the bar is then
			// moved to the swiped position.
			if (swipe.IsEnabled()) {
				if (verticalBar == null || !verticalBar.IsDragging()) {
					swipe.Update();
					if (verticalBar != null) {
						verticalBar.ApplyBoundValue(false);
					}
				}
			}
			return true;
		}

		#endregion

		#region Drawing

		internal override void Draw()
		{
			if (!CanBeClicked()) {
				return;
			}
			TextureButtonManager.ButtonState2 state = ResolveState();
			if (drawBackground) {
				DrawCurrentState(state);
			}
			RenderPictureLayer();
			RenderState(state);
			OnDraw?.Invoke(this, in Bounds, state, DrawArgument);
			if (verticalBar != null) {
				ApplyScissorToSource();
				verticalBar.DrawFrame();
				EndClip();
			}
			if (horizontalBar != null) {
				ApplyScissorToSource();
				horizontalBar.DrawFrame();
				EndClip();
			}
			RefreshBounds();
		}

		internal override void RenderState(TextureButtonManager.ButtonState2 state)
		{
			if (lines == null) {
				return;
			}
			PrepareFrame();
			TextRenderer font = Host.Fonts.GetFontGraphics(FontId);
			if (font == null) {
				return;
			}
			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			bool clipping = Host.Renderer.IsCropActive();
			TextRenderer.HorizontalAlignment alignment = Alignment;
			float x = Bounds.X + marginX;
			float width = Bounds.W - marginX - marginX;
			float lineHeight = font.GetLineHeight();
			// Fractional part of the scroll position, as a negative line count. At scrollPosition
			// 3.4 the first line is 3 and offset is -0.4, so line 3 starts 0.4 line heights above
			// the text area top.
			float offset = -(scrollPosition.GetValue() - (int)scrollPosition.GetValue());
			int charOffset = (int)horizontalScroll.GetValue();
			int firstLine = GetFirstVisibleLine();
			// One extra line past the last fully visible one, so a partly shown bottom line is
			// drawn while scrolling. Indices at or past the line count are skipped inside the
			// loop.
			int lastLine = GetLastVisibleLine() + 1;
			float areaBottom = textArea.Y + textArea.H;
			bool tinted = false;
			float numberWidth = 35f;
			ColourRGBA numberColour = new ColourRGBA(1f, 1f, 1f, 0.2f);

			for (int num = firstLine; num <= lastLine; num++) {
				// Row on screen of line num, in line heights, including the fractional offset. At
				// scroll 3.4 with lineHeight 16, line 4 lands at (4 - 3 - 0.4) * 16 = 9.6 px below
				// textArea.Y.
				float y = (num - (int)scrollPosition.GetValue() + offset) * lineHeight + textArea.Y;
				if (y < 0f || y >= Host2.ViewportManager.CurrentSize().H - lineHeight || num >= lines.Length) {
					continue;
				}
				LineEntry entry = lines[num];
				if (entry == null) {
					continue;
				}
				// Blank lines are skipped unless line numbers are shown, because the number must
				// still be drawn for them.
				if (!showLineNumbers && !LocalizedTextExtensions.IsNotBlank(entry.Text)) {
					continue;
				}

				float lineBottom = y + lineHeight;
				// A line wholly inside the text area is clipped to its own row. A line that sticks
				// out above or below is clipped to the part that overlaps the text area, so
				// scrolled lines never draw over the border or the horizontal bar.
				if (y >= textArea.Y && lineBottom <= areaBottom) {
					ApplyScissor(x, y, width, lineHeight);
				} else {
					float clipY = y;
					if (clipY < textArea.Y) {
						clipY = textArea.Y;
					}
					float clipH = lineHeight;
					if (lineBottom > areaBottom) {
						// At lineHeight 16, a line whose bottom is 6 px below areaBottom keeps a
						// 10 px clip height.
						clipH -= lineBottom - areaBottom;
					}
					ApplyScissor(x, clipY, width, clipH);
				}

				font.BeginDrawingDefault(1);
				bool selected = selection != null && num >= selection.FirstLine && num <= selection.LastLine;

				if (showLineNumbers) {
					if (selected) {
						SetFontTint(font, (ColourRGBA)Colour.Green);
					} else {
						SetFontTint(font, numberColour);
					}
					Host.DrawText(FontId, alignment, layout.VerticalAlignment, x, y, width, lineHeight, null,
						new LocalizedText((num + 1).ToString() + ":"), Style.TextColour, false, false);
					// Line numbers take a fixed 35 px column. The text is shifted right by it here
					// and shifted back after the line, so x is unchanged for the next line.
					x += numberWidth;
				}

				// Priority is the line's own colour, then the selection highlight. The tint is
				// reset only when an earlier line or the line number changed it, which avoids a
				// reset for every plain line.
				if (entry.ReplacementColour.HasValue) {
					SetFontTint(font, entry.ReplacementColour.Value);
					tinted = true;
				} else if (selected) {
					SetFontTint(font, (ColourRGBA)Colour.Green);
					tinted = true;
				} else if (tinted || showLineNumbers) {
					SetFontTint(font, null);
					tinted = false;
				}

				LocalizedText shown = entry.Text;
				// Horizontal scrolling drops the first charOffset characters of each line. A line
				// no longer than the offset shows nothing.
				if (charOffset >= 1) {
					if (LocalizedTextExtensions.GetKeyLength(entry.Text) > charOffset) {
						shown = new LocalizedText(entry.Text.GetKey().Substring(charOffset));
					} else {
						shown = null;
					}
				}
				if (shown != null && LocalizedTextExtensions.IsNotBlank(shown)) {
					if (!showLineNumbers || LocalizedTextExtensions.IsNotBlank(entry.Text)) {
						Host.DrawText(FontId, alignment, layout.VerticalAlignment, x, y, width, lineHeight, null,
							shown, Style.TextColour, false, false);
					}
				}

				if (showLineNumbers) {
					x -= numberWidth;
				}
				font.EndDrawing();
			}

			// A tint left by the last drawn line must not leak into later text drawn with the same
			// font.
			if (tinted) {
				SetFontTint(font, null);
			}
			// If clipping was on before drawing, the earlier clip is restored. Otherwise clipping
			// is switched off.
			if (clipping) {
				EndClip();
				return;
			}
			EndClip();
		}

		#endregion

		#region User Input

		internal override bool HandleAction(sbyte button, bool pressed, byte clicks, bool touch)
		{
			// The position is captured first, so the NotifyPositionChanged calls in each branch
			// compare against the value from before this event.
			CaptureScrollPosition();
			if (verticalBar != null) {
				// A scroll bar takes the event while it is held or under the pointer. The swipe
				// animator is then synced so a later swipe starts from the bar's position.
				if (verticalBar.DragState != 0 || Host.IsMouseOver(in verticalBar.Bounds, null)) {
					bool handled = ((Control)verticalBar).HandleAction(button, pressed, clicks, touch);
					if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled()) {
						swipe.SetValueY(scrollPosition.GetValue());
					}
					NotifyPositionChanged();
					return handled;
				}
			}
			if (horizontalBar != null) {
				if (horizontalBar.DragState != 0 || Host.IsMouseOver(in horizontalBar.Bounds, null)) {
					return ((Control)horizontalBar).HandleAction(button, pressed, clicks, touch);
				}
			}
			if (!base.CanHandle(button, pressed, clicks)) {
				selection = null;
				return false;
			}

			bool swiped = false;
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled()
				&& swipe.ProcessTouch(button, pressed, in Host.MousePosition, false, false, touch)) {
				// The release of a swipe is consumed so it does not also change the selection.
				if (!pressed) {
					return true;
				}
				swiped = true;
			}

			if (GetLineCount() == 0) {
				NotifyPositionChanged();
				return false;
			}

			float mouseX = Host.MouseLocal.X;
			float mouseY = Host.MouseLocal.Y;
			bool inside = true;
			if (mouseX < textArea.X || mouseX > textArea.X + textArea.W) {
				inside = false;
			}
			if (mouseY < textArea.Y || mouseY > textArea.Y + textArea.H) {
				inside = false;
			}
			if (visibleLineCount <= 0) {
				inside = false;
			}
			float lineHeight = 0f;
			if (inside) {
				// The row height used for hit testing comes from the area and the visible line
				// count, not from the font. With textArea.H 96 and 6 lines it is 16.
				lineHeight = textArea.H / visibleLineCount;
				if (lineHeight <= 0f) {
					inside = false;
				}
			}
			// Only a left-button press outside the text still goes on to the branch below, which
			// clears PressState.
			if (!inside && (button != 0 || !pressed)) {
				DragState = 0;
				selection = null;
				NotifyPositionChanged();
				return false;
			}

			if (DragState == 0 && selectionEnabled && lineHeight > 0f) {
				// Line under the pointer: the scroll position plus whole rows from the top. At
				// scroll 3 and mouseY 40 px below the area top with 16 px rows, this is line 5.
				int line = (int)(scrollPosition.GetValue() + (mouseY - textArea.Y) / lineHeight);
				if (line < 0) {
					return false;
				}
				if (line >= GetLineCount()) {
					return false;
				}
				// Shift-click, or a release over a line, only widens the existing selection. It
				// never shrinks it. A plain press starts a new one-line selection.
				if (selection != null && (Host2.IsShiftHeld() || !pressed)) {
					if (line < selection.FirstLine) {
						selection.FirstLine = line;
					} else if (line > selection.LastLine) {
						selection.LastLine = line;
					}
				} else {
					selection = new LineRange(line);
				}
				if (!pressed && swiped) {
					swipe.Reset();
				}
				// The press line becomes the anchor that drag selection grows from.
				if (pressed) {
					DragState = 1;
					selectionAnchor = line;
				}
			} else {
				DragState = 0;
				NotifyPositionChanged();
				return true;
			}
			NotifyPositionChanged();
			return false;
		}

		internal override void CancelPress()
		{
			CaptureScrollPosition();
			if (verticalBar != null) {
				verticalBar.CancelPress();
			}
			if (horizontalBar != null) {
				horizontalBar.CancelPress();
			}
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled()) {
				swipe.ProcessTouch(0, false, in Host.MousePosition, true, false, false);
			}
			// A release after a press started in the text resets PressState and drops the
			// selection.
			if (DragState != 0) {
				selection = null;
				DragState = 0;
			}
			NotifyPositionChanged();
		}

		internal override bool TryMoveFocus()
		{
			if (!IsActive()) {
				return false;
			}
			CaptureScrollPosition();
			// A held bar takes the drag before swiping or selecting. Vertical moves re-run the
			// layout so the text follows the bar.
			if (verticalBar != null && verticalBar.DragState != 0) {
				verticalBar.TryMoveFocus();
				NotifyPositionChanged();
				UpdateLayout();
				return true;
			}
			if (horizontalBar != null && horizontalBar.DragState != 0) {
				horizontalBar.TryMoveFocus();
				return true;
			}

			bool swiped = false;
			if (PlatformDetector.IsPhoneOrTablet() && swipe.IsEnabled()) {
				if (swipe.ProcessDrag(in Host.MousePosition, 0)) {
					swiped = true;
				}
				if (swipe.IsDragging()) {
					Host.RequestRedraw();
					NotifyPositionChanged();
					return true;
				}
			}
			if (swiped) {
				Host.RequestRedraw();
				NotifyPositionChanged();
				return true;
			}

			// Drag selection always keeps the anchor line inside the range. Moving above the
			// anchor pulls LastLine back to the anchor, and moving below it pushes FirstLine
			// forward to it. Moving back toward the anchor shrinks the range.
			if (selection != null && DragState != 0 && visibleLineCount > 0) {
				float lineHeight = textArea.H / visibleLineCount;
				if (lineHeight > 0f) {
					int line = (int)(scrollPosition.GetValue() + (Host.MouseLocal.Y - textArea.Y) / lineHeight);
					if (line >= 0 && line < GetLineCount()) {
						if (line < selection.FirstLine) {
							selection.FirstLine = line;
							if (selection.LastLine > selectionAnchor) {
								selection.LastLine = selectionAnchor;
							}
						} else if (line > selection.LastLine) {
							selection.LastLine = line;
							if (selection.FirstLine < selectionAnchor) {
								selection.FirstLine = selectionAnchor;
							}
						} else if (line < selection.LastLine && line >= selectionAnchor) {
							selection.LastLine = line;
						} else if (line > selection.FirstLine && line <= selectionAnchor) {
							selection.FirstLine = line;
						}
					}
				}
			}
			NotifyPositionChanged();
			return false;
		}

		internal override bool IsDragging()
		{
			if (verticalBar != null && verticalBar.IsDragging()) {
				return true;
			}
			if (horizontalBar != null && horizontalBar.IsDragging()) {
				return true;
			}
			return false;
		}

		internal override bool HandleScroll(float amount)
		{
			if (!IsFullyActive()) {
				return false;
			}
			CaptureScrollPosition();
			if (verticalBar != null && ((Control)verticalBar).HandleScroll(amount)) {
				NotifyPositionChanged();
				UpdateLayout();
				return true;
			}
			if (horizontalBar != null && ((Control)horizontalBar).HandleScroll(amount)) {
				return true;
			}
			NotifyPositionChanged();
			return true;
		}

		internal override bool HandleCommand(VirtualKey key)
		{
			if (!IsReady2()) {
				return false;
			}
			bool selectAll = false;
			switch (key) {
			case VirtualKey.KeyA:
				if (selectionEnabled && Host2.IsCtrlHeld()) {
					selectAll = true;
				}
				break;
			case VirtualKey.KeyC:
				// Ctrl+C copies the selected lines, or all of the text when nothing is selected.
				if (Host2.IsCtrlHeld() && Clipboard.IsSupported()) {
					string text = GetSelectedText();
					if (StringExtensions.IsNullOrEmpty(text)) {
						text = GetText();
					}
					if (StringExtensions.IsNotNullOrEmpty(text)) {
						Clipboard.CopyText(text);
					}
				}
				break;
			default:
				return base.FilterKey(key, false);
			}
			// Ctrl+A selects every line and requests a redraw. When selection is enabled the key
			// is consumed; otherwise it goes to the base handler.
			if (selectAll) {
				SetSelection(GetLineCount() > 0 ? new LineRange(0, GetLineCount() - 1) : null);
				Invalidate();
			} else if (selectionEnabled) {
				return true;
			}
			return base.FilterKey(key, true);
		}

		internal override bool HandleInput(MessageWindowManager.InputEvent inputEvent)
		{
			return false;
		}

		#region Callbacks

		/// <summary>
		/// Returns true if the button is taken
		/// by the vertical scrollbar.
		/// </summary>
		public bool IsScrollBarActive(sbyte button)
		{
			// Only button 1 is reported as taken, and only while a vertical bar exists.
			if (button == 1 && verticalBar != null) {
				return true;
			}
			return false;
		}

		#endregion

		internal override void Press()
		{
			base.Press();
			if (verticalBar != null) {
				verticalBar.Press();
			}
			if (horizontalBar != null) {
				horizontalBar.Press();
			}
		}

		internal override void Release()
		{
			if (verticalBar != null) {
				verticalBar.Release();
			}
			if (horizontalBar != null) {
				horizontalBar.Release();
			}
			base.Release();
		}

		#endregion

		#region clean up

		/// <summary>
		/// Releases the lines and marks
		/// the widget as no longer in use.
		/// </summary>
		public void Close()
		{
			// After Close, the text setters log that the widget is not set up and do nothing.
			ReleaseLines();
			initialized = false;
		}

		/// <summary>
		/// Clear all the text.
		/// </summary>
		public void ReleaseLines()
		{
			lines = null;
			System.GC.Collect();
		}

		#endregion
	}
}
