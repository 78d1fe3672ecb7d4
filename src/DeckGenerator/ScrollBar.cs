/*
 * Implements a vertical scrollbar control that keeps a double value inside a minimum–maximum
 * range, draws it as a track with optional arrow buttons and a thumb, and can show the value as
 * caption text. Mouse clicks, thumb drags, wheel deltas, keys and input events are all turned into
 * StepValue, PageStep or SetValue calls, and every one of them ends in ApplyValue. ApplyValue
 * clamps and snaps the value, refreshes the caption and writes it back to the bound sbyte, byte,
 * int or float holder, applying that binding's scale. Dragging can leave a change pending, and
 * CommitPendingChange re-sends it when the press ends, is cancelled or the control is released.
 * GetThumbPosition and ComputeValueAtPosition use the same track geometry in opposite directions,
 * so thumb drawing and hit testing agree.
 */
using System;
using Engine;
using Core;
using App;
using static Core.TextureButtonManager;
using static Core.MessageWindowManager;

namespace DeckGenerator
{
    public class ScrollBar : Core.Control
    {

        #region Variables

        // Scrollbar values.
        private double currentValue; // Current value, between above min and max.
        /// <summary>
        /// Lower clamp for every value written through ApplyValue, PageStep and AdjustByFraction.
        /// </summary>
        private double minimumValue; // Minimum value.
        /// <summary>
        /// Upper clamp; ApplyRange rejects any range where this would fall below minimumValue.
        /// </summary>
        private double maximumValue; // Maximum value.
        private double pageStep; // Step increments when the track is clicked or a page key is pressed.
        private double scrollStep; // Step increments when using the arrow buttons, mouse wheel, up/down keys etc.

        // Text decimal style.
        private sbyte textStyle; // 0 = no text display at all; 1 = no decimal places displayed; 2 = one decimal place displayed; 3 = two decimal places displayed; 4 = three decimal places displayed; 100 = whole number.
        /// <summary>
        /// Count of leading characters taken from the key of Frames[0] as a unit prefix in
        /// UpdateText; with 0 the caption shows only the number.
        /// </summary>
        private int unitLength; // Number of extra text characters not included in dynamic display (0 = No extra).
        /// <summary>
        /// Only the decimal styles use this; the whole-number style (100) ignores it.
        /// </summary>
        private float displayMultiplier; // Multiple of displayed value (example: 0.01f multiplies value by 100f before displaying).
        /// <summary>
        /// Only 1f, 0.1f, 0.01f and 0.001f are honoured by Snap; any other positive value is logged
        /// and reset to 0f the first time a value is snapped.
        /// </summary>
        private float snapInterval; // Set to 0f to ignore, otherwise will snap scrollbar value to nearest floating point value.
        private bool useBrackets; // Whether to display in the format "Desc: 100.00" (false) or "Desc: [100.00]" (true).

