/*
 * Builds the display options screen as one collection named "Display" holding a window named
 * "MainWin", filled with one of five hand-placed sets of labels, value fields, sliders and buttons
 * picked by the manager's layout. Bind calls GetDisplayCollection, which creates the group and
 * calls one Create method; that method builds the window and then calls the Add method for its
 * layout. ApplyLayout runs only the control step, on a window the caller supplies. Every builder
 * writes into the same public fields, so afterwards they hold the controls of whichever layout ran
 * last. The input and update overrides do nothing, so the page only builds and positions controls.
 */
using System;

namespace App.Friends
{
	// Display options.
	public class DisplayOptionsPage : Core.ScreenElement
	{
		// Contains a pointer to the applet object (if available).
		public App.AppGame LayoutResources = null;

		/// <summary>
		/// The "Display" group from the last successful GetDisplayCollection call. That method and
		/// Initialize clear it first, so it is null after any failed build; only a Bind given a
		/// null manager leaves the old value in place.
		/// </summary>
		public Core.WindowGroup DisplayCollection;
		/// <summary>
		/// The "MainWin" window from the most recent Create method. Each Create method sets it to
		/// null before asking for the window, so it stays null when AddWindow fails, and nothing
		/// else in that method runs.
		/// </summary>
		public Core.Window MainWindow;
		/// <summary>
		/// Background button with the "Back1" texture and empty text, sized to frame the rows in
		/// the desktop and both tablet layouts. The phone layouts never create it, and their resets
		/// leave it as it was.
		/// </summary>
		public Core.Control BackgroundPanel;
		/// <summary>
		/// Most settings come as a pair: a right- or left-aligned Text2 label whose control name
		/// ends in "Text", and an Input2 value control named without that suffix. The pair shares a
		/// row in most layouts and is stacked in the lower part of phone portrait.
		/// </summary>
		public Core.Control AlignTextLabel;
		public Core.Control AlignValue;
		public Core.Control SpacingLabel;
		public Core.Control SpacingValue;
		public Core.Control DeckNumLabel;
		public Core.Control DeckNumValue;
		/// <summary>
		/// Label for HideMenuValue in the desktop layout only. The other four layouts pair the same
		/// value field with HideMenuBarLabel instead, so this field is cleared only by the desktop
		/// reset and by Initialize.
		/// </summary>
		public Core.Control HideMenuButtonLabel;
		/// <summary>
		/// Built by all five layouts under the control name "HideMenu", whichever label sits beside
		/// it, so it always belongs to the layout that was built last.
		/// </summary>
		public Core.Control HideMenuValue;
		public Core.Control ShowTimeLabel;
		public Core.Control ShowTimeValue;
		public Core.Control TimeFormatLabel;
		public Core.Control TimeFormatValue;
		public Core.Control ShowScoresLabel;
		public Core.Control ShowScoresValue;
		public Core.Control ShowClockLabel;
		public Core.Control ShowClockValue;
		/// <summary>
		/// The ScoresTimeBlend, BatteryPos, FlashBattery and BatteryTrans rows exist only in the
		/// desktop layout. Their sliders are created with AddSlider, which takes no control kind,
		/// and are stored as DeckGenerator.Slider.
		/// </summary>
		public Core.Control ScoresTimeBlendLabel;
		public DeckGenerator.Slider ScoresTimeBlendControl;
		public Core.Control ShowBatteryLabel;
		/// <summary>
		/// Desktop battery value, the page's only Dropdown. The other layouts use
		/// ShowBatteryToggle, an Input2 control with the same control name "ShowBattery"; each
		/// layout fills only one of the two fields.
		/// </summary>
		public Core.Control ShowBatteryValue;
		public Core.Control BatteryPosLabel;
		public Core.Control BatteryPosValue;
		public Core.Control FlashBatteryLabel;
		public DeckGenerator.Slider FlashBatteryControl;
		public Core.Control BatteryTransLabel;
		public DeckGenerator.Slider BatteryTransControl;
		/// <summary>
		/// Side label for the brightness slider in the two phone layouts. The tablet layouts pass
		/// the text to the slider itself and create no label, so this field is not reset there.
		/// </summary>
		public Core.Control BrightnessLabel;
		/// <summary>
		/// Overall brightness slider, built by all four non-desktop layouts; its size and its text
		/// vary by layout, from empty text on phones to "Overall Brightness" with a key on tablets.
		/// </summary>
		public DeckGenerator.Slider BrightnessControl;
		/// <summary>
		/// The "?" button beside the brightness slider in all four non-desktop layouts. Only the
		/// phone layouts call SetPressed(true) on it.
		/// </summary>
		public Core.Control BrightnessInfoButton;
		/// <summary>
		/// The hide system bar, hide status bar, hide type and menu position rows appear in all
		/// four non-desktop layouts and never in the desktop one.
		/// </summary>
		public Core.Control HideSystemBarLabel;
		public Core.Control HideSystemBarValue;
		public Core.Control HideMenuBarLabel;
		public Core.Control HideStatusBarLabel;
		public Core.Control HideStatusBarValue;
		/// <summary>
		/// Non-desktop counterpart of ShowBatteryValue. Because each Add method resets only its own
		/// fields, the other of the two can still point at a control from an earlier build.
		/// </summary>
		public Core.Control ShowBatteryToggle;
		public Core.Control HideTypeLabel;
		public Core.Control HideTypeValue;
		/// <summary>
		/// Menu bar size row, built only by the two phone layouts; the tablet resets do not clear
		/// these two fields.
		/// </summary>
		public Core.Control MenuSizeLabel;
		public Core.Control MenuSizeValue;
		public Core.Control MenuPosLabel;
		public Core.Control MenuPosValue;
		/// <summary>
		/// Cards and background brightness sliders, built only by the two tablet layouts, which
		/// place them under or beside the overall slider.
		/// </summary>
		public DeckGenerator.Slider CardsBrightnessControl;
		public DeckGenerator.Slider BgBrightnessControl;

		// Constructor
		public DisplayOptionsPage(Core.MessageWindowManager manager, Core.ScreenHost host)
			: base(manager, host)
		{
			// Make sure we reset.
			Initialize();

			// If we get these, parse them.
			if (host != null)
				SetController(host);

			// Screen can still be null when no host was passed, so LayoutResources is only filled
			// in when a screen is already available.
			if (Screen != null)
				LayoutResources = Screen.Host;

			// Initialize runs only after the base constructor has finished, so any control field
			// set during base construction is cleared. A non-null host must already have a screen,
			// because SetController asserts on that before using it.
			return;
		}

		// Constructor
		public DisplayOptionsPage(Core.ScreenHost host)
			: base(host)
		{
			// Make sure we reset.
			Initialize();

			// If we get these, parse them.
			if (host != null)
				SetController(host);

			// Same guard as in the other constructor: LayoutResources stays null until a screen
			// exists.
			if (Screen != null)
				LayoutResources = Screen.Host;

			// This overload gives the base no message window manager; one has to be passed later
			// to Bind or GetDisplayCollection, since both return without building anything when it
			// is null.
			return;
		}

		// Set data.
		public void SetController(Core.ScreenHost host)
		{
			// Both the host and its screen must exist, because the screen is dereferenced two
			// lines below without any further check.
			App.Log2.Assert((host != null) && (host.GetScreen() != null), "");

			// Do base.
			base.SetController(host);

			// Screen is assigned from the host after the base call, so LayoutResources always
			// comes from this host's screen and not from any earlier one.
			Screen = host.GetScreen();
			// LayoutResources is rewritten on every call, so the constructors' own assignment
			// afterwards reads the same value whenever a host was given to them.
			LayoutResources = Screen.Host;
			return;
		}

		// Set data and enter the screen.
		public bool ApplyConfigWithOptions(Core.ScreenHost host, App.ScreenId id)
		{
			// Make sure things are okay.
			App.Log2.Assert(host != null, "");

			// Set up data.
			SetController(host);

			// Return status.
			return host.TryEnter(id, this);
		}

		// Do items.
		public override void ApplyData(object data)
		{
			// The data argument is ignored; no field is read or written, so passing data here
			// changes nothing on the screen.
			return;
		}

		// Do items.
		public override void Update()
		{
			// No per-update work is done: no control is refreshed from settings, and because the
			// base method is not called, any base update is skipped as well.
			return;
		}

		// Handle this.
		public override void HandleEvent(Core.ScreenView view)
		{
			// The view is ignored, and since the base method is not called, any handling the base
			// class provides does not run for this page.
			return;
		}

		// Handle this.
		public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
		{
			// Okay.
			return false;
		}

		// Add to mediator.
		public override bool Bind(Core.MessageWindowManager manager)
		{
			// Binding fails on a null manager before any collection is touched, so
			// DisplayCollection keeps whatever value it already had.
			if (manager == null)
			{
				App.Log2.Error("No mwinp");
				return false;
			}

			// Create a window.
			if (GetDisplayCollection(manager, manager.GetDesktop()) == null)
				return false;

			// Done
			return true;
		}

		// Add to mediator.
		public Core.WindowGroup GetDisplayCollection(Core.MessageWindowManager manager, Core.CollectionManager collections)
		{
			// Reset
			DisplayCollection = null;

			// Reject invalid data.
			if (manager == null)
			{
				// DisplayCollection has already been cleared above, so unlike a null manager
				// passed to Bind, a null manager here leaves the field null.
				App.Log2.Error("No mwinp");
				return null;
			}

			// A caller-supplied collection manager takes priority. The manager's desktop is the
			// fallback, and a missing desktop aborts before anything is created.
			Core.CollectionManager target;
			if (collections != null)
				target = collections;
			else
			{
				target = manager.GetDesktop();
				// When called from Bind, collections is null only if GetDesktop already returned
				// null there, so this branch asks the manager for its desktop a second time before
				// giving up with the logged error.
				if (target == null)
				{
					App.Log2.Error("Could not get default desktop");
					return null;
				}
			}

			// Every layout shares the collection name "Display", so the group returned here is the
			// one all five window builders add their "MainWin" window to.
			Core.WindowGroup group = target.AddCollection("Display");
			// A null group is handled in the else branch, which logs and returns null;
			// DisplayCollection then stays null from the reset at the top.
			if (group != null)
			{
				// handled records whether one of the five exact layout tests matched; the fallback
				// block further down runs only while it is still false.
				bool handled = false;
				// The group is given the manager's layout before any window is built; each Create
				// method then sets the layout again to its own value, so the group ends up
				// carrying the layout of whichever builder ran last.
				group.SetLayout(manager.GetLayout());

				// Figure out the layout type.
				if (manager.GetLayout() == App.AppGame.Layout.Desktop)
				{
					// GetLayout is called afresh for each test rather than stored once, and every
					// test is a separate if, so each match runs its builder and sets handled. The
					// builder's returned window is not kept here; it is reached through
					// MainWindow.
					CreateDesktopWindow(group);
					handled = true;
				}

				if (manager.GetLayout() == App.AppGame.Layout.PhonePortrait)
				{
					CreatePhonePortraitWindow(group);
					handled = true;
				}

				if (manager.GetLayout() == App.AppGame.Layout.PhoneLandscape)
				{
					CreatePhoneLandscapeWindow(group);
					handled = true;
				}

				if (manager.GetLayout() == App.AppGame.Layout.TabletPortrait)
				{
					CreateTabletPortraitWindow(group);
					handled = true;
				}

				if (manager.GetLayout() == App.AppGame.Layout.TabletLandscape)
				{
					CreateTabletLandscapeWindow(group);
					handled = true;
				}

				// Fall back.
				if (!handled)
				{
					// Inside the fallback, tablet portrait maps to the phone portrait window and
					// tablet landscape to the phone landscape window. Each later test checks
					// handled, so at most one fallback builder runs, and any other layout value
					// ends at the desktop window.
					if (manager.GetLayout() == App.AppGame.Layout.TabletPortrait)
					{
						CreatePhonePortraitWindow(group);
						handled = true;
					}
					if (!handled && manager.GetLayout() == App.AppGame.Layout.TabletLandscape)
					{
						CreatePhoneLandscapeWindow(group);
						handled = true;
					}
					// Catch-all: any layout not covered above falls through to the desktop window,
					// which needs no title bar, back button or scrolling.
					if (!handled)
					{
						CreateDesktopWindow(group);
						handled = true;
					}
				}
			}
			else
			{
				// DisplayCollection stays null here because it was cleared at the start of the
				// call, and no window was built.
				App.Log2.Error("Could not create collection 'Display'");
				return null;
			}

			// Save pointer.
			DisplayCollection = group;

			// The group is returned, and Bind reports success, even when the chosen Create method
			// returned null; a non-null result shows only that the collection exists, while
			// MainWindow shows whether the window was built.
			return group;
		}

