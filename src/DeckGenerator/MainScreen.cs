/*
 * Fills an about screen each time data is applied. It sets the version label, the title and a
 * styled, scrolling credits panel whose entries depend on the platform, then sizes the panel from
 * its background control. When updates are supported and the stored version check reports the game
 * out of date, the version label gets a different texture and the update dialog opens
 * automatically once per instance. After that, the label opens the dialog when pressed. Other
 * control events open the version history popup, launch web pages through OnlineLauncher, show the
 * log screen, or return to the menu. The history text lives only while its popup is open.
 */
using System;
using Engine;
using Hud;
using Core;
using App;
using App.Friends;
using Screens;
using DeckGenerator;

namespace DeckGenerator
{
	/** <summary>About screen shown from the main menu</summary> */
	public class MainScreen : AboutScreen
	{
		/** <summary>The game session</summary> */
		private GameSession2 game;

		/** <summary>Set while the screen is being set up</summary> */
		bool initialised;

		/** <summary>Credits text</summary> */
		private string creditsText;

		/** <summary>Version history text</summary> */
		string historyText;

		/** <summary>Set once the update dialog has been shown</summary> */
		bool updatePrompted;

		/** <summary>Constructor</summary> */
		public MainScreen(GameSession2 session,ScreenHost host)
			: base(host)
		{
			// Only the session is stored here; both cached texts start null and are rebuilt on
			// demand by ApplyData and ShowVersionHistory.
			game=session;
			initialised=false;
			creditsText=null;
			historyText=null;
		}

		/** <summary>Set up after view open</summary> */
		public override void HandleEvent(ScreenView view)
		{
			// Do nothing.
		}

