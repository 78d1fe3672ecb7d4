/*
 * Builds a fixed 640 by 480 debug settings window and ties this screen element to a screen host.
 * Constructors clear every reference with Initialize; when given a host they call SetController,
 * which records the host's screen and that screen's Host as Config. Bind calls
 * CreateDebugCollection, which adds a "Debug" collection to a desktop; CreateMainWindow adds the
 * window to it and calls BuildControls to place labels, value boxes and buttons and keep them in
 * public fields. ApplyLayout builds controls on a window the caller supplies. AttachAndDispatch
 * sets the controller and asks the host to enter a screen id with this element; the input and
 * update overrides do nothing.
 */
using Core;
using App;

namespace App.Friends
{
    /// <summary>
    /// Screen element whose public fields expose the collection, window and controls it creates, so
    /// other code can read them after a build; every one of them is null until the matching create
    /// step succeeds.
    /// </summary>
    public class DebugSettingsScreen : ScreenElement
    {
        /// <summary>
        /// Taken from Screen.Host in the constructors and in SetController. Initialize does not
        /// reset it, which is why both constructors set it to null themselves before anything else.
        /// </summary>
        public AppGame Config;

        /// <summary>
        /// Assigned only at the end of a successful CreateDebugCollection; that method clears it
        /// first, so after a failed call it stays null rather than pointing at an older collection.
        /// </summary>
        public WindowGroup DebugCollection;

        /// <summary>
        /// Set by CreateMainWindow when AddWindow succeeds, and kept even when BuildControls then
        /// fails to add some of its controls.
        /// </summary>
        public Window MainWindow;

        /// <summary>
        /// Each Control field from here down is set to null at the start of BuildControls and then
        /// to whatever AddControl returned, so after a build a null field means that one control
        /// could not be added.
        /// </summary>
        public Control TitleLabel;

        /// <summary>
        /// Covers x 25 to 615 and y 65 to 430 (25 + 590, 65 + 365), the area behind the settings
        /// rows; it is added right after the title and before the rows it spans.
        /// </summary>
        public Control TypeBackground;

        public Control GeneralSettingsLabel;

        /// <summary>
        /// Label and box fields come in pairs sharing a row: the label is 80 wide at x 30 or 325
        /// with right-aligned text, and its box starts 10 to the right of the label's end, at x 120
        /// or 415, 195 wide.
        /// </summary>
        public Control LayoutsLabel;

        public Control LayoutsBox;

        public Control Exp1DlcLabel;

        public Control Exp1DlcBox;

        public Control DecksDlcLabel;

        public Control DecksDlcBox;

        public Control AwardsLabel;

        public Control AwardsBox;

        public Control StartupSettingsLabel;

        public Control StartupLabel;

        /// <summary>
        /// Only control created as a Dropdown; every other value box is an Input2.
        /// </summary>
        public Control StartupBox;

        public Control PlayingSettingsLabel;

        public Control InstantAnimsLabel;

        public Control InstantAnimsBox;

        /// <summary>
        /// Placed in the left column at y 385, below the Cursor row under the graphics heading, not
        /// in the right-hand column with the other play options.
        /// </summary>
        public Control CardsFaceUpLabel;

        public Control CardsFaceUpBox;

        public Control QuickMovesLabel;

        public Control QuickMovesBox;

        public Control GameOverLabel;

        public Control GameOverBox;

        public Control RunTestLabel;

        public Control RunTestBox;

        public Control GraphicsSettingsLabel;

        public Control BackgroundsLabel;

        public Control BackgroundsBox;

        public Control FrameRateLabel;

        public Control FrameRateBox;

        public Control CursorLabel;

        public Control CursorBox;

        /// <summary>
        /// Export, Import, LogsUI and Done share the bottom row at y 435, 35 high, ending at 470
        /// inside the 480-high window.
        /// </summary>
        public Control ExportButton;

        public Control ImportButton;

        public Control LogsButton;

        public Control DoneButton;