		// Do single button setups.
		public bool ApplyLayout(App.AppGame.Layout layout, Core.Window window)
		{
			// Unlike the Create methods, this takes the layout from its argument, leaves the
			// group, MainWindow and the window's colour, scale and scroll range untouched, and
			// only adds controls to the window it is given.
			if (window == null)
			{
				// The method returns before any Add method runs, so a null window leaves every
				// control field exactly as it was, unlike a null window passed straight to an Add
				// method, which clears that layout's fields first.
				App.Log2.ReportDoesNotExist(null);
				return false;
			}

			// handled works as in GetDisplayCollection. The bool that each Add method returns is
			// discarded, so a window with some failed controls still yields true here.
			bool handled = false;

			// Figure out the layout type.
			if (layout == App.AppGame.Layout.Desktop)
			{
				// Each Add method clears only the fields its own layout uses before filling them,
				// so fields that belong only to other layouts keep whatever controls an earlier
				// build stored in them.
				AddDesktopControls(window);
				handled = true;
			}

			if (layout == App.AppGame.Layout.PhonePortrait)
			{
				AddPhonePortraitControls(window);
				handled = true;
			}

			if (layout == App.AppGame.Layout.PhoneLandscape)
			{
				AddPhoneLandscapeControls(window);
				handled = true;
			}

			if (layout == App.AppGame.Layout.TabletPortrait)
			{
				AddTabletPortraitControls(window);
				handled = true;
			}

			if (layout == App.AppGame.Layout.TabletLandscape)
			{
				AddTabletLandscapeControls(window);
				handled = true;
			}

			// Fall back.
			if (!handled)
			{
				// Same mapping as in GetDisplayCollection: tablet portrait falls back to the phone
				// portrait controls, tablet landscape to the phone landscape controls, and any
				// other value to the desktop controls.
				if (layout == App.AppGame.Layout.TabletPortrait)
				{
					AddPhonePortraitControls(window);
					handled = true;
				}
				if (!handled && layout == App.AppGame.Layout.TabletLandscape)
				{
					AddPhoneLandscapeControls(window);
					handled = true;
				}
				if (!handled)
				{
					AddDesktopControls(window);
					handled = true;
				}
			}

			// This is always true once a window was supplied, because the final fallback branch
			// sets handled.
			return handled;
		}

		// Generate window.
		public Core.Window CreateDesktopWindow(Core.WindowGroup group)
		{
			// Reset.
			MainWindow = null;

			// Set up window data.
			Core.Window.WindowOptions options = new Core.Window.WindowOptions()
			{
				Placement = Core.Window.WindowPlacement.Default,
				X = 0.0f,
				Y = 0.0f,
				Width = 640.0f,
				Height = 480.0f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				Title = null,
				HideTexture = null,
				HideButtonText = null,
				ExtraTexture = null,
				ExtraButtonText = null,
				TitleKey = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Set layout.
			group.SetLayout(App.AppGame.Layout.Desktop);

			// Create window.
			MainWindow = group.AddWindow("MainWin", options);
			// The group must be non-null, since SetLayout was called on it without a check. When
			// AddWindow returns null, MainWindow keeps the null set at the top, and colour,
			// controls and popup menu are all skipped.
			if (MainWindow == null)
			{
				App.Log2.Error("Could not add window");
				return null;
			}

			// Set color.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);

			// Set scale.
			MainWindow.SetScale(1.0f, 1.0f);

			// Set alignment.
			MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);

			// Set scroll range.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			// Add buttons.
			if (!AddDesktopControls(MainWindow))
				App.Log2.Error("Could not add buttons to window");
			// The page registers itself as the popup menu whether or not every control was added.
			MainWindow.SetPopupMenu(this);

			// The window is returned even when AddDesktopControls reported failures; only a failed
			// AddWindow gives null. A 640 by 480 window with zero scroll range is enough, because
			// the lowest desktop control ends at 360 + 17 = 377.
			return MainWindow;
		}

