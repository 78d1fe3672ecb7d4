// Button is the older name of Core.Control; the alias keeps that name meaning the same type.
global using Button = global::Core.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using App;

namespace DeckGenerator
{
	/// <summary>
	/// A horizontal slider control whose value lives in currentValue within minimum..maximum. It is
	/// drawn as a fill from the track's left margin to the pointer, can be mirrored into a bound
	/// external holder, and changes through dragging, the wheel and keys. Every change goes through
	/// ApplyValue, which clamps, snaps, updates the caption, writes the binding and raises events,
	/// in that order.
	/// </summary>
	public class ScrollBar2 : global::Core.Control
	{
		/// <summary>
		/// Read by DrawFill and ComputeValueAt. None fills from the left in the active colour.
		/// Inverted mirrors the pointer about the centre and fills from the right in the inactive
		/// colour. Clamped fills between the centre and the pointer: active on the right of the
		/// centre, inactive on the left.
		/// </summary>
		public enum ScrollMode
		{
			None,
			Inverted,
			Clamped
		}

		public delegate void ValueChangedHandler(ScrollBar2 d);

		private double currentValue = 0.0;
		private ColourRGBA activeColour = new ColourRGBA(Colour.ForestGreen);
		private ColourRGBA inactiveColour = new ColourRGBA(Colour.MexicanRed);
		private ScrollMode mode;
		private double minimum = 0.0, maximum = 100.0, largeStep = 10.0, smallStep = 1.0;
		private bool logarithmic = false;
		private float logFactor = 1.0f;
		private bool bracketValue = false;
		/// <summary>
		/// Encodes the caption format: 0 means UpdateText changes nothing, 100 means a whole
		/// number, and any other value is one more than the decimal places shown.
		/// </summary>
		private SByte decimals = 0;
		private int captionLength = 0;
		private float displayScale = 1.0f;
		/// <summary>
		/// Zero turns snapping off; SnapValue accepts only a fixed set of step values.
		/// </summary>
		private float snapStep = 0.0f;
		/// <summary>
		/// enabled starts false and Reset leaves it alone, so the input handlers return false until
		/// Enabled is set to true. pendingNotify is raised by drag moves and consumed by EndDrag.
		/// </summary>
		private bool keyHandled = true, integerOnly = true, pendingNotify = false, enabled = false;
		private ValueChangedHandler changedHandler = null;

