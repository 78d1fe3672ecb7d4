/*
 * Builds the scores screen's window and controls for the layout that the message window manager
 * reports, and keeps references to everything it creates in public fields. Bind or
 * CreateScoresCollection adds a "Scores" collection, by default to the manager's desktop, then
 * picks a Build*Window method from the layout. That method adds a "MainWin" window and calls the
 * matching Add*Controls method to fill it. ApplyLayout runs the same layout dispatch against an
 * existing window, calling only the Add*Controls methods. Each Add*Controls method first nulls all
 * nineteen control fields and then refills them, so after any call the fields hold only controls
 * that call created; SetController or TryBindHost wires the host and fills Screen and DeviceInfo.
 */
using System;

namespace DeckGenerator {
	using App;
	using Core;

	/// <summary>
	/// All of this element's state is the public fields below. They are filled by the builders,
	/// cleared by Initialize and at the start of each Add*Controls call, and can be read or
	/// replaced from outside between builds.
	/// </summary>
	public class ScoresScreen : ScreenElement {
		/// <summary>
		/// Taken from Screen.Host by the constructors and by SetController; it stays null when no
		/// screen is available at construction time.
		/// </summary>
		public AppGame DeviceInfo = null;
		/// <summary>
		/// Holds the "Scores" collection from the last successful CreateScoresCollection. It is
		/// reset to null at the start of every call, so a failed call leaves it null rather than
		/// pointing at an older collection.
		/// </summary>
		public WindowGroup ScoreCollectionRef = null;
		/// <summary>
		/// Window from the most recent Build*Window call. Each builder nulls it before AddWindow,
		/// so it is null after a failed AddWindow.
		/// </summary>
		public Window MainWindow = null;
		/// <summary>
		/// TitleBackground, TitleLabel and Background are Text2 controls. In the desktop layout
		/// they form a visible titled panel behind the list; every device layout creates them
		/// hidden.
		/// </summary>
		public Control TitleBackground = null;
		public Control TitleLabel = null;
		public Control Background = null;
		/// <summary>
		/// Table for the score rows, and the only field created through AddTable rather than
		/// AddControl.
		/// </summary>
		public TableView ScoresList = null;
		/// <summary>
		/// WhichSelector, RangeSelector, DevicesButton and SocialFriendsButton are Input2 controls.
		/// DevicesButton is visible only in the desktop layout and is created hidden in all four
		/// device layouts.
		/// </summary>
		public Control WhichSelector = null;
		public Control RangeSelector = null;
		public Control DevicesButton = null;
		public Control SocialFriendsButton = null;
		/// <summary>
		/// SubmitButton through SystemButton sit in the bottom button row of each layout. The
		/// exception is FindMeButton, which is in the bottom row on the desktop but at the right
		/// end of the top row in every device layout.
		/// </summary>
		public Control SubmitButton = null;
		public Control UpdateButton = null;
		public Control FindMeButton = null;
		public Control SpeedButton = null;
		public Control SystemButton = null;
		/// <summary>
		/// Hidden in the desktop layout, and shown with the Main_NewGame text key at the right end
		/// of the bottom row in every device layout.
		/// </summary>
		public Control NewGameButton = null;
		/// <summary>
		/// Visible only in the desktop layout. The device layouts create it hidden, and their
		/// windows get an extra title-bar button with Reset text and the Stats_Reset token.
		/// </summary>
		public Control ResetButton = null;
		/// <summary>
		/// Single-line text strip placed just above the bottom button row and as wide as the list
		/// in every layout.
		/// </summary>
		public Control InfoLabel = null;
		/// <summary>
		/// DebugDeleteButton and DebugStartButton are created in every layout with text alpha 0.3
		/// and a non-uniform scale of 0.75 by 0.9.
		/// </summary>
		public Control DebugDeleteButton = null;
		public Control DebugStartButton = null;
		/// <summary>
		/// Visible only in the desktop layout, where it is centred under the panel; the device
		/// layouts create it hidden with "Ok" text.
		/// </summary>
		public Control DoneButton = null;

		/// <summary>
		/// Both arguments go to the base constructor first. Initialize then clears every window and
		/// control field. A non-null host is bound through SetController, which asserts that the
		/// host has a screen.
		/// </summary>
		public ScoresScreen( MessageWindowManager d, ScreenHost e ) : base( d, e ) {
			DeviceInfo = null;
			Initialize();
			{
				// A null host is accepted here and binding is simply skipped. SetController itself
				// asserts on a null host.
				if( e != null ) {
					this.SetController( e );
				}
				// Re-reading DeviceInfo from Screen covers the null-host path, so a Screen already
				// present is still picked up. After SetController this repeats the assignment it
				// already made.
				if( Screen != null ) {
					DeviceInfo = Screen.Host;
				}
			}
		}

		/// <summary>
		/// Host-only constructor. It follows the same sequence as the two-argument one, without
		/// passing a message window manager to the base.
		/// </summary>
		public ScoresScreen( ScreenHost d ) : base( d ) {
			DeviceInfo = null;
			Initialize();
			{
				if( d != null ) {
					this.SetController( d );
				}
				if( Screen != null ) {
					DeviceInfo = Screen.Host;
				}
			}
		}

		/// <summary>
		/// Binds the host in three steps, and their order matters: the base records the controller,
		/// Screen is taken from the host, and DeviceInfo is read from that Screen. The assertion is
		/// the only guard; if execution continues past it with a screenless host, the Screen.Host
		/// read dereferences null.
		/// </summary>
		public void SetController( ScreenHost d ) {
			Log2.Assert( d != null && d.GetScreen() != null, "" );
			{
				base.SetController( d );
				Screen = d.GetScreen();
				DeviceInfo = Screen.Host;
			}
		}

		/// <summary>
		/// SetController runs before TryEnter, so Screen and DeviceInfo are already set when the
		/// host receives this element for the given screen id. The result is whatever TryEnter
		/// returns.
		/// </summary>
		public bool TryBindHost( ScreenHost d, ScreenId e ) {
			Log2.Assert( d != null, "" );
			{
				this.SetController( d );
				return d.TryEnter( e, this );
			}
		}

		public override void ApplyData( object d ) {
		}

		public override void Update() {
		}

		public override void HandleEvent( ScreenView d ) {
		}

		/// <summary>
		/// Returns false for every control and event, so this screen handles no control events
		/// itself.
		/// </summary>
		public override bool Dispatch( Control d, Control.ControlEvent e )
		{
			return false;
		}

