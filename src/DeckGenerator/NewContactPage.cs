/*
 * Builds a "Create New Contact" page. Once bound to a MessageWindowManager input, the page adds a
 * collection named "New" to a desktop, creates one main window sized for the input's layout, and
 * fills it with an OK button, label and field pairs for first name, last name and e-mail, a
 * Required label and a Paste button. Construction resets the window and control fields through
 * Initialize and, when a parent host is given, caches that host's screen and the screen's Host in
 * ScreenInfo. Bind leads to CreateCollection, which picks one of five Create...Window methods by
 * layout; each of those calls its matching Add...Controls method, while ApplyLayout runs an
 * Add...Controls method on a window that already exists. Every Add...Controls call nulls and then
 * refills the same nine public control fields, so those fields describe the controls of the most
 * recent call. The data, update, view and dispatch hooks do nothing.
 */
using MwinDesktop=Core.CollectionManager;
using MwinUIElement=Core.ScreenElement;
using App;
using Core;
using MwinRootWindow = Core.ScreenHost;
using MwinCollection = Core.WindowGroup;
using MwinWindow = Core.Window;
using MwinButton = Core.Control;
using MwinInput = Core.MessageWindowManager;

namespace DeckGenerator
{
	/// <summary>
	/// Screen element for entering a new contact. It exposes the collection, main window and nine
	/// controls it creates as public fields, and those fields are shared by all the layout methods
	/// below.
	/// </summary>
	public class NewContactPage : ScreenElement
	{
		// FIELDS
		public AppGame ScreenInfo;
		/// <summary>
		/// Set only by CreateCollection, and only after AddCollection succeeds. It is null after
		/// Initialize, at the start of every CreateCollection call, and after any CreateCollection
		/// call that fails.
		/// </summary>
		public MwinCollection NewCollection;
		/// <summary>
		/// Window from the most recent Create...Window call. That call sets it to null at its
		/// start, so it stays null if AddWindow failed.
		/// </summary>
		public MwinWindow MainWindow;
		/// <summary>
		/// OkButton through PasteEmailButton hold the controls of the latest Add...Controls call.
		/// Each such call nulls all nine before adding, so a control that failed to add stays null
		/// rather than keeping one from an earlier layout.
		/// </summary>
		public MwinButton OkButton;
		public MwinButton FirstNameLabel;
		public MwinButton FirstNameField;
		public MwinButton LastNameLabel;
		public MwinButton LastNameField;
		public MwinButton EmailLabel;
		public MwinButton EmailField;
		public MwinButton RequiredLabel;
		public MwinButton PasteEmailButton;

		// CONSTRUCTOR
		public NewContactPage(MwinInput rootThis, MwinRootWindow mwinParent) : base(rootThis, mwinParent)
		{
			// ScreenInfo is cleared here because Initialize does not reset it. It stays null when
			// no parent is given and Screen is null at the check below.
			ScreenInfo = null;
			Initialize();
			
			// With a parent, SetController asserts that the parent has a screen, stores that
			// screen in Screen and sets ScreenInfo. Without a parent the page stays detached until
			// SetController or TryAttach is called.
			if (mwinParent != null)
			{
				// update just use parent
				SetController(mwinParent);
			}
			
			// With a parent this repeats the assignment SetController already made. When
			// mwinParent is null, ScreenInfo is filled only if Screen is already non-null at this
			// point.
			if (Screen != null)
			{
				ScreenInfo = Screen.Host;
			}	  	
		}
		
		/// <summary>
		/// Same three steps as the other constructor, for callers with no MessageWindowManager to
		/// hand to the base constructor.
		/// </summary>
		public NewContactPage(MwinRootWindow mwinParent) : base(mwinParent)
		{
			ScreenInfo = null;
			Initialize();
			
			if (mwinParent != null)
			{
				SetController (mwinParent);
			}
			
			if (Screen != null)
			{
				ScreenInfo = Screen.Host;
			}
		}
		
		/// <summary>
		/// Attaches the page to a host in a fixed order: assert, let the base class record the
		/// host, then read Screen from mwinParent.GetScreen() and ScreenInfo from that screen's
		/// Host. Callers must pass a host whose GetScreen() is non-null. That is only asserted, and
		/// nothing is returned to report it.
		/// </summary>
		public void SetController(MwinRootWindow mwinParent)
		{
			Log2.Assert((mwinParent != null) && (mwinParent.GetScreen() != null), "");
			
			base.SetController(mwinParent);

			// Screen.Host is read on the next line without a null test, so this value has to be
			// non-null for the cached ScreenInfo to be set.
			Screen = mwinParent.GetScreen ();
			ScreenInfo = Screen.Host;
		}
		
		/// <summary>
		/// SetController runs first, so Screen and ScreenInfo are already set when the host
		/// receives the page in TryEnter. The method returns whatever TryEnter returns for
		/// screenId.
		/// </summary>
		public bool TryAttach(MwinRootWindow mwinParent, ScreenId screenId)
		{
			Log2.Assert ((mwinParent != null), "");
			
			SetController(mwinParent);
			return mwinParent.TryEnter(screenId, this);
		}
		
		/// <summary>
		/// Message payloads sent to this page are ignored.
		/// </summary>
		public override void ApplyData(object msg)
		{
		}
		