        /// <summary>
        /// Set to false when HandleCommand starts and back to true only when the key was one of the
        /// six keys the scrollbar handles.
        /// </summary>
        private bool lastKeyHandled;
        /// <summary>
        /// Set when a drag moves the value; CommitPendingChange clears it and re-sends the value
        /// once as a non-drag change.
        /// </summary>
        private bool changePending;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts from Reset's defaults: range 0 to 100, page step 10, scroll step 1, no caption
        /// value, no snapping.
        /// </summary>
        public ScrollBar(MessageWindowManager manager, string name, Page page, string title, string info, float x, float y, float width, float height)
            : base(manager, name, page, Control.ControlKind.ScrollBar, title, info, x, y, width, height)
        {
            this.Reset();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Restores defaults without touching the holder binding or the caption text, and does not
        /// redraw or notify.
        /// </summary>
        public override void Reset()
        {
            lastKeyHandled = true;
            changePending = false;
            currentValue = 0;
            minimumValue = 0;
            maximumValue = 100;
            pageStep = 10;
            scrollStep = 1;
            textStyle = 0;
            unitLength = 0;
            displayMultiplier = 1f;
            useBrackets = false;
            snapInterval = 0f;
        }

        /// <summary>
        /// Both arrows are switched together; thumb placement and click testing look only at
        /// HasLeftArrow to decide whether arrow space is reserved.
        /// </summary>
        public void SetTicksVisible(bool visible)
        {
            this.HasLeftArrow = visible;
            this.HasRightArrow = visible;
        }

        /// <summary>
        /// The int, float and double overloads all widen their arguments to double and share
        /// ApplyRange.
        /// </summary>
        public void SetRange(int minimum, int maximum, int clickStep = 0, int wheelStep = 0)
        {
            this.ApplyRange((double)minimum, (double)maximum, (double)clickStep, (double)wheelStep);
        }

        public void SetRange(float minimum, float maximum, float clickStep = 0f, float wheelStep = 0f)
        {
            this.ApplyRange((double)minimum, (double)maximum, (double)clickStep, (double)wheelStep);
        }

        public void SetRange(double minimum, double maximum, double clickStep = 0d, double wheelStep = 0d)
        {
            this.ApplyRange(minimum, maximum, clickStep, wheelStep);
        }

        /// <summary>
        /// Zero or negative steps are replaced by defaults of a tenth and a hundredth of the span.
        /// For example, a range of 0 to 200 gives a page step of 20 and a scroll step of 2. The
        /// value is reset to the minimum without notifying or writing to the holder, so callers set
        /// the value after the range.
        /// </summary>
        private void ApplyRange(double minimum, double maximum, double clickStep, double wheelStep)
        {
            // A reversed range is ignored without logging, leaving the earlier range, value and
            // initialized flag as they were.
            if (maximum < minimum) // Do not allow that.
            {
                return;
            }
            if (clickStep <= 0d) // Click value has not been set.
            {
                clickStep = (maximum - minimum) / 10;
            }
            if (wheelStep <= 0d) // Scroll value has not been set.
            {
                wheelStep = (maximum - minimum) / 100;
            }

            // Reset to minimum directly rather than through ApplyValue, so the caption text is not
            // refreshed here.
            currentValue = minimum;
            this.minimumValue = minimum;
            maximumValue = maximum;
            this.pageStep = clickStep;
            scrollStep = wheelStep;

            this.initialized = true;
        }

        /// <summary>
        /// Displays value with units and decimals if specified.
        /// </summary>
        /// <param name="showValue">Whether the value is displayed at all.</param>
        /// <param name="decimals">Number of decimal places to display, 0 to 3.</param>
        /// <param name="showUnits">Whether to display units, reading from 0th string in Text line.</param>
        /// <param name="multiplier">Multiple of the displayed value, 0 for none.</param>
        /// <param name="brackets">Whether to display the value in brackets.</param>
        public void ConfigureDecimalDisplay(bool showValue, sbyte decimals, bool showUnits, float multiplier = 0f, bool brackets = true)
        {
            // The unit prefix length comes from the caption key itself, so UpdateText later cuts
            // that many characters from the same key.
            if (showUnits && base.HasText(0)) // Copy units from scrollbar.
            {
                unitLength = LocalizedTextExtensions.GetKeyLength(this.Frames[0]);
            }
            else
            {
                unitLength = 0;
            }

            // Only logs; execution carries on, so textStyle still becomes 1 + decimals even for
            // out-of-range input.
            if (decimals < 0 || decimals > 3) // Unsupported.
            {
                Log2.Error("Decimal places not supported: " + decimals);
            }

            // Returning here leaves useBrackets, displayMultiplier and the current caption text
            // unchanged.
            if (showValue == false)
            {
                textStyle = 0;
                return;
            }
            // Decimals 0 to 3 become styles 1 to 4; UpdateText turns style s into the format "N" +
            // (s - 1).
            textStyle = (sbyte)(1 + decimals);
            this.useBrackets = brackets;

            // A zero multiplier means no scaling, so the display multiplier becomes 1. With 0.01f,
            // a value of 0.5 is shown as 50.
            if (multiplier != 0.0d) // Multiply values by this to display
            {
                this.displayMultiplier = multiplier;
            }
            else
            {
                this.displayMultiplier = 1f;
            }

            this.UpdateText();
        }

        /// <summary>
        /// Displays whole number and units.
        /// </summary>
        /// <param name="displayMode">0 or less to display no numbers at all.</param>
        /// <param name="showUnits">Whether to display units, reading from 0th string in Text line.</param>
        /// <param name="brackets">Whether to display the value in brackets.</param>
        public void ConfigureIntegerDisplay(int displayMode, bool showUnits, bool brackets = true)
        {
            // Same unit handling as ConfigureDecimalDisplay; the two methods differ only in the
            // style they pick.
            if (showUnits && base.HasText(0)) // Copy units from scrollbar.
            {
                unitLength = LocalizedTextExtensions.GetKeyLength(this.Frames[0]);
            }
            else
            {
                unitLength = 0;
            }
            if (displayMode <= 0) // Do not display numbers at all.
            {
                this.textStyle = 0;
                return;
            }
            // Style 100 is the whole-number style: UpdateText casts currentValue to int, which
            // truncates toward zero, and ignores displayMultiplier.
            this.textStyle = 100;
            this.useBrackets = brackets;
            this.UpdateText();
        }

        /// <summary>
        /// Builds the caption from an optional unit prefix plus the value and sets it without
        /// lookup. With unit "Vol" (unitLength 3), brackets on and value 42 in whole-number style
        /// the text is "Vol [42]"; without brackets it is "Vol 42".
        /// </summary>
        private void UpdateText()
        {
            if (this.textStyle == 0) // Do not display numbers at all.
            {
                return;
            }
            float value = GetFloatValue();
            string text = "";

            if (base.HasText(0))
            {
                // Takes the first unitLength characters of the caption key as the unit prefix; any
                // later characters of the key are not shown.
                text = this.Frames[0].GetKey().Substring(0, unitLength);
            }
            if (textStyle == 100) // Display whole number.
            {
                // With no unit prefix the number replaces the whole caption, and brackets are
                // never added.
                if (unitLength == 0)
                {
                    text = ((int)currentValue).ToString();
                }
                else if (useBrackets)
                {
                    text = text + " [" + ((int)currentValue).ToString() + "]";
                }
                else
                {
                    text = text + " " + ((int)currentValue).ToString();
                }
            }
            else
            {
                if (unitLength == 0)
                {
                    float shown = value * displayMultiplier;
                    // The "N" format inserts group separators. For example, style 3 (N2) with
                    // value 1234.5 and multiplier 1 gives "1,234.50" under invariant-style
                    // formatting.
                    text = shown.ToString("N" + (textStyle - 1).ToString());
                }
                else if (useBrackets)
                {
                    float shown = value * displayMultiplier;
                    text = text + " [" + shown.ToString("N" + (textStyle - 1).ToString()) + "]";
                }
                else
                {
                    float shown = value * displayMultiplier;
                    text = text + " " + shown.ToString("N" + (textStyle - 1).ToString());
                }
            }
            this.SetTextNoLookup(text);
        }

        /// <summary>
        /// Takes effect the next time a changed value goes through ApplyValue; the current value is
        /// not snapped again here.
        /// </summary>
        public void SetSnapInterval(float interval) // Snap interval: 1f, 0.1f, 0.01f or 0.001f, 0 to ignore.
        {
            this.snapInterval = interval;
        }

        /// <summary>
        /// The int and float overloads always treat the change as not coming from a drag and not
        /// forced.
        /// </summary>
        public void SetValue(int value, bool notify)
        {
            this.ApplyValue((double)value, false, false, notify);
        }

        public void SetValue(float value, bool notify)
        {
            this.ApplyValue((double)value, false, false, notify);
        }

        public void SetValue(double value, bool fromDrag, bool force, bool notify)
        {
            this.ApplyValue(value, fromDrag, force, notify);
        }

        /// <param name="value">newValue</param>
        /// <param name="fromDrag">Whether the change comes from dragging the thumb.</param>
        /// <param name="force">forceValueChange</param>
        /// <param name="notify">notify</param>
        public void ApplyValue(double value, bool fromDrag, bool force, bool notify)
        {
            // Guards against being called on a control of another kind, since the shared base may
            // be set up as something other than a scrollbar.
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                Log2.Error("Not a scrollbar: " + this.Label);
                return;
            }
            // Clamping comes before the equality test, so an out-of-range request that clamps to
            // the current value counts as unchanged.
            if (value < minimumValue)
            {
                value = minimumValue;
            }
            if (value > maximumValue)
            {
                value = maximumValue;
            }
            // An unchanged value still refreshes the caption and may still raise the event, but
            // does not snap or write to the holder.
            if (force == false && currentValue == value)
            {
                UpdateText();
                if (notify && IsBusy(false))
                {
                    Control.ControlEvent controlEvent = CreateEventArgs();
                    controlEvent.InProgress = fromDrag;
                    controlEvent.Value = value;
                    this.Activate(controlEvent);
                }
                return;
            }

            // Snapping happens after clamping. For example, with interval 0.1 a request of 3.14159
            // is stored as 3.1.
            value = Snap(value); // Snap!
            currentValue = value;
            UpdateText();

            // Writes the new value back to the bound holder. Small integer kinds are rounded and
            // clamped to their storage range; for example, 300.4 becomes 255 for a byte binding.
            if (Binding.Kind == Control.SourceKind.SByte)
            {
                int rounded = MathUtil.Round(value);
                rounded = MathUtil.Clamp(rounded, -127, +127);
                if (Binding.SByteValue != null)
                {
                    Binding.SByteValue.SetValue((sbyte)rounded);
                }
            }
            else if (Binding.Kind == Control.SourceKind.Byte)
            {
                int rounded = MathUtil.Round(value);
                rounded = MathUtil.Clamp(rounded, 0, 255);
                if (Binding.ByteValue != null)
                {
                    Binding.ByteValue.SetValue((byte)rounded);
                }
            }
            else if (Binding.Kind == Control.SourceKind.Int)
            {
                if (Binding.IntValue != null)
                {
                    // Divides by IntScale before rounding, which reverses the multiplication in
                    // SetValueFromHolder. With scale 10, a value of 125 stores 13 if
                    // MathUtil.Round rounds half up.
                    Binding.IntValue.SetValue((MathUtil.Round(value / Binding.IntScale)));
                }
            }
            else if (Binding.Kind == Control.SourceKind.Float)
            {
                if (Binding.FloatValue != null)
                {
                    // A zero or negative FloatScale writes the value unscaled.
                    if (Binding.FloatScale > 0f)
                    {
                        Binding.FloatValue.SetValue((float)value / Binding.FloatScale);
                    }
                    else
                    {
                        Binding.FloatValue.SetValue((float)value);
                    }
                }
            }
            // The event carries the snapped value and marks it as in progress when it comes from a
            // drag.
            if (notify && IsBusy(false))
            {
                Control.ControlEvent controlEvent = CreateEventArgs();
                controlEvent.InProgress = fromDrag;
                controlEvent.Value = value;
                Activate(controlEvent);
            }
            else if (!this.IsBusy())
            {
                return;
            }
            // Marks a drag-driven change so CommitPendingChange can send a final non-drag change
            // when the press ends.
            if (fromDrag)
            {
                changePending = true;
            }
        }

