/*
 * Builds and holds the player screen's interface: one fixed 640 by 480 window named 'MainWin'
 * inside a collection named 'Player'. The window has a title strip, a large view area, a transport
 * row with play, restart, speed and loop controls, and a second row of seek and text buttons. Bind
 * passes the window manager to CreatePlayerPage, which adds the collection to a desktop, reads the
 * manager's current layout and runs the matching Build*Window method, falling back to the Desktop
 * builder. Each Build*Window creates the window and calls its Add*Controls partner, which rebuilds
 * the control fields for that layout; ApplyLayout runs only that second step on a window that
 * already exists. The constructors and SetController keep Screen and Theme in step with the
 * attached controller, while the event hooks do nothing or return false.
 */
using Core;
using App;

namespace App.Friends
{
	/// <summary>
	/// All of the state here is the references below: the page, its single window, the controls of
	/// whichever layout was built last, and Theme. The methods only create or clear those
	/// references and attach the controller; no playback state is kept in this class.
	/// </summary>
	public class PlayerScreen : ScreenElement
	{
		//_____ I N S T A N C E   V A R S ___________________________________
		
		public AppGame Theme;
		
		/// <summary>
		/// Set only at the end of a CreatePlayerPage call that created the collection. It is
		/// cleared at the start of each call, so a call that fails early leaves it null rather than
		/// pointing at an older page.
		/// </summary>
		public WindowGroup PlayerPage; // Collection to store all objects in.
		/// <summary>
		/// Every Build*Window call clears this field and then reassigns it, so it always refers to
		/// the window from the most recent build, or is null if that AddWindow call failed.
		/// </summary>
		public Window MainWindow; // The one and only window.
		
		/// <summary>
		/// Each control field holds the control from the Add*Controls method that ran last. The cut
		/// buttons are built only by the Desktop layout, and TitleFrame only by the phone portrait
		/// layout. Initialize sets every one of these fields to null.
		/// </summary>
		public Control ViewArea;
		public Control ControlsBackground;
		public Control TitleLabel;
		public Control PlayButton;
		public Control SpeedLabel;
		public Control SlowerButton;
		public Control FasterButton;
		public Control RestartButton;
		public Control DoneButton;
		public Control LoopButton;
		public Control Controls2Background;
		public Control CurrentAnimNumberLabel;
		public Control RewindFastButton;
		public Control RewindButton;
		public Control ForwardButton;
		public Control ForwardFastButton;
		public Control AddTextButton;
		/// <summary>
		/// CutStartButton, CutButton and CutEndButton are created only by AddDesktopControls, which
		/// places them at x 505, 565 and 535 on the second row. No other layout assigns them.
		/// </summary>
		public Control CutStartButton;
		public Control CutButton;
		public Control ForwardVeryFastButton;

		public Control DeleteTextButton;
		public Control CutEndButton;
		public Control RewindVeryFastButton;
		/// <summary>
		/// TitleFrame is the full-width heading strip built only by the phone portrait layout. It
		/// sits behind a TitleLabel that is narrower there, spanning x 105..535.
		/// </summary>
		public Control TitleFrame;

		
		//_____ C O N S T R U C T / D E S T R U C T ____________________________
		
		public PlayerScreen( MessageWindowManager screen, ScreenHost controller ) : base( screen, controller )
		{
			// Theme is cleared first, so it stays null when neither a controller nor a screen is
			// available below.
			Theme = null;
			
			// Initialize runs after the base constructor and before any controller is attached. It
			// nulls the page, the window and every control field, so the object starts with no UI
			// references.
			Initialize( );
			
			// A null controller is accepted here. SetController would assert that it is non-null
			// and then read its screen, so that call is skipped, and the element stays detached
			// until SetController or TryAttach is called.
			if( controller != null )
				SetController( controller );
				
            // Theme is taken from Screen.Host whenever Screen is non-null, which covers
            // construction without a controller. When SetController has just run, this assigns the
            // same Host again.
            if( Screen != null )
				Theme = Screen.Host;
		}
		
		/// <summary>
		/// Follows the same order as the other constructor: clear Theme, Initialize, attach the
		/// controller if one is given, then read Theme. The difference is that the base receives
		/// only the controller, with no window manager.
		/// </summary>
		public PlayerScreen( ScreenHost controller ) : base( controller )
		{
			Theme = null;
			
			Initialize( );
			
			if( controller != null )
				SetController( controller );
				
            if( Screen != null )
				Theme = Screen.Host;
		}

		// Attach to a controller.
		public void SetController( ScreenHost controller )
		{
			// Precondition: the controller and its screen must both be non-null, because the lines
			// below call GetScreen and then read Screen.Host. The assert message is empty.
			Log2.Assert( controller != null && controller.GetScreen( ) != null, "" );
				
			// The base records the controller before Screen and Theme are refreshed. As a result,
			// both fields follow the controller passed in the latest call.
			base.SetController( controller );
			
			// Screen is replaced with this controller's screen, and Theme is copied from that
			// screen's Host. Calling SetController again with a different controller moves both
			// fields to it.
			Screen = controller.GetScreen( );
			Theme = Screen.Host;
		}
		
		// Attach to a controller and enter the given screen.
		public bool TryAttach( ScreenHost controller, ScreenId screenId )
		{
			// SetController repeats this check and also needs the controller's screen to be
			// non-null, so a controller without a screen fails there.
			Log2.Assert( controller != null, "" );
			
			// The controller is attached before TryEnter so that Screen and Theme are already set
			// when the controller receives this element.
			SetController( controller );

			
			// The return value is exactly the controller's answer to entering screenId with this
			// element. This method adds no failure handling or rollback of its own, so the
			// controller stays attached even when entering fails.
			return controller.TryEnter( screenId, this );
		}
		
		
		/// <summary>
		/// Ignores the data it receives; no control on this screen is filled from it.
		/// </summary>
		public override void ApplyData( object data )
		{
		}

		/// <summary>
		/// Empty per-frame hook: no label text, button state or view content is refreshed here.
		/// </summary>
		public override void Update( )
		{
			
		}
		
		/// <summary>
		/// Events coming from screen views are ignored.
		/// </summary>
		public override void HandleEvent( ScreenView sender )
		{
		}
		

		/// <summary>
		/// Returns false for every control and every event state, including presses on the buttons
		/// built below. None of them is handled in this class.
		/// </summary>
		public override bool Dispatch( Control sender, Control.ControlEvent state )
		{
			return false;
		}

		/// <summary>
		/// Builds the page on the manager's default desktop and reports only whether a page came
		/// back.
		/// </summary>
		public override bool Bind( MessageWindowManager mwinp )
		{
			// A null manager is logged and reported as failure before any field is changed.
			if( mwinp == null ) { Log2.Error( "No mwinp" ); return false; }

			// GetDesktop is passed as the desktop argument; if it returns null, CreatePlayerPage
			// queries it again and logs its own failure. A page whose controls failed to add still
			// counts as success, because the Build methods only log that case.
			if( CreatePlayerPage( mwinp, mwinp.GetDesktop( ) ) == null )
				return false;
			
			return true;
		}
		
		// Create the 'Player' collection and its window for the current layout.
		public WindowGroup CreatePlayerPage( MessageWindowManager mwinp, CollectionManager desktop )
		{
            // Cleared first, so each early return below leaves PlayerPage null instead of holding
            // a page from an earlier call.
            PlayerPage = null;


            // Repeats the null guard from Bind for callers that reach this method directly.
            if (mwinp == null) { Log2.Error("No mwinp"); return null; }

			CollectionManager manager;
		
			// An explicit desktop takes priority. Otherwise the manager's default desktop is used,
			// and if that is also null no page is created.
			if( desktop != null )
				manager = desktop;
			else
			{
				manager = mwinp.GetDesktop( );
				if( manager == null ) { Log2.Error( "Could not get default desktop" ); return null; }
			}
			
			WindowGroup page;
			{
				// Adds a collection named 'Player' to the chosen desktop. A null result means
				// nothing was created; that case is logged in the else branch and returns null.
				page  = manager.AddCollection( "Player" );
				if( page != null )
				{
					// found records whether a layout-specific builder has run, so the Desktop
					// builder at the end runs only when none of the checks matched.
					bool found = false;
					// The page first gets the manager's layout, and each Build*Window then sets
					// the group layout again to its own value. Example: a layout that matches none
					// of the five checks is stored here, and the fallback BuildDesktopWindow then
					// overwrites it with Desktop.
					page.SetLayout( mwinp.GetLayout( ) );
					// The layout is read again for each comparison instead of being held in a
					// local. These five checks each compare against a different layout, so at most
					// one of them builds a window.
					if( mwinp.GetLayout( ) == AppGame.Layout.Desktop )			{ BuildDesktopWindow( page ); found = true; }
					if( mwinp.GetLayout( ) == AppGame.Layout.PhonePortrait )		{ BuildPhonePortraitWindow( page ); found = true; }
                    if (mwinp.GetLayout() == AppGame.Layout.PhoneLandscape) { BuildPhoneLandscapeWindow(page); found = true; }
                    if (mwinp.GetLayout() == AppGame.Layout.TabletPortrait) { BuildTabletPortraitWindow(page); found = true; }
                    if (mwinp.GetLayout() == AppGame.Layout.TabletLandscape) { BuildTabletLandscapeWindow(page); found = true; }

                    if (!found) { if (mwinp.GetLayout() == AppGame.Layout.TabletPortrait) { BuildPhonePortraitWindow(page); found = true; } }
                    if (!found) { if (mwinp.GetLayout() == AppGame.Layout.TabletLandscape) { BuildPhoneLandscapeWindow(page); found = true; } }

                    // Any layout not matched above gets the Desktop window. Once the collection
                    // exists, exactly one builder has therefore run.
                    if (!found) { BuildDesktopWindow(page); found = true; }
				}
				else { Log2.Error( "Could not create collection 'Player'" ); return null; }
			}
		
			// Stored only after a window builder has run. The builder's return value is not
			// checked, so a page whose window could not be added is still stored and returned.
			PlayerPage = page;
			return page;
		}

		
		//_____ C R E A T E   P L A T F O R M   L A Y O U T S __________________
		
