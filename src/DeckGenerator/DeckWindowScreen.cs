/*
 * Builds and holds the card-deck screen's user interface: a collection named "Decks" containing
 * one window, "MainWin", whose controls are laid out differently for desktop, phone portrait,
 * phone landscape, tablet portrait and tablet landscape. A caller constructs the screen with a
 * host, and SetController uses that host to fetch the screen object and the AppGame kept in
 * DeviceInfo. Bind then asks CreateDecksCollection for the group, which picks a Create...Window
 * builder from the manager's layout; each builder creates the window and calls its matching
 * Add...Controls method. Every control is kept in a public field, and Initialize and each Add...
 * method reset the fields they own to null before building. ArrangeForLayout reruns only the
 * control step on an existing window, while the update, event and dispatch overrides do no work,
 * so the class only builds and holds the layout.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using App;

namespace DeckGenerator
{
	/// <summary>
	/// Derives from Core.ScreenElement and overrides Initialize, ApplyData, Update, HandleEvent,
	/// Dispatch and Bind; of these only Initialize (resetting fields) and Bind (building the UI) do
	/// anything.
	/// </summary>
	public class DeckWindowScreen : Core.ScreenElement
	{
		/// <summary>
		/// Host object of the screen obtained from the controlling ScreenHost, read as Screen.Host.
		/// It is null until SetController runs, or until a constructor finds Screen already set,
		/// and Initialize leaves it alone, so the constructors clear it themselves.
		/// </summary>
		public AppGame DeviceInfo;

		/// <summary>
		/// The "Decks" group made by CreateDecksCollection. Every call to that method clears it
		/// first and assigns it only after the group exists and a window builder has run on it, so
		/// any failed call leaves it null instead of holding an older group.
		/// </summary>
		public Core.WindowGroup DecksCollection;
		/// <summary>
		/// The "MainWin" window for the current layout. Each Create...Window method sets it to null
		/// before requesting a window, so after a failed AddWindow it is null rather than the
		/// window from an earlier call.
		/// </summary>
		public Core.Window MainWindow;
		/// <summary>
		/// Control handles filled by the Add...Controls methods; which of them are set depends on
		/// the layout. BackgroundPanel is made by the desktop and both tablet builders but never by
		/// the phone ones. From SetButton to CardSelectButton the fields are desktop-only, except
		/// DeckButton, CardsBackground and the three FourColsLock controls, which every layout
		/// creates.
		/// </summary>
		public Core.Control BackgroundPanel;
		public Core.Control SetButton;
		public Core.Control DeckButton;
		public Core.Control LoadButton;
		public Core.Control NewButton;
		public Core.Control EditButton;
		public Core.Control DeleteButton;
		public Core.Control CardsBackground;
		public Core.Control PrintButton;
		public Core.Control UploadButton;
		public Core.Control UnlockButton;
		public Core.Control FourColsLockLabel;
		public Core.Control FourColsLockButton;
		public Core.Control FourColsLockInfoButton;
		public Core.Control TexQualityLabel;
		public Core.Control TexQualityButton;
		public Core.Control TexQualityInfoButton;
		public Core.Control BackBackground;
		public Core.Control MoreButton;
		public Core.Control CardSelectButton;
		/// <summary>
		/// Card1Button to Card12Button are created by all five layouts. On desktop they are the
		/// first twelve of one row of thirty-two small buttons; the phone and tablet layouts give
		/// them larger sizes in two rows, or one row on tablet landscape.
		/// </summary>
		public Core.Control Card1Button;
		public Core.Control Card2Button;
		public Core.Control Card3Button;
		public Core.Control Card4Button;
		public Core.Control Card5Button;
		public Core.Control Card6Button;
		public Core.Control Card7Button;

		public Core.Control Card8Button;
		public Core.Control Card9Button;
		public Core.Control Card10Button;
		public Core.Control Card11Button;
		public Core.Control Card12Button;
		/// <summary>
		/// Card13Button to Card32Button are created only by AddDesktopControls; the phone and
		/// tablet methods neither set nor clear them, so after a switch away from desktop they keep
		/// their desktop references.
		/// </summary>
		public Core.Control Card13Button;
		public Core.Control Card14Button;
		public Core.Control Card15Button;
		public Core.Control Card16Button;
		public Core.Control Card17Button;
		public Core.Control Card18Button;
		public Core.Control Card19Button;
		public Core.Control Card20Button;
		public Core.Control Card21Button;
		public Core.Control Card22Button;
		public Core.Control Card23Button;
		public Core.Control Card24Button;
		public Core.Control Card25Button;
		public Core.Control Card26Button;
		public Core.Control Card27Button;
		public Core.Control Card28Button;
		public Core.Control Card29Button;
		public Core.Control Card30Button;
		public Core.Control Card31Button;
		public Core.Control Card32Button;
		/// <summary>
		/// The "+" controls for cards 21 to 32 are desktop-only and sit in their own row at y 420,
		/// below the top of the card row at y 405.
		/// </summary>
		public Core.Control Card21EditButton;
		public Core.Control Card22EditButton;
		public Core.Control Card23EditButton;
		public Core.Control Card24EditButton;
		public Core.Control Card25EditButton;
		public Core.Control Card26EditButton;
		public Core.Control Card27EditButton;
		public Core.Control Card28EditButton;
		public Core.Control Card29EditButton;
		public Core.Control Card30EditButton;
		public Core.Control Card31EditButton;
		public Core.Control Card32EditButton;
		/// <summary>
		/// CardsBackground2 and CardCustomButton exist only in the phone and tablet layouts;
		/// AddDesktopControls neither sets nor clears them.
		/// </summary>
		public Core.Control CardsBackground2;
		public Core.Control CardCustomButton;
		/// <summary>
		/// DeckCard1Button to DeckCard20Button form a grid of Text2 controls over CardsBackground
		/// in the phone and tablet layouts and are never made on desktop. Each phone and tablet Add
		/// method resets all twenty before building its own grid.
		/// </summary>
		public Core.Control DeckCard1Button;
		public Core.Control DeckCard2Button;
		public Core.Control DeckCard3Button;
		public Core.Control DeckCard4Button;
		public Core.Control DeckCard5Button;
		public Core.Control DeckCard6Button;
		public Core.Control DeckCard7Button;
		public Core.Control DeckCard8Button;
		public Core.Control DeckCard9Button;
		public Core.Control DeckCard10Button;
		public Core.Control DeckCard11Button;
		public Core.Control DeckCard12Button;
		public Core.Control DeckCard13Button;

		public Core.Control DeckCard14Button;
		public Core.Control DeckCard15Button;
		public Core.Control DeckCard16Button;
		public Core.Control DeckCard17Button;
		public Core.Control DeckCard18Button;
		public Core.Control DeckCard19Button;
		public Core.Control DeckCard20Button;

		/// <summary>
		/// Runs Initialize after the base constructor so that every UI field starts null, then
		/// attaches to the host if one was given. The closing check reads DeviceInfo from Screen
		/// whenever Screen is non-null. That covers a null e, where SetController is skipped; with
		/// e non-null, SetController has already set DeviceInfo and the check writes the same value
		/// again.
		/// </summary>
		public DeckWindowScreen(Core.MessageWindowManager d, Core.ScreenHost e) : base(d, e)
		{
			// Cleared by hand because Initialize resets only the window and control fields.
			DeviceInfo = null;
			// Initialize is the override further down; calling it here puts every control field at
			// null before any builder can run.
			Initialize();
			// A null host is accepted here and simply skips the attachment. Passing null to
			// SetController directly would fail its assertion and then dereference the null host.
			if (e != null)
				SetController(e);

			// Screen.Host is read only when Screen is set, so a screen built without a host and
			// without a Screen ends with DeviceInfo null.
			if (Screen != null)
				DeviceInfo = Screen.Host;
			return;
		}

		/// <summary>
		/// Same steps as the other constructor, for callers that have no MessageWindowManager; only
		/// the host is passed to the base.
		/// </summary>
		public DeckWindowScreen(Core.ScreenHost d) : base(d)
		{
			DeviceInfo = null;
			Initialize();
			if (d != null)
				SetController(d);

			if (Screen != null)
				DeviceInfo = Screen.Host;
			return;
		}

		/// <summary>
		/// Attaches this screen to host d and caches the host's screen and that screen's Host in
		/// Screen and DeviceInfo. The host and its screen must both be non-null. The assertion
		/// states this, and the lines after it dereference both without further checks, so a null
		/// would fail at d.GetScreen() or Screen.Host.
		/// </summary>
		public void SetController(Core.ScreenHost d)
		{
			Log2.Assert(d != null && d.GetScreen() != null, "");
			// The base attachment runs before Screen is replaced, so whatever the base does
			// happens with the old Screen value still in place.
			base.SetController(d);

			// Screen is taken from the host after the base call, and DeviceInfo is read from it at
			// once, so both fields always describe the same screen after this method returns.
			Screen = d.GetScreen();
			DeviceInfo = Screen.Host;

			return;
		}

		/// <summary>
		/// Attaches to host d, then asks it to enter the screen identified by e with this instance,
		/// and returns TryEnter's result unchanged. Because SetController runs first, Screen and
		/// DeviceInfo are already set when TryEnter is called.
		/// </summary>
		public bool OpenWithHost(Core.ScreenHost d, App.ScreenId e)
		{
			// Unlike the constructors, this method does not accept a null host; the assertion is
			// followed by calls on d.
			Log2.Assert(d != null, "");
			SetController(d);
			// The host receives this instance itself, already attached by the call above; whether
			// entering succeeds is left to TryEnter.
			return d.TryEnter(e, this);
		}

		/// <summary>
		/// Ignores the data argument entirely; no field of this screen changes when data is
		/// applied.
		/// </summary>
		public override void ApplyData(object d)
		{
			return;
		}

		/// <summary>
		/// Does nothing per update; controls are only created and placed by this class, never
		/// refreshed here.
		/// </summary>
		public override void Update()
		{
			return;
		}

		/// <summary>
		/// Ignores every view event passed in.
		/// </summary>
		public override void HandleEvent(Core.ScreenView d)
		{
			return;
		}

		/// <summary>
		/// Reports false for every control and every event; no control action is acted on by this
		/// class.
		/// </summary>
		public override bool Dispatch(Core.Control d, Core.Control.ControlEvent e)
		{
			return false;
		}

		/// <summary>
		/// Builds the deck UI on the manager's desktop. It returns false when the manager is null
		/// or when CreateDecksCollection returns null. A failure inside the window or control
		/// builders is only logged there, and Bind still returns true.
		/// </summary>
		public override bool Bind(Core.MessageWindowManager d)
		{
			if (d == null)
			{
				Log2.Error("No mwinp");
				return false;
			}

			// The desktop is passed explicitly, so CreateDecksCollection's own fallback applies
			// only when GetDesktop returns null. In that case it calls GetDesktop again, logs
			// "Could not get default desktop" and returns null, which makes Bind return false.
			if (CreateDecksCollection(d, d.GetDesktop()) == null)
				return false;

			return true;
		}

		/// <summary>
		/// Adds a "Decks" collection to e, or to the manager's desktop when e is null, sets the
		/// collection's layout from the manager, and builds the window for that layout. It returns
		/// the group, or null when the manager is null, no desktop is available or AddCollection
		/// fails; DecksCollection ends up holding the same value that is returned.
		/// </summary>
		public Core.WindowGroup CreateDecksCollection(Core.MessageWindowManager d, Core.CollectionManager e)
		{
			// Cleared before any check so that each early return leaves DecksCollection null
			// rather than pointing at a group from an earlier call.
			DecksCollection = null;
			if (d == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			// t6 is the collection manager that will own the new group: the caller's e when given,
			// otherwise the manager's desktop.
			Core.CollectionManager t6;
			if (e != null)
				t6 = e;
			else
			{
				// Fallback used only when the caller passed no collection manager; Bind always
				// passes one, so from Bind this branch runs only when GetDesktop returned null.
				t6 = d.GetDesktop();
				if (t6 == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			// Each call adds a collection named "Decks". Nothing in the shown code looks for or
			// removes one added by an earlier call, so calling this twice leaves both outcomes to
			// AddCollection.
			Core.WindowGroup t2
			    = t6.AddCollection("Decks");
			if (t2 != null)
			{
				// t4 records whether one of the five known layouts matched. The checks are
				// separate if statements, not an else chain, and each calls GetLayout() again; as
				// long as that value stays the same across the checks, at most one builder runs.
				bool t4 = false;
				// The group first takes the manager's layout. The chosen Create...Window call then
				// sets its own fixed layout on the group again, so the final value comes from the
				// builder. Example: if GetLayout reports a value none of the checks match, the
				// group is first set to that value and then to Desktop by the fallback builder.
				t2.SetLayout(d.GetLayout());
				// Each branch hands the new group to one builder, which creates "MainWin" in it
				// and fills its controls; the builder's return value is not used.
				if (d.GetLayout() == AppGame.Layout.Desktop)
				{
					CreateDesktopWindow(t2);
					t4 = true;
				}

				if (d.GetLayout() == AppGame.Layout.PhonePortrait)
				{
					CreatePhonePortraitWindow(t2);
					t4 = true;
				}

				if (d.GetLayout() == AppGame.Layout.PhoneLandscape)
				{
					CreatePhoneLandscapeWindow(t2);
					t4 = true;
				}

				if (d.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					CreateTabletPortraitWindow(t2);
					t4 = true;
				}

				if (d.GetLayout() == AppGame.Layout.TabletLandscape)
				{
					CreateTabletLandscapeWindow(t2);
					t4 = true;
				}

				// Fallback for any layout value not matched above: the desktop window is built,
				// and because CreateDesktopWindow sets the group's layout to Desktop, the group is
				// marked Desktop whatever the manager reported.
				if (!t4)
				{
					CreateDesktopWindow(t2);
				}
			}
			else
			{
				// Only a failed AddCollection reaches this error return; window or control
				// failures inside the builders are logged by them and do not change the result.
				Log2.Error("Could not create collection 'Decks'");
				return null;
			}

			// Stored and returned even if the builder could not create its window, so a non-null
			// result guarantees the group exists but not that it holds "MainWin".
			DecksCollection = t2;
			return t2;
		}

		/// <summary>
		/// Adds the controls for layout d to the existing window e without creating a window or
		/// changing any group's layout. It returns false only for a null window. Otherwise it
		/// returns true even when the chosen Add method reported a failure, because t3 is set
		/// regardless of that result. The Add methods reset their fields but remove nothing from
		/// the window, so calling this on a filled window depends on how AddControl treats repeated
		/// names.
		/// </summary>
		public bool ArrangeForLayout(AppGame.Layout d, Core.Window e)
		{
			if (e == null)
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			// t3 marks that some layout was handled. Unknown layout values fall through to the
			// desktop controls below, matching the fallback in CreateDecksCollection.
			bool t3 = false;
			if (d == AppGame.Layout.Desktop)
			{
				// The Add method's boolean result is discarded here; its own log message is the
				// only sign of a failed control.
				AddDesktopControls(e);
				t3 = true;
			}

			if (d == AppGame.Layout.PhonePortrait)
			{
				AddPhonePortraitControls(e);
				t3 = true;
			}

			if (d == AppGame.Layout.PhoneLandscape)
			{
				AddPhoneLandscapeControls(e);
				t3 = true;
			}

			if (d == AppGame.Layout.TabletPortrait)
			{
				AddTabletPortraitControls(e);
				t3 = true;
			}

			if (d == AppGame.Layout.TabletLandscape)
			{
				AddTabletLandscapeControls(e);
				t3 = true;
			}

			// Reached for any layout value outside the five checked above, so every non-null
			// window gets some set of controls.
			if (!t3)
			{
				AddDesktopControls(e);
				t3 = true;
			}

			return t3;
		}

		/// <summary>
		/// Creates the 640 by 450 "MainWin" window for the desktop layout at y 30 in group d,
		/// styles it, fills it through AddDesktopControls and sets this screen as its popup menu.
		/// It returns null only when AddWindow fails; a control failure is logged and the window is
		/// still returned. d must be non-null, since it is used without a check.
		/// </summary>
		public Core.Window CreateDesktopWindow(Core.WindowGroup d)
		{
			// Cleared before the window is requested so a failed AddWindow leaves MainWindow null
			// instead of an earlier window.
			MainWindow = null;
			// Top y plus height is 30 + 450 = 480 here, and every builder's options keep that sum:
			// 50 + 430, 55 + 425, 35 + 445 and 40 + 440. The bottom edge therefore stays at 480
			// while the top moves per layout; X 0 and width 640 are the same in all five. Desktop
			// and both tablet builders use "MWIN_TEXBUT_NONE" as border texture, while the phone
			// builders use "MWIN_TEXBUT_DEFAULT".
			Core.Window.WindowOptions t0
			    = new Core.Window.WindowOptions(){
			Placement = Core.Window.WindowPlacement.Default,
			X = 0.0f,
			Y = 30.0f,
			Width = 640.0f,
			Height = 450.0f,
			DragMode = Core.Window.DragMode.None,
			HasHideButton = true,
			HasExtraButton = false,
			HasTitleBar = true,
			BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
			Font = "Main",
			BorderTexture = "MWIN_TEXBUT_NONE",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			Title = "Card Decks",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "Options_DecksTitle",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null};

			// The group is marked Desktop before the window is added. This also replaces the
			// layout CreateDecksCollection stored when it reached this builder through its
			// fallback.
			d.SetLayout(AppGame.Layout.Desktop);
			MainWindow
			    = d.AddWindow("MainWin", t0);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			// Window-wide styling shared by all five builders: the first three colour values 1
			// with a fourth of 0.8, unit scale, centred text and both scroll limits set to 0.
			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// Controls are added before SetPopupMenu; a false result is only logged, and the
			// window is still given this screen as popup menu and returned.
			if (!AddDesktopControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Places the desktop layout's controls on the window's first group: a background panel,
		/// the deck list and its action buttons, two option rows each with a label, a value control
		/// and a "?" button, and a bottom strip of 32 card buttons and 12 "+" buttons. Each
		/// AddControl call takes a name, kind, texture, text, then x, y, width and height. A null
		/// from AddControl is noted in t0 and building carries on, so one failure still leaves
		/// every other control made, and the method then returns false.
		/// </summary>
		public bool AddDesktopControls(Core.Window d)
		{
			// Resets only the fields this layout creates. CardsBackground2, CardCustomButton and
			// the DeckCard fields are not touched, so after a switch from a phone or tablet layout
			// through ArrangeForLayout they still hold that layout's references.
			BackgroundPanel = null;
			SetButton = null;
			DeckButton = null;
			LoadButton = null;
			NewButton = null;
			EditButton = null;
			DeleteButton = null;
			CardsBackground = null;
			PrintButton = null;
			UploadButton = null;
			UnlockButton = null;
			FourColsLockLabel = null;
			FourColsLockButton = null;
			FourColsLockInfoButton = null;
			TexQualityLabel = null;
			TexQualityButton = null;
			TexQualityInfoButton = null;
			BackBackground = null;
			MoreButton = null;
			CardSelectButton = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;
			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			Card13Button = null;
			Card14Button = null;
			Card15Button = null;
			Card16Button = null;
			Card17Button = null;
			Card18Button = null;
			Card19Button = null;
			Card20Button = null;
			Card21Button = null;
			Card22Button = null;
			Card23Button = null;
			Card24Button = null;
			Card25Button = null;
			Card26Button = null;
			Card27Button = null;
			Card28Button = null;
			Card29Button = null;
			Card30Button = null;
			Card31Button = null;
			Card32Button = null;
			Card21EditButton = null;
			Card22EditButton = null;
			Card23EditButton = null;
			Card24EditButton = null;
			Card25EditButton = null;
			Card26EditButton = null;
			Card27EditButton = null;
			Card28EditButton = null;
			Card29EditButton = null;
			Card30EditButton = null;
			Card31EditButton = null;
			Card32EditButton = null;

			// The null check comes after the resets, so even a call with no window clears all of
			// these fields before returning false.
			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}

			// t0 stays true only if every AddControl call below returns a control.
			bool t0 = true;
			// GetFirstGroup() is called again for each control and its result is not checked for
			// null. The panel covers x 88 to 553 and y 10 to 360, enclosing the controls from
			// SetButton (x 99 to 542) down to the texture-quality row at y 330 to 351.
			BackgroundPanel = d.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 88.0f, 10.0f, 465.0f, 350.0f);
			if (BackgroundPanel != null)
			{
				// Every control is styled right after creation with font "Main", a colour, a scale
				// and an alignment. Throughout the class the first three colour values are 1 and
				// only the fourth varies, here 0.7 with a 1.1 by 1.2 scale.
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1, 1, 1, 0.7f);
				BackgroundPanel.SetScale(1.1f, 1.2f);
				BackgroundPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// An Input2 control 443 wide across the top starting from x 99, with empty initial
			// text; the deck list below starts at the same x.
			SetButton = d.GetFirstGroup().AddControl("Set", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 99.0f, 20.0f, 443.0f, 27.0f);
			if (SetButton != null)
				{
				SetButton.SetFont("Main");
				SetButton.SetColour(1, 1, 1, 0.7f);
				SetButton.SetScale(1.1f, 1.2f);
				SetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The deck list is a List control, 181 by 230, whose initial text is "Unset"; every
			// layout creates DeckButton as a List with that text. The action buttons to its right
			// start at x 287.
			DeckButton = d.GetFirstGroup().AddControl("Deck", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "Unset", 99.0f, 55.0f, 181.0f, 230.0f);
			if (DeckButton != null)
			{
				DeckButton.SetFont("Main");
				DeckButton.SetColour(1, 1, 1, 0.7f);
				DeckButton.SetScale(1.1f, 1.2f);
				DeckButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Load and Unlock share the row at y 295, just under the deck list, which ends at 55 +
			// 230 = 285. Unlike the other action buttons they use a fourth colour value of 0.8 and
			// unit scale.
			LoadButton = d.GetFirstGroup().AddControl("Load", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Load Deck", 100.0f, 295.0f, 80.0f, 22.0f);
			if (LoadButton != null)
			{
				LoadButton.SetFont("Main");
				LoadButton.SetColour(1, 1, 1, 0.8f);
				LoadButton.SetScale(1, 1);
				LoadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				// Buttons showing a word get a text key after creation in addition to the literal
				// text passed to AddControl; all keys in this class start with "Decks_".
				LoadButton.SetTextKey("Decks_Load");
			}
			else
				t0 = false;

			// New, Edit and Delete line up at y 55 to the right of the list, spanning x 287 to
			// 416, 435 to 495 and 504 to 541.
			NewButton = d.GetFirstGroup().AddControl("New", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Create New Deck", 287.0f, 55.0f, 129.0f, 22.0f);
			if (NewButton != null)
			{
				NewButton.SetFont("Main");
				NewButton.SetColour(1, 1, 1, 0.7f);
				NewButton.SetScale(1.1f, 1.2f);
				NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				NewButton.SetTextKey("Decks_New");
			}
			else
				t0 = false;

			EditButton = d.GetFirstGroup().AddControl("Edit", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Edit", 435.0f, 55.0f, 60.0f, 22.0f);
			if (EditButton != null)
			{
				EditButton.SetFont("Main");
				EditButton.SetColour(1, 1, 1, 0.7f);
				EditButton.SetScale(1.1f, 1.2f);
				EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				EditButton.SetTextKey("Decks_Edit");
			}
			else
				t0 = false;

			DeleteButton = d.GetFirstGroup().AddControl("Delete", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete", 504.0f, 55.0f, 37.0f, 22.0f);
			if (DeleteButton != null)
			{
				DeleteButton.SetFont("Main");
				DeleteButton.SetColour(1, 1, 1, 0.7f);
				// Delete, the narrowest action button at 37 wide, is scaled to 0.9 by 0.9 instead
				// of the 1.1 by 1.2 used by its neighbours.
				DeleteButton.SetScale(0.9f, 0.9f);
				DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DeleteButton.SetTextKey("Decks_Delete");
			}
			else
				t0 = false;

			// CardsBackground covers x 285 to 542 and y 80 to 255, under the New, Edit and Delete
			// row. Print and Upload at x 292.66 sit inside it at y 199 and 227, and Upload ends at
			// 249.
			CardsBackground = d.GetFirstGroup().AddControl("CardsBg", Core.Control.ControlKind.Text2, "Black", "", 285.0f, 80.0f, 257.0f, 175.0f);
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1, 1, 1, 0.7f);
				CardsBackground.SetScale(1.1f, 1.2f);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			PrintButton = d.GetFirstGroup().AddControl("Print", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Print", 292.66f, 199.0f, 63.0f, 22.0f);
			if (PrintButton != null)
			{
				PrintButton.SetFont("Main");
				PrintButton.SetColour(1, 1, 1, 0.7f);
				PrintButton.SetScale(1.1f, 1.2f);
				PrintButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				PrintButton.SetTextKey("Decks_Print");
			}
			else
				t0 = false;

			UploadButton = d.GetFirstGroup().AddControl("Upload", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Upload", 292.66f, 227.0f, 63.0f, 22.0f);
			if (UploadButton != null)
			{
				UploadButton.SetFont("Main");
				UploadButton.SetColour(1, 1, 1, 0.7f);
				UploadButton.SetScale(1.1f, 1.2f);
				UploadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				UploadButton.SetTextKey("Decks_Upload");
			}
			else
				t0 = false;

			UnlockButton = d.GetFirstGroup().AddControl("Unlock", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Unlock", 225.0f, 295.0f, 55.0f, 22.0f);
			if (UnlockButton != null)
			{
				UnlockButton.SetFont("Main");
				UnlockButton.SetColour(1, 1, 1, 0.8f);
				UnlockButton.SetScale(1, 1);
				UnlockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				UnlockButton.SetTextKey("Decks_Unlock");
			}
			else
				t0 = false;

			// The four-colour row at y 264 has three parts: a right-aligned label from x 290 to
			// 445, an Input2 value control from 450 to 520 starting as "Unset", and a "?" button
			// from 527.06 to 547.06.
			FourColsLockLabel = d.GetFirstGroup().AddControl("FourColsLockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "4 Colour Decks", 290.0f, 264.0f, 155.0f, 21.0f);
			if (FourColsLockLabel != null)
			{
				FourColsLockLabel.SetFont("Main");
				FourColsLockLabel.SetColour(1, 1, 1, 0.8f);
				FourColsLockLabel.SetScale(1, 1);
				FourColsLockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				// The desktop label uses the literal "4 Colour Decks" and the key
				// Decks_Lock4ColsText. The phone and tablet labels use "Use 4 Colours when
				// applicable" with the key Decks_FourColsLockText.
				FourColsLockLabel.SetTextKey("Decks_Lock4ColsText");
			}
			else
				t0 = false;

			// Same Input2 kind and initial text "Unset" as in every other layout; only position,
			// size and styling differ between layouts.
			FourColsLockButton = d.GetFirstGroup().AddControl("FourColsLock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset", 450.0f, 264.0f, 70.0f, 21.0f);
			if (FourColsLockButton != null)
			{
				FourColsLockButton.SetFont("Main");
				FourColsLockButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockButton.SetScale(1, 1);
				FourColsLockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The "?" buttons get no text key; their literal text is the single character shown.
			FourColsLockInfoButton = d.GetFirstGroup().AddControl("FourColsLockInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 527.06f, 264.0f, 20.0f, 21.0f);
			if (FourColsLockInfoButton != null)
			{
				FourColsLockInfoButton.SetFont("Main");
				FourColsLockInfoButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockInfoButton.SetScale(1, 1);
				FourColsLockInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The texture-quality row at y 330 follows the same three-part pattern: a
			// right-aligned label from x 90 to 265, a value control starting exactly at 265 and
			// ending at 520, and a "?" at 527.35. Unlike the four-colour row, these use 0.7 and
			// the 1.1 by 1.2 scale.
			TexQualityLabel = d.GetFirstGroup().AddControl("TexQualText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Deck Texture Quality", 90.0f, 330.0f, 175.0f, 21.0f);
			if (TexQualityLabel != null)
			{
				TexQualityLabel.SetFont("Main");
				TexQualityLabel.SetColour(1, 1, 1, 0.7f);
				TexQualityLabel.SetScale(1.1f, 1.2f);
				TexQualityLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				TexQualityLabel.SetTextKey("Decks_TexQualText");
			}
			else
				t0 = false;

			// Value control for the texture setting, created with empty text, while the
			// four-colour value control starts as "Unset".
			TexQualityButton = d.GetFirstGroup().AddControl("TexQual", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 265.0f, 330.0f, 255.0f, 21.0f);
			if (TexQualityButton != null)
			{
				TexQualityButton.SetFont("Main");
				TexQualityButton.SetColour(1, 1, 1, 0.7f);
				TexQualityButton.SetScale(1.1f, 1.2f);
				TexQualityButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			TexQualityInfoButton = d.GetFirstGroup().AddControl("TexQualInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 527.35f, 330.0f, 20.0f, 21.0f);
			if (TexQualityInfoButton != null)
			{
				TexQualityInfoButton.SetFont("Main");
				TexQualityInfoButton.SetColour(1, 1, 1, 0.7f);
				TexQualityInfoButton.SetScale(1.1f, 1.2f);
				TexQualityInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// A small 39.78 by 45.4 panel with texture "Back1" in the lower left, from y 355 to
			// about 400.4. It lies left of CardSelectButton at x 62.92 and MoreButton at x 95,
			// which share the row at y 375.
			BackBackground = d.GetFirstGroup().AddControl("BackBg", Core.Control.ControlKind.Text2, "Back1", "", 15.2f, 355.0f, 39.78f, 45.4f);
			if (BackBackground != null)
			{
				BackBackground.SetFont("Main");
				BackBackground.SetColour(1, 1, 1, 0.7f);
				BackBackground.SetScale(1.1f, 1.2f);
				BackBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// MoreButton and CardSelectButton are the only desktop controls with auto-fit turned
			// on; CardSelectButton starts with no text.
			MoreButton = d.GetFirstGroup().AddControl("More", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "More...", 95.0f, 375.0f, 75.0f, 20.0f);
			if (MoreButton != null)
			{
				MoreButton.SetAutoFit(true);
				MoreButton.SetFont("Main");
				MoreButton.SetColour(1, 1, 1, 0.8f);
				MoreButton.SetScale(1, 1);
				MoreButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MoreButton.SetTextKey("Decks_More");
			}
			else
				t0 = false;

			CardSelectButton = d.GetFirstGroup().AddControl("CardSel", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 62.92f, 375.0f, 20.5f, 20.0f);
			if (CardSelectButton != null)
			{
				CardSelectButton.SetAutoFit(true);
				CardSelectButton.SetFont("Main");
				CardSelectButton.SetColour(1, 1, 1, 0.7f);
				CardSelectButton.SetScale(1.1f, 1.2f);
				CardSelectButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card buttons 1 to 32 form one row at y 405. Each is 15 by 17, uses texture "Main"
			// and starts empty. The x positions step by about 18.62 (23.87, 42.5, 61.12, ...), so
			// Card32 starts at 23.87 + 31 × 18.62 ≈ 601.1, written as 601.13, and ends near 616,
			// inside the 640-wide window. Every x is written out individually, so adding or
			// removing a button means shifting the later positions by hand.
			Card1Button = d.GetFirstGroup().AddControl("Card1", Core.Control.ControlKind.Button, "Main", "", 23.87f, 405.0f, 15.0f, 17.0f);
			if (Card1Button != null)
			{
				Card1Button.SetFont("Main");
				Card1Button.SetColour(1, 1, 1, 0.7f);
				Card1Button.SetScale(1.1f, 1.2f);
				Card1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card2Button = d.GetFirstGroup().AddControl("Card2", Core.Control.ControlKind.Button, "Main", "", 42.5f, 405.0f, 15.0f, 17.0f);
			if (Card2Button != null)
			{
				Card2Button.SetFont("Main");
				Card2Button.SetColour(1, 1, 1, 0.7f);
				Card2Button.SetScale(1.1f, 1.2f);
				Card2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card3Button = d.GetFirstGroup().AddControl("Card3", Core.Control.ControlKind.Button, "Main", "", 61.12f, 405.0f, 15.0f, 17.0f);
			if (Card3Button != null)
			{
				Card3Button.SetFont("Main");
				Card3Button.SetColour(1, 1, 1, 0.7f);
				Card3Button.SetScale(1.1f, 1.2f);
				Card3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card4Button = d.GetFirstGroup().AddControl("Card4", Core.Control.ControlKind.Button, "Main", "", 79.74f, 405.0f, 15.0f, 17.0f);
			if (Card4Button != null)
			{
				Card4Button.SetFont("Main");
				Card4Button.SetColour(1, 1, 1, 0.7f);
				Card4Button.SetScale(1.1f, 1.2f);
				Card4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card5Button = d.GetFirstGroup().AddControl("Card5", Core.Control.ControlKind.Button, "Main", "", 98.36f, 405.0f, 15.0f, 17.0f);
			if (Card5Button != null)
			{
				Card5Button.SetFont("Main");
				Card5Button.SetColour(1, 1, 1, 0.7f);
				Card5Button.SetScale(1.1f, 1.2f);
				Card5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card6Button = d.GetFirstGroup().AddControl("Card6", Core.Control.ControlKind.Button, "Main", "", 116.98f, 405.0f, 15.0f, 17.0f);
			if (Card6Button != null)
			{
				Card6Button.SetFont("Main");
				Card6Button.SetColour(1, 1, 1, 0.7f);
				Card6Button.SetScale(1.1f, 1.2f);
				Card6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card7Button = d.GetFirstGroup().AddControl("Card7", Core.Control.ControlKind.Button, "Main", "", 135.6f, 405.0f, 15.0f, 17.0f);
			if (Card7Button != null)
			{
				Card7Button.SetFont("Main");
				Card7Button.SetColour(1, 1, 1, 0.7f);
				Card7Button.SetScale(1.1f, 1.2f);
				Card7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card8Button = d.GetFirstGroup().AddControl("Card8", Core.Control.ControlKind.Button, "Main", "", 154.22f, 405.0f, 15.0f, 17.0f);
			if (Card8Button != null)
			{
				Card8Button.SetFont("Main");
				Card8Button.SetColour(1, 1, 1, 0.7f);
				Card8Button.SetScale(1.1f, 1.2f);
				Card8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card9Button = d.GetFirstGroup().AddControl("Card9", Core.Control.ControlKind.Button, "Main", "", 172.84f, 405.0f, 15.0f, 17.0f);
			if (Card9Button != null)
			{
				Card9Button.SetFont("Main");
				Card9Button.SetColour(1, 1, 1, 0.7f);
				Card9Button.SetScale(1.1f, 1.2f);
				Card9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card10Button = d.GetFirstGroup().AddControl("Card10", Core.Control.ControlKind.Button, "Main", "", 191.46f, 405.0f, 15.0f, 17.0f);
			if (Card10Button != null)
			{
				Card10Button.SetFont("Main");
				Card10Button.SetColour(1, 1, 1, 0.7f);
				Card10Button.SetScale(1.1f, 1.2f);
				Card10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card11Button = d.GetFirstGroup().AddControl("Card11", Core.Control.ControlKind.Button, "Main", "", 210.08f, 405.0f, 15.0f, 17.0f);
			if (Card11Button != null)
			{
				Card11Button.SetFont("Main");
				Card11Button.SetColour(1, 1, 1, 0.7f);
				Card11Button.SetScale(1.1f, 1.2f);
				Card11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card12Button = d.GetFirstGroup().AddControl("Card12", Core.Control.ControlKind.Button, "Main", "", 228.71f, 405.0f, 15.0f, 17.0f);
			if (Card12Button != null)
			{
				Card12Button.SetFont("Main");
				Card12Button.SetColour(1, 1, 1, 0.7f);
				Card12Button.SetScale(1.1f, 1.2f);
				Card12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card13Button = d.GetFirstGroup().AddControl("Card13", Core.Control.ControlKind.Button, "Main", "", 247.33f, 405.0f, 15.0f, 17.0f);
			if (Card13Button != null)
			{
				Card13Button.SetFont("Main");
				Card13Button.SetColour(1, 1, 1, 0.7f);
				Card13Button.SetScale(1.1f, 1.2f);
				Card13Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card14Button = d.GetFirstGroup().AddControl("Card14", Core.Control.ControlKind.Button, "Main", "", 265.95f, 405.0f, 15.0f, 17.0f);
			if (Card14Button != null)
			{
				Card14Button.SetFont("Main");
				Card14Button.SetColour(1, 1, 1, 0.7f);
				Card14Button.SetScale(1.1f, 1.2f);
				Card14Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card15Button = d.GetFirstGroup().AddControl("Card15", Core.Control.ControlKind.Button, "Main", "", 284.57f, 405.0f, 15.0f, 17.0f);
			if (Card15Button != null)
			{
				Card15Button.SetFont("Main");
				Card15Button.SetColour(1, 1, 1, 0.7f);
				Card15Button.SetScale(1.1f, 1.2f);
				Card15Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card16Button = d.GetFirstGroup().AddControl("Card16", Core.Control.ControlKind.Button, "Main", "", 303.19f, 405.0f, 15.0f, 17.0f);
			if (Card16Button != null)
			{
				Card16Button.SetFont("Main");
				Card16Button.SetColour(1, 1, 1, 0.7f);
				Card16Button.SetScale(1.1f, 1.2f);
				Card16Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card17Button = d.GetFirstGroup().AddControl("Card17", Core.Control.ControlKind.Button, "Main", "", 321.81f, 405.0f, 15.0f, 17.0f);
			if (Card17Button != null)
			{
				Card17Button.SetFont("Main");
				Card17Button.SetColour(1, 1, 1, 0.7f);
				Card17Button.SetScale(1.1f, 1.2f);
				Card17Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card18Button = d.GetFirstGroup().AddControl("Card18", Core.Control.ControlKind.Button, "Main", "", 340.43f, 405.0f, 15.0f, 17.0f);
			if (Card18Button != null)
			{
				Card18Button.SetFont("Main");
				Card18Button.SetColour(1, 1, 1, 0.7f);
				Card18Button.SetScale(1.1f, 1.2f);
				Card18Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card19Button = d.GetFirstGroup().AddControl("Card19", Core.Control.ControlKind.Button, "Main", "", 359.05f, 405.0f, 15.0f, 17.0f);
			if (Card19Button != null)
			{
				Card19Button.SetFont("Main");
				Card19Button.SetColour(1, 1, 1, 0.7f);
				Card19Button.SetScale(1.1f, 1.2f);
				Card19Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card20Button = d.GetFirstGroup().AddControl("Card20", Core.Control.ControlKind.Button, "Main", "", 377.67f, 405.0f, 15.0f, 17.0f);
			if (Card20Button != null)
			{
				Card20Button.SetFont("Main");
				Card20Button.SetColour(1, 1, 1, 0.7f);
				Card20Button.SetScale(1.1f, 1.2f);
				Card20Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card21Button through Card32Button, the last twelve of the row, are the ones with
			// same-numbered "+" controls created after the row.
			Card21Button = d.GetFirstGroup().AddControl("Card21", Core.Control.ControlKind.Button, "Main", "", 396.29f, 405.0f, 15.0f, 17.0f);
			if (Card21Button != null)
			{
				Card21Button.SetFont("Main");
				Card21Button.SetColour(1, 1, 1, 0.7f);
				Card21Button.SetScale(1.1f, 1.2f);
				Card21Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card22Button = d.GetFirstGroup().AddControl("Card22", Core.Control.ControlKind.Button, "Main", "", 414.92f, 405.0f, 15.0f, 17.0f);
			if (Card22Button != null)
			{
				Card22Button.SetFont("Main");
				Card22Button.SetColour(1, 1, 1, 0.7f);
				Card22Button.SetScale(1.1f, 1.2f);
				Card22Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card23Button = d.GetFirstGroup().AddControl("Card23", Core.Control.ControlKind.Button, "Main", "", 433.54f, 405.0f, 15.0f, 17.0f);
			if (Card23Button != null)
			{
				Card23Button.SetFont("Main");
				Card23Button.SetColour(1, 1, 1, 0.7f);
				Card23Button.SetScale(1.1f, 1.2f);
				Card23Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card24Button = d.GetFirstGroup().AddControl("Card24", Core.Control.ControlKind.Button, "Main", "", 452.16f, 405.0f, 15.0f, 17.0f);
			if (Card24Button != null)
			{
				Card24Button.SetFont("Main");
				Card24Button.SetColour(1, 1, 1, 0.7f);
				Card24Button.SetScale(1.1f, 1.2f);
				Card24Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card25Button = d.GetFirstGroup().AddControl("Card25", Core.Control.ControlKind.Button, "Main", "", 470.78f, 405.0f, 15.0f, 17.0f);
			if (Card25Button != null)
			{
				Card25Button.SetFont("Main");
				Card25Button.SetColour(1, 1, 1, 0.7f);
				Card25Button.SetScale(1.1f, 1.2f);
				Card25Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card26Button = d.GetFirstGroup().AddControl("Card26", Core.Control.ControlKind.Button, "Main", "", 489.4f, 405.0f, 15.0f, 17.0f);
			if (Card26Button != null)
			{
				Card26Button.SetFont("Main");
				Card26Button.SetColour(1, 1, 1, 0.7f);
				Card26Button.SetScale(1.1f, 1.2f);
				Card26Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card27Button = d.GetFirstGroup().AddControl("Card27", Core.Control.ControlKind.Button, "Main", "", 508.02f, 405.0f, 15.0f, 17.0f);
			if (Card27Button != null)
			{
				Card27Button.SetFont("Main");
				Card27Button.SetColour(1, 1, 1, 0.7f);
				Card27Button.SetScale(1.1f, 1.2f);
				Card27Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card28Button = d.GetFirstGroup().AddControl("Card28", Core.Control.ControlKind.Button, "Main", "", 526.64f, 405.0f, 15.0f, 17.0f);
			if (Card28Button != null)
			{
				Card28Button.SetFont("Main");
				Card28Button.SetColour(1, 1, 1, 0.7f);
				Card28Button.SetScale(1.1f, 1.2f);
				Card28Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card29Button = d.GetFirstGroup().AddControl("Card29", Core.Control.ControlKind.Button, "Main", "", 545.26f, 405.0f, 15.0f, 17.0f);
			if (Card29Button != null)
			{
				Card29Button.SetFont("Main");
				Card29Button.SetColour(1, 1, 1, 0.7f);
				Card29Button.SetScale(1.1f, 1.2f);
				Card29Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card30Button = d.GetFirstGroup().AddControl("Card30", Core.Control.ControlKind.Button, "Main", "", 563.88f, 405.0f, 15.0f, 17.0f);
			if (Card30Button != null)
			{
				Card30Button.SetFont("Main");
				Card30Button.SetColour(1, 1, 1, 0.7f);
				Card30Button.SetScale(1.1f, 1.2f);
				Card30Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card31Button = d.GetFirstGroup().AddControl("Card31", Core.Control.ControlKind.Button, "Main", "", 582.5f, 405.0f, 15.0f, 17.0f);
			if (Card31Button != null)
			{
				Card31Button.SetFont("Main");
				Card31Button.SetColour(1, 1, 1, 0.7f);
				Card31Button.SetScale(1.1f, 1.2f);
				Card31Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Last card button; its right edge at 601.13 + 15 = 616.13 is the rightmost point of
			// the row.
			Card32Button = d.GetFirstGroup().AddControl("Card32", Core.Control.ControlKind.Button, "Main", "", 601.13f, 405.0f, 15.0f, 17.0f);
			if (Card32Button != null)
			{
				Card32Button.SetFont("Main");
				Card32Button.SetColour(1, 1, 1, 0.7f);
				Card32Button.SetScale(1.1f, 1.2f);
				Card32Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The "+" controls are 14 by 16, use a fourth colour value of 0.8 and a 1.3 scale, and
			// step about 29.78 in x from 208.78 to 536.33, so the last ends at 550.33.
			Card21EditButton = d.GetFirstGroup().AddControl("Card21Edit", Core.Control.ControlKind.Button, "Main", "+", 208.78f, 420.0f, 14.0f, 16.0f);
			if (Card21EditButton != null)
			{
				Card21EditButton.SetFont("Main");
				Card21EditButton.SetColour(1, 1, 1, 0.8f);
				Card21EditButton.SetScale(1.3f, 1.3f);
				Card21EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card22EditButton = d.GetFirstGroup().AddControl("Card22Edit", Core.Control.ControlKind.Button, "Main", "+", 238.56f, 420.0f, 14.0f, 16.0f);
			if (Card22EditButton != null)
			{
				Card22EditButton.SetFont("Main");
				Card22EditButton.SetColour(1, 1, 1, 0.8f);
				Card22EditButton.SetScale(1.3f, 1.3f);
				Card22EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card23EditButton = d.GetFirstGroup().AddControl("Card23Edit", Core.Control.ControlKind.Button, "Main", "+", 268.33f, 420.0f, 14.0f, 16.0f);
			if (Card23EditButton != null)
			{
				Card23EditButton.SetFont("Main");
				Card23EditButton.SetColour(1, 1, 1, 0.8f);
				Card23EditButton.SetScale(1.3f, 1.3f);
				Card23EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card24EditButton = d.GetFirstGroup().AddControl("Card24Edit", Core.Control.ControlKind.Button, "Main", "+", 298.11f, 420.0f, 14.0f, 16.0f);
			if (Card24EditButton != null)
			{
				Card24EditButton.SetFont("Main");
				Card24EditButton.SetColour(1, 1, 1, 0.8f);
				Card24EditButton.SetScale(1.3f, 1.3f);
				Card24EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card25EditButton = d.GetFirstGroup().AddControl("Card25Edit", Core.Control.ControlKind.Button, "Main", "+", 327.89f, 420.0f, 14.0f, 16.0f);
			if (Card25EditButton != null)
			{
				Card25EditButton.SetFont("Main");
				Card25EditButton.SetColour(1, 1, 1, 0.8f);
				Card25EditButton.SetScale(1.3f, 1.3f);
				Card25EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card26EditButton = d.GetFirstGroup().AddControl("Card26Edit", Core.Control.ControlKind.Button, "Main", "+", 357.67f, 420.0f, 14.0f, 16.0f);
			if (Card26EditButton != null)
			{
				Card26EditButton.SetFont("Main");
				Card26EditButton.SetColour(1, 1, 1, 0.8f);
				Card26EditButton.SetScale(1.3f, 1.3f);
				Card26EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card27EditButton = d.GetFirstGroup().AddControl("Card27Edit", Core.Control.ControlKind.Button, "Main", "+", 387.44f, 420.0f, 14.0f, 16.0f);
			if (Card27EditButton != null)
			{
				Card27EditButton.SetFont("Main");
				Card27EditButton.SetColour(1, 1, 1, 0.8f);
				Card27EditButton.SetScale(1.3f, 1.3f);
				Card27EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card28EditButton = d.GetFirstGroup().AddControl("Card28Edit", Core.Control.ControlKind.Button, "Main", "+", 417.22f, 420.0f, 14.0f, 16.0f);
			if (Card28EditButton != null)
			{
				Card28EditButton.SetFont("Main");
				Card28EditButton.SetColour(1, 1, 1, 0.8f);
				Card28EditButton.SetScale(1.3f, 1.3f);
				Card28EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card29EditButton = d.GetFirstGroup().AddControl("Card29Edit", Core.Control.ControlKind.Button, "Main", "+", 447.0f, 420.0f, 14.0f, 16.0f);
			if (Card29EditButton != null)
			{
				Card29EditButton.SetFont("Main");
				Card29EditButton.SetColour(1, 1, 1, 0.8f);
				Card29EditButton.SetScale(1.3f, 1.3f);
				Card29EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card30EditButton = d.GetFirstGroup().AddControl("Card30Edit", Core.Control.ControlKind.Button, "Main", "+", 476.77f, 420.0f, 14.0f, 16.0f);
			if (Card30EditButton != null)
			{
				Card30EditButton.SetFont("Main");
				Card30EditButton.SetColour(1, 1, 1, 0.8f);
				Card30EditButton.SetScale(1.3f, 1.3f);
				Card30EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card31EditButton = d.GetFirstGroup().AddControl("Card31Edit", Core.Control.ControlKind.Button, "Main", "+", 506.55f, 420.0f, 14.0f, 16.0f);
			if (Card31EditButton != null)
			{
				Card31EditButton.SetFont("Main");
				Card31EditButton.SetColour(1, 1, 1, 0.8f);
				Card31EditButton.SetScale(1.3f, 1.3f);
				Card31EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card32EditButton = d.GetFirstGroup().AddControl("Card32Edit", Core.Control.ControlKind.Button, "Main", "+", 536.33f, 420.0f, 14.0f, 16.0f);
			if (Card32EditButton != null)
			{
				Card32EditButton.SetFont("Main");
				Card32EditButton.SetColour(1, 1, 1, 0.8f);
				Card32EditButton.SetScale(1.3f, 1.3f);
				Card32EditButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// One log line covers any number of failed controls; CreateDesktopWindow logs again
			// when it receives false.
			if (!t0)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Phone-portrait counterpart of CreateDesktopWindow, following the same steps: clear
		/// MainWindow, set the group's layout, add "MainWin", style it, add controls and set the
		/// popup menu. Here the window sits at y 50, is 430 high and uses "MWIN_TEXBUT_DEFAULT" as
		/// border texture.
		/// </summary>
		public Core.Window CreatePhonePortraitWindow(Core.WindowGroup d)
		{
			// As on desktop, cleared first so a failed AddWindow leaves MainWindow null.
			MainWindow = null;
			Core.Window.WindowOptions t0
			    = new Core.Window.WindowOptions(){
			Placement = Core.Window.WindowPlacement.Default,
			X = 0.0f,
			Y = 50.0f,
			Width = 640.0f,
			Height = 430.0f,
			DragMode = Core.Window.DragMode.None,
			HasHideButton = true,
			HasExtraButton = false,
			HasTitleBar = true,
			BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
			Font = "Main",
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			Title = "Card Decks",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "Options_DecksTitle",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null};

			// Marks the group PhonePortrait before the window is added.
			d.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow
			    = d.AddWindow("MainWin", t0);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A control failure is only logged; the popup menu is still set and the window
			// returned.
			if (!AddPhonePortraitControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Places the phone-portrait controls. The deck list sits on the left, and a
		/// CardsBackground on the right holds a 5-by-4 grid of DeckCard tiles. The four-colour row
		/// lies in the middle, and a lower panel holds two rows of six card buttons and a "Use
		/// Photo" button. None of the desktop action buttons, the texture-quality row or card
		/// buttons 13 to 32 are created here.
		/// </summary>
		public bool AddPhonePortraitControls(Core.Window d)
		{
			// Resets only this layout's fields. BackgroundPanel is neither reset nor created by
			// either phone method, so it keeps whatever an earlier desktop or tablet call stored,
			// and the desktop-only fields behave the same way.
			DeckButton = null;
			CardsBackground = null;
			CardsBackground2 = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;
			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			CardCustomButton = null;
			FourColsLockButton = null;
			FourColsLockLabel = null;
			FourColsLockInfoButton = null;
			DeckCard1Button = null;
			DeckCard2Button = null;
			DeckCard3Button = null;
			DeckCard4Button = null;
			DeckCard5Button = null;
			DeckCard6Button = null;
			DeckCard7Button = null;
			DeckCard8Button = null;
			DeckCard9Button = null;
			DeckCard10Button = null;
			DeckCard11Button = null;
			DeckCard12Button = null;
			DeckCard13Button = null;
			DeckCard14Button = null;
			DeckCard15Button = null;
			DeckCard16Button = null;
			DeckCard17Button = null;
			DeckCard18Button = null;
			DeckCard19Button = null;
			DeckCard20Button = null;

			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool t0 = true;
			// Deck list from x 30 to 325 and y 19 to 224, with a fourth colour value of 0.8 and
			// unit scale like most controls in the phone layouts.
			DeckButton = d.GetFirstGroup().AddControl("Deck", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "Unset", 30.0f, 19.0f, 295.0f, 205.0f);
			if (DeckButton != null)
			{
				DeckButton.SetFont("Main");
				DeckButton.SetColour(1, 1, 1, 0.8f);
				DeckButton.SetScale(1, 1);
				DeckButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// CardsBackground spans x 345 to 630 and y 17 to 223; the DeckCard grid further down
			// is placed inside it.
			CardsBackground = d.GetFirstGroup().AddControl("CardsBg", Core.Control.ControlKind.Text2, "Black", "", 345.0f, 17.0f, 285.0f, 206.0f);
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1, 1, 1, 0.8f);
				CardsBackground.SetScale(1, 1);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The lower panel runs from x 15 to 625 and y 315 to 425, inside the window's 430
			// height, and lies behind the twelve card buttons and CardCustomButton.
			CardsBackground2 = d.GetFirstGroup().AddControl("CardsBg2", Core.Control.ControlKind.Text2, "Black", "", 15.0f, 315.0f, 610.0f, 110.0f);
			if (CardsBackground2 != null)
			{
				CardsBackground2.SetFont("Main");
				CardsBackground2.SetColour(1, 1, 1, 0.8f);
				CardsBackground2.SetScale(1, 1);
				CardsBackground2.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card buttons here use texture "MWIN_TEXBUT_DEFAULT" instead of the desktop's "Main"
			// and are 50 by 40, in two rows of six at y 325 and 375. The first row steps 74 in x:
			// 30, 104, 178, 252, 326 and 400.
			Card1Button = d.GetFirstGroup().AddControl("Card1", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 30.0f, 325.0f, 50.0f, 40.0f);
			if (Card1Button != null)
			{
				Card1Button.SetFont("Main");
				Card1Button.SetColour(1, 1, 1, 0.8f);
				Card1Button.SetScale(1, 1);
				Card1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card2Button = d.GetFirstGroup().AddControl("Card2", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 104.0f, 325.0f, 50.0f, 40.0f);
			if (Card2Button != null)
			{
				Card2Button.SetFont("Main");
				Card2Button.SetColour(1, 1, 1, 0.8f);
				Card2Button.SetScale(1, 1);
				Card2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card3Button = d.GetFirstGroup().AddControl("Card3", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 178.0f, 325.0f, 50.0f, 40.0f);
			if (Card3Button != null)
			{
				Card3Button.SetFont("Main");
				Card3Button.SetColour(1, 1, 1, 0.8f);
				Card3Button.SetScale(1, 1);
				Card3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card4Button = d.GetFirstGroup().AddControl("Card4", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 252.0f, 325.0f, 50.0f, 40.0f);
			if (Card4Button != null)
			{
				Card4Button.SetFont("Main");
				Card4Button.SetColour(1, 1, 1, 0.8f);
				Card4Button.SetScale(1, 1);
				Card4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card5Button = d.GetFirstGroup().AddControl("Card5", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 326.0f, 325.0f, 50.0f, 40.0f);
			if (Card5Button != null)
			{
				Card5Button.SetFont("Main");
				Card5Button.SetColour(1, 1, 1, 0.8f);
				Card5Button.SetScale(1, 1);
				Card5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card6Button = d.GetFirstGroup().AddControl("Card6", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 400.0f, 325.0f, 50.0f, 40.0f);
			if (Card6Button != null)
			{
				Card6Button.SetFont("Main");
				Card6Button.SetColour(1, 1, 1, 0.8f);
				Card6Button.SetScale(1, 1);
				Card6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The second row starts at y 375, 10 below the first row's bottom edge at 365, and its
			// x values are 30, 105, 180, 250, 325 and 400.
			Card7Button = d.GetFirstGroup().AddControl("Card7", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 30.0f, 375.0f, 50.0f, 40.0f);
			if (Card7Button != null)
			{
				Card7Button.SetFont("Main");
				Card7Button.SetColour(1, 1, 1, 0.8f);
				Card7Button.SetScale(1, 1);
				Card7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card8Button = d.GetFirstGroup().AddControl("Card8", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 105.0f, 375.0f, 50.0f, 40.0f);
			if (Card8Button != null)
			{
				Card8Button.SetFont("Main");
				Card8Button.SetColour(1, 1, 1, 0.8f);
				Card8Button.SetScale(1, 1);
				Card8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card9Button = d.GetFirstGroup().AddControl("Card9", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 180.0f, 375.0f, 50.0f, 40.0f);
			if (Card9Button != null)
			{
				Card9Button.SetFont("Main");
				Card9Button.SetColour(1, 1, 1, 0.8f);
				Card9Button.SetScale(1, 1);
				Card9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card10Button = d.GetFirstGroup().AddControl("Card10", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 250.0f, 375.0f, 50.0f, 40.0f);
			if (Card10Button != null)
			{
				Card10Button.SetFont("Main");
				Card10Button.SetColour(1, 1, 1, 0.8f);
				Card10Button.SetScale(1, 1);
				Card10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card11Button = d.GetFirstGroup().AddControl("Card11", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 325.0f, 375.0f, 50.0f, 40.0f);
			if (Card11Button != null)
			{
				Card11Button.SetFont("Main");
				Card11Button.SetColour(1, 1, 1, 0.8f);
				Card11Button.SetScale(1, 1);
				Card11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card12Button = d.GetFirstGroup().AddControl("Card12", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 400.0f, 375.0f, 50.0f, 40.0f);
			if (Card12Button != null)
			{
				Card12Button.SetFont("Main");
				Card12Button.SetColour(1, 1, 1, 0.8f);
				Card12Button.SetScale(1, 1);
				Card12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// CardCustomButton sits right of both card rows at x 475 to 615. It is vertically
			// centred on them, since its middle 348 + 22.5 = 370.5 matches the rows' span of 325
			// to 415. It uses auto-fit, a reduced 0.75 by 0.9 scale and the key Decks_CardCustom.
			CardCustomButton = d.GetFirstGroup().AddControl("CardCustom", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 475.0f, 348.0f, 140.0f, 45.0f);
			if (CardCustomButton != null)
			{
				CardCustomButton.SetAutoFit(true);
				CardCustomButton.SetFont("Main");
				CardCustomButton.SetColour(1, 1, 1, 0.7f);
				CardCustomButton.SetScale(0.75f, 0.9f);
				CardCustomButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CardCustomButton.SetTextKey("Decks_CardCustom");
			}
			else
				t0 = false;

			// The four-colour value control is 300 wide from x 170, centred on x 320, half the
			// window width. The label above it at y 238 (80 to 560) is centred on the same x, and
			// the "?" sits to its right at x 485. The value control and the "?" both use auto-fit.
			FourColsLockButton = d.GetFirstGroup().AddControl("FourColsLock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset", 170.0f, 262.0f, 300.0f, 45.0f);
			if (FourColsLockButton != null)
			{
				FourColsLockButton.SetAutoFit(true);
				FourColsLockButton.SetFont("Main");
				FourColsLockButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockButton.SetScale(1, 1);
				FourColsLockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Unlike the desktop label, this one is centre-aligned to match the centred value
			// control below it.
			FourColsLockLabel = d.GetFirstGroup().AddControl("FourColsLockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 80.0f, 238.0f, 480.0f, 20.0f);
			if (FourColsLockLabel != null)
			{
				FourColsLockLabel.SetFont("Main");
				FourColsLockLabel.SetColour(1, 1, 1, 0.8f);
				FourColsLockLabel.SetScale(1, 1);
				FourColsLockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				FourColsLockLabel.SetTextKey("Decks_FourColsLockText");
			}
			else
				t0 = false;

			FourColsLockInfoButton = d.GetFirstGroup().AddControl("FourColsLockInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 485.0f, 262.0f, 50.0f, 45.0f);
			if (FourColsLockInfoButton != null)
			{
				FourColsLockInfoButton.SetAutoFit(true);
				FourColsLockInfoButton.SetFont("Main");
				FourColsLockInfoButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockInfoButton.SetScale(1, 1);
				FourColsLockInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// DeckCard tiles are Text2 controls, 48 by 45, with auto-fit on, in 5 columns stepping
			// 55 in x from 353.79 and 4 rows stepping 50 in y from 23. The last column ends at
			// 573.79 + 48 = 621.79 and the last row at 173 + 45 = 218, both inside
			// CardsBackground, which ends at 630 and 223.
			DeckCard1Button = d.GetFirstGroup().AddControl("DeckCard1", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 23.0f, 48.0f, 45.0f);
			if (DeckCard1Button != null)
			{
				DeckCard1Button.SetAutoFit(true);
				DeckCard1Button.SetFont("Main");
				DeckCard1Button.SetColour(1, 1, 1, 0.8f);
				DeckCard1Button.SetScale(1, 1);
				DeckCard1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard2Button = d.GetFirstGroup().AddControl("DeckCard2", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 23.0f, 48.0f, 45.0f);
			if (DeckCard2Button != null)
			{
				DeckCard2Button.SetAutoFit(true);
				DeckCard2Button.SetFont("Main");
				DeckCard2Button.SetColour(1, 1, 1, 0.8f);
				DeckCard2Button.SetScale(1, 1);
				DeckCard2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard3Button = d.GetFirstGroup().AddControl("DeckCard3", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 23.0f, 48.0f, 45.0f);
			if (DeckCard3Button != null)
			{
				DeckCard3Button.SetAutoFit(true);
				DeckCard3Button.SetFont("Main");
				DeckCard3Button.SetColour(1, 1, 1, 0.8f);
				DeckCard3Button.SetScale(1, 1);
				DeckCard3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard4Button = d.GetFirstGroup().AddControl("DeckCard4", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 23.0f, 48.0f, 45.0f);
			if (DeckCard4Button != null)
			{
				DeckCard4Button.SetAutoFit(true);
				DeckCard4Button.SetFont("Main");
				DeckCard4Button.SetColour(1, 1, 1, 0.8f);
				DeckCard4Button.SetScale(1, 1);
				DeckCard4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard5Button = d.GetFirstGroup().AddControl("DeckCard5", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 23.0f, 48.0f, 45.0f);
			if (DeckCard5Button != null)
			{
				DeckCard5Button.SetAutoFit(true);
				DeckCard5Button.SetFont("Main");
				DeckCard5Button.SetColour(1, 1, 1, 0.8f);
				DeckCard5Button.SetScale(1, 1);
				DeckCard5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tile 6 starts the second row at y 73, back at the first column's x.
			DeckCard6Button = d.GetFirstGroup().AddControl("DeckCard6", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 73.0f, 48.0f, 45.0f);
			if (DeckCard6Button != null)
			{
				DeckCard6Button.SetAutoFit(true);
				DeckCard6Button.SetFont("Main");
				DeckCard6Button.SetColour(1, 1, 1, 0.8f);
				DeckCard6Button.SetScale(1, 1);
				DeckCard6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard7Button = d.GetFirstGroup().AddControl("DeckCard7", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 73.0f, 48.0f, 45.0f);
			if (DeckCard7Button != null)
			{
				DeckCard7Button.SetAutoFit(true);
				DeckCard7Button.SetFont("Main");
				DeckCard7Button.SetColour(1, 1, 1, 0.8f);
				DeckCard7Button.SetScale(1, 1);
				DeckCard7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard8Button = d.GetFirstGroup().AddControl("DeckCard8", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 73.0f, 48.0f, 45.0f);
			if (DeckCard8Button != null)
			{
				DeckCard8Button.SetAutoFit(true);
				DeckCard8Button.SetFont("Main");
				DeckCard8Button.SetColour(1, 1, 1, 0.8f);
				DeckCard8Button.SetScale(1, 1);
				DeckCard8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard9Button = d.GetFirstGroup().AddControl("DeckCard9", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 73.0f, 48.0f, 45.0f);
			if (DeckCard9Button != null)
			{
				DeckCard9Button.SetAutoFit(true);
				DeckCard9Button.SetFont("Main");
				DeckCard9Button.SetColour(1, 1, 1, 0.8f);
				DeckCard9Button.SetScale(1, 1);
				DeckCard9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard10Button = d.GetFirstGroup().AddControl("DeckCard10", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 73.0f, 48.0f, 45.0f);
			if (DeckCard10Button != null)
			{
				DeckCard10Button.SetAutoFit(true);
				DeckCard10Button.SetFont("Main");
				DeckCard10Button.SetColour(1, 1, 1, 0.8f);
				DeckCard10Button.SetScale(1, 1);
				DeckCard10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard11Button = d.GetFirstGroup().AddControl("DeckCard11", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 123.0f, 48.0f, 45.0f);
			if (DeckCard11Button != null)
			{
				DeckCard11Button.SetAutoFit(true);
				DeckCard11Button.SetFont("Main");
				DeckCard11Button.SetColour(1, 1, 1, 0.8f);
				DeckCard11Button.SetScale(1, 1);
				DeckCard11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard12Button = d.GetFirstGroup().AddControl("DeckCard12", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 123.0f, 48.0f, 45.0f);
			if (DeckCard12Button != null)
			{
				DeckCard12Button.SetAutoFit(true);
				DeckCard12Button.SetFont("Main");
				DeckCard12Button.SetColour(1, 1, 1, 0.8f);
				DeckCard12Button.SetScale(1, 1);
				DeckCard12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard13Button = d.GetFirstGroup().AddControl("DeckCard13", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 123.0f, 48.0f, 45.0f);
			if (DeckCard13Button != null)
			{
				DeckCard13Button.SetAutoFit(true);
				DeckCard13Button.SetFont("Main");
				DeckCard13Button.SetColour(1, 1, 1, 0.8f);
				DeckCard13Button.SetScale(1, 1);
				DeckCard13Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard14Button = d.GetFirstGroup().AddControl("DeckCard14", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 123.0f, 48.0f, 45.0f);
			if (DeckCard14Button != null)
			{
				DeckCard14Button.SetAutoFit(true);
				DeckCard14Button.SetFont("Main");
				DeckCard14Button.SetColour(1, 1, 1, 0.8f);
				DeckCard14Button.SetScale(1, 1);
				DeckCard14Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard15Button = d.GetFirstGroup().AddControl("DeckCard15", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 123.0f, 48.0f, 45.0f);
			if (DeckCard15Button != null)
			{
				DeckCard15Button.SetAutoFit(true);
				DeckCard15Button.SetFont("Main");
				DeckCard15Button.SetColour(1, 1, 1, 0.8f);
				DeckCard15Button.SetScale(1, 1);
				DeckCard15Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The fourth row at y 173 has its x values written as 354, 409, 464, 519 and 574, 0.21
			// to the right of the columns above.
			DeckCard16Button = d.GetFirstGroup().AddControl("DeckCard16", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 354.0f, 173.0f, 48.0f, 45.0f);
			if (DeckCard16Button != null)
			{
				DeckCard16Button.SetAutoFit(true);
				DeckCard16Button.SetFont("Main");
				DeckCard16Button.SetColour(1, 1, 1, 0.8f);
				DeckCard16Button.SetScale(1, 1);
				DeckCard16Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard17Button = d.GetFirstGroup().AddControl("DeckCard17", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 409.0f, 173.0f, 48.0f, 45.0f);
			if (DeckCard17Button != null)
			{
				DeckCard17Button.SetAutoFit(true);
				DeckCard17Button.SetFont("Main");
				DeckCard17Button.SetColour(1, 1, 1, 0.8f);
				DeckCard17Button.SetScale(1, 1);
				DeckCard17Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard18Button = d.GetFirstGroup().AddControl("DeckCard18", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 464.0f, 173.0f, 48.0f, 45.0f);
			if (DeckCard18Button != null)
			{
				DeckCard18Button.SetAutoFit(true);
				DeckCard18Button.SetFont("Main");
				DeckCard18Button.SetColour(1, 1, 1, 0.8f);
				DeckCard18Button.SetScale(1, 1);
				DeckCard18Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard19Button = d.GetFirstGroup().AddControl("DeckCard19", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 519.0f, 173.0f, 48.0f, 45.0f);
			if (DeckCard19Button != null)
			{
				DeckCard19Button.SetAutoFit(true);
				DeckCard19Button.SetFont("Main");
				DeckCard19Button.SetColour(1, 1, 1, 0.8f);
				DeckCard19Button.SetScale(1, 1);
				DeckCard19Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard20Button = d.GetFirstGroup().AddControl("DeckCard20", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 574.0f, 173.0f, 48.0f, 45.0f);
			if (DeckCard20Button != null)
			{
				DeckCard20Button.SetAutoFit(true);
				DeckCard20Button.SetFont("Main");
				DeckCard20Button.SetColour(1, 1, 1, 0.8f);
				DeckCard20Button.SetScale(1, 1);
				DeckCard20Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// As in the other Add methods, the error is logged once for the batch and the caller
			// logs again.
			if (!t0)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Phone-landscape window builder with the shared sequence. Its window starts at y 55, is
		/// 425 high and, like phone portrait, uses "MWIN_TEXBUT_DEFAULT" for the border.
		/// </summary>
		public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup d)
		{
			MainWindow = null;
			Core.Window.WindowOptions t0
			    = new Core.Window.WindowOptions(){
			Placement = Core.Window.WindowPlacement.Default,
			X = 0.0f,
			Y = 55.0f,
			Width = 640.0f,
			Height = 425.0f,
			DragMode = Core.Window.DragMode.None,
			HasHideButton = true,
			HasExtraButton = false,
			HasTitleBar = true,
			BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
			Font = "Main",
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			Title = "Card Decks",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "Options_DecksTitle",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null};

			// Marks the group PhoneLandscape before the window is added.
			d.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow
			    = d.AddWindow("MainWin", t0);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A false result is only logged; the window is still returned with this screen as its
			// popup menu.
			if (!AddPhoneLandscapeControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Places the phone-landscape controls. A tall deck list sits on the left with the
		/// four-colour label, value and "?" stacked below it. A CardsBackground on the right holds
		/// the 20 DeckCard tiles in rows of seven, and a lower-right panel holds card buttons in a
		/// row of seven and a row of five beside "Use Photo". It resets and creates the same fields
		/// as the phone-portrait method.
		/// </summary>
		public bool AddPhoneLandscapeControls(Core.Window d)
		{
			DeckButton = null;
			CardsBackground = null;
			CardsBackground2 = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;
			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			CardCustomButton = null;
			FourColsLockButton = null;
			FourColsLockLabel = null;
			FourColsLockInfoButton = null;
			DeckCard1Button = null;
			DeckCard2Button = null;
			DeckCard3Button = null;
			DeckCard4Button = null;
			DeckCard5Button = null;
			DeckCard6Button = null;
			DeckCard7Button = null;
			DeckCard8Button = null;
			DeckCard9Button = null;
			DeckCard10Button = null;
			DeckCard11Button = null;
			DeckCard12Button = null;
			DeckCard13Button = null;
			DeckCard14Button = null;
			DeckCard15Button = null;
			DeckCard16Button = null;
			DeckCard17Button = null;
			DeckCard18Button = null;
			DeckCard19Button = null;
			DeckCard20Button = null;

			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool t0 = true;
			// List from x 24.65 to 254.65 and y 16.4 to 275; the four-colour controls below it
			// begin at y 323.05.
			DeckButton = d.GetFirstGroup().AddControl("Deck", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "Unset", 24.65f, 16.4f, 230.0f, 258.6f);
			if (DeckButton != null)
			{
				DeckButton.SetFont("Main");
				DeckButton.SetColour(1, 1, 1, 0.8f);
				DeckButton.SetScale(1, 1);
				DeckButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// CardsBackground covers x 264.95 to 615.35 and y 16.4 to 246.4.
			CardsBackground = d.GetFirstGroup().AddControl("CardsBg", Core.Control.ControlKind.Text2, "Black", "", 264.95f, 16.4f, 350.4f, 230.0f);
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1, 1, 1, 0.8f);
				CardsBackground.SetScale(1, 1);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The lower panel covers x 264.3 to 634.7 and y 275 to 420; its top matches the deck
			// list's bottom, since 16.4 + 258.6 = 275.
			CardsBackground2 = d.GetFirstGroup().AddControl("CardsBg2", Core.Control.ControlKind.Text2, "Black", "", 264.3f, 275.0f, 370.4f, 145.0f);
			if (CardsBackground2 != null)
			{
				CardsBackground2.SetFont("Main");
				CardsBackground2.SetColour(1, 1, 1, 0.8f);
				CardsBackground2.SetScale(1, 1);
				CardsBackground2.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card buttons are 42 by 60. The first row of seven at y 283 steps about 52.1 in x
			// from 272.43 to 585. The second row at y 351 reuses the first five x positions
			// (272.43 to 480.81), leaving the right end for CardCustomButton.
			Card1Button = d.GetFirstGroup().AddControl("Card1", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 272.43f, 283.0f, 42.0f, 60.0f);
			if (Card1Button != null)
			{
				Card1Button.SetFont("Main");
				Card1Button.SetColour(1, 1, 1, 0.8f);
				Card1Button.SetScale(1, 1);
				Card1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card2Button = d.GetFirstGroup().AddControl("Card2", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 324.53f, 283.0f, 42.0f, 60.0f);
			if (Card2Button != null)
			{
				Card2Button.SetFont("Main");
				Card2Button.SetColour(1, 1, 1, 0.8f);
				Card2Button.SetScale(1, 1);
				Card2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card3Button = d.GetFirstGroup().AddControl("Card3", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 376.62f, 283.0f, 42.0f, 60.0f);
			if (Card3Button != null)
			{
				Card3Button.SetFont("Main");
				Card3Button.SetColour(1, 1, 1, 0.8f);
				Card3Button.SetScale(1, 1);
				Card3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card4Button = d.GetFirstGroup().AddControl("Card4", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 428.72f, 283.0f, 42.0f, 60.0f);
			if (Card4Button != null)
			{
				Card4Button.SetFont("Main");
				Card4Button.SetColour(1, 1, 1, 0.8f);
				Card4Button.SetScale(1, 1);
				Card4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card5Button = d.GetFirstGroup().AddControl("Card5", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 480.81f, 283.0f, 42.0f, 60.0f);
			if (Card5Button != null)
			{
				Card5Button.SetFont("Main");
				Card5Button.SetColour(1, 1, 1, 0.8f);
				Card5Button.SetScale(1, 1);
				Card5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card6Button = d.GetFirstGroup().AddControl("Card6", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 532.91f, 283.0f, 42.0f, 60.0f);
			if (Card6Button != null)
			{
				Card6Button.SetFont("Main");
				Card6Button.SetColour(1, 1, 1, 0.8f);
				Card6Button.SetScale(1, 1);
				Card6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card7 closes the first row; it ends at 585 + 42 = 627, inside the panel's right edge
			// at 634.7.
			Card7Button = d.GetFirstGroup().AddControl("Card7", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 585.0f, 283.0f, 42.0f, 60.0f);
			if (Card7Button != null)
			{
				Card7Button.SetFont("Main");
				Card7Button.SetColour(1, 1, 1, 0.8f);
				Card7Button.SetScale(1, 1);
				Card7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Card8 opens the second row at y 351, 8 below the first row's bottom at 343.
			Card8Button = d.GetFirstGroup().AddControl("Card8", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 272.43f, 351.0f, 42.0f, 60.0f);
			if (Card8Button != null)
			{
				Card8Button.SetFont("Main");
				Card8Button.SetColour(1, 1, 1, 0.8f);
				Card8Button.SetScale(1, 1);
				Card8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card9Button = d.GetFirstGroup().AddControl("Card9", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 324.53f, 351.0f, 42.0f, 60.0f);
			if (Card9Button != null)
			{
				Card9Button.SetFont("Main");
				Card9Button.SetColour(1, 1, 1, 0.8f);
				Card9Button.SetScale(1, 1);
				Card9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card10Button = d.GetFirstGroup().AddControl("Card10", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 376.62f, 351.0f, 42.0f, 60.0f);
			if (Card10Button != null)
			{
				Card10Button.SetFont("Main");
				Card10Button.SetColour(1, 1, 1, 0.8f);
				Card10Button.SetScale(1, 1);
				Card10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card11Button = d.GetFirstGroup().AddControl("Card11", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 428.72f, 351.0f, 42.0f, 60.0f);
			if (Card11Button != null)
			{
				Card11Button.SetFont("Main");
				Card11Button.SetColour(1, 1, 1, 0.8f);
				Card11Button.SetScale(1, 1);
				Card11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card12Button = d.GetFirstGroup().AddControl("Card12", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 480.81f, 351.0f, 42.0f, 60.0f);
			if (Card12Button != null)
			{
				Card12Button.SetFont("Main");
				Card12Button.SetColour(1, 1, 1, 0.8f);
				Card12Button.SetScale(1, 1);
				Card12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// 85 by 50 at x 542 and y 356, inside the second row's band of 351 to 411, with
			// auto-fit and the reduced 0.75 by 0.9 scale.
			CardCustomButton = d.GetFirstGroup().AddControl("CardCustom", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 542.0f, 356.0f, 85.0f, 50.0f);
			if (CardCustomButton != null)
			{
				CardCustomButton.SetAutoFit(true);
				CardCustomButton.SetFont("Main");
				CardCustomButton.SetColour(1, 1, 1, 0.7f);
				CardCustomButton.SetScale(0.75f, 0.9f);
				CardCustomButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CardCustomButton.SetTextKey("Decks_CardCustom");
			}
			else
				t0 = false;

			// The four-colour controls stack in the left column, which is 189.87 wide. The label
			// runs from y 323.05 to 357.84, the value control starts at y 360.28, and the "?" at x
			// 209.52 shares the value control's line.
			FourColsLockButton = d.GetFirstGroup().AddControl("FourColsLock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset", 10.0f, 360.28f, 189.87f, 50.0f);
			if (FourColsLockButton != null)
			{
				FourColsLockButton.SetAutoFit(true);
				FourColsLockButton.SetFont("Main");
				FourColsLockButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockButton.SetScale(1, 1);
				FourColsLockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Centre-aligned label that uses the same key and literal text as the phone-portrait
			// label, in a narrower, taller box.
			FourColsLockLabel = d.GetFirstGroup().AddControl("FourColsLockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 10.0f, 323.05f, 189.87f, 34.79f);
			if (FourColsLockLabel != null)
			{
				FourColsLockLabel.SetFont("Main");
				FourColsLockLabel.SetColour(1, 1, 1, 0.8f);
				FourColsLockLabel.SetScale(1, 1);
				FourColsLockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				FourColsLockLabel.SetTextKey("Decks_FourColsLockText");
			}
			else
				t0 = false;

			FourColsLockInfoButton = d.GetFirstGroup().AddControl("FourColsLockInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 209.52f, 360.28f, 41.97f, 50.0f);
			if (FourColsLockInfoButton != null)
			{
				FourColsLockInfoButton.SetAutoFit(true);
				FourColsLockInfoButton.SetFont("Main");
				FourColsLockInfoButton.SetColour(1, 1, 1, 0.8f);
				FourColsLockInfoButton.SetScale(1, 1);
				FourColsLockInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// DeckCard tiles here are 40 by 63 with no auto-fit, in up to seven columns stepping
			// about 48.76 from x 273.08, so the last column ends at 565.65 + 40 = 605.65, inside
			// the 615.35 edge. Rows start at y 27.52, 100.52 and 174, so the twenty tiles fill
			// rows of 7, 7 and 6. The third row ends at 174 + 63 = 237, within the background's
			// 246.4.
			DeckCard1Button = d.GetFirstGroup().AddControl("DeckCard1", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 27.52f, 40.0f, 63.0f);
			if (DeckCard1Button != null)
			{
				DeckCard1Button.SetFont("Main");
				DeckCard1Button.SetColour(1, 1, 1, 0.8f);
				DeckCard1Button.SetScale(1, 1);
				DeckCard1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard2Button = d.GetFirstGroup().AddControl("DeckCard2", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 27.52f, 40.0f, 63.0f);
			if (DeckCard2Button != null)
			{
				DeckCard2Button.SetFont("Main");
				DeckCard2Button.SetColour(1, 1, 1, 0.8f);
				DeckCard2Button.SetScale(1, 1);
				DeckCard2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard3Button = d.GetFirstGroup().AddControl("DeckCard3", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 27.52f, 40.0f, 63.0f);
			if (DeckCard3Button != null)
			{
				DeckCard3Button.SetFont("Main");
				DeckCard3Button.SetColour(1, 1, 1, 0.8f);
				DeckCard3Button.SetScale(1, 1);
				DeckCard3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard4Button = d.GetFirstGroup().AddControl("DeckCard4", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 27.52f, 40.0f, 63.0f);
			if (DeckCard4Button != null)
			{
				DeckCard4Button.SetFont("Main");
				DeckCard4Button.SetColour(1, 1, 1, 0.8f);
				DeckCard4Button.SetScale(1, 1);
				DeckCard4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard5Button = d.GetFirstGroup().AddControl("DeckCard5", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 27.52f, 40.0f, 63.0f);
			if (DeckCard5Button != null)
			{
				DeckCard5Button.SetFont("Main");
				DeckCard5Button.SetColour(1, 1, 1, 0.8f);
				DeckCard5Button.SetScale(1, 1);
				DeckCard5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard6Button = d.GetFirstGroup().AddControl("DeckCard6", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 27.52f, 40.0f, 63.0f);
			if (DeckCard6Button != null)
			{
				DeckCard6Button.SetFont("Main");
				DeckCard6Button.SetColour(1, 1, 1, 0.8f);
				DeckCard6Button.SetScale(1, 1);
				DeckCard6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard7Button = d.GetFirstGroup().AddControl("DeckCard7", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 565.65f, 27.52f, 40.0f, 63.0f);
			if (DeckCard7Button != null)
			{
				DeckCard7Button.SetFont("Main");
				DeckCard7Button.SetColour(1, 1, 1, 0.8f);
				DeckCard7Button.SetScale(1, 1);
				DeckCard7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tile 8 starts the second row of seven at y 100.52, 73 below the first.
			DeckCard8Button = d.GetFirstGroup().AddControl("DeckCard8", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 100.52f, 40.0f, 63.0f);
			if (DeckCard8Button != null)
			{
				DeckCard8Button.SetFont("Main");
				DeckCard8Button.SetColour(1, 1, 1, 0.8f);
				DeckCard8Button.SetScale(1, 1);
				DeckCard8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard9Button = d.GetFirstGroup().AddControl("DeckCard9", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 100.52f, 40.0f, 63.0f);
			if (DeckCard9Button != null)
			{
				DeckCard9Button.SetFont("Main");
				DeckCard9Button.SetColour(1, 1, 1, 0.8f);
				DeckCard9Button.SetScale(1, 1);
				DeckCard9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard10Button = d.GetFirstGroup().AddControl("DeckCard10", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 100.52f, 40.0f, 63.0f);
			if (DeckCard10Button != null)
			{
				DeckCard10Button.SetFont("Main");
				DeckCard10Button.SetColour(1, 1, 1, 0.8f);
				DeckCard10Button.SetScale(1, 1);
				DeckCard10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard11Button = d.GetFirstGroup().AddControl("DeckCard11", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 100.52f, 40.0f, 63.0f);
			if (DeckCard11Button != null)
			{
				DeckCard11Button.SetFont("Main");
				DeckCard11Button.SetColour(1, 1, 1, 0.8f);
				DeckCard11Button.SetScale(1, 1);
				DeckCard11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard12Button = d.GetFirstGroup().AddControl("DeckCard12", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 100.52f, 40.0f, 63.0f);
			if (DeckCard12Button != null)
			{
				DeckCard12Button.SetFont("Main");
				DeckCard12Button.SetColour(1, 1, 1, 0.8f);
				DeckCard12Button.SetScale(1, 1);
				DeckCard12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard13Button = d.GetFirstGroup().AddControl("DeckCard13", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 100.52f, 40.0f, 63.0f);
			if (DeckCard13Button != null)
			{
				DeckCard13Button.SetFont("Main");
				DeckCard13Button.SetColour(1, 1, 1, 0.8f);
				DeckCard13Button.SetScale(1, 1);
				DeckCard13Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard14Button = d.GetFirstGroup().AddControl("DeckCard14", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 565.65f, 100.52f, 40.0f, 63.0f);
			if (DeckCard14Button != null)
			{
				DeckCard14Button.SetFont("Main");
				DeckCard14Button.SetColour(1, 1, 1, 0.8f);
				DeckCard14Button.SetScale(1, 1);
				DeckCard14Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tile 15 starts the third row; with six tiles left, the row ends with tile 20 at x
			// 516.89, one column short of the rows above.
			DeckCard15Button = d.GetFirstGroup().AddControl("DeckCard15", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 174.0f, 40.0f, 63.0f);
			if (DeckCard15Button != null)
			{
				DeckCard15Button.SetFont("Main");
				DeckCard15Button.SetColour(1, 1, 1, 0.8f);
				DeckCard15Button.SetScale(1, 1);
				DeckCard15Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard16Button = d.GetFirstGroup().AddControl("DeckCard16", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 174.0f, 40.0f, 63.0f);
			if (DeckCard16Button != null)
			{
				DeckCard16Button.SetFont("Main");
				DeckCard16Button.SetColour(1, 1, 1, 0.8f);
				DeckCard16Button.SetScale(1, 1);
				DeckCard16Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard17Button = d.GetFirstGroup().AddControl("DeckCard17", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 174.0f, 40.0f, 63.0f);
			if (DeckCard17Button != null)
			{
				DeckCard17Button.SetFont("Main");
				DeckCard17Button.SetColour(1, 1, 1, 0.8f);
				DeckCard17Button.SetScale(1, 1);
				DeckCard17Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard18Button = d.GetFirstGroup().AddControl("DeckCard18", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 174.0f, 40.0f, 63.0f);
			if (DeckCard18Button != null)
			{
				DeckCard18Button.SetFont("Main");
				DeckCard18Button.SetColour(1, 1, 1, 0.8f);
				DeckCard18Button.SetScale(1, 1);
				DeckCard18Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard19Button = d.GetFirstGroup().AddControl("DeckCard19", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 174.0f, 40.0f, 63.0f);
			if (DeckCard19Button != null)
			{
				DeckCard19Button.SetFont("Main");
				DeckCard19Button.SetColour(1, 1, 1, 0.8f);
				DeckCard19Button.SetScale(1, 1);
				DeckCard19Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard20Button = d.GetFirstGroup().AddControl("DeckCard20", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 174.0f, 40.0f, 63.0f);
			if (DeckCard20Button != null)
			{
				DeckCard20Button.SetFont("Main");
				DeckCard20Button.SetColour(1, 1, 1, 0.8f);
				DeckCard20Button.SetScale(1, 1);
				DeckCard20Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// One log entry for any number of failed controls, as in the other Add methods.
			if (!t0)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Tablet-portrait window builder with the shared sequence. The window sits at y 35, is 445
		/// high and uses "MWIN_TEXBUT_NONE" as border texture, like desktop.
		/// </summary>
		public Core.Window CreateTabletPortraitWindow(Core.WindowGroup d)
		{
			MainWindow = null;
			Core.Window.WindowOptions t0
			    = new Core.Window.WindowOptions(){
			Placement = Core.Window.WindowPlacement.Default,
			X = 0.0f,
			Y = 35.0f,
			Width = 640.0f,
			Height = 445.0f,
			DragMode = Core.Window.DragMode.None,
			HasHideButton = true,
			HasExtraButton = false,
			HasTitleBar = true,
			BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
			Font = "Main",
			BorderTexture = "MWIN_TEXBUT_NONE",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			Title = "Card Decks",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "Options_DecksTitle",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null};

			// Marks the group TabletPortrait before the window is added.
			d.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow
			    = d.AddWindow("MainWin", t0);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A false result is only logged; the window is still returned.
			if (!AddTabletPortraitControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Places the tablet-portrait controls: the same kinds as phone portrait plus a
		/// BackgroundPanel behind them. The deck list and DeckCard grid sit side by side at the
		/// top, the four-colour row is centred below them, and the card panel holds two rows of six
		/// beside "Use Photo". Unlike the phone methods, it also resets BackgroundPanel.
		/// </summary>
		public bool AddTabletPortraitControls(Core.Window d)
		{
			BackgroundPanel = null;
			DeckButton = null;
			CardsBackground = null;
			CardsBackground2 = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;
			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			CardCustomButton = null;
			FourColsLockButton = null;
			FourColsLockLabel = null;
			FourColsLockInfoButton = null;
			DeckCard1Button = null;
			DeckCard2Button = null;
			DeckCard3Button = null;
			DeckCard4Button = null;
			DeckCard5Button = null;
			DeckCard6Button = null;
			DeckCard7Button = null;
			DeckCard8Button = null;
			DeckCard9Button = null;
			DeckCard10Button = null;
			DeckCard11Button = null;
			DeckCard12Button = null;
			DeckCard13Button = null;
			DeckCard14Button = null;
			DeckCard15Button = null;
			DeckCard16Button = null;
			DeckCard17Button = null;
			DeckCard18Button = null;
			DeckCard19Button = null;
			DeckCard20Button = null;

			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool t0 = true;
			// Background from x 10 to 625 and y 5 to 390, enclosing all other controls of this
			// layout; the lowest, the card panel, ends at 385.
			BackgroundPanel = d.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 10.0f, 5.0f, 615.0f, 385.0f);
			if (BackgroundPanel != null)
			{
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1, 1, 1, 0.7f);
				BackgroundPanel.SetScale(1.1f, 1.2f);
				BackgroundPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Deck list from x 25 to 295 and y 15 to 225, scaled down to 0.9.
			DeckButton = d.GetFirstGroup().AddControl("Deck", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "Unset", 25.0f, 15.0f, 270.0f, 210.0f);
			if (DeckButton != null)
			{
				DeckButton.SetFont("Main");
				DeckButton.SetColour(1, 1, 1, 0.7f);
				DeckButton.SetScale(0.9f, 0.9f);
				DeckButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// CardsBackground from x 315 to 610 and y 10 to 230.
			CardsBackground = d.GetFirstGroup().AddControl("CardsBg", Core.Control.ControlKind.Text2, "Black", "", 315.0f, 10.0f, 295.0f, 220.0f);
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1, 1, 1, 0.7f);
				CardsBackground.SetScale(1.1f, 1.2f);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The card panel is 545 wide from x 47.5, so it is centred on x 320, and runs from y
			// 295 to 385.
			CardsBackground2 = d.GetFirstGroup().AddControl("CardsBg2", Core.Control.ControlKind.Text2, "Black", "", 47.5f, 295.0f, 545.0f, 90.0f);
			if (CardsBackground2 != null)
			{
				CardsBackground2.SetFont("Main");
				CardsBackground2.SetColour(1, 1, 1, 0.7f);
				CardsBackground2.SetScale(1.1f, 1.2f);
				CardsBackground2.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Cards are 53 by 37 in two rows at y 300 and 345, with x from 65 in steps of 69 up to
			// 410, so the rightmost ends at 463.
			Card1Button = d.GetFirstGroup().AddControl("Card1", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 65.0f, 300.0f, 53.0f, 37.0f);
			if (Card1Button != null)
			{
				Card1Button.SetFont("Main");
				Card1Button.SetColour(1, 1, 1, 0.7f);
				Card1Button.SetScale(1.1f, 1.2f);
				Card1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card2Button = d.GetFirstGroup().AddControl("Card2", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 134.0f, 300.0f, 53.0f, 37.0f);
			if (Card2Button != null)
			{
				Card2Button.SetFont("Main");
				Card2Button.SetColour(1, 1, 1, 0.7f);
				Card2Button.SetScale(1.1f, 1.2f);
				Card2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card3Button = d.GetFirstGroup().AddControl("Card3", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 203.0f, 300.0f, 53.0f, 37.0f);
			if (Card3Button != null)
			{
				Card3Button.SetFont("Main");
				Card3Button.SetColour(1, 1, 1, 0.7f);
				Card3Button.SetScale(1.1f, 1.2f);
				Card3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card4Button = d.GetFirstGroup().AddControl("Card4", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 272.0f, 300.0f, 53.0f, 37.0f);
			if (Card4Button != null)
			{
				Card4Button.SetFont("Main");
				Card4Button.SetColour(1, 1, 1, 0.7f);
				Card4Button.SetScale(1.1f, 1.2f);
				Card4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card5Button = d.GetFirstGroup().AddControl("Card5", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 341.0f, 300.0f, 53.0f, 37.0f);
			if (Card5Button != null)
			{
				Card5Button.SetFont("Main");
				Card5Button.SetColour(1, 1, 1, 0.7f);
				Card5Button.SetScale(1.1f, 1.2f);
				Card5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card6Button = d.GetFirstGroup().AddControl("Card6", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 410.0f, 300.0f, 53.0f, 37.0f);
			if (Card6Button != null)
			{
				Card6Button.SetFont("Main");
				Card6Button.SetColour(1, 1, 1, 0.7f);
				Card6Button.SetScale(1.1f, 1.2f);
				Card6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// From Card7 on, the second row uses a fourth colour value of 1 and unit scale, while
			// the first six keep 0.7 and the 1.1 by 1.2 scale.
			Card7Button = d.GetFirstGroup().AddControl("Card7", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 65.0f, 345.0f, 53.0f, 37.0f);
			if (Card7Button != null)
			{
				Card7Button.SetFont("Main");
				Card7Button.SetColour(1, 1, 1, 1);
				Card7Button.SetScale(1, 1);
				Card7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card8Button = d.GetFirstGroup().AddControl("Card8", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 134.0f, 345.0f, 53.0f, 37.0f);
			if (Card8Button != null)
			{
				Card8Button.SetFont("Main");
				Card8Button.SetColour(1, 1, 1, 1);
				Card8Button.SetScale(1, 1);
				Card8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card9Button = d.GetFirstGroup().AddControl("Card9", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 203.0f, 345.0f, 53.0f, 37.0f);
			if (Card9Button != null)
			{
				Card9Button.SetFont("Main");
				Card9Button.SetColour(1, 1, 1, 1);
				Card9Button.SetScale(1, 1);
				Card9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card10Button = d.GetFirstGroup().AddControl("Card10", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 272.0f, 345.0f, 53.0f, 37.0f);
			if (Card10Button != null)
			{
				Card10Button.SetFont("Main");
				Card10Button.SetColour(1, 1, 1, 1);
				Card10Button.SetScale(1, 1);
				Card10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card11Button = d.GetFirstGroup().AddControl("Card11", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 341.0f, 345.0f, 53.0f, 37.0f);
			if (Card11Button != null)
			{
				Card11Button.SetFont("Main");
				Card11Button.SetColour(1, 1, 1, 1);
				Card11Button.SetScale(1, 1);
				Card11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card12Button = d.GetFirstGroup().AddControl("Card12", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 410.0f, 345.0f, 53.0f, 37.0f);
			if (Card12Button != null)
			{
				Card12Button.SetFont("Main");
				Card12Button.SetColour(1, 1, 1, 1);
				Card12Button.SetScale(1, 1);
				Card12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// 95 by 30 at x 485 and y 326, with its middle at 341, the same as the middle of the
			// two card rows (300 to 382).
			CardCustomButton = d.GetFirstGroup().AddControl("CardCustom", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 485.0f, 326.0f, 95.0f, 30.0f);
			if (CardCustomButton != null)
			{
				CardCustomButton.SetAutoFit(true);
				CardCustomButton.SetFont("Main");
				CardCustomButton.SetColour(1, 1, 1, 0.7f);
				CardCustomButton.SetScale(0.75f, 0.9f);
				CardCustomButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CardCustomButton.SetTextKey("Decks_CardCustom");
			}
			else
				t0 = false;

			// The value control (170 to 470) and the label above it (80 to 560) are both centred
			// on x 320. The "?" at 485 uses auto-fit like the value control, and all three are
			// scaled to 0.9.
			FourColsLockButton = d.GetFirstGroup().AddControl("FourColsLock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset", 170.0f, 250.0f, 300.0f, 30.0f);
			if (FourColsLockButton != null)
			{
				FourColsLockButton.SetAutoFit(true);
				FourColsLockButton.SetFont("Main");
				FourColsLockButton.SetColour(1, 1, 1, 0.7f);
				FourColsLockButton.SetScale(0.9f, 0.9f);
				FourColsLockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			FourColsLockLabel = d.GetFirstGroup().AddControl("FourColsLockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 80.0f, 230.0f, 480.0f, 20.0f);
			if (FourColsLockLabel != null)
			{
				FourColsLockLabel.SetFont("Main");
				FourColsLockLabel.SetColour(1, 1, 1, 0.7f);
				FourColsLockLabel.SetScale(0.9f, 0.9f);
				FourColsLockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				FourColsLockLabel.SetTextKey("Decks_FourColsLockText");
			}
			else
				t0 = false;

			FourColsLockInfoButton = d.GetFirstGroup().AddControl("FourColsLockInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 485.0f, 250.0f, 50.0f, 30.0f);
			if (FourColsLockInfoButton != null)
			{
				FourColsLockInfoButton.SetAutoFit(true);
				FourColsLockInfoButton.SetFont("Main");
				FourColsLockInfoButton.SetColour(1, 1, 1, 0.7f);
				FourColsLockInfoButton.SetScale(0.9f, 0.9f);
				FourColsLockInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tiles are 50 by 46 without auto-fit, in five columns stepping 55 from x 328.79, with
			// rows at y 17, 70, 124 and 178. The grid ends at x 598.79 and y 224, inside
			// CardsBackground's corner at 610 by 230.
			DeckCard1Button = d.GetFirstGroup().AddControl("DeckCard1", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 17.0f, 50.0f, 46.0f);
			if (DeckCard1Button != null)
			{
				DeckCard1Button.SetFont("Main");
				DeckCard1Button.SetColour(1, 1, 1, 0.8f);
				DeckCard1Button.SetScale(1, 1);
				DeckCard1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard2Button = d.GetFirstGroup().AddControl("DeckCard2", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 17.0f, 50.0f, 46.0f);
			if (DeckCard2Button != null)
			{
				DeckCard2Button.SetFont("Main");
				DeckCard2Button.SetColour(1, 1, 1, 0.8f);
				DeckCard2Button.SetScale(1, 1);
				DeckCard2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard3Button = d.GetFirstGroup().AddControl("DeckCard3", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 17.0f, 50.0f, 46.0f);
			if (DeckCard3Button != null)
			{
				DeckCard3Button.SetFont("Main");
				DeckCard3Button.SetColour(1, 1, 1, 0.8f);
				DeckCard3Button.SetScale(1, 1);
				DeckCard3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard4Button = d.GetFirstGroup().AddControl("DeckCard4", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 17.0f, 50.0f, 46.0f);
			if (DeckCard4Button != null)
			{
				DeckCard4Button.SetFont("Main");
				DeckCard4Button.SetColour(1, 1, 1, 0.8f);
				DeckCard4Button.SetScale(1, 1);
				DeckCard4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard5Button = d.GetFirstGroup().AddControl("DeckCard5", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 17.0f, 50.0f, 46.0f);
			if (DeckCard5Button != null)
			{
				DeckCard5Button.SetFont("Main");
				DeckCard5Button.SetColour(1, 1, 1, 0.8f);
				DeckCard5Button.SetScale(1, 1);
				DeckCard5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard6Button = d.GetFirstGroup().AddControl("DeckCard6", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 70.0f, 50.0f, 46.0f);
			if (DeckCard6Button != null)
			{
				DeckCard6Button.SetFont("Main");
				DeckCard6Button.SetColour(1, 1, 1, 0.8f);
				DeckCard6Button.SetScale(1, 1);
				DeckCard6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard7Button = d.GetFirstGroup().AddControl("DeckCard7", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 70.0f, 50.0f, 46.0f);
			if (DeckCard7Button != null)
			{
				DeckCard7Button.SetFont("Main");
				DeckCard7Button.SetColour(1, 1, 1, 0.8f);
				DeckCard7Button.SetScale(1, 1);
				DeckCard7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard8Button = d.GetFirstGroup().AddControl("DeckCard8", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 70.0f, 50.0f, 46.0f);
			if (DeckCard8Button != null)
			{
				DeckCard8Button.SetFont("Main");
				DeckCard8Button.SetColour(1, 1, 1, 0.8f);
				DeckCard8Button.SetScale(1, 1);
				DeckCard8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard9Button = d.GetFirstGroup().AddControl("DeckCard9", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 70.0f, 50.0f, 46.0f);
			if (DeckCard9Button != null)
			{
				DeckCard9Button.SetFont("Main");
				DeckCard9Button.SetColour(1, 1, 1, 0.8f);
				DeckCard9Button.SetScale(1, 1);
				DeckCard9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard10Button = d.GetFirstGroup().AddControl("DeckCard10", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 70.0f, 50.0f, 46.0f);
			if (DeckCard10Button != null)
			{
				DeckCard10Button.SetFont("Main");
				DeckCard10Button.SetColour(1, 1, 1, 0.8f);
				DeckCard10Button.SetScale(1, 1);
				DeckCard10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard11Button = d.GetFirstGroup().AddControl("DeckCard11", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 124.0f, 50.0f, 46.0f);
			if (DeckCard11Button != null)
			{
				DeckCard11Button.SetFont("Main");
				DeckCard11Button.SetColour(1, 1, 1, 0.8f);
				DeckCard11Button.SetScale(1, 1);
				DeckCard11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard12Button = d.GetFirstGroup().AddControl("DeckCard12", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 124.0f, 50.0f, 46.0f);
			if (DeckCard12Button != null)
			{
				DeckCard12Button.SetFont("Main");
				DeckCard12Button.SetColour(1, 1, 1, 0.8f);
				DeckCard12Button.SetScale(1, 1);
				DeckCard12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard13Button = d.GetFirstGroup().AddControl("DeckCard13", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 124.0f, 50.0f, 46.0f);
			if (DeckCard13Button != null)
			{
				DeckCard13Button.SetFont("Main");
				DeckCard13Button.SetColour(1, 1, 1, 0.8f);
				DeckCard13Button.SetScale(1, 1);
				DeckCard13Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard14Button = d.GetFirstGroup().AddControl("DeckCard14", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 124.0f, 50.0f, 46.0f);
			if (DeckCard14Button != null)
			{
				DeckCard14Button.SetFont("Main");
				DeckCard14Button.SetColour(1, 1, 1, 0.8f);
				DeckCard14Button.SetScale(1, 1);
				DeckCard14Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard15Button = d.GetFirstGroup().AddControl("DeckCard15", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 124.0f, 50.0f, 46.0f);
			if (DeckCard15Button != null)
			{
				DeckCard15Button.SetFont("Main");
				DeckCard15Button.SetColour(1, 1, 1, 0.8f);
				DeckCard15Button.SetScale(1, 1);
				DeckCard15Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tile 16 starts the fourth row at y 178, 54 below the third, as the third was below
			// the second.
			DeckCard16Button = d.GetFirstGroup().AddControl("DeckCard16", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 178.0f, 50.0f, 46.0f);
			if (DeckCard16Button != null)
			{
				DeckCard16Button.SetFont("Main");
				DeckCard16Button.SetColour(1, 1, 1, 0.8f);
				DeckCard16Button.SetScale(1, 1);
				DeckCard16Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard17Button = d.GetFirstGroup().AddControl("DeckCard17", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 178.0f, 50.0f, 46.0f);
			if (DeckCard17Button != null)
			{
				DeckCard17Button.SetFont("Main");
				DeckCard17Button.SetColour(1, 1, 1, 0.8f);
				DeckCard17Button.SetScale(1, 1);
				DeckCard17Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard18Button = d.GetFirstGroup().AddControl("DeckCard18", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 178.0f, 50.0f, 46.0f);
			if (DeckCard18Button != null)
			{
				DeckCard18Button.SetFont("Main");
				DeckCard18Button.SetColour(1, 1, 1, 0.8f);
				DeckCard18Button.SetScale(1, 1);
				DeckCard18Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard19Button = d.GetFirstGroup().AddControl("DeckCard19", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 178.0f, 50.0f, 46.0f);
			if (DeckCard19Button != null)
			{
				DeckCard19Button.SetFont("Main");
				DeckCard19Button.SetColour(1, 1, 1, 0.8f);
				DeckCard19Button.SetScale(1, 1);
				DeckCard19Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard20Button = d.GetFirstGroup().AddControl("DeckCard20", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 178.0f, 50.0f, 46.0f);
			if (DeckCard20Button != null)
			{
				DeckCard20Button.SetFont("Main");
				DeckCard20Button.SetColour(1, 1, 1, 0.8f);
				DeckCard20Button.SetScale(1, 1);
				DeckCard20Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			if (!t0)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Tablet-landscape window builder with the shared sequence. The window sits at y 40, is
		/// 440 high and uses "MWIN_TEXBUT_NONE" as border texture.
		/// </summary>
		public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup d)
		{
			MainWindow = null;
			Core.Window.WindowOptions t0
			    = new Core.Window.WindowOptions(){
			Placement = Core.Window.WindowPlacement.Default,
			X = 0.0f,
			Y = 40.0f,
			Width = 640.0f,
			Height = 440.0f,
			DragMode = Core.Window.DragMode.None,
			HasHideButton = true,
			HasExtraButton = false,
			HasTitleBar = true,
			BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
			Font = "Main",
			BorderTexture = "MWIN_TEXBUT_NONE",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			Title = "Card Decks",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "Options_DecksTitle",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null};

			// Marks the group TabletLandscape before the window is added.
			d.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow
			    = d.AddWindow("MainWin", t0);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			MainWindow.SetColour(1, 1, 1, 0.8f);
			MainWindow.SetScale(1, 1);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			MainWindow.SetScrollRange(0.0f, 0.0f);
			// A false result is only logged; the window is still returned with this screen as its
			// popup menu.
			if (!AddTabletLandscapeControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Builds the same fields in the same order as the tablet-portrait method, but with a
		/// single row of twelve card buttons across the bottom and no auto-fit on any control.
		/// </summary>
		public bool AddTabletLandscapeControls(Core.Window d)
		{
			BackgroundPanel = null;
			DeckButton = null;
			CardsBackground = null;
			CardsBackground2 = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;
			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			CardCustomButton = null;
			FourColsLockButton = null;
			FourColsLockLabel = null;
			FourColsLockInfoButton = null;
			DeckCard1Button = null;
			DeckCard2Button = null;
			DeckCard3Button = null;
			DeckCard4Button = null;
			DeckCard5Button = null;
			DeckCard6Button = null;
			DeckCard7Button = null;
			DeckCard8Button = null;
			DeckCard9Button = null;
			DeckCard10Button = null;
			DeckCard11Button = null;
			DeckCard12Button = null;
			DeckCard13Button = null;
			DeckCard14Button = null;
			DeckCard15Button = null;
			DeckCard16Button = null;
			DeckCard17Button = null;
			DeckCard18Button = null;
			DeckCard19Button = null;
			DeckCard20Button = null;

			if (d == null)
			{
				Log2.Error("No window");
				return false;
			}

			bool t0 = true;
			// Background from x 21.89 to 618.12 and y 5 to 375; the card strip from y 315 to 370
			// lies within it.
			BackgroundPanel = d.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Text2, "Back1", "", 21.89f, 5.0f, 596.23f, 370.0f);
			if (BackgroundPanel != null)
			{
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1, 1, 1, 0.7f);
				BackgroundPanel.SetScale(1.1f, 1.2f);
				BackgroundPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Deck list from x 53.38 to 306.21 and y 20 to 230, scaled to 0.9.
			DeckButton = d.GetFirstGroup().AddControl("Deck", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "Unset", 53.38f, 20.0f, 252.83f, 210.0f);
			if (DeckButton != null)
			{
				DeckButton.SetFont("Main");
				DeckButton.SetColour(1, 1, 1, 0.7f);
				DeckButton.SetScale(0.9f, 0.9f);
				DeckButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// CardsBackground from x 332.79 to 594.62 and y 15 to 255, scaled to 0.9 like the
			// list.
			CardsBackground = d.GetFirstGroup().AddControl("CardsBg", Core.Control.ControlKind.Text2, "Black", "", 332.79f, 15.0f, 261.83f, 240.0f);
			if (CardsBackground != null)
			{
				CardsBackground.SetFont("Main");
				CardsBackground.SetColour(1, 1, 1, 0.7f);
				CardsBackground.SetScale(0.9f, 0.9f);
				CardsBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Strip behind all twelve card buttons, from x 23 to 617 and y 315 to 370.
			CardsBackground2 = d.GetFirstGroup().AddControl("CardsBg2", Core.Control.ControlKind.Text2, "Black", "", 23.0f, 315.0f, 594.0f, 55.0f);
			if (CardsBackground2 != null)
			{
				CardsBackground2.SetFont("Main");
				CardsBackground2.SetColour(1, 1, 1, 0.7f);
				CardsBackground2.SetScale(1.1f, 1.2f);
				CardsBackground2.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Twelve 35 by 45 buttons on one row at y 320, stepping about 49.55 from x 30 to 575
			// (30 + 11 × 49.55 ≈ 575), so the last ends at 610, inside the strip's 617. As in
			// tablet portrait, Card7 to Card12 use a fourth colour value of 1 and unit scale.
			Card1Button = d.GetFirstGroup().AddControl("Card1", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 30.0f, 320.0f, 35.0f, 45.0f);
			if (Card1Button != null)
			{
				Card1Button.SetFont("Main");
				Card1Button.SetColour(1, 1, 1, 0.7f);
				Card1Button.SetScale(1.1f, 1.2f);
				Card1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card2Button = d.GetFirstGroup().AddControl("Card2", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 79.55f, 320.0f, 35.0f, 45.0f);
			if (Card2Button != null)
			{
				Card2Button.SetFont("Main");
				Card2Button.SetColour(1, 1, 1, 0.7f);
				Card2Button.SetScale(1.1f, 1.2f);
				Card2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card3Button = d.GetFirstGroup().AddControl("Card3", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 129.09f, 320.0f, 35.0f, 45.0f);
			if (Card3Button != null)
			{
				Card3Button.SetFont("Main");
				Card3Button.SetColour(1, 1, 1, 0.7f);
				Card3Button.SetScale(1.1f, 1.2f);
				Card3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card4Button = d.GetFirstGroup().AddControl("Card4", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 178.64f, 320.0f, 35.0f, 45.0f);
			if (Card4Button != null)
			{
				Card4Button.SetFont("Main");
				Card4Button.SetColour(1, 1, 1, 0.7f);
				Card4Button.SetScale(1.1f, 1.2f);
				Card4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card5Button = d.GetFirstGroup().AddControl("Card5", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 228.18f, 320.0f, 35.0f, 45.0f);
			if (Card5Button != null)
			{
				Card5Button.SetFont("Main");
				Card5Button.SetColour(1, 1, 1, 0.7f);
				Card5Button.SetScale(1.1f, 1.2f);
				Card5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card6Button = d.GetFirstGroup().AddControl("Card6", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 277.73f, 320.0f, 35.0f, 45.0f);
			if (Card6Button != null)
			{
				Card6Button.SetFont("Main");
				Card6Button.SetColour(1, 1, 1, 0.7f);
				Card6Button.SetScale(1.1f, 1.2f);
				Card6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card7Button = d.GetFirstGroup().AddControl("Card7", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 327.27f, 320.0f, 35.0f, 45.0f);
			if (Card7Button != null)
			{
				Card7Button.SetFont("Main");
				Card7Button.SetColour(1, 1, 1, 1);
				Card7Button.SetScale(1, 1);
				Card7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card8Button = d.GetFirstGroup().AddControl("Card8", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 376.82f, 320.0f, 35.0f, 45.0f);
			if (Card8Button != null)
			{
				Card8Button.SetFont("Main");
				Card8Button.SetColour(1, 1, 1, 1);
				Card8Button.SetScale(1, 1);
				Card8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card9Button = d.GetFirstGroup().AddControl("Card9", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 426.36f, 320.0f, 35.0f, 45.0f);
			if (Card9Button != null)
			{
				Card9Button.SetFont("Main");
				Card9Button.SetColour(1, 1, 1, 1);
				Card9Button.SetScale(1, 1);
				Card9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card10Button = d.GetFirstGroup().AddControl("Card10", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 475.91f, 320.0f, 35.0f, 45.0f);
			if (Card10Button != null)
			{
				Card10Button.SetFont("Main");
				Card10Button.SetColour(1, 1, 1, 1);
				Card10Button.SetScale(1, 1);
				Card10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card11Button = d.GetFirstGroup().AddControl("Card11", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 525.45f, 320.0f, 35.0f, 45.0f);
			if (Card11Button != null)
			{
				Card11Button.SetFont("Main");
				Card11Button.SetColour(1, 1, 1, 1);
				Card11Button.SetScale(1, 1);
				Card11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			Card12Button = d.GetFirstGroup().AddControl("Card12", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "", 575.0f, 320.0f, 35.0f, 45.0f);
			if (Card12Button != null)
			{
				Card12Button.SetFont("Main");
				Card12Button.SetColour(1, 1, 1, 1);
				Card12Button.SetScale(1, 1);
				Card12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// 75 by 25 at x 535 and y 285, between the four-colour row and the card strip; this
			// layout gives it the reduced scale but no auto-fit.
			CardCustomButton = d.GetFirstGroup().AddControl("CardCustom", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Use Photo", 535.0f, 285.0f, 75.0f, 25.0f);
			if (CardCustomButton != null)
			{
				CardCustomButton.SetFont("Main");
				CardCustomButton.SetColour(1, 1, 1, 0.7f);
				CardCustomButton.SetScale(0.75f, 0.9f);
				CardCustomButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CardCustomButton.SetTextKey("Decks_CardCustom");
			}
			else
				t0 = false;

			// The four-colour controls sit under the deck list. The label is at y 245 (x 48.38 to
			// 315.21), the value control at y 267 (x 52.48 to 257.35), and the "?" at x 264.52 and
			// y 272, all scaled to 0.9.
			FourColsLockButton = d.GetFirstGroup().AddControl("FourColsLock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Unset", 52.48f, 267.0f, 204.87f, 38.79f);
			if (FourColsLockButton != null)
			{
				FourColsLockButton.SetFont("Main");
				FourColsLockButton.SetColour(1, 1, 1, 0.7f);
				FourColsLockButton.SetScale(0.9f, 0.9f);
				FourColsLockButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			FourColsLockLabel = d.GetFirstGroup().AddControl("FourColsLockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 48.38f, 245.0f, 266.83f, 24.91f);
			if (FourColsLockLabel != null)
			{
				FourColsLockLabel.SetFont("Main");
				FourColsLockLabel.SetColour(1, 1, 1, 0.7f);
				FourColsLockLabel.SetScale(0.9f, 0.9f);
				FourColsLockLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				FourColsLockLabel.SetTextKey("Decks_FourColsLockText");
			}
			else
				t0 = false;

			FourColsLockInfoButton = d.GetFirstGroup().AddControl("FourColsLockInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 264.52f, 272.0f, 41.97f, 30.0f);
			if (FourColsLockInfoButton != null)
			{
				FourColsLockInfoButton.SetFont("Main");
				FourColsLockInfoButton.SetColour(1, 1, 1, 0.7f);
				FourColsLockInfoButton.SetScale(0.9f, 0.9f);
				FourColsLockInfoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// Tiles are 44 by 55 in five columns stepping 50 from x 341.79, with rows at y 24, 81,
			// 138 and 195, a step of 57. The last tile ends at x 585.79 and y 250, inside
			// CardsBackground's corner at 594.62 by 255.
			DeckCard1Button = d.GetFirstGroup().AddControl("DeckCard1", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 24.0f, 44.0f, 55.0f);
			if (DeckCard1Button != null)
			{
				DeckCard1Button.SetFont("Main");
				DeckCard1Button.SetColour(1, 1, 1, 0.8f);
				DeckCard1Button.SetScale(1, 1);
				DeckCard1Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard2Button = d.GetFirstGroup().AddControl("DeckCard2", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 24.0f, 44.0f, 55.0f);
			if (DeckCard2Button != null)
			{
				DeckCard2Button.SetFont("Main");
				DeckCard2Button.SetColour(1, 1, 1, 0.8f);
				DeckCard2Button.SetScale(1, 1);
				DeckCard2Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard3Button = d.GetFirstGroup().AddControl("DeckCard3", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 24.0f, 44.0f, 55.0f);
			if (DeckCard3Button != null)
			{
				DeckCard3Button.SetFont("Main");
				DeckCard3Button.SetColour(1, 1, 1, 0.8f);
				DeckCard3Button.SetScale(1, 1);
				DeckCard3Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard4Button = d.GetFirstGroup().AddControl("DeckCard4", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 24.0f, 44.0f, 55.0f);
			if (DeckCard4Button != null)
			{
				DeckCard4Button.SetFont("Main");
				DeckCard4Button.SetColour(1, 1, 1, 0.8f);
				DeckCard4Button.SetScale(1, 1);
				DeckCard4Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard5Button = d.GetFirstGroup().AddControl("DeckCard5", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 24.0f, 44.0f, 55.0f);
			if (DeckCard5Button != null)
			{
				DeckCard5Button.SetFont("Main");
				DeckCard5Button.SetColour(1, 1, 1, 0.8f);
				DeckCard5Button.SetScale(1, 1);
				DeckCard5Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard6Button = d.GetFirstGroup().AddControl("DeckCard6", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 81.0f, 44.0f, 55.0f);
			if (DeckCard6Button != null)
			{
				DeckCard6Button.SetFont("Main");
				DeckCard6Button.SetColour(1, 1, 1, 0.8f);
				DeckCard6Button.SetScale(1, 1);
				DeckCard6Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard7Button = d.GetFirstGroup().AddControl("DeckCard7", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 81.0f, 44.0f, 55.0f);
			if (DeckCard7Button != null)
			{
				DeckCard7Button.SetFont("Main");
				DeckCard7Button.SetColour(1, 1, 1, 0.8f);
				DeckCard7Button.SetScale(1, 1);
				DeckCard7Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard8Button = d.GetFirstGroup().AddControl("DeckCard8", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 81.0f, 44.0f, 55.0f);
			if (DeckCard8Button != null)
			{
				DeckCard8Button.SetFont("Main");
				DeckCard8Button.SetColour(1, 1, 1, 0.8f);
				DeckCard8Button.SetScale(1, 1);
				DeckCard8Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard9Button = d.GetFirstGroup().AddControl("DeckCard9", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 81.0f, 44.0f, 55.0f);
			if (DeckCard9Button != null)
			{
				DeckCard9Button.SetFont("Main");
				DeckCard9Button.SetColour(1, 1, 1, 0.8f);
				DeckCard9Button.SetScale(1, 1);
				DeckCard9Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard10Button = d.GetFirstGroup().AddControl("DeckCard10", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 81.0f, 44.0f, 55.0f);
			if (DeckCard10Button != null)
			{
				DeckCard10Button.SetFont("Main");
				DeckCard10Button.SetColour(1, 1, 1, 0.8f);
				DeckCard10Button.SetScale(1, 1);
				DeckCard10Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard11Button = d.GetFirstGroup().AddControl("DeckCard11", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 138.0f, 44.0f, 55.0f);
			if (DeckCard11Button != null)
			{
				DeckCard11Button.SetFont("Main");
				DeckCard11Button.SetColour(1, 1, 1, 0.8f);
				DeckCard11Button.SetScale(1, 1);
				DeckCard11Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard12Button = d.GetFirstGroup().AddControl("DeckCard12", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 138.0f, 44.0f, 55.0f);
			if (DeckCard12Button != null)
			{
				DeckCard12Button.SetFont("Main");
				DeckCard12Button.SetColour(1, 1, 1, 0.8f);
				DeckCard12Button.SetScale(1, 1);
				DeckCard12Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard13Button = d.GetFirstGroup().AddControl("DeckCard13", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 138.0f, 44.0f, 55.0f);
			if (DeckCard13Button != null)
			{
				DeckCard13Button.SetFont("Main");
				DeckCard13Button.SetColour(1, 1, 1, 0.8f);
				DeckCard13Button.SetScale(1, 1);
				DeckCard13Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard14Button = d.GetFirstGroup().AddControl("DeckCard14", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 138.0f, 44.0f, 55.0f);
			if (DeckCard14Button != null)
			{
				DeckCard14Button.SetFont("Main");
				DeckCard14Button.SetColour(1, 1, 1, 0.8f);
				DeckCard14Button.SetScale(1, 1);
				DeckCard14Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard15Button = d.GetFirstGroup().AddControl("DeckCard15", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 138.0f, 44.0f, 55.0f);
			if (DeckCard15Button != null)
			{
				DeckCard15Button.SetFont("Main");
				DeckCard15Button.SetColour(1, 1, 1, 0.8f);
				DeckCard15Button.SetScale(1, 1);
				DeckCard15Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// The fourth row is written as 342, 392, 442, 492 and 542, 0.21 to the right of the
			// columns above.
			DeckCard16Button = d.GetFirstGroup().AddControl("DeckCard16", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 342.0f, 195.0f, 44.0f, 55.0f);
			if (DeckCard16Button != null)
			{
				DeckCard16Button.SetFont("Main");
				DeckCard16Button.SetColour(1, 1, 1, 0.8f);
				DeckCard16Button.SetScale(1, 1);
				DeckCard16Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard17Button = d.GetFirstGroup().AddControl("DeckCard17", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 392.0f, 195.0f, 44.0f, 55.0f);
			if (DeckCard17Button != null)
			{
				DeckCard17Button.SetFont("Main");
				DeckCard17Button.SetColour(1, 1, 1, 0.8f);
				DeckCard17Button.SetScale(1, 1);
				DeckCard17Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard18Button = d.GetFirstGroup().AddControl("DeckCard18", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 442.0f, 195.0f, 44.0f, 55.0f);
			if (DeckCard18Button != null)
			{
				DeckCard18Button.SetFont("Main");
				DeckCard18Button.SetColour(1, 1, 1, 0.8f);
				DeckCard18Button.SetScale(1, 1);
				DeckCard18Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard19Button = d.GetFirstGroup().AddControl("DeckCard19", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 492.0f, 195.0f, 44.0f, 55.0f);
			if (DeckCard19Button != null)
			{
				DeckCard19Button.SetFont("Main");
				DeckCard19Button.SetColour(1, 1, 1, 0.8f);
				DeckCard19Button.SetScale(1, 1);
				DeckCard19Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			DeckCard20Button = d.GetFirstGroup().AddControl("DeckCard20", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_DEFAULT", "", 542.0f, 195.0f, 44.0f, 55.0f);
			if (DeckCard20Button != null)
			{
				DeckCard20Button.SetFont("Main");
				DeckCard20Button.SetColour(1, 1, 1, 0.8f);
				DeckCard20Button.SetScale(1, 1);
				DeckCard20Button.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
				t0 = false;

			// One log entry for the batch; CreateTabletLandscapeWindow logs again when it gets
			// false.
			if (!t0)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Resets DecksCollection, MainWindow and every control field to null, covering all layouts
		/// at once, whereas each Add method clears only its own fields. DeviceInfo is not touched,
		/// so the constructors clear it separately. Calling this after building drops this class's
		/// references but removes nothing from the group or window.
		/// </summary>
		public override void Initialize()
		{
			DecksCollection = null;
			MainWindow = null;
			BackgroundPanel = null;
			SetButton = null;
			DeckButton = null;
			LoadButton = null;
			NewButton = null;
			EditButton = null;
			DeleteButton = null;
			CardsBackground = null;
			PrintButton = null;
			UploadButton = null;
			UnlockButton = null;
			FourColsLockLabel = null;
			FourColsLockButton = null;
			FourColsLockInfoButton = null;
			TexQualityLabel = null;
			TexQualityButton = null;
			TexQualityInfoButton = null;
			BackBackground = null;
			MoreButton = null;
			CardSelectButton = null;
			Card1Button = null;
			Card2Button = null;
			Card3Button = null;
			Card4Button = null;
			Card5Button = null;
			Card6Button = null;
			Card7Button = null;

			Card8Button = null;
			Card9Button = null;
			Card10Button = null;
			Card11Button = null;
			Card12Button = null;
			Card13Button = null;
			Card14Button = null;
			Card15Button = null;
			Card16Button = null;
			Card17Button = null;
			Card18Button = null;
			Card19Button = null;
			Card20Button = null;
			Card21Button = null;
			Card22Button = null;
			Card23Button = null;
			Card24Button = null;
			Card25Button = null;
			Card26Button = null;
			Card27Button = null;
			Card28Button = null;
			Card29Button = null;
			Card30Button = null;
			Card31Button = null;
			Card32Button = null;
			Card21EditButton = null;
			Card22EditButton = null;
			Card23EditButton = null;
			Card24EditButton = null;
			Card25EditButton = null;
			Card26EditButton = null;
			Card27EditButton = null;
			Card28EditButton = null;
			Card29EditButton = null;
			Card30EditButton = null;
			Card31EditButton = null;
			Card32EditButton = null;
			CardsBackground2 = null;
			CardCustomButton = null;
			DeckCard1Button = null;
			DeckCard2Button = null;
			DeckCard3Button = null;
			DeckCard4Button = null;
			DeckCard5Button = null;
			DeckCard6Button = null;
			DeckCard7Button = null;
			DeckCard8Button = null;
			DeckCard9Button = null;
			DeckCard10Button = null;
			DeckCard11Button = null;
			DeckCard12Button = null;
			DeckCard13Button = null;

			DeckCard14Button = null;
			DeckCard15Button = null;
			DeckCard16Button = null;
			DeckCard17Button = null;
			DeckCard18Button = null;
			DeckCard19Button = null;
			DeckCard20Button = null;

		}
	}
}
