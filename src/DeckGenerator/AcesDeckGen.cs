/*
 * Builds and holds the Aces sub-menu of the deck generator: one window group named "DeckGenAces"
 * containing a single 640 by 480 window of labels, input fields, a list and four sliders.
 * Construction clears every reference and attaches to the screen host. Bind then creates the group
 * through CreateCollection, which calls CreateWindow, which calls AddButtons to fill the window
 * and store each control in a public field. ApplyData, Update and HandleEvent do nothing, and
 * Dispatch handles no event, so the class only lays controls out. Each control field stays null
 * until AddButtons creates that control.
 */
using Engine;

using App;
using Core;

namespace DeckGenerator
{
    /// <summary>
    /// The Create A Deck menu, Aces sub-menu. 
    /// </summary>
    public class AcesDeckGen : ScreenElement
    {
        /// <summary>
        /// The game.
        /// </summary>
        public AppGame Desktop;

        /// <summary>
        /// The menu collection.
        /// </summary>
        public WindowGroup AcesCollection;

        /// <summary>
        /// The menu window.
        /// </summary>
        public Window MainWindow;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesTextButton;

        /// <summary>
        /// Value button.
        /// </summary>
        public Control AcesButton;

        /// <summary>
        /// System.
        /// </summary>
        public Control SysAcesButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesCenterPipTextButton;

        /// <summary>
        /// Value button.
        /// </summary>
        public Control AcesCenterPipButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesHeartsYTextButton;

        /// <summary>
        /// Slider.
        /// </summary>
        public Slider AcesHeartsYButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesSpadesYTextButton;

        /// <summary>
        /// Slider.
        /// </summary>
        public Slider AcesSpadesYButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesClubsYTextButton;

        /// <summary>
        /// Slider.
        /// </summary>
        public Slider AcesClubsYButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control AcesDiamondsYTextButton;

        /// <summary>
        /// Slider.
        /// </summary>
        public Slider AcesDiamondsYButton;

        /// <summary>
        /// CTOR - menu manager and screen host.
        /// </summary>
        /// <param name="manager">The menu manager.</param>
        /// <param name="host">The screen host.</param>
        public AcesDeckGen(MessageWindowManager manager, ScreenHost host) :
            base(manager, host)
        {
            // Desktop starts null and is filled only once a screen is known. Initialize runs
            // before SetController, so every control reference is null before anything can read
            // it.
            Desktop = null;

            Initialize();

            // A null host is tolerated here and simply skips attachment.
            if (null != host)
            {
                SetController(host);
            }

            // Desktop is read from Screen once more; with a non-null host this is the same value
            // SetController has just stored.
            if (null != Screen)
            {
                Desktop = Screen.Host;
            }
        }

        /// <summary>
        /// CTOR - screen host only.
        /// </summary>
        /// <param name="host">The screen host.</param>
        public AcesDeckGen(ScreenHost host) :
            base(host)
        {
            // Same sequence as the two-argument constructor, except that no menu manager is passed
            // to the base.
            Desktop = null;

            Initialize();

            if (null != host)
            {
                SetController(host);
            }

            if (null != Screen)
            {
                Desktop = Screen.Host;
            }
        }

        /// <summary>
        /// Sets the screen host and takes its screen.
        /// </summary>
        /// <param name="host">The screen host.</param>
        public new void SetController(ScreenHost host)
        {
            // Precondition: host and host.GetScreen() must both be non-null, because the lines
            // below read the screen's Host. This method hides the base SetController rather than
            // overriding it, so a call made through a base-class reference runs only the base
            // version and leaves Screen and Desktop here unchanged.
            Log2.Assert(null != host && null != host.GetScreen(), "");
            // The base class is given the host first; Screen and Desktop are then taken from the
            // host's current screen. Calling this again with another host rebinds both.
            base.SetController(host);
            Screen = host.GetScreen();
            Desktop = Screen.Host;
        }

        /// <summary>
        /// Sets the screen host and enters this screen.
        /// </summary>
        /// <param name="host">The screen host.</param>
        /// <param name="id">The screen to enter.</param>
        /// <returns></returns>
        public bool AttachWithInput(ScreenHost host, ScreenId id)
        {
            // Attaches first so that Screen and Desktop are set, then returns whatever
            // host.TryEnter reports for entering screen id with this element.
            Log2.Assert(null != host, "");
            SetController(host);
            return host.TryEnter(id, this);
        }

        /// <summary>
        /// ApplyData, Update and HandleEvent are empty overrides, so incoming data, per-frame
        /// updates and view events have no effect on this menu.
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
        /// Returns false for every control and every event.
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
        {
            return false;
        }

