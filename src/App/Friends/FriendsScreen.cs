/*
 * Builds the friends list screen. The screen is a fixed 640 by 480 window holding a title, a dark
 * backing panel, a table of friends, an input control, a back button and a "?" button, with one
 * set of positions for each device layout. Bind or CreateFriendsList adds a "FriendsList" window
 * group to a desktop and picks a window builder from the manager's current layout. Each
 * Create...Window builder makes the "MainWin" window and calls its matching Add...Buttons method,
 * while ArrangeForLayout runs only the Add...Buttons step on a window the caller supplies. All
 * builders share the public control fields: each Add...Buttons call nulls all six before
 * recreating them, so the fields describe the last build.
 */
using Ionic.Zlib;

using Core;
using App;
using DeckGenerator;

namespace App.Friends
{
	/// <summary>
	/// Friends window.
	/// </summary>
	public class FriendsScreen : ScreenElement
	{
		/// <summary>
		/// Host taken from Screen.Host once a controller is set; it stays null if Screen is still
		/// null after construction.
		/// </summary>
		public AppGame Display;
		/// <summary>
		/// Group returned by the last successful CreateFriendsList; it is reset to null at the
		/// start of each call, so a failed call leaves it null.
		/// </summary>
		public WindowGroup FriendsCollection;
		/// <summary>
		/// Window built by the most recent Create...Window call; it is null if that call's
		/// AddWindow failed.
		/// </summary>
		public Window MainWindow;
		/// <summary>
		/// Each of the six control fields is nulled and refilled by every Add...Buttons call, so
		/// they point into the last window given controls; a control whose Add returned null stays
		/// null.
		/// </summary>
		public Control TitleLabel;
		public Control BackgroundPanel;
		/// <summary>
		/// Made with AddTable rather than Add, unlike the other five controls.
		/// </summary>
		public TableView FriendsView;
		/// <summary>
		/// Made with ControlKind.Input2 and empty text, unlike the other buttons.
		/// </summary>
		public Control SetButton;
		public Control BackButton;
		public Control SetInfoButton;

		/// <summary>
		/// Display is set to null and Initialize clears the control fields before SetController
		/// runs, so linking happens on a blank screen. With a null host, Display is taken from
		/// Screen only if the base constructor already set it.
		/// </summary>
		public FriendsScreen (MessageWindowManager p, ScreenHost d) : base (p, d)
		{
			Display = null;
			Initialize ();
			if (d != null) {
				SetController (d);
			}
			if (Screen != null) {
				Display = Screen.Host;
			}
		}
		
		/// <summary>
		/// Same sequence as the other constructor, for a screen built without a
		/// MessageWindowManager.
		/// </summary>
		public FriendsScreen (ScreenHost d) : base (d)
		{
			Display = null;
			Initialize ();
			if (d != null) {
				SetController (d);
			}
			if (Screen != null) {
				Display = Screen.Host;
			}
		}
		
		/// <summary>
		/// Asserts that d and its screen exist and passes d to the base. It then caches d's screen
		/// in Screen and that screen's Host in Display.
		/// </summary>
		public void SetController (ScreenHost d)
		{
			Log2.Assert (d != null && d.GetScreen () != null, "");
			base.SetController (d);
			Screen = d.GetScreen ();
			Display = Screen.Host;
		}
		
		/// <summary>
		/// Links the screen to d first, so that Screen and Display are set. It then asks d to enter
		/// the screen id up with this screen and returns whatever TryEnter reports.
		/// </summary>
		public bool AttachAndShow (ScreenHost d, ScreenId up)
		{
			Log2.Assert (d != null, "");
			SetController (d);
			return d.TryEnter (up, this);
		}


		public override void ApplyData (object data)
		{
		}


		public override void Update ()
		{
		}


		public override void HandleEvent (ScreenView data)
		{
		}


		/// <summary>
		/// Returns false for every control and trigger, so no event is marked as handled here.
		/// </summary>
		public override bool Dispatch (Control w, Control.ControlEvent trigger)
		{
			return false;
		}


		/// <summary>
		/// Builds the friends group on the manager's desktop. Returns true only when
		/// CreateFriendsList returns a group, and false on a null manager or any failure
		/// CreateFriendsList reports.
		/// </summary>
		public override bool Bind (MessageWindowManager p)
		{
			if (p == null) {
				Log2.Error ("No mwinp");
				return false;
			}
			// The desktop is passed as c; if it is null, CreateFriendsList asks p for the desktop
			// again and logs its own error.
			if (CreateFriendsList (p, p.GetDesktop ()) == null) {
				return false;
			}
			return true;
		}


