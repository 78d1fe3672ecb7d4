/*
 * Builds and holds the help screen's interface: a window group named "Help" with one window, laid
 * out for desktop, phone or tablet in portrait or landscape. A screen host is attached through
 * SetController, which also fills Screen and Profile, and Show attaches a host and asks it to
 * enter a screen id with this object. Bind passes the manager's desktop to BuildHelpGroup, which
 * picks a Create...Window method from the manager's current layout. Each of those sets the group's
 * layout, adds the window and calls its matching Add...Widgets method to place controls.
 * ArrangeForLayout repeats only the widget step on an existing window.
 */
namespace App.Friends {
    public class HelpScreen : Core.ScreenElement {
        /// <summary>
        /// Taken from Screen.Host whenever a host is attached; stays null until Screen is known.
        /// </summary>
        public App.AppGame
          Profile;
        /// <summary>
        /// The "Help" collection made by BuildHelpGroup. It is cleared at the start of each build,
        /// so a failed build leaves it null rather than pointing at an older group.
        /// </summary>
        public Core.WindowGroup
          helpGroup;
        /// <summary>
        /// The single window named "MainWin", replaced by whichever Create...Window method ran
        /// last. It is null if AddWindow failed.
        /// </summary>
        public Core.Window
          mainWindow;
        /// <summary>
        /// Set only by the desktop and tablet widget builders. The phone builders leave it as it
        /// was.
        /// </summary>
        public Core.Control
          backgroundWidget;
        public Core.Control
          titleWidget;
        /// <summary>
        /// A plain black-textured Text2 control drawn behind the dialogue box. In the tablet
        /// layouts it has exactly the same rectangle as scriptWidget.
        /// </summary>
        public Core.Control
          scriptBackgroundWidget;
        /// <summary>
        /// The dialogue box that shows the help text. Every layout creates it, always as a control
        /// named "Script".
        /// </summary>
        public DeckGenerator.DialogueBox
          scriptWidget;
        /// <summary>
        /// GlossaryButton1 to GlossaryButton16 are created only by AddDesktopWidgets, in two rows
        /// of eight. The other layouts never assign them, so they keep any earlier value.
        /// </summary>
        public Core.Control
          GlossaryButton1;
        public Core.Control
          GlossaryButton2;
        public Core.Control
          GlossaryButton3;
        public Core.Control
          GlossaryButton4;
        public Core.Control
          GlossaryButton5;
        public Core.Control
          GlossaryButton6;
        public Core.Control
          GlossaryButton7;
        public Core.Control
          GlossaryButton8;
        public Core.Control
          GlossaryButton9;
        public Core.Control
          GlossaryButton10;
        public Core.Control
          GlossaryButton11;
        public Core.Control
          GlossaryButton12;
        public Core.Control
          GlossaryButton13;
        public Core.Control
          GlossaryButton14;
        public Core.Control
          GlossaryButton15;
        public Core.Control
          GlossaryButton16;
        /// <summary>
        /// Created in every layout. On desktop its label comes from a text key. The non-desktop
        /// windows also get a title-bar extra button configured with the same key.
        /// </summary>
        public Core.Control
          tutorialButton;
        public Core.Control
          doneButton;
        #region Methods
        /// <summary>
        /// Field setup follows a set order: Initialize clears every field, SetController attaches
        /// the host, and Profile is then read from Screen. With a null host, Screen is whatever the
        /// base class left, so Profile may stay null.
        /// </summary>
        public HelpScreen(
          Core.MessageWindowManager d,
          Core.ScreenHost e):
            base(d,e) {
            Profile = null;
            // Runs before SetController so that the fields it fills are not wiped afterwards.
            this.Initialize();
            if (e != null) {
                this.SetController(e);
            }
            // Covers the null-host case. SetController has already done the same assignment when a
            // host was given.
            if (Screen != null) {
                Profile = Screen.Host;
            }
        }
        /// <summary>
        /// Same sequence as the two-argument constructor, but without a message window manager for
        /// the base class.
        /// </summary>
        public HelpScreen(
          Core.ScreenHost d):
            base(d) {
            Profile = null;
            this.Initialize();
            if (d != null) {
                this.SetController(d);
            }
            if (Screen != null) {
                Profile = Screen.Host;
            }
        }
        /// <summary>
        /// Requires a host that already has a screen, and the assert checks this. The base
        /// controller is set first, then Screen is replaced with the host's screen, and Profile is
        /// read from it. If the assert does not stop execution, a null host or screen fails at the
        /// member access below.
        /// </summary>
        public void SetController(
          Core.ScreenHost d) {
            global::App.Log2.Assert(d != null && d.GetScreen() != null,"");
            base.SetController(d);
            Screen = d.GetScreen();
            Profile = Screen.Host;
        }
        /// <summary>
        /// Attaches the host and then lets it decide whether this screen may enter the given id.
        /// The result is whatever TryEnter returns, so binding happens even when entry is refused.
        /// </summary>
        public System.Boolean Show(
          Core.ScreenHost d,
          App.ScreenId e) {
            global::App.Log2.Assert(d != null,"");
            this.SetController(d);
            return d.TryEnter(e,this);
        }
        /// <summary>
        /// Has an empty body, so data passed in is ignored.
        /// </summary>
        public override void ApplyData(
          System.Object d) {
        }
        /// <summary>
        /// Has an empty body; nothing is refreshed each frame.
        /// </summary>
        public override void Update() {
        }
        /// <summary>
        /// Has an empty body; screen view events are ignored.
        /// </summary>
        public override void HandleEvent(
          Core.ScreenView d) {
        }
        /// <summary>
        /// Returns false for every control and event, so no control on this screen is handled here.
        /// </summary>
        public override System.Boolean Dispatch(
          Core.Control d,
          Core.Control.ControlEvent e) {
            return false;
        }
        /// <summary>
        /// Succeeds only when a group could be built on the manager's default desktop. Success
        /// means the group exists, even if the window or its widgets inside it failed to build.
        /// </summary>
        public override System.Boolean Bind(
          Core.MessageWindowManager d) {
            if (d == null) {
                global::App.Log2.Error("No mwinp");
                return false;
            }
            // GetDesktop may return null here. BuildHelpGroup then calls GetDesktop again itself,
            // logs, and returns null.
            if (this.BuildHelpGroup(d,d.GetDesktop()) == null) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The collection manager e is optional; null means the manager's desktop. helpGroup is
        /// cleared first and set only on success, so callers can check the field as well as the
        /// return value.
        /// </summary>
        public Core.WindowGroup BuildHelpGroup(
          Core.MessageWindowManager d,
          Core.CollectionManager e) {
            helpGroup = null;
            if (d == null) {
                global::App.Log2.Error("No mwinp");
                return null;
            }
            Core.CollectionManager f;
            if (e != null) {
                f = e;
            }
            else {
                f = d.GetDesktop();
                if (f == null) {
                    global::App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            // The collection is always named "Help". Calling this twice asks the manager for a
            // second collection under the same name.
            Core.WindowGroup g = f.AddCollection("Help");
            if (g != null) {
                System.Boolean h = false;
                // Records the manager's layout on the group. Every Create...Window method calls
                // SetLayout again with its own value, so that call wins.
                g.SetLayout(d.GetLayout());
                // Each layout value matches exactly one of these five tests, so at most one window
                // is created on this pass. For example, TabletLandscape reaches only
                // CreateTabletLandscapeWindow and sets h.
                if (d.GetLayout() == default(App.AppGame.Layout)) {
                    this.CreateMainWindow(g);
                    h = true;
                }
                if (d.GetLayout() == global::App.AppGame.Layout.PhonePortrait) {
                    this.CreatePhonePortraitWindow(g);
                    h = true;
                }
                if (d.GetLayout() == global::App.AppGame.Layout.PhoneLandscape) {
                    this.CreatePhoneLandscapeWindow(g);
                    h = true;
                }
                if (d.GetLayout() == global::App.AppGame.Layout.TabletPortrait) {
                    this.CreateTabletPortraitWindow(g);
                    h = true;
                }
                if (d.GetLayout() == global::App.AppGame.Layout.TabletLandscape) {
                    this.CreateTabletLandscapeWindow(g);
                    h = true;
                }
                if (!h && d.GetLayout() == global::App.AppGame.Layout.TabletPortrait) {
                    this.CreatePhonePortraitWindow(g);
                    h = true;
                }
                if (!h && d.GetLayout() == global::App.AppGame.Layout.TabletLandscape) {
                    this.CreatePhoneLandscapeWindow(g);
                    h = true;
                }
                // Any layout value not tested above gets the desktop window. CreateMainWindow then
                // resets the group's layout to Desktop.
                if (!h) {
                    this.CreateMainWindow(g);
                    h = true;
                }
            }
            else {
                global::App.Log2.Error("Could not create collection 'Help'");
                return null;
            }
            // The group is stored and returned even when the chosen Create...Window returned null.
            // The caller sees a group with no window, and only the log shows the failure.
            helpGroup = g;
            return g;
        }
        /// <summary>
        /// Re-places widgets on an existing window, using the same selection order as
        /// BuildHelpGroup. The window's size and options stay unchanged. Only a null window gives
        /// false. Any other call returns true whatever the Add...Widgets method returned, because
        /// its result is discarded and the final fallback always sets f.
        /// </summary>
        public System.Boolean ArrangeForLayout(
          App.AppGame.Layout d,
          Core.Window e) {
            if (e == null) {
                // Reports the missing window with no module name: the null is cast to the
                // ModuleName type so that the overload resolves.
                global::App.Log2.ReportDoesNotExist((App.Log2.ModuleName)null);
                return false;
            }
            System.Boolean f = false;
            if (d == default(App.AppGame.Layout)) {
                this.AddDesktopWidgets(e);
                f = true;
            }
            if (d == global::App.AppGame.Layout.PhonePortrait) {
                this.AddPhonePortraitWidgets(e);
                f = true;
            }
            if (d == global::App.AppGame.Layout.PhoneLandscape) {
                this.AddPhoneLandscapeWidgets(e);
                f = true;
            }
            if (d == global::App.AppGame.Layout.TabletPortrait) {
                this.AddTabletPortraitWidgets(e);
                f = true;
            }
            if (d == global::App.AppGame.Layout.TabletLandscape) {
                this.AddTabletLandscapeWidgets(e);
                f = true;
            }
            if (!f && d == global::App.AppGame.Layout.TabletPortrait) {
                this.AddPhonePortraitWidgets(e);
                f = true;
            }
            if (!f && d == global::App.AppGame.Layout.TabletLandscape) {
                this.AddPhoneLandscapeWidgets(e);
                f = true;
            }
            // Unknown layouts fall back to the desktop widget set, matching the fallback in
            // BuildHelpGroup.
            if (!f) {
                this.AddDesktopWidgets(e);
                f = true;
            }
            return f;
        }
        /// <summary>
        /// Builds the desktop window: a borderless, untitled 640x480 window at the origin with no
        /// drag, hide or extra buttons. The desktop widgets then draw their own title and buttons
        /// inside it. On widget failure the error is logged and the window is still returned and
        /// hooked up.
        /// </summary>
        public Core.Window CreateMainWindow(
          Core.WindowGroup d) {
            mainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions() {
                Placement = global::Core.Window.WindowPlacement.Default,
                X = 0F,
                Y = 0F,
                Width = 640F,
                Height = 480F,
                DragMode = global::Core.Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                HideTexture = null,
                ExtraTexture = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                Title = null,
                HideButtonText = null,
                ExtraButtonText = null,
                TitleKey = null,
                HideButtonToken = null,
                ExtraButtonToken = null
            };
            // Sets the group to Desktop even when this is reached as the fallback for some other
            // layout.
            d.SetLayout(global::App.AppGame.Layout.Desktop);
            mainWindow = d.AddWindow("MainWin",in e);
            if (mainWindow == null) {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            // Fully opaque, unlike the other layouts' windows, which use alpha 0.7. The controls
            // inside still use alpha 0.7.
            mainWindow.SetColour(1F,1F,1F,1F);
            mainWindow.SetScale(1F,1F);
            mainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            // A zero scroll range means the window content does not scroll. Everything must fit
            // within the fixed coordinates below.
            mainWindow.SetScrollRange(0F,0F);
            if (!this.AddDesktopWidgets(mainWindow)) {
                global::App.Log2.Error("Could not add buttons to window");
            }
            // Registers this screen with the window's popup menu, after the widgets exist. This
            // happens even when adding them failed.
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Clears every widget field first, so a control that fails to be created stays null
        /// instead of keeping a stale one. Each add is attempted even after an earlier one fails,
        /// and the flag e collects the failures. Returns false if any control is missing. A null
        /// window returns false before anything is added.
        /// </summary>
        public System.Boolean AddDesktopWidgets(
          Core.Window d) {
            backgroundWidget = null;
            titleWidget = null;
            scriptBackgroundWidget = null;
            scriptWidget = null;
            GlossaryButton1 = null;
            GlossaryButton2 = null;
            GlossaryButton3 = null;
            GlossaryButton4 = null;
            GlossaryButton5 = null;
            GlossaryButton6 = null;
            GlossaryButton7 = null;
            GlossaryButton8 = null;
            GlossaryButton9 = null;
            GlossaryButton10 = null;
            GlossaryButton11 = null;
            GlossaryButton12 = null;
            GlossaryButton13 = null;
            GlossaryButton14 = null;
            GlossaryButton15 = null;
            GlossaryButton16 = null;
            tutorialButton = null;
            doneButton = null;
            if (d == null) {
                global::App.Log2.Error("No window");
                return false;
            }
            System.Boolean e = true;
            // Frame from (215,105) to (625,425). The other desktop controls are placed relative to
            // it.
            backgroundWidget = d.GetFirstGroup().AddControl("Bg",global::Core.Control.ControlKind.Text2,"Back1","",215F,105F,410F,320F);
            if (backgroundWidget != null) {
                backgroundWidget.SetFont("Main");
                backgroundWidget.SetColour(1F,1F,1F,0.7F);
                backgroundWidget.SetScale(1F,1F);
                backgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            // Sits directly on top of the frame: y 69 plus height 36 gives 105, the frame's top
            // edge. It has the same x and width as the frame.
            titleWidget = d.GetFirstGroup().AddControl("Title",global::Core.Control.ControlKind.Text2,"Back1","Title",215F,69F,410F,36F);
            if (titleWidget != null) {
                titleWidget.SetFont("Main");
                titleWidget.SetColour(1F,1F,1F,0.7F);
                titleWidget.SetScale(1F,1F);
                titleWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            // Inset from the frame by 5 on the left and 4 on top, and ending at y 370. That leaves
            // room for the glossary rows that start at 371.
            scriptBackgroundWidget = d.GetFirstGroup().AddControl("ScriptBg",global::Core.Control.ControlKind.Text2,"Black","",220F,109F,401F,261F);
            if (scriptBackgroundWidget != null) {
                scriptBackgroundWidget.SetFont("Main");
                scriptBackgroundWidget.SetColour(1F,1F,1F,0.7F);
                scriptBackgroundWidget.SetScale(1F,1F);
                scriptBackgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else {
                e = false;
            }
            // Inset about 4 on each side inside the black ScriptBg. It uses no texture, so the
            // black control behind it forms its background.
            scriptWidget = d.GetFirstGroup().AddDialogueBox("Script","MWIN_TEXBUT_NONE",224.17F,113.37F,393F,253F);
            if (scriptWidget != null) {
                scriptWidget.SetFont("Main");
                scriptWidget.SetColour(1F,1F,1F,0.7F);
                scriptWidget.SetScale(1F,1F);
                ((Core.Control)scriptWidget).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            }
            else {
                e = false;
            }
            // First glossary row at y 371; x steps by about 35.5 (222, 258, 293, 329, 364, 400,
            // 435, 470). Every glossary button has the same "Glos N" text and a 0.9 scale.
            GlossaryButton1 = d.GetFirstGroup().AddControl("Glos1",global::Core.Control.ControlKind.Button,"Main","Glos N",222F,371F,31F,21F);
            if (GlossaryButton1 != null) {
                GlossaryButton1.SetFont("Main");
                GlossaryButton1.SetColour(1F,1F,1F,0.7F);
                GlossaryButton1.SetScale(0.9F,0.9F);
                GlossaryButton1.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton2 = d.GetFirstGroup().AddControl("Glos2",global::Core.Control.ControlKind.Button,"Main","Glos N",258F,371F,31F,21F);
            if (GlossaryButton2 != null) {
                GlossaryButton2.SetFont("Main");
                GlossaryButton2.SetColour(1F,1F,1F,0.7F);
                GlossaryButton2.SetScale(0.9F,0.9F);
                GlossaryButton2.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton3 = d.GetFirstGroup().AddControl("Glos3",global::Core.Control.ControlKind.Button,"Main","Glos N",293F,371F,31F,21F);
            if (GlossaryButton3 != null) {
                GlossaryButton3.SetFont("Main");
                GlossaryButton3.SetColour(1F,1F,1F,0.7F);
                GlossaryButton3.SetScale(0.9F,0.9F);
                GlossaryButton3.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton4 = d.GetFirstGroup().AddControl("Glos4",global::Core.Control.ControlKind.Button,"Main","Glos N",329F,371F,31F,21F);
            if (GlossaryButton4 != null) {
                GlossaryButton4.SetFont("Main");
                GlossaryButton4.SetColour(1F,1F,1F,0.7F);
                GlossaryButton4.SetScale(0.9F,0.9F);
                GlossaryButton4.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton5 = d.GetFirstGroup().AddControl("Glos5",global::Core.Control.ControlKind.Button,"Main","Glos N",364F,371F,31F,21F);
            if (GlossaryButton5 != null) {
                GlossaryButton5.SetFont("Main");
                GlossaryButton5.SetColour(1F,1F,1F,0.7F);
                GlossaryButton5.SetScale(0.9F,0.9F);
                GlossaryButton5.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton6 = d.GetFirstGroup().AddControl("Glos6",global::Core.Control.ControlKind.Button,"Main","Glos N",400F,371F,31F,21F);
            if (GlossaryButton6 != null) {
                GlossaryButton6.SetFont("Main");
                GlossaryButton6.SetColour(1F,1F,1F,0.7F);
                GlossaryButton6.SetScale(0.9F,0.9F);
                GlossaryButton6.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton7 = d.GetFirstGroup().AddControl("Glos7",global::Core.Control.ControlKind.Button,"Main","Glos N",435F,371F,31F,21F);
            if (GlossaryButton7 != null) {
                GlossaryButton7.SetFont("Main");
                GlossaryButton7.SetColour(1F,1F,1F,0.7F);
                GlossaryButton7.SetScale(0.9F,0.9F);
                GlossaryButton7.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton8 = d.GetFirstGroup().AddControl("Glos8",global::Core.Control.ControlKind.Button,"Main","Glos N",470F,371F,31F,21F);
            if (GlossaryButton8 != null) {
                GlossaryButton8.SetFont("Main");
                GlossaryButton8.SetColour(1F,1F,1F,0.7F);
                GlossaryButton8.SetScale(0.9F,0.9F);
                GlossaryButton8.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            // Second glossary row at y 395, 24 below the first. Each 21-high button leaves a
            // 3-pixel gap between rows. Button 9 returns to x 222.
            GlossaryButton9 = d.GetFirstGroup().AddControl("Glos9",global::Core.Control.ControlKind.Button,"Main","Glos N",222F,395F,31F,21F);
            if (GlossaryButton9 != null) {
                GlossaryButton9.SetFont("Main");
                GlossaryButton9.SetColour(1F,1F,1F,0.7F);
                GlossaryButton9.SetScale(0.9F,0.9F);
                GlossaryButton9.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton10 = d.GetFirstGroup().AddControl("Glos10",global::Core.Control.ControlKind.Button,"Main","Glos N",258F,395F,31F,21F);
            if (GlossaryButton10 != null) {
                GlossaryButton10.SetFont("Main");
                GlossaryButton10.SetColour(1F,1F,1F,0.7F);
                GlossaryButton10.SetScale(0.9F,0.9F);
                GlossaryButton10.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton11 = d.GetFirstGroup().AddControl("Glos11",global::Core.Control.ControlKind.Button,"Main","Glos N",293F,395F,31F,21F);
            if (GlossaryButton11 != null) {
                GlossaryButton11.SetFont("Main");
                GlossaryButton11.SetColour(1F,1F,1F,0.7F);
                GlossaryButton11.SetScale(0.9F,0.9F);
                GlossaryButton11.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton12 = d.GetFirstGroup().AddControl("Glos12",global::Core.Control.ControlKind.Button,"Main","Glos N",329F,395F,31F,21F);
            if (GlossaryButton12 != null) {
                GlossaryButton12.SetFont("Main");
                GlossaryButton12.SetColour(1F,1F,1F,0.7F);
                GlossaryButton12.SetScale(0.9F,0.9F);
                GlossaryButton12.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton13 = d.GetFirstGroup().AddControl("Glos13",global::Core.Control.ControlKind.Button,"Main","Glos N",364F,395F,31F,21F);
            if (GlossaryButton13 != null) {
                GlossaryButton13.SetFont("Main");
                GlossaryButton13.SetColour(1F,1F,1F,0.7F);
                GlossaryButton13.SetScale(0.9F,0.9F);
                GlossaryButton13.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton14 = d.GetFirstGroup().AddControl("Glos14",global::Core.Control.ControlKind.Button,"Main","Glos N",400F,395F,31F,21F);
            if (GlossaryButton14 != null) {
                GlossaryButton14.SetFont("Main");
                GlossaryButton14.SetColour(1F,1F,1F,0.7F);
                GlossaryButton14.SetScale(0.9F,0.9F);
                GlossaryButton14.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton15 = d.GetFirstGroup().AddControl("Glos15",global::Core.Control.ControlKind.Button,"Main","Glos N",435F,395F,31F,21F);
            if (GlossaryButton15 != null) {
                GlossaryButton15.SetFont("Main");
                GlossaryButton15.SetColour(1F,1F,1F,0.7F);
                GlossaryButton15.SetScale(0.9F,0.9F);
                GlossaryButton15.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            GlossaryButton16 = d.GetFirstGroup().AddControl("Glos16",global::Core.Control.ControlKind.Button,"Main","Glos N",470F,395F,31F,21F);
            if (GlossaryButton16 != null) {
                GlossaryButton16.SetFont("Main");
                GlossaryButton16.SetColour(1F,1F,1F,0.7F);
                GlossaryButton16.SetScale(0.9F,0.9F);
                GlossaryButton16.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            } else {
                e = false;
            }
            // Placed right of the glossary rows inside the frame: 570 + 49.96 gives about 620,
            // just short of the frame's right edge at 625.
            tutorialButton = d.GetFirstGroup().AddControl("Tutorial",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Tutorial",570F,391.8F,49.96F,26F);
            if (tutorialButton != null) {
                tutorialButton.SetFont("Main");
                tutorialButton.SetColour(1F,1F,1F,0.7F);
                tutorialButton.SetScale(0.9F,0.9F);
                tutorialButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                // The label is looked up by text key, replacing the literal "Tutorial" passed
                // above.
                tutorialButton.SetTextKey("Help_Tutorial");
            } else {
                e = false;
            }
            // Sits below the frame (its top at 426 is just under 425), horizontally at the same x
            // as the fifth glossary column.
            doneButton = d.GetFirstGroup().AddControl("Done",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Done",364F,426F,112F,31F);
            if (doneButton != null) {
                doneButton.SetFont("Main");
                doneButton.SetColour(1F,1F,1F,0.7F);
                doneButton.SetScale(1F,1F);
                doneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                doneButton.SetTextKey("Common_ButtonDone");
            } else {
                e = false;
            }
            // A single missing control makes the whole call fail, but the controls that were
            // created stay attached to the window.
            if (!e) {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the phone-portrait window. It starts at y 50 with height 430, ending at 480 like
        /// the desktop window. It has a title bar plus hide and extra buttons, whose labels come
        /// from the two tokens.
        /// </summary>
        public Core.Window CreatePhonePortraitWindow(
          Core.WindowGroup d) {
            mainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions() {
                Placement = global::Core.Window.WindowPlacement.Default,
                X = 0F,
                Y = 50F,
                Width = 640F,
                Height = 430F,
                DragMode = global::Core.Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "Title",
                HideButtonText = "Back",
                ExtraButtonText = "Tutorial",
                TitleKey = null,
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Help_Tutorial"
            };
            d.SetLayout(global::App.AppGame.Layout.PhonePortrait);
            mainWindow = d.AddWindow("MainWin",in e);
            if (mainWindow == null) {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            mainWindow.SetColour(1F,1F,1F,0.7F);
            mainWindow.SetScale(1F,1F);
            mainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            mainWindow.SetScrollRange(0F,0F);
            // Failure here only logs; the window is still returned and gets the popup menu.
            if (!this.AddPhonePortraitWidgets(mainWindow)) {
                global::App.Log2.Error("Could not add buttons to window");
            }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Clears and rebuilds only the title, script, done and tutorial fields. Background, script
        /// background and glossary fields are neither cleared nor set, so they keep earlier values.
        /// As on desktop, every add is tried and any failure gives false.
        /// </summary>
        public System.Boolean AddPhonePortraitWidgets(
          Core.Window d) {
            titleWidget = null;
            scriptWidget = null;
            doneButton = null;
            tutorialButton = null;
            if (d == null) {
                global::App.Log2.Error("No window");
                return false;
            }
            System.Boolean e = true;
            titleWidget = d.GetFirstGroup().AddControl("Title",global::Core.Control.ControlKind.Text2,"Back1","Title",45F,15F,95F,50F);
            if (titleWidget != null) {
                titleWidget.SetFont("Main");
                titleWidget.SetColour(1F,1F,1F,0.75F);
                titleWidget.SetScale(1.3F,1.42F);
                titleWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                // UpdateLayout is called after the font, colour, scale and alignment are set, so
                // the layout uses those values.
                titleWidget.UpdateLayout();
            } else {
                e = false;
            }
            // This layout has no black ScriptBg behind it, so the box uses the "Black" texture
            // itself. It spans x 10 to 630 and y 5 to 425.
            scriptWidget = d.GetFirstGroup().AddDialogueBox("Script","Black",10F,5F,620F,420F);
            if (scriptWidget != null) {
                scriptWidget.SetFont("Main");
                scriptWidget.SetColour(1F,1F,1F,0.7F);
                scriptWidget.SetScale(1F,1F);
                ((Core.Control)scriptWidget).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            // The right edge is at 610.42 (470.65 + 139.77). Its y range 380 to 420 lies inside
            // the script box, so the button is drawn over the text area.
            doneButton = d.GetFirstGroup().AddControl("Done",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Ok",470.65F,380F,139.77F,40F);
            if (doneButton != null) {
                doneButton.SetFont("Main");
                doneButton.SetColour(1F,1F,1F,0.7F);
                doneButton.SetScale(1F,1F);
                doneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                doneButton.UpdateLayout();
            } else {
                e = false;
            }
            // Centred on x 320, half the 640 window width: 238.84 + 162.33 / 2 ≈ 320.
            tutorialButton = d.GetFirstGroup().AddControl("Tutorial",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Tutorial",238.84F,380F,162.33F,40F);
            if (tutorialButton != null) {
                tutorialButton.SetFont("Main");
                tutorialButton.SetColour(1F,1F,1F,0.7F);
                tutorialButton.SetScale(1F,1F);
                tutorialButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                tutorialButton.UpdateLayout();
            } else {
                e = false;
            }
            if (!e) {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the phone-landscape window, at y 55 with height 425, so it also ends at 480. Its
        /// options match the phone-portrait window apart from position and height.
        /// </summary>
        public Core.Window CreatePhoneLandscapeWindow(
          Core.WindowGroup d) {
            mainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions() {
                Placement = global::Core.Window.WindowPlacement.Default,
                X = 0F,
                Y = 55F,
                Width = 640F,
                Height = 425F,
                DragMode = global::Core.Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "Title",
                HideButtonText = "Back",
                ExtraButtonText = "Tutorial",
                TitleKey = null,
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Help_Tutorial"
            };
            d.SetLayout(global::App.AppGame.Layout.PhoneLandscape);
            mainWindow = d.AddWindow("MainWin",in e);
            if (mainWindow == null) {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            mainWindow.SetColour(1F,1F,1F,0.7F);
            mainWindow.SetScale(1F,1F);
            mainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            mainWindow.SetScrollRange(0F,0F);
            if (!this.AddPhoneLandscapeWidgets(mainWindow)) {
                global::App.Log2.Error("Could not add buttons to window");
            }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Clears and rebuilds the same four fields as the phone-portrait builder. Here the title
        /// and both buttons also turn on auto-fit before styling.
        /// </summary>
        public System.Boolean AddPhoneLandscapeWidgets(
          Core.Window d) {
            titleWidget = null;
            scriptWidget = null;
            doneButton = null;
            tutorialButton = null;
            if (d == null) {
                global::App.Log2.Error("No window");
                return false;
            }
            System.Boolean e = true;
            titleWidget = d.GetFirstGroup().AddControl("Title",global::Core.Control.ControlKind.Text2,"Back1","Title",29.57F,0F,55.43F,50F);
            if (titleWidget != null) {
                // Auto-fit is switched on before the font and scale are set, and UpdateLayout then
                // runs with all settings in place.
                titleWidget.SetAutoFit(true);
                titleWidget.SetFont("Main");
                titleWidget.SetColour(1F,1F,1F,0.75F);
                titleWidget.SetScale(1.3F,1.42F);
                titleWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                titleWidget.UpdateLayout();
            } else {
                e = false;
            }
            // Fills the window width apart from a 5-pixel margin (5 to 635), and runs from y 7.5
            // to 417.5.
            scriptWidget = d.GetFirstGroup().AddDialogueBox("Script","Black",5F,7.5F,630F,410F);
            if (scriptWidget != null) {
                scriptWidget.SetFont("Main");
                scriptWidget.SetColour(1F,1F,1F,0.7F);
                scriptWidget.SetScale(1F,1F);
                ((Core.Control)scriptWidget).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            // 510.42 + 100 gives a right edge of 610.42, the same as the phone-portrait Done
            // button.
            doneButton = d.GetFirstGroup().AddControl("Done",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Ok",510.42F,370F,100F,50F);
            if (doneButton != null) {
                doneButton.SetAutoFit(true);
                doneButton.SetFont("Main");
                doneButton.SetColour(1F,1F,1F,0.7F);
                doneButton.SetScale(1F,1F);
                doneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                doneButton.UpdateLayout();
            } else {
                e = false;
            }
            // Centred on x 320: 255.29 + 129.42 / 2 = 320.
            tutorialButton = d.GetFirstGroup().AddControl("Tutorial",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Tutorial",255.29F,370F,129.42F,50F);
            if (tutorialButton != null) {
                tutorialButton.SetAutoFit(true);
                tutorialButton.SetFont("Main");
                tutorialButton.SetColour(1F,1F,1F,0.7F);
                tutorialButton.SetScale(1F,1F);
                tutorialButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                tutorialButton.UpdateLayout();
            } else {
                e = false;
            }
            if (!e) {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the tablet-portrait window, at y 35 with height 445, so it ends at 480. Its
        /// options match the phone windows apart from position and height.
        /// </summary>
        public Core.Window CreateTabletPortraitWindow(
          Core.WindowGroup d) {
            mainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions() {
                Placement = global::Core.Window.WindowPlacement.Default,
                X = 0F,
                Y = 35F,
                Width = 640F,
                Height = 445F,
                DragMode = global::Core.Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "Title",
                HideButtonText = "Back",
                ExtraButtonText = "Tutorial",
                TitleKey = null,
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Help_Tutorial"
            };
            d.SetLayout(global::App.AppGame.Layout.TabletPortrait);
            mainWindow = d.AddWindow("MainWin",in e);
            if (mainWindow == null) {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            mainWindow.SetColour(1F,1F,1F,0.7F);
            mainWindow.SetScale(1F,1F);
            mainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            mainWindow.SetScrollRange(0F,0F);
            if (!this.AddTabletPortraitWidgets(mainWindow)) {
                global::App.Log2.Error("Could not add buttons to window");
            }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Rebuilds background, title, script background, script, done and tutorial. The glossary
        /// fields are left as they were. Every add is tried, and any failure gives false.
        /// </summary>
        public System.Boolean AddTabletPortraitWidgets(
          Core.Window d) {
            backgroundWidget = null;
            titleWidget = null;
            scriptBackgroundWidget = null;
            scriptWidget = null;
            doneButton = null;
            tutorialButton = null;
            if (d == null) {
                global::App.Log2.Error("No window");
                return false;
            }
            System.Boolean e = true;
            // A small control centred on x 320 (289.79 + 60.43 / 2), drawn fully opaque and scaled
            // 1.8 by 2.3 before UpdateLayout.
            backgroundWidget = d.GetFirstGroup().AddControl("Bg",global::Core.Control.ControlKind.Text2,"Back1","",289.79F,205F,60.43F,35F);
            if (backgroundWidget != null) {
                backgroundWidget.SetFont("Main");
                backgroundWidget.SetColour(1F,1F,1F,1F);
                backgroundWidget.SetScale(1.8F,2.3F);
                backgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                backgroundWidget.UpdateLayout();
            } else {
                e = false;
            }
            titleWidget = d.GetFirstGroup().AddControl("Title",global::Core.Control.ControlKind.Text2,"Back1","Title",29.57F,0F,60.43F,29.73F);
            if (titleWidget != null) {
                titleWidget.SetFont("Main");
                titleWidget.SetColour(1F,1F,1F,0.75F);
                titleWidget.SetScale(1.3F,1.42F);
                titleWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                titleWidget.UpdateLayout();
            } else {
                e = false;
            }
            // Same rectangle as the script box below, centred on x 320 (31.08 + 577.85 / 2 ≈ 320).
            // It is added first so it lies behind the box.
            scriptBackgroundWidget = d.GetFirstGroup().AddControl("ScriptBg",global::Core.Control.ControlKind.Text2,"Black","",31.08F,12.5F,577.85F,420F);
            if (scriptBackgroundWidget != null) {
                scriptBackgroundWidget.SetFont("Main");
                scriptBackgroundWidget.SetColour(1F,1F,1F,0.7F);
                scriptBackgroundWidget.SetScale(1F,1F);
                scriptBackgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            // Has no texture of its own; the black ScriptBg under it gives its background.
            scriptWidget = d.GetFirstGroup().AddDialogueBox("Script","MWIN_TEXBUT_NONE",31.08F,12.5F,577.85F,420F);
            if (scriptWidget != null) {
                scriptWidget.SetFont("Main");
                scriptWidget.SetColour(1F,1F,1F,0.7F);
                scriptWidget.SetScale(1F,1F);
                ((Core.Control)scriptWidget).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            // The right edge of 609.42 lines up with the script area's right edge at 608.93. Its
            // bottom at 435.4 runs slightly past the script area's bottom at 432.5.
            doneButton = d.GetFirstGroup().AddControl("Done",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Ok",469.65F,405F,139.77F,30.4F);
            if (doneButton != null) {
                doneButton.SetFont("Main");
                doneButton.SetColour(1F,1F,1F,0.7F);
                doneButton.SetScale(1F,1F);
                doneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                doneButton.UpdateLayout();
            } else {
                e = false;
            }
            // Same x and width as the phone-portrait tutorial button, so it is also centred on x
            // 320.
            tutorialButton = d.GetFirstGroup().AddControl("Tutorial",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Tutorial",238.84F,405F,162.33F,30.4F);
            if (tutorialButton != null) {
                tutorialButton.SetFont("Main");
                tutorialButton.SetColour(1F,1F,1F,0.7F);
                tutorialButton.SetScale(1F,1F);
                tutorialButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                tutorialButton.UpdateLayout();
            } else {
                e = false;
            }
            if (!e) {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the tablet-landscape window, at y 40 with height 440, so it ends at 480. Its
        /// options match the other non-desktop windows apart from position and height.
        /// </summary>
        public Core.Window CreateTabletLandscapeWindow(
          Core.WindowGroup d) {
            mainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions() {
                Placement = global::Core.Window.WindowPlacement.Default,
                X = 0F,
                Y = 40F,
                Width = 640F,
                Height = 440F,
                DragMode = global::Core.Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "Title",
                HideButtonText = "Back",
                ExtraButtonText = "Tutorial",
                TitleKey = null,
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Help_Tutorial"
            };
            d.SetLayout(global::App.AppGame.Layout.TabletLandscape);
            mainWindow = d.AddWindow("MainWin",in e);
            if (mainWindow == null) {
                global::App.Log2.Error("Could not add window");
                return null;
            }
            mainWindow.SetColour(1F,1F,1F,0.7F);
            mainWindow.SetScale(1F,1F);
            mainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
            mainWindow.SetScrollRange(0F,0F);
            if (!this.AddTabletLandscapeWidgets(mainWindow)) {
                global::App.Log2.Error("Could not add buttons to window");
            }
            mainWindow.SetPopupMenu(this);
            return mainWindow;
        }
        /// <summary>
        /// Rebuilds the same six fields as the tablet-portrait builder. Here only the background
        /// turns on auto-fit, and it sits at the top-left corner instead of the centre.
        /// </summary>
        public System.Boolean AddTabletLandscapeWidgets(
          Core.Window d) {
            backgroundWidget = null;
            titleWidget = null;
            scriptBackgroundWidget = null;
            scriptWidget = null;
            doneButton = null;
            tutorialButton = null;
            if (d == null) {
                global::App.Log2.Error("No window");
                return false;
            }
            System.Boolean e = true;
            backgroundWidget = d.GetFirstGroup().AddControl("Bg",global::Core.Control.ControlKind.Text2,"Back1","",10F,5F,45.43F,35F);
            if (backgroundWidget != null) {
                backgroundWidget.SetAutoFit(true);
                backgroundWidget.SetFont("Main");
                backgroundWidget.SetColour(1F,1F,1F,1F);
                backgroundWidget.SetScale(1.8F,2.3F);
                backgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                backgroundWidget.UpdateLayout();
            } else {
                e = false;
            }
            titleWidget = d.GetFirstGroup().AddControl("Title",global::Core.Control.ControlKind.Text2,"Back1","Title",29.57F,5F,95.43F,50F);
            if (titleWidget != null) {
                titleWidget.SetFont("Main");
                titleWidget.SetColour(1F,1F,1F,0.75F);
                titleWidget.SetScale(1.3F,1.42F);
                titleWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                titleWidget.UpdateLayout();
            } else {
                e = false;
            }
            // Shares its rectangle with the script box below: x 31.08 to 608.93 and y 17.5 to
            // 422.5.
            scriptBackgroundWidget = d.GetFirstGroup().AddControl("ScriptBg",global::Core.Control.ControlKind.Text2,"Black","",31.08F,17.5F,577.85F,405F);
            if (scriptBackgroundWidget != null) {
                scriptBackgroundWidget.SetFont("Main");
                scriptBackgroundWidget.SetColour(1F,1F,1F,0.7F);
                scriptBackgroundWidget.SetScale(1F,1F);
                scriptBackgroundWidget.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            scriptWidget = d.GetFirstGroup().AddDialogueBox("Script","MWIN_TEXBUT_NONE",31.08F,17.5F,577.85F,405F);
            if (scriptWidget != null) {
                scriptWidget.SetFont("Main");
                scriptWidget.SetColour(1F,1F,1F,0.7F);
                scriptWidget.SetScale(1F,1F);
                ((Core.Control)scriptWidget).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
            } else {
                e = false;
            }
            // 509.42 + 100 puts the right edge at 609.42, matching the tablet-portrait Done
            // button. Its y range 380 to 430 overlaps the bottom of the script area.
            doneButton = d.GetFirstGroup().AddControl("Done",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Ok",509.42F,380F,100F,50F);
            if (doneButton != null) {
                doneButton.SetFont("Main");
                doneButton.SetColour(1F,1F,1F,0.7F);
                doneButton.SetScale(1F,1F);
                doneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                doneButton.UpdateLayout();
            } else {
                e = false;
            }
            // Centred on x 320: 260.29 + 119.42 / 2 = 320.
            tutorialButton = d.GetFirstGroup().AddControl("Tutorial",global::Core.Control.ControlKind.Button,"MWIN_TEXBUT_DEFAULT","Tutorial",260.29F,380F,119.42F,50F);
            if (tutorialButton != null) {
                tutorialButton.SetFont("Main");
                tutorialButton.SetColour(1F,1F,1F,0.7F);
                tutorialButton.SetScale(1F,1F);
                tutorialButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
                tutorialButton.UpdateLayout();
            } else {
                e = false;
            }
            if (!e) {
                global::App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Puts every field, group and window included, back to null. The constructors rely on this
        /// running before SetController and any build, so a new screen never holds references to
        /// widgets it did not create.
        /// </summary>
        public override void Initialize() {
            helpGroup = null;
            mainWindow = null;
            backgroundWidget = null;
            titleWidget = null;
            scriptBackgroundWidget = null;
            scriptWidget = null;
            GlossaryButton1 = null;
            GlossaryButton2 = null;
            GlossaryButton3 = null;
            GlossaryButton4 = null;
            GlossaryButton5 = null;
            GlossaryButton6 = null;
            GlossaryButton7 = null;
            GlossaryButton8 = null;
            GlossaryButton9 = null;
            GlossaryButton10 = null;
            GlossaryButton11 = null;
            GlossaryButton12 = null;
            GlossaryButton13 = null;
            GlossaryButton14 = null;
            GlossaryButton15 = null;
            GlossaryButton16 = null;
            tutorialButton = null;
            doneButton = null;
        }
        #endregion
    }
}
