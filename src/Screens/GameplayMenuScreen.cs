using System.Collections.Generic;
using App;
using Hud;
using App.Friends;
using Core;
using Engine;
using Microsoft.Xna.Framework.Graphics;

namespace Screens
{
	/// <summary>
	/// Main menu: lays out the button strip, spaces the visible buttons and sends each button to
	/// its screen or action.
	/// </summary>
	public class GameplayMenuScreen : DeckGenerator.MainMenuScreen
	{
		private GameSession2 _game;

		private Viewport _viewport;

		private Dimension? _logoBounds;

		private bool _firstShow;

		public GameplayMenuScreen(GameSession2 game, ScreenHost host)
			: base(host)
		{
			_game = game;
			_firstShow = true;
		}

		public override void ApplyData(object context)
		{
			DisplayManager.a(GameInfo.LocalizedTitle());
			ShowOverlay();
			MainMenuScreen.LayoutButtonStrip(_game, LogoPicture, true, ref _logoBounds);
			if (PlayerChangeButton != null)
			{
				// On these layouts the player button shows the bare name; otherwise the name goes
				// through the "Main_PlayerName" localized format.
				if (PlatformDetector.IsTabletActive() && DisplayManager.aL() && DlcButton != null || (PlatformDetector.IsPhoneActive() && DisplayManager.aL()) || PlatformDetector.IsWebHosted())
				{
					PlayerChangeButton.A(_game.GetUser(false).A(true));
					PlayerChangeButton.b((string)null);
				}
				else
				{
					string s = LanguageManager.FormatToken("Main_PlayerName", _game.GetUser(false).A(true));
					PlayerChangeButton.A(s);
					PlayerChangeButton.b((string)null);
				}
			}
			if (PlatformDetector.IsWebHosted())
			{
				OtherGamesButton?.ap();
				if (!PlatformDetector.IsDesktopOrUnset())
				{
					Log2.Error("Buttons not updated for hiding other games button.");
				}
			}
			if (!_game.CanPlay())
			{
				ShareButton?.ap();
			}
			// Walks the chain of buttons from PlayButton up to ExitButton, collecting only those
			// for which l() holds, so hidden buttons leave no gaps.
			Control button = PlayButton;
			List<Control> list = new List<Control>();
			while (button != null)
			{
				if (button.l())
				{
					list.Add(button);
				}
				// ExitButton ends the walk; without this check the loop would keep following BL()
				// past the strip.
				if (button == ExitButton)
				{
					button = null;
				}
				else
				{
					button = button.BL();
				}
			}
			if (list.Count > 0 && OptionsButton != null && OptionsButton.p() != null)
			{
				OptionsButton.p().SpaceButtons(list, true, false);
			}
			DisplayManager.Qd.ar();
			StatsBackground.ap();
			Update();
			// Colours the play button red when ObjectCopier.A(true) fails.
			if (!ObjectCopier.UseByteArrays(true))
			{
				ColourRGB? colour = Colour.Red;
				PlayButton?.a(in colour);
			}
			GameScreen.ComputeViewport(_game, CardsBackground, ref _viewport);
			_game.GetEffects().A(10, null);
			_game.UpdateCamera(false);
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				_game.GetScreens(false).f().C();
			}
			// DisplayManager.u() runs only on the first time the menu is shown, not on later
			// returns.
			if (_firstShow)
			{
				DisplayManager.u();
				_firstShow = false;
			}
		}

		public void ShowOverlay()
		{
			_game.GetScreens(false).N().B().D();
		}

		public void HideOverlay()
		{
			_game.GetScreens(false).N().B().e();
		}

		/// <summary>
		/// The Dispatch routing goes by what each handler does, not by button name: AboutButton
		/// opens the about screen, OptionsButton the options, VideosButton videos, AwardsButton
		/// awards, LogoPicture goes online, ExitButton quits.
		/// </summary>
		public override bool Dispatch(Control widget, Control.ControlEvent context)
		{
			if (widget == PlayButton)
			{
				OpenHome();
				return true;
			}
			if (widget == PlayerChangeButton)
			{
				ChangePlayer();
				return true;
			}
			if (widget == AboutButton)
			{
				OpenOptions();
				return true;
			}
			if (widget == OptionsButton)
			{
				OpenHelp();
				return true;
			}
			if (widget == VideosButton)
			{
				OpenStatistics();
				return true;
			}
			if (widget == AwardsButton)
			{
				OpenProfile();
				return true;
			}
			if (widget == DlcButton)
			{
				HandleDlcButton();
				return true;
			}
			if (widget == LogoPicture)
			{
				ShowQuitPrompt();
				return true;
			}
			if (widget == TipsButton)
			{
				ShowUnavailable();
				return true;
			}
			if (widget == ShareButton)
			{
				ShowComingSoon();
				return true;
			}
			if (widget == OtherGamesButton)
			{
				ShowLocked();
				return true;
			}
			if (widget == ExitButton)
			{
				OpenStore();
				return true;
			}
			return false;
		}

		internal void OpenHome()
		{
			((ScreenHost)_game.GetScreens(false)).Show(MainMenuScreen2.MainScreen, null);
		}

		private void ChangePlayer()
		{
			Initialize();
			MainMenuScreen.InitializeUserMenus(_game);
		}

		private void HandleDlcButton()
		{
			MainMenuScreen.DismissDlcButton(_game);
		}

		public override void Update()
		{
			MainMenuScreen.AnimateBanner(_game, LogoPicture);
			// On desktop the O key opens options unless the hovered control is of kind BEc or a
			// Field, so typing into a field does not leave the menu.
			if (PlatformDetector.IsDesktopOrUnset() && DisplayManager.A(VirtualKey.KeyO))
			{
				Control control = LogoPicture.p().GetHoveredButton(false);
				if (control == null || (control.vx != Control.ControlKind.BEc && control.vx != Control.ControlKind.Field))
				{
					OpenHelp();
					return;
				}
			}
		}

		public override void HandleEvent(ScreenView direction)
		{
			// On yj the saved card viewport and the cursor state are restored.
			if (direction == ScreenView.yj)
			{
				DisplayManager.Qd.A(in _viewport);
				_game.GetCursorHandler().A(true);
				_game.GetScreens(false).f().A(true);
				_game.GetCursorHandler().C();
				DisplayManager.Qd.ar();
			}
		}

		public void OpenStatistics()
		{
			Screen.A(MainMenuScreen2.VideosScreen, null);
		}

		public void OpenProfile()
		{
			((ScreenHost)_game.GetScreens(false)).Show(MainMenuScreen2.AwardsScreen, null);
		}

		public void OpenHelp()
		{
			Screen.A(OptionsMenu.OptionsKey, null);
		}

		public void OpenOptions()
		{
			Screen.A(MainMenuScreen2.AboutScreen, null);
		}

		public void ShowComingSoon()
		{
			Log2.ReportNeedsUpdating(null);
		}

		public void ShowUnavailable()
		{
			Log2.ReportNeedsUpdating(null);
		}

		public void ShowLocked()
		{
			Log2.ReportNeedsUpdating(null);
		}

		public void ShowQuitPrompt()
		{
			MainMenuScreen.GoOnline(_game);
		}

		public void OpenStore()
		{
			DesktopHelper.QuitGame(DisplayManager, 0, null);
		}
	}
}