		/// <summary>
		/// The setter passes true as the notify flag, so assigning Value can raise a control event.
		/// </summary>
		public double Value { get { return currentValue; } set { SetValue(value, true); } }
		public ColourRGBA ActiveColour { get { return activeColour; } set { activeColour = value; } }
		public ColourRGBA InactiveColour { get { return inactiveColour; } set { inactiveColour = value; } }
		public ScrollMode Mode { get { return mode; } set { mode = value; } }
		public bool Enabled { set { enabled = value; } } //使能
		// Older names of Control members this widget still uses.
		private global::Core.MessageWindowManager Manager { get { return Host; } }
		private Engine.Dimension Area { get { return Bounds; } }
		private LocalizedText[] Texts { get { return Frames; } }
		private string Name { get { return Label; } }
		private bool Capturing { get { return IsFocusable2; } set { IsFocusable2 = value; } }
		/// <summary>
		/// Assigning false does nothing; only true asks the host for a redraw.
		/// </summary>
		private bool NeedsRedraw { set { if (value) { Host.RequestRedraw(); } } }
		private global::Core.MessageWindowManager.WindowLayout GetLayout() { return GetTextMetrics(); }
		private float ScaleX() { return GetParentScaleX(); }
		public ScrollBar2(global::Core.MessageWindowManager manager, string name, global::Core.Page page, string text, string tip, float left, float top, float bottom, float right)
			: base(manager, name, page, global::Core.Control.ControlKind.ScrollBar, text, tip, left, top, bottom, right)
		{
			// Reset restores the range, steps, formatting and snap defaults. It leaves mode,
			// colours, enabled and changedHandler as they are, and it neither updates the text nor
			// requests a redraw.
			Reset();
		}
		public override void Reset()
		{
			keyHandled = true;
			pendingNotify = false;
			currentValue = 0;
			minimum = 0;
			maximum = 100;
			largeStep = 10;
			logarithmic = false;
			logFactor = 1.0f;
			smallStep = 1.0;
			integerOnly = true;
			decimals = 0;
			captionLength = 0;
			displayScale = 1.0f;
			bracketValue = false;
			snapStep = 0.0f;
		}
		//设置最小值，最大值，大增量，小增量
		public void SetRange(int min, int max, int large, int small)
		{
			// This calls the double overload, which clears integerOnly, and then sets it back.
			// integerOnly ends up true even when max < min makes the range call return early.
			SetRange((double)min, (double)max, (double)large, (double)small);
			integerOnly = true;
		}
		//设置最小值，最大值，大增量，小增量
		public void SetRange(float min, float max, float large, float small)
		{
			if (max < min) return;
			
			// Example: 0..50 gives a large step of 5 and a small step of 0.5. With equal bounds
			// both defaults come out as 0.
			if (large <= 0.0f) large = (max - min) / 10.0f;
			if (small <= 0.0f) small = (max - min) / 100.0f;
			
			// The value jumps to the new minimum silently: there is no text update and no event.
			currentValue = (double)min;
			minimum = (double)min;
			maximum = (double)max;
			largeStep = (double)large;
			smallStep = (double)small;
			integerOnly = false;
			NeedsRedraw = true;
		}
		//设置最小值，最大值，大增量，小增量
		public void SetIntegerRange(int min, int max, int large, int small)
		{
			if (max < min) return;
			
			// Integer division would make these defaults 0 for small spans, so they are at least 1.
			// Example: 0..50 gives small = 1.
			if (large == 0) large = Math.Max(1, (max - min) / 10);
			if (small == 0) small = Math.Max(1, (max - min) / 100);
			
			// As in the float overload, the value resets to min without an event or a caption
			// update.
			currentValue = (double)min;
			minimum = (double)min;
			maximum = (double)max;
			largeStep = (double)large;
			smallStep = (double)small;
			integerOnly = true; //限制整数
			NeedsRedraw = true;
		}
		//设置最小值，最大值，大增量，小增量
		public void SetRange(double min, double max, double large, double small)
		{
			integerOnly = false;
			this.ApplyRange(min, max, large, small);
		}
		private void ApplyRange(double min, double max, double large, double small)
		{
			if (max < min) return;

			if (large <= 0.0) large = (max - min) / 10.0;
			if (small <= 0.0) small = (max - min) / 100.0;

			currentValue = min;
			minimum = min;
			maximum = max;
			largeStep = large;
			smallStep = small;
			integerOnly = false;
			NeedsRedraw = true;
		}
		//设置显示的小数位数
		public void ConfigureDecimals(bool show, int places, bool withCaption, float scale = 0.0f, bool bracket = true)
		{
			// The caption part is taken from the key of the first text, and only when withCaption
			// is set and that text exists.
			if (!withCaption || !HasText(0))
			{
				captionLength = 0;
			}
			else
			{
				captionLength = LocalizedTextExtensions.GetKeyLength(Texts[0]);
			}
			// Out-of-range counts are logged but still used; for example, 6 places gives decimals
			// 7 and format "N6".
			if (places < 0 || places > 4)
			{
				Log2.Error("Decimal places not supported: " + places);
			}
			if (!show)
			{
				// Returns before bracket, scale and UpdateText are set, so the text already shown
				// stays as it was.
				decimals = 0;
				return;
			}
			// Example: 2 places stores 3, which UpdateText turns into the format string "N2".
			decimals = (sbyte)(1 + places);
			bracketValue = bracket;
			// A scale of 0 means no scaling.
			displayScale = scale != 0.0f ? scale : 1.0f;
			UpdateText();
		}
		//设置显示整数
		public void ConfigureInteger(int show, bool withCaption, bool bracket = true)
		{
			if (!withCaption || !HasText(0))
			{
				captionLength = 0;
			}
			else
			{
				captionLength = LocalizedTextExtensions.GetKeyLength(Texts[0]);
			}
			if (show <= 0)
			{
				decimals = 0;
				return;
			}
			// 100 is the whole-number marker that UpdateText checks for.
			decimals = 100;
			bracketValue = bracket;
			UpdateText();
		}
		//更新显示的文字
		private void UpdateText()
		{
			if (decimals == 0)
			{
				return;
			}
			float shown = (float)currentValue;
			string text = "";
			if (HasText(0))
			{
				// The caption is the first captionLength characters of the key. When captionLength
				// is 0, the branches below replace the text with the bare number anyway.
				text = Texts[0].GetKey().Substring(0, captionLength);
			}
			if (decimals == 100)
			{
				// The cast truncates toward zero, so 3.7 shows as "3" and -3.7 as "-3".
				// displayScale is not applied in this branch.
				string number = ((int)currentValue).ToString();
				if (captionLength == 0)
				{
					text = number;
				}
				else if (bracketValue)
				{
					text = text + " [" + number + "]";
				}
				else
				{
					text = text + " " + number;
				}
			}
			else
			{
				// Example: value 0.5, displayScale 100 and decimals 2 give "N1", so the text is
				// "50.0". The N format adds group separators according to the current culture.
				string number = (shown * displayScale).ToString("N" + (decimals - 1));
				if (captionLength == 0)
				{
					text = number;
				}
				else if (bracketValue)
				{
					text = text + " [" + number + "]";
				}
				else
				{
					text = text + " " + number;
				}
			}
			SetText(text);
		}
		public void SetSnapStep(float step)
		{
			snapStep = step;
		}
		//设置小部件显示的值
		public void SetValue(double ca, bool cb) {
			// head and transmit are always false here; cb becomes tail, the flag that allows a
			// control event.
			ApplyValue(ca, false, false, cb);
		}
		//设置小部件显示的值；transmit 表示这是一个来自外部输入引起的值变化事件
		//head 表示调用自外挂数据设置的函数；tail 表示是否发出通知
		private void ApplyValue(double value, bool transmit, bool head, bool tail, bool logClamp = true)
		{
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				Log2.Error("Not a scrollbar: " + Name);
				return;
			}
			// Clamping happens before the unchanged test. For example, a request of 150 with
			// maximum 100 and current value 100 takes the unchanged branch.
			if (value < minimum)
			{
				if (logClamp)
					Log2.Warn(Name + ": Clamped low value from " + value + " to " + minimum);
				value = minimum;
			}
			if (value > maximum)
			{
				if (logClamp)
					Log2.Warn(Name + ": Clamped high value from " + value + " to " + maximum);
				value = maximum;
			}
			//不是外挂数据变量更新，且滚动条的值没有变化
			if (!head && currentValue == value)
			{
				if (tail && IsBusy(false))
				{
					global::Core.Control.ControlEvent t = CreateEventArgs();
					t.InProgress = transmit;
					t.Value = value;
					Activate(t);
				}
				return;
			}
			