		/// <summary>
		/// Does nothing for this page; no fields change here.
		/// </summary>
		public override void Update()
		{
		}
		
		/// <summary>
		/// Views passed in are ignored.
		/// </summary>
		public override void HandleEvent(ScreenView view)
		{
		}
		
		/// <summary>
		/// Returns false for every control and every event kind, so no press of OK, Paste or any
		/// field is reported as handled by this method.
		/// </summary>
		public override bool Dispatch(MwinButton button, MwinButton.ControlEvent why)
		{
			return false;
		}
		
		/// <summary>
		/// Returns false when input is null or when CreateCollection returns null, that is when no
		/// desktop is found or the "New" collection cannot be added. A failed main window or failed
		/// controls are only logged inside the window helpers, so Bind still returns true in those
		/// cases.
		/// </summary>
		public override bool Bind(MwinInput input)
		{
			if (input == null)
			{
				// Returns before CreateCollection runs, so NewCollection keeps whatever an earlier
				// call left in it.
				Log2.Error ("No mwinp");
				return false;
			}
			
			// Passes the input's current desktop. If that is null, CreateCollection asks the input
			// again and gives up only when the second call is also null.
			if (CreateCollection(input, input.GetDesktop()) == null)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Chooses a desktop, adds the "New" collection to it and builds the main window for the
		/// input's layout. It returns the collection and stores it in NewCollection, or returns
		/// null when input, the desktop or the collection is missing. dsk is optional: a null dsk
		/// means the input's desktop is used.
		/// </summary>
		public MwinCollection CreateCollection(MwinInput input, MwinDesktop dsk)
		{
			// Cleared first so that every early return leaves NewCollection null. It is assigned
			// only at the end, once a collection exists.
			NewCollection = null;
			
			if (input == null)
			{
				Log2.Error ("No mwinp");
				return null;
			}
			
			MwinDesktop dsk_this;
			// A non-null dsk takes precedence over the input's own desktop.
			if (dsk != null)
			{
				// IF wanted use specified desktop
				dsk_this = dsk;
			}
			else
			{
				// GET current desktop
				dsk_this = input.GetDesktop();
				// Reached only when dsk is null. When called from Bind, this means the input's
				// GetDesktop() has now returned null twice.
				if (dsk_this == null)
				{
					Log2.Error ("Could not get default desktop");
					return null;
				}
			}
			 
			// GET collection
			MwinCollection mwinc = dsk_this.AddCollection("New");
			// The Create...Window result is not checked, so a collection whose main window could
			// not be added still counts as success and is returned.
			if (mwinc != null)
			{
				// SET layout
				bool ok = false;
				// The collection takes the input's layout first, and each Create...Window method
				// then sets it to its own layout. That second call changes the value only in the
				// default branch, where the collection becomes Desktop.
				mwinc.SetLayout(input.GetLayout ());

				// These are five separate if tests, not else-if, and GetLayout is read again in
				// each one. Because each compares against a different layout, at most one branch
				// runs for a stable layout value, and ok records that one did.
				if (input.GetLayout () == AppGame.Layout.Desktop)
				{
					// USE desktop layout
					CreateDesktopWindow(mwinc);
					ok = true;
				}
				if (input.GetLayout () == AppGame.Layout.PhonePortrait)
				{
					// USE phone portrait layout
					CreatePhonePortraitWindow(mwinc);
					ok = true;
				}				
				if (input.GetLayout () == AppGame.Layout.PhoneLandscape)
				{
					// USE phone landscape layout
					CreatePhoneLandscapeWindow (mwinc);
					ok = true;
				}
				if (input.GetLayout() == AppGame.Layout.TabletPortrait)
				{
					// USE tablet portrait layout
					CreateTabletPortraitWindow (mwinc);
					ok = true;
				}				
				if (input.GetLayout () == AppGame.Layout.TabletLandscape)
				{
					// USE tablet landscape layout
					CreateTabletLandscapeWindow (mwinc);
					ok = true;
				}	
				// Any other layout value falls back to the desktop window. For example, an unknown
				// layout yields the 315 by 275 window centred at (320, 240).
				if (! ok)
				{
					// DEFAULT
					CreateDesktopWindow(mwinc);	
					ok = true;
				}
			}
			else
			{
				// NewCollection was nulled at the start, so it stays null on this path.
				Log2.Error ("Could not create collection 'New'");			
				return null;
			}
			
			// SET collection
			NewCollection = mwinc;
			
			return mwinc;
		}
		
		
		/// <summary>
		/// Fills an existing window with the controls for a layout, without creating a window or
		/// touching the collection. It makes the same five-way choice with the same desktop
		/// fallback as CreateCollection. It returns false only for a null window; otherwise it
		/// returns true, because ok is set after the Add...Controls call whatever that call
		/// returns. Each call resets and replaces the nine control fields.
		/// </summary>
		public bool ApplyLayout(AppGame.Layout layout, MwinWindow mwinw)
		{
			if (mwinw == null)
			{
				Log2.ReportDoesNotExist (null);
				return false;
			}
						
			bool ok = false;

			// SET layout
			if (layout == AppGame.Layout.Desktop)
			{
				// USE desktop layout
				AddDesktopControls(mwinw);
				ok = true;
			}
			
			if (layout == AppGame.Layout.PhonePortrait)
			{
				// USE phone portrait layout
				AddPhonePortraitControls(mwinw);
				ok = true;
			}

			if (layout == AppGame.Layout.PhoneLandscape)
			{
				// USE phone landscape layout
				AddPhoneLandscapeControls(mwinw);
				ok = true;
			}

			if (layout == AppGame.Layout.TabletPortrait)
			{
				// USE tablet portrait layout
				AddTabletPortraitControls(mwinw);
				ok = true;
			}

			if (layout == AppGame.Layout.TabletLandscape)
			{
				// USE tablet landscape layout
				AddTabletLandscapeControls(mwinw);
				ok = true;
			}					

			if (! ok)
			{
				// DEFAULT
				AddDesktopControls(mwinw);
				ok = true;
			}
			
			return ok;
		}

		/// <summary>
		/// Resets MainWindow and describes a window that is dragged by its title bar and has a hide
		/// button but no extra button. It switches the collection to Desktop layout, adds the
		/// window as "MainWin", then styles it and adds the desktop controls. Returns null if the
		/// window cannot be added. mwinc is used without a null test, so callers must pass a
		/// collection.
		/// </summary>
		public MwinWindow CreateDesktopWindow(MwinCollection mwinc)
		{
			MainWindow = null;

			// Centring arithmetic: X 162.5 plus half of Width 315 (157.5) puts the centre at x
			// 320, and Y 102.5 plus half of Height 275 (137.5) puts it at y 240. The other layouts
			// span x 0 to 640, whose middle is also 320. Both a literal Title and a TitleKey are
			// given, as are HideButtonText and HideButtonToken.
			MwinWindow.WindowOptions winp = new MwinWindow.WindowOptions()
			{
				DragMode = Window.DragMode.TitleBar,
				X = 162.5f,
				Y = 102.5f,
				Width = 315f,
				Height = 275f,
				Placement = Window.WindowPlacement.Default,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = null,
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Create New Contact",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "ContactsNew_Title",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
			};
			// Layout is set on the collection before the window is added, so the window is created
			// under Desktop whatever layout the collection held before.
			mwinc.SetLayout(AppGame.Layout.Desktop);
			MainWindow = mwinc.AddWindow("MainWin", winp);

			if (MainWindow == null)
			{
				Log2.Error ("Could not add window");
				return null;
			}
			else
			{
				// SET colour, scale, alignment
				MainWindow.SetColour(1, 1, 1, 0.7f);
				MainWindow.SetScale(1, 1);
				MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainWindow.SetScrollRange(0, 0);

				// A controls failure is only logged. The window stays in the collection and is
				// still returned.
				if (! AddDesktopControls(MainWindow))
				{
					Log2.Error ("Could not add buttons to window");
				}
				// Runs whenever the window exists, whether or not its controls were added.
				MainWindow.SetPopupMenu(this);
			}
			return MainWindow;
		}

		/// <summary>
		/// Adds the nine desktop controls to the first group of win and stores each in its field.
		/// Every Add is attempted even after an earlier one fails. A failure leaves that field null
		/// and clears ok, and the method then logs once and returns false at the end.
		/// </summary>
		public bool AddDesktopControls(MwinWindow win)
		{
			// The reset happens before the null test, so a null win also leaves all nine fields
			// null rather than holding controls from an earlier layout.
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;			
			if (win == null)
			{
				Log2.Error ("No window");
				return false;
			}
			
			bool ok = true;
			
			// ADD OK
			OkButton = win.GetFirstGroup().Add("OK", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 125.0f, 235.0f, 65, 30);
			if (OkButton != null)
			{
				OkButton.SetFont("Main");
				OkButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				OkButton.SetScale(1.0f, 1.0f);
				OkButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (First Name)
			FirstNameLabel = win.GetFirstGroup().Add("FirstNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name", 10f, 10f, 85, 20);
			if (FirstNameLabel != null)
			{
				FirstNameLabel.SetAutoFit(true);
				FirstNameLabel.SetFont("Main");
				FirstNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameLabel.SetScale(1.0f, 1.0f);
				FirstNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				FirstNameLabel.SetTextKey("ContactsNew_FirstName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (First Name input)
			FirstNameField = win.GetFirstGroup().Add("FirstName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 105f, 10f, 200, 20);
			if (FirstNameField != null)
			{
				FirstNameField.SetAutoFit(true);
				FirstNameField.SetFont("Main");
				FirstNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameField.SetScale(1.0f, 1.0f);
				FirstNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Last Name)
			LastNameLabel = win.GetFirstGroup().Add("LastNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name", 10f, 45f, 85, 20);
			if (LastNameLabel != null)
			{
				LastNameLabel.SetAutoFit(true);
				LastNameLabel.SetFont("Main");
				LastNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameLabel.SetScale(1.0f, 1.0f);
				LastNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				LastNameLabel.SetTextKey("ContactsNew_LastName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Last Name input)
			LastNameField = win.GetFirstGroup().Add("LastName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 105f, 45f, 200, 20);
			if (LastNameField != null)
			{
				LastNameField.SetAutoFit(true);
				LastNameField.SetFont("Main");
				LastNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameField.SetScale(1.0f, 1.0f);
				LastNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Email )
			EmailLabel = win.GetFirstGroup().Add("EMailLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "E-mail", 10f, 80f, 85, 20);
			if (EmailLabel != null)
			{
				EmailLabel.SetAutoFit(true);
				EmailLabel.SetFont("Main");
				EmailLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailLabel.SetScale(1.0f, 1.0f);
				EmailLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				EmailLabel.SetTextKey("ContactsNew_EMail");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Email input)
			EmailField = win.GetFirstGroup().Add("EMail", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 105f, 80f, 200, 20);
			if (EmailField != null)
			{
				EmailField.SetAutoFit(true);
				EmailField.SetFont("Main");
				EmailField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailField.SetScale(1.0f, 1.0f);
				EmailField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// ADD PARENT HEADER VALUE (Required)
			RequiredLabel = win.GetFirstGroup().Add("RequiredLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Required", 5f, 245f, 75f, 20f);
			if (RequiredLabel != null)
			{
				RequiredLabel.SetAutoFit(true);
				RequiredLabel.SetFont("Main");
				RequiredLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				RequiredLabel.SetScale(1.0f, 1.0f);
				RequiredLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				RequiredLabel.SetTextKey("ContactsNew_Required");
				RequiredLabel.SetTextColour (1.0f, 1.0f, 1.0f, 0.63f);
			}
			else
			{
				ok = false;
			}	
			
			// add PASTE email  button
			PasteEmailButton = win.GetFirstGroup().Add("PasteEmail", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 260, 105, 45, 15);
			if (PasteEmailButton != null)
			{
				PasteEmailButton.SetFont ("Main");
				PasteEmailButton.SetColour (1, 1, 1, 0.7f);
				PasteEmailButton.SetScale (1.0f, 1.0f);
				PasteEmailButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				PasteEmailButton.SetTextKey ("DlcCode_Paste"); 
			}
			else
			{
				ok = false;
			}
			
			// One log line covers any number of failed controls. The fields that were added stay
			// set even though false is returned.
			if (! ok)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Same steps and failure handling as CreateDesktopWindow, for a full-width window. With X
		/// 0 and Width 640 it spans the whole width, and Y 50 + Height 430 = 480, so its bottom
		/// edge lands at 480. Every non-desktop layout does the same (55 + 425, 35 + 445, 40 +
		/// 440).
		/// </summary>
		public MwinWindow CreatePhonePortraitWindow(MwinCollection mwinc)
		{
            MainWindow = null;
			
			MwinWindow.WindowOptions winp = new MwinWindow.WindowOptions()
			{
				DragMode = Window.DragMode.TitleBar,
				X = 0f,
				Y = 50f,
				Width = 640,
				Height = 430f,
				Placement = Window.WindowPlacement.Default,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = null,
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Create New Contact",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "ContactsNew_Title",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
			};
			mwinc.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow = mwinc.AddWindow("MainWin", winp);

			if (MainWindow == null)
			{
				Log2.Error ("Could not add window");
				return null;
			}
			else
			{
				// SET colour, scale, alignment
				MainWindow.SetColour(1, 1, 1, 0.7f);
				MainWindow.SetScale(1, 1);
				MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainWindow.SetScrollRange(0, 0);

				if (! AddPhonePortraitControls(MainWindow))
				{
					Log2.Error ("Could not add buttons to window");
				}
				MainWindow.SetPopupMenu(this);
			}
			 
			return MainWindow;
		}

		/// <summary>
		/// Same nine controls, field reset and failure handling as the desktop version, at a larger
		/// size. Rows are 45 high and step 50 (y 10, 60, 110), and every control, including OK and
		/// Paste, gets SetAutoFit(true).
		/// </summary>
		public bool AddPhonePortraitControls(MwinWindow win)
		{
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;
			if (win == null)
			{
				Log2.Error ("No window");
				return false;
			}
			
			bool ok = true;

			// ADD OK
			OkButton = win.GetFirstGroup().Add("OK", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 237.5f, 375.0f, 165f, 45);
			if (OkButton != null)
			{
				OkButton.SetAutoFit(true);
				OkButton.SetFont("Main");
				OkButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				OkButton.SetScale(1.0f, 1.0f);
				OkButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				ok = false;
			}		
			
			// add PARENT HEADER label (First Name)
			FirstNameLabel = win.GetFirstGroup().Add("FirstNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name", 10f, 10f, 220, 45);
			if (FirstNameLabel != null)
			{
				FirstNameLabel.SetAutoFit(true);
				FirstNameLabel.SetFont("Main");
				FirstNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameLabel.SetScale(1.0f, 1.0f);
				FirstNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				FirstNameLabel.SetTextKey("ContactsNew_FirstName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (First Name input)
			FirstNameField = win.GetFirstGroup().Add("FirstName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 245f, 10f, 375, 45);
			if (FirstNameField != null)
			{
				FirstNameField.SetAutoFit(true);
				FirstNameField.SetFont("Main");
				FirstNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameField.SetScale(1.0f, 1.0f);
				FirstNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Last Name)
			LastNameLabel = win.GetFirstGroup().Add("LastNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name", 10f, 60f, 220, 45);
			if (LastNameLabel != null)
			{
				LastNameLabel.SetAutoFit(true);
				LastNameLabel.SetFont("Main");
				LastNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameLabel.SetScale(1.0f, 1.0f);
				LastNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				LastNameLabel.SetTextKey("ContactsNew_LastName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Last Name input)
			LastNameField = win.GetFirstGroup().Add("LastName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 245f, 60f, 375, 45);
			if (LastNameField != null)
			{
				LastNameField.SetAutoFit(true);
				LastNameField.SetFont("Main");
				LastNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameField.SetScale(1.0f, 1.0f);
				LastNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Email )
			EmailLabel = win.GetFirstGroup().Add("EMailLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "E-mail", 10f, 110f, 220, 45);
			if (EmailLabel != null)
			{
				EmailLabel.SetAutoFit(true);
				EmailLabel.SetFont("Main");
				EmailLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailLabel.SetScale(1.0f, 1.0f);
				EmailLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				EmailLabel.SetTextKey("ContactsNew_EMail");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Email input)
			EmailField = win.GetFirstGroup().Add("EMail", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 245f, 110f, 375, 45);
			if (EmailField != null)
			{
				EmailField.SetAutoFit(true);
				EmailField.SetFont("Main");
				EmailField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailField.SetScale(1.0f, 1.0f);
				EmailField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// ADD PARENT HEADER VALUE (Required)
			RequiredLabel = win.GetFirstGroup().Add("RequiredLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Required", 10f, 375f, 215f, 45);
			if (RequiredLabel != null)
			{
				RequiredLabel.SetAutoFit(true);
				RequiredLabel.SetFont("Main");
				RequiredLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				RequiredLabel.SetScale(1.0f, 1.0f);
				RequiredLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				RequiredLabel.SetTextKey("ContactsNew_Required");
				RequiredLabel.SetTextColour (1.0f, 1.0f, 1.0f, 0.63f);
			}
			else
			{
				ok = false;
			}	
			
			// add PASTE email  button
			PasteEmailButton = win.GetFirstGroup().Add("PasteEmail", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 495, 165, 120, 45);
			if (PasteEmailButton != null)
			{
				PasteEmailButton.SetAutoFit (true);
				PasteEmailButton.SetFont ("Main");
				PasteEmailButton.SetColour (1, 1, 1, 0.7f);
				PasteEmailButton.SetScale (1.0f, 1.0f);
				PasteEmailButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				PasteEmailButton.SetTextKey ("DlcCode_Paste"); 
			}
			else
			{
				ok = false;
			}
			
			if (! ok)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
 
		/// <summary>
		/// Same as the phone portrait window except for its vertical placement: Y 55 with Height
		/// 425 still ends at 480. The collection is switched to PhoneLandscape before the window is
		/// added.
		/// </summary>
		public MwinWindow CreatePhoneLandscapeWindow(MwinCollection mwinc)
		{
            MainWindow = null;
			
			MwinWindow.WindowOptions winp = new MwinWindow.WindowOptions()
			{
				DragMode = Window.DragMode.TitleBar,
				X = 0f,
				Y = 55f,
				Width = 640,
				Height = 425f,
				Placement = Window.WindowPlacement.Default,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = null,
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Create New Contact",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "ContactsNew_Title",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
			};
			mwinc.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow = mwinc.AddWindow("MainWin", winp);

			if (MainWindow == null)
			{
				Log2.Error ("Could not add window");
				return null;
			}
			else
			{
				// SET colour, scale, alignment
				MainWindow.SetColour(1, 1, 1, 0.7f);
				MainWindow.SetScale(1, 1);
				MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainWindow.SetScrollRange(0, 0);

				if (! AddPhoneLandscapeControls(MainWindow))
				{
					Log2.Error ("Could not add buttons to window");
				}
				MainWindow.SetPopupMenu(this);
			}
			 
			return MainWindow;
		}

		/// <summary>
		/// Same structure as the other Add...Controls methods. Here rows are 50 high and step 60 (y
		/// 20, 80, 140), giving 10 between rows.
		/// </summary>
		public bool AddPhoneLandscapeControls(MwinWindow win)
		{
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;
			if (win == null)
			{
				Log2.Error ("No window");
				return false;
			}
			
			bool ok = true;

			// ADD OK
			OkButton = win.GetFirstGroup().Add("OK", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 240.0f, 355.0f, 160, 50);
			if (OkButton != null)
			{
				OkButton.SetAutoFit(true);
				OkButton.SetFont("Main");
				OkButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				OkButton.SetScale(1.0f, 1.0f);
				OkButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				ok = false;
			}		

			// add PARENT HEADER label (First Name)
			FirstNameLabel = win.GetFirstGroup().Add("FirstNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name", 15.0f, 20.0f, 170, 50);
			if (FirstNameLabel != null)
			{
				FirstNameLabel.SetAutoFit(true);
				FirstNameLabel.SetFont("Main");
				FirstNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameLabel.SetScale(1.0f, 1.0f);
				FirstNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				FirstNameLabel.SetTextKey("ContactsNew_FirstName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (First Name input)
			FirstNameField = win.GetFirstGroup().Add("FirstName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 205.0f, 20.0f, 405, 50);
			if (FirstNameField != null)
			{
				FirstNameField.SetAutoFit(true);
				FirstNameField.SetFont("Main");
				FirstNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameField.SetScale(1.0f, 1.0f);
				FirstNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Last Name)
			LastNameLabel = win.GetFirstGroup().Add("LastNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name", 15.0f, 80.0f, 170, 50);
			if (LastNameLabel != null)
			{
				LastNameLabel.SetAutoFit(true);
				LastNameLabel.SetFont("Main");
				LastNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameLabel.SetScale(1.0f, 1.0f);
				LastNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				LastNameLabel.SetTextKey("ContactsNew_LastName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Last Name input)
			LastNameField = win.GetFirstGroup().Add("LastName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 205.0f, 80.0f, 405, 50);
			if (LastNameField != null)
			{
				LastNameField.SetAutoFit(true);
				LastNameField.SetFont("Main");
				LastNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameField.SetScale(1.0f, 1.0f);
				LastNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Email )
			EmailLabel = win.GetFirstGroup().Add("EMailLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "E-mail", 15.0f, 140.0f, 170, 50);
			if (EmailLabel != null)
			{
				EmailLabel.SetAutoFit(true);
				EmailLabel.SetFont("Main");
				EmailLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailLabel.SetScale(1.0f, 1.0f);
				EmailLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				EmailLabel.SetTextKey("ContactsNew_EMail");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Email input)
			EmailField = win.GetFirstGroup().Add("EMail", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 205.0f, 140.0f, 405, 50);
			if (EmailField != null)
			{
				EmailField.SetAutoFit(true);
				EmailField.SetFont("Main");
				EmailField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailField.SetScale(1.0f, 1.0f);
				EmailField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// ADD PARENT HEADER VALUE (Required)
			RequiredLabel = win.GetFirstGroup().Add("RequiredLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Required", 5.0f, 355.0f, 160, 50);
			if (RequiredLabel != null)
			{
				RequiredLabel.SetAutoFit(true);
				RequiredLabel.SetFont("Main");
				RequiredLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				RequiredLabel.SetScale(1.0f, 1.0f);
				RequiredLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				RequiredLabel.SetTextKey("ContactsNew_Required");
				RequiredLabel.SetTextColour (1.0f, 1.0f, 1.0f, 0.63f);
			}
			else
			{
				ok = false;
			}	
			
			// add PASTE email  button
			PasteEmailButton = win.GetFirstGroup().Add("PasteEmail", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 525, 200, 85, 50);
			if (PasteEmailButton != null)
			{
				PasteEmailButton.SetAutoFit (true);
				PasteEmailButton.SetFont ("Main");
				PasteEmailButton.SetColour (1, 1, 1, 0.7f);
				PasteEmailButton.SetScale (1.0f, 1.0f);
				PasteEmailButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				PasteEmailButton.SetTextKey ("DlcCode_Paste"); 
			}
			else
			{
				ok = false;
			}
			
			if (! ok)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}		

		/// <summary>
		/// Same steps as the other full-width windows, with Y 35 and Height 445 (bottom at 480).
		/// The collection is switched to TabletPortrait before the window is added.
		/// </summary>
		public MwinWindow CreateTabletPortraitWindow(MwinCollection mwinc)
		{
            MainWindow = null;
			
			MwinWindow.WindowOptions winp = new MwinWindow.WindowOptions()
			{
				DragMode = Window.DragMode.TitleBar,
				X = 0f,
				Y = 35f,
				Width = 640,
				Height = 445f,
				Placement = Window.WindowPlacement.Default,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = null,
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Create New Contact",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "ContactsNew_Title",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
			};
			mwinc.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow = mwinc.AddWindow("MainWin", winp);

			if (MainWindow == null)
			{
				Log2.Error ("Could not add window");
				return null;
			}
			else
			{
				// SET colour, scale, alignment
				MainWindow.SetColour(1, 1, 1, 0.7f);
				MainWindow.SetScale(1, 1);
				MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainWindow.SetScrollRange(0, 0);

				if (! AddTabletPortraitControls(MainWindow))
				{
					Log2.Error ("Could not add buttons to window");
				}
				MainWindow.SetPopupMenu(this);
			}
			 
			return MainWindow;
		}

		/// <summary>
		/// Same structure as the other Add...Controls methods. Rows are 30 high and step 35 (y 10,
		/// 45, 80), leaving 5 between rows.
		/// </summary>
		public bool AddTabletPortraitControls(MwinWindow win)
		{
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;
			if (win == null)
			{
				Log2.Error ("No window");
				return false;
			}
			
			bool ok = true;

			// ADD OK
			OkButton = win.GetFirstGroup().Add("OK", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 237.5f, 395.0f, 165, 30);
			if (OkButton != null)
			{
				OkButton.SetAutoFit(true);
				OkButton.SetFont("Main");
				OkButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				OkButton.SetScale(1.0f, 1.0f);
				OkButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				ok = false;
			}		

			// add PARENT HEADER label (First Name)
			FirstNameLabel = win.GetFirstGroup().Add("FirstNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name", 45.0f, 10.0f, 160, 30);
			if (FirstNameLabel != null)
			{
				FirstNameLabel.SetAutoFit(true);
				FirstNameLabel.SetFont("Main");
				FirstNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameLabel.SetScale(1.0f, 1.0f);
				FirstNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				FirstNameLabel.SetTextKey("ContactsNew_FirstName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (First Name input)
			FirstNameField = win.GetFirstGroup().Add("FirstName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 230.0f, 10.0f, 305, 30);
			if (FirstNameField != null)
			{
				FirstNameField.SetAutoFit(true);
				FirstNameField.SetFont("Main");
				FirstNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameField.SetScale(1.0f, 1.0f);
				FirstNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Last Name)
			LastNameLabel = win.GetFirstGroup().Add("LastNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name", 45.0f, 45.0f, 160, 30);
			if (LastNameLabel != null)
			{
				LastNameLabel.SetAutoFit(true);
				LastNameLabel.SetFont("Main");
				LastNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameLabel.SetScale(1.0f, 1.0f);
				LastNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				LastNameLabel.SetTextKey("ContactsNew_LastName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Last Name input)
			LastNameField = win.GetFirstGroup().Add("LastName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 230.0f, 45.0f, 305, 30);
			if (LastNameField != null)
			{
				LastNameField.SetAutoFit(true);
				LastNameField.SetFont("Main");
				LastNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameField.SetScale(1.0f, 1.0f);
				LastNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Email )
			EmailLabel = win.GetFirstGroup().Add("EMailLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "E-mail", 45.0f, 80.0f, 160, 30);
			if (EmailLabel != null)
			{
				EmailLabel.SetAutoFit(true);
				EmailLabel.SetFont("Main");
				EmailLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailLabel.SetScale(1.0f, 1.0f);
				EmailLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				EmailLabel.SetTextKey("ContactsNew_EMail");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Email input)
			EmailField = win.GetFirstGroup().Add("EMail", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 230.0f, 80.0f, 305, 30);
			if (EmailField != null)
			{
				EmailField.SetAutoFit(true);
				EmailField.SetFont("Main");
				EmailField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailField.SetScale(1.0f, 1.0f);
				EmailField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// ADD PARENT HEADER VALUE (Required)
			RequiredLabel = win.GetFirstGroup().Add("RequiredLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Required", 15.0f, 395.0f, 150, 30);
			if (RequiredLabel != null)
			{
				RequiredLabel.SetAutoFit(true);
				RequiredLabel.SetFont("Main");
				RequiredLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				RequiredLabel.SetScale(1.0f, 1.0f);
				RequiredLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				RequiredLabel.SetTextKey("ContactsNew_Required");
				RequiredLabel.SetTextColour (1.0f, 1.0f, 1.0f, 0.63f);
			}
			else
			{
				ok = false;
			}	
			
			// add PASTE email  button
			PasteEmailButton = win.GetFirstGroup().Add("PasteEmail", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 545, 80, 75, 30);
			if (PasteEmailButton != null)
			{
				PasteEmailButton.SetAutoFit (true);
				PasteEmailButton.SetFont ("Main");
				PasteEmailButton.SetColour (1, 1, 1, 0.7f);
				PasteEmailButton.SetScale (1.0f, 1.0f);
				PasteEmailButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				PasteEmailButton.SetTextKey ("DlcCode_Paste"); 
			}
			else
			{
				ok = false;
			}
			
			if (! ok)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same steps as the other full-width windows, with Y 40 and Height 440 (bottom at 480).
		/// The collection is switched to TabletLandscape before the window is added.
		/// </summary>
		public MwinWindow CreateTabletLandscapeWindow(MwinCollection mwinc)
		{
            MainWindow = null;
			
			MwinWindow.WindowOptions winp = new MwinWindow.WindowOptions()
			{
				DragMode = Window.DragMode.TitleBar,
				X = 0f,
				Y = 40f,
				Width = 640,
				Height = 440f,
				Placement = Window.WindowPlacement.Default,
				HasTitleBar = true,
				HasExtraButton = false,
				HasHideButton = true,
				BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
				BorderTexture = "MWIN_TEXBUT_DEFAULT",
				ExtraTexture = null,
				HideTexture = "MWIN_TEXBUT_DEFAULT",
				Font = "Main",
				Title = "Create New Contact",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "ContactsNew_Title",
				HideButtonToken = "Common_ButtonGoBack",
				ExtraButtonToken = null,
			};
			mwinc.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow = mwinc.AddWindow("MainWin", winp);

			if (MainWindow == null)
			{
				Log2.Error ("Could not add window");
				return null;
			}
			else
			{
				// SET colour, scale, alignment
				MainWindow.SetColour(1, 1, 1, 0.7f);
				MainWindow.SetScale(1, 1);
				MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainWindow.SetScrollRange(0, 0);

				if (! AddTabletLandscapeControls(MainWindow))
				{
					Log2.Error ("Could not add buttons to window");
				}
				MainWindow.SetPopupMenu(this);
			}
			 
			return MainWindow;
		}

		/// <summary>
		/// Same structure as the other Add...Controls methods. Rows are 35 high and step 45 (y 30,
		/// 75, 120), leaving 10 between rows.
		/// </summary>
		public bool AddTabletLandscapeControls(MwinWindow win)
		{
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;
			if (win == null)
			{
				Log2.Error ("No window");
				return false;
			}
			
			bool ok = true;

			// ADD OK
			OkButton = win.GetFirstGroup().Add("OK", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 265.0f, 395.0f, 110, 35);
			if (OkButton != null)
			{
				OkButton.SetAutoFit(true);
				OkButton.SetFont("Main");
				OkButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				OkButton.SetScale(1.0f, 1.0f);
				OkButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				ok = false;
			}		

			// add PARENT HEADER label (First Name)
			FirstNameLabel = win.GetFirstGroup().Add("FirstNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "First Name", 50.0f, 30.0f, 130, 35);
			if (FirstNameLabel != null)
			{
				FirstNameLabel.SetAutoFit(true);
				FirstNameLabel.SetFont("Main");
				FirstNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameLabel.SetScale(1.0f, 1.0f);
				FirstNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				FirstNameLabel.SetTextKey("ContactsNew_FirstName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (First Name input)
			FirstNameField = win.GetFirstGroup().Add("FirstName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 185.0f, 30.0f, 355, 35);
			if (FirstNameField != null)
			{
				FirstNameField.SetAutoFit(true);
				FirstNameField.SetFont("Main");
				FirstNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				FirstNameField.SetScale(1.0f, 1.0f);
				FirstNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Last Name)
			LastNameLabel = win.GetFirstGroup().Add("LastNameLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Last Name", 50.0f, 75.0f, 130, 35);
			if (LastNameLabel != null)
			{
				LastNameLabel.SetAutoFit(true);
				LastNameLabel.SetFont("Main");
				LastNameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameLabel.SetScale(1.0f, 1.0f);
				LastNameLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				LastNameLabel.SetTextKey("ContactsNew_LastName");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Last Name input)
			LastNameField = win.GetFirstGroup().Add("LastName", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 185.0f, 75.0f, 355, 35);
			if (LastNameField != null)
			{
				LastNameField.SetAutoFit(true);
				LastNameField.SetFont("Main");
				LastNameField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				LastNameField.SetScale(1.0f, 1.0f);
				LastNameField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// add PARENT HEADER label (Email )
			EmailLabel = win.GetFirstGroup().Add("EMailLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "E-mail", 50.0f, 120.0f, 130, 35);
			if (EmailLabel != null)
			{
				EmailLabel.SetAutoFit(true);
				EmailLabel.SetFont("Main");
				EmailLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailLabel.SetScale(1.0f, 1.0f);
				EmailLabel.SetAlignment (TextRenderer.HorizontalAlignment.Right);
				EmailLabel.SetTextKey("ContactsNew_EMail");
			}
			else
			{
				ok = false;
			}		
			
			// ADD PARENT HEADER VALUE (Email input)
			EmailField = win.GetFirstGroup().Add("EMail", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "", 185.0f, 120.0f, 355, 35);
			if (EmailField != null)
			{
				EmailField.SetAutoFit(true);
				EmailField.SetFont("Main");
				EmailField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				EmailField.SetScale(1.0f, 1.0f);
				EmailField.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				ok = false;
			}	

			// ADD PARENT HEADER VALUE (Required)
			RequiredLabel = win.GetFirstGroup().Add("RequiredLabel", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Required", 10.0f, 390.0f, 125, 35);
			if (RequiredLabel != null)
			{
				RequiredLabel.SetAutoFit(true);
				RequiredLabel.SetFont("Main");
				RequiredLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);	
				RequiredLabel.SetScale(1.0f, 1.0f);
				RequiredLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				RequiredLabel.SetTextKey("ContactsNew_Required");
				RequiredLabel.SetTextColour (1.0f, 1.0f, 1.0f, 0.63f);
			}
			else
			{
				ok = false;
			}	
			
			// add PASTE email  button
			PasteEmailButton = win.GetFirstGroup().Add("PasteEmail", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Paste", 550, 120, 65, 35);
			if (PasteEmailButton != null)
			{
				PasteEmailButton.SetAutoFit (true);
				PasteEmailButton.SetFont ("Main");
				PasteEmailButton.SetColour (1, 1, 1, 0.7f);
				PasteEmailButton.SetScale (1.0f, 1.0f);
				PasteEmailButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				PasteEmailButton.SetTextKey ("DlcCode_Paste"); 
			}
			else
			{
				ok = false;
			}
			
			if (! ok)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}		

		// RESET
		public override void Initialize()
		{
			// RESET PRIVATE
			NewCollection = null;
            MainWindow = null;
			
			// Only references are cleared here; nothing removes the collection, window or controls
			// from their host. ScreenInfo is not touched, and the constructors clear it themselves
			// before calling this method.
			OkButton = null;
			FirstNameLabel = null;
			FirstNameField = null;
			LastNameLabel = null;
			LastNameField = null;
			EmailLabel = null;
			EmailField = null;
			RequiredLabel = null;
			PasteEmailButton = null;			
		}
	}
}
