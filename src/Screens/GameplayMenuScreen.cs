/*
 * Acts as the main menu screen: each time it is applied it sets up the buttons, viewport and
 * camera, and it routes button clicks to other screens or actions. ApplyData labels the player
 * button for the current platform and hides some buttons. It then follows the next-item links from
 * PlayButton up to ExitButton and has the options button's window space out the visible ones. It
 * stores the computed viewport in _viewport, which HandleEvent applies again briefly when the
 * screen comes to the foreground. Update animates the banner on every call and opens the options
 * screen when O is pressed on desktop.
 */
using System.Collections.Generic;
using App;
using Hud;
using App.Friends;
using Core;
using Engine;
using Microsoft.Xna.Framework.Graphics;

namespace Screens
{
	public class GameplayMenuScreen : DeckGenerator.MainMenuScreen
	{
		private GameSession2 _game;

		/// <summary>
		/// Filled by GameScreen.ComputeViewport during ApplyData, then reused by HandleEvent.
		/// </summary>
		private Viewport _viewport;

		/// <summary>
		/// Passed by reference to LayoutButtonStrip on every ApplyData, so whatever it stores there
		/// persists between calls.
		/// </summary>
		private Dimension? _logoBounds;

		/// <summary>
		/// True from construction; cleared after the first ApplyData has presented the scene
		/// frames.
		/// </summary>
		private bool _firstShow;

		public GameplayMenuScreen(GameSession2 game, ScreenHost host)
			: base(host)
		{
			_game = game;
			_firstShow = true;
		}

		public override void ApplyData(object context)
		{
			DisplayManager.SetWindowTitle(GameInfo.LocalizedTitle());
			ShowOverlay();
			MainMenuScreen.LayoutButtonStrip(_game, LogoPicture, true, ref _logoBounds);
			if (PlayerChangeButton != null)
			{
				// && binds tighter than ||, so the bare name is used for a portrait tablet with a
				// DLC button, a portrait phone, or any web-hosted build; every other case uses the
				// Main_PlayerName format token.
				if (PlatformDetector.IsTabletActive() && DisplayManager.IsPortraitNow() && DlcButton != null || (PlatformDetector.IsPhoneActive() && DisplayManager.IsPortraitNow()) || PlatformDetector.IsWebHosted())
				{
					PlayerChangeButton.SetTextNoLookup(_game.GetUser(false).GetDisplayName(true));
					PlayerChangeButton.SetTextSecond((string)null);
				}
				else
				{
					string s = LanguageManager.FormatToken("Main_PlayerName", _game.GetUser(false).GetDisplayName(true));
					PlayerChangeButton.SetTextNoLookup(s);
					PlayerChangeButton.SetTextSecond((string)null);
				}
			}
			if (PlatformDetector.IsWebHosted())
			{
				OtherGamesButton?.Hide();
				if (!PlatformDetector.IsDesktopOrUnset())
				{
					Log2.Error("Buttons not updated for hiding other games button.");
				}
			}
			if (!_game.CanPlay())
			{
				ShareButton?.Hide();
			}
			// The walk stops after ExitButton, which is included if shown, or earlier when a link
			// returns null. Only shown buttons reach the spacing list.
			Control button = PlayButton;
			List<Control> list = new List<Control>();
			while (button != null)
			{
				if (button.IsShown())
				{
					list.Add(button);
				}
				if (button == ExitButton)
				{
					button = null;
				}
				else
				{
					button = button.GetNextItemLink();
				}
			}
			// Spacing is skipped when nothing is shown or when the options button has no window.
			if (list.Count > 0 && OptionsButton != null && OptionsButton.GetWindow() != null)
			{
				OptionsButton.GetWindow().SpaceButtons(list, true, false);
			}
			DisplayManager.SceneRenderer.ResetViewportToDefault();
			StatsBackground.Hide();
			Update();
			if (!ObjectCopier.UseByteArrays(true))
			{
				ColourRGB? colour = Colour.Red;
				PlayButton?.SetBackground(in colour);
			}
			// Runs after Update so the viewport is computed once the layout is final; HandleEvent
			// reuses the stored result.
			GameScreen.ComputeViewport(_game, CardsBackground, ref _viewport);
			_game.GetEffects().ApplyCameraView(10, null);
			_game.UpdateCamera(false);
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				_game.GetScreens(false).CurrentState().SelectLayout();
			}
			// Scene frames are presented only on the first application of this screen.
			if (_firstShow)
			{
				DisplayManager.PresentSceneFrames();
				_firstShow = false;
			}
		}

		public void ShowOverlay()
		{
			_game.GetScreens(false).GetCountryScores().GetUserPanel().RefreshBackdrops();
		}

		public void HideOverlay()
		{
			_game.GetScreens(false).GetCountryScores().GetUserPanel().ResetBackdrops();
		}

		/// <summary>
		/// Compares by identity and returns true for each known control. Any other widget returns
		/// false so the caller can handle it. The handler names differ from the buttons, so go by
		/// their bodies: AboutButton opens the about screen, OptionsButton the options menu,
		/// VideosButton the videos screen, LogoPicture calls GoOnline, and ExitButton quits.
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

		/// <summary>
		/// Re-initializes this screen before rebuilding the user menus.
		/// </summary>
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
			if (PlatformDetector.IsDesktopOrUnset() && DisplayManager.IsKeyDown2(VirtualKey.KeyO))
			{
				Control control = LogoPicture.GetWindow().GetHoveredButton(false);
				// The key is ignored while the hovered control is of List or Field kind; the early
				// return ends Update after opening the screen.
				if (control == null || (control.Kind != Control.ControlKind.List && control.Kind != Control.ControlKind.Field))
				{
					OpenHelp();
					return;
				}
			}
		}

		public override void HandleEvent(ScreenView direction)
		{
			if (direction == ScreenView.Foreground)
			{
				// The stored viewport is active only while the cursor menu closes and the
				// controller is fetched, and is reset to the default afterwards.
				DisplayManager.SceneRenderer.SetViewport(in _viewport);
				_game.GetCursorHandler().CloseMenu(true);
				_game.GetScreens(false).CurrentState().GetController(true);
				_game.GetCursorHandler().OnClosed();
				DisplayManager.SceneRenderer.ResetViewportToDefault();
			}
		}

		public void OpenStatistics()
		{
			Screen.OpenScreen(MainMenuScreen2.VideosScreen, null);
		}

		public void OpenProfile()
		{
			((ScreenHost)_game.GetScreens(false)).Show(MainMenuScreen2.AwardsScreen, null);
		}

		public void OpenHelp()
		{
			Screen.OpenScreen(OptionsMenu.OptionsKey, null);
		}

		public void OpenOptions()
		{
			Screen.OpenScreen(MainMenuScreen2.AboutScreen, null);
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
