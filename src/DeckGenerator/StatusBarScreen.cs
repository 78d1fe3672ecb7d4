/*
 * Builds a hidden status bar along the bottom of a 640-wide area, holding four controls that start
 * as a time, a clock, a battery percentage and a score. One of four size variants is chosen by the
 * window manager's layout. Construction and host binding follow the same steps as MainMenuScreen:
 * Initialize clears the references, then SetController takes the screen and its AppGame. Bind
 * calls BuildStatusBar, which adds a hidden 'Statbar' group and calls one Create...Window method.
 * That method adds the window and calls its matching Add...Labels method, which stores the four
 * controls in public fields. The run-time hooks are empty, so nothing here changes the texts after
 * they are created.
 */
using System;
using App;
using Core;

namespace DeckGenerator
{
	public class StatusBarScreen : ScreenElement
	{
		/// <summary>
		/// Taken from Screen.Host whenever a host is bound. It stays null if there is no host and
		/// Screen is still null after the base constructor.
		/// </summary>
		public AppGame DisplayManager;

		/// <summary>
		/// Holds the 'Statbar' group from the last BuildStatusBar call, or null if that call
		/// failed.
		/// </summary>
		public WindowGroup StatusBarPanel = null;

		/// <summary>
		/// Each of the four Create...Window methods resets this first, so it refers only to the
		/// most recent variant.
		/// </summary>
		public Window StatusWindow = null;

		/// <summary>
		/// Every Add...Labels method clears all four label fields before adding anything. GameTime
		/// and GameScore are Button controls, while Clock and Battery are Text2.
		/// </summary>
		public Control GameTimeLabel = null;

		public Control ClockLabel = null;

		public Control BatteryLabel = null;

		public Control GameScoreLabel = null;

		/// <summary>
		/// Initialize runs before SetController, so binding fills Screen and DisplayManager onto
		/// cleared fields. With a null host, DisplayManager comes from Screen only if the base
		/// constructor set it.
		/// </summary>
		public StatusBarScreen(MessageWindowManager pv_Os, ScreenHost pv_Cs) : base(pv_Os, pv_Cs) 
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
		public StatusBarScreen(ScreenHost pv_Cs ) : base ( pv_Cs )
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
		/// This hides, rather than overrides, the base method, so a call through a ScreenElement
		/// reference skips the Screen and DisplayManager updates. The host and its screen must both
		/// be non-null, because both are read after the assert.
		/// </summary>
		public new void SetController(ScreenHost pv_Cs)
		{
			Log2.Assert(pv_Cs != null && pv_Cs.GetScreen() != null, "");

			base.SetController(pv_Cs);

			Screen = pv_Cs.GetScreen();

			DisplayManager = Screen.Host;
		}

		/// <summary>
		/// Binds the host first, then returns the host's answer to entering the screen id with this
		/// element.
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
		/// Returning false leaves every control event unhandled by this element.
		/// </summary>
		public override bool Dispatch(Control pv_Bd, Control.ControlEvent pv_Wq)
		{
			//LEAVE ME BLANK (Base.Action)
			return false;
		}

