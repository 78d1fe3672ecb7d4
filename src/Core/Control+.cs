/*
 * Routes input to a control, runs its activation callbacks, holds typed value bindings, and keeps
 * the state of a dropdown list and its open popup. HandleInput and HandleAxis return false until
 * the control is ready, then dispatch on Kind. The four callback setters keep at most one callback
 * set, and Activate runs it after OnClick. Activate and RunClickHandler snapshot the control into
 * a slot before running user code and check it afterwards, so later steps stop when the control
 * was moved, replaced or its screen closed. Dropdown data lives in Layout: LastVisible is the item
 * count, FirstVisible the selected index, and one of five sources supplies item text.
 */
using System;
using System.Collections.Generic;

namespace Core
{
	public partial class Control
	{
		/// <summary>
		/// Returns true when the event is consumed. Filter runs before the kind-specific handler
		/// and can consume the event on its own. Kinds not named in the switch fall through and
		/// return false without any report.
		/// </summary>
		internal virtual bool HandleInput(MessageWindowManager.InputEvent ca)
		{
			if(!this.IsReadyForInput())
			{
				return false;
			}
			// A null Filter yields null here, which the ?? turns into false, so a missing filter
			// never consumes the event.
			if(Filter?.Invoke(this, ca) ?? false)
			{
				return true;
			}
			switch(Kind)
			{
				case ControlKind.Button:
					return this.HandleNavigation(ca);
				case ControlKind.Dropdown:
					return this.HandleInput3(ca);
				case ControlKind.CheckBox:
					return this.HandleMouseEvent(ca);
				case ControlKind.Input2:
					return this.HandleInput2(ca);
				case ControlKind.List:
					return this.HandleInput5(ca);
				case ControlKind.Field:
					return HandleInput4(ca);
				case ControlKind.Slider:
				case ControlKind.ScrollBar:
				case ControlKind.Text:
				case ControlKind.Table:
				case ControlKind.TextBox:
				{
					// These kinds are reported as an internal error if they reach this handler,
					// and the event is not consumed.
					App.Log2.ReportInternalError();
					break;
				}
			}
			return false;
		}
		/// <summary>
		/// Axis counterpart of HandleInput, with the same readiness gate and the same
		/// internal-error report for unsupported kinds. The call on Input2 goes to the one-argument
		/// overload, not back into this method.
		/// </summary>
		internal virtual bool HandleAxis(float ca, float cb)
		{
			if(!this.IsReadyForInput())
			{
				return false;
			}
			// Each kind reads only one of the two axis values: Dropdown and List take cb, Input2 and
			// Field take ca.
			switch(Kind)
			{
				case ControlKind.Dropdown:
					return HandleStick(cb);
				case ControlKind.Input2:
					return HandleAxis(ca);
				case ControlKind.List:
					return IsScrollBlocked(cb);
				case ControlKind.Field:
					return HandleScroll2(ca);
				case ControlKind.Slider:
				case ControlKind.ScrollBar:
				case ControlKind.Text:
				case ControlKind.Table:
				case ControlKind.TextBox:
				{
					App.Log2.ReportInternalError();
					break;
				}
			}
			return false;
		}
		/// <summary>
		/// Rate limiter: succeeds only when no deadline is set or the deadline has passed, and each
		/// success sets a new deadline. Example: a success at time t with ca false blocks further
		/// calls until t + 0.4 s; with ca true, until t + 0.2 s. The deadline comes from the local
		/// wall clock, so a change to the system clock moves it.
		/// </summary>
		internal bool TryAcquireCooldown(bool ca)
		{
			if(!cooldownEnd.HasValue || System.DateTime.Now >= cooldownEnd.Value)
			{
				Control cc = this;
				System.DateTime cb = System.DateTime.Now;
				// The float delay is widened to double because AddSeconds takes a double.
				cc.cooldownEnd = new System.Nullable<System.DateTime>(cb.AddSeconds((double)(ca?0.2f:0.4f)));
				return true;
			}
			return false;
		}
		/// <summary>
		/// Maps two input kinds to keys: None to Enter and DragEnd to Escape. A press that is not
		/// yet handled goes to the confirm path and a release goes to the cancel path. For None the
		/// results of those calls are dropped and the event always counts as consumed. For DragEnd
		/// their results are returned. Any other kind returns false.
		/// </summary>
		internal bool HandleNavigation(MessageWindowManager.InputEvent ca)
		{
			switch(ca.Kind)
			{
				case MessageWindowManager.InputKind.None:
				{
					if(ca.Pressed)
					{
						if(!ca.Handled)
						{
							this.IsConfirmKey(App.VirtualKey.Enter);
						}
					}
					else
					{
						this.HandleCancelKey(App.VirtualKey.Enter);
					}
					return true;
				}
				case MessageWindowManager.InputKind.DragEnd:
				{
					if(ca.Pressed)
					{
						if(!ca.Handled)
						{
							return this.IsConfirmKey(App.VirtualKey.Escape);
						}
					}
					else
					{
						return this.HandleCancelKey(App.VirtualKey.Escape);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Installs IndexedCallback and stores cb and cc in actionArgs, which Activate passes back
		/// to the handler. The popup-menu refusal runs only when cd is true and the handler is
		/// non-null. Clearing the other three callbacks keeps one active, because Activate picks
		/// the first non-null callback in a fixed order.
		/// </summary>
		public bool SetClickHandler(ControlHandler ca, int cb, int cc, bool cd = false)
		{
			if(cd)
			{
				if(ca != null)
				{
					if(Controller != null)
					{
						if(Controller.GetPopupMenu() != null)
						{
							App.Log2.Error("Use controller");
							return false;
						}
					}
				}
			}
			IndexedCallback = ca;
			SimpleCallback = null;
			ControllerCallback = null;
			ObjectCallback = null;
			actionArgs[0] = cb;
			actionArgs[1] = cc;
			pendingObject = null;
			// actionPending is set even when ca is null; only ClearCallbacks sets it back to
			// false.
			actionPending = true;
			return true;
		}
		/// <summary>
		/// Same pattern as SetClickHandler for a handler that receives the control itself.
		/// actionArgs are zeroed because this handler takes no indices.
		/// </summary>
		public bool SetObjectCallback(DragHandler ca, bool cb = false)
		{
			if(cb)
			{
				if(ca != null)
				{
					if(Controller != null)
					{
						if(Controller.GetPopupMenu() != null)
						{
							App.Log2.Error("Use controller");
							return false;
						}
					}
				}
			}
			IndexedCallback = null;
			SimpleCallback = null;
			ControllerCallback = null;
			ObjectCallback = ca;
			actionArgs[0] = 0;
			actionArgs[1] = 0;
			pendingObject = null;
			actionPending = true;
			return true;
		}
		/// <summary>
		/// Unlike the two setters above, this check is not opt-in: any non-null handler is refused
		/// while the controller has a popup menu.
		/// </summary>
		public bool SetSimpleCallback(SimpleHandler ca)
		{
			if(ca != null)
			{
				if(Controller != null)
				{
					if(Controller.GetPopupMenu() != null)
					{
						App.Log2.Error("Use controller");
						return false;
					}
				}
			}
			SimpleCallback = ca;
			ControllerCallback = null;
			IndexedCallback = null;
			ObjectCallback = null;
			actionArgs[0] = 0;
			actionArgs[1] = 0;
			pendingObject = null;
			actionPending = true;
			return true;
		}
		/// <summary>
		/// The handler later receives Controller, read at the time Activate runs, not at the time
		/// it is set here.
		/// </summary>
		public bool SetControllerCallback(ControllerAction ca)
		{
			if(ca != null)
			{
				if(Controller != null)
				{
					if(Controller.GetPopupMenu() != null)
					{
						App.Log2.Error("Use controller");
						return false;
					}
				}
			}
			SimpleCallback = null;
			ControllerCallback = ca;
			IndexedCallback = null;
			ObjectCallback = null;
			actionArgs[0] = 0;
			actionArgs[1] = 0;
			pendingObject = null;
			actionPending = true;
			return true;
		}
		/// <summary>
		/// Resets every callback and both stored arguments. It is the only method here that sets
		/// actionPending to false.
		/// </summary>
		public void ClearCallbacks()
		{
			IndexedCallback = null;
			SimpleCallback = null;
			ControllerCallback = null;
			ObjectCallback = null;
			actionArgs[0] = 0;
			actionArgs[1] = 0;
			pendingObject = null;
			actionPending = false;
		}
		public void SetOnShow(ScrollHandler ca)
		{
			OnShow = ca;
		}
		public void SetFilter(ClickHandler ca)
		{
			Filter = ca;
		}
		public void SetOnClick(IndexChangedCallback ca)
		{
			OnClick = ca;					
		}
		/// <summary>
		/// Calls OnClick with no snapshot or validation. Callers that need those wrap this call
		/// with SaveEntry and ValidateState.
		/// </summary>
		internal virtual void RaiseOnClick()
		{
			if(OnClick != null)
			{
				OnClick(this);
			}
		}
		/// <summary>
		/// Returns true at once when no OnClick is set. Otherwise it snapshots slot 3, runs
		/// OnClick, and reports whether the control is still the same live control afterwards.
		/// SelectItem uses it when no activation is wanted.
		/// </summary>
		internal bool RunClickHandler()
		{
			if(OnClick == null)
			{
				return true;
			}
			this.SaveEntry((sbyte)3);
			OnClick(this);
			return this.ValidateState((sbyte)3);
		}
		/// <summary>
		/// With ca false, a controller popup menu counts as busy even if no callback is set.
		/// Activate passes true so that only the four callbacks are checked.
		/// </summary>
		public bool IsBusy(bool ca = false)
		{
			if(!ca && Controller != null && Controller.GetPopupMenu() != null)
			{
				return true;
			}
			if(IndexedCallback == null && SimpleCallback == null && ControllerCallback == null && ObjectCallback == null)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Builds a fresh event with the control's Label, the controller's Name as Tooltip when a
		/// controller exists, and the control as Owner.
		/// </summary>
		internal ControlEvent CreateEventArgs()
		{
			ControlEvent ca = new ControlEvent();
			ca.Label = Label;
			if(Controller != null)
			{
				ca.Tooltip = Controller.Name;
			}
			ca.Owner = this;
			return ca;
		}
		/// <summary>
		/// cb marks a Slider control inside a ColourPicker parent. For those, the popup menu gets
		/// the event first, and then OnClick and the callback below still run, checked only for
		/// step readiness rather than screen identity.
		/// </summary>
		internal bool Activate(ControlEvent ca = null)
		{
			// cb is true only for a Slider whose Parent is a ColourPicker, and it decides which of
			// the two paths below is taken.
			bool cb = false;
			if(Kind == ControlKind.Slider)
			{
				if(Parent != null)
				{
					if(Parent.Kind == ControlKind.ColourPicker)
					{
						cb = true;
					}
				}
			}
			// With a popup menu present, an ordinary control hands the event to the menu and
			// returns from inside this block. A ColourPicker slider dispatches and then continues
			// to the OnClick and callback code below.
			if(Controller != null && Controller.GetPopupMenu() != null)
			{
				bool cc = false;
				if(cb)
				{
					if(ca != null)
					{
						cc = Controller.GetPopupMenu(true).Dispatch(this, ca);
					}
					else
					{
						ControlEvent cd = this.CreateEventArgs();
						cc = Controller.GetPopupMenu(true).Dispatch(this, cd);
					}
					// For the slider case only step readiness is checked, since no snapshot was
					// taken before this dispatch.
					if(!this.IsStepReady())
					{
						return false;
					}
				}
				else
				{
					// Any callback set while a popup menu exists is never reached on this path, so
					// its presence is only logged.
					if(this.IsBusy(true))
					{
						App.Log2.Error("Callback will not be called as controller is set.");
					}
					this.SaveEntry((sbyte)2);
					this.RaiseOnClick();
					if(!this.ValidateState((sbyte)2))
					{
						// If OnClick moved the control away, the event is reported as handled
						// without dispatching to the menu.
						return true;
					}
					// The snapshot is taken again so that the next check compares against the
					// control as OnClick left it, rather than as it was before OnClick.
					this.SaveEntry((sbyte)2);
					if(ca != null)
					{
						cc = Controller.GetPopupMenu(true).Dispatch(this, ca);
					}
					else
					{
						ControlEvent ce = this.CreateEventArgs();
						cc = Controller.GetPopupMenu(true).Dispatch(this, ce);
					}
					// A consumed dispatch on an open button host sets redraw mode None before the
					// final check.
					if(cc && Kind == ControlKind.Button && Host != null && Host.IsOpen())
					{
						Host.SetRedraw(MessageWindowManager.RedrawMode.None);
					}
					if(!this.ValidateState((sbyte)2))
					{
						return false;
					}
					// Host is known to be non-null here, because ValidateState returns false for a
					// null Host.
					Host.RequestRedraw();
					return true;
				}
			}
			// This path runs when there is no popup menu, or after the ColourPicker slider's
			// dispatch above.
			this.SaveEntry((sbyte)2);
			this.RaiseOnClick();
			if(cb)
			{
				if(!this.IsStepReady())
				{
					return false;
				}
			}
			else if(!this.ValidateState((sbyte)2))
			{
				return false;
			}
			// Only the first non-null callback runs, in the order Indexed, Simple, Controller,
			// Object. With none set the method returns false, after OnClick has already run.
			if(IndexedCallback != null)
			{
				if(ca != null)
				{
					IndexedCallback(Host, ca, actionArgs[0], actionArgs[1]);
				}
				else
				{
					// Without a caller-supplied event, a new one is built. The indices stored by
					// SetClickHandler are passed either way.
					IndexedCallback(Host, this.CreateEventArgs(), actionArgs[0], actionArgs[1]);
				}
			}
			else if(SimpleCallback != null)
			{
				SimpleCallback();
			}
			else if(ControllerCallback != null)
			{
				ControllerCallback(Controller);
			}
			else if(ObjectCallback != null)
			{
				ObjectCallback(this);
			}
			else
			{
				return false;
			}
			if(Host != null)
			{
				if(Host.IsOpen())
				{
					if(Kind == ControlKind.Button)
					{
						if(Host != null)
						{
							Host.SetRedraw(MessageWindowManager.RedrawMode.None);
						}
					}
				}
			}
			// The callback has already run, so an invalid state still returns true; only the
			// redraw request is skipped.
			if(!this.ValidateState((sbyte)2))
			{
				return true;
			}
			Host.RequestRedraw();
			return true;
		}
		internal void SetOnRelease(ControlSelectHandler ca)
		{
			OnRelease = ca;
		}
		/// <summary>
		/// Binding holds one active source, selected by Kind. Fields left over from an earlier
		/// binding of another type are not cleared. A zero multiplier is rejected, and the binding
		/// is then left unchanged.
		/// </summary>
		public bool BindInt(Engine.IntHolder ca, int cb = 1)
		{
			if(cb == 0)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.Int;
			Binding.IntValue = ca;
			Binding.IntScale = cb;
			return true;
		}
		public bool BindUInt(Engine.UIntHolder ca, uint cb = 1U)
		{
			if(cb == 0)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.UInt;
			Binding.UIntValue = ca;
			Binding.UIntScale = cb;
			return true;
		}
		public bool BindShort(Engine.ShortHolder ca, short cb = 1)
		{
			if(cb == 0)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.Short;
			Binding.ShortState = ca;
			Binding.ShortScale = cb;
			return true;
		}
		public bool BindUShort(Engine.UShortHolder ca, ushort cb = 1)
		{
			if(cb == 0)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.UShort;
			Binding.UShortState = ca;
			Binding.UShortScale = cb;
			return true;
		}
		public bool BindLong(Engine.LongHolder ca, long cb = 1L)
		{
			if(cb == 0L)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.Long;
			Binding.LongValue = ca;
			Binding.LongScale = cb;
			return true;
		}
		public bool BindULong(Engine.ULongHolder ca, ulong cb = 1UL)
		{
			if(cb == 0UL)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.ULong;
			Binding.ULongValue = ca;
			Binding.ULongScale = cb;
			return true;
		}
		/// <summary>
		/// The bool, sbyte and byte bindings take no multiplier, so they cannot fail.
		/// </summary>
		public bool BindBool(Engine.BoolHolder ca)
		{
			Binding.Kind = SourceKind.Bool;
			Binding.BoolState = ca;
			return true;
		}
		public bool BindSByte(Engine.SByteHolder ca)
		{
			Binding.Kind = SourceKind.SByte;
			Binding.SByteValue = ca;
			return true;
		}
		public bool BindByte(Engine.ByteHolder ca)
		{
			Binding.Kind = SourceKind.Byte;
			Binding.ByteValue = ca;
			return true;
		}
		/// <summary>
		/// Only an exact 0f is rejected; tiny non-zero or NaN multipliers pass this check.
		/// </summary>
		public bool BindFloat(Engine.FloatHolder ca, float cb = 1f)
		{
			if(cb == 0f)
			{
				App.Log2.Error("Zero val passed as mult");
				return false;
			}
			Binding.Kind = SourceKind.Float;
			Binding.FloatValue = ca;
			Binding.FloatScale = cb;
			return true;
		}
		/// <summary>
		/// A null holder unbinds by setting Kind to None. A non-null holder also resets FloatScale
		/// to 1.
		/// </summary>
		public bool BindColour(Engine.ColourRGBHolder ca)
		{
			if(ca != null)
			{
				Binding.Kind = SourceKind.Colour;
				Binding.ColourHolder = ca;
				Binding.FloatScale = 1f;
			}
			else
			{
				Binding.Kind = SourceKind.None;
				Binding.ColourHolder = null;
			}
			return true;
		}
		/// <summary>
		/// Stores info for the pressed button func
		/// </summary>
		private void SaveEntry(sbyte ca)
		{
			// There are four slots, 0 to 3. Activate uses slot 2 and RunClickHandler uses slot 3.
			// Each call replaces the slot with the current Host and Label, plus the controller
			// Name and container name when they exist. A missing controller or container is logged
			// unless the control is detached, and the matching field keeps its default.
			if(ca < 0 || ca >= 4)
			{
				App.Log2.ReportInternalError();
				return;
			}
			itemSlots[ca] = new Binding2()
			{
				Host = this.Host, Hint = this.Label
			};
			if(Controller != null)
			{
				itemSlots[ca].Caption = Controller.Name;
			}
			else
			{
				if(!IsDetachedNow())
				{
					App.Log2.Error("No window.");
				}
			}
			if(Controller != null && Controller.Container != null)
			{
				itemSlots[ca].Placeholder = Controller.Container.name;
			}
			else
			{
				if(!IsDetachedNow())
				{
					App.Log2.Error("No collection.");
				}
			}
		}
		/// <summary>
		/// to make sure we didnt move back to a different id in middle of a transition or something
		/// </summary>
		private bool ValidateState(sbyte ca)
		{
			// Checks, in order: the slot index, the host chain, that the snapshot is complete
			// (only Host is needed when detached), that Host is unchanged and still open, that a
			// lookup by the saved names still finds this exact control, and finally step
			// readiness. Any failure returns false.
			if(ca < 0 || ca >= 4)
			{
				App.Log2.ReportInternalError();
				return false;
			}
			if(this == null)
			{
				return false;
			}
			if(Host == null || Host.Host == null || Host.Desktop == null)
			{
				return false;
			}
			//collection can be null in some cases
			Binding2 cb = itemSlots[ca];
			if(!IsDetachedNow())
			{
				if(cb.Host == null || App.StringExtensions.IsNullOrEmpty(cb.Placeholder) || App.StringExtensions.IsNullOrEmpty(cb.Caption))
				{
					App.Log2.ReportNotSetup();
					return false;
				}
			}
			else
			{
				if(cb.Host == null)
				{
					App.Log2.ReportNotSetup();
					return false;
				}
			}
			if(cb.Host != Host)
			{
				//we were transitioned to some screen
				return false;
			}
			if(!cb.Host.IsOpen())
			{
				return false;
			}
			if(!IsDetachedNow())
			{
				// The lookup uses the saved container name, controller name and label, so a
				// different control registered under the same names also fails the identity test
				// below.
				Control cc = cb.Host.FindButton(cb.Placeholder, cb.Caption, cb.Hint);
				if(cc == null)
				{
					return false;
				}
				if(cc != this)
				{
					//some event caused us to be moved back to a different widget
					return false;
				}
			}
			if(!this.IsStepReady())
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Requires primed to be true and currentStep to be exactly one past requiredStep. Example:
		/// with requiredStep 4, only currentStep 5 passes, and both 4 and 6 fail.
		/// </summary>
		private bool IsStepReady()
		{
			if(primed)
			{
				if(currentStep == requiredStep + 1)
				{
					return true; 
				}
			}
			return false;
		}
		/// <summary>
		/// Layout must exist before any of the list methods below touch it.
		/// </summary>
		private void InitListState()
		{
			Layout = new LayoutState(this);
		}
		/// <summary>
		/// Makes the control a list of ca localized entries taken from cb. Entries past ca are
		/// ignored, and a ca larger than cb.Length is rejected. The selection resets to 0, the
		/// other four sources are cleared, and NeedsLayout false marks the list as closed. Unlike
		/// the factory setters, it does not show item 0's text.
		/// </summary>
		public void SetListTexts(int ca, App.LocalizedText[] cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(cb == null || cb.Length == 0)
			{
				App.Log2.Error("No texts:" + Label);
				return;
			}
			if(cb.Length < ca)
			{
				App.Log2.Error("Not enough texts:" + Label);
				return;
			}
			Layout.FirstVisible = 0;
			Layout.LastVisible = ca;
			Layout.ScrollKindValue = null;
			Layout.CachedLines = cb;
			Layout.AlignKindValue = null;
			Layout.CachedTexts = null;
			Layout.IsDirty = false;
			this.SetTextKey((string)null);
			Layout.NeedsLayout = false;
			HasLeftArrow = false;
			HasRightArrow = false;
			initialized = true;
		}
		/// <summary>
		/// Same as SetListTexts, but the source is plain strings, which are later shown without a
		/// lookup.
		/// </summary>
		public void SetListStrings(int ca, string[] cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(cb == null || cb.Length == 0)
			{
				App.Log2.Error("No strings:" + Label);
				return;
			}
			if(cb.Length < ca)
			{
				App.Log2.Error("Not enough strings:" + Label);
				return;
			}
			Layout.FirstVisible = 0;
			Layout.LastVisible = ca;
			Layout.ScrollKindValue = null;
			Layout.CachedLines = null;
			Layout.AlignKindValue = null;
			Layout.CachedTexts = cb;
			Layout.IsDirty = false;
			this.SetTextKey((string)null);
			Layout.NeedsLayout = false;
			HasLeftArrow = false;
			HasRightArrow = false;
			initialized = true;
		}
		/// <summary>
		/// Uses the whole array as the list, so the count always equals its length.
		/// </summary>
		public void SetTexts2(App.LocalizedText[] ca)
		{
			if(ca == null)
			{
				App.Log2.Error("Null texts: " + Label);
				return;
			}
			this.SetListTexts(ca.Length, ca);
		}
		public void SetStrings2(string[] ca)
		{
			if(ca == null)
			{
				App.Log2.Error("Null strings: " + Label);
				return;
			}
			this.SetListStrings(ca.Length, ca);
		}
		/// <summary>
		/// Entries come from cb, called with an index and this control. A count of 0 is allowed
		/// here. When there is at least one entry, item 0's text is shown at once.
		/// </summary>
		public void SetListItemFactory(int ca, MessageWindowManager.ButtonFactory cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(ca < 0)
			{
				App.Log2.Error("invalid num entries: " + ca.ToString());
				return;
			}
			Layout.FirstVisible = 0;
			Layout.LastVisible = ca;
			Layout.ScrollKindValue = cb;
			Layout.CachedLines = null;
			Layout.AlignKindValue = null;
			Layout.CachedTexts = null;
			Layout.IsDirty = false;
			this.SetTextKey((string)null);
			Layout.NeedsLayout = false;
			HasLeftArrow = false;
			HasRightArrow = false;
			initialized = true;
			if(ca > 0)
			{
				if(cb != null)
				{
					App.LocalizedText cc = cb(0, this);
					this.SetTextObject(cc);
				}
			}
		}
		/// <summary>
		/// Same as SetListItemFactory, but the callback returns plain strings, shown with
		/// SetTextNoLookup.
		/// </summary>
		public void SetItemCount(int ca, MessageWindowManager.AutoplayCallback cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(ca < 0)
			{
				App.Log2.Error("invalid num entries: " + ca.ToString());
				return;
			}
			Layout.FirstVisible = 0;
			Layout.LastVisible = ca;
			Layout.ScrollKindValue = null;
			Layout.CachedLines = null;
			Layout.AlignKindValue = cb;
			Layout.CachedTexts = null;
			Layout.IsDirty = false;
			this.SetTextKey((string)null);
			Layout.NeedsLayout = false;
			HasLeftArrow = false;
			HasRightArrow = false;
			initialized = true;
			if(ca > 0)
			{
				if(cb != null)
				{
					string cc = cb(0, this);
					this.SetTextNoLookup(cc);
				}
			}
		}
		/// <summary>
		/// Token source: IsDirty true marks it, and entries are later read by index through
		/// TextTableId. A count of at least 1 and a non-empty token are required.
		/// </summary>
		public void SetListToken(int ca, string cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(ca <= 0)
			{
				App.Log2.Error("invalid num: " + ca.ToString());
				return;
			}
			if(App.StringExtensions.IsNullOrEmpty(cb))
			{
				App.Log2.Error("Null token: " + Label);
				return;
			}
			Layout.FirstVisible = 0;
			Layout.LastVisible = ca;
			Layout.ScrollKindValue = null;
			Layout.CachedLines = null;
			Layout.CachedTexts = null;
			Layout.AlignKindValue = null;
			Layout.IsDirty = true;
			this.SetTextKey(cb);
			Layout.NeedsLayout = false;
			HasLeftArrow = false;
			HasRightArrow = false;
			initialized = true;
			this.SetTextObject(App.LanguageManager.FetchTokenText(TextTableId));
		}
		public void SelectIndex2(int ca)
		{
			this.SelectItem(ca, false);
		}
		/// <summary>
		/// The index must be in [0, LastVisible). Text is taken from the first source that is set.
		/// With cb true and IsBusy(), which also counts a popup menu, Activate gets an event whose
		/// Source is 0 if the list is open and 1 if not. Otherwise RunClickHandler runs, so OnClick
		/// fires on every valid selection.
		/// </summary>
		public void SelectItem(int ca, bool cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return;
			}
			if(ca < 0 || ca >= Layout.LastVisible)
			{
				App.Log2.Error("invalid pos : " + ca.ToString() + "(" + Label + ", " + Layout.LastVisible.ToString() + ")");
				return;
			}
			Layout.FirstVisible = ca;
			if(Layout.ScrollKindValue != null)
			{
				this.SetTextObject(Layout.ScrollKindValue(ca, this));
			}
			else if(Layout.CachedLines != null)
			{
				this.SetTextObject(Layout.CachedLines[ca]);
			}
			else if(Layout.AlignKindValue != null)
			{
				this.SetTextNoLookup(Layout.AlignKindValue(ca, this));
			}
			else if(Layout.CachedTexts != null)
			{
				this.SetTextNoLookup(Layout.CachedTexts[ca]);
			}
			else if(Layout.IsDirty == true)
			{
				this.SetTextObject(App.LanguageManager.FetchTokenSubText(TextTableId, ca));
			}
			if(cb && this.IsBusy())
			{
				ControlEvent cc = this.CreateEventArgs();
				cc.Source = (sbyte)(this.IsListOpen()?0:1);
				cc.AnchorIndex = this.GetSelectedIndex3();
				this.Activate(cc);
			}
			else
			{
				this.RunClickHandler();
			}
		}
		/// <summary>
		/// OnClick is removed while the value is applied, so the old handler does not fire for this
		/// change, and cb is installed afterwards.
		/// </summary>
		public void SetValue2<T>(T ca, IndexChangedCallback cb, bool cc = false)
		{
			this.SetOnClick((IndexChangedCallback)null);
			this.SetValueInternal<T>(ca, cc?(sbyte)1:(sbyte)0);
			this.SetOnClick(cb);
		}
		/// <summary>
		/// Converts small integer types to an int index. Example: a byte 3 calls SelectItem(3, cb
		/// &gt; 0). Types such as long, uint or string are only logged.
		/// </summary>
		private void SetValueInternal<T>(T ca, sbyte cb)
		{
			switch(System.Type.GetTypeCode(ca.GetType()))
			{
				case System.TypeCode.Byte:
				{
					this.SelectItem((int)((byte)(object)ca), cb > 0);
					break;
				}
				case System.TypeCode.SByte:
				{
					this.SelectItem((int)((sbyte)(object)ca), cb > 0);
					break;
				}
				case System.TypeCode.Int16:
				{
					this.SelectItem((int)((short)(object)ca), cb > 0);
					break;
				}
				case System.TypeCode.UInt16:
				{
					this.SelectItem((int)((ushort)(object)ca), cb > 0);
					break;
				}
				case System.TypeCode.Int32:
				{
					this.SelectItem((int)(object)ca, cb > 0);
					break;
				}
				default:
				{
					App.Log2.Error("Unsupported type:" + ((object)ca.GetType())?.ToString());
					break;
				}
			}
		}
		public int GetListCount()
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return 0;
			}
			return Layout.LastVisible;
		}
		public int GetSelectedIndex3()
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return 0;
			}
			return Layout.FirstVisible;
		}
		/// <summary>
		/// Out-of-range values are logged but still cast. In an unchecked context, an index of 200
		/// comes back as -56.
		/// </summary>
		public sbyte GetSelectedSByte()
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return 0;
			}
			if(Layout.FirstVisible < sbyte.MinValue || Layout.FirstVisible > sbyte.MaxValue)
			{
				App.Log2.Error("Not a sbyte value: " + Layout.FirstVisible.ToString());
			}
			return (sbyte)Layout.FirstVisible;
		}
		/// <summary>
		/// Localized sources return the entry's key through GetKeyOrNull, and plain-string sources
		/// return the string itself. With no source set it returns null.
		/// </summary>
		public string GetSelectedText2()
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return null;
			}
			if(Layout.ScrollKindValue != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.ScrollKindValue(Layout.FirstVisible, this));
			}
			if(Layout.CachedLines != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.CachedLines[Layout.FirstVisible]);
			}
			if(Layout.AlignKindValue != null)
			{
				return Layout.AlignKindValue(Layout.FirstVisible, this);
			}
			if(Layout.CachedTexts != null)
			{
				return Layout.CachedTexts[Layout.FirstVisible];
			}
			if(Layout.IsDirty == true)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, Layout.FirstVisible));
			}
			return null;
		}
		/// <summary>
		/// Reads the highlighted entry of the open popup (SelectionStart), not the committed
		/// selection. An out-of-range highlight returns null without logging.
		/// </summary>
		private string GetFocusedText()
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return null;
			}
			//can only be called in list is open
			if(!Layout.NeedsLayout)
			{
				App.Log2.ReportNotValid();
				return null;
			}
			if(Layout.SelectionStart < 0 || Layout.SelectionStart >= Layout.LastVisible)
			{
				return null;
			}
			if(Layout.ScrollKindValue != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.ScrollKindValue(Layout.SelectionStart, this));
			}
			if(Layout.CachedLines != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.CachedLines[Layout.SelectionStart]);
			}
			if(Layout.AlignKindValue != null)
			{
				return Layout.AlignKindValue(Layout.SelectionStart, this);
			}
			if(Layout.CachedTexts != null)
			{
				return Layout.CachedTexts[Layout.SelectionStart];
			}
			if(Layout.IsDirty == true)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, Layout.SelectionStart));
			}
			return null;
		}
		/// <summary>
		/// Gives the same per-source result as GetSelectedText2, for any valid index.
		/// </summary>
		private string GetTextAt(int ca)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return null;
			}
			if(ca < 0 || ca >= Layout.LastVisible)
			{
				App.Log2.Error("Bad pos: " + ca.ToString() + " (" + Layout.LastVisible.ToString() + ")");
				return null;
			}
			if(Layout.ScrollKindValue != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.ScrollKindValue(ca, this));
			}
			if(Layout.CachedLines != null)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(Layout.CachedLines[ca]);
			}
			if(Layout.AlignKindValue != null)
			{
				return Layout.AlignKindValue(ca, this);
			}
			if(Layout.CachedTexts != null)
			{
				return Layout.CachedTexts[ca];
			}
			if(Layout.IsDirty == true)
			{
				return App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, ca));
			}
			return null;
		}
		/// <summary>
		/// Linear scan; the first matching index is selected and passed to SelectItem with cb. With
		/// no source set, the scan stops at index 0 and returns false.
		/// </summary>
		private bool SelectByText(string ca, bool cb)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return false;
			}
			for(int cc = 0 ; cc < Layout.LastVisible ; cc++)
			{
				string cd;
				if(Layout.ScrollKindValue != null)
				{
					cd = App.LocalizedTextExtensions.GetKeyOrNull(Layout.ScrollKindValue(cc, this));
				}
				else if(Layout.CachedLines != null)
				{
					cd = App.LocalizedTextExtensions.GetKeyOrNull(Layout.CachedLines[cc]);
				}
				else if(Layout.AlignKindValue != null)
				{
					cd = Layout.AlignKindValue(cc, this);
				}
				else if(Layout.CachedTexts != null)
				{
					cd = Layout.CachedTexts[cc];
				}
				else if(Layout.IsDirty == true)
				{
					cd = App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, cc));
				}
				else
				{
					return false;
				}
				if(App.StringExtensions.EqualsNullSafe(cd, ca))
				{
					this.SelectItem(cc, cb);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same scan as SelectByText, but it only reports the first matching index, or -1, and does
		/// not select. Null or empty text is rejected.
		/// </summary>
		public int IndexOfText(string ca)
		{
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("button not a list: " + Label);
				return -1;
			}
			if(!App.StringExtensions.IsNotNullOrEmpty(ca))
			{
				App.Log2.ReportIncorrectParameters();
				return -1;
			}
			for(int cb = 0 ; cb < Layout.LastVisible ; cb++)
			{
				string cc;
				if(Layout.ScrollKindValue != null)
				{
					cc = App.LocalizedTextExtensions.GetKeyOrNull(Layout.ScrollKindValue(cb, this));
				}
				else if(Layout.CachedLines != null)
				{
					cc = App.LocalizedTextExtensions.GetKeyOrNull(Layout.CachedLines[cb]);
				}
				else if(Layout.AlignKindValue != null)
				{
					cc = Layout.AlignKindValue(cb, this);
				}
				else if(Layout.CachedTexts != null)
				{
					cc = Layout.CachedTexts[cb];
				}
				else if(Layout.IsDirty == true)
				{
					cc = App.LocalizedTextExtensions.GetKeyOrNull(App.LanguageManager.FetchTokenSubText(TextTableId, cb));
				}
				else
				{
					return -1;
				}
				if(App.StringExtensions.EqualsNullSafe(cc, ca))
				{
					return cb;
				}
			}
			return -1;
		}
		/// <summary>
		/// NeedsLayout doubles as the open-popup flag for a dropdown. initialized is set by each
		/// list setter.
		/// </summary>
		internal bool IsListOpen()
		{
			if(!initialized)
			{
				return false;
			}
			if(Kind != ControlKind.Dropdown)
			{
				return false;
			}
			return Layout.NeedsLayout;
		}
		/// <summary>
		/// Does not check Kind; it returns -1 whenever the popup is closed.
		/// </summary>
		internal int GetFocusedIndex()
		{
			if(!Layout.NeedsLayout)
			{
				return -1;
			}
			return Layout.SelectionStart;
		}
		/// <summary>
		/// takes value of list_pos, so do not set between open list and this call (in case you want to use current list_pos value)
		/// </summary>
		internal void OpenList()
		{
			// Anchors the popup at the control's position and starts the highlight on the current
			// selection. CaretLine and CaretColumn start at -1 until LayoutVisibleItems fills
			// them. Repeat counts scroll steps. MaxWidth holds the hold-scroll delay in
			// milliseconds, starting at 400. LastTick marks the opening time for the hold
			// threshold.
			Layout.NeedsLayout = true;
			Layout.Origin.X = Bounds2.X;
			Layout.Origin.Y = Bounds2.Y;
			Layout.SelectionStart = Layout.FirstVisible;
			Layout.SelectionEnd = Layout.SelectionStart;
			//we must set the rest of the vars. or the list might not work as intended
			Layout.CaretLine = -1;
			Layout.CaretColumn = -1;
			Layout.Repeat = 0;
			Layout.MaxWidth = 400;
			Layout.LastTick = Host.Host.GameTime;
			this.LayoutVisibleItems();
			// A first visible index at or past the item count means the arrow rows left no entry
			// on screen, so the menu moves down one row and is laid out again.
			if(Layout.CaretLine >= Layout.LastVisible)
			{
				Layout.Origin.Y += Bounds2.H;
				this.LayoutVisibleItems();
				return;
			}
			// Likewise, an end index below 1 means nothing shows, so the menu moves up one row.
			if(Layout.CaretColumn < 1)
			{
				Layout.Origin.Y -= Bounds2.H;
				this.LayoutVisibleItems();
			}
		}
		/// <summary>
		/// Closes the popup if it is open. With ca true, the highlight becomes the selection, and
		/// when cb is true and the control is busy, Activate runs with Source 1. With ca false the
		/// selection is unchanged, and Activate with Source 2 fires only when the highlight differs
		/// from the selection; its AnchorIndex is then still the old selected index.
		/// </summary>
		internal void CommitSelection(bool ca, bool cb)
		{
			if(!Layout.NeedsLayout)
			{
				return;
			}
			Layout.NeedsLayout = false;
			if(ca)
			{
				this.SelectItem(Layout.SelectionStart, false);
				if(cb)
				{
					if(this.IsBusy())
					{
						ControlEvent cc = this.CreateEventArgs();
						cc.Source = 1;
						cc.AnchorIndex = this.GetSelectedIndex3();
						this.Activate(cc);
					}
				}
			}
			else
			{
				//selection remains the same
				if(cb)
				{
					if(this.IsBusy())
					{
						if(Layout.SelectionStart != Layout.FirstVisible)
						{
							Layout.NeedsLayout = false;
							ControlEvent cc = this.CreateEventArgs();
							cc.Source = 2;
							cc.AnchorIndex = this.GetSelectedIndex3();
							this.Activate(cc);
						}
					}
				}
			}
		}
		/// <summary>
		/// Auto-scrolls while the highlight sits on an arrow row. It returns false when the popup
		/// is closed, or on a phone or tablet in Mode 0. Direction is -1 on the top arrow row
		/// (CaretLine - 1) and +1 on the bottom one (CaretColumn). Elsewhere the delay resets to
		/// 400 ms.
		/// </summary>
		private bool HandleScrollHold()
		{
			if(!Layout.NeedsLayout)
			{
				return false;
			}
			if(App.PlatformDetector.IsPhoneOrTablet() && Layout.Mode == 0)
			{
				return false;
			}
			if(Host.Host != null)
			{
				Host.Host.NoOp();
			}
			sbyte cb;
			if(Layout.IsFocused && Layout.SelectionStart == (Layout.CaretLine - 1))
			{
				cb = -1;
			}
			else if(Layout.IsHovered && Layout.SelectionStart == Layout.CaretColumn)
			{
				cb = 1;
			}
			else
			{
				Layout.MaxWidth = 400;
				return true;
			}
			// Steps are at least MaxWidth milliseconds apart. lastScrollTime updates before the
			// threshold check, so the interval restarts even while the initial hold delay is
			// running.
			if(Host.Host.GameTime < (lastScrollTime + Layout.MaxWidth / 1000.0))
			{
				return true;
			}
			lastScrollTime = Host.Host.GameTime;
			if(Host.Host.GameTime < (Layout.LastTick + ScrollHoldThreshold))
			{
				return true;
			}
			// Each step cuts the delay by 70 ms, with a floor of 5: 400, 330, 260, 190, 120, 50,
			// then 5.
			Layout.MaxWidth -= 70;
			if(Layout.MaxWidth < 5)
			{
				Layout.MaxWidth = 5;
			}
			Layout.Repeat += cb;
			this.SetSelectedIndex(Layout.SelectionStart + cb, false);
			if(Layout.Mode == 1)
			{
				Layout.Mode = 2;
			}
			if(Host != null)
			{
				Host.SetRedraw(MessageWindowManager.RedrawMode.Refresh);
			}
			this.LayoutVisibleItems();
			return true;
		}
		/// <summary>
		/// Works out which entries fit on screen around Origin.Y. It fills the index range
		/// (CaretLine to CaretColumn, end excluded), the menu's top Y (ScrollX) and height
		/// (ScrollY), and the arrow rows. The -1 values mark outputs that were not computed. An
		/// empty list closes the popup through CommitSelection.
		/// </summary>
		private bool LayoutVisibleItems()
		{
			Layout.ScrollX = -1F;
			Layout.ContentWidth = -1F;
			Layout.LeftInset = -1F;
			Layout.IsFocused = false;
			Layout.IsHovered = false;
			Layout.Zoom = -1F;
			Layout.OffsetY = -1F;
			if(!Layout.NeedsLayout)
			{
				return false;
			}
			if(Layout.LastVisible == 0)
			{
				this.CommitSelection(false, true);
				return false;
			}
			if(Kind != ControlKind.Dropdown)
			{
				App.Log2.Error("Open List ID %s is not a list: " + Label);
				return false;
			}
			if(Bounds2.H <= 0f)
			{
				return false;
			}
			//number if entries before and after actual menu (>= 0)
			int ca = (int)(Layout.Origin.Y / Bounds2.H);
			// Rows that fit from the origin row down to the screen bottom, counting the origin
			// row. Example: row height 40, Origin.Y 100 and a screen height of 480 give 340 / 40 =
			// 8, plus 1, which is 9 rows. The 2 rows above come from 100 / 40.
			int cb = (int)((Host2.ViewportManager.CurrentSize().H - Layout.Origin.Y - Bounds2.H) / Bounds2.H) + 1;
			if(Layout.SelectionEnd + Layout.Repeat - ca < 0)
			{
				ca = Layout.SelectionEnd + Layout.Repeat;
			}
			if(Layout.SelectionEnd + Layout.Repeat + cb > Layout.LastVisible)
			{
				cb = Layout.LastVisible - (Layout.SelectionEnd + Layout.Repeat);
			}
			//position of first displayed entry
			Layout.CaretLine = Layout.SelectionEnd + Layout.Repeat - ca;
			if(Layout.CaretLine > 0)
			{
				Layout.IsFocused = true;
			}
			else if(Layout.CaretLine != 0)
			{
				App.Log2.Error("Internal Error 1");
			}
			//position of last displayed entry + 1
			Layout.CaretColumn = Layout.SelectionEnd + Layout.Repeat + cb;
			if(Layout.CaretColumn < Layout.LastVisible)
			{
				Layout.IsHovered = true;
			}
			else if(Layout.CaretColumn != Layout.LastVisible)
			{
				App.Log2.Error("Internal Error 2");
			}
			//menu Y
			Layout.ScrollX = Layout.Origin.Y - ca * Bounds2.H;
			Layout.ScrollY = (Layout.CaretColumn - Layout.CaretLine) * Bounds2.H;
			//might happen when we change resolutions or the number of entries change but selection has not been updated
			if(Layout.ScrollX < 0f)
			{
				// The overflow above the screen top is taken off the height, and the top is then
				// pinned to 0.
				Layout.ScrollY -= -Layout.ScrollX;
				Layout.ScrollX = 0f;
			}
			//might happen when we change resolutions or the number of entries change but selection has not been updated
			if(Layout.ScrollX + Layout.ScrollY > Host2.ViewportManager.CurrentSize().H)
			{
				Layout.ScrollY -= Host2.ViewportManager.CurrentSize().H - Layout.ScrollX;
			}
			// Without a top arrow, ContentWidth is a Y a quarter row above the menu top, clamped
			// at 0. ContentHeight is half a row.
			if(!Layout.IsFocused)
			{
				Layout.ContentHeight = Bounds2.H / 2f;
				Layout.ContentWidth = Layout.ScrollX - Layout.ContentHeight / 2f;
				if(Layout.ContentWidth < 0f)
				{
					Layout.ContentWidth = 0f;
				}
			}
			if(!Layout.IsHovered)
			{
				Layout.RightInset = Bounds2.H / 2f;
				Layout.LeftInset = Layout.ScrollX + Layout.ScrollY - Layout.RightInset / 2f;
				if(Layout.LeftInset > (Host2.ViewportManager.CurrentSize().H - Layout.RightInset))
				{
					Layout.LeftInset = Host2.ViewportManager.CurrentSize().H - Layout.RightInset;
				}
			}
			//is this entry currently selected ?
			if(Layout.SelectionStart >= Layout.CaretLine && Layout.SelectionStart < Layout.CaretColumn)
			{
				// TopInset is the Y of the selected row, offset from Origin.Y by its distance from
				// the anchored index. It is not reset at the start of layout.
				Layout.TopInset = Layout.Origin.Y + (Layout.SelectionStart - Layout.SelectionEnd - Layout.Repeat) * Bounds2.H;
			}
			// The top arrow takes the menu's first row: Zoom keeps its Y, and the entry range and
			// area both start one row lower.
			if(Layout.IsFocused == true)
			{
				Layout.Zoom = Layout.ScrollX;
				Layout.OffsetX = Bounds2.H;
				Layout.ScrollX += Bounds2.H;
				Layout.ScrollY -= Bounds2.H;
				Layout.CaretLine++;
			}
			// The bottom arrow takes the last row, at OffsetY, and the entry range loses its final
			// index.
			if(Layout.IsHovered == true)
			{
				Layout.OffsetY = Layout.ScrollX + Layout.ScrollY - Bounds2.H;
				Layout.BlinkPhase = Bounds2.H;
				Layout.ScrollY -= Bounds2.H;
				Layout.CaretColumn--;
			}
			return true;
		}
		/// <summary>
		/// Draws only while the popup is closed. Two half-height arrow images are stacked at the
		/// right edge, centred vertically, and tinted with Tint when HasBackground is set.
		/// </summary>
		private void DrawButton(TextureButtonManager.ButtonState2 ca)
		{
			if(!Layout.NeedsLayout)
			{
				this.DrawCurrentState(ca);
				MessageWindowManager.WindowLayout cd = this.GetTextMetrics();
				float cb = Bounds2.X + Bounds2.W - cd.ArrowWidth - cd.ArrowMargin;
				float cc = Bounds2.Y + Bounds2.H / 2f - cd.ArrowHeight / 2f;
				Engine.ColourRGBA? ce = default(Engine.ColourRGBA?);
				if(HasBackground)
				{
					ce = new Engine.ColourRGBA?(Tint);
				}
				Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton7), ca, cb, cc, cd.ArrowWidth, cd.ArrowHeight / 2f, ce);
				Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton8), ca, cb, cc + cd.ArrowHeight / 2f, cd.ArrowWidth, cd.ArrowHeight / 2f, ce);
			}
		}
		private void DrawListItems()
		{
			if(Layout.NeedsLayout)
			{
				return;
			}
			MessageWindowManager.WindowLayout ca = this.GetTextMetrics();
			// Text width is narrowed by the arrow area so labels do not run under the arrows. The
			// line after the text is drawn restores it.
			Bounds2.W -= ca.ArrowWidth + ca.ArrowMargin;
			if(Layout.IsDirty == true)
			{
				// A token source draws its selected sub-text only when TextTableId is at least 0.
				// Every other source goes through RenderFrames.
				if(TextTableId >= 0)
				{
					Host.DrawText(FontId, Alignment, Padding, in Bounds2, null, App.LanguageManager.FetchTokenSubText(TextTableId, Layout.FirstVisible), Controller.IsFocusedNow(), true, ClipText);
				}
			}
			else
			{
				this.RenderFrames();
			}
			Bounds2.W += ca.ArrowWidth + ca.ArrowMargin;
		}
	}
}
