/*
 * Builds a log-viewing window inside a window group on a message-window desktop, choosing one of
 * five fixed layouts from the manager's current layout. Bind, or a direct call to
 * CreateLogCollection, adds a collection named "Log" and sets its layout. It then calls the
 * matching Build*Window method, which creates a 640-wide window named "MainWin" and calls its
 * paired Add*Buttons method to put a log list and four buttons in the window's first group. The
 * group, the window and the controls are kept in public fields; each field is nulled at the start
 * of the step that fills it, so a failed step leaves it null. The constructors attach the host
 * through SetController, which reads the screen's Host into Theme, while the data, update and
 * event overrides do nothing and Dispatch returns false.
 */
using System;

namespace DeckGenerator
{
    public class LogWindowBuilder : Core.ScreenElement
    {
        /// <summary>
        /// Cached from Screen.Host by SetController and again by the constructors once Screen is
        /// set. Initialize does not touch this field, so the constructors clear it themselves.
        /// </summary>
        public App.AppGame Theme = null;
        /// <summary>
        /// The "Log" group from the last CreateLogCollection call. It is null before any call and
        /// after any call that returns before the group is added.
        /// </summary>
        public Core.WindowGroup LogCollection;
        /// <summary>
        /// Window from the most recent Build*Window call. Each such call replaces it, so after
        /// several calls only the last window is reachable through this field.
        /// </summary>
        public Core.Window MainWindow = null;
        /// <summary>
        /// The five control fields are rewritten together by every Add*Buttons call and refer to
        /// the controls of the window passed to the last call. A control that could not be added
        /// stays null while the others are still set.
        /// </summary>
        public Core.Control CopySelectedButton = null;
        /// <summary>
        /// The only List control and the only left-aligned one; in every layout it spans x 10 to
        /// 630 and starts at y 5, above the button row.
        /// </summary>
        public Core.Control LogTextBox = null;
        public Core.Control CopyAllButton = null;
        /// <summary>
        /// Shows the literal "?" in every layout, because no Add*Buttons method gives it a text
        /// key.
        /// </summary>
        public Core.Control HelpButton = null;
        public Core.Control ClearButton = null;

        /// <summary>
        /// Initialize clears the stored references first, and SetController then attaches the host
        /// when one is given. With a null host nothing is attached, and Theme stays null unless
        /// Screen was already set by the base constructor.
        /// </summary>
        public LogWindowBuilder(Core.MessageWindowManager d, Core.ScreenHost e) : base(d, e)
        {
            // Cleared here because Initialize leaves Theme alone.
            this.Theme = null;
            this.Initialize();

            // A null host skips SetController, whose assert requires a non-null host with a
            // screen.
            if(e != null)
            {
                this.SetController(e);
            }

            // Reads Host again after the optional SetController call, so a Screen set without a
            // host still fills Theme.
            if(this.Screen != null)
            {
                this.Theme = this.Screen.Host;
            }
        }

        /// <summary>
        /// Same steps as the two-argument constructor, for the base constructor that takes only the
        /// host.
        /// </summary>
        public LogWindowBuilder(Core.ScreenHost d) : base(d)
        {
            this.Theme = null;
            this.Initialize();

            if(d != null)
            {
                this.SetController(d);
            }

            if(this.Screen != null)
            {
                this.Theme = this.Screen.Host;
            }
        }

        /// <summary>
        /// Requires both the host and its screen to be non-null, because the screen's Host is read
        /// straight after. The host is passed to the base class first; then its screen is stored,
        /// and that screen's Host is cached in Theme.
        /// </summary>
        public void SetController(Core.ScreenHost d)
        {
            global::App.Log2.Assert(d != null && d.GetScreen() != null, "");
            base.SetController(d);
            this.Screen = d.GetScreen();

            this.Theme = this.Screen.Host;
        }