			// Snapping runs after clamping and after the equality test.
			value = SnapValue(value);
			
			currentValue = value;
			UpdateText(); //更新显示的文字
			
			//写到外挂数据变量
			if (Binding.Kind == global::Core.Control.SourceKind.SByte && Binding.SByteValue != null) {
				int t = MathUtil.Round(value);
				t = MathUtil.Clamp(t, -127, 127);
				Binding.SByteValue.SetValue((sbyte)t);
			} else if (Binding.Kind == global::Core.Control.SourceKind.Byte && Binding.ByteValue != null) {
				int t = MathUtil.Round(value);
				t = MathUtil.Clamp(t, 0, 255);
				Binding.ByteValue.SetValue((byte)t);
			} else if (Binding.Kind == global::Core.Control.SourceKind.Int && Binding.IntValue != null) {
				// The value is divided by the scale that SetFromInt multiplies by. With IntScale
				// 10, the value 80 is stored as 8.
				Binding.IntValue.SetValue(MathUtil.Round(value / Binding.IntScale));
			} else if (Binding.Kind == global::Core.Control.SourceKind.Long && Binding.LongValue != null) {
				Binding.LongValue.SetValue((long)MathUtil.Round(value / Binding.LongScale));
			} else if (Binding.Kind == global::Core.Control.SourceKind.ULong && Binding.ULongValue != null) {
				// The rounded value passes through uint before it is widened to ulong.
				Binding.ULongValue.SetValue((ulong)((uint)MathUtil.Round(value / Binding.ULongScale)));
			} else if (Binding.Kind == global::Core.Control.SourceKind.Float && Binding.FloatValue != null)	{
				// A non-positive FloatScale writes the unscaled value.
				if (Binding.FloatScale > 0.0f) {
					Binding.FloatValue.SetValue((float)value / Binding.FloatScale);
				} else {
					Binding.FloatValue.SetValue((float)value);
				}
			}
			// InProgress carries transmit, so drag moves report true. When no event is sent and
			// IsBusy() is false, the method returns before pendingNotify can be set.
			if (tail && IsBusy(false))
			{
				global::Core.Control.ControlEvent t = CreateEventArgs();
				t.InProgress = transmit;
				t.Value = value;
				Activate(t);
			}
			else if (!IsBusy())
			{
				return;
			}
			if (transmit)
			{
				// Marks that a drag changed the value, so that EndDrag sends a final event with
				// InProgress false.
				pendingNotify = true;
			}
		}
		//按步长取整
		private double SnapValue(double value)
		{
			if (snapStep <= 0.0f)
			{
				return value;
			}
			if (snapStep == 1.0f)
			{
				// Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4.
				return Math.Round(value);
			}
			if (snapStep == 0.1f)
			{
				// Example: 3.14159 becomes Round(31.4159) * 0.1, which is about 3.1.
				return Math.Round(value * 10.0) * 0.1;
			}
			if (snapStep == 0.01f)
			{
				return Math.Round(value * 100.0) * 0.01;
			}
			if (snapStep == 0.001f)
			{
				return Math.Round(value * 1000.0) * 0.001;
			}
			if (snapStep == 0.0001f)
			{
				return Math.Round(value * 10000.0) * 0.0001;
			}
			if (snapStep == 10.0f)
			{
				return Math.Round(value / 10.0) * 10.0;
			}
			// Any other step, such as 0.5, is logged once and then snapping is turned off.
			Log2.Error("Unsupported snap value: " + snapStep);
			snapStep = 0.0f;
			return value;
		}
		//将指针位置转换为值
		private double PositionToValue(float a)
		{
			return ComputeValueAt(a);
		}
		//计算指针处在轨道的哪个位置
		private float GetPointerPosition()
		{
			// Linear example: Area.X 100, Area.W 200 and a margin of 10 give a track from 110 to
			// 290. A value of 25 in 0..100 maps to 110 + 25*180/100 = 155.
			float num = Area.X;
			global::Core.MessageWindowManager.WindowLayout t = GetLayout();
			float num2 = t.MarginX * ScaleX();
			double num3;
			if (logarithmic && this.maximum > this.minimum)
			{
				// In log mode the value's fraction f of the range becomes Math.Log(f*constant +
				// 1), so f = 0 stays 0. ComputeValueAt applies the matching Exp form to undo it.
				double num4 = (this.currentValue - this.minimum) / (this.maximum - this.minimum);
				if (num4 < 0.0)
				{
					num4 = 0.0;
				}
				if (num4 > 1.0)
				{
					num4 = 1.0;
				}
				double num5 = 0.0;
				if (num4 > 0.0)
				{
					num5 = Math.Log(num4 * 1.7182818284590451 + 1.0);
				}
				num3 = num5 * (this.maximum - this.minimum);
			}
			else
			{
				num3 = this.currentValue - this.minimum;
			}
			num3 *= (double)(num + Area.W - num - num2 * 2f);
			float result = num + num2;
			double num6 = this.maximum - this.minimum;
			// A zero range puts the pointer at the track start and avoids a division by zero.
			if (num6 == 0.0)
			{
				return result;
			}
			num3 /= num6;
			num3 += (double)result;
			return (float)num3;
		}

