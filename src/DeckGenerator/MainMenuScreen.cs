/*
 * Builds a main menu as one fixed 640 by 480 window of buttons and text boxes, and does nothing at
 * run time, because its update, data, event and dispatch hooks are empty. Construction first
 * clears every reference, then binds the screen host, which supplies Screen and the AppGame kept
 * in DisplayManager. Bind drives the build: BuildIntroPanel adds an 'Intro' group,
 * CreateMainWindow adds the window to that group, and AddMainButtons fills the window. Each
 * created control is stored in a public field, and those fields are the only handle other code
 * keeps on them.
 */
using System;
using App;
using Core;

namespace DeckGenerator
{
	public class MainMenuScreen : ScreenElement 
	{
		/// <summary>
		/// Taken from Screen.Host each time a host is bound. It stays null when no host is given
		/// and Screen is still null after the base constructor.
		/// </summary>
		public AppGame DisplayManager;

		/// <summary>
		/// Holds the group from the last BuildIntroPanel call. It is reset to null at the start of
		/// each call, so a build that fails leaves it null.
		/// </summary>
		public WindowGroup IntroPanel = null;

		public Window MainWindow = null;

		/// <summary>
		/// AddMainButtons fills every field from StatsBackground down to GameTitleLabel and clears
		/// all of them first. After a partial failure, only the controls that failed are null.
		/// </summary>
		public Control StatsBackground = null;

		public Control LogoPicture = null;

		public Control PlayButton = null;

		public Control OptionsButton = null;

		public Control VideosButton = null;

		public Control AwardsButton = null;

		public Control ShareButton = null;

		public Control TipsButton = null;

		public Control DlcButton = null;

		public Control OtherGamesButton = null;

		public Control PlayerChangeButton = null;

		public Control AboutButton = null;

		public Control ExitButton = null;

		public Control CardsBackground = null;

		public Control GameTitleLabel = null;

		/// <summary>
		/// Initialize must run before SetController, otherwise it would wipe what binding sets. The
		/// last check covers a null host: DisplayManager then comes from Screen only if the base
		/// constructor already filled it.
		/// </summary>
		public MainMenuScreen(MessageWindowManager pv_Os, ScreenHost pv_Cs) : base(pv_Os, pv_Cs) 
		{   
			DisplayManager = null;

			Initialize();

			if(pv_Cs != null)
			{
				SetController(pv_Cs);
			}

			if(Screen != null)
			{
				DisplayManager = Screen.Host;
			}
		}

		public MainMenuScreen(ScreenHost pv_Cs ) : base ( pv_Cs )
		{
			DisplayManager = null;

			Initialize();

			if(pv_Cs != null)
			{
				SetController(pv_Cs);
			}

			if(Screen != null)
			{
				DisplayManager = Screen.Host;
			}
		}

		/// <summary>
		/// This hides the base SetController rather than overriding it. A call made through a
		/// ScreenElement reference runs only the base version and leaves Screen and DisplayManager
		/// unchanged. The host and its GetScreen result must both be non-null, because both are
		/// read right after the assert.
		/// </summary>
		public new void SetController(ScreenHost pv_Cs )
		{
			Log2.Assert(pv_Cs != null && pv_Cs.GetScreen() != null, "");

			base.SetController(pv_Cs);

			Screen = pv_Cs.GetScreen();

			DisplayManager = Screen.Host;
		}

		/// <summary>
		/// Rebinds to the given host first, so Screen and DisplayManager match it. The result is
		/// the host's own answer to entering the screen id with this element.
		/// </summary>
		public bool ProcessRequest( ScreenHost pv_Cs, ScreenId pv_aaf)
		{
			Log2.Assert(pv_Cs != null, "");

			SetController(pv_Cs);
	
			return pv_Cs.TryEnter(pv_aaf, this);
		}
		
		public override void ApplyData(object pv_o)
		{
			//LEAVE ME BLANK (Base.Action)
		}
		
		public override void Update()
		{
			//LEAVE ME BLANK (Base.Action)
		}
		
		public override void HandleEvent( ScreenView pv_Bu)
		{
			//LEAVE ME BLANK (Base.Action)
		}
		
		/// <summary>
		/// Returning false reports every control event as unhandled here, whatever the control.
		/// </summary>
		public override bool Dispatch(Control pv_Bd, Control.ControlEvent pv_Wq)
		{
			//LEAVE ME BLANK (Base.Action)
			return false;
		}

