/*
 * Edits the current camera setting of a CameraController through sliders and a ten-entry camera
 * list. ApplyData captures control bounds and the window, then calls Refresh. Refresh fetches the
 * controller from the provider delegate, optionally lays out the side rows, and calls BindCamera
 * so that each slider writes into the current setting through a CameraSettingBinder. Dispatch
 * handles list selections, slider changes and the reset, center and close buttons, and reports
 * edits through the changed handler. Update lets the digit keys pick a camera, and HandleEvent
 * reports the on-screen preview area to the area handler.
 */
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
  public class CameraSettingsPanel : CameraPanel
  {
    private CameraSettingsPanel.CameraSettingProvider cameraProvider;
    private CameraSettingsPanel.SettingsChangedHandler changedHandler;
    private OptionsMenu.AreaChangedHandler areaChanged;
    private OptionsScreen2.OverlayModeCheck overlayCheck;
    private OptionsScreen2.CloseGuard closeGuard;
    /// <summary>
    /// Set only by LoadCameras. Dispatch and ExportCameras read it, so Refresh must have run before
    /// user events arrive.
    /// </summary>
    private CameraController cameras;
    /// <summary>
    /// When true, Refresh shows and lays out the side slider and its center button, and BindCamera
    /// binds the side value.
    /// </summary>
    private bool showSide;
    private Dimension fromXBounds;
    /// <summary>
    /// Captured in ApplyData. Refresh reuses its width for every button placed beside a slider row.
    /// </summary>
    private Dimension centerButtonBounds;

    public CameraSettingsPanel(MessageWindowManager screen, ScreenHost host, CameraSettingsPanel.CameraSettingProvider cameraProvider, CameraSettingsPanel.SettingsChangedHandler changedHandler, OptionsMenu.AreaChangedHandler areaChanged, OptionsScreen2.OverlayModeCheck overlayCheck, OptionsScreen2.CloseGuard closeGuard)
      : base(screen, host)
    {
      this.cameraProvider = cameraProvider;
      this.changedHandler = changedHandler;
      this.areaChanged = areaChanged;
      this.overlayCheck = overlayCheck;
      this.closeGuard = closeGuard;
      this.showSide = false;
    }

    /// <summary>
    /// Only stores the flag. It takes effect on the next Refresh.
    /// </summary>
    public void GetController(bool showSide)
    {
      this.showSide = showSide;
    }

    public override void ApplyData(object data)
    {
      // The bounds are captured before Refresh, because Refresh moves FromXField and sizes its
      // buttons from centerButtonBounds.
      this.fromXBounds = this.FromXField.GetBounds();
      this.centerButtonBounds = this.CenterFromXButton.GetBounds();
      this.MainWindow = this.FromXField.GetWindow();
      this.Refresh();
    }

    private bool LoadCameras()
    {
      // Cleared first so that a missing provider or a null result leaves no controller from an
      // earlier call.
      this.cameras = (CameraController) null;
      if (this.cameraProvider == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
        return false;
      }
      this.cameras = this.cameraProvider();
      if (this.cameras != null)
        return true;
      Log2.Error("No cameras.");
      return false;
    }

    public void Refresh()
    {
      if (!this.LoadCameras())
        return;
      // A null current camera stops the refresh before any slider is bound.
      CameraController.CameraSetting setting = this.cameras.GetCurrentCamera();
      if (setting == null)
        return;
      // The list gets ten entries whose text comes from GetCameraItemText. The selection follows
      // Options.Current.
      this.CurrentText.SetCallback(10, new MessageWindowManager.AutoplayCallback(this.GetCameraItemText));
      this.CurrentText.SelectEntry((int) this.cameras.Options.Current, (sbyte) 0);
      if (this.showSide && this.SideField != null)
      {
        ((Control) this.SideField).Show();
        this.CenterSideButton.Show();
        // Each row advances y by rowHeight plus spacing (25), and groups are split by an extra 9.
        // With the list at Y 40 and height 100, rows land at 150, 175, 200, then 234, 259, 284,
        // then 318 and 343.
        float rowHeight = 22f;
        float spacing = 3f;
        float groupGap = 9f;
        float inset = 1f;
        Dimension labelBounds = this.FromYField.GetBounds();
        // Buttons sit 5 units right of the FromYField column, which also sets the X and width of
        // the side, FOV and aspect sliders.
        float buttonX = labelBounds.X + labelBounds.W + 5f;
        Dimension listBounds = this.CurrentText.GetBounds();
        float y = listBounds.Y + listBounds.H + 10f;
        Dimension bounds = this.FromXField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        this.FromXField.SetBounds(bounds);
        bounds.X = buttonX;
        bounds.W = this.centerButtonBounds.W;
        // Buttons are inset by 1 at top and bottom, so a 22-high row gets a 20-high button
        // starting one unit lower.
        bounds.Y = y + inset;
        bounds.H = rowHeight - inset - inset;
        this.CenterFromXButton.SetBounds(bounds);
        y += rowHeight + spacing;
        bounds = this.FromYField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        this.FromYField.SetBounds(bounds);
        y += rowHeight + spacing;
        bounds = this.FromZField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        this.FromZField.SetBounds(bounds);
        y += rowHeight + spacing;
        y += groupGap;
        bounds = this.DistanceField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        this.DistanceField.SetBounds(bounds);
        y += rowHeight + spacing;
        bounds = this.HeightField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        this.HeightField.SetBounds(bounds);
        y += rowHeight + spacing;
        bounds = this.SideField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        bounds.X = labelBounds.X;
        bounds.W = labelBounds.W;
        this.SideField.SetBounds(bounds);
        bounds.X = buttonX;
        bounds.W = this.centerButtonBounds.W;
        bounds.Y = y + inset;
        bounds.H = rowHeight - inset - inset;
        this.CenterSideButton.SetBounds(bounds);
        y += rowHeight + spacing;
        y += groupGap;
        bounds = this.FovField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        bounds.X = labelBounds.X;
        bounds.W = labelBounds.W;
        this.FovField.SetBounds(bounds);
        bounds.X = buttonX;
        bounds.W = this.centerButtonBounds.W;
        bounds.Y = y + inset;
        bounds.H = rowHeight - inset - inset;
        this.FovDefaultButton.SetBounds(bounds);
        y += rowHeight + spacing;
        bounds = this.AspectField.GetBounds();
        bounds.Y = y;
        bounds.H = rowHeight;
        bounds.X = labelBounds.X;
        bounds.W = labelBounds.W;
        this.AspectField.SetBounds(bounds);
        bounds.X = buttonX;
        bounds.W = this.centerButtonBounds.W;
        bounds.Y = y + inset;
        bounds.H = rowHeight - inset - inset;
        this.AspectDefaultButton.SetBounds(bounds);
      }
      else
      {
        if (this.SideField != null)
          this.SideField.Hide();
        if (this.CenterSideButton != null)
          this.CenterSideButton.Hide();
      }
      // The default buttons are hidden whether or not the side layout ran.
      if (this.AspectDefaultButton != null)
        this.AspectDefaultButton.Hide();
      if (this.FovDefaultButton != null)
        this.FovDefaultButton.Hide();
      this.BindCamera(setting);
      // When the overlay check returns true, the preview background keeps its current bounds and
      // visibility. Otherwise it is fitted to BackPanel and hidden.
      if (this.overlayCheck != null && this.overlayCheck())
        return;
      Dimension backBounds = this.BackPanel.GetBounds();
      this.RenderBackground.SetBounds(backBounds);
      this.RenderBackground.Hide();
    }

    /// <summary>
    /// Sets each slider's range and initial value from the setting, and registers a binder method
    /// as the slider's callback. One binder serves all sliders and holds the setting being edited,
    /// so rebinding after a camera switch points the callbacks at the new setting.
    /// </summary>
    public void BindCamera(CameraController.CameraSetting setting)
    {
      CameraSettingsPanel.CameraSettingBinder binder = new CameraSettingsPanel.CameraSettingBinder();
      binder.setting = setting;
      this.FromXField.SetRange(-100f, 100f, 1f, 0.1f);
      this.FromXField.SetValueWithCallback<float>(setting.From.X, new Slider.ValueChangedHandler(binder.SetFromX), false);
      this.FromYField.SetRange(-20f, 70f, 1f, 0.1f);
      this.FromYField.SetValueWithCallback<float>(setting.From.Y, new Slider.ValueChangedHandler(binder.SetFromY), false);
      this.FromZField.SetRange(-100f, 200f, 1f, 0.1f);
      this.FromZField.SetValueWithCallback<float>(setting.From.Z, new Slider.ValueChangedHandler(binder.SetFromZ), false);
      // Side is only bound when the side row is in use and the side slider exists.
      if (this.showSide && this.FromXField != null && this.SideField != null)
      {
        this.SideField.SetRange(-100f, 100f, 10f, 0.1f);
        this.SideField.SetValueWithCallback<float>(setting.Side, new Slider.ValueChangedHandler(binder.SetSide), false);
      }
      // The lower limit of 0.0001 keeps the distance above zero.
      this.DistanceField.SetRange(0.0001f, 100f, 1f, 0.1f);
      this.DistanceField.SetValueWithCallback<float>(setting.Distance, new Slider.ValueChangedHandler(binder.SetDistance), false);
      this.HeightField.SetRange(10f, 300f, 1f, 0.1f);
      this.HeightField.SetValueWithCallback<float>(setting.Height, new Slider.ValueChangedHandler(binder.SetHeight), false);
      this.FovField.SetRange(30f, 120f, 1f, 0.1f);
      this.FovField.SetValueWithCallback<float>(setting.FOV, new Slider.ValueChangedHandler(binder.SetFov), false);
      // The aspect ratio ranges from 0.3333 to 3.
      this.AspectField.SetRange(0.3333f, 3f, 1f / 10f, 0.01f);
      this.AspectField.SetValueWithCallback<float>(setting.Aspect, new Slider.ValueChangedHandler(binder.SetAspect), false);
    }

    public void OnChanged()
    {
    }

    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
      if ((object) control == (object) this.CurrentText)
      {
        // The list index is stored as a short. Refresh then rebinds every slider to the newly
        // selected camera before listeners are told.
        this.cameras.Options.Current = (short) this.CurrentText.GetSelection();
        this.Refresh();
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.FromYField)
      {
        // Slider values are written by the binder callbacks set up in BindCamera, so the slider
        // branches only notify the changed handler.
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.FromZField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.DistanceField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.HeightField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.FovField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.FovDefaultButton)
      {
        // Resets the field of view to 45 and pushes it back into the slider.
        this.cameras.GetCurrentCamera().FOV = 45f;
        this.FovField.SetValue(this.cameras.GetCurrentCamera().FOV, true);
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.AspectField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.AspectDefaultButton)
      {
        // Resets the aspect ratio to 1.4 and pushes it back into the slider.
        this.cameras.GetCurrentCamera().Aspect = 1.4f;
        this.AspectField.SetValue(this.cameras.GetCurrentCamera().Aspect, true);
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.RestoreButton)
      {
        // Restores the preset for the current slot and notifies listeners. Refresh then reloads
        // the sliders so they show the restored values.
        CameraController.ApplyCameraPreset(this.cameras.Options, (int) this.cameras.Options.Current);
        if (this.changedHandler != null)
          this.changedHandler();
        this.Refresh();
      }
      else if ((object) control == (object) this.FromXField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.SideField)
      {
        if (this.changedHandler != null)
          this.changedHandler();
      }
      else if ((object) control == (object) this.CenterFromXButton)
      {
        // The center buttons zero the value and the slider but do not call the changed handler
        // themselves.
        this.cameras.GetCurrentCamera().From.X = 0.0f;
        if (this.FromXField != null)
          this.FromXField.SetValue(0, true);
      }
      else if ((object) control == (object) this.CenterSideButton)
      {
        this.cameras.GetCurrentCamera().Side = 0.0f;
        if (this.SideField != null)
          this.SideField.SetValue(0, true);
      }
      else
      {
        // Any other control counts only if it is its window's hide button, and a close guard
        // returning true vetoes leaving the screen. Unmatched controls return false.
        if (control == null || control.GetWindow() == null || !control.GetWindow().IsHideButton(control))
          return false;
        if (this.closeGuard == null || !this.closeGuard())
          this.Screen.GoBack();
      }
      return true;
    }

    public override void Update()
    {
      // Digit shortcuts are skipped on phones and tablets.
      if (PlatformDetector.IsPhoneOrTablet())
        return;
      // Digits 1 to 9 select entries 0 to 8, and 0 selects entry 9. When several keys are down,
      // the last check in the sequence wins.
      int index = -1;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit1))
        index = 0;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit2))
        index = 1;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit3))
        index = 2;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit4))
        index = 3;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit5))
        index = 4;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit6))
        index = 5;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit7))
        index = 6;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit8))
        index = 7;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit9))
        index = 8;
      if (this.Screen2.IsKeyDown2(VirtualKey.Digit0))
        index = 9;
      if (index < 0 || this.CurrentText == null)
        return;
      this.CurrentText.SelectEntry(index, (sbyte) 1);
    }

    public override void HandleEvent(ScreenView view)
    {
      // Reports the preview area, inset by 10, only in the foreground view, with the background in
      // view, and when the overlay check is absent or returns true.
      if (view != ScreenView.Foreground || this.RenderBackground == null || this.RenderBackground.IsOutOfView())
        return;
      if (this.overlayCheck != null && !this.overlayCheck())
        return;
      OptionsMenu.AreaChangedHandler handler = this.areaChanged;
      if (handler == null)
        return;
      Dimension area = DimensionExtensions.Inset(this.RenderBackground.GetScreenBounds(), 10f);
      handler(area, true);
    }

    public void TryAccept(bool force, out bool accepted)
    {
      accepted = true;
    }

    private string GetCameraItemText(int index, Control control = null)
    {
      // Index 0 shows 1 and index 9 shows 10. Anything outside 0 to 9 shows a dash.
      return index < 0 || index >= 10 ? "-" : (index + 1).ToString();
    }

    /// <summary>
    /// Writes camera slots 0 to 11 from Options.Cams to the debug log as C# assignment statements.
    /// Positions and distances get five decimals and the field of view gets one.
    /// </summary>
    public void ExportCameras()
    {
      if (this.cameras == null)
        return;
      for (int index = 0; index < 12; ++index)
      {
        CameraController.CameraSetting setting = this.cameras.Options.Cams[index];
        Log2.DebugRaw("\tif (num < 0 || num == " + (object) index + ")");
        Log2.DebugRaw("\t{");
        Log2.DebugRaw("\t\tcs = co.Cams[" + (object) index + "];");
        Log2.DebugRaw("\t\tcs.From = new Vector3(" + setting.From.X.ToString("F5") + "f, " + setting.From.Y.ToString("F5") + "f, " + setting.From.Z.ToString("F5") + "f);");
        Log2.DebugRaw("\t\tcs.Side = " + setting.Side.ToString("F5") + "f; cs.Distance = " + setting.Distance.ToString("F5") + "f; cs.Height = " + setting.Height.ToString("F5") + "f;");
        Log2.DebugRaw("\t\tcs.FOV = " + setting.FOV.ToString("F1") + "f; cs.Aspect = " + setting.Aspect.ToString("F5") + "f;");
        Log2.DebugRaw("\t}");
      }
    }

    /// <summary>
    /// Each method copies a slider's float value into one field of the setting it holds.
    /// </summary>
    private sealed class CameraSettingBinder
    {
      public CameraController.CameraSetting setting;

      internal void SetFromX(Slider slider)
      {
        this.setting.From.X = slider.GetFloatValue();
      }

      internal void SetFromY(Slider slider)
      {
        this.setting.From.Y = slider.GetFloatValue();
      }

      internal void SetFromZ(Slider slider)
      {
        this.setting.From.Z = slider.GetFloatValue();
      }

      internal void SetSide(Slider slider)
      {
        this.setting.Side = slider.GetFloatValue();
      }

      internal void SetDistance(Slider slider)
      {
        this.setting.Distance = slider.GetFloatValue();
      }

      internal void SetHeight(Slider slider)
      {
        this.setting.Height = slider.GetFloatValue();
      }

      internal void SetFov(Slider slider)
      {
        this.setting.FOV = slider.GetFloatValue();
      }

      internal void SetAspect(Slider slider)
      {
        this.setting.Aspect = slider.GetFloatValue();
      }
    }

    /// <summary>
    /// Supplies the controller whose current camera is edited. It is called again on every Refresh.
    /// </summary>
    public delegate CameraController CameraSettingProvider();

    /// <summary>
    /// Raised after an edit so that the owner can react.
    /// </summary>
    public delegate void SettingsChangedHandler();
  }
}