		//由指针所在的位置计算值
		private double ComputeValueAt(float a)
		{
			if (mode == ScrollMode.Inverted)
			{
				// Inverted mirrors the pointer about the centre: with the centre at 200, a pointer
				// at 155 is read as 245.
				float num = GetCentreX() - a;
				a = GetCentreX() + num;
			}
			float num2 = Area.X;
			float margin = GetLayout().MarginX * ScaleX();
			// Inverse of GetPointerPosition: with the same layout, 155 gives (155-110)*100/180 + 0
			// = 25.
			double num3 = a - (num2 + margin);
			num3 *= this.maximum - this.minimum;
			double num4 = (double)(Area.W - margin * 2f);
			// A track with no width yields 0, whatever the minimum is.
			if (num4 <= 0.0)
			{
				return 0.0;
			}
			num3 /= num4;
			num3 += this.minimum;
			// Clamping here happens only while the pointer is inside the area. Values from outside
			// are clamped later by ApplyValue.
			if (a >= num2 && num3 < this.minimum)
			{
				num3 = this.minimum;
			}
			if (a < num2 + Area.W && num3 > this.maximum)
			{
				num3 = this.maximum;
			}
			// Undoes the log mapping: (Math.Exp(f) - 1) / constant is the inverse of
			// Math.Log(f*constant + 1).
			if (this.logarithmic && this.maximum > this.minimum)
			{
				double num5 = (num3 - this.minimum) / (this.maximum - this.minimum);
				if (num5 < 0.0)
				{
					num5 = 0.0;
				}
				if (num5 > 1.0)
				{
					num5 = 1.0;
				}
				double num6 = 0.0;
				if (num5 > 0.0)
				{
					num6 = (Math.Exp(num5) - 1.0) / 1.7182818284590451;
				}
				num3 = num6 * (this.maximum - this.minimum) + this.minimum;
			}
			return num3;
		}
		//将值显示到Scrollbar，并设置回调函数
		public void BindValue<T>(T a, ValueChangedHandler cb)
		{
			// The value is shown with notify false, so no event fires; the handler is stored
			// afterwards.
			ShowValue(a, false);
			changedHandler = cb;
		}
		//调用Scrollbar值改变后的回调函数
		internal override void RaiseOnClick()
		{
			// With no handler stored, nothing happens.
			if (changedHandler != null)
			{
				changedHandler(this);
			}
		}

		//将值显示到Scrollbar指针，
		//head 表示确定是通过外挂数据变量引起的值变化事件
		private void ShowValue<T>(T a, bool head) {
			// a must not be null, because GetType is called on it. The casts unbox the exact type,
			// and types not listed (long, uint, decimal and so on) are logged and leave the value
			// unchanged. head is passed as SetValue's second argument, which reaches ApplyValue as
			// tail.
			switch (Type.GetTypeCode(a.GetType()))
			{
			case TypeCode.Byte:
				SetValue((double)((byte)(object)a), head);
				break;
			case TypeCode.SByte:
				SetValue((double)((sbyte)(object)a), head);
				break;
			case TypeCode.Int16:
				SetValue((double)((short)(object)a), head);
				break;
			case TypeCode.UInt16:
				SetValue((double)((ushort)(object)a), head);
				break;
			case TypeCode.Int32:
				SetValue((double)((int)(object)a), head);
				break;
			case TypeCode.Single:
				SetValue((double)((float)(object)a), head);
				break;
			case TypeCode.Double:
				SetValue((double)(object)a, head);
				break;
			default:
				Log2.Error("Unsupported type:" + a.GetType().ToString());
				break;
			}
		}

