/*
 * Builds and owns an in-game button bar for one of five screen layouts and ties it to a screen
 * host. Bind or CreateCollection adds a hidden window group to the manager's desktop, sets its
 * layout, and picks a Create...Window method from the manager's layout. Any layout value it does
 * not list falls back to the desktop builder. Each Create...Window adds one window, calls its
 * matching Add...Buttons to place the controls, and links this element to the window as its popup
 * menu. Window, group and control references live in public fields that later calls overwrite;
 * Initialize clears them, and SetController keeps Screen and Theme in step with the host.
 */
using Core;
using App;


// Window with Undo, Redo, Pause, Autoplay, New, Restart, Rules, Scores, Options, Main
namespace App.Friends
{
/// <summary>
/// A screen element whose only real work is building windows and controls; per-frame, data and
/// event hooks are empty, so it draws nothing of its own and handles no input.
/// </summary>
public class InGameMenu : ScreenElement
{
	/// <summary>
	/// Read from Screen.Host each time a host is bound. It stays null when the constructors get a
	/// null host and the base leaves Screen null.
	/// </summary>
	public   AppGame    Theme;
	
	/// <summary>
	/// The group made by the latest CreateCollection call. That call sets it to null on entry, so
	/// after any failed attempt it is null.
	/// </summary>
	public   WindowGroup   InGameCollection;
    /// <summary>
    /// The window made by the latest Create...Window call, which is also the window this element is
    /// linked to as popup menu.
    /// </summary>
    public   Window    MainWindow;
	/// <summary>
	/// Background control behind the buttons. The desktop, phone-portrait and both tablet builders
	/// create one; the phone-landscape builder creates no frame.
	/// </summary>
	public   Control     BackFrame;
	/// <summary>
	/// Each button field holds the control that the latest Add...Buttons call made under that name,
	/// or null if that call failed to create it.
	/// </summary>
	public   Control     UndoButton;
	public   Control     RedoButton;
	public   Control     PauseButton;
	public   Control     AutoplayButton;

	public   Control     NewButton;
	public   Control     RestartButton;
	/// <summary>
	/// Only AddDesktopButtons assigns this field and ExitButton; the other four layouts have no
	/// Tutorial or Exit control.
	/// </summary>
	public   Control     TutorialButton;
	public   Control     RulesButton;
	public   Control     ScoresButton;

	public   Control     OptionsButton;
	public   Control     MainButton;
	public   Control     ExitButton;

	
  /// <summary>
  /// Order matters: Initialize clears every field first, then SetController fills Screen and Theme.
  /// The final Screen check only matters for a null host, where Theme comes from whatever Screen
  /// the base constructor left.
  /// </summary>
  public InGameMenu(MessageWindowManager manager, ScreenHost host) : base(manager, host)
  {
  	Theme = null;
  	
    Initialize();
    
    // Skipped for a null host, because SetController asserts both a host and a screen from it.
    if (host != null)
      SetController(host);
    
    if (Screen != null)
      Theme = Screen.Host;
  }


  /// <summary>
  /// Same sequence as the other constructor, but the base gets no window manager.
  /// </summary>
  public InGameMenu(ScreenHost host) : base(host)
  {
  	Theme = null;
  	
    Initialize();
    
    if (host != null)
      SetController(host);
    
    if (Screen != null)
      Theme = Screen.Host;
  }


  /// <summary>
  /// Declared with new, so it hides the base SetController rather than overriding it; only calls
  /// made through an InGameMenu-typed reference reach this version. The host must supply a screen,
  /// since Theme is read straight from that screen's Host with no null check.
  /// </summary>
  public new void SetController(ScreenHost host)
  {
  	Log2.Assert((host != null) && (host.GetScreen() != null), "");

  	// Base binding runs first; Screen and Theme are then refreshed from the host, so they always
  	// match the last host passed in.
  	base.SetController(host);

    Screen = host.GetScreen();
    Theme = Screen.Host;
  }


  /// <summary>
  /// Binds this element to the host and then asks the host to enter screen id with this element;
  /// TryEnter's result is returned unchanged.
  /// </summary>
  public bool Dispatch(ScreenHost host, ScreenId id)
  {
  	Log2.Assert(host != null, "");
  
  	SetController(host);
  	return host.TryEnter(id, this);
  }


  /// <summary>
  /// Data, per-frame update and screen-view events are all ignored by this element.
  /// </summary>
  public override void ApplyData(object data) {}
  public override void Update() {}
  public override void HandleEvent(ScreenView view) {}
  
  
  /// <summary>
  /// Returns false for every sender and event, so no button press is acted on in this class.
  /// </summary>
  public override bool Dispatch(Control sender, Control.ControlEvent e)
  {
    return false;
  }


	/// <summary>
	/// Builds the menu from a window manager: a null manager logs an error and returns false;
	/// otherwise it builds the collection on the manager's desktop and returns whether a group was
	/// made.
	/// </summary>
	public override bool Bind(MessageWindowManager input)
	{
		if (input == null)
		{
			Log2.Error("No mwinp");
			return false;
		}

		// If GetDesktop returns null here, CreateCollection asks the manager for it a second time
		// and logs its own error before returning null.
		if (CreateCollection(input, input.GetDesktop()) == null)
		  return false;

		return true;
	}


