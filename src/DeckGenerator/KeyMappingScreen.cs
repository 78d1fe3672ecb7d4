/*
 * Builds and holds the key-mapping screen: a borderless 640x480 window with a framed panel, a note
 * line, a mappings table and a mouse-controls button. Attaching to a host, binding to a message
 * window manager and building the collection follow the same pattern as the other screens. The
 * difference is that every layout gets the same desktop window and the same set of controls. The
 * collection is named Keys, and AddKeysControls fills the shared control fields. Dispatch handles
 * no event, and ApplyData, Update and HandleEvent do nothing.
 */
namespace DeckGenerator
{
	public class KeyMappingScreen : global::Core.ScreenElement
	{
		public App.AppGame Profile;
		public Core.WindowGroup KeysCollection;

		public Core.Window MainWindow;
		public Core.Control Background;
		public Core.Control NoteLabel;
		public Core.Control TextBackground;
		/// <summary>
		/// A table view added by AddTable rather than by AddControl, so its type differs from the
		/// other control fields.
		/// </summary>
		public TableView Mappings;
		public Core.Control MouseControlsButton;

		/// <summary>
		/// Resets the fields and then reads Screen and Profile from the host, in the same order as
		/// the country screen.
		/// </summary>
		public KeyMappingScreen (Core.MessageWindowManager d, Core.ScreenHost e)
			: base (d, e)
		{
			Profile = null;
			Initialize ();
			if (e != null) {
				SetController (e);
			}

			if (Screen != null) {
				Profile = Screen.Host;
			}
		}

		public KeyMappingScreen (Core.ScreenHost d)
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

		public void SetController (Core.ScreenHost d)
		{
			App.Log2.Assert (d != null && d.GetScreen () != null, "");

			base.SetController (d);

			Screen = d.GetScreen ();
			Profile = Screen.Host;
		}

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

		public override bool Dispatch (Core.Control d, global::Core.Control.ControlEvent e)
		{
			return false;
		}