		/// <summary>
		/// Each SetFrom method binds the holder first and returns without changing the value if
		/// binding fails. It then shows the holder's value, with d as the notify flag.
		/// </summary>
		public void SetFromSByte(SByteHolder h, bool d) {
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (!BindSByte(h)){
				return;
			}
			SetValue((double)h.GetValue(), d);
		}
		public void SetFromByte(ByteHolder h, bool d) {
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (!BindByte(h)){
				return;
			}
			SetValue((double)h.GetValue(), d);
		}
		public void SetFromInt(IntHolder h, int a, bool d) {
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (!BindInt(h, a)){
				return;
			}
			// The holder value is multiplied by the scale recorded by BindInt. With scale 10, a
			// stored 8 shows as 80.
			SetValue((double)(h.GetValue() * Binding.IntScale), d);
		}
		public void SetFromLong(LongHolder h, int f, bool d) {
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (!BindLong(h, (long)f)){
				return;
			}
			SetValue((double)(h.GetValue() * Binding.LongScale), d);
		}
		public void SetFromULong(ULongHolder h, uint i, bool d) {
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (!BindULong(h, (ulong)i)) {
				return;
			}
			SetValue((double)(h.GetValue() * Binding.ULongScale), d);
		}
		public void SetFromFloat(FloatHolder h, float scale, bool d) {
			// Here the binding is made before the kind check, so it is applied even when the
			// method then returns.
			if (!BindFloat(h, scale)) {
				return;
			}
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			if (h == null){
				return;
			}
			SetValue((double)(h.GetValue() * Binding.FloatScale), d);
		}

		//从外挂数据变量显示值
		internal void SyncFromSource(bool d)
		{
			if (Kind != global::Core.Control.ControlKind.ScrollBar) {
				return;
			}
			// Kinds not listed leave the value unchanged. The holders are read without the null
			// checks that ApplyValue makes.
			switch (Binding.Kind)
			{
			case global::Core.Control.SourceKind.SByte:
				SetValue((double)Binding.SByteValue.GetValue(), d);
				break;
			case global::Core.Control.SourceKind.Byte:
				SetValue((double)Binding.ByteValue.GetValue(), d);
				break;
			case global::Core.Control.SourceKind.Int:
				SetValue((double)(Binding.IntValue.GetValue() * Binding.IntScale), d);
				break;
			case global::Core.Control.SourceKind.Long:
				SetValue((double)(Binding.LongValue.GetValue() * Binding.LongScale), d);
				break;
			case global::Core.Control.SourceKind.ULong:
				SetValue((double)(Binding.ULongValue.GetValue() * Binding.ULongScale), d);
				break;
			case global::Core.Control.SourceKind.Float:
				SetValue((double)(Binding.FloatValue.GetValue() * Binding.FloatScale), d);
				break;
			}
		}
		
		//设置对数刻度
		private void SetLogarithmic(bool a = true, float b1 = 1.0f)
		{
			// Any factor other than 1 is reported as not implemented. The logarithmic flag changes
			// how GetPointerPosition and ComputeValueAt map between position and value.
			logarithmic = a;
			logFactor = b1;
			if (b1 != 1.0f) {
				Log2.ReportNotImplemented(null);
			}
		}
		
