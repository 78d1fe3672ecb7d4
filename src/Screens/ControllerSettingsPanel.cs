/*
 * Shows and edits game pad settings. ApplyData fills each option from
 * GamePadController.GetSettings and then calls UpdateEnabledStates, which enables options
 * according to the current settings. Dispatch routes each option change to a handler that either
 * reads the settings, changes one value and writes them back, or calls a dedicated cursor setter,
 * and then refreshes the enabled states. Turning controllers on starts a two-second check window
 * that Update watches. Close leaves the screen unless the close guard objects.
 */
using App;
using Core;
using DeckGenerator;
using System;

namespace Screens
{
  public class ControllerSettingsPanel : ControllerOptionsScreen
  {
    private GamePadController gamePad;
    private OptionsScreen2.CloseGuard closeGuard;
    /// <summary>
    /// Deadline of the check window started when controllers are turned on. It is null when no
    /// check is pending.
    /// </summary>
    private DateTime? controllerCheckTime;

    public ControllerSettingsPanel(ScreenHost host, GamePadController gamePad, OptionsScreen2.CloseGuard closeGuard)
      : base(host)
    {
      this.gamePad = gamePad;
      this.closeGuard = closeGuard;
    }

    public override void ApplyData(object data)
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        // Two items from the Common_NoYesList list.
        this.UseControllersOption.SetLocalizedItems(2, "Common_NoYesList");
        this.UseControllersOption.SelectEntry(settings.ControllersEnabled, (sbyte) 0);
        // On Xbox, controllers are always enabled. The setting is forced on and saved, entry 1 is
        // selected and the option is disabled.
        if (PlatformDetector.IsXbox())
        {
          if (!settings.ControllersEnabled)
          {
            settings.ControllersEnabled = true;
            this.gamePad.SetSettings(settings);
          }
          this.UseControllersOption.SelectEntry(1, (sbyte) 1);
          this.UseControllersOption.Disable();
        }
        this.SticksEnabledOption.SetLocalizedItems(2, "Common_NoYesList");
        this.SticksEnabledOption.SelectEntry(settings.SticksEnabled, (sbyte) 0);
        // Sensitivity runs from 1 to 25. The label shows two decimals, so 12.5 appears as 12.50.
        this.StickSensitivityOption.SetRange(1f, 25f, 1f, 0.1f);
        this.StickSensitivityOption.SetValue(settings.StickSensitivity, false);
        this.StickSensitivityOption.SetTextNoLookup(settings.StickSensitivity.ToString("N2"));
        // Repeat speed runs from 0.5 to 1.5 and is labelled the same way.
        this.RepeatSpeedOption.SetRange(0.5f, 1.5f, 0.1f, 0.01f);
        this.RepeatSpeedOption.SetValue(settings.ButtonRepeatSpeed, false);
        this.RepeatSpeedOption.SetTextNoLookup(settings.ButtonRepeatSpeed.ToString("N2"));
        this.CursorSizeOption.SetStrings(new string[8]
        {
          "1",
          "2",
          "3",
          "4",
          "5",
          "6",
          "7",
          "8"
        });
        this.CursorAlphaOption.SetRange(0.1f, 1f, 0.1f, 0.025f);
        this.CursorAlphaOption.SetValue(settings.CursorAlpha, false);
        this.CursorShowOption.SetCycling(true);
        this.CursorShowOption.SetLocalizedItems(2, "Controllers_CursorShowList");
        this.CursorDirOption.SetLocalizedItems(2, "Controllers_CursorDirList");
        // Cursor selections are loaded only when the pad has a cursor. Otherwise the type option
        // just reads System.
        if (this.gamePad.HasCursor())
        {
          this.CursorTypeOption.SetStrings2(this.gamePad.GetCursorNames());
          this.CursorTypeOption.SelectIndex2((int) settings.CursorType);
          this.CursorSizeOption.SelectIndex((int) settings.CursorSize);
          this.CursorDirOption.SelectIndex((int) settings.CursorDir);
          this.CursorShowOption.SelectIndex((int) settings.CursorShowType);
        }
        else
          this.CursorTypeOption.SetTextNoLookup("System");
        this.UpdateEnabledStates();
      }
    }

    /// <summary>
    /// Cursor options need a cursor and a cursor type above 0. Stick and repeat options need
    /// controllers enabled, and sensitivity also needs sticks enabled.
    /// </summary>
    private void UpdateEnabledStates()
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        this.CursorSizeOption.SetEnabled(this.gamePad.HasCursor() && ((int) settings.CursorType > 0));
        ((Control) this.CursorAlphaOption).SetEnabled(this.gamePad.HasCursor() && ((int) settings.CursorType > 0));
        this.CursorShowOption.SetEnabled(this.gamePad.HasCursor() && ((int) settings.CursorType > 0));
        this.CursorDirOption.SetEnabled(this.gamePad.HasCursor() && ((int) settings.CursorType > 0));
        this.SticksEnabledOption.SetEnabled(settings.ControllersEnabled);
        ((Control) this.StickSensitivityOption).SetEnabled(settings.ControllersEnabled && settings.SticksEnabled);
        ((Control) this.RepeatSpeedOption).SetEnabled(settings.ControllersEnabled);
      }
    }

    public override void Update()
    {
      // Does nothing unless a check window is pending.
      if (!this.controllerCheckTime.HasValue)
        return;
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
        this.controllerCheckTime = new DateTime?();
      }
      else if (!this.gamePad.GetSettings().ControllersEnabled)
      {
        // Controllers are off while the check is pending. The window ends and the option is set
        // back to entry 0. A message is shown only when the screen is open and no popup is up.
        this.controllerCheckTime = new DateTime?();
        this.UseControllersOption.SelectEntry(0, (sbyte) 0);
        this.UpdateEnabledStates();
        if (!this.Screen.IsOpen() || this.Screen.IsPopupOn())
          return;
        this.Screen.ShowMessage("Controller Problem", "Sorry, your controller cannot be used by the game.\n\n[Reason: The thumbsticks are not centered]");
      }
      else
      {
        // With controllers still enabled, the window simply ends once its deadline passes.
        if (!(DateTime.Now > this.controllerCheckTime.Value))
          return;
        this.controllerCheckTime = new DateTime?();
      }
    }

    public override void HandleEvent(ScreenView view)
    {
    }

    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
      // Each option routes to its own handler, and the main window's hide button closes the panel.
      // Unmatched controls return false.
      if ((object) control == (object) this.UseControllersOption)
        this.OnControllersEnabledChanged();
      else if ((object) control == (object) this.SticksEnabledOption)
        this.OnSticksEnabledChanged();
      else if ((object) control == (object) this.StickSensitivityOption)
        this.OnStickSensitivityChanged();
      else if ((object) control == (object) this.RepeatSpeedOption)
        this.OnRepeatSpeedChanged();
      else if ((object) control == (object) this.CursorTypeOption)
        this.OnCursorTypeChanged();
      else if ((object) control == (object) this.CursorSizeOption)
        this.OnCursorSizeChanged();
      else if ((object) control == (object) this.CursorAlphaOption)
        this.OnCursorAlphaChanged();
      else if ((object) control == (object) this.CursorDirOption)
        this.OnCursorDirChanged();
      else if ((object) control == (object) this.CursorShowOption)
        this.OnCursorShowChanged();
      else if (this.MainWindow != null && this.MainWindow.IsHideButton(control))
        this.Close();
      else
        return false;
      return true;
    }

    private void OnControllersEnabledChanged()
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        settings.ControllersEnabled = this.UseControllersOption.GetBool();
        this.gamePad.SetSettings(settings);
        // Enabling starts a two-second check window for Update, and disabling clears any pending
        // one.
        this.controllerCheckTime = !settings.ControllersEnabled ? new DateTime?() : new DateTime?(DateTime.Now.AddSeconds(2.0));
        this.UpdateEnabledStates();
      }
    }

    private void OnSticksEnabledChanged()
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        settings.SticksEnabled = this.SticksEnabledOption.GetBool();
        this.gamePad.SetSettings(settings);
        this.UpdateEnabledStates();
      }
    }

    private void OnStickSensitivityChanged()
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        // The option's text is refreshed with the stored value so that the label matches the saved
        // setting.
        settings.StickSensitivity = this.StickSensitivityOption.GetFloatValue();
        this.gamePad.SetSettings(settings);
        this.StickSensitivityOption.SetTextNoLookup(settings.StickSensitivity.ToString("N2"));
      }
    }

    private void OnRepeatSpeedChanged()
    {
      if (this.gamePad == null)
      {
        Log2.ReportNotSetup((Log2.ModuleName) null);
      }
      else
      {
        GamePadController.Settings settings = this.gamePad.GetSettings();
        settings.ButtonRepeatSpeed = this.RepeatSpeedOption.GetFloatValue();
        this.gamePad.SetSettings(settings);
        this.RepeatSpeedOption.SetTextNoLookup(settings.ButtonRepeatSpeed.ToString("N2"));
      }
    }

    private void OnCursorTypeChanged()
    {
      // Cursor setters go through their own GamePadController methods. UpdateEnabledStates then
      // rereads the settings, since the cursor type decides which cursor options stay enabled.
      if (this.gamePad == null)
        Log2.ReportNotSetup((Log2.ModuleName) null);
      else
        this.gamePad.SetCursorType((sbyte) this.CursorTypeOption.GetSelectedIndex3());
      this.UpdateEnabledStates();
    }

    private void OnCursorSizeChanged()
    {
      if (this.gamePad == null)
        Log2.ReportNotSetup((Log2.ModuleName) null);
      else
        this.gamePad.SetCursorSize(this.CursorSizeOption.GetChoiceSByte());
      this.UpdateEnabledStates();
    }

    private void OnCursorAlphaChanged()
    {
      if (this.gamePad == null)
        Log2.ReportNotSetup((Log2.ModuleName) null);
      else
        this.gamePad.SetCursorAlpha(this.CursorAlphaOption.GetFloatValue());
      this.UpdateEnabledStates();
    }

    private void OnCursorDirChanged()
    {
      if (this.gamePad == null)
        Log2.ReportNotSetup((Log2.ModuleName) null);
      else
        this.gamePad.SetCursorDirection(this.CursorDirOption.GetChoiceSByte());
      this.UpdateEnabledStates();
    }

    private void OnCursorShowChanged()
    {
      if (this.gamePad == null)
        Log2.ReportNotSetup((Log2.ModuleName) null);
      else
        this.gamePad.SetCursorShowType(this.CursorShowOption.GetChoiceSByte());
      this.UpdateEnabledStates();
    }

    public void TryAccept(bool force, out bool accepted)
    {
      accepted = true;
    }

    public void Close()
    {
      // The close guard can keep the screen open by returning true.
      if (this.closeGuard != null && this.closeGuard())
        return;
      this.Screen.GoBack();
    }
  }
}
