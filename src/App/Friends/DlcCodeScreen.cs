/*
 * Builds a form for entering a first name, last name and code, with Activate and Paste buttons,
 * inside a window group named "DlcCode" on the message-window desktop. The constructors clear
 * every reference through Initialize, then SetController takes the host's screen and stores that
 * screen's Host in ScreenLayout. Bind, or a direct call to CreateDlcCollection, creates the group,
 * which calls CreateMainWindow, which calls AddControls. Each stage stores what it built in a
 * public field and reports failure by logging and returning null or false. The state overrides do
 * nothing, and Dispatch returns false for every control and event.
 */
using App;
using Core;

namespace App.Friends
{
    public class DlcCodeScreen: ScreenElement
    {   

        #region ------------------------------ DATA ------------------------------

        /// <summary>
        /// Host of the current screen, set by SetController; null until a host with a screen has
        /// been attached.
        /// </summary>
        public AppGame ScreenLayout;

        /// <summary>
        /// Group built by CreateDlcCollection. It is reset to null at the start of each call, so it
        /// stays null when that call fails.
        /// </summary>
        public WindowGroup DlcCollection;

        /// <summary>
        /// Window built by CreateMainWindow; null until that succeeds, and reset at the start of
        /// each call.
        /// </summary>
        public Window MainWindow;
        /// <summary>
        /// The controls from here down are assigned by AddControls. Any one of them is left null if
        /// its AddControl call returned null, so code that reads them must check for null.
        /// </summary>
        public Control Background;
        public Control Heading;
        public Control InnerBackground;
        public Control FirstNameLabel;
        public Control LastNameLabel;
        public Control CodeLabel;
        public Control FullVersionNote;
        public Control FirstNameBox;
        public Control LastNameBox;
        public Control CodeBox;
        public Control RedeemButton;  
        public Control PasteButton;

        #endregion // DATA

        #region ------------------------------ LIFECYCLE ------------------------------

        /// <summary>
        /// Initialize runs first, so every field is null before a controller is attached. With a
        /// non-null player, SetController already sets ScreenLayout, and the Screen check below
        /// reads the same Host again. With a null player, ScreenLayout stays null unless the base
        /// constructor left Screen set.
        /// </summary>
        public DlcCodeScreen(MessageWindowManager mwinp, ScreenHost player)
            : base(mwinp, player)
        {
            ScreenLayout = null;
            Initialize();

            if (player != null)
            {
                SetController(player);
            }

            if (Screen != null)
            {
                ScreenLayout = Screen.Host;
            }
        }
        /// <summary>
        /// Same sequence as the constructor above, without a message-window manager being passed to
        /// the base.
        /// </summary>
        public DlcCodeScreen(ScreenHost player)
            : base(player)
        {
            ScreenLayout = null;
            Initialize();

            if (player != null)
            {   
                SetController(player); 
            } 

            if (Screen != null)
            {
                ScreenLayout = Screen.Host;
            }
        }
        /// <summary>
        /// Calls the base SetController, then keeps the player's screen in Screen and caches its
        /// Host. If GetScreen returns null, reading Screen.Host on the next lines throws a
        /// NullReferenceException.
        /// </summary>
        public void SetController(ScreenHost player)
        {
            Log2.Assert(((player != null) && (player.GetScreen() != null)), ""); // The player should exist

            base.SetController(player);
            Screen = player.GetScreen();

            ScreenLayout = Screen.Host;
        }
        /// <summary>
        /// Attaches the player as controller, then returns whatever player.TryEnter reports for
        /// entering screen dtee with this element. The windows are not built here, so Bind or
        /// CreateDlcCollection must have run for the screen to show its controls.
        /// </summary>
        public bool AttachAndRun(ScreenHost player, ScreenId dtee)
        {
            Log2.Assert((player != null), ""); // The player should exist

            this.SetController(player);

            return player.TryEnter(dtee, (ScreenElement)this);
        }

        #endregion // LIFECYCLE 

        #region ------------------------------ STATE ------------------------------

        /// <summary>
        /// ApplyData, Update and HandleEvent have empty bodies, so data, per-frame updates and view
        /// actions leave this screen unchanged.
        /// </summary>
        public override void ApplyData(object o_)
        {

        }
        public override void Update()
        { 

        }
         
        public override void HandleEvent(ScreenView action)
        { 

        }
        /// <summary>
        /// Returns false for every control and event, including RedeemButton and PasteButton, so
        /// this class does not act on their presses.
        /// </summary>
        public override bool Dispatch(Control button, Control.ControlEvent evt)  
        {
            bool b = false;            
 
            return b;
        }

        #endregion // STATE