		//显示
		internal override void Draw()
		{
			// Nothing is drawn unless the control can be clicked. The frame is drawn first, then
			// the bounds are refreshed.
			if (!CanBeClicked())
			{
				return;
			}
			DrawFrame();
			RefreshBounds();
		}
		//显示
		internal override void DrawFrame()
		{
			// The state is resolved once, and the value fill is drawn between the base state
			// update and the state rendering.
			global::Core.TextureButtonManager.ButtonState2 state = ResolveState();
			base.ApplyState(state);
			DrawFill(state);
			RenderState(state);
		}
		//显示滚动条指针，左边的颜色与值有关
		private void DrawFill(global::Core.TextureButtonManager.ButtonState2 a)
		{
			global::Core.MessageWindowManager.WindowLayout t = GetLayout();
			float num = GetPointerPosition();
			float num2 = t.MarginX * ScaleX();
			float num3 = t.MarginY * GetParentScaleY();
			float num4 = Area.Y + num3;
			float num5 = Area.H - num3 - num3;
			float num6 = Area.X + num2;
			// The fill width is the distance from the track start to the pointer.
			float num8 = num - num6;
			bool active;
			if (mode == ScrollMode.Inverted)
			{
				// Inverted keeps the same width but anchors the fill at the right end of the
				// track.
				num6 = Area.X + Area.W - num2 - num8;
				active = false;
			}
			else if (mode == ScrollMode.Clamped)
			{
				// Clamped example: with the centre at 200 and the pointer at 155, the fill runs
				// from 155 with width 45 in the inactive colour. A pointer exactly at the centre
				// draws no fill.
				float num9 = num6 + num8;
				float num10 = GetCentreX();
				if (num9 > num10)
				{
					num6 = num10;
					num8 = num9 - num10;
					active = true;
				}
				else if (num9 < num10)
				{
					num6 = num9;
					num8 = num10 - num9;
					active = false;
				}
				else
				{
					return;
				}
			}
			else
			{
				active = true;
			}
			// No fill is drawn when the width is zero or less, for example at the minimum in None
			// mode.
			if (num8 <= 0.0f)
			{
				return;
			}
			// With a background, the fill colour's alpha is multiplied by the tint's alpha.
			if (HasBackground) {
				Manager.Textures.DrawButtonAt(Manager.Textures.GetStandardButtonIndex(global::Core.TextureButtonManager.StandardButton.StandardButton33), global::Core.TextureButtonManager.ButtonState2.Normal, num6, num4, num8, num5,
				        new ColourRGBA?(active ? new ColourRGBA(activeColour.R, activeColour.G, activeColour.B, activeColour.A * Tint.A) : new ColourRGBA(inactiveColour.R, inactiveColour.G, inactiveColour.B, inactiveColour.A * Tint.A)));
				return;
			}
			Manager.Textures.DrawButtonAt(Manager.Textures.GetStandardButtonIndex(global::Core.TextureButtonManager.StandardButton.StandardButton33), global::Core.TextureButtonManager.ButtonState2.Normal, num6, num4, num8, num5,
			        new ColourRGBA?(active ? activeColour : inactiveColour));
		}

		internal override bool HandleAction(SByte a, bool b, byte c, bool d)
		{
			if (!enabled) {
				return false;
			}
			// Capturing is cleared on entry and set again only once a press passes the checks.
			Capturing = false;
			if (!CanHandle(a, b, c))
			{
				return false;
			}
			// Any other action ends the drag. It returns true only when no drag was in progress.
			if (a != 0 || !b)
			{
				bool result = false;
				if (DragState == 0)
				{
					result = true;
				}
				EndDrag();
				return result;
			}
			Capturing = true;
			// A press outside the track's horizontal span returns false, but Capturing stays true.
			if (Manager.MouseLocal.X < Area.X || Manager.MouseLocal.X >= Area.X + Area.W)
			{
				return false;
			}
			DragState = 1;
			// Moves the value to the pointer at once, without waiting for mouse motion.
			TryMoveFocus();
			return true;
		}
		internal override void CancelPress()
		{
			if (!enabled) {
				return;
			}
			EndDrag();
			base.CancelPress();
		}
		internal override bool TryMoveFocus()
		{
			if (!enabled) {
				return false;
			}
			if (!IsActive())
			{
				return false;
			}
			if (DragState == 0)
			{
				return false;
			}
			double d = PositionToValue(Manager.MouseLocal.X);
			// Rounding halves to even means 2.5 becomes 2.
			if (integerOnly) d = Math.Round(d);
			// transmit is true, so the event reports InProgress. logClamp is false, so dragging
			// past either end logs no warning.
			ApplyValue(d, true, false, true, false);
			return true;
		}

		internal override bool HandleScroll(float a)
		{
			if (!enabled) {
				return false;
			}
			if (!IsFullyActive())
			{
				return false;
			}
			// Each whole or partial wheel unit is one small step: a = 1.5 loops for i = 0 and 1,
			// giving two steps down.
			double previous = currentValue;
			if (a > 0.0f)
			{
				for (int i = 0; i < a; i++)
				{
					StepSmall(-1);
				}
			}
			else if (a < 0.0f)
			{
				for (int i = 0; i < -a; i++)
				{
					StepSmall(1);
				}
			}
			if (currentValue != previous)
			{
				// A redraw is requested only if the value moved, but the method returns true
				// either way.
				Manager.SetRedraw(global::Core.MessageWindowManager.RedrawMode.Refresh);
			}
			return true;
		}

