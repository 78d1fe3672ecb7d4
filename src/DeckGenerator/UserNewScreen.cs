/*
 * Builds a new-user screen: a 640 by 480 window holding name and country buttons with
 * right-aligned labels, Continue and Back buttons, and one heading control. The constructors clear
 * every field through Initialize and then bind a host through SetController, which also caches the
 * host's screen and its Host in Screen6. Bind passes the manager's desktop to
 * CreateUserCollection, which adds a "UserNew" collection and picks a window builder from the
 * manager's layout. Each Build*Window method creates a window named "MainWin" and calls its
 * matching Add*Controls method, which clears and refills the shared control fields. BuildLayout
 * runs the same layout choice against a window that already exists, while the event hooks do
 * nothing and Dispatch handles no event.
 */
using App;
using Core;
namespace DeckGenerator
{
	/// <summary>
	/// UserNew screen.
	/// </summary>
	public class UserNewScreen : ScreenElement
	{
		/// <summary>
		/// Game host for this screen.
		/// </summary>
		public AppGame Screen6;
		/// <summary>
		/// UserNew collection object.
		/// </summary>
		public WindowGroup UserCollection;
		/// <summary>
		/// Main Window object.
		/// </summary>
		public Window MainWindow;
		/// <summary>
		/// Button object: Name
		/// </summary>
		public Control NameButton;
		/// <summary>
		/// Button object: Back Button
		/// </summary>
		public Control BackButton;
		/// <summary>
		/// Button object: Text: Player Name
		/// </summary>
		public Control NameTextLabel;
		/// <summary>
		/// Button object: Country
		/// </summary>
		public Control CountryButton;
		/// <summary>
		/// Button object: Text: Country
		/// </summary>
		public Control CountryTextLabel;
		/// <summary>
		/// Button object: Continue button
		/// </summary>
		public Control ContinueButton;
		/// <summary>
		/// Button object: Game Title Pic
		/// </summary>
		public Control TitlePicture;
		/// <summary>
		/// Button object: Sol Text Pic
		/// </summary>
		public Control SolTextPicture;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="manager">Message window manager.</param>
		/// <param name="host">Screen host.</param>
		public UserNewScreen(MessageWindowManager manager, ScreenHost host) : base(manager, host)
		{
			// Screen6 starts null, so it stays null when neither the host nor an existing Screen
			// can supply a value.
			Screen6 = null;
			// Clears the collection, window and control fields before any host is bound. Screen
			// and Screen6 are not touched by Initialize.
			Initialize();
			// With a null host no controller is set, and Screen6 is filled only if Screen is
			// already non-null.
			if(host != null)
			{
				SetController(host);
			}
			// After SetController has run, Screen is host.GetScreen(), so this reads back the Host
			// value SetController already stored. The branch only adds something when host was
			// null but Screen was set anyway.
			if(Screen != null)
			{
				Screen6 = Screen.Host;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="host">Screen host.</param>
		public UserNewScreen(ScreenHost host) : base(host)
		{
			// This constructor repeats the steps of the two-argument one and differs only in the
			// base constructor it calls.
			Screen6 = null;
			// Clears every control, window and collection field, as in the other constructor.
			Initialize();
			if(host != null)
			{
				// The same SetController runs here, so both constructors leave Screen and Screen6
				// in the same state for a given host.
				SetController(host);
			}
			if(Screen != null)
			{
				// This takes effect only when host was null and Screen is already non-null.
				Screen6 = Screen.Host;
			}
		}
		/// <summary>
		/// Set the screen host.
		/// </summary>
		/// <param name="host">Screen host.</param>
		public new void SetController(ScreenHost host)
		{
			// Requires a host that returns a screen, because the next lines read Screen.Host. If
			// the assertion does not stop execution, a null screen causes a
			// NullReferenceException.
			Log2.Assert(host != null && host.GetScreen() != null, "");
			// The base controller is set first, and then Screen is overwritten with the host's
			// current screen.
			base.SetController(host);
			Screen = host.GetScreen();
			// Screen6 caches Screen.Host. Because this method hides the base one with new rather
			// than overriding it, a call made through a ScreenElement reference runs only the base
			// version and leaves Screen6 unchanged.
			Screen6 = Screen.Host;
		}
		/// <summary>
		/// Set the host and enter the given screen.
		/// </summary>
		public new bool AttachWithActions(ScreenHost host, ScreenId screenId)
		{
			// A null host is rejected here before SetController would dereference it.
			Log2.Assert(host != null, "");
			// Binds the host and refreshes Screen and Screen6 before asking the host to switch
			// screens.
			SetController(host);
			// The result is whatever TryEnter reports for entering screenId with this screen as
			// the target. The controller binding done on the line above stays in place either way.
			return host.TryEnter(screenId, this);
		}
		/// <summary>
		/// Apply data to the screen.
		/// </summary>
		public override void ApplyData(object data)
		{
		}
		/// <summary>
		/// Update the screen.
		/// </summary>
		public override void Update()
		{
		}
		/// <summary>
		/// Handle a screen event.
		/// </summary>
		public override void HandleEvent(ScreenView view)
		{
		}
		/// <summary>
		/// Handle a control event.
		/// </summary>
		public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
		{
			// Every control and every event is reported as not handled, so no click on the Name,
			// Country, Continue or Back controls is consumed here.
			return false;
		}
		/// <summary>
		/// For the given manager, obtain the default desktop and 
		/// create the screen collection.
		/// </summary>
		/// <param name="manager">Message window manager.</param>
		public override bool Bind(MessageWindowManager manager)
		{
			// A null manager logs an error and returns false before any collection is created.
			if(manager == null)
			{
				Log2.Error("No mwinp");
				return false;
			}
			// Passes the manager's desktop. If that desktop is null, CreateUserCollection asks the
			// manager again and logs its own error, and Bind then returns false.
			if(CreateUserCollection(manager, manager.GetDesktop()) == null)
			{
				return false;
			}
			// True means the "UserNew" group was added. A failure while building the window inside
			// it does not change this result.
			return true;
		}
		/// <summary>
		/// Create the 'UserNew' collection and build the window 
		/// that corresponds to the manager's layout.
		/// </summary>
		/// <param name="manager">Message window manager.</param>
		/// <param name="collections">Collection manager to use, or null for the default desktop.</param>
		public WindowGroup CreateUserCollection(MessageWindowManager manager, CollectionManager collections)
		{
			// Cleared first so that a failed call leaves UserCollection null rather than pointing
			// at a group from an earlier call.
			UserCollection = null;
			if(manager == null)
			{
				Log2.Error("No mwinp");
				return null;
			}
			// A non-null collections argument wins. Otherwise the manager's default desktop is
			// used, and a null desktop ends the call with null.
			CollectionManager desktop = null;
			if(collections != null)
			{
				desktop = collections;
			}
			else 
			{
				desktop = manager.GetDesktop();
				if(desktop == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			// The collection is always named "UserNew". Whether a second call adds another group
			// or reuses one depends on AddCollection.
			WindowGroup group = desktop.AddCollection("UserNew");
			if(group != null)
			{
				bool handled = false;
				// Sets the group to the manager's layout. Each Build*Window method then sets its
				// own layout on the group again just before adding its window.
				group.SetLayout(manager.GetLayout());
				// Every layout test runs independently and sets handled. PhoneLandscape,
				// TabletPortrait and TabletLandscape each reach one matching builder, and a layout
				// matching none of the tests, such as Desktop, falls through to BuildDesktopWindow
				// at the end.
				if(manager.GetLayout() == AppGame.Layout.PhonePortrait)
				{
					BuildDesktopWindow(group);
					handled = true;
				}
				if(manager.GetLayout() == AppGame.Layout.PhonePortrait)
				{
					BuildPhonePortraitWindow(group);
					handled = true;
				}
				if(manager.GetLayout() == AppGame.Layout.PhoneLandscape)
				{
					BuildPhoneLandscapeWindow(group);
					handled = true;
				}
				if(manager.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					BuildTabletPortraitWindow(group);
					handled = true;
				}
				if(manager.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					BuildTabletLandscapeWindow(group);
					handled = true;
				}
				if(!handled && manager.GetLayout() == AppGame.Layout.TabletPortrait )
				{
					BuildPhonePortraitWindow(group);
					handled = true;
				}
				if(!handled && manager.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					BuildPhoneLandscapeWindow(group);
					handled = true;
				}
				// This is the fallback for any layout value not tested above.
				if(!handled)
				{
					BuildDesktopWindow(group);
					handled = true;
				}
			}
			else 
			{
				// A null group from AddCollection logs an error and returns null, leaving
				// UserCollection null.
				Log2.Error("Could not create collection 'UserNew'");
				return null;
			}
			// The group is stored and returned even if the chosen builder returned null. A
			// non-null result therefore does not guarantee that MainWindow exists.
			UserCollection = group;
			return group;
		}
		/// <summary>
		/// For the given window, (depending on the layout) add the 
		/// button objects.
		/// </summary>
		/// <param name="layout">Desired layout.</param>
		/// <param name="window">Window to fill.</param>
		public bool BuildLayout(AppGame.Layout layout, Window window)
		{
			// This is the only path that returns false. The last branch sets handled for any
			// remaining layout, so a non-null window always yields true.
			if(window == null)
			{
				// ReportDoesNotExist is given null rather than a name here.
				Log2.ReportDoesNotExist(null);
				return false;
			}
			bool handled = false;
			// Uses the same layout tests as CreateUserCollection, but fills the given window
			// directly. It creates no window and does not change any group layout.
			if(layout == AppGame.Layout.PhonePortrait)
			{
				AddDesktopControls(window);
				handled = true;
			}
			if(layout == AppGame.Layout.PhonePortrait)
			{
				AddPhonePortraitControls(window);
				handled = true;
			}
			if(layout == AppGame.Layout.PhoneLandscape)
			{
				AddPhoneLandscapeControls(window);
				handled = true;
			}
			if(layout == AppGame.Layout.TabletPortrait)
			{
				AddTabletPortraitControls(window);
				handled = true;
			}
			if(layout == AppGame.Layout.TabletLandscape)
			{
				AddTabletLandscapeControls(window);
				handled = true;
			}
			if(!handled && layout == AppGame.Layout.TabletPortrait )
			{
				AddPhonePortraitControls(window);
				handled = true;
			}
			if(!handled && layout == AppGame.Layout.TabletLandscape)
			{
				AddPhoneLandscapeControls(window);
				handled = true;
			}
			// Any layout that none of the tests matched gets the desktop controls.
			if(!handled)
			{
				AddDesktopControls(window);
				handled = true;
			}
			return handled;
		}
		/// <summary>
		/// Create the main window and fill 
		/// with its button objects..
		/// </summary>
		/// <param name="group">Window group to add the window to.</param>
		public Window BuildDesktopWindow(WindowGroup group)
		{
			// Cleared first so that a failed AddWindow leaves MainWindow null.
			MainWindow = null;
			// Every Build*Window method fills these options identically: a 640 by 480 window at
			// the origin with no dragging, no title bar and no hide or extra buttons. The builders
			// differ only in the layout set on the group and the Add*Controls method they call.
			Window.WindowOptions options = new Window.WindowOptions();
			options.Placement = Window.WindowPlacement.Default;
			options.X = 0f;
			options.Y = 0f;
			options.Width = 640f;
			options.Height = 480f;
			options.DragMode = Window.DragMode.None;
			options.HasTitleBar = false;
			options.HasHideButton = false;
			options.HasExtraButton = false;
			options.BackgroundTexture = "MWIN_TEXBUT_NONE";
			options.Title = null;
			options.TitleKey = null;
			options.BorderTexture = "MWIN_TEXBUT_NONE";
			options.Font = "MWIN_FONT_DEFAULT";
			options.HideTexture = null;
			options.ExtraTexture = null;
			options.HideButtonText = null;
			options.ExtraButtonText = null;
			options.HideButtonToken = null;
			options.ExtraButtonToken = null;
			// The group's layout is switched to Desktop right before AddWindow, replacing the
			// value that CreateUserCollection set.
			group.SetLayout(AppGame.Layout.Desktop);
			// Every builder uses the window name "MainWin". Group must be non-null, or the
			// SetLayout call above throws.
			MainWindow = group.AddWindow("MainWin", options);
			if(MainWindow == null)
			{
				// A null window is logged and returned, and no controls are added.
				Log2.Error("Could not add window");
				return null;
			}
			// Colour 1,1,1,1, unit scale, left alignment and a zero scroll range are applied in
			// the same way by every builder.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale( 1.0f, 1.0f );
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A failure to add controls is only logged. The window is still returned and handed to
			// SetPopupMenu, and some control fields may then be null.
			if(!AddDesktopControls(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			// Returns the same object now held in MainWindow.
			return MainWindow;
		}
		/// <summary>
		/// Add objects to the main window.
		/// </summary>
		/// <param name="window">Window to fill.</param>
		public bool AddDesktopControls(Window window)
		{
			// Resets the fields this layout fills. TitlePicture is this layout's heading, and
			// SolTextPicture keeps whatever an earlier call put in it.
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			TitlePicture = null;
			// A null window returns false with all these fields already cleared.
			if(window == null)
			{
				Log2.Error("No window");
				return false;
			}
			// Collects failures without stopping. Each later control is still attempted, and one
			// error is logged at the end.
			bool success = true;
			// AddControl takes a name, kind, texture, default text, then x, y, width and height in
			// the 640 by 480 window. This button spans x 210 to 430 at y 200 and has empty default
			// text.
			NameButton = window.GetFirstGroup().AddControl("Name", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 210.0f, 200.0f, 220.0f, 35.0f);
			if(NameButton != null)
			{
				NameButton.SetFont("Main");
				NameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameButton.SetScale( 1.0f, 1.0f );
				NameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Back spans x 535 to 625, leaving 15 units before the 640-unit right edge. The text
			// key is set after the default text "Back".
			BackButton = window.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 535.0f, 430.0f, 90.0f, 35.0f);
			if(BackButton != null)
			{
				BackButton.SetFont("Main");
				BackButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackButton.SetScale( 1.0f, 1.0f );
				BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey("Common_ButtonGoBack");
			}
			else 
			{
				success = false;
			}
			// The label spans x 90 to 203 and is right-aligned, so its text ends 7 units before
			// the Name button at x 210. It shares y 200 and height 35 with that button, which
			// keeps the row level.
			NameTextLabel = window.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Player Name", 90.0f, 200.0f, 113.0f, 35.0f);
			if(NameTextLabel != null)
			{
				NameTextLabel.SetFont("Main");
				NameTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameTextLabel.SetScale( 1.0f, 1.0f );
				NameTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				NameTextLabel.SetTextKey("UserNew_NameText");
			}
			else 
			{
				success = false;
			}
			// The Country row sits 75 units below the Name row (275 against 200), with the same x
			// and width as the Name button.
			CountryButton = window.GetFirstGroup().AddControl("Country", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 210.0f, 275.0f, 220.0f, 35.0f);
			if(CountryButton != null)
			{
				CountryButton.SetFont("Main");
				CountryButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryButton.SetScale( 1.0f, 1.0f );
				CountryButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// The Country label uses the same x, width and right alignment as the Name label, so
			// both labels line up in one column.
			CountryTextLabel = window.GetFirstGroup().AddControl("CountryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Country", 90.0f, 275.0f, 113.0f, 35.0f);
			if(CountryTextLabel != null)
			{
				CountryTextLabel.SetFont("Main");
				CountryTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryTextLabel.SetScale( 1.0f, 1.0f );
				CountryTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				CountryTextLabel.SetTextKey("UserNew_CountryText");
			}
			else 
			{
				success = false;
			}
			// Continue spans x 245 to 395, centred at 320, which is half of 640. It shares the
			// bottom row at y 430 with Back.
			ContinueButton = window.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 245.0f, 430.0f, 150.0f, 35.0f);
			if(ContinueButton != null)
			{
				// Only the desktop layout marks Continue with SetDefault. None of the other
				// Add*Controls methods calls it.
				ContinueButton.SetDefault();
				ContinueButton.SetFont("Main");
				ContinueButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ContinueButton.SetScale( 1.0f, 1.0f );
				ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ContinueButton.SetTextKey("UserNew_Continue");
			}
			else 
			{
				success = false;
			}
			// A Text2 control with empty text spanning x 170 to 470, centred at 320. Its colour
			// 0,0,0,0.7 and x scale of 0.7 differ from the other controls.
			TitlePicture = window.GetFirstGroup().AddControl("GameTitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 170.0f, 10.0f, 300.0f, 90.0f);
			if(TitlePicture != null)
			{
				TitlePicture.SetFont("Main");
				TitlePicture.SetColour(0.0f, 0.0f, 0.0f, 0.7f);
				TitlePicture.SetScale( 0.7f, 1.0f );
				TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// The method returns false if any single control failed, even though the others stay
			// in the window.
			if(!success)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Create the main window and fill 
		/// with its button objects..
		/// </summary>
		/// <param name="group">Window group to add the window to.</param>
		public Window BuildPhonePortraitWindow(WindowGroup group)
		{
			// Same steps as BuildDesktopWindow, except for the layout set on the group and the
			// controls added.
			MainWindow = null;
			Window.WindowOptions options = default(Window.WindowOptions);
			options.Placement = Window.WindowPlacement.Default;
			options.X = 0f;
			options.Y = 0f;
			options.Width = 640f;
			options.Height = 480f;
			options.DragMode = Window.DragMode.None;
			options.HasTitleBar = false;
			options.HasHideButton = false;
			options.HasExtraButton = false;
			options.BackgroundTexture = "MWIN_TEXBUT_NONE";
			options.Title = null;
			options.TitleKey = null;
			options.BorderTexture = "MWIN_TEXBUT_NONE";
			options.Font = "MWIN_FONT_DEFAULT";
			options.HideTexture = null;
			options.ExtraTexture = null;
			options.HideButtonText = null;
			options.ExtraButtonText = null;
			options.HideButtonToken = null;
			options.ExtraButtonToken = null;
			// PhonePortrait replaces the layout that CreateUserCollection set on the group.
			group.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow = group.AddWindow("MainWin", options);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale( 1.0f, 1.0f );
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A failed control set is only logged, and the window is still returned.
			if(!AddPhonePortraitControls(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Add objects to the main window.
		/// </summary>
		/// <param name="window">Window to fill.</param>
		public bool AddPhonePortraitControls(Window window)
		{
			// This layout clears and fills SolTextPicture instead of TitlePicture, so TitlePicture
			// keeps any value an earlier call gave it.
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			SolTextPicture = null;
			if(window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool success = true;
			// Phone portrait controls are 45 tall, and unlike the desktop set each calls
			// SetAutoFit(true). The Name button spans x 250 to 610.
			NameButton = window.GetFirstGroup().AddControl("Name", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 250.0f, 200.0f, 360.0f, 45.0f);
			if(NameButton != null)
			{
				NameButton.SetAutoFit( true );
				NameButton.SetFont("Main");
				NameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameButton.SetScale( 1.0f, 1.0f );
				NameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Back keeps the desktop x but is 45 tall, ending at y 475, just inside the 480-unit
			// height.
			BackButton = window.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 535.0f, 430.0f, 90.0f, 45.0f);
			if(BackButton != null)
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont("Main");
				BackButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackButton.SetScale( 1.0f, 1.0f );
				BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey("Common_ButtonGoBack");
			}
			else 
			{
				success = false;
			}
			// The label spans x 5 to 245, leaving a 5-unit gap before the buttons at x 250.
			NameTextLabel = window.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Player Name", 5.0f, 200.0f, 240.0f, 45.0f);
			if(NameTextLabel != null)
			{
				NameTextLabel.SetAutoFit( true );
				NameTextLabel.SetFont("Main");
				NameTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameTextLabel.SetScale( 1.0f, 1.0f );
				NameTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				NameTextLabel.SetTextKey("UserNew_NameText");
			}
			else 
			{
				success = false;
			}
			// The Country button spans x 250 to 550, which is 60 narrower than Name. The two rows
			// are 70 apart (200 and 270).
			CountryButton = window.GetFirstGroup().AddControl("Country", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 250.0f, 270.0f, 300.0f, 45.0f);
			if(CountryButton != null)
			{
				CountryButton.SetAutoFit( true );
				CountryButton.SetFont("Main");
				CountryButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryButton.SetScale( 1.0f, 1.0f );
				CountryButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Same column and width as the Name label, on the Country row.
			CountryTextLabel = window.GetFirstGroup().AddControl("CountryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Country", 5.0f, 270.0f, 240.0f, 45.0f);
			if(CountryTextLabel != null)
			{
				CountryTextLabel.SetAutoFit( true );
				CountryTextLabel.SetFont("Main");
				CountryTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryTextLabel.SetScale( 1.0f, 1.0f );
				CountryTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				CountryTextLabel.SetTextKey("UserNew_CountryText");
			}
			else 
			{
				success = false;
			}
			// Continue spans x 140 to 500, centred at 320, on the same y as Back.
			ContinueButton = window.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 140.0f, 430.0f, 360.0f, 45.0f);
			if(ContinueButton != null)
			{
				ContinueButton.SetAutoFit( true );
				ContinueButton.SetFont("Main");
				ContinueButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ContinueButton.SetScale( 1.0f, 1.0f );
				ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ContinueButton.SetTextKey("UserNew_Continue");
			}
			else 
			{
				success = false;
			}
			// The heading spans x 10 to 630, almost the full width, centred at 320. It gets no
			// SetAutoFit call.
			SolTextPicture = window.GetFirstGroup().AddControl("SolTextPic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 10.0f, 10.0f, 620.0f, 90.0f );
			if(SolTextPicture != null)
			{
				SolTextPicture.SetFont("Main");
				SolTextPicture.SetColour(0.0f, 0.0f, 0.0f, 0.7f);
				SolTextPicture.SetScale( 0.7f, 1.0f );
				SolTextPicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// One logged error covers any number of failed controls.
			if(!success)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Create the main window and fill 
		/// with its button objects..
		/// </summary>
		/// <param name="group">Window group to add the window to.</param>
		public Window BuildPhoneLandscapeWindow(WindowGroup group)
		{
			// Same steps as the other builders, with the PhoneLandscape layout.
			MainWindow = null;
			Window.WindowOptions options = default(Window.WindowOptions);
			options.Placement = Window.WindowPlacement.Default;
			options.X = 0f;
			options.Y = 0f;
			options.Width = 640f;
			options.Height = 480f;
			options.DragMode = Window.DragMode.None;
			options.HasTitleBar = false;
			options.HasHideButton = false;
			options.HasExtraButton = false;
			options.BackgroundTexture = "MWIN_TEXBUT_NONE";
			options.Title = null;
			options.TitleKey = null;
			options.BorderTexture = "MWIN_TEXBUT_NONE";
			options.Font = "MWIN_FONT_DEFAULT";
			options.HideTexture = null;
			options.ExtraTexture = null;
			options.HideButtonText = null;
			options.ExtraButtonText = null;
			options.HideButtonToken = null;
			options.ExtraButtonToken = null;
			// PhoneLandscape replaces the group's layout just before the window is added.
			group.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow = group.AddWindow("MainWin", options);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale( 1.0f, 1.0f );
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			if(!AddPhoneLandscapeControls(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Add objects to the main window.
		/// </summary>
		/// <param name="window">Window to fill.</param>
		public bool AddPhoneLandscapeControls(Window window)
		{
			// SolTextPicture is cleared and refilled here as well, and TitlePicture is left as it
			// was.
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			SolTextPicture = null;
			if(window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool success = true;
			// Name and Country share x 259.51 and width 295, ending at 554.51. Their rows sit at y
			// 171.15 and 258.85, about 87.7 apart.
			NameButton = window.GetFirstGroup().AddControl("Name", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 259.510009765625f, 171.14999389648438f, 295.0f, 50.0f);
			if(NameButton != null)
			{
				NameButton.SetAutoFit( true );
				NameButton.SetFont("Main");
				NameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameButton.SetScale( 1.0f, 1.0f );
				NameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Back spans x 510 to 630 at y 419 and is 50 tall, so its bottom edge is at y 469.
			BackButton = window.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 510.0f, 419.0f, 120.0f, 50.0f);
			if(BackButton != null)
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont("Main");
				BackButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackButton.SetScale( 1.0f, 1.0f );
				BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey("Common_ButtonGoBack");
			}
			else 
			{
				success = false;
			}
			// The label spans x 20 to 250, about 9.5 units left of the buttons, on the Name row.
			NameTextLabel = window.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Player Name", 20.0f, 171.14999389648438f, 230.0f, 50.0f);
			if(NameTextLabel != null)
			{
				NameTextLabel.SetAutoFit( true );
				NameTextLabel.SetFont("Main");
				NameTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameTextLabel.SetScale( 1.0f, 1.0f );
				NameTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				NameTextLabel.SetTextKey("UserNew_NameText");
			}
			else 
			{
				success = false;
			}
			CountryButton = window.GetFirstGroup().AddControl("Country", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 259.510009765625f, 258.8500061035156f, 295.0f, 50.0f);
			if(CountryButton != null)
			{
				CountryButton.SetAutoFit( true );
				CountryButton.SetFont("Main");
				CountryButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryButton.SetScale( 1.0f, 1.0f );
				CountryButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Same column as the Name label, on the Country row at y 258.85.
			CountryTextLabel = window.GetFirstGroup().AddControl("CountryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Country", 20.0f, 258.8500061035156f, 230.0f, 50.0f);
			if(CountryTextLabel != null)
			{
				CountryTextLabel.SetAutoFit( true );
				CountryTextLabel.SetFont("Main");
				CountryTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryTextLabel.SetScale( 1.0f, 1.0f );
				CountryTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				CountryTextLabel.SetTextKey("UserNew_CountryText");
			}
			else 
			{
				success = false;
			}
			// Continue spans x 220 to 420, centred at 320, on the same y of 419 as Back.
			ContinueButton = window.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 220.0f, 419.0f, 200.0f, 50.0f);
			if(ContinueButton != null)
			{
				ContinueButton.SetAutoFit( true );
				ContinueButton.SetFont("Main");
				ContinueButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ContinueButton.SetScale( 1.0f, 1.0f );
				ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ContinueButton.SetTextKey("UserNew_Continue");
			}
			else 
			{
				success = false;
			}
			// The heading starts at 169.97 and is 300.07 wide, so it ends at 470.04 with its
			// centre at about 320.005.
			SolTextPicture = window.GetFirstGroup().AddControl("SolTextPic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 169.97000122070312f, 10.0f, 300.07000732421875f, 90.0f);
			if(SolTextPicture != null)
			{
				SolTextPicture.SetFont("Main");
				SolTextPicture.SetColour(0.0f, 0.0f, 0.0f, 0.7f);
				SolTextPicture.SetScale( 0.7f, 1.0f );
				SolTextPicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Returns false after logging if any control above failed.
			if(!success)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Create the main window and fill 
		/// with its button objects..
		/// </summary>
		/// <param name="group">Window group to add the window to.</param>
		public Window BuildTabletPortraitWindow(WindowGroup group)
		{
			// Same steps as the other builders, with the TabletPortrait layout.
			MainWindow = null;
			Window.WindowOptions options = default(Window.WindowOptions);
			options.Placement = Window.WindowPlacement.Default;
			options.X = 0f;
			options.Y = 0f;
			options.Width = 640f;
			options.Height = 480f;
			options.DragMode = Window.DragMode.None;
			options.HasTitleBar = false;
			options.HasHideButton = false;
			options.HasExtraButton = false;
			options.BackgroundTexture = "MWIN_TEXBUT_NONE";
			options.Title = null;
			options.TitleKey = null;
			options.BorderTexture = "MWIN_TEXBUT_NONE";
			options.Font = "MWIN_FONT_DEFAULT";
			options.HideTexture = null;
			options.ExtraTexture = null;
			options.HideButtonText = null;
			options.ExtraButtonText = null;
			options.HideButtonToken = null;
			options.ExtraButtonToken = null;
			// TabletPortrait replaces the group's layout just before the window is added.
			group.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow = group.AddWindow("MainWin", options);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale( 1.0f, 1.0f );
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			if(!AddTabletPortraitControls(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Add objects to the main window.
		/// </summary>
		/// <param name="window">Window to fill.</param>
		public bool AddTabletPortraitControls(Window window)
		{
			// SolTextPicture is cleared first here because this layout also adds it first.
			// TitlePicture is not touched.
			SolTextPicture = null;
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			if(window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool success = true;
			// The heading spans x 90 to 550, centred at 320, and is 50 tall. Its alpha of 0.8 and
			// scale of 1.0 by 1.3 differ from the phone layouts, which use 0.7 and 0.7 by 1.0.
			SolTextPicture = window.GetFirstGroup().AddControl("SolTextPic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 90.0f, 10.0f, 460.0f, 50.0f);
			if(SolTextPicture != null)
			{
				SolTextPicture.SetFont("Main");
				SolTextPicture.SetColour(0.0f, 0.0f, 0.0f, 0.8f);
				SolTextPicture.SetScale( 1.0f, 1.3f );
				SolTextPicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Tablet portrait rows are 30 tall, at y 190 and 260. The Name and Country buttons
			// both span x 250 to 555.
			NameButton = window.GetFirstGroup().AddControl("Name", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 250.0f, 190.0f, 305.0f, 30.0f);
			if(NameButton != null)
			{
				NameButton.SetAutoFit( true );
				NameButton.SetFont("Main");
				NameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameButton.SetScale( 1.0f, 1.0f );
				NameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Back spans x 520 to 620 at y 440, so its bottom edge is at y 470.
			BackButton = window.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 520.0f, 440.0f, 100.0f, 30.0f);
			if(BackButton != null)
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont("Main");
				BackButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackButton.SetScale( 1.0f, 1.0f );
				BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey("Common_ButtonGoBack");
			}
			else 
			{
				success = false;
			}
			// The label spans x 5 to 245, leaving a 5-unit gap before the buttons.
			NameTextLabel = window.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Player Name", 5.0f, 190.0f, 240.0f, 30.0f);
			if(NameTextLabel != null)
			{
				NameTextLabel.SetAutoFit( true );
				NameTextLabel.SetFont("Main");
				NameTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameTextLabel.SetScale( 1.0f, 1.0f );
				NameTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				NameTextLabel.SetTextKey("UserNew_NameText");
			}
			else 
			{
				success = false;
			}
			CountryButton = window.GetFirstGroup().AddControl("Country", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 250.0f, 260.0f, 305.0f, 30.0f);
			if(CountryButton != null)
			{
				CountryButton.SetAutoFit( true );
				CountryButton.SetFont("Main");
				CountryButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryButton.SetScale( 1.0f, 1.0f );
				CountryButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			CountryTextLabel = window.GetFirstGroup().AddControl("CountryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Country", 5.0f, 260.0f, 240.0f, 30.0f);
			if(CountryTextLabel != null)
			{
				CountryTextLabel.SetAutoFit( true );
				CountryTextLabel.SetFont("Main");
				CountryTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryTextLabel.SetScale( 1.0f, 1.0f );
				CountryTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				CountryTextLabel.SetTextKey("UserNew_CountryText");
			}
			else 
			{
				success = false;
			}
			// Continue spans x 240 to 400, centred at 320, on the same y of 440 as Back.
			ContinueButton = window.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 240.0f, 440.0f, 160.0f, 30.0f);
			if(ContinueButton != null)
			{
				ContinueButton.SetAutoFit( true );
				ContinueButton.SetFont("Main");
				ContinueButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ContinueButton.SetScale( 1.0f, 1.0f );
				ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ContinueButton.SetTextKey("UserNew_Continue");
			}
			else 
			{
				success = false;
			}
			// Returns false after one logged error if any control failed.
			if(!success)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Create the main window and fill 
		/// with its button objects..
		/// </summary>
		/// <param name="group">Window group to add the window to.</param>
		public Window BuildTabletLandscapeWindow(WindowGroup group)
		{
			// Same steps as the other builders, with the TabletLandscape layout.
			MainWindow = null;
			Window.WindowOptions options = default(Window.WindowOptions);
			options.Placement = Window.WindowPlacement.Default;
			options.X = 0f;
			options.Y = 0f;
			options.Width = 640f;
			options.Height = 480f;
			options.DragMode = Window.DragMode.None;
			options.HasTitleBar = false;
			options.HasHideButton = false;
			options.HasExtraButton = false;
			options.BackgroundTexture = "MWIN_TEXBUT_NONE";
			options.Title = null;
			options.TitleKey = null;
			options.BorderTexture = "MWIN_TEXBUT_NONE";
			options.Font = "MWIN_FONT_DEFAULT";
			options.HideTexture = null;
			options.ExtraTexture = null;
			options.HideButtonText = null;
			options.ExtraButtonText = null;
			options.HideButtonToken = null;
			options.ExtraButtonToken = null;
			// TabletLandscape replaces the group's layout just before the window is added.
			group.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow = group.AddWindow("MainWin", options);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale( 1.0f, 1.0f );
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			if(!AddTabletLandscapeControls(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Add objects to the main window.
		/// </summary>
		/// <param name="window">Window to fill.</param>
		public bool AddTabletLandscapeControls(Window window)
		{
			// Uses the same clearing order as tablet portrait. The heading is cleared first and
			// added first, and TitlePicture is left unchanged.
			SolTextPicture = null;
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			if(window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool success = true;
			// The heading spans x 140 to 500, centred at 320, and is 70 tall, with the same colour
			// and scale as tablet portrait.
			SolTextPicture = window.GetFirstGroup().AddControl("SolTextPic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 140.0f, 10.0f, 360.0f, 70.0f);
			if(SolTextPicture != null)
			{
				SolTextPicture.SetFont("Main");
				SolTextPicture.SetColour(0.0f, 0.0f, 0.0f, 0.8f);
				SolTextPicture.SetScale( 1.0f, 1.3f );
				SolTextPicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// The Name and Country buttons span x 285 to 525 and are 35 tall. Their rows at y 190
			// and 280 are 90 apart.
			NameButton = window.GetFirstGroup().AddControl("Name", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 285.0f, 190.0f, 240.0f, 35.0f);
			if(NameButton != null)
			{
				NameButton.SetAutoFit( true );
				NameButton.SetFont("Main");
				NameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameButton.SetScale( 1.0f, 1.0f );
				NameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			// Back spans x 525 to 625 at y 435, while Continue sits at y 430, so in this layout
			// the two bottom buttons are not top-aligned.
			BackButton = window.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Back", 525.0f, 435.0f, 100.0f, 35.0f);
			if(BackButton != null)
			{
				BackButton.SetAutoFit( true );
				BackButton.SetFont("Main");
				BackButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackButton.SetScale( 1.0f, 1.0f );
				BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BackButton.SetTextKey("Common_ButtonGoBack");
			}
			else 
			{
				success = false;
			}
			// The label spans x 65 to 275, leaving a 10-unit gap before the buttons at x 285.
			NameTextLabel = window.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Player Name", 65.0f, 190.0f, 210.0f, 35.0f);
			if(NameTextLabel != null)
			{
				NameTextLabel.SetAutoFit( true );
				NameTextLabel.SetFont("Main");
				NameTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NameTextLabel.SetScale( 1.0f, 1.0f );
				NameTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				NameTextLabel.SetTextKey("UserNew_NameText");
			}
			else 
			{
				success = false;
			}
			CountryButton = window.GetFirstGroup().AddControl("Country", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 285.0f, 280.0f, 240.0f, 35.0f);
			if(CountryButton != null)
			{
				CountryButton.SetAutoFit( true );
				CountryButton.SetFont("Main");
				CountryButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryButton.SetScale( 1.0f, 1.0f );
				CountryButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else 
			{
				success = false;
			}
			CountryTextLabel = window.GetFirstGroup().AddControl("CountryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Country", 65.0f, 280.0f, 210.0f, 35.0f);
			if(CountryTextLabel != null)
			{
				CountryTextLabel.SetAutoFit( true );
				CountryTextLabel.SetFont("Main");
				CountryTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CountryTextLabel.SetScale( 1.0f, 1.0f );
				CountryTextLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				CountryTextLabel.SetTextKey("UserNew_CountryText");
			}
			else 
			{
				success = false;
			}
			// Continue spans x 240 to 400, centred at 320, with the same width as in tablet
			// portrait.
			ContinueButton = window.GetFirstGroup().AddControl("Continue", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 240.0f, 430.0f, 160.0f, 35.0f);
			if(ContinueButton != null)
			{
				ContinueButton.SetAutoFit( true );
				ContinueButton.SetFont("Main");
				ContinueButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ContinueButton.SetScale( 1.0f, 1.0f );
				ContinueButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				ContinueButton.SetTextKey("UserNew_Continue");
			}
			else 
			{
				success = false;
			}
			// Returns false after logging if any control above failed.
			if(!success)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Init function/constructor.
		/// </summary>
		public override void Initialize()
		{
			// Clears the collection, the window and every control field, including both heading
			// fields. Screen6 and Screen are left to the constructors and SetController.
			UserCollection = null;
			MainWindow = null;
			NameButton = null;
			BackButton = null;
			NameTextLabel = null;
			CountryButton = null;
			CountryTextLabel = null;
			ContinueButton = null;
			TitlePicture = null;
			SolTextPicture = null;
		}
	}
}
