/*
 * Builds and keeps the controls of a "Game" window group for one of five screen layouts, and ties
 * this element to a screen host. Bind or CreateGameGroup adds a "Game" collection to a desktop
 * and, based on the manager's layout, runs one Create*Window method. That method adds a 640 by 480
 * "MainWin" window and then calls the matching Add*Buttons method, which places labelled controls
 * at fixed coordinates. Each control is stored in a public field, and each layout fills a
 * different subset of those fields, so which fields are non-null depends on the builders that have
 * run. SetController or Attach supplies the host, its Screen and device.
 */
using Core;

namespace App.Friends
{
    /// <summary>
    /// Screen element whose shown behaviour is building layout-specific windows. Its data, update
    /// and view-event overrides have empty bodies, and Dispatch returns false for every control
    /// event.
    /// </summary>
    public class GameWindowManager : ScreenElement
    {
        /// <summary>
        /// Read from Screen.Host whenever a screen is known. Both constructors set it to null
        /// first, and it stays null when there is neither a host nor a screen.
        /// </summary>
        public AppGame device;
        /// <summary>
        /// Holds the group returned by the last CreateGameGroup call. It is cleared at the start of
        /// each call, so it stays null when no desktop or "Game" collection can be obtained.
        /// </summary>
        public WindowGroup gameGroup;
        /// <summary>
        /// Holds the window added by the most recent Create*Window call. It is reset to null before
        /// each attempt, so a failed AddWindow leaves it null rather than pointing at an earlier
        /// window.
        /// </summary>
        public Window mainWindow;
        /// <summary>
        /// Only AddDesktopButtons assigns this field, and only AddDesktopButtons and Initialize
        /// clear it. A later phone or tablet build leaves it holding the desktop control.
        /// </summary>
        public Control tempBackground;
        public Control background;
        public Control renderBackground;
        public Control decksBackground;
        public Control deck1Button;
        public Control deck2Button;
        public Control deck3Button;
        public Control decksLabel;
        public Control difficultyBackground;
        public Control difficultyButton;
        public Control difficultyLabel;
        public Control skillBackground;
        public Control skillButton;
        public Control skillLabel;
        /// <summary>
        /// Like the autoplay controls below it, this field belongs to the desktop layout alone and
        /// survives a rebuild with any other layout until Initialize or AddDesktopButtons runs.
        /// </summary>
        public Control bottomBackground;
        public Control gameNumLabel;
        public Control gameNumValue;
        public Control autoplayLabel;
        public Control autoplayButton;
        public Control autoplayInfoButton;
        /// <summary>
        /// Each of the four phone and tablet builders assigns this field, but the desktop builder
        /// does not. After a switch to the desktop layout it still holds the last phone or tablet
        /// control.
        /// </summary>
        public Control mainBackground;
        public Control scoresButton;
        public Control statsButton;
        public Control rulesButton;
        /// <summary>
        /// Only AddPhonePortraitButtons assigns this field, and no other builder clears it. It
        /// keeps the phone-portrait control until Initialize runs.
        /// </summary>
        public Control gameNumBackground;

        /// <summary>
        /// Both constructors follow the same steps after their base constructor: clear device,
        /// reset every control field through Initialize, then adopt the host if there is one. When
        /// host is null, device is set only if Screen is already non-null at this point; otherwise
        /// device stays null.
        /// </summary>
        public GameWindowManager(MessageWindowManager manager, ScreenHost host) : base(manager, host)
        {
            device = null;
            Initialize();
            if (host != null) { SetController(host); }
            // Repeats the device assignment that SetController makes. For a null host, this line
            // is the only place the constructor can set device.
            if (Screen != null) { device = Screen.Host; }
        }
        /// <summary>
        /// Same sequence as the constructor above, but the base class receives only the host, with
        /// no MessageWindowManager.
        /// </summary>
        public GameWindowManager(ScreenHost host) : base(host)
        {
            device = null;
            Initialize();
            if (host != null) { SetController(host); }
            if (Screen != null) { device = Screen.Host; }
        }

        /// <summary>
        /// Rebinds this element to host: the base class gets the host first, then Screen and device
        /// are refreshed from the host's screen. Callers must pass a host whose GetScreen() is
        /// non-null, because Screen.Host is read straight after the assertion with no further
        /// check.
        /// </summary>
        public void SetController(ScreenHost host)
        {
            Log2.Assert((host != null) && (host.GetScreen() != null), "");
            base.SetController(host);
            // Screen is read from the host after the base call, so device comes from the host's
            // screen as it is at this moment.
            Screen = host.GetScreen();
            device = Screen.Host;
        }

        /// <summary>
        /// Binds to host first so that Screen and device are current, then asks the host to enter
        /// screen id with this element. The method returns exactly what TryEnter returns.
        /// </summary>
        public bool Attach(ScreenHost host, ScreenId id)
        {
            Log2.Assert(host != null, "");
            SetController(host);
            // The order matters: TryEnter receives this element only after SetController has set
            // Screen and device.
            return host.TryEnter(id, this);
        }

        /// <summary>
        /// Accepts any data, including null, and ignores it.
        /// </summary>
        public override void ApplyData(object data)
        {
        }
        public override void Update()
        {
        }
        public override void HandleEvent(ScreenView view)
        {
        }

        /// <summary>
        /// Returns false whatever the control and event, without examining either.
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
        {
            return false;
        }

