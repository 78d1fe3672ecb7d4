/*
 * Builds the main menu screen as a "Users" window collection holding one fixed 640 by 480 window,
 * laid out for desktop, phone portrait, phone landscape, tablet portrait or tablet landscape. Bind
 * takes the window manager and calls BuildUsersCollection, which adds the collection to a desktop
 * and picks a Create*Window method from the manager's current layout. Each Create*Window method
 * creates the window and hands it to the matching Add*Buttons method, which fills the ten shared
 * control fields with new controls. After a build those fields hold the controls of the last
 * layout built, or null for any control that could not be added. ApplyLayout reruns one
 * Add*Buttons method on an existing window, and a controller must be attached through a
 * constructor or Open before the screen is entered.
 */
using App;
using Core;

namespace DeckGenerator
{
    /// <summary>
    /// Screen element whose data, update and event hooks are empty; its work is building the main
    /// menu window and keeping references to the window and its controls so other code can reach
    /// them.
    /// </summary>
    public class MainMenuScreen2 : ScreenElement
	{
		/// <summary>
		/// Host of the current screen, copied from Screen.Host each time a controller is set; it
		/// stays null while no screen is available.
		/// </summary>
		public AppGame ScreenLayouts;
		/// <summary>
		/// Collection made by the last successful BuildUsersCollection call; it is reset to null at
		/// the start of every such call, so a failed build leaves no older collection here.
		/// </summary>
		public WindowGroup UsersCollection;
		/// <summary>
		/// Window made by the last Create*Window call; each of those methods nulls it before adding
		/// the window, so it is null when AddWindow failed.
		/// </summary>
		public Window MainWindow;
		/// <summary>
		/// Every Add*Buttons method clears all ten control fields and assigns them again; a control
		/// whose AddControl call returned null stays null, so code reading these fields must check
		/// for null.
		/// </summary>
		public Control ContinueButton;
		public Control NewButton;
		public Control ImportButton;
		public Control LoadButton;
		public Control DeviceButton;
		public Control ExitButton;
		/// <summary>
		/// Created with an empty default text and the Text2 control kind in every layout.
		/// </summary>
		public Control TitlePicture;
		public Control LoadProgressLabel;
		/// <summary>
		/// Created as a CheckBox control, not a text label, in every layout.
		/// </summary>
		public Control AlwaysLoadLabel;
		/// <summary>
		/// Created with empty text and the "Main" texture name instead of the button texture given
		/// to the other buttons.
		/// </summary>
		public Control LanguageFlagButton;
		/// <summary>
		/// Initialize nulls the collection, window and control fields before anything else. A
		/// non-null uc is then attached through SetController, which asserts that it has a screen
		/// and copies the host. When uc is null, ScreenLayouts is taken from Screen only if Screen
		/// is already non-null; otherwise it stays null.
		/// </summary>
		public MainMenuScreen2( MessageWindowManager wm, ScreenHost uc ) : base( wm, uc ) {
			ScreenLayouts = null;
			Initialize();
			if( uc != null ) {
				SetController( uc );
			}
			if( Screen != null ) {
				ScreenLayouts = Screen.Host;
			}
		}
		/// <summary>
		/// Same steps as the other constructor, for callers that have no message window manager to
		/// pass on to the base class.
		/// </summary>
		public MainMenuScreen2( ScreenHost uc ) : base( uc ) {
			ScreenLayouts = null;
			Initialize();
			if( uc != null ) {
				SetController( uc );
			}
			if( Screen != null ) {
				ScreenLayouts = Screen.Host;
			}
		}
		/// <summary>
		/// Attaches the controller and takes its screen and that screen's host. The assert checks
		/// uc and its screen first, because the lines after it read uc.GetScreen() and then
		/// Screen.Host, which need both to be non-null.
		/// </summary>
		public void SetController( ScreenHost uc ) {
			Log2.Assert( uc != null && uc.GetScreen() != null, "" );

			// The base class gets the controller first; Screen and ScreenLayouts are then
			// refreshed from the same uc.
			base.SetController( uc );
			Screen = uc.GetScreen();
			ScreenLayouts = Screen.Host;
		}
		/// <summary>
		/// Attaches the controller and then asks it to enter screen ci with this element, returning
		/// TryEnter's result as is. SetController runs first so Screen and ScreenLayouts are
		/// current when the controller enters.
		/// </summary>
		public bool Open( ScreenHost uc, ScreenId ci ) {
			Log2.Assert( uc != null, "" );

			SetController( uc );

			return uc.TryEnter( ci, this );
		}
		/// <summary>
		/// The data, update and event hooks do nothing; all of this class's work is in building the
		/// window and controls below.
		/// </summary>
		public override void ApplyData( object o ) { }
		public override void Update() { }
		public override void HandleEvent( ScreenView o ) { }
		/// <summary>
		/// Gives false for every control and every event; none of the buttons built below are
		/// handled here.
		/// </summary>
		public override bool Dispatch( Control o, Control.ControlEvent p ) {
			return false;
		}
		/// <summary>
		/// Entry point for building the menu: a null manager logs an error and gives false,
		/// otherwise the collection is built on the manager's desktop. The result is false only
		/// when BuildUsersCollection returns null; failures while adding the window or its controls
		/// are logged inside and still count as success here.
		/// </summary>
		public override bool Bind( MessageWindowManager wm ) {
			if( wm == null ) {
				Log2.Error("No mwinp" );
				return false;
			}

			// The desktop is fetched here and passed in; if it is null, BuildUsersCollection asks
			// the manager for it once more and fails only if that second call is also null.
			if( BuildUsersCollection( wm, wm.GetDesktop() ) == null ) {
                return false;
			}
			return true;
		}

