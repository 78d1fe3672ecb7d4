/*
 * Builds a restart popup as a window group on a desktop. The popup holds a frame, a title, body
 * text, an OK button, three action buttons and a "show again" checkbox, placed in one of five
 * hard-coded arrangements. Bind passes the manager's desktop to CreatePopupCollection, which adds
 * a "Popup" collection and picks a Create...Window method from the manager's layout. That method
 * adds a 640x480 window named "MainWin" and calls the matching Add...Controls method to fill it.
 * Each build overwrites the shared public fields, so they hold the latest window and controls, and
 * a null field marks a step that failed. ArrangeForLayout adds controls to an existing window, and
 * the event hooks here are empty.
 */
namespace App.Friends
{
    /// <summary>
    /// Class for creating message boxes (game popups), based on chosen layout
    /// </summary>
    public class RestartPopupScreen : Core.ScreenElement
    {
        /// <summary>
        /// Copied from Screen.Host whenever a controller is set. This class only assigns it and
        /// never reads it.
        /// </summary>
        public App.AppGame CurrentLayout = null;

        /// <summary>
        /// Collection made by the latest CreatePopupCollection call. That call resets it to null at
        /// its start, so it stays null when the call fails.
        /// </summary>
        public Core.WindowGroup Popup = null;
        /// <summary>
        /// Window made by the latest Create...Window call. It is null if adding the window failed.
        /// </summary>
        public Core.Window MainWindow = null;
        /// <summary>
        /// These eight control fields are cleared and refilled by every Add...Controls call. Each
        /// one stays null if its own AddControl call returned null.
        /// </summary>
        public Core.Control Frame = null;
        public Core.Control TitleText = null;
        public Core.Control BodyText = null;
        public Core.Control OkButton = null;
        public Core.Control RestartCurrentButton = null;
        public Core.Control RestartPreviousButton = null;
        public Core.Control CancelButton = null;
        public Core.Control ShowAgainButton = null;

        /// <summary>
        /// Clears the fields, then binds the controller if one is given. With a null controller,
        /// CurrentLayout comes from whatever Screen the base constructor left, or stays null.
        /// </summary>
        public RestartPopupScreen(Core.MessageWindowManager manager, Core.ScreenHost controller) : base(manager, controller)
        {
            CurrentLayout = null;

            // Initialize runs first, so every field is null before SetController fills Screen and
            // CurrentLayout.
            Initialize();
            if (controller != null)
            {
                SetController(controller);
            }
            // After SetController this reads the same Screen again. It only makes a difference on
            // the null-controller path.
            if (Screen != null)
            {
                CurrentLayout = (Screen.Host);
            }
        }

        /// <summary>
        /// Same sequence as the other constructor, but no window manager is passed to the base.
        /// </summary>
        public RestartPopupScreen(Core.ScreenHost controller)
            : base(controller)
        {
            CurrentLayout = null;

            Initialize();
            if (controller != null)
            {
                SetController(controller);
            }
            if (Screen != null)
            {
                CurrentLayout = (Screen.Host);
            }
        }

        /// <summary>
        /// Requires a controller whose GetScreen() is non-null, as the assert states. The base
        /// binding runs first, then Screen and CurrentLayout are updated from that controller.
        /// </summary>
        public void SetController(Core.ScreenHost controller)
        {
            App.Log2.Assert(controller != null && controller.GetScreen() != null, "");
            base.SetController(controller);
            // Screen is read after base.SetController, so CurrentLayout comes from the controller
            // just bound.
            Screen = controller.GetScreen();
            CurrentLayout = (Screen.Host);
        }

        /// <summary>
        /// Binds the controller, then asks it to enter the given screen with this object, and
        /// returns the controller's answer unchanged. No windows are built here; Bind does that.
        /// </summary>
        public bool BindAndOpen(Core.ScreenHost controller, App.ScreenId screenId)
        {
            // Only the controller is asserted here; SetController then also asserts its screen.
            App.Log2.Assert(controller != null, "");

            SetController(controller);
            return controller.TryEnter(screenId, this);
        }

        /// <summary>
        /// Ignores its argument.
        /// </summary>
        public override void ApplyData(object data) { }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Update() {}

        /// <summary>
        /// Ignores the view.
        /// </summary>
        public override void HandleEvent(Core.ScreenView view) {}

        /// <summary>
        /// Returns false for every control and event, so none of the popup's buttons is handled
        /// through this hook.
        /// </summary>
        public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent) { return false; }

        /// <summary>
        /// Returns true as soon as CreatePopupCollection returns a collection. A window or control
        /// that failed inside that call is only logged and does not change this result.
        /// </summary>
        public override bool Bind(Core.MessageWindowManager manager)
        {
            if (manager == null)
            {
                App.Log2.Error("No mwinp");
                return false;
            }

            // The manager's desktop is passed on. If it is null, CreatePopupCollection asks the
            // manager again, logs "Could not get default desktop" and returns null, so Bind
            // returns false.
            if (CreatePopupCollection(manager, manager.GetDesktop()) == null)
            {
                return false;
            }

            return true;
        }