		/** <summary>Fill in the screen</summary> */
		public override void ApplyData(object data=null)
		{
			// The flag is set on entry and cleared again at the end, so this block runs on every
			// call that reaches the end; only the early return below leaves it set.
			if(!initialised)
			{
				initialised=true;

				// With no game in play nothing is filled in: the main menu opens, then the about
				// screen on top of it, and the method returns.
				if(game.GetGameState()!=GameSession2.GameState.Playing)
				{
					Screen.OpenScreen(App.Friends.MainMenuScreen2.MainScreen,null);
					Screen.OpenScreen(App.Friends.MainMenuScreen2.AboutScreen,null);
					return;
				}

				VersionLabel.GetWindow().AlignButtons(true,true);
			}

			// The label joins the localized "Startup_Version" text, a space and the hard-coded
			// version number formatted by DesktopHelper.
			VersionLabel.SetTextNoLookup(LanguageManager.FetchText("Startup_Version")+" "+DesktopHelper.FormatFloat(7.84f));

			// The check is ensured before the label and the later out-of-date test read
			// VersionCheck; that property can still be null, which the null-conditional test
			// further down allows for.
			game.GetSettings(false).EnsureVersionChecked();
			UpdateManager.ShowVersionLabel(VersionLabel,7.84f,game.GetSettings(false).VersionCheck);

			if(CopyrightLabel!=null)
			{
				CopyrightLabel.SetTextNoLookup("(c) 2021 TelriLia.com");
			}

			TitleLabel.SetTextNoLookup(GameInfo.LocalizedTitle());

			// These three buttons are hidden on every call; each is null-checked because the
			// layout does not always provide it.
			if(SendUserButton!=null)
			{
				SendUserButton.Hide();
			}

			if(GetUserButton!=null)
			{
				GetUserButton.Hide();
			}

			if(PlayPhoneButton!=null)
			{
				PlayPhoneButton.Hide();
			}

			if(DetailsPanel!=null)
			{
				// Styles 1 to 3 set here match the <1>, <2> and <3> tags at the start of each
				// credits line: style 1 is fern green desaturated by 0.8 and darkened by 0.3,
				// style 3 is light goldenrod lightened by 0.2.
				creditsText=null;
				ColourRGB colour=Colour.FernGreen;
				colour=colour.Desaturate(0.8f);
				DetailsPanel.SetStyle(1,colour.Darken(0.3f),0.8f,0.8f);
				DetailsPanel.SetStyle(2,Colour.White,1f,1f);
				colour=Colour.LightGoldenrodYellow;
				DetailsPanel.SetStyle(3,colour.Lighten(0.2f),0.8f,0.8f);
				creditsText="";
				creditsText+="<1>created by\n";
				creditsText+="<2>TelriLia\n";
				creditsText+="<3>www.TelriLia.com\n";
				creditsText+="\n\n";
				// Desktop (or unset platform) adds the deck, art and texture credits; otherwise a
				// tablet adds the background credits, and a phone adds neither block.
				if(PlatformDetector.IsDesktopOrUnset())
				{
					creditsText+="<1>Card Decks\n";
					creditsText+="<2>www.dxpo-playingcards.com\n";
					creditsText+="\n\n";
					creditsText+="<1>cartoon art\n";
					creditsText+="<2>www.wpclipart.com\n";
					creditsText+="\n\n";
					creditsText+="<1>board textures\n";
					creditsText+="<2>WebTreats ETC\n";
					creditsText+="<3>webtreats.mysitemyway.com\n";
					creditsText+="\n\n";
				}
				else if(PlatformDetector.IsTabletActive())
				{
					creditsText+="<1>backgrounds\n";
					creditsText+="<2>Pixabay\n";
					creditsText+="<3>www.Pixabay.com\n";
					creditsText+="\n\n";
				}
				creditsText+="<1>music\n";
				creditsText+="<2>Chopin's Waltz in A-Minor\n";
				creditsText+="<3>electronic variation by Sam Rowley\n";
				creditsText+="\n\n";
				creditsText+="<1>built with\n";
				creditsText+="<2>MonoGame\n";
				creditsText+="<3>www.monogame.net\n";
				// The text must be set before scrolling starts, so the scroll runs over the full
				// credits.
				DetailsPanel.SetText(creditsText);
				DetailsPanel.StartScroll(1.5f);
			}

			if(InfoBox!=null)
			{
				if(InfoBox!=null)
				{
					InfoBox.Hide();
				}

				if(ExtraInfoLabel!=null)
				{
					ExtraInfoLabel.Hide();
				}

				if(ExtraDetailsLabel!=null)
				{
					ExtraDetailsLabel.Hide();
				}

				if(ExtraActionButton!=null)
				{
					ExtraActionButton.Hide();
				}

				// The background is stretched down to the bottom of the info box, e.g. background
				// Y=100 and box Y=300, H=50 give H=350-100=250.
				if(!InfoBox.IsShown() && DetailsBackground!=null && DetailsPanel!=null)
				{
					Dimension e=DetailsBackground.GetBounds();
					Dimension w=InfoBox.GetBounds();
					e.H=(w.Y+w.H)-e.Y;
					DetailsBackground.SetBounds(in e);
				}
			}

			// The panel is inset 2 on each side and 4 top and bottom, e.g. background
			// (10,20,200,100) gives panel (12,24,196,92).
			if(DetailsBackground!=null && DetailsPanel!=null)
			{
				Dimension e=DetailsBackground.GetBounds();
				e.X+=2f;
				e.W-=4f;
				e.Y+=4f;
				e.H-=8f;
				DetailsPanel.SetBounds(in e);
			}

			if(UpdateManager.IsSupported())
			{
				if(game.GetSettings(false).VersionCheck?.IsOutOfDate ?? false)
				{
					// Standard button 27 marks the version label as an update button; Update then
					// animates it each frame.
					VersionLabel.SetPrimaryTexture(Screen.GetTextures().GetStandardButtonId(TextureButtonManager.StandardButton.StandardButton27));

					// updatePrompted limits the automatic dialog to the first out-of-date call on
					// this instance.
					if(!updatePrompted)
					{
						this.ResumeGame();
						updatePrompted=true;
					}
				}
			}

			initialised=false;
		}

		/** <summary>Animate the update button</summary> */
		public override void Update()
		{
			if(UpdateManager.IsSupported())
			{
				UpdateManager.AnimateUpdateButton(Display,VersionLabel,game.GetSettings(false).VersionCheck);
			}
		}