		/// <summary>
		/// Adds a "FriendsList" group to c, or to p's desktop when c is null, sets the group to p's
		/// current layout and builds the matching window. Returns the group, or null when p, the
		/// desktop or the group is missing.
		/// </summary>
		public WindowGroup CreateFriendsList (MessageWindowManager p, CollectionManager c)
		{
			// Cleared first so that every early return leaves no group from an earlier call.
			FriendsCollection = null;
			if (p == null) {
				Log2.Error ("No mwinp");
				return null;
			}
			CollectionManager dt;
			
			// A caller-supplied collection manager takes precedence over the default desktop.
			if (c != null) {
				dt = c;
			} else {
				dt = p.GetDesktop ();
				if (dt == null) {
					Log2.Error ("Could not get default desktop");
					return null;
				}
			}	
			
			WindowGroup _ls = dt.AddCollection ("FriendsList");
			if (_ls != null) {
				// fail becomes true once a branch has built a window, which keeps the later
				// fallback branches from running a second builder.
				bool fail = false;
				// The group's layout is set here and again inside the chosen Create...Window, so
				// the two agree.
				_ls.SetLayout (p.GetLayout ());
				if (p.GetLayout () == AppGame.Layout.Desktop) {
					CreateDesktopWindow (_ls);
					fail = true;
				}
				if (p.GetLayout () == AppGame.Layout.PhonePortrait) {
					CreatePhonePortraitWindow (_ls);
					fail = true;
				}
				if (p.GetLayout () == AppGame.Layout.PhoneLandscape) {
					CreatePhoneLandscapeWindow (_ls);
					fail = true;
				}
				if (p.GetLayout () == AppGame.Layout.TabletPortrait) {
					CreateTabletPortraitWindow (_ls);
					fail = true;
				}
				if (p.GetLayout () == AppGame.Layout.TabletLandscape) {
					CreateTabletLandscapeWindow (_ls);
					fail = true;
				}
				if (!fail && p.GetLayout () == AppGame.Layout.TabletPortrait) {
					CreatePhonePortraitWindow (_ls);
					fail = true;
				}
				if (!fail && p.GetLayout () == AppGame.Layout.TabletLandscape) {
					CreatePhoneLandscapeWindow (_ls);
					fail = true;
				}
				// Any layout not matched by the five checks above gets the desktop window, so the
				// group always receives one builder call.
				if (!fail) {
					CreateDesktopWindow (_ls);
					fail = true;
				}
			} else {
				Log2.Error ("Could not create collection 'FriendsList'");
				return null;
			}
			// The builder's returned window is not checked, so the group is stored and returned
			// even when its window could not be added.
			FriendsCollection = _ls;
			return _ls;
		}


		/// <summary>
		/// Adds the layout's controls to an existing window w without creating a window or changing
		/// any group's layout. Returns false only when w is null; every other path ends with fail
		/// true, whatever the Add...Buttons call returned.
		/// </summary>
		public bool ArrangeForLayout (AppGame.Layout l, Window w)
		{
			if (w == null) {
				Log2.ReportDoesNotExist (null);
				return false;
			}
			// Same dispatch as in CreateFriendsList: fail marks that a branch has run, and any
			// unmatched layout gets the desktop controls.
			bool fail = false;
			if (l == AppGame.Layout.Desktop) {
				AddDesktopButtons (w);
				fail = true;
			}
			if (l == AppGame.Layout.PhonePortrait) {
				AddPhonePortraitButtons (w);
				fail = true;
			}
			if (l == AppGame.Layout.PhoneLandscape) {
				AddPhoneLandscapeButtons (w);
				fail = true;
			}
			if (l == AppGame.Layout.TabletPortrait) {
				AddTabletPortraitButtons (w);
				fail = true;
			}
			if (l == AppGame.Layout.TabletLandscape) {
				AddTabletLandscapeButtons (w);
				fail = true;
			}
			if (!fail && l == AppGame.Layout.TabletPortrait) {
				AddPhonePortraitButtons (w);
				fail = true;
			}
			if (!fail && l == AppGame.Layout.TabletLandscape) {
				AddPhoneLandscapeButtons (w);
				fail = true;
			}
			if (!fail) {
				AddDesktopButtons (w);
				fail = true;
			}
			return fail;
		}