		internal override bool IsDragging()
		{
			if (!enabled) {
				return false;
			}
			if (!IsActive())
			{
				return false;
			}
			return DragState != 0;
		}
		private void EndDrag()
		{
			// After a drag changes the value, this reapplies the same value. ApplyValue then takes
			// its unchanged branch and sends one event with InProgress false.
			DragState = 0;
			Capturing = false;
			if (pendingNotify)
			{
				pendingNotify = false;
				ApplyValue(currentValue, false, false, true, false);
			}
		}
		internal override bool HandleCommand(VirtualKey key)
		{
			if (!enabled) {
				return false;
			}
			if (!IsReady2())
			{
				return false;
			}
			keyHandled = false;
			switch (key) {
			// Up, Left and PageUp lower the value; Down, Right and PageDown raise it. Up and Down
			// use the small step, the rest the large step.
			case VirtualKey.ArrowUp:
				StepSmall(-1);
				break;
			case VirtualKey.ArrowDown:
				StepSmall(1);
				break;
			case VirtualKey.ArrowLeft:
				StepLarge(-1);
				break;
			case VirtualKey.ArrowRight:
				StepLarge(1);
				break;
			case VirtualKey.PageUp:
				StepLarge(-1);
				break;
			case VirtualKey.PageDown:
				StepLarge(1);
				break;
			default:
				keyHandled = false;
				return FilterKey(key, false);	
			}
			keyHandled = true;
			return FilterKey(key, true);
		}
		private void StepSmall(int a)
		{
			double num = currentValue;
			if (a > 0)
			{
				// Moves only if a whole step fits: at 99.5 with maximum 100 and step 1, the value
				// stays at 99.5.
				if (currentValue <= this.maximum - this.smallStep)
				{
					num = currentValue + this.smallStep;
				}
			}
			else if (currentValue >= this.minimum + this.smallStep)
			{
				num = currentValue - this.smallStep;
			}
			if (num == this.currentValue)
			{
				return;
			}
			ApplyValue(num, false, false, true, false);
		}

		private void StepLarge(int a)
		{
			double num = currentValue;
			if (a > 0)
			{
				num += this.largeStep;
			}
			else
			{
				num -= this.largeStep;
			}
			// Clamped to the range: 95 plus a step of 10 gives 100.
			if (num >= this.maximum)
			{
				num = this.maximum;
			}
			if (num < this.minimum)
			{
				num = this.minimum;
			}
			// Unlike StepSmall, this calls ApplyValue even when the value has not moved, so an
			// event can still fire at either end.
			ApplyValue(num, false, false, true, false);
		}
		internal override void Release()
		{
			// The drag ends, with its pending notification, before the base release runs.
			EndDrag();
			base.Release();
		}
	}
}
namespace Core
{
	/// <summary>
	/// Base for screen logic objects. It holds the message window manager (Screen) and the
	/// ScreenHost (Controller); subclasses implement binding, setup, data, per-frame update, event
	/// handling and control dispatch.
	/// </summary>
	public abstract class ScreenElement
	{
		public ScreenElement(ScreenHost d = null)
		{
			Controller = d;
			if (Controller != null)
			{
				// With a host, the screen comes from the host; without one, Screen stays null.
				Screen = Controller.GetScreen();
			}
		}
		public ScreenElement(MessageWindowManager d)
		{
			Screen = d;
			Controller = null;
		}
		public ScreenElement(MessageWindowManager d, ScreenHost e)
		{
			Screen = d;
			Controller = e;
		}
		public ScreenHost GetController(bool d = false)
		{
			if (!d)
			{
				// Asserts that a controller is set unless d is true, and returns it either way.
				Log2.Assert(Controller != null, "");
			}
			return Controller;
		}
		public void SetController(ScreenHost d)
		{
			Log2.Assert(d != null, "");
			Controller = d;
		}
		public MessageWindowManager Screen;
		public ScreenHost Controller;

		public abstract bool Bind(MessageWindowManager e);
		//成员初始化函数
		public abstract void Initialize();
		public abstract void ApplyData(object e);
		public abstract void Update();
		public abstract void HandleEvent(ScreenView l);
		//执行函数
		public abstract bool Dispatch(Control e, Control.ControlEvent k);
	}
	/// <summary>
	/// Owns a ScreenFlow and turns navigation calls into flow operations, surrounded by the virtual
	/// hooks and by Animate(-1) before and Animate(1) after.
	/// </summary>
	public class ScreenHost
	{
		public delegate void StateEnterHandler(MessageWindowManager e);
		public delegate void StateLeaveHandler(MessageWindowManager e);
		public delegate void StateHandler(MessageWindowManager e);
		public delegate void StateUpdateHandler(MessageWindowManager e);
		public virtual bool IsReady()
		{
			return true;
		}
		public virtual void OnShow()
		{
		}
		public virtual void OnInput(ScreenId m)
		{
		}
		public virtual void OnHide()
		{
		}
		public virtual void OnState(ScreenId m)
		{
		}
		public virtual void OnExit()
		{
		}
		public ScreenHost(AppGame l, MessageWindowManager n, bool m = false)
		{
			game = l;
			scaler = l.GetGameData();
			renderer = l.GetSceneRenderer();
			Screen = n;
			Log2.Assert(Screen != null, "No mwin");
			animated = m;
			flow = new ScreenFlow(game, Screen);
			// Registers this host with the screen, so the screen can reach its host.
			Screen.SetHost(this);
		}
		~ScreenHost()
		{
			// The finalizer clears the flow through Cleanup and then drops it.
			Cleanup();
			flow = null;
		}
		public MessageWindowManager GetScreen()
		{
			return Screen;
		}
		public bool Start()
		{
			// The flow is cleared, then the leave and enter handlers are registered, and only then
			// is IsReady checked. The handlers stay registered when it fails.
			flow.Clear();
			flow.AddLeaveHandler(OnFlowLeave);
			flow.AddEnterHandler(OnFlowEnter);
			if (!IsReady())
			{
				Log2.Error("Could not setup program's screens");
				return false;
			}
			return true;
		}