		/** <summary>Handle control events</summary> */
		public override bool Dispatch(Control k,Control.ControlEvent p)
		{
			// The hide button leaves for the main menu when no game is in play; otherwise it
			// resets the screen flow and closes help.
			if(MainWindow!=null && MainWindow.IsHideButton(k))
			{
				if(game.GetGameState()!=GameSession2.GameState.Playing)
				{
					Screen.OpenScreen(App.Friends.MainMenuScreen2.MainScreen,null);
					return true;
				}

				game.GetScreens(false).ResetFlow().CloseHelp();
				return true;
			}

			// What's new button handling
			if(k==WhatsNewButton)
			{
				ShowVersionHistory();
			}

			// Home page button handling
			else if(k==HomePageButton)
			{
				OpenGameWebsite();
			}

			// Forums button handling
			else if(k==ForumsButton)
			{
				OnlineLauncher.Launch(Display,Screen,null,"solitaire/forum",OnlineLauncher.GoOnlineMode.Prompt,OnlineLauncher.ExitMode.Prompt);
			}

			// Log button handling
			else if(k==LogButton)
			{
				game.GetScreens(false).Show(OptionsMenu.LogKey,null);
			}

			// Version label handling
			else if(k==VersionLabel && UpdateManager.IsSupported())
			{
				// When updates are unsupported this branch is skipped, so a press on the version
				// label falls through and returns false.
				ResumeGame();
			}

			// Not processed.
			else
			{
				return false;
			}
			return true;
		}

		/** <summary>Open the game's web page</summary> */
		public void OpenGameWebsite()
		{
			OnlineLauncher.Launch(Display,Screen,null,"solitaire",OnlineLauncher.GoOnlineMode.Prompt,OnlineLauncher.ExitMode.Prompt);
		}

