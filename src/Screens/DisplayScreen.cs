/*
 * Lets the user switch between windowed and full-screen display, choose a full-screen resolution
 * and choose a multisampling level, then applies the choice through ActiveProfile. ApplyData reads
 * the live device and the saved settings into the controls and records the starting state.
 * RefreshControls compares the controls against that state to set dirty and to enable the Change
 * button. ApplyDisplayMode acts only when dirty, then calls ApplyData again so the page shows the
 * new device state. The frequency controls are kept hidden.
 */
using System.Linq;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Core;
using DeckGenerator;
using Engine;
using App;
using App.Friends;

namespace Screens
{
	public class DisplayScreen : SystemOptionsPage
	{
		SplashScreen2 splashScreen;

		/// <summary>
		/// Multisample counts offered by the antialiasing selector. AaButton item indices and
		/// antialiasIndex both index this array, and index 0 means off.
		/// </summary>
		int[] antialiasLevels = new int[] { 0, 2, 4, 8 };

		int modeIndex;
		bool dirty;
		bool wasFullScreen;

		int initialAntialias;
		int antialiasIndex;

		public DisplayScreen(ScreenHost host, SplashScreen2 splash)
			: base(host)
		{
			this.splashScreen = splash;
		}

		public override void HandleEvent(ScreenView view)
		{
		}

		/// <summary>
		/// Returns the index of the display mode with the requested size, preferring the requested
		/// format. A mode matching both size and format returns at once. Failing that, the last
		/// mode with the right size but another format wins. Failing that, when allowNearest is
		/// set, the mode with the smallest squared size distance wins, and ties go to one with the
		/// requested format. For example, asking for 1280x720 when only 1280x768 (distance 2304)
		/// and 1366x768 (distance 9700) exist returns 1280x768. If nothing qualifies, it returns
		/// -1.
		/// </summary>
		private int FindDisplayMode(int width, int height, SurfaceFormat? format, bool allowNearest)
		{
			int sizeMatch = -1;
			SurfaceFormat? sizeMatchFormat;
			sizeMatchFormat = null;
			int nearest = -1;
			int nearestDistance = 0;
			for (int index = 0; index < ActiveProfile.GetDisplayModes().Count(); index++)
			{
				DisplayMode mode = ActiveProfile.GetDisplayModes().ElementAt(index);
				if (mode.Width == width && mode.Height == height)
				{
					// The lifted comparison is false when format is null, so a null format never
					// matches here and falls through to the size-only match.
					if ((SurfaceFormat? ) mode.Format == format)
					{
						return index;
					}
					sizeMatch = index;
					sizeMatchFormat = new SurfaceFormat?(mode.Format);
				}
				else
				{
					int dx = mode.Width - width;
					int dy = mode.Height - height;
					int distance = dx * dx + dy * dy;
					if (nearest < 0 || distance < nearestDistance)
					{
						nearest = index;
						nearestDistance = distance;
					}
					else if (distance == nearestDistance)
					{
						if ((SurfaceFormat? ) mode.Format == format)
						{
							nearest = index;
						}
					}
				}
			}
			if (sizeMatch >= 0)
			{
				Log2.Warn("Match for format not found. Using match for format " + sizeMatchFormat.ToString() + ".");
				return sizeMatch;
			}
			if (!allowNearest || nearest < 0)
			{
				Log2.Error(((("Mode not found: " + width.ToString()) + " x " + height.ToString()) + " [" + format.ToString()) + "]");
				return -1;
			}
			Log2.Warn(("Exact match not found for size " + width.ToString() + "x" + height.ToString()) + ". Using nearest.");
			return nearest;
		}

		private int FindCurrentDisplayMode()
		{
			return this.FindDisplayMode(ActiveProfile.GraphicsDevice.PresentationParameters.BackBufferWidth, ActiveProfile.GraphicsDevice.PresentationParameters.BackBufferHeight, new SurfaceFormat?(ActiveProfile.GraphicsDevice.PresentationParameters.BackBufferFormat), true);
		}