		/// <summary>
		/// Builds the UI on the manager's default desktop. It returns false only when the manager
		/// is null or CreateScoresCollection returns null. Window or control failures inside the
		/// builders are only logged and still count as success here.
		/// </summary>
		public override bool Bind( MessageWindowManager d ) {
			if( d == null ) {
				Log2.Error( "No mwinp" );
				{ return false; }
			}
			// GetDesktop may return null here; CreateScoresCollection then asks the manager for
			// the desktop again and logs its own error if that is null too.
			if( this.CreateScoresCollection( d, d.GetDesktop() ) == null ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Creates the "Scores" collection and fills it with the window for the manager's current
		/// layout, storing the result in ScoreCollectionRef. It returns null, with the field left
		/// null, when the manager is null, when no desktop can be found, or when AddCollection
		/// fails. Otherwise it returns the new collection, even if a builder logged a failure.
		/// </summary>
		public WindowGroup CreateScoresCollection( MessageWindowManager d, CollectionManager e )
		{
			// Cleared first so that every early return leaves no stale collection behind.
			ScoreCollectionRef = null;
			if( d == null ) {
				Log2.Error( "No mwinp" );
				{ return null; }
			}
			CollectionManager f;
			// A collection manager passed by the caller wins; only a null one falls back to the
			// manager's default desktop.
			if( e != null ) {
				f = e;
			} else {
				f = d.GetDesktop();
				if( f == null ) {
					Log2.Error( "Could not get default desktop" );
					{ return null; }
				}
			}
			WindowGroup g = f.AddCollection( "Scores" );
			if( g != null ) {
				// h records whether any builder has run, so the later !h tests act only as
				// fallbacks.
				bool h = false;
				// The group takes the manager's layout before any builder runs. Each builder then
				// sets the group layout again to the value it builds for; BuildMainWindow sets
				// Desktop.
				g.SetLayout( d.GetLayout() );
				// For PhonePortrait both this test and the next match. BuildMainWindow runs first,
				// then BuildPhonePortraitWindow, which overwrites MainWindow and every control
				// field and leaves the group layout at PhonePortrait.
				if( d.GetLayout() == AppGame.Layout.PhonePortrait ) {
					this.BuildMainWindow( g );
					h = true;
				}
				if( d.GetLayout() == AppGame.Layout.PhonePortrait ) {
					this.BuildPhonePortraitWindow( g );
					h = true;
				}
				// PhoneLandscape, TabletPortrait and TabletLandscape each match exactly one of
				// these three tests, and each sets h.
				if( d.GetLayout() == AppGame.Layout.PhoneLandscape ) {
					this.BuildPhoneLandscapeWindow( g );
					h = true;
				}
				if( d.GetLayout() == AppGame.Layout.TabletPortrait ) {
					this.BuildTabletPortraitWindow( g );
					h = true;
				}
				if( d.GetLayout() == AppGame.Layout.TabletLandscape ) {
					this.BuildTabletLandscapeWindow( g );
					h = true;
				}
				if( !h && d.GetLayout() == AppGame.Layout.TabletPortrait ) {
					this.BuildPhonePortraitWindow( g );
					h = true;
				}
				if( !h && d.GetLayout() == AppGame.Layout.TabletLandscape ) {
					this.BuildPhoneLandscapeWindow( g );
					h = true;
				}
				// A layout matching none of the four values tested above, such as Desktop, ends
				// here with the desktop window.
				if( !h ) {
					this.BuildMainWindow( g );
					h = true;
				}
			} else {
				Log2.Error( "Could not create collection 'Scores'" );
				{ return null; }
			}
			// Reached only when AddCollection succeeded. The Window returned by whichever builder
			// ran is not checked before the collection is stored and returned.
			ScoreCollectionRef = g;
			return g;
		}

		/// <summary>
		/// Adds the layout's controls to an existing window instead of building a new one, using
		/// the same dispatch as CreateScoresCollection. It returns false only for a null window.
		/// For any other window the final fallback makes the result true, because the Add*Controls
		/// results are ignored.
		/// </summary>
		public bool ApplyLayout( AppGame.Layout d, Window e )
		{
			if( e == null ) {
				Log2.ReportDoesNotExist( null );
				{ return false; }
			}
			bool f = false;
			// PhonePortrait matches this test and the next. AddControl is therefore called for the
			// desktop set and then for the phone-portrait set, and the fields end on the second
			// set.
			if( d == AppGame.Layout.PhonePortrait ) {
				this.AddDefaultControls( e );
				f = true;
			}
			if( d == AppGame.Layout.PhonePortrait ) {
				this.AddPhonePortraitControls( e );
				f = true;
			}
			if( d == AppGame.Layout.PhoneLandscape ) {
				this.AddPhoneLandscapeControls( e );
				f = true;
			}
			if( d == AppGame.Layout.TabletPortrait ) {
				this.AddTabletPortraitControls( e );
				f = true;
			}
			if( d == AppGame.Layout.TabletLandscape ) {
				this.AddTabletLandscapeControls( e );
				f = true;
			}
			if( !f && d == AppGame.Layout.TabletPortrait ) {
				this.AddPhonePortraitControls( e );
				f = true;
			}
			if( !f && d == AppGame.Layout.TabletLandscape ) {
				this.AddPhoneLandscapeControls( e );
				f = true;
			}
			// Any layout not matched above gets the desktop controls, which keeps the result true
			// for a non-null window.
			if( !f ) {
				this.AddDefaultControls( e );
				f = true;
			}
			return f;
		}

		/// <summary>
		/// Builds a fixed 640 by 480 window at the origin with no title bar, no hide or extra
		/// button and "MWIN_TEXBUT_NONE" textures, then fills it through AddDefaultControls. It
		/// returns null only when AddWindow fails. A control failure is logged, and the window is
		/// still returned with whatever controls were created.
		/// </summary>
		public Window BuildMainWindow( WindowGroup d )
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() { Placement = Window.WindowPlacement.Default, X = 0F, Y = 0F, Width = 640F, Height = 480F, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, ExtraButtonText = null, TitleKey = null, HideButtonToken = null, ExtraButtonToken = null };
			// Sets the group layout to Desktop before the window is added, replacing the layout
			// CreateScoresCollection set.
			d.SetLayout( AppGame.Layout.Desktop );
			MainWindow = d.AddWindow( "MainWin", e );
			if( MainWindow == null ) {
				Log2.Error( "Could not add window" );
				{ return null; }
			}
			// This window is fully opaque and left aligned, unlike the device windows, which use
			// alpha 0.8 and centred alignment.
			MainWindow.SetColour( 1F, 1F, 1F, 1F );
			MainWindow.SetScale( 1F, 1F );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Left );
			// Every builder gives its window a zero scroll range on both axes.
			MainWindow.SetScrollRange( 0F, 0F );
			if( !this.AddDefaultControls( MainWindow ) ) {
				Log2.Error( "Could not add buttons to window" );
			}
			// As in every builder, the window is handed this screen through SetPopupMenu only
			// after the controls have been added.
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}