		/** <summary>Show the version history popup</summary> */
		public void ShowVersionHistory()
		{
			// The history is rebuilt from empty on every call, and the platform tests below add or
			// drop entries.
			historyText="";

			// Log2.ReportNeedsUpdating is called whenever GameInfo.VersionCode differs from 7840,
			// the code that matches the newest entry listed below.
			if(GameInfo.VersionCode!=7840)
			{
				Log2.ReportNeedsUpdating(null);
			}


			historyText+="<1<Version 7.84\n";
			if(PlatformDetector.IsDesktopOrUnset())
			{
				historyText+="<2<. Added device filtering to Scores.\n";
			}

			historyText+="\n";
			historyText+="<1<Version 7.83\n";
			if(PlatformDetector.IsDesktopOrUnset())
			{
				historyText+="<2<. New Gamepad friendly Interface.\n";
			}
			historyText+="<2<. Now 200 scores are shown.\n";
			historyText+="<2<. Added Portuguese translation.\n";

			historyText+="\n";
			historyText+="<1<Version 7.82\n";
			historyText+="<2<. Fixed 'no more plays' tutorial problem.\n";
			historyText+="<2<. Added option to hide award popups.\n";
			historyText+="<2<. Added French translation.\n";

			historyText+="\n";
			historyText+="<1<Version 7.80\n";
			historyText+="<2<. Added Awards.\n";
			historyText+="<2<. Improved GamePad controls.\n";
			historyText+="<2<. Added Menu sounds.\n";

			historyText+="\n";
			historyText+="<1<Version 7.52\n";
			historyText+="<2<. Added Spanish and German translations.\n";
			if(PlatformDetector.IsPhoneOrTablet())
			{
				historyText+="<2<. Updated some of the card decks.\n";
			}

			historyText+="\n";
			if(PlatformDetector.IsDesktopOrUnset())
			{
				historyText+="<1<Version 7.51\n";
				historyText+="<2<. Updated some of the card decks.\n";
				historyText+="\n";
			}
			if(PlatformDetector.IsDesktopOrUnset())
			{
				historyText+="<1<Version 7.50\n";
				if(PlatformDetector.IsDesktopOrUnset())
				{
					historyText+="<2<. You can now play using a GamePad or the Keyboard.\n";
					historyText+="<2<. Added new cursor options.\n";

				}
				historyText+="\n";
			}

			historyText+="<1<Version 7.40\n";
			historyText+="<2<. Fixed some issues in score submissions.\n";
			if(PlatformDetector.IsPhoneOrTablet())
			{
				historyText+="<2<. Can now place the menu bar at the bottom of the screen.\n";
			}
			if(PlatformDetector.IsTabletActive())
			{
				historyText+="<2<. Fixed \"Grandfather's Clock\" layout.\n";
			}

			historyText+="\n";
			historyText+="<1<New in version 7.30\n";
			if(PlatformDetector.IsPhoneActive())
			{
				historyText+="<2<. Updated card decks.\n";
			}
			historyText+="<2<. Some bug fixes.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.20\n";
			historyText+="<2<. Updated card decks.\n";
			historyText+="<2<. Some bug fixes.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.15\n";
			historyText+="<2<. Improved loading times.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.14\n";
			historyText+="<2<. Reduced CPU usage.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.10\n";
			historyText+="<2<. It is now possible to restart games.\n";
			historyText+="<2<. Some optimizations and bug fixes.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.01\n";
			historyText+="<2<. Some updates and bug fixes.\n";

			historyText+="\n";
			historyText+="<1<New in version 7.00\n";
			historyText+="<2<. New internal graphics engine.\n";
			historyText+="<2<. Added \"Tri-Peaks\" solitaire.\n";
			historyText+="<2<. Added \"Algerian Patience\" solitaire (unlocked by Sharing).\n";
			historyText+="<2<. Can now undo plays after loading a game.\n";
			historyText+="<2<. Added a \"Maximum\" board quality setting.\n";
			historyText+="<2<. Internal updates and fixes.\n";

			historyText+="\n";
			// The note pointing to the About screen is added only when the popup is opened from a
			// state other than the about screen.
			if(((Core.ScreenHost)game.GetScreens(false)).CurrentState()!=App.Friends.MainMenuScreen2.AboutScreen)
			{
				historyText+="<4>Note: This message can also be viewed from the About screen.\n";
			}

			float w,h;
			// The panel is 580x400 on phones and 500x300 everywhere else.
			if(PlatformDetector.IsPhoneActive())
			{
				w=580;
				h=400;
			}
			else
			{
				w=500;
				h=300;
			}

			// ClearVersionHistory is passed as the close callback so the text is released when the
			// popup closes.
			Screen.ShowTextPanel
			(
				null,null,
				historyText,
				"Back2",
				w,h,
				1,0,false,
				ClearVersionHistory
			);

			// Styles go onto the popup panel after ShowTextPanel has created it; if no panel is
			// returned, default styling stays.
			DialogueBox his=Screen.GetPopupPanel();
			if(his!=null)
			{
				his.SetStyle(1,Colour.White,0.8f,0.72f);
				his.SetStyle(2,Colour.White,0.64f,0.8f);
				his.SetStyle(3,Colour.RedA,0.72f,0.72f);
				his.SetStyle(4,Colour.White,0.64f,0.72f);
			}
		}

		/** <summary>Handle version history popup closing</summary> */
		public void ClearVersionHistory(MessageWindowManager.PopupResult o)
		{
			historyText=null;
		}

		/** <summary>Show the update dialog</summary> */
		public void ResumeGame()
		{
			// Calling this without update support is reported as an internal error, and no dialog
			// is shown.
			if(!UpdateManager.IsSupported())
			{
				Log2.ReportInternalError(null);
				return;
			}

			// A missing check or an up-to-date result returns silently.
			if(game.GetSettings(false).VersionCheck==null || !game.GetSettings(false).VersionCheck.IsOutOfDate)
			{
				return;
			}

			UpdateManager.ShowUpdateDialog(Display,Screen,game.GetSettings(false).VersionCheck);
		}
	}

	/** <summary>Main screen panel</summary> */
	public class MainScreenPanel : DebugSettingsScreen
	{
		/** <summary>Constructor</summary> */
		public MainScreenPanel(ScreenHost host)
			: base(host)
		{
			// Do nothing.
		}
	}
}