	/// <summary>
	/// Adds one hidden group to a desktop and fills it with the window for the manager's layout.
	/// Returns null for a null manager, no usable desktop, or a failed AddCollection; otherwise it
	/// stores the group in InGameCollection and returns it.
	/// </summary>
	public WindowGroup CreateCollection(MessageWindowManager input, CollectionManager aDesktop)
	{
		CollectionManager   desk;

		// Cleared first, so a failed call never leaves the previous group in the field.
		InGameCollection = null;

		if (input == null)
		{
			Log2.Error("No mwinp");
			return null;
		}

		// A desktop passed in takes priority; only a null argument falls back to the manager's
		// default desktop.
		if (aDesktop != null)
		  desk = aDesktop;
		else
		  {
		  	// get  default  desktop
		    desk = input.GetDesktop();

		    if (desk == null)
		    {
			  Log2.Error("Could not get default desktop");
			  return null;
		    }
		  }

		// add new collection
		WindowGroup   res = desk.AddCollection("InGame2");

		if (res != null)
		{
		  bool found = false;

		  // Starts hidden; nothing in this class makes the group visible. Its layout is copied
		  // from the manager before any window is built.
		  res.SetVisible(false);
		  res.SetLayout(input.GetLayout());

		  // The five tests compare one layout value against five different names, so at most one
		  // builder runs and found records whether any did. Example: PhoneLandscape passes only
		  // the third test and builds the 45.31-high strip. Builder return values are not checked.
		  if (input.GetLayout() == AppGame.Layout.Desktop) {CreateDesktopWindow(res); found = true;}
		  if (input.GetLayout() == AppGame.Layout.PhonePortrait) {CreatePhonePortraitWindow(res); found = true;}
		  if (input.GetLayout() == AppGame.Layout.PhoneLandscape) {CreatePhoneLandscapeWindow(res); found = true;}
		  if (input.GetLayout() == AppGame.Layout.TabletPortrait) {CreateTabletPortraitWindow(res); found = true;}
		  if (input.GetLayout() == AppGame.Layout.TabletLandscape) {CreateTabletLandscapeWindow(res); found = true;}

		  // Any other layout value gets the desktop window, so every successful group receives
		  // exactly one builder call.
		  if (!found)
		  {
		  	CreateDesktopWindow(res);
		  	found = true;
		  }
		}
		else
		{
		  Log2.Error("Could not create collection 'InGame2'");
		  return null;
		}

		// Stored and returned even if the builder could not add its window, because only a null
		// group counts as failure here.
		InGameCollection = res;
		return res;
	}


	/// <summary>
	/// Adds controls for aLayout to an existing window without creating a window or changing any
	/// group layout. It returns false only for a null window; otherwise it returns true, because
	/// the builders' own results are not passed on.
	/// </summary>
	public bool  ApplyLayout(AppGame.Layout aLayout, Window aInGame)
	{
		if (aInGame == null)
		{
			Log2.ReportDoesNotExist(null);
			return false;
		}

	    bool found = false;

		if (aLayout == AppGame.Layout.Desktop) {AddDesktopButtons(aInGame); found = true;}
		if (aLayout == AppGame.Layout.PhonePortrait) {AddPhonePortraitButtons(aInGame); found = true;}
		if (aLayout == AppGame.Layout.PhoneLandscape) {AddPhoneLandscapeButtons(aInGame); found = true;}
		if (aLayout == AppGame.Layout.TabletPortrait) {AddTabletPortraitButtons(aInGame); found = true;}
		if (aLayout == AppGame.Layout.TabletLandscape) {AddTabletLandscapeButtons(aInGame); found = true;}

		// Unlisted layouts get the desktop column, matching the fallback in CreateCollection.
		if (!found)
		{
		  AddDesktopButtons(aInGame);
		  found = true;
		}

		return found;
	}


	/// <summary>
	/// Desktop variant: sets the group's layout, adds a fixed 640 by 480 window named MainWin with
	/// no title bar, no hide or extra button and no dragging, styles it white and unscaled, adds
	/// the right-hand button column, and links this element to it. Returns null only when AddWindow
	/// fails.
	/// </summary>
	public Window CreateDesktopWindow(WindowGroup aDesktop)
	{
		// Cleared first, so a failed AddWindow leaves MainWindow null rather than pointing at an
		// older window.
		MainWindow = null;

		Window.WindowOptions   p = new Window.WindowOptions
		{
			Placement = Window.WindowPlacement.Default,
			X = 0f, Y = 0f,
			Width = 640f, Height = 480f,
			DragMode = Window.DragMode.None,
			HasTitleBar = false,
			HasHideButton = false,
			HasExtraButton = false,
			BorderTexture = "MWIN_TEXBUT_NONE",
			Title = null,
			TitleKey = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "MWIN_FONT_DEFAULT",
			HideButtonText = null,
			HideTexture = null,
			ExtraTexture = null,
			ExtraButtonText = null,
			HideButtonToken = null,
			ExtraButtonToken = null
		};

		// The group's layout is set before the window is added, the same order every
		// Create...Window method uses.
		aDesktop.SetLayout(AppGame.Layout.Desktop);

		// add window
		MainWindow = aDesktop.AddWindow("MainWin", in p);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}

		MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
		MainWindow.SetScale(1.0f, 1.0f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		MainWindow.SetScrollRange(0, 0);

		// add buttons
		if (!AddDesktopButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// attach this element to the window
		MainWindow.SetPopupMenu(this);

		return MainWindow;
	}

	// setup buttons
	public bool AddDesktopButtons(Window aWin)
	{
		BackFrame  = null;
		UndoButton    = null;
		RedoButton    = null;
		PauseButton   = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		TutorialButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;
		ExitButton = null;

		// Checked after the reset, so a null window still clears all the fields.
		if (aWin == null)
		{
			Log2.Error("No window");
			return false;
		}

		bool res = true;

		// frame
		BackFrame = aWin.GetFirstGroup().AddControl("Frame1", Control.ControlKind.Text2, "Back3", "", 564, 0, 76, 366);

		if (BackFrame != null)
		{
		  BackFrame.SetFont("Main");
		  BackFrame.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  BackFrame.SetScale(0.75f, 0.9f);
		  BackFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		} else res = false;


		// Rows step by about 29.64, a 25-high button plus a 4.64 gap: 7, 36.64, 66.27, 95.91 and
		// on to Exit at 333, whose bottom at 358 leaves 8 inside the 366-high frame.
		UndoButton = aWin.GetFirstGroup().AddControl("Undo", Control.ControlKind.Button, "Main", "Undo", 571.0f, 7.0f, 62, 25);

		if (UndoButton != null)
		{
		  // Every control in this column, frame included, gets the "Main" font, white at 0.7
		  // alpha, a 0.75 by 0.9 scale and centred text; only the text key differs.
		  UndoButton.SetFont("Main");
		  UndoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  UndoButton.SetScale(0.75f, 0.9f);
		  UndoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  UndoButton.SetTextKey("InGame_Undo");
		} else res = false;


		RedoButton = aWin.GetFirstGroup().AddControl("Redo", Control.ControlKind.Button, "Main", "Redo", 571.0f, 36.64f, 62, 25);

		if (RedoButton != null)
		{
            RedoButton.SetFont("Main");
		  RedoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RedoButton.SetScale(0.75f, 0.9f);
		  RedoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RedoButton.SetTextKey("InGame_Redo");
		} else res = false;


		PauseButton = aWin.GetFirstGroup().AddControl("Pause", Control.ControlKind.Button, "Main", "Pause", 571.0f, 66.27f, 62, 25);

		if (PauseButton != null)
		{
            PauseButton.SetFont("Main");
		  PauseButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  PauseButton.SetScale(0.75f, 0.9f);
		  PauseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  PauseButton.SetTextKey("Misc_MediaPause");
		} else res = false;


		AutoplayButton = aWin.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Button, "Main", "Autoplay", 571.0f, 95.91f, 62, 25);

		if (AutoplayButton != null)
		{
            AutoplayButton.SetFont("Main");
		  AutoplayButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  AutoplayButton.SetScale(0.75f, 0.9f);
		  AutoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  AutoplayButton.SetTextKey("InGame_Autoplay");
		} else res = false;



		NewButton = aWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "Main", "New", 571.0f, 125.55f, 62, 25);

		if (NewButton != null)
		{
            NewButton.SetFont("Main");
		  NewButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  NewButton.SetScale(0.75f, 0.9f);
		  NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  NewButton.SetTextKey("InGame_New");
		} else res = false;


		RestartButton = aWin.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "Main", "Restart", 571.0f, 155.18f, 62, 25);

		if (RestartButton != null)
		{
            RestartButton.SetFont("Main");
		  RestartButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RestartButton.SetScale(0.75f, 0.9f);
		  RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RestartButton.SetTextKey("Misc_MediaRestart");
		} else res = false;


		// Tutorial is created before Rules but placed below it: Rules takes the 184.82 row and
		// Tutorial the 214.45 row, so the on-screen order is Restart, Rules, Tutorial, Scores.
		TutorialButton = aWin.GetFirstGroup().AddControl("Tutorial", Control.ControlKind.Button, "Main", "Tutorial", 571.0f, 214.45f, 62, 25);

		if (TutorialButton != null)
		{
            TutorialButton.SetFont("Main");
		  TutorialButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  TutorialButton.SetScale(0.75f, 0.9f);
		  TutorialButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  TutorialButton.SetTextKey("Help_Tutorial");

		} else res = false;


