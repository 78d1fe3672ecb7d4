/*
 * Builds the on-screen layout designer for a ScreenHost. The constructors clear every UI field
 * through Initialize and, when given a host, bind to it and cache the screen's host in Layouts.
 * Bind leads to CreateDesigner, which adds a "Designer" window group. That calls CreateMainWindow,
 * which adds one 640x480 borderless window and fills it through BuildControls with controls at
 * fixed positions in 640x480 virtual units. The public control fields are the shared state: they
 * are reset before each build and set one by one as each control is added. The event overrides
 * have empty bodies and Dispatch returns false.
 */
namespace App.Friends {
    using App;
    using Core;
    using DeckGenerator;
  using System;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Screen element that owns the designer's window group and main window. It exposes each
    /// created control as a public field so that other code can reach the controls after
    /// BuildControls has run. A field stays null when its control could not be added.
    /// </summary>
    public class LayoutDesignerWindow : ScreenElement {
        /// <summary>
        /// Taken from Screen.Host in the constructors and in SetController. It stays null while no
        /// host with a screen has been bound. Initialize does not clear it.
        /// </summary>
        public AppGame Layouts = null;

        /// <summary>
        /// Group created by CreateDesigner. It is set to null at the start of every CreateDesigner
        /// call and assigned only on the success path, so null means creation has not run or has
        /// failed.
        /// </summary>
        public WindowGroup Designer = null;
        /// <summary>
        /// Window returned by CreateMainWindow. It is null until that method runs and stays null if
        /// AddWindow fails.
        /// </summary>
        public Window MainWindow = null;
        /// <summary>
        /// Large Text2 backdrop control. Like the fields below, it is assigned in BuildControls and
        /// may stay null.
        /// </summary>
        public Control RenderBg = null;
        public Control NextGameButton = null;
        public Control DoneButton = null;
        public Control LayoutButton = null;
        public Control CurGameButton = null;
        public Control ShowSpacesButton = null;
        public Control PrevGameButton = null;
        public Control SelectedLabel = null;
        public Control SelPosButton = null;
        public Control SelMaxCardsButton = null;
        public Control PosRightButton = null;
        public Control PosLeftButton = null;
        public Control PosUpButton = null;
        public Control PosDownButton = null;
        /// <summary>
        /// The four Slider fields (CardScale, XVar, YVar, Ratio) are created with AddSlider rather
        /// than AddControl, which is why their type differs from the other fields.
        /// </summary>
        public Slider CardScaleLabel = null;
        public Slider XVarLabel = null;
        public Control XNextButton = null;
        public Control XPrevButton = null;
        public Slider YVarLabel = null;
        public Control YNextButton = null;
        public Control YPrevButton = null;
        public Control XMinusButton = null;
        public Control XPlusButton = null;
        public Control YMinusButton = null;
        public Control YPlusButton = null;
        public Control XMinus2Button = null;
        public Control XPlus2Button = null;
        public Control YMinus2Button = null;
        public Control YPlus2Button = null;
        public Control XMinus3Button = null;
        public Control XPlus3Button = null;
        public Control YMinus3Button = null;
        public Control YPlus3Button = null;
        public Control ScaleMinusButton = null;
        public Control ScalePlusButton = null;
        public Control ScaleMinus2Button = null;
        public Control ScalePlus2Button = null;
        public Control ScaleMinus3Button = null;
        public Control ScalePlus3Button = null;
        public Control AddCardScaleButton = null;
        public Control CopyDesktopButton = null;
        public Slider RatioLabel = null;
        public Control RatioOneButton = null;

        /// <summary>
        /// The manager is passed to the base constructor together with the host. Initialize runs
        /// first so that SetController writes into cleared fields.
        /// </summary>
        public LayoutDesignerWindow(MessageWindowManager mwinp, ScreenHost parDesk) : base(mwinp, parDesk) {
            Initialize();  // Set all pointers to null
            // Binding is skipped for a null host. The Screen check below then keeps the unbound
            // path from reading Host off a null Screen; when a host was given, it reassigns the
            // same value SetController already stored.
            if(parDesk != null)
                SetController(parDesk);
            if(Screen != null)
                Layouts = Screen.Host;
        }

