/*
 * Builds the player-selection start screen. The screen is one 640 by 480 window holding a title, a
 * player list, an always-load check box and buttons for setup, import, delete, device and
 * language, and each of five screen layouts has its own set of positions. SetController attaches a
 * ScreenHost and caches its screen and that screen's Host; BindAndRun does the same and then asks
 * the host to enter a screen id with this element. Bind, or BuildUserSelect called directly, adds
 * a 'UserSelect' collection to a desktop and calls the matching Create...Window method for the
 * manager's layout. That method adds 'MainWin' and then calls the matching Add...Buttons method to
 * fill it. Every method shares the public fields holding the group, the window and its controls,
 * and most steps clear their fields before creating anything; ApplyLayout repeats only the button
 * step on a window that already exists.
 */
using App;
using Core;

namespace DeckGenerator
{
    // A class where all window/buttons is added for the "start" menu
    public class UserSelectScreen : ScreenElement
    {
        /// <summary>
        /// The AppGame taken from the attached screen's Host. It is null until a controller with a
        /// screen is attached, and every SetController call replaces it.
        /// </summary>
        public AppGame CurrentDisplay;
        // Start menu layouts
        public WindowGroup UserSelectItems;

        /// <summary>
        /// The 'MainWin' window made by the last Create...Window call, or null if that call could
        /// not add it. ApplyLayout fills a window it is given and never changes this field.
        /// </summary>
        public Window MainWindow;
        /// <summary>
        /// Each control field is null until built, and is null again if its own AddControl call
        /// failed. Only the Desktop layout creates ExitButton, and only AddDesktopButtons and
        /// Initialize clear it, so after a non-Desktop build it keeps whatever an earlier Desktop
        /// build stored.
        /// </summary>
        public Control NewButton;
        public Control TitlePicture;
        public Control SelectText;
        public Control PlayerPanel;
        public Control DeleteButton;
        public Control ExitButton;
        public Control LangFlagButton;
        public Control AlwaysLoadButton;
        public Control DeviceButton;
        public Control ImportButton;

        /// <summary>
        /// Initialize runs first so that every field starts null, and a null controller skips the
        /// attach step, leaving the screen unattached. The last check reads Screen again, so
        /// CurrentDisplay is filled whenever Screen is non-null by then, whether SetController set
        /// it or not.
        /// </summary>
        public UserSelectScreen(MessageWindowManager manager, ScreenHost controller) : base(manager, controller) {
            this.CurrentDisplay = null;
            this.Initialize();
            if (controller != null) {
                SetController(controller);
            }
            if (this.Screen != null) {
                this.CurrentDisplay = this.Screen.Host;
            }
        }

        /// <summary>
        /// Same sequence as the other constructor, but the base ScreenElement is built from the
        /// controller alone, with no message window manager.
        /// </summary>
        public UserSelectScreen(ScreenHost controller) : base(controller) {
            this.CurrentDisplay = null;
            this.Initialize();
            if (controller != null) {
                SetController(controller);
            }
            if (this.Screen != null) {
                this.CurrentDisplay = this.Screen.Host;
            }
        }

        /// <summary>
        /// Passes the controller to the base class, then caches its screen and that screen's Host.
        /// Both caches are overwritten on every call, so the most recently attached controller
        /// wins.
        /// </summary>
        public void SetController(ScreenHost controller) {
            Log2.Assert(controller != null && controller.GetScreen() != null, "");
            base.SetController(controller);
            // Screen is dereferenced on the next line to read Host, so a controller with no screen
            // throws a NullReferenceException there if the empty-message assert above lets
            // execution continue.
            this.Screen = controller.GetScreen();
            this.CurrentDisplay = this.Screen.Host;
        }

        /// <summary>
        /// Attaches the controller before entering, so Screen and CurrentDisplay are already set
        /// when TryEnter receives this element. The result is whatever TryEnter reports for the
        /// given id; the method adds no logic of its own.
        /// </summary>
        public bool BindAndRun(ScreenHost controller, ScreenId id) {
            Log2.Assert(controller != null, "");
            SetController(controller);
            return controller.TryEnter(id, this);
        }

        /// <summary>
        /// Takes no action on the data passed in; the controls keep the state the build methods
        /// gave them.
        /// </summary>
        public override void ApplyData(object data) {
        }

        /// <summary>
        /// Does no per-update work; the controls are configured once, when a layout is built.
        /// </summary>
        public override void Update() {
        }

        /// <summary>
        /// Ignores the view it is given.
        /// </summary>
        public override void HandleEvent(ScreenView view) {
        }

        /// <summary>
        /// Returns false for every control and every event, whichever control raised it.
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent controlEvent) {
            return false;
        }

