// Engine

using Engine;

// Menu interfaces

using App;
using Core;

namespace DeckGenerator
{
    /// <summary>
    /// The Create A Deck menu, Base sub-menu. 
    /// </summary>
    public class BaseDeckGen : ScreenElement
    {
        /// <summary>
        /// The game.
        /// </summary>
        public AppGame Desktop;

        /// <summary>
        /// The menu collection.
        /// </summary>
        public WindowGroup BaseCollection;

        /// <summary>
        /// The menu window.
        /// </summary>
        public Window BaseWindow;

        /// <summary>
        /// System.
        /// </summary>
        public Control SysBaseButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control BaseTextButton;

        /// <summary>
        /// Value button.
        /// </summary>
        public Control BaseButton;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control BaseColTextButton;

        /// <summary>
        /// Colour picker.
        /// </summary>
        public HsvColourPicker BaseColourSwatch;

        /// <summary>
        /// Text button.
        /// </summary>
        public Control UseBaseColTextButton;
        
        /// <summary>
        /// Value toggle button.
        /// </summary>
        public Control UseBaseColButton;

        /// <summary>
        /// CTOR - menu manager and screen host.
        /// </summary>
        /// <param name="manager">The menu manager.</param>
        /// <param name="host">The screen host.</param>
        public BaseDeckGen(MessageWindowManager manager, ScreenHost host) :
            base(manager, host)
        {
            // Desktop starts null. The constructors call the private InitializeInternals directly,
            // so an override of Initialize in a further subclass does not run during construction.
            Desktop = null;

            InitializeInternals();

            // With a non-null host, SetController takes the host's screen and sets Desktop; a null
            // host skips attachment.
            if (null != host)
            {
                SetController(host);
            }

            // Desktop is read from Screen again; after SetController this is the same value.
            if (null != Screen)
            {
                Desktop = Screen.Host;
            }
        }

        /// <summary>
        /// CTOR - screen host only.
        /// </summary>
        /// <param name="host">The screen host.</param>
        public BaseDeckGen(ScreenHost host) :
            base(host)
        {
            // Same sequence as the two-argument constructor, with only the host passed to the
            // base.
            Desktop = null;

            InitializeInternals();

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
            // Both the host and its screen are required, because Screen.Host is read right after.
            // This method hides the base SetController rather than overriding it, so a call
            // through a base-class reference does not update Screen or Desktop here.
            Log2.Assert(null != host && null != host.GetScreen(), "");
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
            Log2.Assert(null != host, "");
            // Attaches first, then returns the result of host.TryEnter for id with this element.
            SetController(host);
            return host.TryEnter(id, this);
        }

        /// <summary>
        /// Data, per-frame updates and view events are ignored by these empty overrides.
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
            // A null manager logs and fails before any group is made.
            if (null == mwinp)
            {
                Log2.Error("No mwinp");
                return false;
            }

            // Success only means the group was created; controls missing inside it are logged, not
            // reported here.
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
            // Cleared first so that any failure path leaves BaseCollection null.
            BaseCollection = null;

