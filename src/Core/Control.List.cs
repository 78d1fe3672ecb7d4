/*
 * Implements a list control that can be drawn as an open drop-down, driven by pointer, wheel, key,
 * pad and stick input, and kept in sync with a bound numeric holder. Two state objects are
 * involved: Layout holds what the open list draws and highlights (SelectionStart is the
 * highlighted row, SelectionEnd anchors row positions), while Items holds the list data (MinWidth
 * is the entry count, MinHeight the visible row count, Gap the scroll offset, ColumnCount the
 * selected index, RowCount the range anchor, RowFlags the check marks). Input handlers move the
 * highlight through ScrollBy and SetSelectedIndex and finish with CommitSelection; programmatic
 * callers use the Set* source setters followed by Select, which clamps, updates checks and scroll,
 * writes the binding, then notifies.
 */
using System;
using System.Collections.Generic;
using Engine;

namespace Core
{
    public partial class Control
    {
        /// <summary>
        /// Draws the open list and does nothing while Layout.NeedsLayout is false. Background bands
        /// are drawn first at Origin.X, each Bounds2.W wide, with the y and height taken from
        /// Layout field pairs. Then come the highlight band and the two arrow sprites, then one
        /// text line per row from CaretLine up to CaretColumn (exclusive). Row y is Origin.Y + H/2
        /// + H*(line - SelectionEnd - Repeat). For example, with H=20, Origin.Y=100, line=5,
        /// SelectionEnd=3 and Repeat=0, y = 100 + 10 + 40 = 150.
        /// </summary>
        private void Draw(TextureButtonManager.ButtonState2 state)
        {
            if (!Layout.NeedsLayout) {
                return;
            }
            var metrics = GetTextMetrics();
            // Background sprites never use the Hover state. Only the highlight band below raises
            // it, and the raised value stays in place for the arrow sprites drawn after that band.
            if (state == TextureButtonManager.ButtonState2.Hover) state = TextureButtonManager.ButtonState2.Normal;
            
            if (Layout.ScrollX >= 0 && Layout.ScrollY > 0) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton13, Layout.Origin.X, Layout.ScrollX, Bounds2.W, 
                    Layout.ScrollY);
            }

