/*
 * Builds an "Upgrades" window collection for a screen and fills it with sixteen controls whose
 * positions depend on the device layout. Bind passes the message window manager to
 * CreateUpgradesCollection. That method adds the collection to a collection manager, picks one of
 * five window builders by the manager's layout, and stores the group in UpgradesCollection. Each
 * builder adds a 640 by 480 window named MainWin, calls its matching Add method to create the
 * controls into the shared fields, and registers the screen as the window's popup menu.
 * AttachWithOptions sets the controller before asking the host to enter the screen. The data,
 * update and event hooks change nothing, and Dispatch handles no control.
 */
namespace DeckGenerator
{
    /// <summary>
    /// A screen element whose own code only builds and holds its window. The fields keep the
    /// controls from the most recent build, and the lifecycle overrides leave data, updates and
    /// events untouched.
    /// </summary>
    public class UpgradeScreen : Core.ScreenElement
    {
        /// <summary>
        /// Host object read from Screen.Host. SetController overwrites it each time a controller is
        /// set. Initialize does not touch it, so only the constructors reset it to null.
        /// </summary>
        public App.AppGame LayoutInfo;
        /// <summary>
        /// The "Upgrades" group from the last CreateUpgradesCollection call. It is nulled at the
        /// start of each call, so it stays null when the manager, the desktop or the collection is
        /// missing.
        /// </summary>
        public Core.WindowGroup UpgradesCollection;
        /// <summary>
        /// Window added by the most recent window builder. Each builder nulls it first, so a failed
        /// AddWindow leaves it null rather than pointing at an earlier window.
        /// </summary>
        public Core.Window MainWindow;
        /// <summary>
        /// The sixteen control fields from here down are shared by all five Add methods. Each
        /// method nulls every one, then assigns whatever AddControl returns. After a partial
        /// failure, the fields that failed are null and the rest refer to controls in the newest
        /// window.
        /// </summary>
        public Core.Control BackgroundOverlay;
        public Core.Control BackgroundPanel;
        /// <summary>
        /// Although named as a button, this field is created with ControlKind.Text2 and an empty
        /// caption in every layout, like the two background fields. The navigation, Details,
        /// Purchase and Done fields use ControlKind.Button.
        /// </summary>
        public Core.Control PacksButton;
        public Core.Control DetailsButton;
        public Core.Control PurchaseButton;
        public Core.Control DoneButton;
        public Core.Control DescriptionLabel;
        public Core.Control PriceLabel;
        public Core.Control PrevPackButton;
        public Core.Control NextPackButton;
        public Core.Control CurrentGameLabel;
        public Core.Control PrevGameButton;
        public Core.Control NextGameButton;
        public Core.Control UpgradeBoxBackground;
        public Core.Control UpgradeBoxLabel;
        public Core.Control UpgradeBoxPicture;
        /// <summary>
        /// Runs the base constructor, clears every field through Initialize, then binds to the host
        /// when one is given. With a null host no controller is set, and LayoutInfo is taken from
        /// Screen only if the base already provided one.
        /// </summary>
        public UpgradeScreen(Core.MessageWindowManager manager, Core.ScreenHost host)
            : base(manager, host)
        {
            LayoutInfo = null;
            Initialize();
            if (host != null)
            {
                SetController(host);
            }
            // Reads Screen again after SetController. When SetController ran, this repeats the
            // value it already stored; when the host was null, it is the only place LayoutInfo can
            // be filled.
            if (Screen != null)
            {
                LayoutInfo = Screen.Host;
            }
        }
        /// <summary>
        /// Same sequence as the other constructor, differing only in the base constructor it calls,
        /// which receives no message window manager.
        /// </summary>
        public UpgradeScreen(Core.ScreenHost host)
            : base(host)
        {
            LayoutInfo = null;
            Initialize();
            if (host != null)
            {
                SetController(host);
            }
            if (Screen != null)
            {
                LayoutInfo = Screen.Host;
            }
        }
        /// <summary>
        /// Hands the host to the base class, then caches the host's screen in Screen and that
        /// screen's Host in LayoutInfo. The caller must pass a host whose GetScreen returns a
        /// screen, because Screen.Host is read straight away on the last line.
        /// </summary>
        public void SetController(Core.ScreenHost host)
        {
            // The && stops before GetScreen when host is null, so evaluating the assertion never
            // dereferences a null host.
            global::App.Log2.Assert((host != null) && host.GetScreen() != null, "");
            base.SetController(host);
            // GetScreen is called again here rather than reusing the asserted value. Screen must
            // be assigned before the next line reads its Host.
            Screen = host.GetScreen();
            LayoutInfo = Screen.Host;
        }
        /// <summary>
        /// Binds to the host, then asks it to enter the screen named by screenId with this
        /// instance; the bool is whatever TryEnter reports. SetController runs first, so Screen and
        /// LayoutInfo already reflect this host when TryEnter receives the screen.
        /// </summary>
        public bool AttachWithOptions(Core.ScreenHost host, App.ScreenId screenId)
        {
            // This check covers only the host; the GetScreen requirement is asserted inside
            // SetController.
            global::App.Log2.Assert(host != null, "");
            SetController(host);
            return host.TryEnter(screenId, this);
        }
        /// <summary>
        /// Accepts and ignores any data object. Nothing on this screen is filled from it, so labels
        /// keep their build-time text such as "Unset", "Description:" and "Price:".
        /// </summary>
        public override void ApplyData(object data)
        {
        }
        /// <summary>
        /// Neither per-frame updates here nor view events in HandleEvent change any state of this
        /// screen.
        /// </summary>
        public override void Update()
        {
        }
        public override void HandleEvent(Core.ScreenView view)
        {
        }
        /// <summary>
        /// Returns false for every control and event, so no press of Details, Purchase, Done or the
        /// arrows is reported as handled by this screen.
        /// </summary>
        public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
        {
            return false;
        }
        /// <summary>
        /// Creates the window collection on the manager's desktop. A true result means only that
        /// the "Upgrades" group was added, since CreateUpgradesCollection returns the group even
        /// when its window builder failed.
        /// </summary>
        public override bool Bind(Core.MessageWindowManager manager)
        {
            if (manager == null)
            {
                global::App.Log2.Error("No mwinp");
                return false;
            }
            // Trace: if GetDesktop returns null both here and inside the call,
            // CreateUpgradesCollection sees a null collections argument, falls back to GetDesktop,
            // logs "Could not get default desktop" and returns null, so Bind returns false.
            if (CreateUpgradesCollection(manager, manager.GetDesktop()) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds an "Upgrades" group to the given collection manager, or to the manager's desktop
        /// when none is given. It sets the group's layout from manager.GetLayout() and builds the
        /// one window that matches it. Returns the group, also stored in UpgradesCollection, or
        /// null with an error logged.
        /// </summary>
        public Core.WindowGroup CreateUpgradesCollection(Core.MessageWindowManager manager, Core.CollectionManager collections)
        {
            // Cleared before any check, so each early return leaves the field null instead of
            // holding a group from an earlier call.
            UpgradesCollection = null;
            if (manager == null)
            {
                global::App.Log2.Error("No mwinp");
                return null;
            }
            Core.CollectionManager collectionManager;
            // An explicit collection manager wins. Only a null one falls back to the desktop,
            // which must then exist.
            if (collections != null)
            {
                collectionManager = collections;
            }
            else
            {
                collectionManager = manager.GetDesktop();
                if (collectionManager == null)
                {
                    global::App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            Core.WindowGroup group = collectionManager.AddCollection("Upgrades");
            if (group != null)
            {
                bool handled = false;
                // The layout set here is provisional, because each window builder calls
                // group.SetLayout again with its own layout. For a layout value outside the five
                // named ones, the group therefore ends up marked Desktop by CreateDesktopWindow.
                group.SetLayout(manager.GetLayout());
                // The layout checks are separate ifs rather than else-ifs. Each of the five named
                // layouts maps to its own builder, and handled records that one ran so the final
                // default is skipped.
                if (manager.GetLayout() == global::App.AppGame.Layout.Desktop)
                {
                    CreateDesktopWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == global::App.AppGame.Layout.PhonePortrait)
                {
                    CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == global::App.AppGame.Layout.PhoneLandscape)
                {
                    CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == global::App.AppGame.Layout.TabletPortrait)
                {
                    CreateTabletPortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == global::App.AppGame.Layout.TabletLandscape)
                {
                    CreateTabletLandscapeWindow(group);
                    handled = true;
                }
                if ((!handled) && (manager.GetLayout() == global::App.AppGame.Layout.TabletPortrait))
                {
                    CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if ((!handled) && (manager.GetLayout() == global::App.AppGame.Layout.TabletLandscape))
                {
                    CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                // Reached only by a layout value other than the five named ones, because each of
                // those sets handled above. Such a value gets the desktop window.
                if (!handled)
                {
                    CreateDesktopWindow(group);
                    handled = true;
                }
            }
            else
            {
                global::App.Log2.Error("Could not create collection 'Upgrades'");
                return null;
            }
            // The window the builder returned is not checked, so the group is stored and returned
            // even when AddWindow failed and MainWindow is null.
            UpgradesCollection = group;
            return group;
        }
        /// <summary>
        /// Fills an existing window with the control set for the given layout, without creating a
        /// window or touching any group, and replaces all sixteen control fields. Layouts are
        /// dispatched as in CreateUpgradesCollection, with unlisted values getting the desktop
        /// controls.
        /// </summary>
        public bool PopulateForLayout(App.AppGame.Layout layout, Core.Window window)
        {
            if (window == null)
            {
                // A missing window is reported through ReportDoesNotExist with no module name, not
                // through Error as the other methods do.
                global::App.Log2.ReportDoesNotExist((global::App.Log2.ModuleName)null);
                return false;
            }
            bool handled = false;
            if (layout == global::App.AppGame.Layout.Desktop)
            {
                AddDesktopButtons(window);
                handled = true;
            }
            if (layout == global::App.AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(window);
                handled = true;
            }
            if (layout == global::App.AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(window);
                handled = true;
            }
            if (layout == global::App.AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(window);
                handled = true;
            }
            if (layout == global::App.AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(window);
                handled = true;
            }
            if ((!handled) && (layout == global::App.AppGame.Layout.TabletPortrait))
            {
                AddPhonePortraitButtons(window);
                handled = true;
            }
            if ((!handled) && (layout == global::App.AppGame.Layout.TabletLandscape))
            {
                AddPhoneLandscapeButtons(window);
                handled = true;
            }
            if (!handled)
            {
                AddDesktopButtons(window);
                handled = true;
            }
            // handled is set whether or not the chosen Add method succeeded, so any non-null
            // window yields true. A caller that needs to know about failed controls must inspect
            // the fields for nulls.
            return handled;
        }
        /// <summary>
        /// Adds the "MainWin" window to the group for the desktop layout, styles it, fills it with
        /// AddDesktopButtons and makes this screen its popup menu. group must be non-null because
        /// it is dereferenced unchecked. If AddWindow returns null, this returns null and
        /// MainWindow stays null.
        /// </summary>
        public Core.Window CreateDesktopWindow(Core.WindowGroup group)
        {
            MainWindow = null;
            // All five builders use these same options: fixed at 0,0 with no dragging, no title
            // bar, no hide or extra button, and MWIN_TEXBUT_NONE for background and border. Every
            // control position in the Add methods lies inside this 640 by 480 area.
            Core.Window.WindowOptions options = new Core.Window.WindowOptions { Placement = Core.Window.WindowPlacement.Default, X = 0, Y = 0, Width = 640, Height = 480, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", Title = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", HideButtonText = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            // Overrides the layout CreateUpgradesCollection set on the group, which changes
            // anything only when that layout was an unlisted value.
            group.SetLayout(global::App.AppGame.Layout.Desktop);
            MainWindow = group.AddWindow("MainWin", options);
            if (MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            // Desktop and phone-landscape windows use colour (0,0,0,1), scale 1 and left
            // alignment. Phone portrait uses (1,1,1,1) instead, and the two tablet builders use
            // (0,0,0,0), scale 0 and centre alignment.
            MainWindow.SetColour(0, 0, 0, 1);
            MainWindow.SetScale(1, 1);
            MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0, 0);
            // A failed control is logged here but does not stop the build. The window is still
            // registered and returned, with the missing controls left as null fields.
            if (!AddDesktopButtons(MainWindow))
            {
                global::App.Log2.Error("Could not add buttons to window");
            }
            // Registering this screen is the last step and is reached whenever AddWindow
            // succeeded, whatever the Add method reported.
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Creates the sixteen desktop controls in the window's first group and stores them in the
        /// shared fields. Returns false if the window is null or any AddControl returned null. The
        /// four numbers after the caption read as left, top, width and height, which the row
        /// arithmetic below bears out.
        /// </summary>
        public bool AddDesktopButtons(Core.Window window)
        {
            // Clearing first means a null window or a failed AddControl cannot leave a field
            // pointing at a control from a previously built window.
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
            if (window == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }
            // success only ever turns false. Every control is attempted even after a failure, and
            // the single error at the end reports them together.
            bool success = true;
            // Top band centred across the window: 90 + 460 = 550, leaving 90 units on each side of
            // the 640-wide window. Backgrounds use colour (1,1,1,1), the upgrade-box pieces
            // (1,1,1,0.75), and all text and buttons (1,1,1,0.7).
            BackgroundOverlay = window.GetFirstGroup().AddControl("Bg2", Core.Control.ControlKind.Text2, "Back1", "", 90, 0, 460, 125);
            if (BackgroundOverlay != null)
            {
                BackgroundOverlay.SetFont("Main");
                BackgroundOverlay.SetColour(1, 1, 1, 1);
                BackgroundOverlay.SetScale(1, 1);
                BackgroundOverlay.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Main panel spans 130 to 510 across and 140 to 435 down, the same horizontal span as
            // the pack row.
            BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 130, 140, 380, 295);
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1, 1, 1, 1);
                BackgroundPanel.SetScale(1, 1);
                BackgroundPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Pack row at y 10: PrevPack 130 to 170, Packs 180 to 460, NextPack 470 to 510. The
            // arrows bracket the Packs field with 10-unit gaps and line up with the panel edges.
            PacksButton = window.GetFirstGroup().AddControl("Packs", Core.Control.ControlKind.Text2, "Back3", "", 180, 10, 280, 30);
            if (PacksButton != null)
            {
                PacksButton.SetFont("Main");
                PacksButton.SetColour(1, 1, 1, 0.7f);
                PacksButton.SetScale(1, 1);
                PacksButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Action row at y 85: Details 95 to 175, Purchase 240 to 400, Done 460 to 540. The
            // captions "Games List", "Instant Upgrade!" and "Later" are set only here and are not
            // changed anywhere in this class.
            DetailsButton = window.GetFirstGroup().AddControl("Details", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Games List", 95, 85, 80, 30);
            if (DetailsButton != null)
            {
                DetailsButton.SetFont("Main");
                DetailsButton.SetColour(1, 1, 1, 0.7f);
                DetailsButton.SetScale(1, 1);
                DetailsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Purchase is centred in the window: (640 − 160) / 2 = 240.
            PurchaseButton = window.GetFirstGroup().AddControl("Purchase", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Upgrade!", 240, 85, 160, 30);
            if (PurchaseButton != null)
            {
                PurchaseButton.SetFont("Main");
                PurchaseButton.SetColour(1, 1, 1, 0.7f);
                PurchaseButton.SetScale(1, 1);
                PurchaseButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DoneButton = window.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Later", 460, 85, 80, 30);
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1, 1, 1, 0.7f);
                DoneButton.SetScale(1, 1);
                DoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Description and Price share the row at y 50 and are drawn at 0.9 scale. Description
            // is left-aligned from 180, and Price is right-aligned within 385 to 460, so Price
            // ends at the same 460 as the Packs field above it.
            DescriptionLabel = window.GetFirstGroup().AddControl("Desc", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Description:", 180, 50, 200, 30);
            if (DescriptionLabel != null)
            {
                DescriptionLabel.SetFont("Main");
                DescriptionLabel.SetColour(1, 1, 1, 0.7f);
                DescriptionLabel.SetScale(0.9f, 0.9f);
                DescriptionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                success = false;
            }
            PriceLabel = window.GetFirstGroup().AddControl("Price", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Price:", 385, 50, 75, 30);
            if (PriceLabel != null)
            {
                PriceLabel.SetFont("Main");
                PriceLabel.SetColour(1, 1, 1, 0.7f);
                PriceLabel.SetScale(0.9f, 0.9f);
                PriceLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
            }
            else
            {
                success = false;
            }
            PrevPackButton = window.GetFirstGroup().AddControl("PrevPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 130, 10, 40, 30);
            if (PrevPackButton != null)
            {
                PrevPackButton.SetFont("Main");
                PrevPackButton.SetColour(1, 1, 1, 0.7f);
                PrevPackButton.SetScale(1, 1);
                PrevPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextPackButton = window.GetFirstGroup().AddControl("NextPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 470, 10, 40, 30);
            if (NextPackButton != null)
            {
                NextPackButton.SetFont("Main");
                NextPackButton.SetColour(1, 1, 1, 0.7f);
                NextPackButton.SetScale(1, 1);
                NextPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Game row at y 440: PrevGame 130 to 170, CurGameName 175 to 465 on the "Black"
            // texture with the placeholder "Unset", NextGame 470 to 510. This again matches the
            // panel's 130 to 510 span.
            CurrentGameLabel = window.GetFirstGroup().AddControl("CurGameName", Core.Control.ControlKind.Text2, "Black", "Unset", 175, 440, 290, 30);
            if (CurrentGameLabel != null)
            {
                CurrentGameLabel.SetFont("Main");
                CurrentGameLabel.SetColour(1, 1, 1, 0.7f);
                CurrentGameLabel.SetScale(0.9f, 0.9f);
                CurrentGameLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevGameButton = window.GetFirstGroup().AddControl("PrevGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 130, 440, 40, 30);
            if (PrevGameButton != null)
            {
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1, 1, 1, 0.7f);
                PrevGameButton.SetScale(1, 1);
                PrevGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextGameButton = window.GetFirstGroup().AddControl("NextGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 470, 440, 40, 30);
            if (NextGameButton != null)
            {
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1, 1, 1, 0.7f);
                NextGameButton.SetScale(1, 1);
                NextGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Upgrade box: a "Back3" frame at 320 to 615 by 135 to 215. The caption and an empty
            // picture slot are inset 10 units and stacked at y 140 and 175. All three use scale
            // 1.3 by 1.42, unlike every other control in this method.
            UpgradeBoxBackground = window.GetFirstGroup().AddControl("UpgradeBoxBg", Core.Control.ControlKind.Text2, "Back3", "", 320, 135, 295, 80);
            if (UpgradeBoxBackground != null)
            {
                UpgradeBoxBackground.SetFont("Main");
                UpgradeBoxBackground.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxBackground.SetScale(1.3f, 1.42f);
                UpgradeBoxBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxLabel = window.GetFirstGroup().AddControl("UpgradeBoxText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Upgrade Your App !", 330, 140, 275, 30);
            if (UpgradeBoxLabel != null)
            {
                UpgradeBoxLabel.SetFont("Main");
                UpgradeBoxLabel.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxLabel.SetScale(1.3f, 1.42f);
                UpgradeBoxLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxPicture = window.GetFirstGroup().AddControl("UpgradeBoxPic", Core.Control.ControlKind.Text2, "Black", "", 330, 175, 275, 30);
            if (UpgradeBoxPicture != null)
            {
                UpgradeBoxPicture.SetFont("Main");
                UpgradeBoxPicture.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxPicture.SetScale(1.3f, 1.42f);
                UpgradeBoxPicture.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Any failed control makes the method return false after one log line. The controls
            // that were created stay in the window and in their fields.
            if (!success)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the phone-portrait window with the same options as the desktop one. It differs in
        /// the layout given to the group, the Add method it calls, and the colour (1,1,1,1).
        /// </summary>
        public Core.Window CreatePhonePortraitWindow(Core.WindowGroup group)
        {
            MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions { Placement = Core.Window.WindowPlacement.Default, X = 0, Y = 0, Width = 640, Height = 480, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", Title = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", HideButtonText = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            group.SetLayout(global::App.AppGame.Layout.PhonePortrait);
            MainWindow = group.AddWindow("MainWin", options);
            if (MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1, 1, 1, 1);
            MainWindow.SetScale(1, 1);
            MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0, 0);
            if (!AddPhonePortraitButtons(MainWindow))
            {
                global::App.Log2.Error("Could not add buttons to window");
            }
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Phone-portrait version of the control set, with the same sixteen names, kinds, textures
        /// and captions except that Details reads "Games". It is laid out with taller 45-unit rows,
        /// and AutoFit is turned on for the pack row, the action row and the game row.
        /// </summary>
        public bool AddPhonePortraitButtons(Core.Window window)
        {
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
            if (window == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }
            bool success = true;
            // Top band covers the full width, 0 to 640. The two backgrounds here are scaled 1.8 by
            // 2.3 rather than 1.
            BackgroundOverlay = window.GetFirstGroup().AddControl("Bg2", Core.Control.ControlKind.Text2, "Back1", "", 0, 0, 640, 150);
            if (BackgroundOverlay != null)
            {
                BackgroundOverlay.SetFont("Main");
                BackgroundOverlay.SetColour(1, 1, 1, 1);
                BackgroundOverlay.SetScale(1.8f, 2.3f);
                BackgroundOverlay.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Main panel spans 80 to 560 across and 165 to 427 down, below the action row, which
            // ends at 97 + 45 = 142.
            BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 80, 165, 480, 262);
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1, 1, 1, 1);
                BackgroundPanel.SetScale(1.8f, 2.3f);
                BackgroundPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // On each control that gets it, SetAutoFit is called before the font and colour. The
            // pack row runs PrevPack 20 to 90, Packs 105 to 545, NextPack 555 to 625.
            PacksButton = window.GetFirstGroup().AddControl("Packs", Core.Control.ControlKind.Text2, "Back3", "", 105, 10, 440, 45);
            if (PacksButton != null)
            {
                PacksButton.SetAutoFit(true);
                PacksButton.SetFont("Main");
                PacksButton.SetColour(1, 1, 1, 0.7f);
                PacksButton.SetScale(1, 1);
                PacksButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Action row at y 97 with 15-unit side margins: Details 15 to 150 and Done 490 to 625.
            DetailsButton = window.GetFirstGroup().AddControl("Details", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Games", 15, 97, 135, 45);
            if (DetailsButton != null)
            {
                DetailsButton.SetAutoFit(true);
                DetailsButton.SetFont("Main");
                DetailsButton.SetColour(1, 1, 1, 0.7f);
                DetailsButton.SetScale(1, 1);
                DetailsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Purchase is centred: (640 − 280) / 2 = 180, ending at 460.
            PurchaseButton = window.GetFirstGroup().AddControl("Purchase", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Upgrade!", 180, 97, 280, 45);
            if (PurchaseButton != null)
            {
                PurchaseButton.SetAutoFit(true);
                PurchaseButton.SetFont("Main");
                PurchaseButton.SetColour(1, 1, 1, 0.7f);
                PurchaseButton.SetScale(1, 1);
                PurchaseButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DoneButton = window.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Later", 490, 97, 135, 45);
            if (DoneButton != null)
            {
                DoneButton.SetAutoFit(true);
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1, 1, 1, 0.7f);
                DoneButton.SetScale(1, 1);
                DoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Description spans 15 to 485 left-aligned and Price 490 to 625 right-aligned, both at
            // y 60. They sit between the pack row, which ends at 55, and the action row, which
            // starts at 97; neither gets AutoFit.
            DescriptionLabel = window.GetFirstGroup().AddControl("Desc", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Description:", 15, 60, 470, 30);
            if (DescriptionLabel != null)
            {
                DescriptionLabel.SetFont("Main");
                DescriptionLabel.SetColour(1, 1, 1, 0.7f);
                DescriptionLabel.SetScale(0.9f, 0.9f);
                DescriptionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                success = false;
            }
            PriceLabel = window.GetFirstGroup().AddControl("Price", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Price:", 490, 60, 135, 30);
            if (PriceLabel != null)
            {
                PriceLabel.SetFont("Main");
                PriceLabel.SetColour(1, 1, 1, 0.7f);
                PriceLabel.SetScale(0.9f, 0.9f);
                PriceLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
            }
            else
            {
                success = false;
            }
            PrevPackButton = window.GetFirstGroup().AddControl("PrevPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 20, 10, 70, 45);
            if (PrevPackButton != null)
            {
                PrevPackButton.SetAutoFit(true);
                PrevPackButton.SetFont("Main");
                PrevPackButton.SetColour(1, 1, 1, 0.7f);
                PrevPackButton.SetScale(1, 1);
                PrevPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextPackButton = window.GetFirstGroup().AddControl("NextPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 555, 10, 70, 45);
            if (NextPackButton != null)
            {
                NextPackButton.SetAutoFit(true);
                NextPackButton.SetFont("Main");
                NextPackButton.SetColour(1, 1, 1, 0.7f);
                NextPackButton.SetScale(1, 1);
                NextPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Game row at y 431 has no gaps: PrevGame 80 to 150, CurGameName 150 to 490, NextGame
            // 490 to 560. It is centred with 80 units on either side.
            CurrentGameLabel = window.GetFirstGroup().AddControl("CurGameName", Core.Control.ControlKind.Text2, "Black", "Unset", 150, 431, 340, 45);
            if (CurrentGameLabel != null)
            {
                CurrentGameLabel.SetAutoFit(true);
                CurrentGameLabel.SetFont("Main");
                CurrentGameLabel.SetColour(1, 1, 1, 0.7f);
                CurrentGameLabel.SetScale(0.9f, 0.9f);
                CurrentGameLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevGameButton = window.GetFirstGroup().AddControl("PrevGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 80, 431, 70, 45);
            if (PrevGameButton != null)
            {
                PrevGameButton.SetAutoFit(true);
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1, 1, 1, 0.7f);
                PrevGameButton.SetScale(1, 1);
                PrevGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextGameButton = window.GetFirstGroup().AddControl("NextGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 490, 431, 70, 45);
            if (NextGameButton != null)
            {
                NextGameButton.SetAutoFit(true);
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1, 1, 1, 0.7f);
                NextGameButton.SetScale(1, 1);
                NextGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Upgrade box frame at 280 to 625 by 195 to 280, with the caption at y 200 and the
            // picture slot at y 240, both inset 15 units. Unlike the pack and game rows, these
            // three get no AutoFit.
            UpgradeBoxBackground = window.GetFirstGroup().AddControl("UpgradeBoxBg", Core.Control.ControlKind.Text2, "Back3", "", 280, 195, 345, 85);
            if (UpgradeBoxBackground != null)
            {
                UpgradeBoxBackground.SetFont("Main");
                UpgradeBoxBackground.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxBackground.SetScale(1.3f, 1.42f);
                UpgradeBoxBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxLabel = window.GetFirstGroup().AddControl("UpgradeBoxText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Upgrade Your App !", 295, 200, 315, 30);
            if (UpgradeBoxLabel != null)
            {
                UpgradeBoxLabel.SetFont("Main");
                UpgradeBoxLabel.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxLabel.SetScale(1.3f, 1.42f);
                UpgradeBoxLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxPicture = window.GetFirstGroup().AddControl("UpgradeBoxPic", Core.Control.ControlKind.Text2, "Black", "", 295, 240, 315, 30);
            if (UpgradeBoxPicture != null)
            {
                UpgradeBoxPicture.SetFont("Main");
                UpgradeBoxPicture.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxPicture.SetScale(1.3f, 1.42f);
                UpgradeBoxPicture.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the phone-landscape window. Apart from the group layout and the Add method it
        /// calls, it matches the desktop builder, including colour (0,0,0,1).
        /// </summary>
        public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup group)
        {
            MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions { Placement = Core.Window.WindowPlacement.Default, X = 0, Y = 0, Width = 640, Height = 480, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", Title = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", HideButtonText = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            group.SetLayout(global::App.AppGame.Layout.PhoneLandscape);
            MainWindow = group.AddWindow("MainWin", options);
            if (MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(0, 0, 0, 1);
            MainWindow.SetScale(1, 1);
            MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0, 0);
            if (!AddPhoneLandscapeButtons(MainWindow))
            {
                global::App.Log2.Error("Could not add buttons to window");
            }
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Phone-landscape control set in two columns. A left column from x 15, 285 wide, stacks
        /// packs, description, price and the three action buttons. A right column from 330 to 630
        /// holds the upgrade box, the main panel and the game row.
        /// </summary>
        public bool AddPhoneLandscapeButtons(Core.Window window)
        {
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
            if (window == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }
            bool success = true;
            // Here Bg2 is a tall left strip, 5 to 310 by 5 to 475, behind the left column, rather
            // than a top band.
            BackgroundOverlay = window.GetFirstGroup().AddControl("Bg2", Core.Control.ControlKind.Text2, "Back1", "", 5, 5, 305, 470);
            if (BackgroundOverlay != null)
            {
                BackgroundOverlay.SetFont("Main");
                BackgroundOverlay.SetColour(1, 1, 1, 1);
                BackgroundOverlay.SetScale(1.8f, 2.3f);
                BackgroundOverlay.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Main panel spans 330 to 630 by 120 to 365 in the right column, between the upgrade
            // box above and the game row below.
            BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 330, 120, 300, 245);
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1, 1, 1, 1);
                BackgroundPanel.SetScale(1.8f, 2.3f);
                BackgroundPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Left column stacking, all at x 15: Packs 10 to 70, pack arrows from 75, Description
            // 145 to 200, Price 205 to 260, Details 280 to 335, Purchase 345 to 400, Done 410 to
            // 465.
            PacksButton = window.GetFirstGroup().AddControl("Packs", Core.Control.ControlKind.Text2, "Back3", "", 15, 10, 285, 60);
            if (PacksButton != null)
            {
                PacksButton.SetFont("Main");
                PacksButton.SetColour(1, 1, 1, 0.7f);
                PacksButton.SetScale(1, 1);
                PacksButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DetailsButton = window.GetFirstGroup().AddControl("Details", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Games List", 15, 280, 285, 55);
            if (DetailsButton != null)
            {
                DetailsButton.SetFont("Main");
                DetailsButton.SetColour(1, 1, 1, 0.7f);
                DetailsButton.SetScale(1, 1);
                DetailsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PurchaseButton = window.GetFirstGroup().AddControl("Purchase", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Upgrade!", 15, 345, 285, 55);
            if (PurchaseButton != null)
            {
                PurchaseButton.SetFont("Main");
                PurchaseButton.SetColour(1, 1, 1, 0.7f);
                PurchaseButton.SetScale(1, 1);
                PurchaseButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DoneButton = window.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Later", 15, 410, 285, 55);
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1, 1, 1, 0.7f);
                DoneButton.SetScale(1, 1);
                DoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // In this set, Description and Price use the "Back2" texture and centre alignment. The
            // desktop, phone-portrait and tablet-portrait sets use MWIN_TEXBUT_NONE with left and
            // right alignment instead.
            DescriptionLabel = window.GetFirstGroup().AddControl("Desc", Core.Control.ControlKind.Text2, "Back2", "Description:", 15, 145, 285, 55);
            if (DescriptionLabel != null)
            {
                DescriptionLabel.SetFont("Main");
                DescriptionLabel.SetColour(1, 1, 1, 0.7f);
                DescriptionLabel.SetScale(0.9f, 0.9f);
                DescriptionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PriceLabel = window.GetFirstGroup().AddControl("Price", Core.Control.ControlKind.Text2, "Back2", "Price:", 15, 205, 285, 55);
            if (PriceLabel != null)
            {
                PriceLabel.SetFont("Main");
                PriceLabel.SetColour(1, 1, 1, 0.7f);
                PriceLabel.SetScale(0.9f, 0.9f);
                PriceLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // PrevPack is the only control in this set with AutoFit turned on. The two arrows sit
            // at the column edges, 15 to 65 and 250 to 300.
            PrevPackButton = window.GetFirstGroup().AddControl("PrevPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 15, 75, 50, 50);
            if (PrevPackButton != null)
            {
                PrevPackButton.SetAutoFit(true);
                PrevPackButton.SetFont("Main");
                PrevPackButton.SetColour(1, 1, 1, 0.7f);
                PrevPackButton.SetScale(1, 1);
                PrevPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextPackButton = window.GetFirstGroup().AddControl("NextPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 250, 75, 50, 55);
            if (NextPackButton != null)
            {
                NextPackButton.SetFont("Main");
                NextPackButton.SetColour(1, 1, 1, 0.7f);
                NextPackButton.SetScale(1, 1);
                NextPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Game row under the main panel at y 375: PrevGame 330 to 380, CurGameName 385 to 575,
            // NextGame 580 to 630.
            CurrentGameLabel = window.GetFirstGroup().AddControl("CurGameName", Core.Control.ControlKind.Text2, "Black", "Unset", 385, 375, 190, 55);
            if (CurrentGameLabel != null)
            {
                CurrentGameLabel.SetFont("Main");
                CurrentGameLabel.SetColour(1, 1, 1, 0.7f);
                CurrentGameLabel.SetScale(0.9f, 0.9f);
                CurrentGameLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevGameButton = window.GetFirstGroup().AddControl("PrevGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 330, 375, 50, 55);
            if (PrevGameButton != null)
            {
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1, 1, 1, 0.7f);
                PrevGameButton.SetScale(1, 1);
                PrevGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextGameButton = window.GetFirstGroup().AddControl("NextGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 580, 375, 50, 55);
            if (NextGameButton != null)
            {
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1, 1, 1, 0.7f);
                NextGameButton.SetScale(1, 1);
                NextGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Upgrade box at the top of the right column, 330 to 630 by 10 to 110. The caption at
            // y 20 and the picture slot at y 65 are inset 10 units.
            UpgradeBoxBackground = window.GetFirstGroup().AddControl("UpgradeBoxBg", Core.Control.ControlKind.Text2, "Back3", "", 330, 10, 300, 100);
            if (UpgradeBoxBackground != null)
            {
                UpgradeBoxBackground.SetFont("Main");
                UpgradeBoxBackground.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxBackground.SetScale(1.3f, 1.42f);
                UpgradeBoxBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxLabel = window.GetFirstGroup().AddControl("UpgradeBoxText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Upgrade Your App !", 340, 20, 280, 30);
            if (UpgradeBoxLabel != null)
            {
                UpgradeBoxLabel.SetFont("Main");
                UpgradeBoxLabel.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxLabel.SetScale(1.3f, 1.42f);
                UpgradeBoxLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxPicture = window.GetFirstGroup().AddControl("UpgradeBoxPic", Core.Control.ControlKind.Text2, "Black", "", 340, 65, 280, 30);
            if (UpgradeBoxPicture != null)
            {
                UpgradeBoxPicture.SetFont("Main");
                UpgradeBoxPicture.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxPicture.SetScale(1.3f, 1.42f);
                UpgradeBoxPicture.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Tablet-portrait window with the same options, but colour (0,0,0,0), scale 0 and centre
        /// alignment. The tablet-landscape builder uses the same values.
        /// </summary>
        public Core.Window CreateTabletPortraitWindow(Core.WindowGroup group)
        {
            MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions { Placement = Core.Window.WindowPlacement.Default, X = 0, Y = 0, Width = 640, Height = 480, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", Title = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", HideButtonText = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            group.SetLayout(global::App.AppGame.Layout.TabletPortrait);
            MainWindow = group.AddWindow("MainWin", options);
            if (MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(0, 0, 0, 0);
            MainWindow.SetScale(0, 0);
            MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0, 0);
            if (!AddTabletPortraitButtons(MainWindow))
            {
                global::App.Log2.Error("Could not add buttons to window");
            }
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Tablet-portrait control set: desktop-like rows of 30-unit height and the same
        /// upgrade-box geometry, with wider fields. AutoFit is on for every control except the two
        /// backgrounds and the upgrade-box frame.
        /// </summary>
        public bool AddTabletPortraitButtons(Core.Window window)
        {
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
            if (window == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }
            bool success = true;
            // Top band covers the full width, 0 to 640 by 0 to 125. The main panel below spans 90
            // to 550 by 140 to 435, and both backgrounds use scale 1.8 by 2.3.
            BackgroundOverlay = window.GetFirstGroup().AddControl("Bg2", Core.Control.ControlKind.Text2, "Back1", "", 0, 0, 640, 125);
            if (BackgroundOverlay != null)
            {
                BackgroundOverlay.SetFont("Main");
                BackgroundOverlay.SetColour(1, 1, 1, 1);
                BackgroundOverlay.SetScale(1.8f, 2.3f);
                BackgroundOverlay.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 90, 140, 460, 295);
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1, 1, 1, 1);
                BackgroundPanel.SetScale(1.8f, 2.3f);
                BackgroundPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Pack row at y 10: PrevPack 20 to 85, Packs 95 to 545, NextPack 560 to 625.
            PacksButton = window.GetFirstGroup().AddControl("Packs", Core.Control.ControlKind.Text2, "Back3", "", 95, 10, 450, 30);
            if (PacksButton != null)
            {
                PacksButton.SetAutoFit(true);
                PacksButton.SetFont("Main");
                PacksButton.SetColour(1, 1, 1, 0.7f);
                PacksButton.SetScale(1, 1);
                PacksButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Details spans 15 to 165 and Done 530 to 625, both at y 85.
            DetailsButton = window.GetFirstGroup().AddControl("Details", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Games List", 15, 85, 150, 30);
            if (DetailsButton != null)
            {
                DetailsButton.SetAutoFit(true);
                DetailsButton.SetFont("Main");
                DetailsButton.SetColour(1, 1, 1, 0.7f);
                DetailsButton.SetScale(1, 1);
                DetailsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Purchase is centred in the gap between Details and Done rather than in the window.
            // The gap midpoint is (165 + 530) / 2 = 347.5, and 347.5 − 210 / 2 = 242.5, which
            // gives the fractional left edge.
            PurchaseButton = window.GetFirstGroup().AddControl("Purchase", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Upgrade!", 242.5f, 85, 210, 30);
            if (PurchaseButton != null)
            {
                PurchaseButton.SetAutoFit(true);
                PurchaseButton.SetFont("Main");
                PurchaseButton.SetColour(1, 1, 1, 0.7f);
                PurchaseButton.SetScale(1, 1);
                PurchaseButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DoneButton = window.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Later", 530, 85, 95, 30);
            if (DoneButton != null)
            {
                DoneButton.SetAutoFit(true);
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1, 1, 1, 0.7f);
                DoneButton.SetScale(1, 1);
                DoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Description spans 95 to 455 left-aligned and Price 455 to 545 right-aligned, both at
            // y 50. Together they cover exactly the Packs field's 95 to 545.
            DescriptionLabel = window.GetFirstGroup().AddControl("Desc", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Description:", 95, 50, 360, 30);
            if (DescriptionLabel != null)
            {
                DescriptionLabel.SetAutoFit(true);
                DescriptionLabel.SetFont("Main");
                DescriptionLabel.SetColour(1, 1, 1, 0.7f);
                DescriptionLabel.SetScale(0.9f, 0.9f);
                DescriptionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                success = false;
            }
            PriceLabel = window.GetFirstGroup().AddControl("Price", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Price:", 455, 50, 90, 30);
            if (PriceLabel != null)
            {
                PriceLabel.SetAutoFit(true);
                PriceLabel.SetFont("Main");
                PriceLabel.SetColour(1, 1, 1, 0.7f);
                PriceLabel.SetScale(0.9f, 0.9f);
                PriceLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
            }
            else
            {
                success = false;
            }
            PrevPackButton = window.GetFirstGroup().AddControl("PrevPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 20, 10, 65, 30);
            if (PrevPackButton != null)
            {
                PrevPackButton.SetAutoFit(true);
                PrevPackButton.SetFont("Main");
                PrevPackButton.SetColour(1, 1, 1, 0.7f);
                PrevPackButton.SetScale(1, 1);
                PrevPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextPackButton = window.GetFirstGroup().AddControl("NextPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 560, 10, 65, 30);
            if (NextPackButton != null)
            {
                NextPackButton.SetAutoFit(true);
                NextPackButton.SetFont("Main");
                NextPackButton.SetColour(1, 1, 1, 0.7f);
                NextPackButton.SetScale(1, 1);
                NextPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Game row at y 440: PrevGame 90 to 155, CurGameName 160 to 480, NextGame 485 to 550,
            // within the main panel's 90 to 550 span.
            CurrentGameLabel = window.GetFirstGroup().AddControl("CurGameName", Core.Control.ControlKind.Text2, "Black", "Unset", 160, 440, 320, 30);
            if (CurrentGameLabel != null)
            {
                CurrentGameLabel.SetAutoFit(true);
                CurrentGameLabel.SetFont("Main");
                CurrentGameLabel.SetColour(1, 1, 1, 0.7f);
                CurrentGameLabel.SetScale(0.9f, 0.9f);
                CurrentGameLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevGameButton = window.GetFirstGroup().AddControl("PrevGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 90, 440, 65, 30);
            if (PrevGameButton != null)
            {
                PrevGameButton.SetAutoFit(true);
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1, 1, 1, 0.7f);
                PrevGameButton.SetScale(1, 1);
                PrevGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextGameButton = window.GetFirstGroup().AddControl("NextGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 485, 440, 65, 30);
            if (NextGameButton != null)
            {
                NextGameButton.SetAutoFit(true);
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1, 1, 1, 0.7f);
                NextGameButton.SetScale(1, 1);
                NextGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // The upgrade box uses the same coordinates as the desktop set, 320 to 615 by 135 to
            // 215. Here the caption and picture get AutoFit, but the frame does not.
            UpgradeBoxBackground = window.GetFirstGroup().AddControl("UpgradeBoxBg", Core.Control.ControlKind.Text2, "Back3", "", 320, 135, 295, 80);
            if (UpgradeBoxBackground != null)
            {
                UpgradeBoxBackground.SetFont("Main");
                UpgradeBoxBackground.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxBackground.SetScale(1.3f, 1.42f);
                UpgradeBoxBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxLabel = window.GetFirstGroup().AddControl("UpgradeBoxText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Upgrade Your App !", 330, 140, 275, 30);
            if (UpgradeBoxLabel != null)
            {
                UpgradeBoxLabel.SetAutoFit(true);
                UpgradeBoxLabel.SetFont("Main");
                UpgradeBoxLabel.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxLabel.SetScale(1.3f, 1.42f);
                UpgradeBoxLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxPicture = window.GetFirstGroup().AddControl("UpgradeBoxPic", Core.Control.ControlKind.Text2, "Black", "", 330, 175, 275, 30);
            if (UpgradeBoxPicture != null)
            {
                UpgradeBoxPicture.SetAutoFit(true);
                UpgradeBoxPicture.SetFont("Main");
                UpgradeBoxPicture.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxPicture.SetScale(1.3f, 1.42f);
                UpgradeBoxPicture.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Tablet-landscape window, configured like the tablet-portrait one apart from the group
        /// layout and the Add method it calls.
        /// </summary>
        public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup group)
        {
            MainWindow = null;
            Core.Window.WindowOptions options = new Core.Window.WindowOptions { Placement = Core.Window.WindowPlacement.Default, X = 0, Y = 0, Width = 640, Height = 480, DragMode = Core.Window.DragMode.None, HasTitleBar = false, HasHideButton = false, HasExtraButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE", Title = null, TitleKey = null, BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", HideButtonText = null, HideTexture = null, ExtraTexture = null, ExtraButtonText = null, HideButtonToken = null, ExtraButtonToken = null };
            group.SetLayout(global::App.AppGame.Layout.TabletLandscape);
            MainWindow = group.AddWindow("MainWin", options);
            if (MainWindow == null)
            {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(0, 0, 0, 0);
            MainWindow.SetScale(0, 0);
            MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0, 0);
            if (!AddTabletLandscapeButtons(MainWindow))
            {
                global::App.Log2.Error("Could not add buttons to window");
            }
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Tablet-landscape control set in two columns, none with AutoFit. A left column runs from
        /// 15 to 245, and a right column from 275 to 625 holds the upgrade box, the main panel and
        /// the game row.
        /// </summary>
        public bool AddTabletLandscapeButtons(Core.Window window)
        {
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
            if (window == null)
            {
                global::App.Log2.Error("No window");
                return false;
            }
            bool success = true;
            // Left strip 5 to 255 by 5 to 475 behind the left column. The main panel spans 275 to
            // 625 by 125 to 365 on the right.
            BackgroundOverlay = window.GetFirstGroup().AddControl("Bg2", Core.Control.ControlKind.Text2, "Back1", "", 5, 5, 250, 470);
            if (BackgroundOverlay != null)
            {
                BackgroundOverlay.SetFont("Main");
                BackgroundOverlay.SetColour(1, 1, 1, 1);
                BackgroundOverlay.SetScale(1.8f, 2.3f);
                BackgroundOverlay.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 275, 125, 350, 240);
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1, 1, 1, 1);
                BackgroundPanel.SetScale(1.8f, 2.3f);
                BackgroundPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Left column at x 15, 230 wide: Packs 10 to 60, arrows 15 to 65 and 195 to 245 at y
            // 65, Description 145 to 190, Price 195 to 240.
            PacksButton = window.GetFirstGroup().AddControl("Packs", Core.Control.ControlKind.Text2, "Back3", "", 15, 10, 230, 50);
            if (PacksButton != null)
            {
                PacksButton.SetFont("Main");
                PacksButton.SetColour(1, 1, 1, 0.7f);
                PacksButton.SetScale(1, 1);
                PacksButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // The three action buttons are narrower than the column and centred in it: 15 + (230 −
            // 170) / 2 = 45. They stack at y 300, 360 and 420, each 45 tall.
            DetailsButton = window.GetFirstGroup().AddControl("Details", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Games List", 45, 300, 170, 45);
            if (DetailsButton != null)
            {
                DetailsButton.SetFont("Main");
                DetailsButton.SetColour(1, 1, 1, 0.7f);
                DetailsButton.SetScale(1, 1);
                DetailsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PurchaseButton = window.GetFirstGroup().AddControl("Purchase", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Upgrade!", 45, 360, 170, 45);
            if (PurchaseButton != null)
            {
                PurchaseButton.SetFont("Main");
                PurchaseButton.SetColour(1, 1, 1, 0.7f);
                PurchaseButton.SetScale(1, 1);
                PurchaseButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            DoneButton = window.GetFirstGroup().AddControl("Done", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Later", 45, 420, 170, 45);
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1, 1, 1, 0.7f);
                DoneButton.SetScale(1, 1);
                DoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // As in phone landscape, Description and Price use "Back2" and centre alignment.
            DescriptionLabel = window.GetFirstGroup().AddControl("Desc", Core.Control.ControlKind.Text2, "Back2", "Description:", 15, 145, 230, 45);
            if (DescriptionLabel != null)
            {
                DescriptionLabel.SetFont("Main");
                DescriptionLabel.SetColour(1, 1, 1, 0.7f);
                DescriptionLabel.SetScale(0.9f, 0.9f);
                DescriptionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PriceLabel = window.GetFirstGroup().AddControl("Price", Core.Control.ControlKind.Text2, "Back2", "Price:", 15, 195, 230, 45);
            if (PriceLabel != null)
            {
                PriceLabel.SetFont("Main");
                PriceLabel.SetColour(1, 1, 1, 0.7f);
                PriceLabel.SetScale(0.9f, 0.9f);
                PriceLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevPackButton = window.GetFirstGroup().AddControl("PrevPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 15, 65, 50, 45);
            if (PrevPackButton != null)
            {
                PrevPackButton.SetFont("Main");
                PrevPackButton.SetColour(1, 1, 1, 0.7f);
                PrevPackButton.SetScale(1, 1);
                PrevPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextPackButton = window.GetFirstGroup().AddControl("NextPack", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 195, 65, 50, 45);
            if (NextPackButton != null)
            {
                NextPackButton.SetFont("Main");
                NextPackButton.SetColour(1, 1, 1, 0.7f);
                NextPackButton.SetScale(1, 1);
                NextPackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Game row at y 380 under the panel: PrevGame 275 to 325, CurGameName 330 to 570,
            // NextGame 575 to 625, matching the panel's width.
            CurrentGameLabel = window.GetFirstGroup().AddControl("CurGameName", Core.Control.ControlKind.Text2, "Black", "Unset", 330, 380, 240, 45);
            if (CurrentGameLabel != null)
            {
                CurrentGameLabel.SetFont("Main");
                CurrentGameLabel.SetColour(1, 1, 1, 0.7f);
                CurrentGameLabel.SetScale(0.9f, 0.9f);
                CurrentGameLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            PrevGameButton = window.GetFirstGroup().AddControl("PrevGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 275, 380, 50, 45);
            if (PrevGameButton != null)
            {
                PrevGameButton.SetFont("Main");
                PrevGameButton.SetColour(1, 1, 1, 0.7f);
                PrevGameButton.SetScale(1, 1);
                PrevGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            NextGameButton = window.GetFirstGroup().AddControl("NextGame", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 575, 380, 50, 45);
            if (NextGameButton != null)
            {
                NextGameButton.SetFont("Main");
                NextGameButton.SetColour(1, 1, 1, 0.7f);
                NextGameButton.SetScale(1, 1);
                NextGameButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            // Upgrade box at 300 to 595 by 15 to 95, above the panel. The caption and picture are
            // inset 10 units at y 20 and 55.
            UpgradeBoxBackground = window.GetFirstGroup().AddControl("UpgradeBoxBg", Core.Control.ControlKind.Text2, "Back3", "", 300, 15, 295, 80);
            if (UpgradeBoxBackground != null)
            {
                UpgradeBoxBackground.SetFont("Main");
                UpgradeBoxBackground.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxBackground.SetScale(1.3f, 1.42f);
                UpgradeBoxBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxLabel = window.GetFirstGroup().AddControl("UpgradeBoxText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Upgrade Your App !", 310, 20, 275, 30);
            if (UpgradeBoxLabel != null)
            {
                UpgradeBoxLabel.SetFont("Main");
                UpgradeBoxLabel.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxLabel.SetScale(1.3f, 1.42f);
                UpgradeBoxLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            UpgradeBoxPicture = window.GetFirstGroup().AddControl("UpgradeBoxPic", Core.Control.ControlKind.Text2, "Black", "", 310, 55, 275, 30);
            if (UpgradeBoxPicture != null)
            {
                UpgradeBoxPicture.SetFont("Main");
                UpgradeBoxPicture.SetColour(1, 1, 1, 0.75f);
                UpgradeBoxPicture.SetScale(1.3f, 1.42f);
                UpgradeBoxPicture.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Nulls the collection, the window and all sixteen control fields, but not LayoutInfo,
        /// which the constructors clear separately before calling this. Calling it later only drops
        /// the references; nothing here removes the controls or the window from the group.
        /// </summary>
        public override void Initialize()
        {
            UpgradesCollection = null;
            MainWindow = null;
            BackgroundOverlay = null;
            BackgroundPanel = null;
            PacksButton = null;
            DetailsButton = null;
            PurchaseButton = null;
            DoneButton = null;
            DescriptionLabel = null;
            PriceLabel = null;
            PrevPackButton = null;
            NextPackButton = null;
            CurrentGameLabel = null;
            PrevGameButton = null;
            NextGameButton = null;
            UpgradeBoxBackground = null;
            UpgradeBoxLabel = null;
            UpgradeBoxPicture = null;
        }
    }
}