		/// <summary>
		/// Builds on the manager's desktop. It fails only when the manager is null or the 'Intro'
		/// group can't be made. A missing window or missing buttons are logged lower down, yet Bind
		/// still returns true.
		/// </summary>
		public override bool Bind(  MessageWindowManager pv_Os  )
		{
			if(pv_Os == null)
			{
				Log2.Error("No mwinp");
				return false;
			}
			
			if(BuildIntroPanel(pv_Os, pv_Os.GetDesktop()) == null)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// pv_Qt is the parent collection, and the desktop is used only when pv_Qt is null.
		/// Whatever layout is reported, CreateMainWindow runs exactly once: the Desktop branch sets
		/// applied, so the second branch runs only for other layouts. The group's layout is set
		/// from the manager here and then set to Desktop inside CreateMainWindow. The group is
		/// stored and returned even if no window was added.
		/// </summary>
		public WindowGroup BuildIntroPanel(MessageWindowManager pv_Os,  CollectionManager pv_Qt)
		{
			IntroPanel = null;

			if (pv_Os == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			CollectionManager R;

			if (pv_Qt != null)
			{
				R = pv_Qt;
			}
			else
			{
				R = pv_Os.GetDesktop();

				if (R == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			WindowGroup Q = R.AddCollection("Intro");

			if (Q != null)
			{
				bool applied = false;

				Q.SetLayout(pv_Os.GetLayout());

				if (pv_Os.GetLayout() == AppGame.Layout.Desktop)
				{
					CreateMainWindow(Q);
					applied = true;
				}

				if (!applied)
				{
					CreateMainWindow(Q);
					applied = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'Intro'");
				return null;
			}

			IntroPanel = Q;

			return Q;
		}

		/// <summary>
		/// Every layout takes the same path. The method returns true whenever pv_Cc is non-null,
		/// even when AddMainButtons reports failure.
		/// </summary>
		public bool ShowForLayout(AppGame.Layout pv_w, Window pv_Cc)
		{
			if(pv_Cc == null)
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}
			
			bool applied = false;


			if (pv_w == AppGame.Layout.Desktop)
			{
				AddMainButtons(pv_Cc);
				applied = true;
			}

			if (!applied)
			{
				AddMainButtons(pv_Cc);
				applied = true;
			}
			
			return applied;
		}

		/// <summary>
		/// Creates a fixed window at 0,0, 640 wide and 480 high, with no title bar, hide or extra
		/// button, and no dragging. All menu coordinates below fit inside this area.
		/// </summary>
		public Window CreateMainWindow(WindowGroup pv_Ud)
		{
			MainWindow = null;
			
			Window.WindowOptions R = new Window.WindowOptions {Placement = Window.WindowPlacement.Default, X = 0.0f, Y =  0.0f, Width = 640.0f, Height = 480.0f, DragMode = Window.DragMode.None,
				HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", TitleKey = null, HideButtonToken = null,
				BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT",  Title = null, HideTexture = null,  ExtraTexture = null, HideButtonText = null, ExtraButtonText = null,  ExtraButtonToken = null};
			
			pv_Ud.SetLayout(AppGame.Layout.Desktop);


			MainWindow = pv_Ud.AddWindow("MainWin" , in R);

			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);

			MainWindow.SetScale(1.0f, 1.0f);

			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

			MainWindow.SetScrollRange(0.0f, 0.0f);

			// A failure is only logged. The window is still configured, given this element as its
			// popup menu, and returned.
			if(!AddMainButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu((ScreenElement) this);

			return MainWindow;
		}

		/// <summary>
		/// Each control is added to the window's first group and styled with the Main font, a
		/// colour, a scale and an alignment. A failed AddControl clears applied but does not stop
		/// the run, so every control is still attempted and one error line covers them all.
		/// </summary>
		public bool AddMainButtons(Window pv_Bw)
		{
			StatsBackground = null;
			LogoPicture = null;
			PlayButton = null;
			OptionsButton = null;
			VideosButton = null;
			AwardsButton = null;
			ShareButton = null;
			TipsButton = null;
			DlcButton = null;
			OtherGamesButton = null;
			PlayerChangeButton = null;
			AboutButton = null;
			ExitButton = null;
			CardsBackground = null;
			GameTitleLabel = null;
			
			if(pv_Bw == null)
			{
				Log2.Error("No window");
				return false;
			}

			// Menu buttons share x 30, width 190 and height 27, and step 33.9 in y: Play 90,
			// Options 123.9, Videos 157.8, Awards 191.7, Tips 225.6, DLC 259.5, Player 293.4,
			// About 327.3, Share 361.2, Other Games 395.1, Exit 429. Exit ends at 429 + 27 = 456,
			// inside the 480 height. They are created in a different order from this vertical
			// order.
			bool applied = true;

			//StatsBg
			StatsBackground = pv_Bw.GetFirstGroup().AddControl("StatsBg", Control.ControlKind.Text2, "Box", "", 250f, 67.5f, 360f, 345f);

			// StatsBg spans x 250 to 610 and y 67.5 to 412.5, to the right of the button column,
			// which ends at x 220.
			if (StatsBackground != null)
			{
				StatsBackground.SetFont("Main");
				StatsBackground.SetColour(1f, 1f, 1f, 0.7f);
				StatsBackground.SetScale(0.9f, 0.9f);
				StatsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Icon
			LogoPicture = pv_Bw.GetFirstGroup().AddControl("SolTextPic", Control.ControlKind.Button, "Back1", "", 30f, 24f, 190f, 50f);

			// The logo is a Button with the Back1 texture and empty text. Its bottom edge at 24 +
			// 50 = 74 stays above Play at 90.
			if (LogoPicture != null)
			{
				LogoPicture.SetFont("Main");
				LogoPicture.SetColour(1f, 1f, 1f, 0.8f);
				LogoPicture.SetScale(1f, 1f);
				LogoPicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Play
			PlayButton = pv_Bw.GetFirstGroup().AddControl("Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Play",
				30f,
				90f,
				190f,
				27f);
			

			if (PlayButton != null)
			{
				PlayButton.SetFont("Main");
				PlayButton.SetColour(1f, 1f, 1f, 0.7f);
				PlayButton.SetScale(0.9f, 0.9f);
				PlayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				PlayButton.SetTextKey("Startup_Play");
			}
			else
			{
				applied = false;
			}

			//Options
			OptionsButton = pv_Bw.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Options",
				30f,
				123.9f,
				190f,
				27f);

			if (OptionsButton != null)
			{
				OptionsButton.SetFont("Main");
				OptionsButton.SetColour(1f, 1f, 1f, 0.7f);
				OptionsButton.SetScale(0.9f, 0.9f);
				OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				OptionsButton.SetTextKey("Main_Options");
			}
			else
			{
				applied = false;
			}

			//Videos
			VideosButton = pv_Bw.GetFirstGroup().AddControl("Videos", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Videos",
				30f,
				157.8f,
				190f,
				27f);

			if (VideosButton != null)
			{
				VideosButton.SetFont("Main");
				VideosButton.SetColour(1f, 1f, 1f, 0.7f);
				VideosButton.SetScale(0.9f, 0.9f);
				VideosButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VideosButton.SetTextKey("Main_Videos");
			}
			else
			{
				applied = false;
			}


			//Awards
			AwardsButton = pv_Bw.GetFirstGroup().AddControl("Awards", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Awards",
				30f,
				191.7f,
				190f,
				27f);

			if (AwardsButton != null)
			{
				AwardsButton.SetFont("Main");
				AwardsButton.SetColour(1f, 1f, 1f, 0.7f);
				AwardsButton.SetScale(0.9f, 0.9f);
				AwardsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				AwardsButton.SetTextKey("Awards_Title");
			}
			else
			{
				applied = false;
			}


			//Share
			ShareButton = pv_Bw.GetFirstGroup().AddControl("Share", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Share",
				30f,
				361.2f,
				190f,
				27f);

			if (ShareButton != null)
			{
				ShareButton.SetFont("Main");
				ShareButton.SetColour(1f, 1f, 1f, 0.7f);
				ShareButton.SetScale(0.9f, 0.9f);
				ShareButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ShareButton.SetTextKey("Main_Share");
			}
			else
			{
				applied = false;
			}


			//Tips
			TipsButton = pv_Bw.GetFirstGroup().AddControl("Tips", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Tips",
				30f,
				225.6f,
				190f,
				27f);

			if (TipsButton != null)
			{
				TipsButton.SetFont("Main");
				TipsButton.SetColour(1f, 1f, 1f, 0.7f);
				TipsButton.SetScale(0.9f, 0.9f);
				TipsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TipsButton.SetTextKey("Main_Tips");
			}
			else
			{
				applied = false;
			}


			//dlc
			DlcButton = pv_Bw.GetFirstGroup().AddControl("Dlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "DLC",
				30f,
				259.5f,
				190f,
				27f);

			if (DlcButton != null)
			{
				DlcButton.SetFont("Main");
				DlcButton.SetColour(1f, 1f, 1f, 0.7f);
				DlcButton.SetScale(0.9f, 0.9f);
				DlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DlcButton.SetTextKey("Main_DLC");
			}
			else
			{
				applied = false;
			}



			//Others
			OtherGamesButton = pv_Bw.GetFirstGroup().AddControl("OtherGames", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Other Games",
				30f,
				395.1f,
				190f,
				27f);

			if (OtherGamesButton != null)
			{
				OtherGamesButton.SetFont("Main");
				OtherGamesButton.SetColour(1f, 1f, 1f, 0.7f);
				OtherGamesButton.SetScale(0.9f, 0.9f);
				OtherGamesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				OtherGamesButton.SetTextKey("Main_OtherGames");
			}
			else
			{
				applied = false;
			}


			//Switch Player
			PlayerChangeButton = pv_Bw.GetFirstGroup().AddControl("PlayerChange", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Player: Unset",
				30f,
				293.4f,
				190f,
				27f);

			// This is the only menu button given no text key, so it carries just its literal
			// 'Player: Unset' text.
			if (PlayerChangeButton != null)
			{
				PlayerChangeButton.SetFont("Main");
				PlayerChangeButton.SetColour(1f, 1f, 1f, 0.7f);
				PlayerChangeButton.SetScale(0.9f, 0.9f);
				PlayerChangeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}



			//About
			AboutButton = pv_Bw.GetFirstGroup().AddControl("About", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "About",
				30f,
				327.3f,
				190f,
				27f);

			if (AboutButton != null)
			{
				AboutButton.SetFont("Main");
				AboutButton.SetColour(1, 1f, 1f, 0.7f);
				AboutButton.SetScale(0.9f, 0.9f);
				AboutButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				AboutButton.SetTextKey("About_Title");
			}
			else
			{
				applied = false;
			}


			//Exit
			ExitButton = pv_Bw.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit",
				30f,
				429f,
				190f,
				27f);

			if (ExitButton != null)
			{
				ExitButton.SetFont("Main");
				ExitButton.SetColour(1f, 1f, 1f, 0.7f);
				ExitButton.SetScale(0.9f, 0.9f);
				ExitButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ExitButton.SetTextKey("Main_Exit");
			}
			else
			{
				applied = false;
			}

			//Cards
			CardsBackground = pv_Bw.GetFirstGroup().AddControl("Cards", Control.ControlKind.Text2, "Box", "", 260f, 170f, 340f, 200f);

			// Cards spans y 170 to 370 inside the StatsBg area. GameTitle, at y 135 with height
			// 35, ends exactly at 170, so it sits right on top of Cards.
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1f, 1f, 1f, 0.7f);
				CardsBackground.SetScale(0.9f, 0.9f);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//GameTitle
			GameTitleLabel = pv_Bw.GetFirstGroup().AddControl("GameTitle", Control.ControlKind.Text2, "Box", "Klondike", 260f, 135f, 340f, 35f);

			if (GameTitleLabel != null)
			{
				GameTitleLabel.SetFont("Main");
				GameTitleLabel.SetColour(1f, 1f, 1f, 0.8f);
				GameTitleLabel.SetScale(1.6f, 1.6f);
				GameTitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}
			
			if(!applied)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			
			return true;

		}
		
		/// <summary>
		/// Both constructors call this to drop every window and control reference before a host is
		/// bound.
		/// </summary>
		public override void Initialize()
		{
			IntroPanel = null;

			MainWindow = null;

			StatsBackground = null;
			LogoPicture = null;
			PlayButton = null;
			OptionsButton = null;
			VideosButton = null;
			AwardsButton = null;
			ShareButton = null;
			TipsButton = null;
			DlcButton = null;
			OtherGamesButton = null;
			PlayerChangeButton = null;
			AboutButton = null;
			ExitButton = null;
			CardsBackground = null;
			GameTitleLabel = null;
		}

	}
}
