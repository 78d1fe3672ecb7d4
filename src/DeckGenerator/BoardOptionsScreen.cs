/*
 * Builds the board options screen's window and controls for whichever layout the message window
 * manager reports, and keeps references to the created controls in public fields. Bind hands the
 * manager to CreateSets. CreateSets adds a "Sets" collection to a desktop and calls one of five
 * window builders. Each builder sets the collection's layout and adds a 640-wide window named
 * "MainWin". It then fills that window through its matching Add*Buttons method and, once the
 * window exists, passes this screen to SetPopupMenu. BuildLayout reuses the Add*Buttons methods on
 * an existing window. ApplyData, Update, HandleEvent and Dispatch return at once without acting.
 */
using App;
using Core;

using MWINGUI=Core.Window;
using MWINGUIB=Core.Control;
using MWINGUILB=Core.Control.ControlEvent;

namespace DeckGenerator
{
    /// <summary>
    /// Holds at most one window per build: each Create*Window call replaces MainWindow. Each
    /// Add*Buttons call nulls and then refills only the control fields its own layout uses, so
    /// fields set by an earlier build with a different layout can remain non-null.
    /// </summary>
    public class BoardOptionsScreen : ScreenElement
    {
        /// <summary>
        /// Taken from Screen.Host in SetController and in the constructors; Initialize does not
        /// clear it.
        /// </summary>
        public AppGame CurrentProfile = null;
        /// <summary>
        /// Collection returned by the last CreateSets call. It is reset to null at the start of
        /// each call, so it stays null when that call fails.
        /// </summary>
        public WindowGroup MainSets = null;
        /// <summary>
        /// Window from the most recent Create*Window call, whatever its layout; null when that
        /// call's AddWindow returned nothing.
        /// </summary>
        public MWINGUI MainWindow = null;

        /// <summary>
        /// Filled by the desktop layout and both tablet layouts; the phone builders neither clear
        /// nor set it.
        /// </summary>
        public MWINGUIB BackgroundButton = null;

        /// <summary>
        /// List control created by every layout, at a different position and size in each.
        /// </summary>
        public MWINGUIB SetButton = null;

        /// <summary>
        /// TexQualLabel, TexQualButton, TexQualInfoButton, CreateButton, EditButton, DeleteButton
        /// and RenderBgButton are filled only by AddBoardButtons, the desktop layout.
        /// </summary>
        public MWINGUIB TexQualLabel = null;

        public MWINGUIB TexQualButton = null;

        public MWINGUIB TexQualInfoButton = null;

        public MWINGUIB CreateButton = null;

        public MWINGUIB EditButton = null;

        public MWINGUIB DeleteButton = null;

        public MWINGUIB RenderBgButton = null;

        /// <summary>
        /// ViewButton and GetPhotoButton are filled only by the phone and tablet builders;
        /// AddBoardButtons leaves them as they were.
        /// </summary>
        public MWINGUIB ViewButton = null;

        public MWINGUIB GetPhotoButton = null;

        /// <summary>
        /// Clears every control reference through Initialize before binding, so the fields start
        /// null whether or not a controller is given.
        /// </summary>
        public BoardOptionsScreen(MessageWindowManager MW, ScreenHost Op): base(MW, Op)
        {
            CurrentProfile = null;

            Initialize();

            if (Op != null)
            {
                SetController(Op);
            }

            // When Op was non-null this repeats what SetController did; when Op is null it is the
            // only place CurrentProfile can be set, and only if Screen is already non-null.
            if (Screen != null)
            {
                CurrentProfile = Screen.Host;
            }
        }

        /// <summary>
        /// Same sequence as the other constructor, without a message window manager passed to the
        /// base.
        /// </summary>
        public BoardOptionsScreen(ScreenHost Op): base(Op)
        {
            CurrentProfile = null;

            Initialize();

            if (Op != null)
            {
                SetController(Op);
            }

            if (Screen != null)
            {
                CurrentProfile = Screen.Host;
            }
        }