	    // Add the controls for the given layout to a window.
	    public bool ApplyLayout( AppGame.Layout layout, Window window )
	    {
	        // A null window is rejected before any control field is touched. Unlike the Build
	        // methods, this method creates no window and sets no group layout; it only adds
	        // controls to the window it is given.
	        if( window == null ) { Log2.ReportDoesNotExist( null ); return false; }
	        
	        bool found = false;
	        
		    // Uses the same layout dispatch as CreatePlayerPage, but calls only the Add*Controls
		    // half, so the window's colour, alignment and popup registration stay as they were.
		    if( layout == AppGame.Layout.Desktop )			{ AddDesktopControls( window ); found = true; }
		    if( layout == AppGame.Layout.PhonePortrait )		{ AddPhonePortraitControls( window ); found = true; }
		    if (layout == AppGame.Layout.PhoneLandscape) { AddPhoneLandscapeControls(window); found = true; }
		    if (layout == AppGame.Layout.TabletPortrait) { AddTabletPortraitControls(window); found = true; }
		    if (layout == AppGame.Layout.TabletLandscape) { AddTabletLandscapeControls(window); found = true; }

		    if (!found) { if (layout == AppGame.Layout.TabletPortrait) { AddPhonePortraitControls(window); found = true; } }
		    if (!found) { if (layout == AppGame.Layout.TabletLandscape) { AddPhoneLandscapeControls(window); found = true; } }

		    // Any other layout falls back to the Desktop controls. With a non-null window this
		    // method therefore returns true; the result tells that a layout was chosen, not
		    // whether every control was added.
		    if (!found) { AddDesktopControls(window); found = true; }
			
			return found;
		}
			
        // Add the "MainWin" window for Desktop.
        public Window BuildDesktopWindow( WindowGroup group )
        {
            // Cleared first, so a failed AddWindow leaves MainWindow null instead of an earlier
            // window.
            MainWindow = null;


            // All five builders use these same options: a fixed 640 by 480 window at 0,0 with no
            // dragging, title bar, hide button or extra button, and no border or background
            // texture. Every control coordinate below is measured in this 640 by 480 space.
            Window.WindowOptions options = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BorderTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                ExtraButtonText = null,
                HideButtonToken = null,
            };

            // Sets the group's layout to Desktop before the window is added. When CreatePlayerPage
            // fell back here from an unmatched layout, this call replaces the value stored
            // earlier.
            group.SetLayout( AppGame.Layout.Desktop );
            // The window is named 'MainWin' in every layout. The options struct is passed by
            // read-only reference.
            MainWindow = group.AddWindow( "MainWin", in options );
            // A null window ends the build with no controls added and MainWindow null; the caller
            // receives null.
            if( MainWindow == null ) { Log2.Error( "Could not add window" ); return null; }

            // Add presentables to window.
            MainWindow.SetColour( 0f, 0f, 0f, 1f );
            MainWindow.SetScale( 1f, 1f );
            // Desktop and both tablet builders align the window Left, while the two phone builders
            // use Center.
            MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
            // The scroll range is 0,0 in every layout, and no control in any layout extends past
            // the 640 by 480 window.
            MainWindow.SetScrollRange( 0f, 0f );
            // A failed control add is only logged here. The window is still returned, and
            // CreatePlayerPage still stores the page.
            if( !AddDesktopControls( MainWindow ) ) Log2.Error( "Could not add buttons to window" );
           
  	        // Runs after the controls are added, whether or not all of them were added.
  	        MainWindow.SetPopupMenu( this );
	        
	        return MainWindow;
        }
        