		public bool TryEnter(ScreenId m, ScreenElement n)
		{
			if (!flow.Register(m, n))
			{
				return false;
			}
			return true;
		}

		private void OnFlowLeave()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// With no current screen there is nothing to hide, so OnHide and the desktop clearing
			// are skipped.
			if (flow.Current() == ScreenId.NotSet)
			{
				return;
			}
			OnHide();
			Screen.GetDesktop().ClearCollections();
		}

		private void OnFlowEnter()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			OnState(flow.Current());
		}
		public void ReplaceState(SByte m = -1)
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// Order: animate out, OnShow, replace the flow state, OnInput with the new current
			// state, animate in.
			Animate(-1);
			OnShow();
			flow.Replace(m);
			OnInput(CurrentState());
			Animate(1);
		}
		public bool HasState()
		{
			if (flow == null)
			{
				return false;
			}
			return flow.HasState();
		}
		public void Push(ScreenId m, SByte n = -1)
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// The flow moves to the target before the animation and OnShow; the result of MoveTo
			// is not checked.
			flow.MoveTo(m);
			Animate(-1);
			OnShow();
			flow.Replace(n);
			Animate(1);
		}

		public void Pop(SByte m = -1)
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			Animate(-1);
			flow.Pop(m);
			// Desktop collections are cleared only while the screen is open.
			if (Screen.IsOpen())
			{
				Screen.GetDesktop().ClearCollections();
			}
			OnExit();
			Animate(1);
		}
		public void Show(ScreenId m, object n = null)
		{
			if (flow == null || Screen == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// An open popup is ended before switching screens.
			if (Screen.IsPopupOn())
			{
				Log2.Error("Called when a popup was on. Turning popup off...");
				Screen.EndPopup();
			}
			Animate(-1);
			flow.Show(m, n);
			Animate(1);
		}
		public void Go(ScreenId m)
		{
			// With a current state the screen is shown; otherwise it is pushed.
			if (HasState())
			{
				Show(m, (object)null);
				return;
			}
			Push(m, -1);
		}
		public void ResetFlow()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			Animate(-1);
			flow.Reset();
			Animate(1);
		}
		public void Flush()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			flow.Flush();
		}
		public bool CanMove(ScreenId m)
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return false;
			}
			// This calls MoveTo itself and returns its result.
			return flow.MoveTo(m);
		}
		public ScreenId CurrentState()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return ScreenId.NotSet;
			}
			return flow.Current();
		}
		public void SetState(ScreenId m)
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			flow.SetState(m);
		}
		public ScreenId NextState()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return ScreenId.NotSet;
			}
			return flow.NextState();
		}
		public void QueueState(ScreenId m)
		{
			// This and the next three members use flow directly, without the null check the other
			// members make.
			flow.Queue(m);
		}
		public ScreenId PeekState()
		{
			return flow.Peek();
		}
		public bool IsActive()
		{
			return flow.IsActive();
		}
		public void Handle(ScreenView E)
		{
			flow.Handle(E);
		}
		/// <summary>
		/// Per-frame work of the current screen.
		/// </summary>
		public void Update()
		{
			if (flow == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			flow.Update();
		}
		/// <summary>
		/// Returns to the screen the current one was opened from. False when there is none.
		/// </summary>
		public bool GoBack()
		{
			// Without a flow or a previous screen, this returns false and does not animate.
			if (flow == null || !flow.CanGoBack())
			{
				return false;
			}
			Animate(-1);
			flow.GoBack();
			Animate(1);
			return true;
		}
		public void Animate(SByte m)
		{
			// Does nothing unless the host was created with animation on.
			if (!animated)
			{
				return;
			}
			Tween(m, AnimationTime);
		}
		private const double AnimationTime = 0.15;
		public void Tween(SByte direction, double duration)
		{
			// Only reports that it is not implemented, so Animate has no visible effect.
			Log2.ReportNotImplemented(null);
		}
		public bool IsVisible()
		{
			// Visible means the screen is open and the flow holds a state.
			if (!Screen.IsOpen())
			{
				return false;
			}
			return flow.HasState();
		}
		public void Shutdown()
		{
			flow.Clear();
		}
		public void Cleanup()
		{
			Shutdown();
		}
		private AppGame game;
		private ScreenScaler scaler;
		private SpriteRenderer renderer;
		private ScreenFlow flow;
		private bool animated;
		public MessageWindowManager Screen;
	}
}