		/// <summary>
		/// Fills a window with the desktop layout: a titled panel from x 215 to 625 that holds the
		/// selector row, the list, the info line and the bottom buttons, with Done below it. Each
		/// control is still attempted after an earlier one fails. The flag e records any null
		/// result, and a single error is logged at the end.
		/// </summary>
		public bool AddDefaultControls( Window d )
		{
			// All nineteen fields are cleared before the null check, so a null window leaves them
			// all null rather than pointing at controls from an earlier build.
			TitleBackground = null;
			TitleLabel = null;
			Background = null;
			ScoresList = null;
			WhichSelector = null;
			RangeSelector = null;
			DevicesButton = null;
			SocialFriendsButton = null;
			SubmitButton = null;
			UpdateButton = null;
			FindMeButton = null;
			SpeedButton = null;
			SystemButton = null;
			NewGameButton = null;
			ResetButton = null;
			InfoLabel = null;
			DebugDeleteButton = null;
			DebugStartButton = null;
			DoneButton = null;
			if( d == null ) {
				Log2.Error( "No window" );
				{ return false; }
			}
			bool e = true;
			// Title band from y 69 to 105. The label created next is inset 15 on each side of it:
			// 215 + 15 = 230 and 410 - 30 = 380.
			TitleBackground = d.GetFirstGroup().AddControl( "TitleBg", Control.ControlKind.Text2, "Back1", "", 215F, 69F, 410F, 36F );
			if( TitleBackground != null ) {
				TitleBackground.SetFont( "Main" );
				TitleBackground.SetColour( 1F, 1F, 1F, 0.8F );
				TitleBackground.SetScale( 1F, 1F );
				TitleBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Created with the literal text "Scores" and then given the Scores_GameText text key.
			TitleLabel = d.GetFirstGroup().AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores", 230F, 69F, 380F, 36F );
			if( TitleLabel != null ) {
				TitleLabel.SetFont( "Main" );
				TitleLabel.SetColour( 1F, 1F, 1F, 0.8F );
				TitleLabel.SetScale( 1F, 1F );
				TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleLabel.SetTextKey( "Scores_GameText" );
			} else {
				e = false;
			}
			// Panel placed directly under the title band (69 + 36 = 105) and running down to y
			// 425.
			Background = d.GetFirstGroup().AddControl( "Bg", Control.ControlKind.Text2, "Back1", "", 215F, 105F, 410F, 320F );
			if( Background != null ) {
				Background.SetFont( "Main" );
				Background.SetColour( 1F, 1F, 1F, 0.8F );
				Background.SetScale( 1F, 1F );
				Background.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// List inset 10 on each side of the panel (215 + 10 = 225, 410 - 20 = 390), spanning y
			// 145 to 385, below the selector row.
			ScoresList = d.GetFirstGroup().AddTable( "Scores", "MWIN_TEXBUT_NONE", 225F, 145F, 390F, 240F );
			if( ScoresList != null ) {
				ScoresList.SetFont( "Main" );
				ScoresList.SetColour( 1F, 1F, 1F, 0.7F );
				ScoresList.SetScale( 0.9F, 0.9F );
				ScoresList.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Selector row at y 116, height 20. The widths 80, 140, 70 and 80 total 370 across the
			// 390-wide list area. The 20 left over gives three gaps of about 6.67, hence x 225,
			// 311.67, 458.33 and 535, ending at 615.
			WhichSelector = d.GetFirstGroup().AddControl( "Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 225F, 116F, 80F, 20F );
			if( WhichSelector != null ) {
				WhichSelector.SetFont( "Main" );
				WhichSelector.SetColour( 1F, 1F, 1F, 0.7F );
				WhichSelector.SetScale( 0.8F, 0.8F );
				WhichSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			RangeSelector = d.GetFirstGroup().AddControl( "Range", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 311.67F, 116F, 140F, 20F );
			if( RangeSelector != null ) {
				RangeSelector.SetFont( "Main" );
				RangeSelector.SetColour( 1F, 1F, 1F, 0.7F );
				RangeSelector.SetScale( 0.8F, 0.8F );
				RangeSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			DevicesButton = d.GetFirstGroup().AddControl( "Devices", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 458.33F, 116F, 70F, 20F );
			if( DevicesButton != null ) {
				DevicesButton.SetFont( "Main" );
				DevicesButton.SetColour( 1F, 1F, 1F, 0.7F );
				DevicesButton.SetScale( 0.8F, 0.8F );
				DevicesButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			SocialFriendsButton = d.GetFirstGroup().AddControl( "SFriends", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 535F, 116F, 80F, 20F );
			if( SocialFriendsButton != null ) {
				SocialFriendsButton.SetFont( "Main" );
				SocialFriendsButton.SetColour( 1F, 1F, 1F, 0.7F );
				SocialFriendsButton.SetScale( 0.8F, 0.8F );
				SocialFriendsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Bottom row at y 393, height 25. The widths 65, 65, 31.45, 70, 65 and 50 total
			// 346.45. The remaining 43.55 of the 390 width splits into five gaps of 8.71, hence x
			// 225, 298.71, 372.42, 412.58, 491.29 and 565, ending at 615.
			SubmitButton = d.GetFirstGroup().AddControl( "Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 225F, 393F, 65F, 25F );
			if( SubmitButton != null ) {
				SubmitButton.SetFont( "Main" );
				SubmitButton.SetColour( 1F, 1F, 1F, 0.7F );
				SubmitButton.SetScale( 0.9F, 0.9F );
				SubmitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SubmitButton.SetTextKey( "Scores_Submit" );
			} else {
				e = false;
			}
			UpdateButton = d.GetFirstGroup().AddControl( "Update", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Update", 298.71F, 393F, 65F, 25F );
			if( UpdateButton != null ) {
				UpdateButton.SetFont( "Main" );
				UpdateButton.SetColour( 1F, 1F, 1F, 0.7F );
				UpdateButton.SetScale( 0.9F, 0.9F );
				UpdateButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				UpdateButton.SetTextKey( "Scores_Update" );
			} else {
				e = false;
			}
			FindMeButton = d.GetFirstGroup().AddControl( "FindMe", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Me", 372.42F, 393F, 31.45F, 25F );
			if( FindMeButton != null ) {
				FindMeButton.SetFont( "Main" );
				FindMeButton.SetColour( 1F, 1F, 1F, 0.7F );
				FindMeButton.SetScale( 0.9F, 0.9F );
				FindMeButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				FindMeButton.SetTextKey( "Scores_FindMe" );
			} else {
				e = false;
			}
			SpeedButton = d.GetFirstGroup().AddControl( "Speed", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Speed", 412.58F, 393F, 70F, 25F );
			if( SpeedButton != null ) {
				SpeedButton.SetFont( "Main" );
				SpeedButton.SetColour( 1F, 1F, 1F, 0.7F );
				SpeedButton.SetScale( 0.9F, 0.9F );
				SpeedButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SpeedButton.SetTextKey( "Scores_Speed" );
			} else {
				e = false;
			}
			SystemButton = d.GetFirstGroup().AddControl( "System", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "System", 491.29F, 393F, 65F, 25F );
			if( SystemButton != null ) {
				SystemButton.SetFont( "Main" );
				SystemButton.SetColour( 1F, 1F, 1F, 0.7F );
				SystemButton.SetScale( 0.9F, 0.9F );
				SystemButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SystemButton.SetTextKey( "Scores_System" );
			} else {
				e = false;
			}
			// Created hidden, with text alpha 0.5 and no text key. Its rectangle lies inside the
			// list area.
			NewGameButton = d.GetFirstGroup().AddControl( "NewGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New Game (unused)", 232.85F, 311.03F, 131.71F, 27.04F );
			if( NewGameButton != null ) {
				NewGameButton.SetFont( "Main" );
				NewGameButton.SetColour( 1F, 1F, 1F, 0.7F );
				NewGameButton.SetScale( 0.9F, 0.9F );
				NewGameButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				NewGameButton.SetTextColour( 1F, 1F, 1F, 0.5F );
				NewGameButton.Hide();
			} else {
				e = false;
			}
			// Last slot of the bottom row computed above, drawn at scale 0.8 rather than the row's
			// 0.9.
			ResetButton = d.GetFirstGroup().AddControl( "Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", 565F, 393F, 50F, 25F );
			if( ResetButton != null ) {
				ResetButton.SetFont( "Main" );
				ResetButton.SetColour( 1F, 1F, 1F, 0.7F );
				ResetButton.SetScale( 0.8F, 0.8F );
				ResetButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				ResetButton.SetTextKey( "Scores_Reset" );
			} else {
				e = false;
			}
			// Info line from y 370 to 386, above the bottom row and as wide as the list. It uses
			// the "Black2" texture, where the device layouts use "Back3".
			InfoLabel = d.GetFirstGroup().AddControl( "Info", Control.ControlKind.Text2, "Black2", "Info", 225F, 370F, 390F, 16F );
			if( InfoLabel != null ) {
				InfoLabel.SetFont( "Main" );
				InfoLabel.SetColour( 1F, 1F, 1F, 0.7F );
				InfoLabel.SetScale( 0.9F, 0.9F );
				InfoLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Debug pair at the top right of the list area, x 545 to 580 and 585 to 620, with dim
			// text at alpha 0.3.
			DebugDeleteButton = d.GetFirstGroup().AddControl( "DbgDelete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 545F, 141F, 35F, 15F );
			if( DebugDeleteButton != null ) {
				DebugDeleteButton.SetFont( "Main" );
				DebugDeleteButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugDeleteButton.SetScale( 0.75F, 0.9F );
				DebugDeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugDeleteButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			DebugStartButton = d.GetFirstGroup().AddControl( "DbgStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Start", 585F, 141F, 35F, 15F );
			if( DebugStartButton != null ) {
				DebugStartButton.SetFont( "Main" );
				DebugStartButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugStartButton.SetScale( 0.75F, 0.9F );
				DebugStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugStartButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			// Centred under the panel: 364 + 112 / 2 = 420, which is the panel centre 215 + 410 /
			// 2. It starts at y 426, just below the panel bottom at 425.
			DoneButton = d.GetFirstGroup().AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 364F, 426F, 112F, 31F );
			if( DoneButton != null ) {
				DoneButton.SetFont( "Main" );
				DoneButton.SetColour( 1F, 1F, 1F, 0.8F );
				DoneButton.SetScale( 1F, 1F );
				DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DoneButton.SetTextKey( "Common_ButtonDone" );
			} else {
				e = false;
			}
			// Only a failure reaches this log entry; the fields of the controls that were created
			// stay set.
			if( !e ) {
				Log2.Error( "Could not add button(s) to window" );
				{ return false; }
			}
			return true;
		}

		/// <summary>
		/// Builds the phone-portrait window, 640 wide from y 50 down to 480 (50 + 430). It has a
		/// title bar showing Scores, a hide button labelled Back and an extra button labelled
		/// Reset, each also given a key or token. It then calls AddPhonePortraitControls; a control
		/// failure is logged, but the window is still returned.
		/// </summary>
		public Window BuildPhonePortraitWindow( WindowGroup d )
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() { Placement = Window.WindowPlacement.Default, X = 0F, Y = 50F, Width = 640F, Height = 430F, DragMode = Window.DragMode.None, HasTitleBar = true, HasHideButton = true, HasExtraButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "Scores", HideButtonText = "Back", ExtraButtonText = "Reset", TitleKey = "Scores_GameText", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = "Stats_Reset" };
			// Sets the group layout to PhonePortrait before AddWindow, as each builder does for
			// its own layout.
			d.SetLayout( AppGame.Layout.PhonePortrait );
			MainWindow = d.AddWindow( "MainWin", e );
			if( MainWindow == null ) {
				Log2.Error( "Could not add window" );
				{ return null; }
			}
			// All four device windows share alpha 0.8 and centred alignment.
			MainWindow.SetColour( 1F, 1F, 1F, 0.8F );
			MainWindow.SetScale( 1F, 1F );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			MainWindow.SetScrollRange( 0F, 0F );
			if( !this.AddPhonePortraitControls( MainWindow ) ) {
				Log2.Error( "Could not add buttons to window" );
			}
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}

		/// <summary>
		/// Fills the phone-portrait window with a top row (Which, social friends, Me), a full-width
		/// Range row beneath it, the list from y 110 to 370, the info line and a five-button bottom
		/// row. The title, background, devices, reset and done controls are still created, so their
		/// fields are non-null, but they are hidden. It returns false after one log entry if any
		/// control could not be created.
		/// </summary>
		public bool AddPhonePortraitControls( Window d )
		{
			TitleBackground = null;
			TitleLabel = null;
			Background = null;
			ScoresList = null;
			WhichSelector = null;
			RangeSelector = null;
			DevicesButton = null;
			SocialFriendsButton = null;
			SubmitButton = null;
			UpdateButton = null;
			FindMeButton = null;
			SpeedButton = null;
			SystemButton = null;
			NewGameButton = null;
			ResetButton = null;
			InfoLabel = null;
			DebugDeleteButton = null;
			DebugStartButton = null;
			DoneButton = null;
			if( d == null ) {
				Log2.Error( "No window" );
				{ return false; }
			}
			bool e = true;
			// The three panel controls are created hidden, the title pieces at scale 1.3, so none
			// of the desktop panel shows in this layout.
			TitleBackground = d.GetFirstGroup().AddControl( "TitleBg", Control.ControlKind.Text2, "Back1", "", 20F, 300F, 85F, 45.87F );
			if( TitleBackground != null ) {
				TitleBackground.SetFont( "Main" );
				TitleBackground.SetColour( 1F, 1F, 1F, 0.8F );
				TitleBackground.SetScale( 1.3F, 1.3F );
				TitleBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleBackground.Hide();
			} else {
				e = false;
			}
			TitleLabel = d.GetFirstGroup().AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores", 65F, 310F, 110F, 25F );
			if( TitleLabel != null ) {
				TitleLabel.SetFont( "Main" );
				TitleLabel.SetColour( 1F, 1F, 1F, 0.8F );
				TitleLabel.SetScale( 1.3F, 1.3F );
				TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleLabel.Hide();
			} else {
				e = false;
			}
			Background = d.GetFirstGroup().AddControl( "Bg", Control.ControlKind.Text2, "Back1", "", 465F, 315F, 70F, 40F );
			if( Background != null ) {
				Background.SetFont( "Main" );
				Background.SetColour( 1F, 1F, 1F, 0.8F );
				Background.SetScale( 1F, 1F );
				Background.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				Background.Hide();
			} else {
				e = false;
			}
			// List fills the width with a margin of 10 on each side (10 + 620 + 10 = 640), from y
			// 110 to 370, below the two selector rows at y 5 to 50 and 55 to 100.
			ScoresList = d.GetFirstGroup().AddTable( "Scores", "MWIN_TEXBUT_NONE", 10F, 110F, 620F, 260F );
			if( ScoresList != null ) {
				ScoresList.SetFont( "Main" );
				ScoresList.SetColour( 1F, 1F, 1F, 0.7F );
				ScoresList.SetScale( 0.9F, 0.9F );
				ScoresList.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Top row at y 5, height 45: Which runs from 10 to 268, SFriends from 285 to 545 and
			// Me from 555 to 630. This layout gives the row controls AutoFit; the phone-landscape
			// layout uses none.
			WhichSelector = d.GetFirstGroup().AddControl( "Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 10F, 5F, 258F, 45F );
			if( WhichSelector != null ) {
				WhichSelector.SetAutoFit( true );
				WhichSelector.SetFont( "Main" );
				WhichSelector.SetColour( 1F, 1F, 1F, 0.7F );
				WhichSelector.SetScale( 0.9F, 0.9F );
				WhichSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// In this layout Range gets a full-width second row of its own; the other layouts put
			// it beside Which.
			RangeSelector = d.GetFirstGroup().AddControl( "Range", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 10F, 55F, 620F, 45F );
			if( RangeSelector != null ) {
				RangeSelector.SetAutoFit( true );
				RangeSelector.SetFont( "Main" );
				RangeSelector.SetColour( 1F, 1F, 1F, 0.7F );
				RangeSelector.SetScale( 0.9F, 0.9F );
				RangeSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Created hidden, as in every device layout.
			DevicesButton = d.GetFirstGroup().AddControl( "Devices", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 470F, 325F, 150F, 25F );
			if( DevicesButton != null ) {
				DevicesButton.SetFont( "Main" );
				DevicesButton.SetColour( 1F, 1F, 1F, 0.7F );
				DevicesButton.SetScale( 0.9F, 0.9F );
				DevicesButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DevicesButton.Hide();
			} else {
				e = false;
			}
			SocialFriendsButton = d.GetFirstGroup().AddControl( "SFriends", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 285F, 5F, 260F, 45F );
			if( SocialFriendsButton != null ) {
				SocialFriendsButton.SetAutoFit( true );
				SocialFriendsButton.SetFont( "Main" );
				SocialFriendsButton.SetColour( 1F, 1F, 1F, 0.7F );
				SocialFriendsButton.SetScale( 0.9F, 0.9F );
				SocialFriendsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Bottom row at y 380, height 45, ending at 425 inside the 430-high window. Five
			// 115-wide buttons take 575 of the 620 width, and the remaining 45 gives four gaps of
			// 11.25, hence x 10, 136.25, 262.5, 388.75 and 515.
			SubmitButton = d.GetFirstGroup().AddControl( "Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 10F, 380F, 115F, 45F );
			if( SubmitButton != null ) {
				SubmitButton.SetAutoFit( true );
				SubmitButton.SetFont( "Main" );
				SubmitButton.SetColour( 1F, 1F, 1F, 0.7F );
				SubmitButton.SetScale( 0.9F, 0.9F );
				SubmitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SubmitButton.SetTextKey( "Scores_Submit" );
			} else {
				e = false;
			}
			UpdateButton = d.GetFirstGroup().AddControl( "Update", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Update", 136.25F, 380F, 115F, 45F );
			if( UpdateButton != null ) {
				UpdateButton.SetAutoFit( true );
				UpdateButton.SetFont( "Main" );
				UpdateButton.SetColour( 1F, 1F, 1F, 0.7F );
				UpdateButton.SetScale( 0.9F, 0.9F );
				UpdateButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				UpdateButton.SetTextKey( "Scores_Update" );
			} else {
				e = false;
			}
			// Me closes the top row and ends at 630, in line with the list's right edge.
			FindMeButton = d.GetFirstGroup().AddControl( "FindMe", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Me", 555F, 5F, 75F, 45F );
			if( FindMeButton != null ) {
				FindMeButton.SetAutoFit( true );
				FindMeButton.SetFont( "Main" );
				FindMeButton.SetColour( 1F, 1F, 1F, 0.7F );
				FindMeButton.SetScale( 0.9F, 0.9F );
				FindMeButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				FindMeButton.SetTextKey( "Scores_FindMe" );
			} else {
				e = false;
			}
			SpeedButton = d.GetFirstGroup().AddControl( "Speed", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Speed", 262.5F, 380F, 115F, 45F );
			if( SpeedButton != null ) {
				SpeedButton.SetAutoFit( true );
				SpeedButton.SetFont( "Main" );
				SpeedButton.SetColour( 1F, 1F, 1F, 0.7F );
				SpeedButton.SetScale( 0.9F, 0.9F );
				SpeedButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SpeedButton.SetTextKey( "Scores_Speed" );
			} else {
				e = false;
			}
			SystemButton = d.GetFirstGroup().AddControl( "System", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "System", 388.75F, 380F, 115F, 45F );
			if( SystemButton != null ) {
				SystemButton.SetAutoFit( true );
				SystemButton.SetFont( "Main" );
				SystemButton.SetColour( 1F, 1F, 1F, 0.7F );
				SystemButton.SetScale( 0.9F, 0.9F );
				SystemButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SystemButton.SetTextKey( "Scores_System" );
			} else {
				e = false;
			}
			// Shown in this layout, unlike the desktop one, and given the Main_NewGame text key.
			NewGameButton = d.GetFirstGroup().AddControl( "NewGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 515F, 380F, 115F, 45F );
			if( NewGameButton != null ) {
				NewGameButton.SetAutoFit( true );
				NewGameButton.SetFont( "Main" );
				NewGameButton.SetColour( 1F, 1F, 1F, 0.7F );
				NewGameButton.SetScale( 0.9F, 0.9F );
				NewGameButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				NewGameButton.SetTextKey( "Main_NewGame" );
			} else {
				e = false;
			}
			// Created hidden. The window built by BuildPhonePortraitWindow has an extra title-bar
			// button with Reset text and the Stats_Reset token.
			ResetButton = d.GetFirstGroup().AddControl( "Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", 10F, 140F, 90F, 45F );
			if( ResetButton != null ) {
				ResetButton.SetAutoFit( true );
				ResetButton.SetFont( "Main" );
				ResetButton.SetColour( 1F, 1F, 1F, 0.7F );
				ResetButton.SetScale( 0.9F, 0.9F );
				ResetButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				ResetButton.SetTextColour( 1F, 1F, 1F, 0.6923975F );
				ResetButton.Hide();
			} else {
				e = false;
			}
			// Info line from y 355 to 374 in the "Back3" texture, just above the bottom row at
			// 380.
			InfoLabel = d.GetFirstGroup().AddControl( "Info", Control.ControlKind.Text2, "Back3", "Info", 10F, 355F, 620F, 19F );
			if( InfoLabel != null ) {
				InfoLabel.SetFont( "Main" );
				InfoLabel.SetColour( 1F, 1F, 1F, 0.7F );
				InfoLabel.SetScale( 0.9F, 0.9F );
				InfoLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Debug pair at y 325: Start runs from 255 to 315 and Delete from 325 to 385, so here
			// Start is on the left, unlike the desktop order.
			DebugDeleteButton = d.GetFirstGroup().AddControl( "DbgDelete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 325F, 325F, 60F, 25F );
			if( DebugDeleteButton != null ) {
				DebugDeleteButton.SetAutoFit( true );
				DebugDeleteButton.SetFont( "Main" );
				DebugDeleteButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugDeleteButton.SetScale( 0.75F, 0.9F );
				DebugDeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugDeleteButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			DebugStartButton = d.GetFirstGroup().AddControl( "DbgStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Start", 255F, 325F, 60F, 25F );
			if( DebugStartButton != null ) {
				DebugStartButton.SetAutoFit( true );
				DebugStartButton.SetFont( "Main" );
				DebugStartButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugStartButton.SetScale( 0.75F, 0.9F );
				DebugStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugStartButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			// Done is created hidden, with "Ok" text and no text key.
			DoneButton = d.GetFirstGroup().AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", 35F, 290F, 105F, 49.79F );
			if( DoneButton != null ) {
				DoneButton.SetFont( "Main" );
				DoneButton.SetColour( 1F, 1F, 1F, 0.7F );
				DoneButton.SetScale( 0.9F, 0.9F );
				DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DoneButton.Hide();
			} else {
				e = false;
			}
			if( !e ) {
				Log2.Error( "Could not add button(s) to window" );
				{ return false; }
			}
			return true;
		}

		/// <summary>
		/// Uses the same window options as the phone-portrait window apart from the top edge: y 55
		/// with height 425, again ending at 480. It sets the group layout to PhoneLandscape and
		/// then calls AddPhoneLandscapeControls.
		/// </summary>
		public Window BuildPhoneLandscapeWindow( WindowGroup d )
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() { Placement = Window.WindowPlacement.Default, X = 0F, Y = 55F, Width = 640F, Height = 425F, DragMode = Window.DragMode.None, HasTitleBar = true, HasHideButton = true, HasExtraButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "Scores", HideButtonText = "Back", ExtraButtonText = "Reset", TitleKey = "Scores_GameText", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = "Stats_Reset" };
			d.SetLayout( AppGame.Layout.PhoneLandscape );
			MainWindow = d.AddWindow( "MainWin", e );
			if( MainWindow == null ) {
				Log2.Error( "Could not add window" );
				{ return null; }
			}
			MainWindow.SetColour( 1F, 1F, 1F, 0.8F );
			MainWindow.SetScale( 1F, 1F );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			MainWindow.SetScrollRange( 0F, 0F );
			if( !this.AddPhoneLandscapeControls( MainWindow ) ) {
				Log2.Error( "Could not add buttons to window" );
			}
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}

		/// <summary>
		/// Fills the phone-landscape window with a single top row holding Which, Range, SFriends
		/// and Me, the list from y 65 to 365, the info line and a five-button bottom row. No
		/// control in this layout gets AutoFit. The same six controls as in the other device
		/// layouts are created hidden.
		/// </summary>
		public bool AddPhoneLandscapeControls( Window d )
		{
			TitleBackground = null;
			TitleLabel = null;
			Background = null;
			ScoresList = null;
			WhichSelector = null;
			RangeSelector = null;
			DevicesButton = null;
			SocialFriendsButton = null;
			SubmitButton = null;
			UpdateButton = null;
			FindMeButton = null;
			SpeedButton = null;
			SystemButton = null;
			NewGameButton = null;
			ResetButton = null;
			InfoLabel = null;
			DebugDeleteButton = null;
			DebugStartButton = null;
			DoneButton = null;
			if( d == null ) {
				Log2.Error( "No window" );
				{ return false; }
			}
			bool e = true;
			// The three panel controls sit in small overlapping rectangles around x 15 to 70, y
			// 265 to 310, and are all hidden.
			TitleBackground = d.GetFirstGroup().AddControl( "TitleBg", Control.ControlKind.Text2, "Back1", "", 15F, 265F, 45F, 35F );
			if( TitleBackground != null ) {
				TitleBackground.SetFont( "Main" );
				TitleBackground.SetColour( 1F, 1F, 1F, 0.8F );
				TitleBackground.SetScale( 1.3F, 1.3F );
				TitleBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleBackground.Hide();
			} else {
				e = false;
			}
			TitleLabel = d.GetFirstGroup().AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores", 25F, 265F, 45F, 35F );
			if( TitleLabel != null ) {
				TitleLabel.SetFont( "Main" );
				TitleLabel.SetColour( 1F, 1F, 1F, 0.8F );
				TitleLabel.SetScale( 1.3F, 1.3F );
				TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleLabel.Hide();
			} else {
				e = false;
			}
			Background = d.GetFirstGroup().AddControl( "Bg", Control.ControlKind.Text2, "Back1", "", 20F, 275F, 45F, 35F );
			if( Background != null ) {
				Background.SetFont( "Main" );
				Background.SetColour( 1F, 1F, 1F, 0.8F );
				Background.SetScale( 1F, 1F );
				Background.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				Background.Hide();
			} else {
				e = false;
			}
			// List with a margin of 5 on each side (5 + 630 + 5 = 640), from y 65 to 365, under
			// the top row that ends at 54.79 (5 + 49.79).
			ScoresList = d.GetFirstGroup().AddTable( "Scores", "MWIN_TEXBUT_NONE", 5F, 65F, 630F, 300F );
			if( ScoresList != null ) {
				ScoresList.SetFont( "Main" );
				ScoresList.SetColour( 1F, 1F, 1F, 0.7F );
				ScoresList.SetScale( 0.9F, 0.9F );
				ScoresList.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Top row at y 5, height 49.79: Which runs from 5 to 130, Range from 140 to 430,
			// SFriends from 440 to 582.78 and Me from 590 to 635. That gives gaps of 10, 10 and
			// 7.22, and Me ends at the list's right edge.
			WhichSelector = d.GetFirstGroup().AddControl( "Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 5F, 5F, 125F, 49.79F );
			if( WhichSelector != null ) {
				WhichSelector.SetFont( "Main" );
				WhichSelector.SetColour( 1F, 1F, 1F, 0.7F );
				WhichSelector.SetScale( 0.9F, 0.9F );
				WhichSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			RangeSelector = d.GetFirstGroup().AddControl( "Range", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 140F, 5F, 290F, 49.79F );
			if( RangeSelector != null ) {
				RangeSelector.SetFont( "Main" );
				RangeSelector.SetColour( 1F, 1F, 1F, 0.7F );
				RangeSelector.SetScale( 0.9F, 0.9F );
				RangeSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			DevicesButton = d.GetFirstGroup().AddControl( "Devices", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 480F, 305F, 150F, 25F );
			if( DevicesButton != null ) {
				DevicesButton.SetFont( "Main" );
				DevicesButton.SetColour( 1F, 1F, 1F, 0.7F );
				DevicesButton.SetScale( 0.9F, 0.9F );
				DevicesButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DevicesButton.Hide();
			} else {
				e = false;
			}
			SocialFriendsButton = d.GetFirstGroup().AddControl( "SFriends", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 440F, 5F, 142.78F, 49.79F );
			if( SocialFriendsButton != null ) {
				SocialFriendsButton.SetFont( "Main" );
				SocialFriendsButton.SetColour( 1F, 1F, 1F, 0.7F );
				SocialFriendsButton.SetScale( 0.9F, 0.9F );
				SocialFriendsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Bottom row at y 370, height 49.79, ending at 419.79 inside the 425-high window. The
			// buttons are 100.49 wide on a 130 step, at x 10, 140, 270, 400 and 530; the last ends
			// at 630.49.
			SubmitButton = d.GetFirstGroup().AddControl( "Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 10F, 370F, 100.49F, 49.79F );
			if( SubmitButton != null ) {
				SubmitButton.SetFont( "Main" );
				SubmitButton.SetColour( 1F, 1F, 1F, 0.7F );
				SubmitButton.SetScale( 0.9F, 0.9F );
				SubmitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SubmitButton.SetTextKey( "Scores_Submit" );
			} else {
				e = false;
			}
			UpdateButton = d.GetFirstGroup().AddControl( "Update", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Update", 140F, 370F, 100.49F, 49.79F );
			if( UpdateButton != null ) {
				UpdateButton.SetFont( "Main" );
				UpdateButton.SetColour( 1F, 1F, 1F, 0.7F );
				UpdateButton.SetScale( 0.9F, 0.9F );
				UpdateButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				UpdateButton.SetTextKey( "Scores_Update" );
			} else {
				e = false;
			}
			FindMeButton = d.GetFirstGroup().AddControl( "FindMe", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Me", 590F, 5F, 45F, 49.79F );
			if( FindMeButton != null ) {
				FindMeButton.SetFont( "Main" );
				FindMeButton.SetColour( 1F, 1F, 1F, 0.7F );
				FindMeButton.SetScale( 0.9F, 0.9F );
				FindMeButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				FindMeButton.SetTextKey( "Scores_FindMe" );
			} else {
				e = false;
			}
			SpeedButton = d.GetFirstGroup().AddControl( "Speed", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Speed", 270F, 370F, 100.49F, 49.79F );
			if( SpeedButton != null ) {
				SpeedButton.SetFont( "Main" );
				SpeedButton.SetColour( 1F, 1F, 1F, 0.7F );
				SpeedButton.SetScale( 0.9F, 0.9F );
				SpeedButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SpeedButton.SetTextKey( "Scores_Speed" );
			} else {
				e = false;
			}
			SystemButton = d.GetFirstGroup().AddControl( "System", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "System", 400F, 370F, 100.49F, 49.79F );
			if( SystemButton != null ) {
				SystemButton.SetFont( "Main" );
				SystemButton.SetColour( 1F, 1F, 1F, 0.7F );
				SystemButton.SetScale( 0.9F, 0.9F );
				SystemButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SystemButton.SetTextKey( "Scores_System" );
			} else {
				e = false;
			}
			NewGameButton = d.GetFirstGroup().AddControl( "NewGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 530F, 370F, 100.49F, 49.79F );
			if( NewGameButton != null ) {
				NewGameButton.SetFont( "Main" );
				NewGameButton.SetColour( 1F, 1F, 1F, 0.7F );
				NewGameButton.SetScale( 0.9F, 0.9F );
				NewGameButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				NewGameButton.SetTextKey( "Main_NewGame" );
			} else {
				e = false;
			}
			// Hidden Reset at 60, 80; this layout's window carries a Reset button in its title
			// bar.
			ResetButton = d.GetFirstGroup().AddControl( "Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", 60F, 80F, 70F, 49.79F );
			if( ResetButton != null ) {
				ResetButton.SetFont( "Main" );
				ResetButton.SetColour( 1F, 1F, 1F, 0.7F );
				ResetButton.SetScale( 0.9F, 0.9F );
				ResetButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				ResetButton.SetTextColour( 1F, 1F, 1F, 0.6980737F );
				ResetButton.Hide();
			} else {
				e = false;
			}
			// Info line at y 340, 25 high, ending at y 365 where the list ends.
			InfoLabel = d.GetFirstGroup().AddControl( "Info", Control.ControlKind.Text2, "Back3", "Info", 5F, 340F, 630F, 25F );
			if( InfoLabel != null ) {
				InfoLabel.SetFont( "Main" );
				InfoLabel.SetColour( 1F, 1F, 1F, 0.7F );
				InfoLabel.SetScale( 0.9F, 0.9F );
				InfoLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Debug pair at y 300: Start runs from 270 to 315 and Delete from 325 to 370.
			DebugDeleteButton = d.GetFirstGroup().AddControl( "DbgDelete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 325F, 300F, 45F, 35F );
			if( DebugDeleteButton != null ) {
				DebugDeleteButton.SetFont( "Main" );
				DebugDeleteButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugDeleteButton.SetScale( 0.75F, 0.9F );
				DebugDeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugDeleteButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			DebugStartButton = d.GetFirstGroup().AddControl( "DbgStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Start", 270F, 300F, 45F, 35F );
			if( DebugStartButton != null ) {
				DebugStartButton.SetFont( "Main" );
				DebugStartButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugStartButton.SetScale( 0.75F, 0.9F );
				DebugStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugStartButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			// Done is created hidden with "Ok" text, as in the other device layouts.
			DoneButton = d.GetFirstGroup().AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", 50F, 305F, 45F, 30F );
			if( DoneButton != null ) {
				DoneButton.SetFont( "Main" );
				DoneButton.SetColour( 1F, 1F, 1F, 0.7F );
				DoneButton.SetScale( 0.9F, 0.9F );
				DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DoneButton.Hide();
			} else {
				e = false;
			}
			if( !e ) {
				Log2.Error( "Could not add button(s) to window" );
				{ return false; }
			}
			return true;
		}

		/// <summary>
		/// Tablet-portrait window from y 35 with height 445, ending at 480; its other options match
		/// the phone windows. It sets the group layout to TabletPortrait and calls
		/// AddTabletPortraitControls.
		/// </summary>
		public Window BuildTabletPortraitWindow( WindowGroup d )
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() { Placement = Window.WindowPlacement.Default, X = 0F, Y = 35F, Width = 640F, Height = 445F, DragMode = Window.DragMode.None, HasTitleBar = true, HasHideButton = true, HasExtraButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "Scores", HideButtonText = "Back", ExtraButtonText = "Reset", TitleKey = "Scores_GameText", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = "Stats_Reset" };
			d.SetLayout( AppGame.Layout.TabletPortrait );
			MainWindow = d.AddWindow( "MainWin", e );
			if( MainWindow == null ) {
				Log2.Error( "Could not add window" );
				{ return null; }
			}
			MainWindow.SetColour( 1F, 1F, 1F, 0.8F );
			MainWindow.SetScale( 1F, 1F );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			MainWindow.SetScrollRange( 0F, 0F );
			if( !this.AddTabletPortraitControls( MainWindow ) ) {
				Log2.Error( "Could not add buttons to window" );
			}
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}

		/// <summary>
		/// Fills the tablet-portrait window with one 30-high top row, the list from y 40 to 400,
		/// the info line and a five-button bottom row, with AutoFit on both rows. The title pieces,
		/// the background and Done all share one hidden rectangle at 110, 280, 105.19 by 29.52.
		/// </summary>
		public bool AddTabletPortraitControls( Window d )
		{
			TitleBackground = null;
			TitleLabel = null;
			Background = null;
			ScoresList = null;
			WhichSelector = null;
			RangeSelector = null;
			DevicesButton = null;
			SocialFriendsButton = null;
			SubmitButton = null;
			UpdateButton = null;
			FindMeButton = null;
			SpeedButton = null;
			SystemButton = null;
			NewGameButton = null;
			ResetButton = null;
			InfoLabel = null;
			DebugDeleteButton = null;
			DebugStartButton = null;
			DoneButton = null;
			if( d == null ) {
				Log2.Error( "No window" );
				{ return false; }
			}
			bool e = true;
			TitleBackground = d.GetFirstGroup().AddControl( "TitleBg", Control.ControlKind.Text2, "Back1", "", 110F, 280F, 105.19F, 29.52F );
			if( TitleBackground != null ) {
				TitleBackground.SetFont( "Main" );
				TitleBackground.SetColour( 1F, 1F, 1F, 0.8F );
				TitleBackground.SetScale( 1.3F, 1.3F );
				TitleBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleBackground.Hide();
			} else {
				e = false;
			}
			TitleLabel = d.GetFirstGroup().AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores", 110F, 280F, 105.19F, 29.52F );
			if( TitleLabel != null ) {
				TitleLabel.SetFont( "Main" );
				TitleLabel.SetColour( 1F, 1F, 1F, 0.8F );
				TitleLabel.SetScale( 1.3F, 1.3F );
				TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleLabel.Hide();
			} else {
				e = false;
			}
			Background = d.GetFirstGroup().AddControl( "Bg", Control.ControlKind.Text2, "Back1", "", 110F, 280F, 105.19F, 29.52F );
			if( Background != null ) {
				Background.SetFont( "Main" );
				Background.SetColour( 1F, 1F, 1F, 0.8F );
				Background.SetScale( 1F, 1F );
				Background.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				Background.Hide();
			} else {
				e = false;
			}
			// List from y 40 to 400 with the usual margin of 10 on each side, starting just under
			// the top row, which ends at 35.
			ScoresList = d.GetFirstGroup().AddTable( "Scores", "MWIN_TEXBUT_NONE", 10F, 40F, 620F, 360F );
			if( ScoresList != null ) {
				ScoresList.SetFont( "Main" );
				ScoresList.SetColour( 1F, 1F, 1F, 0.7F );
				ScoresList.SetScale( 0.9F, 0.9F );
				ScoresList.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Top row at y 5, height 30. The widths 120, 300, 130 and 50 total 600, and the
			// remaining 20 of the 620 width gives three gaps of about 6.67, hence x 10, 136.67,
			// 443.33 and 580, ending at 630.
			WhichSelector = d.GetFirstGroup().AddControl( "Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 10F, 5F, 120F, 30F );
			if( WhichSelector != null ) {
				WhichSelector.SetAutoFit( true );
				WhichSelector.SetFont( "Main" );
				WhichSelector.SetColour( 1F, 1F, 1F, 0.7F );
				WhichSelector.SetScale( 0.9F, 0.9F );
				WhichSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			RangeSelector = d.GetFirstGroup().AddControl( "Range", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 136.67F, 5F, 300F, 30F );
			if( RangeSelector != null ) {
				RangeSelector.SetAutoFit( true );
				RangeSelector.SetFont( "Main" );
				RangeSelector.SetColour( 1F, 1F, 1F, 0.7F );
				RangeSelector.SetScale( 0.9F, 0.9F );
				RangeSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Hidden, as in every device layout, at 475, 350.
			DevicesButton = d.GetFirstGroup().AddControl( "Devices", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 475F, 350F, 150F, 25F );
			if( DevicesButton != null ) {
				DevicesButton.SetFont( "Main" );
				DevicesButton.SetColour( 1F, 1F, 1F, 0.7F );
				DevicesButton.SetScale( 0.9F, 0.9F );
				DevicesButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DevicesButton.Hide();
			} else {
				e = false;
			}
			SocialFriendsButton = d.GetFirstGroup().AddControl( "SFriends", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 443.33F, 5F, 130F, 30F );
			if( SocialFriendsButton != null ) {
				SocialFriendsButton.SetAutoFit( true );
				SocialFriendsButton.SetFont( "Main" );
				SocialFriendsButton.SetColour( 1F, 1F, 1F, 0.7F );
				SocialFriendsButton.SetScale( 0.9F, 0.9F );
				SocialFriendsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Bottom row at y 409, height 30, ending at 439 inside the 445-high window. Submit and
			// Update are 110.01 wide and Speed, System and New are 95.01 wide. The x steps are
			// 136.25, 136.25, 121.25 and 121.25, giving 15, 151.25, 287.5, 408.75 and 530.
			SubmitButton = d.GetFirstGroup().AddControl( "Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 15F, 409F, 110.01F, 30F );
			if( SubmitButton != null ) {
				SubmitButton.SetAutoFit( true );
				SubmitButton.SetFont( "Main" );
				SubmitButton.SetColour( 1F, 1F, 1F, 0.7F );
				SubmitButton.SetScale( 0.9F, 0.9F );
				SubmitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SubmitButton.SetTextKey( "Scores_Submit" );
			} else {
				e = false;
			}
			UpdateButton = d.GetFirstGroup().AddControl( "Update", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Update", 151.25F, 409F, 110.01F, 30F );
			if( UpdateButton != null ) {
				UpdateButton.SetAutoFit( true );
				UpdateButton.SetFont( "Main" );
				UpdateButton.SetColour( 1F, 1F, 1F, 0.7F );
				UpdateButton.SetScale( 0.9F, 0.9F );
				UpdateButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				UpdateButton.SetTextKey( "Scores_Update" );
			} else {
				e = false;
			}
			FindMeButton = d.GetFirstGroup().AddControl( "FindMe", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Me", 580F, 5F, 50F, 30F );
			if( FindMeButton != null ) {
				FindMeButton.SetAutoFit( true );
				FindMeButton.SetFont( "Main" );
				FindMeButton.SetColour( 1F, 1F, 1F, 0.7F );
				FindMeButton.SetScale( 0.9F, 0.9F );
				FindMeButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				FindMeButton.SetTextKey( "Scores_FindMe" );
			} else {
				e = false;
			}
			SpeedButton = d.GetFirstGroup().AddControl( "Speed", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Speed", 287.5F, 409F, 95.01F, 30F );
			if( SpeedButton != null ) {
				SpeedButton.SetAutoFit( true );
				SpeedButton.SetFont( "Main" );
				SpeedButton.SetColour( 1F, 1F, 1F, 0.7F );
				SpeedButton.SetScale( 0.9F, 0.9F );
				SpeedButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SpeedButton.SetTextKey( "Scores_Speed" );
			} else {
				e = false;
			}
			SystemButton = d.GetFirstGroup().AddControl( "System", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "System", 408.75F, 409F, 95.01F, 30F );
			if( SystemButton != null ) {
				SystemButton.SetAutoFit( true );
				SystemButton.SetFont( "Main" );
				SystemButton.SetColour( 1F, 1F, 1F, 0.7F );
				SystemButton.SetScale( 0.9F, 0.9F );
				SystemButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SystemButton.SetTextKey( "Scores_System" );
			} else {
				e = false;
			}
			NewGameButton = d.GetFirstGroup().AddControl( "NewGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 530F, 409F, 95.01F, 30F );
			if( NewGameButton != null ) {
				NewGameButton.SetAutoFit( true );
				NewGameButton.SetFont( "Main" );
				NewGameButton.SetColour( 1F, 1F, 1F, 0.7F );
				NewGameButton.SetScale( 0.9F, 0.9F );
				NewGameButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				NewGameButton.SetTextKey( "Main_NewGame" );
			} else {
				e = false;
			}
			// Reset is hidden and, unlike the row controls in this layout, gets no AutoFit.
			ResetButton = d.GetFirstGroup().AddControl( "Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", 65F, 240F, 64.85F, 29.52F );
			if( ResetButton != null ) {
				ResetButton.SetFont( "Main" );
				ResetButton.SetColour( 1F, 1F, 1F, 0.7F );
				ResetButton.SetScale( 0.9F, 0.9F );
				ResetButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				ResetButton.SetTextColour( 1F, 1F, 1F, 0.7977612F );
				ResetButton.Hide();
			} else {
				e = false;
			}
			// Info line from y 385 to 404, just above the bottom row at 409.
			InfoLabel = d.GetFirstGroup().AddControl( "Info", Control.ControlKind.Text2, "Back3", "Info", 10F, 385F, 620F, 19F );
			if( InfoLabel != null ) {
				InfoLabel.SetFont( "Main" );
				InfoLabel.SetColour( 1F, 1F, 1F, 0.7F );
				InfoLabel.SetScale( 0.9F, 0.9F );
				InfoLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Debug pair at y 305: Start runs from 262.5 to 317.5 and Delete from 322.5 to 377.5,
			// leaving a gap of 5.
			DebugDeleteButton = d.GetFirstGroup().AddControl( "DbgDelete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 322.5F, 305F, 55F, 20F );
			if( DebugDeleteButton != null ) {
				DebugDeleteButton.SetFont( "Main" );
				DebugDeleteButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugDeleteButton.SetScale( 0.75F, 0.9F );
				DebugDeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugDeleteButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			DebugStartButton = d.GetFirstGroup().AddControl( "DbgStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Start", 262.5F, 305F, 55F, 20F );
			if( DebugStartButton != null ) {
				DebugStartButton.SetFont( "Main" );
				DebugStartButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugStartButton.SetScale( 0.75F, 0.9F );
				DebugStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugStartButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			// Done is hidden in the same rectangle as the hidden title and background controls.
			DoneButton = d.GetFirstGroup().AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", 110F, 280F, 105.19F, 29.52F );
			if( DoneButton != null ) {
				DoneButton.SetFont( "Main" );
				DoneButton.SetColour( 1F, 1F, 1F, 0.8F );
				DoneButton.SetScale( 1F, 1F );
				DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DoneButton.Hide();
			} else {
				e = false;
			}
			if( !e ) {
				Log2.Error( "Could not add button(s) to window" );
				{ return false; }
			}
			return true;
		}

		/// <summary>
		/// Tablet-landscape window from y 40 with height 440, ending at 480 like every other
		/// window. It sets the group layout to TabletLandscape and calls
		/// AddTabletLandscapeControls.
		/// </summary>
		public Window BuildTabletLandscapeWindow( WindowGroup d )
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() { Placement = Window.WindowPlacement.Default, X = 0F, Y = 40F, Width = 640F, Height = 440F, DragMode = Window.DragMode.None, HasTitleBar = true, HasHideButton = true, HasExtraButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "Scores", HideButtonText = "Back", ExtraButtonText = "Reset", TitleKey = "Scores_GameText", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = "Stats_Reset" };
			d.SetLayout( AppGame.Layout.TabletLandscape );
			MainWindow = d.AddWindow( "MainWin", e );
			if( MainWindow == null ) {
				Log2.Error( "Could not add window" );
				{ return null; }
			}
			MainWindow.SetColour( 1F, 1F, 1F, 0.8F );
			MainWindow.SetScale( 1F, 1F );
			MainWindow.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			MainWindow.SetScrollRange( 0F, 0F );
			if( !this.AddTabletLandscapeControls( MainWindow ) ) {
				Log2.Error( "Could not add buttons to window" );
			}
			MainWindow.SetPopupMenu( this );
			return MainWindow;
		}

		/// <summary>
		/// Fills the tablet-landscape window with a 40-high top row, the list from y 50 to 390, the
		/// info line and a five-button bottom row. Unlike tablet portrait, the rows get no AutoFit,
		/// but the two debug buttons do. The title pieces, the background and Done share one hidden
		/// rectangle at 40, 265, 84.94 by 39.79.
		/// </summary>
		public bool AddTabletLandscapeControls( Window d )
		{
			TitleBackground = null;
			TitleLabel = null;
			Background = null;
			ScoresList = null;
			WhichSelector = null;
			RangeSelector = null;
			DevicesButton = null;
			SocialFriendsButton = null;
			SubmitButton = null;
			UpdateButton = null;
			FindMeButton = null;
			SpeedButton = null;
			SystemButton = null;
			NewGameButton = null;
			ResetButton = null;
			InfoLabel = null;
			DebugDeleteButton = null;
			DebugStartButton = null;
			DoneButton = null;
			if( d == null ) {
				Log2.Error( "No window" );
				{ return false; }
			}
			bool e = true;
			TitleBackground = d.GetFirstGroup().AddControl( "TitleBg", Control.ControlKind.Text2, "Back1", "", 40F, 265F, 84.94F, 39.79F );
			if( TitleBackground != null ) {
				TitleBackground.SetFont( "Main" );
				TitleBackground.SetColour( 1F, 1F, 1F, 0.8F );
				TitleBackground.SetScale( 1.3F, 1.3F );
				TitleBackground.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleBackground.Hide();
			} else {
				e = false;
			}
			TitleLabel = d.GetFirstGroup().AddControl( "Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores", 40F, 265F, 84.94F, 39.79F );
			if( TitleLabel != null ) {
				TitleLabel.SetFont( "Main" );
				TitleLabel.SetColour( 1F, 1F, 1F, 0.8F );
				TitleLabel.SetScale( 1.3F, 1.3F );
				TitleLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				TitleLabel.Hide();
			} else {
				e = false;
			}
			Background = d.GetFirstGroup().AddControl( "Bg", Control.ControlKind.Text2, "Back1", "", 40F, 265F, 84.94F, 39.79F );
			if( Background != null ) {
				Background.SetFont( "Main" );
				Background.SetColour( 1F, 1F, 1F, 0.8F );
				Background.SetScale( 1F, 1F );
				Background.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				Background.Hide();
			} else {
				e = false;
			}
			// List from y 50 to 390, under the top row, which ends at 45.
			ScoresList = d.GetFirstGroup().AddTable( "Scores", "MWIN_TEXBUT_NONE", 10F, 50F, 620F, 340F );
			if( ScoresList != null ) {
				ScoresList.SetFont( "Main" );
				ScoresList.SetColour( 1F, 1F, 1F, 0.7F );
				ScoresList.SetScale( 0.9F, 0.9F );
				ScoresList.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Top row at y 5, height 40. The widths 140, 270, 108.33 and 45 total 563.33, which
			// leaves 56.67 of the 620 width for three gaps of about 18.89, hence x 10, 168.89,
			// 457.78 and 585, ending at 630.
			WhichSelector = d.GetFirstGroup().AddControl( "Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 10F, 5F, 140F, 40F );
			if( WhichSelector != null ) {
				WhichSelector.SetFont( "Main" );
				WhichSelector.SetColour( 1F, 1F, 1F, 0.7F );
				WhichSelector.SetScale( 0.9F, 0.9F );
				WhichSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			RangeSelector = d.GetFirstGroup().AddControl( "Range", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 168.89F, 5F, 270F, 40F );
			if( RangeSelector != null ) {
				RangeSelector.SetFont( "Main" );
				RangeSelector.SetColour( 1F, 1F, 1F, 0.7F );
				RangeSelector.SetScale( 0.9F, 0.9F );
				RangeSelector.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			DevicesButton = d.GetFirstGroup().AddControl( "Devices", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 475F, 335F, 150F, 25F );
			if( DevicesButton != null ) {
				DevicesButton.SetFont( "Main" );
				DevicesButton.SetColour( 1F, 1F, 1F, 0.7F );
				DevicesButton.SetScale( 0.9F, 0.9F );
				DevicesButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DevicesButton.Hide();
			} else {
				e = false;
			}
			SocialFriendsButton = d.GetFirstGroup().AddControl( "SFriends", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 457.78F, 5F, 108.33F, 40F );
			if( SocialFriendsButton != null ) {
				SocialFriendsButton.SetFont( "Main" );
				SocialFriendsButton.SetColour( 1F, 1F, 1F, 0.7F );
				SocialFriendsButton.SetScale( 0.9F, 0.9F );
				SocialFriendsButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Bottom row at y 393, height 39.79, ending at 432.79 inside the 440-high window. The
			// x positions are 10, 148.75, 287.5, 411.25 and 535; Submit and Update are 110.01 wide
			// and the rest are 95.01.
			SubmitButton = d.GetFirstGroup().AddControl( "Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 10F, 393F, 110.01F, 39.79F );
			if( SubmitButton != null ) {
				SubmitButton.SetFont( "Main" );
				SubmitButton.SetColour( 1F, 1F, 1F, 0.7F );
				SubmitButton.SetScale( 0.9F, 0.9F );
				SubmitButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SubmitButton.SetTextKey( "Scores_Submit" );
			} else {
				e = false;
			}
			UpdateButton = d.GetFirstGroup().AddControl( "Update", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Update", 148.75F, 393F, 110.01F, 39.79F );
			if( UpdateButton != null ) {
				UpdateButton.SetFont( "Main" );
				UpdateButton.SetColour( 1F, 1F, 1F, 0.7F );
				UpdateButton.SetScale( 0.9F, 0.9F );
				UpdateButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				UpdateButton.SetTextKey( "Scores_Update" );
			} else {
				e = false;
			}
			FindMeButton = d.GetFirstGroup().AddControl( "FindMe", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Me", 585F, 5F, 45F, 40F );
			if( FindMeButton != null ) {
				FindMeButton.SetFont( "Main" );
				FindMeButton.SetColour( 1F, 1F, 1F, 0.7F );
				FindMeButton.SetScale( 0.9F, 0.9F );
				FindMeButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				FindMeButton.SetTextKey( "Scores_FindMe" );
			} else {
				e = false;
			}
			SpeedButton = d.GetFirstGroup().AddControl( "Speed", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Speed", 287.5F, 393F, 95.01F, 39.79F );
			if( SpeedButton != null ) {
				SpeedButton.SetFont( "Main" );
				SpeedButton.SetColour( 1F, 1F, 1F, 0.7F );
				SpeedButton.SetScale( 0.9F, 0.9F );
				SpeedButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SpeedButton.SetTextKey( "Scores_Speed" );
			} else {
				e = false;
			}
			// System gets alpha 0.8 and scale 1 here, where the other bottom-row buttons in this
			// layout use 0.7 and 0.9.
			SystemButton = d.GetFirstGroup().AddControl( "System", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "System", 411.25F, 393F, 95.01F, 39.79F );
			if( SystemButton != null ) {
				SystemButton.SetFont( "Main" );
				SystemButton.SetColour( 1F, 1F, 1F, 0.8F );
				SystemButton.SetScale( 1F, 1F );
				SystemButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				SystemButton.SetTextKey( "Scores_System" );
			} else {
				e = false;
			}
			NewGameButton = d.GetFirstGroup().AddControl( "NewGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 535F, 393F, 95.01F, 39.79F );
			if( NewGameButton != null ) {
				NewGameButton.SetFont( "Main" );
				NewGameButton.SetColour( 1F, 1F, 1F, 0.7F );
				NewGameButton.SetScale( 0.9F, 0.9F );
				NewGameButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				NewGameButton.SetTextKey( "Main_NewGame" );
			} else {
				e = false;
			}
			// Hidden Reset at 30, 265, overlapping the shared hidden rectangle.
			ResetButton = d.GetFirstGroup().AddControl( "Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", 30F, 265F, 59F, 39.79F );
			if( ResetButton != null ) {
				ResetButton.SetFont( "Main" );
				ResetButton.SetColour( 1F, 1F, 1F, 0.8F );
				ResetButton.SetScale( 1F, 1F );
				ResetButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				ResetButton.SetTextColour( 1F, 1F, 1F, 0.800625F );
				ResetButton.Hide();
			} else {
				e = false;
			}
			// Info line from y 370 to 389, above the bottom row at 393.
			InfoLabel = d.GetFirstGroup().AddControl( "Info", Control.ControlKind.Text2, "Back3", "Info", 10F, 370F, 620F, 19F );
			if( InfoLabel != null ) {
				InfoLabel.SetFont( "Main" );
				InfoLabel.SetColour( 1F, 1F, 1F, 0.7F );
				InfoLabel.SetScale( 0.9F, 0.9F );
				InfoLabel.SetAlignment( TextRenderer.HorizontalAlignment.Center );
			} else {
				e = false;
			}
			// Debug pair at y 340, both with AutoFit: Start runs from 257.5 to 317.5 and Delete
			// from 322.5 to 382.5, leaving a gap of 5.
			DebugDeleteButton = d.GetFirstGroup().AddControl( "DbgDelete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 322.5F, 340F, 60F, 25F );
			if( DebugDeleteButton != null ) {
				DebugDeleteButton.SetAutoFit( true );
				DebugDeleteButton.SetFont( "Main" );
				DebugDeleteButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugDeleteButton.SetScale( 0.75F, 0.9F );
				DebugDeleteButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugDeleteButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			DebugStartButton = d.GetFirstGroup().AddControl( "DbgStart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Start", 257.5F, 340F, 60F, 25F );
			if( DebugStartButton != null ) {
				DebugStartButton.SetAutoFit( true );
				DebugStartButton.SetFont( "Main" );
				DebugStartButton.SetColour( 1F, 1F, 1F, 0.7F );
				DebugStartButton.SetScale( 0.75F, 0.9F );
				DebugStartButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DebugStartButton.SetTextColour( 1F, 1F, 1F, 0.3F );
			} else {
				e = false;
			}
			// Done is hidden in the same rectangle as the hidden title and background controls.
			DoneButton = d.GetFirstGroup().AddControl( "Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", 40F, 265F, 84.94F, 39.79F );
			if( DoneButton != null ) {
				DoneButton.SetFont( "Main" );
				DoneButton.SetColour( 1F, 1F, 1F, 0.8F );
				DoneButton.SetScale( 1F, 1F );
				DoneButton.SetAlignment( TextRenderer.HorizontalAlignment.Center );
				DoneButton.Hide();
			} else {
				e = false;
			}
			if( !e ) {
				Log2.Error( "Could not add button(s) to window" );
				{ return false; }
			}
			return true;
		}

		/// <summary>
		/// Clears the collection field, the window field and all nineteen control fields, but not
		/// DeviceInfo, which the constructors set themselves. Both constructors call it right after
		/// the base constructor, so every field starts null before any host is bound. It creates
		/// nothing; windows and controls come only from the builders.
		/// </summary>
		public override void Initialize() {
			{
				ScoreCollectionRef = null;
				MainWindow = null;
				TitleBackground = null;
				TitleLabel = null;
				Background = null;
				ScoresList = null;
				WhichSelector = null;
				RangeSelector = null;
				DevicesButton = null;
				SocialFriendsButton = null;
				SubmitButton = null;
				UpdateButton = null;
				FindMeButton = null;
				SpeedButton = null;
				SystemButton = null;
				NewGameButton = null;
				ResetButton = null;
				InfoLabel = null;
				DebugDeleteButton = null;
				DebugStartButton = null;
				DoneButton = null;
			}
		}
	}
}
