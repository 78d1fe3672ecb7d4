/*
 * Builds the contacts window for one of five device layouts and keeps its label, table and buttons
 * in public fields, which ContactsListScreen reads to fill the table and react to presses. Bind
 * takes the window manager's desktop and hands it to CreateContactsCollection. That method adds a
 * "Contacts" collection and picks a Build...Window method from the manager's current layout. The
 * chosen method creates the main window and calls the matching Add...Buttons method to fill it.
 * The constructors clear the fields through Initialize and then attach to the controller, which
 * sets Screen and Display. The event handlers here do nothing and are left for derived screens to
 * override.
 */
#region Using Directives

using System;

using App;

using Core;

#endregion // Using Directives



namespace DeckGenerator
{
/// <summary>
/// A screen which lays out the contacts window for the various layouts
/// </summary>
public class ContactsScreenBase : ScreenElement
{
	#region Fields

	/// <summary>
	/// Taken from Screen.Host whenever a screen is attached; ContactsListScreen passes it to a
	/// ContactManager it creates itself when no store was handed in.
	/// </summary>
	public AppGame Display;
	/// <summary>
	/// Set by the last CreateContactsCollection call; null before that, or when that call failed,
	/// because the method clears it first.
	/// </summary>
	public WindowGroup ContactsCollection;
	/// <summary>
	/// Set by the last Build...Window call; null if AddWindow failed.
	/// </summary>
	public Window MainWindow;
	/// <summary>
	/// These five are filled by the Add...Buttons method of the current layout, and any of them may
	/// be null when its control could not be added, so users check them first, as
	/// ContactsListScreen does with DeleteButton?.SetEnabled.
	/// </summary>
	public Control InfoLabel;
	/// <summary>
	/// ContactsListScreen fills its rows and reads GetSelectedRows from it both to delete and to
	/// build the final selection; its methods return early while this is null.
	/// </summary>
	public TableView ContactsList;
	/// <summary>
	/// ContactsListScreen enables Done and Delete only when at least one row is selected, and its
	/// Dispatch matches a pressed control against these fields by reference.
	/// </summary>
	public Control DoneButton;
	public Control AddButton;
	public Control DeleteButton;

	#endregion // Fields



	#region Constructors

	/// <summary>
	/// Initializer with a window manager and a controller
	/// </summary>
	public ContactsScreenBase(MessageWindowManager inp, ScreenHost stat) : base(inp, stat)
	{
		// Cleared first so it stays null when no controller is given or the controller has no
		// screen.
		Display = null;
		// Initialize is virtual, so a derived override runs here, before the derived constructor
		// body.
		Initialize();
		// Without a controller the screen stays unattached; SetController needs a controller that
		// has a screen.
		if (stat != null)
		{
			SetController(stat);
		}
		// If Screen is still null at this point, Display stays null.
		if (Screen != null)
		{
			Display = Screen.Host;
		}
	}

	/// <summary>
	/// Initializer with a controller
	/// </summary>
	public ContactsScreenBase(ScreenHost stat) : base(stat)
	{
		// Same steps as the other constructor, without a window manager.
		Display = null;
		Initialize();
		if (stat != null)
		{
			SetController(stat);
		}
		if (Screen != null)
		{
			Display = Screen.Host;
		}
	}

	#endregion // Constructors



	#region Setup

	/// <summary>
	/// Attach the screen to its controller and take over the controller's
	/// window manager and display.
	/// </summary>
	/// <param name="stat">The controller.</param>
	public new void SetController(ScreenHost stat)
	{
		// The lines below read Screen.Host, so the controller must have a screen.
		Log2.Assert(stat != null && stat.GetScreen() != null, "");
		// This method hides the base one with "new", so a call made through a ScreenElement
		// reference runs only the base version and leaves Screen and Display as they were.
		base.SetController(stat);
		// Screen is read from the controller again on each call, so Display always follows the
		// controller that was attached most recently.
		Screen = stat.GetScreen();
		Display = Screen.Host;
	}