		/// <summary>
		/// Captures and saves the window state first, then fills the controls. The mode button
		/// holds true for windowed. In full screen, the resolution is looked up from the saved
		/// full-screen size and format rather than from the back buffer.
		/// </summary>
		public override void ApplyData(object data)
		{
			splashScreen.Settings.CaptureWindowState();
			splashScreen.Settings.SaveSettings(false);
			wasFullScreen = ActiveProfile.graphicsManager.IsFullScreen;
			ModeButton.SetCallback(2, GetWindowModeText);
			ModeButton.SelectBool(!ActiveProfile.graphicsManager.IsFullScreen);
			ResButton.SetItemCount(ActiveProfile.GetDisplayModes().Count(), GetModeLabel);
			if (ActiveProfile.graphicsManager.IsFullScreen)
			{
				modeIndex = this.FindDisplayMode(splashScreen.Settings.Resolution.FSW, splashScreen.Settings.Resolution.FSH, splashScreen.Settings.Resolution.FSFormat, true);
			}
			else
			{
				modeIndex = this.FindCurrentDisplayMode();
			}
			ResButton.SelectItem(modeIndex, false);
			dirty = false;
			initialAntialias = this.FindAntialiasIndex();
			antialiasIndex = initialAntialias;
			this.RefreshControls();
		}

		/// <summary>
		/// Maps the profile's current multisample count to its position in antialiasLevels. A count
		/// not in the table falls back to 0 (off); for example, 16 gives 0.
		/// </summary>
		private int FindAntialiasIndex()
		{
			for (int index = 0; index < antialiasLevels.Length; index++)
			{
				if (ActiveProfile.GetMultiSampleCount() == antialiasLevels[index])
				{
					return index;
				}
			}
			return 0;
		}

		private LocalizedText GetWindowModeText(int index, Control control)
		{
			if (index == 1)
			{
				return LanguageManager.FetchText("Startup_Windowed");
			}
			return LanguageManager.FetchText("");
		}

		/// <summary>
		/// Recomputes dirty from scratch on each call. It becomes dirty when the mode choice
		/// differs from wasFullScreen (GetBool is true for windowed, so true while wasFullScreen is
		/// true is a change), when another resolution is picked while full screen is chosen, or
		/// when the antialias index has moved. antialiasIndex is clamped into the array before it
		/// is reselected.
		/// </summary>
		public void RefreshControls()
		{
			dirty = false;
			bool modeSelected = ModeButton.GetBool();
			if (modeSelected == this.wasFullScreen)
			{
				this.dirty = true;
			}
			ResButton.SetEnabled(!modeSelected);
			if (ResButton.GetSelectedIndex3() != modeIndex && !modeSelected)
			{
				dirty = true;
			}
			FreqButton.SetTextNoLookup("");
			FreqButton.Disable();
			FreqButton.Hide();
			FreqLabel.Hide();
			if (antialiasIndex < 0)
			{
				antialiasIndex = 0;
			}
			if (antialiasIndex >= antialiasLevels.Length)
			{
				antialiasIndex = antialiasLevels.Length - 1;
			}
			AaButton.SetItemCount(antialiasLevels.Length, GetAntialiasLabel);
			AaButton.SelectItem(antialiasIndex, false);
			AaButton.Enable();
			if (antialiasIndex != initialAntialias)
			{
				dirty = true;
			}
			ChangeButton.SetEnabled(dirty);
		}

		/// <summary>
		/// Labels a resolution entry such as "1920 x 1080", adding the format in brackets for any
		/// format other than Color. An index outside the list is logged and gives an empty label.
		/// </summary>
		public string GetModeLabel(int index, Control control)
		{
			try
			{
				DisplayMode mode = ActiveProfile.GetDisplayModes().ElementAt(index);
				if (mode.Format != SurfaceFormat.Color)
				{
					return ((mode.Width.ToString() + " x ") + mode.Height.ToString()) + "  [" + mode.Format.ToString() + "]";
				}
				return (mode.Width.ToString() + " x ") + mode.Height.ToString();
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
				return "";
			}
		}

