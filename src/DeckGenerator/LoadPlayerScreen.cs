/*
 * Builds the player-load screen as a window group named "UserLoad" holding one 640x480 window
 * "MainWin". That window carries a list panel, Load, Delete, Settings and Back buttons, a title
 * area and a "Loading: 0%" text. BuildPageCollection reads the manager's layout and calls one of
 * five Build*Window methods. Each of those sets the group's layout, adds and styles the window,
 * fills it through the matching Add*Controls method and registers this screen as the window's
 * popup menu. Every created control is kept in a public field so other code can reach it. The
 * update, event and dispatch overrides do nothing.
 */
using System;

using App;
using Core;

namespace DeckGenerator
{
	public class LoadPlayerScreen : ScreenElement
	{

		// ************************************************************************************************
		// Variables

		public AppGame Config;

		// Common
		public WindowGroup PageCollection;
		/// <summary>
		/// Window created by the most recent Build*Window call. It is null if AddWindow failed.
		/// </summary>
		public Window MainWindow;
		
		// Main Elements
		public Control PanelControl;
		/// <summary>
		/// Each control field is reset to null at the start of every Add*Controls call. After a
		/// partial failure, only the controls that were actually created are non-null.
		/// </summary>
		public Control LoadButton;
		public Control SettingsButton;
		public Control DeleteButton;
		public Control BackButton;
		public Control TitleImage;
		public Control LoadProgressText;







		// ************************************************************************************************
		// Constructors 

		public LoadPlayerScreen( MessageWindowManager wminp, ScreenHost podData ) : base( wminp, podData )
		{
			// Config is cleared before anything else, so a null host leaves it null rather than
			// holding a stale value.
			Config = null;
			// Initialize clears every window and control field, so each field starts null until
			// Bind builds the UI.
			Initialize();

			// With a host, SetController asserts that the host has a screen, then sets Screen and
			// Config from it.
			if( podData != null )
			{
				SetController( podData );
			}
			// This runs even when podData is null, so Config is still taken from any Screen
			// already set through the base constructor.
			if( Screen != null )
			{
				Config = Screen.Host;
			}
		}

		/// <summary>
		/// Same sequence as the other constructor, but with no window manager passed to the base
		/// class.
		/// </summary>
		public LoadPlayerScreen( ScreenHost podData ) : base( podData )
		{
			Config = null;
			Initialize();

			if( podData != null )
			{
				SetController( podData );
			}
			if( Screen != null )
			{
				Config = Screen.Host;
			}
		}

		/// <summary>
		/// Declared with 'new', not 'override', so a call through a ScreenElement reference reaches
		/// only the base version and leaves Screen and Config untouched.
		/// </summary>
		public new void SetController( ScreenHost podData )
		{
			// Both the host and its screen are required, because the lines below dereference
			// Screen without checking it.
			Log2.Assert( podData != null && podData.GetScreen() != null, "" );
			
			// The base class is updated first; Screen and Config are then overwritten from the
			// same host.
			base.SetController( podData );

			Screen = podData.GetScreen();
			Config = Screen.Host;

		}

		/// <summary>
		/// Binds to the host before TryEnter, so Screen and Config are already set when the host
		/// enters the screen.
		/// </summary>
		public bool AttachWithQuery( ScreenHost podData, ScreenId screenId )
		{
			Log2.Assert( podData != null, "" );
			SetController( podData );

			// The result is whatever the host's TryEnter reports for entering screenId with this
			// element.
			return podData.TryEnter( screenId, this );
		}


		// ************************************************************************************************
		// Methods


		public override void ApplyData( Object podData )
		{
		}

		/// <summary>
		/// No per-frame work is done. Progress text and controls change only when other code writes
		/// to the public fields.
		/// </summary>
		public override void Update()
		{
		}

		/// <summary>
		/// Events from other views are ignored.
		/// </summary>
		public override void HandleEvent( ScreenView sfrom )
		{
		}

		/// <summary>
		/// Returning false reports every control event as unhandled, so the caller may pass it on.
		/// </summary>
		public override bool Dispatch( Control ctrl, Control.ControlEvent action )
		{
			return false;
		}

		/// <summary>
		/// Builds the whole UI on the manager's desktop. A null manager fails with an error log and
		/// creates nothing.
		/// </summary>
		public override bool Bind( MessageWindowManager winp )
		{
			if( winp == null )
			{
				Log2.Error( "No mwinp" );
				return false;
			}

			// Passing GetDesktop() here means BuildPageCollection falls back to GetDesktop() a
			// second time only if this first call returned null.
			WindowGroup menu = BuildPageCollection( winp, winp.GetDesktop() );
			if( menu == null )
			{
				return false;
			}

			// Success depends only on the group being created. The window builders log their own
			// failures, and MainWindow is left null when AddWindow fails.
			return true;
		}

