/*
 * Builds an "Awards" window group laid out for the current device layout. Bind uses the manager's
 * desktop, and CreateAwardsCollection adds the group and picks one of five window builders by
 * layout. Each builder configures a "MainWin" window and calls its matching Add*Buttons method,
 * which places a "Bg" button and a "Tasks" table in the window's first group. The public fields
 * hold the most recently built group, window and controls; each builder clears its own field
 * first, so a failed step leaves that field null. The input and update overrides do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Engine;
using Engine.Audio;
using Engine.Input;
using Engine.Media;
using Engine.Storage;
using Engine.GUI;
using App;
using Core;
using Hud;
using Screens;

namespace DeckGenerator
{
    public class LayoutScreen : ScreenElement
    {
        /// <summary>
        /// Set from Screen.Host by the constructors and SetController; stays null when no screen is
        /// available.
        /// </summary>
        public AppGame screenLayout = null;

        /// <summary>
        /// Group from the last successful CreateAwardsCollection; null after a failure or before
        /// the first call.
        /// </summary>
        public WindowGroup awardsCollection = null;

        /// <summary>
        /// Window from the last Create*Window call; null when AddWindow failed.
        /// </summary>
        public Window mainWindow = null;

        /// <summary>
        /// "Bg" control added by whichever Add*Buttons method ran last; null until one succeeds in
        /// creating it.
        /// </summary>
        public Control backgroundButton = null;

        /// <summary>
        /// "Tasks" table added by the Add*Buttons methods; null until one of them creates it.
        /// </summary>
        public TableView tasksButton = null;

        /// <summary>
        /// The order matters: Initialize clears the fields before SetController runs, so the
        /// clearing cannot undo the controller setup.
        /// </summary>
        public LayoutScreen(MessageWindowManager manager, ScreenHost host)
            : base(manager, host)
        {
            screenLayout = null;
            this.Initialize();
            // SetController asserts that the host and its screen are non-null, so it is only
            // reached when a host was passed.
            if (host != null)
            {
                this.SetController(host);
            }
            // Covers the no-host case: screenLayout comes from whatever Screen is set at this
            // point, and stays null if there is none.
            if (this.Screen != null)
            {
                screenLayout = this.Screen.Host;
            }
        }

        /// <summary>
        /// Same sequence as the constructor above, for callers that have no message window manager.
        /// </summary>
        public LayoutScreen(ScreenHost host)
            : base(host)
        {
            screenLayout = null;
            this.Initialize();
            if (host != null)
            {
                this.SetController(host);
            }
            if (this.Screen != null)
            {
                screenLayout = this.Screen.Host;
            }
        }                

        public void SetController(ScreenHost host)
        {
            // Precondition for the lines below: Screen.Host is read without a null check, so the
            // host must return a screen.
            Log2.Assert(host != null && host.GetScreen() != null, "");
            base.SetController(host);
            // Screen is replaced by the host's current screen on every call, and screenLayout
            // follows it.
            this.Screen = host.GetScreen();
            screenLayout = this.Screen.Host;
        }

        /// <summary>
        /// Attaches the controller first so that Screen is valid, then registers this element with
        /// the host under the given id; the host's answer is returned unchanged.
        /// </summary>
        public bool AttachWithId(ScreenHost host, ScreenId id)
        {
            Log2.Assert(host != null, "");
            this.SetController(host);
            return host.TryEnter(id, this);
        }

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
        /// Reports every control event as unhandled, so input goes to other handlers.
        /// </summary>
        public override bool Dispatch(Control control, Control.ControlEvent evt)
        {
            return false;
        }

        /// <summary>
        /// Succeeds only when an "Awards" group can be created on the manager's own desktop.
        /// </summary>
        public override bool Bind(MessageWindowManager manager)
        {
            if (manager == null)
            {
                Log2.Error("No mwinp");
                return false;
            }
            if (this.CreateAwardsCollection(manager, manager.GetDesktop()) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears awardsCollection first, so the field holds a group only after this call has
        /// created one.
        /// </summary>
        public WindowGroup CreateAwardsCollection(MessageWindowManager manager, CollectionManager desktop)
        {
            this.awardsCollection = null;
            if (manager == null)
            {
                Log2.Error("No mwinp");
                return null;
            }
            CollectionManager collections;
            // A desktop passed by the caller takes priority; the manager's desktop is only looked
            // up when none is given.
            if (desktop != null)
            {
                collections = desktop;
            }
            else
            {
                collections = manager.GetDesktop();
                if (collections == null)
                {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            WindowGroup group = collections.AddCollection("Awards");
            if (group != null)
            {
                bool done = false;
                // The group first takes the manager's layout; each Create*Window call then sets it
                // again to that builder's own layout.
                group.SetLayout(manager.GetLayout());
                // Each check compares the same layout value, so exactly one of the five builders
                // runs for a known layout. For example, PhoneLandscape matches only the third
                // check and gets CreatePhoneLandscapeWindow.
                if (manager.GetLayout() == AppGame.Layout.Desktop)
                {
                    this.CreateDesktopWindow(group);
                    done = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhonePortrait)
                {
                    this.CreatePhonePortraitWindow(group);
                    done = true;
                }
                if (manager.GetLayout() == AppGame.Layout.PhoneLandscape)
                {
                    this.CreatePhoneLandscapeWindow(group);
                    done = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    this.CreateTabletPortraitWindow(group);
                    done = true;
                }
                if (manager.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    this.CreateTabletLandscapeWindow(group);
                    done = true;
                }
                // Reached only when the layout matched none of the five checks above; in that case
                // the last branch builds the desktop window.
                if (!done)
                {
                    if (manager.GetLayout() == AppGame.Layout.TabletPortrait)
                    {
                        this.CreatePhonePortraitWindow(group);
                        done = true;
                    }
                    if (!done && manager.GetLayout() == AppGame.Layout.TabletLandscape)
                    {
                        this.CreatePhoneLandscapeWindow(group);
                        done = true;
                    }
                    if (!done)
                    {
                        this.CreateDesktopWindow(group);
                        done = true;
                    }
                }
            }
            else
            {
                Log2.Error("Could not create collection 'Awards'");
                return null;
            }
            // The group is stored and returned even when the window or its buttons failed; those
            // failures are only logged inside the builders.
            this.awardsCollection = group;
            return group;
        }

        /// <summary>
        /// Adds the controls for a layout to an existing window, using the same choice by layout as
        /// CreateAwardsCollection, but without creating a window.
        /// </summary>
        public bool LayoutWindow(AppGame.Layout layout, Window window)
        {
            if (window == null)
            {
                Log2.ReportDoesNotExist(null);
                return false;
            }
            // done becomes true on every path, so the result only reports whether a window was
            // given. It does not report whether the controls were added.
            bool done = false;
            if (layout == AppGame.Layout.Desktop)
            {
                this.AddDesktopButtons(window);
                done = true;
            }
            if (layout == AppGame.Layout.PhonePortrait)
            {
                this.AddPhonePortraitButtons(window);
                done = true;
            }
            if (layout == AppGame.Layout.PhoneLandscape)
            {
                this.AddPhoneLandscapeButtons(window);
                done = true;
            }
            if (layout == AppGame.Layout.TabletPortrait)
            {
                this.AddTabletPortraitButtons(window);
                done = true;
            }
            if (layout == AppGame.Layout.TabletLandscape)
            {
                this.AddTabletLandscapeButtons(window);
                done = true;
            }
            if (!done && layout == AppGame.Layout.TabletPortrait)
            {
                this.AddPhonePortraitButtons(window);
                done = true;
            }
            if (!done && layout == AppGame.Layout.TabletLandscape)
            {
                this.AddPhoneLandscapeButtons(window);
                done = true;
            }
            // Any layout not listed above gets the desktop controls.
            if (!done)
            {
                this.AddDesktopButtons(window);
                done = true;
            }
            return done;
        }

        /// <summary>
        /// Each Create*Window method follows the same steps: clear mainWindow, fill in the options,
        /// set the group layout, add "MainWin", style it, add the controls, and register this
        /// screen as the popup menu. The variants differ only in geometry, border texture and text
        /// tokens.
        /// </summary>
        public Window CreateDesktopWindow(WindowGroup group)
        {
            this.mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            // Every variant ends at Y plus Height = 480; here 30 + 450 = 480. The phone portrait
            // window uses 50 + 430 and the tablet landscape window uses 40 + 440.
            options.X = 0f;
            options.Y = 30f;
            options.Width = 640f;
            options.Height = 450f;
            // With DragMode.None the window keeps the position set here.
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = true;
            options.HasHideButton = true;
            options.HasExtraButton = true;
            options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            // The desktop and tablet portrait windows use the "NONE" border texture; the phone and
            // tablet landscape windows use the default border.
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "Main";
            options.Title = "Awards";
            options.HideButtonText = "Back";
            options.ExtraButtonText = "Transfer";
            // Only the desktop window sets a title key and a hide-button token; the other variants
            // leave both null and rely on the plain Title and HideButtonText.
            options.TitleKey = "Awards_Title";
            options.HideTexture = "MWIN_TEXBUT_DEFAULT";
            options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            options.HideButtonToken = "Common_ButtonGoBack";
            options.ExtraButtonToken = null;
            // The layout is set again here so the group matches this window even when the method
            // is called directly rather than through CreateAwardsCollection.
            group.SetLayout(AppGame.Layout.Desktop);
            this.mainWindow = group.AddWindow("MainWin", options);
            if (this.mainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            // All windows and controls in this screen use white at 0.7 alpha, which makes them
            // partly translucent.
            this.mainWindow.SetColour(1f, 1f, 1f, 0.7f);
            this.mainWindow.SetScale(1f, 1f);
            this.mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            // A scroll range of 0 to 0 keeps the window content fixed in place.
            this.mainWindow.SetScrollRange(0f, 0f);
            // A failure to add controls is logged but does not fail the call, so the caller still
            // receives the window.
            if (!this.AddDesktopButtons(this.mainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            // Registers this screen as the window's popup menu, which links the window back to
            // this element.
            this.mainWindow.SetPopupMenu(this);
            return this.mainWindow;
        }
        
        /// <summary>
        /// Both control fields are cleared first, so a failure cannot leave a control from an
        /// earlier layout in them.
        /// </summary>
        public bool AddDesktopButtons(Window window)
        {
            this.backgroundButton = null;
            this.tasksButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool ok = true;
            // The background sits at 20,5 with size 600x440. Inside the 640x450 window its right
            // edge is at 620 and its bottom at 445.
            this.backgroundButton = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", 20f, 5f, 600f, 440f);

            if (this.backgroundButton != null)
            {
                this.backgroundButton.SetFont("Main");
                this.backgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                this.backgroundButton.SetScale(1f, 1f);
                this.backgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // The table is inset within the background: 25 + 590 = 615 and 15 + 420 = 435, both
            // inside the background's 620 and 445 edges.
            this.tasksButton = window.GetFirstGroup().AddTable("Tasks", "MWIN_TEXBUT_NONE", 25f, 15f, 590f, 420f);
            if (this.tasksButton != null)
            {
                // Only the desktop variant calls SetDefault on the table; unlike the other
                // layouts, it also leaves the background visible.
                this.tasksButton.SetDefault();
                ((Control)this.tasksButton).SetFont("Main");
                this.tasksButton.SetColour(1f, 1f, 1f, 0.7f);
                ((Control)this.tasksButton).SetScale(1f, 1f);
                ((Control)this.tasksButton).SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            // Both controls are attempted even if the first fails. The result is false if either
            // one is missing, but a control that did get created stays in its field.
            if (!ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Phone portrait window: 50 down and 430 high, with the default border texture.
        /// </summary>
        public Window CreatePhonePortraitWindow(WindowGroup group)
        {
            this.mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0f;
            options.Y = 50f;
            options.Width = 640f;
            options.Height = 430f;
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = true;
            options.HasHideButton = true;
            options.HasExtraButton = true;
            options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            options.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            options.Font = "Main";
            options.Title = "Awards";
            options.HideButtonText = "Back";
            options.ExtraButtonText = "Transfer";
            options.TitleKey = null;
            options.HideTexture = "MWIN_TEXBUT_DEFAULT";
            options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            options.HideButtonToken = null;
            options.ExtraButtonToken = null;

            group.SetLayout(AppGame.Layout.PhonePortrait);
            this.mainWindow = group.AddWindow("MainWin", options);
            if (this.mainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            this.mainWindow.SetColour(1f, 1f, 1f, 0.7f);
            this.mainWindow.SetScale(1f, 1f);
            this.mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            this.mainWindow.SetScrollRange(0f, 0f);
            if (!this.AddPhonePortraitButtons(this.mainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            this.mainWindow.SetPopupMenu(this);
            return this.mainWindow;
        }

        public bool AddPhonePortraitButtons(Window window)
        {
            this.backgroundButton = null;
            this.tasksButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool ok = true;
            // The phone portrait background is 600x350 at 20,60 and is hidden right away, so only
            // the table shows.
            this.backgroundButton = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", 20f, 60f, 600f, 350f);
            if (this.backgroundButton != null)
            {
                this.backgroundButton.SetFont("Main");
                this.backgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                this.backgroundButton.SetScale(1f, 1f);
                this.backgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.backgroundButton.Hide();
            }
            else
            {
                ok = false;
            }
            // The table spans 10 to 630 across and 5 to 425 down in the 430-high window.
            this.tasksButton = window.GetFirstGroup().AddTable("Tasks", "MWIN_TEXBUT_NONE", 10f, 5f, 620f, 420f);
            if (this.tasksButton != null)
            {
                ((Control)this.tasksButton).SetFont("Main");
                this.tasksButton.SetColour(1f, 1f, 1f, 0.7f);
                ((Control)this.tasksButton).SetScale(1f, 1f);
                ((Control)this.tasksButton).SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Phone landscape window: 55 down and 425 high, with the default border texture.
        /// </summary>
        public Window CreatePhoneLandscapeWindow(WindowGroup group)
        {
            this.mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0f;
            options.Y = 55f;
            options.Width = 640f;
            options.Height = 425f;
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = true;
            options.HasHideButton = true;
            options.HasExtraButton = true;
            options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            options.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            options.Font = "Main";
            options.Title = "Awards";
            options.HideButtonText = "Back";
            options.ExtraButtonText = "Transfer";
            options.TitleKey = null;
            options.HideTexture = "MWIN_TEXBUT_DEFAULT";
            options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            options.HideButtonToken = null;
            options.ExtraButtonToken = null;

            group.SetLayout(AppGame.Layout.PhoneLandscape);
            this.mainWindow = group.AddWindow("MainWin", options);
            if (this.mainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            this.mainWindow.SetColour(1f, 1f, 1f, 0.7f);
            this.mainWindow.SetScale(1f, 1f);
            this.mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            this.mainWindow.SetScrollRange(0f, 0f);
            if (!this.AddPhoneLandscapeButtons(this.mainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            this.mainWindow.SetPopupMenu(this);
            return this.mainWindow;
        }

        public bool AddPhoneLandscapeButtons(Window window)
        {
            this.backgroundButton = null;
            this.tasksButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool ok = true;
            // This is the only variant that uses the "Back2" texture. It makes a small 90x85
            // background at the window origin, which is hidden.
            this.backgroundButton = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back2", "", 0f, 0f, 90f, 85f);
            if (this.backgroundButton != null)
            {
                this.backgroundButton.SetFont("Main");
                this.backgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                this.backgroundButton.SetScale(1f, 1f);
                this.backgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.backgroundButton.Hide();
            }
            else
            {
                ok = false;
            }
            // 10 + 405 = 415, which leaves 10 units below the table inside the 425-high window.
            this.tasksButton = window.GetFirstGroup().AddTable("Tasks", "MWIN_TEXBUT_NONE", 10f, 10f, 620f, 405f);
            if (this.tasksButton != null)
            {
                ((Control)this.tasksButton).SetFont("Main");
                this.tasksButton.SetColour(1f, 1f, 1f, 0.7f);
                ((Control)this.tasksButton).SetScale(1f, 1f);
                ((Control)this.tasksButton).SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tablet portrait window: 35 down and 445 high, with no border texture.
        /// </summary>
        public Window CreateTabletPortraitWindow(WindowGroup group)
        {
            this.mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0f;
            options.Y = 35f;
            options.Width = 640f;
            options.Height = 445f;
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = true;
            options.HasHideButton = true;
            options.HasExtraButton = true;
            options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            options.BorderTexture = "MWIN_TEXBUT_NONE";
            options.Font = "Main";
            options.Title = "Awards";
            options.HideButtonText = "Back";
            options.ExtraButtonText = "Transfer";
            options.TitleKey = null;
            options.HideTexture = "MWIN_TEXBUT_DEFAULT";
            options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            options.HideButtonToken = null;
            options.ExtraButtonToken = null;

            group.SetLayout(AppGame.Layout.TabletPortrait);
            this.mainWindow = group.AddWindow("MainWin", options);
            if (this.mainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            this.mainWindow.SetColour(1f, 1f, 1f, 0.7f);
            this.mainWindow.SetScale(1f, 1f);
            this.mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            this.mainWindow.SetScrollRange(0f, 0f);
            if (!this.AddTabletPortraitButtons(this.mainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            this.mainWindow.SetPopupMenu(this);
            return this.mainWindow;
        }
              
        public bool AddTabletPortraitButtons(Window window)
        {
            this.backgroundButton = null;
            this.tasksButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool ok = true;
            // A 175x40 control whose right edge is at 600 and bottom at 415; it is hidden like the
            // other non-desktop backgrounds.
            this.backgroundButton = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", 425f, 375f, 175f, 40f);
            if (this.backgroundButton != null)
            {
                this.backgroundButton.SetFont("Main");
                this.backgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                this.backgroundButton.SetScale(1f, 1f);
                this.backgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.backgroundButton.Hide();
            }
            else
            {
                ok = false;
            }
            // The table starts at y = 0 and is 445 high, so it fills the window's full height.
            this.tasksButton = window.GetFirstGroup().AddTable("Tasks", "MWIN_TEXBUT_NONE", 10f, 0f, 620f, 445f);
            if (this.tasksButton != null)
            {
                ((Control)this.tasksButton).SetFont("Main");
                this.tasksButton.SetColour(1f, 1f, 1f, 0.7f);
                ((Control)this.tasksButton).SetScale(1f, 1f);
                ((Control)this.tasksButton).SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tablet landscape window: 40 down and 440 high, with the default border texture.
        /// </summary>
        public Window CreateTabletLandscapeWindow(WindowGroup group)
        {
            this.mainWindow = null;
            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Default;
            options.X = 0f;
            options.Y = 40f;
            options.Width = 640f;
            options.Height = 440f;
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = true;
            options.HasHideButton = true;
            options.HasExtraButton = true;
            options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            options.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            options.Font = "Main";
            options.Title = "Awards";
            options.HideButtonText = "Back";
            options.ExtraButtonText = "Transfer";
            options.TitleKey = null;
            options.HideTexture = "MWIN_TEXBUT_DEFAULT";
            options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            options.HideButtonToken = null;
            options.ExtraButtonToken = null;

            group.SetLayout(AppGame.Layout.TabletLandscape);
            this.mainWindow = group.AddWindow("MainWin", options);
            if (this.mainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            this.mainWindow.SetColour(1f, 1f, 1f, 0.7f);
            this.mainWindow.SetScale(1f, 1f);
            this.mainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            this.mainWindow.SetScrollRange(0f, 0f);
            if (!this.AddTabletLandscapeButtons(this.mainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            this.mainWindow.SetPopupMenu(this);
            return this.mainWindow;
        }

        public bool AddTabletLandscapeButtons(Window window)
        {
            this.backgroundButton = null;
            this.tasksButton = null;
            if (window == null)
            {
                Log2.Error("No window");
                return false;
            }
            bool ok = true;
            // A small hidden 75x45 background at 20,60.
            this.backgroundButton = window.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", 20f, 60f, 75f, 45f);
            if (this.backgroundButton != null)
            {
                this.backgroundButton.SetFont("Main");
                this.backgroundButton.SetColour(1f, 1f, 1f, 0.7f);
                this.backgroundButton.SetScale(1f, 1f);
                this.backgroundButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                this.backgroundButton.Hide();
            }
            else
            {
                ok = false;
            }
            // 10 + 420 = 430, which leaves 10 units below the table inside the 440-high window.
            this.tasksButton = window.GetFirstGroup().AddTable("Tasks", "MWIN_TEXBUT_NONE", 10f, 10f, 620f, 420f);
            if (this.tasksButton != null)
            {
                ((Control)this.tasksButton).SetFont("Main");
                this.tasksButton.SetColour(1f, 1f, 1f, 0.7f);
                ((Control)this.tasksButton).SetScale(1f, 1f);
                ((Control)this.tasksButton).SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Clears the four built parts but not screenLayout; the constructors clear that field
        /// themselves before calling this method.
        /// </summary>
        public override void Initialize()
        {
            this.awardsCollection = null;
            this.mainWindow = null;
            this.backgroundButton = null;
            this.tasksButton = null;
        }
    }

}