	    // Add the buttons, etc. within the "MainWin" window for Desktop.
        public bool AddDesktopControls( Window window )
        {
            // Every field this layout builds is nulled first, so a control that fails to add is
            // left null instead of holding one from an earlier build. TitleFrame is not in this
            // list and is not built here.
            TitleLabel = null;
            ViewArea = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            DoneButton = null;
            LoopButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;
            CutStartButton = null;
            CutEndButton = null;
            CutButton = null;
            RewindVeryFastButton = null;
            ForwardVeryFastButton = null;
            
        	// A null window is checked only after the reset, so the fields end up null and false
        	// is returned.
        	if( window == null ) { Log2.Error( "No window" ); return false; }

            // Any failed add sets this to false, but building carries on. All the other controls
            // are still created, and the failure is logged once at the end.
            bool member_add = true;

            // Add presentables to window.
            {
                // AddControl takes a name, kind, texture and text, then x, y, width and height.
                // The title is a 640 by 35 strip across the top, covering y 0..35.
                TitleLabel = window.GetFirstGroup( ).AddControl( "Title", Control.ControlKind.Text2, "Heading", "", 0f, 0f, 640f, 35f );
                if( TitleLabel != null ) { TitleLabel.SetFont( "Main" ); TitleLabel.SetTextColour( 1f, 1f, 1f, .7f ); TitleLabel.SetScale( 1f, 1f ); TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // ViewArea fills the rest of the window, y 35..480, as a Button kind. Both control
                // rows, at y 395..477, lie inside its area.
                ViewArea = window.GetFirstGroup( ).AddControl( "ViewArea", Control.ControlKind.Button, "Back2", "", 0f, 35f, 640f, 445f );
                if( ViewArea != null ) { ViewArea.SetFont( "Main" ); ViewArea.SetTextColour( 1f, 1f, 1f, .7f ); ViewArea.SetScale( 1f, 1f ); ViewArea.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // ControlsBg is 350 wide at x 145, so it spans 145..495 and is centred: (640 -
                // 350) / 2 = 145. It covers y 440..477 behind the first row.
                ControlsBackground = window.GetFirstGroup( ).AddControl( "ControlsBg", Control.ControlKind.Text2, "Back1", "", 145f, 440f, 350f, 37f );
                if( ControlsBackground != null ) { ControlsBackground.SetFont( "Main" ); ControlsBackground.SetTextColour( 1f, 1f, 1f, .7f ); ControlsBackground.SetScale( 1f, 1f ); ControlsBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center ); ControlsBackground.SetColour( 1f, 1f, 1f, 0.5044531f ); }
                else member_add = false;
                
                // The first row sits at y 447..469. From left to right: Play 152..207, Restart
                // 217..282, Slower 292..317, Speed 317..392, Faster 392..417 and Loop 427..487.
                // Only Play gets SetDefault, and only in this layout.
                PlayButton = window.GetFirstGroup( ).AddControl( "Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 152f, 447f, 55f, 22f );
                if( PlayButton != null ) { PlayButton.SetDefault( ); PlayButton.SetFont( "Main" ); PlayButton.SetTextColour( 1f, 1f, 1f, .7f ); PlayButton.SetScale( 1f, 1f ); PlayButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); PlayButton.SetTextKey( "Misc_MediaPause" ); PlayButton.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;
                
                // Speed is a text label, not a button. Its edges touch Slower at 317 and Faster at
                // 392, so the three read as one speed group.
                SpeedLabel = window.GetFirstGroup( ).AddControl( "Speed", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Speed", 317f, 447f, 75f, 22f );
                if( SpeedLabel != null ) { SpeedLabel.SetFont( "Main" ); SpeedLabel.SetTextColour( 1f, 1f, 1f, .7f ); SpeedLabel.SetScale( 1f, 1f ); SpeedLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); SpeedLabel.SetTextKey( "Scores_Speed" ); SpeedLabel.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;
                
                // Slower and Faster are 25 wide and show only '<' and '>'. Unlike Play, Restart,
                // Speed and Loop, they get no text key.
                SlowerButton = window.GetFirstGroup( ).AddControl( "Slower", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 292f, 447f, 25f, 22f );
                if( SlowerButton != null ) { SlowerButton.SetFont( "Main" ); SlowerButton.SetTextColour( 1f, 1f, 1f, .7f ); SlowerButton.SetScale( 1f, 1f ); SlowerButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); SlowerButton.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;
                
                FasterButton = window.GetFirstGroup( ).AddControl( "Faster", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 392f, 447f, 25f, 22f );
                if( FasterButton != null ) { FasterButton.SetFont( "Main" ); FasterButton.SetTextColour( 1f, 1f, 1f, .7f ); FasterButton.SetScale( 1f, 1f ); FasterButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); FasterButton.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;

                // Restart is added after Faster even though it sits to the left of Slower; the
                // order of the adds does not follow the x order.
                RestartButton = window.GetFirstGroup( ).AddControl( "Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 217f, 447f, 65f, 22f );
                if( RestartButton != null ) { RestartButton.SetFont( "Main" ); RestartButton.SetTextColour( 1f, 1f, 1f, .7f ); RestartButton.SetScale( 1f, 1f ); RestartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); RestartButton.SetTextKey( "Misc_MediaRestart" ); RestartButton.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;
                
                // Loop is created as CheckBox, not Button, in every layout. It spans 427..487,
                // inside the background's right edge at 495.
                LoopButton = window.GetFirstGroup( ).AddControl( "Loop", Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Loop", 427f, 447f, 60f, 22f );
                // The Loop checkbox text is centred in this layout; the other four layouts
                // left-align it.
                if( LoopButton != null ) { LoopButton.SetFont( "Main" ); LoopButton.SetTextColour( 1f, 1f, 1f, .7f ); LoopButton.SetScale( 1f, 1f ); LoopButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); LoopButton.SetTextKey( "Misc_MediaLoop" ); LoopButton.SetColour( 1f, 1f, 1f, 0.4986456f ); }
                else member_add = false;

                // Done sits at the top left, covering 5..61 by 5..32, inside the 35-high title
                // strip. It uses the same go-back text key in every layout.
                DoneButton = window.GetFirstGroup( ).AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 5f, 5f, 56f, 27f );
                if( DoneButton != null ) { DoneButton.SetFont( "Main" ); DoneButton.SetTextColour( 1f, 1f, 1f, .7f ); DoneButton.SetScale( 1f, 1f ); DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); DoneButton.SetTextKey( "Common_ButtonGoBack" ); }
                else member_add = false;
                
                // The second background covers x 40..600 and y 395..431. The first background
                // starts at y 440, which leaves a 9 px gap between the two rows.
                Controls2Background = window.GetFirstGroup( ).AddControl( "Controls2Bg", Control.ControlKind.Text2, "Back1", "", 40f, 395f, 560f, 36f );
                if( Controls2Background != null ) { Controls2Background.SetFont( "Main" ); Controls2Background.SetTextColour( 1f, 1f, 1f, .7f ); Controls2Background.SetScale( 1f, 1f ); Controls2Background.SetAlignment( TextRenderer.HorizontalAlignment.Center ); Controls2Background.SetColour( 1f, 1f, 1f, 0.5041283f ); }
                else member_add = false;
                
                // The 'No.' label sits at x 45..170 at the left of the second row, before the seek
                // buttons. Like the rest of that row, it is drawn at scale 0.9.
                CurrentAnimNumberLabel = window.GetFirstGroup( ).AddControl( "CurAnimNum", Control.ControlKind.Text2, "Back2", "No.", 45f, 405f, 125f, 15f );
                if( CurrentAnimNumberLabel != null ) { CurrentAnimNumberLabel.SetFont( "Main" ); CurrentAnimNumberLabel.SetTextColour( 1f, 1f, 1f, .7f ); CurrentAnimNumberLabel.SetScale( 0.9f, 0.9f ); CurrentAnimNumberLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); CurrentAnimNumberLabel.SetColour( 1f, 1f, 1f, 0.5044531f ); }
                else member_add = false;
                
                // Second-row buttons are 25 by 25 at y 400..425 and are spaced 30 px apart:
                // RewindVeryFast at 180, RewindFast at 210, Rewind at 240, Forward at 270,
                // ForwardFast at 300 and ForwardVeryFast at 330. Each is 25 wide, leaving a 5 px
                // gap.
                RewindFastButton = window.GetFirstGroup( ).AddControl( "RewindFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 210f, 400f, 25f, 25f );
                if( RewindFastButton != null ) { RewindFastButton.SetFont( "Main" ); RewindFastButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindFastButton.SetScale( 0.9f, 0.9f ); RewindFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); RewindFastButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                RewindButton = window.GetFirstGroup( ).AddControl( "Rewind", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 240f, 400f, 25f, 25f );
                if( RewindButton != null ) { RewindButton.SetFont( "Main" ); RewindButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindButton.SetScale( 0.9f, 0.9f ); RewindButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); RewindButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                ForwardButton = window.GetFirstGroup( ).AddControl( "Forward", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 270f, 400f, 25f, 25f );
                if( ForwardButton != null ) { ForwardButton.SetFont( "Main" ); ForwardButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardButton.SetScale( 0.9f, 0.9f ); ForwardButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); ForwardButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                ForwardFastButton = window.GetFirstGroup( ).AddControl( "ForwardFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>", 300f, 400f, 25f, 25f );
                if( ForwardFastButton != null ) { ForwardFastButton.SetFont( "Main" ); ForwardFastButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardFastButton.SetScale( 0.9f, 0.9f ); ForwardFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); ForwardFastButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                // The text buttons are 55 wide, with AddText at 370..425 and DelText at 435..490,
                // after a 15 px break following the seek group.
                AddTextButton = window.GetFirstGroup( ).AddControl( "AddText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Add Text", 370f, 400f, 55f, 25f );
                if( AddTextButton != null ) { AddTextButton.SetFont( "Main" ); AddTextButton.SetTextColour( 1f, 1f, 1f, .7f ); AddTextButton.SetScale( 0.9f, 0.9f ); AddTextButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); AddTextButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                DeleteTextButton = window.GetFirstGroup( ).AddControl( "DelText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Del Text", 435f, 400f, 55f, 25f );
                if( DeleteTextButton != null ) { DeleteTextButton.SetFont( "Main" ); DeleteTextButton.SetTextColour( 1f, 1f, 1f, .7f ); DeleteTextButton.SetScale( 0.9f, 0.9f ); DeleteTextButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); DeleteTextButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                // The cut controls exist only in this layout: CutStart at 505..530, CutEnd at
                // 535..560 and Cut at 565..590, all inside the second background's right edge at
                // 600.
                CutStartButton = window.GetFirstGroup( ).AddControl( "CutStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "[", 505f, 400f, 25f, 25f );
                if( CutStartButton != null ) { CutStartButton.SetFont( "Main" ); CutStartButton.SetTextColour( 1f, 1f, 1f, .7f ); CutStartButton.SetScale( 0.9f, 0.9f ); CutStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); CutStartButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                CutEndButton = window.GetFirstGroup( ).AddControl( "CutEnd", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "]", 535f, 400f, 25f, 25f );
                if( CutEndButton != null ) { CutEndButton.SetFont( "Main" ); CutEndButton.SetTextColour( 1f, 1f, 1f, .7f ); CutEndButton.SetScale( 0.9f, 0.9f ); CutEndButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); CutEndButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                CutButton = window.GetFirstGroup( ).AddControl( "Cut", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "X", 565f, 400f, 25f, 25f );
                if( CutButton != null ) { CutButton.SetFont( "Main" ); CutButton.SetTextColour( 1f, 1f, 1f, .7f ); CutButton.SetScale( 0.9f, 0.9f ); CutButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); CutButton.SetColour( 1f, 1f, 1f, 0.5044514f ); }
                else member_add = false;
                
                // RewindVeryFast and ForwardVeryFast are added last but take the 180 and 330 slots
                // at the two ends of the seek group.
                RewindVeryFastButton = window.GetFirstGroup( ).AddControl( "RewindVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<<", 180f, 400f, 25f, 25f );
                if( RewindVeryFastButton != null ) { RewindVeryFastButton.SetFont( "Main" ); RewindVeryFastButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindVeryFastButton.SetScale( 0.9f, 0.9f ); RewindVeryFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); RewindVeryFastButton.SetColour( 1f, 1f, 1f, 0.5044531f ); }
                else member_add = false;
                
                ForwardVeryFastButton = window.GetFirstGroup( ).AddControl( "ForwardVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>>", 330f, 400f, 25f, 25f );
                if( ForwardVeryFastButton != null ) { ForwardVeryFastButton.SetFont( "Main" ); ForwardVeryFastButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardVeryFastButton.SetScale( 0.9f, 0.9f ); ForwardVeryFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); ForwardVeryFastButton.SetColour( 1f, 1f, 1f, 0.5044531f ); }
                else member_add = false;
			}
			
            // One log entry covers any number of failed controls. The controls that were added
            // stay in the window.
            if( !member_add ) { Log2.Error( "Could not add button(s) to window" ); return false; }
            
            return true;
        }

        // Add the "MainWin" window for Phone portrait.
        public Window BuildPhonePortraitWindow( WindowGroup group )
        {
            // Follows the same steps as BuildDesktopWindow; only the group layout and the Center
            // window alignment differ.
            MainWindow = null;


            Window.WindowOptions options = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BorderTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                ExtraButtonText = null,
                HideButtonToken = null,
            };

            // Marks the group as phone portrait; CreatePlayerPage has already stored the same
            // value on the page.
            group.SetLayout( AppGame.Layout.PhonePortrait );
            MainWindow = group.AddWindow( "MainWin", in options );
            if( MainWindow == null ) { Log2.Error( "Could not add window" ); return null; }

            // Add presentables to window.
            MainWindow.SetColour( 0f, 0f, 0f, 1f );
            MainWindow.SetScale( 1f, 1f );
            MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
            MainWindow.SetScrollRange( 0f, 0f );
            // As with Desktop, a failed control add is logged and the window is still returned and
            // registered.
            if( !AddPhonePortraitControls( MainWindow ) ) Log2.Error( "Could not add buttons to window" );
        
            MainWindow.SetPopupMenu( this );
            
            return MainWindow;
        }
        