        /// <summary>
        /// Calls the base first, then reads the screen back from Op and copies its Host into
        /// CurrentProfile, so Screen and CurrentProfile both follow the latest controller.
        /// </summary>
        public void SetController(ScreenHost Op)
        {
            // Op and its screen are both dereferenced below, so both must be non-null on entry.
            Log2.Assert(Op != null && Op.GetScreen() != null, "");

            base.SetController(Op);

            Screen = Op.GetScreen();

            CurrentProfile = Screen.Host;
        }

        /// <summary>
        /// Binds Op as the controller first, then asks it to enter screen E with this instance; the
        /// result is whatever TryEnter returns.
        /// </summary>
        public bool AttachWithHandler(ScreenHost Op, ScreenId E)
        {
            Log2.Assert(Op != null, "");

            SetController(Op);

            return Op.TryEnter(E, this);
        }

        public override void ApplyData(object Ul)
        {
            return ;
        }

        public override void Update() // SKipped all interactions
        {
            return ;
        }

        public override void HandleEvent(ScreenView Da)
        {
            return ;
        }

        /// <summary>
        /// Returns false for every control and event.
        /// </summary>
        public override bool Dispatch(MWINGUIB R, MWINGUILB E)
        {
            return false;
        }

        /// <summary>
        /// Returns true only when MW is non-null and CreateSets produced a collection. The window
        /// and controls inside that collection are not checked here.
        /// </summary>
        public override bool Bind(MessageWindowManager MW)
        {
            if (MW == null)
            {
                Log2.Error("No mwinp");
                return false;
            }

            // If the desktop passed here is null, CreateSets asks MW for it once more and fails if
            // it is still null.
            if (CreateSets(MW, MW.GetDesktop()) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a "Sets" collection to D, or to MW's desktop when D is null, and builds one window
        /// chosen by MW.GetLayout(). Returns the collection, or null if MW is null, no desktop is
        /// found or the collection cannot be added.
        /// </summary>
        public WindowGroup CreateSets(MessageWindowManager MW, CollectionManager D)
        {
            // Cleared first so that every early return leaves MainSets null rather than pointing
            // at a collection from a previous call.
            MainSets = null;

            // Sets

            if (MW == null)
            {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager Desk;

            if (D != null)
            {
                Desk = D;
            }
            else
            {
                // Only this fallback path can fail for lack of a desktop; a non-null D is used as
                // given.
                Desk = MW.GetDesktop();

                if (Desk == null)
                {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            WindowGroup Se = Desk.AddCollection("Sets");

            if (Se != null)
            {
                // LC records whether a layout-specific builder has run; the final check below uses
                // it to fall back to the desktop window.
                bool LC = false;

                // Each builder below calls SetLayout again with its own layout, which replaces
                // this value. For a layout none of the branches match, the collection ends up
                // marked Desktop through CreateMainWindow.
                Se.SetLayout(MW.GetLayout());
                

                // The builder's returned window is not checked. If AddWindow fails, the collection
                // is still returned and MainWindow is null.
                if (MW.GetLayout() == AppGame.Layout.Desktop)
                {
                    CreateMainWindow(Se);
                    LC = true;
                }

                if (MW.GetLayout() == AppGame.Layout.PhonePortrait)
                {
                    CreatePhonePortraitWindow(Se);
                    LC = true;
                }

                if (MW.GetLayout() == AppGame.Layout.PhoneLandscape)
                {
                    CreatePhoneLandscapeWindow(Se);
                    LC = true;
                }

                if (MW.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreateTabletPortraitWindow(Se);
                    LC = true;
                }

                if (MW.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreateTabletLandscapeWindow(Se);
                    LC = true;
                }

                if (!LC && MW.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreatePhonePortraitWindow(Se);
                    LC = true;
                }

                if (!LC && MW.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreatePhoneLandscapeWindow(Se);
                    LC = true;
                }

                // Any layout value other than the five tested gets the 640 by 480 desktop window.
                if (!LC)
                {
                    CreateMainWindow(Se);
                    LC = true;
                }
            }
            else
            {
                Log2.Error("Could not create collection 'Sets'");
                return null;
            }

            // Reached only after the collection was added, so MainSets is non-null whenever this
            // method returns non-null.
            MainSets = Se;

            return MainSets;  
        }

        /// <summary>
        /// Adds a layout's controls to an already existing window W, using the same
        /// layout-to-method mapping as CreateSets. It creates no window and does not change any
        /// collection's layout.
        /// </summary>
        public bool BuildLayout(AppGame.Layout R, MWINGUI W)
        {
            if (W == null)
            {
                Log2.ReportDoesNotExist((Log2.ModuleName)null);
                return false;
            }

            // LC is true after the final fallback in every case. The method therefore returns true
            // whenever W is non-null, even when the Add*Buttons call reported that a control could
            // not be added.
            bool LC = false;

            if (R == AppGame.Layout.Desktop)
            {
                AddBoardButtons(W);
                LC = true;
            }

            if (R == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(W);
                LC = true;
            }

            if (R == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(W);
                LC = true;
            }

            if (R == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(W);
                LC = true;
            }

            if (R == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(W);
                LC = true;
            }

            if (!LC && R == AppGame.Layout.TabletPortrait)
            {
                AddPhonePortraitButtons(W);
                LC = true;
            }

            if (!LC && R == AppGame.Layout.TabletLandscape)
            {
                AddPhoneLandscapeButtons(W);
                LC = true;
            }

            if (!LC)
            {
                AddBoardButtons(W);
                LC = true;
            }

            return LC;
        }

        /// <summary>
        /// Builds the desktop window: 640 by 480 at the origin, with no title bar and no hide or
        /// extra button, and not draggable. Returns null if AddWindow fails. A failure to add
        /// controls is only logged, and the window is still returned.
        /// </summary>
        public MWINGUI CreateMainWindow(WindowGroup O)
        {
            MainWindow = null;

            MWINGUI.WindowOptions I = new MWINGUI.WindowOptions();

            I.Width = 640;
            I.Height = 480;

            I.Placement = MWINGUI.WindowPlacement.Default;
            I.DragMode = MWINGUI.DragMode.None;

            I.HasTitleBar = false;
            I.HasExtraButton = false;
            I.HasHideButton = false;

            I.X = 0f;
            I.Y = 0f;

            I.BorderTexture = "MWIN_TEXBUT_NONE";
            I.HideTexture = null;
            I.ExtraTexture = null;
            I.BackgroundTexture = "MWIN_TEXBUT_NONE";

            I.Font = "MWIN_FONT_DEFAULT";

            I.Title = null;
            I.HideButtonText = null;
            I.ExtraButtonText = null;

            I.TitleKey = null;
            I.HideButtonToken = null;
            I.ExtraButtonToken = null;

            // Set before the window is added; overrides whatever layout CreateSets gave the
            // collection.
            O.SetLayout(AppGame.Layout.Desktop);

            MainWindow = O.AddWindow("MainWin", I);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            MainWindow.SetColour(1f, 1f, 1f, 1f);
            MainWindow.SetScale(1f, 1f);

            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

            MainWindow.SetScrollRange(0f, 0f);

            if (!AddBoardButtons(MainWindow)) // Add buttons
            {
                Log2.Error("Could not add buttons to window");
            }

            // Reached whenever the window was added, including when adding its controls failed.
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Adds the nine desktop controls to W's first group. A background panel holds the set list
        /// on the left, with the texture quality label, field and "?" button below them and a row
        /// of create, edit and delete buttons under those. A second panel sits on the right.
        /// Returns false if any control could not be added.
        /// </summary>
        public bool AddBoardButtons(MWINGUI W)
        {
            // Clears only the nine fields this layout fills. ViewButton and GetPhotoButton keep
            // any values from an earlier phone or tablet build.
            BackgroundButton = null;
            SetButton = null;
            RenderBgButton = null;
            TexQualLabel = null;
            TexQualButton = null;
            CreateButton = null;
            EditButton = null;
            DeleteButton = null;
            TexQualInfoButton = null;

            if (W == null)
            {
                Log2.Error("No window");
                return false;
            }

            // HG starts true and is cleared by each control that could not be added. Later
            // controls are still attempted after a failure, so one missing control does not stop
            // the rest.
            bool HG = true;

            // Add folders

            BackgroundButton = W.GetFirstGroup().AddControl("Bg", MWINGUIB.ControlKind.Text2, "Back1", "", 20f, 105f, 290f, 295f);

            if (BackgroundButton != null)
            {
                BackgroundButton.SetFont("Main");
                BackgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                BackgroundButton.SetScale(1.1f, 1.2f);
                BackgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // The four numbers act as left, top, width and height. The background panel above
            // spans x 20 to 310 and y 105 to 400, and this list sits inside it at x 59 to 270 and
            // y 115 to 310.
            SetButton = W.GetFirstGroup().AddControl("Set", MWINGUIB.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 59f, 115f, 211f, 195f);

            if (SetButton != null)
            {
                SetButton.SetFont("Main");
                SetButton.SetColour(1f, 1f, 1f, 0.7f);
                SetButton.SetScale(0.9f, 0.9f);
                SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // Quality

            TexQualLabel = W.GetFirstGroup().AddControl("TexQualText", MWINGUIB.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Board Texture Quality", 59f, 319f, 211f, 15f);

            if (TexQualLabel != null)
            {
                TexQualLabel.SetFont("Main");
                TexQualLabel.SetColour(1f, 1f, 1f, 0.7f);
                TexQualLabel.SetScale(0.9f, 0.9f);
                TexQualLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                TexQualLabel.SetTextKey("Boards_TexQualText");
            }
            else
            {
                HG = false;
            }

            // The quality field spans x 64 to 264, and the "?" button beside it spans 272 to 295,
            // on the same 22-high row starting at y 335.
            TexQualButton = W.GetFirstGroup().AddControl("TexQual", MWINGUIB.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 64f, 335f, 200f, 22f);

            if (TexQualButton != null)
            {
                TexQualButton.SetFont("Main");
                TexQualButton.SetColour(1f, 1f, 1f, 0.7f);
                TexQualButton.SetScale(0.9f, 0.9f);
                TexQualButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            TexQualInfoButton = W.GetFirstGroup().AddControl("TexQualInfo", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 272f, 335f, 23f, 22f);

            if (TexQualInfoButton != null)
            {
                TexQualInfoButton.SetFont("Main");
                TexQualInfoButton.SetColour(1f, 1f, 1f, 0.7f);
                TexQualInfoButton.SetScale(0.9f, 0.9f);
                TexQualInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // Create, Edit, Delete

            CreateButton = W.GetFirstGroup().AddControl("Create", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Create New Board", 36f, 365f, 129f, 22f);

            if (CreateButton != null)
            {
                CreateButton.SetFont("Main");
                CreateButton.SetColour(1f, 1f, 1f, 0.7f);
                CreateButton.SetScale(0.9f, 0.9f);
                CreateButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                CreateButton.SetTextKey("Boards_Create");
            }
            else
            {
                HG = false;
            }

            // Create spans x 36 to 165, Edit 188 to 238 and Delete 245 to 295, so Delete's right
            // edge lines up with the "?" button above it.
            EditButton = W.GetFirstGroup().AddControl("Edit", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Edit", 188f, 365f, 50f, 22f);

            if (EditButton != null)
            {
                EditButton.SetFont("Main");
                EditButton.SetColour(1f, 1f, 1f, 0.7f);
                EditButton.SetScale(0.9f, 0.9f);
                EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                EditButton.SetTextKey("Boards_Edit");
            }
            else
            {
                HG = false;
            }

            DeleteButton = W.GetFirstGroup().AddControl("Delete", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 245f, 365f, 50f, 22f);

            if (DeleteButton != null)
            {
                DeleteButton.SetFont("Main");
                DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                DeleteButton.SetScale(0.9f, 0.9f);
                DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                DeleteButton.SetTextKey("Boards_Delete");
            }
            else
            {
                HG = false;
            }

            // Render bg

            RenderBgButton = W.GetFirstGroup().AddControl("RenderBg", MWINGUIB.ControlKind.Text2, "Back3", "", 330f, 105f, 290f, 270f);

            // The right panel starts at x 330, 20 past the left panel's edge at 310, and ends at
            // 620. That leaves a 20 margin inside the 640-wide window, matching the left panel's
            // start at 20.
            if (RenderBgButton != null)
            {
                RenderBgButton.SetFont("Main");
                RenderBgButton.SetColour(1f, 1f, 1f, 0.7f);
                RenderBgButton.SetScale(1.1f, 1.2f);
                RenderBgButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // One log line covers all failures; the controls that failed are the ones whose fields
            // are still null.
            if (!HG)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        // Phone
        public MWINGUI CreatePhonePortraitWindow(WindowGroup O)
        {
            // Titled window with a hide button for phone portrait, 640 by 430 and placed at y 50.
            // Return value and failure handling are the same as in CreateMainWindow.
            MainWindow = null;

            MWINGUI.WindowOptions I = new MWINGUI.WindowOptions();

            I.Width = 640;
            I.Height = 430;

            I.Placement = MWINGUI.WindowPlacement.Default;
            I.DragMode = MWINGUI.DragMode.None;

            I.HasTitleBar = true;
            I.HasExtraButton = false;
            I.HasHideButton = true;

            I.X = 0f;
            // Y plus Height comes to 480 in each of the four titled layouts: 50+430, 55+425,
            // 35+445 and 40+440. That matches the desktop window's height.
            I.Y = 50f;

            I.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            I.HideTexture = "MWIN_TEXBUT_DEFAULT";
            I.ExtraTexture = null;
            I.BackgroundTexture = "MWIN_TEXBUT_NONE";

            I.Font = "Main";

            // The same title, back text and keys are used in all four titled layouts; only size,
            // position and layout value differ between them.
            I.Title = "Backgrounds";
            I.HideButtonText = "Back";
            I.ExtraButtonText = null;

            I.TitleKey = "Options_BackgroundsTitle";
            I.HideButtonToken = "Common_ButtonGoBack";
            I.ExtraButtonToken = null;

            O.SetLayout(AppGame.Layout.PhonePortrait);

            MainWindow = O.AddWindow("MainWin", I);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            // The titled windows use 0.7 alpha and centred alignment, while the desktop window
            // uses full opacity and left alignment.
            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);

            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);

            MainWindow.SetScrollRange(0f, 0f);

            if (!AddPhonePortraitButtons(MainWindow)) // Add buttons
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Adds three controls: a tall set list on the right and View and Use Photo buttons beneath
        /// it. Only those three fields are reset. BackgroundButton and the desktop-only fields keep
        /// whatever an earlier build left there.
        /// </summary>
        public bool AddPhonePortraitButtons(MWINGUI W)
        {
            SetButton = null;
            ViewButton = null;

            GetPhotoButton = null;

            if (W == null)
            {
                Log2.Error("No window");
                return false;
            }

            bool HG = true;

            // Add folders

            SetButton = W.GetFirstGroup().AddControl("Set", MWINGUIB.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 360f, 5f, 270f, 360f);

            if (SetButton != null)
            {
                SetButton.SetFont("Main");
                SetButton.SetColour(1f, 1f, 1f, 0.7f);
                SetButton.SetScale(1f, 1f);
                SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // The list spans x 360 to 630. View, at 545 to 630, shares the list's right edge, and
            // Use Photo, at 360 to 535, shares its left edge, with a gap of 10 between the
            // buttons. Both buttons sit at y 380 to 425, inside the 430-high window.
            ViewButton = W.GetFirstGroup().AddControl("View", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "View", 545f, 380f, 85f, 45f);

            if (ViewButton != null)
            {
                // This layout and tablet portrait enable auto-fit on both buttons. Phone landscape
                // enables it on neither, and tablet landscape only on View.
                ViewButton.SetAutoFit(true);

                ViewButton.SetFont("Main");
                ViewButton.SetColour(1f, 1f, 1f, 0.7f);
                ViewButton.SetScale(0.9f, 0.9f);
                ViewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                ViewButton.SetTextKey("Boards_View");
            }
            else
            {
                HG = false;
            }

            GetPhotoButton = W.GetFirstGroup().AddControl("GetPhoto", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 360f, 380f, 175f, 45f);

            if (GetPhotoButton != null)
            {
                GetPhotoButton.SetAutoFit(true);

                GetPhotoButton.SetFont("Main");
                GetPhotoButton.SetColour(1f, 1f, 1f, 0.7f);
                GetPhotoButton.SetScale(1f, 1f);
                GetPhotoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                GetPhotoButton.SetTextKey("Boards_GetPhoto");
            }
            else
            {
                HG = false;
            }

            if (!HG)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        // PhoneLand
        public MWINGUI CreatePhoneLandscapeWindow(WindowGroup O)
        {
            MainWindow = null;

            MWINGUI.WindowOptions I = new MWINGUI.WindowOptions();

            I.Width = 640;
            I.Height = 425;

            I.Placement = MWINGUI.WindowPlacement.Default;
            I.DragMode = MWINGUI.DragMode.None;

            I.HasTitleBar = true;
            I.HasExtraButton = false;
            I.HasHideButton = true;

            I.X = 0f;
            I.Y = 55f;

            I.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            I.HideTexture = "MWIN_TEXBUT_DEFAULT";
            I.ExtraTexture = null;
            I.BackgroundTexture = "MWIN_TEXBUT_NONE";

            I.Font = "Main";

            I.Title = "Backgrounds";
            I.HideButtonText = "Back";
            I.ExtraButtonText = null;

            I.TitleKey = "Options_BackgroundsTitle";
            I.HideButtonToken = "Common_ButtonGoBack";
            I.ExtraButtonToken = null;

            O.SetLayout(AppGame.Layout.PhoneLandscape);

            MainWindow = O.AddWindow("MainWin", I);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);

            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);

            MainWindow.SetScrollRange(0f, 0f);

            if (!AddPhoneLandscapeButtons(MainWindow)) // Add buttons
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Adds the same three controls as the phone portrait version, narrower and without
        /// auto-fit, for the 425-high landscape window.
        /// </summary>
        public bool AddPhoneLandscapeButtons(MWINGUI W)
        {
            SetButton = null;
            ViewButton = null;

            GetPhotoButton = null;

            if (W == null)
            {
                Log2.Error("No window");
                return false;
            }

            bool HG = true;

            // Add folders

            SetButton = W.GetFirstGroup().AddControl("Set", MWINGUIB.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 425f, 10f, 205f, 345f);

            if (SetButton != null)
            {
                SetButton.SetFont("Main");
                SetButton.SetColour(1f, 1f, 1f, 0.7f);
                SetButton.SetScale(1f, 1f);
                SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // The list spans x 425 to 630 and y 10 to 355. View spans 565 to 630 and Use Photo 425
            // to 555, both at y 370 to 415: again 10 apart and aligned to the list's edges.
            ViewButton = W.GetFirstGroup().AddControl("View", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "View", 565f, 370f, 65f, 45f);

            if (ViewButton != null)
            {
                ViewButton.SetFont("Main");
                ViewButton.SetColour(1f, 1f, 1f, 0.7f);
                ViewButton.SetScale(0.9f, 0.9f);
                ViewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                ViewButton.SetTextKey("Boards_View");
            }
            else
            {
                HG = false;
            }

            GetPhotoButton = W.GetFirstGroup().AddControl("GetPhoto", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 425f, 370f, 130f, 45f);

            if (GetPhotoButton != null)
            {
                GetPhotoButton.SetFont("Main");
                GetPhotoButton.SetColour(1f, 1f, 1f, 0.7f);
                GetPhotoButton.SetScale(1f, 1f);
                GetPhotoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                GetPhotoButton.SetTextKey("Boards_GetPhoto");
            }
            else
            {
                HG = false;
            }

            if (!HG)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }


        // Tablet
        public MWINGUI CreateTabletPortraitWindow(WindowGroup O)
        {
            // Titled window for tablet portrait, 640 by 445 at y 35, built and checked the same
            // way as the phone windows.
            MainWindow = null;

            MWINGUI.WindowOptions I = new MWINGUI.WindowOptions();

            I.Width = 640;
            I.Height = 445;

            I.Placement = MWINGUI.WindowPlacement.Default;
            I.DragMode = MWINGUI.DragMode.None;

            I.HasTitleBar = true;
            I.HasExtraButton = false;
            I.HasHideButton = true;

            I.X = 0f;
            I.Y = 35f;

            I.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            I.HideTexture = "MWIN_TEXBUT_DEFAULT";
            I.ExtraTexture = null;
            I.BackgroundTexture = "MWIN_TEXBUT_NONE";

            I.Font = "Main";

            I.Title = "Backgrounds";
            I.HideButtonText = "Back";
            I.ExtraButtonText = null;

            I.TitleKey = "Options_BackgroundsTitle";
            I.HideButtonToken = "Common_ButtonGoBack";
            I.ExtraButtonToken = null;

            O.SetLayout(AppGame.Layout.TabletPortrait);

            MainWindow = O.AddWindow("MainWin", I);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);

            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);

            MainWindow.SetScrollRange(0f, 0f);

            if (!AddTabletPortraitButtons(MainWindow)) // Add buttons
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Adds four controls on the left side: a background panel framing the list, with View and
        /// Use Photo beneath the list but inside the panel. Unlike the phone builders, it also
        /// resets and fills BackgroundButton. The desktop-only fields are left untouched.
        /// </summary>
        public bool AddTabletPortraitButtons(MWINGUI W)
        {
            BackgroundButton = null;
            SetButton = null;
            ViewButton = null;

            GetPhotoButton = null;

            if (W == null)
            {
                Log2.Error("No window");
                return false;
            }

            bool HG = true;

            // Add folders

            BackgroundButton = W.GetFirstGroup().AddControl("Bg", MWINGUIB.ControlKind.Text2, "Back1", "", 20f, 15f, 270f, 365f);

            if (BackgroundButton != null)
            {
                BackgroundButton.SetFont("Main");
                BackgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                BackgroundButton.SetScale(1.1f, 1.2f);
                BackgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            SetButton = W.GetFirstGroup().AddControl("Set", MWINGUIB.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 40f, 25f, 230f, 305f);

            if (SetButton != null)
            {
                SetButton.SetFont("Main");
                SetButton.SetColour(1f, 1f, 1f, 0.7f);
                SetButton.SetScale(1f, 1f);
                SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // The panel spans x 20 to 290 and y 15 to 380, and the list x 40 to 270 and y 25 to
            // 330. View, at 200 to 270, and Use Photo, at 40 to 185, sit at y 340 to 370. They
            // line up with the list's edges and stay above the panel's bottom at 380.
            ViewButton = W.GetFirstGroup().AddControl("View", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "View", 200f, 340f, 70f, 30f);

            if (ViewButton != null)
            {
                ViewButton.SetAutoFit(true);

                ViewButton.SetFont("Main");
                ViewButton.SetColour(1f, 1f, 1f, 0.7f);
                ViewButton.SetScale(0.9f, 0.9f);
                ViewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                ViewButton.SetTextKey("Boards_View");
            }
            else
            {
                HG = false;
            }

            GetPhotoButton = W.GetFirstGroup().AddControl("GetPhoto", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 40f, 340f, 145f, 30f);

            if (GetPhotoButton != null)
            {
                GetPhotoButton.SetAutoFit(true);

                GetPhotoButton.SetFont("Main");
                GetPhotoButton.SetColour(1f, 1f, 1f, 0.7f);
                GetPhotoButton.SetScale(1f, 1f);
                GetPhotoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                GetPhotoButton.SetTextKey("Boards_GetPhoto");
            }
            else
            {
                HG = false;
            }

            if (!HG)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        // Table Land
        public MWINGUI CreateTabletLandscapeWindow(WindowGroup O)
        {
            // Titled window for tablet landscape, 640 by 440 at y 40, built and checked the same
            // way as the other titled windows.
            MainWindow = null;

            MWINGUI.WindowOptions I = new MWINGUI.WindowOptions();

            I.Width = 640;
            I.Height = 440;

            I.Placement = MWINGUI.WindowPlacement.Default;
            I.DragMode = MWINGUI.DragMode.None;

            I.HasTitleBar = true;
            I.HasExtraButton = false;
            I.HasHideButton = true;

            I.X = 0f;
            I.Y = 40f;

            I.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            I.HideTexture = "MWIN_TEXBUT_DEFAULT";
            I.ExtraTexture = null;
            I.BackgroundTexture = "MWIN_TEXBUT_NONE";

            I.Font = "Main";

            I.Title = "Backgrounds";
            I.HideButtonText = "Back";
            I.ExtraButtonText = null;

            I.TitleKey = "Options_BackgroundsTitle";
            I.HideButtonToken = "Common_ButtonGoBack";
            I.ExtraButtonToken = null;

            O.SetLayout(AppGame.Layout.TabletLandscape);

            MainWindow = O.AddWindow("MainWin", I);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            MainWindow.SetColour(1f, 1f, 1f, 0.7f);
            MainWindow.SetScale(1f, 1f);

            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);

            MainWindow.SetScrollRange(0f, 0f);

            if (!AddTabletLandscapeButtons(MainWindow)) // Add buttons
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Adds the same four controls as tablet portrait, narrower, for the landscape window; only
        /// View uses auto-fit here.
        /// </summary>
        public bool AddTabletLandscapeButtons(MWINGUI W)
        {
            BackgroundButton = null;
            SetButton = null;
            ViewButton = null;

            GetPhotoButton = null;

            if (W == null)
            {
                Log2.Error("No window");
                return false;
            }

            bool HG = true;

            // Add folders

            BackgroundButton = W.GetFirstGroup().AddControl("Bg", MWINGUIB.ControlKind.Text2, "Back1", "", 15f, 15f, 210f, 365f);

            if (BackgroundButton != null)
            {
                BackgroundButton.SetFont("Main");
                BackgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                BackgroundButton.SetScale(1.1f, 1.2f);
                BackgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            SetButton = W.GetFirstGroup().AddControl("Set", MWINGUIB.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 25f, 25f, 190f, 305f);

            if (SetButton != null)
            {
                SetButton.SetFont("Main");
                SetButton.SetColour(1f, 1f, 1f, 0.7f);
                SetButton.SetScale(1f, 1f);
                SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                HG = false;
            }

            // The panel spans x 15 to 225 and the list 25 to 215. View spans 155 to 215 and Use
            // Photo 25 to 145, 10 apart, both at y 340 to 370.
            ViewButton = W.GetFirstGroup().AddControl("View", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "View", 155f, 340f, 60f, 30f);

            if (ViewButton != null)
            {
                ViewButton.SetAutoFit(true);

                ViewButton.SetFont("Main");
                ViewButton.SetColour(1f, 1f, 1f, 0.7f);
                ViewButton.SetScale(0.9f, 0.9f);
                ViewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                ViewButton.SetTextKey("Boards_View");
            }
            else
            {
                HG = false;
            }

            GetPhotoButton = W.GetFirstGroup().AddControl("GetPhoto", MWINGUIB.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 25f, 340f, 120f, 30f);

            if (GetPhotoButton != null)
            {
                GetPhotoButton.SetFont("Main");
                GetPhotoButton.SetColour(1f, 1f, 1f, 0.7f);
                GetPhotoButton.SetScale(1f, 1f);
                GetPhotoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                GetPhotoButton.SetTextKey("Boards_GetPhoto");
            }
            else
            {
                HG = false;
            }

            if (!HG)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Nulls the collection, the window and all eleven control fields, but not CurrentProfile.
        /// The constructors call it before any controller is bound.
        /// </summary>
        public override void Initialize()
        {
            MainSets = null;

            MainWindow = null;

            BackgroundButton = null;
            SetButton = null;
            RenderBgButton = null;
            ViewButton = null;
            TexQualLabel = null;
            TexQualButton = null;
            CreateButton = null;
            EditButton = null;
            DeleteButton = null;
            TexQualInfoButton = null;

            GetPhotoButton = null;
        }
    }
}
