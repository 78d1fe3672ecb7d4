/*
 * Builds a "Recommend" screen: one window with a contacts table, an add button, a verified-count
 * label and an info button, with positions chosen per device layout. The constructors clear every
 * reference through Initialize, then attach to a host through SetController, which stores the
 * host's screen and that screen's Host. Bind or EnsureRecommendCollection creates a "Recommend"
 * collection on a desktop and switches on the layout to pick one Create*Window method. That method
 * adds the "MainWin" window and calls the matching Add*Buttons method to fill it. Each build
 * overwrites the window and control fields, so they always refer to the most recent build.
 */
using App;
using Core;

namespace DeckGenerator
{
	/// <summary>
	/// Overrides the ScreenElement hooks Initialize, ApplyData, Update, HandleEvent, Dispatch and
	/// Bind. Only Bind and Initialize do any work here.
	/// </summary>
	public class RecommendScreen : ScreenElement
	{

		/// <summary>
		/// Table of contacts, filling most of the window. Set only by the Add*Buttons methods, and
		/// null if the last build failed to add it.
		/// </summary>
		public TableView ContactsList;
		/// <summary>
		/// "?" button placed just right of the verified-count label in every layout.
		/// </summary>
		public Control VerifyInfoButton;
		/// <summary>
		/// Host of the bound screen, copied from Screen.Host whenever a controller is set.
		/// Initialize does not clear it.
		/// </summary>
		public AppGame Screen5;
		/// <summary>
		/// Group returned by the last EnsureRecommendCollection call. It stays null when that call
		/// fails, because the method clears it first.
		/// </summary>
		public WindowGroup RecommendCollection;
		/// <summary>
		/// The "MainWin" window from the last Create*Window call, or null if adding it failed.
		/// </summary>
		public Window MainWindow;
		/// <summary>
		/// "+" button placed at the bottom right in every layout.
		/// </summary>
		public Control AddContactButton;
		/// <summary>
		/// Text control bound to the "Recommend_NumVerified" text key.
		/// </summary>
		public Control VerifiedNumberLabel;
	
// Constructors
		public RecommendScreen(MessageWindowManager d, ScreenHost e)
		: base(d, e)
		{
			// Screen5 is cleared before Initialize, which leaves that field alone. Without a host
			// it therefore ends up null rather than holding a stale value.
			Screen5 = null;
			Initialize();
			// A null host is allowed, and the screen then stays unattached until SetController or
			// BindTo is called.
			if (e != null) { SetController(e); }
			// Covers the case where the base constructor already set Screen even though no host
			// was passed here.
			if (Screen != null) { Screen5 = Screen.Host; }
		}


		public RecommendScreen(ScreenHost d)
		: base(d)
		{
			Screen5 = null;
			Initialize();
			if (d != null) { SetController(d); }
			if (Screen != null) { Screen5 = Screen.Host; }
		}

// Set Page (if not created by desktop)
		public void SetController(ScreenHost d)
		{
			// Requires both the host and its screen. The next lines read Screen.Host, so a host
			// without a screen cannot be used here.
			Log2.Assert(d != null && d.GetScreen() != null, "");
			base.SetController(d);
			// Screen is refreshed from the host after the base call, and Screen5 follows it.
			// Calling this again with a different host moves both fields to that host.
			Screen = d.GetScreen();
			Screen5 = Screen.Host;
		}

		/// <summary>
		/// Attaches to the host, then asks it to enter screen e with this element. The host's
		/// TryEnter result is returned unchanged.
		/// </summary>
		public bool BindTo(ScreenHost d, ScreenId e)
		{
			Log2.Assert(d != null, "");
			SetController(d);
			return d.TryEnter(e, this);
		}


		/// <summary>
		/// Takes no data. Whatever object is passed in is ignored.
		/// </summary>
		public override void ApplyData(object d)
		{
		}


		/// <summary>
		/// Has no per-frame work.
		/// </summary>
		public override void Update()
		{
		}