        /// <summary>
        /// Creates the "Users" collection on dt, or on the manager's desktop when dt is null, sets
        /// the collection to the manager's layout and builds the window for that layout. Returns
        /// the collection, also stored in UsersCollection, or null when the manager, the desktop or
        /// the collection is missing.
        /// </summary>
        public WindowGroup BuildUsersCollection( MessageWindowManager wm, CollectionManager dt ) {
			// Cleared first so every early return leaves UsersCollection null rather than pointing
			// at a collection from an earlier call.
			UsersCollection = null;
			if( wm == null ) {
				Log2.Error("No mwinp" );
				return null;
			}
			CollectionManager b;
			if( dt != null ) {
				b = dt;
			}
			else {
				b = wm.GetDesktop();
				if( b == null ) {
					Log2.Error("Could not get default desktop" );
					return null;
				}
			}

			// The collection is always named "Users"; a null result is the only failure after this
			// point that makes the method return null.
			WindowGroup c = b.AddCollection("Users");
			if( c != null ) {
				bool b2 = false;
				// The collection takes the manager's layout here; each Create*Window method then
				// sets it again to its own layout, which on the fallback path below replaces it
				// with Desktop.
				c.SetLayout( wm.GetLayout() );
				// The layout is compared as an int against each of the five known layouts, and
				// each match builds its own window and sets b2. Example: with the manager in
				// PhoneLandscape the first two checks fail and CreatePhoneLandscapeWindow runs.
				if( (int)wm.GetLayout() == (int)AppGame.Layout.Desktop ) {
					CreateDesktopWindow( c );
					b2 = true;
				}
				if( (int)wm.GetLayout() == (int)AppGame.Layout.PhonePortrait ) {
					CreatePhonePortraitWindow( c );
					b2 = true;
				}
				if( (int)wm.GetLayout() == (int)AppGame.Layout.PhoneLandscape ) {
					CreatePhoneLandscapeWindow( c );
					b2 = true;
				}
				if( (int)wm.GetLayout() == (int)AppGame.Layout.TabletPortrait ) {
					CreateTabletPortraitWindow( c );
					b2 = true;
				}
				if( (int)wm.GetLayout() == (int)AppGame.Layout.TabletLandscape ) {
					CreateTabletLandscapeWindow( c );
					b2 = true;
				}
				// Checked only while b2 is still false; a tablet layout reaching here gets the
				// phone window of the same orientation.
				if( !b2 && wm.GetLayout() == AppGame.Layout.TabletPortrait ) {
					CreatePhonePortraitWindow( c );
					b2 = true;
				}
				if( !b2 && wm.GetLayout() == AppGame.Layout.TabletLandscape ) {
					CreatePhoneLandscapeWindow( c );
					b2 = true;
				}
				// Any layout value not handled above gets the desktop window, so an unknown layout
				// still ends up with a menu.
				if( !b2 ) {
					CreateDesktopWindow( c );
					b2 = true;
				}
			}
			else {
				Log2.Error("Could not create collection 'Users'" );
				return null;
			}
			// The result of the Create*Window call is not checked, so the collection is stored and
			// returned even if its window could not be added.
			UsersCollection = c;

			return c;
		}
        /// <summary>
        /// Adds the controls of layout aul to the existing window gw, with the same layout order
        /// and desktop fallback as BuildUsersCollection, and replaces all ten control fields on the
        /// way. Returns false only for a null window; for a non-null window every path sets b, so
        /// it returns true whatever the Add*Buttons call reported.
        /// </summary>
        public bool ApplyLayout( AppGame.Layout aul, Window gw ) {
            if( gw == null ) {
                Log2.ReportDoesNotExist( null );
                return false;
            }
			bool b = false;

            // Only this check compares as ints; the checks after it compare the enum values
            // directly, which picks the same case.
            if( (int)aul == (int)AppGame.Layout.Desktop ) {
				AddDesktopButtons( gw );
				b = true;
			}
            if( aul == AppGame.Layout.PhonePortrait ) {
				AddPhonePortraitButtons( gw );
				b = true;
			}
            if( aul == AppGame.Layout.PhoneLandscape ) {
				AddPhoneLandscapeButtons( gw );
				b = true;
			}
            if( aul == AppGame.Layout.TabletPortrait ) {
				AddTabletPortraitButtons( gw );
				b = true;
			}
            if( aul == AppGame.Layout.TabletLandscape ) {
				AddTabletLandscapeButtons( gw );
				b = true;
			}

            // Reached with b still false only when none of the five checks above matched aul.
            if( !b && aul == AppGame.Layout.TabletPortrait ) {
				AddPhonePortraitButtons( gw );
				b = true;
			}
            if( !b && aul == AppGame.Layout.TabletLandscape ) {
				AddPhoneLandscapeButtons( gw );
				b = true;
			}
			// A layout value outside the five handled above gets the desktop controls.
			if( !b) {
				AddDesktopButtons( gw );
				b = true;
			}
			return b;
		}
		/// <summary>
		/// Builds the desktop window: fixed at 0,0 with size 640 by 480, not draggable, with no
		/// title bar, hide button or extra button, then sets the collection's layout to Desktop and
		/// adds the desktop controls. Returns null only when AddWindow fails; a failed control is
		/// logged and the window is still returned.
		/// </summary>
		public Window CreateDesktopWindow( WindowGroup gePageColl ) {
			// Cleared first so MainWindow stays null if AddWindow fails below.
			MainWindow = null;
            // All five layouts pass these same window options; they differ only in the layout
            // given to the collection, the window colour and the controls added.
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0;
            options.Y = 0;
            options.Width = 640;
            options.Height = 480;
            options.DragMode = Window.DragMode.None;
            options.HasHideButton = false;
            options.HasTitleBar = false;
            options.HasExtraButton = false;
            options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "MWIN_FONT_DEFAULT";
            // The hide and extra button texts, tokens and textures stay null, matching the options
            // above that turn those buttons off.
            options.HideButtonText = null;
            options.HideButtonToken = null;
            options.ExtraButtonText = null;
            options.ExtraButtonToken = null;
            options.Title = null;
            options.TitleKey = null;
            options.HideTexture = null;
            options.ExtraTexture = null;
            // The collection is switched to Desktop before the window is added to it.
            gePageColl.SetLayout( AppGame.Layout.Desktop );
            MainWindow = gePageColl.AddWindow( "MainWin", options );
			if( MainWindow == null ) {
				Log2.Error("Could not add window" );
				return null;
			}
			// Desktop and phone windows pass 1,1,1,1 here; the tablet windows pass 0,0,0,1.
			MainWindow.SetColour( 1f, 1f, 1f, 1f );
            MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0,0);
            // A control failure is only logged; the window is kept and still returned.
            if( !AddDesktopButtons( MainWindow ) ) {
				Log2.Error("Could not add buttons to window" );
			}