		/// <summary>
		/// Returns the new group, or null if the manager or a desktop is missing or the collection
		/// cannot be added. PageCollection is cleared first so a failed call leaves it null.
		/// </summary>
		public WindowGroup BuildPageCollection( MessageWindowManager winp, CollectionManager desktop )
		{
			PageCollection = null;

			if( winp == null )
			{
				Log2.Error( "No mwinp" );
				return null;
			}

			// An explicit desktop takes priority. Otherwise the manager's default desktop is used,
			// and a missing one aborts with an error.
			CollectionManager desktop2;
			if( desktop != null )
			{
				desktop2 = desktop;
			}
			else
			{
				desktop2 = winp.GetDesktop();

				if( desktop2 == null )
				{
					Log2.Error( "Could not get default desktop" );
					return null;
				}
			}

			// Every window and control is created under this named collection.
			WindowGroup menu = desktop2.AddCollection( "UserLoad" );
			if( menu != null )
			{
				bool doneLayout = false;

				// The group's layout is set here from the manager, and each Build*Window method
				// sets it again to its own layout value.
				menu.SetLayout( winp.GetLayout() );

				// Each of the five known layouts has its own builder. For example, PhoneLandscape
				// runs BuildPhoneLandscapeWindow and sets doneLayout.
				if( winp.GetLayout() == AppGame.Layout.Desktop )
				{
					BuildDesktopWindow( menu );
					doneLayout = true;
				}
				if( winp.GetLayout() == AppGame.Layout.PhonePortrait )
				{
					BuildPhonePortraitWindow( menu );
					doneLayout = true;
				}
				if( winp.GetLayout() == AppGame.Layout.PhoneLandscape )
				{
					BuildPhoneLandscapeWindow( menu );
					doneLayout = true;
				}
				if( winp.GetLayout() == AppGame.Layout.TabletPortrait )
				{
					BuildTabletPortraitWindow( menu );
					doneLayout = true;
				}
				if( winp.GetLayout() == AppGame.Layout.TabletLandscape )
				{
					BuildTabletLandscapeWindow( menu );
					doneLayout = true;
				}
				if( doneLayout == false && winp.GetLayout() == AppGame.Layout.TabletPortrait )
				{
					BuildPhonePortraitWindow( menu );
					doneLayout = true;
				}
				if( doneLayout == false && winp.GetLayout() == AppGame.Layout.TabletLandscape )
				{
					BuildPhoneLandscapeWindow( menu );
					doneLayout = true;
				}
				// Any layout value other than the five checked above gets the desktop window.
				if( doneLayout == false )
				{
					BuildDesktopWindow( menu );
					doneLayout = true;
				}
			}
			else
			{
				Log2.Error( "Could not create collection 'UserLoad'" );
				return null;
			}


			// The group is stored and returned even if the window inside it could not be built.
			PageCollection = menu;
			return menu;
		}


	    /// <summary>
	    /// Adds a control set to an existing window, picked by layout in the same order as
	    /// BuildPageCollection. Unlike the Build*Window methods, it does not change the group's
	    /// layout or create a window.
	    /// </summary>
	    public bool ApplyLayout( AppGame.Layout layout, Window win )
	    {
			if( win == null )
			{
				Log2.ReportDoesNotExist( null );
				return false;
			}

			// The result of the chosen Add*Controls call is discarded. This method returns false
			// only for a null window; for any other window it returns true, even if a control
			// failed.
			bool doneLayout = false;
			if( layout == AppGame.Layout.Desktop )
			{
				AddDesktopControls( win );
				doneLayout = true;
			}
			if( layout == AppGame.Layout.PhonePortrait )
			{
				AddPhonePortraitControls( win );
				doneLayout = true;
			}
			if( layout == AppGame.Layout.PhoneLandscape )
			{
				AddPhoneLandscapeControls( win );
				doneLayout = true;
			}
			if( layout == AppGame.Layout.TabletPortrait )
			{
				AddTabletPortraitControls( win );
				doneLayout = true;
			}
			if( layout == AppGame.Layout.TabletLandscape )
			{
				AddTabletLandscapeControls( win );
				doneLayout = true;
			}
			if( doneLayout == false && layout == AppGame.Layout.TabletPortrait )
			{
				AddPhonePortraitControls( win );
				doneLayout = true;
			}
			if( doneLayout == false && layout == AppGame.Layout.TabletLandscape )
			{
				AddPhoneLandscapeControls( win );
				doneLayout = true;
			}
			// Unknown layout values fall back to the desktop control set.
			if( doneLayout == false )
			{
				AddDesktopControls( win );
				doneLayout = true;
			}

			return doneLayout;
	    }

