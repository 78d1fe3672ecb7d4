/*
 * Builds the downloadable-content screen: a window group named "Dlc" that holds one main window.
 * The window's title label, details box, purchase and enter-code buttons, and previous/next
 * buttons for add-ons and for pictures are placed by hand for one of five layouts. The
 * constructors or SetController attach the screen to a ScreenHost and take Context from its
 * screen; Bind(ScreenHost, id) then enters the host, and Bind(MessageWindowManager) builds the
 * windows on the manager's desktop. CreateCollection reads the manager's layout and calls the
 * matching Create…Window, which sets the group's layout, adds the window and calls the matching
 * Add…Controls; ApplyLayout reruns only the control step on an existing window. Every builder
 * first clears the shared window and control fields and then refills them, so the fields reflect
 * only the most recent build.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using App; using Core; using DeckGenerator; using App.Friends;

namespace App.Friends
{
    /// <summary>
    /// This is used to manage the downloadable content window. This window lets the player step through the
    /// available add-ons, browse their pictures, purchase or restore them, or enter a code.
    /// </summary>
    public class DlcScreen : ScreenElement
    {
        /// <summary>
        /// Game object taken from the attached screen's Host; it stays null until a screen is
        /// present, and Initialize does not reset it.
        /// </summary>
        public AppGame Context;
        /// <summary>
        /// Group named "Dlc" made by CreateCollection; it is cleared at the start of each call and
        /// set again only after the group exists and a window builder has run, so it is null after
        /// a failed call.
        /// </summary>
        public WindowGroup DlcCollection;
        /// <summary>
        /// Window most recently created by one of the Create…Window methods; each of them sets it
        /// to null first, so a failed AddWindow leaves it null rather than pointing at an older
        /// window.
        /// </summary>
        public Window MainWindow;
        /// <summary>
        /// Heading text control; like the other control fields below, it is set by whichever
        /// Add…Controls ran last and is null if that control could not be added.
        /// </summary>
        public Control TitleLabel;
        /// <summary>
        /// Box with the "Black" texture from AddDialogueBox, and the only field typed DialogueBox;
        /// its shape runs from a wide strip under the title to a tall left-hand column in tablet
        /// landscape.
        /// </summary>
        public DialogueBox DetailsPanel;
        public Control PurchaseButton;
        /// <summary>
        /// Backing rectangle with the "Back3" texture; PictureView is placed on it, a few units
        /// inside in three layouts and on exactly the same rectangle in both tablet layouts.
        /// </summary>
        public Control PictureFrame;
        /// <summary>
        /// The add-on arrows sit on the title row: on desktop they lie over the title's two ends,
        /// and in the four other layouts they sit just outside them.
        /// </summary>
        public Control PrevDlcButton;
        public Control NextDlcButton;
        /// <summary>
        /// Inner picture control with the "HorzLine" texture and empty text, added after the frame
        /// and the add-on arrows.
        /// </summary>
        public Control PictureView;
        /// <summary>
        /// The picture arrows flank the frame at about its mid-height on desktop, phone portrait
        /// and tablet portrait; in phone landscape they line up with the frame's bottom, and in
        /// tablet landscape they sit under the frame.
        /// </summary>
        public Control PrevPicButton;
        public Control NextPicButton;
        /// <summary>
        /// Button labelled "Enter Code" with text key "Upgrades_EnterCode"; its place varies most
        /// between layouts, from the top row on desktop to the bottom-left corner on phone
        /// portrait.
        /// </summary>
        public Control EnterCodeButton;

        #region Init

        /// <summary>
        /// Part of constructor but called outside of it too.
        /// </summary>
        public override void Initialize()
        {
            // Clears the group, window and control references but not Context, which each
            // constructor sets to null itself just before calling this.
            DlcCollection = null;

            MainWindow = null;
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;
        }

        /// <summary>
        /// Create and init
        /// </summary>
        public DlcScreen(MessageWindowManager s, ScreenHost i) : base(s, i)
        {
            Context = null;
            Initialize();
            // SetController asserts that i and its screen are non-null, so it is only called when
            // a host was given; a null i leaves the screen unattached here.
            if (i != null) SetController(i);
            // Takes Context from Screen whenever one is set, which also covers the case where
            // SetController was skipped; when SetController did run, this repeats its assignment.
            if (Screen != null) Context = Screen.Host;
        } // func

        /// <summary>
        /// Create and init
        /// </summary>
        public DlcScreen(ScreenHost i) : base(i)
        {
            Context = null;
            // Same steps as the constructor above, without passing a message window manager to the
            // base.
            Initialize();
            if (i != null) SetController(i);
            if (Screen != null) Context = Screen.Host;
        } // func

        /// <summary>
        /// Associate with an existing screen host.
        /// </summary>
        /// <param name="i"></param>
        public void SetController(ScreenHost i)
        {
            // Requires a host whose GetScreen returns a screen, because the lines below read
            // Screen.Host from it.
            Log2.Assert(i != null && i.GetScreen() != null, "");
            // The base class is attached first, then Screen, then Context; Context depends on
            // Screen having just been set.
            base.SetController(i);
            Screen = i.GetScreen();
            Context = Screen.Host;
        } // func

        /// <summary>
        /// Bind
        /// </summary>
        public bool Bind(ScreenHost i, ScreenId id)
        {
            Log2.Assert(i != null, "");
            // The controller is attached before TryEnter, so Screen and Context are set by the
            // time the host enters this screen under id; TryEnter's result is returned as is.
            SetController(i);
            return i.TryEnter(id, this);
        } // func
        #endregion Init

        #region DrawUpdate

        /// <summary>
        /// ApplyData
        /// </summary>
        public override void ApplyData(object o)
        {
        } // ApplyData

        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
        } // func


        #endregion DrawUpdate

        #region HandleButton
        /// <summary>
        /// Takes no action for screen view events.
        /// </summary>
        public override void HandleEvent(ScreenView v)
        {
        }
        /// <summary>
        /// Reports every control event as not handled by returning false, whatever the control or
        /// event kind.
        /// </summary>
        public override bool Dispatch(Control m, Control.ControlEvent e)
        {
            return false;
        }
        /// <summary>
        /// Builds the windows on the manager's own desktop and turns CreateCollection's group into
        /// a true/false result.
        /// </summary>
        public override bool Bind(MessageWindowManager s)
        {
            // A null manager is logged and rejected before anything is built.
            if (s == null) { Log2.Error("No mwinp"); return false; }
            // If GetDesktop returns null, CreateCollection asks for it again, logs that no default
            // desktop exists and returns null, so this returns false.
            if (CreateCollection(s, s.GetDesktop()) == null) return false;
            return true;
        }
        #endregion HandleButton

        #region Windows

        /// <summary>
        /// Adds the "Dlc" group to dt, or to the manager's desktop when dt is null, and builds the
        /// main window for the manager's current layout inside it.
        /// </summary>
        public WindowGroup CreateCollection(MessageWindowManager s, CollectionManager dt)
        {
            // Cleared first so that any early return leaves DlcCollection null instead of holding
            // a group from an earlier call.
            DlcCollection = null;

            if (s == null) { Log2.Error("No mwinp"); return null; }

            CollectionManager PortalToUse;
            // An explicit dt takes precedence; the desktop is fetched only when none was given.
            if (dt != null) PortalToUse = dt;
            else
            {
                PortalToUse = s.GetDesktop();
                if (PortalToUse == null) { Log2.Error("Could not get default desktop"); return null; }
            }



            // AddCollection is called with the fixed name "Dlc"; a null result is logged and
            // returned in the else branch below.
            WindowGroup CurWin = PortalToUse.AddCollection("Dlc");
            if (CurWin != null)
            {
                bool Added = false;
                // The group gets the manager's layout before a window is built; each Create…Window
                // then sets the group's layout again to the one it builds for.
                CurWin.SetLayout(s.GetLayout());

                // Each of the five named layouts matches exactly one of these five branches; for
                // example, TabletLandscape reaches only CreateTabletLandscapeWindow and sets
                // Added.
                if ((int)s.GetLayout() == (int)AppGame.Layout.Desktop) { CreateDesktopWindow(CurWin); Added = true; }
                if (s.GetLayout() == AppGame.Layout.PhonePortrait) { CreatePhonePortraitWindow(CurWin); Added = true; }
                if (s.GetLayout() == AppGame.Layout.PhoneLandscape) { CreatePhoneLandscapeWindow(CurWin); Added = true; }
                if (s.GetLayout() == AppGame.Layout.TabletPortrait) { CreateTabletPortraitWindow(CurWin); Added = true; }
                if (s.GetLayout() == AppGame.Layout.TabletLandscape) { CreateTabletLandscapeWindow(CurWin); Added = true; }

                if (!Added && s.GetLayout() == AppGame.Layout.TabletPortrait) { CreatePhonePortraitWindow(CurWin); Added = true; }
                if (!Added && s.GetLayout() == AppGame.Layout.TabletLandscape) { CreatePhoneLandscapeWindow(CurWin); Added = true; }

                // Any layout value that no branch above matched gets the desktop window.
                if (!Added) { CreateDesktopWindow(CurWin); Added = true; }
            } // if
            else
            {
                Log2.Error("Could not create collection 'Dlc'");
                return null;
            } // else

            // Stored only after the group exists and a window builder has been called.
            DlcCollection = CurWin;
            return CurWin;
        } // func

        /// <summary>
        /// Rebuilds only the controls of an existing window for layout L, using the same branch
        /// order and desktop fallback as CreateCollection but without creating a group or window.
        /// </summary>
        public bool ApplyLayout(AppGame.Layout L, Window w)
        {
            // A null window is reported and returns false before any branch runs.
            if (w == null) { Log2.ReportDoesNotExist(null); return false; }

            bool Added = false;
            if ((int)L == (int)AppGame.Layout.Desktop) { AddDesktopControls(w); Added = true; }
            if (L == AppGame.Layout.PhonePortrait) { AddPhonePortraitControls(w); Added = true; }
            if (L == AppGame.Layout.PhoneLandscape) { AddPhoneLandscapeControls(w); Added = true; }
            if (L == AppGame.Layout.TabletPortrait) { AddTabletPortraitControls(w); Added = true; }
            if (L == AppGame.Layout.TabletLandscape) { AddTabletLandscapeControls(w); Added = true; }

            if (!Added && L == AppGame.Layout.TabletPortrait) { AddPhonePortraitControls(w); Added = true; }
            if (!Added && L == AppGame.Layout.TabletLandscape) { AddPhoneLandscapeControls(w); Added = true; }

            if (!Added) { AddDesktopControls(w); Added = true; }

            // Added is true here for every layout once a branch has run; it records that a builder
            // was called, not whether that builder's own bool result was true.
            return Added;
        } // func

        /// <summary>
        /// Create the DLC main window
        /// </summary>
        public Window CreateDesktopWindow(WindowGroup dt)
        {
            // Cleared first so a failed AddWindow leaves MainWindow null.
            MainWindow = null;
            // Desktop options have no extra button and a border texture of "MWIN_TEXBUT_NONE",
            // while the four touch layouts add a "Restore" extra button. Y 30 plus height 450 puts
            // the bottom edge at 480, the same bottom as every other layout (50+430, 55+425,
            // 35+445, 40+440), and all five are 640 wide.
            Window.WindowOptions vWinPars = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f, Y = 30f, Width = 640f, Height = 450f,
                DragMode = Window.DragMode.None,

                HasTitleBar = true,
                HasExtraButton = false,
                HasHideButton = true,

                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = null,
                BorderTexture = "MWIN_TEXBUT_NONE",

                Font = "Main",
                Title = "Downloadable Content",
                HideButtonText = "Back",
                ExtraButtonText = null,
                TitleKey = "Dlc_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = null
            };

            // The group is switched to Desktop even when CreateCollection fell back here for an
            // unmatched layout, so the group's layout matches the window built.
            dt.SetLayout(AppGame.Layout.Desktop);
            // Options are passed by readonly reference with in; the window is named "MainWin" in
            // every layout.
            MainWindow = dt.AddWindow("MainWin", in vWinPars);

            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            // White at 0.7 alpha; every layout's main window also gets SetScrollRange(0, 0).
            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0f, 0f);
            // A control failure is logged but the window is still returned, so callers may get a
            // window that lacks some controls, and the fields for those controls are null.
            if (!AddDesktopControls(MainWindow)) { Log2.Error("Could not add buttons to window"); }

            // The screen itself is handed to the window as its popup menu after the controls are
            // in place.
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        } // func

        /// <summary>
        /// For computer... add title, details panel, purchase button, buttons to browse add-ons and pictures, 'enter code' button
        /// </summary>
        public bool AddDesktopControls(Window w)
        {
            // All ten control fields are cleared before the null check, so even a call with no
            // window leaves none of them pointing at an older window's controls.
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;

            if (w == null) { Log2.Error("No window"); return false; }

            // on starts true and becomes false at any control that can't be added; the method
            // keeps adding the rest instead of stopping, and reports the failure once at the end.
            bool on = true;

            //Title button
            TitleLabel = w.GetFirstGroup().AddControl("PicTitle", Control.ControlKind.Text2, "Back3", "Heading", 164.45f, 10f, 310.55f, 35f);
            // The title spans x 164.45 to 475 (164.45 + 310.55), and the add-on arrows lie over
            // its two ends, 164.45 to 199.45 and 445 to 475. It uses alpha 0.75 and scale 1.3 by
            // 1.42, larger than the other controls.
            if (TitleLabel != null)
            { TitleLabel.SetFont("Main"); TitleLabel.SetColour(1f, 1f, 1f, 0.75f); TitleLabel.SetScale(1.3f, 1.42f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // The details box runs from x 80.25 to 559.63 and y 61.12 to 169.86, between the title
            // row and the picture frame at y 180.
            DetailsPanel = w.GetFirstGroup().AddDialogueBox("Details", "Black", 80.25f, 61.12f, 479.38f, 108.74f);
            if (DetailsPanel != null)
            { DetailsPanel.SetFont("Main"); DetailsPanel.SetColour(1f, 1f, 1f, 0.7f); DetailsPanel.SetScale(1f, 1f); DetailsPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // Buy sits right of the title, at x 485 to 555 on the same row (y 10, height 35).
            PurchaseButton = w.GetFirstGroup().AddControl("Buy", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Purchase!", 485f, 10f, 70f, 35f);
            if (PurchaseButton != null)
            {
                {
                    PurchaseButton.SetFont("Main");
                    PurchaseButton.SetColour(1f, 1f, 1f, 0.7f);
                    PurchaseButton.SetScale(1f, 1f);
                    PurchaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                    // The literal "Purchase!" is given at creation and the text key
                    // "Upgrades_PurchaseButton" is set after it; every layout sets the same key.
                    PurchaseButton.SetTextKey("Upgrades_PurchaseButton");
                }
            }
            else on = false;

            // The frame, x 104.75 to 534.75, is centred on 319.75, about half the 640 window
            // width; y 180 to 445 leaves 5 units to the 450 window height.
            PictureFrame = w.GetFirstGroup().AddControl("PicFrame", Control.ControlKind.Text2, "Back3", "", 104.75f, 180f, 430f, 265f);
            if (PictureFrame != null)
            {
                { PictureFrame.SetFont("Main"); PictureFrame.SetColour(1f, 1f, 1f, 0.7f); PictureFrame.SetScale(1f, 1f); PictureFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            }
            else on = false;

            PrevDlcButton = w.GetFirstGroup().AddControl("PrevDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 164.45f, 10f, 35f, 35f);
            if (PrevDlcButton != null)
            {
                { PrevDlcButton.SetFont("Main"); PrevDlcButton.SetColour(1f, 1f, 1f, 0.7f); PrevDlcButton.SetScale(1f, 1f); PrevDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            }
            else on = false;

            // The next arrow is 30 wide while the previous one is 35, so both end within the
            // title's span.
            NextDlcButton = w.GetFirstGroup().AddControl("NextDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 445f, 10f, 30f, 35f);
            if (NextDlcButton != null)
            {
                { NextDlcButton.SetFont("Main"); NextDlcButton.SetColour(1f, 1f, 1f, 0.7f); NextDlcButton.SetScale(1f, 1f); NextDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            }
            else on = false;

            // The picture view is 0.5 units inside the frame on the left and 3 at the top, ending
            // at 533.25 by 441, inside the frame's 534.75 by 445.
            PictureView = w.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2, "HorzLine", "", 105.25f, 183f, 428f, 258f);
            if (PictureView != null)
            { PictureView.SetFont("Main"); PictureView.SetColour(1f, 1f, 1f, 0.7f); PictureView.SetScale(1f, 1f); PictureView.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // Picture arrows at x 40 and 565, y 297 with height 30, are centred on 312, matching
            // the frame's mid-height of 180 + 265/2 = 312.5.
            PrevPicButton = w.GetFirstGroup().AddControl("PrevPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 40f, 297f, 35f, 30f);
            if (PrevPicButton != null)
            {
                { PrevPicButton.SetFont("Main"); PrevPicButton.SetColour(1f, 1f, 1f, 0.7f); PrevPicButton.SetScale(1f, 1f); PrevPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            }
            else on = false;

            NextPicButton = w.GetFirstGroup().AddControl("NextPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 565f, 297f, 35f, 30f);
            // Only the desktop layout disables the next-picture button when it is created.
            if (NextPicButton != null)
            {
                { NextPicButton.Disable(); NextPicButton.SetFont("Main"); NextPicButton.SetColour(1f, 1f, 1f, 0.7f); NextPicButton.SetScale(1f, 1f); NextPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            }
            else on = false;



            // Enter Code is on the title row at x 79.63 to 149.63, left of the previous-add-on
            // arrow at 164.45, and is drawn at scale 0.9 instead of 1.
            EnterCodeButton = w.GetFirstGroup().AddControl("EnterCode", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Enter Code", 79.63f, 10f, 70f, 35f);
            if (EnterCodeButton != null)
            {
                {
                    EnterCodeButton.SetFont("Main"); EnterCodeButton.SetColour(1f, 1f, 1f, 0.7f); EnterCodeButton.SetScale(0.9f, 0.9f);
                    EnterCodeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                    EnterCodeButton.SetTextKey("Upgrades_EnterCode");
                }
            }
            else on = false;


            // A false result means at least one field is null; the fields for controls that were
            // added stay set.
            if (!on) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;

        } //func

        /// <summary>
        /// Create the DLC main window
        /// </summary>
        public Window CreatePhonePortraitWindow(WindowGroup dt_params)
        {
            // Same steps as CreateDesktopWindow, with different options and the phone portrait
            // control builder.
            MainWindow = null;
            // The phone portrait window starts at y 50 with height 430, adds an extra "Restore"
            // button with token "Upgrades_Restore", and uses the default border texture.
            Window.WindowOptions vWinPars = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f, Y = 50f, Width = 640f, Height = 430f,
                DragMode = Window.DragMode.None,

                HasTitleBar = true,
                HasExtraButton = true,
                HasHideButton = true,

                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",

                Font = "Main",
                Title = "Downloadable Content",
                HideButtonText = "Back",
                ExtraButtonText = "Restore",
                TitleKey = "Dlc_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Upgrades_Restore"
            };

            // The group's layout is set to PhonePortrait before the window is added.
            dt_params.SetLayout(AppGame.Layout.PhonePortrait);
            MainWindow = dt_params.AddWindow("MainWin", in vWinPars);
            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0f, 0f);
            // As on desktop, a control failure is only logged and the window is still returned.
            if (!AddPhonePortraitControls(MainWindow)) { Log2.Error("Could not add buttons to window"); }

            MainWindow.SetPopupMenu(this);
            return MainWindow;
        } // func

        /// <summary>
        /// For phone... add title, details panel, purchase button, buttons to browse add-ons and pictures, 'enter code' button
        /// </summary>
        public bool AddPhonePortraitControls(Window w)
        {
            // Cleared before the null check, as in the desktop builder.
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;

            if (w == null) { Log2.Error("No window"); return false; }

            bool on = true;

            //Title button
            TitleLabel = w.GetFirstGroup().AddControl("PicTitle", Control.ControlKind.Text2, "Back3", "Heading", 100f, 8f, 440f, 45f);
            // The title runs from x 100 to 540; the arrows at 10 to 90 and 550 to 630 leave a
            // 10-unit margin at each edge of the 640 window. SetAutoFit is turned on for the title
            // and every button, but not for the details box, frame or picture.
            if (TitleLabel != null)
            {
                TitleLabel.SetAutoFit(true);
                TitleLabel.SetFont("Main"); TitleLabel.SetColour(1f, 1f, 1f, 0.75f); TitleLabel.SetScale(1.3f, 1.42f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // The details box spans x 10 to 630 and y 65 to 200, full width under the title row.
            DetailsPanel = w.GetFirstGroup().AddDialogueBox("Details", "Black", 10f, 65f, 620f, 135f);
            if (DetailsPanel != null)
            { DetailsPanel.SetFont("Main"); DetailsPanel.SetColour(1f, 1f, 1f, 0.7f); DetailsPanel.SetScale(1f, 1f); DetailsPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;


            // Buy is 230 wide at x 205, so it is centred on 320; y 375 plus 45 ends at 420, 10
            // units above the 430 window height.
            PurchaseButton = w.GetFirstGroup().AddControl("Buy", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Purchase!", 205f, 375f, 230f, 45f);

            if (PurchaseButton != null)
            {
                PurchaseButton.SetAutoFit(true);
                PurchaseButton.SetFont("Main"); PurchaseButton.SetColour(1f, 1f, 1f, 0.7f); PurchaseButton.SetScale(1f, 1f); PurchaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PurchaseButton.SetTextKey("Upgrades_PurchaseButton");
            }
            else on = false;

            // The frame, x 100 to 540 and y 205 to 370, lines up with the title's horizontal span.
            PictureFrame = w.GetFirstGroup().AddControl("PicFrame", Control.ControlKind.Text2, "Back3", "", 100f, 205f, 440f, 165f);
            if (PictureFrame != null)
            {
                PictureFrame.SetFont("Main"); PictureFrame.SetColour(1f, 1f, 1f, 0.7f); PictureFrame.SetScale(1f, 1f); PictureFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            PrevDlcButton = w.GetFirstGroup().AddControl("PrevDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 10f, 8f, 80f, 45f);
            if (PrevDlcButton != null)
            {
                PrevDlcButton.SetAutoFit(true);
                PrevDlcButton.SetFont("Main"); PrevDlcButton.SetColour(1f, 1f, 1f, 0.7f); PrevDlcButton.SetScale(1f, 1f); PrevDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextDlcButton = w.GetFirstGroup().AddControl("NextDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 550f, 8f, 80f, 45f);
            if (NextDlcButton != null)
            {
                NextDlcButton.SetAutoFit(true);
                NextDlcButton.SetFont("Main"); NextDlcButton.SetColour(1f, 1f, 1f, 0.7f); NextDlcButton.SetScale(1f, 1f); NextDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // The picture view is inset 5 units left and right, 3 at the top and 2 at the bottom
            // of the frame.
            PictureView = w.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2, "HorzLine", "", 105f, 208f, 430f, 160f);
            if (PictureView != null)
            {
                PictureView.SetFont("Main"); PictureView.SetColour(1f, 1f, 1f, 0.7f); PictureView.SetScale(1f, 1f); PictureView.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // Picture arrows at y 266 to 311 are centred on 288.5, within one unit of the frame's
            // mid-height of 287.5; they sit 15 units in from each window edge (15 to 95, 545 to
            // 625).
            PrevPicButton = w.GetFirstGroup().AddControl("PrevPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 15f, 266f, 80f, 45f);
            if (PrevPicButton != null)
            {
                PrevPicButton.SetAutoFit(true);
                PrevPicButton.SetFont("Main"); PrevPicButton.SetColour(1f, 1f, 1f, 0.7f); PrevPicButton.SetScale(1f, 1f); PrevPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextPicButton = w.GetFirstGroup().AddControl("NextPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 545f, 266f, 80f, 45f);
            if (NextPicButton != null)
            {
                NextPicButton.SetAutoFit(true);
                NextPicButton.SetFont("Main"); NextPicButton.SetColour(1f, 1f, 1f, 0.7f); NextPicButton.SetScale(1f, 1f); NextPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;



            // Enter Code shares the bottom row with Buy (y 375, height 45) at x 15, width 70.
            EnterCodeButton = w.GetFirstGroup().AddControl("EnterCode", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Enter Code", 15f, 375f, 70f, 45f);
            if (EnterCodeButton != null)
            {
                EnterCodeButton.SetAutoFit(true);
                EnterCodeButton.SetFont("Main"); EnterCodeButton.SetColour(1f, 1f, 1f, 0.7f); EnterCodeButton.SetScale(1f, 1f);
                EnterCodeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                EnterCodeButton.SetTextKey("Upgrades_EnterCode");
            }
            else on = false;

            // Reports a partial build with false, leaving the failed fields null.
            if (!on) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;

        } //func
        /// <summary>
        /// Create the DLC main window
        /// </summary>
        public Window CreatePhoneLandscapeWindow(WindowGroup dt)
        {
            // Cleared first; a null AddWindow result returns null with MainWindow still null.
            MainWindow = null;
            // The phone landscape window uses y 55 and height 425, with the same Restore extra
            // button and default border as phone portrait.
            Window.WindowOptions vWinPars = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f, Y = 55f, Width = 640f, Height = 425f,
                DragMode = Window.DragMode.None,

                HasTitleBar = true,
                HasExtraButton = true,
                HasHideButton = true,

                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",

                Font = "Main",
                Title = "Downloadable Content",
                HideButtonText = "Back",
                ExtraButtonText = "Restore",
                TitleKey = "Dlc_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Upgrades_Restore"
            };

            // Sets the group's layout to PhoneLandscape to match the window being built.
            dt.SetLayout(AppGame.Layout.PhoneLandscape);
            MainWindow = dt.AddWindow("MainWin", in vWinPars);
            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0f, 0f);
            // A failure in the control builder is logged without removing the window.
            if (!AddPhoneLandscapeControls(MainWindow)) { Log2.Error("Could not add buttons to window"); }

            MainWindow.SetPopupMenu(this);
            return MainWindow;
        } // func

        /// <summary>
        /// For phone... add title, details panel, purchase button, buttons to browse add-ons and pictures, 'enter code' button
        /// </summary>
        public bool AddPhoneLandscapeControls(Window w)
        {
            // Cleared before any check, so all ten fields describe only this build.
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;

            if (w == null) { Log2.Error("No window"); return false; }

            bool on = true;

            //Title button
            TitleLabel = w.GetFirstGroup().AddControl("PicTitle", Control.ControlKind.Text2, "Back3", "Heading", 75f, 5f, 490f, 55f);
            // The title runs from x 75 to 565, with arrows at 10 to 70 and 570 to 630, 5 units
            // from its ends. In this layout the title, Buy and Enter Code don't call SetAutoFit,
            // while the four arrows do.
            if (TitleLabel != null)
            { TitleLabel.SetFont("Main"); TitleLabel.SetColour(1f, 1f, 1f, 0.75f); TitleLabel.SetScale(1.3f, 1.42f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // The details box spans x 10 to 630 and y 70 to 205.
            DetailsPanel = w.GetFirstGroup().AddDialogueBox("Details", "Black", 10f, 70f, 620f, 135f);
            if (DetailsPanel != null)
            { DetailsPanel.SetFont("Main"); DetailsPanel.SetColour(1f, 1f, 1f, 0.7f); DetailsPanel.SetScale(1f, 1f); DetailsPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;


            // Buy at x 505 to 625 and y 215 to 280 mirrors Enter Code at 15 to 135 on the same
            // rows, each 15 units from its window edge, on either side of the frame.
            PurchaseButton = w.GetFirstGroup().AddControl("Buy", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Purchase!", 505f, 215f, 120f, 65f);

            if (PurchaseButton != null)
            {
                { PurchaseButton.SetFont("Main"); PurchaseButton.SetColour(1f, 1f, 1f, 0.7f); PurchaseButton.SetScale(1f, 1f); PurchaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
                PurchaseButton.SetTextKey("Upgrades_PurchaseButton");
            }
            else on = false;



            //x 165.0 y 215.0 w 310 h 200
            PictureFrame = w.GetFirstGroup().AddControl("PicFrame", Control.ControlKind.Text2, "Back3", "", 165f, 215f, 310f, 200f);
            // The frame, x 165 to 475, is centred on 320; its bottom at y 415 is level with the
            // bottom of the picture arrows.
            if (PictureFrame != null)
            { PictureFrame.SetFont("Main"); PictureFrame.SetColour(1f, 1f, 1f, 0.7f); PictureFrame.SetScale(1f, 1f); PictureFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            PrevDlcButton = w.GetFirstGroup().AddControl("PrevDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 10f, 5f, 60f, 55f);
            if (PrevDlcButton != null)
            {
                PrevDlcButton.SetAutoFit(true);
                PrevDlcButton.SetFont("Main"); PrevDlcButton.SetColour(1f, 1f, 1f, 0.7f); PrevDlcButton.SetScale(1f, 1f); PrevDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextDlcButton = w.GetFirstGroup().AddControl("NextDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 570f, 5f, 60f, 55f);
            if (NextDlcButton != null)
            {
                NextDlcButton.SetAutoFit(true);
                NextDlcButton.SetFont("Main"); NextDlcButton.SetColour(1f, 1f, 1f, 0.7f); NextDlcButton.SetScale(1f, 1f); NextDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // The picture view is inset exactly 4 units on each side of the frame: 169 to 471 by
            // 219 to 411.
            PictureView = w.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2, "HorzLine", "", 169f, 219f, 302f, 192f);
            if (PictureView != null)
            { PictureView.SetFont("Main"); PictureView.SetColour(1f, 1f, 1f, 0.7f); PictureView.SetScale(1f, 1f); PictureView.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // Picture arrows at y 360 to 415 line up with the frame's bottom rather than its
            // middle, and sit 10 units outside its left and right edges (95 to 155, 485 to 545).
            PrevPicButton = w.GetFirstGroup().AddControl("PrevPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 95f, 360f, 60f, 55f);
            if (PrevPicButton != null)
            {
                PrevPicButton.SetAutoFit(true);
                PrevPicButton.SetFont("Main"); PrevPicButton.SetColour(1f, 1f, 1f, 0.7f); PrevPicButton.SetScale(1f, 1f); PrevPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextPicButton = w.GetFirstGroup().AddControl("NextPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 485f, 360f, 60f, 55f);
            if (NextPicButton != null)
            {
                NextPicButton.SetAutoFit(true);
                NextPicButton.SetFont("Main"); NextPicButton.SetColour(1f, 1f, 1f, 0.7f); NextPicButton.SetScale(1f, 1f); NextPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;



            // Enter Code at x 15, y 215 is 120 by 65, the same size as Buy.
            EnterCodeButton = w.GetFirstGroup().AddControl("EnterCode", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Enter Code", 15f, 215f, 120f, 65f);
            if (EnterCodeButton != null)
            {
                EnterCodeButton.SetFont("Main"); EnterCodeButton.SetColour(1f, 1f, 1f, 0.7f); EnterCodeButton.SetScale(1f, 1f);
                EnterCodeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                EnterCodeButton.SetTextKey("Upgrades_EnterCode");
            }
            else on = false;


            // Logs once and returns false if any control is missing.
            if (!on) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;

        } //func

        /// <summary>
        /// Create the DLC main window
        /// </summary>
        public Window CreateTabletPortraitWindow(WindowGroup dt)
        {
            // Cleared first so the field is null if AddWindow fails.
            MainWindow = null;
            // The tablet portrait window uses y 35 and height 445, with the Restore extra button.
            Window.WindowOptions vWinPars = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f, Y = 35f, Width = 640f, Height = 445f,
                DragMode = Window.DragMode.None,

                HasTitleBar = true,
                HasExtraButton = true,
                HasHideButton = true,

                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",

                Font = "Main",
                Title = "Downloadable Content",
                HideButtonText = "Back",
                ExtraButtonText = "Restore",
                TitleKey = "Dlc_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Upgrades_Restore"
            };

            // The group's layout is set to TabletPortrait.
            dt.SetLayout(AppGame.Layout.TabletPortrait);
            MainWindow = dt.AddWindow("MainWin", in vWinPars);
            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0f, 0f);
            // Missing controls are logged; the window is still returned with its popup menu set.
            if (!AddTabletPortraitControls(MainWindow)) { Log2.Error("Could not add buttons to window"); }

            MainWindow.SetPopupMenu(this);
            return MainWindow;
        } // func

        /// <summary>
        /// For tablet... add title, details panel, purchase button, buttons to browse add-ons and pictures, 'enter code' button
        /// </summary>
        public bool AddTabletPortraitControls(Window w)
        {
            // All control fields are reset before the window check.
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;

            if (w == null) { Log2.Error("No window"); return false; }

            bool on = true;

            //Title button
            TitleLabel = w.GetFirstGroup().AddControl("PicTitle", Control.ControlKind.Text2, "Back3", "Heading", 115f, 10f, 410f, 30f);
            // The title runs from x 115 to 525 with height 30; the arrows at 20 to 105 and 535 to
            // 620 keep a 20-unit margin to the window edges. The title and all buttons use autofit
            // here.
            if (TitleLabel != null)
            { TitleLabel.SetAutoFit(true); TitleLabel.SetFont("Main"); TitleLabel.SetColour(1f, 1f, 1f, 0.75f); TitleLabel.SetScale(1.3f, 1.42f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // The details box spans x 20 to 620 and y 45 to 170, aligned with the outer edges of
            // the add-on arrows.
            DetailsPanel = w.GetFirstGroup().AddDialogueBox("Details", "Black", 20f, 45f, 600f, 125f);
            if (DetailsPanel != null)
            { DetailsPanel.SetFont("Main"); DetailsPanel.SetColour(1f, 1f, 1f, 0.7f); DetailsPanel.SetScale(1f, 1f); DetailsPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;


            // Buy is 180 wide at x 230, centred on 320; y 400 plus 30 ends 15 units above the 445
            // window height.
            PurchaseButton = w.GetFirstGroup().AddControl("Buy", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Purchase!", 230f, 400f, 180f, 30f);

            if (PurchaseButton != null)
            {
                PurchaseButton.SetAutoFit(true);
                PurchaseButton.SetFont("Main"); PurchaseButton.SetColour(1f, 1f, 1f, 0.7f); PurchaseButton.SetScale(1f, 1f); PurchaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PurchaseButton.SetTextKey("Upgrades_PurchaseButton");
            }
            else on = false;



            // The frame spans x 145 to 495, centred on 320, and y 180 to 390.
            PictureFrame = w.GetFirstGroup().AddControl("PicFrame", Control.ControlKind.Text2, "Back3", "", 145f, 180f, 350f, 210f);
            if (PictureFrame != null)
            {
                PictureFrame.SetFont("Main"); PictureFrame.SetColour(1f, 1f, 1f, 0.7f); PictureFrame.SetScale(1f, 1f); PictureFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            PrevDlcButton = w.GetFirstGroup().AddControl("PrevDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 20f, 10f, 85f, 30f);
            if (PrevDlcButton != null)
            {
                PrevDlcButton.SetAutoFit(true);
                PrevDlcButton.SetFont("Main"); PrevDlcButton.SetColour(1f, 1f, 1f, 0.7f); PrevDlcButton.SetScale(1f, 1f); PrevDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextDlcButton = w.GetFirstGroup().AddControl("NextDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 535f, 10f, 85f, 30f);
            if (NextDlcButton != null)
            {
                NextDlcButton.SetAutoFit(true);
                NextDlcButton.SetFont("Main"); NextDlcButton.SetColour(1f, 1f, 1f, 0.7f); NextDlcButton.SetScale(1f, 1f); NextDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // Unlike the phone and desktop layouts, the picture view uses exactly the frame's
            // rectangle (145, 180, 350 by 210), with no inset.
            PictureView = w.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2, "HorzLine", "", 145f, 180f, 350f, 210f);
            if (PictureView != null)
            { PictureView.SetFont("Main"); PictureView.SetColour(1f, 1f, 1f, 0.7f); PictureView.SetScale(1f, 1f); PictureView.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // Picture arrows at y 270 to 300 are centred on 285, the frame's mid-height (180 +
            // 210/2); x 25 to 110 and 530 to 615 leave 25 units to each window edge.
            PrevPicButton = w.GetFirstGroup().AddControl("PrevPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 25f, 270f, 85f, 30f);
            if (PrevPicButton != null)
            {
                PrevPicButton.SetAutoFit(true);
                PrevPicButton.SetFont("Main"); PrevPicButton.SetColour(1f, 1f, 1f, 0.7f); PrevPicButton.SetScale(1f, 1f); PrevPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextPicButton = w.GetFirstGroup().AddControl("NextPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 530f, 270f, 85f, 30f);
            if (NextPicButton != null)
            {
                NextPicButton.SetAutoFit(true);
                NextPicButton.SetFont("Main"); NextPicButton.SetColour(1f, 1f, 1f, 0.7f); NextPicButton.SetScale(1f, 1f); NextPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;



            // Enter Code spans x 10 to 130 and y 195 to 225, left of the frame at 145 and above
            // the previous-picture arrow.
            EnterCodeButton = w.GetFirstGroup().AddControl("EnterCode", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Enter Code", 10f, 195f, 120f, 30f);
            if (EnterCodeButton != null)
            {
                EnterCodeButton.SetAutoFit(true);
                EnterCodeButton.SetFont("Main"); EnterCodeButton.SetColour(1f, 1f, 1f, 0.7f); EnterCodeButton.SetScale(1f, 1f);
                EnterCodeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                EnterCodeButton.SetTextKey("Upgrades_EnterCode");
            }
            else on = false;


            if (!on) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;

        } //func

        /// <summary>
        /// Create the DLC main window
        /// </summary>
        public Window CreateTabletLandscapeWindow(WindowGroup dt)
        {
            // Cleared first so a failed AddWindow leaves the field null.
            MainWindow = null;
            // The tablet landscape window uses y 40 and height 440, with the Restore extra button.
            Window.WindowOptions vWinPars = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f, Y = 40f, Width = 640f, Height = 440f,
                DragMode = Window.DragMode.None,

                HasTitleBar = true,
                HasExtraButton = true,
                HasHideButton = true,

                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",

                Font = "Main",
                Title = "Downloadable Content",
                HideButtonText = "Back",
                ExtraButtonText = "Restore",
                TitleKey = "Dlc_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Upgrades_Restore"
            };

            // The group's layout is set to TabletLandscape.
            dt.SetLayout(AppGame.Layout.TabletLandscape);
            MainWindow = dt.AddWindow("MainWin", in vWinPars);

            // A null window is logged and returned as null before any styling.
            if (MainWindow == null) { Log2.Error("Could not add window"); return null; }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0f, 0f);
            if (!AddTabletLandscapeControls(MainWindow)) { Log2.Error("Could not add buttons to window"); }

            MainWindow.SetPopupMenu(this);
            return MainWindow;
        } // func

        /// <summary>
        /// For tablet... add title, details panel, purchase button, buttons to browse add-ons and pictures, 'enter code' button
        /// </summary>
        public bool AddTabletLandscapeControls(Window w)
        {
            // All control fields are reset before the window check.
            TitleLabel = null;
            PurchaseButton = null;
            DetailsPanel = null;
            PrevDlcButton = null;
            NextDlcButton = null;
            PictureFrame = null;
            PrevPicButton = null;
            NextPicButton = null;
            EnterCodeButton = null;
            PictureView = null;

            if (w == null) { Log2.Error("No window"); return false; }

            bool on = true;

            //Title button
            TitleLabel = w.GetFirstGroup().AddControl("PicTitle", Control.ControlKind.Text2, "Back3", "Heading", 75f, 10f, 380f, 35f);
            // The title runs from x 75 to 455, with the arrows 5 units outside it (20 to 70, 460
            // to 510), leaving the right end of the row for Buy.
            if (TitleLabel != null)
            { TitleLabel.SetAutoFit(true); TitleLabel.SetFont("Main"); TitleLabel.SetColour(1f, 1f, 1f, 0.75f); TitleLabel.SetScale(1.3f, 1.42f); TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;

            // The details box is a tall left column, x 15 to 265 and y 60 to 430, rather than a
            // strip under the title as in the other layouts.
            DetailsPanel = w.GetFirstGroup().AddDialogueBox("Details", "Black", 15f, 60f, 250f, 370f);
            if (DetailsPanel != null)
            { DetailsPanel.SetFont("Main"); DetailsPanel.SetColour(1f, 1f, 1f, 0.7f); DetailsPanel.SetScale(1f, 1f); DetailsPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center); }
            else on = false;


            // Buy spans x 530 to 625 on the title row; its right edge at 625 matches the frame's.
            PurchaseButton = w.GetFirstGroup().AddControl("Buy", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Purchase!", 530f, 10f, 95f, 35f);

            if (PurchaseButton != null)
            {
                PurchaseButton.SetAutoFit(true);
                PurchaseButton.SetFont("Main"); PurchaseButton.SetColour(1f, 1f, 1f, 0.7f); PurchaseButton.SetScale(1f, 1f); PurchaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PurchaseButton.SetTextKey("Upgrades_PurchaseButton");
            }
            else on = false;



            // The frame fills the right column, x 280 to 625 and y 60 to 390, 15 units right of
            // the details column.
            PictureFrame = w.GetFirstGroup().AddControl("PicFrame", Control.ControlKind.Text2, "Back3", "", 280f, 60f, 345f, 330f);
            if (PictureFrame != null)
            {
                PictureFrame.SetFont("Main"); PictureFrame.SetColour(1f, 1f, 1f, 0.7f);
                PictureFrame.SetScale(1f, 1f);
                PictureFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            PrevDlcButton = w.GetFirstGroup().AddControl("PrevDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 20f, 10f, 50f, 35f);
            if (PrevDlcButton != null)
            {
                PrevDlcButton.SetAutoFit(true);
                PrevDlcButton.SetFont("Main"); PrevDlcButton.SetColour(1f, 1f, 1f, 0.7f); PrevDlcButton.SetScale(1f, 1f); PrevDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextDlcButton = w.GetFirstGroup().AddControl("NextDlc", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 460f, 10f, 50f, 35f);
            if (NextDlcButton != null)
            {
                NextDlcButton.SetAutoFit(true);
                NextDlcButton.SetFont("Main"); NextDlcButton.SetColour(1f, 1f, 1f, 0.7f);
                NextDlcButton.SetScale(1f, 1f);
                NextDlcButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // The picture view uses the frame's rectangle (280, 60, 345 by 330), with no inset.
            PictureView = w.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2, "HorzLine", "", 280f, 60f, 345f, 330f);
            if (PictureView != null)
            {
                PictureView.SetFont("Main"); PictureView.SetColour(1f, 1f, 1f, 0.7f); PictureView.SetScale(1f, 1f);
                PictureView.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            // Picture arrows sit under the frame at y 395 to 430, level with the bottom of the
            // details box; the left one starts at the frame's left edge, 280, and the right one
            // ends at its right edge, 625.
            PrevPicButton = w.GetFirstGroup().AddControl("PrevPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 280f, 395f, 50f, 35f);
            if (PrevPicButton != null)
            {
                PrevPicButton.SetAutoFit(true);
                PrevPicButton.SetFont("Main"); PrevPicButton.SetColour(1f, 1f, 1f, 0.7f); PrevPicButton.SetScale(1f, 1f);
                PrevPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;

            NextPicButton = w.GetFirstGroup().AddControl("NextPic", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 575f, 395f, 50f, 35f);
            if (NextPicButton != null)
            {
                NextPicButton.SetAutoFit(true);
                NextPicButton.SetFont("Main"); NextPicButton.SetColour(1f, 1f, 1f, 0.7f);
                NextPicButton.SetScale(1f, 1f);
                NextPicButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else on = false;



            EnterCodeButton = w.GetFirstGroup().AddControl("EnterCode", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Enter Code", 305f, 265f, 70f, 35f);
            if (EnterCodeButton != null)
            {
                EnterCodeButton.SetAutoFit(true);
                EnterCodeButton.SetFont("Main");
                EnterCodeButton.SetColour(1f, 1f, 1f, 0.7f);
                EnterCodeButton.SetScale(1f, 1f);
                EnterCodeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                EnterCodeButton.SetTextKey("Upgrades_EnterCode");
            }
            else on = false;


            // Returns false after a single log line when any control failed.
            if (!on) { Log2.Error("Could not add button(s) to window"); return false; }

            return true;

        } //func
        #endregion Windows
    } // class
} // namespace
