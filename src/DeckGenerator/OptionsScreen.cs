/*
 * Builds the options screen's window and controls for whichever display layout the message window
 * manager reports, and keeps references to what it creates in public fields. Bind or
 * CreateOptionsGroup adds an "Options" collection to the desktop and picks one of five
 * Build*Layout methods. Each of those creates "MainWin" with its own position and size, then calls
 * the matching Add*Buttons method to place controls in the window's first group. Desktop and
 * tablet layouts fill TypeBackground and TypeButton, while phone layouts fill FirstOptionButton,
 * HybridModeButton and HybridModeInfoButton, so which fields are non-null depends on the layout
 * last built. ApplyLayout runs the same choice but only adds controls to a window it is given, and
 * the event overrides do nothing.
 */
using System;
using Core;
using App;

namespace DeckGenerator
{
	public class OptionsScreen : ScreenElement
	{
		/// <summary>
		/// Taken from Screen.Host by the constructors and SetController, and stays null while no
		/// screen is attached.
		/// </summary>
		public AppGame Config;
		// Elements
		public WindowGroup OptionsGroup;
		/// <summary>
		/// Replaced by every Build*Layout call, and null after one whose AddWindow fails.
		/// </summary>
		public Window MainWindow; // Main window
		/// <summary>
		/// Filled only by the desktop and tablet Add*Buttons methods, and cleared at their start.
		/// </summary>
		public Control TypeBackground;
		public Control TypeButton;
		/// <summary>
		/// Filled only by the phone Add*Buttons methods; the desktop and tablet methods leave these
		/// three as they were.
		/// </summary>
		public Control FirstOptionButton;
		public Control HybridModeButton;
		public Control HybridModeInfoButton;

