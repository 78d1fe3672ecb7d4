/*
 * Builds the Videos screen: one named collection, one window inside it, and a fixed set of
 * controls whose positions, sizes, scales and visibility depend on the layout the message window
 * manager reports. Bind hands the manager's desktop to CreateVideosCollection. That method adds
 * the "Videos" collection and picks one Create*Window builder for the layout; the builder adds
 * "MainWin" and calls the matching Add*Buttons method, while ApplyLayout can rerun only that
 * button step on an existing window. Each step clears the fields it is about to fill, so a failed
 * step never leaves a reference from an earlier build in the field it was filling. Host wiring is
 * separate: the constructors or Register call SetController, which fills Screen and Source from
 * the host.
 */
namespace DeckGenerator
{
    /// <summary>
    /// A screen element whose public fields expose the collection, the window and every control
    /// after a build, so other code can reach them directly. Apart from Source, every field is null
    /// after construction until the builder that fills it succeeds.
    /// </summary>
    public class VideosScreen : Core.ScreenElement
    {
        /// <summary>
        /// The host's game object, copied from Screen.Host each time SetController runs. It stays
        /// null after construction when no host is given and the base constructor leaves Screen
        /// unset.
        /// </summary>
        public App.AppGame Source;
        /// <summary>
        /// The "Videos" group made by CreateVideosCollection. That method clears it first, so it
        /// stays null if no target collection manager is found or AddCollection fails.
        /// </summary>
        public Core.WindowGroup VideosCollection;
        /// <summary>
        /// The "MainWin" window from whichever Create*Window builder ran last. Each builder resets
        /// it to null first, so a failed AddWindow leaves null here.
        /// </summary>
        public Core.Window MainWindow;
        /// <summary>
        /// Created with the literal text "Watch" in every layout; only the desktop layout also
        /// marks it pressed and gives it the text key "Videos_View".
        /// </summary>
        public Core.Control ViewButton;
        /// <summary>
        /// Desktop marks it pressed, phone landscape makes it auto-fit, and the other layouts set
        /// neither.
        /// </summary>
        public Core.Control RenameButton;
        /// <summary>
        /// Created in every layout, but every layout except desktop calls Hide right after styling
        /// it, so the field is non-null even where nothing is shown.
        /// </summary>
        public Core.Control MakeTutButton;
        /// <summary>
        /// A Text2 control with the "Back2" texture and starting text "Info."; its second
        /// coordinate lies between 370 and 395 in every layout.
        /// </summary>
        public Core.Control InfoButton;
        /// <summary>
        /// Scaled 0.9 by 0.9 in every layout; it shares a column and size with Test, Delete and
        /// Rename.
        /// </summary>
        public Core.Control TestAllButton;
        /// <summary>
        /// Always placed in the same column as TestAll, with a smaller second coordinate than
        /// TestAll in every layout.
        /// </summary>
        public Core.Control TestButton;
        /// <summary>
        /// Holds the TableView returned by AddTable. The desktop layout is the only one that calls
        /// SetDefault on it.
        /// </summary>
        public TableView VideosButton;
        /// <summary>
        /// Marked pressed only on desktop and auto-fit only in phone landscape.
        /// </summary>
        public Core.Control DeleteButton;
        /// <summary>
        /// An Input2 control created with empty text. Its first coordinate always equals the
        /// table's, and its width matches the table's in every layout but desktop (305 against
        /// 310).
        /// </summary>
        public Core.Control TypeButton;
        /// <summary>
        /// Like MakeTut, it is hidden in every layout except desktop and scaled 0.75 by 0.9
        /// everywhere.
        /// </summary>
        public Core.Control MakeSampleButton;
        /// <summary>
        /// Desktop gives it the text key "Videos_UpgradeButton_Mobile"; phone portrait and both
        /// tablet layouts make it auto-fit instead, and phone landscape does neither.
        /// </summary>
        public Core.Control UpgradeButton;
        /// <summary>
        /// Passes the manager as well as the host to the base constructor; apart from that it runs
        /// the same steps as the host-only constructor below.
        /// </summary>
        public VideosScreen(Core.MessageWindowManager manager, Core.ScreenHost host) : base(manager,host)
        {
            // Source is reset here because Initialize leaves it untouched.
            this.Source = null;
            // Runs before any host wiring, so the collection, window and control fields start null
            // whatever the base constructor did.
            this.Initialize();
            // A null host skips SetController, whose assertion requires a host that has a screen.
            if (host != null)
            {
                this.SetController(host);
            }
            // With a null host, this is the only way Source gets set, and only if the base
            // constructor left Screen non-null. After SetController it reads the same Screen.Host
            // again.
            if (this.Screen != null)
            {
                this.Source = this.Screen.Host;
            }
        }
        /// <summary>
        /// Host-only counterpart of the constructor above, with the same steps in the same order.
        /// </summary>
        public VideosScreen(Core.ScreenHost host) : base(host)
        {
            this.Source = null;
            this.Initialize();
            if (host != null)
            {
                this.SetController(host);
            }
            if (this.Screen != null)
            {
                this.Source = this.Screen.Host;
            }
        }
        /// <summary>
        /// Attaches the host and takes the screen and the game object from it. The assertion states
        /// the precondition that host and host.GetScreen() are non-null. The base call comes first,
        /// then Screen, then Source, so Source always matches the screen just attached; each call
        /// overwrites the previous Screen and Source.
        /// </summary>
        public void SetController(Core.ScreenHost host)
        {
            App.Log2.Assert((host != null && host.GetScreen() != null), "");
            base.SetController(host);
            this.Screen = host.GetScreen();
            this.Source = this.Screen.Host;
            return;
        }
        /// <summary>
        /// Wires the host before asking it to enter the screen, so Screen and Source are already
        /// set when TryEnter receives this element. The result of TryEnter is returned unchanged.
        /// </summary>
        public bool Register(Core.ScreenHost host, App.ScreenId id)
        {
            App.Log2.Assert((host != null), "");
            this.SetController(host);
            return host.TryEnter(id, this);
        }
        /// <summary>
        /// Ignores the data it is given; nothing on this screen is refreshed from it.
        /// </summary>
        public override void ApplyData(object data)
        {
            return;
        }
        /// <summary>
        /// Per-update hook with no work, so controls keep whatever state the last builder gave
        /// them.
        /// </summary>
        public override void Update()
        {
            return;
        }
        /// <summary>
        /// No reaction to screen view events.
        /// </summary>
        public override void HandleEvent(Core.ScreenView view)
        {
            return;
        }
        /// <summary>
        /// Returns false for every control and event, so no control on this screen is reported as
        /// handled here.
        /// </summary>
        public override bool Dispatch(Core.Control control,Core.Control.ControlEvent controlEvent)
        {
            return false;
        }
        /// <summary>
        /// Builds the whole screen on the manager's desktop. Returns false if the manager is null
        /// or CreateVideosCollection returns null. It returns true otherwise, even if the window or
        /// some controls failed, because only the collection result is checked.
        /// </summary>
        public override bool Bind(Core.MessageWindowManager manager)
        {
            if (manager == null)
            {
                App.Log2.Error("No mwinp");
                return false;
            }
            // If GetDesktop returns null, CreateVideosCollection asks the manager for the desktop
            // again and logs the failure there.
            if (this.CreateVideosCollection(manager,manager.GetDesktop()) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds the "Videos" collection to the given collection manager, or to the manager's
        /// desktop when none is passed. It then builds one window for the manager's current layout
        /// and stores the group in VideosCollection. Returns null, with VideosCollection left null,
        /// when the manager is null, no target is found, or AddCollection returns null.
        /// </summary>
        public Core.WindowGroup CreateVideosCollection(Core.MessageWindowManager manager,Core.CollectionManager collections)
        {
            // Cleared first so every early return leaves VideosCollection null, not a group from
            // an earlier call.
            this.VideosCollection = null;
            if (manager == null)
            {
                App.Log2.Error("No mwinp");
                return null;
            }
            Core.CollectionManager target;
            // An explicit collection manager takes precedence; the desktop is used only as a
            // fallback.
            if (collections != null)
            {
                target = collections;
            }
            else
            {
                target = manager.GetDesktop();
                if (target == null)
                {
                    App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            // The group is added before the layout is examined, and every later step in this
            // method works on this one group.
            Core.WindowGroup group = target.AddCollection("Videos");
            if (group != null)
            {
                bool handled = false;
                // Tags the group with the reported layout. The chosen Create*Window call then sets
                // the group's layout again to its own value, which matters when the desktop
                // fallback below runs.
                group.SetLayout(manager.GetLayout());
                // Each layout value has its own builder, and handled records that one ran. The
                // builder's returned window is not kept here; the builder stores it in MainWindow
                // itself.
                if (manager.GetLayout() == App.AppGame.Layout.Desktop)
                {
                    this.CreateDesktopWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == App.AppGame.Layout.PhonePortrait)
                {
                    this.CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == App.AppGame.Layout.PhoneLandscape)
                {
                    this.CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == App.AppGame.Layout.TabletPortrait)
                {
                    this.CreateTabletPortraitWindow(group);
                    handled = true;
                }
                if (manager.GetLayout() == App.AppGame.Layout.TabletLandscape)
                {
                    this.CreateTabletLandscapeWindow(group);
                    handled = true;
                }
                if ((!handled && manager.GetLayout() == App.AppGame.Layout.TabletPortrait))
                {
                    this.CreatePhonePortraitWindow(group);
                    handled = true;
                }
                if ((!handled && manager.GetLayout() == App.AppGame.Layout.TabletLandscape))
                {
                    this.CreatePhoneLandscapeWindow(group);
                    handled = true;
                }
                // Any layout value not matched above gets the desktop window, and
                // CreateDesktopWindow then retags the group as Desktop.
                if ((!handled))
                {
                    this.CreateDesktopWindow(group);
                    handled = true;
                }
            }
            else
            {
                App.Log2.Error("Could not create collection \'Videos\'");
                return null;
            }
            // The builders' results are not checked, so a non-null group can be stored and
            // returned while MainWindow is null.
            this.VideosCollection = group;
            return group;
        }
        /// <summary>
        /// Rebuilds only the controls of an existing window for the given layout; no window is
        /// created and no group layout changes. The Add*Buttons result is not used, so the return
        /// value is false only for a null window and true on every other path.
        /// </summary>
        public bool ApplyLayout(App.AppGame.Layout layout,Core.Window window)
        {
            if (window == null)
            {
                // Logs the missing window with a null module name and returns before any field is
                // touched, so the control fields keep their previous values.
                App.Log2.ReportDoesNotExist((App.Log2.ModuleName)null);
                return false;
            }
            bool handled = false;
            // Same layout dispatch as in CreateVideosCollection, but it calls the Add*Buttons
            // methods directly on the given window.
            if (layout == App.AppGame.Layout.Desktop)
            {
                this.AddDesktopButtons(window);
                handled = true;
            }
            if (layout == App.AppGame.Layout.PhonePortrait)
            {
                this.AddPhonePortraitButtons(window);
                handled = true;
            }
            if (layout == App.AppGame.Layout.PhoneLandscape)
            {
                this.AddPhoneLandscapeButtons(window);
                handled = true;
            }
            if (layout == App.AppGame.Layout.TabletPortrait)
            {
                this.AddTabletPortraitButtons(window);
                handled = true;
            }
            if (layout == App.AppGame.Layout.TabletLandscape)
            {
                this.AddTabletLandscapeButtons(window);
                handled = true;
            }
            if ((!handled && layout == App.AppGame.Layout.TabletPortrait))
            {
                this.AddPhonePortraitButtons(window);
                handled = true;
            }
            if ((!handled && layout == App.AppGame.Layout.TabletLandscape))
            {
                this.AddPhoneLandscapeButtons(window);
                handled = true;
            }
            // Layouts not matched above get the desktop controls, so every path with a non-null
            // window ends with handled set to true.
            if ((!handled))
            {
                this.AddDesktopButtons(window);
                handled = true;
            }
            return handled;
        }
        /// <summary>
        /// Adds a "MainWin" window sized for the desktop layout to the group and fills it with
        /// controls. Returns null only if AddWindow fails; a failure while adding controls is
        /// logged, but the window is still styled, returned and wired as the popup menu.
        /// </summary>
        public Core.Window CreateDesktopWindow(Core.WindowGroup group)
        {
            // Reset first so a failed AddWindow leaves MainWindow null rather than a window from
            // an earlier build.
            this.MainWindow = null;
            // Unlike the other layouts, desktop uses the "MWIN_TEXBUT_NONE" background and sets
            // TitleKey and HideButtonToken. Every builder keeps X at 0 and Width at 640, and its Y
            // plus Height always comes to 480; here 30 + 450 = 480.
            Core.Window.WindowOptions options =  new Core.Window.WindowOptions() 
		    { Placement = Core.Window.WindowPlacement.Default, X = 0.0f, Y = 30.0f, Width = 640.0f, Height = 450.0f, DragMode = Core.Window.DragMode.None, HasHideButton = true, HasExtraButton = false, Title = "Videos", HasTitleBar = true, BorderTexture = "MWIN_TEXBUT_DEFAULT", BackgroundTexture = "MWIN_TEXBUT_NONE", Font = "Main", HideButtonText = "Back", ExtraButtonText = null, HideTexture = "MWIN_TEXBUT_DEFAULT", TitleKey = "Main_Videos", ExtraTexture = null, HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
            // Retags the group as Desktop, which replaces the layout CreateVideosCollection set
            // when this builder runs as the fallback.
            group.SetLayout(App.AppGame.Layout.Desktop);
		    // The options are passed with in, so AddWindow receives a read-only reference to them.
		    this.MainWindow = group.AddWindow("MainWin",in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            // The window gets the same 1, 1, 1, 0.7 colour that every Add*Buttons method gives
            // each of its controls.
            this.MainWindow.SetColour(1f,1f,1f,0.7f);
            this.MainWindow.SetScale(1f,1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0f,0f);
            // Controls are added only after the window is styled. A false result is logged and the
            // method carries on, so the returned window may hold only some of its controls.
            if (this.AddDesktopButtons(this.MainWindow) == false)
            {
                App.Log2.Error("Could not add buttons to window");
            }
            // This element is registered as the window's popup menu even when some controls
            // failed.
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Adds the table and ten controls for the desktop layout to the window's first group and
        /// stores each in its field. It keeps going after a failed add, so later controls are still
        /// created. The return is false if any add returned null; in that case the failed fields
        /// are null and the rest are filled.
        /// </summary>
        public bool AddDesktopButtons(Core.Window window)
        {
            // All eleven fields are cleared before the null-window check, so even a rejected call
            // leaves none of them pointing at controls from a previous layout.
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            // Starts true and can only turn false, so any single failed add decides the result.
            bool succeeded = true;
            // GetFirstGroup is called again for each control, and every control goes into whatever
            // group the window reports first.
            this.VideosButton = window.GetFirstGroup().AddTable("Videos","MWIN_TEXBUT_DEFAULT",165f,60f,310f,275f);
            if (this.VideosButton != null)
            {
                // Only the desktop layout calls SetDefault on the table.
                this.VideosButton.SetDefault();
                ((Core.Control)this.VideosButton).SetFont("Main");
                // SetColour is called on the TableView directly, while font, scale and alignment
                // are called through Core.Control casts.
                this.VideosButton.SetColour(1f,1f,1f,0.7f);
                ((Core.Control)this.VideosButton).SetScale(1f,1f);
                ((Core.Control)this.VideosButton).SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // On desktop, View, Delete, Rename, TestAll and Test are all created with
            // SetPressed(true); no other layout calls SetPressed.
            this.ViewButton = window.GetFirstGroup().AddControl("View",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Watch",485f,60f,60f,30f);
            if (this.ViewButton != null)
            {
                this.ViewButton.SetPressed(true);
                this.ViewButton.SetFont("Main");
                this.ViewButton.SetColour(1f,1f,1f,0.7f);
                this.ViewButton.SetScale(1f,1f);
                this.ViewButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                // The key is set after AddControl has given the literal "Watch" text; desktop is
                // the only layout that sets a key on View.
                this.ViewButton.SetTextKey("Videos_View");
            }
            else
            {
                succeeded = false;
            }
            // Delete, Rename, Test and TestAll share the first coordinate 100 and the size 60 by
            // 25, and their second coordinates step by 30: Rename 65, Delete 95, Test 125, TestAll
            // 155.
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Delete",100f,95f,60f,25f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetPressed(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f,1f,1f,0.7f);
                this.DeleteButton.SetScale(1f,1f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.RenameButton = window.GetFirstGroup().AddControl("Rename",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Rename",100f,65f,60f,25f);
            if (this.RenameButton != null)
            {
                this.RenameButton.SetPressed(true);
                this.RenameButton.SetFont("Main");
                this.RenameButton.SetColour(1f,1f,1f,0.7f);
                this.RenameButton.SetScale(1f,1f);
                this.RenameButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Its first coordinate, 165, matches the table's, and its width is 305 against the
            // table's 310.
            this.TypeButton = window.GetFirstGroup().AddControl("Type",Core.Control.ControlKind.Input2,"MWIN_TEXBUT_DEFAULT","",165f,20f,305f,30f);
            if (this.TypeButton != null)
            {
                this.TypeButton.SetFont("Main");
                this.TypeButton.SetColour(1f,1f,1f,0.7f);
                this.TypeButton.SetScale(1f,1f);
                this.TypeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // MakeTut and MakeSample are the only desktop controls scaled 0.75 by 0.9, and desktop
            // is the only layout that leaves them visible. They share the first coordinate 6, with
            // second coordinates 10 and 40.
            this.MakeTutButton = window.GetFirstGroup().AddControl("MakeTut",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Tut",6f,10f,61f,25f);
            if (this.MakeTutButton != null)
            {
                this.MakeTutButton.SetFont("Main");
                this.MakeTutButton.SetColour(1f,1f,1f,0.7f);
                this.MakeTutButton.SetScale(0.75f,0.9f);
                this.MakeTutButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.MakeSampleButton = window.GetFirstGroup().AddControl("MakeSample",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Sample",6f,40f,61f,25f);
            if (this.MakeSampleButton != null)
            {
                this.MakeSampleButton.SetFont("Main");
                this.MakeSampleButton.SetColour(1f,1f,1f,0.7f);
                this.MakeSampleButton.SetScale(0.75f,0.9f);
                this.MakeSampleButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Info uses the Text2 kind and the "Back2" texture instead of the default button
            // texture.
            this.InfoButton = window.GetFirstGroup().AddControl("Info",Core.Control.ControlKind.Text2,"Back2","Info.",105f,375f,430f,30f);
            if (this.InfoButton != null)
            {
                this.InfoButton.SetFont("Main");
                this.InfoButton.SetColour(1f,1f,1f,0.7f);
                this.InfoButton.SetScale(1f,1f);
                this.InfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Upgrade's first coordinate plus half its width is 240 + 160 / 2 = 320, half of the
            // 640 window width; both tablet layouts keep the same total.
            this.UpgradeButton = window.GetFirstGroup().AddControl("Upgrade",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Upgrade",240f,410f,160f,30f);
            if (this.UpgradeButton != null)
            {
                this.UpgradeButton.SetFont("Main");
                this.UpgradeButton.SetColour(1f,1f,1f,0.7f);
                this.UpgradeButton.SetScale(1f,1f);
                this.UpgradeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                // The text key is set only in this layout, after the literal "Upgrade" text.
                this.UpgradeButton.SetTextKey("Videos_UpgradeButton_Mobile");
            }
            else
            {
                succeeded = false;
            }
            // TestAll and Test are pressed like View, Delete and Rename, but they are scaled 0.9
            // by 0.9 instead of 1 by 1.
            this.TestAllButton = window.GetFirstGroup().AddControl("TestAll",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test All",100f,155f,60f,25f);
            if (this.TestAllButton != null)
            {
                this.TestAllButton.SetPressed(true);
                this.TestAllButton.SetFont("Main");
                this.TestAllButton.SetColour(1f,1f,1f,0.7f);
                this.TestAllButton.SetScale(0.9f,0.9f);
                this.TestAllButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestButton = window.GetFirstGroup().AddControl("Test",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test",100f,125f,60f,25f);
            if (this.TestButton != null)
            {
                this.TestButton.SetPressed(true);
                this.TestButton.SetFont("Main");
                this.TestButton.SetColour(1f,1f,1f,0.7f);
                this.TestButton.SetScale(0.9f,0.9f);
                this.TestButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // One error is logged however many adds failed, and the controls that succeeded stay
            // in their fields.
            if (succeeded == false)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Follows the same steps as CreateDesktopWindow with phone portrait geometry and
        /// AddPhonePortraitButtons. Here the background uses the default texture, and no title key
        /// or hide button token is set.
        /// </summary>
        public Core.Window CreatePhonePortraitWindow(Core.WindowGroup group)
        {
            this.MainWindow = null;
            // Y plus Height is 50 + 430 = 480, the same total as in every other builder.
            Core.Window.WindowOptions options =  new Core.Window.WindowOptions() 
		    { Placement = Core.Window.WindowPlacement.Default, X = 0.0f, Y = 50.0f, Width = 640.0f, Height = 430.0f, DragMode = Core.Window.DragMode.None, HasHideButton = true, HasExtraButton = false, Title = "Videos", HasTitleBar = true, BorderTexture = "MWIN_TEXBUT_DEFAULT", BackgroundTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", HideButtonText = "Back", ExtraButtonText = null, HideTexture = "MWIN_TEXBUT_DEFAULT", TitleKey = null, ExtraTexture = null, HideButtonToken = null, ExtraButtonToken = null};
            // Replaces the layout CreateVideosCollection set on the group with PhonePortrait.
            group.SetLayout(App.AppGame.Layout.PhonePortrait);
		    this.MainWindow = group.AddWindow("MainWin",in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f,1f,1f,0.7f);
            this.MainWindow.SetScale(1f,1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0f,0f);
            // A failure is only logged, and the window is still returned and wired as the popup
            // menu.
            if (this.AddPhonePortraitButtons(this.MainWindow) == false)
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Phone portrait controls: none is marked pressed or given a text key, View, Type and
        /// Upgrade auto-fit, and MakeTut and MakeSample are created but hidden. The clearing,
        /// continue-on-failure and return rules are the same as in AddDesktopButtons.
        /// </summary>
        public bool AddPhonePortraitButtons(Core.Window window)
        {
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
            // A null window returns false with every control field already cleared.
            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            bool succeeded = true;
            // The table starts at 15 and is 435 wide, and Type above it uses the same 15 and 435.
            this.VideosButton = window.GetFirstGroup().AddTable("Videos","MWIN_TEXBUT_DEFAULT",15f,55f,435f,335f);
            if (this.VideosButton != null)
            {
                ((Core.Control)this.VideosButton).SetFont("Main");
                this.VideosButton.SetColour(1f,1f,1f,0.7f);
                ((Core.Control)this.VideosButton).SetScale(1f,1f);
                ((Core.Control)this.VideosButton).SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // View and Upgrade share the first coordinate 465 and the 165 by 45 size, and both are
            // set to auto-fit.
            this.ViewButton = window.GetFirstGroup().AddControl("View",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Watch",465f,55f,165f,45f);
            if (this.ViewButton != null)
            {
                this.ViewButton.SetAutoFit(true);
                this.ViewButton.SetFont("Main");
                this.ViewButton.SetColour(1f,1f,1f,0.7f);
                this.ViewButton.SetScale(1f,1f);
                this.ViewButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Delete, Rename, Test and TestAll share the first coordinate 480 and a 130 by 30
            // size, all scaled 0.9. Their second coordinates are Delete 120, Rename 160, Test 275
            // and TestAll 310.
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Delete",480f,120f,130f,30f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f,1f,1f,0.7f);
                this.DeleteButton.SetScale(0.9f,0.9f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.RenameButton = window.GetFirstGroup().AddControl("Rename",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Rename",480f,160f,130f,30f);
            if (this.RenameButton != null)
            {
                this.RenameButton.SetFont("Main");
                this.RenameButton.SetColour(1f,1f,1f,0.7f);
                this.RenameButton.SetScale(0.9f,0.9f);
                this.RenameButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TypeButton = window.GetFirstGroup().AddControl("Type",Core.Control.ControlKind.Input2,"MWIN_TEXBUT_DEFAULT","",15f,5f,435f,45f);
            if (this.TypeButton != null)
            {
                this.TypeButton.SetAutoFit(true);
                this.TypeButton.SetFont("Main");
                this.TypeButton.SetColour(1f,1f,1f,0.7f);
                this.TypeButton.SetScale(1f,1f);
                this.TypeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Created so the field is non-null, then hidden; desktop is the only layout that shows
            // it.
            this.MakeTutButton = window.GetFirstGroup().AddControl("MakeTut",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Tut",560f,0f,61f,25f);
            if (this.MakeTutButton != null)
            {
                this.MakeTutButton.SetFont("Main");
                this.MakeTutButton.SetColour(1f,1f,1f,0.7f);
                this.MakeTutButton.SetScale(0.75f,0.9f);
                this.MakeTutButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeTutButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            this.MakeSampleButton = window.GetFirstGroup().AddControl("MakeSample",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Sample",560f,30f,61f,25f);
            if (this.MakeSampleButton != null)
            {
                this.MakeSampleButton.SetFont("Main");
                this.MakeSampleButton.SetColour(1f,1f,1f,0.7f);
                this.MakeSampleButton.SetScale(0.75f,0.9f);
                this.MakeSampleButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                // Hidden for the same reason as MakeTut above, and placed 30 after it.
                this.MakeSampleButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            // In this layout Info starts at 0 and is 635 wide.
            this.InfoButton = window.GetFirstGroup().AddControl("Info",Core.Control.ControlKind.Text2,"Back2","Info.",0f,395f,635f,30f);
            if (this.InfoButton != null)
            {
                this.InfoButton.SetFont("Main");
                this.InfoButton.SetColour(1f,1f,1f,0.7f);
                this.InfoButton.SetScale(1f,1f);
                this.InfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Upgrade has no text key here; auto-fit is set instead.
            this.UpgradeButton = window.GetFirstGroup().AddControl("Upgrade",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Upgrade",465f,210f,165f,45f);
            if (this.UpgradeButton != null)
            {
                this.UpgradeButton.SetAutoFit(true);
                this.UpgradeButton.SetFont("Main");
                this.UpgradeButton.SetColour(1f,1f,1f,0.7f);
                this.UpgradeButton.SetScale(1f,1f);
                this.UpgradeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestAllButton = window.GetFirstGroup().AddControl("TestAll",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test All",480f,310f,130f,30f);
            if (this.TestAllButton != null)
            {
                this.TestAllButton.SetFont("Main");
                this.TestAllButton.SetColour(1f,1f,1f,0.7f);
                this.TestAllButton.SetScale(0.9f,0.9f);
                this.TestAllButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestButton = window.GetFirstGroup().AddControl("Test",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test",480f,275f,130f,30f);
            if (this.TestButton != null)
            {
                this.TestButton.SetFont("Main");
                this.TestButton.SetColour(1f,1f,1f,0.7f);
                this.TestButton.SetScale(0.9f,0.9f);
                this.TestButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Same result rule as AddDesktopButtons: any failed add makes this false.
            if (succeeded == false)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Follows the same steps as CreateDesktopWindow, with phone landscape geometry and
        /// AddPhoneLandscapeButtons.
        /// </summary>
        public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup group)
        {
            this.MainWindow = null;
            // Y plus Height is 55 + 425 = 480.
            Core.Window.WindowOptions options =  new Core.Window.WindowOptions() 
		    { Placement = Core.Window.WindowPlacement.Default, X = 0.0f, Y = 55.0f, Width = 640.0f, Height = 425.0f, DragMode = Core.Window.DragMode.None, HasHideButton = true, HasExtraButton = false, Title = "Videos", HasTitleBar = true, BorderTexture = "MWIN_TEXBUT_DEFAULT", BackgroundTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", HideButtonText = "Back", ExtraButtonText = null, HideTexture = "MWIN_TEXBUT_DEFAULT", TitleKey = null, ExtraTexture = null, HideButtonToken = null, ExtraButtonToken = null};
            // Replaces the layout CreateVideosCollection set on the group with PhoneLandscape.
            group.SetLayout(App.AppGame.Layout.PhoneLandscape);
		    this.MainWindow = group.AddWindow("MainWin",in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f,1f,1f,0.7f);
            this.MainWindow.SetScale(1f,1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0f,0f);
            // A failure is logged and the window is still returned.
            if (this.AddPhoneLandscapeButtons(this.MainWindow) == false)
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Phone landscape puts Rename, Delete, Test and TestAll in a column at first coordinate
        /// 10, each 80 by 50 with auto-fit. View, Type and Upgrade get no auto-fit, MakeTut and
        /// MakeSample are hidden, and Info is scaled 0.9. The clearing and failure handling match
        /// AddDesktopButtons.
        /// </summary>
        public bool AddPhoneLandscapeButtons(Core.Window window)
        {
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            bool succeeded = true;
            // The table starts at 125 and is 400 wide, so 125 + 400 = 525 falls just short of
            // View's first coordinate of 535.
            this.VideosButton = window.GetFirstGroup().AddTable("Videos","MWIN_TEXBUT_DEFAULT",125f,70f,400f,310f);
            if (this.VideosButton != null)
            {
                ((Core.Control)this.VideosButton).SetFont("Main");
                this.VideosButton.SetColour(1f,1f,1f,0.7f);
                ((Core.Control)this.VideosButton).SetScale(1f,1f);
                ((Core.Control)this.VideosButton).SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.ViewButton = window.GetFirstGroup().AddControl("View",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Watch",535f,70f,95f,65f);
            if (this.ViewButton != null)
            {
                this.ViewButton.SetFont("Main");
                this.ViewButton.SetColour(1f,1f,1f,0.7f);
                this.ViewButton.SetScale(1f,1f);
                this.ViewButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // The left column's second coordinates are Rename 5, Delete 65, Test 125 and TestAll
            // 185, a step of 60 for controls 50 high.
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Delete",10f,65f,80f,50f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetAutoFit(true);
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f,1f,1f,0.7f);
                this.DeleteButton.SetScale(0.9f,0.9f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.RenameButton = window.GetFirstGroup().AddControl("Rename",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Rename",10f,5f,80f,50f);
            if (this.RenameButton != null)
            {
                this.RenameButton.SetAutoFit(true);
                this.RenameButton.SetFont("Main");
                this.RenameButton.SetColour(1f,1f,1f,0.7f);
                this.RenameButton.SetScale(0.9f,0.9f);
                this.RenameButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Type shares the table's 125 and 400 and is 65 high, the same height as View and
            // Upgrade here.
            this.TypeButton = window.GetFirstGroup().AddControl("Type",Core.Control.ControlKind.Input2,"MWIN_TEXBUT_DEFAULT","",125f,0f,400f,65f);
            if (this.TypeButton != null)
            {
                this.TypeButton.SetFont("Main");
                this.TypeButton.SetColour(1f,1f,1f,0.7f);
                this.TypeButton.SetScale(1f,1f);
                this.TypeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Hidden like every non-desktop copy; it sits below the left column of buttons, at
            // second coordinate 255.
            this.MakeTutButton = window.GetFirstGroup().AddControl("MakeTut",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Tut",25f,255f,61f,25f);
            if (this.MakeTutButton != null)
            {
                this.MakeTutButton.SetFont("Main");
                this.MakeTutButton.SetColour(1f,1f,1f,0.7f);
                this.MakeTutButton.SetScale(0.75f,0.9f);
                this.MakeTutButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeTutButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            this.MakeSampleButton = window.GetFirstGroup().AddControl("MakeSample",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Sample",25f,285f,61f,25f);
            if (this.MakeSampleButton != null)
            {
                this.MakeSampleButton.SetFont("Main");
                this.MakeSampleButton.SetColour(1f,1f,1f,0.7f);
                this.MakeSampleButton.SetScale(0.75f,0.9f);
                this.MakeSampleButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeSampleButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            // Info is scaled 0.9 here, while it uses 1 in the other layouts.
            this.InfoButton = window.GetFirstGroup().AddControl("Info",Core.Control.ControlKind.Text2,"Back2","Info.",5f,385f,630f,34f);
            if (this.InfoButton != null)
            {
                this.InfoButton.SetFont("Main");
                this.InfoButton.SetColour(1f,1f,1f,0.7f);
                this.InfoButton.SetScale(0.9f,0.9f);
                this.InfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Upgrade is 95 by 65, the same size as View, and it neither auto-fits nor gets a text
            // key.
            this.UpgradeButton = window.GetFirstGroup().AddControl("Upgrade",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Upgrade",10f,325f,95f,65f);
            if (this.UpgradeButton != null)
            {
                this.UpgradeButton.SetFont("Main");
                this.UpgradeButton.SetColour(1f,1f,1f,0.7f);
                this.UpgradeButton.SetScale(1f,1f);
                this.UpgradeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestAllButton = window.GetFirstGroup().AddControl("TestAll",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test All",10f,185f,80f,50f);
            if (this.TestAllButton != null)
            {
                this.TestAllButton.SetAutoFit(true);
                this.TestAllButton.SetFont("Main");
                this.TestAllButton.SetColour(1f,1f,1f,0.7f);
                this.TestAllButton.SetScale(0.9f,0.9f);
                this.TestAllButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestButton = window.GetFirstGroup().AddControl("Test",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test",10f,125f,80f,50f);
            if (this.TestButton != null)
            {
                this.TestButton.SetAutoFit(true);
                this.TestButton.SetFont("Main");
                this.TestButton.SetColour(1f,1f,1f,0.7f);
                this.TestButton.SetScale(0.9f,0.9f);
                this.TestButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Same result rule as AddDesktopButtons.
            if (succeeded == false)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Follows the same steps as CreateDesktopWindow, with tablet portrait geometry and
        /// AddTabletPortraitButtons.
        /// </summary>
        public Core.Window CreateTabletPortraitWindow(Core.WindowGroup group)
        {
            this.MainWindow = null;
            // Y plus Height is 35 + 445 = 480.
            Core.Window.WindowOptions options =  new Core.Window.WindowOptions() 
		    { Placement = Core.Window.WindowPlacement.Default, X = 0.0f, Y = 35.0f, Width = 640.0f, Height = 445.0f, DragMode = Core.Window.DragMode.None, HasHideButton = true, HasExtraButton = false, Title = "Videos", HasTitleBar = true, BorderTexture = "MWIN_TEXBUT_DEFAULT", BackgroundTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", HideButtonText = "Back", ExtraButtonText = null, HideTexture = "MWIN_TEXBUT_DEFAULT", TitleKey = null, ExtraTexture = null, HideButtonToken = null, ExtraButtonToken = null};
            // Replaces the layout CreateVideosCollection set on the group with TabletPortrait.
            group.SetLayout(App.AppGame.Layout.TabletPortrait);
		    this.MainWindow = group.AddWindow("MainWin",in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f,1f,1f,0.7f);
            this.MainWindow.SetScale(1f,1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0f,0f);
            if (this.AddTabletPortraitButtons(this.MainWindow) == false)
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Tablet portrait: Delete, Rename, Test and TestAll are small 100 by 20 buttons at first
        /// coordinate 10. View, Type and Upgrade auto-fit, and MakeTut and MakeSample are hidden.
        /// The clearing and failure handling match AddDesktopButtons.
        /// </summary>
        public bool AddTabletPortraitButtons(Core.Window window)
        {
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            bool succeeded = true;
            // The table starts at 170 and is 300 wide, and Type uses the same 170 and 300.
            this.VideosButton = window.GetFirstGroup().AddTable("Videos","MWIN_TEXBUT_DEFAULT",170f,55f,300f,295f);
            if (this.VideosButton != null)
            {
                ((Core.Control)this.VideosButton).SetFont("Main");
                this.VideosButton.SetColour(1f,1f,1f,0.7f);
                ((Core.Control)this.VideosButton).SetScale(1f,1f);
                ((Core.Control)this.VideosButton).SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.ViewButton = window.GetFirstGroup().AddControl("View",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Watch",480f,55f,120f,30f);
            if (this.ViewButton != null)
            {
                this.ViewButton.SetAutoFit(true);
                this.ViewButton.SetFont("Main");
                this.ViewButton.SetColour(1f,1f,1f,0.7f);
                this.ViewButton.SetScale(1f,1f);
                this.ViewButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // The small buttons' second coordinates are Delete 10, Rename 40, Test 70 and TestAll
            // 100, a step of 30 for buttons 20 high.
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Delete",10f,10f,100f,20f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f,1f,1f,0.7f);
                this.DeleteButton.SetScale(0.9f,0.9f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.RenameButton = window.GetFirstGroup().AddControl("Rename",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Rename",10f,40f,100f,20f);
            if (this.RenameButton != null)
            {
                this.RenameButton.SetFont("Main");
                this.RenameButton.SetColour(1f,1f,1f,0.7f);
                this.RenameButton.SetScale(0.9f,0.9f);
                this.RenameButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TypeButton = window.GetFirstGroup().AddControl("Type",Core.Control.ControlKind.Input2,"MWIN_TEXBUT_DEFAULT","",170f,10f,300f,30f);
            if (this.TypeButton != null)
            {
                this.TypeButton.SetAutoFit(true);
                this.TypeButton.SetFont("Main");
                this.TypeButton.SetColour(1f,1f,1f,0.7f);
                this.TypeButton.SetScale(1f,1f);
                this.TypeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Hidden, placed below the small buttons at second coordinates 130 and 160 together
            // with MakeSample.
            this.MakeTutButton = window.GetFirstGroup().AddControl("MakeTut",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Tut",15f,130f,61f,25f);
            if (this.MakeTutButton != null)
            {
                this.MakeTutButton.SetFont("Main");
                this.MakeTutButton.SetColour(1f,1f,1f,0.7f);
                this.MakeTutButton.SetScale(0.75f,0.9f);
                this.MakeTutButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeTutButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            this.MakeSampleButton = window.GetFirstGroup().AddControl("MakeSample",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Sample",15f,160f,61f,25f);
            if (this.MakeSampleButton != null)
            {
                this.MakeSampleButton.SetFont("Main");
                this.MakeSampleButton.SetColour(1f,1f,1f,0.7f);
                this.MakeSampleButton.SetScale(0.75f,0.9f);
                this.MakeSampleButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeSampleButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            // Info starts at 10 and is 620 wide here.
            this.InfoButton = window.GetFirstGroup().AddControl("Info",Core.Control.ControlKind.Text2,"Back2","Info.",10f,370f,620f,20f);
            if (this.InfoButton != null)
            {
                this.InfoButton.SetFont("Main");
                this.InfoButton.SetColour(1f,1f,1f,0.7f);
                this.InfoButton.SetScale(1f,1f);
                this.InfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // 260 + 120 / 2 = 320, the same midpoint as the desktop Upgrade button.
            this.UpgradeButton = window.GetFirstGroup().AddControl("Upgrade",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Upgrade",260f,400f,120f,30f);
            if (this.UpgradeButton != null)
            {
                this.UpgradeButton.SetAutoFit(true);
                this.UpgradeButton.SetFont("Main");
                this.UpgradeButton.SetColour(1f,1f,1f,0.7f);
                this.UpgradeButton.SetScale(1f,1f);
                this.UpgradeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestAllButton = window.GetFirstGroup().AddControl("TestAll",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test All",10f,100f,100f,20f);
            if (this.TestAllButton != null)
            {
                this.TestAllButton.SetFont("Main");
                this.TestAllButton.SetColour(1f,1f,1f,0.7f);
                this.TestAllButton.SetScale(0.9f,0.9f);
                this.TestAllButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestButton = window.GetFirstGroup().AddControl("Test",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test",10f,70f,100f,20f);
            if (this.TestButton != null)
            {
                this.TestButton.SetFont("Main");
                this.TestButton.SetColour(1f,1f,1f,0.7f);
                this.TestButton.SetScale(0.9f,0.9f);
                this.TestButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Same result rule as AddDesktopButtons.
            if (succeeded == false)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Follows the same steps as CreateDesktopWindow, with tablet landscape geometry and
        /// AddTabletLandscapeButtons.
        /// </summary>
        public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup group)
        {
            this.MainWindow = null;
            // Y plus Height is 40 + 440 = 480.
            Core.Window.WindowOptions options =  new Core.Window.WindowOptions() 
		    { Placement = Core.Window.WindowPlacement.Default, X = 0.0f, Y = 40.0f, Width = 640.0f, Height = 440.0f, DragMode = Core.Window.DragMode.None, HasHideButton = true, HasExtraButton = false, Title = "Videos", HasTitleBar = true, BorderTexture = "MWIN_TEXBUT_DEFAULT", BackgroundTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", HideButtonText = "Back", ExtraButtonText = null, HideTexture = "MWIN_TEXBUT_DEFAULT", TitleKey = null, ExtraTexture = null, HideButtonToken = null, ExtraButtonToken = null};
            // Replaces the layout CreateVideosCollection set on the group with TabletLandscape.
            group.SetLayout(App.AppGame.Layout.TabletLandscape);
		    this.MainWindow = group.AddWindow("MainWin",in options);
            if (this.MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1f,1f,1f,0.7f);
            this.MainWindow.SetScale(1f,1f);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            this.MainWindow.SetScrollRange(0f,0f);
            if (this.AddTabletLandscapeButtons(this.MainWindow) == false)
            {
                App.Log2.Error("Could not add buttons to window");
            }
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        /// <summary>
        /// Uses the same small-button column as tablet portrait, at the same coordinates. The table
        /// is narrower (260 wide from 190), Type does not auto-fit, and View and Upgrade auto-fit
        /// at 100 by 35. The clearing and failure handling match AddDesktopButtons.
        /// </summary>
        public bool AddTabletLandscapeButtons(Core.Window window)
        {
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }
            bool succeeded = true;
            this.VideosButton = window.GetFirstGroup().AddTable("Videos","MWIN_TEXBUT_DEFAULT",190f,50f,260f,300f);
            if (this.VideosButton != null)
            {
                ((Core.Control)this.VideosButton).SetFont("Main");
                this.VideosButton.SetColour(1f,1f,1f,0.7f);
                ((Core.Control)this.VideosButton).SetScale(1f,1f);
                ((Core.Control)this.VideosButton).SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // View starts at 460, ten past the table's 190 + 260 = 450.
            this.ViewButton = window.GetFirstGroup().AddControl("View",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Watch",460f,50f,100f,35f);
            if (this.ViewButton != null)
            {
                this.ViewButton.SetAutoFit(true);
                this.ViewButton.SetFont("Main");
                this.ViewButton.SetColour(1f,1f,1f,0.7f);
                this.ViewButton.SetScale(1f,1f);
                this.ViewButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.DeleteButton = window.GetFirstGroup().AddControl("Delete",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Delete",10f,10f,100f,20f);
            if (this.DeleteButton != null)
            {
                this.DeleteButton.SetFont("Main");
                this.DeleteButton.SetColour(1f,1f,1f,0.7f);
                this.DeleteButton.SetScale(0.9f,0.9f);
                this.DeleteButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.RenameButton = window.GetFirstGroup().AddControl("Rename",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Rename",10f,40f,100f,20f);
            if (this.RenameButton != null)
            {
                this.RenameButton.SetFont("Main");
                this.RenameButton.SetColour(1f,1f,1f,0.7f);
                this.RenameButton.SetScale(0.9f,0.9f);
                this.RenameButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TypeButton = window.GetFirstGroup().AddControl("Type",Core.Control.ControlKind.Input2,"MWIN_TEXBUT_DEFAULT","",190f,10f,260f,30.3f);
            if (this.TypeButton != null)
            {
                this.TypeButton.SetFont("Main");
                this.TypeButton.SetColour(1f,1f,1f,0.7f);
                this.TypeButton.SetScale(1f,1f);
                this.TypeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.MakeTutButton = window.GetFirstGroup().AddControl("MakeTut",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Tut",10f,130f,61f,25f);
            if (this.MakeTutButton != null)
            {
                this.MakeTutButton.SetFont("Main");
                this.MakeTutButton.SetColour(1f,1f,1f,0.7f);
                this.MakeTutButton.SetScale(0.75f,0.9f);
                this.MakeTutButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeTutButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            this.MakeSampleButton = window.GetFirstGroup().AddControl("MakeSample",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Make Sample",10f,160f,61f,25f);
            if (this.MakeSampleButton != null)
            {
                this.MakeSampleButton.SetFont("Main");
                this.MakeSampleButton.SetColour(1f,1f,1f,0.7f);
                this.MakeSampleButton.SetScale(0.75f,0.9f);
                this.MakeSampleButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.MakeSampleButton.Hide();
            }
            else
            {
                succeeded = false;
            }
            // Info starts at 40 and is 560 wide, narrower than in tablet portrait.
            this.InfoButton = window.GetFirstGroup().AddControl("Info",Core.Control.ControlKind.Text2,"Back2","Info.",40f,370f,560f,20f);
            if (this.InfoButton != null)
            {
                this.InfoButton.SetFont("Main");
                this.InfoButton.SetColour(1f,1f,1f,0.7f);
                this.InfoButton.SetScale(1f,1f);
                this.InfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // 270 + 100 / 2 = 320, the same midpoint as the other Upgrade buttons with a centred
            // position.
            this.UpgradeButton = window.GetFirstGroup().AddControl("Upgrade",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Upgrade",270f,395f,100f,35f);
            if (this.UpgradeButton != null)
            {
                this.UpgradeButton.SetAutoFit(true);
                this.UpgradeButton.SetFont("Main");
                this.UpgradeButton.SetColour(1f,1f,1f,0.7f);
                this.UpgradeButton.SetScale(1f,1f);
                this.UpgradeButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestAllButton = window.GetFirstGroup().AddControl("TestAll",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test All",10f,100f,100f,20f);
            if (this.TestAllButton != null)
            {
                this.TestAllButton.SetFont("Main");
                this.TestAllButton.SetColour(1f,1f,1f,0.7f);
                this.TestAllButton.SetScale(0.9f,0.9f);
                this.TestAllButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            this.TestButton = window.GetFirstGroup().AddControl("Test",Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Test",10f,70f,100f,20f);
            if (this.TestButton != null)
            {
                this.TestButton.SetFont("Main");
                this.TestButton.SetColour(1f,1f,1f,0.7f);
                this.TestButton.SetScale(0.9f,0.9f);
                this.TestButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                succeeded = false;
            }
            // Same result rule as AddDesktopButtons.
            if (succeeded == false)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Nulls the collection, the window and all eleven control fields, but leaves Source alone,
        /// which is why the constructors reset Source themselves. Both constructors call it before
        /// any host wiring, and each builder later clears again only the fields it fills.
        /// </summary>
        public override void Initialize()
        {
            this.VideosCollection = null;
            this.MainWindow = null;
            this.VideosButton = null;
            this.ViewButton = null;
            this.DeleteButton = null;
            this.RenameButton = null;
            this.TypeButton = null;
            this.MakeTutButton = null;
            this.MakeSampleButton = null;
            this.InfoButton = null;
            this.UpgradeButton = null;
            this.TestAllButton = null;
            this.TestButton = null;
        }
    }
}
