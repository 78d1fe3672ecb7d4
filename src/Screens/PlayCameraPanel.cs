/*
 * Edits the current camera through a smaller set of controls: X and Y position, zoom and viewing
 * angle. Refresh fetches the controller from the provider, rebuilds the current setting from the
 * controller's LookFrom and LookAt vectors, hides the aspect and field of view controls, and loads
 * the sliders through ApplySetting. Dispatch writes each slider change into the current setting
 * and then runs ApplyChange, which fixes the values this panel does not edit and notifies the
 * owner. HandleEvent reports the preview area, and ExportCameras dumps the camera slots to the
 * debug log.
 */
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
  public class PlayCameraPanel : AltCameraPanel
  {
    private CameraSettingsPanel.CameraSettingProvider cameraProvider;
    private CameraSettingsPanel.SettingsChangedHandler changedHandler;
    private OptionsMenu.AreaChangedHandler areaChanged;
    private OptionsScreen2.OverlayModeCheck overlayCheck;
    private OptionsScreen2.CloseGuard closeGuard;
    private CameraController cameras;
    /// <summary>
    /// Upper end of the zoom range. It is used to convert between length and slider value in both
    /// directions.
    /// </summary>
    private float maxZoom;

    public PlayCameraPanel(MessageWindowManager screen, ScreenHost host, CameraSettingsPanel.CameraSettingProvider cameraProvider, CameraSettingsPanel.SettingsChangedHandler changedHandler, OptionsMenu.AreaChangedHandler areaChanged, OptionsScreen2.OverlayModeCheck overlayCheck, OptionsScreen2.CloseGuard closeGuard)
      : base(screen, host)
    {
      this.cameraProvider = cameraProvider;
      this.changedHandler = changedHandler;
      this.areaChanged = areaChanged;
      this.overlayCheck = overlayCheck;
      this.closeGuard = closeGuard;
    }

    public override void ApplyData(object data)
    {
      this.AltMainWindow = this.XPosField.GetWindow();
      this.Refresh();
    }

    private bool LoadCameras()
    {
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
      // When the preview background is shown, it takes the screen's preferred size for its current
      // bounds and is recentred horizontally.
      if (this.AltRenderBackground != null && this.AltRenderBackground.IsShown())
      {
        Dimension bounds = this.AltRenderBackground.GetBounds();
        Engine.Size size = this.AltScreen.ComputeSizeWithPreference(new float?(bounds.W), new float?(bounds.H), new float?(), new float?(), true);
        bounds.X = bounds.CenterX - size.W / 2f;
        bounds.W = size.W;
        bounds.H = size.H;
        this.AltRenderBackground.SetBounds(bounds);
      }
      CameraController.CameraSetting setting = this.cameras.GetCurrentCamera();
      // The sliders start from values derived from the live look-from and look-at vectors, not
      // from the stored fields alone.
      setting.UpdateFromLookFromAndLookAtVectors(this.cameras.LookFrom, this.cameras.LookAt);
      this.AltAspectField?.Hide();
      this.AltFovField?.Hide();
      if (this.AltAspectDefaultButton != null)
        this.AltAspectDefaultButton.Hide();
      this.AltFovDefaultButton?.Hide();
      this.ApplySetting(setting);
      if (this.overlayCheck != null && this.overlayCheck())
        return;
      Dimension backBounds = this.AltBackPanel.GetBounds();
      this.AltRenderBackground.SetBounds(backBounds);
      this.AltRenderBackground.Hide();
    }

    public void ApplySetting(CameraController.CameraSetting setting)
    {
      this.XPosField.SetRange(-100f, 100f, 1f, 0.1f);
      this.XPosField.SetValue(setting.From.X, false);
      this.YPosField.SetRange(-100f, 100f, 1f, 0.1f);
      this.YPosField.SetValue(setting.From.Y, false);
      // The maximum zoom comes from a fresh provider call. maxZoom falls back to 1000 when no
      // value is returned.
      float? computedZoom = this.cameraProvider?.Invoke().ComputeMaxZoom();
      this.maxZoom = computedZoom.HasValue ? computedZoom.Value : 1000f;
      this.ZoomField.SetRange(20f, computedZoom.Value, 0.0f, 0.0f);
      // The zoom slider is inverted relative to length. With maxZoom 200 and length 50 the slider
      // shows 170, and Dispatch turns 170 back into 200 - 170 + 20 = 50.
      this.ZoomField.SetValue(this.maxZoom - setting.GetLength() + 20f, false);
      this.AngleField.SetRange(0.0f, 89f, 0.0f, 0.0f);
      // The angle is stored in radians and shown in degrees from 0 to 89.
      this.AngleField.SetValue(setting.GetAngle() * 57.29578f, false);
    }

    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
      // Events that arrive before Refresh has loaded a controller are left unhandled.
      if (this.cameras == null)
        return false;
      if ((object) control == (object) this.XPosField)
      {
        this.cameras.GetCurrentCamera().From.X = this.XPosField.GetFloatValue();
        this.ApplyChange();
      }
      else if ((object) control == (object) this.YPosField)
      {
        this.cameras.GetCurrentCamera().From.Y = this.YPosField.GetFloatValue();
        this.ApplyChange();
      }
      else if ((object) control == (object) this.ZoomField)
      {
        this.cameras.GetCurrentCamera().SetLength(this.maxZoom - this.ZoomField.GetFloatValue() + 20f);
        this.ApplyChange();
      }
      else if ((object) control == (object) this.AngleField)
      {
        // Converts the slider's degrees back to radians.
        this.cameras.GetCurrentCamera().SetAngle(this.AngleField.GetFloatValue() * 0.017453292f);
        this.ApplyChange();
      }
      else if ((object) control == (object) this.CenterXPosButton)
      {
        // Centering does not go through ApplyChange, so the changed handler is not called.
        this.cameras.GetCurrentCamera().From.X = 0.0f;
        this.XPosField?.SetValue(0, true);
      }
      else if ((object) control == (object) this.CenterYPosButton)
      {
        this.cameras.GetCurrentCamera().From.Y = 0.0f;
        this.YPosField?.SetValue(0, true);
      }
      else if ((object) control == (object) this.ControlsButton)
      {
        this.Screen.ShowMessage("Controls During Play", "Drag Left Mouse Button: Pan\nDrag Right Mouse Button: Zoom & Angle\nMouse Wheel: Zoom");
      }
      else
      {
        // Only a window's hide button is handled here, and a close guard returning true keeps the
        // screen open.
        if (control == null || control.GetWindow() == null || !control.GetWindow().IsHideButton(control))
          return false;
        if (this.closeGuard == null || !this.closeGuard())
          this.Screen.GoBack();
      }
      return true;
    }

    private void ApplyChange()
    {
      // Distance is kept at 1e-5 or more, and Side and From.Z are zeroed because this panel edits
      // neither. The owner is notified last.
      if ((double) this.cameras.GetCurrentCamera().Distance < 9.99999974737875E-06)
        this.cameras.GetCurrentCamera().Distance = 1E-05f;
      this.cameras.GetCurrentCamera().Side = 0.0f;
      this.cameras.GetCurrentCamera().From.Z = 0.0f;
      if (this.changedHandler == null)
        return;
      this.changedHandler();
    }

    public override void Update()
    {
    }

    public override void HandleEvent(ScreenView view)
    {
      if (view != ScreenView.Foreground)
        return;
      if (this.AltRenderBackground == null || this.AltRenderBackground.IsOutOfView())
        return;
      // Reports the area only when the overlay check is absent or returns true.
      if (this.overlayCheck != null && !this.overlayCheck())
        return;
      OptionsMenu.AreaChangedHandler handler = this.areaChanged;
      if (handler == null)
        return;
      Dimension area = DimensionExtensions.Inset(this.AltRenderBackground.GetScreenBounds(), 10f);
      handler(area, true);
    }

    public void TryAccept(bool force, out bool accepted)
    {
      accepted = true;
    }

    public void ExportCameras()
    {
      if (this.cameras == null)
        return;
      // Uses the same format as the full camera panel: slots 0 to 11 as C# assignment lines.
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
  }
}