			// The popup menu is set to this element after the controls are added, whether or not
			// all of them were.
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}
		/// <summary>
		/// Clears all ten control fields, returns false for a null window, then adds each control
		/// to the window's first group at a fixed place in the 640 by 480 window and styles it. A
		/// control that fails to add leaves its field null and clears b, but the remaining controls
		/// are still tried; any failure gives one error log and a false result.
		/// </summary>
		public bool AddDesktopButtons( Window gw ) {
			// Clearing first means a null window or a failed control never leaves a field pointing
			// at a control from an earlier build.
			ContinueButton = null;
			NewButton = null;
			ImportButton = null;
			LoadButton = null;
			DeviceButton = null;
			ExitButton = null;
			TitlePicture = null;
			LoadProgressLabel = null;
			AlwaysLoadLabel = null;
			LanguageFlagButton = null;
			if( gw == null ) {
				Log2.Error("No window" );
				return false;
			}
			bool b = true;
            // The four numbers are x, y, width and height: Continue spans 215 to 425, centred on
            // 320, the middle of the 640 wide window, at y 430 in the bottom row.
            ContinueButton = gw.GetFirstGroup().AddControl( "Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 215, 430, 210, 35 );
			if( ContinueButton != null ) {
				// The desktop Continue button is the only control in any layout given SetDefault.
				ContinueButton.SetDefault();
				ContinueButton.SetFont( "Main" );
				ContinueButton.SetColour( 1, 1, 1, 0.7f );
				ContinueButton.SetScale(1f, 1f);
                ContinueButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                ContinueButton.SetTextKey("Common_ButtonContinue");
			}
			else {
				b = false;
			}
            // Left column: Import at y 340, Load at 385 and New at 430, each 35 high with 10
            // between them; New ends at 465, 15 above the bottom edge at 480.
            NewButton = gw.GetFirstGroup().AddControl( "New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Player", 15, 430, 120, 35 );
			if( NewButton != null ) {
				NewButton.SetFont( "Main" );
				NewButton.SetColour( 1, 1, 1, 0.7f );
				NewButton.SetScale(1f, 1f);
                NewButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                NewButton.SetTextKey("Users_New");
			}
			else {
				b = false;
			}
			// The desktop and tablet layouts use the text key "Users_ImportPlayer"; the phone
			// layouts use "Users_Import" with shorter default text.
			ImportButton = gw.GetFirstGroup().AddControl( "Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import Player", 15, 340, 120, 35 );
			if( ImportButton != null ) {
				ImportButton.SetFont( "Main" );
				ImportButton.SetColour( 1, 1, 1, 0.7f );
				ImportButton.SetScale(1f, 1f);
                ImportButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                ImportButton.SetTextKey("Users_ImportPlayer");
			}
			else {
				b = false;
			}
			// The control is named "Manage" while its field, default text and text key refer to
			// loading.
			LoadButton = gw.GetFirstGroup().AddControl( "Manage", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Player", 15, 385, 120, 35 );
			if( LoadButton != null ) {
				LoadButton.SetFont( "Main" );
				LoadButton.SetColour( 1, 1, 1, 0.7f );
				LoadButton.SetScale(1f, 1f);
                LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                LoadButton.SetTextKey("Users_Load");
			}
			else {
				b = false;
			}
			// Device and Exit form the right column at x 505; 505 plus 120 ends at 625, mirroring
			// the 15 margin of the left column at x 15.
			DeviceButton = gw.GetFirstGroup().AddControl( "Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 505, 385, 120, 35 );
			if( DeviceButton != null ) {
				DeviceButton.SetFont( "Main" );
				DeviceButton.SetColour( 1, 1, 1, 0.7f );
				DeviceButton.SetScale(1f, 1f);
                DeviceButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                DeviceButton.SetTextKey("Users_Device");
			}
			else {
				b = false;
			}
			// Exit is shown only in the desktop layout; every other layout hides it right after
			// creating it.
			ExitButton = gw.GetFirstGroup().AddControl( "Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit Game", 505, 430, 120, 35 );
			if( ExitButton != null ) {
				ExitButton.SetFont( "Main" );
				ExitButton.SetColour( 1, 1, 1, 0.7f );
				ExitButton.SetScale(1f, 1f);
                ExitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                ExitButton.SetTextKey("Users_Exit");
			}
			else {
				b = false;
			}
			// The title spans 170 to 470, centred on 320, with empty text, a colour of 0,0,0,0.7
			// and a scale of 0.7 on its first axis.
			TitlePicture = gw.GetFirstGroup().AddControl( "TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 170, 10, 300, 90 );
			if( TitlePicture != null ) {
				TitlePicture.SetFont( "Main" );
				TitlePicture.SetColour( 0, 0, 0, 0.7f );
				TitlePicture.SetScale(0.7f, 1f);
                TitlePicture.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
			else {
				b = false;
			}
			// The loading label spans 375 to 450 at y 445, between Continue's right edge at 425
			// and the right column at 505; it uses the "Black" texture name in every layout.
			LoadProgressLabel = gw.GetFirstGroup().AddControl( "LoadProgress", Control.ControlKind.Text2, "Black", "Loading...", 375, 445, 75, 30 );
			if( LoadProgressLabel != null ) {
				LoadProgressLabel.SetFont( "Main" );
				LoadProgressLabel.SetColour( 1, 1, 1, 0.7f );
				LoadProgressLabel.SetScale(1f, 1f);
                LoadProgressLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                LoadProgressLabel.SetTextKey("Common_Loading");
			}
			else {
				b = false;
			}
			// The checkbox spans 215 to 425, the same span as Continue, and sits at y 410 so its
			// 15 high box ends at 425, just above Continue at 430.
			AlwaysLoadLabel = gw.GetFirstGroup().AddControl( "AlwaysLoad", Control.ControlKind.CheckBox, "MWIN_TEXBUT_NONE", "Always load this player:", 215, 410, 210, 15 );
			if( AlwaysLoadLabel != null ) {
				AlwaysLoadLabel.SetFont( "Main" );
				AlwaysLoadLabel.SetColour( 1, 1, 1, 0.7f );
                AlwaysLoadLabel.SetScale(0.9f, 0.9f);
                AlwaysLoadLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				AlwaysLoadLabel.SetTextKey("Users_AlwaysLoad");
                // The same text colour values are used for this checkbox in all five layouts.
                AlwaysLoadLabel.SetTextColour(1, 1, 1, 0.8981103f);
			}
			else {
				b = false;
			}
			// The language flag spans 595 to 635 at y 5, leaving 5 to the right and top edges; it
			// is right aligned while the other buttons are centred.
			LanguageFlagButton = gw.GetFirstGroup().AddControl( "LangFlag", Control.ControlKind.Button, "Main", "", 595, 5, 40, 35 );
			if( LanguageFlagButton != null ) {
				LanguageFlagButton.SetFont( "Main" );
                LanguageFlagButton.SetColour(1f, 1f, 1f, 0.7f);
                LanguageFlagButton.SetScale(1f, 1f);
                LanguageFlagButton.SetAlignment( TextRenderer.HorizontalAlignment.Right );
			}
			else {
				b = false;
			}
            // One error line is logged however many controls failed.
            if( !b ) {
				Log2.Error("Could not add button(s) to window" );
				return false;
			}
			return true;
		}

        /// <summary>
        /// Same window options and steps as the desktop window, but the collection is switched to
        /// PhonePortrait and the phone portrait controls are added.
        /// </summary>
        public Window CreatePhonePortraitWindow( WindowGroup geMainMenuPageColl ) {
            this.MainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0;
            options.Y = 0;
            options.Width = 640;
            options.Height = 480;
            options.DragMode = Window.DragMode.None;
            options.HasHideButton = false;
            options.HasTitleBar = false;
            options.HasExtraButton = false;
            options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "MWIN_FONT_DEFAULT";
            options.HideButtonText = null;
            options.HideButtonToken = null;
            options.ExtraButtonText = null;
            options.ExtraButtonToken = null;
            options.Title = null;
            options.TitleKey = null;
            options.HideTexture = null;
            options.ExtraTexture = null;
            geMainMenuPageColl.SetLayout( AppGame.Layout.PhonePortrait );
            this.MainWindow = geMainMenuPageColl.AddWindow( "MainWin", options );
            if(this.MainWindow == null) {
                Log2.Error("Could not add window" );
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale( 1, 1 );
			this.MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
            this.MainWindow.SetScrollRange(0, 0);
            // As with the desktop window, a control failure is only logged and the window is still
            // returned.
            if(!this.AddPhonePortraitButtons(this.MainWindow)) {
                Log2.Error("Could not add buttons to window" );
            }
            this.MainWindow.SetPopupMenu( this );
            return this.MainWindow;
        }
        /// <summary>
        /// Same ten controls and failure handling as AddDesktopButtons, arranged in two wide rows
        /// with 45 high buttons; auto fit is set on every button except Exit, and Exit is created
        /// but hidden.
        /// </summary>
        public bool AddPhonePortraitButtons( Window gw ) {
            this.ContinueButton = null;
            this.NewButton = null;
            this.ImportButton = null;
            this.LoadButton = null;
            this.DeviceButton = null;
            this.ExitButton = null;
            this.TitlePicture = null;
            this.LoadProgressLabel = null;
            this.AlwaysLoadLabel = null;
            this.LanguageFlagButton = null;
            if(gw == null) {
                Log2.Error("No window" );
                return false;
            }
            bool flag = true;
            // Middle row at y 380: Import 20 to 140, Continue 190 to 450 (centred on 320) and
            // Device 470 to 620, leaving 20 to each side edge.
            this.ContinueButton = gw.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 190, 380,260,45);
            if(this.ContinueButton != null) {
                this.ContinueButton.SetAutoFit(true);
                this.ContinueButton.SetFont("Main");
                this.ContinueButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ContinueButton.SetScale(1f, 1f);
                this.ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ContinueButton.SetTextKey("Common_ButtonContinue");
            }
            else {
                flag = false;
            }
            // Bottom row at y 430 holds two 280 wide buttons, New 20 to 300 and Load 340 to 620,
            // symmetric about 320 with 40 between them; the row ends at 475.
            this.NewButton = gw.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Player", 20, 430, 280,45);
            if(this.NewButton != null) {
                this.NewButton.SetAutoFit(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.7f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_New");
            }
            else {
                flag = false;
            }
            this.ImportButton = gw.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 20, 380,120,45);
            if(this.ImportButton != null) {
                this.ImportButton.SetAutoFit(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            }
            else {
                flag = false;
            }
            this.LoadButton = gw.GetFirstGroup().AddControl("Manage", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Player", 340, 430, 280,45);
            if(this.LoadButton != null) {
                this.LoadButton.SetAutoFit(true);
                this.LoadButton.SetFont("Main");
                this.LoadButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LoadButton.SetScale(1f, 1f);
                this.LoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.LoadButton.SetTextKey("Users_Load");
            }
            else {
                flag = false;
            }
            this.DeviceButton = gw.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 470, 380, 150,45);
            if(this.DeviceButton != null) {
                this.DeviceButton.SetAutoFit(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            }
            else {
                flag = false;
            }
            // Exit is placed at the top left and hidden at once, so its field is non-null but the
            // button is not shown in this layout.
            this.ExitButton = gw.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit Game", 15, 35,120,35);
            if(this.ExitButton != null) {
                this.ExitButton.SetFont("Main");
                this.ExitButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ExitButton.SetScale(1f, 1f);
                this.ExitButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ExitButton.SetTextKey("Users_Exit");
                this.ExitButton.Hide();
            }
            else {
                flag = false;
            }
            // The title spans 10 to 630, almost the full width, with the same colour and scale as
            // the desktop title.
            this.TitlePicture = gw.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 10, 10,620,90);
            if(this.TitlePicture != null) {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.7f);
                this.TitlePicture.SetScale(0.7f, 1f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                flag = false;
            }
            // The loading label spans 197.5 to 442.5, centred on 320, at y 305 above the checkbox.
            this.LoadProgressLabel = gw.GetFirstGroup().AddControl("LoadProgress", Control.ControlKind.Text2, "Black", "Loading...", 197.5f, 305, 245,35);
            if(this.LoadProgressLabel != null) {
                this.LoadProgressLabel.SetFont("Main");
                this.LoadProgressLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.LoadProgressLabel.SetScale(1f, 1f);
                this.LoadProgressLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.LoadProgressLabel.SetTextKey("Common_Loading");
            }
            else {
                flag = false;
            }
            // The checkbox spans 62.5 to 577.5, centred on 320; its y 353 plus 26 ends at 379,
            // just above the middle row at 380.
            this.AlwaysLoadLabel = gw.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "MWIN_TEXBUT_NONE", "Always load this player:", 62.5F, 353, 515,26);
            if(this.AlwaysLoadLabel != null) {
                this.AlwaysLoadLabel.SetFont("Main");
                this.AlwaysLoadLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.AlwaysLoadLabel.SetScale(0.9f, 0.9f);
                this.AlwaysLoadLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadLabel.SetTextKey("Users_AlwaysLoad");
                this.AlwaysLoadLabel.SetTextColour(1, 1, 1, 0.8981103f);
            }
            else {
                flag = false;
            }
            // The language flag spans 540 to 630, 10 from the right edge, and is the only phone
            // portrait control reaching y 5.
            this.LanguageFlagButton = gw.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 540, 5, 90,45);
            if(this.LanguageFlagButton != null) {
                this.LanguageFlagButton.SetAutoFit(true);
                this.LanguageFlagButton.SetFont("Main");
                this.LanguageFlagButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LanguageFlagButton.SetScale(1f, 1f);
                this.LanguageFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            }
            else {
                flag = false;
            }
    // Any failed control gives one error line and a false result, after all controls have been
    // tried.
    if(!flag)
    {
		Log2.Error("Could not add button(s) to window" );
		return false;
    }
            return true;
        }

        /// <summary>
        /// Same window options and steps as the desktop window, but the collection is switched to
        /// PhoneLandscape and the phone landscape controls are added.
        /// </summary>
        public Window CreatePhoneLandscapeWindow( WindowGroup geMainMenuPageColl ) {
            this.MainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0;
            options.Y = 0;
            options.Width = 640;
            options.Height = 480;
            options.DragMode = Window.DragMode.None;
            options.HasHideButton = false;
            options.HasTitleBar = false;
            options.HasExtraButton = false;
            options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "MWIN_FONT_DEFAULT";
            options.HideButtonText = null;
            options.HideButtonToken = null;
            options.ExtraButtonText = null;
            options.ExtraButtonToken = null;
            options.Title = null;
            options.TitleKey = null;
            options.HideTexture = null;
            options.ExtraTexture = null;
            geMainMenuPageColl.SetLayout( AppGame.Layout.PhoneLandscape );
            this.MainWindow = geMainMenuPageColl.AddWindow( "MainWin", options );
            if(this.MainWindow == null) {
                Log2.Error("Could not add window" );
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale( 1, 1 );
            this.MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
            this.MainWindow.SetScrollRange(0, 0);
            // A control failure is only logged; the window is still returned with its popup menu
            // set.
            if(!this.AddPhoneLandscapeButtons(this.MainWindow)) {
                Log2.Error("Could not add buttons to window" );
            }
            this.MainWindow.SetPopupMenu( this );
            return this.MainWindow;
        }
        /// <summary>
        /// Same ten controls and failure handling as the phone portrait set, with 50 high buttons
        /// and both rows moved up; auto fit is set on every button except Exit, and Exit is hidden.
        /// </summary>
        public bool AddPhoneLandscapeButtons( Window gw ) {
            this.ContinueButton = null;
            this.NewButton = null;
            this.ImportButton = null;
            this.LoadButton = null;
            this.DeviceButton = null;
            this.ExitButton = null;
            this.TitlePicture = null;
            this.LoadProgressLabel = null;
            this.AlwaysLoadLabel = null;
            this.LanguageFlagButton = null;
            if(gw == null) {
                Log2.Error("No window" );
                return false;
            }
            bool flag = true;
            // Middle row at y 355: Import 20 to 165, Continue 197.5 to 442.5 (centred on 320) and
            // Device 490 to 620.
            this.ContinueButton = gw.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 197.5f, 355, 245,50);
            if(this.ContinueButton != null) {
                this.ContinueButton.SetAutoFit(true);
                this.ContinueButton.SetFont("Main");
                this.ContinueButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ContinueButton.SetScale(1f, 1f);
                this.ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ContinueButton.SetTextKey("Common_ButtonContinue");
            }
            else {
                flag = false;
            }
            // Bottom row at y 420 ends at 470: New 20 to 300 and Load 340 to 620, symmetric about
            // 320.
            this.NewButton = gw.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Player", 20, 420, 280,50);
            if(this.NewButton != null) {
                this.NewButton.SetAutoFit(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.7f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_New");
            }
            else {
                flag = false;
            }
            this.ImportButton = gw.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 20, 355, 145,50);
            if(this.ImportButton != null) {
                this.ImportButton.SetAutoFit(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            }
            else {
                flag = false;
            }
            this.LoadButton = gw.GetFirstGroup().AddControl("Manage", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Player", 340, 420, 280,50);
            if(this.LoadButton != null) {
                this.LoadButton.SetAutoFit(true);
                this.LoadButton.SetFont("Main");
                this.LoadButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LoadButton.SetScale(1f, 1f);
                this.LoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.LoadButton.SetTextKey("Users_Load");
            }
            else {
                flag = false;
            }
            this.DeviceButton = gw.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 490, 355, 130,50);
            if(this.DeviceButton != null) {
                this.DeviceButton.SetAutoFit(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            }
            else {
                flag = false;
            }
            // Exit is placed at the top left and hidden at once, as in the phone portrait layout.
            this.ExitButton = gw.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit Game", 40, 35, 120,35);
            if(this.ExitButton != null) {
                this.ExitButton.SetFont("Main");
                this.ExitButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ExitButton.SetScale(1f, 1f);
                this.ExitButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ExitButton.SetTextKey("Users_Exit");
                this.ExitButton.Hide();
            }
            else {
                flag = false;
            }
            // The title spans 120 to 520, centred on 320, starting at the top edge.
            this.TitlePicture = gw.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 120, 0, 400,90);
            if(this.TitlePicture != null) {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.7f);
                this.TitlePicture.SetScale(0.7f, 1f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                flag = false;
            }
            // The loading label spans 240 to 400, centred on 320, at y 230 with a height of 52.
            this.LoadProgressLabel = gw.GetFirstGroup().AddControl("LoadProgress", Control.ControlKind.Text2, "Black", "Loading...", 240, 230, 160,52);
            if(this.LoadProgressLabel != null) {
                this.LoadProgressLabel.SetFont("Main");
                this.LoadProgressLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.LoadProgressLabel.SetScale(1f, 1f);
                this.LoadProgressLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.LoadProgressLabel.SetTextKey("Common_Loading");
            }
            else {
                flag = false;
            }
            // The checkbox spans 147.5 to 492.5, centred on 320; 312 plus 29 ends at 341, above
            // the middle row at 355.
            this.AlwaysLoadLabel = gw.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "MWIN_TEXBUT_NONE", "Always load this player:", 147.5f, 312, 345,29);
            if(this.AlwaysLoadLabel != null) {
                this.AlwaysLoadLabel.SetFont("Main");
                this.AlwaysLoadLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.AlwaysLoadLabel.SetScale(0.9f, 0.9f);
                this.AlwaysLoadLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadLabel.SetTextKey("Users_AlwaysLoad");
                this.AlwaysLoadLabel.SetTextColour(1, 1, 1, 0.8981103f);
            }
            else {
                flag = false;
            }
            // The language flag is a 50 square from 585 to 635, 5 from the right edge.
            this.LanguageFlagButton = gw.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 585, 5, 50,50);
            if(this.LanguageFlagButton != null) {
                this.LanguageFlagButton.SetAutoFit(true);
                this.LanguageFlagButton.SetFont("Main");
                this.LanguageFlagButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LanguageFlagButton.SetScale(1f, 1f);
                this.LanguageFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            }
            else {
                flag = false;
            }
            if (!flag)
            {
                Log2.Error("Could not add button(s) to window" );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same window options and steps as the desktop window, but the collection is switched to
        /// TabletPortrait, the window colour is 0,0,0,1 and the tablet portrait controls are added.
        /// </summary>
        public Window CreateTabletPortraitWindow( WindowGroup geMainMenuPageColl ) {
			this.MainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0;
            options.Y = 0;
            options.Width = 640;
            options.Height = 480;
            options.DragMode = Window.DragMode.None;
            options.HasHideButton = false;
            options.HasTitleBar = false;
            options.HasExtraButton = false;
            options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "MWIN_FONT_DEFAULT";
            options.HideButtonText = null;
            options.HideButtonToken = null;
            options.ExtraButtonText = null;
            options.ExtraButtonToken = null;
            options.Title = null;
            options.TitleKey = null;
            options.HideTexture = null;
            options.ExtraTexture = null;
            geMainMenuPageColl.SetLayout( AppGame.Layout.TabletPortrait );
			this.MainWindow = geMainMenuPageColl.AddWindow("MainWin", options );
			if(this.MainWindow == null) {
				Log2.Error("Could not add window" );
                return null;
			}
			this.MainWindow.SetColour(0,0,0,1f);
            this.MainWindow.SetScale( 1, 1 );
			this.MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			this.MainWindow.SetScrollRange(0, 0);
			if(!this.AddTabletPortraitButtons(this.MainWindow)) {
				Log2.Error("Could not add buttons to window" );
			}
			this.MainWindow.SetPopupMenu( this );
			return this.MainWindow;
		}
		/// <summary>
		/// Same ten controls and failure handling as AddDesktopButtons, in the desktop arrangement
		/// with 30 high, 140 wide buttons; Exit is hidden and the language flag is set pressed.
		/// </summary>
		public bool AddTabletPortraitButtons( Window gw ) {
			this.ContinueButton = null;
			this.NewButton = null;
			this.ImportButton = null;
			this.LoadButton = null;
			this.DeviceButton = null;
			this.ExitButton = null;
			this.TitlePicture = null;
			this.LoadProgressLabel = null;
			this.AlwaysLoadLabel = null;
			this.LanguageFlagButton = null;
            if(gw == null) {
				Log2.Error("No window" );
                return false;
			}
			bool flag = true;
			// Continue spans 195 to 445, centred on 320, at y 430 in the bottom row.
			this.ContinueButton = gw.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 195, 430, 250,30);
			if(this.ContinueButton != null) {
				this.ContinueButton.SetAutoFit(true);
				this.ContinueButton.SetFont("Main");
				this.ContinueButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ContinueButton.SetScale(1f, 1f);
                this.ContinueButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.ContinueButton.SetTextKey("Common_ButtonContinue");
			}
            else {
				flag = false;
            }
			// Left column: Import at y 340, Load at 385 and New at 430, each 30 high with 15
			// between them.
			this.NewButton = gw.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Player", 15, 430, 140,30);
			if(this.NewButton != null) {
				this.NewButton.SetAutoFit(true);
				this.NewButton.SetFont("Main");
				this.NewButton.SetColour(1f, 1f, 1f, 0.7f);
				this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.NewButton.SetTextKey("Users_New");
			}
            else {
				flag = false;
            }
			this.ImportButton = gw.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import Player", 15, 340, 140,30);
			if(this.ImportButton != null) {
				this.ImportButton.SetAutoFit(true);
				this.ImportButton.SetFont("Main");
				this.ImportButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.ImportButton.SetTextKey("Users_ImportPlayer");
			}
            else {
				flag = false;
            }
			this.LoadButton = gw.GetFirstGroup().AddControl("Manage", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Player", 15, 385, 140,30);
			if(this.LoadButton != null) {
				this.LoadButton.SetAutoFit(true);
				this.LoadButton.SetFont("Main");
				this.LoadButton.SetColour(1f, 1f, 1f, 0.7f);
				this.LoadButton.SetScale(1f, 1f);
                this.LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.LoadButton.SetTextKey("Users_Load");
			}
            else {
				flag = false;
            }
			// Device spans 485 to 625 in the bottom right corner; with Exit hidden it is the only
			// right column button here.
			this.DeviceButton = gw.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 485, 430, 140,30);
			if(this.DeviceButton != null) {
				this.DeviceButton.SetAutoFit(true);
				this.DeviceButton.SetFont("Main");
				this.DeviceButton.SetColour(1f, 1f, 1f, 0.7f);
				this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.DeviceButton.SetTextKey("Users_Device");
			}
            else {
				flag = false;
            }
			// Unlike the other layouts, Exit gets no text key and no auto fit here; it is hidden
			// at once.
			this.ExitButton = gw.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit Game", 35, 20, 140,35);
			if(this.ExitButton != null) {
				this.ExitButton.SetFont("Main");
				this.ExitButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ExitButton.SetScale(1f, 1f);
                this.ExitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                this.ExitButton.Hide();
            }
            else {
				flag = false;
            }
			// Both tablet titles use colour 1,1,1,1 and scale 1,1, where desktop and phone titles
			// use 0,0,0,0.7 and 0.7,1; this one spans 120 to 520.
			this.TitlePicture = gw.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 120, 10, 400,90);
			if(this.TitlePicture != null) {
				this.TitlePicture.SetFont("Main");
				this.TitlePicture.SetColour(1f, 1f, 1f, 1f);
				this.TitlePicture.SetScale(1f, 1f);
                this.TitlePicture.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
            else {
				flag = false;
            }
			// The loading label spans 222.5 to 417.5, centred on 320; this is the only layout that
			// sets auto fit on it.
			this.LoadProgressLabel = gw.GetFirstGroup().AddControl("LoadProgress", Control.ControlKind.Text2, "Black", "Loading...", 222.5f, 350, 195,30);
			if(this.LoadProgressLabel != null) {
				this.LoadProgressLabel.SetAutoFit(true);
				this.LoadProgressLabel.SetFont("Main");
				this.LoadProgressLabel.SetColour(1f, 1f, 1f, 0.7f);
				this.LoadProgressLabel.SetScale(1f, 1f);
                this.LoadProgressLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.LoadProgressLabel.SetTextKey("Common_Loading");
			}
            else {
				flag = false;
            }
			// The checkbox spans 200 to 440, centred on 320; y 410 plus 20 ends at 430, right
			// where Continue starts.
			this.AlwaysLoadLabel = gw.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "MWIN_TEXBUT_NONE", "Always load this player:", 200, 410, 240,20);
			if(this.AlwaysLoadLabel != null) {
				this.AlwaysLoadLabel.SetFont("Main");
				this.AlwaysLoadLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.AlwaysLoadLabel.SetScale(0.9f, 0.9f);
                this.AlwaysLoadLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.AlwaysLoadLabel.SetTextKey("Users_AlwaysLoad");
                this.AlwaysLoadLabel.SetTextColour(1, 1, 1, 0.8981103f);
			}
            else {
				flag = false;
            }
			// The language flag spans 575 to 635; SetPressed(true) is called on it in this layout
			// only.
			this.LanguageFlagButton = gw.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 575, 5, 60,30);
			if(this.LanguageFlagButton != null) {
				this.LanguageFlagButton.SetPressed(true);
				this.LanguageFlagButton.SetAutoFit(true);
				this.LanguageFlagButton.SetFont("Main");
                this.LanguageFlagButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LanguageFlagButton.SetScale(1f, 1f);
                this.LanguageFlagButton.SetAlignment( TextRenderer.HorizontalAlignment.Right );
			}
            else {
				flag = false;
            }
            if (!flag)
            {
		        Log2.Error("Could not add button(s) to window" );
		        return false;
            }
            return true;
		}

        /// <summary>
        /// Same window options and steps as the tablet portrait window, including the 0,0,0,1
        /// window colour, but the collection is switched to TabletLandscape.
        /// </summary>
        public Window CreateTabletLandscapeWindow( WindowGroup geMainMenuPageColl ) {
			this.MainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0;
            options.Y = 0;
            options.Width = 640;
            options.Height = 480;
            options.DragMode = Window.DragMode.None;
            options.HasHideButton = false;
            options.HasTitleBar = false;
            options.HasExtraButton = false;
            options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "MWIN_FONT_DEFAULT";
            options.HideButtonText = null;
            options.HideButtonToken = null;
            options.ExtraButtonText = null;
            options.ExtraButtonToken = null;
            options.Title = null;
            options.TitleKey = null;
            options.HideTexture = null;
            options.ExtraTexture = null;
            geMainMenuPageColl.SetLayout( AppGame.Layout.TabletLandscape );
			this.MainWindow = geMainMenuPageColl.AddWindow("MainWin", options );
			if(this.MainWindow == null) {
				Log2.Error("Could not add window" );
                return null;
			}
			this.MainWindow.SetColour(0,0,0,1f);
            this.MainWindow.SetScale( 1, 1 );
			this.MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			this.MainWindow.SetScrollRange(0, 0);
			// A control failure is only logged; the window is still returned with its popup menu
			// set.
			if(!this.AddTabletLandscapeButtons(this.MainWindow)) {
				Log2.Error("Could not add buttons to window" );
			}
			this.MainWindow.SetPopupMenu( this );
			return this.MainWindow;
		}
		/// <summary>
		/// Same ten controls and failure handling as AddDesktopButtons, with 35 high, 130 wide
		/// buttons and Import moved to the right column; auto fit is set on every button, including
		/// Exit, which is hidden.
		/// </summary>
		public bool AddTabletLandscapeButtons( Window gw ) {
			this.ContinueButton = null;
			this.NewButton = null;
			this.ImportButton = null;
			this.LoadButton = null;
			this.DeviceButton = null;
			this.ExitButton = null;
			this.TitlePicture = null;
			this.LoadProgressLabel = null;
			this.AlwaysLoadLabel = null;
			this.LanguageFlagButton = null;
            if(gw == null) {
				Log2.Error("No window" );
                return false;
			}
			bool flag = true;
			// Continue spans 195 to 445, centred on 320, at y 430.
			this.ContinueButton = gw.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 195,430,250,35);
			if(this.ContinueButton != null) {
				this.ContinueButton.SetAutoFit(true);
				this.ContinueButton.SetFont("Main");
				this.ContinueButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ContinueButton.SetScale(1f, 1f);
                this.ContinueButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.ContinueButton.SetTextKey("Common_ButtonContinue");
			}
            else {
				flag = false;
            }
			// Left column holds only Load at y 385 and New at 430, each spanning 15 to 145.
			this.NewButton = gw.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Player", 15, 430, 130,35);
			if(this.NewButton != null) {
				this.NewButton.SetAutoFit(true);
				this.NewButton.SetFont("Main");
				this.NewButton.SetColour(1f, 1f, 1f, 0.7f);
				this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.NewButton.SetTextKey("Users_New");
			}
            else {
				flag = false;
            }
			// Import spans 495 to 625 at y 385, above Device at 430 in the right column.
			this.ImportButton = gw.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import Player", 495, 385, 130,35);
			if(this.ImportButton != null) {
				this.ImportButton.SetAutoFit(true);
				this.ImportButton.SetFont("Main");
				this.ImportButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.ImportButton.SetTextKey("Users_ImportPlayer");
			}
            else {
				flag = false;
            }
			this.LoadButton = gw.GetFirstGroup().AddControl("Manage", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Player", 15, 385, 130,35);
			if(this.LoadButton != null) {
				this.LoadButton.SetAutoFit(true);
				this.LoadButton.SetFont("Main");
				this.LoadButton.SetColour(1f, 1f, 1f, 0.7f);
				this.LoadButton.SetScale(1f, 1f);
                this.LoadButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.LoadButton.SetTextKey("Users_Load");
			}
            else {
				flag = false;
            }
			this.DeviceButton = gw.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 495, 430, 130,35);
			if(this.DeviceButton != null) {
				this.DeviceButton.SetAutoFit(true);
				this.DeviceButton.SetFont("Main");
				this.DeviceButton.SetColour(1f, 1f, 1f, 0.7f);
				this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.DeviceButton.SetTextKey("Users_Device");
			}
            else {
				flag = false;
            }
			// Exit is placed at the top left and hidden at once.
			this.ExitButton = gw.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit Game", 25, 35, 130,35);
			if(this.ExitButton != null) {
				this.ExitButton.SetAutoFit(true);
				this.ExitButton.SetFont("Main");
				this.ExitButton.SetColour(1f, 1f, 1f, 0.7f);
				this.ExitButton.SetScale(1f, 1f);
                this.ExitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
                this.ExitButton.Hide();
            }
            else {
				flag = false;
            }
			// The title spans 150 to 490, centred on 320, with the tablet colour and scale.
			this.TitlePicture = gw.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 150, 10, 340,90);
			if(this.TitlePicture != null) {
				this.TitlePicture.SetFont("Main");
				this.TitlePicture.SetColour(1f, 1f, 1f, 1f);
				this.TitlePicture.SetScale(1f, 1f);
                this.TitlePicture.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			}
            else {
				flag = false;
            }
			// The loading label spans 235 to 380 at y 295, 30 high.
			this.LoadProgressLabel = gw.GetFirstGroup().AddControl("LoadProgress", Control.ControlKind.Text2, "Black", "Loading...", 235,295,145,30);
			if(this.LoadProgressLabel != null) {
				this.LoadProgressLabel.SetFont("Main");
				this.LoadProgressLabel.SetColour(1f, 1f, 1f, 0.7f);
				this.LoadProgressLabel.SetScale(1f, 1f);
                this.LoadProgressLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.LoadProgressLabel.SetTextKey("Common_Loading");
			}
            else {
				flag = false;
            }
			// The checkbox spans 195 to 445, the same span as Continue; y 405 plus 20 ends at 425,
			// 5 above Continue.
			this.AlwaysLoadLabel = gw.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "MWIN_TEXBUT_NONE", "Always load this player:", 195, 405, 250,20);
			if(this.AlwaysLoadLabel != null) {
				this.AlwaysLoadLabel.SetFont("Main");
				this.AlwaysLoadLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.AlwaysLoadLabel.SetScale(0.9f, 0.9f);
                this.AlwaysLoadLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				this.AlwaysLoadLabel.SetTextKey("Users_AlwaysLoad");
                this.AlwaysLoadLabel.SetTextColour(1, 1, 1, 0.8981103f);
			}
            else {
				flag = false;
            }
			// The language flag spans 595 to 635 at y 5, the same place as in the desktop layout.
			this.LanguageFlagButton = gw.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 595, 5, 40,35);
			if(this.LanguageFlagButton != null) {
				this.LanguageFlagButton.SetAutoFit(true);
				this.LanguageFlagButton.SetFont("Main");
                this.LanguageFlagButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LanguageFlagButton.SetScale(1f, 1f);
                this.LanguageFlagButton.SetAlignment( TextRenderer.HorizontalAlignment.Right );
			}
            else {
				flag = false;
            }
            if (!flag)
            {
		        Log2.Error("Could not add button(s) to window" );
		        return false;
            }
            return true;
		}

        /// <summary>
        /// Nulls the collection, the window and all ten control fields, twelve fields in all;
        /// ScreenLayouts is not touched here, as the constructors null it themselves before calling
        /// this.
        /// </summary>
        public override void Initialize() {
			UsersCollection = null;
			MainWindow = null;
			ContinueButton = null;
			NewButton = null;
			ImportButton = null;
			LoadButton = null;
			DeviceButton = null;
			ExitButton = null;
			TitlePicture = null;
			LoadProgressLabel = null;
			AlwaysLoadLabel = null;
			LanguageFlagButton = null;
		}

	}

}