        /// <summary>
        /// Same sequence as the other constructor, but without a message window manager. The
        /// manager is supplied later through Bind.
        /// </summary>
        public LayoutDesignerWindow(ScreenHost parDesk) : base(parDesk) {
            Initialize();  // Set all pointers to null
            if(parDesk != null)
                SetController(parDesk);
            if(Screen != null)
                Layouts = Screen.Host;
        }

        /// <summary>
        /// Order matters here: the base controller is set first, then Screen is fetched from the
        /// host, then Layouts is read from that screen. Layouts therefore reflects the screen of
        /// whichever host was bound last.
        /// </summary>
        public void SetController(ScreenHost parDesk) {
            // The assertion checks both the host and its screen, because the two lines after the
            // base call dereference each of them.
            Log2.Assert((parDesk != null) && (parDesk.GetScreen() != null), "");
            base.SetController(parDesk);
            Screen = parDesk.GetScreen();

            Layouts = Screen.Host;
        }

        /// <summary>
        /// Binds this element to the host and then asks the host to enter the given screen id with
        /// this element. The result is the host's TryEnter result.
        /// </summary>
        public bool BindHostAndRun(ScreenHost parDesk, ScreenId act) {
            Log2.Assert(parDesk != null, "");
            SetController(parDesk);
            return parDesk.TryEnter(act, this);
        }

        /// <summary>
        /// Accepts any data object and does nothing with it.
        /// </summary>
        public override void ApplyData(object act) {
        }

        /// <summary>
        /// Has an empty body, so nothing is refreshed per update from this class.
        /// </summary>
        public override void Update() {
        }

        /// <summary>
        /// Ignores every ScreenView passed in.
        /// </summary>
        public override void HandleEvent(ScreenView comp) {
        }

        /// <summary>
        /// Returns false for every control and event, so no designer control event is reported as
        /// handled by this method.
        /// </summary>
        public override bool Dispatch(Control ctrl, Control.ControlEvent evt) {
            return false;
        }

        /// <summary>
        /// A null manager is logged and yields false. Otherwise the designer is built on the
        /// manager's desktop. The result is true whenever the group was created, even if the window
        /// or its controls failed, because CreateDesigner does not check CreateMainWindow's result.
        /// </summary>
        public override bool Bind(MessageWindowManager mwinp) {
            if(mwinp == null) {
                Log2.Error("No mwinp");
                return false;
            }

            return CreateDesigner(mwinp, mwinp.GetDesktop()) != null;
        }