		/// <summary>
		/// Both constructors do the same work and differ only in whether the message window manager
		/// is passed to the base.
		/// </summary>
		public OptionsScreen(MessageWindowManager mwinp, ScreenHost app) : base(mwinp, app)
		{
			Config = null;
			Initialize();
			// SetController asserts that the host has a screen, so it is skipped for a null host
			// and Screen keeps whatever the base set.
			if (app != null)
				SetController(app);
			// Config is read only when a screen exists, because Screen.Host would otherwise be
			// dereferenced on null.
			if (Screen != null)
			{
				Config = Screen.Host;
			}
		}
		public OptionsScreen(ScreenHost app) : base(app)
		{
			Config = null;
			Initialize();
			if (app != null)
				SetController(app);
			if (Screen != null)
			{
				Config = Screen.Host;
			}
		}
		/// <summary>
		/// Screen must be assigned before Config, since Config is read from the screen just fetched
		/// from the host.
		/// </summary>
		public void SetController(ScreenHost app)
		{
			Log2.Assert(app != null && app.GetScreen() != null, "");
			base.SetController(app);
			Screen = app.GetScreen();
			Config = Screen.Host;
		}
		/// <summary>
		/// The controller is set first so Screen and Config are current before TryEnter hands this
		/// screen over; the result is whatever TryEnter reports.
		/// </summary>
		public bool BindWithOptions(ScreenHost app, ScreenId id)
		{
			Log2.Assert(app != null, "");
			SetController(app);
			return app.TryEnter(id, this);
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
		public override bool Dispatch(Control but, Control.ControlEvent cat)
		{
			return false;
		}
		/// <summary>
		/// True means only that the Options collection was created, not that the window and
		/// controls were built.
		/// </summary>
		public override bool Bind(MessageWindowManager mwinp)
		{
			if (mwinp == null)
			{
				Log2.Error("No mwinp");
				return false;
			}
			// The desktop comes from the manager itself, so CreateOptionsGroup never takes its
			// null-desktop fallback from here.
			return (CreateOptionsGroup(mwinp, mwinp.GetDesktop()) == null ? false : true);
		}
		/// <summary>
		/// The builder's result is ignored, so a window or control that fails to build is only
		/// logged and the group is still returned.
		/// </summary>
		public WindowGroup CreateOptionsGroup(MessageWindowManager mwinp, CollectionManager desktop)
		{
			OptionsGroup = null;
			if (mwinp == null)
			{
				Log2.Error("No mwinp");
				return null;
			}
			// A null desktop falls back to the manager's default desktop; only if that is also
			// null does the call fail.
			if (desktop == null)
			{
				desktop = mwinp.GetDesktop();
				if (desktop == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			WindowGroup group = desktop.AddCollection("Options");
			if (group != null)
			{
				bool layout_flag = false;
				// The group first takes the manager's layout; the chosen Build*Layout method then
				// sets it again to the layout it builds.
				group.SetLayout(mwinp.GetLayout());
				// Each check runs independently, with layout_flag recording that some builder ran.
				if ((int)mwinp.GetLayout() == (int)AppGame.Layout.Desktop)
				{
					BuildDesktopLayout(group);
					layout_flag = true;
				}
				if (mwinp.GetLayout() == AppGame.Layout.PhonePortrait)
				{
					BuildPhonePortraitLayout(group);
					layout_flag = true;
				}
				if (mwinp.GetLayout() == AppGame.Layout.PhoneLandscape)
				{
					BuildPhoneLandscapeLayout(group);
					layout_flag = true;
				}
				if (mwinp.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					BuildTabletPortraitLayout(group);
					layout_flag = true;
				}
				if (mwinp.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					BuildTabletLandscapeLayout(group);
					layout_flag = true;
				}
				if (!layout_flag && mwinp.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					BuildPhonePortraitLayout(group);
					layout_flag = true;
				}
				if (!layout_flag && mwinp.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					BuildPhoneLandscapeLayout(group);
					layout_flag = true;
				}
				// Any layout value not matched above gets the desktop layout, so some window is
				// always attempted.
				if (!layout_flag)
				{
					BuildDesktopLayout(group);
					layout_flag = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'Options'");
				return null;
			}
			OptionsGroup = group;
			return group;
		}
		/// <summary>
		/// Unlike CreateOptionsGroup, this neither creates a window nor changes MainWindow or any
		/// group layout; it adds the controls chosen by w to the given window.
		/// </summary>
		public bool ApplyLayout(AppGame.Layout w, Window window)
        {
            if (window == null)
            {
                Log2.ReportDoesNotExist(null);
                return false;
            }
            // Every branch below sets the flag and the final fallback catches the rest, so a
            // non-null window always returns true even when adding controls fails.
            bool layout_flag = false;
            if ((int)w == (int)AppGame.Layout.Desktop)
            {
                AddDesktopButtons(window);
                layout_flag = true;
            }
            if (w == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(window);
                layout_flag = true;
            }
            if (w == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(window);
                layout_flag = true;
            }
            if (w == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(window);
                layout_flag = true;
            }
            if (w == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(window);
                layout_flag = true;
            }
            if (!layout_flag && w == AppGame.Layout.TabletPortrait)
            {
                AddPhonePortraitButtons(window);
                layout_flag = true;
            }
            if (!layout_flag && w == AppGame.Layout.TabletLandscape)
            {
                AddPhoneLandscapeButtons(window);
                layout_flag = true;
            }
            // A layout value matching none of the branches above gets the desktop controls.
            if (!layout_flag)
            {
                AddDesktopButtons(window);
                layout_flag = true;
            }
            return layout_flag;
        }
        /// <summary>
        /// MainWindow is cleared first so that a failed AddWindow leaves it null instead of
        /// pointing at an earlier window.
        /// </summary>
        public Window BuildDesktopLayout(WindowGroup desktop)
        {
            MainWindow = null;
            // The desktop window sits at y 30 with a 640 by 450 size, and its extra button uses
            // the NONE texture, which the phone layouts do not use.
            Window.WindowOptions props = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                Font = "Main",
                Title = "Options",
                HideButtonText = "Back",
                ExtraButtonText = "LANG",
                TitleKey = "Options_OptionsTitle",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = null,
                X = 0f,
                Y = 30f,
                Width = 640f,
                Height = 450f,
                DragMode = Window.DragMode.None,
                HasHideButton = true,
                HasTitleBar = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_NONE",
            };
            // The group is switched to this layout before the window is added to it.
            desktop.SetLayout(AppGame.Layout.Desktop);
            MainWindow = desktop.AddWindow("MainWin", props);
            if (MainWindow == null)
            {
                Log2.Error("Could not add window");
                return null;
            }
            MainWindow.SetColour(1, 1, 1, 0.8f);
            MainWindow.SetScale(1.0f, 1.0f);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0.0f, 0.0f);

            // A failure here is only logged; the window is still returned and still gets this
            // screen as its popup menu.
            if (AddDesktopButtons(MainWindow) == false)
            {
                Log2.Error("Could not add buttons to window");
            }
            // This screen is handed to the window's SetPopupMenu only after the controls exist.
            MainWindow.SetPopupMenu(this);
            return MainWindow;
        }
        /// <summary>
        /// Returns false on a null window or when either control fails, but it tries to create both
        /// before it reports.
        /// </summary>
        public bool AddDesktopButtons(Window window)
		{
			TypeBackground = null;
			TypeButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}
			// The flag starts true and any failed control turns it false, so one failure does not
			// stop the next control from being made.
			bool layout_flag = true;

			// The background rectangle (5, 4, 630, 443) ends at 635 by 447, inside the 640 by 450
			// size given to the desktop window.
			TypeBackground = window.GetFirstGroup().AddControl("TypeBg", Control.ControlKind.Text2, "Back3", "", 5.0f, 4.0f, 630.0f, 443.0f);
			if (TypeBackground != null)
			{
				TypeBackground.SetFont("Main");
				TypeBackground.SetColour(0f, 0f, 0f, 0.7f);
				TypeBackground.SetScale(0.9f, 1.8f);
				TypeBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			// The input strip at (10, 8) is 620 wide and ends at 630, within the background's
			// right edge at 635.
			TypeButton = window.GetFirstGroup().AddControl("Type", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 10.0f, 8.0f, 620.0f, 30.0f);
			if (TypeButton != null)
			{
				TypeButton.SetFont("Main");
				TypeButton.SetColour(1, 1, 1, 0.8f);
				TypeButton.SetScale(1.0f, 1.0f);
				TypeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			if (layout_flag == false)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Same steps as the desktop build, but at y 50 with height 430 and the default texture on
		/// the extra button.
		/// </summary>
		public Window BuildPhonePortraitLayout(WindowGroup desktop)
        {
			MainWindow = null;
			Window.WindowOptions props = new Window.WindowOptions
			{
				Placement = Window.WindowPlacement.Default,
				Font = "Main",
				Title = "Options",
				HideButtonText = "Back",
				ExtraButtonText = "LANG",
				TitleKey = "Options_OptionsTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
				X = 0f,
				Y = 50f,
				Width = 640f,
				Height = 430f,
				DragMode = Window.DragMode.None,
				HasHideButton = true,
				HasTitleBar = true,
				HasExtraButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = "MWIN_TEXBUT_DEFAULT",
			};
			// Sets the group to the phone portrait layout before adding the window.
			desktop.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow = desktop.AddWindow("MainWin", props);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (AddPhonePortraitButtons(MainWindow) == false)
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Clears only the three phone fields; TypeBackground and TypeButton keep any earlier
		/// values.
		/// </summary>
		public bool AddPhonePortraitButtons(Window window)
		{
			FirstOptionButton = null;
			HybridModeButton = null;
			HybridModeInfoButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool layout_flag = true;

			// First spans x 30 to 610 (30 + 580).
			FirstOptionButton = window.GetFirstGroup().AddControl("First", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "First Option", 30.0f, 10.0f, 580.0f, 45.0f);
			if (FirstOptionButton != null)
			{
				// Auto-fit is turned on for all three portrait controls but for none in the
				// landscape version.
				FirstOptionButton.SetAutoFit(true);
				FirstOptionButton.SetFont("Main");
				FirstOptionButton.SetColour(1, 1, 1, 0.8f);
				FirstOptionButton.SetScale(1.0f, 1.0f);
				FirstOptionButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			// The hybrid input runs from 30 to 530 and the "?" button from 545 to 610 (545 + 65),
			// so the pair matches First's width with a 15-unit gap; both end at y 425, inside the
			// height of 430.
			HybridModeButton = window.GetFirstGroup().AddControl("HybridMode", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 30.0f, 380.0f, 500.0f, 45.0f);
			if (HybridModeButton != null)
			{
				HybridModeButton.SetAutoFit(true);
				HybridModeButton.SetFont("Main");
				HybridModeButton.SetColour(1, 1, 1, 0.7f);
				HybridModeButton.SetScale(0.75f, 0.9f);
				HybridModeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			HybridModeInfoButton = window.GetFirstGroup().AddControl("HybridModeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 545.0f, 380.0f, 65.0f, 45.0f);
			if (HybridModeInfoButton != null)
			{
				HybridModeInfoButton.SetAutoFit(true);
				HybridModeInfoButton.SetFont("Main");
				HybridModeInfoButton.SetColour(1, 1, 1, 0.8f);
				HybridModeInfoButton.SetScale(1.0f, 1.0f);
				HybridModeInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			if (layout_flag == false)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Same steps as the other builders, at y 55 with height 425.
		/// </summary>
		public Window BuildPhoneLandscapeLayout(WindowGroup desktop)
		{
			MainWindow = null;
			Window.WindowOptions props = new Window.WindowOptions
			{
				Placement = Window.WindowPlacement.Default,
				Font = "Main",
				Title = "Options",
				HideButtonText = "Back",
				ExtraButtonText = "LANG",
				TitleKey = "Options_OptionsTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
				X = 0f,
				Y = 55f,
				Width = 640f,
				Height = 425f,
				DragMode = Window.DragMode.None,
				HasHideButton = true,
				HasTitleBar = true,
				HasExtraButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = "MWIN_TEXBUT_DEFAULT",
			};
			desktop.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow = desktop.AddWindow("MainWin", props);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (AddPhoneLandscapeButtons(MainWindow) == false)
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Clears only the phone fields, as in the portrait version.
		/// </summary>
		public bool AddPhoneLandscapeButtons(Window window)
		{
			FirstOptionButton = null;
			HybridModeButton = null;
			HybridModeInfoButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool layout_flag = true;

			// First spans x 140 to 500 (140 + 360).
			FirstOptionButton = window.GetFirstGroup().AddControl("First", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "First Option", 140.0f, 10.0f, 360.0f, 45.0f);
			if (FirstOptionButton != null)
			{
				FirstOptionButton.SetFont("Main");
				FirstOptionButton.SetColour(1, 1, 1, 0.8f);
				FirstOptionButton.SetScale(1.0f, 1.0f);
				FirstOptionButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			// The hybrid input runs from 140 to 445 and "?" from 455 to 500, so the pair again
			// matches First's width with a 10-unit gap; both end at y 415, under the height of
			// 425.
			HybridModeButton = window.GetFirstGroup().AddControl("HybridMode", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 140.0f, 370.0f, 305.0f, 45.0f);
			if (HybridModeButton != null)
			{
				HybridModeButton.SetFont("Main");
				HybridModeButton.SetColour(1, 1, 1, 0.7f);
				HybridModeButton.SetScale(0.75f, 0.9f);
				HybridModeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			HybridModeInfoButton = window.GetFirstGroup().AddControl("HybridModeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 455.0f, 370.0f, 45.0f, 45.0f);
			if (HybridModeInfoButton != null)
			{
				HybridModeInfoButton.SetFont("Main");
				HybridModeInfoButton.SetColour(1, 1, 1, 0.8f);
				HybridModeInfoButton.SetScale(1.0f, 1.0f);
				HybridModeInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			if (layout_flag == false)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Same steps as the desktop build, at y 35 with height 445 and the NONE texture on the
		/// extra button.
		/// </summary>
		public Window BuildTabletPortraitLayout(WindowGroup desktop)
        {
			MainWindow = null;
			Window.WindowOptions props = new Window.WindowOptions
			{
				Placement = Window.WindowPlacement.Default,
				Font = "Main",
				Title = "Options",
				HideButtonText = "Back",
				ExtraButtonText = "LANG",
				TitleKey = "Options_OptionsTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
				X = 0f,
				Y = 35f,
				Width = 640f,
				Height = 445f,
				DragMode = Window.DragMode.None,
				HasHideButton = true,
				HasTitleBar = true,
				HasExtraButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = "MWIN_TEXBUT_NONE",
			};
			desktop.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow = desktop.AddWindow("MainWin", props);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (AddTabletPortraitButtons(MainWindow) == false)
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Same structure as AddDesktopButtons, but with the "Back2" background and a narrower,
		/// scaled input strip.
		/// </summary>
		public bool AddTabletPortraitButtons(Window window)
		{
			TypeBackground = null;
			TypeButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool layout_flag = true;

			// The background (10, 5, 620, 435) ends at 630 by 440, inside the 640 by 445 tablet
			// portrait window.
			TypeBackground = window.GetFirstGroup().AddControl("TypeBg", Control.ControlKind.Text2, "Back2", "", 10.0f, 5.0f, 620.0f, 435.0f);
			if (TypeBackground != null)
			{
				TypeBackground.SetFont("Main");
				TypeBackground.SetColour(0f, 0f, 0f, 0.7f);
				TypeBackground.SetScale(0.9f, 1.8f);
				TypeBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			TypeButton = window.GetFirstGroup().AddControl("Type", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 20.0f, 10.0f, 600.0f, 30.0f);
			if (TypeButton != null)
			{
				// Only this tablet layout turns on auto-fit for TypeButton.
				TypeButton.SetAutoFit(true);
				TypeButton.SetFont("Main");
				TypeButton.SetColour(1, 1, 1, 0.7f);
				TypeButton.SetScale(0.75f, 0.9f);
				TypeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			if (layout_flag == false)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Same steps as the desktop build, at y 40 with height 440.
		/// </summary>
		public Window BuildTabletLandscapeLayout(WindowGroup desktop)
		{
			MainWindow = null;
			Window.WindowOptions props = new Window.WindowOptions
			{
				Placement = Window.WindowPlacement.Default,
				Font = "Main",
				Title = "Options",
				HideButtonText = "Back",
				ExtraButtonText = "LANG",
				TitleKey = "Options_OptionsTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
				X = 0f,
				Y = 40f,
				Width = 640f,
				Height = 440f,
				DragMode = Window.DragMode.None,
				HasHideButton = true,
				HasTitleBar = true,
				HasExtraButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = "MWIN_TEXBUT_NONE",
			};
			desktop.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow = desktop.AddWindow("MainWin", props);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (AddTabletLandscapeButtons(MainWindow) == false)
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Clears and fills the same two fields as the desktop and tablet portrait versions.
		/// </summary>
		public bool AddTabletLandscapeButtons(Window window)
		{
			TypeBackground = null;
			TypeButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool layout_flag = true;

			// The background ends at 630 by 435 (5 + 430), inside the 640 by 440 tablet landscape
			// window.
			TypeBackground = window.GetFirstGroup().AddControl("TypeBg", Control.ControlKind.Text2, "Back2", "", 10.0f, 5.0f, 620.0f, 430.0f);
			if (TypeBackground != null)
			{
				TypeBackground.SetFont("Main");
				TypeBackground.SetColour(0f, 0f, 0f, 0.7f);
				TypeBackground.SetScale(0.9f, 1.8f);
				TypeBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			// Placed at y 15 and 40 tall, lower and taller than the tablet portrait strip at y 10
			// and 30 tall.
			TypeButton = window.GetFirstGroup().AddControl("Type", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 20.0f, 15.0f, 600.0f, 40.0f);
			if (TypeButton != null)
			{
				TypeButton.SetFont("Main");
				TypeButton.SetColour(1, 1, 1, 0.7f);
				TypeButton.SetScale(0.75f, 0.9f);
				TypeButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				layout_flag = false;

			if (layout_flag == false)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Resets every window and control reference but leaves Config and Screen alone; the
		/// constructors call it before attaching the controller.
		/// </summary>
		public override void Initialize()
		{
			OptionsGroup = null;
			MainWindow = null;
			TypeBackground = null;
			TypeButton = null;
			FirstOptionButton = null;
			HybridModeButton = null;
			HybridModeInfoButton = null;
		}
	}
}