		/// <summary>
		/// Index 0 reads as the localized "Off". Other indices read as the localized "On" followed
		/// by the count twice, so index 2 gives "On: 4x4". Out-of-range indices give "?".
		/// </summary>
		public string GetAntialiasLabel(int index, Control control)
		{
			if (index < 0 || index >= this.antialiasLevels.Length)
			{
				return "?";
			}
			if (index == 0)
			{
				return LanguageManager.FetchTextOrDefault("Common_Off", "Off", false)?.GetKey();
			}
			return (LanguageManager.FetchTextOrDefault("Common_On", "On", false)?.GetKey() + ": ") + this.antialiasLevels[index].ToString() + "x" + this.antialiasLevels[index].ToString();
		}

		public override void Update()
		{
		}

		/// <summary>
		/// Returns true for controls it handles and false otherwise. A hide button on the control's
		/// window discards pending changes by clearing dirty.
		/// </summary>
		public override bool Dispatch(Control control, Control.ControlEvent e)
		{
			if (control == ModeButton)
			{
				this.OnModeChanged();
			}
			else if (control == ResButton)
			{
				this.RefreshControls();
			}
			else if (control == AaButton)
			{
				this.OnAntialiasChanged(e);
			}
			else if (control == AaInfoButton)
			{
				ShowAntialiasingHelp();
			}
			else if (control == ChangeButton)
			{
				ApplyDisplayMode();
			}
			else if (control?.GetWindow() != null && control.GetWindow().IsHideButton(control))
			{
				ClearDirty();
			}
			else
			{
				return false;
			}
			return true;
		}

		public void OnModeChanged()
		{
			this.RefreshControls();
		}

		public void OnAntialiasChanged(Control.ControlEvent e)
		{
			if (e.Source == 0)
			{
				return;
			}
			antialiasIndex = AaButton.GetSelectedIndex3();
			this.RefreshControls();
		}

		public void ShowAntialiasingHelp()
		{
			Screen.ShowMessage(LanguageManager.FetchText("Startup_Antialiasing").GetKey(), LanguageManager.FetchText("Startup_AntialiasingMessage").GetKey());
		}

		/// <summary>
		/// Windowed choice: if already windowed, only the multisample level changes; otherwise full
		/// screen is left for the saved window position and size. Full-screen choice: the selected
		/// mode index is bounds-checked and then entered with the chosen multisample count.
		/// </summary>
		public void ApplyDisplayMode()
		{
			if (!dirty)
			{
				return;
			}
			if (ActiveProfile.graphicsManager == null)
			{
				return;
			}
			this.splashScreen.Settings.CaptureWindowState();
			if (ModeButton.GetBool())
			{
				if (!ActiveProfile.graphicsManager.IsFullScreen)
				{
					ActiveProfile.SetMultiSampling(antialiasLevels[antialiasIndex], true);
					RefreshApplyState();
					return;
				}
				ActiveProfile.ExitFullScreen(this.splashScreen.Settings.Resolution.WX, this.splashScreen.Settings.Resolution.WY, this.splashScreen.Settings.Resolution.WW, this.splashScreen.Settings.Resolution.WH, null, antialiasLevels[antialiasIndex]);
				RefreshApplyState();
				return;
			}
			int index = ResButton.GetSelectedIndex3();
			if (index < 0 || index >= ActiveProfile.GetDisplayModes().Count())
			{
				Log2.Error("Bad item " + index.ToString());
				return;
			}
			DisplayMode mode = ActiveProfile.GetDisplayModes().ElementAt(index);
			ActiveProfile.EnterFullScreen(new int?(mode.Width), new int?(mode.Height), new SurfaceFormat?(mode.Format), new int?(this.antialiasLevels[antialiasIndex]));
			RefreshApplyState();
		}

		/// <summary>
		/// Re-runs ApplyData so the controls, the starting values and dirty follow the new device
		/// state. It is skipped when the screen is closed or the controls are not built.
		/// </summary>
		public void RefreshApplyState()
		{
			if (!Screen.IsOpen() || ModeButton == null)
			{
				return;
			}
			((ScreenElement)this).ApplyData(null);
		}

		public void AcceptDialog(bool confirmed, out bool accepted)
		{
			accepted = true;
			ClearDirty();
		}

		public void ClearDirty()
		{
			dirty = false;
		}
	}
}