        /// <summary>
        /// Attaches to the host, then asks it to enter screen e with this element, and returns
        /// TryEnter's result unchanged. Controller, Screen and Theme are updated even when TryEnter
        /// returns false.
        /// </summary>
        public bool Attach(Core.ScreenHost d, App.ScreenId e)
        {
            global::App.Log2.Assert(d != null, "");
            this.SetController(d);
            return d.TryEnter(e, this);
        }

        /// <summary>
        /// ApplyData, Update and HandleEvent are empty. Data passed in, update calls and screen
        /// events have no effect on the built window.
        /// </summary>
        public override void ApplyData(System.Object d)
        {
        }

        public override void Update()
        {
        }

        public override void HandleEvent(Core.ScreenView d)
        {
        }

        /// <summary>
        /// Returns false for every control and event, including the copy, help and clear buttons.
        /// No button action is carried out in this class.
        /// </summary>
        public override bool Dispatch(Core.Control d, Core.Control.ControlEvent e)
        {
            return false;
        }

        /// <summary>
        /// Builds the whole log UI on the manager's desktop and returns false on a null manager. If
        /// the desktop is null, CreateLogCollection asks GetDesktop again, so the call still ends
        /// in a logged error and false.
        /// </summary>
        public override bool Bind(Core.MessageWindowManager d)
        {
            if(d == null)
            {
                global::App.Log2.Error("No mwinp");
                return false;
            }

            // Only a missing group counts as failure here. A group whose window could not be built
            // still gives true.
            if(this.CreateLogCollection(d, d.GetDesktop()) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the "Log" collection to e, or to the manager's desktop when e is null, then builds
        /// the window for d.GetLayout(). LogCollection is nulled first and set only at the end, so
        /// every early return leaves it null.
        /// </summary>
        public Core.WindowGroup CreateLogCollection(Core.MessageWindowManager d, Core.CollectionManager e)
        {
            this.LogCollection = null;

            if(d == null)
            {
                global::App.Log2.Error("No mwinp");
                return null;
            }

            Core.CollectionManager f;

            // A collection manager passed by the caller takes precedence over the manager's
            // desktop.
            if(e != null)
            {
                f = e;
            }
            else
            {
                f = d.GetDesktop();

                if(f == null)
                {
                    global::App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // AddCollection runs on every call, so calling this method again requests another
            // "Log" collection rather than reusing LogCollection.
            Core.WindowGroup g = f.AddCollection("Log");

            if(g != null)
            {
                bool h = false;

                // The group's layout is set from the manager before building. Each Build*Window
                // sets it again to its own layout, which is the same value on this path.
                g.SetLayout(d.GetLayout());

                // h records whether a layout-specific builder ran. For example, PhoneLandscape
                // calls BuildPhoneLandscapeWindow and sets h, and the h checks further down then
                // skip the fallbacks.
                if(d.GetLayout() == App.AppGame.Layout.Desktop)
                {
                    this.BuildDesktopWindow(g);
                    h = true;
                }

                if(d.GetLayout() == App.AppGame.Layout.PhonePortrait)
                {
                    this.BuildPhonePortraitWindow(g);
                    h = true;
                }

                if(d.GetLayout() == App.AppGame.Layout.PhoneLandscape)
                {
                    this.BuildPhoneLandscapeWindow(g);
                    h = true;
                }

                if(d.GetLayout() == App.AppGame.Layout.TabletPortrait)
                {
                    this.BuildTabletPortraitWindow(g);
                    h = true;
                }

                if(d.GetLayout() == App.AppGame.Layout.TabletLandscape)
                {
                    this.BuildTabletLandscapeWindow(g);
                    h = true;
                }

                if(h == false && d.GetLayout() == App.AppGame.Layout.TabletPortrait)
                {
                    this.BuildPhonePortraitWindow(g);
                    h = true;
                }

                if(h == false && d.GetLayout() == App.AppGame.Layout.TabletLandscape)
                {
                    this.BuildPhoneLandscapeWindow(g);
                    h = true;
                }

                // Any layout value other than the five named above falls back to the desktop
                // window.
                if(h == false)
                {
                    this.BuildDesktopWindow(g);
                    h = true;
                }
            }
            else
            {
                global::App.Log2.Error("Could not create collection 'Log'");
                return null;
            }

            // Reached only when the group exists. The window returned by the build method is not
            // checked, so the group is stored and returned even when its window could not be
            // added.
            this.LogCollection = g;
            return this.LogCollection;
        }

        /// <summary>
        /// Adds the controls for layout d to an existing window without creating a window or
        /// touching MainWindow. It uses the same layout-to-method mapping as CreateLogCollection,
        /// with the desktop set for any other value.
        /// </summary>
        public bool ApplyLayout(App.AppGame.Layout d, Core.Window e)
        {
            // A null window is reported through ReportDoesNotExist and returns false, leaving the
            // control fields as they were.
            if(e == null)
            {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }

            bool f = false;

            if(d == App.AppGame.Layout.Desktop)
            {
                this.AddDesktopButtons(e);
                f = true;
            }

            if(d == App.AppGame.Layout.PhonePortrait)
            {
                this.AddPhonePortraitButtons(e);
                f = true;
            }

            if(d == App.AppGame.Layout.PhoneLandscape)
            {
                this.AddPhoneLandscapeButtons(e);
                f = true;
            }

            if(d == App.AppGame.Layout.TabletPortrait)
            {
                this.AddTabletPortraitButtons(e);
                f = true;
            }

            if(d == App.AppGame.Layout.TabletLandscape)
            {
                this.AddTabletLandscapeButtons(e);
                f = true;
            }

            if(f == false && d == App.AppGame.Layout.TabletPortrait)
            {
                this.AddPhonePortraitButtons(e);
                f = true;
            }

            if(f == false && d == App.AppGame.Layout.TabletLandscape)
            {
                this.AddPhoneLandscapeButtons(e);
                f = true;
            }

            // The Add*Buttons results are not read. f ends true for any non-null window, so the
            // return value only says whether a window was given.
            if(f == false)
            {
                this.AddDesktopButtons(e);
                f = true;
            }

            return f;
        }

        /// <summary>
        /// Desktop window: 640 by 450 at y 30, so its bottom is at y 480. MainWindow is nulled
        /// first, so a failed AddWindow leaves it null.
        /// </summary>
        public Core.Window BuildDesktopWindow(Core.WindowGroup d)
        {
            this.MainWindow = null;

            // The title and hide button each get both literal text and a lookup key (Title with
            // TitleKey, HideButtonText with HideButtonToken). The extra button is switched off and
            // given no text or token.
            Core.Window.WindowOptions e = new Core.Window.WindowOptions()
            {
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = "Log Entries",
                DragMode = Core.Window.DragMode.None,
                X = 0.0f,
                Width = 640.0f,
                Y = 30.0f,
                Height = 450.0f,
                Font = "Main",
                HideButtonText = "Back",
                TitleKey = "Logs_Title",
                HasExtraButton = false,
                HasHideButton = true,
                Placement = Core.Window.WindowPlacement.Default,
                HasTitleBar = true,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonText = null,
                BorderTexture = null,
                ExtraButtonToken = null
            };

            // The group's layout is set here as well, so callers that use this builder directly
            // without CreateLogCollection still get a matching group layout.
            d.SetLayout(App.AppGame.Layout.Desktop);

            this.MainWindow = d.AddWindow("MainWin", e);

            if(this.MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }

            // The 0.7 alpha matches the colour given to every control added below, so the window
            // and its controls share one translucency.
            this.MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
            this.MainWindow.SetScale(1.0f, 1.0f);
            this.MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0.0f, 0.0f);

            // A failure to add controls is only logged. The window is still linked to this element
            // and returned, and any missing controls stay null in their fields.
            if(this.AddDesktopButtons(this.MainWindow) == false)
            {
                global::App.Log2.Error("Could not add buttons to window");
            }

            // Registers this element with the window through SetPopupMenu before the window is
            // returned.
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        /// <summary>
        /// Places the log list and four buttons in the window's first group, using desktop
        /// coordinates. Every control is tried even after an earlier one fails; e turns false on
        /// any failure, and the method then logs once and returns false.
        /// </summary>
        public bool AddDesktopButtons(Core.Window d)
        {
            // Clearing all five fields first means none of them keeps a control from a previously
            // built window, even when d is null and the method returns at once.
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;

            if(d == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }

            bool e = true;

            // The buttons share one row at y 405, 35 high and ending at 440, inside the 450-high
            // window. Across x they cover 20-210, 225-360, 375-405 and 560-620, with the gap
            // before Clear keeping it at the right edge.
            this.CopySelectedButton = d.GetFirstGroup().AddControl("CopySel", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy selected line(s)", 20.0f, 405.0f, 190.0f, 35.0f);

            if(this.CopySelectedButton != null)
            {
                this.CopySelectedButton.SetFont("Main");
                this.CopySelectedButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopySelectedButton.SetScale(1.0f, 1.0f);
                this.CopySelectedButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                // The literal text is given at creation and SetTextKey then names a lookup key.
                // CopySel, CopyAll and Clear get a key; Help does not.
                this.CopySelectedButton.SetTextKey("Logs_CopySel");
            }
            else
            {
                e = false;
            }

            // The list covers 5 to 395 down, leaving a 10-unit gap above the button row at 405.
            // Scale 0.9 on both axes shrinks its text evenly.
            this.LogTextBox = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " ", 10.0f, 5.0f, 620.0f, 390.0f);

            if(this.LogTextBox != null)
            {
                this.LogTextBox.SetFont("Main");
                this.LogTextBox.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.LogTextBox.SetScale(0.9f, 0.9f);
                this.LogTextBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            this.CopyAllButton = d.GetFirstGroup().AddControl("CopyAll", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy all lines", 225.0f, 405.0f, 135.0f, 35.0f);

            if(this.CopyAllButton != null)
            {
                this.CopyAllButton.SetFont("Main");
                this.CopyAllButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopyAllButton.SetScale(1.0f, 1.0f);
                this.CopyAllButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopyAllButton.SetTextKey("Logs_CopyAll");
            }
            else
            {
                e = false;
            }

            this.HelpButton = d.GetFirstGroup().AddControl("Help", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 375.0f, 405.0f, 30.0f, 35.0f);

            if(this.HelpButton != null)
            {
                this.HelpButton.SetFont("Main");
                this.HelpButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.HelpButton.SetScale(1.0f, 1.0f);
                this.HelpButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            this.ClearButton = d.GetFirstGroup().AddControl("Clear", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 560.0f, 405.0f, 60.0f, 35.0f);

            if(this.ClearButton != null)
            {
                this.ClearButton.SetFont("Main");
                this.ClearButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.ClearButton.SetScale(1.0f, 1.0f);
                this.ClearButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.ClearButton.SetTextKey("Logs_Clear");
            }
            else
            {
                e = false;
            }

            // One error is logged however many controls failed.
            if(e == false)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Phone portrait window: 640 by 430 at y 50, so its bottom is again at y 480 but the
        /// window is 20 shorter than on desktop. The steps match BuildDesktopWindow apart from the
        /// layout value, the geometry and the button method called.
        /// </summary>
        public Core.Window BuildPhonePortraitWindow(Core.WindowGroup d)
        {
            this.MainWindow = null;

            Core.Window.WindowOptions e = new Core.Window.WindowOptions()
            {
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = "Log Entries",
                DragMode = Core.Window.DragMode.None,
                X = 0.0f,
                Width = 640.0f,
                Y = 50.0f,
                Height = 430.0f,
                Font = "Main",
                HideButtonText = "Back",
                TitleKey = "Logs_Title",
                HasExtraButton = false,
                HasHideButton = true,
                Placement = Core.Window.WindowPlacement.Default,
                HasTitleBar = true,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonText = null,
                BorderTexture = null,
                ExtraButtonToken = null
            };

            d.SetLayout(App.AppGame.Layout.PhonePortrait);

            this.MainWindow = d.AddWindow("MainWin", e);

            if(this.MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }

            this.MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
            this.MainWindow.SetScale(1.0f, 1.0f);
            this.MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0.0f, 0.0f);

            if(this.AddPhonePortraitButtons(this.MainWindow) == false)
            {
                global::App.Log2.Error("Could not add buttons to window");
            }

            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        /// <summary>
        /// Same pattern as AddDesktopButtons with phone portrait coordinates. Here each of the four
        /// buttons also gets SetAutoFit(true); the list does not.
        /// </summary>
        public bool AddPhonePortraitButtons(Core.Window d)
        {
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;

            if(d == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }

            bool e = true;

            // Button row at y 380, 45 high, ending at 425. Across x the buttons cover 5-250,
            // 260-420, 430-505 and 520-635, which is wider and taller than the desktop row.
            this.CopySelectedButton = d.GetFirstGroup().AddControl("CopySel", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 5.0f, 380.0f, 245.0f, 45.0f);

            if(this.CopySelectedButton != null)
            {
                this.CopySelectedButton.SetAutoFit(true);
                this.CopySelectedButton.SetFont("Main");
                this.CopySelectedButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopySelectedButton.SetScale(1.0f, 1.0f);
                this.CopySelectedButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopySelectedButton.SetTextKey("Log_CopySel");
            }
            else
            {
                e = false;
            }

            // The list covers 5 to 370 down, 10 above the button row. Scale 0.75 across and 0.9
            // down narrows the text more than it shortens it, whereas desktop uses 0.9 on both
            // axes.
            this.LogTextBox = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " ", 10.0f, 5.0f, 620.0f, 365.0f);

            if(this.LogTextBox != null)
            {
                this.LogTextBox.SetFont("Main");
                this.LogTextBox.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.LogTextBox.SetScale(0.75f, 0.9f);
                this.LogTextBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            this.CopyAllButton = d.GetFirstGroup().AddControl("CopyAll", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 260.0f, 380.0f, 160.0f, 45.0f);

            if(this.CopyAllButton != null)
            {
                this.CopyAllButton.SetAutoFit(true);
                this.CopyAllButton.SetFont("Main");
                this.CopyAllButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopyAllButton.SetScale(1.0f, 1.0f);
                this.CopyAllButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopyAllButton.SetTextKey("Log_CopyAll");
            }
            else
            {
                e = false;
            }

            this.HelpButton = d.GetFirstGroup().AddControl("Help", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 430.0f, 380.0f, 75.0f, 45.0f);

            if(this.HelpButton != null)
            {
                this.HelpButton.SetAutoFit(true);
                this.HelpButton.SetFont("Main");
                this.HelpButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.HelpButton.SetScale(1.0f, 1.0f);
                this.HelpButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            this.ClearButton = d.GetFirstGroup().AddControl("Clear", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520.0f, 380.0f, 115.0f, 45.0f);

            if(this.ClearButton != null)
            {
                this.ClearButton.SetAutoFit(true);
                this.ClearButton.SetFont("Main");
                this.ClearButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.ClearButton.SetScale(1.0f, 1.0f);
                this.ClearButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.ClearButton.SetTextKey("Logs_Clear");
            }
            else
            {
                e = false;
            }

            if(e == false)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Phone landscape window: 640 by 425 at y 55, so its bottom is at y 480. It follows the
        /// same steps as the other builders with PhoneLandscape as the layout.
        /// </summary>
        public Core.Window BuildPhoneLandscapeWindow(Core.WindowGroup d)
        {
            this.MainWindow = null;

            Core.Window.WindowOptions e = new Core.Window.WindowOptions()
            {
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = "Log Entries",
                DragMode = Core.Window.DragMode.None,
                X = 0.0f,
                Width = 640.0f,
                Y = 55.0f,
                Height = 425.0f,
                Font = "Main",
                HideButtonText = "Back",
                TitleKey = "Logs_Title",
                HasExtraButton = false,
                HasHideButton = true,
                Placement = Core.Window.WindowPlacement.Default,
                HasTitleBar = true,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonText = null,
                BorderTexture = null,
                ExtraButtonToken = null
            };

            d.SetLayout(App.AppGame.Layout.PhoneLandscape);

            this.MainWindow = d.AddWindow("MainWin", e);

            if(this.MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }

            this.MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
            this.MainWindow.SetScale(1.0f, 1.0f);
            this.MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0.0f, 0.0f);

            if(this.AddPhoneLandscapeButtons(this.MainWindow) == false)
            {
                global::App.Log2.Error("Could not add buttons to window");
            }

            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        /// <summary>
        /// Same pattern as the other Add*Buttons methods. This is the only layout besides desktop
        /// where no control calls SetAutoFit.
        /// </summary>
        public bool AddPhoneLandscapeButtons(Core.Window d)
        {
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;

            if(d == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }

            bool e = true;

            // Button row at y 370, 45 high, ending at 415. Across x the buttons cover 15-210,
            // 220-380, 390-445 and 520-625.
            this.CopySelectedButton = d.GetFirstGroup().AddControl("CopySel", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 15.0f, 370.0f, 195.0f, 45.0f);

            if(this.CopySelectedButton != null)
            {
                this.CopySelectedButton.SetFont("Main");
                this.CopySelectedButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopySelectedButton.SetScale(1.0f, 1.0f);
                this.CopySelectedButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopySelectedButton.SetTextKey("Log_CopySel");
            }
            else
            {
                e = false;
            }

            // The list covers 5 to 360 down, 10 above the button row. It uses the same 0.75 by 0.9
            // text scale as the phone portrait layout.
            this.LogTextBox = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " ", 10.0f, 5.0f, 620.0f, 355.0f);

            if(this.LogTextBox != null)
            {
                this.LogTextBox.SetFont("Main");
                this.LogTextBox.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.LogTextBox.SetScale(0.75f, 0.9f);
                this.LogTextBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            this.CopyAllButton = d.GetFirstGroup().AddControl("CopyAll", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 220.0f, 370.0f, 160.0f, 45.0f);

            if(this.CopyAllButton != null)
            {
                this.CopyAllButton.SetFont("Main");
                this.CopyAllButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopyAllButton.SetScale(1.0f, 1.0f);
                this.CopyAllButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopyAllButton.SetTextKey("Log_CopyAll");
            }
            else
            {
                e = false;
            }

            this.HelpButton = d.GetFirstGroup().AddControl("Help", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 390.0f, 370.0f, 55.0f, 45.0f);

            if(this.HelpButton != null)
            {
                this.HelpButton.SetFont("Main");
                this.HelpButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.HelpButton.SetScale(1.0f, 1.0f);
                this.HelpButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            this.ClearButton = d.GetFirstGroup().AddControl("Clear", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520.0f, 370.0f, 105.0f, 45.0f);

            if(this.ClearButton != null)
            {
                this.ClearButton.SetFont("Main");
                this.ClearButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.ClearButton.SetScale(1.0f, 1.0f);
                this.ClearButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.ClearButton.SetTextKey("Logs_Clear");
            }
            else
            {
                e = false;
            }

            if(e == false)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tablet portrait window: 640 by 450 at y 35, so its bottom is at y 485, five lower than
        /// the desktop and phone windows. It follows the same steps as the other builders with
        /// TabletPortrait as the layout.
        /// </summary>
        public Core.Window BuildTabletPortraitWindow(Core.WindowGroup d)
        {
            this.MainWindow = null;

            Core.Window.WindowOptions e = new Core.Window.WindowOptions()
            {
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = "Log Entries",
                DragMode = Core.Window.DragMode.None,
                X = 0.0f,
                Width = 640.0f,
                Y = 35.0f,
                Height = 450.0f,
                Font = "Main",
                HideButtonText = "Back",
                TitleKey = "Logs_Title",
                HasExtraButton = false,
                HasHideButton = true,
                Placement = Core.Window.WindowPlacement.Default,
                HasTitleBar = true,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonText = null,
                BorderTexture = null,
                ExtraButtonToken = null
            };

            d.SetLayout(App.AppGame.Layout.TabletPortrait);

            this.MainWindow = d.AddWindow("MainWin", e);

            if(this.MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }

            this.MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
            this.MainWindow.SetScale(1.0f, 1.0f);
            this.MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0.0f, 0.0f);

            if(this.AddTabletPortraitButtons(this.MainWindow) == false)
            {
                global::App.Log2.Error("Could not add buttons to window");
            }

            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        /// <summary>
        /// Same pattern as AddPhonePortraitButtons, with SetAutoFit on each of the four buttons,
        /// but with a shorter button row and a taller list.
        /// </summary>
        public bool AddTabletPortraitButtons(Core.Window d)
        {
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;

            if(d == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }

            bool e = true;

            // Button row at y 410, 30 high, ending at 440. Across x the buttons cover 10-230,
            // 240-405, 415-460 and 520-630.
            this.CopySelectedButton = d.GetFirstGroup().AddControl("CopySel", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 10.0f, 410.0f, 220.0f, 30.0f);

            if(this.CopySelectedButton != null)
            {
                this.CopySelectedButton.SetAutoFit(true);
                this.CopySelectedButton.SetFont("Main");
                this.CopySelectedButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopySelectedButton.SetScale(1.0f, 1.0f);
                this.CopySelectedButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopySelectedButton.SetTextKey("Log_CopySel");
            }
            else
            {
                e = false;
            }

            // The list covers 5 to 405 down, leaving only 5 above the button row at 410, half the
            // gap used in the desktop and phone layouts.
            this.LogTextBox = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " ", 10.0f, 5.0f, 620.0f, 400.0f);

            if(this.LogTextBox != null)
            {
                this.LogTextBox.SetFont("Main");
                this.LogTextBox.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.LogTextBox.SetScale(0.75f, 0.9f);
                this.LogTextBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            this.CopyAllButton = d.GetFirstGroup().AddControl("CopyAll", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 240.0f, 410.0f, 165.0f, 30.0f);

            if(this.CopyAllButton != null)
            {
                this.CopyAllButton.SetAutoFit(true);
                this.CopyAllButton.SetFont("Main");
                this.CopyAllButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopyAllButton.SetScale(1.0f, 1.0f);
                this.CopyAllButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopyAllButton.SetTextKey("Log_CopyAll");
            }
            else
            {
                e = false;
            }

            this.HelpButton = d.GetFirstGroup().AddControl("Help", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 415.0f, 410.0f, 45.0f, 30.0f);

            if(this.HelpButton != null)
            {
                this.HelpButton.SetAutoFit(true);
                this.HelpButton.SetFont("Main");
                this.HelpButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.HelpButton.SetScale(1.0f, 1.0f);
                this.HelpButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            this.ClearButton = d.GetFirstGroup().AddControl("Clear", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520.0f, 410.0f, 110.0f, 30.0f);

            if(this.ClearButton != null)
            {
                this.ClearButton.SetAutoFit(true);
                this.ClearButton.SetFont("Main");
                this.ClearButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.ClearButton.SetScale(1.0f, 1.0f);
                this.ClearButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.ClearButton.SetTextKey("Logs_Clear");
            }
            else
            {
                e = false;
            }

            if(e == false)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tablet landscape window: 640 by 445 at y 40, so its bottom is at y 485. It follows the
        /// same steps as the other builders with TabletLandscape as the layout.
        /// </summary>
        public Core.Window BuildTabletLandscapeWindow(Core.WindowGroup d)
        {
            this.MainWindow = null;

            Core.Window.WindowOptions e = new Core.Window.WindowOptions()
            {
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = "Log Entries",
                DragMode = Core.Window.DragMode.None,
                X = 0.0f,
                Width = 640.0f,
                Y = 40.0f,
                Height = 445.0f,
                Font = "Main",
                HideButtonText = "Back",
                TitleKey = "Logs_Title",
                HasExtraButton = false,
                HasHideButton = true,
                Placement = Core.Window.WindowPlacement.Default,
                HasTitleBar = true,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonText = null,
                BorderTexture = null,
                ExtraButtonToken = null
            };

            d.SetLayout(App.AppGame.Layout.TabletLandscape);

            this.MainWindow = d.AddWindow("MainWin", e);

            if(this.MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }

            this.MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
            this.MainWindow.SetScale(1.0f, 1.0f);
            this.MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0.0f, 0.0f);

            if(this.AddTabletLandscapeButtons(this.MainWindow) == false)
            {
                global::App.Log2.Error("Could not add buttons to window");
            }

            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        /// <summary>
        /// Same pattern again, with SetAutoFit on each of the four buttons and desktop-like row
        /// height and list height.
        /// </summary>
        public bool AddTabletLandscapeButtons(Core.Window d)
        {
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;

            if(d == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }

            bool e = true;

            // Button row at y 400, 35 high, ending at 435. Across x the buttons cover 15-205,
            // 220-355, 370-415 and 540-625.
            this.CopySelectedButton = d.GetFirstGroup().AddControl("CopySel", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 15.0f, 400.0f, 190.0f, 35.0f);

            if(this.CopySelectedButton != null)
            {
                this.CopySelectedButton.SetAutoFit(true);
                this.CopySelectedButton.SetFont("Main");
                this.CopySelectedButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopySelectedButton.SetScale(1.0f, 1.0f);
                this.CopySelectedButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopySelectedButton.SetTextKey("Log_CopySel");
            }
            else
            {
                e = false;
            }

            // The list covers 5 to 395 down, 5 above the button row at 400, with the same 0.75 by
            // 0.9 text scale as the phone and tablet portrait layouts.
            this.LogTextBox = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", " ", 10.0f, 5.0f, 620.0f, 390.0f);

            if(this.LogTextBox != null)
            {
                this.LogTextBox.SetFont("Main");
                this.LogTextBox.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.LogTextBox.SetScale(0.75f, 0.9f);
                this.LogTextBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            this.CopyAllButton = d.GetFirstGroup().AddControl("CopyAll", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 220.0f, 400.0f, 135.0f, 35.0f);

            if(this.CopyAllButton != null)
            {
                this.CopyAllButton.SetAutoFit(true);
                this.CopyAllButton.SetFont("Main");
                this.CopyAllButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.CopyAllButton.SetScale(1.0f, 1.0f);
                this.CopyAllButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.CopyAllButton.SetTextKey("Log_CopyAll");
            }
            else
            {
                e = false;
            }

            this.HelpButton = d.GetFirstGroup().AddControl("Help", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 370.0f, 400.0f, 45.0f, 35.0f);

            if(this.HelpButton != null)
            {
                this.HelpButton.SetAutoFit(true);
                this.HelpButton.SetFont("Main");
                this.HelpButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.HelpButton.SetScale(1.0f, 1.0f);
                this.HelpButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            this.ClearButton = d.GetFirstGroup().AddControl("Clear", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 540.0f, 400.0f, 85.0f, 35.0f);

            if(this.ClearButton != null)
            {
                this.ClearButton.SetAutoFit(true);
                this.ClearButton.SetFont("Main");
                this.ClearButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
                this.ClearButton.SetScale(1.0f, 1.0f);
                this.ClearButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                this.ClearButton.SetTextKey("Logs_Clear");
            }
            else
            {
                e = false;
            }

            if(e == false)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the group, window and control references but leaves Theme alone. Both
        /// constructors call it before SetController, so a new instance holds no window or controls
        /// until Bind, CreateLogCollection or a Build method runs.
        /// </summary>
        public override void Initialize()
        {
            this.LogCollection = null;
            this.MainWindow = null;
            this.CopySelectedButton = null;
            this.LogTextBox = null;
            this.CopyAllButton = null;
            this.HelpButton = null;
            this.ClearButton = null;
        }
    }
}