        /// <summary>
        /// Snaps the value to the snap interval specified in the class instance.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double Snap(double value)
        {
            // The interval is compared exactly against float literals, so only those four values
            // are recognised.
            if (this.snapInterval <= 0f)
            {
                return value;
            }
            else if (snapInterval == 1f)
            {
                // Math.Round without a mode rounds midpoints to even, so 2.5 snaps to 2 and 3.5
                // snaps to 4.
                return Math.Round(value);
            }
            else if (snapInterval == 0.1f)
            {
                return Math.Round(value * 10) * 0.1;
            }
            else if (snapInterval == 0.01f)
            {
                return Math.Round(value * 100) * 0.01;
            }
            else if (snapInterval == 0.001f)
            {
                return Math.Round(value * 1000) * 0.001;
            }
            else
            {
                Log2.Error("Unsupported snap value: " + this.snapInterval);
                // Resetting the interval means the error is logged once and later values pass
                // through unsnapped.
                snapInterval = 0f;
                return value;
            }
        }

        /// <summary>
        /// Binds the holder first and, only if binding succeeds, loads the holder's current value
        /// into the scrollbar; the value is then clamped to the range and written back through
        /// ApplyValue.
        /// </summary>
        public void SetValueFromHolder(Engine.SByteHolder holder, bool notify)
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                return;
            }
            if (!base.BindSByte(holder))
            {
                return;
            }
            this.SetValue((int)holder.GetValue(), notify);
        }

        public void SetValueFromHolder(Engine.ByteHolder holder, bool notify)
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                return;
            }
            if (!base.BindByte(holder))
            {
                return;
            }
            this.SetValue((int)holder.GetValue(), notify);
        }

        public void SetValueFromHolder(Engine.IntHolder holder, int scale, bool notify)
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                return;
            }
            if (!base.BindInt(holder, scale))
            {
                return;
            }
            // Multiplies by the stored IntScale, the reverse of ApplyValue's division, so the
            // holder's stored units map back onto the scrollbar range.
            this.SetValue(holder.GetValue() * this.Binding.IntScale, notify);
        }

        /// <summary>
        /// Unlike the other overloads, this one binds before checking the control kind and the
        /// holder for null.
        /// </summary>
        public void SetValueFromHolder(Engine.FloatHolder holder, float scale, bool notify)
        {
            if (base.BindFloat(holder, scale) == false)
            {
                return;
            }
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                return;
            }
            if (holder == null)
            {
                return;
            }
            // Reverses ApplyValue's division by FloatScale.
            this.SetValue(holder.GetValue() * this.Binding.FloatScale, notify);
        }

        /// <summary>
        /// Reloads the value from whichever holder is already bound, using the same scaling as the
        /// SetValueFromHolder overloads.
        /// </summary>
        internal void ApplyBoundValue(bool notify)
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                return;
            }

            switch (Binding.Kind)
            {
                case Control.SourceKind.SByte:
                    this.SetValue((int)Binding.SByteValue.GetValue(), notify);
                    break;
                case Control.SourceKind.Byte:
                    this.SetValue((int)Binding.ByteValue.GetValue(), notify);
                    break;
                case Control.SourceKind.Int:
                    this.SetValue(Binding.IntValue.GetValue() * this.Binding.IntScale, notify);
                    break;
                case Control.SourceKind.Float:
                    this.SetValue(Binding.FloatValue.GetValue() * this.Binding.FloatScale, notify);
                    break;
                default:
                    Log2.Error("Type not implemented: " + Binding.Kind.ToString());
                    break;
            }
        }

        /// <summary>
        /// The cast truncates toward zero, so 7.9 gives 7 and -0.5 gives 0; -1 also means the
        /// control is not a scrollbar.
        /// </summary>
        public int GetIntValue()
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                Log2.Error("Bad type: " + this.Kind);
                return -1;
            }
            return (int)this.GetValue();
        }

        public float GetFloatValue()
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                Log2.Error("Bad type: " + this.Kind);
                return -1f;
            }
            return (float)this.GetValue();
        }

        public double GetValue()
        {
            if (this.Kind != Control.ControlKind.ScrollBar) // Not a scrollbar!
            {
                Log2.Error("Bad type: " + this.Kind);
                return -1d;
            }
            return currentValue;
        }

        /// <summary>
        /// Nothing is drawn and the bounds are not refreshed while the control cannot be clicked.
        /// </summary>
        internal override void Draw()
        {
            if (!CanBeClicked())
            {
                return;
            }
            DrawFrame();
            RefreshBounds();
        }

        /// <summary>
        /// Order matters: outline first, then arrows and thumb, then the caption text drawn on top
        /// of them.
        /// </summary>
        internal override void DrawFrame()
        {
            ButtonState2 state = ResolveState();

            base.DrawCurrentState(state); // Draw outline only.
            this.DrawBar(state);
            base.RenderState(state); // Draw the caption text.
        }

        /// <summary>
        /// The bar is centred horizontally in the bounds and its width is scaled by the desktop's
        /// horizontal fit factor. Arrows sit ArrowMargin inside the top and bottom edges, and the
        /// thumb is drawn at GetThumbPosition in the Normal state whatever the control state is.
        /// </summary>
        private void DrawBar(ButtonState2 state)
        {
            WindowLayout layout = GetTextMetrics();

            float width = layout.ScrollBarWidth * Host.Desktop.fitX;
            float thumbY = GetThumbPosition();
            float x = Bounds.X + Bounds.W / 2f - width / 2f;

            ColourRGBA? tint = null;
            // The control tint is applied only when it has a background; otherwise the buttons are
            // drawn without a tint.
            if (HasBackground)
            {
                tint = new Engine.ColourRGBA?(this.Tint);
            }
            if (HasLeftArrow)
            {
                this.Host.Textures.DrawButtonAt(this.Host.Textures.GetStandardButtonIndex(StandardButton.StandardButton5), state, x, this.Bounds.Y + layout.ArrowMargin, width, layout.ArrowHeight, tint);
            }
            if (HasRightArrow)
            {
                this.Host.Textures.DrawButtonAt(this.Host.Textures.GetStandardButtonIndex(StandardButton.StandardButton6), state, x, this.Bounds.Y + this.Bounds.H - layout.ArrowHeight - layout.ArrowMargin, width, layout.ArrowHeight, tint);
            }
            this.Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(StandardButton.StandardButton11), ButtonState2.Normal, x, thumbY, width, layout.ThumbHeight, tint);
        }
        /// <summary>
        /// Handles only button 0 presses as clicks. Any release or other button ends a drag and
        /// reports whether a drag was in progress. The press is then tested in order against the
        /// top arrow, the bottom arrow, the thumb and finally the track.
        /// </summary>
        internal override bool HandleAction(sbyte button, bool pressed, byte clickCount, bool handled)
        {
            this.IsFocusable2 = false;
            if (!base.CanHandle(button, pressed, clickCount))
            {
                return false;
            }
            if (button != 0 || pressed == false) // Mouse up ends drag.
            {
                bool wasDragging = false;
                if (this.DragState != 0) // Was dragging.
                {
                    wasDragging = true;
                }
                // Ending the press sends any change left pending by a drag.
                CommitPendingChange();
                return wasDragging;
            }

            this.IsFocusable2 = true;
            float mouseY = this.Host.MouseLocal.Y;
            float top = this.Bounds.Y;
            if (mouseY < top || mouseY >= top + this.Bounds.H)
            {
                return false;
            }
            WindowLayout layout = this.GetTextMetrics();
            // The top arrow band steps the value down by scrollStep and the bottom band steps it
            // up; the band edges themselves fall through to the later tests.
            if (this.HasLeftArrow && mouseY > top + layout.ArrowMargin && mouseY < top + layout.ArrowMargin + layout.ArrowHeight)
            {
                this.StepByButton(0);
                return true;
            }
            if (this.HasRightArrow && mouseY > top + this.Bounds.H - (layout.ArrowMargin + layout.ArrowHeight) && mouseY < top + this.Bounds.H - layout.ArrowMargin)
            {
                this.StepByButton(1);
                return true;
            }
            float thumbY = this.GetThumbPosition();
            if (mouseY >= thumbY && mouseY < thumbY + layout.ThumbHeight)
            {
                // Stores where inside the thumb the grab happened relative to its centre, so
                // TryMoveFocus can keep the thumb under the same point while dragging.
                this.DragOffset = mouseY - thumbY - layout.ThumbHeight / 2f;
                DragState = 1;
                return true;
            }
            // A track click pages toward the clicked side by pageStep instead of jumping to the
            // clicked position.
            double clickedValue = this.PositionToValue(mouseY);
            if (clickedValue < minimumValue || clickedValue > maximumValue)
            {
                return false;
            }
            if (clickedValue > currentValue)
            {
                this.PageStep(1);
                return true;
            }
            this.PageStep(-1);
            return true;
        }

        /// <summary>
        /// Sends any pending drag change before the base class cancels the press.
        /// </summary>
        internal override void CancelPress()
        {
            this.CommitPendingChange();
            base.CancelPress();
        }

        /// <summary>
        /// Button 0 is the top arrow and decreases the value; any other number increases it.
        /// </summary>
        private bool StepByButton(int button)
        {
            if (button == 0)
            {
                return this.StepValue(-1);
            }
            return this.StepValue(1);
        }

        /// <summary>
        /// Runs while the thumb is dragged. It maps the mouse position, adjusted by the grab
        /// offset, to a value and sends it as a drag change with notification, then asks for a
        /// redraw.
        /// </summary>
        internal override bool TryMoveFocus()
        {
            if (!IsActive())
            {
                return false;
            }
            if (DragState == 0) // Not dragging.
            {
                return false;
            }
            float mouseY = Host.MouseLocal.Y;
            mouseY -= DragOffset;
            double newValue = this.PositionToValue(mouseY);
            this.SetValue(newValue, true, false, true);
            Host.RequestRedraw();
            return true;
        }

        /// <summary>
        /// Each whole unit of delta, rounded up, is one scroll step. Positive deltas move toward
        /// the minimum, so a delta of 2.5 calls StepByButton(0) three times. The result is true
        /// whenever the control is fully active, even if the value did not move.
        /// </summary>
        internal override bool HandleScroll(float delta)
        {
            if (!IsFullyActive())
            {
                return false;
            }
            double previousValue = this.currentValue;
            if (delta > 0f)
            {
                for (int step = 0; (float)step < delta; ++step)
                {
                    this.StepByButton(0);
                }
            }
            else if (delta < 0f)
            {
                for (int step = 0; (float)step < -delta; ++step)
                {
                    this.StepByButton(1);
                }
            }
            // A refresh is requested only when the value really changed.
            if (this.currentValue != previousValue)
            {
                this.Host.SetRedraw(RedrawMode.Refresh);
            }
            return true;
        }

        internal override bool IsDragging()
        {
            if (!IsInteractive())
            {
                return false;
            }
            return DragState != 0; // Dragging.
        }

        /// <summary>
        /// Always clears the drag state; the value is re-sent only if a drag changed it, and then
        /// as a non-drag change with notification.
        /// </summary>
        internal void CommitPendingChange()
        {
            this.DragState = 0;
            if (this.changePending == false)
            {
                return;
            }
            this.changePending = false;

            this.IsFocusable2 = false;
            this.SetValue(this.GetValue(), false, false, true);
        }

        /// <summary>
        /// Up and down move by scrollStep, while left, right, Page Up and Page Down move by
        /// pageStep. Any other key goes to FilterKey marked as unhandled.
        /// </summary>
        internal override bool HandleCommand(VirtualKey key)
        {
            if (!this.IsReady2())
            {
                return false;
            }
            this.lastKeyHandled = false;
            if (key == VirtualKey.ArrowUp)
            {
                this.StepValue(-1);
            }
            else if (key == VirtualKey.ArrowDown)
            {
                this.StepValue(1);
            }
            else if (key == VirtualKey.ArrowLeft)
            {
                this.PageStep(-1);
            }
            else if (key == VirtualKey.ArrowRight)
            {
                this.PageStep(1);
            }
            else if (key == VirtualKey.PageUp)
            {
                this.PageStep(-1);
            }
            else if (key == VirtualKey.PageDown)
            {
                this.PageStep(1);
            }
            else
            {
                return base.FilterKey(key, false);
            }
            lastKeyHandled = true;
            return base.FilterKey(key, true);
        }

        /// <summary>
        /// Maps input kinds to moves only on press. None and LineDown step up, Tap, DragStart and
        /// LineUp step down, Wheel pages down and Hover pages up. Known kinds return true even when
        /// not pressed.
        /// </summary>
        internal override bool HandleInput(InputEvent inputEvent)
        {
            InputKind kind = inputEvent.Kind;
            switch (kind)
            {
                case InputKind.None:
                    if (inputEvent.Pressed)
                    {
                        this.StepValue(1);
                    }
                    return true;
                case InputKind.Tap:
                case InputKind.DragStart:
                    if (inputEvent.Pressed)
                    {
                        this.StepValue(-1);
                    }
                    return true;
                case InputKind.Wheel:
                case InputKind.Hover:
                case InputKind.LineUp:
                case InputKind.LineDown:
                    if (inputEvent.Pressed)
                    {
                        if (inputEvent.Kind == InputKind.Wheel)
                        {
                            this.PageStep(-1);
                        }
                        else if (inputEvent.Kind == InputKind.Hover)
                        {
                            this.PageStep(1);
                        }
                        else if (inputEvent.Kind == InputKind.LineUp)
                        {
                            this.StepValue(-1);
                        }
                        else
                        {
                            this.StepValue(1);
                        }
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <param name="direction">Direction of the step.</param>
        public bool StepValue(sbyte direction)
        {
            double newValue = this.currentValue;
            if (direction > 0)
            {
                if (this.currentValue <= this.maximumValue - this.scrollStep)
                {
                    newValue += this.scrollStep;
                }
            }
            else if(direction < 0)
            {
                if (this.currentValue >= this.minimumValue + this.scrollStep)
                {
                    newValue -= this.scrollStep;
                }
            }
            if (newValue != this.currentValue)
            {
                SetValue(newValue, false, false, true);
                return true;
            }
            return false;
        }

        /// <param name="direction">click</param>
        public void PageStep(int direction)
        {
            double newValue = this.currentValue;
            if (direction > 0)
            {
                newValue += this.pageStep;
            }
            else if (direction < 0)
            {
                newValue -= this.pageStep;
            }
            if (newValue >= this.maximumValue)
            {
                newValue = this.maximumValue;
            }
            if (newValue < this.minimumValue)
            {
                newValue = this.minimumValue;
            }
            SetValue(newValue, false, false, true);
        }

        /// <param name="amount">scroll</param>
        /// <param name="usePercentages">usePercentages</param>
        public bool AdjustByFraction(float amount, bool usePercentages)
        {
            double newValue = this.currentValue;
            if (usePercentages)
            {
                newValue += (double)amount * (this.maximumValue - this.minimumValue);
            }
            else
            {
                newValue += (double)amount;
            }

            if (newValue > this.maximumValue)
            {
                newValue = this.maximumValue;
            }
            if (newValue < this.minimumValue)
            {
                newValue = this.minimumValue;
            }
            if (newValue == this.currentValue)
            {
                return false;
            }
            SetValue(newValue, false, false, true);
            return true;
        }

        /// <summary>
        /// Sends any pending drag change before the base class releases the control.
        /// </summary>
        internal override void Release()
        {
            CommitPendingChange();
            base.Release();
        }

        /// <summary>
        /// Maps the value linearly onto the free track length. For example, with bounds height 200,
        /// thumb 20, TrackMargin 5 and arrows 15, the free length is 200 - 20 - 10 - 30 = 140. A
        /// value of 50 in 0 to 100 then places the thumb 70 below the track start at top + 20.
        /// </summary>
        private float GetThumbPosition()
        {
            float top = this.Bounds.Y;
            WindowLayout layout = GetTextMetrics();
            double offset;
            if (HasLeftArrow)
            {
                offset = currentValue - minimumValue;
                offset = offset * (Bounds.H - layout.ThumbHeight - layout.TrackMargin * 2f - layout.ArrowHeight * 2f);
            }
            else
            {
                offset = currentValue - minimumValue;
                // top + Bounds.H - top is just Bounds.H, so without arrows the free length is the
                // height minus the thumb and both margins.
                offset = offset * (top + Bounds.H - top - layout.ThumbHeight - layout.TrackMargin * 2f);
            }

            float start;
            if (HasLeftArrow)
            {
                start = top + layout.TrackMargin + layout.ArrowHeight;
            }
            else
            {
                start = top + layout.TrackMargin;
            }
            double range = maximumValue - minimumValue;
            // A zero-width range would divide by zero, so the thumb stays at the track start.
            if (range == 0.0d)
            {
                return start;
            }
            offset /= range;
            offset += (double)start;
            return (float)offset;
        }

        private double PositionToValue(float position)
        {
            return ComputeValueAtPosition(position);
        }

        /// <param name="position">position</param>
        private double ComputeValueAtPosition(float position)
        {
            float top = this.Bounds.Y;
            WindowLayout layout = GetTextMetrics();
            double value, trackLength;

            if (HasLeftArrow)
            {
                value = position - layout.ThumbHeight / 2f - (top + layout.TrackMargin + layout.ArrowHeight);
                value *= maximumValue - minimumValue;
                trackLength = Bounds.H - layout.ThumbHeight - layout.TrackMargin * 2f - layout.ArrowHeight * 2f;
            }
            else
            {
                value = position - layout.ThumbHeight / 2f - (top + layout.TrackMargin);
                value *= maximumValue - minimumValue;
                trackLength = Bounds.H - layout.ThumbHeight - layout.TrackMargin * 2f;
            }

            // A zero free track length returns 0 rather than the minimum.
            if (trackLength == 0.0d)
            {
                return 0d;
            }
            value /= trackLength;
            value += minimumValue;
            // Clamping to the minimum applies only for positions at or below the top edge, and
            // clamping to the maximum only for positions above the bottom edge. Values from
            // positions outside the bounds can leave the range, and HandleAction uses that to
            // reject such clicks.
            if (position >= top && value < minimumValue)
            {
                value = minimumValue;
            }
            if (position < top + Bounds.H && value > maximumValue)
            {
                value = maximumValue;
            }
            return value;
        }

        #endregion

    }
}
