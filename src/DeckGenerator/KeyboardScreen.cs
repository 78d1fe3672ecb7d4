/*
 * Builds the on-screen text keyboard and keeps references to its pieces. A KeyboardScreen connects
 * to a ScreenHost and copies that host's screen into Screen and the screen's Host into Profile.
 * Bind or CreateKeyInput then adds a "KeyInput" collection to a desktop and a single 640 by 480
 * "MainWin" window holding a background, title, message, text label, key background and Done,
 * Shift and Delete buttons. The layout reported by the window manager picks which Create*Window
 * method runs, each of which calls its matching Add*Widgets method; ApplyLayout can also run those
 * builders against a window that already exists. Every build path nulls the fields it is about to
 * fill before creating anything, and the event, data and update overrides here are empty.
 */
namespace DeckGenerator
{
    /// <summary>
    /// On-screen keyboard for text input.
    /// </summary>
    public class KeyboardScreen : Core.ScreenElement
    {
        /// <summary>
        /// The game definition.
        /// </summary>
        public App.AppGame Profile;
        /// <summary>
        /// Collection of windows for the keyboard in various layouts.
        /// </summary>
        public Core.WindowGroup KeyInputs = null;
        #region Main Keyboard
        /// <summary>
        /// Main keyboard window.
        /// </summary>
        public Core.Window MainWindow = null;
        /// <summary>
        /// A background image across most of the entire screen.
        /// </summary>
        public Core.Control BackgroundWidget = null;
        /// <summary>
        /// A darker background image for the title.
        /// </summary>
        public Core.Control TitleWidget = null;
        /// <summary>
        /// A label for the window (optional)
        /// </summary>
        public Core.Control MessageWidget = null;
        /// <summary>
        /// A label for input text.  Invisible background.
        /// </summary>
        public Core.Control TextWidget = null;
        /// <summary>
        /// Background for the keys.
        /// </summary>
        public Core.Control KeysBackWidget = null;
        /// <summary>
        /// Done/Accept button.
        /// </summary>
        public Core.Control DoneButton = null;
        /// <summary>
        /// The 'Upper Case' / 'Shift' button
        /// </summary>
        public Core.Control ShiftButton = null;
        /// <summary>
        /// Delete Last button
        /// </summary>
        public Core.Control DeleteButton = null;
        #endregion
        #region Constructors
        /// <summary>
        /// Setup, connecting to the given controller when one is supplied.
        /// </summary>
        /// <param name="c">
        /// The runtime, this changes the look and feel of the keyboard.
        /// </param>
        /// <param name="s">
        /// The controller for this game (optional).
        /// </param>
        public KeyboardScreen(Core.MessageWindowManager c, Core.ScreenHost s)
            : base(c, s)
        {
            // Profile starts null and is filled only once a screen is known; Initialize then
            // clears every collection, window and widget reference before any host is connected.
            this.Profile = null;
            this.Initialize();
            // A null host is accepted here and simply skipped, because SetController asserts that
            // both the host and its screen exist.
            if (s != null)
            {
                this.SetController(s);
            }
            // Profile is read from whatever Screen holds after the steps above, so it stays null
            // when no host was given and Screen is still unset at this point.
            if (this.Screen != null)
            {
                this.Profile = this.Screen.Host;
            }
        }
        /// <summary>
        /// Same setup as the constructor above, except that the base constructor receives only the
        /// host and no MessageWindowManager.
        /// </summary>
        public KeyboardScreen(Core.ScreenHost s)
            : base(s)
        {
            this.Profile = null;
            this.Initialize();
            // As in the other constructor, a null host leaves Screen and Profile untouched.
            if (s != null)
            {
                this.SetController(s);
            }
            if (this.Screen != null)
            {
                this.Profile = this.Screen.Host;
            }
        }
        #endregion
        /// <summary>
        /// Change the 'Game' to connect to the keyboard, requires that it has a screen.
        /// </summary>
        /// <param name="s">
        /// The new Game.
        /// </param>
        public void SetController(Core.ScreenHost s)
        {
            // Both the host and the screen it returns must be non-null, because the lines below
            // read s.GetScreen().Host without any further check.
            App.Log2.Assert(s != null && s.GetScreen() != null, "");
            // The base class is connected first; Screen and Profile are then overwritten from the
            // host, and Screen must be assigned before Profile can be read from it.
            base.SetController(s);
            this.Screen = s.GetScreen();
            this.Profile = this.Screen.Host;
        }
        /// <summary>
        /// Set a new SeSession, and connect to it.
        /// </summary>
        /// <param name="s">
        /// The new SeSession.
        /// </param>
        /// <param name="p">
        /// The new SeResPlayer (optional).
        /// </param>
        /// <returns>
        /// True if successful, otherwise false.
        /// </returns>
        public bool Present(Core.ScreenHost s, App.ScreenId p)
        {
            // The host must be non-null; connecting before TryEnter means Screen and Profile
            // already match s when the host receives this keyboard.
            App.Log2.Assert(s != null, "");
            this.SetController(s);
            // The result is exactly what the host's TryEnter reports for screen id p and this
            // element; nothing is built here, so the windows must come from Bind or
            // CreateKeyInput.
            return s.TryEnter(p, this);
        }
        /// <summary>
        /// Change the player to edit, not currently supported.
        /// </summary>
        /// <param name="s">
        /// Currently unused.
        /// </param>
        public override void ApplyData(object s)
        {
        }
        /// <summary>
        /// Nothing to update.
        /// </summary>
        public override void Update()
        {
        }
        /// <summary>
        /// Handle an element being selected.
        /// </summary>
        /// <param name="s">
        /// The selected ID.
        /// </param>
        public override void HandleEvent(Core.ScreenView s)
        {
        }
        /// <summary>
        /// Handle an element being requested to be shown.
        /// </summary>
        /// <param name="c">
        /// The BoElement requesting to be shown, not currently useful.
        /// </param>
        /// <param name="r">
        /// The request type.
        /// </param>
        /// <returns>
        /// False.
        /// </returns>
        public override bool Dispatch(Core.Control c, Core.Control.ControlEvent r)
        {
            // Every control and every event gets false here, whatever c and r are.
            return false;
        }
        /// <summary>
        /// Add the keyboard to the main window.
        /// </summary>
        /// <param name="w">
        /// The main window.
        /// </param>
        /// <returns>
        /// True if successful, otherwise false.
        /// </returns>
        public override bool Bind(Core.MessageWindowManager w)
        {
            // A null manager is logged and rejected before its desktop is read.
            if (w == null)
            {
                App.Log2.Error("No mwinp");
                return false;
            }
            // Passes the manager's default desktop; if that is null, CreateKeyInput fetches the
            // default again, logs and returns null. The keyboard counts as bound whenever the
            // KeyInput collection exists, even if the window or widgets inside it could not be
            // created.
            if (this.CreateKeyInput(w, w.GetDesktop()) != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Add the keyboard to a window on a specific desktop.  Just do CreateKeyInput(mwinp, null).
        /// </summary>
        /// <param name="w">
        /// THe main window.
        /// </param>
        /// <param name="d">
        /// The desktop, or null for the default (what you want).
        /// </param>
        /// <returns>
        /// The collection, or null if not successful.
        /// </returns>
        public Core.WindowGroup CreateKeyInput(Core.MessageWindowManager w, Core.CollectionManager d)
        {
            // Cleared first so that every early return leaves KeyInputs null instead of pointing
            // at a collection from an earlier call.
            this.KeyInputs = null;
            if (w == null)
            {
                App.Log2.Error("No mwinp");
                return null;
            }
            Core.CollectionManager desktop;
            // An explicit desktop always wins; otherwise the manager's default is used, and a
            // missing default ends the call with null before anything is added.
            if (d != null)
            {
                desktop = d;
            }
            else
            {
                desktop = w.GetDesktop();
                if (desktop == null)
                {
                    App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            // The collection name is fixed, so each call asks the chosen desktop for another
            // collection named KeyInput; a null result is logged and ends the call with KeyInputs
            // still null.
            Core.WindowGroup group = desktop.AddCollection("KeyInput");
            if (group != null)
            {
                bool handled = false;
                // The group first takes the manager's layout; whichever Create*Window runs then
                // calls SetLayout again with its own fixed layout value.
                group.SetLayout(w.GetLayout());
                // Layout value 0 selects the desktop window, the same build that the final
                // fallback below uses.
                if (w.GetLayout() == 0)
                {
                    this.CreateMainWindow(group);
                    handled = true;
                }
                // Each named phone or tablet layout builds its own window, and handled records
                // that some branch ran.
                if (w.GetLayout() == App.AppGame.Layout.PhonePortrait)
                {
                    this.CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if (w.GetLayout() == App.AppGame.Layout.PhoneLandscape)
                {
                    this.CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                if (w.GetLayout() == App.AppGame.Layout.TabletPortrait)
                {
                    this.CreateTabletPortraitWindow(group);
                    handled = true;
                }
                if (w.GetLayout() == App.AppGame.Layout.TabletLandscape)
                {
                    this.CreateTabletLandscapeWindow(group);
                    handled = true;
                }
                if (!handled && w.GetLayout() == App.AppGame.Layout.TabletPortrait)
                {
                    this.CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if (!handled && w.GetLayout() == App.AppGame.Layout.TabletLandscape)
                {
                    this.CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                // Any layout value that matched none of the branches above gets the desktop
                // window, so a collection always receives one window attempt.
                if (!handled)
                {
                    this.CreateMainWindow(group);
                    handled = true;
                }
            }
            else
            {
                App.Log2.Error("Could not create collection 'KeyInput'");
                return null;
            }
            // The group is stored and returned whether or not the window and widgets inside it
            // were created, because the return values of the Create*Window calls are not checked.
            this.KeyInputs = group;
            return group;
        }
        /// <summary>
        /// Add the keyboard to the main window.
        /// </summary>
        /// <param name="s">
        /// The layout, no reason this can't be changed after the window is created (dynamic layouts).
        /// </param>
        /// <param name="w">
        /// The main window.
        /// </param>
        /// <returns>
        /// True if successful, otherwise false.
        /// </returns>
        public bool ApplyLayout(App.AppGame.Layout s, Core.Window w)
        {
            // A missing window is reported and false returned without touching any widget field.
            if (w == null)
            {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }
            // Unlike CreateKeyInput, this only adds widgets to an existing window; it creates no
            // window and changes no group's layout.
            bool handled = false;
            // Each Add*Widgets call nulls all eight widget fields before adding controls, so the
            // fields end up pointing at the controls of the last layout applied; nothing here
            // removes controls that an earlier call added to w.
            if (s == 0)
            {
                this.AddDesktopWidgets(w);
                handled = true;
            }
            if (s == App.AppGame.Layout.PhonePortrait)
            {
                this.AddPhonePortraitWidgets(w);
                handled = true;
            }
            if (s == App.AppGame.Layout.PhoneLandscape)
            {
                this.AddPhoneLandscapeWidgets(w);
                handled = true;
            }
            if (s == App.AppGame.Layout.TabletPortrait)
            {
                this.AddTabletPortraitWidgets(w);
                handled = true;
            }
            if (s == App.AppGame.Layout.TabletLandscape)
            {
                this.AddTabletLandscapeWidgets(w);
                handled = true;
            }
            if (!handled && s == App.AppGame.Layout.TabletPortrait)
            {
                this.AddPhonePortraitWidgets(w);
                handled = true;
            }
            if (!handled && s == App.AppGame.Layout.TabletLandscape)
            {
                this.AddPhoneLandscapeWidgets(w);
                handled = true;
            }
            // Layouts not matched above fall back to the desktop widgets.
            if (!handled)
            {
                this.AddDesktopWidgets(w);
                handled = true;
            }
            // With a non-null window this is true on every path, since the final branch sets it; a
            // false result from an Add*Widgets call is only logged inside that call and is not
            // passed on.
            return handled;
        }
        /// <summary>
        /// Add a window with all the UI to a collection.
        /// </summary>
        /// <param name="c">
        /// The collection to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// A reference to the window, or null if not successful.
        /// </returns>
        public Core.Window CreateMainWindow(Core.WindowGroup c)
        {
            // Cleared first so that a failed AddWindow leaves MainWindow null rather than pointing
            // at the window of an earlier build.
            this.MainWindow = null;
            // A fixed 640 by 480 window at the origin with no dragging, no title bar and no hide
            // or extra button; every widget position in AddDesktopWidgets is measured inside this
            // size.
            Core.Window.WindowOptions options = new Core.Window.WindowOptions() { Placement = Core.Window.WindowPlacement.Default, X = 0f, Y = 0f, Width = 640f, Height = 480f, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideButtonText = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            // c is used without a null check, so it must be non-null. The group's layout is set to
            // Desktop here, replacing whatever CreateKeyInput copied from the manager.
            c.SetLayout(App.AppGame.Layout.Desktop);
            this.MainWindow = c.AddWindow("MainWin", in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            // The desktop window takes colour 0, 0, 0, 0, whereas the phone windows use 1, 1, 1, 1
            // and the tablet windows 0, 0, 0, 1.
            this.MainWindow.SetColour(0f, 0f, 0f, 0f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            // A widget failure is only logged and does not fail this call: the window is still
            // returned, and each widget field that could not be filled holds null.
            if (!this.AddDesktopWidgets(this.MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }
            // This element is attached to the window through SetPopupMenu on both the full and the
            // partial widget path.
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Add keyboard elements to a window.
        /// </summary>
        /// <param name="w">
        /// The window to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// Return true if successful, otherwise false.
        /// </returns>
        public bool AddDesktopWidgets(Core.Window w)
        {
            // All eight fields are cleared first, so a control that fails to be added leaves its
            // field null instead of pointing at a control from a previous layout.
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
            // A null window is rejected after the clear, so the fields are already null when false
            // is returned.
            if (w == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // ok only collects failures; each later control is still attempted after an earlier
            // one fails, so as many controls as possible exist when false comes back.
            // GetFirstGroup is dereferenced for every control and must not return null.
            bool ok = true;
            // Background.
            this.BackgroundWidget = w.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 0f, 0f, 640f, 480f);
            if (this.BackgroundWidget != null)
            {
                this.BackgroundWidget.SetFont("Main");
                this.BackgroundWidget.SetColour(1f, 1f, 1f, 1f);
                this.BackgroundWidget.SetScale(1f, 1f);
                this.BackgroundWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
// Title for the input.
            this.TitleWidget = w.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "Back2", "Title", 100f, 10f, 440f, 40f);
            if (this.TitleWidget != null)
            {
                this.TitleWidget.SetFont("Main");
                this.TitleWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.TitleWidget.SetScale(1f, 1f);
                this.TitleWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
// Optional message.
            this.MessageWidget = w.GetFirstGroup().AddControl("Message", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Optional Message", 100f, 50f, 440f, 40f);
            if (this.MessageWidget != null)
            {
                this.MessageWidget.SetFont("Main");
                this.MessageWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.MessageWidget.SetScale(1f, 1f);
                this.MessageWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Text.
            this.TextWidget = w.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Text2, "Back1", "Text", 100f, 90f, 440f, 40f);
            if (this.TextWidget != null)
            {
                this.TextWidget.SetFont("Main");
                this.TextWidget.SetColour(1f, 1f, 1f, 0.8f);
                this.TextWidget.SetScale(1.6f, 1.74f);
                this.TextWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Key background.
            this.KeysBackWidget = w.GetFirstGroup().AddControl("KeysBack", Core.Control.ControlKind.Text2, "Back1", "", 100f, 137.5f, 440f, 205f);
            if (this.KeysBackWidget != null)
            {
                this.KeysBackWidget.SetFont("Main");
                this.KeysBackWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.KeysBackWidget.SetScale(1f, 1f);
                this.KeysBackWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Done.
            this.DoneButton = w.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 275f, 365f, 90f, 30f);
            if (this.DoneButton != null)
            {
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1f, 1f);
                this.DoneButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Upp / Shift.
            this.ShiftButton = w.GetFirstGroup().AddControl("Shift", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Shift", 100f, 365f, 60f, 30f);
            if (this.ShiftButton != null)
            {
                this.ShiftButton.SetFont("Main");
                this.ShiftButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ShiftButton.SetScale(1f, 1f);
                this.ShiftButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Delete Last.
            this.DeleteButton = w.GetFirstGroup().AddControl("Del", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 480f, 365f, 60f, 30f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // One error is logged for any number of failed controls, and the controls that were
            // added stay in the window.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Add a window with all the UI to a collection.
        /// </summary>
        /// <param name="c">
        /// The collection to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// A reference to the window, or null if not successful.
        /// </returns>
        public Core.Window CreatePhonePortraitWindow(Core.WindowGroup c)
        {
            // Same window options, null handling and popup attachment as CreateMainWindow; only
            // the group layout, the window colour and the widget builder differ.
            this.MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions() { Placement = Core.Window.WindowPlacement.Default, X = 0f, Y = 0f, Width = 640f, Height = 480f, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideButtonText = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            // Sets the group to PhonePortrait, replacing the layout CreateKeyInput copied from the
            // manager.
            c.SetLayout(App.AppGame.Layout.PhonePortrait);
            this.MainWindow = c.AddWindow("MainWin", in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            // As on the desktop path, a widget failure is logged while the window is still
            // returned.
            if (!this.AddPhonePortraitWidgets(this.MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Add keyboard elements to a window.
        /// </summary>
        /// <param name="w">
        /// The window to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// Return true if successful, otherwise false.
        /// </returns>
        public bool AddPhonePortraitWidgets(Core.Window w)
        {
            // Cleared for the same reason as in AddDesktopWidgets: failed controls must leave
            // null, not stale references.
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
            if (w == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // Failures are collected in ok while every remaining control is still attempted.
            bool ok = true;
            this.BackgroundWidget = w.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 0f, 0f, 640f, 480f);
            if (this.BackgroundWidget != null)
            {
                this.BackgroundWidget.SetFont("Main");
                this.BackgroundWidget.SetColour(1f, 1f, 1f, 1f);
                // The background is scaled 2.5 by 1.5 in both phone layouts, while the desktop and
                // tablet builds keep 1 by 1.
                this.BackgroundWidget.SetScale(2.5f, 1.5f);
                this.BackgroundWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Panels span x 40 to 600 (40 + 560), centred because (640 - 560) / 2 = 40.
            this.TitleWidget = w.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "Back2", "Title", 40f, 10f, 560f, 40f);
            if (this.TitleWidget != null)
            {
                this.TitleWidget.SetFont("Main");
                this.TitleWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.TitleWidget.SetScale(1f, 1f);
                this.TitleWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.MessageWidget = w.GetFirstGroup().AddControl("Message", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Optional Message", 40f, 50f, 560f, 40f);
            if (this.MessageWidget != null)
            {
                this.MessageWidget.SetFont("Main");
                this.MessageWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.MessageWidget.SetScale(1f, 1f);
                this.MessageWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.TextWidget = w.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Text2, "Back1", "Text", 40f, 90f, 560f, 40f);
            if (this.TextWidget != null)
            {
                this.TextWidget.SetFont("Main");
                this.TextWidget.SetColour(1f, 1f, 1f, 0.75f);
                // Phone text is drawn at 1.3 by 1.42 with a fourth colour value of 0.75, smaller
                // than the 1.6 by 1.74 and 0.8 used by the desktop and tablet builds.
                this.TextWidget.SetScale(1.3f, 1.42f);
                this.TextWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // The key area runs from y 140 to 420, and the 45 high buttons at 430 end at 475,
            // inside the 480 high window.
            this.KeysBackWidget = w.GetFirstGroup().AddControl("KeysBack", Core.Control.ControlKind.Text2, "Back1", "", 40f, 140f, 560f, 280f);
            if (this.KeysBackWidget != null)
            {
                this.KeysBackWidget.SetFont("Main");
                this.KeysBackWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.KeysBackWidget.SetScale(1f, 1f);
                this.KeysBackWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Done spans 220 to 420 and is centred on x 320; it is twice as wide as the desktop
            // Done button.
            this.DoneButton = w.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 220f, 430f, 200f, 45f);
            if (this.DoneButton != null)
            {
                // Auto-fit is switched on before font and scale for every phone and tablet button,
                // but never in the desktop build.
                this.DoneButton.SetAutoFit(true);
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1f, 1f);
                this.DoneButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Shift at 50 to 150 sits 10 inside the left panel edge at 40.
            this.ShiftButton = w.GetFirstGroup().AddControl("Shift", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Shift", 50f, 430f, 100f, 45f);
            if (this.ShiftButton != null)
            {
                this.ShiftButton.SetAutoFit(true);
                this.ShiftButton.SetFont("Main");
                this.ShiftButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ShiftButton.SetScale(1f, 1f);
                this.ShiftButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Delete at 490 to 590 sits 10 inside the right panel edge at 600.
            this.DeleteButton = w.GetFirstGroup().AddControl("Del", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 490f, 430f, 100f, 45f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetAutoFit(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // As in the desktop build, one error covers all failed controls and the successful
            // ones remain.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Add a window with all the UI to a collection.
        /// </summary>
        /// <param name="c">
        /// The collection to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// A reference to the window, or null if not successful.
        /// </returns>
        public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup c)
        {
            // Same window options and failure handling as the other Create*Window methods, with
            // the group set to PhoneLandscape.
            this.MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions() { Placement = Core.Window.WindowPlacement.Default, X = 0f, Y = 0f, Width = 640f, Height = 480f, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideButtonText = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            c.SetLayout(App.AppGame.Layout.PhoneLandscape);
            this.MainWindow = c.AddWindow("MainWin", in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            // Shares colour 1, 1, 1, 1 with the phone portrait window.
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            if (!this.AddPhoneLandscapeWidgets(this.MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Add keyboard elements to a window.
        /// </summary>
        /// <param name="w">
        /// The window to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// Return true if successful, otherwise false.
        /// </returns>
        public bool AddPhoneLandscapeWidgets(Core.Window w)
        {
            // All widget fields are cleared before this build for the same reason as in the other
            // builders.
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
            if (w == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // Each control is attempted even after an earlier failure; ok records whether any
            // failed.
            bool ok = true;
            this.BackgroundWidget = w.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 0f, 0f, 640f, 480f);
            if (this.BackgroundWidget != null)
            {
                this.BackgroundWidget.SetFont("Main");
                this.BackgroundWidget.SetColour(1f, 1f, 1f, 1f);
                // Same 2.5 by 1.5 background scale as phone portrait.
                this.BackgroundWidget.SetScale(2.5f, 1.5f);
                this.BackgroundWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Panels widen to x 10 to 630 (10 + 620), again centred since (640 - 620) / 2 = 10.
            this.TitleWidget = w.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "Back2", "Title", 10f, 10f, 620f, 40f);
            if (this.TitleWidget != null)
            {
                this.TitleWidget.SetFont("Main");
                this.TitleWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.TitleWidget.SetScale(1f, 1f);
                this.TitleWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.MessageWidget = w.GetFirstGroup().AddControl("Message", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Optional Message", 10f, 50f, 620f, 40f);
            if (this.MessageWidget != null)
            {
                this.MessageWidget.SetFont("Main");
                this.MessageWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.MessageWidget.SetScale(1f, 1f);
                this.MessageWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.TextWidget = w.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Text2, "Back1", "Text", 10f, 90f, 620f, 40f);
            if (this.TextWidget != null)
            {
                this.TextWidget.SetFont("Main");
                this.TextWidget.SetColour(1f, 1f, 1f, 0.75f);
                // Text scale and fourth colour value match phone portrait: 1.3 by 1.42 and 0.75.
                this.TextWidget.SetScale(1.3f, 1.42f);
                this.TextWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // The key area runs from y 140 to 390, and the 50 high buttons fill 400 to 450.
            this.KeysBackWidget = w.GetFirstGroup().AddControl("KeysBack", Core.Control.ControlKind.Text2, "Back1", "", 10f, 140f, 620f, 250f);
            if (this.KeysBackWidget != null)
            {
                this.KeysBackWidget.SetFont("Main");
                this.KeysBackWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.KeysBackWidget.SetScale(1f, 1f);
                this.KeysBackWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Done keeps the 220 to 420 span centred on x 320, as in phone portrait.
            this.DoneButton = w.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 220f, 400f, 200f, 50f);
            if (this.DoneButton != null)
            {
                this.DoneButton.SetAutoFit(true);
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1f, 1f);
                this.DoneButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Shift at 20 to 120 sits 10 inside the left panel edge at 10.
            this.ShiftButton = w.GetFirstGroup().AddControl("Shift", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Shift", 20f, 400f, 100f, 50f);
            if (this.ShiftButton != null)
            {
                this.ShiftButton.SetAutoFit(true);
                this.ShiftButton.SetFont("Main");
                this.ShiftButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ShiftButton.SetScale(1f, 1f);
                this.ShiftButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Delete at 520 to 620 sits 10 inside the right panel edge at 630.
            this.DeleteButton = w.GetFirstGroup().AddControl("Del", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 520f, 400f, 100f, 50f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetAutoFit(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // A single error is logged for any failures; the controls created so far stay in the
            // window.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Add a window with all the UI to a collection.
        /// </summary>
        /// <param name="c">
        /// The collection to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// A reference to the window, or null if not successful.
        /// </returns>
        public Core.Window CreateTabletPortraitWindow(Core.WindowGroup c)
        {
            // Same window options and failure handling as the other Create*Window methods, with
            // the group set to TabletPortrait.
            this.MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions() { Placement = Core.Window.WindowPlacement.Default, X = 0f, Y = 0f, Width = 640f, Height = 480f, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideButtonText = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            c.SetLayout(App.AppGame.Layout.TabletPortrait);
            this.MainWindow = c.AddWindow("MainWin", in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            // Both tablet windows use colour 0, 0, 0, 1.
            this.MainWindow.SetColour(0f, 0f, 0f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            if (!this.AddTabletPortraitWidgets(this.MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Add keyboard elements to a window.
        /// </summary>
        /// <param name="w">
        /// The window to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// Return true if successful, otherwise false.
        /// </returns>
        public bool AddTabletPortraitWidgets(Core.Window w)
        {
            // All widget fields are cleared before this build, as in every other builder.
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
            if (w == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // ok only records failures; every control is still attempted.
            bool ok = true;
            this.BackgroundWidget = w.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 0f, 0f, 640f, 480f);
            if (this.BackgroundWidget != null)
            {
                this.BackgroundWidget.SetFont("Main");
                this.BackgroundWidget.SetColour(1f, 1f, 1f, 1f);
                // Tablet backgrounds keep a 1 by 1 scale, unlike the stretched phone backgrounds.
                this.BackgroundWidget.SetScale(1f, 1f);
                this.BackgroundWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Panels use the phone portrait span, x 40 to 600.
            this.TitleWidget = w.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "Back2", "Title", 40f, 10f, 560f, 40f);
            if (this.TitleWidget != null)
            {
                this.TitleWidget.SetFont("Main");
                this.TitleWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.TitleWidget.SetScale(1f, 1f);
                this.TitleWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.MessageWidget = w.GetFirstGroup().AddControl("Message", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Optional Message", 40f, 50f, 560f, 40f);
            if (this.MessageWidget != null)
            {
                this.MessageWidget.SetFont("Main");
                this.MessageWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.MessageWidget.SetScale(1f, 1f);
                this.MessageWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.TextWidget = w.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Text2, "Back1", "Text", 40f, 90f, 560f, 40f);
            if (this.TextWidget != null)
            {
                this.TextWidget.SetFont("Main");
                this.TextWidget.SetColour(1f, 1f, 1f, 0.8f);
                // Tablet text returns to the desktop scale 1.6 by 1.74 and fourth colour value
                // 0.8.
                this.TextWidget.SetScale(1.6f, 1.74f);
                this.TextWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // The key area runs from y 140 to 425; the buttons follow at 435.
            this.KeysBackWidget = w.GetFirstGroup().AddControl("KeysBack", Core.Control.ControlKind.Text2, "Back1", "", 40f, 140f, 560f, 285f);
            if (this.KeysBackWidget != null)
            {
                this.KeysBackWidget.SetFont("Main");
                this.KeysBackWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.KeysBackWidget.SetScale(1f, 1f);
                this.KeysBackWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Buttons keep the phone portrait x positions but are only 30 high, spanning y 435 to
            // 465.
            this.DoneButton = w.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 220f, 435f, 200f, 30f);
            if (this.DoneButton != null)
            {
                this.DoneButton.SetAutoFit(true);
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1f, 1f);
                this.DoneButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.ShiftButton = w.GetFirstGroup().AddControl("Shift", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Shift", 50f, 435f, 100f, 30f);
            if (this.ShiftButton != null)
            {
                this.ShiftButton.SetAutoFit(true);
                this.ShiftButton.SetFont("Main");
                this.ShiftButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ShiftButton.SetScale(1f, 1f);
                this.ShiftButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.DeleteButton = w.GetFirstGroup().AddControl("Del", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 490f, 435f, 100f, 30f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetAutoFit(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // One error covers any number of failed controls; successful ones remain.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Add a window with all the UI to a collection.
        /// </summary>
        /// <param name="c">
        /// The collection to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// A reference to the window, or null if not successful.
        /// </returns>
        public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup c)
        {
            // Same window options and failure handling as the other Create*Window methods, with
            // the group set to TabletLandscape.
            this.MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions() { Placement = Core.Window.WindowPlacement.Default, X = 0f, Y = 0f, Width = 640f, Height = 480f, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", HideButtonText = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            c.SetLayout(App.AppGame.Layout.TabletLandscape);
            this.MainWindow = c.AddWindow("MainWin", in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            // Shares colour 0, 0, 0, 1 with the tablet portrait window.
            this.MainWindow.SetColour(0f, 0f, 0f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            if (!this.AddTabletLandscapeWidgets(this.MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Add keyboard elements to a window.
        /// </summary>
        /// <param name="w">
        /// The window to add the UI to, should be specifically for this UI, not user defined.
        /// </param>
        /// <returns>
        /// Return true if successful, otherwise false.
        /// </returns>
        public bool AddTabletLandscapeWidgets(Core.Window w)
        {
            // All widget fields are cleared before this build, as in every other builder.
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
            if (w == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // Each control is attempted regardless of earlier failures; ok records any.
            bool ok = true;
            this.BackgroundWidget = w.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 0f, 0f, 640f, 480f);
            if (this.BackgroundWidget != null)
            {
                this.BackgroundWidget.SetFont("Main");
                this.BackgroundWidget.SetColour(1f, 1f, 1f, 1f);
                this.BackgroundWidget.SetScale(1f, 1f);
                this.BackgroundWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Panels use the phone landscape span, x 10 to 630.
            this.TitleWidget = w.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "Back2", "Title", 10f, 10f, 620f, 40f);
            if (this.TitleWidget != null)
            {
                this.TitleWidget.SetFont("Main");
                this.TitleWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.TitleWidget.SetScale(1f, 1f);
                this.TitleWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.MessageWidget = w.GetFirstGroup().AddControl("Message", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Optional Message", 10f, 50f, 620f, 40f);
            if (this.MessageWidget != null)
            {
                this.MessageWidget.SetFont("Main");
                this.MessageWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.MessageWidget.SetScale(1f, 1f);
                this.MessageWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.TextWidget = w.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Text2, "Back1", "Text", 10f, 90f, 620f, 40f);
            if (this.TextWidget != null)
            {
                this.TextWidget.SetFont("Main");
                this.TextWidget.SetColour(1f, 1f, 1f, 0.8f);
                // Uses the same 1.6 by 1.74 text scale as tablet portrait and desktop.
                this.TextWidget.SetScale(1.6f, 1.74f);
                this.TextWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // The key area runs from y 140 to 430, the tallest key area of the five builds.
            this.KeysBackWidget = w.GetFirstGroup().AddControl("KeysBack", Core.Control.ControlKind.Text2, "Back1", "", 10f, 140f, 620f, 290f);
            if (this.KeysBackWidget != null)
            {
                this.KeysBackWidget.SetFont("Main");
                this.KeysBackWidget.SetColour(1f, 1f, 1f, 0.7f);
                this.KeysBackWidget.SetScale(1f, 1f);
                this.KeysBackWidget.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Buttons keep the phone landscape x positions and are 35 high, spanning y 435 to 470.
            this.DoneButton = w.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 220f, 435f, 200f, 35f);
            if (this.DoneButton != null)
            {
                this.DoneButton.SetAutoFit(true);
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1f, 1f);
                this.DoneButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.ShiftButton = w.GetFirstGroup().AddControl("Shift", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Shift", 20f, 435f, 100f, 35f);
            if (this.ShiftButton != null)
            {
                this.ShiftButton.SetAutoFit(true);
                this.ShiftButton.SetFont("Main");
                this.ShiftButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ShiftButton.SetScale(1f, 1f);
                this.ShiftButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            this.DeleteButton = w.GetFirstGroup().AddControl("Del", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 520f, 435f, 100f, 35f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetAutoFit(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // One error covers any failed controls; the rest stay in the window.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Clean up.
        /// The keyboard is putting stuff in the collection, so it won't be deleted.
        /// </summary>
        public override void Initialize()
        {
            // Only references are dropped; nothing here removes windows or controls that were
            // already added to a collection. Both constructors call this before a host is
            // connected.
            this.KeyInputs = null;
            this.MainWindow = null;
            this.BackgroundWidget = null;
            this.TitleWidget = null;
            this.MessageWidget = null;
            this.TextWidget = null;
            this.KeysBackWidget = null;
            this.DoneButton = null;
            this.ShiftButton = null;
            this.DeleteButton = null;
        }
    }
}