		/// <summary>
		/// Builds the desktop "MainWin" window in c. All five builders pass identical 640 by 480
		/// options at the origin, with no title bar, drag, hide or extra button. They differ only
		/// in the layout they set and the Add...Buttons method they call.
		/// </summary>
		public Window CreateDesktopWindow (WindowGroup c)
		{
			MainWindow = null;
			
			Window.WindowOptions win = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,
				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null,
				Title = null,
				TitleKey = null
			};

			// Setting the layout here means a direct call, made outside CreateFriendsList, still
			// leaves c tagged as Desktop.
			c.SetLayout (AppGame.Layout.Desktop);
			
			// Main visible window
			MainWindow = c.AddWindow ("MainWin", in win);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0.0f, 0.0f);
			
			// A control failure is only logged. The window is still returned and the popup menu
			// still set, with each failed control left null in its field.
			if (AddDesktopButtons (MainWindow) == false) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}


		/// <summary>
		/// Adds the six desktop controls to w's first group, centred on the 640 wide window. For
		/// example, the title spans x 125 to 515, since 125 + 390 + 125 = 640. Every Add is tried
		/// even after an earlier one fails; fail works as a success flag that any null result turns
		/// false, and the method then logs and returns false.
		/// </summary>
		public bool AddDesktopButtons (Window w)
		{
			// Nulled up front so that a null w or a failed Add leaves no reference to controls
			// from an earlier build.
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
			if (w == null) {
				Log2.Error ("No window");
				return false;
			}
			bool fail = true;
			
			TitleLabel = w.GetFirstGroup ().Add ("FriendsTitle", Control.ControlKind.Button, "Back2", "CONNECTED FRIENDS", 125, 4, 390, 36);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1, 1, 1, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				// Only the desktop layout assigns text keys to the title and back button; the
				// other layouts keep the literal text passed to Add.
				TitleLabel.SetTextKey ("FriendsList_FriendsTitle");
			} else {
				fail = false;
			}
			
			// The dark panel spans y 45 to 430, beneath the title, which ends at y 40.
			BackgroundPanel = w.GetFirstGroup ().Add ("FriendsBg", Control.ControlKind.Button, "Back2", "", 125, 45, 390, 385);
			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (0, 0, 0, 0.7f);
				BackgroundPanel.SetScale (0.9f, 1.8f);
				BackgroundPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// The table sits 15 units inside the panel on each side: x 140 to 500 against the
			// panel's 125 to 515.
			FriendsView = w.GetFirstGroup ().AddTable ("Friends", "MWIN_TEXBUT_NONE", 140, 90, 360, 270);
			if (FriendsView != null) {
				FriendsView.SetFont ("Main");
				FriendsView.SetColour (1, 1, 1, 0.7f);
				FriendsView.SetScale (1.0f, 1.0f);
				FriendsView.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			} else {
				fail = false;
			}
			
			// Centred, since 217.5 + 205 / 2 = 320, half the window width. Unlike in the other
			// layouts, no autofit is set here.
			SetButton = w.GetFirstGroup ().Add ("Set", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 217.5f, 55, 205, 30);
			if (SetButton != null) {
				SetButton.SetFont ("Main");
				SetButton.SetColour (1, 1, 1, 0.7f);
				SetButton.SetScale (1.0f, 1.0f);
				SetButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// The button is centred because 264 + 112 / 2 = 320; its bottom at 435 + 41 = 476
			// keeps it inside the 480 high window.
			BackButton = w.GetFirstGroup ().Add ("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 264, 435, 112, 41);
			if (BackButton != null) {
				BackButton.SetFont ("Main");
				BackButton.SetColour (1, 1, 1, 0.7f);
				BackButton.SetScale (1.0f, 1.0f);
				BackButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey ("Common_ButtonGoBack");
			} else {
				fail = false;
			}
			
			// Its right edge at 480 + 20 = 500 lines up with the table's right edge.
			SetInfoButton = w.GetFirstGroup ().Add ("SetInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 480, 55, 20, 30);
			if (SetInfoButton != null) {
				SetInfoButton.SetFont ("Main");
				SetInfoButton.SetColour (1, 1, 1, 0.7f);
				SetInfoButton.SetScale (1.0f, 1.0f);
				SetInfoButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			if (fail == false) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Phone portrait builder; it takes the same steps as CreateDesktopWindow but calls
		/// AddPhonePortraitButtons.
		/// </summary>
		public Window CreatePhonePortraitWindow (WindowGroup c)
		{
			MainWindow = null;
			
			Window.WindowOptions win = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,
				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null,
				Title = null,
				TitleKey = null
			};

			c.SetLayout (AppGame.Layout.PhonePortrait);
			
			// Main visible window
			MainWindow = c.AddWindow ("MainWin", in win);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0.0f, 0.0f);
			
			if (AddPhonePortraitButtons (MainWindow) == false) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}


		/// <summary>
		/// Phone portrait controls widen to nearly the full window: the panel runs x 5 to 635 and
		/// the table x 15 to 625. The input, back and help buttons get autofit, and the table and
		/// input are scaled to 0.9.
		/// </summary>
		public bool AddPhonePortraitButtons (Window w)
		{
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
			if (w == null) {
				Log2.Error ("No window");
				return false;
			}
			bool fail = true;
			
			TitleLabel = w.GetFirstGroup ().Add ("FriendsTitle", Control.ControlKind.Button, "Back2", "CONNECTED FRIENDS", 125, 4, 390, 36);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1, 1, 1, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackgroundPanel = w.GetFirstGroup ().Add ("FriendsBg", Control.ControlKind.Button, "Back2", "", 5, 5, 630, 425);
			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (0, 0, 0, 0.7f);
				BackgroundPanel.SetScale (0.9f, 1.8f);
				BackgroundPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			FriendsView = w.GetFirstGroup ().AddTable ("Friends", "MWIN_TEXBUT_NONE", 15, 60, 610, 360);
			if (FriendsView != null) {
				FriendsView.SetFont ("Main");
				FriendsView.SetColour (1, 1, 1, 0.7f);
				FriendsView.SetScale (0.9f, 0.9f);
				FriendsView.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			} else {
				fail = false;
			}
			
			// Spans the same x 15 to 625 as the table and sits above it at y 10 to 55.
			SetButton = w.GetFirstGroup ().Add ("Set", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 15
			                           , 10, 610, 45);
			if (SetButton != null) {
				SetButton.SetAutoFit (true);
				SetButton.SetFont ("Main");
				SetButton.SetColour (1, 1, 1, 0.7f);
				SetButton.SetScale (0.9f, 0.9f);
				SetButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// Centred, since 240 + 160 / 2 = 320. Its span of y 430 to 475 places it below the
			// panel, which ends at 430.
			BackButton = w.GetFirstGroup ().Add ("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 240
			                            , 430, 160, 45);
			if (BackButton != null) {
				BackButton.SetAutoFit (true);
				BackButton.SetFont ("Main");
				BackButton.SetColour (1, 1, 1, 0.7f);
				BackButton.SetScale (1.0f, 1.0f);
				BackButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// Its right edge at 570 + 55 = 625 matches the table's right edge.
			SetInfoButton = w.GetFirstGroup ().Add ("SetInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?",
                                       570, 430, 55, 45);
			if (SetInfoButton != null) {
				SetInfoButton.SetAutoFit (true);
				SetInfoButton.SetFont ("Main");
				SetInfoButton.SetColour (1, 1, 1, 0.7f);
				SetInfoButton.SetScale (1.0f, 1.0f);
				SetInfoButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			if (fail == false) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Phone landscape builder; it takes the same steps as CreateDesktopWindow but calls
		/// AddPhoneLandscapeButtons.
		/// </summary>
		public Window CreatePhoneLandscapeWindow (WindowGroup c)
		{
			MainWindow = null;
			
			Window.WindowOptions win = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,
				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null,
				Title = null,
				TitleKey = null
			};

			c.SetLayout (AppGame.Layout.PhoneLandscape);
			
			// Main visible window
			MainWindow = c.AddWindow ("MainWin", in win);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0.0f, 0.0f);
			
			if (AddPhoneLandscapeButtons (MainWindow) == false) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}


		/// <summary>
		/// Phone landscape controls use a narrower centred column: the panel spans x 70 to 570 and
		/// the table x 82.5 to 557.5, both with midpoint 320.
		/// </summary>
		public bool AddPhoneLandscapeButtons (Window w)
		{
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
			if (w == null) {
				Log2.Error ("No window");
				return false;
			}
			bool fail = true;
			
			TitleLabel = w.GetFirstGroup ().Add ("FriendsTitle", Control.ControlKind.Button, "Back2", "CONNECTED FRIENDS", 125, 4, 390, 36);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1, 1, 1, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackgroundPanel = w.GetFirstGroup ().Add ("FriendsBg", Control.ControlKind.Button, "Back2", "", 70, 5, 500, 415);
			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (0, 0, 0, 0.7f);
				BackgroundPanel.SetScale (0.9f, 1.8f);
				BackgroundPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			FriendsView = w.GetFirstGroup ().AddTable ("Friends", "MWIN_TEXBUT_NONE", 82.5f, 80, 475, 335);
			if (FriendsView != null) {
				FriendsView.SetFont ("Main");
				FriendsView.SetColour (1, 1, 1, 0.7f);
				FriendsView.SetScale (0.9f, 0.9f);
				FriendsView.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			} else {
				fail = false;
			}
			
			// Centred, since 155 + 330 / 2 = 320.
			SetButton = w.GetFirstGroup ().Add ("Set", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 155
			                           , 10, 330, 45);
			if (SetButton != null) {
				SetButton.SetAutoFit (true);
				SetButton.SetFont ("Main");
				SetButton.SetColour (1, 1, 1, 0.7f);
				SetButton.SetScale (0.9f, 0.9f);
				SetButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// 245 + 150 / 2 = 320 centres the back button below the panel, which ends at y 420.
			BackButton = w.GetFirstGroup ().Add ("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 245
			                            , 430, 150, 45);
			if (BackButton != null) {
				BackButton.SetAutoFit (true);
				BackButton.SetFont ("Main");
				BackButton.SetColour (1, 1, 1, 0.7f);
				BackButton.SetScale (1.0f, 1.0f);
				BackButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// Placed in the input's row, y 10 to 55, at x 515 to 555, to the right of the input,
			// which ends at x 485.
			SetInfoButton = w.GetFirstGroup ().Add ("SetInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?",
			                            515, 10, 40, 45);
			if (SetInfoButton != null) {
				SetInfoButton.SetAutoFit (true);
				SetInfoButton.SetFont ("Main");
				SetInfoButton.SetColour (1, 1, 1, 0.7f);
				SetInfoButton.SetScale (1.0f, 1.0f);
				SetInfoButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			if (fail == false) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Tablet portrait builder; it takes the same steps as CreateDesktopWindow but calls
		/// AddTabletPortraitButtons.
		/// </summary>
		public Window CreateTabletPortraitWindow (WindowGroup c)
		{
			MainWindow = null;
			
			Window.WindowOptions win = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,
				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null,
				Title = null,
				TitleKey = null
			};

			c.SetLayout (AppGame.Layout.TabletPortrait);
			
			// Main visible window
			MainWindow = c.AddWindow ("MainWin", in win);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0.0f, 0.0f);
			
			if (AddTabletPortraitButtons (MainWindow) == false) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}


		/// <summary>
		/// Uses the desktop positions with these changes: a shorter panel (y 45 to 385) and table
		/// (y 85 to 375), a 30 high back button, a 40 wide help button, and autofit with 0.9
		/// scales.
		/// </summary>
		public bool AddTabletPortraitButtons (Window w)
		{
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
			if (w == null) {
				Log2.Error ("No window");
				return false;
			}
			bool fail = true;
			
			TitleLabel = w.GetFirstGroup ().Add ("FriendsTitle", Control.ControlKind.Button, "Back2", "CONNECTED FRIENDS", 125, 4, 390, 36);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1, 1, 1, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackgroundPanel = w.GetFirstGroup ().Add ("FriendsBg", Control.ControlKind.Button, "Back2", "", 125, 45, 390, 340);
			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (0, 0, 0, 0.7f);
				BackgroundPanel.SetScale (0.9f, 1.8f);
				BackgroundPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			FriendsView = w.GetFirstGroup ().AddTable ("Friends", "MWIN_TEXBUT_NONE", 140, 85, 360, 290);
			if (FriendsView != null) {
				FriendsView.SetFont ("Main");
				FriendsView.SetColour (1, 1, 1, 0.7f);
				FriendsView.SetScale (0.9f, 0.9f);
				FriendsView.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			} else {
				fail = false;
			}
			
			SetButton = w.GetFirstGroup ().Add ("Set", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 217.5f, 55, 205, 30);
			if (SetButton != null) {
				SetButton.SetAutoFit (true);
				SetButton.SetFont ("Main");
				SetButton.SetColour (1, 1, 1, 0.7f);
				SetButton.SetScale (0.9f, 0.9f);
				SetButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackButton = w.GetFirstGroup ().Add ("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 264, 435, 112, 30);
			if (BackButton != null) {
				BackButton.SetAutoFit (true);
				BackButton.SetFont ("Main");
				BackButton.SetColour (1, 1, 1, 0.7f);
				BackButton.SetScale (1.0f, 1.0f);
				BackButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// Its right edge at 460 + 40 = 500 stays on the table's right edge.
			SetInfoButton = w.GetFirstGroup ().Add ("SetInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 460, 55, 40, 30);
			if (SetInfoButton != null) {
				SetInfoButton.SetAutoFit (true);
				SetInfoButton.SetFont ("Main");
				SetInfoButton.SetColour (1, 1, 1, 0.7f);
				SetInfoButton.SetScale (1.0f, 1.0f);
				SetInfoButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			if (fail == false) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Tablet landscape builder; it takes the same steps as CreateDesktopWindow but calls
		/// AddTabletLandscapeButtons.
		/// </summary>
		public Window CreateTabletLandscapeWindow (WindowGroup c)
		{
			MainWindow = null;
			
			Window.WindowOptions win = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,
				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null,
				Title = null,
				TitleKey = null
			};

			c.SetLayout (AppGame.Layout.TabletLandscape);
			
			// Main visible window
			MainWindow = c.AddWindow ("MainWin", in win);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0.0f, 0.0f);
			
			if (AddTabletLandscapeButtons (MainWindow) == false) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}


		/// <summary>
		/// Like the tablet portrait controls, except that the title and panel widen to x 120 to 520
		/// (midpoint 320), the table moves down to y 95 to 380, and the input, back and help
		/// buttons are 45 high.
		/// </summary>
		public bool AddTabletLandscapeButtons (Window w)
		{
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
			if (w == null) {
				Log2.Error ("No window");
				return false;
			}
			bool fail = true;
			
			TitleLabel = w.GetFirstGroup ().Add ("FriendsTitle", Control.ControlKind.Button, "Back2", "CONNECTED FRIENDS"
			                                   , 120, 4, 400, 36);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1, 1, 1, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackgroundPanel = w.GetFirstGroup ().Add ("FriendsBg", Control.ControlKind.Button, "Back2", "", 120, 45, 400, 345);
			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (0, 0, 0, 0.7f);
				BackgroundPanel.SetScale (0.9f, 1.8f);
				BackgroundPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			FriendsView = w.GetFirstGroup ().AddTable ("Friends", "MWIN_TEXBUT_NONE", 140, 95, 360, 285);
			if (FriendsView != null) {
				FriendsView.SetFont ("Main");
				FriendsView.SetColour (1, 1, 1, 0.7f);
				FriendsView.SetScale (0.9f, 0.9f);
				FriendsView.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			} else {
				fail = false;
			}
			
			SetButton = w.GetFirstGroup ().Add ("Set", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", ""
			                           , 217.5f, 55, 205, 45);
			if (SetButton != null) {
				SetButton.SetAutoFit (true);
				SetButton.SetFont ("Main");
				SetButton.SetColour (1, 1, 1, 0.7f);
				SetButton.SetScale (0.9f, 0.9f);
				SetButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			BackButton = w.GetFirstGroup ().Add ("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 264
			                            , 435, 112, 45);
			if (BackButton != null) {
				BackButton.SetAutoFit (true);
				BackButton.SetFont ("Main");
				BackButton.SetColour (1, 1, 1, 0.7f);
				BackButton.SetScale (1.0f, 1.0f);
				BackButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			// Its right edge at 475 + 25 = 500 aligns with the table's right edge.
			SetInfoButton = w.GetFirstGroup ().Add ("SetInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?",
			                            475, 55, 25, 45);
			if (SetInfoButton != null) {
				SetInfoButton.SetAutoFit (true);
				SetInfoButton.SetFont ("Main");
				SetInfoButton.SetColour (1, 1, 1, 0.7f);
				SetInfoButton.SetScale (1.0f, 1.0f);
				SetInfoButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				fail = false;
			}
			
			if (fail == false) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Nulls every group, window and control reference but leaves Display and Screen as they
		/// are. Both constructors call it before any controller is set.
		/// </summary>
		public override void Initialize ()
		{
			FriendsCollection = null;
			MainWindow = null;
			TitleLabel = null;
			BackgroundPanel = null;
			FriendsView = null;
			SetButton = null;
			BackButton = null;
			SetInfoButton = null;
		}
	}
}