	/// <summary>
	/// Attach to the controller and register this screen under the
	/// given id.
	/// </summary>
	/// <param name="stat">The controller.</param>
	/// <param name="ld">The screen id.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AttachWithId(ScreenHost stat, ScreenId ld)
	{
		Log2.Assert(stat != null, "");
		SetController(stat);
		// SetController runs first, so Screen and Display are already set when the controller
		// takes the screen under ld; the return value is whatever TryEnter reports, as in
		// ContactsNavigator.Show.
		return stat.TryEnter(ld, this);
	}

	#endregion // Setup



	#region Event Handlers

	/// <summary>
	/// For "callback" style messages from the ScreenElement object.
	/// </summary>
	/// <param name="obj">The message to send.</param>
	public override void ApplyData(Object obj) { }

	/// <summary>
	/// Clear out the collection, window and control references.
	/// </summary>
	public override void Initialize()
	{
		// Only the window-tree references are cleared; Screen and Display are handled by the
		// constructors and SetController.
		ContactsCollection = null;
		MainWindow = null;
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
	}

	/// <summary>
	/// Per frame update.
	/// </summary>
	override public void Update() { }

	/// <summary>
	/// For handling events from the screen view.
	/// </summary>
	/// <param name="tcr">The view object.</param>
	override public void HandleEvent(ScreenView tcr) { }

	/// <summary>
	/// For handling button events of the framework can parse.  Not all button
	/// events will have other routines to handle them.
	/// </summary>
	/// <param name="wint">The object.</param>
	/// <param name="tptp">The button event type.</param>
	/// <returns>True on "handled", false otherwise.</returns>
	override public bool Dispatch(Control wint, Control.ControlEvent tptp) { return false; }

	#endregion // Event Handlers


	#region Methods

