/*
 * Builds and holds the country-selection screen: a borderless 640x480 window with a title, a
 * country list, a note and a continue button. A host attaches the screen through SetController or
 * AttachTo, and both also pick up Screen and Profile from that host. Bind then creates a
 * collection named Country on the desktop and picks one of five window builders from the layout
 * the message window manager reports. Each builder creates the window and calls its matching
 * Add*Controls method, which fills the shared control fields. ApplyLayout reruns one of those
 * methods on an existing window. ApplyData, Update and HandleEvent do nothing, and Dispatch
 * handles no event.
 */
using System.Collections.Generic;

namespace DeckGenerator
{
	public class CountryScreen : global::Core.ScreenElement
	{
		/// <summary>
		/// Taken from Screen.Host whenever a controller is set. It stays null if the screen is
		/// built without a host.
		/// </summary>
		public App.AppGame Profile;
		/// <summary>
		/// Set only when CreateCountryCollection succeeds. Any call to that method clears it first.
		/// </summary>
		public Core.WindowGroup CountryCollection;

		/// <summary>
		/// The window made by the last Build*Window call. It is null again if that call failed to
		/// add the window.
		/// </summary>
		public Core.Window MainWindow;
		/// <summary>
		/// These four fields hold the controls of the last Add*Controls call. Each call replaces
		/// all four, and a control that could not be added stays null.
		/// </summary>
		public Core.Control TitleLabel;
		public Core.Control ContinueButton;
		public Core.Control CountryList;
		public Core.Control NoteLabel;

		/// <summary>
		/// Resets the fields before asking the host for its screen. A null host leaves Screen as
		/// the base constructor left it, and Profile is then read from that Screen.
		/// </summary>
		public CountryScreen (Core.MessageWindowManager d, Core.ScreenHost e)
			: base (d, e)
		{
			Profile = null;
			// Initialize runs before SetController, so the clearing cannot wipe anything the
			// controller step has just set.
			Initialize ();
			if (e != null) {
				SetController (e);
			}

			// This covers a Screen supplied by the base constructor when no host was passed. With
			// a host, SetController has already set Profile to the same value.
			if (Screen != null) {
				Profile = Screen.Host;
			}
		}

		/// <summary>
		/// Same steps as the two-argument constructor, for a base screen made without a message
		/// window manager.
		/// </summary>
		public CountryScreen (Core.ScreenHost d)
			: base (d)
		{
			Profile = null;
			Initialize ();
			if (d != null) {
				SetController (d);
			}

			if (Screen != null) {
				Profile = Screen.Host;
			}
		}

		/// <summary>
		/// The host must expose a screen. The assert checks this, but if the assert lets execution
		/// go on, a null host or screen throws when its Host is read below.
		/// </summary>
		public void SetController (Core.ScreenHost d)
		{
			App.Log2.Assert (d != null && d.GetScreen () != null, "");

			base.SetController (d);

			// Screen and Profile are refreshed on every call, so calling again with a different
			// host moves this screen to that host's data.
			Screen = d.GetScreen ();
			Profile = Screen.Host;
		}

		/// <summary>
		/// Binds to the host and then asks it to enter screen e with this element. The result is
		/// whatever TryEnter reports.
		/// </summary>
		public bool AttachTo (Core.ScreenHost d, App.ScreenId e)
		{
			App.Log2.Assert (d != null, "");

			SetController (d);
			return d.TryEnter (e, this);
		}

		public override void ApplyData (object d)
		{
		}

		public override void Update ()
		{
		}

		public override void HandleEvent (Core.ScreenView d)
		{
		}

		/// <summary>
		/// Returns false for every control and event, so this screen consumes no clicks itself.
		/// </summary>
		public override bool Dispatch (Core.Control d, global::Core.Control.ControlEvent e)
		{
			return false;
		}