        /**
         *  Creates the popup window collection for the manager's layout.
         *
         *  Parameters:	manager     Window manager
         *              desktop     Desktop to use. If null, use current desktop
         */
        public Core.WindowGroup CreatePopupCollection(Core.MessageWindowManager manager, Core.CollectionManager desktop)
        {
            // Cleared first, so every early return below leaves Popup null.
            Popup = null;
            if (manager == null)
            {
                App.Log2.Error("No mwinp");
                return null;
            }

            // Example: with desktop null and manager.GetDesktop() returning a desktop D, the
            // collection is added to D. With both null, the method logs and returns null.
            Core.CollectionManager desk;
            if (desktop != null)
            {
                desk = desktop;
            }
            else
            {
                desk = manager.GetDesktop();
                if (desk == null)
                {
                    App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // Create collection for multiple windows
            Core.WindowGroup coll = desk.AddCollection("Popup");
            // AddCollection can return null; that path logs and returns null.
            if (coll != null)
            {
                bool created = false;

                // The collection first takes the manager's layout. Each Create...Window then sets
                // it again to its own layout, which only changes the value when the fallback picks
                // Desktop.
                coll.SetLayout(manager.GetLayout());

                // For each of the five named layouts exactly one Create...Window runs. Its return
                // value is ignored, so the collection is still returned when its window could not
                // be added and MainWindow is null.
                if (manager.GetLayout() == App.AppGame.Layout.Desktop) { CreateDesktopWindow(coll); created = true; }
                if (manager.GetLayout() == App.AppGame.Layout.PhonePortrait) { CreatePhonePortraitWindow(coll); created = true; }
                if (manager.GetLayout() == App.AppGame.Layout.PhoneLandscape) { CreatePhoneLandscapeWindow(coll); created = true; }
                if (manager.GetLayout() == App.AppGame.Layout.TabletPortrait) { CreateTabletPortraitWindow(coll); created = true; }
                if (manager.GetLayout() == App.AppGame.Layout.TabletLandscape) { CreateTabletLandscapeWindow(coll); created = true; }

                if (!created && manager.GetLayout() == App.AppGame.Layout.TabletPortrait)
                { CreatePhonePortraitWindow(coll); created = true; }
                if (!created && manager.GetLayout() == App.AppGame.Layout.TabletLandscape)
                { CreatePhoneLandscapeWindow(coll); created = true; }
                
                // Any layout value other than the five named ones reaches this branch and gets the
                // desktop window. Example: an unknown value L is first set on the collection, then
                // CreateDesktopWindow resets the collection layout to Desktop.
                if (!created)
                { CreateDesktopWindow(coll); created = true; }

            }
            else
            {
                App.Log2.Error("Could not create collection 'Popup'");
                return null;
            }

            // Popup is set only on this success path.
            Popup = coll;
            return (coll);
        }

        /// <summary>
        /// Rebuilds the control fields on an existing window for the given layout. It does not
        /// touch the window's options or any collection layout. It returns false only for a null
        /// window and true otherwise, even if Add...Controls reported failure, so callers must
        /// check the control fields for null.
        /// </summary>
        public bool ArrangeForLayout(App.AppGame.Layout layout, Core.Window window)
        {
            if (window == null)
            {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }

            bool created = false;

            // One branch per named layout; the matching Add...Controls clears and refills all
            // eight control fields.
            if (layout == App.AppGame.Layout.Desktop)      { AddDesktopControls(window); created = true; }
            if (layout == App.AppGame.Layout.PhonePortrait)    { AddPhonePortraitControls(window); created = true; }
            if (layout == App.AppGame.Layout.PhoneLandscape)   { AddPhoneLandscapeControls(window); created = true; }
            if (layout == App.AppGame.Layout.TabletPortrait)       { AddTabletPortraitControls(window); created = true; }
            if (layout == App.AppGame.Layout.TabletLandscape)      { AddTabletLandscapeControls(window); created = true; }

            // Not created? -> choose something far away
            if (!created && layout == App.AppGame.Layout.TabletPortrait)
                { AddPhonePortraitControls(window); created = true; }
            if (!created && layout == App.AppGame.Layout.TabletLandscape)
                { AddPhoneLandscapeControls(window); created = true; }

            // Layout values outside the five named ones fall back to the desktop controls.
            if (!created)
                { AddDesktopControls(window); created = true; }

            return created;
        }

        /// <summary>
        /// Builds the desktop window with the same options every Create...Window uses. Desktop is
        /// set on the collection before the window is added.
        /// </summary>
        public Core.Window CreateDesktopWindow(Core.WindowGroup collection)
        {
            MainWindow = null;

            // All options are filled explicitly: the window sits at 0,0, is 640 by 480, uses
            // DragMode.None, and has no title bar, hide button or extra button.
            Core.Window.WindowOptions creInf = new Core.Window.WindowOptions();
            creInf.Placement = Core.Window.WindowPlacement.Default;
            creInf.X = 0.0F;
            creInf.Y = 0.0F;
            creInf.Width = 640.0F;
            creInf.Height = 480.0F;
            creInf.DragMode = Core.Window.DragMode.None;
            creInf.HasHideButton = false;
            creInf.HasExtraButton = false;
            creInf.HasTitleBar = false;

            creInf.BorderTexture = "MWIN_TEXBUT_NONE";
            creInf.BackgroundTexture = "MWIN_TEXBUT_NONE";
            creInf.Font = "MWIN_FONT_DEFAULT";
            creInf.HideTexture = null;
            creInf.ExtraTexture = null;
            creInf.Title = null;
            creInf.HideButtonText = null;
            creInf.ExtraButtonText = null;
            creInf.TitleKey = null;
            creInf.HideButtonToken = null;
            creInf.ExtraButtonToken = null;

            // Set before AddWindow, so the collection already carries Desktop when the window is
            // added.
            collection.SetLayout(App.AppGame.Layout.Desktop);

            // A null result logs and returns null, leaving MainWindow null.
            MainWindow = collection.AddWindow("MainWin", creInf);
            if (MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // A failure to add controls is only logged. The window is still linked and returned,
            // and the failed controls stay null in their fields.
            if (!AddDesktopControls(MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            // Links the window back to this object as its popup menu once the controls exist.
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Desktop arrangement in window coordinates (x, y, width, height). The fields are cleared
        /// first, so a null window or a failed control leaves no reference from an earlier build.
        /// </summary>
        public bool AddDesktopControls(Core.Window window)
        {
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;

            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            // ok starts true and turns false on any failed control. The remaining controls are
            // still created, so one failure does not stop the others.
            bool ok = true;

            // Main window
            Frame = window.GetFirstGroup().AddControl("Frame1", Core.Control.ControlKind.Text2, "Back1", "", 149.0F, 125.0F, 343.0F, 246.0F);
            // Frame spans x 149 to 492 and y 125 to 371. Its centre, 149 + 343/2 = 320.5, sits
            // near the middle of the 640-wide window.
            if (Frame != null)
            {
                Frame.SetFont("Main");
                // Every control except the title uses alpha 0.7. The title uses 0.75 with a 1.3 by
                // 1.42 scale.
                Frame.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                Frame.SetScale(1.0F, 1.0F);
                Frame.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Title spans x 160 to 480, centred at 320 like the frame, and starts with the text
            // "Unset".
            TitleText = window.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 160.0F, 133.0F, 320.0F, 15.0F);
            if (TitleText != null)
            {
                TitleText.SetFont("Main");
                TitleText.SetColour(1.0F, 1.0F, 1.0F, 0.75F);
                TitleText.SetScale(1.3F, 1.42F);
                TitleText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Body text is a Button-kind control on "Back4" spanning y 160 to 300. Its second text
            // starts as "Unset".
            BodyText = window.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Button, "Back4", "", 160.0F, 160.0F, 323.0F, 140.0F);
            if (BodyText != null)
            {
                BodyText.SetFont("Main");
                BodyText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                BodyText.SetScale(1.0F, 1.0F);
                BodyText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                BodyText.SetTextSecond("Unset");
            }
            else
                ok = false;

            // OK spans x 270 to 371 (centre 320.5) and y 339 to 362. Desktop is the only
            // arrangement that calls SetDefault on OK, and the only one that leaves OK and the
            // three action buttons without SetAutoFit.
            OkButton = window.GetFirstGroup().AddControl("Ok", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 270.0F, 339.0F, 101.0F, 23.0F);
            if (OkButton != null)
            {
                OkButton.SetDefault();
                OkButton.SetFont("Main");
                OkButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                OkButton.SetScale(1.0F, 1.0F);
                OkButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                OkButton.SetTextKey("Common_ButtonOk");
            }
            else
                ok = false;

            // Buttons

            //	The "Restart the current game" button
            RestartCurrentButton = window.GetFirstGroup().AddControl("RestartCurrent", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Current Game", 170.0F, 375.0F, 90.0F, 23.0F);
            // The three action buttons share y 375 and width 90: 170 to 260, 275 to 365 and 380 to
            // 470, with 15 between each. The row starts 4 below the frame's lower edge at 371.
            if (RestartCurrentButton != null)
            {
                RestartCurrentButton.SetFont("Main");
                RestartCurrentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartCurrentButton.SetScale(1.0F, 1.0F);
                RestartCurrentButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                // Each action button gets a literal label in AddControl and also a text key here.
                RestartCurrentButton.SetTextKey("Popup_RestartCurrent");
            }
            else
                ok = false;

            // "Restart the previous game" button
            RestartPreviousButton = window.GetFirstGroup().AddControl("RestartPrevious", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous Game", 275.0F, 375.0F, 90.0F, 23.0F);
            if (RestartPreviousButton != null)
            {
                RestartPreviousButton.SetFont("Main");
                RestartPreviousButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartPreviousButton.SetScale(1.0F, 1.0F);
                RestartPreviousButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartPreviousButton.SetTextKey("Popup_RestartPrevious");
            }
            else
                ok = false;

            // "Cancel" button
            CancelButton = window.GetFirstGroup().AddControl("Cancel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 380.0F, 375.0F, 90.0F, 23.0F);
            if (CancelButton != null)
            {
                CancelButton.SetFont("Main");
                CancelButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                CancelButton.SetScale(1.0F, 1.0F);
                CancelButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                CancelButton.SetTextKey("Popup_Cancel");
            }
            else
                ok = false;


            // "Show the messages again" checkbox
            ShowAgainButton = window.GetFirstGroup().AddControl("ShowAgain", Core.Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Show this message again", 213.57F, 308.0F, 212.85F, 20.0F);
            // The checkbox spans x 213.57 to 426.42, so its centre is 213.57 + 106.425, about 320,
            // matching the frame. It is the only desktop control that auto-fits.
            if (ShowAgainButton != null)
            {
                ShowAgainButton.SetAutoFit(true);
                ShowAgainButton.SetFont("Main");
                ShowAgainButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ShowAgainButton.SetScale(1.0F, 1.0F);
                ShowAgainButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                ShowAgainButton.SetTextKey("Popup_ShowAgain");
            }
            else
                ok = false;

            // One missing control makes the whole call return false, but every control that was
            // created stays in its field.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Phone-portrait window. It matches CreateDesktopWindow except for the PhonePortrait
        /// collection layout and the controls method it calls.
        /// </summary>
        public Core.Window CreatePhonePortraitWindow(Core.WindowGroup collection)
        {
            MainWindow = null;

            Core.Window.WindowOptions creInf = new Core.Window.WindowOptions();
            creInf.Placement = Core.Window.WindowPlacement.Default;
            creInf.X = 0.0F;
            creInf.Y = 0.0F;
            creInf.Width = 640.0F;
            creInf.Height = 480.0F;
            creInf.DragMode = Core.Window.DragMode.None;
            creInf.HasHideButton = false;
            creInf.HasExtraButton = false;
            creInf.HasTitleBar = false;

            creInf.BorderTexture = "MWIN_TEXBUT_NONE";
            creInf.BackgroundTexture = "MWIN_TEXBUT_NONE";
            creInf.Font = "MWIN_FONT_DEFAULT";
            creInf.HideTexture = null;
            creInf.ExtraTexture = null;
            creInf.Title = null;
            creInf.HideButtonText = null;
            creInf.ExtraButtonText = null;
            creInf.TitleKey = null;
            creInf.HideButtonToken = null;
            creInf.ExtraButtonToken = null;

            collection.SetLayout(App.AppGame.Layout.PhonePortrait);

            MainWindow = collection.AddWindow("MainWin", creInf);
            if (MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // As on desktop, a control failure is only logged and the window is still returned.
            if (!AddPhonePortraitControls(MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Phone-portrait arrangement with 45-high buttons. Every button and the checkbox here
        /// auto-fit.
        /// </summary>
        public bool AddPhonePortraitControls(Core.Window window)
        {
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;

            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            bool ok = true;

            // Main window
            Frame = window.GetFirstGroup().AddControl("Frame1", Core.Control.ControlKind.Text2, "Back1", "", 5.0F, 50.0F, 630.0F, 380.0F);
            // Frame nearly fills the window: x 5 to 635, y 50 to 430.
            if (Frame != null)
            {
                Frame.SetFont("Main");
                Frame.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                Frame.SetScale(1.0F, 1.0F);
                Frame.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Title spans x 15 to 625 and y 60 to 85.
            TitleText = window.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 15.0F, 60.0F, 610.0F, 25.0F);
            if (TitleText != null)
            {
                TitleText.SetFont("Main");
                TitleText.SetColour(1.0F, 1.0F, 1.0F, 0.75F);
                TitleText.SetScale(1.3F, 1.42F);
                TitleText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Body text spans x 15 to 625 and y 95 to 315.
            BodyText = window.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Button, "Back4", "", 15.0F, 95.0F, 610.0F, 220.0F);
            if (BodyText != null)
            {
                BodyText.SetFont("Main");
                BodyText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                BodyText.SetScale(1.0F, 1.0F);
                BodyText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                BodyText.SetTextSecond("Unset");
            }
            else
                ok = false;

            // OK spans x 260 to 420 and y 375 to 420.
            OkButton = window.GetFirstGroup().AddControl("Ok", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 260.0F, 375.0F, 160.0F, 45.0F);
            if (OkButton != null)
            {
                OkButton.SetAutoFit(true);
                OkButton.SetFont("Main");
                OkButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                OkButton.SetScale(1.0F, 1.0F);
                OkButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                OkButton.SetTextKey("Common_ButtonOk");
            }
            else
                ok = false;

            // Buttons

            //	The "Restart the current game" button
            RestartCurrentButton = window.GetFirstGroup().AddControl("RestartCurrent", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Current Game", 10.0F, 430.0F, 235.0F, 45.0F);
            // Action row at y 430 to 475: 10 to 245, 255 to 490 and 500 to 625, with 10 between
            // buttons. Cancel is narrower at 125.
            if (RestartCurrentButton != null)
            {
                RestartCurrentButton.SetAutoFit(true);
                RestartCurrentButton.SetFont("Main");
                RestartCurrentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartCurrentButton.SetScale(1.0F, 1.0F);
                RestartCurrentButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartCurrentButton.SetTextKey("Popup_RestartCurrent");
            }
            else
                ok = false;

            // "Restart the previous game" button
            RestartPreviousButton = window.GetFirstGroup().AddControl("RestartPrevious", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous Game", 255.0F, 430.0F, 235.0F, 45.0F);
            if (RestartPreviousButton != null)
            {
                RestartPreviousButton.SetAutoFit(true);
                RestartPreviousButton.SetFont("Main");
                RestartPreviousButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartPreviousButton.SetScale(1.0F, 1.0F);
                RestartPreviousButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartPreviousButton.SetTextKey("Popup_RestartPrevious");
            }
            else
                ok = false;

            // "Cancel" button
            CancelButton = window.GetFirstGroup().AddControl("Cancel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 500.0F, 430.0F, 125.0F, 45.0F);
            if (CancelButton != null)
            {
                CancelButton.SetAutoFit(true);
                CancelButton.SetFont("Main");
                CancelButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                CancelButton.SetScale(1.0F, 1.0F);
                CancelButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                CancelButton.SetTextKey("Popup_Cancel");
            }
            else
                ok = false;

            // "Show the messages again" checkbox
            ShowAgainButton = window.GetFirstGroup().AddControl("ShowAgain", Core.Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Show this message again", 95.0F, 325.0F, 450.0F, 45.0F);
            // Checkbox spans x 95 to 545 (centre 320) and y 325 to 370.
            if (ShowAgainButton != null)
            {
                ShowAgainButton.SetAutoFit(true);
                ShowAgainButton.SetFont("Main");
                ShowAgainButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ShowAgainButton.SetScale(1.0F, 1.0F);
                ShowAgainButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                ShowAgainButton.SetTextKey("Popup_ShowAgain");
            }
            else
                ok = false;

            // Same result rule as AddDesktopControls: false when any control is missing, with the
            // others kept.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Phone-landscape window with the same options; only the collection layout and the
        /// controls method differ.
        /// </summary>
        public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup collection)
        {
            MainWindow = null;

            Core.Window.WindowOptions creInf = new Core.Window.WindowOptions();
            creInf.Placement = Core.Window.WindowPlacement.Default;
            creInf.X = 0.0F;
            creInf.Y = 0.0F;
            creInf.Width = 640.0F;
            creInf.Height = 480.0F;
            creInf.DragMode = Core.Window.DragMode.None;
            creInf.HasHideButton = false;
            creInf.HasExtraButton = false;
            creInf.HasTitleBar = false;

            creInf.BorderTexture = "MWIN_TEXBUT_NONE";
            creInf.BackgroundTexture = "MWIN_TEXBUT_NONE";
            creInf.Font = "MWIN_FONT_DEFAULT";
            creInf.HideTexture = null;
            creInf.ExtraTexture = null;
            creInf.Title = null;
            creInf.HideButtonText = null;
            creInf.ExtraButtonText = null;
            creInf.TitleKey = null;
            creInf.HideButtonToken = null;
            creInf.ExtraButtonToken = null;

            collection.SetLayout(App.AppGame.Layout.PhoneLandscape);

            MainWindow = collection.AddWindow("MainWin", creInf);
            if (MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            if (!AddPhoneLandscapeControls(MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Phone-landscape arrangement: a tall frame and three equal 170-wide action buttons.
        /// </summary>
        public bool AddPhoneLandscapeControls(Core.Window window)
        {
            // Clear all pointers
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;

            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            bool ok = true;
            // Main window
            Frame = window.GetFirstGroup().AddControl("Frame1", Core.Control.ControlKind.Text2, "Back1", "", 45.0F, 20.0F, 550.0F, 440.0F);
            // Frame spans x 45 to 595 and y 20 to 460.
            if (Frame != null)
            {
                Frame.SetFont("Main");
                Frame.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                Frame.SetScale(1.0F, 1.0F);
                Frame.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Title spans x 50 to 590 and y 30 to 65.
            TitleText = window.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 50.0F, 30.0F, 540.0F, 35.0F);
            if (TitleText != null)
            {
                TitleText.SetFont("Main");
                TitleText.SetColour(1.0F, 1.0F, 1.0F, 0.75F);
                TitleText.SetScale(1.3F, 1.42F);
                TitleText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Body text spans x 55 to 585 and y 75 to 320.
            BodyText = window.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Button, "Back4", "", 55.0F, 75.0F, 530.0F, 245.0F);
            if (BodyText != null)
            {
                BodyText.SetFont("Main");
                BodyText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                BodyText.SetScale(1.0F, 1.0F);
                BodyText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                BodyText.SetTextSecond("Unset");
            }
            else
                ok = false;

            // OK spans x 265 to 375 (centre 320) and y 400 to 450.
            OkButton = window.GetFirstGroup().AddControl("Ok", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 265.0F, 400.0F, 110.0F, 50.0F);
            if (OkButton != null)
            {
                OkButton.SetAutoFit(true);
                OkButton.SetFont("Main");
                OkButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                OkButton.SetScale(1.0F, 1.0F);
                OkButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                OkButton.SetTextKey("Common_ButtonOk");
            }
            else
                ok = false;

            // Buttons

            //	The "Restart the current game" button
            RestartCurrentButton = window.GetFirstGroup().AddControl("RestartCurrent", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Current Game", 55.0F, 225.0F, 170.0F, 50.0F);
            // Action row at y 225 to 275: 55 to 225, 235 to 405 and 415 to 585. The buttons are 10
            // apart and inside the frame's x range of 45 to 595.
            if (RestartCurrentButton != null)
            {
                RestartCurrentButton.SetAutoFit(true);
                RestartCurrentButton.SetFont("Main");
                RestartCurrentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartCurrentButton.SetScale(1.0F, 1.0F);
                RestartCurrentButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartCurrentButton.SetTextKey("Popup_RestartCurrent");
            }
            else
                ok = false;

            // "Restart the previous game" button
            RestartPreviousButton = window.GetFirstGroup().AddControl("RestartPrevious", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous Game", 235.0F, 225.0F, 170.0F, 50.0F);
            if (RestartPreviousButton != null)
            {
                RestartPreviousButton.SetAutoFit(true);
                RestartPreviousButton.SetFont("Main");
                RestartPreviousButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartPreviousButton.SetScale(1.0F, 1.0F);
                RestartPreviousButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartPreviousButton.SetTextKey("Popup_RestartPrevious");
            }
            else
                ok = false;

            // "Cancel" button
            CancelButton = window.GetFirstGroup().AddControl("Cancel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 415.0F, 225.0F, 170.0F, 50.0F);
            if (CancelButton != null)
            {
                CancelButton.SetAutoFit(true);
                CancelButton.SetFont("Main");
                CancelButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                CancelButton.SetScale(1.0F, 1.0F);
                CancelButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                CancelButton.SetTextKey("Popup_Cancel");
            }
            else
                ok = false;

            // "Show the messages again" checkbox
            ShowAgainButton = window.GetFirstGroup().AddControl("ShowAgain", Core.Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Show this message again", 135.0F, 335.0F, 370.0F, 50.0F);
            // Checkbox spans x 135 to 505 (centre 320) and y 335 to 385.
            if (ShowAgainButton != null)
            {
                ShowAgainButton.SetAutoFit(true);
                ShowAgainButton.SetFont("Main");
                ShowAgainButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ShowAgainButton.SetScale(1.0F, 1.0F);
                ShowAgainButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                ShowAgainButton.SetTextKey("Popup_ShowAgain");
            }
            else
                ok = false;

            // False when any control is missing; created controls stay in their fields.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tablet-portrait window with the same options; only the collection layout and the
        /// controls method differ.
        /// </summary>
        public Core.Window CreateTabletPortraitWindow(Core.WindowGroup collection)
        {
            MainWindow = null;
            Core.Window.WindowOptions creInf = new Core.Window.WindowOptions();
            creInf.Placement = Core.Window.WindowPlacement.Default;
            creInf.X = 0.0F;
            creInf.Y = 0.0F;
            creInf.Width = 640.0F;
            creInf.Height = 480.0F;
            creInf.DragMode = Core.Window.DragMode.None;
            creInf.HasHideButton = false;
            creInf.HasExtraButton = false;
            creInf.HasTitleBar = false;

            creInf.BorderTexture = "MWIN_TEXBUT_NONE";
            creInf.BackgroundTexture = "MWIN_TEXBUT_NONE";
            creInf.Font = "MWIN_FONT_DEFAULT";
            creInf.HideTexture = null;
            creInf.ExtraTexture = null;
            creInf.Title = null;
            creInf.HideButtonText = null;
            creInf.ExtraButtonText = null;
            creInf.TitleKey = null;
            creInf.HideButtonToken = null;
            creInf.ExtraButtonToken = null;

            collection.SetLayout(App.AppGame.Layout.TabletPortrait);

            MainWindow = collection.AddWindow("MainWin", creInf);
            if (MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            if (!AddTabletPortraitControls(MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Tablet-portrait arrangement using half-step coordinates such as 97.5 and 302.5.
        /// </summary>
        public bool AddTabletPortraitControls(Core.Window window)
        {
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;

            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            bool ok = true;
            // Main window
            Frame = window.GetFirstGroup().AddControl("Frame1", Core.Control.ControlKind.Text2, "Back1", "", 80.0F, 97.5F, 480.0F, 285.0F);
            // Frame spans x 80 to 560 and y 97.5 to 382.5. Its centre is 80 + 240 = 320 across and
            // 97.5 + 142.5 = 240 down, the middle of the window.
            if (Frame != null)
            {
                Frame.SetFont("Main");
                Frame.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                Frame.SetScale(1.0F, 1.0F);
                Frame.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Title spans x 95 to 545 and y 102.5 to 127.5.
            TitleText = window.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 95.0F, 102.5F, 450.0F, 25.0F);
            if (TitleText != null)
            {
                TitleText.SetFont("Main");
                TitleText.SetColour(1.0F, 1.0F, 1.0F, 0.75F);
                TitleText.SetScale(1.3F, 1.42F);
                TitleText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Body text spans x 90 to 550 and y 137.5 to 292.5.
            BodyText = window.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Button, "Back4", "", 90.0F, 137.5F, 460.0F, 155.0F);
            if (BodyText != null)
            {
                BodyText.SetFont("Main");
                BodyText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                BodyText.SetScale(1.0F, 1.0F);
                BodyText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                BodyText.SetTextSecond("Unset");
            }
            else
                ok = false;

            // OK spans x 270 to 371 and y 342.5 to 372.5.
            OkButton = window.GetFirstGroup().AddControl("Ok", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 270.0F, 342.5F, 101.0F, 30.0F);
            if (OkButton != null)
            {
                OkButton.SetAutoFit(true);
                OkButton.SetFont("Main");
                OkButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                OkButton.SetScale(1.0F, 1.0F);
                OkButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                OkButton.SetTextKey("Common_ButtonOk");
            }
            else
                ok = false;

            // Buttons

            //	The "Restart the current game" button
            RestartCurrentButton = window.GetFirstGroup().AddControl("RestartCurrent", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Current Game", 105.0F, 415.0F, 165.0F, 30.0F);
            // Action row at y 415 to 445: 105 to 270, 280 to 445 and 455 to 535. It sits below the
            // frame's lower edge at 382.5.
            if (RestartCurrentButton != null)
            {
                RestartCurrentButton.SetAutoFit(true);
                RestartCurrentButton.SetFont("Main");
                RestartCurrentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartCurrentButton.SetScale(1.0F, 1.0F);
                RestartCurrentButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartCurrentButton.SetTextKey("Popup_RestartCurrent");
            }
            else
                ok = false;

            // "Restart the previous game" button
            RestartPreviousButton = window.GetFirstGroup().AddControl("RestartPrevious", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous Game", 280.0F, 415.0F, 165.0F, 30.0F);
            if (RestartPreviousButton != null)
            {
                RestartPreviousButton.SetAutoFit(true);
                RestartPreviousButton.SetFont("Main");
                RestartPreviousButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartPreviousButton.SetScale(1.0F, 1.0F);
                RestartPreviousButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartPreviousButton.SetTextKey("Popup_RestartPrevious");
            }
            else
                ok = false;

            // "Cancel" button
            CancelButton = window.GetFirstGroup().AddControl("Cancel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 455.0F, 415.0F, 80.0F, 30.0F);
            if (CancelButton != null)
            {
                CancelButton.SetAutoFit(true);
                CancelButton.SetFont("Main");
                CancelButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                CancelButton.SetScale(1.0F, 1.0F);
                CancelButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                CancelButton.SetTextKey("Popup_Cancel");
            }
            else
                ok = false;


            // "Show the messages again" checkbox
            ShowAgainButton = window.GetFirstGroup().AddControl("ShowAgain", Core.Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Show this message again", 160.0F, 302.5F, 320.0F, 30.0F);
            // Checkbox spans x 160 to 480 (centre 320) and y 302.5 to 332.5.
            if (ShowAgainButton != null)
            {
                ShowAgainButton.SetAutoFit(true);
                ShowAgainButton.SetFont("Main");
                ShowAgainButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ShowAgainButton.SetScale(1.0F, 1.0F);
                ShowAgainButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                ShowAgainButton.SetTextKey("Popup_ShowAgain");
            }
            else
                ok = false;

            // False when any control is missing; created controls stay in their fields.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Tablet-landscape window with the same options; only the collection layout and the
        /// controls method differ.
        /// </summary>
        public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup collection)
        {
            MainWindow = null;

            Core.Window.WindowOptions creInf = new Core.Window.WindowOptions();
            creInf.Placement = Core.Window.WindowPlacement.Default;
            creInf.X = 0.0F;
            creInf.Y = 0.0F;
            creInf.Width = 640.0F;
            creInf.Height = 480.0F;
            creInf.DragMode = Core.Window.DragMode.None;
            creInf.HasHideButton = false;
            creInf.HasExtraButton = false;
            creInf.HasTitleBar = false;

            creInf.BorderTexture = "MWIN_TEXBUT_NONE";
            creInf.BackgroundTexture = "MWIN_TEXBUT_NONE";
            creInf.Font = "MWIN_FONT_DEFAULT";
            creInf.HideTexture = null;
            creInf.ExtraTexture = null;
            creInf.Title = null;
            creInf.HideButtonText = null;
            creInf.ExtraButtonText = null;
            creInf.TitleKey = null;
            creInf.HideButtonToken = null;
            creInf.ExtraButtonToken = null;

            collection.SetLayout(App.AppGame.Layout.TabletLandscape);

            MainWindow = collection.AddWindow("MainWin", creInf);
            if (MainWindow == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            if (!AddTabletLandscapeControls(MainWindow))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        /// <summary>
        /// Tablet-landscape arrangement with 35-high buttons and unequal action-button widths.
        /// </summary>
        public bool AddTabletLandscapeControls(Core.Window window)
        {
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;

            if (window == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            bool ok = true;
            // Main window
            Frame = window.GetFirstGroup().AddControl("Frame1", Core.Control.ControlKind.Text2, "Back1", "", 75.0F, 70.0F, 490.0F, 340.0F);
            // Frame spans x 75 to 565 and y 70 to 410, centred at 320 across and 240 down.
            if (Frame != null)
            {
                Frame.SetFont("Main");
                Frame.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                Frame.SetScale(1.0F, 1.0F);
                Frame.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Title spans x 110 to 530 and y 80 to 105.
            TitleText = window.GetFirstGroup().AddControl("Title", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Unset", 110.0F, 80.0F, 420.0F, 25.0F);
            if (TitleText != null)
            {
                TitleText.SetFont("Main");
                TitleText.SetColour(1.0F, 1.0F, 1.0F, 0.75F);
                TitleText.SetScale(1.3F, 1.42F);
                TitleText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }
            else
                ok = false;

            // Body text spans x 85 to 555 and y 115 to 300.
            BodyText = window.GetFirstGroup().AddControl("Text", Core.Control.ControlKind.Button, "Back4", "", 85.0F, 115.0F, 470.0F, 185.0F);
            if (BodyText != null)
            {
                BodyText.SetFont("Main");
                BodyText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                BodyText.SetScale(1.0F, 1.0F);
                BodyText.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                BodyText.SetTextSecond("Unset");
            }
            else
                ok = false;

            // OK spans x 270 to 371 and y 365 to 400.
            OkButton = window.GetFirstGroup().AddControl("Ok", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 270.0F, 365.0F, 101.0F, 35.0F);
            if (OkButton != null)
            {
                OkButton.SetAutoFit(true);
                OkButton.SetFont("Main");
                OkButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                OkButton.SetScale(1.0F, 1.0F);
                OkButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                OkButton.SetTextKey("Common_ButtonOk");
            }
            else
                ok = false;

            // Buttons

            //	The "Restart the current game" button
            RestartCurrentButton = window.GetFirstGroup().AddControl("RestartCurrent", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Current Game", 130.0F, 415.0F, 135.0F, 35.0F);
            // Action row at y 415 to 450: 130 to 265, 280 to 420 and 435 to 510, with widths 135,
            // 140 and 75.
            if (RestartCurrentButton != null)
            {
                RestartCurrentButton.SetAutoFit(true);
                RestartCurrentButton.SetFont("Main");
                RestartCurrentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartCurrentButton.SetScale(1.0F, 1.0F);
                RestartCurrentButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartCurrentButton.SetTextKey("Popup_RestartCurrent");
            }
            else
                ok = false;

            // "Restart the previous game" button
            RestartPreviousButton = window.GetFirstGroup().AddControl("RestartPrevious", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous Game", 280.0F, 415.0F, 140.0F, 35.0F);
            if (RestartPreviousButton != null)
            {
                RestartPreviousButton.SetAutoFit(true);
                RestartPreviousButton.SetFont("Main");
                RestartPreviousButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                RestartPreviousButton.SetScale(1.0F, 1.0F);
                RestartPreviousButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                RestartPreviousButton.SetTextKey("Popup_RestartPrevious");
            }
            else
                ok = false;

            // "Cancel" button
            CancelButton = window.GetFirstGroup().AddControl("Cancel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 435.0F, 415.0F, 75.0F, 35.0F);
            if (CancelButton != null)
            {
                CancelButton.SetAutoFit(true);
                CancelButton.SetFont("Main");
                CancelButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                CancelButton.SetScale(1.0F, 1.0F);
                CancelButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                CancelButton.SetTextKey("Popup_Cancel");
            }
            else
                ok = false;

            // "Show the messages again" checkbox
            ShowAgainButton = window.GetFirstGroup().AddControl("ShowAgain", Core.Control.ControlKind.CheckBox, "MWIN_TEXBUT_DEFAULT", "Show this message again", 213.57F, 315.0F, 212.85F, 35.0F);
            // The checkbox reuses the desktop x of 213.57 and width of 212.85, so it is also
            // centred near 320, at y 315 to 350.
            if (ShowAgainButton != null)
            {
                ShowAgainButton.SetAutoFit(true);
                ShowAgainButton.SetFont("Main");
                ShowAgainButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ShowAgainButton.SetScale(1.0F, 1.0F);
                ShowAgainButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                ShowAgainButton.SetTextKey("Popup_ShowAgain");
            }
            else
                ok = false;

            // False when any control is missing; created controls stay in their fields.
            if (!ok)
            {
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Resets the collection, the window and all eight control fields to null, leaving
        /// CurrentLayout untouched. Both constructors call it before any controller is bound.
        /// </summary>
        public override void Initialize()
        {
            Popup = null;
            MainWindow = null;
            Frame = null;
            TitleText = null;
            BodyText = null;
            OkButton = null;
            RestartCurrentButton = null;
            RestartPreviousButton = null;
            CancelButton = null;
            ShowAgainButton = null;
        }


    }
}
