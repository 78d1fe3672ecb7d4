/*
 * Edits a LightingPresets.Options object fetched from a provider delegate, binding sliders,
 * selectors and a colour picker to its fields. ApplyData sets ranges and attaches per-control
 * callbacks; each callback writes its value into the options object and then calls UpdateControls.
 * UpdateControls can reapply a colour preset, enables the point-light controls only for a non-zero
 * system selection, and fires the changed delegate. Dispatch routes control events through the
 * same refresh. In the foreground, and when overlay mode is allowed, HandleEvent reports the
 * preview panel's screen area to a sync delegate, and closing consults a guard delegate before
 * Screen.GoBack.
 */
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens;

public class LightingScreen : LightsPanel
{
	public delegate LightingPresets.Options OptionsProvider();

	public delegate void ChangedAction();

	private LightingScreen.OptionsProvider optionsProvider;

	private LightingScreen.ChangedAction changedCallback;

	private OptionsMenu.AreaChangedHandler syncCallback;

	private OptionsScreen2.OverlayModeCheck enterDialogCallback;

	private OptionsScreen2.CloseGuard leaveDialogCallback;

	/// <summary>
	/// Set by the last ApplyData and written by every callback; it stays null if the provider is
	/// missing or returns null.
	/// </summary>
	private LightingPresets.Options options;

	public LightingScreen(MessageWindowManager pInputData, ScreenHost pBoard, LightingScreen.OptionsProvider pGetOptionsCallback, LightingScreen.ChangedAction pChangedCallback, OptionsMenu.AreaChangedHandler pSyncCallback, OptionsScreen2.OverlayModeCheck pEnterDialogCallback, OptionsScreen2.CloseGuard pLeaveDialogCallback)
		: base(pInputData, pBoard)
	{
		this.optionsProvider = pGetOptionsCallback;
		this.changedCallback = pChangedCallback;
		this.syncCallback = pSyncCallback;
		this.enterDialogCallback = pEnterDialogCallback;
		this.leaveDialogCallback = pLeaveDialogCallback;
	}

	public override void ApplyData(object pData)
	{
		// Without a provider or options the screen is left unconfigured, so the handlers that use
		// options need a successful ApplyData first.
		if (this.optionsProvider == null)
		{
			Log2.ReportNotSetup(null);
			return;
		}
		this.options = this.optionsProvider();
		if (this.options == null)
		{
			Log2.Error("No light options.");
			return;
		}
		this.MainWindow = this.AmbientLevelValue.GetWindow();
		this.AmbientLevelValue.SetRange(0f, 1f, 0f, 0f);
		// The single ambient slider edits whichever level belongs to the current system,
		// directional or point.
		if (this.options.System == LightingPresets.System.Directional)
		{
			this.AmbientLevelValue.SetValueWithCallback(this.options.DirectionalAmbientLevel, this.OnDirectionalAmbientChanged, false);
		}
		else
		{
			this.AmbientLevelValue.SetValueWithCallback(this.options.PointAmbientLevel, this.OnPointAmbientChanged, false);
		}
		// Two selector entries, 0 and 1, labelled by GetSystemLabel.
		this.SystemValue.SetCallback(2, this.GetSystemLabel);
		this.SystemValue.SetValueWithCallback((sbyte)this.options.System, this.OnSystemSelected, false);
		// Intensity runs from 0.1 to 2, vertical position from -50 to 50 and height from 5 to 50.
		this.IntensityValue.SetRange(0.1f, 2f, -1f, -1f);
		this.IntensityValue.SetValueWithCallback(this.options.PointIntensity, this.OnIntensityChanged, false);
		this.YPosValue.SetRange(-50, 50, -1, -1);
		this.YPosValue.SetValueWithCallback(this.options.PointYPos, this.OnYPosChanged, false);
		this.HeightValue.SetRange(5f, 50f, 0f, 0f);
		this.HeightValue.SetValueWithCallback(this.options.PointHeight, this.OnHeightChanged, false);
		// Five colour sets that wrap around, labelled by GetColourLabel; index 4 is Custom.
		this.ColourSetValue.SetCycling(true);
		this.ColourSetValue.SetCallback(5, this.GetColourLabel);
		this.ColourSetValue.SetValueWithCallback((sbyte)this.options.ColourSet, this.OnColourSetSelected, false);
		this.CustomColourPicker.SetValue(this.options.MainColour, this.OnColourChanged);
		// When overlay mode is off (no check, or the check returns false), the render panel is
		// aligned to BackPanel and hidden.
		if (this.enterDialogCallback == null || !this.enterDialogCallback())
		{
			Dimension dimension = this.BackPanel.GetBounds();
			this.RenderBackPanel.SetBounds(dimension);
			this.RenderBackPanel.Hide();
		}
		// Called with false so opening the screen does not overwrite the stored MainColour with a
		// preset.
		this.UpdateControls(false);
	}