        /// <summary>
        /// Both constructors follow the same order: clear Config, clear all window and control
        /// references, then, only if a host was given, take the screen and Config from it.
        /// </summary>
        public DebugSettingsScreen(MessageWindowManager mwinp, ScreenHost evt_test) : base(mwinp, evt_test)
        {
            // Set here because Initialize leaves Config alone; without this line it would keep
            // whatever value it had before.
            this.Config = null;

            // Ensure the object is completely reset
            this.Initialize();

            // A null host is accepted at construction; SetController asserts on a null host, so it
            // is only called with one, and the element can be attached later through
            // AttachAndDispatch.
            if (evt_test != null)
            {
                this.SetController(evt_test);
            }

            // When no host was passed, Screen holds whatever it has after base construction and
            // Initialize; if that is non-null, Config is still filled from its Host.
            if (this.Screen != null)
            {   // can get this here or via SetController()
                this.Config = this.Screen.Host;
            }
        }

        /// <summary>
        /// Same steps as the constructor above; only the base constructor call differs, taking the
        /// host alone.
        /// </summary>
        public DebugSettingsScreen(ScreenHost evt_test) : base(evt_test)
        {
            this.Config = null;

            // Ensure the object is completely reset
            this.Initialize();

            if (evt_test != null)
            {
                this.SetController(evt_test);
            }

            if (this.Screen != null)
            {   // can get this here or via SetController()
                this.Config = this.Screen.Host;
            }
        }

        /// <summary>
        /// SetController
        /// </summary>
        public void SetController(ScreenHost evt_test_new)
        {
            // The lines below read GetScreen() and its Host, so both the host and its screen must
            // be present before this call.
            Log2.Assert(evt_test_new != null && evt_test_new.GetScreen() != null, "");

            // Call the base class method that this hides
            base.SetController(evt_test_new);

            // Screen must be set before Config, since Config is read from Screen.Host; calling
            // this again with another host replaces both.
            this.Screen = evt_test_new.GetScreen();
            this.Config = this.Screen.Host;
        }

        /// <summary>
        /// AttachAndDispatch
        /// </summary>
        public bool AttachAndDispatch(ScreenHost evt_test, ScreenId screen_id)
        {
            // SetController asserts again on the host's screen; this check covers the host itself
            // before it is used for TryEnter below.
            Log2.Assert(evt_test != null, "");

            // Screen and Config are set before TryEnter so this element already knows its host
            // when the host enters the screen.
            this.SetController(evt_test);

            // The result is exactly TryEnter's result; a false return still leaves the controller
            // set from the line above.
            return evt_test.TryEnter(screen_id, this);
        }

        /// <summary>
        /// ApplyData
        /// </summary>
        public override void ApplyData(object data)
        {
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
        }

        /// <summary>
        /// HandleEvent
        /// </summary>
        public override void HandleEvent(ScreenView view)
        {
        }

        /// <summary>
        /// Dispatch
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent evt)
        {
            return false;
        }

