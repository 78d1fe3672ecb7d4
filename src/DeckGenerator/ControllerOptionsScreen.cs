/*
 * Builds a controller and cursor settings screen: one 640 by 480 window holding a centred
 * background control and eight rows of label and option pairs. Construction clears every control
 * reference through Initialize and, when a host is given, binds to it through SetController, which
 * caches the host's screen and that screen's Host value. Bind, or CreateControllers called
 * directly, creates a "Controllers" collection on a desktop, CreateMainWindow adds the window to
 * it, and AddButtons fills the window and stores each created control in a field. The data,
 * update, event and dispatch overrides do nothing, so this code builds and shows the controls but
 * does not respond to them.
 */
namespace DeckGenerator {
    using System;
    
    
    /// <summary>
    /// Every control field is null until AddButtons runs, and is reset to null by Initialize and at
    /// the start of each AddButtons call, so code reading these fields must check for null.
    /// </summary>
    public class ControllerOptionsScreen : Core.ScreenElement {
        
        /// <summary>
        /// Holds the Host value of the cached screen, despite its declared type; it stays null
        /// until a host whose screen is non-null has been set.
        /// </summary>
        public App.AppGame ActiveLayout;
        
        /// <summary>
        /// Set only at the end of a successful CreateControllers call; that method clears it first,
        /// so any early failure leaves it null.
        /// </summary>
        public Core.WindowGroup Controllers;
        
        /// <summary>
        /// Null when AddWindow fails inside CreateMainWindow, and before that method has run.
        /// </summary>
        public Core.Window MainWindow;
        
        /// <summary>
        /// Holds the control added under the name "Bg": a centred text control with an empty
        /// caption whose rectangle encloses every option row.
        /// </summary>
        public Core.Control BackButton;
        
        /// <summary>
        /// Each Label field is a right-aligned text control in the left column, and the matching
        /// Option field is the input in the right column of the same row.
        /// </summary>
        public Core.Control CursorShowLabel;
        
        public Core.Control CursorShowOption;
        
        public Core.Control CursorTypeLabel;

        public Core.Control CursorTypeOption;

        public Core.Control CursorSizeLabel;

        public Core.Control CursorSizeOption;

        public Core.Control CursorAlphaLabel;

        /// <summary>
        /// Typed as Slider because it is created with AddSlider rather than AddControl; the same
        /// holds for StickSensitivityOption and RepeatSpeedOption.
        /// </summary>
        public Slider CursorAlphaOption;

        public Core.Control CursorDirLabel;

        public Core.Control CursorDirOption;

        public Core.Control UseControllersLabel;

        public Core.Control UseControllersOption;

        public Core.Control SticksEnabledLabel;

        public Core.Control SticksEnabledOption;

        public Core.Control StickSensitivityLabel;

        public Slider StickSensitivityOption;

        public Core.Control RepeatSpeedLabel;

        public Slider RepeatSpeedOption;
        
        /// <summary>
        /// Initialize runs first so all references start null. SetController is called only for a
        /// non-null host because it asserts on null. ActiveLayout is then copied from Screen only
        /// when Screen is non-null, so with a null host it may remain null.
        /// </summary>
        public ControllerOptionsScreen(Core.MessageWindowManager d, Core.ScreenHost e) : 
                base(d, e) {
            this.ActiveLayout = null;
            this.Initialize();
            if ((e != null)) {
                this.SetController(e);
            }
            if ((this.Screen != null)) {
                this.ActiveLayout = this.Screen.Host;
            }
        }
        
        /// <summary>
        /// Follows the same sequence as the two-argument constructor, but no window manager is
        /// passed to the base constructor.
        /// </summary>
        public ControllerOptionsScreen(Core.ScreenHost d) : 
                base(d) {
            this.ActiveLayout = null;
            this.Initialize();
            if ((d != null)) {
                this.SetController(d);
            }
            if ((this.Screen != null)) {
                this.ActiveLayout = this.Screen.Host;
            }
        }

        /// <summary>
        /// Requires a non-null host whose GetScreen result is non-null; the assert checks both
        /// before use. The base controller is set first, then the screen and its Host are cached.
        /// ActiveLayout therefore reflects the most recent call.
        /// </summary>
        public void SetController(Core.ScreenHost d) {
            App.Log2.Assert((d != null && d.GetScreen() != null), "");
            base.SetController(d);
            this.Screen = d.GetScreen();
            this.ActiveLayout = this.Screen.Host;
        }
        