		// Add buttons.
		public bool AddDesktopControls(Core.Window window)
		{
			// Reset.
			BackgroundPanel = null;
			// Only the desktop layout's fields are reset here. Fields used solely by the other
			// layouts, such as BrightnessControl, HideTypeValue or ShowBatteryToggle, keep
			// whatever an earlier build stored in them.
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideMenuButtonLabel = null;
			HideMenuValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ScoresTimeBlendLabel = null;
			ScoresTimeBlendControl = null;
			ShowBatteryLabel = null;
			ShowBatteryValue = null;
			BatteryPosLabel = null;
			BatteryPosValue = null;
			FlashBatteryLabel = null;
			FlashBatteryControl = null;
			BatteryTransLabel = null;
			BatteryTransControl = null;

			// The fields are cleared before the null check, so a null window still leaves this
			// layout's fields null.
			if (window == null)
			{
				// After this check every control is added through window.GetFirstGroup(), so the
				// window must already have a first group to add to.
				App.Log2.Error("No window");
				return false;
			}

			// A failed control does not stop the rest from being built. The flag gathers every
			// failure into one logged error at the end.
			bool ok = true;

			// Set up text.
			BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Button, "Back1", "", 81.0f, 94.0f, 478.0f, 292.0f);
			// Each control is styled only when AddControl returned it. A null result only clears
			// ok, and all the remaining controls are still created and styled.
			if (BackgroundPanel != null)
			{
				// Every control on this page uses the "Main" font and a white tint at 0.7 alpha;
				// in this layout all scales are also 1.0, so only position, alignment and text key
				// differ between rows.
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackgroundPanel.SetScale(1.0f, 1.0f);
				// The panel is 478 by 292 from 81, 94, so it reaches 559 across and 386 down,
				// enclosing every row; the lowest row ends at 377 and the widest value at 555.
				BackgroundPanel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Each row places a right-aligned label on the left and its value control on the
			// right. Label x plus label width stays below value x, for example 90 + 175 = 265,
			// which is less than 270.
			AlignTextLabel = window.GetFirstGroup().AddControl("AlignText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Alignment", 90.0f, 102.0f, 175.0f, 17.0f);
			// Labels are right-aligned so their text ends next to the value column, and each gets
			// a text key; the value controls below are centred and get none.
			if (AlignTextLabel != null)
			{
				AlignTextLabel.SetFont("Main");
				AlignTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignTextLabel.SetScale(1.0f, 1.0f);
				AlignTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				AlignTextLabel.SetTextKey("Display_AlignText");
			}
			else
				ok = false;

			// Value fields start with a single space as their text. This one spans 270 to 270 +
			// 250 = 520, and the spacing value uses the same span.
			AlignValue = window.GetFirstGroup().AddControl("Align", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 270.0f, 102.0f, 250.0f, 17.0f);
			if (AlignValue != null)
			{
				AlignValue.SetFont("Main");
				AlignValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignValue.SetScale(1.0f, 1.0f);
				AlignValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The card rows are 20 apart: 102, 122 and 142, each 17 tall, which leaves a 3-unit
			// gap between rows.
			SpacingLabel = window.GetFirstGroup().AddControl("SpacingText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Spacing", 90.0f, 122.0f, 175.0f, 17.0f);
			if (SpacingLabel != null)
			{
				SpacingLabel.SetFont("Main");
				SpacingLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingLabel.SetScale(1.0f, 1.0f);
				SpacingLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				SpacingLabel.SetTextKey("Display_SpacingText");
			}
			else
				ok = false;

			SpacingValue = window.GetFirstGroup().AddControl("Spacing", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 270.0f, 122.0f, 250.0f, 17.0f);
			if (SpacingValue != null)
			{
				SpacingValue.SetFont("Main");
				SpacingValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingValue.SetScale(1.0f, 1.0f);
				SpacingValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// This label is 295 wide instead of 175 for its longer text, ending at 90 + 295 = 385,
			// ten before its value at 395.
			DeckNumLabel = window.GetFirstGroup().AddControl("DeckNumText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Number of Cards in Deck Indicator", 90.0f, 142.0f, 295.0f, 17.0f);
			if (DeckNumLabel != null)
			{
				DeckNumLabel.SetFont("Main");
				DeckNumLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumLabel.SetScale(1.0f, 1.0f);
				DeckNumLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				DeckNumLabel.SetTextKey("Display_DeckNumText");
			}
			else
				ok = false;

			// Narrowed to 125 so it still ends at 395 + 125 = 520, in line with the alignment and
			// spacing values above it.
			DeckNumValue = window.GetFirstGroup().AddControl("DeckNum", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 395.0f, 142.0f, 125.0f, 17.0f);
			if (DeckNumValue != null)
			{
				DeckNumValue.SetFont("Main");
				DeckNumValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumValue.SetScale(1.0f, 1.0f);
				DeckNumValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The next block of rows steps down by 19.8 each time: 171, 190.8, 210.6, 230.4, 250.2
			// and 270.
			HideMenuButtonLabel = window.GetFirstGroup().AddControl("HideMenuButtonText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Menu Button", 90.0f, 171.0f, 215.0f, 17.0f);
			if (HideMenuButtonLabel != null)
			{
				HideMenuButtonLabel.SetFont("Main");
				HideMenuButtonLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuButtonLabel.SetScale(1.0f, 1.0f);
				HideMenuButtonLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideMenuButtonLabel.SetTextKey("Display_HideMenuText");
			}
			else
				ok = false;

			// The toggle rows use a 215-wide label column ending at 90 + 215 = 305 and 180-wide
			// values from 315 to 495; the first of them starts at 171, 29 below the deck row.
			HideMenuValue = window.GetFirstGroup().AddControl("HideMenu", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 171.0f, 180.0f, 17.0f);
			if (HideMenuValue != null)
			{
				HideMenuValue.SetFont("Main");
				HideMenuValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuValue.SetScale(1.0f, 1.0f);
				HideMenuValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowTimeLabel = window.GetFirstGroup().AddControl("ShowTimeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Show Game Time", 90.0f, 190.8f, 215.0f, 17.0f);
			if (ShowTimeLabel != null)
			{
				ShowTimeLabel.SetFont("Main");
				ShowTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeLabel.SetScale(1.0f, 1.0f);
				ShowTimeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowTimeLabel.SetTextKey("Display_ShowTimeText");
			}
			else
				ok = false;

			// Same column as the other toggle values; its row at 190.8 is the second step of 19.8
			// from 171.
			ShowTimeValue = window.GetFirstGroup().AddControl("ShowTime", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 190.8f, 180.0f, 17.0f);
			if (ShowTimeValue != null)
			{
				ShowTimeValue.SetFont("Main");
				ShowTimeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeValue.SetScale(1.0f, 1.0f);
				ShowTimeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Label text is "Game Time Format" here, while the phone and tablet layouts use
			// "Format" with the key "Display_Format".
			TimeFormatLabel = window.GetFirstGroup().AddControl("TimeFormatText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Time Format", 90.0f, 210.6f, 215.0f, 17.0f);
			if (TimeFormatLabel != null)
			{
				TimeFormatLabel.SetFont("Main");
				TimeFormatLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatLabel.SetScale(1.0f, 1.0f);
				TimeFormatLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				TimeFormatLabel.SetTextKey("Display_TimeFormatText");
			}
			else
				ok = false;

			TimeFormatValue = window.GetFirstGroup().AddControl("TimeFormat", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 210.6f, 180.0f, 17.0f);
			if (TimeFormatValue != null)
			{
				TimeFormatValue.SetFont("Main");
				TimeFormatValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatValue.SetScale(1.0f, 1.0f);
				TimeFormatValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The desktop literals and keys, such as "Show Game Score" with
			// "Display_ShowScoresText", differ from the shorter ones used in the other layouts.
			ShowScoresLabel = window.GetFirstGroup().AddControl("ShowScoresText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Show Game Score", 90.0f, 230.4f, 215.0f, 17.0f);
			if (ShowScoresLabel != null)
			{
				ShowScoresLabel.SetFont("Main");
				ShowScoresLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresLabel.SetScale(1.0f, 1.0f);
				ShowScoresLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowScoresLabel.SetTextKey("Display_ShowScoresText");
			}
			else
				ok = false;

			ShowScoresValue = window.GetFirstGroup().AddControl("ShowScores", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 230.4f, 180.0f, 17.0f);
			if (ShowScoresValue != null)
			{
				ShowScoresValue.SetFont("Main");
				ShowScoresValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresValue.SetScale(1.0f, 1.0f);
				ShowScoresValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Clock row at 250.2, the fifth step of 19.8 after 171.
			ShowClockLabel = window.GetFirstGroup().AddControl("ShowClockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Show Clock", 90.0f, 250.2f, 215.0f, 17.0f);
			if (ShowClockLabel != null)
			{
				ShowClockLabel.SetFont("Main");
				ShowClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockLabel.SetScale(1.0f, 1.0f);
				ShowClockLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowClockLabel.SetTextKey("Display_ShowClockText");
			}
			else
				ok = false;

			ShowClockValue = window.GetFirstGroup().AddControl("ShowClock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 250.2f, 180.0f, 17.0f);
			if (ShowClockValue != null)
			{
				ShowClockValue.SetFont("Main");
				ShowClockValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockValue.SetScale(1.0f, 1.0f);
				ShowClockValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Its literal text is "Transparency" and its key is "Display_ScoresTimeBlendText"; it
			// labels the slider on the same row at 270, the last step of that block.
			ScoresTimeBlendLabel = window.GetFirstGroup().AddControl("ScoresTimeBlendText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Transparency", 90.0f, 270.0f, 215.0f, 17.0f);
			if (ScoresTimeBlendLabel != null)
			{
				ScoresTimeBlendLabel.SetFont("Main");
				ScoresTimeBlendLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ScoresTimeBlendLabel.SetScale(1.0f, 1.0f);
				ScoresTimeBlendLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ScoresTimeBlendLabel.SetTextKey("Display_ScoresTimeBlendText");
			}
			else
				ok = false;

			// AddSlider takes no control kind, unlike AddControl; the slider is still styled with
			// the same font, colour, scale and alignment calls as the other value controls.
			ScoresTimeBlendControl = window.GetFirstGroup().AddSlider("ScoresTimeBlend", "MWIN_TEXBUT_DEFAULT", " ", 315.0f, 270.0f, 180.0f, 17.0f);
			if (ScoresTimeBlendControl != null)
			{
				ScoresTimeBlendControl.SetFont("Main");
				ScoresTimeBlendControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ScoresTimeBlendControl.SetScale(1.0f, 1.0f);
				ScoresTimeBlendControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The battery rows use a wider 230 label column, so their values start at x 325
			// instead of 315.
			ShowBatteryLabel = window.GetFirstGroup().AddControl("ShowBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Show Battery Indicator", 90.0f, 300.0f, 230.0f, 17.0f);
			if (ShowBatteryLabel != null)
			{
				ShowBatteryLabel.SetFont("Main");
				ShowBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryLabel.SetScale(1.0f, 1.0f);
				ShowBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowBatteryLabel.SetTextKey("Display_ShowBatteryText");
			}
			else
				ok = false;

			// This is the only dropdown on the page. Its starting text is "Row 1" rather than the
			// single space used by the other value controls.
			ShowBatteryValue = window.GetFirstGroup().AddControl("ShowBattery", Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 325.0f, 300.0f, 230.0f, 17.0f);
			if (ShowBatteryValue != null)
			{
				ShowBatteryValue.SetFont("Main");
				ShowBatteryValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryValue.SetScale(1.0f, 1.0f);
				ShowBatteryValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The battery rows run 20 apart from 300 (300, 320, 340, 360), after a 30-unit step
			// from the transparency row at 270.
			BatteryPosLabel = window.GetFirstGroup().AddControl("BatteryPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery Indicator Position", 90.0f, 320.0f, 230.0f, 17.0f);
			if (BatteryPosLabel != null)
			{
				BatteryPosLabel.SetFont("Main");
				BatteryPosLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryPosLabel.SetScale(1.0f, 1.0f);
				BatteryPosLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				BatteryPosLabel.SetTextKey("Display_BatteryPosText");
			}
			else
				ok = false;

			// Values in this block span 325 + 230 = 555, which keeps them inside the panel's right
			// edge at 559.
			BatteryPosValue = window.GetFirstGroup().AddControl("BatteryPos", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 325.0f, 320.0f, 230.0f, 17.0f);
			if (BatteryPosValue != null)
			{
				BatteryPosValue.SetFont("Main");
				BatteryPosValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryPosValue.SetScale(1.0f, 1.0f);
				BatteryPosValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The 230-wide label ends at 90 + 230 = 320, five short of the slider at 325.
			FlashBatteryLabel = window.GetFirstGroup().AddControl("FlashBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Flash Indicator When Less Than", 90.0f, 340.0f, 230.0f, 17.0f);
			if (FlashBatteryLabel != null)
			{
				FlashBatteryLabel.SetFont("Main");
				FlashBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				FlashBatteryLabel.SetScale(1.0f, 1.0f);
				FlashBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				FlashBatteryLabel.SetTextKey("Display_FlashBatteryText");
			}
			else
				ok = false;

			// The text " N %" is set on the slider itself; the other sliders on this page are
			// given a single space.
			FlashBatteryControl = window.GetFirstGroup().AddSlider("FlashBattery", "MWIN_TEXBUT_DEFAULT", " N %", 325.0f, 340.0f, 230.0f, 17.0f);
			if (FlashBatteryControl != null)
			{
				FlashBatteryControl.SetFont("Main");
				FlashBatteryControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				FlashBatteryControl.SetScale(1.0f, 1.0f);
				FlashBatteryControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// This last label row at 360 ends at 377, nine above the panel's bottom edge at 386.
			BatteryTransLabel = window.GetFirstGroup().AddControl("BatteryTransText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery Indicator Transparency", 90.0f, 360.0f, 230.0f, 17.0f);
			if (BatteryTransLabel != null)
			{
				BatteryTransLabel.SetFont("Main");
				BatteryTransLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryTransLabel.SetScale(1.0f, 1.0f);
				BatteryTransLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				BatteryTransLabel.SetTextKey("Display_BatteryTransText");
			}
			else
				ok = false;

			// Still attempted when earlier controls failed; ok only records the failure, it never
			// stops creation.
			BatteryTransControl = window.GetFirstGroup().AddSlider("BatteryTrans", "MWIN_TEXBUT_DEFAULT", " ", 325.0f, 360.0f, 230.0f, 17.0f);
			if (BatteryTransControl != null)
			{
				BatteryTransControl.SetFont("Main");
				BatteryTransControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BatteryTransControl.SetScale(1.0f, 1.0f);
				BatteryTransControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// One error covers every failed control; the log does not name which control failed.
			if (!ok)
			{
				App.Log2.Error("Could not add button(s) to window");
				// Returning false makes CreateDesktopWindow log its own second error, while it
				// still returns the window and registers the popup menu.
				return false;
			}

			// Reached only when all 27 controls, the panel plus 13 label and value pairs, were
			// created.
			return true;
		}

		// Generate window.
		public Core.Window CreatePhonePortraitWindow(Core.WindowGroup group)
		{
			// Reset.
			MainWindow = null;

			// Set up window data.
			Core.Window.WindowOptions options = new Core.Window.WindowOptions()
			{
				Placement = Core.Window.WindowPlacement.Default,
				X = 0.0f,
				Y = 50.0f,
				Width = 640.0f,
				Height = 430.0f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Display Options",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				HideButtonText = "Back",
				ExtraButtonText = null,
				ExtraTexture = null,
				TitleKey = "Options_DisplayTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null
			};

			// Set layout.
			group.SetLayout(App.AppGame.Layout.PhonePortrait);

			// Create window.
			MainWindow = group.AddWindow("MainWin", options);
			// The window starts 50 from the top and is 430 tall, with a title bar and a hide
			// button labelled "Back"; its title and button also get keys, "Options_DisplayTitle"
			// and "Common_ButtonGoBack".
			if (MainWindow == null)
			{
				App.Log2.Error("Could not add window");
				return null;
			}

			// Set color.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);

			// Set scale.
			MainWindow.SetScale(1.0f, 1.0f);

			// Set alignment.
			MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);

			// Set scroll range.
			MainWindow.SetScrollRange(0.0f, 560.0f);

			// Add buttons.
			if (!AddPhonePortraitControls(MainWindow))
				App.Log2.Error("Could not add buttons to window");
			// The scroll range set above, 0 to 560, lets the 430-high window reach 430 + 560 =
			// 990, past the lowest control, the deck value ending at 925 + 45 = 970. The popup
			// menu is registered even after control failures.
			MainWindow.SetPopupMenu(this);

			// Returned even when some controls failed; null only when AddWindow did not give a
			// window.
			return MainWindow;
		}

		// Add buttons.
		public bool AddPhonePortraitControls(Core.Window window)
		{
			// Reset.
			BrightnessLabel = null;
			// Resets every phone field, including the menu size row. Desktop-only fields such as
			// ShowBatteryValue and ScoresTimeBlendControl, the tablet sliders and BackgroundPanel
			// are left as they were.
			BrightnessControl = null;
			BrightnessInfoButton = null;
			HideSystemBarLabel = null;
			HideSystemBarValue = null;
			HideMenuBarLabel = null;
			HideMenuValue = null;
			HideStatusBarLabel = null;
			HideStatusBarValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ShowBatteryLabel = null;
			ShowBatteryToggle = null;
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideTypeLabel = null;
			HideTypeValue = null;
			MenuSizeLabel = null;
			MenuSizeValue = null;
			MenuPosLabel = null;
			MenuPosValue = null;

			// The reset has already run, so a null window leaves all this layout's fields null
			// before returning false.
			if (window == null)
			{
				App.Log2.Error("No window");
				return false;
			}

			// ok gathers failures from all 31 controls: the brightness label, slider and info
			// button, then 14 label and value pairs.
			bool ok = true;

			// Set up text.
			BrightnessLabel = window.GetFirstGroup().AddControl("BrightText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Brightness", 17.35f, 20.0f, 220.0f, 45.0f);
			// Side-by-side rows put a 220-wide label from 17.35, ending at 237.35, before the
			// value column that starts at 245.
			if (BrightnessLabel != null)
			{
				// AutoFit is enabled on every side-by-side control and every stacked value field
				// in this layout; the three stacked card labels further down are the only controls
				// without it.
				BrightnessLabel.SetAutoFit(true);
				BrightnessLabel.SetFont("Main");
				BrightnessLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				// Labels use a 0.9 scale while value controls stay at 1.0, in this layout and in
				// some of the tablet landscape rows.
				BrightnessLabel.SetScale(0.9f, 0.9f);
				BrightnessLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				BrightnessLabel.SetTextKey("Tips_Title_Brightness_Mobile");
			}
			else
				ok = false;

			// The slider is given empty text rather than the single space used by value fields,
			// and is 285 wide so the "?" button fits on the same row.
			BrightnessControl = window.GetFirstGroup().AddSlider("Brightness", "MWIN_TEXBUT_DEFAULT", "", 245.0f, 20.0f, 285.0f, 45.0f);
			if (BrightnessControl != null)
			{
				BrightnessControl.SetAutoFit(true);
				BrightnessControl.SetFont("Main");
				BrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessControl.SetScale(1.0f, 1.0f);
				BrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The "?" button sits at x 535, just after the slider's right edge at 245 + 285 = 530.
			BrightnessInfoButton = window.GetFirstGroup().AddControl("BrightnessInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535.0f, 20.0f, 60.0f, 45.0f);
			if (BrightnessInfoButton != null)
			{
				// Only the phone layouts mark the info button pressed; both tablet layouts leave
				// it as created.
				BrightnessInfoButton.SetPressed(true);
				BrightnessInfoButton.SetAutoFit(true);
				BrightnessInfoButton.SetFont("Main");
				BrightnessInfoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessInfoButton.SetScale(1.0f, 1.0f);
				BrightnessInfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Rows are 45 tall. After the brightness row at 20 they start at 85 and step by 55:
			// 85, 140 and 195 here, then 250, 305 and 360.02 for the rows created later.
			HideSystemBarLabel = window.GetFirstGroup().AddControl("HideSystemBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide System Bar", 17.35f, 85.0f, 220.0f, 45.0f);
			if (HideSystemBarLabel != null)
			{
				HideSystemBarLabel.SetAutoFit(true);
				HideSystemBarLabel.SetFont("Main");
				HideSystemBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarLabel.SetScale(0.9f, 0.9f);
				HideSystemBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideSystemBarLabel.SetTextKey("Display_HideSystemBar");
			}
			else
				ok = false;

			// Values span 245 + 345 = 590, five short of the info button's right edge at 535 + 60
			// = 595.
			HideSystemBarValue = window.GetFirstGroup().AddControl("HideSystemBar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 85.0f, 345.0f, 45.0f);
			if (HideSystemBarValue != null)
			{
				HideSystemBarValue.SetAutoFit(true);
				HideSystemBarValue.SetFont("Main");
				HideSystemBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarValue.SetScale(1.0f, 1.0f);
				HideSystemBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Labelled "Hide Menu Bar" here, while the value created next reuses the HideMenuValue
			// field and "HideMenu" name that the desktop pairs with HideMenuButtonLabel.
			HideMenuBarLabel = window.GetFirstGroup().AddControl("HideMenuBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Menu Bar", 17.35f, 140.0f, 220.0f, 45.0f);
			if (HideMenuBarLabel != null)
			{
				HideMenuBarLabel.SetAutoFit(true);
				HideMenuBarLabel.SetFont("Main");
				HideMenuBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuBarLabel.SetScale(0.9f, 0.9f);
				HideMenuBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideMenuBarLabel.SetTextKey("Display_HideMenuBar");
			}
			else
				ok = false;

			HideMenuValue = window.GetFirstGroup().AddControl("HideMenu", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 140.0f, 345.0f, 45.0f);
			if (HideMenuValue != null)
			{
				HideMenuValue.SetAutoFit(true);
				HideMenuValue.SetFont("Main");
				HideMenuValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuValue.SetScale(1.0f, 1.0f);
				HideMenuValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The control names are "HideStatsbarText" and "HideStatsbar", spelt differently from
			// the fields; anything finding these controls by name has to use those strings.
			HideStatusBarLabel = window.GetFirstGroup().AddControl("HideStatsbarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Status Bar", 17.35f, 195.0f, 220.0f, 45.0f);
			if (HideStatusBarLabel != null)
			{
				HideStatusBarLabel.SetAutoFit(true);
				HideStatusBarLabel.SetFont("Main");
				HideStatusBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarLabel.SetScale(0.9f, 0.9f);
				HideStatusBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideStatusBarLabel.SetTextKey("Display_HideStatsbar");
			}
			else
				ok = false;

			HideStatusBarValue = window.GetFirstGroup().AddControl("HideStatsbar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 195.0f, 345.0f, 45.0f);
			if (HideStatusBarValue != null)
			{
				HideStatusBarValue.SetAutoFit(true);
				HideStatusBarValue.SetFont("Main");
				HideStatusBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarValue.SetScale(1.0f, 1.0f);
				HideStatusBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The controls are not created in the order they appear on screen. The hide-type and
			// menu rows, created later, sit at y 250 to 360 between the status bar row (195) and
			// this row (430).
			ShowTimeLabel = window.GetFirstGroup().AddControl("ShowTimeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Time", 17.35f, 430.0f, 220.0f, 45.0f);
			// The time, format, score, clock and battery rows fall at 430, 485, 540, 595 and 650,
			// the same 55 step as the rows above, leaving the 250 to 405 band for the hide type
			// and menu rows.
			if (ShowTimeLabel != null)
			{
				ShowTimeLabel.SetAutoFit(true);
				ShowTimeLabel.SetFont("Main");
				ShowTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeLabel.SetScale(0.9f, 0.9f);
				ShowTimeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowTimeLabel.SetTextKey("Display_GameTime");
			}
			else
				ok = false;

			ShowTimeValue = window.GetFirstGroup().AddControl("ShowTime", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 430.0f, 345.0f, 45.0f);
			if (ShowTimeValue != null)
			{
				ShowTimeValue.SetAutoFit(true);
				ShowTimeValue.SetFont("Main");
				ShowTimeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeValue.SetScale(1.0f, 1.0f);
				ShowTimeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The phone text is "Format" with the key "Display_Format", shorter than the desktop's
			// "Game Time Format".
			TimeFormatLabel = window.GetFirstGroup().AddControl("TimeFormatText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Format", 17.35f, 485.0f, 220.0f, 45.0f);
			if (TimeFormatLabel != null)
			{
				TimeFormatLabel.SetAutoFit(true);
				TimeFormatLabel.SetFont("Main");
				TimeFormatLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatLabel.SetScale(0.9f, 0.9f);
				TimeFormatLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				TimeFormatLabel.SetTextKey("Display_Format");
			}
			else
				ok = false;

			TimeFormatValue = window.GetFirstGroup().AddControl("TimeFormat", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 485.0f, 345.0f, 45.0f);
			if (TimeFormatValue != null)
			{
				TimeFormatValue.SetAutoFit(true);
				TimeFormatValue.SetFont("Main");
				TimeFormatValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatValue.SetScale(1.0f, 1.0f);
				TimeFormatValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowScoresLabel = window.GetFirstGroup().AddControl("ShowScoresText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Score", 17.35f, 540.0f, 220.0f, 45.0f);
			if (ShowScoresLabel != null)
			{
				ShowScoresLabel.SetAutoFit(true);
				ShowScoresLabel.SetFont("Main");
				ShowScoresLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresLabel.SetScale(0.9f, 0.9f);
				ShowScoresLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowScoresLabel.SetTextKey("Display_GameScore");
			}
			else
				ok = false;

			ShowScoresValue = window.GetFirstGroup().AddControl("ShowScores", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 540.0f, 345.0f, 45.0f);
			if (ShowScoresValue != null)
			{
				ShowScoresValue.SetAutoFit(true);
				ShowScoresValue.SetFont("Main");
				ShowScoresValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresValue.SetScale(1.0f, 1.0f);
				ShowScoresValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Uses the key "Display_Clock", which the tablet layouts replace with "GN_Clock".
			ShowClockLabel = window.GetFirstGroup().AddControl("ShowClockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clock", 17.35f, 595.0f, 220.0f, 45.0f);
			if (ShowClockLabel != null)
			{
				ShowClockLabel.SetAutoFit(true);
				ShowClockLabel.SetFont("Main");
				ShowClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockLabel.SetScale(0.9f, 0.9f);
				ShowClockLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowClockLabel.SetTextKey("Display_Clock");
			}
			else
				ok = false;

			ShowClockValue = window.GetFirstGroup().AddControl("ShowClock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 595.0f, 345.0f, 45.0f);
			if (ShowClockValue != null)
			{
				ShowClockValue.SetAutoFit(true);
				ShowClockValue.SetFont("Main");
				ShowClockValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockValue.SetScale(1.0f, 1.0f);
				ShowClockValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Battery row at 650, 45 tall, so it ends at 695, 30 above the first stacked label at
			// 725.
			ShowBatteryLabel = window.GetFirstGroup().AddControl("ShowBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery", 17.35f, 650.0f, 220.0f, 45.0f);
			if (ShowBatteryLabel != null)
			{
				ShowBatteryLabel.SetAutoFit(true);
				ShowBatteryLabel.SetFont("Main");
				ShowBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryLabel.SetScale(0.9f, 0.9f);
				ShowBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowBatteryLabel.SetTextKey("Display_Battery");
			}
			else
				ok = false;

			// An Input2 control, not the desktop's Dropdown, though it has the same control name
			// "ShowBattery".
			ShowBatteryToggle = window.GetFirstGroup().AddControl("ShowBattery", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 650.0f, 345.0f, 45.0f);
			if (ShowBatteryToggle != null)
			{
				ShowBatteryToggle.SetAutoFit(true);
				ShowBatteryToggle.SetFont("Main");
				ShowBatteryToggle.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryToggle.SetScale(1.0f, 1.0f);
				ShowBatteryToggle.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// From here each label sits above its value instead of beside it. A 20-tall label at y
			// 725 is followed by a 575-wide value at y 750, below a 5-unit gap.
			AlignTextLabel = window.GetFirstGroup().AddControl("AlignText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Alignment", 17.35f, 725.0f, 295.0f, 20.0f);
			// Stacked labels are left-aligned, unlike the right-aligned side labels, and get no
			// AutoFit.
			if (AlignTextLabel != null)
			{
				AlignTextLabel.SetFont("Main");
				AlignTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignTextLabel.SetScale(0.9f, 0.9f);
				AlignTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
				AlignTextLabel.SetTextKey("Display_AlignText");
			}
			else
				ok = false;

			// The value runs from 20 to 595, the full content width, since it no longer shares a
			// line with its label.
			AlignValue = window.GetFirstGroup().AddControl("Align", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20.0f, 750.0f, 575.0f, 45.0f);
			if (AlignValue != null)
			{
				AlignValue.SetAutoFit(true);
				AlignValue.SetFont("Main");
				AlignValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignValue.SetScale(1.0f, 1.0f);
				AlignValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Each stacked pair takes 80: label at 805 and value at 830, ending at 875.
			SpacingLabel = window.GetFirstGroup().AddControl("SpacingText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Spacing", 17.35f, 805.0f, 295.0f, 20.0f);
			if (SpacingLabel != null)
			{
				SpacingLabel.SetFont("Main");
				SpacingLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingLabel.SetScale(0.9f, 0.9f);
				SpacingLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
				SpacingLabel.SetTextKey("Display_SpacingText");
			}
			else
				ok = false;

			SpacingValue = window.GetFirstGroup().AddControl("Spacing", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20.0f, 830.0f, 575.0f, 45.0f);
			if (SpacingValue != null)
			{
				SpacingValue.SetAutoFit(true);
				SpacingValue.SetFont("Main");
				SpacingValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingValue.SetScale(1.0f, 1.0f);
				SpacingValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// This label is 580 wide, ending at 597.35; its row starts at 900, 25 below the
			// spacing value's bottom at 875, where the spacing label sat only 10 below the
			// alignment value.
			DeckNumLabel = window.GetFirstGroup().AddControl("DeckNumText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Number of Cards in Deck Indicator", 17.35f, 900.0f, 580.0f, 20.0f);
			if (DeckNumLabel != null)
			{
				DeckNumLabel.SetFont("Main");
				DeckNumLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumLabel.SetScale(0.9f, 0.9f);
				DeckNumLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);
				DeckNumLabel.SetTextKey("Display_DeckNumText");
			}
			else
				ok = false;

			// Its bottom at 925 + 45 = 970 is the lowest point of the layout, the figure the
			// window's scroll range covers.
			DeckNumValue = window.GetFirstGroup().AddControl("DeckNum", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20.0f, 925.0f, 575.0f, 45.0f);
			if (DeckNumValue != null)
			{
				DeckNumValue.SetAutoFit(true);
				DeckNumValue.SetFont("Main");
				DeckNumValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumValue.SetScale(1.0f, 1.0f);
				DeckNumValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The hide type and menu rows fill 250 to about 405 between the status bar row and the
			// game time row; creating them last does not change where they appear.
			HideTypeLabel = window.GetFirstGroup().AddControl("HideTypeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Type", 17.35f, 250.0f, 220.0f, 45.0f);
			if (HideTypeLabel != null)
			{
				HideTypeLabel.SetAutoFit(true);
				HideTypeLabel.SetFont("Main");
				HideTypeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeLabel.SetScale(0.9f, 0.9f);
				HideTypeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideTypeLabel.SetTextKey("Display_HideType");
			}
			else
				ok = false;

			HideTypeValue = window.GetFirstGroup().AddControl("HideType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 250.0f, 345.0f, 45.0f);
			if (HideTypeValue != null)
			{
				HideTypeValue.SetAutoFit(true);
				HideTypeValue.SetFont("Main");
				HideTypeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeValue.SetScale(1.0f, 1.0f);
				HideTypeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Menu bar size row at 305; only the two phone layouts build it.
			MenuSizeLabel = window.GetFirstGroup().AddControl("MenuSizeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Size", 17.35f, 305.0f, 220.0f, 45.0f);
			if (MenuSizeLabel != null)
			{
				MenuSizeLabel.SetAutoFit(true);
				MenuSizeLabel.SetFont("Main");
				MenuSizeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuSizeLabel.SetScale(0.9f, 0.9f);
				MenuSizeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuSizeLabel.SetTextKey("Display_MenuSize");
			}
			else
				ok = false;

			MenuSizeValue = window.GetFirstGroup().AddControl("MenuSize", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 305.0f, 345.0f, 45.0f);
			if (MenuSizeValue != null)
			{
				MenuSizeValue.SetAutoFit(true);
				MenuSizeValue.SetFont("Main");
				MenuSizeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuSizeValue.SetScale(1.0f, 1.0f);
				MenuSizeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The 0.02 offset is shared by the label and its value, so both stay on the same row.
			MenuPosLabel = window.GetFirstGroup().AddControl("MenuPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Pos.", 17.35f, 360.02f, 220.0f, 45.0f);
			if (MenuPosLabel != null)
			{
				MenuPosLabel.SetAutoFit(true);
				MenuPosLabel.SetFont("Main");
				MenuPosLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosLabel.SetScale(0.9f, 0.9f);
				MenuPosLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuPosLabel.SetTextKey("Display_MenuPos");
			}
			else
				ok = false;

			// Shares the 360.02 offset with its label, so the row ends at 405.02, just before the
			// game time row at 430.
			MenuPosValue = window.GetFirstGroup().AddControl("MenuPos", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 245.0f, 360.02f, 345.0f, 45.0f);
			if (MenuPosValue != null)
			{
				MenuPosValue.SetAutoFit(true);
				MenuPosValue.SetFont("Main");
				MenuPosValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosValue.SetScale(1.0f, 1.0f);
				MenuPosValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// One logged error covers every failure here, and CreatePhonePortraitWindow logs again
			// when this returns false.
			if (!ok)
			{
				App.Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		// Generate window.
		public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup group)
		{
			// Reset.
			MainWindow = null;

			// Set up window data.
			Core.Window.WindowOptions options = new Core.Window.WindowOptions()
			{
				Placement = Core.Window.WindowPlacement.Default,
				X = 0.0f,
				Y = 55.0f,
				Width = 640.0f,
				Height = 425.0f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Display Options",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				HideButtonText = "Back",
				ExtraButtonText = null,
				ExtraTexture = null,
				TitleKey = "Options_DisplayTitle",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null
			};

			// Set layout.
			group.SetLayout(App.AppGame.Layout.PhoneLandscape);

			// Create window.
			MainWindow = group.AddWindow("MainWin", options);
			// The window starts at 55 and is 425 tall, five lower and five shorter than the
			// portrait window, with the same title bar, back button and keys.
			if (MainWindow == null)
			{
				App.Log2.Error("Could not add window");
				return null;
			}

			// Set color.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 0.7f);

			// Set scale.
			MainWindow.SetScale(1.0f, 1.0f);

			// Set alignment.
			MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);

			// Set scroll range.
			MainWindow.SetScrollRange(0.0f, 730.0f);

			// Add buttons.
			if (!AddPhoneLandscapeControls(MainWindow))
				App.Log2.Error("Could not add buttons to window");
			// A scroll range of 730 gives 425 + 730 = 1155 of reach, which covers the deck row
			// ending at 1070 + 65 = 1135.
			MainWindow.SetPopupMenu(this);

			// Returned even when some controls failed; null only when AddWindow failed.
			return MainWindow;
		}

		// Add buttons.
		public bool AddPhoneLandscapeControls(Core.Window window)
		{
			// Reset.
			BrightnessLabel = null;
			// Clears the same fields as the phone portrait method, so switching between the two
			// phone layouts leaves no stale control in any phone field; desktop and tablet-only
			// fields are left alone.
			BrightnessControl = null;
			BrightnessInfoButton = null;
			HideSystemBarLabel = null;
			HideSystemBarValue = null;
			HideMenuBarLabel = null;
			HideMenuValue = null;
			HideStatusBarLabel = null;
			HideStatusBarValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ShowBatteryLabel = null;
			ShowBatteryToggle = null;
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideTypeLabel = null;
			HideTypeValue = null;
			MenuSizeLabel = null;
			MenuSizeValue = null;
			MenuPosLabel = null;
			MenuPosValue = null;

			// A null window returns false after the reset, leaving this layout's fields null.
			if (window == null)
			{
				App.Log2.Error("No window");
				return false;
			}

			// ok gathers failures from the same 31 controls as in portrait, but here every label
			// shares a line with its value, with no stacked rows.
			bool ok = true;

			// Set up text.
			BrightnessLabel = window.GetFirstGroup().AddControl("BrightText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Brightness", 5.0f, 15.0f, 205.0f, 65.0f);
			// Labels keep full scale and no AutoFit in this layout. Rows are 65 tall, labels run
			// from 5 to 210 and values start at 215.
			if (BrightnessLabel != null)
			{
				BrightnessLabel.SetFont("Main");
				BrightnessLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessLabel.SetScale(1.0f, 1.0f);
				BrightnessLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				BrightnessLabel.SetTextKey("Tips_Title_Brightness_Mobile");
			}
			else
				ok = false;

			// The slider spans 215 to 520, leaving a 15-unit gap before the "?" button at 535.
			BrightnessControl = window.GetFirstGroup().AddSlider("Brightness", "MWIN_TEXBUT_DEFAULT", "", 215.0f, 15.0f, 305.0f, 65.0f);
			if (BrightnessControl != null)
			{
				BrightnessControl.SetFont("Main");
				BrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessControl.SetScale(1.0f, 1.0f);
				BrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The same 65 height as the rows; it is marked pressed as in portrait but gets no
			// AutoFit.
			BrightnessInfoButton = window.GetFirstGroup().AddControl("BrightnessInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535.0f, 15.0f, 60.0f, 65.0f);
			if (BrightnessInfoButton != null)
			{
				BrightnessInfoButton.SetPressed(true);
				BrightnessInfoButton.SetFont("Main");
				BrightnessInfoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessInfoButton.SetScale(1.0f, 1.0f);
				BrightnessInfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Rows step by 70 from 100: 100, 170 and 240 here, then 310, 380 and 450 for the hide
			// type and menu rows created later.
			HideSystemBarLabel = window.GetFirstGroup().AddControl("HideSystemBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide System Bar", 5.0f, 100.0f, 205.0f, 65.0f);
			if (HideSystemBarLabel != null)
			{
				HideSystemBarLabel.SetFont("Main");
				HideSystemBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarLabel.SetScale(1.0f, 1.0f);
				HideSystemBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideSystemBarLabel.SetTextKey("Display_HideSystemBar");
			}
			else
				ok = false;

			// Values are 380 wide, ending at 215 + 380 = 595, the same right edge as the info
			// button at 535 + 60.
			HideSystemBarValue = window.GetFirstGroup().AddControl("HideSystemBar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 100.0f, 380.0f, 65.0f);
			if (HideSystemBarValue != null)
			{
				HideSystemBarValue.SetFont("Main");
				HideSystemBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarValue.SetScale(1.0f, 1.0f);
				HideSystemBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			HideMenuBarLabel = window.GetFirstGroup().AddControl("HideMenuBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Menu Bar", 5.0f, 170.0f, 205.0f, 65.0f);
			if (HideMenuBarLabel != null)
			{
				HideMenuBarLabel.SetFont("Main");
				HideMenuBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuBarLabel.SetScale(1.0f, 1.0f);
				HideMenuBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideMenuBarLabel.SetTextKey("Display_HideMenuBar");
			}
			else
				ok = false;

			HideMenuValue = window.GetFirstGroup().AddControl("HideMenu", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 170.0f, 380.0f, 65.0f);
			if (HideMenuValue != null)
			{
				HideMenuValue.SetFont("Main");
				HideMenuValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuValue.SetScale(1.0f, 1.0f);
				HideMenuValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			HideStatusBarLabel = window.GetFirstGroup().AddControl("HideStatsbarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Status Bar", 5.0f, 240.0f, 205.0f, 65.0f);
			if (HideStatusBarLabel != null)
			{
				HideStatusBarLabel.SetFont("Main");
				HideStatusBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarLabel.SetScale(1.0f, 1.0f);
				HideStatusBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideStatusBarLabel.SetTextKey("Display_HideStatsbar");
			}
			else
				ok = false;

			HideStatusBarValue = window.GetFirstGroup().AddControl("HideStatsbar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 240.0f, 380.0f, 65.0f);
			if (HideStatusBarValue != null)
			{
				HideStatusBarValue.SetFont("Main");
				HideStatusBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarValue.SetScale(1.0f, 1.0f);
				HideStatusBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The time row at 540 comes 90 after the menu position row at 450 instead of 70; from
			// there the rows step by 70 again up to the battery row at 820.
			ShowTimeLabel = window.GetFirstGroup().AddControl("ShowTimeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Time", 5.0f, 540.0f, 205.0f, 65.0f);
			if (ShowTimeLabel != null)
			{
				ShowTimeLabel.SetFont("Main");
				ShowTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeLabel.SetScale(1.0f, 1.0f);
				ShowTimeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowTimeLabel.SetTextKey("Display_GameTime");
			}
			else
				ok = false;

			ShowTimeValue = window.GetFirstGroup().AddControl("ShowTime", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 540.0f, 380.0f, 65.0f);
			if (ShowTimeValue != null)
			{
				ShowTimeValue.SetFont("Main");
				ShowTimeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeValue.SetScale(1.0f, 1.0f);
				ShowTimeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			TimeFormatLabel = window.GetFirstGroup().AddControl("TimeFormatText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Format", 5.0f, 610.0f, 205.0f, 65.0f);
			if (TimeFormatLabel != null)
			{
				TimeFormatLabel.SetFont("Main");
				TimeFormatLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatLabel.SetScale(1.0f, 1.0f);
				TimeFormatLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				TimeFormatLabel.SetTextKey("Display_Format");
			}
			else
				ok = false;

			TimeFormatValue = window.GetFirstGroup().AddControl("TimeFormat", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 610.0f, 380.0f, 65.0f);
			if (TimeFormatValue != null)
			{
				TimeFormatValue.SetFont("Main");
				TimeFormatValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatValue.SetScale(1.0f, 1.0f);
				TimeFormatValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowScoresLabel = window.GetFirstGroup().AddControl("ShowScoresText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Score", 5.0f, 680.0f, 205.0f, 65.0f);
			if (ShowScoresLabel != null)
			{
				ShowScoresLabel.SetFont("Main");
				ShowScoresLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresLabel.SetScale(1.0f, 1.0f);
				ShowScoresLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowScoresLabel.SetTextKey("Display_GameScore");
			}
			else
				ok = false;

			ShowScoresValue = window.GetFirstGroup().AddControl("ShowScores", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 680.0f, 380.0f, 65.0f);
			if (ShowScoresValue != null)
			{
				ShowScoresValue.SetFont("Main");
				ShowScoresValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresValue.SetScale(1.0f, 1.0f);
				ShowScoresValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Clock at 750 uses the key "Display_Clock", as in the portrait layout.
			ShowClockLabel = window.GetFirstGroup().AddControl("ShowClockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clock", 5.0f, 750.0f, 205.0f, 65.0f);
			if (ShowClockLabel != null)
			{
				ShowClockLabel.SetFont("Main");
				ShowClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockLabel.SetScale(1.0f, 1.0f);
				ShowClockLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowClockLabel.SetTextKey("Display_Clock");
			}
			else
				ok = false;

			ShowClockValue = window.GetFirstGroup().AddControl("ShowClock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 750.0f, 380.0f, 65.0f);
			if (ShowClockValue != null)
			{
				ShowClockValue.SetFont("Main");
				ShowClockValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockValue.SetScale(1.0f, 1.0f);
				ShowClockValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowBatteryLabel = window.GetFirstGroup().AddControl("ShowBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery", 5.0f, 820.0f, 205.0f, 65.0f);
			if (ShowBatteryLabel != null)
			{
				ShowBatteryLabel.SetFont("Main");
				ShowBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryLabel.SetScale(1.0f, 1.0f);
				ShowBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowBatteryLabel.SetTextKey("Display_Battery");
			}
			else
				ok = false;

			// Same Input2 form and "ShowBattery" name as in portrait, 65 tall.
			ShowBatteryToggle = window.GetFirstGroup().AddControl("ShowBattery", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 820.0f, 380.0f, 65.0f);
			if (ShowBatteryToggle != null)
			{
				ShowBatteryToggle.SetFont("Main");
				ShowBatteryToggle.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryToggle.SetScale(1.0f, 1.0f);
				ShowBatteryToggle.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The card rows keep the side-by-side form at 910 and 980, 90 below the battery row at
			// 820.
			AlignTextLabel = window.GetFirstGroup().AddControl("AlignText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Alignment", 5.0f, 910.0f, 205.0f, 65.0f);
			if (AlignTextLabel != null)
			{
				AlignTextLabel.SetFont("Main");
				AlignTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignTextLabel.SetScale(1.0f, 1.0f);
				AlignTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				AlignTextLabel.SetTextKey("Display_AlignText");
			}
			else
				ok = false;

			AlignValue = window.GetFirstGroup().AddControl("Align", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 910.0f, 380.0f, 65.0f);
			if (AlignValue != null)
			{
				AlignValue.SetFont("Main");
				AlignValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignValue.SetScale(1.0f, 1.0f);
				AlignValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			SpacingLabel = window.GetFirstGroup().AddControl("SpacingText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Spacing", 5.0f, 980.0f, 205.0f, 65.0f);
			if (SpacingLabel != null)
			{
				SpacingLabel.SetFont("Main");
				SpacingLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingLabel.SetScale(1.0f, 1.0f);
				SpacingLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				SpacingLabel.SetTextKey("Display_SpacingText");
			}
			else
				ok = false;

			SpacingValue = window.GetFirstGroup().AddControl("Spacing", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 980.0f, 380.0f, 65.0f);
			if (SpacingValue != null)
			{
				SpacingValue.SetFont("Main");
				SpacingValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingValue.SetScale(1.0f, 1.0f);
				SpacingValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// This row breaks the 205/215 column split: a 380-wide label ends at x 390, just
			// before the value starts at 395.
			DeckNumLabel = window.GetFirstGroup().AddControl("DeckNumText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Number of Cards in Deck Indicator", 10.0f, 1070.0f, 380.0f, 65.0f);
			if (DeckNumLabel != null)
			{
				DeckNumLabel.SetFont("Main");
				DeckNumLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumLabel.SetScale(1.0f, 1.0f);
				DeckNumLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				DeckNumLabel.SetTextKey("Display_DeckNumText");
			}
			else
				ok = false;

			// Shortened to 200 so it still ends at 395 + 200 = 595 with the other values.
			DeckNumValue = window.GetFirstGroup().AddControl("DeckNum", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 395.0f, 1070.0f, 200.0f, 65.0f);
			if (DeckNumValue != null)
			{
				DeckNumValue.SetFont("Main");
				DeckNumValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumValue.SetScale(1.0f, 1.0f);
				DeckNumValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// These three rows are created last but fill y 310 to 450, between the status bar row
			// (240) and the game time row (540).
			HideTypeLabel = window.GetFirstGroup().AddControl("HideTypeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Type", 5.0f, 310.0f, 205.0f, 65.0f);
			if (HideTypeLabel != null)
			{
				HideTypeLabel.SetFont("Main");
				HideTypeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeLabel.SetScale(1.0f, 1.0f);
				HideTypeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideTypeLabel.SetTextKey("Display_HideType");
			}
			else
				ok = false;

			// Same 215 to 595 span as the other values, on the row at 310.
			HideTypeValue = window.GetFirstGroup().AddControl("HideType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 310.0f, 380.0f, 65.0f);
			if (HideTypeValue != null)
			{
				HideTypeValue.SetFont("Main");
				HideTypeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeValue.SetScale(1.0f, 1.0f);
				HideTypeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Menu bar size at 380, the second of the three late rows.
			MenuSizeLabel = window.GetFirstGroup().AddControl("MenuSizeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Size", 5.0f, 380.0f, 205.0f, 65.0f);
			if (MenuSizeLabel != null)
			{
				MenuSizeLabel.SetFont("Main");
				MenuSizeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuSizeLabel.SetScale(1.0f, 1.0f);
				MenuSizeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuSizeLabel.SetTextKey("Display_MenuSize");
			}
			else
				ok = false;

			MenuSizeValue = window.GetFirstGroup().AddControl("MenuSize", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 380.0f, 380.0f, 65.0f);
			if (MenuSizeValue != null)
			{
				MenuSizeValue.SetFont("Main");
				MenuSizeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuSizeValue.SetScale(1.0f, 1.0f);
				MenuSizeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			MenuPosLabel = window.GetFirstGroup().AddControl("MenuPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Pos.", 5.0f, 450.0f, 205.0f, 65.0f);
			if (MenuPosLabel != null)
			{
				MenuPosLabel.SetFont("Main");
				MenuPosLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosLabel.SetScale(1.0f, 1.0f);
				MenuPosLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuPosLabel.SetTextKey("Display_MenuPos");
			}
			else
				ok = false;

			// Menu position value at 450 ends at 515, 25 above the game time row at 540.
			MenuPosValue = window.GetFirstGroup().AddControl("MenuPos", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215.0f, 450.0f, 380.0f, 65.0f);
			if (MenuPosValue != null)
			{
				MenuPosValue.SetFont("Main");
				MenuPosValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosValue.SetScale(1.0f, 1.0f);
				MenuPosValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Returning false makes CreatePhoneLandscapeWindow log a second error, though it still
			// returns the window.
			if (!ok)
			{
				App.Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		// Generate window.
		public Core.Window CreateTabletPortraitWindow(Core.WindowGroup group)
		{
			// Reset.
			MainWindow = null;

			// Set up window data.
			Core.Window.WindowOptions options = new Core.Window.WindowOptions()
			{
				Placement = Core.Window.WindowPlacement.Default,
				X = 0.0f,
				Y = 0.0f,
				Width = 640.0f,
				Height = 480.0f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				Title = null,
				HideTexture = null,
				HideButtonText = null,
				ExtraTexture = null,
				ExtraButtonText = null,
				TitleKey = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Set layout.
			group.SetLayout(App.AppGame.Layout.TabletPortrait);

			// Create window.
			MainWindow = group.AddWindow("MainWin", options);
			// The options match the desktop window: 640 by 480 at 0,0, no title bar and no hide
			// button, so none of the phone layouts' "Back" button appears.
			if (MainWindow == null)
			{
				App.Log2.Error("Could not add window");
				return null;
			}

			// Set color.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);

			// Set scale.
			MainWindow.SetScale(1.0f, 1.0f);

			// Set alignment.
			MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Left);

			// Set scroll range.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			// Add buttons.
			if (!AddTabletPortraitControls(MainWindow))
				App.Log2.Error("Could not add buttons to window");
			// Zero scroll range: all content, down to the panel's bottom edge at 30 + 410 = 440,
			// fits within the 480-high window.
			MainWindow.SetPopupMenu(this);

			// Returned even when some controls failed; null only when AddWindow failed.
			return MainWindow;
		}

		// Add buttons.
		public bool AddTabletPortraitControls(Core.Window window)
		{
			// Reset.
			BackgroundPanel = null;
			// No BrightnessLabel is reset or built here, because the slider carries its own text;
			// the panel and both tablet sliders are reset instead, and the menu size fields are
			// left as they were.
			BrightnessControl = null;
			BrightnessInfoButton = null;
			CardsBrightnessControl = null;
			BgBrightnessControl = null;
			HideSystemBarLabel = null;
			HideSystemBarValue = null;
			HideMenuBarLabel = null;
			HideMenuValue = null;
			HideStatusBarLabel = null;
			HideStatusBarValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ShowBatteryLabel = null;
			ShowBatteryToggle = null;
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideTypeLabel = null;
			HideTypeValue = null;
			MenuPosLabel = null;
			MenuPosValue = null;

			// A null window returns false after the reset, leaving this layout's fields null.
			if (window == null)
			{
				App.Log2.Error("No window");
				return false;
			}

			// ok covers 31 controls, the same count as the phone layouts but a different set: the
			// panel and three sliders replace the brightness label and menu size row.
			bool ok = true;

			// Set up text.
			BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Button, "Back1", "", 15.0f, 30.0f, 610.0f, 410.0f);
			// The panel covers 15 to 625 across and 30 to 440 down; every control below stays
			// inside it, the widest ending at 610 and the lowest at 436.
			if (BackgroundPanel != null)
			{
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackgroundPanel.SetScale(1.0f, 1.0f);
				BackgroundPanel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The overall brightness slider takes its text from a key, and the two sliders below
			// split that width in half: 25 + 255 = 280, then 295 + 255 = 550.
			BrightnessControl = window.GetFirstGroup().AddSlider("Brightness", "MWIN_TEXBUT_DEFAULT", "Overall Brightness", 25.0f, 35.0f, 525.0f, 21.0f);
			if (BrightnessControl != null)
			{
				BrightnessControl.SetFont("Main");
				BrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessControl.SetScale(1.0f, 1.0f);
				BrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				BrightnessControl.SetTextKey("Display_OverallBrightness");
			}
			else
				ok = false;

			// The info button is 35 tall at y 40, taller than the 21-high slider beside it, and
			// spans 565 to 610.
			BrightnessInfoButton = window.GetFirstGroup().AddControl("BrightnessInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 565.0f, 40.0f, 45.0f, 35.0f);
			if (BrightnessInfoButton != null)
			{
				BrightnessInfoButton.SetFont("Main");
				BrightnessInfoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessInfoButton.SetScale(1.0f, 1.0f);
				BrightnessInfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Placed 25 below the overall slider at 60; it ends at 280, and the background slider
			// then runs 295 to 550, the same right edge as the overall slider.
			CardsBrightnessControl = window.GetFirstGroup().AddSlider("CardsBrightness", "MWIN_TEXBUT_DEFAULT", "Cards Brightness", 25.0f, 60.0f, 255.0f, 21.0f);
			if (CardsBrightnessControl != null)
			{
				CardsBrightnessControl.SetFont("Main");
				CardsBrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CardsBrightnessControl.SetScale(1.0f, 1.0f);
				CardsBrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				CardsBrightnessControl.SetTextKey("Display_CardsBrightness");
			}
			else
				ok = false;

			BgBrightnessControl = window.GetFirstGroup().AddSlider("BgBrightness", "MWIN_TEXBUT_DEFAULT", "Background Brightness", 295.0f, 60.0f, 255.0f, 21.0f);
			if (BgBrightnessControl != null)
			{
				BgBrightnessControl.SetFont("Main");
				BgBrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BgBrightnessControl.SetScale(1.0f, 1.0f);
				BgBrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				BgBrightnessControl.SetTextKey("Display_BgBrightness");
			}
			else
				ok = false;

			// Rows are 21 tall and 25 apart from 90. Labels run from 30 to 250 and values from 255
			// to 610, inside the panel's right edge at 625.
			HideSystemBarLabel = window.GetFirstGroup().AddControl("HideSystemBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide System Bar", 30.0f, 90.0f, 220.0f, 21.0f);
			if (HideSystemBarLabel != null)
			{
				HideSystemBarLabel.SetFont("Main");
				HideSystemBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarLabel.SetScale(1.0f, 1.0f);
				HideSystemBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideSystemBarLabel.SetTextKey("Display_HideSystemBar");
			}
			else
				ok = false;

			HideSystemBarValue = window.GetFirstGroup().AddControl("HideSystemBar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 90.0f, 355.0f, 21.0f);
			if (HideSystemBarValue != null)
			{
				HideSystemBarValue.SetFont("Main");
				HideSystemBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarValue.SetScale(1.0f, 1.0f);
				HideSystemBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Hide menu bar at 115, second of the five hide rows at 90, 115, 140, 165 and 190.
			HideMenuBarLabel = window.GetFirstGroup().AddControl("HideMenuBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Menu Bar", 30.0f, 115.0f, 220.0f, 21.0f);
			if (HideMenuBarLabel != null)
			{
				HideMenuBarLabel.SetFont("Main");
				HideMenuBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuBarLabel.SetScale(1.0f, 1.0f);
				HideMenuBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideMenuBarLabel.SetTextKey("Display_HideMenuBar");
			}
			else
				ok = false;

			HideMenuValue = window.GetFirstGroup().AddControl("HideMenu", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 115.0f, 355.0f, 21.0f);
			if (HideMenuValue != null)
			{
				HideMenuValue.SetFont("Main");
				HideMenuValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuValue.SetScale(1.0f, 1.0f);
				HideMenuValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Status bar row at 140; hide type and menu position then take 165 and 190, and the
			// game time row follows at 225, a 35 step.
			HideStatusBarLabel = window.GetFirstGroup().AddControl("HideStatsbarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Status Bar", 30.0f, 140.0f, 220.0f, 21.0f);
			if (HideStatusBarLabel != null)
			{
				HideStatusBarLabel.SetFont("Main");
				HideStatusBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarLabel.SetScale(1.0f, 1.0f);
				HideStatusBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideStatusBarLabel.SetTextKey("Display_HideStatsbar");
			}
			else
				ok = false;

			HideStatusBarValue = window.GetFirstGroup().AddControl("HideStatsbar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 140.0f, 355.0f, 21.0f);
			if (HideStatusBarValue != null)
			{
				HideStatusBarValue.SetFont("Main");
				HideStatusBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarValue.SetScale(1.0f, 1.0f);
				HideStatusBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The game rows run 225, 250, 275, 300 and 325, back to a 25 step.
			ShowTimeLabel = window.GetFirstGroup().AddControl("ShowTimeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Time", 30.0f, 225.0f, 220.0f, 21.0f);
			if (ShowTimeLabel != null)
			{
				ShowTimeLabel.SetFont("Main");
				ShowTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeLabel.SetScale(1.0f, 1.0f);
				ShowTimeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowTimeLabel.SetTextKey("Display_GameTime");
			}
			else
				ok = false;

			ShowTimeValue = window.GetFirstGroup().AddControl("ShowTime", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 225.0f, 355.0f, 21.0f);
			if (ShowTimeValue != null)
			{
				ShowTimeValue.SetFont("Main");
				ShowTimeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeValue.SetScale(1.0f, 1.0f);
				ShowTimeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			TimeFormatLabel = window.GetFirstGroup().AddControl("TimeFormatText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Format", 30.0f, 250.0f, 220.0f, 21.0f);
			if (TimeFormatLabel != null)
			{
				TimeFormatLabel.SetFont("Main");
				TimeFormatLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatLabel.SetScale(1.0f, 1.0f);
				TimeFormatLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				TimeFormatLabel.SetTextKey("Display_Format");
			}
			else
				ok = false;

			TimeFormatValue = window.GetFirstGroup().AddControl("TimeFormat", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 250.0f, 355.0f, 21.0f);
			if (TimeFormatValue != null)
			{
				TimeFormatValue.SetFont("Main");
				TimeFormatValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatValue.SetScale(1.0f, 1.0f);
				TimeFormatValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowScoresLabel = window.GetFirstGroup().AddControl("ShowScoresText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Score", 30.0f, 275.0f, 220.0f, 21.0f);
			if (ShowScoresLabel != null)
			{
				ShowScoresLabel.SetFont("Main");
				ShowScoresLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresLabel.SetScale(1.0f, 1.0f);
				ShowScoresLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowScoresLabel.SetTextKey("Display_GameScore");
			}
			else
				ok = false;

			ShowScoresValue = window.GetFirstGroup().AddControl("ShowScores", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 275.0f, 355.0f, 21.0f);
			if (ShowScoresValue != null)
			{
				ShowScoresValue.SetFont("Main");
				ShowScoresValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresValue.SetScale(1.0f, 1.0f);
				ShowScoresValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowClockLabel = window.GetFirstGroup().AddControl("ShowClockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clock", 30.0f, 300.0f, 220.0f, 21.0f);
			if (ShowClockLabel != null)
			{
				ShowClockLabel.SetFont("Main");
				ShowClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockLabel.SetScale(1.0f, 1.0f);
				ShowClockLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				// The clock label uses the "GN_Clock" key here, while both phone layouts use
				// "Display_Clock".
				ShowClockLabel.SetTextKey("GN_Clock");
			}
			else
				ok = false;

			// Clock value at 300 uses the same 255 to 610 span as the rows above.
			ShowClockValue = window.GetFirstGroup().AddControl("ShowClock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 300.0f, 355.0f, 21.0f);
			if (ShowClockValue != null)
			{
				ShowClockValue.SetFont("Main");
				ShowClockValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockValue.SetScale(1.0f, 1.0f);
				ShowClockValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Battery at 325 is the last of the game rows; the card rows start 30 lower.
			ShowBatteryLabel = window.GetFirstGroup().AddControl("ShowBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery", 30.0f, 325.0f, 220.0f, 21.0f);
			if (ShowBatteryLabel != null)
			{
				ShowBatteryLabel.SetFont("Main");
				ShowBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryLabel.SetScale(1.0f, 1.0f);
				ShowBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowBatteryLabel.SetTextKey("Display_Battery");
			}
			else
				ok = false;

			ShowBatteryToggle = window.GetFirstGroup().AddControl("ShowBattery", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 325.0f, 355.0f, 21.0f);
			if (ShowBatteryToggle != null)
			{
				ShowBatteryToggle.SetFont("Main");
				ShowBatteryToggle.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryToggle.SetScale(1.0f, 1.0f);
				ShowBatteryToggle.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The card rows start at 355, 30 after the battery row, then continue at 380.
			AlignTextLabel = window.GetFirstGroup().AddControl("AlignText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Alignment", 30.0f, 355.0f, 220.0f, 21.0f);
			if (AlignTextLabel != null)
			{
				AlignTextLabel.SetFont("Main");
				AlignTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignTextLabel.SetScale(1.0f, 1.0f);
				AlignTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				AlignTextLabel.SetTextKey("Display_AlignText");
			}
			else
				ok = false;

			AlignValue = window.GetFirstGroup().AddControl("Align", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 355.0f, 355.0f, 21.0f);
			if (AlignValue != null)
			{
				AlignValue.SetFont("Main");
				AlignValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignValue.SetScale(1.0f, 1.0f);
				AlignValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			SpacingLabel = window.GetFirstGroup().AddControl("SpacingText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Spacing", 30.0f, 380.0f, 220.0f, 21.0f);
			if (SpacingLabel != null)
			{
				SpacingLabel.SetFont("Main");
				SpacingLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingLabel.SetScale(1.0f, 1.0f);
				SpacingLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				SpacingLabel.SetTextKey("Display_SpacingText");
			}
			else
				ok = false;

			SpacingValue = window.GetFirstGroup().AddControl("Spacing", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 380.0f, 355.0f, 21.0f);
			if (SpacingValue != null)
			{
				SpacingValue.SetFont("Main");
				SpacingValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingValue.SetScale(1.0f, 1.0f);
				SpacingValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The deck label starts at 25 and is 420 wide, ending at 445, five before its narrower
			// value at 450.
			DeckNumLabel = window.GetFirstGroup().AddControl("DeckNumText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Number of Cards in Deck Indicator", 25.0f, 415.0f, 420.0f, 21.0f);
			if (DeckNumLabel != null)
			{
				DeckNumLabel.SetFont("Main");
				DeckNumLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumLabel.SetScale(1.0f, 1.0f);
				DeckNumLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				DeckNumLabel.SetTextKey("Display_DeckNumText");
			}
			else
				ok = false;

			// 450 + 160 = 610, so the value ends level with the other values; its bottom at 436 is
			// the lowest control in this layout.
			DeckNumValue = window.GetFirstGroup().AddControl("DeckNum", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 450.0f, 415.0f, 160.0f, 21.0f);
			if (DeckNumValue != null)
			{
				DeckNumValue.SetFont("Main");
				DeckNumValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumValue.SetScale(1.0f, 1.0f);
				DeckNumValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Hide type and menu position fill y 165 and 190, the rows just after the status bar
			// row at 140.
			HideTypeLabel = window.GetFirstGroup().AddControl("HideTypeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Type", 30.0f, 165.0f, 220.0f, 21.0f);
			if (HideTypeLabel != null)
			{
				HideTypeLabel.SetFont("Main");
				HideTypeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeLabel.SetScale(1.0f, 1.0f);
				HideTypeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideTypeLabel.SetTextKey("Display_HideType");
			}
			else
				ok = false;

			// Hide type value at 165, between the status bar row and the menu position row.
			HideTypeValue = window.GetFirstGroup().AddControl("HideType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 165.0f, 355.0f, 21.0f);
			if (HideTypeValue != null)
			{
				HideTypeValue.SetFont("Main");
				HideTypeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeValue.SetScale(1.0f, 1.0f);
				HideTypeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			MenuPosLabel = window.GetFirstGroup().AddControl("MenuPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Pos.", 30.0f, 190.0f, 220.0f, 21.0f);
			if (MenuPosLabel != null)
			{
				MenuPosLabel.SetFont("Main");
				MenuPosLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosLabel.SetScale(1.0f, 1.0f);
				MenuPosLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuPosLabel.SetTextKey("Display_MenuPos");
			}
			else
				ok = false;

			// Menu position value at 190 ends at 211, fourteen above the game time row at 225.
			MenuPosValue = window.GetFirstGroup().AddControl("MenuPos", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 255.0f, 190.0f, 355.0f, 21.0f);
			if (MenuPosValue != null)
			{
				MenuPosValue.SetFont("Main");
				MenuPosValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosValue.SetScale(1.0f, 1.0f);
				MenuPosValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// One logged error covers every failure, and CreateTabletPortraitWindow logs again
			// when this returns false.
			if (!ok)
			{
				App.Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		// Generate window.
		public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup group)
		{
			// Reset.
			MainWindow = null;

			// Set up window data.
			Core.Window.WindowOptions options = new Core.Window.WindowOptions()
			{
				Placement = Core.Window.WindowPlacement.Default,
				X = 0.0f,
				Y = 0.0f,
				Width = 640.0f,
				Height = 480.0f,
				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				Title = null,
				HideTexture = null,
				HideButtonText = null,
				ExtraTexture = null,
				ExtraButtonText = null,
				TitleKey = null,
				BorderTexture = "MWIN_TEXBUT_NONE",
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Set layout.
			group.SetLayout(App.AppGame.Layout.TabletLandscape);

			// Create window.
			MainWindow = group.AddWindow("MainWin", options);
			// The options match the desktop and tablet portrait windows: 640 by 480, no title bar,
			// no hide button.
			if (MainWindow == null)
			{
				App.Log2.Error("Could not add window");
				return null;
			}

			// Set color.
			MainWindow.SetColour(0.0f, 0.0f, 0.0f, 0.0f);

			// Set scale.
			MainWindow.SetScale(1.0f, 1.0f);

			// Set alignment.
			MainWindow.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);

			// Set scroll range.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			// Add buttons.
			if (!AddTabletLandscapeControls(MainWindow))
				App.Log2.Error("Could not add buttons to window");
			// Only this window is given the colour 0, 0, 0, 0; the other windows use white at 1.0
			// or 0.7 alpha, and every control sets its own 0.7-alpha white regardless.
			MainWindow.SetPopupMenu(this);

			// Returned even when some controls failed; null only when AddWindow failed.
			return MainWindow;
		}

		// Add buttons.
		public bool AddTabletLandscapeControls(Core.Window window)
		{
			// Reset.
			BackgroundPanel = null;
			// Resets the same fields as the tablet portrait method, in a slightly different order;
			// the menu size fields and BrightnessLabel are left as they were.
			BrightnessControl = null;
			CardsBrightnessControl = null;
			BgBrightnessControl = null;
			BrightnessInfoButton = null;
			HideSystemBarLabel = null;
			HideSystemBarValue = null;
			HideMenuBarLabel = null;
			HideMenuValue = null;
			HideStatusBarLabel = null;
			HideStatusBarValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ShowBatteryLabel = null;
			ShowBatteryToggle = null;
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideTypeLabel = null;
			HideTypeValue = null;
			MenuPosLabel = null;
			MenuPosValue = null;

			// A null window returns false after the reset, leaving this layout's fields null.
			if (window == null)
			{
				App.Log2.Error("No window");
				return false;
			}

			// ok covers 31 controls, with the hide and game rows split into two columns.
			bool ok = true;

			// Set up text.
			BackgroundPanel = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Button, "Back1", "", 10.0f, 35.0f, 620.0f, 376.0f);
			// The panel spans 10 to 630 across and 35 to 411 down.
			if (BackgroundPanel != null)
			{
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackgroundPanel.SetScale(1.0f, 1.0f);
				BackgroundPanel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The three brightness sliders share one row, each 180 wide at x 17.24, 205 and 395,
			// followed by the "?" button at 585.
			BrightnessControl = window.GetFirstGroup().AddSlider("Brightness", "MWIN_TEXBUT_DEFAULT", "Overall Brightness", 17.24f, 43.35f, 180.0f, 30.0f);
			if (BrightnessControl != null)
			{
				BrightnessControl.SetFont("Main");
				BrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessControl.SetScale(1.0f, 1.0f);
				BrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				BrightnessControl.SetTextKey("Display_OverallBrightness");
			}
			else
				ok = false;

			// The cards slider runs from 205 to 385, 7.76 after the first slider ends at 17.24 +
			// 180 = 197.24.
			CardsBrightnessControl = window.GetFirstGroup().AddSlider("CardsBrightness", "MWIN_TEXBUT_DEFAULT", "Cards Brightness", 205.0f, 43.35f, 180.0f, 30.0f);
			if (CardsBrightnessControl != null)
			{
				CardsBrightnessControl.SetFont("Main");
				CardsBrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CardsBrightnessControl.SetScale(1.0f, 1.0f);
				CardsBrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				CardsBrightnessControl.SetTextKey("Display_CardsBrightness");
			}
			else
				ok = false;

			// Background slider from 395 to 575, ten before the "?" button.
			BgBrightnessControl = window.GetFirstGroup().AddSlider("BgBrightness", "MWIN_TEXBUT_DEFAULT", "Background Brightness", 395.0f, 43.35f, 180.0f, 30.0f);
			if (BgBrightnessControl != null)
			{
				BgBrightnessControl.SetFont("Main");
				BgBrightnessControl.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BgBrightnessControl.SetScale(1.0f, 1.0f);
				BgBrightnessControl.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
				BgBrightnessControl.SetTextKey("Display_BgBrightness");
			}
			else
				ok = false;

			// 39 wide and 30 tall, level with the sliders; it ends at 624, inside the panel's edge
			// at 630, and is not marked pressed.
			BrightnessInfoButton = window.GetFirstGroup().AddControl("BrightnessInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 585.0f, 43.35f, 39.0f, 30.0f);
			if (BrightnessInfoButton != null)
			{
				BrightnessInfoButton.SetFont("Main");
				BrightnessInfoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BrightnessInfoButton.SetScale(1.0f, 1.0f);
				BrightnessInfoButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Column widths follow from the offsets: the left value ends at 157.42 + 192.42 =
			// 349.84, just before the right label starts at 357.42.
			HideSystemBarLabel = window.GetFirstGroup().AddControl("HideSystemBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide System Bar", 12.42f, 95.0f, 142.42f, 30.0f);
			if (HideSystemBarLabel != null)
			{
				HideSystemBarLabel.SetFont("Main");
				HideSystemBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarLabel.SetScale(0.9f, 0.9f);
				HideSystemBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideSystemBarLabel.SetTextKey("Display_HideSystemBar");
			}
			else
				ok = false;

			// Left-column value from 157.42, three past the label's end at 12.42 + 142.42 =
			// 154.84.
			HideSystemBarValue = window.GetFirstGroup().AddControl("HideSystemBar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 157.42f, 95.0f, 192.42f, 30.0f);
			if (HideSystemBarValue != null)
			{
				HideSystemBarValue.SetFont("Main");
				HideSystemBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideSystemBarValue.SetScale(1.0f, 1.0f);
				HideSystemBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The right column's label spans 357.42 to 479.84 and its value 482.42 to 619.84,
			// inside the panel's right edge at 630.
			HideMenuBarLabel = window.GetFirstGroup().AddControl("HideMenuBarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Menu Bar", 357.42f, 95.0f, 122.42f, 30.0f);
			if (HideMenuBarLabel != null)
			{
				HideMenuBarLabel.SetFont("Main");
				HideMenuBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuBarLabel.SetScale(0.9f, 0.9f);
				HideMenuBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideMenuBarLabel.SetTextKey("Display_HideMenuBar");
			}
			else
				ok = false;

			HideMenuValue = window.GetFirstGroup().AddControl("HideMenu", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 482.42f, 95.0f, 137.42f, 30.0f);
			if (HideMenuValue != null)
			{
				HideMenuValue.SetFont("Main");
				HideMenuValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideMenuValue.SetScale(1.0f, 1.0f);
				HideMenuValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The left column's rows fall at 95, 130, 175, 210 and 245, the right column's at 95,
			// 130, 165, 210 and 245, so the time row at 175 sits beside neither right-hand row.
			HideStatusBarLabel = window.GetFirstGroup().AddControl("HideStatsbarText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Status Bar", 12.42f, 130.0f, 142.42f, 30.0f);
			if (HideStatusBarLabel != null)
			{
				HideStatusBarLabel.SetFont("Main");
				HideStatusBarLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarLabel.SetScale(0.9f, 0.9f);
				HideStatusBarLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideStatusBarLabel.SetTextKey("Display_HideStatsbar");
			}
			else
				ok = false;

			HideStatusBarValue = window.GetFirstGroup().AddControl("HideStatsbar", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 157.42f, 130.0f, 192.42f, 30.0f);
			if (HideStatusBarValue != null)
			{
				HideStatusBarValue.SetFont("Main");
				HideStatusBarValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideStatusBarValue.SetScale(1.0f, 1.0f);
				HideStatusBarValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Game time in the left column at 175, ten lower than the menu position row on the
			// right.
			ShowTimeLabel = window.GetFirstGroup().AddControl("ShowTimeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Time", 12.42f, 175.0f, 142.42f, 30.0f);
			if (ShowTimeLabel != null)
			{
				ShowTimeLabel.SetFont("Main");
				ShowTimeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeLabel.SetScale(0.9f, 0.9f);
				ShowTimeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowTimeLabel.SetTextKey("Display_GameTime");
			}
			else
				ok = false;

			ShowTimeValue = window.GetFirstGroup().AddControl("ShowTime", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 157.42f, 175.0f, 192.42f, 30.0f);
			if (ShowTimeValue != null)
			{
				ShowTimeValue.SetFont("Main");
				ShowTimeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowTimeValue.SetScale(1.0f, 1.0f);
				ShowTimeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Format at 210, level with the clock row in the right column.
			TimeFormatLabel = window.GetFirstGroup().AddControl("TimeFormatText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Format", 12.42f, 210.0f, 142.42f, 30.0f);
			if (TimeFormatLabel != null)
			{
				TimeFormatLabel.SetFont("Main");
				TimeFormatLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatLabel.SetScale(0.9f, 0.9f);
				TimeFormatLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				TimeFormatLabel.SetTextKey("Display_Format");
			}
			else
				ok = false;

			TimeFormatValue = window.GetFirstGroup().AddControl("TimeFormat", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 157.42f, 210.0f, 192.42f, 30.0f);
			if (TimeFormatValue != null)
			{
				TimeFormatValue.SetFont("Main");
				TimeFormatValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				TimeFormatValue.SetScale(1.0f, 1.0f);
				TimeFormatValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Game score at 245, level with the battery row in the right column.
			ShowScoresLabel = window.GetFirstGroup().AddControl("ShowScoresText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Score", 12.42f, 245.0f, 142.42f, 30.0f);
			if (ShowScoresLabel != null)
			{
				ShowScoresLabel.SetFont("Main");
				ShowScoresLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresLabel.SetScale(0.9f, 0.9f);
				ShowScoresLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowScoresLabel.SetTextKey("Display_GameScore");
			}
			else
				ok = false;

			ShowScoresValue = window.GetFirstGroup().AddControl("ShowScores", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 157.42f, 245.0f, 192.42f, 30.0f);
			if (ShowScoresValue != null)
			{
				ShowScoresValue.SetFont("Main");
				ShowScoresValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowScoresValue.SetScale(1.0f, 1.0f);
				ShowScoresValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Clock and battery sit in the right column beside the format and score rows. Hide
			// type and menu position fill the right column above them.
			ShowClockLabel = window.GetFirstGroup().AddControl("ShowClockText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clock", 357.42f, 210.0f, 122.42f, 30.0f);
			if (ShowClockLabel != null)
			{
				ShowClockLabel.SetFont("Main");
				ShowClockLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockLabel.SetScale(0.9f, 0.9f);
				ShowClockLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowClockLabel.SetTextKey("GN_Clock");
			}
			else
				ok = false;

			// Clock value in the right column from 482.42, 137.42 wide.
			ShowClockValue = window.GetFirstGroup().AddControl("ShowClock", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 482.42f, 210.0f, 137.42f, 30.0f);
			if (ShowClockValue != null)
			{
				ShowClockValue.SetFont("Main");
				ShowClockValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowClockValue.SetScale(1.0f, 1.0f);
				ShowClockValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			ShowBatteryLabel = window.GetFirstGroup().AddControl("ShowBatteryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Battery", 357.42f, 245.0f, 122.42f, 30.0f);
			if (ShowBatteryLabel != null)
			{
				ShowBatteryLabel.SetFont("Main");
				ShowBatteryLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryLabel.SetScale(0.9f, 0.9f);
				ShowBatteryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				ShowBatteryLabel.SetTextKey("Display_Battery");
			}
			else
				ok = false;

			// Battery toggle at 245, the last row of the right column.
			ShowBatteryToggle = window.GetFirstGroup().AddControl("ShowBattery", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 482.42f, 245.0f, 137.42f, 30.0f);
			if (ShowBatteryToggle != null)
			{
				ShowBatteryToggle.SetFont("Main");
				ShowBatteryToggle.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				ShowBatteryToggle.SetScale(1.0f, 1.0f);
				ShowBatteryToggle.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The card rows go back to a single centred column under the two-column block, and all
			// of them fit inside the panel's bottom edge at 35 + 376 = 411.
			AlignTextLabel = window.GetFirstGroup().AddControl("AlignText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Alignment", 55.0f, 290.0f, 170.0f, 30.0f);
			if (AlignTextLabel != null)
			{
				AlignTextLabel.SetFont("Main");
				AlignTextLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignTextLabel.SetScale(0.9f, 0.9f);
				AlignTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				AlignTextLabel.SetTextKey("Display_AlignText");
			}
			else
				ok = false;

			// Card label from 55 to 225 and value from 230 to 580, a single column under the
			// two-column block.
			AlignValue = window.GetFirstGroup().AddControl("Align", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 230.0f, 290.0f, 350.0f, 30.0f);
			if (AlignValue != null)
			{
				AlignValue.SetFont("Main");
				AlignValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				AlignValue.SetScale(1.0f, 1.0f);
				AlignValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Spacing at 325, 35 below the alignment row.
			SpacingLabel = window.GetFirstGroup().AddControl("SpacingText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Spacing", 55.0f, 325.0f, 170.0f, 30.0f);
			if (SpacingLabel != null)
			{
				SpacingLabel.SetFont("Main");
				SpacingLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingLabel.SetScale(0.9f, 0.9f);
				SpacingLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				SpacingLabel.SetTextKey("Display_SpacingText");
			}
			else
				ok = false;

			SpacingValue = window.GetFirstGroup().AddControl("Spacing", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 230.0f, 325.0f, 350.0f, 30.0f);
			if (SpacingValue != null)
			{
				SpacingValue.SetFont("Main");
				SpacingValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SpacingValue.SetScale(1.0f, 1.0f);
				SpacingValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// The deck label ends at 75 + 340 = 415, leaving a 5-unit gap before its value at 420.
			DeckNumLabel = window.GetFirstGroup().AddControl("DeckNumText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Number of Cards in Deck Indicator", 75.0f, 370.0f, 340.0f, 30.0f);
			if (DeckNumLabel != null)
			{
				DeckNumLabel.SetFont("Main");
				DeckNumLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumLabel.SetScale(0.9f, 0.9f);
				DeckNumLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				DeckNumLabel.SetTextKey("Display_DeckNumText");
			}
			else
				ok = false;

			// 420 + 160 = 580, in line with the two card values above; the row ends at 400.
			DeckNumValue = window.GetFirstGroup().AddControl("DeckNum", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 420.0f, 370.0f, 160.0f, 30.0f);
			if (DeckNumValue != null)
			{
				DeckNumValue.SetFont("Main");
				DeckNumValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DeckNumValue.SetScale(1.0f, 1.0f);
				DeckNumValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Hide type goes in the right column at 130, beside the hide status bar row.
			HideTypeLabel = window.GetFirstGroup().AddControl("HideTypeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hide Type", 357.42f, 130.0f, 122.42f, 30.0f);
			if (HideTypeLabel != null)
			{
				HideTypeLabel.SetFont("Main");
				HideTypeLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeLabel.SetScale(0.9f, 0.9f);
				HideTypeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				HideTypeLabel.SetTextKey("Display_HideType");
			}
			else
				ok = false;

			HideTypeValue = window.GetFirstGroup().AddControl("HideType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 482.42f, 130.0f, 137.42f, 30.0f);
			if (HideTypeValue != null)
			{
				HideTypeValue.SetFont("Main");
				HideTypeValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				HideTypeValue.SetScale(1.0f, 1.0f);
				HideTypeValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// Menu position at 165 in the right column, ending at 195.
			MenuPosLabel = window.GetFirstGroup().AddControl("MenuPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Bar Pos.", 357.42f, 165.0f, 122.42f, 30.0f);
			if (MenuPosLabel != null)
			{
				MenuPosLabel.SetFont("Main");
				MenuPosLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosLabel.SetScale(0.9f, 0.9f);
				MenuPosLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
				MenuPosLabel.SetTextKey("Display_MenuPos");
			}
			else
				ok = false;

			MenuPosValue = window.GetFirstGroup().AddControl("MenuPos", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 482.42f, 165.0f, 137.42f, 30.0f);
			if (MenuPosValue != null)
			{
				MenuPosValue.SetFont("Main");
				MenuPosValue.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MenuPosValue.SetScale(1.0f, 1.0f);
				MenuPosValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
			}
			else
				ok = false;

			// One logged error covers every failure, and CreateTabletLandscapeWindow logs again
			// when this returns false.
			if (!ok)
			{
				App.Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		// INTERNAL MANAGEMENT FUNCTIONS

		// Reset internals.
		public override void Initialize()
		{
			// Internals
			DisplayCollection = null;

			// Unlike the per-layout resets, this clears the control fields of all five layouts
			// together; LayoutResources is not touched.
			MainWindow = null;
			BackgroundPanel = null;
			AlignTextLabel = null;
			AlignValue = null;
			SpacingLabel = null;
			SpacingValue = null;
			DeckNumLabel = null;
			DeckNumValue = null;
			HideMenuButtonLabel = null;
			HideMenuValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			TimeFormatLabel = null;
			TimeFormatValue = null;
			ShowScoresLabel = null;
			ShowScoresValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			ScoresTimeBlendLabel = null;
			ScoresTimeBlendControl = null;
			ShowBatteryLabel = null;
			ShowBatteryValue = null;
			BatteryPosLabel = null;
			BatteryPosValue = null;
			FlashBatteryLabel = null;
			FlashBatteryControl = null;
			BatteryTransLabel = null;
			BatteryTransControl = null;
			BrightnessLabel = null;
			BrightnessControl = null;
			BrightnessInfoButton = null;
			HideSystemBarLabel = null;
			HideSystemBarValue = null;
			// HideMenuBarLabel is cleared here, while none of the per-layout resets above clear
			// HideMenuButtonLabel and HideMenuBarLabel together.
			HideMenuBarLabel = null;
			HideStatusBarLabel = null;
			HideStatusBarValue = null;
			ShowBatteryToggle = null;
			HideTypeLabel = null;
			HideTypeValue = null;
			MenuSizeLabel = null;
			MenuSizeValue = null;
			MenuPosLabel = null;
			MenuPosValue = null;
			CardsBrightnessControl = null;
			BgBrightnessControl = null;

			// Only assignments run here and no method is called on any window or control, so
			// calling this after a build drops the page's references while leaving the built
			// window and controls alone.
			return;
		}
	}
}