            if (null == mwinp)
            {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager myDesktop;
            // The caller's collection manager is used when given. Otherwise the manager's default
            // desktop is used, and if that is null too, the call logs and returns null.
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

            // The group name "DeckGenBase" is fixed. The window inside it is named "MainWin", the
            // same name the Aces menu uses in its own group.
            WindowGroup mywmColl = myDesktop.AddCollection("DeckGenBase");
            if (null != mywmColl)
            {
                bool didLayout = false;
                // Set layout(?!?)
                mywmColl.SetLayout(mwinp.GetLayout());
                // CreateWindow is called exactly once for any layout: phone portrait sets
                // didLayout and skips the fallback, and every other layout reaches the fallback. A
                // null result from CreateWindow is not checked.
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
                Log2.Error("Could not create collection 'DeckGenBase'");
                return null;
            }
            
            // Set only on success, so BaseCollection is non-null exactly when a group was
            // returned.
            BaseCollection = mywmColl;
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
            // A null window logs and returns false without adding any controls.
            if (null == mwm)
            {
                Log2.ReportDoesNotExist(null);
                return false;
            }
            bool didLayout = false;
            // AddButtons runs once whatever the layout, and its result is ignored; true is
            // returned for any non-null window.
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
        /// Add 'MainWin' window.
        /// </summary>
        /// <param name="_wm"></param>
        /// <returns></returns>
        public Window CreateWindow(WindowGroup _wm)
        {
            // Reset so that a failed AddWindow leaves BaseWindow null.
            BaseWindow = null;

            // The same fixed 640 by 480 borderless, non-draggable window as the Aces menu. The
            // list's right edge at x 633 and its bottom at y 435 lie inside it.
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
            // The group is switched to the Desktop layout just before the window is added,
            // replacing the layout CreateCollection set from the manager.
            _wm.SetLayout(AppGame.Layout.Desktop);
            BaseWindow = _wm.AddWindow("MainWin", in mwprScout);
            if (null == BaseWindow)
            {
                Log2.Error("Could not add window");
                return null;
            }
            BaseWindow.SetColour(1f, 1f, 1f, 1f);
            BaseWindow.SetScale(1f, 1f);
            BaseWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            BaseWindow.SetScrollRange(0f, 0f);

            // Control failures are only logged. The window is still attached to this element as
            // its popup menu and returned, with the failed controls' fields null.
            if (!AddButtons(BaseWindow))
            {
                Log2.Error("Could not add buttons to window");
            }
            BaseWindow.SetPopupMenu(this);

            return BaseWindow;
        }

        /// <summary>
        /// For MainWin.
        /// </summary>
        /// <param name="mwscout"></param>
        /// <returns></returns>
        public bool AddButtons(Window mwscout)
        {
            // All seven references are cleared before the null check, so afterwards each field
            // holds either a control from this call or null.
            SysBaseButton = null;
            BaseTextButton = null;
            BaseButton = null;
            BaseColTextButton = null;
            BaseColourSwatch = null;
            UseBaseColTextButton = null;
            UseBaseColButton = null;

            if (null == mwscout)
            {
                Log2.Error("No window");
                return false;
            }
            // Every control is attempted. buts_ok becomes false if any one of the seven is
            // missing, and nothing created earlier is removed.
            bool buts_ok = true;

            // Sys
            SysBaseButton = mwscout.GetFirstGroup().AddControl("SysBase", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
                524f, 80f, 109f, 355f);
            // The list is created first, at x 524 to 633 and y 80 to 435, in the same place as in
            // the Aces menu.
            if (null != SysBaseButton)
            {
                SysBaseButton.SetFont("Main");
                SysBaseButton.SetColour(1f, 1f, 1f, 0.7f);
                SysBaseButton.SetScale(1f, 1f);
                SysBaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            BaseTextButton = mwscout.GetFirstGroup().AddControl("BaseText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Base",
                14.87f, 79.8f, 114f, 19f);
            // Header row at y 79.8: the label spans x 14.87 to 128.87, then a 3 pixel gap, then
            // the input field from 131.87 to 515.87.
            if (null != BaseTextButton)
            {
                BaseTextButton.SetFont("Main");
                BaseTextButton.SetColour(1f, 1f, 1f, 0.7f);
                BaseTextButton.SetScale(1f, 1f);
                BaseTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                BaseTextButton.SetTextKey("DeckGen_BaseText");
            }
            else
            {
                buts_ok = false;
            }

            // Value button
            BaseButton = mwscout.GetFirstGroup().AddControl("Base", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
                131.87f, 79.8f, 384f, 19f);
            if (null != BaseButton)
            {
                BaseButton.SetFont("Main");
                BaseButton.SetColour(1f, 1f, 1f, 0.7f);
                BaseButton.SetScale(1f, 1f);
                BaseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            BaseColTextButton = mwscout.GetFirstGroup().AddControl("BaseColText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Base Colour",
                131.87f, 113f, 262.19f, 14f);
            // Colour block: a 14-high caption at y 113 above the picker at y 130 to 175.64. Both
            // are 262.19 wide from x 131.87, so they end at x 394.06.
            if (null != BaseColTextButton)
            {
                BaseColTextButton.SetFont("Main");
                BaseColTextButton.SetColour(1f, 1f, 1f, 0.7f);
                BaseColTextButton.SetScale(1f, 1f);
                BaseColTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                BaseColTextButton.SetTextKey("DeckGen_BaseColText");
            }
            else
            {
                buts_ok = false;
            }

            // Colour picker
            BaseColourSwatch = mwscout.GetFirstGroup().AddColourPicker("BaseCol", "MWIN_TEXBUT_DEFAULT", "",
                131.87f, 130f, 262.19f, 45.64f);
            // AddColourPicker returns an HsvColourPicker, which is stored in BaseColourSwatch and
            // given the same font, colour, scale and alignment as the other inputs.
            if (null != BaseColourSwatch)
            {
                BaseColourSwatch.SetFont("Main");
                BaseColourSwatch.SetColour(1f, 1f, 1f, 0.7f);
                BaseColourSwatch.SetScale(1f, 1f);
                BaseColourSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // Text
            UseBaseColTextButton = mwscout.GetFirstGroup().AddControl("UseBaseColText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Enable",
                409.39f, 126.67f, 98.76f, 19f);
            // The Enable caption and its toggle sit in a column to the right of the picker, from x
            // 409.39 to 508.15. The caption is at y 126.67 and the toggle at y 151.33, ending at y
            // 170.33, within the picker's height.
            if (null != UseBaseColTextButton)
            {
                UseBaseColTextButton.SetFont("Main");
                UseBaseColTextButton.SetColour(1f, 1f, 1f, 0.7f);
                UseBaseColTextButton.SetScale(1f, 1f);
                UseBaseColTextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                UseBaseColTextButton.SetTextKey("DeckGen_UseBaseColText");
            }
            else
            {
                buts_ok = false;
            }

            // Value Toggle button
            UseBaseColButton = mwscout.GetFirstGroup().AddControl("UseBaseCol", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset",
                409.39f, 151.33f, 98.76f, 19f);
            // The toggle is created with the caption "Unset", and nothing in this class changes
            // that caption afterwards.
            if (null != UseBaseColButton)
            {
                UseBaseColButton.SetFont("Main");
                UseBaseColButton.SetColour(1f, 1f, 1f, 0.7f);
                UseBaseColButton.SetScale(1f, 1f);
                UseBaseColButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                buts_ok = false;
            }

            // One log entry covers all failures; the caller sees only false.
            if (!buts_ok)
            {
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Blanket.
        /// </summary>
        public override void Initialize()
        {
            // Initialize delegates to the same helper the constructors use, so both paths clear
            // the same fields.
            InitializeInternals();
        }

        void InitializeInternals()
        {
            // Main things
            BaseCollection = null;
            // Only references are dropped; the window group and its controls are not removed from
            // the menu manager.
            BaseWindow = null;
            SysBaseButton = null;
            
            // Main windows Button
            BaseTextButton = null;
            BaseButton = null;
            
            BaseColTextButton = null;
            BaseColourSwatch = null;
            
            UseBaseColTextButton = null;
            UseBaseColButton = null;
        }

    }
}