        /// <summary>
        /// Add to the collection, a method for showin the menu.
        /// </summary>
        /// <returns></returns>
        public override bool Bind(MessageWindowManager mwinp)
        {
            // A null manager logs and returns false before anything is created.
            if (null == mwinp)
            {
                Log2.Error("No mwinp");
                return false;
            }

            // Passes the manager's own desktop. Success only means a window group was created and
            // stored in AcesCollection, even if some controls inside it failed to be added.
            if (null == CreateCollection(mwinp, mwinp.GetDesktop()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Add to the collection, a method for showin the menu.
        /// </summary>
        /// <param name="mwinp">The menu manager.</param>
        /// <param name="deskm">The collections to add to.</param>
        /// <returns></returns>
        public WindowGroup CreateCollection(MessageWindowManager mwinp, CollectionManager deskm)
        {
            // Cleared first so that any failure path leaves AcesCollection null rather than
            // pointing at an earlier group.
            AcesCollection = null;

            if (null == mwinp)
            {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager myDesktop;
            // A caller-supplied collection manager takes priority. Only when it is null is the
            // manager's default desktop used, and a null default ends the call with null.
            if (null != deskm)
            {
                myDesktop = deskm;
            }
            else
            {
                myDesktop = mwinp.GetDesktop();
                if (null == myDesktop)
                {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
             }

            // The group name "DeckGenAces" is fixed. After this point, a null result from
            // AddCollection is the only case that returns null.
            WindowGroup mywmColl = myDesktop.AddCollection("DeckGenAces");
            if (null != mywmColl)
            {
                bool didLayout = false;
                // Set layout(?!?)
                mywmColl.SetLayout(mwinp.GetLayout());
                // Whatever the layout, CreateWindow runs exactly once: phone portrait sets
                // didLayout and skips the fallback, and any other layout takes the fallback. The
                // result of CreateWindow is not checked, so the group is still returned if the
                // window failed.
                if (AppGame.Layout.PhonePortrait == mwinp.GetLayout())
                {
                    CreateWindow(mywmColl);
                    didLayout = true;
                }
                if (!didLayout)
                {
                    CreateWindow(mywmColl);
                    didLayout = true;
                }
            }
            else
            {
                Log2.Error("Could not create collection 'DeckGenAces'");
                return null;
            }

            // Stored only on success, so AcesCollection is non-null exactly when this method has
            // returned a group.
            AcesCollection = mywmColl;
            return mywmColl;
        }

        /// <summary>
        /// Add an appropriate layout.
        /// </summary>
        /// <param name="lay">The layout.</param>
        /// <param name="mwm">The window.</param>
        /// <returns></returns>
        public bool ApplyLayout(AppGame.Layout lay, Window mwm)
        {
            // Without a window, nothing is added and false is returned.
            if (null == mwm)
            {
                Log2.ReportDoesNotExist(null);
                return false;
            }
            bool didLayout = false;
            // AddButtons runs once for any layout, as in CreateCollection. Its result is ignored,
            // so this method returns true whenever mwm is non-null.
            if (AppGame.Layout.PhonePortrait == lay)
            {
                AddButtons(mwm);
                didLayout = true;
            }
            if (!didLayout)
            {
                AddButtons(mwm);
                didLayout = true;
            }
            return didLayout;
        }

        /// <summary>
        /// Add to the collection, the main window.
        /// </summary>
        /// <param name="_wm"></param>
        /// <returns></returns>
        public Window CreateWindow(WindowGroup _wm)
        {
            // Reset so that a failed AddWindow leaves MainWindow null.
            MainWindow = null;

            // A fixed 640 by 480 window at the origin, with no title bar, no hide or extra button
            // and no dragging, using the same texture name for background and border. The controls
            // from AddButtons fit inside it: the list ends at x 633 and y 435.
            Window.WindowOptions mwprScout = new Window.WindowOptions()
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasHideButton = false,
                HasExtraButton = false,
                HasTitleBar = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                HideButtonText = null,
                ExtraButtonText = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                Title = null,
                HideTexture = null,
                ExtraTexture = null,
                TitleKey = null,
                Colour = null,
                HideButtonToken = null
            };
            // The group's layout is set to Desktop just before the window is added. This replaces
            // the layout CreateCollection set from the manager, so the window is added under the
            // Desktop layout.
            _wm.SetLayout(AppGame.Layout.Desktop);
            // The window is always named "MainWin" within this group.
            MainWindow = _wm.AddWindow("MainWin", in mwprScout);
            if (null == MainWindow)
            {
                Log2.Error("Could not add window");
                return null;
            }
            // Window defaults are opaque white, unscaled, left-aligned text and a zero scroll
            // range.
            MainWindow.SetColour(1f, 1f, 1f, 1f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f, 0f);

            // A failure to add some controls is only logged. The window is still attached to this
            // element as its popup menu and returned, with the failed controls' fields left null.
            if (!AddButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Add to the window, menu buttons.
        /// </summary>
        /// <param name="mwscout"></param>
        /// <returns></returns>
        public bool AddButtons(Window mwscout)
        {
            // Every control reference is cleared before the null check, so after any call each
            // field holds either a control created by this call or null.
            AcesTextButton = null;
            AcesButton = null;
            SysAcesButton = null;
            AcesCenterPipTextButton = null;
            AcesCenterPipButton = null;
            AcesHeartsYTextButton = null;
            AcesHeartsYButton = null;
            AcesSpadesYTextButton = null;
            AcesSpadesYButton = null;
            AcesClubsYTextButton = null;
            AcesClubsYButton = null;
            AcesDiamondsYTextButton = null;
            AcesDiamondsYButton = null;

            if (null == mwscout)
            {
                Log2.Error("No window");
                return false;
            }
            // Each control is attempted even if an earlier one failed; buts_ok stays true only if
            // all thirteen controls are created.
            bool buts_ok = true;

            // Text
            AcesTextButton = mwscout.GetFirstGroup().AddControl("AcesText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Aces",
                15f, 80f, 114f, 19f);
            // Header row at y 80, height 19: the right-aligned label spans x 15 to 129, the input
            // field x 132 to 516, and the list x 524 to 633, reaching down to y 435 so it runs
            // beside every row below. The text key is set after the label has been created with
            // the literal caption "Aces".
            if (null != AcesTextButton)
            {
                AcesTextButton.SetFont("Main");
                AcesTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesTextButton.SetScale(1f, 1f);
                AcesTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesTextButton.SetTextKey("DeckGen_AcesText");
            }
            else
            {
                // A failed creation only clears the flag; the field stays null and the later rows
                // are still built.
                buts_ok = false;
            }

            // Value button
            AcesButton = mwscout.GetFirstGroup().AddControl("Aces", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
                132f, 80f, 384f, 19f);
            if (null != AcesButton)
            {
                AcesButton.SetFont("Main");
                AcesButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesButton.SetScale(1f, 1f);
                AcesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Sys
            SysAcesButton = mwscout.GetFirstGroup().AddControl("SysAces", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
                524f, 80f, 109f, 355f);
            if (null != SysAcesButton)
            {
                SysAcesButton.SetFont("Main");
                SysAcesButton.SetColour(1f, 1f, 1f, 0.7f);
                SysAcesButton.SetScale(1f, 1f);
                SysAcesButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            AcesCenterPipTextButton = mwscout.GetFirstGroup().AddControl("AcesCenterPipText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Center Pip",
                126f, 114f, 80.6f, 19f);
            // Sub-rows use a narrower grid: the label runs from x 126 to 206.6, then a 4 pixel
            // gap, then the value from 210.6 to 336.2, each 19 high. The rows sit at y 114, 140,
            // 165, 190 and 215.
            if (null != AcesCenterPipTextButton)
            {
                AcesCenterPipTextButton.SetFont("Main");
                AcesCenterPipTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesCenterPipTextButton.SetScale(1f, 1f);
                AcesCenterPipTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesCenterPipTextButton.SetTextKey("DeckGen_AcesCenterPipText");
            }
            else
            {
                buts_ok = false;
            }

            // Value button
            AcesCenterPipButton = mwscout.GetFirstGroup().AddControl("AcesCenterPip", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
                210.6f, 114f, 125.6f, 19f);
            if (null != AcesCenterPipButton)
            {
                AcesCenterPipButton.SetFont("Main");
                AcesCenterPipButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesCenterPipButton.SetScale(1f, 1f);
                AcesCenterPipButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            AcesHeartsYTextButton = mwscout.GetFirstGroup().AddControl("AcesHeartsYText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hearts Y",
                126f, 140f, 80.6f, 19f);
            // The suit rows use text keys with the "DeckGenAces_" prefix, while the first two rows
            // use "DeckGen_".
            if (null != AcesHeartsYTextButton)
            {
                AcesHeartsYTextButton.SetFont("Main");
                AcesHeartsYTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesHeartsYTextButton.SetScale(1f, 1f);
                AcesHeartsYTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesHeartsYTextButton.SetTextKey("DeckGenAces_AcesHeartsYText");
            }
            else
            {
                buts_ok = false;
            }

            // Slider
            AcesHeartsYButton = mwscout.GetFirstGroup().AddSlider("AcesHeartsY", "MWIN_TEXBUT_DEFAULT", "",
                210.6f, 140f, 125.6f, 19f);
            // AddSlider returns a Slider, so the four suit rows store sliders rather than plain
            // controls. They get the same font, colour, scale and centre alignment as the input
            // fields.
            if (null != AcesHeartsYButton)
            {
                AcesHeartsYButton.SetFont("Main");
                AcesHeartsYButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesHeartsYButton.SetScale(1f, 1f);
                AcesHeartsYButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            AcesSpadesYTextButton = mwscout.GetFirstGroup().AddControl("AcesSpadesYText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Spades Y",
                125.6f, 165f, 80.6f, 19f);
            // This label starts at x 125.6, while the other suit labels start at 126.
            if (null != AcesSpadesYTextButton)
            {
                AcesSpadesYTextButton.SetFont("Main");
                AcesSpadesYTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesSpadesYTextButton.SetScale(1f, 1f);
                AcesSpadesYTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesSpadesYTextButton.SetTextKey("DeckGenAces_AcesSpadesYText");
            }
            else
            {
                buts_ok = false;
            }

            // Slider
            AcesSpadesYButton = mwscout.GetFirstGroup().AddSlider("AcesSpadesY", "MWIN_TEXBUT_DEFAULT", "",
                210.6f, 165f, 125.6f, 19f);
            if (null != AcesSpadesYButton)
            {
                AcesSpadesYButton.SetFont("Main");
                AcesSpadesYButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesSpadesYButton.SetScale(1f, 1f);
                AcesSpadesYButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            AcesClubsYTextButton = mwscout.GetFirstGroup().AddControl("AcesClubsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clubs Y",
                126f, 190f, 80.6f, 19f);
            // This label is registered under the name "AcesClubsText", without the Y, so anything
            // that looks it up by name must use that string.
            if (null != AcesClubsYTextButton)
            {
                AcesClubsYTextButton.SetFont("Main");
                AcesClubsYTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesClubsYTextButton.SetScale(1f, 1f);
                AcesClubsYTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesClubsYTextButton.SetTextKey("DeckGenAces_AcesClubsText");
            }
            else
            {
                buts_ok = false;
            }

            // Slider
            AcesClubsYButton = mwscout.GetFirstGroup().AddSlider("AcesClubsY", "MWIN_TEXBUT_DEFAULT", "",
                210.6f, 190f, 125.6f, 19f);
            if (null != AcesClubsYButton)
            {
                AcesClubsYButton.SetFont("Main");
                AcesClubsYButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesClubsYButton.SetScale(1f, 1f);
                AcesClubsYButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            AcesDiamondsYTextButton = mwscout.GetFirstGroup().AddControl("AcesDiamondsYText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Diamonds Y",
                126f, 215f, 80.6f, 19f);
            if (null != AcesDiamondsYTextButton)
            {
                AcesDiamondsYTextButton.SetFont("Main");
                AcesDiamondsYTextButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesDiamondsYTextButton.SetScale(1f, 1f);
                AcesDiamondsYTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                AcesDiamondsYTextButton.SetTextKey("DeckGenAces_AcesDiamondsYText");
            }
            else
            {
                buts_ok = false;
            }

            // Slider
            AcesDiamondsYButton = mwscout.GetFirstGroup().AddSlider("AcesDiamondsY", "MWIN_TEXBUT_DEFAULT", "",
                210.6f, 215f, 125.6f, 19f);
            if (null != AcesDiamondsYButton)
            {
                AcesDiamondsYButton.SetFont("Main");
                AcesDiamondsYButton.SetColour(1f, 1f, 1f, 0.7f);
                AcesDiamondsYButton.SetScale(1f, 1f);
                AcesDiamondsYButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // A single log line covers any number of failed controls; callers see only false.
            if (!buts_ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the collection, window and button references.
        /// </summary>
        public override void Initialize()
        {
            // Menu collections
            AcesCollection = null;

            // Menu windows
            MainWindow = null;

            // Buttons
            AcesTextButton = null;
            // Initialize clears the same references AddButtons clears, plus the collection and the
            // window. It removes nothing from the window group; it only drops this element's
            // references.
            AcesButton = null;
            SysAcesButton = null;

            AcesCenterPipTextButton = null;
            AcesCenterPipButton = null;

            AcesHeartsYTextButton = null;
            AcesHeartsYButton = null;

            AcesSpadesYTextButton = null;
            AcesSpadesYButton = null;

            AcesClubsYTextButton = null;
            AcesClubsYButton = null;

            AcesDiamondsYTextButton = null;
            AcesDiamondsYButton = null;
        }
    }
}