        #region ------------------------------ OPS ------------------------------

        /// <summary>
        /// Builds the group on mwinp's default desktop. Returns true only when CreateDlcCollection
        /// returned a group. A group whose window or controls failed still counts as success,
        /// because those failures are only logged further down.
        /// </summary>
        public override bool Bind(MessageWindowManager mwinp)
        {
            if (mwinp == null)
            {
                Log2.Error("No mwinp");
                return false;
            }

            // If GetDesktop returns null here, CreateDlcCollection calls GetDesktop again and logs
            // before returning null.
            if (this.CreateDlcCollection(mwinp, mwinp.GetDesktop()) == null)
            { 
                return false; 
            } 

            return true;
        }

        /// <summary>
        /// A desk passed in is used as given; with a null desk the default desktop from mwinp is
        /// used. The group is created, its window is built, and the group is stored in
        /// DlcCollection and returned.
        /// </summary>
        public WindowGroup CreateDlcCollection(MessageWindowManager mwinp, CollectionManager desk)
        {
            // Cleared first, so a failed call leaves no group from an earlier call in the field.
            DlcCollection = null;
            if (mwinp == null)
            {
                Log2.Error("No mwinp");
                return null;
            }

            ///
            /// Collection desktop
            ///

            CollectionManager desktop;
            if (desk != null)
            {   
                desktop = desk;
            }
            else
            {   
                desktop = mwinp.GetDesktop();
                if (desktop == null)
                { 
                    Log2.Error("Could not get default desktop"); 
                    return null; 
                }
            }

            ///
            /// Sets up collection of window button press handlers 
            ///
            
            WindowGroup col = desktop.AddCollection("DlcCode");
            // AddCollection's result decides the outcome. A null result logs and returns null
            // without building any window.
            if (col != null)
            {
                bool didSomething = false;
                // The group takes the manager's layout here, but CreateMainWindow later calls
                // col.SetLayout(AppGame.Layout.Desktop) on the same group.
                col.SetLayout(mwinp.GetLayout());

                // PhonePortrait and every other layout run the same CreateMainWindow call.
                // CreateMainWindow's return value is not checked, so the group is stored and
                // returned even when its window could not be added.
                switch(mwinp.GetLayout())
                {
                    case AppGame.Layout.PhonePortrait:
                        {
                            this.CreateMainWindow(col);
                            didSomething = true;

                            break;
                        }
                    default:
                        {
                            this.CreateMainWindow(col);
                            didSomething = true;

                            break;
                        } 
                }

                if (!didSomething)
                {
                    this.CreateMainWindow(col);
                    didSomething = true;
                }
            }
            else // Just to be safe - but shouldn't happen
            {
                Log2.Error("Could not create collection 'DlcCode'");
                return null;
            }
            DlcCollection = col;
            return col;
        }

        /// <summary>
        /// Adds the controls to win for any layout. The result of AddControls is not checked, so
        /// this returns true for every non-null window, even when some controls failed.
        /// </summary>
        public bool ConfigureWindow(AppGame.Layout l, Window win)
        {
            if (win == null)
            {
                Log2.ReportDoesNotExist(null);
                return false;
            }
            
            bool didSomething = false;

            switch (l)
            {
                case AppGame.Layout.PhonePortrait:
                    {
                        this.AddControls(win);
                        didSomething = true;
                        break;
                    }
                default:
                    {
                        this.AddControls(win);
                        didSomething = true;
                        break;
                    }
            }
                         
            return didSomething;
        }
        /// <summary>
        /// Adds a window named "MainWin" to col and applies its colour, scale, alignment and scroll
        /// range. It then fills the window with controls and registers this element as the window's
        /// popup menu. It returns null only when the window itself could not be added.
        /// </summary>
        public Window CreateMainWindow(WindowGroup col)
        {
            MainWindow = null;

            ///
            /// Add window
            ///

            Window.WindowOptions pars = new Window.WindowOptions
            {
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                X = 0,
                Y = 30,
                Width = 640,
                Height = 450,
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                Placement = Window.WindowPlacement.Default,
                DragMode = Window.DragMode.None,
                HasHideButton = true,
                HasExtraButton = false,
                HasTitleBar = true,
                Title = "DLC Code",
                HideButtonText = "Back",
                ExtraButtonText = null,
                TitleKey = "DlcCode_Title",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                ExtraTexture = null,
                Font = "Main"
            };

            // Sets the group's layout to Desktop before the window is added, replacing the layout
            // that CreateDlcCollection set just before calling here.
            col.SetLayout(AppGame.Layout.Desktop);
            MainWindow = col.AddWindow("MainWin", pars);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }

            // An alpha of 0.7 with white RGB is the same colour every control in AddControls
            // receives.
            MainWindow.SetColour(1f, 1f, 1f, (float)0.7);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0, 0);

            // A failure in AddControls is only logged. The window is still returned and kept in
            // MainWindow with whichever controls were added.
            if (!this.AddControls(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            // Registers this element with the window through SetPopupMenu. This happens even when
            // AddControls reported a failure.
            MainWindow.SetPopupMenu((ScreenElement)this);

            return MainWindow;
        }

        /// <summary>
        /// Adds twelve controls to the window's first group: three backgrounds or text blocks,
        /// three labels, three edit fields and two buttons. A failed add does not stop the method;
        /// it clears addedAll and continues, so a partial set can remain in the window and in the
        /// fields.
        /// </summary>
        public bool AddControls(Window window)
        {
            // Every control field is cleared first, so a control that fails to add reads as null
            // instead of keeping the value from an earlier call.
            Background = null;
            Heading = null;
            InnerBackground = null;
            FirstNameLabel = null;
            LastNameLabel = null;
            CodeLabel = null;
            FullVersionNote = null;
            FirstNameBox = null;
            LastNameBox = null;
            CodeBox = null;
            RedeemButton = null;
            PasteButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            // Stays true only if all twelve AddControl calls return non-null.
            bool addedAll = true; // Assume OK unless otherwise

             
            ///
            /// Background(s)
            /// 

            Background = window.GetFirstGroup().AddControl("Bg",
                Control.ControlKind.Text2, "Back1", "", 80f, 10f, 480f, 295f);   
            if (Background != null)
            { 
                Background.SetFont("Main");
                Background.SetColour(1f, 1f, 1f, (float)0.7);
                Background.SetScale(1f, 1f);
                Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                addedAll = false;
            }
            Heading = window.GetFirstGroup().AddControl("Heading",
               Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Enter the code you received when you purchased:", 115f, 15f, 410f, 35f);
            if (Heading != null)
            {
                Heading.SetFont("Main");
                Heading.SetColour(1f, 1f, 1f, (float)0.7);
                Heading.SetScale(1f, 1f);
                Heading.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                Heading.SetTextKey("Upgrades_EnterCodeDetails");
            }
            else
            {
                addedAll = false;
            }

            InnerBackground = window.GetFirstGroup().AddControl("Bg2",
               Control.ControlKind.Text2, "Back3", "", 95f, 60f, 460f, 160f);
            if (InnerBackground != null)
            {
                InnerBackground.SetFont("Main");
                InnerBackground.SetColour(1f, 1f, 1f, (float)0.7);
                InnerBackground.SetScale(1f, 1f);
                InnerBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                addedAll = false;
            }

            // The three labels use y values 80, 125 and 170, the same values given to
            // FirstNameBox, LastNameBox and CodeBox, which pairs each label with the field on its
            // row.
            FirstNameLabel = window.GetFirstGroup().AddControl("FirstNameText",
                Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name:", 105, 80, 80f, 30f);
            if (FirstNameLabel != null)
            {
                FirstNameLabel.SetFont("Main");
                FirstNameLabel.SetColour(1f, 1f, 1f, (float)0.7);
                FirstNameLabel.SetScale(1f, 1f);
                FirstNameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                FirstNameLabel.SetTextKey("Reg_EnterKeyFirstName");
                // Label text gets alpha 0.7846167, slightly above the 0.7 of the control colour,
                // while the note below uses 0.6307715.
                FirstNameLabel.SetTextColour(1f, 1f, 1f, 0.7846167f);
            }
            else
            {
                addedAll = false;
            }

            LastNameLabel = window.GetFirstGroup().AddControl("LastNameText",
                Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name:", 105f, 125f, 80f, 30f);
            if (LastNameLabel != null)
            {
                LastNameLabel.SetFont("Main");
                LastNameLabel.SetColour(1f, 1f, 1f, (float)0.7);
                LastNameLabel.SetScale(1f, 1f);
                LastNameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                LastNameLabel.SetTextKey("Reg_EnterKeyLastName");
                LastNameLabel.SetTextColour(1f, 1f, 1f, 0.7846167f);
            }
            else
            {
                addedAll = false;
            }

            CodeLabel = window.GetFirstGroup().AddControl("CodeText",
                Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Code:", 105f, 170f, 80f, 30f);
            if (CodeLabel != null)
            {
                CodeLabel.SetFont("Main");
                CodeLabel.SetColour(1f, 1f, 1f, (float)0.7);
                CodeLabel.SetScale(1f, 1f);
                CodeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                CodeLabel.SetTextKey("DlcCode_Code");
                CodeLabel.SetTextColour(1f, 1f, 1f, 0.7846167f);
            }
            else
            {
                addedAll = false;
            }

            FullVersionNote = window.GetFirstGroup().AddControl("FullVersionName",
                Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Note: If you copy the code in your email you can paste it here using the paste button.",
                87.5f, 225f, 465, 20f);
            if (FullVersionNote != null)
            {
                // AutoFit is turned on and the scale is reduced to 0.75 by 0.9 for this longer
                // sentence; PasteButton is the only other control with AutoFit.
                FullVersionNote.SetAutoFit(true);
                FullVersionNote.SetFont("Main");
                FullVersionNote.SetColour(1f, 1f, 1f, (float)0.7);
                FullVersionNote.SetScale(0.75f, 0.9f);
                FullVersionNote.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                FullVersionNote.SetTextKey("DlcCode_FullVersionName");
                FullVersionNote.SetTextColour(1f, 1f, 1f, 0.6307715f);
            }
            else
            {
                addedAll = false;
            }

            //
            // Allows the user to edit the fields described above
            // 
           
            FirstNameBox = window.GetFirstGroup().AddControl("FirstName",
                Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 190f, 80f, 160f, 30f);
            if (FirstNameBox != null)
            {    
                // SetDefault is called only on this field, not on LastNameBox or CodeBox.
                FirstNameBox.SetDefault();
                FirstNameBox.SetFont("Main");
                FirstNameBox.SetColour(1f, 1f, 1f, (float)0.7);
                FirstNameBox.SetScale(0.9f, 0.9f);
                FirstNameBox.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                addedAll = false;
            }
     
            LastNameBox = window.GetFirstGroup().AddControl("LastName",
                Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 190f, 125f, 160f, 30f);
            if (LastNameBox != null)
            {   
                LastNameBox.SetFont("Main");
                LastNameBox.SetColour(1f, 1f, 1f, (float)0.7);
                LastNameBox.SetScale(0.9f, 0.9f);
                LastNameBox.SetAlignment(TextRenderer.HorizontalAlignment.Left); 
            }
            else
            {
                addedAll = false;
            }

            // CodeBox is given 355 as its width against 160 for the two name fields, while sharing
            // their x of 190 and height of 30.
            CodeBox = window.GetFirstGroup().AddControl("Code",
                Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 190f, 170f, 355f, 30f);
            if (CodeBox != null)
            {   
                CodeBox.SetFont("Main");
                CodeBox.SetColour(1f, 1f, 1f, (float)0.7);
                CodeBox.SetScale(0.9f, 0.9f);
                CodeBox.SetAlignment(TextRenderer.HorizontalAlignment.Left); 
            }
            else
            {
                addedAll = false;
            }

            //
            // Buttons to trigger event handling 
            //
            
            RedeemButton = window.GetFirstGroup().AddControl("Redeem",
                Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Activate", 260f, 260f, 120f, 30f);
            if (RedeemButton != null)
            {
                RedeemButton.SetFont("Main");
                RedeemButton.SetColour(1f, 1f, 1f, (float)0.7);
                RedeemButton.SetScale(1f, 1f);
                RedeemButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                RedeemButton.SetTextKey("DlcCode_Redeem");
            }
            else
            {
                addedAll = false;
            }

            // Its y value of 145 lies between the last-name row at 125 and the code row at 170.
            PasteButton = window.GetFirstGroup().AddControl("Paste",
                Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 495, 145, 45, 20f);
            if (PasteButton != null)
            {
                PasteButton.SetAutoFit(true);
                PasteButton.SetFont("Main");
                PasteButton.SetColour(1f, 1f, 1f, (float)0.7);
                PasteButton.SetScale(0.9f, 0.9f);
                PasteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PasteButton.SetTextKey("DlcCode_Paste");     
            } 
            else
            {
                addedAll = false;
            }
             
            // Logs once for any number of failures. Controls that were added stay in the window,
            // and their fields stay set.
            if (!addedAll)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
             

            return true; 
        }

        /// <summary>
        /// Nulls every control, window and group reference, but not ScreenLayout; the constructors
        /// clear that field themselves just before calling this.
        /// </summary>
        public override void Initialize()
        {
            DlcCollection = null; 
            MainWindow = null;
            Background = null; 
            Heading = null;
            InnerBackground = null;
            FirstNameLabel = null;
            LastNameLabel = null;
            CodeLabel = null;
            FullVersionNote = null;
            FirstNameBox = null;
            LastNameBox = null;
            CodeBox = null;
            RedeemButton = null; 
            PasteButton = null;
        }

        #endregion // OPS
    }
}