		/// <summary>
		/// Takes no action on screen view events.
		/// </summary>
		public override void HandleEvent(ScreenView d)
		{
		}


		/// <summary>
		/// Returns false for every control and event, so no control event is reported as handled
		/// here.
		/// </summary>
		public override bool Dispatch(Control d, Control.ControlEvent e)
		{
			return false;
		}


		/// <summary>
		/// Builds the collection on the manager's default desktop. It succeeds exactly when
		/// EnsureRecommendCollection returns a group.
		/// </summary>
		public override bool Bind(MessageWindowManager d)
		{
			if (d == null)
			{
				Log2.Error("No mwinp");
				return false;
			}
			if (EnsureRecommendCollection(d, d.GetDesktop()) == null)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Creates the "Recommend" collection on e, or on d's desktop when e is null. It then
		/// builds the window that fits d's layout. The chosen Create*Window result is not checked,
		/// so a group is stored and returned even when its window or controls could not be added.
		/// </summary>
		public WindowGroup EnsureRecommendCollection(MessageWindowManager d, CollectionManager e)
		{
			// Cleared first so that every early return leaves RecommendCollection null.
			RecommendCollection = null;
			if (d == null)
			{
				Log2.Error("No mwinp");
				return null;
			}
			CollectionManager f = null;
			if (e != null) { f = e; }
			else
			{
				f = d.GetDesktop();
				if (f == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			WindowGroup g = f.AddCollection("Recommend");
			if (g != null)
			{
				bool h = false;
				// The group's layout is set from the manager. The chosen Create*Window then sets
				// the group layout again to its own value.
				g.SetLayout(d.GetLayout());
				// Exactly one of these five checks can match, because each tests one distinct
				// layout value. For example, PhoneLandscape calls only CreatePhoneLandscapeWindow
				// and sets h, and every later test is then skipped.
				if (d.GetLayout() == AppGame.Layout.Desktop) { CreateDesktopWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.PhonePortrait) { CreatePhonePortraitWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.PhoneLandscape) { CreatePhoneLandscapeWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.TabletPortrait) { CreateTabletPortraitWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.TabletLandscape) { CreateTabletLandscapeWindow(g); h = true; }
				if (!h && d.GetLayout() == AppGame.Layout.TabletPortrait) { CreatePhonePortraitWindow(g); h = true; }
				if (!h && d.GetLayout() == AppGame.Layout.TabletLandscape) { CreatePhoneLandscapeWindow(g); h = true; }
				// Any layout value other than the five above falls back to the desktop window.
				if (!h) { CreateDesktopWindow(g); h = true; }
			}
			else
			{
				Log2.Error("Could not create collection 'Recommend'");
				return null;
			}
			RecommendCollection = g;
			return g;
		}


		/// <summary>
		/// Re-adds the controls for layout d to an existing window, using the same choice order as
		/// EnsureRecommendCollection. The result of Add*Buttons is ignored, so any non-null window
		/// returns true even if controls failed to be added.
		/// </summary>
		public bool ArrangeWindow(AppGame.Layout d, Window e)
		{
			if (e == null)
			{
				Log2.ReportDoesNotExist((Log2.ModuleName)null);
				return false;
			}
			bool f = false;
			if (d == AppGame.Layout.Desktop) { AddDesktopButtons(e); f = true; }
			if (d == AppGame.Layout.PhonePortrait) { AddPhonePortraitButtons(e); f = true; }
			if (d == AppGame.Layout.PhoneLandscape) { AddPhoneLandscapeButtons(e); f = true; }
			if (d == AppGame.Layout.TabletPortrait) { AddTabletPortraitButtons(e); f = true; }
			if (d == AppGame.Layout.TabletLandscape) { AddTabletLandscapeButtons(e); f = true; }
			if (!f && d == AppGame.Layout.TabletPortrait) { AddPhonePortraitButtons(e); f = true; }
			if (!f && d == AppGame.Layout.TabletLandscape) { AddPhoneLandscapeButtons(e); f = true; }
			// A layout outside the five handled values gets the desktop controls.
			if (!f) { AddDesktopButtons(e); f = true; }
			return f;
		}


		/// <summary>
		/// Desktop variant: a 640-wide window at Y 30 with height 450, so its bottom edge is at
		/// 480. Every variant keeps that 480 bottom edge and the 640 width.
		/// </summary>
		public Window CreateDesktopWindow(WindowGroup d)
		{
			// Cleared first so a failed AddWindow leaves MainWindow null instead of pointing at an
			// older window.
			MainWindow = null;
			// Shows only the hide ("Back") button. The extra button is turned off, and the title
			// uses the full "Recommend_Title" key.
			Window.WindowOptions e = new Window.WindowOptions() {HasHideButton = true, Placement = Window.WindowPlacement.Default, Y = 30f, Height = 450f, Width = 640f, X = 0f, ExtraButtonText = null, HideButtonText = "Back", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Colour = null, Font = "Main", BorderTexture = "MWIN_TEXBUT_DEFAULT", HasTitleBar = true, HasExtraButton = false, TitleKey = "Recommend_Title", Title = "Recommend the Game", DragMode = Window.DragMode.None, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
			d.SetLayout(AppGame.Layout.Desktop);
			MainWindow = d.AddWindow("MainWin", e);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 0.7f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			// A zero scroll range keeps the content fixed, because every control is placed inside
			// the window's area.
			MainWindow.SetScrollRange(0f, 0f);
			// A control failure is logged but not fatal. The window is still returned, with
			// whichever controls were added.
			if (!AddDesktopButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			// Registers this screen with the window through SetPopupMenu before it is returned.
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

// Add buttons to the given window
		public bool AddDesktopButtons(Window d)
		{
			// All four fields are cleared first, so after a failure each one is either a new
			// control or null, never one left from an older window.
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}
			// Collects failures. Each control is still attempted when an earlier one fails, and
			// any single failure makes the method return false.
			bool e = true;
			AddContactButton = d.GetFirstGroup().AddControl("AddContact", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 567f, 379f, 55f, 20f);
			if (AddContactButton != null)
			{
				AddContactButton.SetAutoFit(true);
				AddContactButton.SetFont("Main");
				AddContactButton.SetColour(1f, 1f, 1f, 0.7f);
				AddContactButton.SetScale(1f, 1f);
				AddContactButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			ContactsList = d.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT", 80f, 10f, 480f, 390f);
			if (ContactsList != null)
			{
				((Control)ContactsList).SetFont("Main");
				ContactsList.SetColour(1f, 1f, 1f, 0.7f);
				((Control)ContactsList).SetScale(1f, 1f);
				((Control)ContactsList).SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			// Only the desktop label is scaled to 0.9 and left without auto-fit.
			VerifiedNumberLabel = d.GetFirstGroup().AddControl("NumVerifiedText", Control.ControlKind.Text2, "Back4", "Verified contacts", 215f, 415f, 210f, 25f);
			if (VerifiedNumberLabel != null)
			{
				VerifiedNumberLabel.SetFont("Main");
				VerifiedNumberLabel.SetColour(1f, 1f, 1f, 0.7f);
				VerifiedNumberLabel.SetScale(0.9f, 0.9f);
				VerifiedNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VerifiedNumberLabel.SetTextKey("Recommend_NumVerified");
			}
			else
			{
				e = false;
			}
			VerifyInfoButton = d.GetFirstGroup().AddControl("VerifyInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 430f, 417f, 25f, 20f);
			if (VerifyInfoButton != null)
			{
				VerifyInfoButton.SetAutoFit(true);
				VerifyInfoButton.SetFont("Main");
				VerifyInfoButton.SetColour(1f, 1f, 1f, 0.7f);
				VerifyInfoButton.SetScale(1f, 1f);
				VerifyInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			if (!e)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Phone portrait variant, with Y 50 plus height 430 giving a bottom edge of 480. It uses
		/// the short title key "Recommend_TitleShort".
		/// </summary>
		public Window CreatePhonePortraitWindow(WindowGroup d)
		{
			MainWindow = null;
			// ExtraButtonText is set but has no effect while HasExtraButton is false. The same
			// holds in the landscape and tablet variants.
			Window.WindowOptions e = new Window.WindowOptions() {HasHideButton = true, Placement = Window.WindowPlacement.Default, Y = 50f, Height = 430f, Width = 640f, X = 0f, ExtraButtonText = "+", HideButtonText = "Back", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Colour = null, Font = "Main", BorderTexture = "MWIN_TEXBUT_DEFAULT", HasTitleBar = true, HasExtraButton = false, TitleKey = "Recommend_TitleShort", Title = "Recommend", DragMode = Window.DragMode.None, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
			d.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow = d.AddWindow("MainWin", e);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 0.7f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!AddPhonePortraitButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

// Add buttons to the given window
		public bool AddPhonePortraitButtons(Window d)
		{
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool e = true;
			AddContactButton = d.GetFirstGroup().AddControl("AddContact", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 530f, 380f, 95f, 45f);
			if (AddContactButton != null)
			{
				AddContactButton.SetAutoFit(true);
				AddContactButton.SetFont("Main");
				AddContactButton.SetColour(1f, 1f, 1f, 0.7f);
				AddContactButton.SetScale(1f, 1f);
				AddContactButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			ContactsList = d.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT", 10f, 5f, 620f, 370f);
			if (ContactsList != null)
			{
				((Control)ContactsList).SetFont("Main");
				ContactsList.SetColour(1f, 1f, 1f, 0.7f);
				((Control)ContactsList).SetScale(1f, 1f);
				((Control)ContactsList).SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			VerifiedNumberLabel = d.GetFirstGroup().AddControl("NumVerifiedText", Control.ControlKind.Text2, "Back4", "Verified contacts", 10f, 380f, 345f, 45f);
			if (VerifiedNumberLabel != null)
			{
				VerifiedNumberLabel.SetAutoFit(true);
				VerifiedNumberLabel.SetFont("Main");
				VerifiedNumberLabel.SetColour(1f, 1f, 1f, 0.7f);
				VerifiedNumberLabel.SetScale(1f, 1f);
				VerifiedNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VerifiedNumberLabel.SetTextKey("Recommend_NumVerified");
			}
			else
			{
				e = false;
			}
			VerifyInfoButton = d.GetFirstGroup().AddControl("VerifyInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 365f, 380f, 95f, 45f);
			if (VerifyInfoButton != null)
			{
				VerifyInfoButton.SetAutoFit(true);
				VerifyInfoButton.SetFont("Main");
				VerifyInfoButton.SetColour(1f, 1f, 1f, 0.7f);
				VerifyInfoButton.SetScale(1f, 1f);
				VerifyInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			if (!e)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Phone landscape variant, with Y 55 plus height 425 giving a bottom edge of 480.
		/// </summary>
		public Window CreatePhoneLandscapeWindow(WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() {HasHideButton = true, Placement = Window.WindowPlacement.Default, Y = 55f, Height = 425f, Width = 640f, X = 0f, ExtraButtonText = "+", HideButtonText = "Back", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Colour = null, Font = "Main", BorderTexture = "MWIN_TEXBUT_DEFAULT", HasTitleBar = true, HasExtraButton = false, TitleKey = "Recommend_Title", Title = "Recommend the Game", DragMode = Window.DragMode.None, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
			d.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow = d.AddWindow("MainWin", e);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 0.7f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!AddPhoneLandscapeButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

// Add buttons to the given window
		public bool AddPhoneLandscapeButtons(Window d)
		{
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool e = true;
			AddContactButton = d.GetFirstGroup().AddControl("AddContact", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 570f, 365f, 60f, 50f);
			if (AddContactButton != null)
			{
				// Unlike the desktop and phone portrait buttons, the landscape and tablet buttons
				// are created with their pressed state set.
				AddContactButton.SetPressed(true);
				AddContactButton.SetAutoFit(true);
				AddContactButton.SetFont("Main");
				AddContactButton.SetColour(1f, 1f, 1f, 0.7f);
				AddContactButton.SetScale(1f, 1f);
				AddContactButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			ContactsList = d.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT", 10f, 10f, 620f, 345f);
			if (ContactsList != null)
			{
				((Control)ContactsList).SetFont("Main");
				ContactsList.SetColour(1f, 1f, 1f, 0.7f);
				((Control)ContactsList).SetScale(1f, 1f);
				((Control)ContactsList).SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			VerifiedNumberLabel = d.GetFirstGroup().AddControl("NumVerifiedText", Control.ControlKind.Text2, "Back4", "Verified contacts", 10f, 365f, 240f, 50f);
			if (VerifiedNumberLabel != null)
			{
				VerifiedNumberLabel.SetAutoFit(true);
				VerifiedNumberLabel.SetFont("Main");
				VerifiedNumberLabel.SetColour(1f, 1f, 1f, 0.7f);
				VerifiedNumberLabel.SetScale(1f, 1f);
				VerifiedNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VerifiedNumberLabel.SetTextKey("Recommend_NumVerified");
			}
			else
			{
				e = false;
			}
			VerifyInfoButton = d.GetFirstGroup().AddControl("VerifyInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 260f, 365f, 60f, 50f);
			if (VerifyInfoButton != null)
			{
				VerifyInfoButton.SetPressed(true);
				VerifyInfoButton.SetAutoFit(true);
				VerifyInfoButton.SetFont("Main");
				VerifyInfoButton.SetColour(1f, 1f, 1f, 0.7f);
				VerifyInfoButton.SetScale(1f, 1f);
				VerifyInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			if (!e)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tablet portrait variant, with Y 35 plus height 445 giving a bottom edge of 480.
		/// </summary>
		public Window CreateTabletPortraitWindow(WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() {HasHideButton = true, Placement = Window.WindowPlacement.Default, Y = 35f, Height = 445f, Width = 640f, X = 0f, ExtraButtonText = "+", HideButtonText = "Back", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Colour = null, Font = "Main", BorderTexture = "MWIN_TEXBUT_DEFAULT", HasTitleBar = true, HasExtraButton = false, TitleKey = "Recommend_Title", Title = "Recommend the Game", DragMode = Window.DragMode.None, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
			d.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow = d.AddWindow("MainWin", e);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 0.7f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!AddTabletPortraitButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

// Add buttons to the given window
		public bool AddTabletPortraitButtons(Window d)
		{
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool e = true;
			AddContactButton = d.GetFirstGroup().AddControl("AddContact", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 570f, 405f, 60f, 30f);
			if (AddContactButton != null)
			{
				AddContactButton.SetPressed(true);
				AddContactButton.SetAutoFit(true);
				AddContactButton.SetFont("Main");
				AddContactButton.SetColour(1f, 1f, 1f, 0.7f);
				AddContactButton.SetScale(1f, 1f);
				AddContactButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			ContactsList = d.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT", 5f, 10f, 630f, 385f);
			if (ContactsList != null)
			{
				((Control)ContactsList).SetFont("Main");
				ContactsList.SetColour(1f, 1f, 1f, 0.7f);
				((Control)ContactsList).SetScale(1f, 1f);
				((Control)ContactsList).SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			VerifiedNumberLabel = d.GetFirstGroup().AddControl("NumVerifiedText", Control.ControlKind.Text2, "Back4", "Verified contacts", 5f, 405f, 215f, 30f);
			if (VerifiedNumberLabel != null)
			{
				VerifiedNumberLabel.SetAutoFit(true);
				VerifiedNumberLabel.SetFont("Main");
				VerifiedNumberLabel.SetColour(1f, 1f, 1f, 0.7f);
				VerifiedNumberLabel.SetScale(1f, 1f);
				VerifiedNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VerifiedNumberLabel.SetTextKey("Recommend_NumVerified");
			}
			else
			{
				e = false;
			}
			VerifyInfoButton = d.GetFirstGroup().AddControl("VerifyInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 225f, 405f, 60f, 30f);
			if (VerifyInfoButton != null)
			{
				VerifyInfoButton.SetPressed(true);
				VerifyInfoButton.SetAutoFit(true);
				VerifyInfoButton.SetFont("Main");
				VerifyInfoButton.SetColour(1f, 1f, 1f, 0.7f);
				VerifyInfoButton.SetScale(1f, 1f);
				VerifyInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			if (!e)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tablet landscape variant, with Y 40 plus height 440 giving a bottom edge of 480.
		/// </summary>
		public Window CreateTabletLandscapeWindow(WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions e = new Window.WindowOptions() {HasHideButton = true, Placement = Window.WindowPlacement.Default, Y = 40f, Height = 440f, Width = 640f, X = 0f, ExtraButtonText = "+", HideButtonText = "Back", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Colour = null, Font = "Main", BorderTexture = "MWIN_TEXBUT_DEFAULT", HasTitleBar = true, HasExtraButton = false, TitleKey = "Recommend_Title", Title = "Recommend the Game", DragMode = Window.DragMode.None, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
			d.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow = d.AddWindow("MainWin", e);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 0.7f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!AddTabletLandscapeButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

// Add buttons to the given window
		public bool AddTabletLandscapeButtons(Window d)
		{
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool e = true;
			AddContactButton = d.GetFirstGroup().AddControl("AddContact", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "+", 565f, 395f, 60f, 35f);
			if (AddContactButton != null)
			{
				AddContactButton.SetPressed(true);
				AddContactButton.SetAutoFit(true);
				AddContactButton.SetFont("Main");
				AddContactButton.SetColour(1f, 1f, 1f, 0.7f);
				AddContactButton.SetScale(1f, 1f);
				AddContactButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			ContactsList = d.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT", 10f, 10f, 620f, 375f);
			if (ContactsList != null)
			{
				((Control)ContactsList).SetFont("Main");
				ContactsList.SetColour(1f, 1f, 1f, 0.7f);
				((Control)ContactsList).SetScale(1f, 1f);
				((Control)ContactsList).SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			VerifiedNumberLabel = d.GetFirstGroup().AddControl("NumVerifiedText", Control.ControlKind.Text2, "Back4", "Verified contacts", 10f, 395f, 190f, 35f);
			if (VerifiedNumberLabel != null)
			{
				VerifiedNumberLabel.SetAutoFit(true);
				VerifiedNumberLabel.SetFont("Main");
				VerifiedNumberLabel.SetColour(1f, 1f, 1f, 0.7f);
				VerifiedNumberLabel.SetScale(1f, 1f);
				VerifiedNumberLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				VerifiedNumberLabel.SetTextKey("Recommend_NumVerified");
			}
			else
			{
				e = false;
			}
			VerifyInfoButton = d.GetFirstGroup().AddControl("VerifyInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 205f, 395f, 60f, 35f);
			if (VerifyInfoButton != null)
			{
				VerifyInfoButton.SetPressed(true);
				VerifyInfoButton.SetAutoFit(true);
				VerifyInfoButton.SetFont("Main");
				VerifyInfoButton.SetColour(1f, 1f, 1f, 0.7f);
				VerifyInfoButton.SetScale(1f, 1f);
				VerifyInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				e = false;
			}
			if (!e)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

// Removes all references
		public override void Initialize()
		{
			RecommendCollection = null;
			MainWindow = null;
			AddContactButton = null;
			ContactsList = null;
			VerifiedNumberLabel = null;
			VerifyInfoButton = null;
			return;
		}

	}
}