        /// <summary>
        /// Bind
        /// </summary>
        public override bool Bind(MessageWindowManager mwinp)
        {
            // The manager is needed both for its desktop here and for its layout inside
            // CreateDebugCollection.
            if (mwinp == null) {
                Log2.Error("No mwinp");
                return false;
            }

            // GetDesktop() may return null here; CreateDebugCollection then asks the manager for
            // the desktop a second time and, if that is also null, logs and returns null, making
            // this return false.
            if (this.CreateDebugCollection(mwinp, mwinp.GetDesktop()) == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// CreateDebugCollection
        /// </summary>
        public WindowGroup CreateDebugCollection(MessageWindowManager mwinp, CollectionManager mainwin_dt)
        {
            // Cleared first so any early return below leaves no stale collection in the field.
            this.DebugCollection = null;

            if (mwinp == null)
            {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager dt;
            // A desktop passed in wins; the manager's default is only fetched when the argument is
            // null.
            if (mainwin_dt != null)
            {
                dt = mainwin_dt;
            } else {
                dt = mwinp.GetDesktop();
                if (dt == null) {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            WindowGroup coll = dt.AddCollection("Debug");
            if (coll != null)
            {
                bool have_mws = false;
                // The collection first takes the manager's current layout; CreateMainWindow later
                // sets it to Desktop whatever that layout was.
                coll.SetLayout(mwinp.GetLayout());

                // For the Desktop layout the window is made here; have_mws then stops the check
                // below from making a second one.
                if (mwinp.GetLayout() == AppGame.Layout.Desktop)
                {   // main
                    this.CreateMainWindow(coll);
                    have_mws = true;
                }

                // Any layout other than Desktop reaches this branch, so for every layout exactly
                // one main window is created.
                if (have_mws == false)
                {
                    // The returned window is not checked here, so the collection is stored and
                    // returned even when AddWindow failed; MainWindow is then null.
                    this.CreateMainWindow(coll);
                    have_mws = true;
                }
            } else {
                Log2.Error("Could not create collection 'Debug'");
                return null;
            }

            // Stored only after the collection exists, matching the null reset at the start of the
            // method.
            this.DebugCollection = coll;
            return coll;
        }

        /// <summary>
        /// ApplyLayout
        /// </summary>
        public bool ApplyLayout(AppGame.Layout layout, Window win)
        {
            // ReportDoesNotExist is called with null, so this path does not name the missing
            // window.
            if (win == null) {
                Log2.ReportDoesNotExist(null);
                return false;
            }

            bool ok = false;

            // The Desktop layout builds the controls here and sets ok so the fallback below is
            // skipped.
            if (layout == AppGame.Layout.Desktop)
            {
                this.BuildControls(win);
                ok = true;
            }

            // Every other layout builds the same controls, so BuildControls runs exactly once for
            // any layout value.
            if (ok == false)
            {
                this.BuildControls(win);
                ok = true;
            }

            // Reflects only whether a window was given; BuildControls' own success or failure is
            // not passed on.
            return ok;
        }

        /// <summary>
        /// CreateMainWindow
        /// </summary>
        public Window CreateMainWindow(WindowGroup coll)
        {
            // Reset first so a failed AddWindow leaves no reference to an earlier window.
            this.MainWindow = null;

            // Fixed size, placed at 0,0, with no dragging, no title bar and no hide or extra
            // buttons; all control coordinates in BuildControls are laid out inside these 640 by
            // 480 units.
            Window.WindowOptions win_args = new Window.WindowOptions() {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title = null,
                TitleKey = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideTexture = null,
                ExtraTexture = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
            };

            // Forces the Desktop layout on the collection, overriding the manager layout
            // CreateDebugCollection set on it.
            coll.SetLayout(AppGame.Layout.Desktop);
            // The options are passed with in, as a read-only reference.
            this.MainWindow = coll.AddWindow("MainWin", in win_args);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }

            // The window base gets colour 0,0,0,1, while every control below uses 1,1,1 with a
            // smaller fourth value.
            this.MainWindow.SetColour(0f, 0f, 0f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            // A zero scroll range on both axes, since all controls fit inside the window's fixed
            // size.
            this.MainWindow.SetScrollRange(0f, 0f);

            // A failed build is only logged; the window is still kept and returned, with some
            // control fields left null.
            if (this.BuildControls(this.MainWindow) == false)
            {
                Log2.Error("Could not add buttons to window");
            }

            // Registered after the controls are built, so this element is attached to a window
            // that already holds its controls.
            this.MainWindow.SetPopupMenu(this);

            return this.MainWindow;
        }

        /// <summary>
        /// BuildControls
        /// </summary>
        public bool BuildControls(Window win)
        {
            // All control fields are cleared before the window check, so a null window leaves
            // every control field null; DebugCollection and MainWindow are not touched here.
            this.TitleLabel            = null;
            this.TypeBackground        = null;
            this.GeneralSettingsLabel  = null;
            this.LayoutsLabel          = null;
            this.LayoutsBox            = null;
            this.Exp1DlcLabel          = null;
            this.Exp1DlcBox            = null;
            this.DecksDlcLabel         = null;
            this.DecksDlcBox           = null;
            this.AwardsLabel           = null;
            this.AwardsBox             = null;
            this.StartupSettingsLabel  = null;
            this.StartupLabel          = null;
            this.StartupBox            = null;
            this.PlayingSettingsLabel  = null;
            this.InstantAnimsLabel     = null;
            this.InstantAnimsBox       = null;
            this.CardsFaceUpLabel      = null;
            this.CardsFaceUpBox        = null;
            this.QuickMovesLabel       = null;
            this.QuickMovesBox         = null;
            this.GameOverLabel         = null;
            this.GameOverBox           = null;
            this.RunTestLabel          = null;
            this.RunTestBox            = null;
            this.GraphicsSettingsLabel = null;
            this.BackgroundsLabel      = null;
            this.BackgroundsBox        = null;
            this.FrameRateLabel        = null;
            this.FrameRateBox          = null;
            this.CursorLabel           = null;
            this.CursorBox             = null;
            this.ExportButton          = null;
            this.ImportButton          = null;
            this.LogsButton            = null;
            this.DoneButton            = null;

            if (win == null)
            {
                Log2.Error("No window");
                return false;
            }

            // Each failed AddControl only clears ok, so the method still tries every later control
            // and logs a single error at the end.
            bool ok = true;

            // Title
            this.TitleLabel = win.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1", "DEBUG SETTINGS", 25, 30, 590, 36);
            if (this.TitleLabel != null)
            {
                this.TitleLabel.SetFont("Main");
                this.TitleLabel.SetColour(1f, 1f, 1f, 0.75f);
                // Scaled unevenly, 1.3 across and 1.42 down, unlike every other control's 1,1.
                this.TitleLabel.SetScale(1.3f, 1.42f);
                this.TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // TypeBg
            this.TypeBackground = win.GetFirstGroup().AddControl("TypeBg", Control.ControlKind.Button, "Back1", "", 25, 65, 590, 365);
            if (this.TypeBackground != null)
            {
                this.TypeBackground.SetFont("Main");
                this.TypeBackground.SetColour(1f, 1f, 1f, 0.7f);
                this.TypeBackground.SetScale(1, 1);
                this.TypeBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // GeneralSettingsText
            this.GeneralSettingsLabel = win.GetFirstGroup().AddControl("GeneralSettingsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "GENERAL SETTINGS", 25, 70, 140, 15);
            if (this.GeneralSettingsLabel != null)
            {
                this.GeneralSettingsLabel.SetFont("Main");
                this.GeneralSettingsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.GeneralSettingsLabel.SetScale(1, 1);
                this.GeneralSettingsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                this.GeneralSettingsLabel.SetTextColour(1f, 1f, 1f, 0.2033862f);
            } else {
                ok = false;
            }

            // LayoutsText
            this.LayoutsLabel = win.GetFirstGroup().AddControl("LayoutsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Layouts", 30, 90, 80, 30);
            if (this.LayoutsLabel != null)
            {
                this.LayoutsLabel.SetFont("Main");
                this.LayoutsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.LayoutsLabel.SetScale(1, 1);
                this.LayoutsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.LayoutsLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Layouts
            this.LayoutsBox = win.GetFirstGroup().AddControl("Layouts", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 120, 90, 195, 30);
            if (this.LayoutsBox != null)
            {
                this.LayoutsBox.SetFont("Main");
                this.LayoutsBox.SetColour(1f, 1f, 1f, 0.7f);
                this.LayoutsBox.SetScale(1, 1);
                this.LayoutsBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // Exp1DlcText
            this.Exp1DlcLabel = win.GetFirstGroup().AddControl("Exp1DlcText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Exp 1 DLC", 30, 125, 80, 30);
            if (this.Exp1DlcLabel != null)
            {
                this.Exp1DlcLabel.SetFont("Main");
                this.Exp1DlcLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.Exp1DlcLabel.SetScale(1, 1);
                this.Exp1DlcLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.Exp1DlcLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Exp1DLC
            this.Exp1DlcBox = win.GetFirstGroup().AddControl("Exp1DLC", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 120, 125, 195, 30);
            if (this.Exp1DlcBox != null)
            {
                this.Exp1DlcBox.SetFont("Main");
                this.Exp1DlcBox.SetColour(1f, 1f, 1f, 0.7f);
                this.Exp1DlcBox.SetScale(1, 1);
                this.Exp1DlcBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // DecksDLCText
            this.DecksDlcLabel = win.GetFirstGroup().AddControl("DecksDLCText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Decks DLC", 30, 160, 80, 30);
            if (this.DecksDlcLabel != null)
            {
                this.DecksDlcLabel.SetFont("Main");
                this.DecksDlcLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.DecksDlcLabel.SetScale(1, 1);
                this.DecksDlcLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.DecksDlcLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // DecksDLC
            this.DecksDlcBox = win.GetFirstGroup().AddControl("DecksDLC", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 120, 160, 195, 30);
            if (this.DecksDlcBox != null)
            {
                this.DecksDlcBox.SetFont("Main");
                this.DecksDlcBox.SetColour(1f, 1f, 1f, 0.7f);
                this.DecksDlcBox.SetScale(1, 1);
                this.DecksDlcBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // AwardsText
            this.AwardsLabel = win.GetFirstGroup().AddControl("AwardsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Awards", 30, 195, 80, 30);
            if (this.AwardsLabel != null)
            {
                this.AwardsLabel.SetFont("Main");
                this.AwardsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.AwardsLabel.SetScale(1, 1);
                this.AwardsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.AwardsLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Awards
            this.AwardsBox = win.GetFirstGroup().AddControl("Awards", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 120, 195, 195, 30);
            if (this.AwardsBox != null)
            {
                this.AwardsBox.SetFont("Main");
                this.AwardsBox.SetColour(1f, 1f, 1f, 0.7f);
                this.AwardsBox.SetScale(1, 1);
                this.AwardsBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // StartupSettingsText
            this.StartupSettingsLabel = win.GetFirstGroup().AddControl("StartupSettingsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "STARTUP SETTINGS", 320, 70, 140, 15);
            if (this.StartupSettingsLabel != null)
            {
                this.StartupSettingsLabel.SetFont("Main");
                this.StartupSettingsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.StartupSettingsLabel.SetScale(1, 1);
                this.StartupSettingsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                this.StartupSettingsLabel.SetTextColour(1f, 1f, 1f, 0.2033862f);
            } else {
                ok = false;
            }

            // StartupText
            this.StartupLabel = win.GetFirstGroup().AddControl("StartupText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Startup", 325, 90, 80, 30);
            if (this.StartupLabel != null)
            {
                this.StartupLabel.SetFont("Main");
                this.StartupLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.StartupLabel.SetScale(1, 1);
                this.StartupLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.StartupLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Startup
            this.StartupBox = win.GetFirstGroup().AddControl("Startup", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 415, 90, 195, 30);
            if (this.StartupBox != null)
            {
                this.StartupBox.SetFont("Main");
                this.StartupBox.SetColour(1f, 1f, 1f, 0.7f);
                this.StartupBox.SetScale(1, 1);
                this.StartupBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // PlayingSettingsText
            this.PlayingSettingsLabel = win.GetFirstGroup().AddControl("PlayingSettingsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "PLAYING SETTINGS", 325, 170, 140, 15);
            if (this.PlayingSettingsLabel != null)
            {
                this.PlayingSettingsLabel.SetFont("Main");
                this.PlayingSettingsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.PlayingSettingsLabel.SetScale(1, 1);
                this.PlayingSettingsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                this.PlayingSettingsLabel.SetTextColour(1f, 1f, 1f, 0.2033862f);
            } else {
                ok = false;
            }

            // InstantAnimsText
            this.InstantAnimsLabel = win.GetFirstGroup().AddControl("InstantAnimsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Anims", 325, 190, 80, 30);
            if (this.InstantAnimsLabel != null)
            {
                this.InstantAnimsLabel.SetFont("Main");
                this.InstantAnimsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.InstantAnimsLabel.SetScale(1, 1);
                this.InstantAnimsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.InstantAnimsLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // InstantAnims
            this.InstantAnimsBox = win.GetFirstGroup().AddControl("InstantAnims", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 415, 190, 195, 30);
            if (this.InstantAnimsBox != null)
            {
                this.InstantAnimsBox.SetFont("Main");
                this.InstantAnimsBox.SetColour(1f, 1f, 1f, 0.7f);
                this.InstantAnimsBox.SetScale(1, 1);
                this.InstantAnimsBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // CardsFaceUpText
            this.CardsFaceUpLabel = win.GetFirstGroup().AddControl("CardsFaceUpText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Cards Face Up", 30, 385, 80, 30);
            if (this.CardsFaceUpLabel != null)
            {
                this.CardsFaceUpLabel.SetFont("Main");
                this.CardsFaceUpLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.CardsFaceUpLabel.SetScale(1, 1);
                this.CardsFaceUpLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.CardsFaceUpLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // CardsFaceUp
            this.CardsFaceUpBox = win.GetFirstGroup().AddControl("CardsFaceUp", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 120, 385, 195, 30);
            if (this.CardsFaceUpBox != null)
            {
                this.CardsFaceUpBox.SetFont("Main");
                this.CardsFaceUpBox.SetColour(1f, 1f, 1f, 0.7f);
                this.CardsFaceUpBox.SetScale(1, 1);
                this.CardsFaceUpBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // TestQuickMovesText
            this.QuickMovesLabel = win.GetFirstGroup().AddControl("TestQuickMovesText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Quick Moves", 325, 225, 80, 30);
            if (this.QuickMovesLabel != null)
            {
                this.QuickMovesLabel.SetFont("Main");
                this.QuickMovesLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.QuickMovesLabel.SetScale(1, 1);
                this.QuickMovesLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.QuickMovesLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // TestQuickMoves
            this.QuickMovesBox = win.GetFirstGroup().AddControl("TestQuickMoves", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 415, 225, 195, 30);
            if (this.QuickMovesBox != null)
            {
                this.QuickMovesBox.SetFont("Main");
                this.QuickMovesBox.SetColour(1f, 1f, 1f, 0.7f);
                this.QuickMovesBox.SetScale(1, 1);
                this.QuickMovesBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // TestGameOverText
            this.GameOverLabel = win.GetFirstGroup().AddControl("TestGameOverText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Game Over", 325, 260, 80, 30);
            if (this.GameOverLabel != null)
            {
                this.GameOverLabel.SetFont("Main");
                this.GameOverLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.GameOverLabel.SetScale(1, 1);
                this.GameOverLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.GameOverLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // TestGameOver
            this.GameOverBox = win.GetFirstGroup().AddControl("TestGameOver", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 415, 260, 195, 30);
            if (this.GameOverBox != null)
            {
                this.GameOverBox.SetFont("Main");
                this.GameOverBox.SetColour(1f, 1f, 1f, 0.7f);
                this.GameOverBox.SetScale(1, 1);
                this.GameOverBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // RunTestText
            this.RunTestLabel = win.GetFirstGroup().AddControl("RunTestText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Run Test", 325, 295, 80, 30);
            if (this.RunTestLabel != null)
            {
                this.RunTestLabel.SetFont("Main");
                this.RunTestLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.RunTestLabel.SetScale(1, 1);
                this.RunTestLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.RunTestLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // RunTest
            this.RunTestBox = win.GetFirstGroup().AddControl("RunTest", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 415, 295, 195, 30);
            if (this.RunTestBox != null)
            {
                this.RunTestBox.SetFont("Main");
                this.RunTestBox.SetColour(1f, 1f, 1f, 0.7f);
                this.RunTestBox.SetScale(1, 1);
                this.RunTestBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // GraphicsSettingsText
            this.GraphicsSettingsLabel = win.GetFirstGroup().AddControl("GraphicsSettingsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "GRAPHICS SETTINGS", 25, 260, 140, 15);
            if (this.GraphicsSettingsLabel != null)
            {
                this.GraphicsSettingsLabel.SetFont("Main");
                this.GraphicsSettingsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.GraphicsSettingsLabel.SetScale(1, 1);
                this.GraphicsSettingsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                this.GraphicsSettingsLabel.SetTextColour(1f, 1f, 1f, 0.2033862f);
            } else {
                ok = false;
            }

            // BackgroundsText
            this.BackgroundsLabel = win.GetFirstGroup().AddControl("BackgroundsText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Hide Bg", 30, 280, 80, 30);
            if (this.BackgroundsLabel != null)
            {
                this.BackgroundsLabel.SetFont("Main");
                this.BackgroundsLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.BackgroundsLabel.SetScale(1, 1);
                this.BackgroundsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.BackgroundsLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Backgrounds
            this.BackgroundsBox = win.GetFirstGroup().AddControl("Backgrounds", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 120, 280, 195, 30);
            if (this.BackgroundsBox != null)
            {
                this.BackgroundsBox.SetFont("Main");
                this.BackgroundsBox.SetColour(1f, 1f, 1f, 0.7f);
                this.BackgroundsBox.SetScale(1, 1);
                this.BackgroundsBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // FrameRateText
            this.FrameRateLabel = win.GetFirstGroup().AddControl("FrameRateText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Frame Rate", 30, 315, 80, 30);
            if (this.FrameRateLabel != null)
            {
                this.FrameRateLabel.SetFont("Main");
                this.FrameRateLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.FrameRateLabel.SetScale(1, 1);
                this.FrameRateLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.FrameRateLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // FrameRate
            this.FrameRateBox = win.GetFirstGroup().AddControl("FrameRate", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 120, 315, 195, 30);
            if (this.FrameRateBox != null)
            {
                this.FrameRateBox.SetFont("Main");
                this.FrameRateBox.SetColour(1f, 1f, 1f, 0.7f);
                this.FrameRateBox.SetScale(1, 1);
                this.FrameRateBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // CursorText
            this.CursorLabel = win.GetFirstGroup().AddControl("CursorText", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "Show Cursor", 30, 350, 80, 30);
            if (this.CursorLabel != null)
            {
                this.CursorLabel.SetFont("Main");
                this.CursorLabel.SetColour(1f, 1f, 1f, 0.7f);
                this.CursorLabel.SetScale(1, 1);
                this.CursorLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                this.CursorLabel.SetTextColour(1f, 1f, 1f, 0.7045313f);
            } else {
                ok = false;
            }

            // Cursor
            this.CursorBox = win.GetFirstGroup().AddControl("Cursor", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 120, 350, 195, 30);
            if (this.CursorBox != null)
            {
                this.CursorBox.SetFont("Main");
                this.CursorBox.SetColour(1f, 1f, 1f, 0.7f);
                this.CursorBox.SetScale(1, 1);
                this.CursorBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // Export
            this.ExportButton = win.GetFirstGroup().AddControl("Export", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Export", 25, 435, 65, 35);
            if (this.ExportButton != null)
            {
                this.ExportButton.SetFont("Main");
                this.ExportButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ExportButton.SetScale(1, 1);
                this.ExportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // Import
            this.ImportButton = win.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 100, 435, 65, 35);
            if (this.ImportButton != null)
            {
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.7f);
                this.ImportButton.SetScale(1, 1);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // LogsUI
            this.LogsButton = win.GetFirstGroup().AddControl("LogsUI", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "LogsUI", 505, 435, 110, 35);
            if (this.LogsButton != null)
            {
                this.LogsButton.SetFont("Main");
                this.LogsButton.SetColour(1f, 1f, 1f, 0.7f);
                this.LogsButton.SetScale(1, 1);
                this.LogsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // Done
            this.DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 265, 435, 110, 35);
            if (this.DoneButton != null)
            {
                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DoneButton.SetScale(1, 1);
                this.DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else {
                ok = false;
            }

            // One error message covers any number of failed controls; the controls that were added
            // stay in the window and in their fields.
            if (ok == false) {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;

            // end of BuildControls()
        }

        /// <summary>
        /// Initialize: Equivalent of a constructor to explicitly set up members to null
        /// </summary>
        public override void Initialize()
        {
            this.DebugCollection = null;
            this.MainWindow = null;
            this.TitleLabel = null;
            this.TypeBackground = null;
            this.GeneralSettingsLabel = null;
            this.LayoutsLabel = null;
            this.LayoutsBox = null;
            this.Exp1DlcLabel = null;
            this.Exp1DlcBox = null;
            this.DecksDlcLabel = null;
            this.DecksDlcBox = null;
            this.AwardsLabel = null;
            this.AwardsBox = null;
            this.StartupSettingsLabel = null;
            this.StartupLabel = null;
            this.StartupBox = null;
            this.PlayingSettingsLabel = null;
            this.InstantAnimsLabel = null;
            this.InstantAnimsBox = null;
            this.CardsFaceUpLabel = null;
            this.CardsFaceUpBox = null;
            this.QuickMovesLabel = null;
            this.QuickMovesBox = null;
            this.GameOverLabel = null;
            this.GameOverBox = null;
            this.RunTestLabel = null;
            this.RunTestBox = null;
            this.GraphicsSettingsLabel = null;
            this.BackgroundsLabel = null;
            this.BackgroundsBox = null;
            this.FrameRateLabel = null;
            this.FrameRateBox = null;
            this.CursorLabel = null;
            this.CursorBox = null;
            this.ExportButton = null;
            this.ImportButton = null;
            this.LogsButton = null;
            this.DoneButton = null;
        }
    }
}