		/// <summary>
		/// Succeeds only if the Country collection and its group could be made. A window or control
		/// that failed inside the builder does not make Bind fail.
		/// </summary>
		public override bool Bind (global::Core.MessageWindowManager d)
		{
			if (d == null) {
				App.Log2.Error ("No mwinp");

				return false;
			}

			// The manager's own desktop is passed in. CreateCountryCollection looks the desktop up
			// again only if this value is null.
			Core.WindowGroup f = CreateCountryCollection (d, d.GetDesktop ());
			if (f == null) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Creates the Country collection and builds exactly one layout's window inside it. It
		/// returns the group, or null if the manager, desktop or collection is missing; in that
		/// case CountryCollection stays null.
		/// </summary>
		public Core.WindowGroup CreateCountryCollection (Core.MessageWindowManager d, Core.CollectionManager e)
		{
			// Cleared first so that a failed call never leaves a group from an earlier call in
			// place.
			CountryCollection = null;
			if (d == null) {
				App.Log2.Error ("No mwinp");

				return null;
			}

			Core.CollectionManager f;
			// An explicit collection manager wins. Otherwise the manager's desktop is used, and a
			// missing desktop ends the call.
			if (e != null) {
				f = e;
			} else {
				f = d.GetDesktop ();
				if (f == null) {
					App.Log2.Error ("Could not get default desktop");

					return null;
				}
			}

			Core.WindowGroup g = f.AddCollection ("Country");
			if (g != null) {
				bool h = false;

				// The group first gets the manager's layout. Each builder then sets the layout
				// again to the one it builds for.
				g.SetLayout (d.GetLayout ());

				// The five layouts each have their own builder. Once one of them has run, h is
				// true and the fallback checks below skip.
				if (d.GetLayout () == App.AppGame.Layout.Desktop) {
					BuildDesktopWindow (g);
					h = true;
				}

				if (d.GetLayout () == App.AppGame.Layout.PhonePortrait) {
					BuildPhonePortraitWindow (g);
					h = true;
				}

				if (d.GetLayout () == App.AppGame.Layout.PhoneLandscape) {
					BuildPhoneLandscapeWindow (g);
					h = true;
				}

				if (d.GetLayout () == App.AppGame.Layout.TabletPortrait) {
					BuildTabletPortraitWindow (g);
					h = true;
				}

				if (d.GetLayout () == App.AppGame.Layout.TabletLandscape) {
					BuildTabletLandscapeWindow (g);
					h = true;
				}

				if (!h && d.GetLayout () == App.AppGame.Layout.TabletPortrait) {
					BuildPhonePortraitWindow (g);
					h = true;
				}

				if (!h && d.GetLayout () == App.AppGame.Layout.TabletLandscape) {
					BuildPhoneLandscapeWindow (g);
					h = true;
				}

				// Any layout value outside the five builds the desktop window. BuildDesktopWindow
				// then sets the group's layout to Desktop, replacing the value set above.
				if (!h) {
					BuildDesktopWindow (g);
					h = true;
				}
			} else {
				App.Log2.Error ("Could not create collection 'Country'");

				return null;
			}


			// The builder's returned window is not checked. The group is stored and returned even
			// when MainWindow came back null.
			CountryCollection = g;
			return g;
		}

		/// <summary>
		/// Adds one layout's controls to an existing window, using the same layout-to-method choice
		/// as CreateCountryCollection. MainWindow is not changed here, but the four control fields
		/// are replaced.
		/// </summary>
		public bool ApplyLayout (App.AppGame.Layout d, Core.Window e)
		{
			if (e == null) {
				// A null window is reported and nothing is added, so the control fields keep their
				// earlier values.
				App.Log2.ReportDoesNotExist (null);

				return false;
			}

			bool f = false;

			if (d == App.AppGame.Layout.Desktop) {
				AddDesktopControls (e);
				f = true;
			}

			if (d == App.AppGame.Layout.PhonePortrait) {
				AddPhonePortraitControls (e);
				f = true;
			}

			if (d == App.AppGame.Layout.PhoneLandscape) {
				AddPhoneLandscapeControls (e);
				f = true;
			}

			if (d == App.AppGame.Layout.TabletPortrait) {
				AddTabletPortraitControls (e);
				f = true;
			}

			if (d == App.AppGame.Layout.TabletLandscape) {
				AddTabletLandscapeControls (e);
				f = true;
			}

			if (!f && d == App.AppGame.Layout.TabletPortrait) {
				AddPhonePortraitControls (e);
				f = true;
			}

			if (!f && d == App.AppGame.Layout.TabletLandscape) {
				AddPhoneLandscapeControls (e);
				f = true;
			}

			// Unknown layouts fall back to the desktop controls, the same way window creation
			// does.
			if (!f) {
				AddDesktopControls (e);
				f = true;
			}

			// Whenever a window was given, this is always true, even if Add*Controls could not add
			// some controls.
			return f;
		}

		/// <summary>
		/// Makes the 640x480 main window for the desktop layout and fills it. It returns null only
		/// when the window itself cannot be added; failed controls are logged and the window is
		/// still returned.
		/// </summary>
		public Core.Window BuildDesktopWindow (Core.WindowGroup d)
		{
			// Cleared first, so a failed AddWindow leaves MainWindow null instead of the previous
			// window.
			MainWindow = null;

			// All five builders use these same options: a fixed, undraggable window at the origin
			// with no title bar, no hide or extra buttons, and no visible background or border
			// texture. Only the controls differ by layout.
			Core.Window.WindowOptions f = new Core.Window.WindowOptions () {
				Placement = Core.Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				TitleKey = null,
				Title = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// This sets the group's layout to match the window being built, whatever layout the
			// group had before.
			d.SetLayout (App.AppGame.Layout.Desktop);

			MainWindow = d.AddWindow ("MainWin", f);
			if (MainWindow == null) {
				App.Log2.Error ("Could not add window");

				return null;
			}

			MainWindow.SetColour (1f, 1f, 1f, 1f);
			MainWindow.SetScale (1f, 1f);
			MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);

			// A control failure is only logged. The window still gets the popup menu and is
			// returned.
			if (!AddDesktopControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			// The screen itself is handed to the window's SetPopupMenu.
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Places the four desktop controls on the window's first group. It returns false if the
		/// window is null or if any control could not be added.
		/// </summary>
		public bool AddDesktopControls (Core.Window d)
		{
			// Cleared before the null check, so a failed call never leaves controls from an
			// earlier window in these fields.
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			// e turns false when any control is missing, but every control is still tried. One
			// failure does not stop the others from being added.
			bool e = true;

			// The arguments after the text are x, y, width and height in the window's 640x480
			// space. The title's centre is 189 + 262/2 = 320, the middle of the window.
			TitleLabel = d.GetFirstGroup ().AddControl ("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SELECT YOUR COUNTRY", 189f, 18f, 262f, 18f);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1f, 1f, 1f, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				TitleLabel.SetTextKey ("Country_Title");
			} else {
				e = false;
			}

			// The button spans 250 to 390, centred on 320, and 425 to 460 vertically, inside the
			// 480 height. Unlike the other layouts, it does not turn on auto-fit.
			ContinueButton = d.GetFirstGroup ().AddControl ("Continue", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 250f, 425f, 140f, 35f);
			if (ContinueButton != null) {
				ContinueButton.SetFont ("Main");
				ContinueButton.SetColour (1f, 1f, 1f, 0.7f);
				ContinueButton.SetScale (1f, 1f);
				ContinueButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				ContinueButton.SetTextKey ("Common_ButtonContinue");
			} else {
				e = false;
			}

			// The list spans 169.5 to 470.5 (centre 320) and 50 to 373. That leaves room below it
			// for the note starting at 380.
			CountryList = d.GetFirstGroup ().AddControl ("Country", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " unset", 169.5f, 50f, 301f, 323f);
			if (CountryList != null) {
				// Only the desktop layout calls UpdateLayout on the list, and it does so before
				// setting its font and style.
				CountryList.UpdateLayout ();

				CountryList.SetFont ("Main");
				CountryList.SetColour (1f, 1f, 1f, 0.7f);
				CountryList.SetScale (1f, 1f);
				CountryList.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The note spans 40 to 600, centred on 320, and 380 to 413, between the list and the
			// button.
			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your country is used for the game's online features.", 40f, 380f, 560f, 33f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Country_Note");
			} else {
				e = false;
			}

			// A single error covers any number of missing controls. The caller cannot tell which
			// one failed.
			if (!e) {
				App.Log2.Error ("Could not add button(s) to window");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Same steps as BuildDesktopWindow, but it tags the group as PhonePortrait and adds the
		/// phone-portrait controls.
		/// </summary>
		public Core.Window BuildPhonePortraitWindow (Core.WindowGroup d)
		{
			MainWindow = null;

			Core.Window.WindowOptions f = new Core.Window.WindowOptions () {
				Placement = Core.Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				TitleKey = null,
				Title = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			d.SetLayout (App.AppGame.Layout.PhonePortrait);

			MainWindow = d.AddWindow ("MainWin", f);
			if (MainWindow == null) {
				App.Log2.Error ("Could not add window");

				return null;
			}

			MainWindow.SetColour (1f, 1f, 1f, 1f);
			MainWindow.SetScale (1f, 1f);
			MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);

			if (!AddPhonePortraitControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Places the phone-portrait controls, following the same clearing, null and failure rules
		/// as AddDesktopControls.
		/// </summary>
		public bool AddPhonePortraitControls (Core.Window d)
		{
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			bool e = true;

			// The title spans 110 to 530, centred on 320, with a taller 25-unit box than on
			// desktop.
			TitleLabel = d.GetFirstGroup ().AddControl ("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SELECT YOUR COUNTRY", 110f, 10f, 420f, 25f);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1f, 1f, 1f, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				TitleLabel.SetTextKey ("Country_Title");
			} else {
				e = false;
			}

			ContinueButton = d.GetFirstGroup ().AddControl ("Continue", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 220f, 430f, 200f, 45f);
			if (ContinueButton != null) {
				// This is set before font and scale, so auto-fit applies to the button as it is
				// styled below.
				ContinueButton.SetAutoFit (true);

				ContinueButton.SetFont ("Main");
				ContinueButton.SetColour (1f, 1f, 1f, 0.7f);
				ContinueButton.SetScale (1f, 1f);
				ContinueButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				ContinueButton.SetTextKey ("Common_ButtonContinue");
			} else {
				e = false;
			}

			// The list spans 115 to 620 horizontally, so its centre is 367.5 rather than 320.
			// Vertically it spans 40 to 390.
			CountryList = d.GetFirstGroup ().AddControl ("Country", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " unset", 115f, 40f, 505f, 350f);
			if (CountryList != null) {
				CountryList.SetFont ("Main");
				CountryList.SetColour (1f, 1f, 1f, 0.7f);
				CountryList.SetScale (1f, 1f);
				CountryList.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The note fills the full 640 width at 393 to 426, just below the list's bottom edge
			// at 390.
			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your country is used for the game's online features.", 0f, 393f, 640f, 33f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Country_Note");
			} else {
				e = false;
			}

			if (!e) {
				App.Log2.Error ("Could not add button(s) to window");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Same steps as BuildDesktopWindow, but it tags the group as PhoneLandscape and adds the
		/// phone-landscape controls.
		/// </summary>
		public Core.Window BuildPhoneLandscapeWindow (Core.WindowGroup d)
		{
			MainWindow = null;

			Core.Window.WindowOptions f = new Core.Window.WindowOptions () {
				Placement = Core.Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				TitleKey = null,
				Title = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			d.SetLayout (App.AppGame.Layout.PhoneLandscape);

			MainWindow = d.AddWindow ("MainWin", f);
			if (MainWindow == null) {
				App.Log2.Error ("Could not add window");

				return null;
			}

			MainWindow.SetColour (1f, 1f, 1f, 1f);
			MainWindow.SetScale (1f, 1f);
			MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);

			if (!AddPhoneLandscapeControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Places the phone-landscape controls, following the same clearing, null and failure rules
		/// as AddDesktopControls.
		/// </summary>
		public bool AddPhoneLandscapeControls (Core.Window d)
		{
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			bool e = true;

			TitleLabel = d.GetFirstGroup ().AddControl ("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SELECT YOUR COUNTRY", 110f, 10f, 420f, 35f);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1f, 1f, 1f, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				TitleLabel.SetTextKey ("Country_Title");
			} else {
				e = false;
			}

			// The button spans 220 to 420 (centre 320) and 423 to 473. That is the tallest button
			// of the five layouts, at 50 units.
			ContinueButton = d.GetFirstGroup ().AddControl ("Continue", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 220f, 423f, 200f, 50f);
			if (ContinueButton != null) {
				ContinueButton.SetAutoFit (true);

				ContinueButton.SetFont ("Main");
				ContinueButton.SetColour (1f, 1f, 1f, 0.7f);
				ContinueButton.SetScale (1f, 1f);
				ContinueButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				ContinueButton.SetTextKey ("Common_ButtonContinue");
			} else {
				e = false;
			}

			// The centre is 107.8 + 424.39/2 ≈ 320. The list's bottom edge at 380 stays above the
			// note at 390.
			CountryList = d.GetFirstGroup ().AddControl ("Country", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " unset", 107.8f, 50f, 424.39f, 330f);
			if (CountryList != null) {
				CountryList.SetFont ("Main");
				CountryList.SetColour (1f, 1f, 1f, 0.7f);
				CountryList.SetScale (1f, 1f);
				CountryList.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The note spans 5 to 640 and 390 to 410, so its centre is 322.5.
			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your country is used for the game's online features.", 5f, 390f, 635f, 20f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Country_Note");
			} else {
				e = false;
			}

			if (!e) {
				App.Log2.Error ("Could not add button(s) to window");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Same steps as BuildDesktopWindow, but it tags the group as TabletPortrait and adds the
		/// tablet-portrait controls.
		/// </summary>
		public Core.Window BuildTabletPortraitWindow (Core.WindowGroup d)
		{
			MainWindow = null;

			Core.Window.WindowOptions f = new Core.Window.WindowOptions () {
				Placement = Core.Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				TitleKey = null,
				Title = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			d.SetLayout (App.AppGame.Layout.TabletPortrait);

			MainWindow = d.AddWindow ("MainWin", f);
			if (MainWindow == null) {
				App.Log2.Error ("Could not add window");

				return null;
			}

			MainWindow.SetColour (1f, 1f, 1f, 1f);
			MainWindow.SetScale (1f, 1f);
			MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);

			if (!AddTabletPortraitControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Places the tablet-portrait controls, following the same clearing, null and failure rules
		/// as AddDesktopControls.
		/// </summary>
		public bool AddTabletPortraitControls (Core.Window d)
		{
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			bool e = true;

			TitleLabel = d.GetFirstGroup ().AddControl ("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SELECT YOUR COUNTRY", 110f, 10f, 420f, 18f);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1f, 1f, 1f, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				TitleLabel.SetTextKey ("Country_Title");
			} else {
				e = false;
			}

			// The button spans 240 to 400 (centre 320) and 440 to 470, below the note's bottom
			// edge at 433.
			ContinueButton = d.GetFirstGroup ().AddControl ("Continue", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 240f, 440f, 160f, 30f);
			if (ContinueButton != null) {
				ContinueButton.SetAutoFit (true);

				ContinueButton.SetFont ("Main");
				ContinueButton.SetColour (1f, 1f, 1f, 0.7f);
				ContinueButton.SetScale (1f, 1f);
				ContinueButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				ContinueButton.SetTextKey ("Common_ButtonContinue");
			} else {
				e = false;
			}

			// The list spans 140 to 540 (centre 340) and 40 to 390.
			CountryList = d.GetFirstGroup ().AddControl ("Country", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " unset", 140f, 40f, 400f, 350f);
			if (CountryList != null) {
				CountryList.SetFont ("Main");
				CountryList.SetColour (1f, 1f, 1f, 0.7f);
				CountryList.SetScale (1f, 1f);
				CountryList.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your country is used for the game's online features.", 10f, 400f, 620f, 33f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Country_Note");
			} else {
				e = false;
			}

			if (!e) {
				App.Log2.Error ("Could not add button(s) to window");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Same steps as BuildDesktopWindow, but it tags the group as TabletLandscape and adds the
		/// tablet-landscape controls.
		/// </summary>
		public Core.Window BuildTabletLandscapeWindow (Core.WindowGroup d)
		{
			MainWindow = null;

			Core.Window.WindowOptions f = new Core.Window.WindowOptions () {
				Placement = Core.Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				TitleKey = null,
				Title = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				HideButtonText = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			d.SetLayout (App.AppGame.Layout.TabletLandscape);

			MainWindow = d.AddWindow ("MainWin", f);
			if (MainWindow == null) {
				App.Log2.Error ("Could not add window");

				return null;
			}

			MainWindow.SetColour (1f, 1f, 1f, 1f);
			MainWindow.SetScale (1f, 1f);
			MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);

			if (!AddTabletLandscapeControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Places the tablet-landscape controls, following the same clearing, null and failure
		/// rules as AddDesktopControls.
		/// </summary>
		public bool AddTabletLandscapeControls (Core.Window d)
		{
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			bool e = true;

			TitleLabel = d.GetFirstGroup ().AddControl ("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SELECT YOUR COUNTRY", 110f, 15f, 420f, 20f);
			if (TitleLabel != null) {
				TitleLabel.SetFont ("Main");
				TitleLabel.SetColour (1f, 1f, 1f, 0.75f);
				TitleLabel.SetScale (1.3f, 1.42f);
				TitleLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				TitleLabel.SetTextKey ("Country_Title");
			} else {
				e = false;
			}

			ContinueButton = d.GetFirstGroup ().AddControl ("Continue", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Continue", 240f, 435f, 160f, 35f);
			if (ContinueButton != null) {
				ContinueButton.SetAutoFit (true);

				ContinueButton.SetFont ("Main");
				ContinueButton.SetColour (1f, 1f, 1f, 0.7f);
				ContinueButton.SetScale (1f, 1f);
				ContinueButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				ContinueButton.SetTextKey ("Common_ButtonContinue");
			} else {
				e = false;
			}

			// The list spans 145 to 525 (centre 335) and 50 to 380. The note below it starts at
			// 400.
			CountryList = d.GetFirstGroup ().AddControl ("Country", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " unset", 145f, 50f, 380f, 330f);
			if (CountryList != null) {
				CountryList.SetFont ("Main");
				CountryList.SetColour (1f, 1f, 1f, 0.7f);
				CountryList.SetScale (1f, 1f);
				CountryList.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The note spans 5 to 635 (centre 320) and 400 to 420, above the button that starts at
			// 435.
			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your country is used for the game's online features.", 5f, 400f, 630f, 20f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Country_Note");
			} else {
				e = false;
			}

			if (!e) {
				App.Log2.Error ("Could not add button(s) to window");

				return false;
			}

			return true;
		}


		/// <summary>
		/// Clears the collection, the window and every control field, but not Profile. The
		/// constructors call this before any controller is set.
		/// </summary>
		public override void Initialize ()
		{
			CountryCollection = null;

			MainWindow = null;
			TitleLabel = null;
			ContinueButton = null;
			CountryList = null;
			NoteLabel = null;
		}
	}
}
