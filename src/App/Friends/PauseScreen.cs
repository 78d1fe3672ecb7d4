/*
 * Builds and holds a pause overlay for a screen. Bind asks the manager for its desktop collection
 * manager and adds a "Pause" window group to it, then picks one window builder from the manager's
 * layout value. Each builder adds a borderless, fixed 640x480 window called "MainWin" and fills
 * its first group with controls: a "Resume" button and a "GAME PAUSED" text box for the default or
 * desktop case, and only the text box for the phone and tablet cases. The four public fields are
 * shared state that Initialize clears and each builder overwrites. The constructors and
 * AttachAndOpen link a ScreenHost first, which also fills DeviceProfile from the host's screen.
 */
#region Using Directives


using App;
using Core;

#endregion

namespace App.Friends
    {
    /// <summary>
    /// Every builder and Add method writes into the same fields, so only the most recently built
    /// group, window and controls can be reached from this object.
    /// </summary>
    public class PauseScreen : ScreenElement
        {

    #region Fields

        /// <summary>
        /// Copied from Screen.Host whenever a controller is set. It stays null if there is no host
        /// and no Screen.
        /// </summary>
        public AppGame DeviceProfile;
        /// <summary>
        /// Cleared at the start of BuildPauseCollection and set only at its end. A build that
        /// returns null therefore leaves this field null.
        /// </summary>
        public WindowGroup PauseCollection;
        /// <summary>
        /// Replaced by each Create...Window call. It is null when the group's AddWindow returns
        /// null.
        /// </summary>
        public Window MainWindow;
        /// <summary>
        /// Only AddButtons assigns this button, and only AddButtons resets it. The phone and tablet
        /// box methods leave it holding whatever it held before.
        /// </summary>
        public Control DoneButton;
        /// <summary>
        /// Reset to null at the start of every Add method and then set to the newly added text
        /// control, or left null when AddControl fails.
        /// </summary>
        public Control PauseBox;

    #endregion

    #region Constructors


        /// <summary>
        /// Fields are cleared before any controller work, so they are null even when no host is
        /// given.
        /// </summary>
        public PauseScreen(MessageWindowManager manager, ScreenHost host) : base(manager, host)
            {
            this.DeviceProfile = null;
            this.Initialize();


            // SetController asserts that the host has a screen, so it is called only for a
            // non-null host.
            if (host != null)
                {
                this.SetController(host);
                }

            // This runs even with a null host. If Screen is already set at this point,
            // DeviceProfile is still taken from it.
            if (this.Screen != null)
                {
                this.DeviceProfile = this.Screen.Host;
                }
            }


        /// <summary>
        /// Same order as the other constructor (clear, link host, copy the profile), but it passes
        /// no window manager to the base.
        /// </summary>
        public PauseScreen(ScreenHost host) : base(host)
            {
            this.DeviceProfile = null;
            this.Initialize();


            if (host != null)
                {
                this.SetController(host);
                }

            if (this.Screen != null)
                {
                this.DeviceProfile = this.Screen.Host;
                }
            }

    #endregion

    #region Details

        /// <summary>
        /// Links this screen to a host. It calls the base version first, then reads the host's
        /// screen and copies that screen's Host into DeviceProfile. Calling it again switches both
        /// values to the new host.
        /// </summary>
        public void SetController(ScreenHost host)
            {
            Log2.Assert(host != null && host.GetScreen() != null, "");

            // Base
            base.SetController(host);

            // Set after the base call, so this value comes from this host whatever the base
            // stored.
            this.Screen = host.GetScreen();
            this.DeviceProfile = this.Screen.Host;
            }


        /// <summary>
        /// Links the host, then asks it to enter the given screen id with this object. The result
        /// is whatever TryEnter returns.
        /// </summary>
        public bool AttachAndOpen(ScreenHost host, ScreenId screenId)
            {
            Log2.Assert(host != null, "");


            this.SetController(host);
            // SetController must run first so that Screen and DeviceProfile are set before the
            // host receives this object.
            return host.TryEnter(screenId, this);
            }

    #endregion


    #region Events

        /// <summary>
        /// Empty: any data passed in is ignored.
        /// </summary>
        public override void ApplyData(object data)
            {
            }


        /// <summary>
        /// No per-frame work is done.
        /// </summary>
        public override void Update()
            {
            }

    #endregion

    #region Mouse events

        /// <summary>
        /// Views passed in are ignored.
        /// </summary>
        public override void HandleEvent(ScreenView view)
            {
            }

        /// <summary>
        /// Returns false for every control and event, including clicks on the "Done" button.
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
            {
            return false;
            }

    #endregion



    #region User Interface

        /// <summary>
        /// Builds the pause group on the manager's desktop. It returns false when the manager is
        /// null or the build returns null, and true otherwise, even if a window or control inside
        /// failed.
        /// </summary>
        public override bool Bind(MessageWindowManager manager)
            {
            if ((MessageWindowManager)null == manager)
                {
                Log2.Error("No mwinp");
                return false;
                }

            // The desktop is fetched here and passed in. If it is null, BuildPauseCollection asks
            // the manager for the desktop again and logs an error when that is also null.
            WindowGroup patt = this.BuildPauseCollection(manager, manager.GetDesktop());
            if (null == patt)
                {
                return false;
                }

            

            return true;
            }


        // Collection layout
        // return value is NULL in case of error (check the log)
        public WindowGroup BuildPauseCollection
                (
                MessageWindowManager ffffin, CollectionManager dklayin
                )
            {
            // set/reset attribute
            this.PauseCollection = null;


            // create a new collection object in f/g/h/i1
            if ((MessageWindowManager)null == ffffin)
                {
                Log2.Error("No mwinp");
                return null;
                }

            // Uses the collection manager passed in when there is one, and otherwise the manager's
            // desktop. The method returns null only for a null manager, a missing desktop or a
            // failed AddCollection. A failed window builder still returns the group.
            CollectionManager dkl;
            if (null != dklayin)
                {
                dkl = dklayin;
                }
            else
                {
                dkl = ffffin.GetDesktop();

                if (null == dkl)
                    {
                    Log2.Error("Could not get default desktop");
                    return null;
                    }
                }


            // The group is always added under the name "Pause". Nothing here checks whether a
            // group of that name already exists.
            WindowGroup pan = dkl.AddCollection("Pause");


            if (null != pan)
                {
                bool fnd = false;
                // The group starts with the manager's layout, but every builder below then sets
                // its own fixed layout on it. For example, the desktop builder sets
                // AppGame.Layout.Desktop.
                pan.SetLayout(ffffin.GetLayout());

                // The default enum value counts as a match on its own. The checks below are
                // separate ifs, not else-ifs, so a value that also equals a later case would run
                // both builders.
                if (default(AppGame.Layout) == ffffin.GetLayout())   // default
                    {
                    this.CreateDesktopWindow(pan);
                    fnd = true;
                    }

                if (ffffin.GetLayout() == AppGame.Layout.PhonePortrait)
                    {
                    this.CreatePhonePortraitWindow(pan);
                    fnd = true;
                    }

                if (ffffin.GetLayout() == AppGame.Layout.PhoneLandscape)
                    {
                    this.CreatePhoneLandscapeWindow(pan);
                    fnd = true;
                    }

                if (ffffin.GetLayout() == AppGame.Layout.TabletPortrait)
                    {
                    this.CreateTabletPortraitWindow(pan);
                    fnd = true;
                    }

                if (ffffin.GetLayout() == AppGame.Layout.TabletLandscape)
                    {
                    this.CreateTabletLandscapeWindow(pan);
                    fnd = true;
                    }

                if (!fnd && ffffin.GetLayout() == AppGame.Layout.TabletPortrait)
                    {
                    this.CreatePhonePortraitWindow(pan);
                    fnd = true;
                    }

                if (!fnd && ffffin.GetLayout() == AppGame.Layout.TabletLandscape)
                    {
                    this.CreatePhoneLandscapeWindow(pan);
                    fnd = true;
                    }

                // Any layout value not matched above gets the desktop window, so every value
                // produces some window.
                if (!fnd)
                    {
                    this.CreateDesktopWindow(pan);
                    fnd = true;
                    }
                }

            else
                {
                Log2.Error("Could not create collection 'Pause'");
                return null;
                }


            // set/reset attribute
            this.PauseCollection = pan;


            // The builder's Window result is not checked, so a group is returned even when it has
            // no window.
            return pan;
            }


        /// <summary>
        /// Adds the same layout-specific controls as BuildPauseCollection, but into an existing
        /// window and without creating a new one. It returns false only for a null window, because
        /// the last branch sets the flag for any unmatched layout.
        /// </summary>
        public bool ArrangeForLayout(AppGame.Layout laytype, Window panin)
            {
            if ((Window)null == panin)
                {
                Log2.ReportDoesNotExist(null);
                return false;
                }


            bool fnd = false;

            // The default enum value gets both the Resume button and the text box, while the named
            // phone and tablet values get only the box.
            if (default(AppGame.Layout) == laytype)   // default
                {
                this.AddButtons(panin);
                fnd = true;
                }

            if (laytype == AppGame.Layout.PhonePortrait)
                {
                this.AddPhonePortraitBox(panin);
                fnd = true;
                }

            if (laytype == AppGame.Layout.PhoneLandscape)
                {
                this.AddPhoneLandscapeBox(panin);
                fnd = true;
                }

            if (laytype == AppGame.Layout.TabletPortrait)
                {
                this.AddTabletPortraitBox(panin);
                fnd = true;
                }

            if (laytype == AppGame.Layout.TabletLandscape)
                {
                this.AddTabletLandscapeBox(panin);
                fnd = true;
                }

            if (!fnd && laytype == AppGame.Layout.TabletPortrait)
                {
                this.AddPhonePortraitBox(panin);
                fnd = true;
                }

            if (!fnd && laytype == AppGame.Layout.TabletLandscape)
                {
                this.AddPhoneLandscapeBox(panin);
                fnd = true;
                }

            // Unmatched layouts fall back to the button-and-box set, matching the desktop window.
            if (!fnd)
                {
                this.AddButtons(panin);
                fnd = true;
                }


            // Here the flag is true on every path that reaches this line.
            return fnd;
            }


        /// <summary>
        /// Adds a borderless, non-draggable 640x480 window to the group, sets its colour, scale,
        /// alignment and scroll range, then adds the button and box. It returns null only when
        /// AddWindow fails. A control failure is logged but the window is still returned.
        /// </summary>
        public Window CreateDesktopWindow(WindowGroup laym)
            {
            // set/reset main window attribute
            this.MainWindow = null;



            // initialise parameters to add a new main window
            Window.WindowOptions win = new Window.WindowOptions
                    {
                    Placement = Window.WindowPlacement.Default,
                    X = 0,
                    Y = 0,

                    Width = 640,
                    Height = 480,

                    DragMode = Window.DragMode.None,

                    HasTitleBar = false,
                    HasHideButton = false,

                    HasExtraButton = false,
                    BackgroundTexture = "MWIN_TEXBUT_NONE",
                    BorderTexture = "MWIN_TEXBUT_NONE",
                    Font = "MWIN_FONT_DEFAULT"
                    };


            // set/reset layout if necessary
            laym.SetLayout(AppGame.Layout.Desktop);


            // the add itself
            this.MainWindow = laym.AddWindow("MainWin", in win);

            // On this path MainWindow stays null, and the controls and popup menu are never set
            // up.
            if (null == this.MainWindow)
                {
                Log2.Error("Could not add window");
                return null;
                }

            // sreen parameters
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);   // colour
            this.MainWindow.SetScale(1f, 1f);  // scale
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left); // alignment
            // Both scroll limits are zero.
            this.MainWindow.SetScrollRange(0f, 0f);
            


            // add buttons (or other controls) to window
            if (!this.AddButtons(this.MainWindow))
                {
                Log2.Error("Could not add buttons to window");
                }


            // This screen is passed to the window as its popup menu, after the controls have been
            // added.
            this.MainWindow.SetPopupMenu(this);


            // return window pointer
            return this.MainWindow;
            }


        /// <summary>
        /// Adds the "Done" button and the "Box" text control to the window's first group. It
        /// returns false when the window is null or either control could not be added. If the
        /// button fails, the box is still attempted.
        /// </summary>
        public bool AddButtons(Window wind)
            {
            // set/reset attributes
            this.DoneButton = null;
            // Both controls are cleared before the null check, so a null window leaves both fields
            // null.
            this.PauseBox = null;


            if ((Window)null == wind)
                {
                Log2.Error("No window");
                return false;
                }


            // This flag collects failures so that both controls are attempted before the result is
            // reported.
            bool bttok = true;


            // BUTTON

            this.DoneButton = wind.GetFirstGroup().AddControl
                        (
                        "Done", Control.ControlKind.Button,
                        "MWIN_TEXBUT_DEFAULT", "Resume",
                        264f, 305f,
                        112f, 30f
                        );

            // Both controls get font "Main", centre alignment, scale 1 and a colour whose last
            // component is 0.7, compared with 1 for the window.
            if (null != this.DoneButton)
                {
                // SetDefault is applied only to the button, not to the text box.
                this.DoneButton.SetDefault();

                this.DoneButton.SetFont("Main");
                this.DoneButton.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.DoneButton.SetScale(1f, 1f);    // scale
                this.DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                // A text key is set after creation, in addition to the literal label "Resume"
                // given to AddControl.
                this.DoneButton.SetTextKey("Pause_Done");
                }

            else
                bttok = false;


            // The box spans x 167 to 473 and y 178 to 302. Its centre x, 167 + 306/2 = 320, is
            // half the 640 window width. The button, at 264 + 112/2 = 320, shares that centre and
            // starts at y 305, 3 units below the box.
            this.PauseBox = wind.GetFirstGroup().AddControl
                        (
                        "Box", Control.ControlKind.Text2,
                        "Back1", "GAME PAUSED",
                        167f, 178f,
                        306f, 124f
                        );

            if (null != this.PauseBox)
                {
                this.PauseBox.SetFont("Main");
                this.PauseBox.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.PauseBox.SetScale(1f, 1f);    // scale
                this.PauseBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                this.PauseBox.SetTextKey("Pause_Box");
                }

            else
                bttok = false;



            // One error line covers the failure of either control. The per-control nulls stay in
            // the fields.
            if (!bttok)
                {
                Log2.Error("Could not add button(s) to window");
                return false;
                }


            return true;
            }





        /// <summary>
        /// Same window options as the desktop builder, but it sets the PhonePortrait layout and
        /// adds only the text box. There is no Resume button.
        /// </summary>
        public Window CreatePhonePortraitWindow(WindowGroup laym)
            {
            // set/reset main window attribute
            this.MainWindow = null;



            // initialise parameters to add a new main window
            Window.WindowOptions win = new Window.WindowOptions
                    {
                    Placement = Window.WindowPlacement.Default,
                    X = 0,
                    Y = 0,

                    Width = 640,
                    Height = 480,

                    DragMode = Window.DragMode.None,

                    HasTitleBar = false,
                    HasHideButton = false,

                    HasExtraButton = false,
                    BackgroundTexture = "MWIN_TEXBUT_NONE",
                    BorderTexture = "MWIN_TEXBUT_NONE",
                    Font = "MWIN_FONT_DEFAULT"
                    };


            // set/reset layout if necessary
            laym.SetLayout(AppGame.Layout.PhonePortrait);


            // the add itself
            this.MainWindow = laym.AddWindow("MainWin", in win);

            if (null == this.MainWindow)
                {
                Log2.Error("Could not add window");
                return null;
                }

            // sreen parameters
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);   // colour
            this.MainWindow.SetScale(1f, 1f);  // scale
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left); // alignment
            this.MainWindow.SetScrollRange(0f, 0f);



            // add buttons (or other controls) to window
            if (!this.AddPhonePortraitBox(this.MainWindow))
                {
                Log2.Error("Could not add buttons to window");
                }


            this.MainWindow.SetPopupMenu(this);


            // return window pointer
            return this.MainWindow;
            }


        /// <summary>
        /// Adds only the text box. DoneButton is not reset, so it keeps any button from an earlier
        /// AddButtons call.
        /// </summary>
        public bool AddPhonePortraitBox(Window wind)
            {
            // set/reset attributes
            this.PauseBox = null;


            if ((Window)null == wind)
                {
                Log2.Error("No window");
                return false;
                }


            bool bttok = true;


            // The box is centred in the 640x480 window: 90.23 + 459.55/2 = 320.005 across and
            // 203.12 + 73.76/2 = 240 down. It uses the "MWIN_TEXBUT_DEFAULT" texture, not the
            // "Back1" texture used by AddButtons.
            this.PauseBox = wind.GetFirstGroup().AddControl
                        (
                        "Box", Control.ControlKind.Text2,
                        "MWIN_TEXBUT_DEFAULT", "GAME PAUSED",
                        90.23f, 203.12f,
                        459.55f, 73.76f
                        );

            if (null != this.PauseBox)
                {
                this.PauseBox.SetFont("Main");
                this.PauseBox.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.PauseBox.SetScale(1f, 1f);    // scale
                this.PauseBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                this.PauseBox.SetTextKey("Pause_Box");
                }

            else
                bttok = false;



            if (!bttok)
                {
                Log2.Error("Could not add button(s) to window");
                return false;
                }


            return true;
            }





        /// <summary>
        /// Same as the other builders except for the PhoneLandscape layout and its own box.
        /// </summary>
        public Window CreatePhoneLandscapeWindow(WindowGroup laym)
            {
            // set/reset main window attribute
            this.MainWindow = null;



            // initialise parameters to add a new main window
            Window.WindowOptions win = new Window.WindowOptions
                    {
                    Placement = Window.WindowPlacement.Default,
                    X = 0,
                    Y = 0,

                    Width = 640,
                    Height = 480,

                    DragMode = Window.DragMode.None,

                    HasTitleBar = false,
                    HasHideButton = false,

                    HasExtraButton = false,
                    BackgroundTexture = "MWIN_TEXBUT_NONE",
                    BorderTexture = "MWIN_TEXBUT_NONE",
                    Font = "MWIN_FONT_DEFAULT"
                    };


            // set/reset layout if necessary
            laym.SetLayout(AppGame.Layout.PhoneLandscape);


            // the add itself
            this.MainWindow = laym.AddWindow("MainWin", in win);

            if (null == this.MainWindow)
                {
                Log2.Error("Could not add window");
                return null;
                }

            // sreen parameters
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);   // colour
            this.MainWindow.SetScale(1f, 1f);  // scale
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left); // alignment
            this.MainWindow.SetScrollRange(0f, 0f);



            // add buttons (or other controls) to window
            if (!this.AddPhoneLandscapeBox(this.MainWindow))
                {
                Log2.Error("Could not add buttons to window");
                }


            this.MainWindow.SetPopupMenu(this);


            // return window pointer
            return this.MainWindow;
            }


        /// <summary>
        /// Same steps as AddPhonePortraitBox, with a smaller box.
        /// </summary>
        public bool AddPhoneLandscapeBox(Window wind)
            {
            // set/reset attributes
            this.PauseBox = null;


            if ((Window)null == wind)
                {
                Log2.Error("No window");
                return false;
                }


            bool bttok = true;


            // Centred at 180.57 + 278.85/2 = 319.995 across and 179.12 + 121.76/2 = 240 down.
            this.PauseBox = wind.GetFirstGroup().AddControl
                        (
                        "Box", Control.ControlKind.Text2,
                        "MWIN_TEXBUT_DEFAULT", "GAME PAUSED",
                        180.57f, 179.12f,
                        278.85f, 121.76f
                        );

            if (null != this.PauseBox)
                {
                this.PauseBox.SetFont("Main");
                this.PauseBox.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.PauseBox.SetScale(1f, 1f);    // scale
                this.PauseBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                this.PauseBox.SetTextKey("Pause_Box");
                }

            else
                bttok = false;



            if (!bttok)
                {
                Log2.Error("Could not add button(s) to window");
                return false;
                }


            return true;
            }





        /// <summary>
        /// Same as the other builders except for the TabletPortrait layout and its own box.
        /// </summary>
        public Window CreateTabletPortraitWindow(WindowGroup laym)
            {
            // set/reset main window attribute
            this.MainWindow = null;



            // initialise parameters to add a new main window
            Window.WindowOptions win = new Window.WindowOptions
                    {
                    Placement = Window.WindowPlacement.Default,
                    X = 0,
                    Y = 0,

                    Width = 640,
                    Height = 480,

                    DragMode = Window.DragMode.None,

                    HasTitleBar = false,
                    HasHideButton = false,

                    HasExtraButton = false,
                    BackgroundTexture = "MWIN_TEXBUT_NONE",
                    BorderTexture = "MWIN_TEXBUT_NONE",
                    Font = "MWIN_FONT_DEFAULT"
                    };


            // set/reset layout if necessary
            laym.SetLayout(AppGame.Layout.TabletPortrait);


            // the add itself
            this.MainWindow = laym.AddWindow("MainWin", in win);

            if (null == this.MainWindow)
                {
                Log2.Error("Could not add window");
                return null;
                }

            // sreen parameters
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);   // colour
            this.MainWindow.SetScale(1f, 1f);  // scale
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left); // alignment
            this.MainWindow.SetScrollRange(0f, 0f);



            // add buttons (or other controls) to window
            if (!this.AddTabletPortraitBox(this.MainWindow))
                {
                Log2.Error("Could not add buttons to window");
                }


            this.MainWindow.SetPopupMenu(this);


            // return window pointer
            return this.MainWindow;
            }


        /// <summary>
        /// Same steps as the other box methods. Only the size and position differ.
        /// </summary>
        public bool AddTabletPortraitBox(Window wind)
            {
            // set/reset attributes
            this.PauseBox = null;


            if ((Window)null == wind)
                {
                Log2.Error("No window");
                return false;
                }


            bool bttok = true;


            // A wide, short box centred at 145.13 + 349.75/2 = 320.005 across and 216.19 + 47.63/2
            // = 240.005 down.
            this.PauseBox = wind.GetFirstGroup().AddControl
                        (
                        "Box", Control.ControlKind.Text2,
                        "MWIN_TEXBUT_DEFAULT", "GAME PAUSED",
                        145.13f, 216.19f,
                        349.75f, 47.63f
                        );

            if (null != this.PauseBox)
                {
                this.PauseBox.SetFont("Main");
                this.PauseBox.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.PauseBox.SetScale(1f, 1f);    // scale
                this.PauseBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                this.PauseBox.SetTextKey("Pause_Box");
                }

            else
                bttok = false;



            if (!bttok)
                {
                Log2.Error("Could not add button(s) to window");
                return false;
                }


            return true;
            }





        /// <summary>
        /// Same as the other builders except for the TabletLandscape layout and its own box.
        /// </summary>
        public Window CreateTabletLandscapeWindow(WindowGroup laym)
            {
            // set/reset main window attribute
            this.MainWindow = null;



            // initialise parameters to add a new main window
            Window.WindowOptions win = new Window.WindowOptions
                    {
                    Placement = Window.WindowPlacement.Default,
                    X = 0,
                    Y = 0,

                    Width = 640,
                    Height = 480,

                    DragMode = Window.DragMode.None,

                    HasTitleBar = false,
                    HasHideButton = false,

                    HasExtraButton = false,
                    BackgroundTexture = "MWIN_TEXBUT_NONE",
                    BorderTexture = "MWIN_TEXBUT_NONE",
                    Font = "MWIN_FONT_DEFAULT"
                    };


            // set/reset layout if necessary
            laym.SetLayout(AppGame.Layout.TabletLandscape);


            // the add itself
            this.MainWindow = laym.AddWindow("MainWin", in win);

            if (null == this.MainWindow)
                {
                Log2.Error("Could not add window");
                return null;
                }

            // sreen parameters
            this.MainWindow.SetColour(1f, 1f, 1f, 1f);   // colour
            this.MainWindow.SetScale(1f, 1f);  // scale
            this.MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left); // alignment
            this.MainWindow.SetScrollRange(0f, 0f);



            // add buttons (or other controls) to window
            if (!this.AddTabletLandscapeBox(this.MainWindow))
                {
                Log2.Error("Could not add buttons to window");
                }


            this.MainWindow.SetPopupMenu(this);


            // return window pointer
            return this.MainWindow;
            }


        /// <summary>
        /// Same steps as the other box methods. Only the size and position differ.
        /// </summary>
        public bool AddTabletLandscapeBox(Window wind)
            {
            // set/reset attributes
            this.PauseBox = null;


            if ((Window)null == wind)
                {
                Log2.Error("No window");
                return false;
                }


            bool bttok = true;


            // Centred at 203.67 + 232.66/2 = 320 across and 212.08 + 55.83/2 = 239.995 down, the
            // smallest of the five boxes.
            this.PauseBox = wind.GetFirstGroup().AddControl
                        (
                        "Box", Control.ControlKind.Text2,
                        "MWIN_TEXBUT_DEFAULT", "GAME PAUSED",
                        203.67f, 212.08f,
                        232.66f, 55.83f
                        );

            if (null != this.PauseBox)
                {
                this.PauseBox.SetFont("Main");
                this.PauseBox.SetColour(1f, 1f, 1f, 0.7f);   // colour
                this.PauseBox.SetScale(1f, 1f);    // scale
                this.PauseBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);

                this.PauseBox.SetTextKey("Pause_Box");
                }

            else
                bttok = false;



            if (!bttok)
                {
                Log2.Error("Could not add button(s) to window");
                return false;
                }


            return true;
            }


    #endregion



    #region Utilities

        /// <summary>
        /// Clears the group, window and control fields but not DeviceProfile. The constructors
        /// clear DeviceProfile separately, just before calling this.
        /// </summary>
        public override void Initialize()
            {
            this.PauseCollection = null;
            this.MainWindow = null;
            this.DoneButton = null;
            this.PauseBox = null;
            }

    #endregion


        }
    }