        //Create start menu
        public override bool Bind(MessageWindowManager manager) {
            // Builds into the manager's own desktop. A null manager is logged and refused before
            // any field is cleared. The result is true when BuildUserSelect returns a collection,
            // even if the window or some controls inside it failed, because those failures do not
            // make BuildUserSelect return null.
            if (manager == null) {
                Log2.Error("No mwinp");
                return false;
            }
            if (BuildUserSelect(manager, manager.GetDesktop()) == null) {
                return false;
            }
            return true;
        }

        //Create start menu
        public WindowGroup BuildUserSelect(MessageWindowManager manager, CollectionManager desktop) {
            // Cleared first so that every early return below leaves UserSelectItems null instead
            // of pointing at an earlier build's collection.
            this.UserSelectItems = null;
            if (manager == null) {
                Log2.Error("No mwinp");
                return null;
            }
            CollectionManager collections;
            // A desktop passed in by the caller takes priority. Otherwise the manager's default
            // desktop is used, and if that is also missing the build is logged and ends with null.
            if (desktop != null) {
                collections = desktop;
            } else {
                collections = manager.GetDesktop();
                if (collections == null) {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // Each call adds a collection named 'UserSelect'. The group gets the manager's layout
            // here, and the chosen Create...Window method then sets it again to the layout that
            // method builds for.
            WindowGroup group = collections.AddCollection("UserSelect");
            if (group != null) {
                // The five checks are separate ifs, not else-ifs, and each one asks the manager
                // for its layout again. They compare against five distinct values, so as long as
                // GetLayout returns the same value each time, at most one branch runs. handled
                // records whether any branch ran so that the Desktop window can serve as the
                // fallback.
                bool handled = false;
                group.SetLayout(manager.GetLayout());
                if (manager.GetLayout() == AppGame.Layout.Desktop) {
                    CreateDesktopWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhonePortrait) {
                    CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhoneLandscape) {
                    CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletPortrait) {
                    CreateTabletPortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletLandscape) {
                    CreateTabletLandscapeWindow(group);
                    handled = true;
                }
                // Fallback for any layout value outside the five above. The Desktop window is
                // built, and CreateDesktopWindow sets the group's layout to Desktop, replacing the
                // value given to SetLayout a few lines up.
                if (!handled) {
                    CreateDesktopWindow(group);
                    handled = true;
                }
            } else {
                Log2.Error("Could not create collection 'UserSelect'");
                return null;
            }
            // The group is stored and returned even when the Create...Window call returned null,
            // because that result is never checked.
            this.UserSelectItems = group;
            return group;
        }

        /// <summary>
        /// Refills an existing window with the controls for the given layout and replaces the
        /// control fields with the new controls. It neither creates a window nor changes any
        /// group's layout. The result is true whenever window is non-null, even if the chosen
        /// Add...Buttons call reported a failure, because mwinadded only records that some branch
        /// ran, and the fallback guarantees that.
        /// </summary>
        public bool ApplyLayout(AppGame.Layout layout, Window window)
        {
            if (window == null)
            {
                // A null window is reported through ReportDoesNotExist with a null module name,
                // and the method returns false before any control field changes.
                Log2.ReportDoesNotExist((Log2.ModuleName)null);
                return false;
            }
            bool mwinadded = false;

            if (layout == AppGame.Layout.Desktop)
            {
                AddDesktopButtons(window);
                mwinadded = true;
            }
            if (layout == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(window);
                mwinadded = true;
            }
            if (layout == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(window);
                mwinadded = true;
            }
            if (layout == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(window);
                mwinadded = true;
            }
            if (layout == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(window);
                mwinadded = true;
            }
            // Layout values other than the five handled above get the Desktop controls, the same
            // fallback BuildUserSelect uses for whole windows.
            if (!mwinadded)
            {
                AddDesktopButtons(window);
                mwinadded = true;
            }

            return mwinadded;
        }

        //Window for Desktop
        public Window CreateDesktopWindow(WindowGroup group) {
            // Cleared first so that a failed AddWindow leaves MainWindow null instead of a window
            // from an earlier build.
            this.MainWindow = null;

            // 640 by 480 at the origin, with no title bar, no hide or extra button and no
            // dragging. All five Create...Window methods use identical options and differ only in
            // the layout set on the group and the controls added afterwards.
            Window.WindowOptions options = new Window.WindowOptions {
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
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null
            };
            // The group's layout is set before the window is added, and the window goes into the
            // group under the name 'MainWin'.
            group.SetLayout(AppGame.Layout.Desktop);
            this.MainWindow = group.AddWindow("MainWin", options);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }
            // Opaque white, unit scale, left alignment and a scroll range of zero at both ends.
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            //Add buttons
            if (!AddDesktopButtons(this.MainWindow)) {
                // A failure to add controls is only logged. The window is still returned and still
                // gets this screen as its popup menu, and any control that failed is left null in
                // its field.
                Log2.Error("Could not add buttons to window");
            }
            // This screen is handed to the window as its popup menu only after the controls have
            // been added, whether they all succeeded or not.
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        //Add buttons for Desktop
        public bool AddDesktopButtons(Window window)
        {
            // All ten control fields are cleared before the null-window check, so even a call with
            // a null window drops the references from an earlier build.
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.ExitButton = null;
            this.LangFlagButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.ImportButton = null;

            if (window == null) {
                Log2.Error("No window");
                return false;
            }
            // btnadded starts true, and any control that fails sets it to false. The method keeps
            // adding the remaining controls, so one failure still yields all the others, and the
            // error is logged once at the end.
            bool btnadded = true;

            // New
            this.NewButton = window.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Setup Player", 489.34f, 345, 140.66f, 20);
            // AddControl takes a name, a kind, a texture, literal text and four numbers. Read as
            // x, y, width and height, they place the Desktop button column from x 489.34 to 489.34
            // + 140.66 = 630 in the 640-wide window. The column is stacked from y 315 (Import)
            // through 345 (New), 375.04 (Delete) and 407 (Device) to 438.73 (Exit). Each button
            // gets white text at 0.8 alpha and a text key set alongside its literal text.
            if (this.NewButton != null)
            {
                this.NewButton.SetEnabled(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.8f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_SetupPlayer");
            } else
                btnadded = false;

            //Title
            this.TitlePicture = window.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 120f, 5f, 400f, 90f);
            // The title has no text and no text key. It draws in black rather than white and is
            // stretched 1.3 times vertically, and its box runs from x 120 to 520, centred in the
            // 640-wide window.
            if (this.TitlePicture != null)
            {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.8f);
                this.TitlePicture.SetScale(1.0f, 1.3f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else
                btnadded = false;

            //SelText
            this.SelectText = window.GetFirstGroup().AddControl("SelText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select Player", 10.29f, 302.06f, 139.25f, 18.08f);
            // SelectText and PlayerPanel share x 10.29 and width 139.25, so the label sits
            // directly above the list: the label ends at 302.06 + 18.08 = 320.14 and the list
            // starts at 324.74.
            if (this.SelectText != null)
            {
                this.SelectText.SetFont("Main");
                this.SelectText.SetColour(1f, 1f, 1f, 0.8f);
                this.SelectText.SetScale(1f, 1f);
                this.SelectText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.SelectText.SetTextKey("Users_SelectPlayer");
            } else
                btnadded = false;

            //Panel
            this.PlayerPanel = window.GetFirstGroup().AddControl("Panel", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 10.29f, 324.74f, 139.25f, 105f);
            // The player list gets no text key and is not enabled explicitly, here or in any other
            // layout.
            if (this.PlayerPanel != null)
            {
                this.PlayerPanel.SetFont("Main");
                this.PlayerPanel.SetColour(1f, 1f, 1f, 0.8f);
                this.PlayerPanel.SetScale(1f, 1f);
                this.PlayerPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else
                btnadded = false;

            // Delete new
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete...", 489.34f, 375.04f, 140.66f, 20f);
            // The Desktop Delete button keeps full scale and 0.8 alpha, unlike the smaller, dimmer
            // Delete buttons of the phone and tablet layouts.
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetEnabled(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeleteButton.SetScale(1f, 1f);
                this.DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeleteButton.SetTextKey("Users_DeleteShort");
            } else
                btnadded = false;

            //Exit button
            this.ExitButton = window.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Exit", 489.34f, 438.73f, 140.66f, 20f);
            // Exit is created only here; no other layout adds it, and the other Add...Buttons
            // methods do not clear its field.
            if (this.ExitButton != null)
            {
                this.ExitButton.SetEnabled(true);
                this.ExitButton.SetFont("Main");
                this.ExitButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ExitButton.SetScale(1f, 1f);
                this.ExitButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ExitButton.SetTextKey("Common_ButtonExit");
            } else
                btnadded = false;

            //Language flag
            this.LangFlagButton = window.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 590f, 5f, 45f, 35f);
            // The language flag uses the texture name 'Main' instead of the default button
            // texture, aligns right and has no text. Unlike in the other layouts, it is not
            // enabled explicitly here.
            if (this.LangFlagButton != null)
            {
                this.LangFlagButton.SetFont("Main");
                this.LangFlagButton.SetColour(1, 1, 1, 0.8f);
                this.LangFlagButton.SetScale(1f, 1f);
                this.LangFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            } else
                btnadded = false;

            //Always load this player
            this.AlwaysLoadButton = window.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "Box", "Always load this player:", 10.0f, 438.73f, 140f, 25.48f);
            // The check box uses the 'Box' texture and, in this layout only, is not enabled
            // explicitly. It sits at the same y, 438.73, as Exit, at the opposite side of the
            // window.
            if (this.AlwaysLoadButton != null)
            {
                this.AlwaysLoadButton.SetFont("Main");
                this.AlwaysLoadButton.SetColour(1, 1, 1, 0.8f);
                this.AlwaysLoadButton.SetScale(1f, 1f);
                this.AlwaysLoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadButton.SetTextKey("Users_AlwaysLoad");
            } else
                btnadded = false;

            //Device
            this.DeviceButton = window.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 490f, 407f, 140.66f, 20);
            // Device starts at x 490, not the 489.34 used by the other buttons in the column, so
            // it ends at 630.66.
            if (this.DeviceButton != null)
            {
                this.DeviceButton.SetEnabled(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            } else
                btnadded = false;

            //Import
            this.ImportButton = window.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import Player", 489.34f, 315f, 140.66f, 20);
            // Desktop is the only layout that uses the literal text 'Import Player' and the key
            // 'Users_ImportPlayer'; the others use 'Import' and 'Users_Import'.
            if (this.ImportButton != null)
            {
                this.ImportButton.SetEnabled(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_ImportPlayer");
            } else
                btnadded = false;

            // One false result covers any number of failed controls. A caller can only tell which
            // ones failed by checking the control fields for null.
            if (!btnadded) {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        //Portrait
        public Window CreatePhonePortraitWindow(WindowGroup group)
        {
            // Same steps as CreateDesktopWindow, but the group's layout becomes PhonePortrait and
            // AddPhonePortraitButtons fills the window.
            this.MainWindow = null;

            Window.WindowOptions options = new Window.WindowOptions {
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
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null
            };
            // Overrides the layout BuildUserSelect set on the group. The value is the same when
            // this method was chosen from the manager's layout, but not when a caller invokes it
            // directly on another group.
            group.SetLayout(AppGame.Layout.PhonePortrait);
            this.MainWindow = group.AddWindow("MainWin", options);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            //Add buttons
            if (!AddPhonePortraitButtons(this.MainWindow)) {
                // As on Desktop, a button failure is only logged; the window is still returned and
                // gets its popup menu.
                Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        //Portrait
        public bool AddPhonePortraitButtons(Window window)
        {
            // Clears nine fields: all of them except ExitButton, which this layout never creates.
            // ExitButton therefore keeps its previous value.
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.LangFlagButton = null;
            this.ImportButton = null;

            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool btnadded = true;

            // New
            this.NewButton = window.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Setup Player", 15, 425f, 270f, 45f);
            // The bottom row is at y 425 with height 45, so it ends at 470. New runs from x 15 to
            // 285, Import from 305 to 470 and Delete from 495 to 625.
            if (this.NewButton != null)
            {
                this.NewButton.SetEnabled(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.8f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_SetupPlayer");
            }
            else
                btnadded = false;

            //Title
            this.TitlePicture = window.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 10, 5f, 620f, 65f);
            // The title spans nearly the whole width, x 10 to 630, and is shorter than on Desktop
            // (65 against 90).
            if (this.TitlePicture != null) {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.8f);
                this.TitlePicture.SetScale(1.0f, 1.3f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else
                btnadded = false;

            //SelText
            this.SelectText = window.GetFirstGroup().AddControl("SelText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select Player", 140, 85f, 360f, 35f);
            // The label is enlarged to 1.3 in both directions. It runs from x 140 to 500, between
            // the language flag (10 to 135) and Device (505 to 630), which share the band from y
            // 75 to 120.
            if (this.SelectText != null) {
                this.SelectText.SetFont("Main");
                this.SelectText.SetColour(1f, 1f, 1f, 0.8f);
                this.SelectText.SetScale(1.3f, 1.3f);
                this.SelectText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.SelectText.SetTextKey("Users_SelectPlayer");
            } else
                btnadded = false;

            //Panel
            this.PlayerPanel = window.GetFirstGroup().AddControl("Panel", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 60f, 130f, 520f, 225f);
            // The list is centred: it starts at x 60 and ends at 60 + 520 = 580, leaving 60 on
            // each side of the 640-wide window.
            if (this.PlayerPanel != null) {
                this.PlayerPanel.SetFont("Main");
                this.PlayerPanel.SetColour(1f, 1f, 1f, 0.8f);
                this.PlayerPanel.SetScale(1f, 1f);
                this.PlayerPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else
                btnadded = false;

            // Delete new
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete...", 495f, 425f, 130f, 45f);
            // Delete is dimmer (alpha 0.7) and smaller (scale 0.8) than the other buttons in this
            // layout.
            if (this.DeleteButton != null) {
                this.DeleteButton.SetEnabled(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(0.8f, 0.8f);
                this.DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeleteButton.SetTextKey("Users_DeleteShort");
            } else
                btnadded = false;

            //Always load this player
            this.AlwaysLoadButton = window.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "Box", "Always load this player:", 60f, 365, 520f, 45f);
            // Unlike on Desktop, the check box is enabled explicitly here. It spans the same x
            // range as the list, 60 to 580, directly below it at y 365 (the list ends at 130 + 225
            // = 355).
            if (this.AlwaysLoadButton != null) {
                this.AlwaysLoadButton.SetEnabled(true);
                this.AlwaysLoadButton.SetFont("Main");
                this.AlwaysLoadButton.SetColour(1, 1, 1, 0.8f);
                this.AlwaysLoadButton.SetScale(1f, 1f);
                this.AlwaysLoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadButton.SetTextKey("Users_AlwaysLoad");
            } else
                btnadded = false;

            //Device
            this.DeviceButton = window.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 505, 75f, 125f, 45f);
            // Device sits at the top right, level with the language flag at the top left, rather
            // than in a bottom column as on Desktop.
            if (this.DeviceButton != null) {
                this.DeviceButton.SetEnabled(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            } else
                btnadded = false;

            //Language flag
            this.LangFlagButton = window.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 10, 75f, 125f, 45f);
            // The language flag is enabled explicitly here, unlike on Desktop, and still aligns
            // right with no text.
            if (this.LangFlagButton != null) {
                this.LangFlagButton.SetEnabled(true);
                this.LangFlagButton.SetFont("Main");
                this.LangFlagButton.SetColour(1, 1, 1, 0.8f);
                this.LangFlagButton.SetScale(1f, 1f);
                this.LangFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            } else
                btnadded = false;

            //Import
            this.ImportButton = window.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 305, 425f, 165f, 45f);
            // Import uses the shorter text 'Import' and the key 'Users_Import', and sits in the
            // middle of the bottom row.
            if (this.ImportButton != null) {
                this.ImportButton.SetEnabled(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            } else
                btnadded = false;

            // As on Desktop, one false result covers any number of failed controls.
            if (!btnadded) {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        //Landscape
        public Window CreatePhoneLandscapeWindow(WindowGroup group)
        {
            // Same steps as CreateDesktopWindow, but the group's layout becomes PhoneLandscape and
            // AddPhoneLandscapeButtons fills the window.
            this.MainWindow = null;

            Window.WindowOptions options = new Window.WindowOptions {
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
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null
            };
            // Replaces whatever layout the group had; a direct call therefore marks the group as
            // PhoneLandscape regardless of the manager.
            group.SetLayout(AppGame.Layout.PhoneLandscape);
            this.MainWindow = group.AddWindow("MainWin", options);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);
            //Add buttons
            if (!AddPhoneLandscapeButtons(this.MainWindow)) {
                // A button failure is only logged; the window is still returned with its popup
                // menu set.
                Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        //Landscape
        public bool AddPhoneLandscapeButtons(Window window)
        {
            // Nine fields again; ExitButton is left as it was.
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.LangFlagButton = null;
            this.ImportButton = null;

            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool btnadded = true;

            // New
            this.NewButton = window.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Setup Player", 222.50f, 418.37f, 195, 50f);
            // New is centred in the bottom row: 222.5 + 195 = 417.5, leaving 222.5 on each side.
            // The language flag (10 to 120) and Device (520 to 630) share the same y, 418.37, and
            // the row ends at 468.37.
            if (this.NewButton != null)
            {
                this.NewButton.SetEnabled(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.8f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_SetupPlayer");
            }
            else
                btnadded = false;

            //Title
            this.TitlePicture = window.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 120f, 5f, 400f, 90f);
            // The title box is the same as on Desktop: x 120 to 520, y 5 to 95.
            if (this.TitlePicture != null)
            {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.8f);
                this.TitlePicture.SetScale(1.0f, 1.3f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                btnadded = false;

            //SelText
            this.SelectText = window.GetFirstGroup().AddControl("SelText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select Player", 180f, 115f, 280f, 45f);
            // The label runs from x 180 to 460 at 1.3 scale and ends at y 160, just above the
            // list, which starts at 162.94.
            if (this.SelectText != null) {
                this.SelectText.SetFont("Main");
                this.SelectText.SetColour(1f, 1f, 1f, 0.8f);
                this.SelectText.SetScale(1.3f, 1.3f);
                this.SelectText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.SelectText.SetTextKey("Users_SelectPlayer");
            } else
                btnadded = false;

            //Panel
            this.PlayerPanel = window.GetFirstGroup().AddControl("Panel", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 135.15f, 162.94f, 369.96f, 187.06f);
            // The list runs from 135.15 to 135.15 + 369.96 = 505.11, leaving about 135 on each
            // side, and ends at 162.94 + 187.06 = 350.
            if (this.PlayerPanel != null) {
                this.PlayerPanel.SetFont("Main");
                this.PlayerPanel.SetColour(1f, 1f, 1f, 0.8f);
                this.PlayerPanel.SetScale(1f, 1f);
                this.PlayerPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            } else
                btnadded = false;

            // Delete new
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete...", 520f, 165f, 110f, 50f);
            // Delete sits on the right at x 520 to 630 and Import on the left at 10 to 120, both
            // at y 165 beside the list. Delete is dimmed to 0.7 and scaled to 0.8.
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetEnabled(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(0.8f, 0.8f);
                this.DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeleteButton.SetTextKey("Users_DeleteShort");
            }
            else
                btnadded = false;

            //Always load this player
            this.AlwaysLoadButton = window.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "Box", "Always load this player:", 135f, 360, 370f, 50f);
            // The check box spans x 135 to 505, matching the list's width, and runs from y 360 to
            // 410, below the list's bottom at 350.
            if (this.AlwaysLoadButton != null) {
                this.AlwaysLoadButton.SetEnabled(true);
                this.AlwaysLoadButton.SetFont("Main");
                this.AlwaysLoadButton.SetColour(1, 1, 1, 0.8f);
                this.AlwaysLoadButton.SetScale(1f, 1f);
                this.AlwaysLoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadButton.SetTextKey("Users_AlwaysLoad");
            } else
                btnadded = false;

            //Device
            this.DeviceButton = window.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 520f, 418.37f, 110f, 50f);
            // Device shares the bottom row with New and the flag, at its right end.
            if (this.DeviceButton != null) {
                this.DeviceButton.SetEnabled(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            } else
                btnadded = false;

            //Language flag
            this.LangFlagButton = window.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 10f, 418.37f, 110f, 50f);
            // The flag is enabled explicitly and sits at the left end of the bottom row.
            if (this.LangFlagButton != null) {
                this.LangFlagButton.SetEnabled(true);
                this.LangFlagButton.SetFont("Main");
                this.LangFlagButton.SetColour(1, 1, 1, 0.8f);
                this.LangFlagButton.SetScale(1f, 1f);
                this.LangFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            } else
                btnadded = false;

            //Import
            this.ImportButton = window.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 10f, 165f, 110f, 50f);
            // Import mirrors Delete across the list, with the same size and y.
            if (this.ImportButton != null) {
                this.ImportButton.SetEnabled(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            } else
                btnadded = false;

            // One false result for any number of failed controls, as in the other layouts.
            if (!btnadded) {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        //Portrait-tablet
        public Window CreateTabletPortraitWindow(WindowGroup group)
        {
            // Same steps as CreateDesktopWindow, but the group's layout becomes TabletPortrait and
            // AddTabletPortraitButtons fills the window.
            this.MainWindow = null;

            Window.WindowOptions options = new Window.WindowOptions {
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
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null
            };
            // Replaces the group's layout with TabletPortrait before the window is added.
            group.SetLayout(AppGame.Layout.TabletPortrait);
            this.MainWindow = group.AddWindow("MainWin", options);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);

            //Add buttons
            if (!AddTabletPortraitButtons(this.MainWindow)) {
                // A button failure is only logged; the window is still returned with its popup
                // menu set.
                Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        //Portrait-tablet
        public bool AddTabletPortraitButtons(Window window)
        {
            // Nine fields again; ExitButton is left as it was.
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.LangFlagButton = null;
            this.ImportButton = null;

            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool btnadded = true;

            // New
            this.NewButton = window.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Setup Player", 200f, 440f, 240f, 30f);
            // New is centred: 200 + 240 = 440, leaving 200 on each side. The bottom row is at y
            // 440 with height 30, ending at 470, and the language flag (15 to 115) and Device (525
            // to 625) share it.
            if (this.NewButton != null)
            {
                this.NewButton.SetEnabled(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.8f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_SetupPlayer");
            }
            else
                btnadded = false;

            //Title
            this.TitlePicture = window.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 90f, 5f, 460f, 60f);
            // The title runs from x 90 to 550 with height 60, the shortest title of the five
            // layouts.
            if (this.TitlePicture != null)
            {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.8f);
                this.TitlePicture.SetScale(1.0f, 1.3f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                btnadded = false;

            //SelText
            this.SelectText = window.GetFirstGroup().AddControl("SelText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select Player", 130f, 90f, 380f, 25f);
            // The label and the list share x 130 to 510, leaving 130 on each side. The label
            // covers y 90 to 115 and the list 120 to 355.
            if (this.SelectText != null)
            {
                this.SelectText.SetFont("Main");
                this.SelectText.SetColour(1f, 1f, 1f, 0.8f);
                this.SelectText.SetScale(1.3f, 1.3f);
                this.SelectText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.SelectText.SetTextKey("Users_SelectPlayer");
            }
            else
                btnadded = false;

            //Panel
            this.PlayerPanel = window.GetFirstGroup().AddControl("Panel", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 130f, 120f, 380f, 235f);
            if (this.PlayerPanel != null)
            {
                this.PlayerPanel.SetFont("Main");
                this.PlayerPanel.SetColour(1f, 1f, 1f, 0.8f);
                this.PlayerPanel.SetScale(1f, 1f);
                this.PlayerPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                btnadded = false;

            // Delete new
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete...", 525f, 120f, 100f, 30f);
            // Delete sits in the right column at x 525 to 625, level with the top of the list at y
            // 120, and Import mirrors it at 15 to 115. Delete is scaled to 0.9 here, against 0.8
            // in the phone layouts.
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetEnabled(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(0.9f, 0.9f);
                this.DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeleteButton.SetTextKey("Users_DeleteShort");
            }
            else
                btnadded = false;

            //Always load this player
            this.AlwaysLoadButton = window.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "Box", "Always load this player:", 130f, 365, 380f, 30f);
            // The check box matches the list's x range, 130 to 510, and covers y 365 to 395.
            if (this.AlwaysLoadButton != null)
            {
                this.AlwaysLoadButton.SetEnabled(true);
                this.AlwaysLoadButton.SetFont("Main");
                this.AlwaysLoadButton.SetColour(1, 1, 1, 0.8f);
                this.AlwaysLoadButton.SetScale(1f, 1f);
                this.AlwaysLoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadButton.SetTextKey("Users_AlwaysLoad");
            }
            else
                btnadded = false;

            //Device
            this.DeviceButton = window.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 525, 440f, 100f, 30f);
            // Device ends the bottom row at x 625, matching Delete's right edge above it.
            if (this.DeviceButton != null)
            {
                this.DeviceButton.SetEnabled(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            }
            else
                btnadded = false;

            //Language flag
            this.LangFlagButton = window.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 15, 440f, 100f, 30f);
            // The flag starts the bottom row at x 15, matching Import's left edge above it.
            if (this.LangFlagButton != null)
            {
                this.LangFlagButton.SetEnabled(true);
                this.LangFlagButton.SetFont("Main");
                this.LangFlagButton.SetColour(1, 1, 1, 0.8f);
                this.LangFlagButton.SetScale(1f, 1f);
                this.LangFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            }
            else
                btnadded = false;

            //Import
            this.ImportButton = window.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 15, 120f, 100f, 30f);
            // Import mirrors Delete on the opposite side of the list.
            if (this.ImportButton != null)
            {
                this.ImportButton.SetEnabled(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            }
            else
                btnadded = false;

            // One false result for any number of failed controls, as in the other layouts.
            if (!btnadded)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        //Landscape-tablet
        public Window CreateTabletLandscapeWindow(WindowGroup group)
        {
            // Same steps as CreateDesktopWindow, but the group's layout becomes TabletLandscape
            // and AddTabletLandscapeButtons fills the window.
            this.MainWindow = null;

            Window.WindowOptions options = new Window.WindowOptions {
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
                HideTexture = null,
                ExtraTexture = null,
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null
            };
            // Replaces the group's layout with TabletLandscape before the window is added.
            group.SetLayout(AppGame.Layout.TabletLandscape);
            this.MainWindow = group.AddWindow("MainWin", options);
            if (this.MainWindow == null) {
                Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);
            this.MainWindow.SetScale(1f, 1f);
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0f, 0f);

            //Add buttons
            if (!AddTabletLandscapeButtons(this.MainWindow)) {
                // A button failure is only logged; the window is still returned with its popup
                // menu set.
                Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }

        //Landscape-tablet
        public bool AddTabletLandscapeButtons(Window window)
        {
            // Nine fields again; ExitButton is left as it was.
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.LangFlagButton = null;
            this.ImportButton = null;

            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool btnadded = true;

            // New
            this.NewButton = window.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Setup Player", 220f, 430f, 200f, 35f);
            // New is centred: 220 + 200 = 420, leaving 220 on each side. The row is at y 430 with
            // height 35, ending at 465, and is shared with the language flag (65 to 150) and
            // Device (490 to 575), which leave 65 at each edge.
            if (this.NewButton != null)
            {
                this.NewButton.SetEnabled(true);
                this.NewButton.SetFont("Main");
                this.NewButton.SetColour(1f, 1f, 1f, 0.8f);
                this.NewButton.SetScale(1f, 1f);
                this.NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.NewButton.SetTextKey("Users_SetupPlayer");
            }
            else
                btnadded = false;

            //Title
            this.TitlePicture = window.GetFirstGroup().AddControl("TitlePic", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 140f, 10f, 360f, 75f);
            // The title runs from x 140 to 500 and y 10 to 85; it is the only layout whose title
            // does not start at y 5.
            if (this.TitlePicture != null)
            {
                this.TitlePicture.SetFont("Main");
                this.TitlePicture.SetColour(0, 0, 0, 0.8f);
                this.TitlePicture.SetScale(1.0f, 1.3f);
                this.TitlePicture.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                btnadded = false;

            //SelText
            this.SelectText = window.GetFirstGroup().AddControl("SelText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select Player", 170f, 115f, 300f, 30f);
            // The label and the list share x 170 to 470, so both are centred with 170 on each
            // side. The label covers y 115 to 145 and the list 150 to 365.
            if (this.SelectText != null)
            {
                this.SelectText.SetFont("Main");
                this.SelectText.SetColour(1f, 1f, 1f, 0.8f);
                this.SelectText.SetScale(1.3f, 1.3f);
                this.SelectText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.SelectText.SetTextKey("Users_SelectPlayer");
            }
            else
                btnadded = false;

            //Panel
            this.PlayerPanel = window.GetFirstGroup().AddControl("Panel", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 170f, 150f, 300f, 215f);
            if (this.PlayerPanel != null)
            {
                this.PlayerPanel.SetFont("Main");
                this.PlayerPanel.SetColour(1f, 1f, 1f, 0.8f);
                this.PlayerPanel.SetScale(1f, 1f);
                this.PlayerPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                btnadded = false;

            // Delete new
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete...", 490f, 150f, 85f, 35f);
            // Delete sits at x 490 to 575, level with the top of the list at y 150, and Import
            // mirrors it at 65 to 150. Delete is dimmed to 0.7 and scaled to 0.9.
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetEnabled(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
                this.DeleteButton.SetScale(0.9f, 0.9f);
                this.DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeleteButton.SetTextKey("Users_DeleteShort");
            }
            else
                btnadded = false;

            //Always load this player
            this.AlwaysLoadButton = window.GetFirstGroup().AddControl("AlwaysLoad", Control.ControlKind.CheckBox, "Box", "Always load this player:", 170f, 375, 300f, 35f);
            // The check box matches the list's x range, 170 to 470, and covers y 375 to 410.
            if (this.AlwaysLoadButton != null)
            {
                this.AlwaysLoadButton.SetEnabled(true);
                this.AlwaysLoadButton.SetFont("Main");
                this.AlwaysLoadButton.SetColour(1, 1, 1, 0.8f);
                this.AlwaysLoadButton.SetScale(1f, 1f);
                this.AlwaysLoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.AlwaysLoadButton.SetTextKey("Users_AlwaysLoad");
            }
            else
                btnadded = false;

            //Device
            this.DeviceButton = window.GetFirstGroup().AddControl("Device", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 490f, 430f, 85f, 35f);
            // Device lines up under Delete, with the same x and width, at the right end of the
            // bottom row.
            if (this.DeviceButton != null)
            {
                this.DeviceButton.SetEnabled(true);
                this.DeviceButton.SetFont("Main");
                this.DeviceButton.SetColour(1f, 1f, 1f, 0.8f);
                this.DeviceButton.SetScale(1f, 1f);
                this.DeviceButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.DeviceButton.SetTextKey("Users_Device");
            }
            else
                btnadded = false;

            //Language flag
            this.LangFlagButton = window.GetFirstGroup().AddControl("LangFlag", Control.ControlKind.Button, "Main", "", 65f, 430f, 85f, 35f);
            // The flag lines up under Import, with the same x and width, at the left end of the
            // bottom row.
            if (this.LangFlagButton != null)
            {
                this.LangFlagButton.SetEnabled(true);
                this.LangFlagButton.SetFont("Main");
                this.LangFlagButton.SetColour(1, 1, 1, 0.8f);
                this.LangFlagButton.SetScale(1f, 1f);
                this.LangFlagButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
            }
            else
                btnadded = false;

            //Import
            this.ImportButton = window.GetFirstGroup().AddControl("Import", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Import", 65f, 150f, 85f, 35f);
            // Import mirrors Delete on the opposite side of the list.
            if (this.ImportButton != null)
            {
                this.ImportButton.SetEnabled(true);
                this.ImportButton.SetFont("Main");
                this.ImportButton.SetColour(1f, 1f, 1f, 0.8f);
                this.ImportButton.SetScale(1f, 1f);
                this.ImportButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.ImportButton.SetTextKey("Users_Import");
            }
            else
                btnadded = false;

            // One false result for any number of failed controls, as in the other layouts.
            if (!btnadded)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the collection, the window and all ten control fields, including ExitButton, to
        /// null. CurrentDisplay is left alone; the constructors clear it themselves before calling
        /// this and before attaching any controller.
        /// </summary>
        public override void Initialize() {
            this.UserSelectItems = null;

            this.MainWindow = null;
            this.NewButton = null;
            this.TitlePicture = null;
            this.SelectText = null;
            this.PlayerPanel = null;
            this.DeleteButton = null;
            this.ExitButton = null;
            this.LangFlagButton = null;
            this.AlwaysLoadButton = null;
            this.DeviceButton = null;
            this.ImportButton = null;
        }
    }
}