            if (Layout.ContentWidth >= 0) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton14, Layout.Origin.X, Layout.ContentWidth, Bounds2.W, 
                    Layout.ContentHeight);
            }

            if (Layout.LeftInset >= 0) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton15, Layout.Origin.X, Layout.LeftInset, Bounds2.W, 
                    Layout.RightInset);
            }

            if (Layout.IsFocused) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton13, Layout.Origin.X, Layout.Zoom, 
                    Bounds2.W, Layout.OffsetX);
            }

            if (Layout.IsHovered) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton13, Layout.Origin.X, Layout.OffsetY, 
                    Bounds2.W, Layout.BlinkPhase);
            }

            // Draws the highlight only while SelectionStart lies in [CaretLine-1, CaretColumn].
            // With CaretLine=4 and CaretColumn=10, selections 3 through 10 show it.
            if (Layout.TopInset >= 0 && Layout.SelectionStart >= Layout.CaretLine - 1 && 
                Layout.SelectionStart < Layout.CaretColumn + 1) {
                if (state == TextureButtonManager.ButtonState2.Normal) state = TextureButtonManager.ButtonState2.Hover;
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton16, 
                    Layout.Origin.X, Layout.TopInset, Bounds2.W, Bounds2.H);
            }

            if (Layout.IsFocused) {
                // Centres the arrow horizontally in the column and vertically in the band drawn
                // under IsFocused above. With W=100 and an arrow width of 16, x = Origin.X + 50 -
                // 8 = Origin.X + 42.
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton7, 
                    Layout.Origin.X + Bounds2.W / 2f - metrics.SpinArrowWidth / 2f, 
                    Layout.Zoom + Layout.OffsetX / 2f - metrics.SpinArrowHeight / 2f,
                    metrics.SpinArrowWidth, metrics.SpinArrowHeight);
            }

            // Same centring as the other arrow, but in the band drawn under IsHovered, which spans
            // OffsetY to OffsetY + BlinkPhase.
            if (Layout.IsHovered) {
                DrawSprite(state, TextureButtonManager.StandardButton.StandardButton8, 
                    Layout.Origin.X + Bounds2.W / 2f - metrics.SpinArrowWidth / 2f, 
                    Layout.OffsetY + Layout.BlinkPhase / 2f - metrics.SpinArrowHeight / 2f,
                    metrics.SpinArrowWidth, metrics.SpinArrowHeight);
            }

            // Every sprite is issued before PrepareFrame and before any text in this method.
            PrepareFrame();

            for (var line = Layout.CaretLine; line < Layout.CaretColumn; line++) {
                var y = Layout.Origin.Y + Bounds2.H / 2f + Bounds2.H * 
                    (line - Layout.SelectionEnd - Layout.Repeat);

                // The first available source wins, in this order: the ScrollKindValue callback,
                // the CachedLines array, the AlignKindValue callback (its string is wrapped),
                // CachedTexts, then the token table when IsDirty is set. If none applies, text
                // stays null and the row is skipped.
                App.LocalizedText text = null;

                if (Layout.ScrollKindValue != null) {
                    text = Layout.ScrollKindValue(line, this);
                } else if (Layout.CachedLines != null) {
                    text = Layout.CachedLines[line];
                } else if (Layout.AlignKindValue != null) {
                    text = new App.LocalizedText(Layout.AlignKindValue(line, this));
                } else if (Layout.CachedTexts != null) {
                    text = new App.LocalizedText(Layout.CachedTexts[line]);
                } else if (Layout.IsDirty) {
                    text = App.LanguageManager.FetchTokenSubText(TextTableId, line);
                }

                if (text != null) {
                    Host.DrawText(FontId, Alignment, metrics.TextPadding, 
                        Layout.Origin.X, y,
                        Bounds2.W, 0,
                        null, text,
                        Controller.IsFocused, true, ClipText);
                }
            }
        }

        /// <summary>
        /// Maps the logical button to its texture index and draws it at the given rectangle with no
        /// colour override.
        /// </summary>
        private void DrawSprite(TextureButtonManager.ButtonState2 state, TextureButtonManager.StandardButton button, float x, 
            float y, float width, float height)
        {
            Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(button), state, x, 
                y, width, height, default(ColourRGBA?));
        }

        /// <summary>
        /// Moves the highlight by a whole number of rows. The cast truncates toward zero, so a
        /// delta of 0.7 moves nothing and -1.9 moves one row up. The result is clamped to
        /// [CaretLine-1, CaretColumn] here and to [0, LastVisible-1] in SetSelectedIndex. For
        /// example, SelectionStart=5, amount=-10 and CaretLine=1 give -5, which clamps to 0. Home
        /// and End rely on this clamping with ±99999.
        /// </summary>
        private bool ScrollBy(float amount)
        {
            var index = Layout.SelectionStart + (int)amount;
            if (index > Layout.CaretColumn) {
                index = Layout.CaretColumn;
            }
            if (index < Layout.CaretLine - 1) {
                index = Layout.CaretLine - 1;
            }
            return SetSelectedIndex(index, true);
        }

        /// <summary>
        /// Returns false when the clamped index equals the current highlight; in that case no
        /// layout and no event happen. updateAnchor also moves SelectionEnd, which feeds the row y
        /// formula in Draw and HandleHover. Keyboard and wheel paths pass true, so the rows shift;
        /// hover passes false, so rows stay where the pointer sees them.
        /// </summary>
        private bool SetSelectedIndex(int index, bool updateAnchor)
        {
            // The upper clamp runs first, so LastVisible=0 yields -1 and the lower clamp then
            // turns that into 0.
            if (index >= Layout.LastVisible) {
                index = Layout.LastVisible - 1;
            }
            if (index < 0) {
                index = 0;
            }
            if (index == Layout.SelectionStart) {
                return false;
            }
            Layout.SelectionStart = index;
            if (updateAnchor) {
                Layout.SelectionEnd = index;
            }
            LayoutVisibleItems();
            // The event is raised only when IsBusy(false) holds. Its AnchorIndex comes from
            // GetSelectedIndex3, not from the index just set.
            if (IsBusy(false)) {
                var args = CreateEventArgs();
                args.Source = 0;
                args.AnchorIndex = GetSelectedIndex3();
                Activate(args);
            }
            return true;
        }
        /// <summary>
        /// Only button 0 is handled. On phone or tablet, a press sets Mode to 1 and opens a closed
        /// list. A release sets Mode to 0 and is ignored if it comes within 0.5 of Layout.LastTick
        /// on Host.Host.GameTime, or if Mode was 2 before this event. On other platforms only
        /// presses count. An open list commits with true when the pointer is inside the row column
        /// between ScrollX and ScrollX+ScrollY. Otherwise it commits with false, the same call
        /// Cancel makes, except on phone or tablet, where a release outside does nothing.
        /// </summary>
        private void HandleMouseButton(sbyte button, bool pressed)
        {
            if (button != 0) { return; }
            if (App.PlatformDetector.IsPhoneOrTablet()) {
                var previousMode = Layout.Mode;
                Layout.Mode = pressed ? (sbyte)1 : (sbyte)0;
                if (pressed) {
                    if (!Layout.NeedsLayout) { OpenList(); }
                    return;
                }
                if (Host.Host.GameTime < Layout.LastTick + 0.5) {
                    return;
                }
                if (previousMode == 2) { return; }
            } else {
                if (!pressed) { return; }
            }
            if (Layout.NeedsLayout) {
                var mouseX = Host.MouseLocal.X;
                var mouseY = Host.MouseLocal.Y;
                // If LayoutVisibleItems reports failure, the click is dropped without committing
                // either way.
                if (!LayoutVisibleItems()) { return; }
                if (mouseX >= Layout.Origin.X && mouseX <= 
                    Layout.Origin.X + Bounds2.W &&
                    mouseY >= Layout.ScrollX && mouseY <= Layout.ScrollX + Layout.ScrollY) {
                    CommitSelection(true, true);
                } else if (!App.PlatformDetector.IsPhoneOrTablet()) {
                    CommitSelection(false, true);
                }
            } else { OpenList(); }
        }

        /// <summary>
        /// Tracks the pointer over an open list and returns false while it is closed. Leaving the
        /// column horizontally commits with false, as Cancel does. Otherwise the row is the inverse
        /// of Draw's y formula, rounded to nearest. With Origin.Y=100, H=20, SelectionEnd=3 and
        /// Repeat=0, mouseY=158 gives 2.4+3=5.4, which becomes 5; mouseY=162 gives 5.6, which
        /// becomes 6. Negative rows are clamped to 0 by SetSelectedIndex.
        /// </summary>
        private bool HandleHover()
        {
            var mouseX = Host.MouseLocal.X;
            var mouseY = Host.MouseLocal.Y;
            if (!Layout.NeedsLayout) {
                return false;
            }
            if (mouseX < Layout.Origin.X || mouseX > Layout.Origin.X + 
                Bounds2.W) {
                CommitSelection(false, true);
                return true;
            }
            var row = (mouseY - (Layout.Origin.Y + Bounds2.H / 2f)) / Bounds2.H + Layout.SelectionEnd + Layout.Repeat;
            if (row - (int)row >= 0.5f) {
                row++;
            }
            // Passes false so SelectionEnd, and with it every row position, stays fixed while
            // hovering.
            if (!SetSelectedIndex((int)row, false)) {
                return true; // Nothing changed.
            }
            LayoutVisibleItems();
            // A redraw is requested only when the highlight actually moved, and only if Host is
            // set.
            if (Host != null) {
                Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
            }
            return true;
        }

        /// <summary>
        /// An open list scrolls by the negated delta, so a positive delta moves toward index 0. On
        /// a closed list, a zero delta or a delta pushing past either end is consumed with no
        /// effect. Any other delta opens the list and re-enters this method with IsScrollRetry set,
        /// so the second pass takes the open branch and scrolls. The selection is then committed
        /// with true.
        /// </summary>
        private bool HandleWheel(float delta)
        {
            if (!IsListOpen()) {
                if (delta == 0) {
                    return true;
                }
                if (delta < 0 && Layout.FirstVisible >= Layout.LastVisible - 1) {
                    return true;
                }
                if (delta > 0 && Layout.FirstVisible <= 0) {
                    return true;
                }
                // IsScrollRetry bounds the recursion to one level. If OpenList leaves the list
                // closed, the inner call returns false instead of recursing again.
                if (!IsScrollRetry) {
                    OpenList();
                    IsScrollRetry = true;
                    HandleWheel(delta);
                    IsScrollRetry = false;
                    CommitSelection(true, true);
                    return true;
                }
                return false;
            }
            ScrollBy(-delta);
            return true;
        }
        /// <summary>
        /// Handles keys for an open list: arrows move one row, page keys move ten, Home and End
        /// jump to the ends through ScrollBy's clamping, Enter commits with true, and Escape
        /// cancels. Any other key searches for an entry whose first character equals the key value
        /// cast to char. The search runs forward from the next row, then wraps from row 0, and the
        /// current row is never matched. With entries "Apple", "Banana", "Berry" and current=1, the
        /// forward pass finds 2. With current=2 the forward pass finds nothing and the wrap finds
        /// 1.
        /// </summary>
        private bool HandleKey2(App.VirtualKey key)
        {
            if (!IsListOpen()) {
                if (key == App.VirtualKey.Enter) {
                    OpenList();
                    return true;
                }
                // On a closed list, Enter only opens it. The four navigation keys open it, move
                // once through a re-entrant call guarded by IsKeyRetry, and commit with true.
                // Every other key returns false, so type-to-find works only while the list is
                // open.
                switch (key) { case App.VirtualKey.ArrowUp: case App.VirtualKey.ArrowDown: case App.VirtualKey.PageUp: case App.VirtualKey.PageDown: if (!IsKeyRetry) {
                    OpenList();
                    IsKeyRetry = true;
                    HandleKey2(key);
                    IsKeyRetry = false;
                    CommitSelection(true, true);
                    return true;
                }break; }
                return false;
            }

            switch (key) {
                case App.VirtualKey.ArrowUp:
                    ScrollBy(-1);
                    return true;
                case App.VirtualKey.ArrowDown:
                    ScrollBy(1);
                    return true;
                case App.VirtualKey.PageUp:
                    ScrollBy(-10);
                    return true;
                case App.VirtualKey.PageDown:
                    ScrollBy(10);
                    return true;
                case App.VirtualKey.Home:
                    ScrollBy(-99999);
                    return true;
                case App.VirtualKey.End:
                    ScrollBy(99999);
                    return true;
                case App.VirtualKey.Enter:
                    CommitSelection(true, true);
                    return true;
                case App.VirtualKey.Escape:
                    Cancel();
                    return true;
                default:
                    {
                        var current = Layout.SelectionStart;
                        var found = -1;
                        for (var index = current + 1; index < Layout.LastVisible; index++) {
                            var text = GetTextAt(index);
                            if (App.StringExtensions.IsNotNullOrEmpty(text) && text[0] == (char)key) {
                                // Setting index to the limit ends the loop after the first match,
                                // so the earliest match after the current row wins.
                                found = index; index = Layout.LastVisible;
                            }
                        }
                        if (found < 0) {
                            for (var index = 0; index < current; index++) {
                                var text = GetTextAt(index);
                                if (App.StringExtensions.IsNotNullOrEmpty(text) && text[0] == (char)key) {
                                    found = index; index = current;
                                }
                            }
                        }
                        if (found >= 0) {
                            SetSelectedIndex(found, true);
                            return true;
                        }
                        return false;
                    }
            }
        }
        /// <summary>
        /// Translates input events into HandleKey2 calls. None, Tap and DragStart act on release as
        /// Enter, ArrowDown and ArrowUp, and are always consumed. DragEnd cancels, and its result
        /// tells whether the list was open. Scroll, Zoom, Escape and Back are consumed only while
        /// the list is open, with Escape and Back stepping up and down on press. Wheel, Hover,
        /// PageUp and PageDown are always consumed and step a single row on press.
        /// </summary>
        private bool HandleInput3(MessageWindowManager.InputEvent input)
        {
            switch (input.Kind) {
                case MessageWindowManager.InputKind.None:
                    if (!input.Pressed) {
                        HandleKey2(App.VirtualKey.Enter);
                    }
                    return true;
                case MessageWindowManager.InputKind.Tap:
                    if (!input.Pressed) {
                        HandleKey2(App.VirtualKey.ArrowDown);
                    }
                    return true;
                case MessageWindowManager.InputKind.DragStart:
                    if (!input.Pressed) {
                        HandleKey2(App.VirtualKey.ArrowUp);
                    }
                    return true;
                case MessageWindowManager.InputKind.DragEnd:
                    return Cancel();
                case MessageWindowManager.InputKind.Scroll:
                case MessageWindowManager.InputKind.Zoom:
                case MessageWindowManager.InputKind.Escape:
                case MessageWindowManager.InputKind.Back:
                    if (IsListOpen()) {
                        if (input.Pressed) {
                            if (input.Kind == MessageWindowManager.InputKind.Escape) {
                                HandleKey2(App.VirtualKey.ArrowUp);
                            }
                            if (input.Kind == MessageWindowManager.InputKind.Back) {
                                HandleKey2(App.VirtualKey.ArrowDown);
                            }
                        }
                        return true;
                    }
                    break;
                case MessageWindowManager.InputKind.Wheel:
                case MessageWindowManager.InputKind.Hover:
                case MessageWindowManager.InputKind.PageUp:
                case MessageWindowManager.InputKind.PageDown:
                    if (input.Pressed) {
                        if (input.Kind == MessageWindowManager.InputKind.Wheel) {
                            HandleKey2(App.VirtualKey.ArrowUp);
                        }
                        if (input.Kind == MessageWindowManager.InputKind.Hover) {
                            HandleKey2(App.VirtualKey.ArrowDown);
                        }
                        if (input.Kind == MessageWindowManager.InputKind.PageUp) {
                            HandleKey2(App.VirtualKey.ArrowUp);
                        }
                        if (input.Kind == MessageWindowManager.InputKind.PageDown) {
                            HandleKey2(App.VirtualKey.ArrowDown);
                        }
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the stick only while the list is open. Deflections at or inside ±0.5 return false
        /// so others can use them. Past that threshold the event is consumed, but a step happens
        /// only when TryAcquireCooldown grants it, which limits the repeat rate while the stick is
        /// held.
        /// </summary>
        private bool HandleStick(float axis)
        {
            if (IsListOpen()) {
                if (axis == 0) {
                    return false;
                }
                if (axis < -0.5f) {
                    if (TryAcquireCooldown(true)) {
                        HandleKey2(App.VirtualKey.ArrowUp);
                    }
                    return true;
                } else if (axis > 0.5f) {
                    if (TryAcquireCooldown(true)) {
                        HandleKey2(App.VirtualKey.ArrowDown);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false and does nothing when the list is not open. Otherwise it commits with
        /// false.
        /// </summary>
        private bool Cancel()
        {
            if (!Layout.NeedsLayout) {
                return false;
            }
            CommitSelection(false, true);
            return true;
        }

        private void OnIdle()
        {
        }

        /// <summary>
        /// The order matters here. The fresh ListData must exist before LayoutButtons writes into
        /// Items. LayoutButtons(-1) selects the height-based row mode 1 and computes MinHeight from
        /// Bounds2.H.
        /// </summary>
        private void Setup()
        {
            ClearMarks();
            Items = new ListData();
            LayoutButtons(-1);
            // Select and the Bind methods do nothing unless Kind is List.
            Kind = ControlKind.List;
            UpdateLayout2();
        }

        /// <summary>
        /// Takes effect at the next Set* source call, which starts the selection at -1 instead of
        /// 0. It also changes how Select clamps indices.
        /// </summary>
        public void EnableMultiSelect()
        {
            Items.IsLocked = true; // Allow deselecting entries.
        }

        /// <summary>
        /// IsVisible turns on check flags. IsActive makes a plain desktop Select toggle a row
        /// instead of replacing the checks. ResetChecks reallocates the flags for the current
        /// count.
        /// </summary>
        public void SetMultiSelect(bool enabled, bool toggle = false)
        {
            Items.IsVisible = enabled;
            Items.IsActive = toggle;
            ResetChecks();
        }
        /// <summary>
        /// Installs a LocalizedText array as the item source. This is the pattern all five source
        /// setters share: validate, start the selection at -1 or 0, store count in MinWidth, size
        /// the visible rows, set exactly one source and null the others, reset checks and the text
        /// key, scroll to the top, and relayout. count is not compared with texts.Length; reads
        /// past the end are caught by GetText2 and GetSelectedText, which log and return an empty
        /// string.
        /// </summary>
        public void SetWidgets(int count, int visibleRows, App.LocalizedText[] texts)
        {
            ClearMarks();
            if (count < 0) {
                App.Log2.Error("invalid num entries:" + count);
                return;
            }
            if (texts == null) {
                App.Log2.Error("Null texts");
                return;
            }
            if (Items.IsLocked ) { Items.ColumnCount = -1; } 
            else { Items.ColumnCount = 0; }
            Items.MinWidth = count;
            // A positive value fixes the visible row count. Zero or a negative value selects a
            // height-based mode; see LayoutButtons.
            LayoutButtons(visibleRows);
            Items.Items = texts;
            Items.Labels = null;
            Items.Scroll = null;
            Items.Align = null;
            Items.IsSorted = false;
            // Each text is resolved once against the current frame; null entries are skipped.
            foreach (var text in Items.Items) {
                text?.ResolveText(GetFrame(), true);
            }
            ResetChecks();
            SetTextKey((string)null);
            Items.Gap = 0;
            UpdateLayout2();
            initialized = true;
        }
        /// <summary>
        /// Same sequence as SetWidgets, but for a plain string array stored in Labels. Strings need
        /// no resolving.
        /// </summary>
        public void SetStrings(int count, int visibleRows, string[] strings)
        {
            ClearMarks();
            if (count < 0) {
                App.Log2.Error("invalid num entries:" + count);
                return;
            }
            if (strings == null) {
                App.Log2.Error("Null strings");
                return;
            }
            if (Items.IsLocked) { Items.ColumnCount = -1; }
            else { Items.ColumnCount = 0; }
            Items.MinWidth = count;
            LayoutButtons(visibleRows);
            Items.Items = null;
            Items.Labels = strings;
            Items.Scroll = null;
            Items.Align = null;
            Items.IsSorted = false;
            ResetChecks();
            SetTextKey((string)null);
            Items.Gap = 0;
            UpdateLayout2();
            initialized = true;
        }

        /// <summary>
        /// Installs a callback that returns a LocalizedText for each index. GetText2 consults it
        /// before any other source.
        /// </summary>
        public void SetTextProvider(int count, int visibleRows, MessageWindowManager.ButtonFactory provider)
        {
            ClearMarks();
            if (count < 0) // Yes, 0 is possible.
            {
                App.Log2.Error("invalid num entries: " + count);
                return;
            }
            if (Items.IsLocked) { Items.ColumnCount = -1; }
            else { Items.ColumnCount = 0; }
            Items.MinWidth = count;
            LayoutButtons(visibleRows);
            Items.Items = null;
            Items.Labels = null;
            Items.Scroll = provider;
            Items.Align = null;
            Items.IsSorted = false;
            ResetChecks();
            SetTextKey((string)null);
            Items.Gap = 0;
            UpdateLayout2();
            initialized = true;
        }
        /// <summary>
        /// Installs a callback that returns a plain string for each index. It is consulted second,
        /// after the LocalizedText callback.
        /// </summary>
        public void SetItems(int count, int visibleRows, MessageWindowManager.AutoplayCallback provider)
        {
            ClearMarks();
            if (count < 0) // Yes, 0 is possible.
            {
                App.Log2.Error("invalid num entries: " + count);
                return;
            }
            if (Items.IsLocked) { Items.ColumnCount = -1; }
            else { Items.ColumnCount = 0; }
            Items.MinWidth = count;
            LayoutButtons(visibleRows);
            Items.Items = null;
            Items.Labels = null;
            Items.Scroll = null;
            Items.Align = provider;
            Items.IsSorted = false;
            ResetChecks();
            SetTextKey((string)null);
            Items.Gap = 0;
            UpdateLayout2();
            initialized = true;
        }
        /// <summary>
        /// Sources entries from the language token table. Unlike the other setters, it rejects a
        /// count of 0 and an empty token. IsSorted marks this source, and GetText2 consults it last
        /// through FetchTokenSubText, indexed by entry number.
        /// </summary>
        private void SetToken(int count, int visibleRows, string token)
        {
            ClearMarks();
            if (count <= 0) {
                App.Log2.Error("invalid num entries: " + count);
                return;
            }
            if (App.StringExtensions.IsNullOrEmpty(token)) {
                App.Log2.Error("Null token");
                return;
            }
            if (Items.IsLocked) { Items.ColumnCount = -1; }
            else { Items.ColumnCount = 0; }
            Items.MinWidth = count;
            LayoutButtons(visibleRows);
            Items.Items = null;
            Items.Labels = null;
            Items.Scroll = null;
            Items.Align = null;
            Items.IsSorted = true;
            ResetChecks();
            SetTextKey(token);
            Items.Gap = 0;
            UpdateLayout2();
            initialized = true;
        }

        public void SetRenderer(DrawCallback renderer)
        {
            Items.DrawHandler = renderer;
        }

        /// <summary>
        /// MinWidth holds the count passed to the last source setter; Clear sets it to 0.
        /// </summary>
        public int GetItemCount()
        {
            return Items.MinWidth;
        }
        /// <summary>
        /// Allocates one flag more than the entry count. An index equal to MinWidth, which the
        /// bounds test in Select admits, therefore still lands inside the array. Nothing is
        /// allocated when multi-select is off or the list is empty.
        /// </summary>
        private void ResetChecks()
        {
            ClearMarks();
            if (!Items.IsVisible || Items.MinWidth <= 0) {
                return;
            }
            Items.RowFlags = new bool[Items.MinWidth + 1];

            ClearChecks();
        }

        /// <summary>
        /// Sets the selection. An empty list returns with no binding write and no event. With
        /// IsLocked, any negative index becomes -1, meaning nothing is selected; otherwise the
        /// index is clamped to [0, MinWidth-1]. Check flags are updated next, then the scroll
        /// offset, the anchor, the selected index, the bound holder and finally the notification.
        /// When notify is nonzero and IsBusy(false) holds, an event carries notify-1; otherwise the
        /// click handler runs.
        /// </summary>
        public void Select(int index, sbyte notify = 0, sbyte modifiers = 0)
        {
            if (Kind != ControlKind.List) {
                App.Log2.Error("Button is not a panel");
                return;
            }
            if (Items.MinWidth <= 0) {
                return;
            }
            if (Items.IsLocked) {
                if (index <= -1) {
                    index = -1;
                } else if (index >= Items.MinWidth) {
                    index = Items.MinWidth - 1;
                }
            } else {
                if (index >= Items.MinWidth) {
                    index = Items.MinWidth - 1;
                }
                if (index < 0) {
                    index = 0;
                }
            }
            // The index >= 0 test keeps a -1 deselection from touching any flag.
            if (Items.IsVisible && Items.RowFlags != null && index >= 0 && index <= Items.MinWidth)
            {
                bool toggle, extend;
                // Phone and tablet always toggle. With modifiers == 2, the physical Shift keys are
                // read directly and extend without clearing other checks. Elsewhere, toggle comes
                // from IsActive or the right-Alt alias and extend from Shift. Toggle takes
                // precedence over extend.
                if (App.PlatformDetector.IsPhoneOrTablet()) {
                    toggle = true; extend = false;
                } else if (modifiers == 2) {
                    toggle = false; extend = false;
                    if (Microsoft.Xna.Framework.Input.Keyboard.GetState().
                        IsKeyDown(Microsoft.Xna.Framework.Input.
                        Keys.RightShift) ||
                        Microsoft.Xna.Framework.Input.Keyboard.GetState().
                        IsKeyDown(Microsoft.Xna.Framework.Input.
                        Keys.LeftShift)) {
                        extend = true;
                    }
                }
                else {
                    toggle = Items.IsActive; extend = false;
                    if (Host2.IsRightAltAlias()) { toggle = true; }
                    if (Host2.IsShiftHeld()) { extend = true; }
                }
                if (toggle) { // Toggle it.
                    if (Items.RowFlags[index]) {
                        Items.RowFlags[index] = false;
                    } else {
                        Items.RowFlags[index] = true;
                    }
                } else if (extend) {
                    // Extending onto the anchor itself leaves the flags untouched. Otherwise every
                    // row from the anchor to the index is checked, inclusive in both directions.
                    // With anchor RowCount=2 and index=5, rows 2 to 5 are set.
                    if (index != Items.RowCount) {
                        if (modifiers != 2) {
                            for (var row = 0; row < Items.MinWidth; row++) {
                                Items.RowFlags[row] = false;
                            }
                        }
                        if (Items.RowCount >= 0 && Items.RowCount <= Items.MinWidth) {
                            if (Items.RowCount > index) { // 0 is valid here.
                                for (var row = index; row <= Items.RowCount; row++) {
                                    Items.RowFlags[row] = true;
                                }
                            } else {
                                for (var row = Items.RowCount; row <= index; 
                                    row++) {
                                    Items.RowFlags[row] = true;
                                }
                            }
                        }
                    }
                } else {
                    // A plain selection clears every check and marks only the chosen row.
                    for (var row = 0; row < Items.MinWidth; row++) {
                        Items.RowFlags[row] = false;
                    }
                    Items.RowFlags[index] = true;
                }
            }
            // Keeps the index inside the window [Gap, Gap+MinHeight). With Gap=0, MinHeight=5 and
            // index=7, Gap becomes 3, showing rows 3 to 7. With Gap=4 and index=2, Gap becomes 2.
            if (index >= Items.Gap + Items.MinHeight) { Items.Gap = index - Items.MinHeight + 1; }
            if (index < Items.Gap) {
                Items.Gap = index;
                if (Items.Gap < 0) { Items.Gap = 0; }
            }
            // The new index becomes the anchor for the next Shift-extend.
            Items.RowCount = index;
            ClampScroll();
            Items.ColumnCount = index;
            UpdateLayout2();

            // The index is cast to the holder's width. Each holder is written only when it is
            // non-null.
            if (Binding.Kind == SourceKind.Int) {
                if (Binding.IntValue != null) {
                    Binding.IntValue.SetValue(index);
                }
            }
            else if (Binding.Kind == SourceKind.Short)
            {
                if (Binding.ShortState != null) {
                    Binding.ShortState.SetValue((short)index);
                }
            }
            else if (Binding.Kind == SourceKind.UShort)
            {
                if (Binding.UShortState != null)
                {
                    Binding.UShortState.SetValue((ushort)index);
                }
            }
            else if (Binding.Kind == SourceKind.SByte)
            {
                if (Binding.SByteValue != null)
                {
                    Binding.SByteValue.SetValue((sbyte)index);
                }
            }
            else if (Binding.Kind == SourceKind.Byte)
            {
                if (Binding.ByteValue != null) {
                    Binding.ByteValue.SetValue((byte)index);
                }
            }

            if (notify != 0 && IsBusy(false)) {
                var args = CreateEventArgs();
                args.EndIndex = notify - 1;
                args.CaretIndex = Items.ColumnCount;
                args.Modifiers = modifiers;
                Activate(args);
            } else {
                RunClickHandler();
            }
        }

        /// <summary>
        /// Returns -1 when an IsLocked list has nothing selected.
        /// </summary>
        internal int GetSelectedIndex()
        {
            return Items.ColumnCount;
        }

        /// <summary>
        /// Clears only the first MinWidth flags, leaving the spare slot from ResetChecks as it is.
        /// </summary>
        public void ClearChecks()
        {
            if (!Items.IsVisible || Items.RowFlags == null) {
                return;
            }
            for (var row = 0; row < Items.MinWidth; row++) {
                Items.RowFlags[row] = false;
            }
        }

        public void SetChecked(int index, bool isChecked)
        {
            if (!Items.IsVisible || Items.RowFlags == null) {
                return;
            }
            if (index < 0 || index >= Items.MinWidth) {
                return;
            }
            Items.RowFlags[index] = isChecked;
        }

        public bool IsChecked(int index)
        {
            if (!Items.IsVisible || Items.RowFlags == null) {
                return false;
            }
            if (index < 0 || index >= Items.MinWidth) {
                return false;
            }
            return Items.RowFlags[index];
        }

        /// <summary>
        /// Counts the checked rows among the first MinWidth; it returns 0 when multi-select is off.
        /// </summary>
        public int GetSelectionCount()
        {
            if (!Items.IsVisible || Items.RowFlags == null) {
                return 0;
            }
            var count = 0;
            for (var row = 0; row < Items.MinWidth; row++) {
                if (Items.RowFlags[row]) { count++; }
            }
            return count;
        }
        /// <summary>
        /// Returns the row of the position-th checked flag, counted from 0 in ascending row order,
        /// or -1 if there are fewer checks. With flags F,T,F,T, position 1 returns row 3.
        /// </summary>
        public int GetSelectedItem(int position)
        {
            if (!Items.IsVisible || Items.RowFlags == null) {
                return -1;
            }
            var found = 0;
            for (var row = 0; row < Items.MinWidth; row++) {
                if (Items.RowFlags[row]) {
                    if (found == position) {
                        return row;
                    }
                    found++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Without multi-select, the single selection is returned as a one-element array, or null
        /// when it is out of range. With multi-select, the checked rows come back in ascending
        /// order, and the array is empty when nothing is checked. Each element rescans the flags
        /// through GetSelectedItem.
        /// </summary>
        public int[] GetCheckedIndices()
        {
            if (!Items.IsVisible) {
                if (Items.ColumnCount >= 0 && Items.ColumnCount < Items.MinWidth) {
                    return new int[] { Items.ColumnCount };
                }
                return null;
            }
            var count = GetSelectionCount();
            var result = new int[count];
            for (var position = 0; position < count; position++) {
                result[position] = GetSelectedItem(position);
            }
            return result;
        }

        /// <summary>
        /// Clamps the offset to [0, MinWidth-MinHeight]. With MinWidth=20 and MinHeight=5, an
        /// offset of 18 becomes 15. When MinHeight exceeds MinWidth, the upper bound is negative
        /// and the lower clamp then yields 0.
        /// </summary>
        public void SetScroll(float offset)
        {
            if (Items.MinWidth <= 0) {
                return;
            }
            if (offset > Items.MinWidth - Items.MinHeight) {
                offset = Items.MinWidth - Items.MinHeight;
            }
            if (offset < 0) { offset = 0; }
            Items.Gap = offset;
            ClampScroll();
            UpdateLayout2();
        }
    
        /// <summary>
        /// Enforces the same range as SetScroll, with the upper bound floored at 0. With MinWidth=3
        /// and MinHeight=5 the only allowed offset is 0. Select calls it because its window
        /// adjustment alone can push Gap past the end.
        /// </summary>
        private void ClampScroll()
        {
            var maxOffset = Items.MinWidth - Items.MinHeight;
            if (maxOffset < 0) { maxOffset = 0; }
            if (Items.Gap > maxOffset) {
                Items.Gap = maxOffset;
            }
            if (Items.Gap < 0) {
                Items.Gap = 0;
            }
        }

        public float GetScroll() { return Items.Gap; }


        /// <summary>
        /// Gives the half-open row range [first, last). first is the truncated Gap, and last is
        /// that plus MinHeight, both clamped to [0, MinWidth]. With Gap=2.6, MinHeight=5 and
        /// MinWidth=6, the range is first=2, last=6. Only MinHeight &lt;= 0 makes it return false.
        /// </summary>
        public bool GetVisibleRange(out int first, out int last)
        {
            first = -1;
            last = -1;
            if (Items.MinHeight <= 0) {
                return false;
            }
            var start = (int)Items.Gap;
            var end = (int)Items.Gap + Items.MinHeight;
            if (end < 0) { end = 0; }
            if (end > Items.MinWidth) { end = Items.MinWidth; }
            if (start < 0) { start = 0; }
            if (start > Items.MinWidth) { start = Items.MinWidth; }
            first = start;
            last = end;
            return true;
        }
        public int GetVisibleCount()
        {
            if (!GetVisibleRange(out var first, out var last)) {
                return 0;
            }
            return last - first;
        }

        /// <summary>
        /// Returns the row halfway through the visible range, rounded down: with first=2 and last=6
        /// it returns 4.
        /// </summary>
        public int GetMiddleIndex()
        {
            if (!GetVisibleRange(out var first, out var last)) {
                return 0;
            }
            var middle = first + (last - first) / 2;
            if (middle < 0) { middle = 0; }
            return middle;
        }
        /// <summary>
        /// Offsets are not checked against the visible range.
        /// </summary>
        public int GetVisibleIndex(int offset)
        {
            if (!GetVisibleRange(out var first, out _)) {
                return -1;
            }
            return first + offset;
        }

        /// <summary>
        /// Converts an absolute index to an offset from the first visible row and defers to
        /// GetItemRect.
        /// </summary>
        public Dimension? GetItemBounds(int index)
        {
            if (!GetVisibleRange(out var first, out var last)) {
                return null;
            }
            if (index < first || index > last) {
                return null;
            }
            return GetItemRect(index - first);
        }

        /// <summary>
        /// Row y is (row - first - fraction) * Spacing + Bounds2.Y, where fraction is the part of
        /// Gap past first. A partly scrolled first row therefore starts above the top edge. With
        /// Gap=2.5, first=2, Spacing=20 and Y=100, offset 0 gives y=90 and offset 1 gives y=110.
        /// Offsets outside 0 to last-first return null.
        /// </summary>
        public Dimension? GetItemRect(int offset)
        {
            if (!GetVisibleRange(out var first, out var last)) {
                return null;
            }
            var width = Items.Padding.Left;
            var fraction = Items.Gap - first;
            for (var row = first; row <= last; row++) {
                var y = (row - first - fraction) * Items.Spacing + Bounds2.Y;
                if (row == first + offset) {
                    return new Dimension(Bounds2.X, y, width, Items.Spacing);
                }
            }
            return null;
        }

        /// <summary>
        /// With a header, or with no visible row rectangle, this falls back to the control's own
        /// bottom edge. Otherwise it returns the bottom of the last visible row.
        /// </summary>
        public float GetVisibleBottom()
        {
            if (Items.HasHeader) {
                return Bounds2.Bottom;
            }
            var count = GetVisibleCount();
            if (count <= 0) {
                return Bounds2.Bottom;
            }
            var rect = GetItemRect(count - 1);
            if (!rect.HasValue) {
                return Bounds2.Bottom;
            }
            return rect.Value.Bottom;
        }

        private int GetVisibleRows()
        {
            return Items.MinHeight;
        }

        /// <summary>
        /// Reads the selected entry from the sources in the same order GetText2 uses. An empty
        /// string is returned for no selection or no source.
        /// </summary>
        private string GetSelectedText()
        {
            if (Items.ColumnCount < 0 || Items.ColumnCount >= Items.MinWidth) {
                return "";
            }
            if (Items.Scroll != null) {
                return App.LocalizedTextExtensions.GetKeyOrNull(Items.Scroll(Items.ColumnCount, this));
            }
            if (Items.Align != null) {
                return Items.Align(Items.ColumnCount, this);
            }
            if (Items.Items != null) {
                if (Items.ColumnCount >= Items.Items.Length) {
                    App.Log2.Error("Not enough texts.");
                    return "";
                }
                return App.LocalizedTextExtensions.GetKeyOrNull(Items.Items[Items.ColumnCount]);
            }
            if (Items.Labels != null) {
                if (Items.ColumnCount >= Items.Labels.Length) {
                    App.Log2.Error("Not enough texts.");
                    return "";
                }
                return Items.Labels[Items.ColumnCount];
            }
            if (Items.IsSorted)
            {
                return App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, Items.ColumnCount));
            }
            return "";
        }

        /// <summary>
        /// Source order is the LocalizedText callback, the string callback, the LocalizedText
        /// array, the string array, then the token table. Only the first non-null source is
        /// consulted, even if it yields nothing. Indices outside [0, MinWidth) give an empty
        /// string.
        /// </summary>
        public string GetText2(int index)
        {
            if (index < 0 || index >= Items.MinWidth) {
                return "";
            }
            if (Items.Scroll != null) {
                return App.LocalizedTextExtensions.GetKeyOrNull(Items.Scroll(index, this));
            }
            if (Items.Align != null) {
                return Items.Align(index, this);
            }
            if (Items.Items != null) {
                if (index >= Items.Items.Length) {
                    App.Log2.Error("Not enough texts.");
                    return "";
                }
                return App.LocalizedTextExtensions.GetKeyOrNull(Items.Items[index]);
            }
            if (Items.Labels != null) {
                if (index >= Items.Labels.Length) {
                    App.Log2.Error("Not enough strings.");
                    return "";
                }
                return Items.Labels[index];
            }
            if (Items.IsSorted) {
                return App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, 
                    index));
            }
            return "";
        }

        /// <summary>
        /// Selects the first entry whose text equals the argument, with notify=1, so the event
        /// carries 0. The scan is linear over all entries; false means no match.
        /// </summary>
        public bool SelectByText(string text)
        {
            if (!App.StringExtensions.IsNotNullOrEmpty(text)) {
                App.Log2.Error("No string.");
                return false;
            }
            for (var index = 0; index < Items.MinWidth; index++) {
                if (App.StringExtensions.EqualsNullSafe(GetText2(index), text)) {
                    Select(index, 1, 0);
                    return true;
                }
            }

            return false;
        }

        public void SetWrap(bool wrap)
        {
            Items.IsEnabled = wrap;
        }

        /// <summary>
        /// Places the selection in the middle of the window. With index 10 and MinHeight 5, Gap
        /// becomes 10 - 2 = 8, showing rows 8 to 12. A negative selection is treated as row 0, and
        /// ClampScroll corrects offsets near either end.
        /// </summary>
        public void CenterOnSelection()
        {
            var index = Items.ColumnCount;
            if (Items.ColumnCount < 0) {
                index = 0;
            }
            Items.Gap = index - Items.MinHeight / 2;
            ClampScroll();
            UpdateLayout2();
        }
        /// <summary>
        /// Scrolls by the smallest amount that brings the target into view, defaulting to the
        /// current selection; negative targets are ignored. With first=3, last=8 and target=10, Gap
        /// grows by 3.
        /// </summary>
        public void ScrollIntoView(int? index = null)
        {
            if (!GetVisibleRange(out var first, out var last)) {
                return;
            }
            int target;
            if (index.HasValue) {
                target = index.Value;
            } else {
                target = GetSelectedIndex();
            }
            if (target < 0) {
                return;
            }
            if (target < first) {
                SetScroll(Items.Gap - (first - target));
            }
            if (target >= last) {
                SetScroll(Items.Gap + (target - last + 1));
            }
        }

        /// <summary>
        /// Empties the list and its sources and resets selection, anchor and scroll to 0, even in
        /// IsLocked mode. Check flags and the palette are not touched here.
        /// </summary>
        public void Clear()
        {
            ClearMarks();
            Items.ColumnCount = 0;
            Items.RowCount = 0;
            Items.MinWidth = 0;
            // Reset everything.
            Items.Scroll = null;
            Items.Align = null;
            Items.Items = null;
            Items.Labels = null;
            Items.Gap = 0;
            Items.Radius = 0;
            UpdateLayout2();
        }

        /// <summary>
        /// The palette is built lazily and rebuilt, filled with BaseColour, whenever its size
        /// differs from the entry count, which drops earlier per-row colours. A null colour only
        /// ensures the palette exists.
        /// </summary>
        public void SetColour(int index, ColourRGBA? colour)
        {
            if (index < 0 || index >= Items.MinWidth) {
                App.Log2.Error("Invalid entry num: " + index);
                return;
            }
            if (Items.Palette == null || Items.MinWidth != Items.Palette.Count) {
                Items.Palette = new System.Collections.Generic.List<ColourRGBA>();
                for (var row = 0; row < Items.MinWidth; row++) {
                    Items.Palette.Add(BaseColour);
                }
            }
            if (colour.HasValue) {
                Items.Palette[index] = new ColourRGBA(colour.Value);
            }
        }

        public void SetColumns(int columns)
        {
            Items.Columns = columns;
        }
        /// <summary>
        /// The click handler is removed first, so Select, which runs the click handler when notify
        /// is 0, does not fire the previous callback. The new callback is attached afterwards.
        /// </summary>
        public void SetSelectionWithCallback<T>(T value, IndexChangedCallback callback)
        {
            SetOnClick(null);
            SetValueTyped2(value, 0);
            SetOnClick(callback);
        }

        /// <summary>
        /// Dispatches on the runtime type code, unboxing through object to reach Select's int
        /// parameter. Types other than the five handled are logged and ignored.
        /// </summary>
        private void SetValueTyped2<T>(T value, sbyte notify)
        {
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.Byte:
                    Select((byte)(object)value, notify, 0);
                    return;
                case TypeCode.SByte:
                    Select((sbyte)(object)value, notify, 0);
                    return;
                case TypeCode.Int16:
                    Select((short)(object)value, notify, 0);
                    return;
                case TypeCode.UInt16:
                    Select((ushort)(object)value, notify, 0);
                    return;
                case TypeCode.Int32:
                    Select((int)(object)value, notify, 0);
                    return;
                default:
                    App.Log2.Error("Unsupported type:" + 
                        value.GetType());
                    return;

            }
        }

        /// <summary>
        /// Selects the holder's value only after the two-argument BindInt call reports success.
        /// </summary>
        public void BindInt(Engine.IntHolder holder, 
            sbyte notify)
        {
            if (Kind != ControlKind.List) {
                return;
            }
            if (!BindInt(holder, 1)) {
                return;
            }
            Select(holder.GetValue(), notify, 0);
        }

        /// <summary>
        /// Same as BindInt, for short holders.
        /// </summary>
        private void BindShort(ShortHolder holder, sbyte notify)
        {
            if (Kind != ControlKind.List) {
                return;
            }
            if (!BindShort(holder, (short)1)) {
                return;
            }
            Select(holder.GetValue(), notify, 0);
        }

        /// <summary>
        /// Same as BindInt, for sbyte holders.
        /// </summary>
        private void BindSByte(SByteHolder holder, 
            sbyte notify)
        {
            if (Kind != ControlKind.List) {
                return;
            }
            if (!BindSByte(holder)) {
                return;
            }
            Select(holder.GetValue(), notify, 0);
        }

        /// <summary>
        /// Re-reads the bound holder chosen by Binding.Kind and selects its value; other kinds do
        /// nothing.
        /// </summary>
        private void HandleBinding(sbyte notify)
        {
            if (Kind != ControlKind.List) {
                return;
            }
            switch (Binding.Kind) {
                case SourceKind.Int:
                    Select(Binding.IntValue.GetValue(), notify, 0);
                    break;
                case SourceKind.Short:
                    Select(Binding.ShortState.GetValue(), notify, 0);
                    break;
                case SourceKind.UShort:
                    Select(Binding.UShortState.GetValue(), notify, 0);
                    break;
                case SourceKind.SByte:
                    Select(Binding.SByteValue.GetValue(), notify, 0);
                    break;
                case SourceKind.Byte:
                    Select(Binding.ByteValue.GetValue(), notify, 0);
                    break;
            }
        }

        /// <summary>
        /// -99 tells LayoutButtons to keep the current row mode and only recompute. The scroll
        /// offset is then re-clamped to the new row count.
        /// </summary>
        private void Refresh()
        {
            LayoutButtons(-99);
            ClampScroll();
        }

        /// <summary>
        /// Sets MinHeight, the visible row count. A positive rows value fixes it and sets MaxRows
        /// to 0. -99 keeps a fixed count if one exists. Other values set MaxRows to -rows and
        /// derive the count from Bounds2.H: mode 2 uses rows of ButtonHeight*0.66, mode 3 uses
        /// ButtonHeight/0.66, and any other mode uses ButtonHeight. With H=200 and ButtonHeight=30,
        /// mode 1 gives 6, mode 2 gives 10, and mode 3 gives 4.
        /// </summary>
        private void LayoutButtons(int rows)
        {
            var metrics = GetTextMetrics();
            if (rows == -99 && Items.MaxRows == 0 && 
                Items.MinHeight > 0) {
                UpdateLayout2();
                return;
            }
            if (rows > 0) {
                Items.MaxRows = 0;
                Items.MinHeight = rows;
                UpdateLayout2();
                return;
            }
            // Without a positive default button height, the count cannot be derived, so this
            // returns after logging without relayout.
            if (metrics.ButtonHeight <= 0) {
                App.Log2.Error("No default button height");
                return;
            }
            if (rows != -99) { Items.MaxRows = -rows; }
            // When the controller scales, the height is first divided by pointScaleY so rows are
            // counted in unscaled points.
            if (Controller != null && Controller.UsesScaling) {
                if (Items.MaxRows == 2) {
                    Items.MinHeight = (int)(Bounds2.H / Host2.ViewportManager.pointScaleY / 
                        (metrics.ButtonHeight * 0.66f));
                } else if (Items.MaxRows == 3) {
                    Items.MinHeight = (int)(Bounds2.H / Host2.ViewportManager.pointScaleY /
                        (metrics.ButtonHeight / 0.66f));
                } else {
                    Items.MinHeight = (int)(Bounds2.H / Host2.ViewportManager.pointScaleY / 
                        metrics.ButtonHeight);
                }
            } else {
                if (Items.MaxRows == 2) {
                    Items.MinHeight = (int)(Bounds2.H / 
                        (metrics.ButtonHeight * 0.66f));
                } else if (Items.MaxRows == 3) {
                    Items.MinHeight = (int)(Bounds2.H /
                        (metrics.ButtonHeight / 0.66f));
                } else {
                    Items.MinHeight = (int)(Bounds2.H / metrics.ButtonHeight);
                }
            }
            UpdateLayout2();
        }
    }
}