	/// <summary>
	/// Maps the selector index to a localized label; any index other than 0 or 1 shows the
	/// placeholder XXX.
	/// </summary>
	public string GetSystemLabel(int pIntValue, Control pSender)
	{
		if (pIntValue == 0)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_SystemList", 0, "Directional", false).GetKey();
		}
		if (pIntValue == 1)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_SystemList", 1, "Point", false).GetKey();
		}
		return "XXX";
	}

	/// <summary>
	/// Same scheme for colour sets 0 to 4 (White, Yellow, Blue, Red and Custom by default); any
	/// other index shows XXX.
	/// </summary>
	public string GetColourLabel(int pIntValue, Control pSender)
	{
		if (pIntValue == 0)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_ColList", 0, "White", false).GetKey();
		}
		if (pIntValue == 1)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_ColList", 1, "Yellow", false).GetKey();
		}
		if (pIntValue == 2)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_ColList", 2, "Blue", false).GetKey();
		}
		if (pIntValue == 3)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_ColList", 3, "Red", false).GetKey();
		}
		if (pIntValue == 4)
		{
			return LanguageManager.FetchSubTextOrDefault("Lights_ColList", 4, "Custom", false).GetKey();
		}
		return "XXX";
	}

	/// <summary>
	/// Turns an index into a capital letter counting from ASCII 65, so 0 gives A and 2 gives C.
	/// </summary>
	public string GetColourSetLetter(int pIntValue, Control pSender)
	{
		return ((char)(65 + pIntValue)).ToString();
	}

	/// <summary>
	/// Central refresh after every edit. With pUpdateColour, the selected preset overwrites
	/// options.MainColour through the ref argument and the picker is set to match. The point-only
	/// controls are enabled for a non-zero system selection, so Directional (0) disables them. The
	/// method ends by firing the changed delegate.
	/// </summary>
	private void UpdateControls(bool pUpdateColour = false)
	{
		if (pUpdateColour)
		{
			LightingPresets.ApplyColourSet((LightingPresets.ColourSet)this.ColourSetValue.GetSelection(), ref this.options.MainColour);
			this.CustomColourPicker.SetColour(this.options.MainColour, false);
		}
		bool flag = (this.SystemValue.GetSelection() != 0);
		this.IntensityLabel.SetEnabled(flag);
		((Control)this.IntensityValue).SetEnabled(flag);
		this.YPosLabel.SetEnabled(flag);
		((Control)this.YPosValue).SetEnabled(flag);
		this.HeightLabel.SetEnabled(flag);
		((Control)this.HeightValue).SetEnabled(flag);
		this.NotifyChanged();
	}

	public void NotifyChanged()
	{
		this.changedCallback?.Invoke();
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Reports the preview area only when every condition holds: foreground view, a render panel
	/// that exists and is in view, overlay mode allowed by a missing or true check, and a sync
	/// delegate. The area sent, with true, is the panel's screen bounds inset by 10.
	/// </summary>
	public override void HandleEvent(ScreenView pWhat)
	{
		if (pWhat != ScreenView.Foreground)
		{
			return;
		}
		if (this.RenderBackPanel == null)
		{
			return;
		}
		if (this.RenderBackPanel.IsOutOfView())
		{
			return;
		}
		if (this.enterDialogCallback != null && !this.enterDialogCallback())
		{
			return;
		}
		OptionsMenu.AreaChangedHandler handler = this.syncCallback;
		if (handler == null)
		{
			return;
		}
		Dimension dimension = DimensionExtensions.Inset(this.RenderBackPanel.GetScreenBounds(), 10f);
		handler(dimension, true);
	}

	/// <summary>
	/// Returns true when the event was handled. A colour-set change is the only path that reapplies
	/// a preset colour, and a picker change forces the selector to Custom. Any other control is
	/// handled only if it is its window's hide button, which closes the screen.
	/// </summary>
	public override bool Dispatch(Control pSource, Control.ControlEvent pEvent)
	{
		if (pSource == this.SystemValue)
		{
			this.OnSystemChanged();
		}
		else if (pSource == this.ColourSetValue)
		{
			this.UpdateControls(true);
		}
		else if (pSource == this.IntensityValue)
		{
			this.UpdateControls(false);
		}
		else if (pSource == this.YPosValue)
		{
			this.UpdateControls(false);
		}
		else if (pSource == this.AmbientLevelValue)
		{
			this.RefreshControls();
		}
		else if (pSource == this.CustomColourPicker)
		{
			this.ResetColour();
		}
		else if (pSource == this.HeightValue)
		{
			this.RefreshPanel();
		}
		else
		{
			if (pSource == null || pSource.GetWindow() == null || !pSource.GetWindow().IsHideButton(pSource))
			{
				return false;
			}
			this.Close();
		}
		return true;
	}

	/// <summary>
	/// Clears the ambient slider's callback before rebinding, so slider edits go to the level of
	/// the current options.System rather than the previous one.
	/// </summary>
	private void OnSystemChanged()
	{
		this.AmbientLevelValue.ClearCallback();
		if (this.options.System == LightingPresets.System.Directional)
		{
			this.AmbientLevelValue.SetValueWithCallback(this.options.DirectionalAmbientLevel, this.OnDirectionalAmbientChanged2, false);
		}
		else
		{
			this.AmbientLevelValue.SetValueWithCallback(this.options.PointAmbientLevel, this.OnPointAmbientChanged2, false);
		}
		this.UpdateControls(false);
	}

	public void RefreshControls()
	{
		this.NotifyChanged();
		this.UpdateControls(false);
	}

	/// <summary>
	/// Selects entry 4, Custom, so a hand-picked colour is not replaced by a preset on the next
	/// refresh.
	/// </summary>
	public void ResetColour()
	{
		this.ColourSetValue.SelectEntry(4, (sbyte)0);
		this.NotifyChanged();
		this.UpdateControls(false);
	}

	public void RefreshPanel()
	{
		this.NotifyChanged();
		this.UpdateControls(false);
	}

	/// <summary>
	/// Edits are applied as they happen, so confirmation always reports valid data.
	/// </summary>
	public void Confirm(bool pInReadOnlyMode, out bool pDataValid)
	{
		pDataValid = true;
	}

	/// <summary>
	/// A guard returning true keeps the screen open; otherwise the screen navigates back.
	/// </summary>
	public void Close()
	{
		if (this.leaveDialogCallback == null || !this.leaveDialogCallback())
		{
			Screen.GoBack();
		}
	}

	/// <summary>
	/// Each slider or selector callback copies the control's value into its options field and then
	/// refreshes. OnSystemSelected and OnColourSetSelected cast the selection index straight to the
	/// enum, so they rely on the indices lining up with the enum values.
	/// </summary>
	private void OnDirectionalAmbientChanged(Slider pSender)
	{
		this.options.DirectionalAmbientLevel = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnPointAmbientChanged(Slider pSender)
	{
		this.options.PointAmbientLevel = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnSystemSelected(Control pSender)
	{
		this.options.System = (LightingPresets.System)pSender.GetSelection();
		this.UpdateControls(false);
	}

	private void OnIntensityChanged(Slider pSender)
	{
		this.options.PointIntensity = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnYPosChanged(Slider pSender)
	{
		this.options.PointYPos = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnHeightChanged(Slider pSender)
	{
		this.options.PointHeight = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnColourSetSelected(Control pSender)
	{
		this.options.ColourSet = (LightingPresets.ColourSet)pSender.GetSelection();
		this.UpdateControls(false);
	}

	private void OnColourChanged(HsvColourPicker pSender)
	{
		this.options.MainColour = pSender.GetColour();
		this.UpdateControls(false);
	}

	/// <summary>
	/// Bound by OnSystemChanged in place of OnDirectionalAmbientChanged; the effect on options is
	/// the same.
	/// </summary>
	private void OnDirectionalAmbientChanged2(Slider pSender)
	{
		this.options.DirectionalAmbientLevel = pSender.GetFloatValue();
		this.UpdateControls(false);
	}

	private void OnPointAmbientChanged2(Slider pSender)
	{
		this.options.PointAmbientLevel = pSender.GetFloatValue();
		this.UpdateControls(false);
	}
}