		/// <summary>
		/// Fails only when there is no manager or the group can't be made. Window or label failures
		/// are logged lower down but still return true.
		/// </summary>
		public override bool Bind(  MessageWindowManager pv_Os  )
		{
			if(pv_Os == null)
			{
				Log2.Error("No mwinp");
				return false;
			}

			if(BuildStatusBar(pv_Os, pv_Os.GetDesktop()) == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// pv_Qt is the parent collection, and the desktop is used only when pv_Qt is null. The
		/// group is hidden before any window is added, so the bar stays invisible until other code
		/// shows it.
		/// </summary>
		public WindowGroup BuildStatusBar(MessageWindowManager pv_Os,  CollectionManager pv_Qt)
		{
			StatusBarPanel = null;

			if(pv_Os == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			CollectionManager R = null;
			WindowGroup Q = null;

			if(pv_Qt != null)
			{
				R = pv_Qt;
			}
			else
			{
				R = pv_Os.GetDesktop();

				if(R == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			Q = R.AddCollection("Statbar");

			if(Q != null)
			{
				Q.SetVisible(false);

				Q.SetLayout(pv_Os.GetLayout());

				// Exactly one window is built. Each of the four phone and tablet layouts has its
				// own branch, and once one sets applied, the later checks do nothing. Any other
				// layout, for example Desktop, reaches the final branch and gets the phone
				// portrait bar. The window method then sets the group's layout to the variant it
				// built.
				bool applied = false;

				if(pv_Os.GetLayout() == AppGame.Layout.PhonePortrait)
				{
					CreatePhonePortraitWindow(Q);
					applied = true;
				}

				if(pv_Os.GetLayout() == AppGame.Layout.PhoneLandscape)
				{
					CreatePhoneLandscapeWindow(Q);
					applied = true;
				}

				if(pv_Os.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					CreateTabletPortraitWindow(Q);
					applied = true;
				}

				if(pv_Os.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					CreateTabletLandscapeWindow(Q);
					applied = true;
				}

				if(!applied && pv_Os.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					CreatePhonePortraitWindow(Q);
					applied = true;
				}

				if(!applied && pv_Os.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					CreatePhoneLandscapeWindow(Q);
					applied = true;
				}

				if(!applied)
				{
					CreatePhonePortraitWindow(Q);
					applied = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'Statbar'");
				return null;
			}

			StatusBarPanel = Q;

			return Q;
		}

		/// <summary>
		/// The bar starts at y 457.2 with height 22.8, so its bottom edge is at 457.2 + 22.8 = 480,
		/// and it spans the full width of 640.
		/// </summary>
		public Window CreatePhonePortraitWindow(WindowGroup pv_Ud)
		{
			StatusWindow = null;

			Window.WindowOptions R = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 457.2f, Width = 640.0f, Height = 22.8f, DragMode = Window.DragMode.None,
				HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", TitleKey = null, HideButtonToken = null,
				BackgroundTexture = "Back2", Font = "MWIN_FONT_DEFAULT",  Title = null, HideTexture = null,  ExtraTexture = null, HideButtonText = null, ExtraButtonText = null,  ExtraButtonToken = null};

			pv_Ud.SetLayout(AppGame.Layout.PhonePortrait);

			StatusWindow = pv_Ud.AddWindow("MainWin" , in R);

			if(StatusWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			StatusWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);

			StatusWindow.SetScale(1.0f, 1.0f);

			StatusWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

			StatusWindow.SetScrollRange(0.0f, 0.0f);

			// A failure is only logged. The window still gets this element as its popup menu and
			// is returned.
			if(!AddPhonePortraitLabels(StatusWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			StatusWindow.SetPopupMenu((ScreenElement) this);

			return StatusWindow;
		}

		/// <summary>
		/// The labels run left to right: time 2.2 to 157.2 left-aligned, clock 160 to 290 centred,
		/// battery 350 to 480 centred, and score 483 to 638 right-aligned. A failed AddControl
		/// clears applied, and the remaining labels are still tried.
		/// </summary>
		public bool AddPhonePortraitLabels(Window pv_Bw)
		{
			GameTimeLabel = null;
			ClockLabel = null;
			BatteryLabel = null;
			GameScoreLabel = null;
			if(pv_Bw == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool applied = true;

			//Time
			GameTimeLabel = pv_Bw.GetFirstGroup().AddControl("GameTime", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0:00:00", 
				2.2f, 
				1f, 
				155f, 
				19.09f);

			if(GameTimeLabel != null)
			{
				GameTimeLabel.SetFont("Main");
				GameTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameTimeLabel.SetScale(0.9f, 0.95f);
				GameTimeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				applied = false;
			}

			//Clock
			ClockLabel = pv_Bw.GetFirstGroup().AddControl("Clock", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "0:00", 
				160f,
				1f, 
				130f, 19.09f);

			if(ClockLabel != null)
			{
				ClockLabel.SetFont("Main");
				ClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ClockLabel.SetScale(0.9f, 0.95f);
				ClockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Battery
			BatteryLabel = pv_Bw.GetFirstGroup().AddControl("Battery", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "100%", 
				350f, 
				2f, 
				130f, 18.09f);

			// Battery starts at y 2 with height 18.09, so its bottom at 20.09 lines up with the
			// others, which start at 1 with height 19.09.
			if(BatteryLabel != null)
			{
				BatteryLabel.SetFont("Main");
				BatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryLabel.SetScale(0.9f, 0.95f);
				BatteryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Score
			GameScoreLabel = pv_Bw.GetFirstGroup().AddControl("GameScore", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0", 
				483f, 
				1f, 
				155f, 19.09f);

			if(GameScoreLabel != null)
			{
				GameScoreLabel.SetFont("Main");
				GameScoreLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameScoreLabel.SetScale(0.9f, 0.95f);
				GameScoreLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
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
		/// At 29.8 high this is the tallest of the four bars. It starts at y 450.2 and also ends at
		/// 450.2 + 29.8 = 480.
		/// </summary>
		public Window CreatePhoneLandscapeWindow(WindowGroup pv_Ud)
		{
			StatusWindow = null;

			Window.WindowOptions R = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 450.2f, Width = 640.0f, Height = 29.8f, DragMode = Window.DragMode.None,
				HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", TitleKey = null, HideButtonToken = null,
				BackgroundTexture = "Back2", Font = "MWIN_FONT_DEFAULT",  Title = null, HideTexture = null,  ExtraTexture = null, HideButtonText = null, ExtraButtonText = null,  ExtraButtonToken = null};

			pv_Ud.SetLayout(AppGame.Layout.PhoneLandscape);
			
			StatusWindow = pv_Ud.AddWindow("MainWin" , in R);
			
			if(StatusWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			StatusWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			
			StatusWindow.SetScale(1.0f, 1.0f);
			
			StatusWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			StatusWindow.SetScrollRange(0.0f, 0.0f);

			if(!AddPhoneLandscapeLabels(StatusWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			StatusWindow.SetPopupMenu((ScreenElement) this);

			return StatusWindow;
		}

		/// <summary>
		/// All labels are 140 wide at x 2.2, 150, 350 and 498, all at y 1.71, so the score ends at
		/// 498 + 140 = 638. Battery is 24.4 high, against 23.4 for the others.
		/// </summary>
		public bool AddPhoneLandscapeLabels(Window pv_Bw)
		{
			GameTimeLabel = null;
			ClockLabel = null;
			BatteryLabel = null;
			GameScoreLabel = null;
			if(pv_Bw == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool applied = true;
			
			//Time
			GameTimeLabel = pv_Bw.GetFirstGroup().AddControl("GameTime", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0:00:00", 
				2.2f, 
				1.71f, 
				140f, 
				23.4f);

			if(GameTimeLabel != null)
			{
				GameTimeLabel.SetFont("Main");
				GameTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameTimeLabel.SetScale(0.9f, 0.95f);
				GameTimeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				applied = false;
			}

			//Clock
			ClockLabel = pv_Bw.GetFirstGroup().AddControl("Clock", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "0:00", 
				150f,
				1.71f, 
				140f, 23.4f);

			if(ClockLabel != null)
			{
				ClockLabel.SetFont("Main");
				ClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ClockLabel.SetScale(0.9f, 0.95f);
				ClockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Battery
			BatteryLabel = pv_Bw.GetFirstGroup().AddControl("Battery", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "100%", 
				350f, 
				1.71f, 
				140f, 24.4f);

			if(BatteryLabel != null)
			{
				BatteryLabel.SetFont("Main");
				BatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryLabel.SetScale(0.9f, 0.95f);
				BatteryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Score
			GameScoreLabel = pv_Bw.GetFirstGroup().AddControl("GameScore", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0", 
				498f, 
				1.71f, 
				140f, 23.4f);

			if(GameScoreLabel != null)
			{
				GameScoreLabel.SetFont("Main");
				GameScoreLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameScoreLabel.SetScale(0.9f, 0.95f);
				GameScoreLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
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
		/// The bar starts at x -4 and is 648 wide, so it spans -4 to 644, four units past each side
		/// of the 0 to 640 span the other bars use. Its bottom is at 468 + 13.13 = 481.13, and at
		/// 13.13 high it is the thinnest variant.
		/// </summary>
		public Window CreateTabletPortraitWindow(WindowGroup pv_Ud)
		{
			StatusWindow = null;

			Window.WindowOptions R = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = -4.0f, Y = 468f, Width = 648.0f, Height = 13.13f, DragMode = Window.DragMode.None,
				HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", TitleKey = null, HideButtonToken = null,
				BackgroundTexture = "Back2", Font = "MWIN_FONT_DEFAULT",  Title = null, HideTexture = null,  ExtraTexture = null, HideButtonText = null, ExtraButtonText = null,  ExtraButtonToken = null};

			pv_Ud.SetLayout(AppGame.Layout.TabletPortrait);


			StatusWindow = pv_Ud.AddWindow("MainWin" , in R);

			if(StatusWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			StatusWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);

			StatusWindow.SetScale(1.0f, 1.0f);

			StatusWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

			StatusWindow.SetScrollRange(0.0f, 0.0f);

			if(!AddTabletPortraitLabels(StatusWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			StatusWindow.SetPopupMenu((ScreenElement) this);

			return StatusWindow;
		}

		/// <summary>
		/// All labels are 139.5 wide at x 2.2, 151.75, 356.75 and 498.5, so the score again ends at
		/// 638. Battery starts at y 1 with height 8.09 and ends at 9.09, while the others end at
		/// 10.09.
		/// </summary>
		public bool AddTabletPortraitLabels(Window pv_Bw)
		{
			GameTimeLabel = null;
			ClockLabel = null;
			BatteryLabel = null;
			GameScoreLabel = null;
			if(pv_Bw == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool applied = true;
			
			//Time
			GameTimeLabel = pv_Bw.GetFirstGroup().AddControl("GameTime", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0:00:00",
				2.2f, 
				0f, 
				139.5f, 
				10.09f);

			if(GameTimeLabel != null)
			{
				GameTimeLabel.SetFont("Main");
				GameTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameTimeLabel.SetScale(0.9f, 0.95f);
				GameTimeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				applied = false;
			}

			//Clock
			ClockLabel = pv_Bw.GetFirstGroup().AddControl("Clock", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "0:00", 
				151.75f,
				0f, 
				139.5f, 10.09f);

			if(ClockLabel != null)
			{
				ClockLabel.SetFont("Main");
				ClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ClockLabel.SetScale(0.9f, 0.95f);
				ClockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Battery
			BatteryLabel = pv_Bw.GetFirstGroup().AddControl("Battery", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "100%",
				356.75f, 
				1f, 
				139.5f, 8.09f);

			if(BatteryLabel != null)
			{
				BatteryLabel.SetFont("Main");
				BatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryLabel.SetScale(0.9f, 0.95f);
				BatteryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Score
			GameScoreLabel = pv_Bw.GetFirstGroup().AddControl("GameScore", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0", 
				498.5f, 
				0f, 
				139.5f, 10.09f);

			if(GameScoreLabel != null)
			{
				GameScoreLabel.SetFont("Main");
				GameScoreLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameScoreLabel.SetScale(0.9f, 0.95f);
				GameScoreLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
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
		/// The bar starts at y 462.2 with height 17.8, so its bottom edge is at 462.2 + 17.8 = 480.
		/// </summary>
		public Window CreateTabletLandscapeWindow(WindowGroup pv_Ud)
		{
			StatusWindow = null;

			Window.WindowOptions R = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 462.2f, Width = 640.0f, Height = 17.8f, DragMode = Window.DragMode.None,
				HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", TitleKey = null, HideButtonToken = null,
				BackgroundTexture = "Back2", Font = "MWIN_FONT_DEFAULT",  Title = null, HideTexture = null,  ExtraTexture = null, HideButtonText = null, ExtraButtonText = null,  ExtraButtonToken = null};

			pv_Ud.SetLayout(AppGame.Layout.TabletLandscape);
			
			StatusWindow = pv_Ud.AddWindow("MainWin" , in R);
			
			if(StatusWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			StatusWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			
			StatusWindow.SetScale(1.0f, 1.0f);
			
			StatusWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			StatusWindow.SetScrollRange(0.0f, 0.0f);

			if(!AddTabletLandscapeLabels(StatusWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			StatusWindow.SetPopupMenu((ScreenElement) this);

			return StatusWindow;
		}

		/// <summary>
		/// The labels are narrower, 99.3 wide at x 2.2, 165.35, 375.35 and 538.7, so the score ends
		/// at 638. Time, clock and score use scale 0.75 by 0.9. Battery keeps the 0.9 by 0.95 used
		/// by the other variants and is 15.8 high, against 14.8.
		/// </summary>
		public bool AddTabletLandscapeLabels(Window pv_Bw)
		{
			GameTimeLabel = null;
			ClockLabel = null;
			BatteryLabel = null;
			GameScoreLabel = null;
			if(pv_Bw == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool applied = true;
			
			//Time
			GameTimeLabel = pv_Bw.GetFirstGroup().AddControl("GameTime", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0:00:00",
				2.2f, 
				0f, 
				99.3f, 
				14.8f);

			if(GameTimeLabel != null)
			{
				GameTimeLabel.SetFont("Main");
				GameTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameTimeLabel.SetScale(0.75f, 0.9f);
				GameTimeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				applied = false;
			}

			//Clock
			ClockLabel = pv_Bw.GetFirstGroup().AddControl("Clock", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "0:00", 
				165.35f,
				0f, 
				99.3f, 14.8f);

			if(ClockLabel != null)
			{
				ClockLabel.SetFont("Main");
				ClockLabel.SetColour(1f, 1.0f, 1.0f, 0.7f);
				ClockLabel.SetScale(0.75f, 0.9f);
				ClockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Battery
			BatteryLabel = pv_Bw.GetFirstGroup().AddControl("Battery", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "100%", 
				375.35f,
				0f,
				99.3f, 15.8f);

			if(BatteryLabel != null)
			{
				BatteryLabel.SetFont("Main");
				BatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryLabel.SetScale(0.9f, 0.95f);
				BatteryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				applied = false;
			}

			//Score
			GameScoreLabel = pv_Bw.GetFirstGroup().AddControl("GameScore", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "0", 
				538.7f,
				0f, 
				99.3f, 14.8f);

			if(GameScoreLabel != null)
			{
				GameScoreLabel.SetFont("Main");
				GameScoreLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameScoreLabel.SetScale(0.75f, 0.9f);
				GameScoreLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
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
		/// Both constructors call this to drop the group, window and label references before a host
		/// is bound.
		/// </summary>
		public override void Initialize()
		{
			StatusBarPanel = null;

			StatusWindow = null;
			GameTimeLabel = null;
			ClockLabel = null;
			BatteryLabel = null;
			GameScoreLabel = null;
		}
	}
}
