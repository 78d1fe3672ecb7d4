/*
 * Shows the startup option that always loads the last user, bound to the splash screen's settings.
 * ApplyData fills the yes/no selector and hooks OnAlwaysStartChanged so each change is written
 * back through SetAutoLoad. Without settings, the whole row is disabled. On a phone or tablet,
 * ApplyData also asks ArrangeRows to fit the row into a maximised window. Closing goes through an
 * optional guard before navigating back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;
using System.Collections.Generic;

namespace Screens
{
	public class StartupOptionsScreen : StartupOptionsPage
	{
		SplashScreen2 splashScreen;
		OptionsScreen2.CloseGuard closeGuard;

		public override void Update()
		{
		}

		public override void HandleEvent(ScreenView view)
		{
		}

		public StartupOptionsScreen(ScreenHost host, SplashScreen2 splash, OptionsScreen2.CloseGuard guard) : base(host)
		{
			this.splashScreen = splash;
			closeGuard = guard;
		}

		public override void ApplyData(object data)
		{
			AlwaysStartButton?.SetLocalizedItems(2, "Common_NoYesList");
			if (splashScreen.Settings != null)
			{
				AlwaysStartButton?.SetValueWithCallback(splashScreen.Settings.Resolution.AlwaysLoadLastUser, OnAlwaysStartChanged, false);
			}
			else
			{
				AlwaysStartText?.Disable();
				AlwaysStartButton?.Disable();
				AlwaysStartInfo?.Disable();
			}
			if (PlatformDetector.IsPhoneOrTablet())
			{
				this.ArrangeRows();
			}
		}

		/// <summary>
		/// Acts only on a phone or tablet in portrait while the tablet layout is not active. The
		/// row's owning window is maximised and laid out with this single row. A missing window is
		/// reported as an internal error.
		/// </summary>
		private void ArrangeRows()
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}
			if (!ActiveProfile.IsPortrait())
			{
				return;
			}
			if (PlatformDetector.IsTabletActive())
			{
				return;
			}
			List<Window.ButtonRow> rows = new List<Window.ButtonRow>();
			rows.Add(new Window.ButtonRow(AlwaysStartText, AlwaysStartButton, AlwaysStartInfo));
			Window window = AlwaysStartButton.Controller;
			if (window == null)
			{
				Log2.ReportInternalError(null);
				return;
			}
			window.MaximiseWindow();
			window.LayoutButtonRows(rows);
		}

		public override bool Dispatch(Control control, Control.ControlEvent e)
		{
			if (control == AlwaysStartInfo)
			{
				this.ShowAlwaysStartMessage();
			}
			else if (MainWindow != null && MainWindow.IsHideButton(control))
			{
				this.CloseOrFallback();
			}
			else
			{
				return false;
			}
			return true;
		}

		public void ShowAlwaysStartMessage()
		{
			Screen.ShowMessage(LanguageManager.FetchText("Startup_AlwaysStartWithCurrentPlayer").GetKey(), LanguageManager.FetchText("Startup_AlwaysStartWithCurrentPlayerMessage").GetKey());
		}

		public void AcceptDialog(bool confirmed, out bool accepted)
		{
			accepted = true;
		}

		/// <summary>
		/// Lets the guard decide first. When there is no guard, or it returns false, the screen
		/// navigates back; when it returns true, nothing more happens here.
		/// </summary>
		public void CloseOrFallback()
		{
			if (closeGuard == null || !closeGuard.Invoke())
			{
				Screen.GoBack();
			}
		}

		private void OnAlwaysStartChanged(Control control)
		{
			splashScreen.Settings.SetAutoLoad(control.GetBool(), false);
		}
	}
}