		/// <summary>
		/// Returns true once the Keys collection exists. Window or control failures inside it are
		/// only logged.
		/// </summary>
		public override bool Bind (global::Core.MessageWindowManager d)
		{
			if (d == null) {
				App.Log2.Error ("No mwinp");

				return false;
			}

			Core.WindowGroup f = CreateKeysCollection (d, d.GetDesktop ());
			if (f == null) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Creates the Keys collection and returns it, or null if the manager, desktop or
		/// collection is missing. KeysCollection is cleared first and set only on success.
		/// </summary>
		public Core.WindowGroup CreateKeysCollection (Core.MessageWindowManager d, Core.CollectionManager e)
		{
			KeysCollection = null;
			if (d == null) {
				App.Log2.Error ("No mwinp");

				return null;
			}

			Core.CollectionManager f;
			if (e != null) {
				f = e;
			} else {
				f = d.GetDesktop ();
				if (f == null) {
					App.Log2.Error ("Could not get default desktop");

					return null;
				}
			}

			Core.WindowGroup g = f.AddCollection ("Keys");
			if (g != null) {
				bool h = false;

				g.SetLayout (d.GetLayout ());

				// Desktop and every other layout both lead to BuildDesktopWindow. That call then
				// sets the group's layout to Desktop, whatever the manager reported.
				if (d.GetLayout () == App.AppGame.Layout.Desktop) {
					BuildDesktopWindow (g);
					h = true;
				}

				if (!h) {
					BuildDesktopWindow (g);
					h = true;
				}
			} else {
				App.Log2.Error ("Could not create collection 'Keys'");

				return null;
			}


			KeysCollection = g;
			return g;
		}

		/// <summary>
		/// Adds the key controls to e for any layout value. It returns false only when e is null,
		/// and true even if some controls failed.
		/// </summary>
		public bool ApplyLayout (App.AppGame.Layout d, Core.Window e)
		{
			if (e == null) {
				App.Log2.ReportDoesNotExist (null);

				return false;
			}

			bool f = false;

			if (d == App.AppGame.Layout.Desktop) {
				AddKeysControls (e);
				f = true;
			}

			if (!f) {
				AddKeysControls (e);
				f = true;
			}

			return f;
		}

		/// <summary>
		/// Creates the fixed 640x480 window, tags the group as Desktop and adds the key controls.
		/// It returns null only if the window cannot be added.
		/// </summary>
		public Core.Window BuildDesktopWindow (Core.WindowGroup d)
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

			if (!AddKeysControls (MainWindow)) {
				App.Log2.Error ("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}

		/// <summary>
		/// Adds the five controls in order to the window's first group. It clears the fields first
		/// and returns false if the window is null or any control is missing; every control is
		/// still tried after a failure.
		/// </summary>
		public bool AddKeysControls (Core.Window d)
		{
			Background = null;
			NoteLabel = null;
			TextBackground = null;
			Mappings = null;
			MouseControlsButton = null;

			if (d == null) {
				App.Log2.Error ("No window");

				return false;
			}

			bool e = true;

			// The outer panel spans 90.5 to 549.5 (centre 320) and 87 to 387. It uses the Back1
			// texture and has no text.
			Background = d.GetFirstGroup ().AddControl ("Bg", Core.Control.ControlKind.Text2, "Back1", "", 90.5f, 87f, 459f, 300f);
			if (Background != null) {
				Background.SetFont ("Main");
				Background.SetColour (1f, 1f, 1f, 0.7f);
				Background.SetScale (1f, 1f);
				Background.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The note occupies 93 to 109 vertically, ending just above the black inner panel that
			// starts at 110.
			NoteLabel = d.GetFirstGroup ().AddControl ("Note", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "The following keys can be used while playing a game:", 95.5f, 93f, 449f, 16f);
			if (NoteLabel != null) {
				NoteLabel.SetFont ("Main");
				NoteLabel.SetColour (1f, 1f, 1f, 0.7f);
				NoteLabel.SetScale (1f, 1f);
				NoteLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				NoteLabel.SetTextKey ("Keys_Note");
			} else {
				e = false;
			}

			// The inner panel spans 96 to 544 and 110 to 382, so it sits inside the outer panel
			// with a 5.5-unit margin on each side.
			TextBackground = d.GetFirstGroup ().AddControl ("TextBg", Core.Control.ControlKind.Text2, "Black", "", 96f, 110f, 448f, 272f);
			if (TextBackground != null) {
				TextBackground.SetFont ("Main");
				TextBackground.SetColour (1f, 1f, 1f, 0.7f);
				TextBackground.SetScale (1f, 1f);
				TextBackground.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
			} else {
				e = false;
			}

			// The table spans 108.49 to 531.52 (centre ≈ 320) and 117.64 to 345.3, inside the
			// black panel.
			Mappings = d.GetFirstGroup ().AddTable ("Mappings", "MWIN_TEXBUT_DEFAULT", 108.49f, 117.64f, 423.03f, 227.66f);
			if (Mappings != null) {
				Mappings.SetFont ("Main");
				Mappings.SetColour (1f, 1f, 1f, 0.7f);
				Mappings.SetScale (1f, 1f);
				Mappings.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
			} else {
				e = false;
			}

			// The button's right edge, 396.24 + 135.27 = 531.51, lines up with the table's. It
			// spans 354.49 to 374.49 vertically, inside the panel's bottom at 382.
			MouseControlsButton = d.GetFirstGroup ().AddControl ("MouseControls", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Mouse Controls", 396.24f, 354.49f, 135.27f, 20f);
			if (MouseControlsButton != null) {
				MouseControlsButton.SetAutoFit (true);

				MouseControlsButton.SetFont ("Main");
				MouseControlsButton.SetColour (1f, 1f, 1f, 0.7f);
				MouseControlsButton.SetScale (0.9f, 0.9f);
				MouseControlsButton.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

				MouseControlsButton.SetTextKey ("Keys_ExtraMouseControls");
				// The text gets its own near-opaque colour, separate from the 0.7 alpha set on the
				// control.
				MouseControlsButton.SetTextColour (1f, 1f, 1f, 0.907f);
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
		/// Clears the collection, the window and all five control fields, but not Profile. The
		/// constructors call this before any controller is set.
		/// </summary>
		public override void Initialize ()
		{
			KeysCollection = null;

			MainWindow = null;
			Background = null;
			NoteLabel = null;
			TextBackground = null;
			Mappings = null;
			MouseControlsButton = null;
		}
	}
}