	/// <summary>
	/// Bind the screen to the window manager by creating the contacts
	/// collection on its desktop.
	/// </summary>
	/// <param name="inp">The input.</param>
	/// <returns>True on success, false otherwise.</returns>
	override public bool Bind(MessageWindowManager inp)
	{
		// Without a window manager there is no desktop and no layout to read.
		if (inp == null)
		{
			Log2.Error("No mwinp");
			return false;
		}
		// The desktop is passed in directly; if GetDesktop returns null, CreateContactsCollection
		// asks the manager again and fails if that is also null.
		WindowGroup ch = CreateContactsCollection(inp, inp.GetDesktop());
		// Only a missing collection counts as failure; a window that failed to build inside it is
		// only logged, so Bind can return true with MainWindow still null.
		if (ch == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Create the contacts collection and lay out its window for the
	/// current layout.
	/// </summary>
	/// <param name="inp">The input.</param>
	/// <param name="parentD">The parent desktop.</param>
	/// <returns>The collection</returns>
	public WindowGroup CreateContactsCollection(MessageWindowManager inp, CollectionManager parentD)
	{
		// Cleared first so a failed call does not leave a collection from an earlier bind.
		ContactsCollection = null;
		if (inp == null)
		{
			Log2.Error("No mwinp");
			return null;
		}
		CollectionManager defd = null;
		WindowGroup mcol = null;
		// A given parentD takes precedence; the manager's desktop is used only when parentD is
		// null.
		if (parentD != null)
		{
			defd = parentD;
		}
		else
		{
			defd = inp.GetDesktop();
			if (defd == null)
			{
				Log2.Error("Could not get default desktop");
				return null;
			}
		}
		mcol = defd.AddCollection("Contacts");
		if (mcol != null)
		{
			// any_value records whether a builder ran, so the desktop fallback at the end runs
			// only if none did.
			bool any_value = false;
			// The collection gets the manager's layout here, and each builder sets it again for
			// its own layout.
			mcol.SetLayout(inp.GetLayout());
			// The layout is read again for each test; with an unchanged value at most one of these
			// five independent checks matches.
			if (inp.GetLayout() == AppGame.Layout.Desktop)
			{
				BuildDesktopWindow(mcol);
				any_value = true;
			} 
			if (inp.GetLayout() == AppGame.Layout.PhonePortrait)
			{
				BuildPhonePortraitWindow(mcol);
				any_value = true;
			} 
			if (inp.GetLayout() == AppGame.Layout.PhoneLandscape)
			{
				BuildPhoneLandscapeWindow(mcol);
				any_value = true;
			} 
			if (inp.GetLayout() == AppGame.Layout.TabletPortrait)
			{
				BuildTabletPortraitWindow(mcol);
				any_value = true;
			} 
			if (inp.GetLayout() == AppGame.Layout.TabletLandscape)
			{
				BuildTabletLandscapeWindow(mcol);
				any_value = true;
			} 
			if (!any_value && inp.GetLayout() == AppGame.Layout.TabletPortrait)
			{
				BuildPhonePortraitWindow(mcol);
				any_value = true;
			} 
			if (!any_value && inp.GetLayout() == AppGame.Layout.TabletLandscape)
			{
				BuildPhoneLandscapeWindow(mcol);
				any_value = true;
			} 
			// Any layout other than the five named ones gets the desktop window; for example an
			// unlisted layout value leaves any_value false and ends up here.
			if (!any_value)
			{
				BuildDesktopWindow(mcol);
				any_value = true;
			} 
		}
		else
		{
			// ContactsCollection stays null from the first line of the method.
			Log2.Error("Could not create collection 'Contacts'");
			return null;
		}
		// Stored even when the window build inside failed, because the builders' results are not
		// checked here.
		ContactsCollection = mcol;
		return mcol;
	} // CreateContactsCollection


	/// <summary>
	/// Add the buttons for the given layout to a contacts window.
	/// </summary>
	/// <param name="mlay">The layout handle.</param>
	/// <param name="tcol">The window.</param>
	/// <returns>True on success, false otherwise</returns>
	public bool ApplyLayout(AppGame.Layout mlay, Window tcol)
	{
		// Unlike CreateContactsCollection this only refills an existing window, choosing by mlay
		// instead of the manager's layout; the chosen Add method replaces all five control fields.
		if (tcol == null)
		{
			Log2.ReportDoesNotExist(null);
			return false;
		}
		// Same branch order as CreateContactsCollection, with unknown layouts falling back to the
		// desktop buttons.
		bool any_value = false;
		if (mlay == AppGame.Layout.Desktop)
		{
			AddDesktopButtons(tcol);
			any_value = true;
		} 
		if (mlay == AppGame.Layout.PhonePortrait)
		{
			AddPhonePortraitButtons(tcol);
			any_value = true;
		} 
		if (mlay == AppGame.Layout.PhoneLandscape)
		{
			AddPhoneLandscapeButtons(tcol);
			any_value = true;
		} 
		if (mlay == AppGame.Layout.TabletPortrait)
		{
			AddTabletPortraitButtons(tcol);
			any_value = true;
		} 
		if (mlay == AppGame.Layout.TabletLandscape)
		{
			AddTabletLandscapeButtons(tcol);
			any_value = true;
		} 
		if (!any_value && mlay == AppGame.Layout.TabletPortrait)
		{
			AddPhonePortraitButtons(tcol);
			any_value = true;
		} 
		if (!any_value && mlay == AppGame.Layout.TabletLandscape)
		{
			AddPhoneLandscapeButtons(tcol);
			any_value = true;
		} 
		if (!any_value)
		{
			AddDesktopButtons(tcol);
			any_value = true;
		} 
		// any_value only records that a branch ran and the Add methods' results are not used, so
		// any non-null window gives true.
		return any_value;
	} // ApplyLayout

	/// <summary>
	/// Layout and add buttons to a contacts window.
	/// </summary>
	/// <param name="win">The collection to add the window to.</param>
	/// <returns>The window.</returns>
	public Window BuildDesktopWindow(WindowGroup win)
	{
		// Cleared first so MainWindow is null if AddWindow fails.
		MainWindow = null;
		// Every layout uses a fixed 640-wide window with no dragging, a title bar and a "Back"
		// hide button; only Y and Height differ, and Y + Height is 480 in each builder (30 + 450
		// here, 50 + 430, 55 + 425, 35 + 445, 40 + 440).
		Window.WindowOptions wbs = new Window.WindowOptions()
			{ Placement = Window.WindowPlacement.Default
			, X = 0f
			, Y = 30f
			, Width = 640f
			, Height = 450f
			, DragMode = Window.DragMode.None
			, HasTitleBar = true
			, HasExtraButton = false
			, HasHideButton = true
			, BackgroundTexture = "MWIN_TEXBUT_DEFAULT"
			, HideTexture = "MWIN_TEXBUT_DEFAULT"
			, ExtraTexture = null
			, BorderTexture = "MWIN_TEXBUT_DEFAULT"
			, Font = "Main"
			, Title = "Contacts"
			, HideButtonText = "Back"
			, TitleKey = null
			, ExtraButtonText = null
			, HideButtonToken = null
			, ExtraButtonToken = null };

		// Setting the layout here also marks the collection when a builder is called directly,
		// without CreateContactsCollection.
		win.SetLayout(AppGame.Layout.Desktop);
		// The options struct is passed by read-only reference with "in".
		MainWindow = win.AddWindow("MainWin", in wbs);
		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}
		MainWindow.SetColour(1f, 1f, 1f, 0.7f);
		MainWindow.SetScale(1f, 1f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);
		// A failed button step is only logged; the window is still wired up and returned with
		// whatever controls were added.
		if (!AddDesktopButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}
		// Runs on both the success and the logged-failure path, after the controls are added.
		MainWindow.SetPopupMenu(this);
		return MainWindow;
	} // BuildDesktopWindow

	/// <summary>
	/// Layout buttons for a contacts window.
	/// </summary>
	/// <param name="win">The window.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AddDesktopButtons(Window win)
	{
		// All five fields are cleared before the null check, so a null window leaves them null
		// rather than pointing at controls of a previous window.
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
		if (win == null)
		{
			Log2.Error("No window");
			return false;
		}
		// any_value starts true and each failed control turns it false, but the remaining controls
		// are still attempted, so a partial set can be left in the fields.
		bool any_value = true;
		// Read as x, y, width, height, the label is centred in the 640-wide window: 157.5 + 325 /
		// 2 = 320.
		InfoLabel = win.GetFirstGroup().AddControl("Info", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select one or more contacts below:"
			, 157.5f, 15f, 325f, 25f);
		if (InfoLabel != null)
		{
			InfoLabel.SetFont("Main");
			InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
			InfoLabel.SetScale(1f, 1f);
			InfoLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// Same x and width as the label so the two line up; the table ends at 45 + 290 = 335, just
		// above the Add and Delete buttons at y 340.
		ContactsList = win.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT"
			, 157.5f, 45f, 325f, 290f);
		if (ContactsList != null)
		{
			ContactsList.SetFont("Main");
			ContactsList.SetColour(1f, 1f, 1f, 0.7f);
			ContactsList.SetScale(1f, 1f);
			ContactsList.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// Centred like the label: 250 + 140 / 2 = 320.
		DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK"
			, 250f, 415f, 140f, 29f);
		if (DoneButton != null)
		{
			DoneButton.SetFont("Main");
			DoneButton.SetColour(1f, 1f, 1f, 0.7f);
			DoneButton.SetScale(1f, 1f);
			DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DoneButton.SetTextKey("Common_ButtonOk");
		}
		else
		{
			any_value = false;
		}
		// Its right edge, 432.5 + 50 = 482.5, matches the table's right edge, 157.5 + 325, while
		// Delete sits near the table's left edge.
		AddButton = win.GetFirstGroup().AddControl("Add", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New"
			, 432.5f, 340f, 50f, 20f);
		if (AddButton != null)
		{
			AddButton.SetFont("Main");
			AddButton.SetColour(1f, 1f, 1f, 0.7f);
			AddButton.SetScale(1f, 1f);
			AddButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		DeleteButton = win.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete"
			, 160f, 340f, 50f, 20f);
		if (DeleteButton != null)
		{
			DeleteButton.SetFont("Main");
			DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
			// Delete is drawn at 0.9 scale in every layout, unlike the other controls.
			DeleteButton.SetScale(0.9f, 0.9f);
			DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// One error covers any failed control; the calling builder logs a second one.
		if (!any_value)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		return true;
	} // AddDesktopButtons

	/// <summary>
	/// Layout and add buttons to a contacts window.
	/// </summary>
	/// <param name="win">The collection to add the window to.</param>
	/// <returns>The window.</returns>
	public Window BuildPhonePortraitWindow(WindowGroup win)
	{
		MainWindow = null;
		Window.WindowOptions wbs = new Window.WindowOptions()
			{ Placement = Window.WindowPlacement.Default
			, X = 0f
			, Y = 50f
			, Width = 640f
			, Height = 430f
			, DragMode = Window.DragMode.None
			, HasTitleBar = true
			, HasExtraButton = false
			, HasHideButton = true
			, BackgroundTexture = "MWIN_TEXBUT_DEFAULT"
			, HideTexture = "MWIN_TEXBUT_DEFAULT"
			, ExtraTexture = null
			, BorderTexture = "MWIN_TEXBUT_DEFAULT"
			, Font = "Main"
			, Title = "Contacts"
			, HideButtonText = "Back"
			, TitleKey = null
			, ExtraButtonText = null
			, HideButtonToken = null
			, ExtraButtonToken = null };

		// Same window steps as the desktop builder, with a taller offset and the phone portrait
		// controls.
		win.SetLayout(AppGame.Layout.PhonePortrait);
		MainWindow = win.AddWindow("MainWin", in wbs);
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
	} // BuildPhonePortraitWindow

	/// <summary>
	/// Layout buttons for a contacts window.
	/// </summary>
	/// <param name="win">The window.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AddPhonePortraitButtons(Window win)
	{
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
		if (win == null)
		{
			Log2.Error("No window");
			return false;
		}
		bool any_value = true;
		// The label and table span almost the full width, from x 15 to 15 + 615 = 630.
		InfoLabel = win.GetFirstGroup().AddControl("Info", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select one or more contacts below:"
			, 15f, 5f, 615f, 25f);
		if (InfoLabel != null)
		{
			InfoLabel.SetFont("Main");
			InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
			InfoLabel.SetScale(1f, 1f);
			InfoLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		ContactsList = win.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT"
			, 15f, 35f, 615f, 260f);
		if (ContactsList != null)
		{
			ContactsList.SetFont("Main");
			ContactsList.SetColour(1f, 1f, 1f, 0.7f);
			ContactsList.SetScale(1f, 1f);
			ContactsList.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// The buttons are larger here than on desktop; Done is centred at 220 + 200 / 2 = 320.
		DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK"
			, 220f, 375f, 200f, 45f);
		if (DoneButton != null)
		{
			DoneButton.SetFont("Main");
			DoneButton.SetColour(1f, 1f, 1f, 0.7f);
			DoneButton.SetScale(1f, 1f);
			DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DoneButton.SetTextKey("Common_ButtonOk");
		}
		else
		{
			any_value = false;
		}
		// Add ends at 490 + 140 = 630, the table's right edge; Delete starts at 20, near its left
		// edge.
		AddButton = win.GetFirstGroup().AddControl("Add", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New"
			, 490f, 300f, 140f, 45f);
		if (AddButton != null)
		{
			AddButton.SetFont("Main");
			AddButton.SetColour(1f, 1f, 1f, 0.7f);
			AddButton.SetScale(1f, 1f);
			AddButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		DeleteButton = win.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete"
			, 20f, 300f, 140f, 45f);
		if (DeleteButton != null)
		{
			DeleteButton.SetFont("Main");
			DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
			DeleteButton.SetScale(0.9f, 0.9f);
			DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		if (!any_value)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		return true;
	} // AddPhonePortraitButtons

	/// <summary>
	/// Layout and add buttons to a contacts window.
	/// </summary>
	/// <param name="win">The collection to add the window to.</param>
	/// <returns>The window.</returns>
	public Window BuildPhoneLandscapeWindow(WindowGroup win)
	{
		MainWindow = null;
		Window.WindowOptions wbs = new Window.WindowOptions()
			{ Placement = Window.WindowPlacement.Default
			, X = 0f
			, Y = 55f
			, Width = 640f
			, Height = 425f
			, DragMode = Window.DragMode.None
			, HasTitleBar = true
			, HasExtraButton = false
			, HasHideButton = true
			, BackgroundTexture = "MWIN_TEXBUT_DEFAULT"
			, HideTexture = "MWIN_TEXBUT_DEFAULT"
			, ExtraTexture = null
			, BorderTexture = "MWIN_TEXBUT_DEFAULT"
			, Font = "Main"
			, Title = "Contacts"
			, HideButtonText = "Back"
			, TitleKey = null
			, ExtraButtonText = null
			, HideButtonToken = null
			, ExtraButtonToken = null };

		// Same window steps with the phone landscape controls.
		win.SetLayout(AppGame.Layout.PhoneLandscape);
		MainWindow = win.AddWindow("MainWin", in wbs);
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
	} // BuildPhoneLandscapeWindow

	/// <summary>
	/// Layout a contacts window with buttons for phone landscape mode.
	/// </summary>
	/// <param name="win">The window.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AddPhoneLandscapeButtons(Window win)
	{
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
		if (win == null)
		{
			Log2.Error("No window");
			return false;
		}
		bool any_value = true;
		// This layout uses two columns, with the label and table on the left from x 10 to 415; it
		// is the only layout that left-aligns the label.
		InfoLabel = win.GetFirstGroup().AddControl("Info", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select one or more contacts below:"
			, 10f, 5f, 405f, 35f);
		if (InfoLabel != null)
		{
			InfoLabel.SetFont("Main");
			InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
			InfoLabel.SetScale(1f, 1f);
			InfoLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		}
		else
		{
			any_value = false;
		}
		ContactsList = win.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT"
			, 10f, 50f, 405f, 360f);
		if (ContactsList != null)
		{
			ContactsList.SetFont("Main");
			ContactsList.SetColour(1f, 1f, 1f, 0.7f);
			ContactsList.SetScale(1f, 1f);
			ContactsList.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// Done is at the bottom of the right column, ending at 345 + 65 = 410, level with the
		// table's bottom edge at 50 + 360 = 410.
		DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK"
			, 430f, 345f, 200f, 65f);
		if (DoneButton != null)
		{
			DoneButton.SetFont("Main");
			DoneButton.SetColour(1f, 1f, 1f, 0.7f);
			DoneButton.SetScale(1f, 1f);
			DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DoneButton.SetTextKey("Common_ButtonOk");
		}
		else
		{
			any_value = false;
		}
		// Add starts at y 50, level with the top of the table, and Delete sits below it in the
		// same column from x 430 to 630.
		AddButton = win.GetFirstGroup().AddControl("Add", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New"
			, 430f, 50f, 200f, 60f);
		if (AddButton != null)
		{
			AddButton.SetFont("Main");
			AddButton.SetColour(1f, 1f, 1f, 0.7f);
			AddButton.SetScale(1f, 1f);
			AddButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		DeleteButton = win.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete"
			, 430f, 125f, 200f, 50f);
		if (DeleteButton != null)
		{
			DeleteButton.SetFont("Main");
			DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
			DeleteButton.SetScale(0.9f, 0.9f);
			DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		if (!any_value)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		return true;
	} // AddPhoneLandscapeButtons


	/// <summary>
	/// Layout and add buttons to a contacts window.
	/// </summary>
	/// <param name="win">The collection to add the window to.</param>
	/// <returns>The window.</returns>
	public Window BuildTabletPortraitWindow(WindowGroup win)
	{
		MainWindow = null;
		Window.WindowOptions wbs = new Window.WindowOptions()
			{ Placement = Window.WindowPlacement.Default
			, X = 0f
			, Y = 35f
			, Width = 640f
			, Height = 445f
			, DragMode = Window.DragMode.None
			, HasTitleBar = true
			, HasExtraButton = false
			, HasHideButton = true
			, BackgroundTexture = "MWIN_TEXBUT_DEFAULT"
			, HideTexture = "MWIN_TEXBUT_DEFAULT"
			, ExtraTexture = null
			, BorderTexture = "MWIN_TEXBUT_DEFAULT"
			, Font = "Main"
			, Title = "Contacts"
			, HideButtonText = "Back"
			, TitleKey = null
			, ExtraButtonText = null
			, HideButtonToken = null
			, ExtraButtonToken = null };

		// Same window steps with the tablet portrait controls.
		win.SetLayout(AppGame.Layout.TabletPortrait);
		MainWindow = win.AddWindow("MainWin", in wbs);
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
	} // BuildTabletPortraitWindow

	/// <summary>
	/// Layout buttons for a contacts window.
	/// </summary>
	/// <param name="win">The window.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AddTabletPortraitButtons(Window win)
	{
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
		if (win == null)
		{
			Log2.Error("No window");
			return false;
		}
		bool any_value = true;
		// Label centred at 120 + 400 / 2 = 320, table centred at 90 + 460 / 2 = 320, narrower than
		// the phone portrait table.
		InfoLabel = win.GetFirstGroup().AddControl("Info", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select one or more contacts below:"
			, 120f, 10f, 400f, 25f);
		if (InfoLabel != null)
		{
			InfoLabel.SetFont("Main");
			InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
			InfoLabel.SetScale(1f, 1f);
			InfoLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		ContactsList = win.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT"
			, 90f, 40f, 460f, 280f);
		if (ContactsList != null)
		{
			ContactsList.SetFont("Main");
			ContactsList.SetColour(1f, 1f, 1f, 0.7f);
			ContactsList.SetScale(1f, 1f);
			ContactsList.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// Done is centred at 242.5 + 155 / 2 = 320.
		DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK"
			, 242.5f, 405f, 155f, 30.3f);
		if (DoneButton != null)
		{
			DoneButton.SetFont("Main");
			DoneButton.SetColour(1f, 1f, 1f, 0.7f);
			DoneButton.SetScale(1f, 1f);
			DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DoneButton.SetTextKey("Common_ButtonOk");
		}
		else
		{
			any_value = false;
		}
		// Add ends at 475 + 75 = 550, the table's right edge; Delete starts at 90, its left edge.
		AddButton = win.GetFirstGroup().AddControl("Add", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New"
			, 475f, 325f, 75f, 30f);
		if (AddButton != null)
		{
			AddButton.SetFont("Main");
			AddButton.SetColour(1f, 1f, 1f, 0.7f);
			AddButton.SetScale(1f, 1f);
			AddButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		DeleteButton = win.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete"
			, 90f, 325f, 75f, 30f);
		if (DeleteButton != null)
		{
			DeleteButton.SetFont("Main");
			DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
			DeleteButton.SetScale(0.9f, 0.9f);
			DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		if (!any_value)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		return true;
	} // AddTabletPortraitButtons

	/// <summary>
	/// Layout and add buttons to a contacts window.
	/// </summary>
	/// <param name="win">The collection to add the window to.</param>
	/// <returns>The window.</returns>
	public Window BuildTabletLandscapeWindow(WindowGroup win)
	{
		MainWindow = null;
		Window.WindowOptions wbs = new Window.WindowOptions()
			{ Placement = Window.WindowPlacement.Default
			, X = 0f
			, Y = 40f
			, Width = 640f
			, Height = 440f
			, DragMode = Window.DragMode.None
			, HasTitleBar = true
			, HasExtraButton = false
			, HasHideButton = true
			, BackgroundTexture = "MWIN_TEXBUT_DEFAULT"
			, HideTexture = "MWIN_TEXBUT_DEFAULT"
			, ExtraTexture = null
			, BorderTexture = "MWIN_TEXBUT_DEFAULT"
			, Font = "Main"
			, Title = "Contacts"
			, HideButtonText = "Back"
			, TitleKey = null
			, ExtraButtonText = null
			, HideButtonToken = null
			, ExtraButtonToken = null };

		// Same window steps with the tablet landscape controls.
		win.SetLayout(AppGame.Layout.TabletLandscape);
		MainWindow = win.AddWindow("MainWin", in wbs);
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
	} // BuildTabletLandscapeWindow


	/// <summary>
	/// Layout buttons for a contacts window.
	/// </summary>
	/// <param name="win">The window.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool AddTabletLandscapeButtons(Window win)
	{
		InfoLabel = null;
		ContactsList = null;
		DoneButton = null;
		AddButton = null;
		DeleteButton = null;
		if (win == null)
		{
			Log2.Error("No window");
			return false;
		}
		bool any_value = true;
		// Label centred at 150 + 340 / 2 = 320 above a table from x 90 to 550.
		InfoLabel = win.GetFirstGroup().AddControl("Info", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Select one or more contacts below:"
			, 150f, 10f, 340f, 25f);
		if (InfoLabel != null)
		{
			InfoLabel.SetFont("Main");
			InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
			InfoLabel.SetScale(1f, 1f);
			InfoLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		ContactsList = win.GetFirstGroup().AddTable("Contacts", "MWIN_TEXBUT_DEFAULT"
			, 90f, 35f, 460f, 295f);
		if (ContactsList != null)
		{
			ContactsList.SetFont("Main");
			ContactsList.SetColour(1f, 1f, 1f, 0.7f);
			ContactsList.SetScale(1f, 1f);
			ContactsList.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		// Done is centred at 270 + 100 / 2 = 320.
		DoneButton = win.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK"
			, 270f, 390f, 100f, 40f);
		if (DoneButton != null)
		{
			DoneButton.SetFont("Main");
			DoneButton.SetColour(1f, 1f, 1f, 0.7f);
			DoneButton.SetScale(1f, 1f);
			DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DoneButton.SetTextKey("Common_ButtonOk");
		}
		else
		{
			any_value = false;
		}
		// As in tablet portrait, Add ends at the table's right edge, 485 + 65 = 550, and Delete
		// starts at its left edge, x 90.
		AddButton = win.GetFirstGroup().AddControl("Add", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New"
			, 485f, 335f, 65f, 35f);
		if (AddButton != null)
		{
			AddButton.SetFont("Main");
			AddButton.SetColour(1f, 1f, 1f, 0.7f);
			AddButton.SetScale(1f, 1f);
			AddButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		DeleteButton = win.GetFirstGroup().AddControl("Delete", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Delete"
			, 90f, 335f, 65f, 35f);
		if (DeleteButton != null)
		{
			DeleteButton.SetFont("Main");
			DeleteButton.SetColour(1f, 1f, 1f, 0.7f);
			DeleteButton.SetScale(0.9f, 0.9f);
			DeleteButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			any_value = false;
		}
		if (!any_value)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		return true;
	} // AddTabletLandscapeButtons


	#endregion // Methods
}

}