        /// <summary>
        /// Builds the game group on the manager's desktop and returns true only when
        /// CreateGameGroup returns a group. A null manager is reported through Log2.Error and
        /// yields false before anything is created.
        /// </summary>
        public override bool Bind(MessageWindowManager manager)
        {
            if (manager == null) { Log2.Error("No mwinp"); return false; }
            // Passes GetDesktop() as the collection. If that is null, CreateGameGroup calls
            // GetDesktop() a second time and reports the failure if the result is still null.
            if (CreateGameGroup(manager, manager.GetDesktop()) == null) { return false; }
            return true;
        }
        /// <summary>
        /// Adds a collection named "Game" to collections, or to the manager's desktop when
        /// collections is null. It then builds one main window in it for the manager's current
        /// layout and stores the group in gameGroup. It returns null, leaving gameGroup null, when
        /// the manager is null, no desktop is available or AddCollection returns null.
        /// </summary>
        public WindowGroup CreateGameGroup(MessageWindowManager manager, CollectionManager collections)
        {
            // Cleared first so that every early return leaves gameGroup null instead of a group
            // from an earlier call.
            gameGroup = null;
            if (manager == null) { Log2.Error("No mwinp"); return null; }
            CollectionManager desktop;
            // An explicit collection takes precedence; the manager's desktop is used only when
            // none is passed.
            if (collections != null)
            {
                desktop = collections;
            }
            else
            {
                desktop = manager.GetDesktop();
                if (desktop == null) { Log2.Error("Could not get default desktop"); return null; }
            }
            // Each call asks for a new collection named "Game". What AddCollection does when that
            // name already exists is decided by AddCollection, not here.
            WindowGroup group = desktop.AddCollection("Game");
            if (group != null)
            {
                // created records whether a builder ran. The five layout checks are separate ifs,
                // and one layout value equals at most one of them, so exactly one builder runs for
                // each of the five named layouts.
                bool created = false;
                // The group is first tagged with the manager's layout, and each Create*Window then
                // sets the layout it builds. The two differ only on the desktop fallback: an
                // unrecognised layout value is stored here, then replaced by Desktop when
                // CreateDesktopWindow runs.
                group.SetLayout(manager.GetLayout());
                // GetLayout() is called again for each comparison, so the checks assume the layout
                // does not change while this method runs.
                if (manager.GetLayout() == AppGame.Layout.Desktop)
                {
                    CreateDesktopWindow(group);
                    created = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhonePortrait)
                {
                    CreatePhonePortraitWindow(group);
                    created = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhoneLandscape)
                {
                    CreatePhoneLandscapeWindow(group);
                    created = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreateTabletPortraitWindow(group);
                    created = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreateTabletLandscapeWindow(group);
                    created = true;
                }
                if (!created && (manager.GetLayout() == AppGame.Layout.TabletPortrait))
                {
                    CreatePhonePortraitWindow(group);
                    created = true;
                }
                if (!created && (manager.GetLayout() == AppGame.Layout.TabletLandscape))
                {
                    CreatePhoneLandscapeWindow(group);
                    created = true;
                }
                // Any layout value other than the five handled above gets the desktop window and
                // controls.
                if (!created)
                {
                    CreateDesktopWindow(group);
                    created = true;
                }
            }
            else
            {
                Log2.Error("Could not create collection 'Game'");
                return null;
            }
            // The window returned by the builder is not examined. The group is stored and returned
            // even when AddWindow returned null, and in that case mainWindow is null.
            gameGroup = group;
            return group;
        }
        /// <summary>
        /// Adds a layout's controls to an existing window without creating a window. It uses the
        /// same layout-to-builder mapping as CreateGameGroup, including the desktop fallback for
        /// unknown values. The result only reflects whether window was non-null: added becomes true
        /// after whichever builder runs, whatever that builder returns.
        /// </summary>
        public bool AddButtonsForLayout(AppGame.Layout layout, Window window)
        {
            // A null window is reported through ReportDoesNotExist with a null argument. The
            // method then returns false before any control field is touched, so fields from
            // earlier builds stay as they were.
            if (window == null) { Log2.ReportDoesNotExist(null); return false; }
            bool added = false;
            if (layout == AppGame.Layout.Desktop)
            {
                AddDesktopButtons(window);
                added = true;
            }
            if (layout == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(window);
                added = true;
            }
            if (layout == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(window);
                added = true;
            }
            if (layout == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(window);
                added = true;
            }
            if (layout == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(window);
                added = true;
            }
            if (!added && (layout == AppGame.Layout.TabletPortrait))
            {
                AddPhonePortraitButtons(window);
                added = true;
            }
            if (!added && (layout == AppGame.Layout.TabletLandscape))
            {
                AddPhoneLandscapeButtons(window);
                added = true;
            }
            // Unknown layout values fall back to the desktop controls, matching CreateGameGroup.
            if (!added)
            {
                AddDesktopButtons(window);
                added = true;
            }
            return added;
        }
        /// <summary>
        /// Adds a fixed 640 by 480 "MainWin" window at the origin to group, with no title bar, hide
        /// button, extra button or dragging. It fills the window with the desktop controls and
        /// makes this element its popup menu. It returns null only when AddWindow does; a failure
        /// to add controls is logged, but the window is still returned.
        /// </summary>
        public Window CreateDesktopWindow(WindowGroup group)
        {
            // Reset first so that a null result from AddWindow leaves mainWindow null rather than
            // an earlier window.
            mainWindow = null;
            // These options are identical in all five Create*Window methods. Only the layout tag,
            // the control builder and, for tablet landscape, the window colour differ.
            Window.WindowOptions options = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.00f, Y = 0.00f, Width = 640.00f, Height = 480.00f, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, HideButtonToken = null, ExtraButtonText = null, ExtraButtonToken = null, TitleKey = null };
            // Replaces whatever layout CreateGameGroup set on the group, so the group's tag always
            // matches the controls built here.
            group.SetLayout(AppGame.Layout.Desktop);
            mainWindow = group.AddWindow("MainWin", options);
            if (mainWindow == null) { Log2.Error("Could not add window"); return null; }
            // White at full alpha; the tablet landscape window is the only one set to black.
            mainWindow.SetColour(1.00f, 1.00f, 1.00f, 1.00f);
            mainWindow.SetScale(1.00f, 1.00f);
            mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            // Both axes get a zero scroll range. Every control each builder places fits inside the
            // 640 by 480 area: the widest reaches x 635 and the lowest reaches y 473.
            mainWindow.SetScrollRange(0.00f, 0.00f);
            // Controls are added before SetPopupMenu runs. On a partial failure, the controls that
            // were added stay in their fields and only the failing ones are null.
            if (!AddDesktopButtons(mainWindow)) { Log2.Error("Could not add buttons to window"); }
            // This runs even when some controls failed, so a returned window always has this
            // element as its popup menu.
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Places the 20 desktop controls in three bands inside a large backdrop: a top strip with
        /// the decks, difficulty and skill rows, a "RenderBg" area in the middle, and a bottom
        /// strip with the game number and autoplay controls. Every control is attempted even after
        /// an earlier one fails. ok collects the failures, one error is logged at the end, and the
        /// method returns false for a null window or for any AddControl that returned null.
        /// </summary>
        public bool AddDesktopButtons(Window window)
        {
            // Clears exactly the fields this builder assigns, before the null-window check, so a
            // null window leaves them null. Fields used only by the phone and tablet builders,
            // such as mainBackground, scoresButton, statsButton, rulesButton and
            // gameNumBackground, are not cleared here.
            tempBackground = null;
            background = null;
            renderBackground = null;
            decksBackground = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            decksLabel = null;
            difficultyBackground = null;
            difficultyButton = null;
            difficultyLabel = null;
            skillBackground = null;
            skillButton = null;
            skillLabel = null;
            bottomBackground = null;
            gameNumLabel = null;
            gameNumValue = null;
            autoplayLabel = null;
            autoplayButton = null;
            autoplayInfoButton = null;
            if (window == null) { Log2.Error("No window"); return false; }
            bool ok = true;
            // The last four numbers give x, y, width and height. This backdrop spans x 215 to 625
            // (215 + 410) and y 105 to 425 (105 + 320), and every other desktop control lies
            // inside it.
            tempBackground = window.GetFirstGroup().AddControl("TempBg", Control.ControlKind.Text2, "Back2", "", 215.00f, 105.00f, 410.00f, 320.00f);
            if (tempBackground != null)
            {
                tempBackground.SetFont("Main");
                tempBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                tempBackground.SetScale(1.00f, 1.00f);
                tempBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Top strip, 390 wide from x 225 to 615 and 35 high from y 114.67 to 149.67. It
            // contains the decks, difficulty and skill rows, whose backgrounds start 6 units lower
            // at 120.67.
            background = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Text2, "Back3", "", 225.00f, 114.67f, 390.00f, 35.00f);
            if (background != null)
            {
                background.SetFont("Main");
                background.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                background.SetScale(1.00f, 1.00f);
                background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Spans x 250 to 590 and y 155 to 375. That places it between the top strip, which
            // ends at 149.67, and the bottom strip, which starts at 379.87.
            renderBackground = window.GetFirstGroup().AddControl("RenderBg", Control.ControlKind.Text2, "Black", "", 250.00f, 155.00f, 340.00f, 220.00f);
            if (renderBackground != null)
            {
                renderBackground.SetFont("Main");
                renderBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                renderBackground.SetScale(1.00f, 1.00f);
                renderBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Surrounds the three deck controls: 42 wide from x 275 to 317 and 22 high from y
            // 120.67 to 142.67.
            decksBackground = window.GetFirstGroup().AddControl("DecksBack", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 275.00f, 120.67f, 42.00f, 22.00f);
            if (decksBackground != null)
            {
                decksBackground.SetFont("Main");
                decksBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksBackground.SetScale(1.00f, 1.00f);
                decksBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                // Only the desktop layout tints its three row backgrounds. All three get the same
                // colour at alpha 0.6, while the other layouts use texture names for their
                // backgrounds instead.
                decksBackground.SetColour(0.2697f, 0.2828815f, 0.29f, 0.6f);
            }
            else { ok = false; }
            // The deck controls step 12.5 units apart (278, 290.5, 303) and are each 11 wide. The
            // last one ends at 314, 3 units inside the background's right edge at 317, and each
            // sits 3 units below the background's top at 120.67.
            deck1Button = window.GetFirstGroup().AddControl("Deck1", Control.ControlKind.Text2, "Start", "", 278.00f, 123.67f, 11.00f, 16.00f);
            if (deck1Button != null)
            {
                deck1Button.SetFont("Main");
                deck1Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck1Button.SetScale(1.00f, 1.00f);
                deck1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck2Button = window.GetFirstGroup().AddControl("Deck2", Control.ControlKind.Text2, "Start", "", 290.50f, 123.67f, 11.00f, 16.00f);
            if (deck2Button != null)
            {
                deck2Button.SetFont("Main");
                deck2Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck2Button.SetScale(1.00f, 1.00f);
                deck2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck3Button = window.GetFirstGroup().AddControl("Deck3", Control.ControlKind.Text2, "Start", "", 303.00f, 123.67f, 11.00f, 16.00f);
            if (deck3Button != null)
            {
                deck3Button.SetFont("Main");
                deck3Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck3Button.SetScale(1.00f, 1.00f);
                deck3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Right-aligned within x 227 to 274, ending one unit to the left of decksBackground at
            // 275. Its text therefore ends right next to the deck controls, and it carries a text
            // key alongside the literal text.
            decksLabel = window.GetFirstGroup().AddControl("DecksText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Decks", 227.00f, 122.67f, 47.00f, 19.00f);
            if (decksLabel != null)
            {
                decksLabel.SetFont("Main");
                decksLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksLabel.SetScale(1.00f, 1.00f);
                decksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                decksLabel.SetTextKey("Game_DecksText");
            }
            else { ok = false; }
            // Spans x 395 to 465. The difficulty control inside it runs from 397 to 462 and from y
            // 123.67 to 139.67.
            difficultyBackground = window.GetFirstGroup().AddControl("DifficultyBack", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 395.00f, 120.67f, 70.00f, 22.00f);
            if (difficultyBackground != null)
            {
                difficultyBackground.SetFont("Main");
                difficultyBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyBackground.SetScale(1.00f, 1.00f);
                difficultyBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                difficultyBackground.SetColour(0.2697f, 0.2828815f, 0.29f, 0.6f);
            }
            else { ok = false; }
            difficultyButton = window.GetFirstGroup().AddControl("Difficulty", Control.ControlKind.Text2, "Start", "", 397.00f, 123.67f, 65.00f, 16.00f);
            if (difficultyButton != null)
            {
                difficultyButton.SetFont("Main");
                difficultyButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyButton.SetScale(1.00f, 1.00f);
                difficultyButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Right-aligned within x 328 to 393, two units before difficultyBackground starts at
            // 395.
            difficultyLabel = window.GetFirstGroup().AddControl("DifficultyText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Difficulty", 328.00f, 122.67f, 65.00f, 19.00f);
            if (difficultyLabel != null)
            {
                difficultyLabel.SetFont("Main");
                difficultyLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyLabel.SetScale(1.00f, 1.00f);
                difficultyLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                difficultyLabel.SetTextKey("Game_DifficultyText");
            }
            else { ok = false; }
            // Spans x 532 to 603, at the right end of the top strip, which ends at 615.
            skillBackground = window.GetFirstGroup().AddControl("SkillBack", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 532.00f, 120.67f, 71.00f, 22.00f);
            if (skillBackground != null)
            {
                skillBackground.SetFont("Main");
                skillBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillBackground.SetScale(1.00f, 1.00f);
                skillBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                skillBackground.SetColour(0.2697f, 0.2828815f, 0.29f, 0.6f);
            }
            else { ok = false; }
            skillButton = window.GetFirstGroup().AddControl("Skill", Control.ControlKind.Text2, "Start", "", 535.00f, 123.67f, 66.00f, 16.00f);
            if (skillButton != null)
            {
                skillButton.SetFont("Main");
                skillButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillButton.SetScale(1.00f, 1.00f);
                skillButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Spans x 468 to 533, so its right edge overlaps skillBackground, which starts at 532,
            // by one unit.
            skillLabel = window.GetFirstGroup().AddControl("SkillText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Skill", 468.00f, 122.67f, 65.00f, 19.00f);
            if (skillLabel != null)
            {
                skillLabel.SetFont("Main");
                skillLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillLabel.SetScale(1.00f, 1.00f);
                skillLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                skillLabel.SetTextKey("Game_SkillText");
            }
            else { ok = false; }
            // Bottom strip, spanning x 220 to 620 and y 379.87 to 415.87. The game-number and
            // autoplay controls start 8 units below its top, at 387.87.
            bottomBackground = window.GetFirstGroup().AddControl("BotBg", Control.ControlKind.Text2, "Back3", "", 220.00f, 379.87f, 400.00f, 36.00f);
            if (bottomBackground != null)
            {
                bottomBackground.SetFont("Main");
                bottomBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                bottomBackground.SetScale(1.00f, 1.00f);
                bottomBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Every text control in the bottom strip uses scale 0.9, while the top-strip controls
            // use 1.0.
            gameNumLabel = window.GetFirstGroup().AddControl("GameNumText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game #", 225.66f, 387.87f, 47.00f, 21.00f);
            if (gameNumLabel != null)
            {
                gameNumLabel.SetFont("Main");
                gameNumLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumLabel.SetScale(0.90f, 0.90f);
                gameNumLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                gameNumLabel.SetTextKey("Game_GameNumText");
            }
            else { ok = false; }
            // A Button kind with AutoFit on and the initial text "1234567890". It spans x 276.66
            // to 357.27, starting 4 units after its label ends at 272.66.
            gameNumValue = window.GetFirstGroup().AddControl("GameNum", Control.ControlKind.Button, "Main", "1234567890", 276.66f, 387.87f, 80.61f, 20.00f);
            if (gameNumValue != null)
            {
                gameNumValue.SetAutoFit(true);
                gameNumValue.SetFont("Main");
                gameNumValue.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumValue.SetScale(0.90f, 0.90f);
                gameNumValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Right-aligned within x 365 to 455, just before the autoplay control at 458.22.
            autoplayLabel = window.GetFirstGroup().AddControl("AutoplayText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Autoplay", 365.00f, 387.87f, 90.00f, 21.00f);
            if (autoplayLabel != null)
            {
                autoplayLabel.SetFont("Main");
                autoplayLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                autoplayLabel.SetScale(0.90f, 0.90f);
                autoplayLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                autoplayLabel.SetTextKey("Game_AutoplayText");
            }
            else { ok = false; }
            // The only Dropdown kind in this file. It is created with the text "Row 1" and AutoFit
            // on, and spans x 458.22 to 577.22.
            autoplayButton = window.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Dropdown, "Main", "Row 1", 458.22f, 387.87f, 119.00f, 20.00f);
            if (autoplayButton != null)
            {
                autoplayButton.SetAutoFit(true);
                autoplayButton.SetFont("Main");
                autoplayButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                autoplayButton.SetScale(0.90f, 0.90f);
                autoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // A 23 by 18 button with "?" as text and the default button texture. It is placed at y
            // 388.87, one unit lower than its 20-high neighbours, which centres it on them: 388.87
            // to 406.87 against 387.87 to 407.87.
            autoplayInfoButton = window.GetFirstGroup().AddControl("AutoplayInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 583.66f, 388.87f, 23.00f, 18.00f);
            if (autoplayInfoButton != null)
            {
                autoplayInfoButton.SetFont("Main");
                autoplayInfoButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                autoplayInfoButton.SetScale(0.90f, 0.90f);
                autoplayInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // One error message covers any number of failed controls. The failed ones can be
            // identified by the fields left null.
            if (!ok) { Log2.Error("Could not add button(s) to window"); return false; }
            return true;
        }
        /// <summary>
        /// Same window setup as CreateDesktopWindow, but tagged PhonePortrait and filled by
        /// AddPhonePortraitButtons.
        /// </summary>
        public Window CreatePhonePortraitWindow(WindowGroup group)
        {
            mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.00f, Y = 0.00f, Width = 640.00f, Height = 480.00f, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, HideButtonToken = null, ExtraButtonText = null, ExtraButtonToken = null, TitleKey = null };
            group.SetLayout(AppGame.Layout.PhonePortrait);
            mainWindow = group.AddWindow("MainWin", options);
            if (mainWindow == null) { Log2.Error("Could not add window"); return null; }
            mainWindow.SetColour(1.00f, 1.00f, 1.00f, 1.00f);
            mainWindow.SetScale(1.00f, 1.00f);
            mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            mainWindow.SetScrollRange(0.00f, 0.00f);
            if (!AddPhonePortraitButtons(mainWindow)) { Log2.Error("Could not add buttons to window"); }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Builds the 18 phone-portrait controls as one column inside a tall panel on the right of
        /// the window. From the top: a wide Scores button, Stats and Rules side by side, then boxes
        /// for decks, difficulty, skill and game number. Each box has a left-aligned label at its
        /// top and a control below it. Failures are collected in ok and reported once, as in the
        /// desktop builder.
        /// </summary>
        public bool AddPhonePortraitButtons(Window window)
        {
            // Clears the fields it assigns, including gameNumBackground. It does not clear the
            // desktop-only fields or the autoplay controls, which keep whatever the desktop
            // builder last stored.
            mainBackground = null;
            scoresButton = null;
            statsButton = null;
            rulesButton = null;
            decksBackground = null;
            decksLabel = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            difficultyBackground = null;
            difficultyLabel = null;
            difficultyButton = null;
            skillBackground = null;
            skillLabel = null;
            skillButton = null;
            gameNumBackground = null;
            gameNumLabel = null;
            gameNumValue = null;
            if (window == null) { Log2.Error("No window"); return false; }
            bool ok = true;
            // Panel spanning x 381 to 624 and y 110 to 473; every other control here lies inside
            // it.
            mainBackground = window.GetFirstGroup().AddControl("MainBg", Control.ControlKind.Text2, "Back3", "", 381.00f, 110.00f, 243.00f, 363.00f);
            if (mainBackground != null)
            {
                mainBackground.SetFont("Main");
                mainBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                mainBackground.SetScale(1.00f, 1.00f);
                mainBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Scores spans x 395 to 610. Stats (395 to 500) and Rules (510 to 610), one row lower
            // at y 164, split the same width with a 10-unit gap.
            scoresButton = window.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 395.00f, 122.00f, 215.00f, 35.00f);
            if (scoresButton != null)
            {
                scoresButton.SetFont("Main");
                scoresButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                scoresButton.SetScale(1.00f, 1.00f);
                scoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                scoresButton.SetTextKey("Scores_GameText");
            }
            else { ok = false; }
            statsButton = window.GetFirstGroup().AddControl("Stats", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Stats", 395.00f, 164.00f, 105.00f, 35.00f);
            if (statsButton != null)
            {
                statsButton.SetFont("Main");
                statsButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                statsButton.SetScale(1.00f, 1.00f);
                statsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                statsButton.SetTextKey("Game_Stats");
            }
            else { ok = false; }
            rulesButton = window.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 510.00f, 164.00f, 100.00f, 35.00f);
            if (rulesButton != null)
            {
                rulesButton.SetFont("Main");
                rulesButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                rulesButton.SetScale(1.00f, 1.00f);
                rulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                rulesButton.SetTextKey("InGame_Rules");
            }
            else { ok = false; }
            // Boxes start at y 205, 236 and 267, 31 apart, and are each 32 high, so each box
            // overlaps the next by one unit. The game-number box at 301 is 51 high so it can hold
            // both a label and a value.
            decksBackground = window.GetFirstGroup().AddControl("DecksBack", Control.ControlKind.Text2, "Box", "", 398.00f, 205.00f, 212.00f, 32.00f);
            if (decksBackground != null)
            {
                decksBackground.SetFont("Main");
                decksBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksBackground.SetScale(1.00f, 1.00f);
                decksBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Labels start at x 397, one unit left of their box at 398, and are 178 wide. Each
            // sits 5 units below its box's top and is left-aligned, unlike the right-aligned
            // labels in the other layouts.
            decksLabel = window.GetFirstGroup().AddControl("DecksText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Decks", 397.00f, 210.00f, 178.00f, 15.00f);
            if (decksLabel != null)
            {
                decksLabel.SetFont("Main");
                decksLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksLabel.SetScale(1.00f, 1.00f);
                decksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                decksLabel.SetTextKey("Game_DecksText");
            }
            else { ok = false; }
            // The deck controls are thin 61 by 6 bars at x 406, 472 and 538, 66 apart, covering
            // 406 to 599. That is the same range as the 193-wide difficulty and skill bars below.
            // Each bar sits at y 226, just under its label, which ends at 225.
            deck1Button = window.GetFirstGroup().AddControl("Deck1", Control.ControlKind.Text2, "Start", "", 406.00f, 226.00f, 61.00f, 6.00f);
            if (deck1Button != null)
            {
                deck1Button.SetFont("Main");
                deck1Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck1Button.SetScale(1.00f, 1.00f);
                deck1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck2Button = window.GetFirstGroup().AddControl("Deck2", Control.ControlKind.Text2, "Start", "", 472.00f, 226.00f, 61.00f, 6.00f);
            if (deck2Button != null)
            {
                deck2Button.SetFont("Main");
                deck2Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck2Button.SetScale(1.00f, 1.00f);
                deck2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck3Button = window.GetFirstGroup().AddControl("Deck3", Control.ControlKind.Text2, "Start", "", 538.00f, 226.00f, 61.00f, 6.00f);
            if (deck3Button != null)
            {
                deck3Button.SetFont("Main");
                deck3Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck3Button.SetScale(1.00f, 1.00f);
                deck3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyBackground = window.GetFirstGroup().AddControl("DifficultyBack", Control.ControlKind.Text2, "Box", "", 398.00f, 236.00f, 212.00f, 32.00f);
            if (difficultyBackground != null)
            {
                difficultyBackground.SetFont("Main");
                difficultyBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyBackground.SetScale(1.00f, 1.00f);
                difficultyBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyLabel = window.GetFirstGroup().AddControl("DifficultyText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Difficulty", 397.00f, 241.00f, 178.00f, 15.00f);
            if (difficultyLabel != null)
            {
                difficultyLabel.SetFont("Main");
                difficultyLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyLabel.SetScale(1.00f, 1.00f);
                difficultyLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                difficultyLabel.SetTextKey("Game_DifficultyText");
            }
            else { ok = false; }
            // Placed 21 units below its box's top at 236, under the label that ends at 256, and
            // inside the box, which ends at 268.
            difficultyButton = window.GetFirstGroup().AddControl("Difficulty", Control.ControlKind.Text2, "Start", "", 406.00f, 257.00f, 193.00f, 6.00f);
            if (difficultyButton != null)
            {
                difficultyButton.SetFont("Main");
                difficultyButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyButton.SetScale(1.00f, 1.00f);
                difficultyButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillBackground = window.GetFirstGroup().AddControl("SkillBack", Control.ControlKind.Text2, "Box", "", 398.00f, 267.00f, 212.00f, 32.00f);
            if (skillBackground != null)
            {
                skillBackground.SetFont("Main");
                skillBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillBackground.SetScale(1.00f, 1.00f);
                skillBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillLabel = window.GetFirstGroup().AddControl("SkillText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Skill", 397.00f, 272.00f, 178.00f, 15.00f);
            if (skillLabel != null)
            {
                skillLabel.SetFont("Main");
                skillLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillLabel.SetScale(1.00f, 1.00f);
                skillLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                skillLabel.SetTextKey("Game_SkillText");
            }
            else { ok = false; }
            skillButton = window.GetFirstGroup().AddControl("Skill", Control.ControlKind.Text2, "Start", "", 406.00f, 288.00f, 193.00f, 6.00f);
            if (skillButton != null)
            {
                skillButton.SetFont("Main");
                skillButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillButton.SetScale(1.00f, 1.00f);
                skillButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // This is the only layout that gives the game number its own box, and this builder is
            // the only one that assigns gameNumBackground.
            gameNumBackground = window.GetFirstGroup().AddControl("GameNumBack", Control.ControlKind.Text2, "Box", "", 398.00f, 301.00f, 212.00f, 51.00f);
            if (gameNumBackground != null)
            {
                gameNumBackground.SetFont("Main");
                gameNumBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumBackground.SetScale(1.00f, 1.00f);
                gameNumBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            gameNumLabel = window.GetFirstGroup().AddControl("GameNumText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game #", 397.00f, 305.00f, 178.00f, 15.00f);
            if (gameNumLabel != null)
            {
                gameNumLabel.SetFont("Main");
                gameNumLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumLabel.SetScale(1.00f, 1.00f);
                gameNumLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                gameNumLabel.SetTextKey("Game_GameNumText");
            }
            else { ok = false; }
            // The value spans x 410 to 595 and y 323 to 346, inside the box, which ends at 352.
            // Unlike the desktop value, it does not use AutoFit.
            gameNumValue = window.GetFirstGroup().AddControl("GameNum", Control.ControlKind.Button, "Main", "1234567890", 410.00f, 323.00f, 185.00f, 23.00f);
            if (gameNumValue != null)
            {
                gameNumValue.SetFont("Main");
                gameNumValue.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumValue.SetScale(0.90f, 0.90f);
                gameNumValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            if (!ok) { Log2.Error("Could not add button(s) to window"); return false; }
            return true;
        }
        /// <summary>
        /// Same window setup as CreateDesktopWindow, but tagged PhoneLandscape and filled by
        /// AddPhoneLandscapeButtons.
        /// </summary>
        public Window CreatePhoneLandscapeWindow(WindowGroup group)
        {
            mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.00f, Y = 0.00f, Width = 640.00f, Height = 480.00f, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, HideButtonToken = null, ExtraButtonText = null, ExtraButtonToken = null, TitleKey = null };
            group.SetLayout(AppGame.Layout.PhoneLandscape);
            mainWindow = group.AddWindow("MainWin", options);
            if (mainWindow == null) { Log2.Error("Could not add window"); return null; }
            mainWindow.SetColour(1.00f, 1.00f, 1.00f, 1.00f);
            mainWindow.SetScale(1.00f, 1.00f);
            mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            mainWindow.SetScrollRange(0.00f, 0.00f);
            if (!AddPhoneLandscapeButtons(mainWindow)) { Log2.Error("Could not add buttons to window"); }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Builds 17 controls in a panel on the right. A row of three buttons comes first, then
        /// rows pairing a right-aligned label on the left with a bordered control on the right, 35
        /// units apart, and finally the game number. Failures are collected in ok and reported
        /// once.
        /// </summary>
        public bool AddPhoneLandscapeButtons(Window window)
        {
            // Does not clear gameNumBackground, so after a phone-portrait build that field still
            // refers to the portrait layout's box.
            mainBackground = null;
            rulesButton = null;
            scoresButton = null;
            statsButton = null;
            decksLabel = null;
            decksBackground = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            difficultyLabel = null;
            difficultyBackground = null;
            difficultyButton = null;
            skillLabel = null;
            skillBackground = null;
            skillButton = null;
            gameNumLabel = null;
            gameNumValue = null;
            if (window == null) { Log2.Error("No window"); return false; }
            bool ok = true;
            // Panel spanning x 330 to 625 and y 145 to 400.
            mainBackground = window.GetFirstGroup().AddControl("MainBg", Control.ControlKind.Text2, "Back3", "", 330.00f, 145.00f, 295.00f, 255.00f);
            if (mainBackground != null)
            {
                mainBackground.SetFont("Main");
                mainBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                mainBackground.SetScale(1.00f, 1.00f);
                mainBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // The three buttons are 85 by 50 at x 340, 435 and 530, 95 apart with 10-unit gaps.
            // Stats is added last but sits in the middle. This is the only layout whose three
            // buttons use AutoFit.
            rulesButton = window.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 340.00f, 155.00f, 85.00f, 50.00f);
            if (rulesButton != null)
            {
                rulesButton.SetAutoFit(true);
                rulesButton.SetFont("Main");
                rulesButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                rulesButton.SetScale(1.00f, 1.00f);
                rulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                rulesButton.SetTextKey("InGame_Rules");
            }
            else { ok = false; }
            scoresButton = window.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 530.00f, 155.00f, 85.00f, 50.00f);
            if (scoresButton != null)
            {
                scoresButton.SetAutoFit(true);
                scoresButton.SetFont("Main");
                scoresButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                scoresButton.SetScale(1.00f, 1.00f);
                scoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                scoresButton.SetTextKey("Scores_GameText");
            }
            else { ok = false; }
            statsButton = window.GetFirstGroup().AddControl("Stats", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Stats", 435.00f, 155.00f, 85.00f, 50.00f);
            if (statsButton != null)
            {
                statsButton.SetAutoFit(true);
                statsButton.SetFont("Main");
                statsButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                statsButton.SetScale(1.00f, 1.00f);
                statsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                statsButton.SetTextKey("Game_Stats");
            }
            else { ok = false; }
            // Labels take x 340 to 465 and are right-aligned against the backgrounds that start at
            // 470. Labels in this layout are scaled to 0.9.
            decksLabel = window.GetFirstGroup().AddControl("DecksText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Decks", 340.00f, 235.00f, 125.00f, 28.00f);
            if (decksLabel != null)
            {
                decksLabel.SetFont("Main");
                decksLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksLabel.SetScale(0.90f, 0.90f);
                decksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                decksLabel.SetTextKey("Game_DecksText");
            }
            else { ok = false; }
            // 68.34 wide (470 to 538.34), surrounding deck controls at 475, 495 and 515. Those are
            // 19 wide and 20 apart, so the last ends at 534, and each is inset 5 units from the
            // background's top.
            decksBackground = window.GetFirstGroup().AddControl("DecksBack", Control.ControlKind.Text2, "Back2", "", 470.00f, 235.00f, 68.34f, 28.00f);
            if (decksBackground != null)
            {
                decksBackground.SetFont("Main");
                decksBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksBackground.SetScale(1.00f, 1.00f);
                decksBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck1Button = window.GetFirstGroup().AddControl("Deck1", Control.ControlKind.Text2, "Start", "", 475.00f, 240.00f, 19.00f, 18.00f);
            if (deck1Button != null)
            {
                deck1Button.SetFont("Main");
                deck1Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck1Button.SetScale(1.00f, 1.00f);
                deck1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck2Button = window.GetFirstGroup().AddControl("Deck2", Control.ControlKind.Text2, "Start", "", 495.00f, 240.00f, 19.00f, 18.00f);
            if (deck2Button != null)
            {
                deck2Button.SetFont("Main");
                deck2Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck2Button.SetScale(1.00f, 1.00f);
                deck2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck3Button = window.GetFirstGroup().AddControl("Deck3", Control.ControlKind.Text2, "Start", "", 515.00f, 240.00f, 19.00f, 18.00f);
            if (deck3Button != null)
            {
                deck3Button.SetFont("Main");
                deck3Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck3Button.SetScale(1.00f, 1.00f);
                deck3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // This row is 35 units below the decks row, and the same step puts the skill row at
            // 305.
            difficultyLabel = window.GetFirstGroup().AddControl("DifficultyText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Difficulty", 340.00f, 270.00f, 125.00f, 28.00f);
            if (difficultyLabel != null)
            {
                difficultyLabel.SetFont("Main");
                difficultyLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyLabel.SetScale(0.90f, 0.90f);
                difficultyLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                difficultyLabel.SetTextKey("Game_DifficultyText");
            }
            else { ok = false; }
            // Spans x 470 to 611. The control inside runs from 475 to 607, inset 5 units on the
            // left and 4 on the right.
            difficultyBackground = window.GetFirstGroup().AddControl("DifficultyBack", Control.ControlKind.Text2, "Back2", "", 470.00f, 270.00f, 141.00f, 28.00f);
            if (difficultyBackground != null)
            {
                difficultyBackground.SetFont("Main");
                difficultyBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyBackground.SetScale(1.00f, 1.00f);
                difficultyBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyButton = window.GetFirstGroup().AddControl("Difficulty", Control.ControlKind.Text2, "Start", "", 475.00f, 275.00f, 132.00f, 18.00f);
            if (difficultyButton != null)
            {
                difficultyButton.SetFont("Main");
                difficultyButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyButton.SetScale(1.00f, 1.00f);
                difficultyButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillLabel = window.GetFirstGroup().AddControl("SkillText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Skill", 340.00f, 305.00f, 125.00f, 28.00f);
            if (skillLabel != null)
            {
                skillLabel.SetFont("Main");
                skillLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillLabel.SetScale(0.90f, 0.90f);
                skillLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                skillLabel.SetTextKey("Game_SkillText");
            }
            else { ok = false; }
            skillBackground = window.GetFirstGroup().AddControl("SkillBack", Control.ControlKind.Text2, "Back2", "", 470.00f, 305.00f, 141.00f, 28.00f);
            if (skillBackground != null)
            {
                skillBackground.SetFont("Main");
                skillBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillBackground.SetScale(1.00f, 1.00f);
                skillBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillButton = window.GetFirstGroup().AddControl("Skill", Control.ControlKind.Text2, "Start", "", 475.00f, 310.00f, 132.00f, 18.00f);
            if (skillButton != null)
            {
                skillButton.SetFont("Main");
                skillButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillButton.SetScale(1.00f, 1.00f);
                skillButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // The game-number row sits 50 units below the skill row and has no background. Its
            // value button spans x 475 to 607, like the difficulty and skill controls.
            gameNumLabel = window.GetFirstGroup().AddControl("GameNumText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game #", 340.00f, 355.00f, 125.00f, 30.00f);
            if (gameNumLabel != null)
            {
                gameNumLabel.SetFont("Main");
                gameNumLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumLabel.SetScale(0.90f, 0.90f);
                gameNumLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                gameNumLabel.SetTextKey("Game_GameNumText");
            }
            else { ok = false; }
            gameNumValue = window.GetFirstGroup().AddControl("GameNum", Control.ControlKind.Button, "Main", "1234567890", 475.00f, 355.00f, 132.00f, 30.00f);
            if (gameNumValue != null)
            {
                gameNumValue.SetFont("Main");
                gameNumValue.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumValue.SetScale(0.90f, 0.90f);
                gameNumValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            if (!ok) { Log2.Error("Could not add button(s) to window"); return false; }
            return true;
        }
        /// <summary>
        /// Same window setup as CreateDesktopWindow, but tagged TabletPortrait and filled by
        /// AddTabletPortraitButtons.
        /// </summary>
        public Window CreateTabletPortraitWindow(WindowGroup group)
        {
            mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.00f, Y = 0.00f, Width = 640.00f, Height = 480.00f, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, HideButtonToken = null, ExtraButtonText = null, ExtraButtonToken = null, TitleKey = null };
            group.SetLayout(AppGame.Layout.TabletPortrait);
            mainWindow = group.AddWindow("MainWin", options);
            if (mainWindow == null) { Log2.Error("Could not add window"); return null; }
            mainWindow.SetColour(1.00f, 1.00f, 1.00f, 1.00f);
            mainWindow.SetScale(1.00f, 1.00f);
            mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            mainWindow.SetScrollRange(0.00f, 0.00f);
            if (!AddTabletPortraitButtons(mainWindow)) { Log2.Error("Could not add buttons to window"); }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Builds 17 controls in a panel at the top right: a row of three buttons, then the decks,
        /// difficulty and skill rows, and a separate game-number row further down. Failures are
        /// collected in ok and reported once.
        /// </summary>
        public bool AddTabletPortraitButtons(Window window)
        {
            // Clears the same 17 fields as the landscape builders. gameNumBackground and the
            // desktop-only fields are left untouched.
            mainBackground = null;
            rulesButton = null;
            scoresButton = null;
            statsButton = null;
            decksLabel = null;
            decksBackground = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            difficultyLabel = null;
            difficultyBackground = null;
            difficultyButton = null;
            skillLabel = null;
            skillBackground = null;
            skillButton = null;
            gameNumLabel = null;
            gameNumValue = null;
            if (window == null) { Log2.Error("No window"); return false; }
            bool ok = true;
            // Panel spanning x 330 to 635 and y 95 to 295. It uses the "Back1" texture, which only
            // the two tablet layouts use.
            mainBackground = window.GetFirstGroup().AddControl("MainBg", Control.ControlKind.Text2, "Back1", "", 330.00f, 95.00f, 305.00f, 200.00f);
            if (mainBackground != null)
            {
                mainBackground.SetFont("Main");
                mainBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                mainBackground.SetScale(1.00f, 1.00f);
                mainBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // The buttons are 85 by 25 at x 345, 440 and 535, ending at 620, which leaves 15 units
            // inside the panel on each side.
            rulesButton = window.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 345.00f, 105.00f, 85.00f, 25.00f);
            if (rulesButton != null)
            {
                rulesButton.SetFont("Main");
                rulesButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                rulesButton.SetScale(1.00f, 1.00f);
                rulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                rulesButton.SetTextKey("InGame_Rules");
            }
            else { ok = false; }
            scoresButton = window.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 440.00f, 105.00f, 85.00f, 25.00f);
            if (scoresButton != null)
            {
                scoresButton.SetFont("Main");
                scoresButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                scoresButton.SetScale(1.00f, 1.00f);
                scoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                scoresButton.SetTextKey("Scores_GameText");
            }
            else { ok = false; }
            statsButton = window.GetFirstGroup().AddControl("Stats", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Stats", 535.00f, 105.00f, 85.00f, 25.00f);
            if (statsButton != null)
            {
                statsButton.SetFont("Main");
                statsButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                statsButton.SetScale(1.00f, 1.00f);
                statsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                statsButton.SetTextKey("Game_Stats");
            }
            else { ok = false; }
            // Labels span x 344.43 to 449.43 and are right-aligned toward backgrounds that begin
            // at 455.
            decksLabel = window.GetFirstGroup().AddControl("DecksText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Decks", 344.43f, 155.00f, 105.00f, 23.00f);
            if (decksLabel != null)
            {
                decksLabel.SetFont("Main");
                decksLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksLabel.SetScale(1.00f, 1.00f);
                decksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                decksLabel.SetTextKey("Game_DecksText");
            }
            else { ok = false; }
            // 85 wide (455 to 540), surrounding deck controls that are 25 wide at x 460, 485 and
            // 510. These touch edge to edge and end at 535, 5 units inside the border.
            decksBackground = window.GetFirstGroup().AddControl("DecksBack", Control.ControlKind.Text2, "Black", "", 455.00f, 155.00f, 85.00f, 23.00f);
            if (decksBackground != null)
            {
                decksBackground.SetFont("Main");
                decksBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksBackground.SetScale(1.00f, 1.00f);
                decksBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck1Button = window.GetFirstGroup().AddControl("Deck1", Control.ControlKind.Text2, "Start", "", 460.00f, 160.00f, 25.00f, 15.00f);
            if (deck1Button != null)
            {
                deck1Button.SetFont("Main");
                deck1Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck1Button.SetScale(1.00f, 1.00f);
                deck1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck2Button = window.GetFirstGroup().AddControl("Deck2", Control.ControlKind.Text2, "Start", "", 485.00f, 160.00f, 25.00f, 15.00f);
            if (deck2Button != null)
            {
                deck2Button.SetFont("Main");
                deck2Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck2Button.SetScale(1.00f, 1.00f);
                deck2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck3Button = window.GetFirstGroup().AddControl("Deck3", Control.ControlKind.Text2, "Start", "", 510.00f, 160.00f, 25.00f, 15.00f);
            if (deck3Button != null)
            {
                deck3Button.SetFont("Main");
                deck3Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck3Button.SetScale(1.00f, 1.00f);
                deck3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Rows start at y 155, 180 and 210, so they are 25 and then 30 units apart.
            difficultyLabel = window.GetFirstGroup().AddControl("DifficultyText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Difficulty", 344.43f, 180.00f, 105.00f, 23.00f);
            if (difficultyLabel != null)
            {
                difficultyLabel.SetFont("Main");
                difficultyLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyLabel.SetScale(1.00f, 1.00f);
                difficultyLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                difficultyLabel.SetTextKey("Game_DifficultyText");
            }
            else { ok = false; }
            difficultyBackground = window.GetFirstGroup().AddControl("DifficultyBack", Control.ControlKind.Text2, "Black", "", 455.00f, 180.00f, 160.00f, 23.00f);
            if (difficultyBackground != null)
            {
                difficultyBackground.SetFont("Main");
                difficultyBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyBackground.SetScale(1.00f, 1.00f);
                difficultyBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyButton = window.GetFirstGroup().AddControl("Difficulty", Control.ControlKind.Text2, "Start", "", 460.00f, 185.00f, 150.00f, 15.00f);
            if (difficultyButton != null)
            {
                difficultyButton.SetFont("Main");
                difficultyButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyButton.SetScale(1.00f, 1.00f);
                difficultyButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillLabel = window.GetFirstGroup().AddControl("SkillText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Skill", 344.43f, 210.00f, 105.00f, 23.00f);
            if (skillLabel != null)
            {
                skillLabel.SetFont("Main");
                skillLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillLabel.SetScale(1.00f, 1.00f);
                skillLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                skillLabel.SetTextKey("Game_SkillText");
            }
            else { ok = false; }
            skillBackground = window.GetFirstGroup().AddControl("SkillBack", Control.ControlKind.Text2, "Black", "", 455.00f, 210.00f, 160.00f, 23.00f);
            if (skillBackground != null)
            {
                skillBackground.SetFont("Main");
                skillBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillBackground.SetScale(1.00f, 1.00f);
                skillBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillButton = window.GetFirstGroup().AddControl("Skill", Control.ControlKind.Text2, "Start", "", 460.00f, 215.00f, 150.00f, 15.00f);
            if (skillButton != null)
            {
                skillButton.SetFont("Main");
                skillButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillButton.SetScale(1.00f, 1.00f);
                skillButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // The game-number row at y 260 is 50 units below the skill row. Its label and value
            // share a y position and have no background.
            gameNumLabel = window.GetFirstGroup().AddControl("GameNumText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game #", 344.43f, 260.00f, 105.00f, 23.00f);
            if (gameNumLabel != null)
            {
                gameNumLabel.SetFont("Main");
                gameNumLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumLabel.SetScale(1.00f, 1.00f);
                gameNumLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                gameNumLabel.SetTextKey("Game_GameNumText");
            }
            else { ok = false; }
            // Spans x 460 to 610 and is 23 high, matching the width of the difficulty and skill
            // controls above it.
            gameNumValue = window.GetFirstGroup().AddControl("GameNum", Control.ControlKind.Button, "Main", "1234567890", 460.00f, 260.00f, 150.00f, 23.00f);
            if (gameNumValue != null)
            {
                gameNumValue.SetFont("Main");
                gameNumValue.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumValue.SetScale(0.90f, 0.90f);
                gameNumValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            if (!ok) { Log2.Error("Could not add button(s) to window"); return false; }
            return true;
        }
        /// <summary>
        /// Same window setup as the other layouts, except that the window colour is set to black.
        /// It is tagged TabletLandscape and filled by AddTabletLandscapeButtons.
        /// </summary>
        public Window CreateTabletLandscapeWindow(WindowGroup group)
        {
            mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions { Placement = Window.WindowPlacement.Default, X = 0.00f, Y = 0.00f, Width = 640.00f, Height = 480.00f, DragMode = Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BorderTexture = "MWIN_TEXBUT_NONE", HideTexture = null, ExtraTexture = null, BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", Title = null, HideButtonText = null, HideButtonToken = null, ExtraButtonText = null, ExtraButtonToken = null, TitleKey = null };
            group.SetLayout(AppGame.Layout.TabletLandscape);
            mainWindow = group.AddWindow("MainWin", options);
            if (mainWindow == null) { Log2.Error("Could not add window"); return null; }
            // Black at full alpha; every other layout sets its window to white.
            mainWindow.SetColour(0.00f, 0.00f, 0.00f, 1.00f);
            mainWindow.SetScale(1.00f, 1.00f);
            mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            mainWindow.SetScrollRange(0.00f, 0.00f);
            if (!AddTabletLandscapeButtons(mainWindow)) { Log2.Error("Could not add buttons to window"); }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Builds 17 controls in the same order and roles as the phone landscape builder, but with
        /// different coordinates, no AutoFit and labels at full scale. Failures are collected in ok
        /// and reported once.
        /// </summary>
        public bool AddTabletLandscapeButtons(Window window)
        {
            mainBackground = null;
            rulesButton = null;
            scoresButton = null;
            statsButton = null;
            decksLabel = null;
            decksBackground = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            difficultyLabel = null;
            difficultyBackground = null;
            difficultyButton = null;
            skillLabel = null;
            skillBackground = null;
            skillButton = null;
            gameNumLabel = null;
            gameNumValue = null;
            if (window == null) { Log2.Error("No window"); return false; }
            bool ok = true;
            // Panel spanning x 313.55 to 620 and y 125 to 315.
            mainBackground = window.GetFirstGroup().AddControl("MainBg", Control.ControlKind.Text2, "Back1", "", 313.55f, 125.00f, 306.45f, 190.00f);
            if (mainBackground != null)
            {
                mainBackground.SetFont("Main");
                mainBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                mainBackground.SetScale(1.00f, 1.00f);
                mainBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // The buttons are 90 by 40 at x 322, 422 and 522, 100 apart, and the last ends at 612.
            // Stats again sits in the middle although it is added last.
            rulesButton = window.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 322.00f, 135.00f, 90.00f, 40.00f);
            if (rulesButton != null)
            {
                rulesButton.SetFont("Main");
                rulesButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                rulesButton.SetScale(1.00f, 1.00f);
                rulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                rulesButton.SetTextKey("InGame_Rules");
            }
            else { ok = false; }
            scoresButton = window.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 522.00f, 135.00f, 90.00f, 40.00f);
            if (scoresButton != null)
            {
                scoresButton.SetFont("Main");
                scoresButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                scoresButton.SetScale(1.00f, 1.00f);
                scoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                scoresButton.SetTextKey("Scores_GameText");
            }
            else { ok = false; }
            statsButton = window.GetFirstGroup().AddControl("Stats", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Stats", 422.00f, 135.00f, 90.00f, 40.00f);
            if (statsButton != null)
            {
                statsButton.SetFont("Main");
                statsButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                statsButton.SetScale(1.00f, 1.00f);
                statsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                statsButton.SetTextKey("Game_Stats");
            }
            else { ok = false; }
            // Labels span x 327 to 442 and are right-aligned before the backgrounds at 446. The
            // rows sit at y 185, 215 and 245, 30 apart.
            decksLabel = window.GetFirstGroup().AddControl("DecksText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Decks", 327.00f, 185.00f, 115.00f, 30.00f);
            if (decksLabel != null)
            {
                decksLabel.SetFont("Main");
                decksLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksLabel.SetScale(1.00f, 1.00f);
                decksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                decksLabel.SetTextKey("Game_DecksText");
            }
            else { ok = false; }
            // Spans x 446 to 514.34, surrounding deck controls at 451, 471 and 491. Those are 19
            // wide and 20 apart, so the last ends at 510.
            decksBackground = window.GetFirstGroup().AddControl("DecksBack", Control.ControlKind.Text2, "Black", "", 446.00f, 185.00f, 68.34f, 30.00f);
            if (decksBackground != null)
            {
                decksBackground.SetFont("Main");
                decksBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                decksBackground.SetScale(1.00f, 1.00f);
                decksBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck1Button = window.GetFirstGroup().AddControl("Deck1", Control.ControlKind.Text2, "Start", "", 451.00f, 190.00f, 19.00f, 20.00f);
            if (deck1Button != null)
            {
                deck1Button.SetFont("Main");
                deck1Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck1Button.SetScale(1.00f, 1.00f);
                deck1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck2Button = window.GetFirstGroup().AddControl("Deck2", Control.ControlKind.Text2, "Start", "", 471.00f, 190.00f, 19.00f, 20.00f);
            if (deck2Button != null)
            {
                deck2Button.SetFont("Main");
                deck2Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck2Button.SetScale(1.00f, 1.00f);
                deck2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            deck3Button = window.GetFirstGroup().AddControl("Deck3", Control.ControlKind.Text2, "Start", "", 491.00f, 190.00f, 19.00f, 20.00f);
            if (deck3Button != null)
            {
                deck3Button.SetFont("Main");
                deck3Button.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                deck3Button.SetScale(1.00f, 1.00f);
                deck3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyLabel = window.GetFirstGroup().AddControl("DifficultyText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Difficulty", 327.00f, 215.00f, 115.00f, 30.00f);
            if (difficultyLabel != null)
            {
                difficultyLabel.SetFont("Main");
                difficultyLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyLabel.SetScale(1.00f, 1.00f);
                difficultyLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                difficultyLabel.SetTextKey("Game_DifficultyText");
            }
            else { ok = false; }
            // Spans x 446 to 585, with the control inside running from 451 to 583.
            difficultyBackground = window.GetFirstGroup().AddControl("DifficultyBack", Control.ControlKind.Text2, "Black", "", 446.00f, 215.00f, 139.00f, 30.00f);
            if (difficultyBackground != null)
            {
                difficultyBackground.SetFont("Main");
                difficultyBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyBackground.SetScale(1.00f, 1.00f);
                difficultyBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            difficultyButton = window.GetFirstGroup().AddControl("Difficulty", Control.ControlKind.Text2, "Start", "", 451.00f, 220.00f, 132.00f, 20.00f);
            if (difficultyButton != null)
            {
                difficultyButton.SetFont("Main");
                difficultyButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                difficultyButton.SetScale(1.00f, 1.00f);
                difficultyButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillLabel = window.GetFirstGroup().AddControl("SkillText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Skill", 327.00f, 245.00f, 115.00f, 30.00f);
            if (skillLabel != null)
            {
                skillLabel.SetFont("Main");
                skillLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillLabel.SetScale(1.00f, 1.00f);
                skillLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                skillLabel.SetTextKey("Game_SkillText");
            }
            else { ok = false; }
            skillBackground = window.GetFirstGroup().AddControl("SkillBack", Control.ControlKind.Text2, "Black", "", 446.00f, 245.00f, 139.00f, 30.00f);
            if (skillBackground != null)
            {
                skillBackground.SetFont("Main");
                skillBackground.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillBackground.SetScale(1.00f, 1.00f);
                skillBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            skillButton = window.GetFirstGroup().AddControl("Skill", Control.ControlKind.Text2, "Start", "", 451.00f, 250.00f, 132.00f, 20.00f);
            if (skillButton != null)
            {
                skillButton.SetFont("Main");
                skillButton.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                skillButton.SetScale(1.00f, 1.00f);
                skillButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            // Placed at y 277, 32 units below the skill row at 245 and two units after that row's
            // 30-high controls end at 275.
            gameNumLabel = window.GetFirstGroup().AddControl("GameNumText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game #", 327.00f, 277.00f, 115.00f, 30.00f);
            if (gameNumLabel != null)
            {
                gameNumLabel.SetFont("Main");
                gameNumLabel.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumLabel.SetScale(1.00f, 1.00f);
                gameNumLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                gameNumLabel.SetTextKey("Game_GameNumText");
            }
            else { ok = false; }
            // Spans x 451 to 583, the same width as the difficulty and skill controls, and has no
            // background.
            gameNumValue = window.GetFirstGroup().AddControl("GameNum", Control.ControlKind.Button, "Main", "1234567890", 451.00f, 277.00f, 132.00f, 30.00f);
            if (gameNumValue != null)
            {
                gameNumValue.SetFont("Main");
                gameNumValue.SetTextColour(1.00f, 1.00f, 1.00f, 0.70f);
                gameNumValue.SetScale(0.90f, 0.90f);
                gameNumValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else { ok = false; }
            if (!ok) { Log2.Error("Could not add button(s) to window"); return false; }
            return true;
        }

        /// <summary>
        /// Resets gameGroup, mainWindow and all 25 control fields to null, but leaves device alone;
        /// the constructors set device to null separately before calling this. Unlike the
        /// per-layout builders, it clears the fields of every layout, so controls left over from
        /// earlier builds are dropped.
        /// </summary>
        public override void Initialize()
        {
            gameGroup = null;
            mainWindow = null;
            tempBackground = null;
            background = null;
            renderBackground = null;
            decksBackground = null;
            deck1Button = null;
            deck2Button = null;
            deck3Button = null;
            decksLabel = null;
            difficultyBackground = null;
            difficultyButton = null;
            difficultyLabel = null;
            skillBackground = null;
            skillButton = null;
            skillLabel = null;
            bottomBackground = null;
            gameNumLabel = null;
            gameNumValue = null;
            autoplayLabel = null;
            autoplayButton = null;
            autoplayInfoButton = null;
            mainBackground = null;
            scoresButton = null;
            statsButton = null;
            rulesButton = null;
            gameNumBackground = null;
        }
    }
}