		// Add the buttons, etc. within the "MainWin" window for Phone portrait.
        public bool AddPhonePortraitControls( Window window )
        {
            // This reset includes TitleFrame, which only this layout builds. The three cut fields
            // are not touched here, and this layout never creates them.
            TitleFrame = null;
            TitleLabel = null;
            DoneButton = null;
            ViewArea = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            LoopButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;
            RewindVeryFastButton = null;
            ForwardVeryFastButton = null;
            
        	if( window == null ) { Log2.Error( "No window" ); return false; }

            bool member_add = true;

            // Add presentables to window.
            {
                // TitleFrame is a full-width 640 by 45 Button drawn with the heading texture. The
                // Title label over it spans only x 105..535, so the Done button at 10..100 fits to
                // its left.
                TitleFrame = window.GetFirstGroup( ).AddControl( "TitleFrame", Control.ControlKind.Button, "Heading", "", 0f, 0f, 640f, 45f );
                if( TitleFrame != null ) { TitleFrame.SetAutoFit( true ); TitleFrame.SetFont( "Main" ); TitleFrame.SetTextColour( 1f, 1f, 1f, .7f ); TitleFrame.SetScale( 1f, 1f ); TitleFrame.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // Title starts with the literal text 'Unset' and has auto-fit on. Its 430 width
                // leaves 105 px on each side: 105 + 430 = 535, and 640 - 535 = 105.
                TitleLabel = window.GetFirstGroup( ).AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 105f, 0f, 430f, 45f );
                if( TitleLabel != null ) { TitleLabel.SetAutoFit( true ); TitleLabel.SetFont( "Main" ); TitleLabel.SetTextColour( 1f, 1f, 1f, .7f ); TitleLabel.SetScale( 1f, 1f ); TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // Done is scaled 0.75 by 0.9, like most controls in this layout, and at 90 by 35
                // it is larger than the Desktop version.
                DoneButton = window.GetFirstGroup( ).AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 10f, 6f, 90f, 35f );
                if( DoneButton != null ) { DoneButton.SetFont( "Main" ); DoneButton.SetTextColour( 1f, 1f, 1f, .7f ); DoneButton.SetScale( 0.75f, 0.9f ); DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); DoneButton.SetTextKey( "Common_ButtonGoBack" ); }
                else member_add = false;

                // ViewArea spans y 45..480, directly below the 45-high title strip.
                ViewArea = window.GetFirstGroup( ).AddControl( "ViewArea", Control.ControlKind.Button, "Back2", "", 0f, 45f, 640f, 435f );
                if( ViewArea != null ) { ViewArea.SetFont( "Main" ); ViewArea.SetTextColour( 1f, 1f, 1f, .7f ); ViewArea.SetScale( 1f, 1f ); ViewArea.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // ControlsBg covers x 5..635 and y 419..476, almost the full width, because the
                // phone buttons are much wider than the Desktop ones.
                ControlsBackground = window.GetFirstGroup( ).AddControl( "ControlsBg", Control.ControlKind.Text2, "Back2", "", 5f, 419f, 630f, 57f );
                if( ControlsBackground != null ) { ControlsBackground.SetFont( "Main" ); ControlsBackground.SetTextColour( 1f, 1f, 1f, .7f ); ControlsBackground.SetScale( 1f, 1f ); ControlsBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // The first row sits at y 425..470. From left to right: Play 15..120, Restart
                // 140..265, Slower 285..360, Speed 354..439, Faster 435..510 and Loop 529..629.
                // Most controls here have auto-fit on.
                PlayButton = window.GetFirstGroup( ).AddControl( "Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 15f, 425f, 105f, 45f );
                if( PlayButton != null ) { PlayButton.SetAutoFit( true ); PlayButton.SetFont( "Main" ); PlayButton.SetTextColour( 1f, 1f, 1f, .7f ); PlayButton.SetScale( 0.75f, 0.9f ); PlayButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); PlayButton.SetTextKey( "Misc_MediaPause" ); }
                else member_add = false;

                SpeedLabel = window.GetFirstGroup( ).AddControl( "Speed", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Speed", 354f, 425f, 85f, 45f );
                if( SpeedLabel != null ) { SpeedLabel.SetAutoFit( true ); SpeedLabel.SetFont( "Main" ); SpeedLabel.SetTextColour( 1f, 1f, 1f, .7f ); SpeedLabel.SetScale( 0.75f, 0.9f ); SpeedLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); SpeedLabel.SetTextKey( "Scores_Speed" ); }
                else member_add = false;

                SlowerButton = window.GetFirstGroup( ).AddControl( "Slower", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 285f, 425f, 75f, 45f );
                if( SlowerButton != null ) { SlowerButton.SetAutoFit( true ); SlowerButton.SetFont( "Main" ); SlowerButton.SetTextColour( 1f, 1f, 1f, .7f ); SlowerButton.SetScale( 0.75f, 0.9f ); SlowerButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                FasterButton = window.GetFirstGroup( ).AddControl( "Faster", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 435f, 425f, 75f, 45f );
                if( FasterButton != null ) { FasterButton.SetAutoFit( true ); FasterButton.SetFont( "Main" ); FasterButton.SetTextColour( 1f, 1f, 1f, .7f ); FasterButton.SetScale( 0.75f, 0.9f ); FasterButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                RestartButton = window.GetFirstGroup( ).AddControl( "Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 140f, 425f, 125f, 45f );
                if( RestartButton != null ) { RestartButton.SetAutoFit( true ); RestartButton.SetFont( "Main" ); RestartButton.SetTextColour( 1f, 1f, 1f, .7f ); RestartButton.SetScale( 0.75f, 0.9f ); RestartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); RestartButton.SetTextKey( "Misc_MediaRestart" ); }
                else member_add = false;

                // Loop is created as a CheckBox with left-aligned text, as in the other
                // non-Desktop layouts.
                LoopButton = window.GetFirstGroup( ).AddControl( "Loop", Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Loop", 529f, 425f, 100f, 45f );
                if( LoopButton != null ) { LoopButton.SetAutoFit( true ); LoopButton.SetFont( "Main" ); LoopButton.SetTextColour( 1f, 1f, 1f, .7f ); LoopButton.SetScale( 0.75f, 0.9f ); LoopButton.SetAlignment( TextRenderer.HorizontalAlignment.Left ); LoopButton.SetTextKey( "Misc_MediaLoop" ); }
                else member_add = false;

                // The second background spans the full width, 0..640, at y 350..405. The 'No.'
                // label is placed above it, at y 330..345, rather than inside the row.
                Controls2Background = window.GetFirstGroup( ).AddControl( "Controls2Bg", Control.ControlKind.Text2, "Back1", "", 0f, 350f, 640f, 55f );
                if( Controls2Background != null ) { Controls2Background.SetFont( "Main" ); Controls2Background.SetTextColour( 1f, 1f, 1f, .7f ); Controls2Background.SetScale( 1f, 1f ); Controls2Background.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // At 620 wide (10..630), the label runs across the whole window instead of taking
                // a slot at the start of the button row.
                CurrentAnimNumberLabel = window.GetFirstGroup( ).AddControl( "CurAnimNum", Control.ControlKind.Text2, "Back2", "No.", 10f, 330f, 620f, 15f );
                if( CurrentAnimNumberLabel != null ) { CurrentAnimNumberLabel.SetFont( "Main" ); CurrentAnimNumberLabel.SetTextColour( 1f, 1f, 1f, .7f ); CurrentAnimNumberLabel.SetScale( 0.75f, 0.9f ); CurrentAnimNumberLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // Seek buttons are 65 by 45 at y 355..400 and are spaced 70 px apart:
                // RewindVeryFast at 15, RewindFast at 85, Rewind at 155, Forward at 225,
                // ForwardFast at 295 and ForwardVeryFast at 365. Each leaves a 5 px gap.
                RewindFastButton = window.GetFirstGroup( ).AddControl( "RewindFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 85f, 355f, 65f, 45f );
                if( RewindFastButton != null ) { RewindFastButton.SetAutoFit( true ); RewindFastButton.SetFont( "Main" ); RewindFastButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindFastButton.SetScale( 0.75f, 0.9f ); RewindFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                RewindButton = window.GetFirstGroup( ).AddControl( "Rewind", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 155f, 355f, 65f, 45f );
                if( RewindButton != null ) { RewindButton.SetAutoFit( true ); RewindButton.SetFont( "Main" ); RewindButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindButton.SetScale( 0.75f, 0.9f ); RewindButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                ForwardButton = window.GetFirstGroup( ).AddControl( "Forward", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 225f, 355f, 65f, 45f );
                if( ForwardButton != null ) { ForwardButton.SetAutoFit( true ); ForwardButton.SetFont( "Main" ); ForwardButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardButton.SetScale( 0.75f, 0.9f ); ForwardButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                ForwardFastButton = window.GetFirstGroup( ).AddControl( "ForwardFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>", 295f, 355f, 65f, 45f );
                if( ForwardFastButton != null ) { ForwardFastButton.SetAutoFit( true ); ForwardFastButton.SetFont( "Main" ); ForwardFastButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardFastButton.SetScale( 0.75f, 0.9f ); ForwardFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                // The text buttons use the short labels 'AddT' and 'DelT', at 460..540 and
                // 550..625, and both are enabled in this layout.
                AddTextButton = window.GetFirstGroup( ).AddControl( "AddText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "AddT", 460f, 355f, 80f, 45f );
                if( AddTextButton != null ) { AddTextButton.SetAutoFit( true ); AddTextButton.SetFont( "Main" ); AddTextButton.SetTextColour( 1f, 1f, 1f, .7f ); AddTextButton.SetScale( 0.75f, 0.9f ); AddTextButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                DeleteTextButton = window.GetFirstGroup( ).AddControl( "DelText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "DelT", 550f, 355f, 75f, 45f );
                if( DeleteTextButton != null ) { DeleteTextButton.SetAutoFit( true ); DeleteTextButton.SetFont( "Main" ); DeleteTextButton.SetTextColour( 1f, 1f, 1f, .7f ); DeleteTextButton.SetScale( 0.75f, 0.9f ); DeleteTextButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                RewindVeryFastButton = window.GetFirstGroup( ).AddControl( "RewindVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<<", 15f, 355f, 65f, 45f );
                if( RewindVeryFastButton != null ) { RewindVeryFastButton.SetAutoFit( true ); RewindVeryFastButton.SetFont( "Main" ); RewindVeryFastButton.SetTextColour( 1f, 1f, 1f, .7f ); RewindVeryFastButton.SetScale( 0.75f, 0.9f ); RewindVeryFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;

                ForwardVeryFastButton = window.GetFirstGroup( ).AddControl( "ForwardVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>>", 365f, 355f, 65f, 45f );
                if( ForwardVeryFastButton != null ) { ForwardVeryFastButton.SetAutoFit( true ); ForwardVeryFastButton.SetFont( "Main" ); ForwardVeryFastButton.SetTextColour( 1f, 1f, 1f, .7f ); ForwardVeryFastButton.SetScale( 0.75f, 0.9f ); ForwardVeryFastButton.SetAlignment( TextRenderer.HorizontalAlignment.Center ); }
                else member_add = false;
			}
			
            // As in the other layouts, a failure is logged once and reported as false.
            if( !member_add ) { Log2.Error( "Could not add button(s) to window" ); return false; }

            return true;
        }

        // Add the "MainWin" window for Phone landscape.
        public Window BuildPhoneLandscapeWindow( WindowGroup group )
        {
            // Follows the same window steps as the other builders, with the PhoneLandscape group
            // layout and Center alignment.
            MainWindow = null;


            Window.WindowOptions options = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BorderTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                ExtraButtonText = null,
                HideButtonToken = null,
            };

            group.SetLayout( AppGame.Layout.PhoneLandscape );
            MainWindow = group.AddWindow( "MainWin", in options );
            if( MainWindow == null ) { Log2.Error( "Could not add window" ); return null; }

            // Add presentables to window.
            MainWindow.SetColour( 0f, 0f, 0f, 1f );
            MainWindow.SetScale( 1f, 1f );
            MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
            MainWindow.SetScrollRange( 0f, 0f );
            // A failed control add is logged, and the window is still registered and returned.
            if( !AddPhoneLandscapeControls( MainWindow ) ) Log2.Error( "Could not add buttons to window" );
        
            MainWindow.SetPopupMenu( this );
            
            return MainWindow;
        }

		// Add the buttons, etc. within the "MainWin" window for Phone landscape.
        public bool AddPhoneLandscapeControls( Window window )
        {
            // Resets the twenty fields this layout builds. TitleFrame and the cut fields are not
            // part of this list.
            TitleLabel = null;
            ViewArea = null;
            DoneButton = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            LoopButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindVeryFastButton = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            ForwardVeryFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;

            if (window == null) { Log2.Error("No window"); return false; }

            bool member_add = true;

            // Add presentables to window.
            {
                // In this layout the Title label is itself the heading-textured strip, 640 by 50,
                // so no separate frame control is built behind it.
                TitleLabel = window.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "Heading", "Unset", 0f, 0f, 640f, 50f);
                if (TitleLabel != null) { TitleLabel.SetAutoFit(true); TitleLabel.SetFont("Main"); TitleLabel.SetTextColour(1f, 1f, 1f, .7f); TitleLabel.SetScale(1f, 1f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // ViewArea spans y 50..480, directly below the 50-high title.
                ViewArea = window.GetFirstGroup().AddControl("ViewArea", Control.ControlKind.Button, "Back2", "", 0f, 50f, 640f, 430f);
                if (ViewArea != null) { ViewArea.SetFont("Main"); ViewArea.SetTextColour(1f, 1f, 1f, .7f); ViewArea.SetScale(1f, 1f); ViewArea.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // Done covers 5..75 by 6..46 inside the title strip. It is scaled 0.9 on both axes
                // here.
                DoneButton = window.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 5f, 6f, 70f, 40f);
                if (DoneButton != null) { DoneButton.SetFont("Main"); DoneButton.SetTextColour(1f, 1f, 1f, .7f); DoneButton.SetScale(0.9f, 0.9f); DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); DoneButton.SetTextKey("Common_ButtonGoBack"); }
                else member_add = false;

                // ControlsBg covers x 75..560 and y 418..477 behind the first row.
                ControlsBackground = window.GetFirstGroup().AddControl("ControlsBg", Control.ControlKind.Text2, "Back2", "", 75f, 418f, 485f, 59f);
                if (ControlsBackground != null) { ControlsBackground.SetFont("Main"); ControlsBackground.SetTextColour(1f, 1f, 1f, .7f); ControlsBackground.SetScale(1f, 1f); ControlsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // The first row sits at y 425..470: Play 85..155, Restart 175..260, Slower
                // 280..335, Speed 340..400, Faster 405..460 and Loop 480..555.
                PlayButton = window.GetFirstGroup().AddControl("Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 85f, 425f, 70f, 45f);
                if (PlayButton != null) { PlayButton.SetFont("Main"); PlayButton.SetTextColour(1f, 1f, 1f, .7f); PlayButton.SetScale(0.9f, 0.9f); PlayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); PlayButton.SetTextKey("Misc_MediaPause"); }
                else member_add = false;

                SpeedLabel = window.GetFirstGroup().AddControl("Speed", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Speed", 340f, 425f, 60f, 45f);
                // Speed is disabled from the start in this layout; both tablet layouts do the
                // same, while Desktop and phone portrait leave it enabled.
                if (SpeedLabel != null) { SpeedLabel.SetDisabled(true); SpeedLabel.SetFont("Main"); SpeedLabel.SetTextColour(1f, 1f, 1f, .7f); SpeedLabel.SetScale(0.9f, 0.9f); SpeedLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); SpeedLabel.SetTextKey("Scores_Speed"); }
                else member_add = false;

                SlowerButton = window.GetFirstGroup().AddControl("Slower", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 280f, 425f, 55f, 45f);
                if (SlowerButton != null) { SlowerButton.SetFont("Main"); SlowerButton.SetTextColour(1f, 1f, 1f, .7f); SlowerButton.SetScale(0.9f, 0.9f); SlowerButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                FasterButton = window.GetFirstGroup().AddControl("Faster", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 405f, 425f, 55f, 45f);
                if (FasterButton != null) { FasterButton.SetFont("Main"); FasterButton.SetTextColour(1f, 1f, 1f, .7f); FasterButton.SetScale(0.9f, 0.9f); FasterButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RestartButton = window.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 175f, 425f, 85f, 45f);
                if (RestartButton != null) { RestartButton.SetFont("Main"); RestartButton.SetTextColour(1f, 1f, 1f, .7f); RestartButton.SetScale(0.9f, 0.9f); RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); RestartButton.SetTextKey("Misc_MediaRestart"); }
                else member_add = false;

                LoopButton = window.GetFirstGroup().AddControl("Loop", Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Loop", 480f, 425f, 75f, 45f);
                if (LoopButton != null) { LoopButton.SetFont("Main"); LoopButton.SetTextColour(1f, 1f, 1f, .7f); LoopButton.SetScale(0.9f, 0.9f); LoopButton.SetAlignment(TextRenderer.HorizontalAlignment.Left); LoopButton.SetTextKey("Misc_MediaLoop"); }
                else member_add = false;

                // The second background covers x 5..635 and y 360..405. The 'No.' label below sits
                // inside it, at x 15..180 and y 370..395.
                Controls2Background = window.GetFirstGroup().AddControl("Controls2Bg", Control.ControlKind.Text2, "Back1", "", 5f, 360f, 630f, 45f);
                if (Controls2Background != null) { Controls2Background.SetFont("Main"); Controls2Background.SetTextColour(1f, 1f, 1f, .7f); Controls2Background.SetScale(1f, 1f); Controls2Background.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                CurrentAnimNumberLabel = window.GetFirstGroup().AddControl("CurAnimNum", Control.ControlKind.Text2, "Back2", "No.", 15f, 370f, 165f, 25f);
                if (CurrentAnimNumberLabel != null) { CurrentAnimNumberLabel.SetFont("Main"); CurrentAnimNumberLabel.SetTextColour(1f, 1f, 1f, .7f); CurrentAnimNumberLabel.SetScale(0.75f, 0.9f); CurrentAnimNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // Seek buttons are 45 by 35 at y 365..400 and are spaced 50 px apart: 190, 240,
                // 290, 340, 390 and 440, each leaving a 5 px gap.
                RewindVeryFastButton = window.GetFirstGroup().AddControl("RewindVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 190f, 365f, 45f, 35f);
                if (RewindVeryFastButton != null) { RewindVeryFastButton.SetFont("Main"); RewindVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindVeryFastButton.SetScale(0.75f, 0.9f); RewindVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindFastButton = window.GetFirstGroup().AddControl("RewindFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 240f, 365f, 45f, 35f);
                if (RewindFastButton != null) { RewindFastButton.SetFont("Main"); RewindFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindFastButton.SetScale(0.75f, 0.9f); RewindFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindButton = window.GetFirstGroup().AddControl("Rewind", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 290f, 365f, 45f, 35f);
                if (RewindButton != null) { RewindButton.SetFont("Main"); RewindButton.SetTextColour(1f, 1f, 1f, .7f); RewindButton.SetScale(0.75f, 0.9f); RewindButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardButton = window.GetFirstGroup().AddControl("Forward", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 340f, 365f, 45f, 35f);
                if (ForwardButton != null) { ForwardButton.SetFont("Main"); ForwardButton.SetTextColour(1f, 1f, 1f, .7f); ForwardButton.SetScale(0.75f, 0.9f); ForwardButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardFastButton = window.GetFirstGroup().AddControl("ForwardFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>", 390f, 365f, 45f, 35f);
                if (ForwardFastButton != null) { ForwardFastButton.SetFont("Main"); ForwardFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardFastButton.SetScale(0.75f, 0.9f); ForwardFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardVeryFastButton = window.GetFirstGroup().AddControl("ForwardVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>>", 440f, 365f, 45f, 35f);
                if (ForwardVeryFastButton != null) { ForwardVeryFastButton.SetFont("Main"); ForwardVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardVeryFastButton.SetScale(0.75f, 0.9f); ForwardVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                AddTextButton = window.GetFirstGroup().AddControl("AddText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "AddT", 500f, 365f, 60f, 35f);
                // AddText (500..560) and DelText (570..630) are created disabled here; both tablet
                // layouts do the same.
                if (AddTextButton != null) { AddTextButton.SetDisabled(true); AddTextButton.SetFont("Main"); AddTextButton.SetTextColour(1f, 1f, 1f, .7f); AddTextButton.SetScale(0.75f, 0.9f); AddTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                DeleteTextButton = window.GetFirstGroup().AddControl("DelText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "DelT", 570f, 365f, 60f, 35f);
                if (DeleteTextButton != null) { DeleteTextButton.SetDisabled(true); DeleteTextButton.SetFont("Main"); DeleteTextButton.SetTextColour(1f, 1f, 1f, .7f); DeleteTextButton.SetScale(0.75f, 0.9f); DeleteTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;
            }

            // Reports false after logging once if any control in this layout failed to add.
            if (!member_add) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;
        }

        // Add the "MainWin" window for Tablet portrait.
        public Window BuildTabletPortraitWindow(WindowGroup group)
        {
            // Follows the same window steps as the other builders, with the TabletPortrait group
            // layout and Left alignment.
            MainWindow = null;


            Window.WindowOptions options = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BorderTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                ExtraButtonText = null,
                HideButtonToken = null,
            };

            group.SetLayout(AppGame.Layout.TabletPortrait);
            MainWindow = group.AddWindow("MainWin", in options);
            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            // Add presentables to window.
            MainWindow.SetColour(0f, 0f, 0f, 1f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f, 0f);
            // A failed control add is logged, and the window is still registered and returned.
            if (!AddTabletPortraitControls(MainWindow)) Log2.Error("Could not add buttons to window");

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }
        
		// Add the buttons, etc. within the "MainWin" window for Tablet portrait.
        public bool AddTabletPortraitControls(Window window)
        {
            // Resets the same twenty fields as the phone landscape method; TitleFrame and the cut
            // fields are not touched.
            TitleLabel = null;
            ViewArea = null;
            DoneButton = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            LoopButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindVeryFastButton = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            ForwardVeryFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;

            if (window == null) { Log2.Error("No window"); return false; }

            bool member_add = true;

            // Add presentables to window.
            {
                // The title strip is only 30 high in this layout, the shortest of the five.
                TitleLabel = window.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "Heading", "Unset", 0f, 0f, 640f, 30f);
                if (TitleLabel != null) { TitleLabel.SetAutoFit(true); TitleLabel.SetFont("Main"); TitleLabel.SetTextColour(1f, 1f, 1f, .7f); TitleLabel.SetScale(1f, 1f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // ViewArea spans y 30..480 below the short title.
                ViewArea = window.GetFirstGroup().AddControl("ViewArea", Control.ControlKind.Button, "Back2", "", 0f, 30f, 640f, 450f);
                if (ViewArea != null) { ViewArea.SetFont("Main"); ViewArea.SetTextColour(1f, 1f, 1f, .7f); ViewArea.SetScale(1f, 1f); ViewArea.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // Done covers 8..78 by 6..26, fitting inside the 30-high title strip.
                DoneButton = window.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 8f, 6f, 70f, 20f);
                if (DoneButton != null) { DoneButton.SetFont("Main"); DoneButton.SetTextColour(1f, 1f, 1f, .7f); DoneButton.SetScale(0.9f, 0.9f); DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); DoneButton.SetTextKey("Common_ButtonGoBack"); }
                else member_add = false;

                // ControlsBg is centred: (640 - 455) / 2 = 92.5, so it spans 92.5..547.5 and
                // covers y 423..466.
                ControlsBackground = window.GetFirstGroup().AddControl("ControlsBg", Control.ControlKind.Text2, "Back2", "", 92.5f, 423f, 455f, 43f);
                if (ControlsBackground != null) { ControlsBackground.SetFont("Main"); ControlsBackground.SetTextColour(1f, 1f, 1f, .7f); ControlsBackground.SetScale(1f, 1f); ControlsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // The first row sits at y 430..460: Play 100..170, Restart 190..275, Slower
                // 295..335, Speed 340..400, Faster 405..445 and Loop 465..540.
                PlayButton = window.GetFirstGroup().AddControl("Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 100f, 430f, 70f, 30f);
                if (PlayButton != null) { PlayButton.SetAutoFit(true); PlayButton.SetFont("Main"); PlayButton.SetTextColour(1f, 1f, 1f, .7f); PlayButton.SetScale(0.9f, 0.9f); PlayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); PlayButton.SetTextKey("Misc_MediaPause"); }
                else member_add = false;

                SpeedLabel = window.GetFirstGroup().AddControl("Speed", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Speed", 340f, 430f, 60f, 30f);
                if (SpeedLabel != null) { SpeedLabel.SetDisabled(true); SpeedLabel.SetAutoFit(true); SpeedLabel.SetFont("Main"); SpeedLabel.SetTextColour(1f, 1f, 1f, .7f); SpeedLabel.SetScale(0.9f, 0.9f); SpeedLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); SpeedLabel.SetTextKey("Scores_Speed"); }
                else member_add = false;

                SlowerButton = window.GetFirstGroup().AddControl("Slower", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 295f, 430f, 40f, 30f);
                if (SlowerButton != null) { SlowerButton.SetAutoFit(true); SlowerButton.SetFont("Main"); SlowerButton.SetTextColour(1f, 1f, 1f, .7f); SlowerButton.SetScale(0.9f, 0.9f); SlowerButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                FasterButton = window.GetFirstGroup().AddControl("Faster", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 405f, 430f, 40f, 30f);
                if (FasterButton != null) { FasterButton.SetAutoFit(true); FasterButton.SetFont("Main"); FasterButton.SetTextColour(1f, 1f, 1f, .7f); FasterButton.SetScale(0.9f, 0.9f); FasterButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RestartButton = window.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 190f, 430f, 85f, 30f);
                if (RestartButton != null) { RestartButton.SetAutoFit(true); RestartButton.SetFont("Main"); RestartButton.SetTextColour(1f, 1f, 1f, .7f); RestartButton.SetScale(0.9f, 0.9f); RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); RestartButton.SetTextKey("Misc_MediaRestart"); }
                else member_add = false;

                LoopButton = window.GetFirstGroup().AddControl("Loop", Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Loop", 465f, 430f, 75f, 30f);
                if (LoopButton != null) { LoopButton.SetAutoFit(true); LoopButton.SetFont("Main"); LoopButton.SetTextColour(1f, 1f, 1f, .7f); LoopButton.SetScale(0.9f, 0.9f); LoopButton.SetAlignment(TextRenderer.HorizontalAlignment.Left); LoopButton.SetTextKey("Misc_MediaLoop"); }
                else member_add = false;

                // The second background covers x 5..635 and y 360..400.
                Controls2Background = window.GetFirstGroup().AddControl("Controls2Bg", Control.ControlKind.Text2, "Back1", "", 5f, 360f, 630f, 40f);
                if (Controls2Background != null) { Controls2Background.SetFont("Main"); Controls2Background.SetTextColour(1f, 1f, 1f, .7f); Controls2Background.SetScale(1f, 1f); Controls2Background.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // Second-row controls are 30.3 high starting at y 365, so they end at 395.3,
                // inside the background's bottom edge at 400. Their x slots match phone landscape.
                CurrentAnimNumberLabel = window.GetFirstGroup().AddControl("CurAnimNum", Control.ControlKind.Text2, "Back2", "No.", 15f, 365f, 165f, 30.3f);
                if (CurrentAnimNumberLabel != null) { CurrentAnimNumberLabel.SetFont("Main"); CurrentAnimNumberLabel.SetTextColour(1f, 1f, 1f, .7f); CurrentAnimNumberLabel.SetScale(0.75f, 0.9f); CurrentAnimNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindVeryFastButton = window.GetFirstGroup().AddControl("RewindVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 190f, 365f, 45f, 30.3f);
                if (RewindVeryFastButton != null) { RewindVeryFastButton.SetFont("Main"); RewindVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindVeryFastButton.SetScale(0.75f, 0.9f); RewindVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindFastButton = window.GetFirstGroup().AddControl("RewindFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 240f, 365f, 45f, 30.3f);
                if (RewindFastButton != null) { RewindFastButton.SetFont("Main"); RewindFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindFastButton.SetScale(0.75f, 0.9f); RewindFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindButton = window.GetFirstGroup().AddControl("Rewind", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 290f, 365f, 45f, 30.3f);
                if (RewindButton != null) { RewindButton.SetFont("Main"); RewindButton.SetTextColour(1f, 1f, 1f, .7f); RewindButton.SetScale(0.75f, 0.9f); RewindButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardButton = window.GetFirstGroup().AddControl("Forward", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 340f, 365f, 45f, 30.3f);
                if (ForwardButton != null) { ForwardButton.SetFont("Main"); ForwardButton.SetTextColour(1f, 1f, 1f, .7f); ForwardButton.SetScale(0.75f, 0.9f); ForwardButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardFastButton = window.GetFirstGroup().AddControl("ForwardFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>", 390f, 365f, 45f, 30.3f);
                if (ForwardFastButton != null) { ForwardFastButton.SetFont("Main"); ForwardFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardFastButton.SetScale(0.75f, 0.9f); ForwardFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardVeryFastButton = window.GetFirstGroup().AddControl("ForwardVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>>", 440f, 365f, 45f, 30.3f);
                if (ForwardVeryFastButton != null) { ForwardVeryFastButton.SetFont("Main"); ForwardVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardVeryFastButton.SetScale(0.75f, 0.9f); ForwardVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // AddText and DelText are created disabled, as in phone landscape.
                AddTextButton = window.GetFirstGroup().AddControl("AddText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "AddT", 500f, 365f, 60f, 30.3f);
                if (AddTextButton != null) { AddTextButton.SetDisabled(true); AddTextButton.SetFont("Main"); AddTextButton.SetTextColour(1f, 1f, 1f, .7f); AddTextButton.SetScale(0.75f, 0.9f); AddTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                DeleteTextButton = window.GetFirstGroup().AddControl("DelText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "DelT", 565f, 365f, 60f, 30.3f);
                if (DeleteTextButton != null) { DeleteTextButton.SetDisabled(true); DeleteTextButton.SetFont("Main"); DeleteTextButton.SetTextColour(1f, 1f, 1f, .7f); DeleteTextButton.SetScale(0.75f, 0.9f); DeleteTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;
			}
			
            // Reports false after logging once if any control in this layout failed to add.
            if( !member_add ) { Log2.Error( "Could not add button(s) to window" ); return false; }

            return true;
        }
        
        // Add the "MainWin" window for Tablet landscape.
        public Window BuildTabletLandscapeWindow( WindowGroup group )
        {
            // Follows the same window steps as the other builders, with the TabletLandscape group
            // layout and Left alignment.
            MainWindow = null;


            Window.WindowOptions options = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BorderTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                ExtraButtonText = null,
                HideButtonToken = null,
            };

            group.SetLayout( AppGame.Layout.TabletLandscape );
            MainWindow = group.AddWindow( "MainWin", in options );
            if( MainWindow == null ) { Log2.Error( "Could not add window" ); return null; }

            // Add presentables to window.
            MainWindow.SetColour( 0f, 0f, 0f, 1f );
            MainWindow.SetScale( 1f, 1f );
            MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
            MainWindow.SetScrollRange( 0f, 0f );
            // A failed control add is logged, and the window is still registered and returned.
            if( !AddTabletLandscapeControls( MainWindow ) ) Log2.Error( "Could not add buttons to window" );
        
            MainWindow.SetPopupMenu( this );
            
            return MainWindow;
        }
        
		// Add the buttons, etc. within the "MainWin" window for Tablet landscape.
        public bool AddTabletLandscapeControls( Window window )
        {
            // Resets the same twenty fields as the other tablet and phone landscape methods.
            TitleLabel = null;
            ViewArea = null;
            DoneButton = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            LoopButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindVeryFastButton = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            ForwardVeryFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;

            if (window == null) { Log2.Error("No window"); return false; }

            bool member_add = true;

            // Add presentables to window.
            {
                // The title is a 640 by 45 heading strip. Unlike the portrait layouts, it has no
                // auto-fit.
                TitleLabel = window.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "Heading", "Unset", 0f, 0f, 640f, 45f);
                if (TitleLabel != null) { TitleLabel.SetFont("Main"); TitleLabel.SetTextColour(1f, 1f, 1f, .7f); TitleLabel.SetScale(1f, 1f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // ViewArea spans y 45..480 below the title.
                ViewArea = window.GetFirstGroup().AddControl("ViewArea", Control.ControlKind.Button, "Back2", "", 0f, 45f, 640f, 435f);
                if (ViewArea != null) { ViewArea.SetFont("Main"); ViewArea.SetTextColour(1f, 1f, 1f, .7f); ViewArea.SetScale(1f, 1f); ViewArea.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // In this layout Done has auto-fit on, and the title does not.
                DoneButton = window.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 5f, 6f, 70f, 35f);
                if (DoneButton != null) { DoneButton.SetAutoFit(true); DoneButton.SetFont("Main"); DoneButton.SetTextColour(1f, 1f, 1f, .7f); DoneButton.SetScale(0.9f, 0.9f); DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); DoneButton.SetTextKey("Common_ButtonGoBack"); }
                else member_add = false;

                // ControlsBg is centred: (640 - 400) / 2 = 120, so it spans 120..520 and covers y
                // 418..462.
                ControlsBackground = window.GetFirstGroup().AddControl("ControlsBg", Control.ControlKind.Text2, "Back2", "", 120f, 418f, 400f, 44f);
                if (ControlsBackground != null) { ControlsBackground.SetFont("Main"); ControlsBackground.SetTextColour(1f, 1f, 1f, .7f); ControlsBackground.SetScale(1f, 1f); ControlsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // The first row sits at y 425..455: Play 127.5..182.5, Restart 192.5..262.5,
                // Slower 287.5..322.5, Speed 327.5..387.5, Faster 392.5..427.5 and Loop
                // 452.5..512.5.
                PlayButton = window.GetFirstGroup().AddControl("Play", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 127.5f, 425f, 55f, 30f);
                if (PlayButton != null) { PlayButton.SetFont("Main"); PlayButton.SetTextColour(1f, 1f, 1f, .7f); PlayButton.SetScale(0.9f, 0.9f); PlayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); PlayButton.SetTextKey("Misc_MediaPause"); }
                else member_add = false;

                SpeedLabel = window.GetFirstGroup().AddControl("Speed", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Speed", 327.5f, 425f, 60f, 30f);
                if (SpeedLabel != null) { SpeedLabel.SetDisabled(true); SpeedLabel.SetFont("Main"); SpeedLabel.SetTextColour(1f, 1f, 1f, .7f); SpeedLabel.SetScale(0.9f, 0.9f); SpeedLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); SpeedLabel.SetTextKey("Scores_Speed"); }
                else member_add = false;

                SlowerButton = window.GetFirstGroup().AddControl("Slower", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 287.5f, 425f, 35f, 30f);
                if (SlowerButton != null) { SlowerButton.SetFont("Main"); SlowerButton.SetTextColour(1f, 1f, 1f, .7f); SlowerButton.SetScale(0.9f, 0.9f); SlowerButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                FasterButton = window.GetFirstGroup().AddControl("Faster", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 392.5f, 425f, 35f, 30f);
                if (FasterButton != null) { FasterButton.SetFont("Main"); FasterButton.SetTextColour(1f, 1f, 1f, .7f); FasterButton.SetScale(0.9f, 0.9f); FasterButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RestartButton = window.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 192.5f, 425f, 70f, 30f);
                if (RestartButton != null) { RestartButton.SetFont("Main"); RestartButton.SetTextColour(1f, 1f, 1f, .7f); RestartButton.SetScale(0.9f, 0.9f); RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); RestartButton.SetTextKey("Misc_MediaRestart"); }
                else member_add = false;

                LoopButton = window.GetFirstGroup().AddControl("Loop", Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Loop", 452.5f, 425f, 60f, 30f);
                // Loop is created disabled only in this layout; every other layout leaves it
                // enabled.
                if (LoopButton != null) { LoopButton.SetDisabled(true); LoopButton.SetFont("Main"); LoopButton.SetTextColour(1f, 1f, 1f, .7f); LoopButton.SetScale(0.9f, 0.9f); LoopButton.SetAlignment(TextRenderer.HorizontalAlignment.Left); LoopButton.SetTextKey("Misc_MediaLoop"); }
                else member_add = false;

                // The second background covers x 5..635 and y 360..405, with the 'No.' label
                // inside it at 15..180 and y 370..395.
                Controls2Background = window.GetFirstGroup().AddControl("Controls2Bg", Control.ControlKind.Text2, "Back1", "", 5f, 360f, 630f, 45f);
                if (Controls2Background != null) { Controls2Background.SetFont("Main"); Controls2Background.SetTextColour(1f, 1f, 1f, .7f); Controls2Background.SetScale(1f, 1f); Controls2Background.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                CurrentAnimNumberLabel = window.GetFirstGroup().AddControl("CurAnimNum", Control.ControlKind.Text2, "Back2", "No.", 15f, 370f, 165f, 25f);
                if (CurrentAnimNumberLabel != null) { CurrentAnimNumberLabel.SetFont("Main"); CurrentAnimNumberLabel.SetTextColour(1f, 1f, 1f, .7f); CurrentAnimNumberLabel.SetScale(0.75f, 0.9f); CurrentAnimNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                // Seek slots match phone landscape, 45 by 35 at y 365..400 and spaced 50 px apart,
                // but auto-fit is turned on here.
                RewindVeryFastButton = window.GetFirstGroup().AddControl("RewindVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 190f, 365f, 45f, 35f);
                if (RewindVeryFastButton != null) { RewindVeryFastButton.SetAutoFit(true); RewindVeryFastButton.SetFont("Main"); RewindVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindVeryFastButton.SetScale(0.75f, 0.9f); RewindVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindFastButton = window.GetFirstGroup().AddControl("RewindFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<<", 240f, 365f, 45f, 35f);
                if (RewindFastButton != null) { RewindFastButton.SetAutoFit(true); RewindFastButton.SetFont("Main"); RewindFastButton.SetTextColour(1f, 1f, 1f, .7f); RewindFastButton.SetScale(0.75f, 0.9f); RewindFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                RewindButton = window.GetFirstGroup().AddControl("Rewind", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 290f, 365f, 45f, 35f);
                if (RewindButton != null) { RewindButton.SetAutoFit(true); RewindButton.SetFont("Main"); RewindButton.SetTextColour(1f, 1f, 1f, .7f); RewindButton.SetScale(0.75f, 0.9f); RewindButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardButton = window.GetFirstGroup().AddControl("Forward", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 340f, 365f, 45f, 35f);
                if (ForwardButton != null) { ForwardButton.SetAutoFit(true); ForwardButton.SetFont("Main"); ForwardButton.SetTextColour(1f, 1f, 1f, .7f); ForwardButton.SetScale(0.75f, 0.9f); ForwardButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardFastButton = window.GetFirstGroup().AddControl("ForwardFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>", 390f, 365f, 45f, 35f);
                if (ForwardFastButton != null) { ForwardFastButton.SetAutoFit(true); ForwardFastButton.SetFont("Main"); ForwardFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardFastButton.SetScale(0.75f, 0.9f); ForwardFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                ForwardVeryFastButton = window.GetFirstGroup().AddControl("ForwardVeryFast", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">>>", 440f, 365f, 45f, 35f);
                if (ForwardVeryFastButton != null) { ForwardVeryFastButton.SetAutoFit(true); ForwardVeryFastButton.SetFont("Main"); ForwardVeryFastButton.SetTextColour(1f, 1f, 1f, .7f); ForwardVeryFastButton.SetScale(0.75f, 0.9f); ForwardVeryFastButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                AddTextButton = window.GetFirstGroup().AddControl("AddText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "AddT", 500f, 365f, 60f, 35f);
                // AddText and DelText are disabled as in the other landscape and tablet layouts,
                // and here they also have auto-fit on.
                if (AddTextButton != null) { AddTextButton.SetDisabled(true); AddTextButton.SetAutoFit(true); AddTextButton.SetFont("Main"); AddTextButton.SetTextColour(1f, 1f, 1f, .7f); AddTextButton.SetScale(0.75f, 0.9f); AddTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;

                DeleteTextButton = window.GetFirstGroup().AddControl("DelText", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "DelT", 570f, 365f, 60f, 35f);
                if (DeleteTextButton != null) { DeleteTextButton.SetDisabled(true); DeleteTextButton.SetAutoFit(true); DeleteTextButton.SetFont("Main"); DeleteTextButton.SetTextColour(1f, 1f, 1f, .7f); DeleteTextButton.SetScale(0.75f, 0.9f); DeleteTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                else member_add = false;
			}
			
            // Reports false after logging once if any control in this layout failed to add.
            if( !member_add ) { Log2.Error( "Could not add button(s) to window" ); return false; }
            
            return true;
        }

		// Clear all references to the page, window and controls.
		public override void Initialize( )
		{
            // Nulls the page, the window and every control field used by any of the five layouts,
            // but leaves Theme unchanged. It only drops references; nothing is removed from the
            // collection or the window. The constructors call it before any controller is
            // attached.
            PlayerPage = null;
            MainWindow = null;
            TitleLabel = null;
            ViewArea = null;
            ControlsBackground = null;
            PlayButton = null;
            SpeedLabel = null;
            SlowerButton = null;
            FasterButton = null;
            RestartButton = null;
            LoopButton = null;
            DoneButton = null;
            Controls2Background = null;
            CurrentAnimNumberLabel = null;
            RewindFastButton = null;
            RewindButton = null;
            ForwardButton = null;
            ForwardFastButton = null;
            AddTextButton = null;
            DeleteTextButton = null;
            CutStartButton = null;
            CutEndButton = null;
            CutButton = null;
            RewindVeryFastButton = null;
            ForwardVeryFastButton = null;
            TitleFrame = null;
        }
    }
}