		RulesButton = aWin.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "Main", "Rules", 571.0f, 184.82f, 62, 25);

		if (RulesButton != null)
		{
            RulesButton.SetFont("Main");
		  RulesButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RulesButton.SetScale(0.75f, 0.9f);
		  RulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RulesButton.SetTextKey("InGame_Rules");
		} else res = false;


		ScoresButton = aWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "Main", "Scores", 571.0f, 244.09f, 62, 25);

		if (ScoresButton != null)
		{
            ScoresButton.SetFont("Main");
		  ScoresButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ScoresButton.SetScale(0.75f, 0.9f);
		  ScoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ScoresButton.SetTextKey("Scores_GameText");
		} else res = false;


		OptionsButton = aWin.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "Main", "Options", 571.0f, 273.73f, 62, 25);

		if (OptionsButton != null)
		{
		 OptionsButton.SetFont("Main");
		  OptionsButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  OptionsButton.SetScale(0.75f, 0.9f);
		  OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  OptionsButton.SetTextKey("InGame_Options");
		} else res = false;


		MainButton = aWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "Main", "Main", 571.0f, 303.36f, 62, 25);

		if (MainButton != null)
		{
            MainButton.SetFont("Main");
		  MainButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  MainButton.SetScale(0.75f, 0.9f);
		  MainButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  MainButton.SetTextKey("InGame_Main");
		} else res = false;


		// The last row, 333 to 358, sits inside the frame's 366 height.
		ExitButton = aWin.GetFirstGroup().AddControl("Exit", Control.ControlKind.Button, "Main", "Exit", 571.0f, 333, 62, 25);

		if (ExitButton != null)
		{
            ExitButton.SetFont("Main");
		  ExitButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ExitButton.SetScale(0.75f, 0.9f);
		  ExitButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ExitButton.SetTextKey("InGame_Exit");
		} else res = false;


		// One summary error covers any number of failed controls; fields for the controls that did
		// succeed stay set.
		if (!res)
		{
		  Log2.Error("Could not add button(s) to window");
		  return false;
		}

		return true;
	}


	/// <summary>
	/// Same steps as CreateDesktopWindow, but with the PhonePortrait layout and the horizontal top
	/// row; the window keeps the 640 by 480 size.
	/// </summary>
	public Window CreatePhonePortraitWindow(WindowGroup aDesktop)
	{
		MainWindow = null;

		Window.WindowOptions   p = new Window.WindowOptions
		{
			Placement = Window.WindowPlacement.Default,
			X = 0f, Y = 0f,
			Width = 640f, Height = 480f,
			DragMode = Window.DragMode.None,
			HasTitleBar = false,
			HasHideButton = false,
			HasExtraButton = false,
			BorderTexture = "MWIN_TEXBUT_NONE",
			Title = null,
			TitleKey = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "MWIN_FONT_DEFAULT",
			HideButtonText = null,
			HideTexture = null,
			ExtraTexture = null,
			ExtraButtonText = null,
			HideButtonToken = null,
			ExtraButtonToken = null
		};

		aDesktop.SetLayout(AppGame.Layout.PhonePortrait);

		// add window
		MainWindow = aDesktop.AddWindow("MainWin", in p);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}

		MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
		MainWindow.SetScale(1.0f, 1.0f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		MainWindow.SetScrollRange(0, 0);

		// add buttons
		if (!AddPhonePortraitButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// attach this element to the window
		MainWindow.SetPopupMenu(this);

		return MainWindow;
	}

	// setup buttons
	public bool AddPhonePortraitButtons(Window aWin)
	{
		BackFrame  = null;
		UndoButton    = null;
		RedoButton    = null;
		PauseButton   = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;

		if (aWin == null)
		{
			Log2.Error("No window");
			return false;
		}

		bool res = true;

		// frame
		BackFrame = aWin.GetFirstGroup().AddControl("Frame1", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 0.0f, 0.0f, 630, 39.71f);

		if (BackFrame != null)
		{
		  BackFrame.SetFont("Main");
		  BackFrame.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  BackFrame.SetScale(0.75f, 0.9f);
		  BackFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		} else res = false;


		// Buttons are 60 wide on a 64.44 pitch: 0, 64.44, 128.89 and on to 515.56, then 580, so
		// the tenth ends at 580 + 60 = 640, the window width.
		UndoButton = aWin.GetFirstGroup().AddControl("Undo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Undo", 0.0f, 4.33f, 60, 31.59f);

		if (UndoButton != null)
		{
		  // Of the five layouts, only this one turns on auto-fit for its buttons.
		  UndoButton.SetAutoFit(true);
		  UndoButton.SetFont("Main");
		  UndoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  UndoButton.SetScale(0.75f, 0.9f);
		  UndoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  UndoButton.SetTextKey("InGame_Undo");
		} else res = false;


		RedoButton = aWin.GetFirstGroup().AddControl("Redo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Redo", 64.44f, 4.33f, 60, 31.59f);

        if (RedoButton != null)
		{
		  RedoButton.SetAutoFit(true);
          RedoButton.SetFont("Main");
		  RedoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RedoButton.SetScale(0.75f, 0.9f);
		  RedoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RedoButton.SetTextKey("InGame_Redo");
		} else res = false;

		PauseButton = aWin.GetFirstGroup().AddControl("Pause", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 128.89f, 4.33f, 60, 31.59f);

		if (PauseButton != null)
		{
		  PauseButton.SetAutoFit(true);
          PauseButton.SetFont("Main");
		  PauseButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  PauseButton.SetScale(0.75f, 0.9f);
		  PauseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  PauseButton.SetTextKey("Misc_MediaPause");
		} else res = false;


		AutoplayButton = aWin.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Autoplay", 193.33f, 4.33f, 60, 31.59f);

		if (AutoplayButton != null)
		{
		  AutoplayButton.SetAutoFit(true);
          AutoplayButton.SetFont("Main");
		  AutoplayButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  AutoplayButton.SetScale(0.75f, 0.9f);
		  AutoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  // Every non-desktop layout uses Game_AutoplayText here, where the desktop column uses
		  // InGame_Autoplay. Options, New and Main also take different keys outside the desktop
		  // layout.
		  AutoplayButton.SetTextKey("Game_AutoplayText");
		} else res = false;



		// Across the strip the order differs from the desktop column: Rules, Scores and Options
		// come before Restart and New, and Main is created with the text "Menu".
		RulesButton = aWin.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 257.78f, 4.33f, 60, 31.59f);

		if (RulesButton != null)
		{
		 RulesButton.SetAutoFit(true);
          RulesButton.SetFont("Main");
		  RulesButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RulesButton.SetScale(0.75f, 0.9f);
		  RulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RulesButton.SetTextKey("InGame_Rules");
 		} else res = false;


		ScoresButton = aWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 322.22f, 4.33f, 60, 31.59f);

		if (ScoresButton != null)
		{
		  ScoresButton.SetAutoFit(true);
          ScoresButton.SetFont("Main");
		  ScoresButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ScoresButton.SetScale(0.75f, 0.9f);
		  ScoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ScoresButton.SetTextKey("Scores_GameText");
		} else res = false;


		OptionsButton = aWin.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Options", 386.67f, 4.33f, 60, 31.59f);

		if (OptionsButton != null)
		{
		  OptionsButton.SetAutoFit(true);
          OptionsButton.SetFont("Main");
		  OptionsButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  OptionsButton.SetScale(0.75f, 0.9f);
		  OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  OptionsButton.SetTextKey("Main_Options");
 		} else res = false;


		RestartButton = aWin.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 451.11f, 4.33f, 60, 31.59f);

		if (RestartButton != null)
		{
		  RestartButton.SetAutoFit(true);
          RestartButton.SetFont("Main");
		  RestartButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RestartButton.SetScale(0.75f, 0.9f);
		  RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RestartButton.SetTextKey("Misc_MediaRestart");
		} else res = false;



		NewButton = aWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 515.56f, 4.33f, 60, 31.59f);

		if (NewButton != null)
		{
		  NewButton.SetAutoFit(true);
          NewButton.SetFont("Main");
		  NewButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  NewButton.SetScale(0.75f, 0.9f);
		  NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  NewButton.SetTextKey("Main_NewGame");
		} else res = false;


		// The last slot: 580 + 60 = 640, flush with the right edge.
		MainButton = aWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Menu", 580, 4.33f, 60, 31.59f);

		if (MainButton != null)
		{
		  MainButton.SetAutoFit(true);
          MainButton.SetFont("Main");
		  MainButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  MainButton.SetScale(0.75f, 0.9f);
		  MainButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  MainButton.SetTextKey("Common_ButtonMenu");
		} else res = false;



		// Same summary check as the desktop column: one log line, partial fields kept.
		if (!res)
		{
		  Log2.Error("Could not add button(s) to window");
		  return false;
		}

		return true;
	}

	/// <summary>
	/// Differs from the other builders mainly in window height: 45.31 instead of 480. This gives a
	/// strip just tall enough for 36.7-high buttons placed 3.33 from the top (3.33 + 36.7 = 40.03).
	/// </summary>
	public Window CreatePhoneLandscapeWindow(WindowGroup aDesktop)
	{
		MainWindow = null;

		Window.WindowOptions   p = new Window.WindowOptions
		{
			Placement = Window.WindowPlacement.Default,
			X = 0f, Y = 0f,
			Width = 640f, Height = 45.31f,
			DragMode = Window.DragMode.None,
			HasTitleBar = false,
			HasHideButton = false,
			HasExtraButton = false,
			BorderTexture = "MWIN_TEXBUT_NONE",
			Title = null,
			TitleKey = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "MWIN_FONT_DEFAULT",
			HideButtonText = null,
			HideTexture = null,
			ExtraTexture = null,
			ExtraButtonText = null,
			HideButtonToken = null,
			ExtraButtonToken = null
		};

		aDesktop.SetLayout(AppGame.Layout.PhoneLandscape);

		// add window
		MainWindow = aDesktop.AddWindow("MainWin", in p);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}

		MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
		MainWindow.SetScale(1.0f, 1.0f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		MainWindow.SetScrollRange(0, 0);

		// add buttons
		if (!AddPhoneLandscapeButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// attach this element to the window
		MainWindow.SetPopupMenu(this);

		return MainWindow;
	}

	// setup buttons
	public bool AddPhoneLandscapeButtons(Window aWin)
	{
		UndoButton    = null;
		RedoButton    = null;
		PauseButton   = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;

		if (aWin == null)
		{
			Log2.Error("No window");
			return false;
		}

		bool res = true;

		// Default button style without auto-fit, unlike the phone-portrait row.
		UndoButton = aWin.GetFirstGroup().AddControl("Undo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Undo", 0.0f, 3.33f, 58, 36.7f);

		if (UndoButton != null)
		{
		  UndoButton.SetFont("Main");
		  UndoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  UndoButton.SetScale(0.75f, 0.9f);
		  UndoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  UndoButton.SetTextKey("InGame_Undo");
		} else res = false;


		RedoButton = aWin.GetFirstGroup().AddControl("Redo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Redo", 64.67f, 3.33f, 58, 36.7f);

        if (RedoButton != null)
		{
          RedoButton.SetFont("Main");
		  RedoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RedoButton.SetScale(0.75f, 0.9f);
		  RedoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RedoButton.SetTextKey("InGame_Redo");
		} else res = false;

		PauseButton = aWin.GetFirstGroup().AddControl("Pause", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Pause", 129.33f, 3.33f, 58, 36.7f);

		if (PauseButton != null)
		{
          PauseButton.SetFont("Main");
		  PauseButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  PauseButton.SetScale(0.75f, 0.9f);
		  PauseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  PauseButton.SetTextKey("Misc_MediaPause");
		} else res = false;


		AutoplayButton = aWin.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Autoplay", 194.0f, 3.33f, 58, 36.7f);

		if (AutoplayButton != null)
		{
          AutoplayButton.SetFont("Main");
		  AutoplayButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  AutoplayButton.SetScale(0.75f, 0.9f);
		  AutoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  AutoplayButton.SetTextKey("Game_AutoplayText");
		} else res = false;



		RulesButton = aWin.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Rules", 258.67f, 3.33f, 58, 36.7f);

		if (RulesButton != null)
		{
          RulesButton.SetFont("Main");
		  RulesButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RulesButton.SetScale(0.75f, 0.9f);
		  RulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RulesButton.SetTextKey("InGame_Rules");
 		} else res = false;


		ScoresButton = aWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 323.33f, 3.33f, 58, 36.7f);

		if (ScoresButton != null)
		{
          ScoresButton.SetFont("Main");
		  ScoresButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ScoresButton.SetScale(0.75f, 0.9f);
		  ScoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ScoresButton.SetTextKey("Scores_GameText");
		} else res = false;


		OptionsButton = aWin.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Options", 388, 3.33f, 58, 36.7f);

		if (OptionsButton != null)
		{
          OptionsButton.SetFont("Main");
		  OptionsButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  OptionsButton.SetScale(0.75f, 0.9f);
		  OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  OptionsButton.SetTextKey("Main_Options");
 		} else res = false;


		RestartButton = aWin.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Restart", 452.67f, 3.33f, 58, 36.7f);

		if (RestartButton != null)
		{
          RestartButton.SetFont("Main");
		  RestartButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RestartButton.SetScale(0.75f, 0.9f);
		  RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RestartButton.SetTextKey("Misc_MediaRestart");
		} else res = false;



		NewButton = aWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 517.33f, 3.33f, 58, 36.7f);

		if (NewButton != null)
		{
          NewButton.SetFont("Main");
		  NewButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  NewButton.SetScale(0.75f, 0.9f);
		  NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  NewButton.SetTextKey("Main_NewGame");
		} else res = false;


		MainButton = aWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Menu", 582, 3.33f, 58, 36.7f);

		if (MainButton != null)
		{
          MainButton.SetFont("Main");
		  MainButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  MainButton.SetScale(0.75f, 0.9f);
		  MainButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  MainButton.SetTextKey("Common_ButtonMenu");
		} else res = false;

		// A failure of any one control makes the method return false after all ten have been
		// tried.
		if (!res)
		{
		  Log2.Error("Could not add button(s) to window");
		  return false;
		}

		return true;
	}

	/// <summary>
	/// Same 640 by 480 window as the desktop builder, with the TabletPortrait layout and the tablet
	/// top row.
	/// </summary>
	public Window CreateTabletPortraitWindow(WindowGroup aDesktop)
	{
		MainWindow = null;

		Window.WindowOptions   p = new Window.WindowOptions
		{
			Placement = Window.WindowPlacement.Default,
			X = 0f, Y = 0f,
			Width = 640f, Height = 480f,
			DragMode = Window.DragMode.None,
			HasTitleBar = false,
			HasHideButton = false,
			HasExtraButton = false,
			BorderTexture = "MWIN_TEXBUT_NONE",
			Title = null,
			TitleKey = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "MWIN_FONT_DEFAULT",
			HideButtonText = null,
			HideTexture = null,
			ExtraTexture = null,
			ExtraButtonText = null,
			HideButtonToken = null,
			ExtraButtonToken = null
		};

		aDesktop.SetLayout(AppGame.Layout.TabletPortrait);

		// add window
		MainWindow = aDesktop.AddWindow("MainWin", in p);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}

		MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
		MainWindow.SetScale(1.0f, 1.0f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		MainWindow.SetScrollRange(0, 0);

		// add buttons
		if (!AddTabletPortraitButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// attach this element to the window
		MainWindow.SetPopupMenu(this);

		return MainWindow;
	}

	// setup buttons
	public bool AddTabletPortraitButtons(Window aWin)
	{
		BackFrame  = null;
		UndoButton    = null;
		RedoButton    = null;
		PauseButton   = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;

		if (aWin == null)
		{
			Log2.Error("No window");
			return false;
		}

		bool res = true;

		// frame
		BackFrame = aWin.GetFirstGroup().AddControl("Frame1", Control.ControlKind.Text2, "Black2", "", 0.0f, 0.0f, 639.76f, 39.71f);

		if (BackFrame != null)
		{
		  BackFrame.SetFont("Main");
		  BackFrame.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  BackFrame.SetScale(0.9f, 0.9f);
		  BackFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		} else res = false;


		// The pitch is 65.22 for 60-wide buttons, a 5.22 gap, except around Pause.
		UndoButton = aWin.GetFirstGroup().AddControl("Undo", Control.ControlKind.Button, "Main", "Undo", 0.0f, 5.0f, 60, 31.59f);

		if (UndoButton != null)
		{
		  UndoButton.SetFont("Main");
		  UndoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  UndoButton.SetScale(0.9f, 0.9f);
		  UndoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  UndoButton.SetTextKey("InGame_Undo");
		} else res = false;


		RedoButton = aWin.GetFirstGroup().AddControl("Redo", Control.ControlKind.Button, "Main", "Redo", 65.22f, 5.0f, 60, 31.59f);

		if (RedoButton != null)
		{
            RedoButton.SetFont("Main");
		  RedoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RedoButton.SetScale(0.9f, 0.9f);
		  RedoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RedoButton.SetTextKey("InGame_Redo");
		} else res = false;



		// Pause is narrower at 53 and ends at 183.44. Autoplay starts at 188.67, a gap of about
		// 5.23, and the 65.22 pitch resumes: 253.89, 319.11 and on to 514.78, then 580, so Main
		// ends at 640.
		PauseButton = aWin.GetFirstGroup().AddControl("Pause", Control.ControlKind.Button, "Main", "Pause", 130.44f, 5.0f, 53, 31.59f);

		if (PauseButton != null)
		{
            PauseButton.SetFont("Main");
 		  PauseButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  PauseButton.SetScale(0.9f, 0.9f);
		  PauseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  PauseButton.SetTextKey("Misc_MediaPause");
		} else res = false;


		AutoplayButton = aWin.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Button, "Main", "Autoplay", 188.67f, 5.0f, 60, 31.59f);

		if (AutoplayButton != null)
		{
            AutoplayButton.SetFont("Main");
		  AutoplayButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  AutoplayButton.SetScale(0.9f, 0.9f);
		  AutoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  AutoplayButton.SetTextKey("Game_AutoplayText");
		} else res = false;



		RulesButton = aWin.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "Main", "Rules", 253.89f, 5.0f, 60, 31.59f);

		if (RulesButton != null)
		{
            RulesButton.SetFont("Main");
		  RulesButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RulesButton.SetScale(0.9f, 0.9f);
		  RulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RulesButton.SetTextKey("InGame_Rules");
 		} else res = false;


		ScoresButton = aWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "Main", "Scores", 319.11f, 5.0f, 60, 31.59f);

		if (ScoresButton != null)
		{
            ScoresButton.SetFont("Main");
		  ScoresButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ScoresButton.SetScale(0.9f, 0.9f);
		  ScoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ScoresButton.SetTextKey("Scores_GameText");
		} else res = false;


		OptionsButton = aWin.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "Main", "Options", 384.33f, 5.0f, 60, 31.59f);

		if (OptionsButton != null)
		{
            OptionsButton.SetFont("Main");
		  OptionsButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  OptionsButton.SetScale(0.9f, 0.9f);
		  OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  OptionsButton.SetTextKey("Main_Options");
 		} else res = false;


		RestartButton = aWin.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "Main", "Restart", 449.56f, 5.0f, 60, 31.59f);

		if (RestartButton != null)
		{
            RestartButton.SetFont("Main");
		  RestartButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RestartButton.SetScale(0.9f, 0.9f);
		  RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RestartButton.SetTextKey("Misc_MediaRestart");
		} else res = false;


		NewButton = aWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "Main", "New", 514.78f, 5.0f, 60, 31.59f);

		if (NewButton != null)
		{
            NewButton.SetFont("Main");
		  NewButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  NewButton.SetScale(0.9f, 0.9f);
		  NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  NewButton.SetTextKey("Main_NewGame");
		} else res = false;


		MainButton = aWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "Main", "Menu", 580, 5.0f, 60, 31.59f);

		if (MainButton != null)
		{
            MainButton.SetFont("Main");
		  MainButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  MainButton.SetScale(0.9f, 0.9f);
		  MainButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  MainButton.SetTextKey("Common_ButtonMenu");
		} else res = false;



		// As in the other builders, one error line and false for any failure; controls that were
		// created stay in their fields.
		if (!res)
		{
		  Log2.Error("Could not add button(s) to window");
		  return false;
		}

		return true;
	}

	/// <summary>
	/// The thinnest variant: the window is 640 by 25.18 and, alone among the five, uses the Back4
	/// background texture instead of MWIN_TEXBUT_NONE.
	/// </summary>
	public Window CreateTabletLandscapeWindow(WindowGroup aDesktop)
	{
		MainWindow = null;

		Window.WindowOptions   p = new Window.WindowOptions
		{
			Placement = Window.WindowPlacement.Default,
			X = 0f, Y = 0f,
			Width = 640f, Height = 25.18f,
			DragMode = Window.DragMode.None,
			HasTitleBar = false,
			HasHideButton = false,
			HasExtraButton = false,
			BorderTexture = "MWIN_TEXBUT_NONE",
			Title = null,
			TitleKey = null,
			BackgroundTexture = "Back4",
			Font = "MWIN_FONT_DEFAULT",
			HideButtonText = null,
			HideTexture = null,
			ExtraTexture = null,
			ExtraButtonText = null,
			HideButtonToken = null,
			ExtraButtonToken = null
		};

		aDesktop.SetLayout(AppGame.Layout.TabletLandscape);

		// add window
		MainWindow = aDesktop.AddWindow("MainWin", in p);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");
			return null;
		}

		MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
		MainWindow.SetScale(1.0f, 1.0f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
		MainWindow.SetScrollRange(0, 0);

		// add buttons
		if (!AddTabletLandscapeButtons(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// attach this element to the window
		MainWindow.SetPopupMenu(this);

		return MainWindow;
	}

	// setup buttons
	public bool AddTabletLandscapeButtons(Window aWin)
	{
		BackFrame  = null;
		UndoButton    = null;
		RedoButton    = null;
		PauseButton   = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;

		if (aWin == null)
		{
			Log2.Error("No window");
			return false;
		}

		bool res = true;

		// frame
		BackFrame = aWin.GetFirstGroup().AddControl("Frame1", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 0.24f, 0.0f, 639.76f, 25.18f);

		if (BackFrame != null)
		{
		  BackFrame.SetFont("Main");
		  BackFrame.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  BackFrame.SetScale(0.9f, 0.9f);
		  BackFrame.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		} else res = false;


		// Buttons are 58 by 21.18 and start 2 in from the top-left; 2 + 21.18 = 23.18 leaves 2
		// below inside 25.18. The pitch is 64.44: 2, 66.44, 130.89 and on to 517.56, then 582,
		// ending at 640.
		UndoButton = aWin.GetFirstGroup().AddControl("Undo", Control.ControlKind.Button, "Main", "Undo", 2.0f, 2.0f, 58, 21.18f);

		if (UndoButton != null)
		{
		  UndoButton.SetFont("Main");
		  UndoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  UndoButton.SetScale(0.9f, 0.9f);
		  UndoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  UndoButton.SetTextKey("InGame_Undo");
		} else res = false;


		RedoButton = aWin.GetFirstGroup().AddControl("Redo", Control.ControlKind.Button, "Main", "Redo", 66.44f, 2.0f, 58, 21.18f);

		if (RedoButton != null)
		{
            RedoButton.SetFont("Main");
		  RedoButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RedoButton.SetScale(0.9f, 0.9f);
		  RedoButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RedoButton.SetTextKey("InGame_Redo");
		} else res = false;



		PauseButton = aWin.GetFirstGroup().AddControl("Pause", Control.ControlKind.Button, "Main", "Pause", 130.89f, 2.0f, 58, 21.18f);

		if (PauseButton != null)
		{
            PauseButton.SetFont("Main");
 		  PauseButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  PauseButton.SetScale(0.9f, 0.9f);
		  PauseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  PauseButton.SetTextKey("Misc_MediaPause");
		} else res = false;


		AutoplayButton = aWin.GetFirstGroup().AddControl("Autoplay", Control.ControlKind.Button, "Main", "Autoplay", 195.33f, 2.0f, 58, 21.18f);

		if (AutoplayButton != null)
		{
            AutoplayButton.SetFont("Main");
		  AutoplayButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  AutoplayButton.SetScale(0.9f, 0.9f);
		  AutoplayButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  AutoplayButton.SetTextKey("Game_AutoplayText");
		} else res = false;



		RulesButton = aWin.GetFirstGroup().AddControl("Rules", Control.ControlKind.Button, "Main", "Rules", 259.78f, 2.0f, 58, 21.18f);

		if (RulesButton != null)
		{
            RulesButton.SetFont("Main");
		  RulesButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RulesButton.SetScale(0.9f, 0.9f);
		  RulesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RulesButton.SetTextKey("InGame_Rules");
 		} else res = false;


		ScoresButton = aWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "Main", "Scores", 324.22f, 2.0f, 58, 21.18f);

		if (ScoresButton != null)
		{
            ScoresButton.SetFont("Main");
		  ScoresButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  ScoresButton.SetScale(0.9f, 0.9f);
		  ScoresButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  ScoresButton.SetTextKey("Scores_GameText");
		} else res = false;


		OptionsButton = aWin.GetFirstGroup().AddControl("Options", Control.ControlKind.Button, "Main", "Options", 388.67f, 2.0f, 58, 21.18f);

		if (OptionsButton != null)
		{
            OptionsButton.SetFont("Main");
		  OptionsButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  OptionsButton.SetScale(0.9f, 0.9f);
		  OptionsButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  OptionsButton.SetTextKey("Main_Options");
 		} else res = false;


		RestartButton = aWin.GetFirstGroup().AddControl("Restart", Control.ControlKind.Button, "Main", "Restart", 453.11f, 2.0f, 58, 21.18f);

		if (RestartButton != null)
		{
            RestartButton.SetFont("Main");
		  RestartButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  RestartButton.SetScale(0.9f, 0.9f);
		  RestartButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  RestartButton.SetTextKey("Misc_MediaRestart");
		} else res = false;


		NewButton = aWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "Main", "New", 517.56f, 2.0f, 58, 21.18f);

		if (NewButton != null)
		{
            NewButton.SetFont("Main");
		  NewButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  NewButton.SetScale(0.9f, 0.9f);
		  NewButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  NewButton.SetTextKey("Main_NewGame");
		} else res = false;


		MainButton = aWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "Main", "Menu", 582, 2.0f, 58, 21.18f);

		if (MainButton != null)
		{
            MainButton.SetFont("Main");
		  MainButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
		  MainButton.SetScale(0.9f, 0.9f);
		  MainButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		  MainButton.SetTextKey("Common_ButtonMenu");
		} else res = false;



		if (!res)
		{
		  Log2.Error("Could not add button(s) to window");
		  return false;
		}

		return true;
	}


	/// <summary>
	/// Resets the group, the window and every control reference to null. Both constructors call it
	/// before any host is bound; it does not touch Theme or Screen.
	/// </summary>
	public override void Initialize()
	{
		InGameCollection = null;
		MainWindow = null;
		BackFrame = null;
		UndoButton = null;
		RedoButton = null;
		PauseButton = null;
		AutoplayButton = null;
		NewButton = null;
		RestartButton = null;
		TutorialButton = null;
		RulesButton = null;
		ScoresButton = null;
		OptionsButton = null;
		MainButton = null;
		ExitButton = null;
	}

}
}