		/// <summary>
		/// Creates the desktop window and its controls. Returns null only if AddWindow fails; a
		/// failed control still leaves the window returned.
		/// </summary>
		public Window BuildDesktopWindow( WindowGroup menu )
		{
			// Cleared first so a failed AddWindow leaves MainWindow null instead of pointing at an
			// earlier window.
			MainWindow = null;
			
			// A fixed 640x480 window at 0,0 with no title bar, hide or extra button, and no
			// dragging. The Add*Controls coordinates below are laid out inside this size.
			Window.WindowOptions winParams = new Window.WindowOptions{
				Placement = Window.WindowPlacement.Default,
				X = 0,
				Y = 0,
				Width = 640,
				Height = 480,
				DragMode = Window.DragMode.None,
				HasHideButton = false,
				HasExtraButton = false,
				HasTitleBar = false,
				BorderTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				Title = null,
				HideButtonText = null,
				ExtraButtonText = null,
				TitleKey = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Sets the group's layout to Desktop to match the controls added below. This holds
			// even when BuildPageCollection chose desktop as the fallback for an unknown layout.
			menu.SetLayout( AppGame.Layout.Desktop );

			// The window is named "MainWin" in every layout.
			MainWindow = menu.AddWindow( "MainWin", in winParams );
			if( MainWindow == null )
			{
				Log2.Error( "Could not add window" );
				return null;
			}

			MainWindow.SetColour( 1, 1, 1, 1 );
			MainWindow.SetScale( 1, 1 );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			MainWindow.SetScrollRange( 0, 0 );


			// A control failure is only logged. The window is still registered and returned.
			if( !AddDesktopControls( MainWindow ) )
			{
				Log2.Error( "Could not add buttons to window" );
			}

			// Makes this screen the window's popup menu, which happens after the controls exist.
			MainWindow.SetPopupMenu( this );

			return MainWindow;
		}

		/// <summary>
		/// Adds the desktop control set to win. Each AddControl call takes a name, a kind, a
		/// texture, default text and x, y, width, height.
		/// </summary>
		public bool AddDesktopControls( Window win )
		{
			// All seven control fields are reset first, so controls from an earlier layout are not
			// kept if creation fails here.
			PanelControl = null;
			LoadButton = null;
			BackButton = null;
			TitleImage = null;
			LoadProgressText = null;
			SettingsButton = null;
			DeleteButton = null;


			if( win == null )
			{
				Log2.Error( "No window" );
				return false;
			}

			// res collects failures. A missing control sets it false, but the remaining controls
			// are still attempted, and one error is logged at the end.
			bool res = true;



			// Panel spans x 200 to 440. Its centre at 200 + 240/2 = 320 is the middle of the
			// 640-wide window.
			PanelControl = win.GetFirstGroup().AddControl(
				"Panel", 
				Control.ControlKind.List,
				"MWIN_TEXBUT_DEFAULT", 
				"",
				200, 145, 240, 230 );
			if( PanelControl != null )
			{
				PanelControl.SetFont( "Main" );
				PanelControl.SetColour( 1, 1, 1, 0.8f );
				PanelControl.SetScale( 1, 1 );
				PanelControl.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Load sits to the right of the panel, starting at 455, which leaves a 15-unit gap
			// after the panel's right edge at 440.
			LoadButton = win.GetFirstGroup().AddControl(
				"Load", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT" , 
				"Load Player", 
				455, 145, 100, 35 ); 
			if( LoadButton != null )
			{
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.8f );
				LoadButton.SetScale( 1, 1 );
				LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				LoadButton.SetTextKey( "UserLoad_Load" );
			}
			else
			{
				res = false;
			}

			// Back spans x 535 to 625, which leaves 15 units before the window's right edge at
			// 640.
			BackButton = win.GetFirstGroup().AddControl( 
				"Back", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Back", 
				535, 430, 90, 35 );
			if( BackButton != null )
			{
				BackButton.SetFont( "Main" );
				BackButton.SetColour( 1, 1, 1, 0.8f );
				BackButton.SetScale( 1, 1 );
				BackButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				BackButton.SetTextKey( "Common_ButtonGoBack" );
			}
			else
			{
				res = false;
			}

			// The title area is centred: 170 + 300/2 = 320.
			TitleImage = win.GetFirstGroup().AddControl(
				"GameTitlePic",
				Control.ControlKind.Text2,
				"MWIN_TEXBUT_NONE",
				"",
				170, 10, 300, 90 );
			if( TitleImage != null )
			{
				TitleImage.SetFont( "Main" );
				TitleImage.SetColour( 1, 1, 1, 0.8f );
				TitleImage.SetScale( 1, 1 );
				TitleImage.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Progress text sits under the panel with the same x and width (200, 240) at y 430,
			// level with Back.
			LoadProgressText = win.GetFirstGroup().AddControl( 
				"LoadProgress", 
				Control.ControlKind.Text2,
				"Back1",
				"Loading: 0%",
				200, 430, 240, 35 );
			if( LoadProgressText != null )
			{
				LoadProgressText.SetFont( "Main" );
				LoadProgressText.SetColour( 1, 1, 1, 0.8f );
				LoadProgressText.SetScale( 1, 1 );
				LoadProgressText.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Settings and Delete are drawn at 0.9 scale with a lower fourth colour value (0.7)
			// than the other controls.
			SettingsButton = win.GetFirstGroup().AddControl( 
				"Settings", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Settings",
				30, 340, 100, 35 );
			if( SettingsButton != null )
			{
				SettingsButton.SetFont( "Main" );
				SettingsButton.SetColour( 1, 1, 1, 0.7f );
				SettingsButton.SetScale( 0.9f, 0.9f );
				SettingsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SettingsButton.SetTextKey( "UserLoad_Settings" );
			}
			else 
			{
				res = false;
			}

			// Delete sits left of the panel, spanning 100 to 185, which leaves 15 units before the
			// panel starts at 200.
			DeleteButton = win.GetFirstGroup().AddControl(
				"Delete",
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Delete Player",
				100, 145, 85, 30 );
			if( DeleteButton != null )
			{
				DeleteButton.SetFont( "Main" );
				DeleteButton.SetColour( 1, 1, 1, 0.7f );
				DeleteButton.SetScale( 0.9f, 0.9f );
				DeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DeleteButton.SetTextKey( "UserLoad_Delete" );
			}
			else
			{
				res = false;
			}

			// Returns false if any of the seven controls is missing.
			if( !res )
			{
				Log2.Error( "Could not add button(s) to window" );
				return false;
			}

			return true;
		}





		/// <summary>
		/// Same window setup as the desktop builder, but the group layout is PhonePortrait and the
		/// phone-portrait controls are added.
		/// </summary>
		public Window BuildPhonePortraitWindow( WindowGroup menu )
		{
			// Cleared so a failed AddWindow leaves MainWindow null.
			MainWindow = null;

			Window.WindowOptions winParams = new Window.WindowOptions {
					Placement = Window.WindowPlacement.Default,
					X = 0,
					Y = 0,
					Width = 640,
					Height = 480,
					DragMode = Window.DragMode.None,
					HasHideButton = false,
					HasExtraButton = false,
					HasTitleBar = false,
					BorderTexture = "MWIN_TEXBUT_NONE",
					HideTexture = null,
					ExtraTexture = null,
					BackgroundTexture = "MWIN_TEXBUT_NONE",
					Font = "MWIN_FONT_DEFAULT",
					Title = null,
					HideButtonText = null,
					ExtraButtonText = null,
					TitleKey = null,
					HideButtonToken = null,
					ExtraButtonToken = null
			};

			// Sets the group layout to PhonePortrait for the controls added below.
			menu.SetLayout( AppGame.Layout.PhonePortrait );

			MainWindow = menu.AddWindow( "MainWin", in winParams );
			if( MainWindow == null )
			{
				Log2.Error( "Could not add window" );
				return null;
			}

			MainWindow.SetColour( 1, 1, 1, 1 );
			MainWindow.SetScale( 1, 1 );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			MainWindow.SetScrollRange( 0, 0 );


			// A failure here is only logged. The window is still returned.
			if( !AddPhonePortraitControls( MainWindow ) )
			{
				Log2.Error( "Could not add buttons to window" );
			}

			MainWindow.SetPopupMenu( this );

			return MainWindow;
		}

		/// <summary>
		/// Same creation order and failure handling as AddDesktopControls, with positions for a
		/// portrait phone.
		/// </summary>
		public bool AddPhonePortraitControls( Window win )
		{
			TitleImage = null;
			PanelControl = null;
			DeleteButton = null;
			LoadButton = null;
			BackButton = null;
			LoadProgressText = null;
			SettingsButton = null;


			if( win == null )
			{
				Log2.Error( "No window" );
				return false;
			}

			bool res = true;



			// The title area spans almost the full width: 10 to 630, centred at 320. The first
			// three colour values are 0 here, where the desktop uses 1.
			TitleImage = win.GetFirstGroup().AddControl(
				"GameTitlePic",
				Control.ControlKind.Text2,
				"MWIN_TEXBUT_NONE",
				"",
				10, 10, 620, 90 );
			if( TitleImage != null )
			{
				TitleImage.SetFont( "Main" );
				TitleImage.SetColour( 0, 0, 0, 0.7f );
				TitleImage.SetScale( 0.7f, 1 );
				TitleImage.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Panel centred at 125 + 390/2 = 320.
			PanelControl = win.GetFirstGroup().AddControl(
				"Panel", 
				Control.ControlKind.List,
				"MWIN_TEXBUT_DEFAULT", 
				"",
				125, 145, 390, 215 );
			if( PanelControl != null )
			{
				PanelControl.SetFont( "Main" );
				PanelControl.SetColour( 1, 1, 1, 0.8f );
				PanelControl.SetScale( 1, 1 );
				PanelControl.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Delete (15 to 135) and Back (505 to 625) mirror each other, each 15 units in from a
			// window edge. Its text key differs from the desktop one.
			DeleteButton = win.GetFirstGroup().AddControl(
				"Delete",
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Delete",
				15, 430, 120, 40 );
			if( DeleteButton != null )
			{
				DeleteButton.SetFont( "Main" );
				DeleteButton.SetColour( 1, 1, 1, 0.7f );
				DeleteButton.SetScale( 0.9f, 0.9f );
				DeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DeleteButton.SetTextKey( "Boards_Delete" );
			}
			else 
			{
				res = false;
			}

			// Load is centred (200 + 240/2 = 320) at y 380 below the panel.
			LoadButton = win.GetFirstGroup().AddControl(
				"Load", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT" , 
				"Load Player", 
				200, 380, 240, 40 ); 
			if( LoadButton != null )
			{
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.8f );
				LoadButton.SetScale( 1, 1 );
				LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				LoadButton.SetTextKey( "UserLoad_Load" );
			}
			else
			{
				res = false;
			}

			// Back sits in the bottom row at y 430 with Delete and Settings.
			BackButton = win.GetFirstGroup().AddControl( 
				"Back", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Back",
				505, 430, 120, 40 );
			if( BackButton != null )
			{
				BackButton.SetFont( "Main" );
				BackButton.SetColour( 1, 1, 1, 0.8f );
				BackButton.SetScale( 1, 1 );
				BackButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				BackButton.SetTextKey( "Common_ButtonGoBack" );
			}
			else
			{
				res = false;
			}

			// Progress text covers the Load button's area (120 to 520, y 380), centred at 320.
			LoadProgressText = win.GetFirstGroup().AddControl( 
				"LoadProgress", 
				Control.ControlKind.Text2,
				"Back1",
				"Loading: 0%",
				120, 380, 400, 44 );
			if( LoadProgressText != null )
			{
				LoadProgressText.SetFont( "Main" );
				LoadProgressText.SetColour( 1, 1, 1, 0.8f );
				LoadProgressText.SetScale( 1, 1 );
				LoadProgressText.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Settings is centred in the bottom row: 245 + 150/2 = 320.
			SettingsButton = win.GetFirstGroup().AddControl( 
				"Settings", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Settings",
				245, 430, 150, 40 );
			if( SettingsButton != null )
			{
				SettingsButton.SetFont( "Main" );
				SettingsButton.SetColour( 1, 1, 1, 0.7f );
				SettingsButton.SetScale( 0.9f, 0.9f );
				SettingsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SettingsButton.SetTextKey( "UserLoad_Settings" );
			}
			else 
			{
				res = false;
			}

			if( !res )
			{
				Log2.Error( "Could not add button(s) to window" );
				return false;
			}

			return true;
		}



		/// <summary>
		/// Same window setup with the PhoneLandscape layout and its control set.
		/// </summary>
		public Window BuildPhoneLandscapeWindow( WindowGroup menu )
		{
			MainWindow = null;

			Window.WindowOptions winParams = new Window.WindowOptions {
					Placement = Window.WindowPlacement.Default,
					X = 0,
					Y = 0,
					Width = 640,
					Height = 480,
					DragMode = Window.DragMode.None,
					HasHideButton = false,
					HasExtraButton = false,
					HasTitleBar = false,
					BorderTexture = "MWIN_TEXBUT_NONE",
					HideTexture = null,
					ExtraTexture = null,
					BackgroundTexture = "MWIN_TEXBUT_NONE",
					Font = "MWIN_FONT_DEFAULT",
					Title = null,
					HideButtonText = null,
					ExtraButtonText = null,
					TitleKey = null,
					HideButtonToken = null,
					ExtraButtonToken = null
			};

			// Sets the group layout to PhoneLandscape for the controls added below.
			menu.SetLayout( AppGame.Layout.PhoneLandscape );

			MainWindow = menu.AddWindow( "MainWin", in winParams );
			if( MainWindow == null )
			{
				Log2.Error( "Could not add window" );
				return null;
			}

			MainWindow.SetColour( 1, 1, 1, 1 );
			MainWindow.SetScale( 1, 1 );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			MainWindow.SetScrollRange( 0, 0 );


			if( !AddPhoneLandscapeControls( MainWindow ) )
			{
				Log2.Error( "Could not add buttons to window" );
			}

			MainWindow.SetPopupMenu( this );

			return MainWindow;
		}

		/// <summary>
		/// Phone-landscape control set. Unlike the desktop and phone-portrait sets, every button
		/// and the progress text here turn on SetAutoFit.
		/// </summary>
		public bool AddPhoneLandscapeControls( Window win )
		{
			PanelControl = null;
			DeleteButton = null;
			LoadButton = null;
			BackButton = null;
			LoadProgressText = null;
			TitleImage = null;
			SettingsButton = null;


			if( win == null )
			{
				Log2.Error( "No window" );
				return false;
			}

			bool res = true;


			// Fractional coordinates still centre the panel: 158.58 + 322.83/2 ≈ 320.
			PanelControl = win.GetFirstGroup().AddControl(
				"Panel", 
				Control.ControlKind.List,
				"MWIN_TEXBUT_DEFAULT", 
				"",
				158.58f, 120.61f, 322.83f, 282.61f );
			if( PanelControl != null )
			{
				PanelControl.SetFont( "Main" );
				PanelControl.SetColour( 1, 1, 1, 0.8f );
				PanelControl.SetScale( 1, 1 );
				PanelControl.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Delete spans 10 to 110 in the bottom-left corner, with Settings stacked above it at
			// y 360.
			DeleteButton = win.GetFirstGroup().AddControl(
				"Delete",
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Delete",
				10, 420, 100, 50 );
			if( DeleteButton != null )
			{
				DeleteButton.SetAutoFit( true );
				DeleteButton.SetFont( "Main" );
				DeleteButton.SetColour( 1, 1, 1, 0.8f );
				DeleteButton.SetScale( 1, 1 );
				DeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DeleteButton.SetTextKey( "Boards_Delete" );
			}
			else 
			{
				res = false;
			}

			// Load takes the same x and width as the panel, so it lines up under it at y 420.
			LoadButton = win.GetFirstGroup().AddControl(
				"Load", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT" , 
				"Load Player", 
				158.58f, 420, 322.83f, 50 ); 
			if( LoadButton != null )
			{
				LoadButton.SetAutoFit( true );
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.8f );
				LoadButton.SetScale( 1, 1 );
				LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				LoadButton.SetTextKey( "UserLoad_Load" );
			}
			else
			{
				res = false;
			}

			BackButton = win.GetFirstGroup().AddControl( 
				"Back", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Back", 
				530, 420, 100, 50 );
			if( BackButton != null )
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont( "Main" );
				BackButton.SetColour( 1, 1, 1, 0.8f );
				BackButton.SetScale( 1, 1 );
				BackButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				BackButton.SetTextKey( "Common_ButtonGoBack" );
			}
			else
			{
				res = false;
			}

			// Progress text uses exactly the Load button's rectangle (158.58, 420, 322.83, 50).
			LoadProgressText = win.GetFirstGroup().AddControl( 
				"LoadProgress", 
				Control.ControlKind.Text2,
				"Back1",
				"Loading: 0%",
				158.58f, 420, 322.83f, 50 );
			if( LoadProgressText != null )
			{
				LoadProgressText.SetAutoFit( true );
				LoadProgressText.SetFont( "Main" );
				LoadProgressText.SetColour( 1, 1, 1, 0.8f );
				LoadProgressText.SetScale( 1, 1 );
				LoadProgressText.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// The title area starts at y 0 and is centred: 120 + 400/2 = 320.
			TitleImage = win.GetFirstGroup().AddControl(
				"GameTitlePic",
				Control.ControlKind.Text2,
				"MWIN_TEXBUT_NONE",
				"",
				120, 0, 400, 90 );
			if( TitleImage != null )
			{
				TitleImage.SetFont( "Main" );
				TitleImage.SetColour( 0, 0, 0, 0.7f );
				TitleImage.SetScale( 0.7f, 1 );
				TitleImage.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Settings sits above Delete in the same column (x 10, width 100).
			SettingsButton = win.GetFirstGroup().AddControl( 
				"Settings", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Settings",
				10, 360, 100, 50 );
			if( SettingsButton != null )
			{
				SettingsButton.SetAutoFit( true );
				SettingsButton.SetFont( "Main" );
				SettingsButton.SetColour( 1, 1, 1, 0.8f );
				SettingsButton.SetScale( 1, 1 );
				SettingsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SettingsButton.SetTextKey( "UserLoad_Settings" );
			}
			else 
			{
				res = false;
			}

			if( !res )
			{
				Log2.Error( "Could not add button(s) to window" );
				return false;
			}

			return true;
		}



		/// <summary>
		/// Same window setup with the TabletPortrait layout and its control set.
		/// </summary>
		public Window BuildTabletPortraitWindow( WindowGroup menu )
		{
			MainWindow = null;

			Window.WindowOptions winParams = new Window.WindowOptions {
					Placement = Window.WindowPlacement.Default,
					X = 0,
					Y = 0,
					Width = 640,
					Height = 480,
					DragMode = Window.DragMode.None,
					HasHideButton = false,
					HasExtraButton = false,
					HasTitleBar = false,
					BorderTexture = "MWIN_TEXBUT_NONE",
					HideTexture = null,
					ExtraTexture = null,
					BackgroundTexture = "MWIN_TEXBUT_NONE",
					Font = "MWIN_FONT_DEFAULT",
					Title = null,
					HideButtonText = null,
					ExtraButtonText = null,
					TitleKey = null,
					HideButtonToken = null,
					ExtraButtonToken = null
			};

			// Sets the group layout to TabletPortrait for the controls added below.
			menu.SetLayout( AppGame.Layout.TabletPortrait );

			MainWindow = menu.AddWindow( "MainWin", in winParams );
			if( MainWindow == null )
			{
				Log2.Error( "Could not add window" );
				return null;
			}


			MainWindow.SetColour( 1, 1, 1, 1 );
			MainWindow.SetScale( 1, 1 );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			MainWindow.SetScrollRange( 0, 0 );

			if( !AddTabletPortraitControls( MainWindow ) )
			{
				Log2.Error( "Could not add buttons to window" );
			}

			MainWindow.SetPopupMenu( this );

			return MainWindow;
		}

		/// <summary>
		/// Tablet-portrait control set, with autofit on the buttons and progress text and
		/// 30-unit-high buttons.
		/// </summary>
		public bool AddTabletPortraitControls( Window win )
		{
			TitleImage = null;
			PanelControl = null;
			DeleteButton = null;
			LoadButton = null;
			BackButton = null;
			LoadProgressText = null;
			SettingsButton = null;


			if( win == null )
			{
				Log2.Error( "No window" );
				return false;
			}

			bool res = true;



			// The title area is centred (90 + 460/2 = 320) and scaled 1.3 vertically.
			TitleImage = win.GetFirstGroup().AddControl(
				"GameTitlePic",
				Control.ControlKind.Text2,
				"MWIN_TEXBUT_NONE",
				"",
				90, 10, 460, 70 );
			if( TitleImage != null )
			{
				TitleImage.SetFont( "Main" );
				TitleImage.SetColour( 0, 0, 0, 0.8f );
				TitleImage.SetScale( 1, 1.3f );
				TitleImage.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Panel centred at 120 + 400/2 = 320.
			PanelControl = win.GetFirstGroup().AddControl(
				"Panel", 
				Control.ControlKind.List,
				"MWIN_TEXBUT_DEFAULT", 
				"",
				120, 145, 400, 215 );
			if( PanelControl != null )
			{
				PanelControl.SetFont( "Main" );
				PanelControl.SetColour( 1, 1, 1, 0.8f );
				PanelControl.SetScale( 1, 1 );
				PanelControl.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Delete (10 to 130) and Back (510 to 630) mirror each other, 10 units from each edge.
			DeleteButton = win.GetFirstGroup().AddControl(
				"Delete",
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Delete",
				10, 440, 120, 30 );
			if( DeleteButton != null )
			{
				DeleteButton.SetAutoFit( true );
				DeleteButton.SetFont( "Main" );
				DeleteButton.SetColour( 1, 1, 1, 0.8f );
				DeleteButton.SetScale( 1, 1 );
				DeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DeleteButton.SetTextKey( "Boards_Delete" );
			}
			else 
			{
				res = false;
			}

			// Load is centred at 240 + 160/2 = 320 on the y 380 row that the progress text also
			// uses.
			LoadButton = win.GetFirstGroup().AddControl(
				"Load", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT" , 
				"Load Player", 
				240, 380, 160, 30 ); 
			if( LoadButton != null )
			{
				LoadButton.SetAutoFit( true );
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.8f );
				LoadButton.SetScale( 1, 1 );
				LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				LoadButton.SetTextKey( "UserLoad_Load" );
			}
			else
			{
				res = false;
			}

			BackButton = win.GetFirstGroup().AddControl( 
				"Back", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Back", 
				510, 440, 120, 30 );
			if( BackButton != null )
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont( "Main" );
				BackButton.SetColour( 1, 1, 1, 0.8f );
				BackButton.SetScale( 1, 1 );
				BackButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				BackButton.SetTextKey( "Common_ButtonGoBack" );
			}
			else
			{
				res = false;
			}

			LoadProgressText = win.GetFirstGroup().AddControl( 
				"LoadProgress", 
				Control.ControlKind.Text2,
				"Back1",
				"Loading: 0%",
				120, 380, 400, 30 );
			if( LoadProgressText != null )
			{
				LoadProgressText.SetAutoFit( true );
				LoadProgressText.SetFont( "Main" );
				LoadProgressText.SetColour( 1, 1, 1, 0.8f );
				LoadProgressText.SetScale( 1, 1 );
				LoadProgressText.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Settings is centred in the bottom row: 260 + 120/2 = 320.
			SettingsButton = win.GetFirstGroup().AddControl( 
				"Settings", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Settings",
				260, 440, 120, 30 );
			if( SettingsButton != null )
			{
				SettingsButton.SetAutoFit( true );
				SettingsButton.SetFont( "Main" );
				SettingsButton.SetColour( 1, 1, 1, 0.8f );
				SettingsButton.SetScale( 1, 1 );
				SettingsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SettingsButton.SetTextKey( "UserLoad_Settings" );
			}
			else 
			{
				res = false;
			}

			if( !res )
			{
				Log2.Error( "Could not add button(s) to window" );
				return false;
			}

			return true;
		}


		/// <summary>
		/// Same window setup with the TabletLandscape layout and its control set.
		/// </summary>
		public Window BuildTabletLandscapeWindow( WindowGroup menu )
		{
			MainWindow = null;

			Window.WindowOptions winParams = new Window.WindowOptions {
					Placement = Window.WindowPlacement.Default,
					X = 0,
					Y = 0,
					Width = 640,
					Height = 480,
					DragMode = Window.DragMode.None,
					HasHideButton = false,
					HasExtraButton = false,
					HasTitleBar = false,
					BorderTexture = "MWIN_TEXBUT_NONE",
					HideTexture = null,
					ExtraTexture = null,
					BackgroundTexture = "MWIN_TEXBUT_NONE",
					Font = "MWIN_FONT_DEFAULT",
					Title = null,
					HideButtonText = null,
					ExtraButtonText = null,
					TitleKey = null,
					HideButtonToken = null,
					ExtraButtonToken = null
			};

			// Sets the group layout to TabletLandscape for the controls added below.
			menu.SetLayout( AppGame.Layout.TabletLandscape );

			MainWindow = menu.AddWindow( "MainWin", in winParams );
			if( MainWindow == null )
			{
				Log2.Error( "Could not add window" );
				return null;
			}


			MainWindow.SetColour( 1, 1, 1, 1 );
			MainWindow.SetScale( 1, 1 );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			MainWindow.SetScrollRange( 0, 0 );

			if( !AddTabletLandscapeControls( MainWindow ) )
			{
				Log2.Error( "Could not add buttons to window" );
			}

			MainWindow.SetPopupMenu( this );

			return MainWindow;
		}

		/// <summary>
		/// Tablet-landscape control set. Its panel size matches the phone-landscape one, and the
		/// bottom row is at y 435.
		/// </summary>
		public bool AddTabletLandscapeControls( Window win )
		{
			TitleImage = null;
			PanelControl = null;
			DeleteButton = null;
			LoadButton = null;
			BackButton = null;
			LoadProgressText = null;
			SettingsButton = null;


			if( win == null )
			{
				Log2.Error( "No window" );
				return false;
			}

			bool res = true;



			// The title area is centred (140 + 360/2 = 320) and scaled 1.3 vertically.
			TitleImage = win.GetFirstGroup().AddControl(
				"GameTitlePic",
				Control.ControlKind.Text2,
				"MWIN_TEXBUT_NONE",
				"",
				140, 10, 360, 90 );
			if( TitleImage != null )
			{
				TitleImage.SetFont( "Main" );
				TitleImage.SetColour( 0, 0, 0, 0.8f );
				TitleImage.SetScale( 1, 1.3f );
				TitleImage.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Panel centred at 158.59 + 322.83/2 ≈ 320, starting at y 125.
			PanelControl = win.GetFirstGroup().AddControl(
				"Panel", 
				Control.ControlKind.List,
				"MWIN_TEXBUT_DEFAULT", 
				"",
				158.59f, 125, 322.83f, 282.61f );
			if( PanelControl != null )
			{
				PanelControl.SetFont( "Main" );
				PanelControl.SetColour( 1, 1, 1, 0.8f );
				PanelControl.SetScale( 1, 1 );
				PanelControl.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			DeleteButton = win.GetFirstGroup().AddControl(
				"Delete",
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Delete",
				15, 435, 100, 35 );
			if( DeleteButton != null )
			{
				DeleteButton.SetAutoFit( true );
				DeleteButton.SetFont( "Main" );
				DeleteButton.SetColour( 1, 1, 1, 0.8f );
				DeleteButton.SetScale( 1, 1 );
				DeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DeleteButton.SetTextKey( "Boards_Delete" );
			}
			else 
			{
				res = false;
			}

			// Load is centred: 236.80 + 166.41/2 ≈ 320.
			LoadButton = win.GetFirstGroup().AddControl(
				"Load", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT" , 
				"Load Player", 
				236.80f, 435, 166.41f, 35 ); 
			if( LoadButton != null )
			{
				LoadButton.SetAutoFit( true );
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.8f );
				LoadButton.SetScale( 1, 1 );
				LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				LoadButton.SetTextKey( "UserLoad_Load" );
			}
			else
			{
				res = false;
			}

			BackButton = win.GetFirstGroup().AddControl( 
				"Back", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Back", 
				525, 435, 100, 35 );
			if( BackButton != null )
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont( "Main" );
				BackButton.SetColour( 1, 1, 1, 0.8f );
				BackButton.SetScale( 1, 1 );
				BackButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				BackButton.SetTextKey( "Common_ButtonGoBack" );
			}
			else
			{
				res = false;
			}

			// Progress text spans the panel's x range on the Load button's row at y 435.
			LoadProgressText = win.GetFirstGroup().AddControl( 
				"LoadProgress", 
				Control.ControlKind.Text2,
				"Back1",
				"Loading: 0%",
				158.59f, 435, 322.83f, 35 );
			if( LoadProgressText != null )
			{
				LoadProgressText.SetAutoFit( true );
				LoadProgressText.SetFont( "Main" );
				LoadProgressText.SetColour( 1, 1, 1, 0.8f );
				LoadProgressText.SetScale( 1, 1 );
				LoadProgressText.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else
			{
				res = false;
			}

			// Settings is stacked above Delete in the left column (x 15, y 390).
			SettingsButton = win.GetFirstGroup().AddControl( 
				"Settings", 
				Control.ControlKind.Button,
				"MWIN_TEXBUT_DEFAULT", 
				"Settings",
				15, 390, 100, 35 );
			if( SettingsButton != null )
			{
				SettingsButton.SetAutoFit( true );
				SettingsButton.SetFont( "Main" );
				SettingsButton.SetColour( 1, 1, 1, 0.8f );
				SettingsButton.SetScale( 1, 1 );
				SettingsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SettingsButton.SetTextKey( "UserLoad_Settings" );
			}
			else 
			{
				res = false;
			}

			if( !res )
			{
				Log2.Error( "Could not add button(s) to window" );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clears the group, window and every control field, but not Config, which the constructors
		/// set separately.
		/// </summary>
		public override void Initialize()
		{
			PageCollection = null;
			MainWindow = null;
			PanelControl = null;
			LoadButton = null;
			BackButton = null;
			TitleImage = null;
			LoadProgressText = null;
			SettingsButton = null;
			DeleteButton = null;
		}

	}
}
