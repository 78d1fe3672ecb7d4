/*
 * Holds a numeric value between a minimum and maximum and shows it as a horizontal track with a
 * draggable thumb and optional end arrows. Mouse presses, drags, scroll wheel, keys and axis input
 * all become a candidate value that passes through SetValueInternal, which clamps and snaps it,
 * stores it, writes it to any bound holder and raises an event. Pixel position and value are
 * converted both ways by GetThumbLeft and CalculateValueAtPosition, which use the same track
 * geometry and, when enabled, matching log and exp curves. A drag sets releasePending so that
 * EndDrag sends the final value again as a finished, non-drag event.
 */
using System;
using Engine;
using Core;
using App;

namespace DeckGenerator
{
    public class Slider : Control
    {
        public delegate void ValueChangedHandler(Slider slider);

        /// <summary>
        /// Current value. SetValueInternal clamps new values to the minimum and maximum before
        /// snapping them, and ApplyRange resets it to the low end.
        /// </summary>
        private double currentValue;

        /// <summary>
        /// Returns -1.0 and logs an error when the control is not a slider, so -1.0 is ambiguous
        /// for ranges that contain it. The other getters build on this method.
        /// </summary>
        public double GetDoubleValue()
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Bad type: " + Kind.ToString());
                return -1.0;
            }
            return currentValue;
        }

        private double minimum;

        private double maximum;

        /// <summary>
        /// Amount moved by StepByAmount, which handles page keys, the left and right arrow keys and
        /// clicks on the bare track.
        /// </summary>
        private double pageStep;

        /// <summary>
        /// Amount moved by Step, which handles the up and down arrow keys, end arrows, scroll and
        /// zoom input.
        /// </summary>
        private double lineStep;

        private bool useCurve;

        private float curveAmount;

        /// <summary>
        /// Display mode code: 0 hides the value, 100 shows it as a truncated integer, and any other
        /// value n shows it with n - 1 decimal places.
        /// </summary>
        private sbyte displayDecimals;

        /// <summary>
        /// Number of leading characters of the caption key kept in front of the value; 0 means the
        /// value is shown alone.
        /// </summary>
        private int captionLength;

        private float displayMultiplier;

        private float snapValue;

        private bool bracketValue;

        private bool integerRange;

        private bool keyboardActive;

        /// <summary>
        /// Set during a drag so EndDrag can send the final value once more with InProgress false.
        /// </summary>
        private bool releasePending;

        /// <summary>
        /// Callback run by RaiseOnClick. SetValueWithCallback installs it only after its own value
        /// change has been applied.
        /// </summary>
        private ValueChangedHandler valueChanged;

        public Slider(MessageWindowManager manager, string name, Page page, string caption, string tooltip,
            float x, float y, float width, float height)
            : base(manager, name, page, ControlKind.Slider, caption, tooltip, x, y, width, height)
        {
            // Puts the fields into their default state. ApplyRange, which sets initialized, is not
            // called here.
            Reset();
        }

        /// <summary>
        /// Resets to default values
        /// </summary>
        public override void Reset()
        {
            keyboardActive = true;
            releasePending = false;
            currentValue = 0.0;
            minimum = 0.0;
            maximum = 100.0;
            pageStep = 10.0;
            useCurve = false;
            curveAmount = 1f;
            lineStep = 1.0;
            integerRange = true;
            displayDecimals = 0;
            captionLength = 0;
            displayMultiplier = 1f;
            bracketValue = false;
            snapValue = 0f;
        }

        public void SetShowEnds(bool show)
        {
            HasRightArrow = show;
            HasLeftArrow = show;
        }

        /// <summary>
        /// ApplyRange clears integerRange, so this overload must set it after the call, not before.
        /// </summary>
        public void SetRange(int lowPos, int highPos, int page = 0, int line = 0)
        {
            ApplyRange((double)lowPos, (double)highPos, (double)page, (double)line);
            integerRange = true;
        }

        public void SetRange(float lowPos, float highPos, float page = 0f, float line = 0f)
        {
            ApplyRange((double)lowPos, (double)highPos, (double)page, (double)line);
        }

        public void SetRange(double lowPos, double highPos, double page = 0.0, double line = 0.0)
        {
            ApplyRange(lowPos, highPos, page, line);
        }

        private void ApplyRange(double lowPos, double highPos, double page, double line)
        {
            if (highPos < lowPos)
            {
                // Reversed bounds are logged and swapped rather than rejected, so (100, 0) behaves
                // like (0, 100).
                Log2.Error("highPos: " + highPos.ToString() + " < lowPos: " + lowPos.ToString() + ". Inverting...");
                double val = highPos;
                highPos = lowPos;
                lowPos = val;
            }
            if (page <= 0.0)
            {
                page = Math.Abs((highPos - lowPos) / 10.0);
            }
            if (line <= 0.0)
            {
                line = Math.Abs((highPos - lowPos) / 100.0);
            }
            currentValue = lowPos;
            minimum = lowPos;
            maximum = highPos;
            pageStep = page;
            lineStep = line;
            integerRange = false;
            initialized = true;
        }

        /// <summary>
        /// Decimals outside 0..4 are only logged; the method still continues and builds the format
        /// string from them. The caption length is recorded even when show is false.
        /// </summary>
        public void SetDisplayFormat(bool show, int decimals, bool withCaption, float multiplier = 0f, bool bracket = true)
        {
            if (withCaption && HasText(0))
            {
                captionLength = LocalizedTextExtensions.GetKeyLength(Frames[0]);
            }
            else
            {
                captionLength = 0;
            }
            if (decimals < 0 || decimals > 4)
            {
                Log2.Error("Decimal places not supported: " + decimals.ToString());
            }
            // Hiding returns before UpdateText, so the text last written stays on the control, and
            // bracket and multiplier keep their old values.
            if (!show)
            {
                displayDecimals = 0;
                return;
            }
            // Stored as decimals + 1 so that 0 can mean hidden; for example decimals 2 gives 3,
            // which UpdateText turns back into format "N2".
            displayDecimals = (sbyte)(1 + decimals);
            bracketValue = bracket;
            // A multiplier of 0 means no scaling. Otherwise the shown value is value * multiplier,
            // for example 0.25 with multiplier 100 shows as 25.
            if (multiplier != 0f)
            {
                displayMultiplier = multiplier;
            }
            else
            {
                displayMultiplier = 1f;
            }
            UpdateText();
        }

        public void SetIntegerDisplay(bool show, bool withCaption, bool bracket = true)
        {
            if (withCaption && HasText(0))
            {
                captionLength = LocalizedTextExtensions.GetKeyLength(Frames[0]);
            }
            else
            {
                captionLength = 0;
            }
            if (!show)
            {
                displayDecimals = 0;
                return;
            }
            // Selects the integer display branch of UpdateText, which truncates currentValue with
            // an int cast and ignores the multiplier.
            displayDecimals = 100;
            bracketValue = bracket;
            UpdateText();
        }

        /// <summary>
        /// Rebuilds the control text from the first captionLength characters of the caption key
        /// plus the formatted value. Example: key "Volume", captionLength 6, bracket on, decimals
        /// 1, multiplier 100, value 0.25 gives "Volume [25.0]". The "N" format follows the current
        /// culture and adds group separators.
        /// </summary>
        private void UpdateText()
        {
            if (displayDecimals == 0)
            {
                return;
            }
            float num = GetFloatValue();
            string text = "";
            // If the key is shorter than captionLength, no prefix is taken, and the value is still
            // appended after a separator.
            if (HasText(0) && Frames[0].GetKey().Length >= captionLength)
            {
                text = Frames[0].GetKey().Substring(0, captionLength);
            }
            // Cuts the prefix at the first " [" so a bracketed value already inside it is replaced
            // rather than repeated. The check num2 > 0 keeps the prefix when " [" is its very
            // first thing.
            if (bracketValue && captionLength != 0 && StringExtensions.IsNotNullOrEmpty(text) && text.Contains(" ["))
            {
                int num2 = text.IndexOf(" [");
                if (num2 > 0)
                {
                    text = text.Substring(0, num2);
                }
            }
            if (displayDecimals == 100)
            {
                if (captionLength == 0)
                {
                    text = ((int)currentValue).ToString();
                }
                else if (bracketValue)
                {
                    text = text + " [" + ((int)currentValue).ToString() + "]";
                }
                else
                {
                    text = text + " " + ((int)currentValue).ToString();
                }
            }
            else if (captionLength == 0)
            {
                // Decimal modes format through GetFloatValue, so the value is rounded to float
                // precision before it is scaled.
                float value = num * displayMultiplier;
                text = value.ToString("N" + (displayDecimals - 1).ToString());
            }
            else if (bracketValue)
            {
                string text2 = text;
                string text3 = " [";
                float value = num * displayMultiplier;
                text = text2 + text3 + value.ToString("N" + (displayDecimals - 1).ToString()) + "]";
            }
            else
            {
                string text4 = text;
                string text5 = " ";
                float value = num * displayMultiplier;
                text = text4 + text5 + value.ToString("N" + (displayDecimals - 1).ToString());
            }
            SetText(text);
        }

        public void SetSnapValue(float snap)
        {
            snapValue = snap;
        }

        public float GetSnapValue()
        {
            return snapValue;
        }

        public void SetValue(int value, bool raise)
        {
            SetValueInternal((double)value, false, false, raise);
        }

        public void SetValue(float value, bool raise)
        {
            SetValueInternal((double)value, false, false, raise);
        }

        public void SetValue(long value, bool raise)
        {
            SetValueInternal((double)value, false, false, raise);
        }

        public void SetValue(ulong value, bool raise)
        {
            SetValueInternal((double)value, false, false, raise);
        }

        public void SetValue(double value, bool raise)
        {
            SetValueInternal(value, false, false, raise);
        }

        /// <summary>
        /// Central setter behind every input path. It clamps the value to the range; if the value
        /// is unchanged and force is false, it refreshes the text and re-raises the event.
        /// Otherwise it snaps, stores, updates the text, writes the bound holder and raises.
        /// fromDrag becomes the event's InProgress flag.
        /// </summary>
        private void SetValueInternal(double newValue, bool fromDrag, bool force, bool raise)
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Not a scrollbar: " + Label);
                return;
            }
            if (newValue < minimum)
            {
                newValue = minimum;
            }
            if (newValue > maximum)
            {
                newValue = maximum;
            }
            // Skipping the store here still lets EndDrag re-raise an unchanged value, this time
            // with InProgress false.
            if (!force && currentValue == newValue)
            {
                UpdateText();
                if (raise && IsBusy(false))
                {
                    ControlEvent evt = CreateEventArgs();
                    evt.InProgress = fromDrag;
                    evt.Value = newValue;
                    Activate(evt);
                }
                return;
            }
            // Snapping happens after clamping, so the stored value is the snapped one. For
            // example, snap 10 turns 47 into 50.
            newValue = Snap(newValue);
            currentValue = newValue;
            UpdateText();
            switch (Binding.Kind)
            {
                case SourceKind.SByte:
                {
                    // SByte and Byte bindings round the value and clamp it to -127..127 or 0..255
                    // before writing, so out-of-range sliders cannot wrap the stored byte.
                    int b = MathUtil.Round(newValue);
                    b = MathUtil.Clamp(b, -127, 127);
                    if (Binding.SByteValue != null)
                    {
                        Binding.SByteValue.SetValue((sbyte)b);
                    }
                    break;
                }
                case SourceKind.Byte:
                {
                    int b = MathUtil.Round(newValue);
                    b = MathUtil.Clamp(b, 0, 255);
                    if (Binding.ByteValue != null)
                    {
                        Binding.ByteValue.SetValue((byte)b);
                    }
                    break;
                }
                case SourceKind.Int:
                    if (Binding.IntValue != null)
                    {
                        // Int bindings store value / IntScale rounded by MathUtil.Round;
                        // Bind(IntHolder) multiplies by the same scale on the way in, so holder 5
                        // with scale 10 shows as 50.
                        Binding.IntValue.SetValue(MathUtil.Round(newValue / Binding.IntScale));
                    }
                    break;
                case SourceKind.Float:
                    if (Binding.FloatValue != null)
                    {
                        // A FloatScale of zero or less writes the raw value; otherwise the value
                        // is divided, which reverses the multiply in Bind(FloatHolder) and
                        // SyncFromSource.
                        if (Binding.FloatScale > 0f)
                        {
                            Binding.FloatValue.SetValue((float)newValue / Binding.FloatScale);
                        }
                        else
                        {
                            Binding.FloatValue.SetValue((float)newValue);
                        }
                    }
                    break;
            }
            if (raise && IsBusy(false))
            {
                ControlEvent evt = CreateEventArgs();
                evt.InProgress = fromDrag;
                evt.Value = newValue;
                Activate(evt);
            }
            else if (!IsBusy())
            {
                return;
            }
            if (fromDrag)
            {
                releasePending = true;
            }
        }

        /// <summary>
        /// Only a fixed set of snap steps is recognised, matched by exact float equality. Any other
        /// positive step logs an error and resets snapValue to 0, so later calls do not snap.
        /// </summary>
        private double Snap(double value)
        {
            if (snapValue <= 0f)
            {
                return value;
            }
            else if (snapValue == 1f)
            {
                return Math.Round(value);
            }
            else if (snapValue == 0.1f)
            {
                return Math.Round(value * 10.0) * 0.1;
            }
            else if (snapValue == 0.01f)
            {
                return Math.Round(value * 100.0) * 0.01;
            }
            else if (snapValue == 0.001f)
            {
                return Math.Round(value * 1000.0) * 0.001;
            }
            else if (snapValue == 0.0001f)
            {
                return Math.Round(value * 10000.0) * 0.0001;
            }
            else if (snapValue == 10f)
            {
                return Math.Round(value / 10.0) * 10.0;
            }
            else if (snapValue == 0.125f)
            {
                // Binary fractions use multiply-then-divide; for example 0.3 with snap 0.125 gives
                // Round(2.4) / 8 = 0.25.
                return Math.Round(value * 8.0) / 8.0;
            }
            else if (snapValue == 0.0625f)
            {
                return Math.Round(value * 16.0) / 16.0;
            }
            Log2.Error("Unsupported snap value: " + snapValue.ToString());
            snapValue = 0f;
            return value;
        }

        /// <summary>
        /// valueChanged is cleared while the value is applied and installed afterwards. Anything
        /// that reaches RaiseOnClick during this set therefore finds no callback, and any earlier
        /// callback is replaced.
        /// </summary>
        public void SetValueWithCallback<T>(T value, ValueChangedHandler callback, bool raise = false)
        {
            valueChanged = null;
            SetGenericValue<T>(value, raise);
            valueChanged = callback;
        }

        public void ClearCallback()
        {
            valueChanged = null;
        }

        internal override void RaiseOnClick()
        {
            if (valueChanged != null)
            {
                valueChanged(this);
            }
        }

        /// <summary>
        /// Dispatches on the runtime TypeCode so each unboxing cast matches the boxed type exactly.
        /// Byte, SByte, Int16 and UInt16 widen to int; any other type, including Int64, is only
        /// logged and the value is left unchanged.
        /// </summary>
        private void SetGenericValue<T>(T value, bool raise)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                    SetValue((int)(byte)((object)value), raise);
                    break;
                case TypeCode.SByte:
                    SetValue((int)(sbyte)((object)value), raise);
                    break;
                case TypeCode.Int16:
                    SetValue((int)(short)((object)value), raise);
                    break;
                case TypeCode.UInt16:
                    SetValue((int)(ushort)((object)value), raise);
                    break;
                case TypeCode.Int32:
                    SetValue((int)((object)value), raise);
                    break;
                case TypeCode.Single:
                    SetValue((float)((object)value), raise);
                    break;
                case TypeCode.Double:
                    SetValue((double)((object)value), raise);
                    break;
                default:
                    Log2.Error("Unsupported type:" + value.GetType().ToString());
                    break;
            }
        }

        public void Bind(SByteHolder holder, bool raise)
        {
            if (Kind != ControlKind.Slider)
            {
                return;
            }
            if (!BindSByte(holder))
            {
                return;
            }
            // Holder values are written back through the SetValue path, so they are clamped to the
            // current range; set the range before binding.
            SetValue((int)holder.GetValue(), raise);
        }

        public void Bind(ByteHolder holder, bool raise)
        {
            if (Kind != ControlKind.Slider)
            {
                return;
            }
            if (!BindByte(holder))
            {
                return;
            }
            SetValue((int)holder.GetValue(), raise);
        }

        public void Bind(IntHolder holder, int scale, bool raise)
        {
            if (Kind != ControlKind.Slider)
            {
                return;
            }
            if (!BindInt(holder, scale))
            {
                return;
            }
            // The holder value is scaled up by the stored IntScale. For example, 3 with scale 100
            // becomes slider value 300.
            SetValue(holder.GetValue() * Binding.IntScale, raise);
        }

        public void Bind(FloatHolder holder, float scale, bool raise)
        {
            // This overload calls BindFloat before the kind and null checks, so the binding is
            // recorded even when the method then returns early.
            if (!BindFloat(holder, scale))
            {
                return;
            }
            if (Kind != ControlKind.Slider)
            {
                return;
            }
            if (holder == null)
            {
                return;
            }
            SetValue(holder.GetValue() * Binding.FloatScale, raise);
        }

        /// <summary>
        /// Pulls the bound holder's value into the slider using the same scaling as the Bind
        /// overloads. The holder for the current binding kind is read without a null check, and an
        /// unbound kind is logged.
        /// </summary>
        internal void SyncFromSource(bool raise)
        {
            if (Kind != ControlKind.Slider)
            {
                return;
            }
            switch (Binding.Kind)
            {
                case SourceKind.SByte:
                    SetValue((int)Binding.SByteValue.GetValue(), raise);
                    break;
                case SourceKind.Byte:
                    SetValue((int)Binding.ByteValue.GetValue(), raise);
                    break;
                case SourceKind.Int:
                    SetValue(Binding.IntValue.GetValue() * Binding.IntScale, raise);
                    break;
                case SourceKind.Float:
                    SetValue((float)(Binding.FloatValue.GetValue() * Binding.FloatScale), raise);
                    break;
                default:
                    Log2.Error("Type not implemented: " + Binding.Kind.ToString());
                    break;
            }
        }

        /// <summary>
        /// useCurve switches the thumb and position mapping between linear and logarithmic. An
        /// amount other than 1 is still stored but is reported through ReportNotImplemented.
        /// </summary>
        public void SetCurve(bool enabled = true, float amount = 1f)
        {
            useCurve = enabled;
            curveAmount = amount;
            if (amount != 1f)
            {
                Log2.ReportNotImplemented(null);
            }
        }

        public int GetIntValue()
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Bad type: " + Kind.ToString());
                return -1;
            }
            // Truncates toward zero, so 2.9 returns 2 and -2.9 returns -2.
            return (int)GetDoubleValue();
        }

        public float GetFloatValue()
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Bad type: " + Kind.ToString());
                return -1f;
            }
            return (float)GetDoubleValue();
        }

        public sbyte GetSByteValue()
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Bad type: " + Kind.ToString());
                return -1;
            }
            // Out-of-range values such as 200 return 0 after logging, not a wrapped sbyte.
            int num = (int)GetDoubleValue();
            if (num < -128 || num > 127)
            {
                Log2.Error("Bad value: " + num.ToString());
                return 0;
            }
            return (sbyte)num;
        }

        public byte GetByteValue()
        {
            if (Kind != ControlKind.Slider)
            {
                Log2.Error("Bad type: " + Kind.ToString());
                return 0;
            }
            int num = (int)GetDoubleValue();
            if (num < 0 || num > 255)
            {
                Log2.Error("Bad value: " + num.ToString());
                return 0;
            }
            return (byte)num;
        }

        /// <summary>
        /// Nothing is drawn when the control cannot be clicked. RefreshBounds runs after each drawn
        /// frame, so hit testing uses the bounds of the last draw.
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

        internal override void DrawFrame()
        {
            // The same resolved state is used for the base frame, the end arrows and RenderState;
            // DrawTrack always draws the thumb in the Normal state.
            TextureButtonManager.ButtonState2 state = ResolveState();
            base.DrawCurrentState(state);
            DrawTrack(state);
            RenderState(state);
        }

        /// <summary>
        /// Draws the end arrows and thumb centred vertically in the bounds at the scaled end
        /// height. They are tinted only when the control has a background, otherwise no tint is
        /// passed.
        /// </summary>
        private void DrawTrack(TextureButtonManager.ButtonState2 stylePiece)
        {
            MessageWindowManager.WindowLayout styleSheet = GetTextMetrics();
            float num = styleSheet.EndHeight * GetParentScaleY();
            float thumbOffsetLeft = GetThumbLeft();
            // Top edge that centres the track, computed as Y + H/2 - scaledHeight/2.
            float num2 = Bounds2.Y + Bounds2.H / 2f - num / 2f;
            ColourRGBA? value = null;
            if (HasBackground)
            {
                value = Tint;
            }
            if (HasLeftArrow)
            {
                Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton5), stylePiece, Bounds2.X + styleSheet.EndMargin, num2, styleSheet.EndWidth, styleSheet.EndHeight, value);
            }
            if (HasRightArrow)
            {
                Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton6), stylePiece, Bounds2.X + Bounds2.W - styleSheet.EndWidth - styleSheet.EndMargin, num2, styleSheet.EndWidth, styleSheet.EndHeight, value);
            }
            Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton9), TextureButtonManager.ButtonState2.Normal, thumbOffsetLeft, num2, styleSheet.ThumbWidth * GetParentScaleX(), num, value);
        }

        /// <summary>
        /// For a left-button press inside the horizontal bounds, the code checks targets in this
        /// order: left arrow, right arrow, thumb, then bare track. Any other button, or a release,
        /// ends a drag and returns true only if no drag was active. IsFocusable2 is cleared first
        /// and set again only for a left press.
        /// </summary>
        internal override bool HandleAction(sbyte button, bool pressed, byte clicks, bool handled)
        {
            IsFocusable2 = false;
            if (!CanHandle(button, pressed, clicks))
            {
                return false;
            }
            if (button == 0 && pressed)
            {
                IsFocusable2 = true;
                float x = Host.MouseLocal.X;
                float x2 = Bounds2.X;
                if (x < x2 || x >= x2 + Bounds2.W)
                {
                    return false;
                }
                MessageWindowManager.WindowLayout layout = GetTextMetrics();
                if (HasLeftArrow && x > x2 + layout.EndMargin && x < x2 + layout.EndMargin + layout.EndWidth)
                {
                    StepDirection(0);
                    return true;
                }
                if (HasRightArrow && x > x2 + Bounds2.W - layout.EndMargin - layout.EndWidth && x < x2 + Bounds2.W - layout.EndMargin)
                {
                    StepDirection(1);
                    return true;
                }
                float num = GetThumbLeft();
                float num2 = layout.ThumbWidth * GetParentScaleX();
                if (x >= num && x < num + num2)
                {
                    // Records how far the press was from the thumb centre. TryMoveFocus subtracts
                    // this offset, and CalculateValueAtPosition subtracts half the thumb width, so
                    // the thumb keeps the point where it was grabbed.
                    DragOffset = x - num - num2 / 2f;
                    DragState = 1;
                    return true;
                }
                // A click on the bare track moves one page toward the click, not straight to the
                // clicked value.
                double num3 = PositionToValue(x);
                if (num3 < minimum || num3 > maximum)
                {
                    return false;
                }
                if (num3 > currentValue)
                {
                    StepByAmount(1);
                }
                else
                {
                    StepByAmount(-1);
                }
                return true;
            }
            bool result = false;
            if (DragState == 0)
            {
                result = true;
            }
            EndDrag();
            return result;
        }

        internal override void CancelPress()
        {
            EndDrag();
            base.CancelPress();
        }

        /// <summary>
        /// Direction 0 means one line step down; any other value means one line step up.
        /// </summary>
        private void StepDirection(int direction)
        {
            if (direction == 0)
            {
                Step(-1);
            }
            else
            {
                Step(1);
            }
        }

        /// <summary>
        /// Runs while a drag is active. It maps the mouse X, minus the grab offset, to a value and
        /// applies it with fromDrag true, which marks the event in progress and sets
        /// releasePending.
        /// </summary>
        internal override bool TryMoveFocus()
        {
            if (!IsActive())
            {
                return false;
            }
            if (DragState == 0)
            {
                return false;
            }
            float x = Host.MouseLocal.X;
            x -= DragOffset;
            double num = PositionToValue(x);
            SetValueInternal(num, true, false, true);
            return true;
        }

        /// <summary>
        /// Takes one line step per started unit of delta, so 2.5 gives three steps up and -1 gives
        /// one step down. A redraw is requested only when the value actually moved.
        /// </summary>
        internal override bool HandleScroll(float delta)
        {
            if (!IsFullyActive())
            {
                return false;
            }
            double previous = currentValue;
            if (delta > 0f)
            {
                for (int i = 0; i < delta; i++)
                {
                    StepDirection(1);
                }
            }
            else if (delta < 0f)
            {
                for (int j = 0; j < -delta; j++)
                {
                    StepDirection(0);
                }
            }
            if (currentValue != previous)
            {
                Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
            }
            return true;
        }

        internal override bool IsDragging()
        {
            if (!IsInteractive())
            {
                return false;
            }
            return DragState != 0;
        }

        /// <summary>
        /// Clears the drag state and, if the drag changed the value, calls SetValueInternal with
        /// the unchanged current value. This hits the equal-value branch and raises a final event
        /// with InProgress false.
        /// </summary>
        private void EndDrag()
        {
            DragState = 0;
            IsFocusable2 = false;
            if (releasePending)
            {
                releasePending = false;
                SetValueInternal(GetDoubleValue(), false, false, true);
            }
        }

        /// <summary>
        /// Up and down arrows take line steps, with up decreasing the value. Left, right, page up
        /// and page down take page steps. keyboardActive is true only after one of these keys;
        /// other keys go to FilterKey with false.
        /// </summary>
        internal override bool HandleCommand(VirtualKey key)
        {
            if (!IsReady2())
            {
                return false;
            }
            keyboardActive = false;
            switch (key)
            {
                case VirtualKey.ArrowUp:
                    Step(-1);
                    break;
                case VirtualKey.ArrowDown:
                    Step(1);
                    break;
                case VirtualKey.ArrowLeft:
                    StepByAmount(-1);
                    break;
                case VirtualKey.ArrowRight:
                    StepByAmount(1);
                    break;
                case VirtualKey.PageUp:
                    StepByAmount(1);
                    break;
                case VirtualKey.PageDown:
                    StepByAmount(-1);
                    break;
                default:
                    keyboardActive = false;
                    return FilterKey(key, false);
            }
            keyboardActive = true;
            return FilterKey(key, true);
        }

        /// <summary>
        /// Scroll and Zoom inputs are consumed whether or not they are pressed; only a press
        /// changes the value.
        /// </summary>
        internal override bool HandleInput(MessageWindowManager.InputEvent input)
        {
            switch (input.Kind)
            {
                case MessageWindowManager.InputKind.Scroll:
                    if (input.Pressed)
                    {
                        Step(-1);
                    }
                    return true;
                case MessageWindowManager.InputKind.Zoom:
                    if (input.Pressed)
                    {
                        Step(1);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The axis value becomes a fraction of the full range per call: x * 60 * FixedStepSeconds.
        /// For example, x = 0.5 with a step of 0.01 moves 0.3 of the range.
        /// </summary>
        internal override bool HandleAxis(float x, float y)
        {
            if (x == 0)
            {
                return false;
            }
            AdjustByFraction(x * 60 * Host2.FixedStepSeconds, true);
            return true;
        }

        public void Step(sbyte direction)
        {
            double next = currentValue;
            if (direction < 0)
            {
                if (currentValue >= minimum + lineStep)
                {
                    next = currentValue - lineStep;
                }
            }
            else if (direction > 0 && currentValue <= maximum - lineStep)
            {
                next = currentValue + lineStep;
            }
            if (next == currentValue)
            {
                return;
            }
            SetValueInternal(next, false, false, true);
        }

        /// <summary>
        /// Unlike Step, a page step that overshoots is clamped to the end, so the value can reach
        /// min or max exactly.
        /// </summary>
        public void StepByAmount(int direction)
        {
            double num = currentValue;
            if (direction > 0)
            {
                num += pageStep;
            }
            else if (direction < 0)
            {
                num -= pageStep;
            }
            if (num >= maximum)
            {
                num = maximum;
            }
            if (num < minimum)
            {
                num = minimum;
            }
            SetValueInternal(num, false, false, true);
        }

        /// <summary>
        /// With relative true, amount is a fraction of the span; otherwise it is added as a raw
        /// value. The result is clamped, and an unchanged value raises nothing.
        /// </summary>
        public void AdjustByFraction(float amount, bool relative)
        {
            double num = currentValue;
            if (relative)
            {
                num += amount * (maximum - minimum);
            }
            else
            {
                num += amount;
            }
            if (num > maximum)
            {
                num = maximum;
            }
            if (num < minimum)
            {
                num = minimum;
            }
            if (num == currentValue)
            {
                return;
            }
            SetValueInternal(num, false, false, true);
        }

        internal override void Release()
        {
            EndDrag();
            base.Release();
        }

        /// <summary>
        /// Maps the current value to the thumb's left edge. The usable track is the width minus the
        /// thumb, the padding on both sides and, when the left arrow is shown, both end widths.
        /// Example with no arrows: X 0, W 200, thumb 20, padding 5 gives 170 usable, so value 50 in
        /// 0..100 puts the thumb at 5 + 85 = 90.
        /// </summary>
        private float GetThumbLeft()
        {
            float x = Bounds2.X;
            MessageWindowManager.WindowLayout layout = GetTextMetrics();
            float num = layout.ThumbWidth * GetParentScaleX();
            double num2;
            if (useCurve && maximum > minimum)
            {
                double num3 = (currentValue - minimum) / (maximum - minimum);
                if (num3 < 0.0)
                {
                    num3 = 0.0;
                }
                if (num3 > 1.0)
                {
                    num3 = 1.0;
                }
                double num4 = 0.0;
                if (num3 > 0.0)
                {
                    // Curve mode replaces the normalised position t with Math.Log(t * k + 1). This
                    // pushes the thumb further along the track for low values; zero stays at the
                    // track start.
                    num4 = Math.Log(num3 * 1.718281828459045 + 1.0);
                }
                num2 = num4 * (maximum - minimum);
            }
            else
            {
                num2 = currentValue - minimum;
            }
            if (HasLeftArrow)
            {
                num2 *= Bounds2.W - num - layout.TrackPadding * 2f - layout.EndWidth * 2f;
            }
            else
            {
                num2 *= x + Bounds2.W - x - num - layout.TrackPadding * 2f;
            }
            float num5;
            if (HasLeftArrow)
            {
                num5 = x + layout.TrackPadding + layout.EndWidth;
            }
            else
            {
                num5 = x + layout.TrackPadding;
            }
            double num6 = maximum - minimum;
            // A zero span would divide by zero, so the thumb stays at the start of the track.
            if (num6 == 0.0)
            {
                return num5;
            }
            num2 /= num6;
            return (float)(num2 + (double)num5);
        }

        private double PositionToValue(float position)
        {
            return CalculateValueAtPosition(position);
        }

        /// <summary>
        /// Inverse of GetThumbLeft: subtracts half the thumb width and the track start, then scales
        /// by span over usable width. With the example geometry, position 100 gives (100 - 10 - 5)
        /// * 100 / 170 = 50. A zero usable width returns 0.
        /// </summary>
        private double CalculateValueAtPosition(float position)
        {
            double num;
            double span;
            float x = Bounds2.X;
            MessageWindowManager.WindowLayout layout = GetTextMetrics();
            float num2 = layout.ThumbWidth * GetParentScaleX();
            if (HasLeftArrow)
            {
                num = position - num2 / 2f - (x + layout.TrackPadding + layout.EndWidth);
                num *= maximum - minimum;
                span = Bounds2.W - num2 - layout.TrackPadding * 2f - layout.EndWidth * 2f;
            }
            else
            {
                num = position - num2 / 2f - (x + layout.TrackPadding);
                num *= maximum - minimum;
                span = Bounds2.W - num2 - layout.TrackPadding * 2f;
            }
            if (span == 0.0)
            {
                return 0.0;
            }
            num /= span;
            num += minimum;
            // Clamping applies only when the position lies inside the bounds on that side, so
            // positions left of X or past the right edge can produce values outside the range.
            // SetValueInternal clamps them later.
            if (position >= x && num < minimum)
            {
                num = minimum;
            }
            if (position < x + Bounds2.W && num > maximum)
            {
                num = maximum;
            }
            if (useCurve && maximum > minimum)
            {
                double num3 = (num - minimum) / (maximum - minimum);
                if (num3 < 0.0)
                {
                    num3 = 0.0;
                }
                if (num3 > 1.0)
                {
                    num3 = 1.0;
                }
                double num4 = 0.0;
                if (num3 > 0.0)
                {
                    // (Math.Exp(t) - 1) / k reverses the Math.Log(t * k + 1) used in GetThumbLeft,
                    // so in curve mode a dragged thumb follows the mouse.
                    num4 = (Math.Exp(num3) - 1.0) / 1.718281828459045;
                }
                return num4 * (maximum - minimum) + minimum;
            }
            return num;
        }

        /// <summary>
        /// Hit-tests the mouse against the full control height and the thumb's current horizontal
        /// span. It returns false when there is no host.
        /// </summary>
        public bool IsMouseOverThumb()
        {
            if (Host == null)
            {
                return false;
            }
            if (Host.MouseLocal.Y < Bounds2.Y || Host.MouseLocal.Y >= Bounds2.Y + Bounds2.H)
            {
                return false;
            }
            MessageWindowManager.WindowLayout layout = GetTextMetrics();
            float num = GetThumbLeft();
            if (Host.MouseLocal.X < num || Host.MouseLocal.X >= num + layout.ThumbWidth * GetParentScaleX())
            {
                return false;
            }
            return true;
        }
    }
}