        /// <summary>
        /// Creates the "Designer" group under parBlade, or under the manager's desktop when
        /// parBlade is null. It then adds the main window and returns the group. It returns null
        /// when the manager, the fallback desktop or the new group is missing.
        /// </summary>
        public WindowGroup CreateDesigner(MessageWindowManager mwinp, CollectionManager parBlade) {
            // Cleared before any check so that every early return leaves Designer null rather than
            // pointing at an older group.
            Designer = null;
            if(mwinp == null) {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager par;
            // A caller-supplied parent wins. The default desktop is fetched only when none was
            // given, and a missing desktop ends the call.
            if(parBlade != null)
                par = parBlade;
            else {
                par = mwinp.GetDesktop();
                if(par == null) {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // The group is added under the name "Designer". A null result is logged below and
            // nothing else is created.
            WindowGroup cb = par.AddCollection("Designer");
            if(cb != null) {
                Boolean done = false;

                // The group first takes the manager's current layout. CreateMainWindow later sets
                // it to Desktop, so after a full build the group's layout is Desktop whatever the
                // manager reported.
                cb.SetLayout(mwinp.GetLayout());

                // With the Desktop layout, the first block creates the window and sets done, which
                // skips the second block. With any other layout only the second block runs. Either
                // way, exactly one CreateMainWindow call happens per CreateDesigner call.
                if(mwinp.GetLayout() == AppGame.Layout.Desktop) {
                    CreateMainWindow(cb);
                    done = true;
                }

                if(! done) {
                    CreateMainWindow(cb);
                    done = true;
                }

            } else {
                Log2.Error("Could not create collection 'Designer'");
                return null;
            }

            // Assigned only here, after the group was created, even when the main window inside it
            // could not be added.
            Designer = cb;
            return cb;
        }

        // Add the window

        public Boolean ApplyLayout(AppGame.Layout layout, Window win) {
            // ApplyLayout builds the controls onto an existing window. A null window is reported
            // through Log2.ReportDoesNotExist and yields false.
            if(win == null) {
                Log2.ReportDoesNotExist(null);
                return false;
            }

            Boolean done = false;


            // Desktop and every other layout each reach exactly one BuildControls call. Done is
            // set to true without looking at BuildControls' result, so any non-null window returns
            // true even if some controls failed.
            if(layout == AppGame.Layout.Desktop) {
                BuildControls(win);
                done = true;
            }

            if(! done) {
                BuildControls(win);
                done = true;
            }

            return done;
        }

        /// <summary>
        /// Adds the main window to the group with fixed options, styles it, builds its controls and
        /// registers this element as its popup menu. It returns null only when AddWindow fails. A
        /// failed control build is logged, and the window is still returned.
        /// </summary>
        public Window CreateMainWindow(WindowGroup cb) {
            // Reset first so that a failed AddWindow leaves MainWindow null instead of holding a
            // previous window.
            MainWindow = null;

            Window.WindowOptions bwp = new Window.WindowOptions();
            bwp.Placement = Window.WindowPlacement.Default;
            // The window sits at the origin and is 640 by 480. That is the same virtual space
            // BuildControls places controls in, so control coordinates map directly onto this
            // window.
            bwp.X = 0;
            bwp.Y = 0;
            bwp.Width = 640;
            bwp.Height = 480;
            // No dragging, no title bar and no hide or extra button, so the title, texture, text
            // and token options below are set to null.
            bwp.DragMode = Window.DragMode.None;
            bwp.HasTitleBar = false;
            bwp.HasHideButton = false;
            bwp.HasExtraButton = false;
            // The background and border use the texture key MWIN_TEXBUT_NONE, and text uses
            // MWIN_FONT_DEFAULT. The controls later switch to the "Main" font individually.
            bwp.BackgroundTexture = "MWIN_TEXBUT_NONE";
            bwp.Title = null;
            bwp.TitleKey = null;
            bwp.BorderTexture = "MWIN_TEXBUT_NONE";
            bwp.Font = "MWIN_FONT_DEFAULT";
            bwp.HideTexture = null;
            bwp.ExtraTexture = null;
            bwp.HideButtonText = null;
            bwp.ExtraButtonText = null;
            bwp.ExtraButtonToken = null;
            bwp.HideButtonToken = null;

            // Sets the group's layout to Desktop before the window is added, replacing the layout
            // CreateDesigner copied from the manager.
            cb.SetLayout(AppGame.Layout.Desktop);
            MainWindow = cb.AddWindow("MainWin", bwp);
            // On failure the method returns before building controls or setting a popup menu, and
            // MainWindow stays null.
            if(MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }

            // Window colour 0,0,0,1 differs from the 1,1,1,0.7 applied to each control. The scale
            // is set to 1,1 and the alignment to left.
            MainWindow.SetColour(0, 0, 0, 1);
            MainWindow.SetScale(1, 1);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

            MainWindow.SetScrollRange(0, 0);

            // Add buttons

            if(! BuildControls(MainWindow)) {
                Log2.Error("Could not add buttons to window");
            }
            // Runs whether or not BuildControls succeeded, so the window is wired to this element
            // even when some controls are missing.
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // win = The main window being added
        // All button sizes not in pixels are in 640x480 virtuals

        public Boolean BuildControls(Window win) {
            // Every control field is cleared before anything is added. A control that fails to add
            // is then null, rather than still referring to the control from an earlier build. This
            // also holds when the window is null.
            RenderBg = null;
            NextGameButton = null;
            DoneButton = null;
            LayoutButton = null;
            CurGameButton = null;
            ShowSpacesButton = null;
            PrevGameButton = null;
            SelectedLabel = null;
            SelPosButton = null;
            SelMaxCardsButton = null;
            PosRightButton = null;
            PosLeftButton = null;
            PosUpButton = null;
            PosDownButton = null;
            CardScaleLabel = null;
            XVarLabel = null;
            XNextButton = null;
            XPrevButton = null;
            YVarLabel = null;
            YNextButton = null;
            YPrevButton = null;
            XMinusButton = null;
            XPlusButton = null;
            YMinusButton = null;
            YPlusButton = null;
            XMinus2Button = null;
            XPlus2Button = null;
            YMinus2Button = null;
            YPlus2Button = null;
            XMinus3Button = null;
            XPlus3Button = null;
            YMinus3Button = null;
            YPlus3Button = null;
            ScaleMinusButton = null;
            ScalePlusButton = null;
            ScaleMinus2Button = null;
            ScalePlus2Button = null;
            ScaleMinus3Button = null;
            ScalePlus3Button = null;
            AddCardScaleButton = null;
            CopyDesktopButton = null;
            RatioLabel = null;
            RatioOneButton = null;

            // Checked after the reset, so a null window leaves all control fields null and returns
            // false.
            if(win == null) {
                Log2.Error("No window");
                return false;
            }

            // Background

            Boolean done = true;
            // Every control below follows one pattern. It is added to the window's first group,
            // and when the result is non-null the code sets font "Main", colour 1,1,1,0.7, scale
            // and alignment. A null result clears done, but building carries on, so one failure
            // does not stop the rest. This Text2 backdrop, with texture "Back1" and empty text, is
            // 435 square at 195,10 and reaches x 630 and y 445, just above the bottom row that
            // starts at y 450.
            RenderBg = win.GetFirstGroup().AddControl("RenderBg", Control.ControlKind.Text2, "Back1", "", 195, 10, 435, 435);
            if(RenderBg != null) {
                RenderBg.SetFont("Main");
                RenderBg.SetColour(1f, 1f, 1f, 0.7f);
                RenderBg.SetScale(0.75f, 0.9f);
                RenderBg.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Buttons

            NextGameButton = win.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 165, 25, 25, 20);
            if(NextGameButton != null) {
                NextGameButton.SetVisible(true);
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1f, 1f, 1f, 0.7f);
                NextGameButton.SetScale(0.75f, 0.9f);
                NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Bottom row at y 450, height 25: Layout input 5 to 315, Ratio slider 350 to 435,
            // RatioOne 440 to 460, ShowSpaces 490 to 565 and Done 580 to 635. All of them fit
            // inside the 640 width.
            DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 580, 450, 55, 25);
            if(DoneButton != null) {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1f, 1f, 1f, 0.7f);
                DoneButton.SetScale(0.75f, 0.9f);
                DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // The Layout control is an Input2 kind with empty starting text, unlike the button
            // kinds around it.
            LayoutButton = win.GetFirstGroup().AddControl("Layout", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 5, 450, 310, 25);
            if(LayoutButton != null) {
                LayoutButton.SetFont("Main");
                LayoutButton.SetColour(1f, 1f, 1f, 0.7f);
                LayoutButton.SetScale(0.75f, 0.9f);
                LayoutButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Dropdown whose starting text is "Row 1". SelPos and SelMaxCards start with the same
            // text.
            CurGameButton = win.GetFirstGroup().AddControl("CurGame", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 5, 25, 125, 20);
            if(CurGameButton != null) {
                CurGameButton.SetVisible(true);
                CurGameButton.SetFont("Main");
                CurGameButton.SetColour(1f, 1f, 1f, 0.7f);
                CurGameButton.SetScale(0.75f, 0.9f);
                CurGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Starts with the text "Spaces: Off". No code in this class changes that text.
            ShowSpacesButton = win.GetFirstGroup().AddControl("ShowSpaces", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Spaces: Off", 490, 450, 75, 25);
            if(ShowSpacesButton != null) {
                ShowSpacesButton.SetFont("Main");
                ShowSpacesButton.SetColour(1f, 1f, 1f, 0.7f);
                ShowSpacesButton.SetScale(0.75f, 0.9f);
                ShowSpacesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            PrevGameButton = win.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 135, 25, 25, 20);
            if(PrevGameButton != null) {
                PrevGameButton.SetVisible(true);
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1f, 1f, 1f, 0.7f);
                PrevGameButton.SetScale(0.75f, 0.9f);
                PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Stored in SelectedLabel but added as a Button kind with texture "Back2" under the
            // control name "ShowSpaces2". Any lookup by name must use that string, not
            // "ShowSpaces", which belongs to the bottom-row button. Its text is left-aligned,
            // starting as "Selected: Nothing".
            SelectedLabel = win.GetFirstGroup().AddControl("ShowSpaces2", Control.ControlKind.Button, "Back2", "Selected: Nothing", 5, 320, 185, 25);
            if(SelectedLabel != null) {
                SelectedLabel.SetFont("Main");
                SelectedLabel.SetColour(1f, 1f, 1f, 0.7f);
                SelectedLabel.SetScale(0.75f, 0.9f);
                SelectedLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            // SelPos and SelMaxCards are stacked dropdowns at y 350 and y 380, both 125 wide from
            // x 5, with left-aligned text.
            SelPosButton = win.GetFirstGroup().AddControl("SelPos", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 5, 350, 125, 25);
            if(SelPosButton != null) {
                SelPosButton.SetFont("Main");
                SelPosButton.SetColour(1f, 1f, 1f, 0.7f);
                SelPosButton.SetScale(0.75f, 0.9f);
                SelPosButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            SelMaxCardsButton = win.GetFirstGroup().AddControl("SelMaxCards", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 5, 380, 125, 25);
            if(SelMaxCardsButton != null) {
                SelMaxCardsButton.SetFont("Main");
                SelMaxCardsButton.SetColour(1f, 1f, 1f, 0.7f);
                SelMaxCardsButton.SetScale(0.75f, 0.9f);
                SelMaxCardsButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            // The four position arrows, each 25 square, form a cross. Left spans x 135 to 160 and
            // Right spans 165 to 190 at y 375. Up at y 350 and Down at y 400 both span 150 to 175,
            // which centres them over the 160 to 165 gap between Left and Right.
            PosRightButton = win.GetFirstGroup().AddControl("PosRight", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 165, 375, 25, 25);
            if(PosRightButton != null) {
                PosRightButton.SetFont("Main");
                PosRightButton.SetColour(1f, 1f, 1f, 0.7f);
                PosRightButton.SetScale(0.75f, 0.9f);
                PosRightButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            PosLeftButton = win.GetFirstGroup().AddControl("PosLeft", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 135, 375, 25, 25);
            if(PosLeftButton != null) {
                PosLeftButton.SetFont("Main");
                PosLeftButton.SetColour(1f, 1f, 1f, 0.7f);
                PosLeftButton.SetScale(0.75f, 0.9f);
                PosLeftButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            PosUpButton = win.GetFirstGroup().AddControl("PosUp", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "^", 150, 350, 25, 25);
            if(PosUpButton != null) {
                PosUpButton.SetFont("Main");
                PosUpButton.SetColour(1f, 1f, 1f, 0.7f);
                PosUpButton.SetScale(0.75f, 0.9f);
                PosUpButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // The Down arrow uses the text "v". Its bottom edge at y 425 stays above the bottom
            // row.
            PosDownButton = win.GetFirstGroup().AddControl("PosDown", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "v", 150, 400, 25, 25);
            if(PosDownButton != null) {
                PosDownButton.SetFont("Main");
                PosDownButton.SetColour(1f, 1f, 1f, 0.7f);
                PosDownButton.SetScale(0.75f, 0.9f);
                PosDownButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Card scale row: the slider spans x 5 to 130 at y 140. Its six +/- buttons fill y 140
            // to 165 to the right of it, with AddCardScale just above at y 125.
            CardScaleLabel = win.GetFirstGroup().AddSlider("CardScale", "MWIN_TEXBUT_DEFAULT", "Card Scale:", 5, 140, 125, 25);
            if(CardScaleLabel != null) {
                CardScaleLabel.SetFont("Main");
                CardScaleLabel.SetColour(1f, 1f, 1f, 0.7f);
                CardScaleLabel.SetScale(0.75f, 0.9f);
                CardScaleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            // The X row puts XPrev "<" at x 5 and XNext ">" at x 25, each 15 wide, to the left of
            // an 85-wide slider from x 45. The Y row repeats this at y 200.
            XVarLabel = win.GetFirstGroup().AddSlider("XVar", "MWIN_TEXBUT_DEFAULT", "X:", 45, 170, 85, 25);
            if(XVarLabel != null) {
                XVarLabel.SetFont("Main");
                XVarLabel.SetColour(1f, 1f, 1f, 0.7f);
                XVarLabel.SetScale(0.75f, 0.9f);
                XVarLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            XNextButton = win.GetFirstGroup().AddControl("XNext", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 25, 170, 15, 25);
            if(XNextButton != null) {
                XNextButton.SetFont("Main");
                XNextButton.SetColour(1f, 1f, 1f, 0.7f);
                XNextButton.SetScale(0.75f, 0.9f);
                XNextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            XPrevButton = win.GetFirstGroup().AddControl("XPrev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 5, 170, 15, 25);
            if(XPrevButton != null) {
                XPrevButton.SetFont("Main");
                XPrevButton.SetColour(1f, 1f, 1f, 0.7f);
                XPrevButton.SetScale(0.75f, 0.9f);
                XPrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YVarLabel = win.GetFirstGroup().AddSlider("YVar", "MWIN_TEXBUT_DEFAULT", "Y:", 45, 200, 85, 25);
            if(YVarLabel != null) {
                YVarLabel.SetFont("Main");
                YVarLabel.SetColour(1f, 1f, 1f, 0.7f);
                YVarLabel.SetScale(0.75f, 0.9f);
                YVarLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            YNextButton = win.GetFirstGroup().AddControl("YNext", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 25, 200, 15, 25);
            if(YNextButton != null) {
                YNextButton.SetFont("Main");
                YNextButton.SetColour(1f, 1f, 1f, 0.7f);
                YNextButton.SetScale(0.75f, 0.9f);
                YNextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YPrevButton = win.GetFirstGroup().AddControl("YPrev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 5, 200, 15, 25);
            if(YPrevButton != null) {
                YPrevButton.SetFont("Main");
                YPrevButton.SetColour(1f, 1f, 1f, 0.7f);
                YPrevButton.SetScale(0.75f, 0.9f);
                YPrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // The X step buttons sit in three columns, each 15 by 10. The unsuffixed pair is at x
            // 175, the "2" pair at x 155 and the "3" pair at x 135. "+" is on top at y 170 and "-"
            // below at y 185, so each pair stacks into the 25-high X row.
            XMinusButton = win.GetFirstGroup().AddControl("XMinus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 175, 185, 15, 10);
            if(XMinusButton != null) {
                XMinusButton.SetFont("Main");
                XMinusButton.SetColour(1f, 1f, 1f, 0.7f);
                XMinusButton.SetScale(0.75f, 0.9f);
                XMinusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            XPlusButton = win.GetFirstGroup().AddControl("XPlus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 175, 170, 15, 10);
            if(XPlusButton != null) {
                XPlusButton.SetFont("Main");
                XPlusButton.SetColour(1f, 1f, 1f, 0.7f);
                XPlusButton.SetScale(0.75f, 0.9f);
                XPlusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // The Y buttons reuse the same three columns one row lower, with "+" at y 200 and "-"
            // at y 215, so they line up with the YVar slider.
            YMinusButton = win.GetFirstGroup().AddControl("YMinus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 175, 215, 15, 10);
            if(YMinusButton != null) {
                YMinusButton.SetFont("Main");
                YMinusButton.SetColour(1f, 1f, 1f, 0.7f);
                YMinusButton.SetScale(0.75f, 0.9f);
                YMinusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YPlusButton = win.GetFirstGroup().AddControl("YPlus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 175, 200, 15, 10);
            if(YPlusButton != null) {
                YPlusButton.SetFont("Main");
                YPlusButton.SetColour(1f, 1f, 1f, 0.7f);
                YPlusButton.SetScale(0.75f, 0.9f);
                YPlusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Suffix "2" marks the middle column at x 155 for X, Y and Scale alike.
            XMinus2Button = win.GetFirstGroup().AddControl("XMinus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 155, 185, 15, 10);
            if(XMinus2Button != null) {
                XMinus2Button.SetFont("Main");
                XMinus2Button.SetColour(1f, 1f, 1f, 0.7f);
                XMinus2Button.SetScale(0.75f, 0.9f);
                XMinus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            XPlus2Button = win.GetFirstGroup().AddControl("XPlus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 155, 170, 15, 10);
            if(XPlus2Button != null) {
                XPlus2Button.SetFont("Main");
                XPlus2Button.SetColour(1f, 1f, 1f, 0.7f);
                XPlus2Button.SetScale(0.75f, 0.9f);
                XPlus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YMinus2Button = win.GetFirstGroup().AddControl("YMinus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 155, 215, 15, 10);
            if(YMinus2Button != null) {
                YMinus2Button.SetFont("Main");
                YMinus2Button.SetColour(1f, 1f, 1f, 0.7f);
                YMinus2Button.SetScale(0.75f, 0.9f);
                YMinus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YPlus2Button = win.GetFirstGroup().AddControl("YPlus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 155, 200, 15, 10);
            if(YPlus2Button != null) {
                YPlus2Button.SetFont("Main");
                YPlus2Button.SetColour(1f, 1f, 1f, 0.7f);
                YPlus2Button.SetScale(0.75f, 0.9f);
                YPlus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Suffix "3" marks the leftmost column at x 135, right beside the sliders that end at
            // x 130.
            XMinus3Button = win.GetFirstGroup().AddControl("XMinus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 135, 185, 15, 10);
            if(XMinus3Button != null) {
                XMinus3Button.SetFont("Main");
                XMinus3Button.SetColour(1f, 1f, 1f, 0.7f);
                XMinus3Button.SetScale(0.75f, 0.9f);
                XMinus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            XPlus3Button = win.GetFirstGroup().AddControl("XPlus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 135, 170, 15, 10);
            if(XPlus3Button != null) {
                XPlus3Button.SetFont("Main");
                XPlus3Button.SetColour(1f, 1f, 1f, 0.7f);
                XPlus3Button.SetScale(0.75f, 0.9f);
                XPlus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YMinus3Button = win.GetFirstGroup().AddControl("YMinus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 135, 215, 15, 10);
            if(YMinus3Button != null) {
                YMinus3Button.SetFont("Main");
                YMinus3Button.SetColour(1f, 1f, 1f, 0.7f);
                YMinus3Button.SetScale(0.75f, 0.9f);
                YMinus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            YPlus3Button = win.GetFirstGroup().AddControl("YPlus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 135, 200, 15, 10);
            if(YPlus3Button != null) {
                YPlus3Button.SetFont("Main");
                YPlus3Button.SetColour(1f, 1f, 1f, 0.7f);
                YPlus3Button.SetScale(0.75f, 0.9f);
                YPlus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // The scale buttons repeat the three-column layout at y 140 for "+" and y 155 for "-",
            // matching the CardScale slider's row.
            ScaleMinusButton = win.GetFirstGroup().AddControl("ScaleMinus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 175, 155, 15, 10);
            if(ScaleMinusButton != null) {
                ScaleMinusButton.SetFont("Main");
                ScaleMinusButton.SetColour(1f, 1f, 1f, 0.7f);
                ScaleMinusButton.SetScale(0.75f, 0.9f);
                ScaleMinusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            ScalePlusButton = win.GetFirstGroup().AddControl("ScalePlus", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 175, 140, 15, 10);
            if(ScalePlusButton != null) {
                ScalePlusButton.SetFont("Main");
                ScalePlusButton.SetColour(1f, 1f, 1f, 0.7f);
                ScalePlusButton.SetScale(0.75f, 0.9f);
                ScalePlusButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            ScaleMinus2Button = win.GetFirstGroup().AddControl("ScaleMinus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 155, 155, 15, 10);
            if(ScaleMinus2Button != null) {
                ScaleMinus2Button.SetFont("Main");
                ScaleMinus2Button.SetColour(1f, 1f, 1f, 0.7f);
                ScaleMinus2Button.SetScale(0.75f, 0.9f);
                ScaleMinus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            ScalePlus2Button = win.GetFirstGroup().AddControl("ScalePlus2", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 155, 140, 15, 10);
            if(ScalePlus2Button != null) {
                ScalePlus2Button.SetFont("Main");
                ScalePlus2Button.SetColour(1f, 1f, 1f, 0.7f);
                ScalePlus2Button.SetScale(0.75f, 0.9f);
                ScalePlus2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            ScaleMinus3Button = win.GetFirstGroup().AddControl("ScaleMinus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 135, 155, 15, 10);
            if(ScaleMinus3Button != null) {
                ScaleMinus3Button.SetFont("Main");
                ScaleMinus3Button.SetColour(1f, 1f, 1f, 0.7f);
                ScaleMinus3Button.SetScale(0.75f, 0.9f);
                ScaleMinus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            ScalePlus3Button = win.GetFirstGroup().AddControl("ScalePlus3", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 135, 140, 15, 10);
            if(ScalePlus3Button != null) {
                ScalePlus3Button.SetFont("Main");
                ScalePlus3Button.SetColour(1f, 1f, 1f, 0.7f);
                ScalePlus3Button.SetScale(0.75f, 0.9f);
                ScalePlus3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // "Add" spans x 135 to 165 at y 125, directly above the scale columns. It and
            // CopyDesktop use text scale 0.7,0.6 instead of 0.75,0.9, which suits their 10-unit
            // height.
            AddCardScaleButton = win.GetFirstGroup().AddControl("AddCardScale", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Add", 135, 125, 30, 10);
            if(AddCardScaleButton != null) {
                AddCardScaleButton.SetFont("Main");
                AddCardScaleButton.SetColour(1f, 1f, 1f, 0.7f);
                AddCardScaleButton.SetScale(0.7f, 0.6f);
                AddCardScaleButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // "Copy Desktop" is 45 by 10 at 65,230, just below the Y row, which ends at y 225.
            CopyDesktopButton = win.GetFirstGroup().AddControl("CopyDesktop", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Desktop", 65, 230, 45, 10);
            if(CopyDesktopButton != null) {
                CopyDesktopButton.SetFont("Main");
                CopyDesktopButton.SetColour(1f, 1f, 1f, 0.7f);
                CopyDesktopButton.SetScale(0.7f, 0.6f);
                CopyDesktopButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // Ratio slider with left-aligned "Ratio:" text at x 350 in the bottom row, followed by
            // the "1:1" button at x 440.
            RatioLabel = win.GetFirstGroup().AddSlider("Ratio", "MWIN_TEXBUT_DEFAULT", "Ratio:", 350, 450, 85, 25);
            if(RatioLabel != null) {
                RatioLabel.SetFont("Main");
                RatioLabel.SetColour(1f, 1f, 1f, 0.7f);
                RatioLabel.SetScale(0.75f, 0.9f);
                RatioLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else {
                done = false;
            }

            RatioOneButton = win.GetFirstGroup().AddControl("RatioOne", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "1:1", 440, 450, 20, 25);
            if(RatioOneButton != null) {
                RatioOneButton.SetFont("Main");
                RatioOneButton.SetColour(1f, 1f, 1f, 0.7f);
                RatioOneButton.SetScale(0.75f, 0.9f);
                RatioOneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else {
                done = false;
            }

            // One error is logged however many controls failed. The method returns false, but
            // controls that were added stay assigned to their fields.
            if(! done) {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears Designer, MainWindow and every control field, but leaves Layouts untouched. Both
        /// constructors call it before SetController, so the Layouts value set during binding is
        /// not lost. BuildControls repeats only the control part of this reset.
        /// </summary>
        override public void Initialize() {
        Designer = null;
      MainWindow = null;
      RenderBg = null;
      NextGameButton = null;
      DoneButton = null;
      LayoutButton = null;
      CurGameButton = null;
      ShowSpacesButton = null;
      PrevGameButton = null;
      SelectedLabel = null;
      SelPosButton = null;
      SelMaxCardsButton = null;
      PosRightButton = null;
      PosLeftButton = null;
      PosUpButton = null;
      PosDownButton = null;
      CardScaleLabel = null;
      XVarLabel = null;
      XNextButton = null;
      XPrevButton = null;
      YVarLabel = null;
      YNextButton = null;
      YPrevButton = null;
      XMinusButton = null;
      XPlusButton = null;
      YMinusButton = null;
      YPlusButton = null;
      XMinus2Button = null;
      XPlus2Button = null;
      YMinus2Button = null;
      YPlus2Button = null;
      XMinus3Button = null;
      XPlus3Button = null;
      YMinus3Button = null;
      YPlus3Button = null;
      ScaleMinusButton = null;
      ScalePlusButton = null;
      ScaleMinus2Button = null;
      ScalePlus2Button = null;
      ScaleMinus3Button = null;
      ScalePlus3Button = null;
      AddCardScaleButton = null;
      CopyDesktopButton = null;
      RatioLabel = null;
      RatioOneButton = null;
    }

   
    }
}