        /// <summary>
        /// Binds to the host and then asks it to enter the given screen id with this element,
        /// returning TryEnter's result. The binding from SetController remains in place even when
        /// TryEnter returns false.
        /// </summary>
        public bool AttachTo(Core.ScreenHost d, App.ScreenId e) {
            App.Log2.Assert((d != null), "");
            this.SetController(d);
            return d.TryEnter(e, this);
        }
        
        /// <summary>
        /// Ignores the supplied data.
        /// </summary>
        public override void ApplyData(object d) {
        }
        
        /// <summary>
        /// Performs no per-frame work.
        /// </summary>
        public override void Update() {
        }

        /// <summary>
        /// Takes no action for the given view.
        /// </summary>
        public override void HandleEvent(Core.ScreenView d) {
        }

        /// <summary>
        /// Returns false for every control and event, so no control event is reported as handled
        /// here.
        /// </summary>
        public override bool Dispatch(Core.Control d, Core.Control.ControlEvent e) {
            return false;
        }
        
        /// <summary>
        /// Passes the manager's own desktop as the target. The result is true whenever the
        /// collection is created, even if the main window or some controls failed, because
        /// CreateControllers fails only when the manager, the desktop or the collection is missing.
        /// </summary>
        public override bool Bind(Core.MessageWindowManager d) {
            if ((d == null)) {
                App.Log2.Error("No mwinp");
                return false;
            }
            if ((this.CreateControllers(d, d.GetDesktop()) == null)) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// The target collection manager is optional. When e is null, the window manager's desktop
        /// is used instead, and a missing desktop is logged and returns null.
        /// </summary>
        public Core.WindowGroup CreateControllers(Core.MessageWindowManager d, Core.CollectionManager e) {
            this.Controllers = null;
            if ((d == null)) {
                App.Log2.Error("No mwinp");
                return null;
            }
            Core.CollectionManager f;
            if ((e != null)) {
                f = e;
            }
            else {
                f = d.GetDesktop();
                if ((f == null)) {
                    App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }
            // The new group first takes the manager's layout. CreateMainWindow later replaces it
            // with Desktop.
            Core.WindowGroup g = f.AddCollection("Controllers");
            if ((g != null)) {
                bool h = false;
                g.SetLayout(d.GetLayout());
                // CreateMainWindow runs exactly once for any layout. With Desktop, h becomes true
                // in this block and the next block is skipped; any other layout reaches the second
                // block. Its result is not checked, so the group is stored and returned even if
                // window creation failed.
                if ((d.GetLayout() == App.AppGame.Layout.Desktop)) {
                    this.CreateMainWindow(g);
                    h = true;
                }
                if ((h == false)) {
                    this.CreateMainWindow(g);
                    h = true;
                }
            }
            else {
                App.Log2.Error("Could not create collection \'Controllers\'");
                return null;
            }
            this.Controllers = g;
            return g;
        }
        
        /// <summary>
        /// AddButtons runs exactly once for any layout, following the same two-block pattern, and
        /// its result is not used. The method returns true for every non-null window, and reports
        /// and returns false only for a null window.
        /// </summary>
        public bool ApplyLayout(App.AppGame.Layout d, Core.Window e) {
            if ((e == null)) {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }
            bool f = false;
            if ((d == App.AppGame.Layout.Desktop)) {
                this.AddButtons(e);
                f = true;
            }
            if ((f == false)) {
                this.AddButtons(e);
                f = true;
            }
            return f;
        }
        
        /// <summary>
        /// Configures a 640 by 480 window at the origin with no title bar, no dragging and no hide
        /// or extra buttons. The window is added to the group as "MainWin", and its controls are
        /// filled in before it is returned.
        /// </summary>
        public Core.Window CreateMainWindow(Core.WindowGroup d) {
            this.MainWindow = null;
            Core.Window.WindowOptions e = new Core.Window.WindowOptions();
            e.Placement = Core.Window.WindowPlacement.Default;
            e.X = 0F;
            e.Y = 0F;
            e.Width = 640F;
            e.Height = 480F;
            e.DragMode = Core.Window.DragMode.None;
            e.HasTitleBar = false;
            e.HasHideButton = false;
            e.HasExtraButton = false;
            e.BackgroundTexture = "MWIN_TEXBUT_NONE";
            e.HideTexture = null;
            e.ExtraTexture = null;
            e.BorderTexture = "MWIN_TEXBUT_NONE";
            e.Font = "MWIN_FONT_DEFAULT";
            e.Title = null;
            e.HideButtonText = null;
            e.HideButtonToken = null;
            e.ExtraButtonText = null;
            e.ExtraButtonToken = null;
            e.TitleKey = null;
            // Sets the group's layout to Desktop before the window is added, replacing the value
            // that CreateControllers copied from the manager.
            d.SetLayout(App.AppGame.Layout.Desktop);
            this.MainWindow = d.AddWindow("MainWin", e);
            if ((this.MainWindow == null)) {
                App.Log2.Error("Could not add window");
                return null;
            }
            this.MainWindow.SetColour(1F, 1F, 1F, 1F);
            this.MainWindow.SetScale(1F, 1F);
            this.MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange(0F, 0F);
            // A failure here is only logged. The window is still stored and returned, possibly
            // with some controls missing.
            if ((this.AddButtons(this.MainWindow) == false)) {
                App.Log2.Error("Could not add buttons to window");
            }
            // Passes this screen element to the window as its popup menu.
            this.MainWindow.SetPopupMenu(this);
            return this.MainWindow;
        }
        
        /// <summary>
        /// Clears every control field before checking the window, so after a null window or a
        /// failed add the field holds null rather than a control from an earlier call. Controllers
        /// and MainWindow are left untouched.
        /// </summary>
        public bool AddButtons(Core.Window d) {
            this.BackButton = null;
            this.CursorShowLabel = null;
            this.CursorShowOption = null;
            this.CursorTypeLabel = null;
            this.CursorTypeOption = null;
            this.CursorSizeLabel = null;
            this.CursorSizeOption = null;
            this.CursorAlphaLabel = null;
            this.CursorAlphaOption = null;
            this.CursorDirLabel = null;
            this.CursorDirOption = null;
            this.UseControllersLabel = null;
            this.UseControllersOption = null;
            this.SticksEnabledLabel = null;
            this.SticksEnabledOption = null;
            this.StickSensitivityLabel = null;
            this.StickSensitivityOption = null;
            this.RepeatSpeedLabel = null;
            this.RepeatSpeedOption = null;
            if ((d == null)) {
                App.Log2.Error("No window");
                return false;
            }
            // Each failed add clears this flag, but the method keeps adding the remaining
            // controls. Failures produce one error log at the end instead of stopping at the first
            // missing control.
            bool e = true;
            // The rectangle is centred in the 640 by 480 window: (640 − 455) / 2 = 92.5 and (480 −
            // 300) / 2 = 90. It spans x 92.5 to 547.5 and y 90 to 390, which encloses the rows at
            // x 100 to 535 and y 100 to 382.
            this.BackButton = d.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 92.5F, 90F, 455F, 300F);
            if ((this.BackButton != null)) {
                this.BackButton.SetFont("Main");
                this.BackButton.SetColour(1F, 1F, 1F, 0.7F);
                this.BackButton.SetScale(1F, 1F);
                this.BackButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            // Row geometry: labels start at x 100 with width 220 and end at 320, and options start
            // at 325 with width 210 and end at 535, leaving a 5 unit gap. Rows are 22 high and
            // step by 30, giving y 100, 130, 160, 190 and 220 for the cursor rows.
            this.CursorShowLabel = d.GetFirstGroup().AddControl("CursorShowText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Show Cursor", 100F, 100F, 220F, 22F);
            if ((this.CursorShowLabel != null)) {
                this.CursorShowLabel.SetFont("Main");
                this.CursorShowLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorShowLabel.SetScale(1F, 1F);
                this.CursorShowLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                // Labels receive a text key in addition to the literal caption passed to
                // AddControl. Option controls get no key.
                this.CursorShowLabel.SetTextKey("Controllers_CursorShow");
            }
            else {
                e = false;
            }
            this.CursorShowOption = d.GetFirstGroup().AddControl("CursorShow", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 325F, 100F, 210F, 22F);
            if ((this.CursorShowOption != null)) {
                this.CursorShowOption.SetFont("Main");
                this.CursorShowOption.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorShowOption.SetScale(1F, 1F);
                this.CursorShowOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.CursorTypeLabel = d.GetFirstGroup().AddControl("CursorTypeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cursor Type", 100F, 130F, 220F, 22F);
            if ((this.CursorTypeLabel != null)) {
                this.CursorTypeLabel.SetFont("Main");
                this.CursorTypeLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorTypeLabel.SetScale(1F, 1F);
                this.CursorTypeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.CursorTypeLabel.SetTextKey("Startup_CursorType");
            }
            else {
                e = false;
            }
            // Uses the Dropdown kind; the other option rows use Input2 controls or sliders.
            this.CursorTypeOption = d.GetFirstGroup().AddControl("CursorType", Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 325F, 130F, 210F, 22F);
            if ((this.CursorTypeOption != null)) {
                this.CursorTypeOption.SetFont("Main");
                this.CursorTypeOption.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorTypeOption.SetScale(1F, 1F);
                this.CursorTypeOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.CursorSizeLabel = d.GetFirstGroup().AddControl("CursorSizeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cursor Size", 100F, 160F, 220F, 22F);
            if ((this.CursorSizeLabel != null)) {
                this.CursorSizeLabel.SetFont("Main");
                this.CursorSizeLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorSizeLabel.SetScale(1F, 1F);
                this.CursorSizeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.CursorSizeLabel.SetTextKey("Controllers_CursorSize");
            }
            else {
                e = false;
            }
            this.CursorSizeOption = d.GetFirstGroup().AddControl("CursorSize", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Row 1", 325F, 160F, 210F, 22F);
            if ((this.CursorSizeOption != null)) {
                this.CursorSizeOption.SetFont("Main");
                this.CursorSizeOption.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorSizeOption.SetScale(1F, 1F);
                this.CursorSizeOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.CursorAlphaLabel = d.GetFirstGroup().AddControl("CursorAlphaText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cursor Transparency", 100F, 190F, 220F, 22F);
            if ((this.CursorAlphaLabel != null)) {
                this.CursorAlphaLabel.SetFont("Main");
                this.CursorAlphaLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorAlphaLabel.SetScale(1F, 1F);
                this.CursorAlphaLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.CursorAlphaLabel.SetTextKey("Controllers_CursorAlpha");
            }
            else {
                e = false;
            }
            // AddSlider takes no ControlKind argument and returns a Slider, so the texture,
            // caption and rectangle follow the name directly.
            this.CursorAlphaOption = d.GetFirstGroup().AddSlider("CursorAlpha", "MWIN_TEXBUT_DEFAULT", "", 325F, 190F, 210F, 22F);
            if ((this.CursorAlphaOption != null)) {
                this.CursorAlphaOption.SetFont("Main");
                this.CursorAlphaOption.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorAlphaOption.SetScale(1F, 1F);
                this.CursorAlphaOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.CursorDirLabel = d.GetFirstGroup().AddControl("CursorDirText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cursor Direction", 100F, 220F, 220F, 22F);
            if ((this.CursorDirLabel != null)) {
                this.CursorDirLabel.SetFont("Main");
                this.CursorDirLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorDirLabel.SetScale(1F, 1F);
                this.CursorDirLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.CursorDirLabel.SetTextKey("Controllers_CursorDir");
            }
            else {
                e = false;
            }
            this.CursorDirOption = d.GetFirstGroup().AddControl("CursorDir", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 325F, 220F, 210F, 22F);
            if ((this.CursorDirOption != null)) {
                this.CursorDirOption.SetFont("Main");
                this.CursorDirOption.SetColour(1F, 1F, 1F, 0.7F);
                this.CursorDirOption.SetScale(1F, 1F);
                this.CursorDirOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            // The y position jumps from 220 to 270, a step of 50 instead of 30, which leaves a
            // wider gap between the cursor rows and the game pad rows. The remaining rows continue
            // at 300, 330 and 360, and the last one ends at 382.
            this.UseControllersLabel = d.GetFirstGroup().AddControl("UseControllersText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Enable Game Pad", 100F, 270F, 220F, 22F);
            if ((this.UseControllersLabel != null)) {
                this.UseControllersLabel.SetFont("Main");
                this.UseControllersLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.UseControllersLabel.SetScale(1F, 1F);
                this.UseControllersLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.UseControllersLabel.SetTextKey("Controllers_UseControllers");
            }
            else {
                e = false;
            }
            this.UseControllersOption = d.GetFirstGroup().AddControl("UseControllers", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 325F, 270F, 210F, 22F);
            if ((this.UseControllersOption != null)) {
                this.UseControllersOption.SetFont("Main");
                this.UseControllersOption.SetColour(1F, 1F, 1F, 0.7F);
                this.UseControllersOption.SetScale(1F, 1F);
                this.UseControllersOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.SticksEnabledLabel = d.GetFirstGroup().AddControl("SticksEnabledText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Move Cursor with Left Stick", 100F, 300F, 220F, 22F);
            if ((this.SticksEnabledLabel != null)) {
                this.SticksEnabledLabel.SetFont("Main");
                this.SticksEnabledLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.SticksEnabledLabel.SetScale(1F, 1F);
                this.SticksEnabledLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.SticksEnabledLabel.SetTextKey("Controllers_SticksEnabled");
            }
            else {
                e = false;
            }
            this.SticksEnabledOption = d.GetFirstGroup().AddControl("SticksEnabled", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 325F, 300F, 210F, 22F);
            if ((this.SticksEnabledOption != null)) {
                this.SticksEnabledOption.SetFont("Main");
                this.SticksEnabledOption.SetColour(1F, 1F, 1F, 0.7F);
                this.SticksEnabledOption.SetScale(1F, 1F);
                this.SticksEnabledOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.StickSensitivityLabel = d.GetFirstGroup().AddControl("StickSensitivityText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Stick Movement Sensitivity", 100F, 330F, 220F, 22F);
            if ((this.StickSensitivityLabel != null)) {
                this.StickSensitivityLabel.SetFont("Main");
                this.StickSensitivityLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.StickSensitivityLabel.SetScale(1F, 1F);
                this.StickSensitivityLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.StickSensitivityLabel.SetTextKey("Controllers_StickSensitivity");
            }
            else {
                e = false;
            }
            this.StickSensitivityOption = d.GetFirstGroup().AddSlider("StickSensitivity", "MWIN_TEXBUT_DEFAULT", "", 325F, 330F, 210F, 22F);
            if ((this.StickSensitivityOption != null)) {
                this.StickSensitivityOption.SetFont("Main");
                this.StickSensitivityOption.SetColour(1F, 1F, 1F, 0.7F);
                this.StickSensitivityOption.SetScale(1F, 1F);
                this.StickSensitivityOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            this.RepeatSpeedLabel = d.GetFirstGroup().AddControl("RepeatSpeedText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Button Repeat Speed", 100F, 360F, 220F, 22F);
            if ((this.RepeatSpeedLabel != null)) {
                this.RepeatSpeedLabel.SetFont("Main");
                this.RepeatSpeedLabel.SetColour(1F, 1F, 1F, 0.7F);
                this.RepeatSpeedLabel.SetScale(1F, 1F);
                this.RepeatSpeedLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.RepeatSpeedLabel.SetTextKey("Controllers_RepeatSpeed");
            }
            else {
                e = false;
            }
            this.RepeatSpeedOption = d.GetFirstGroup().AddSlider("RepeatSpeed", "MWIN_TEXBUT_DEFAULT", "", 325F, 360F, 210F, 22F);
            if ((this.RepeatSpeedOption != null)) {
                this.RepeatSpeedOption.SetFont("Main");
                this.RepeatSpeedOption.SetColour(1F, 1F, 1F, 0.7F);
                this.RepeatSpeedOption.SetScale(1F, 1F);
                this.RepeatSpeedOption.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else {
                e = false;
            }
            // Returns false if any of the nineteen controls could not be added, after all of them
            // have been attempted.
            if ((e == false)) {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Clears every reference, including Controllers and MainWindow, which AddButtons does not
        /// reset. Both constructors call this before SetController, so nothing from the base
        /// construction survives in these fields.
        /// </summary>
        public override void Initialize() {
            this.Controllers = null;
            this.MainWindow = null;
            this.BackButton = null;
            this.CursorShowLabel = null;
            this.CursorShowOption = null;
            this.CursorTypeLabel = null;
            this.CursorTypeOption = null;
            this.CursorSizeLabel = null;
            this.CursorSizeOption = null;
            this.CursorAlphaLabel = null;
            this.CursorAlphaOption = null;
            this.CursorDirLabel = null;
            this.CursorDirOption = null;
            this.UseControllersLabel = null;
            this.UseControllersOption = null;
            this.SticksEnabledLabel = null;
            this.SticksEnabledOption = null;
            this.StickSensitivityLabel = null;
            this.StickSensitivityOption = null;
            this.RepeatSpeedLabel = null;
            this.RepeatSpeedOption = null;
        }
    }
}
