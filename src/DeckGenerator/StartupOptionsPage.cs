/*
 * Builds a startup-options page: a 'Startup' window collection holding one window named MainWin
 * with a label, an input control and a '?' button, laid out for the manager's current layout
 * (desktop, or phone or tablet in portrait or landscape). Construction resets every field through
 * Initialize and, when a host is given, binds it through SetController, which also caches the
 * host's screen and that screen's Host as ActiveProfile. Bind passes the manager's desktop to
 * BuildStartupGroup, which picks one Create*Window helper for the layout. Each helper creates and
 * styles the window, then fills it through the matching Add*Buttons helper, which stores the new
 * controls in the public fields. The data, update and event overrides do nothing, and Dispatch
 * returns false.
 */
using App;
namespace DeckGenerator
{
public class StartupOptionsPage : Core.ScreenElement
{
  /// <summary>
  /// Read from Screen.Host whenever a screen is known; it stays null if the page was built without
  /// a host that has a screen.
  /// </summary>
  public AppGame ActiveProfile;
  /// <summary>
  /// Set by BuildStartupGroup only after the collection was created; it is null before Bind and
  /// after a failed build.
  /// </summary>
  public Core.WindowGroup StartupGroup;
  public Core.Window MainWindow;
  /// <summary>
  /// Filled by the Add*Buttons helpers, which null these fields before creating controls; the phone
  /// helpers leave BackButton as it was.
  /// </summary>
  public Core.Control AlwaysStartText;
  public Core.Control AlwaysStartInfo;
  /// <summary>
  /// A Text2 control named Bg with empty text, sized to sit behind the row; only the desktop and
  /// tablet helpers create it.
  /// </summary>
  public Core.Control BackButton;
  public Core.Control AlwaysStartButton;
  /// <summary>
  /// Initialize runs first so every field starts null; SetController is called only with a non-null
  /// host because it asserts on one.
  /// </summary>
  public StartupOptionsPage(Core.MessageWindowManager mwinp, Core.ScreenHost mwinpi)
    : base(mwinp, mwinpi)
       
  {
    ActiveProfile = null;
    Initialize();
    if (mwinpi != null) {
      SetController(mwinpi);
    }
    // Also reached when mwinpi was null; ActiveProfile is then set only if Screen already holds a
    // value.
    if (Screen != null) {
      ActiveProfile = Screen.Host;
    }
  }
  /// <summary>
  /// Same sequence as the two-argument constructor, for callers that pass only the host.
  /// </summary>
  public StartupOptionsPage(Core.ScreenHost mwinpi)
    : base(mwinpi)
       
  {
    ActiveProfile = null;
    Initialize();
    if (mwinpi != null) {
      SetController(mwinpi);
    }
    if (Screen != null) {
      ActiveProfile = Screen.Host;
    }
  }
  /// <summary>
  /// Calls the base SetController, then caches the host's screen and that screen's Host. The assert
  /// covers both the host and its screen, since the last line reads Screen.Host.
  /// </summary>
  public void SetController(Core.ScreenHost mwinpi)
  {
    Log2.Assert(mwinpi != null && mwinpi.GetScreen() != null, "");
    base.SetController(mwinpi);
    Screen = mwinpi.GetScreen();
    ActiveProfile = Screen.Host;
  }
  /// <summary>
  /// Binds the host, then asks it to enter screen app with this page; the TryEnter result is
  /// returned unchanged.
  /// </summary>
  public bool BindAndShow(Core.ScreenHost mwinpi, ScreenId app)
  {
    Log2.Assert(mwinpi != null, "");
    SetController(mwinpi);
    return mwinpi.TryEnter(app, this);
  }



  /// <summary>
  /// Incoming data is ignored here; Update and HandleEvent likewise do nothing.
  /// </summary>
  public override void ApplyData(object userp)
  {
  }
  public override void Update()
  {
  }
  public override void HandleEvent(Core.ScreenView op)
  {
  }



  /// <summary>
  /// Returns false for every control and event.
  /// </summary>
  public override bool Dispatch(Core.Control ch, Core.Control.ControlEvent chr)
  {
    return false;
  }
  /// <summary>
  /// Builds the collection on the manager's own desktop. Returns false for a null manager or when
  /// BuildStartupGroup returns null; if GetDesktop gives null, BuildStartupGroup asks for it again
  /// and logs the failure.
  /// </summary>
  public override bool Bind(Core.MessageWindowManager mwinp)
  {
    if (mwinp == null) {
      Log2.Error("No mwinp");
      return false;
    }
    if (BuildStartupGroup(mwinp, mwinp.GetDesktop()) == null) {
      return false;
    }
    return true;
  }
  /// <summary>
  /// Clears StartupGroup first so every early return leaves it null. mwindt chooses where the
  /// collection is added; null falls back to the manager's desktop.
  /// </summary>
  public Core.WindowGroup BuildStartupGroup(Core.MessageWindowManager mwinp, Core.CollectionManager mwindt)
  {
    StartupGroup = null;
    if (mwinp == null) {
      Log2.Error("No mwinp");
      return null;
    }
    Core.CollectionManager mwindtu;
    if (mwindt != null) {
      mwindtu = mwindt;
    } else {
      mwindtu = mwinp.GetDesktop();
      if (mwindtu == null) {
        Log2.Error("Could not get default desktop");
        return null;
      }
    }
    // The group first takes the manager's layout; each Create*Window helper then sets it again to
    // its own layout value.
    Core.WindowGroup mwinsu = mwindtu.AddCollection("Startup");
    if (mwinsu != null) {
      bool fok = false;
      mwinsu.SetLayout(mwinp.GetLayout());
      // Only one of these five checks can match a given layout, and fok records whether one did.
      // Example: PhoneLandscape skips the Desktop and PhonePortrait checks, runs
      // CreatePhoneLandscapeWindow and sets fok.
      if (mwinp.GetLayout() == AppGame.Layout.Desktop) {
        CreateMainWindow(mwinsu);
        fok = true;
      }
      if (mwinp.GetLayout() == AppGame.Layout.PhonePortrait) {
        CreatePhonePortraitWindow(mwinsu);
        fok = true;
      }
      if (mwinp.GetLayout() == AppGame.Layout.PhoneLandscape) {
        CreatePhoneLandscapeWindow(mwinsu);
        fok = true;
      }
      if (mwinp.GetLayout() == AppGame.Layout.TabletPortrait) {
        CreateTabletPortraitWindow(mwinsu);
        fok = true;
      }
      if (mwinp.GetLayout() == AppGame.Layout.TabletLandscape) {
        CreateTabletLandscapeWindow(mwinsu);
        fok = true;
      }
      if (!fok && mwinp.GetLayout() == AppGame.Layout.TabletPortrait) {
        CreatePhonePortraitWindow(mwinsu);
        fok = true;
      }
      if (!fok && mwinp.GetLayout() == AppGame.Layout.TabletLandscape) {
        CreatePhoneLandscapeWindow(mwinsu);
        fok = true;
      }
      // A layout value outside the five above gets the desktop window, and CreateMainWindow then
      // overwrites the group layout with Desktop.
      if (!fok) {
        CreateMainWindow(mwinsu);
        fok = true;
      }
    } else {
      Log2.Error("Could not create collection 'Startup'");
      return null;
    }
    // The Create*Window result is not used, so the group is stored and returned once the
    // collection exists, whether or not its window was added.
    StartupGroup = mwinsu;
    return mwinsu;
  }
  /// <summary>
  /// Fills an existing window with the controls for layout and creates no window. It uses the same
  /// selection as BuildStartupGroup: five exact matches, then the desktop buttons for any other
  /// value. It returns false only for a null window; a failure inside the chosen helper is logged
  /// there and leaves the result true.
  /// </summary>
  public bool ApplyLayout(AppGame.Layout layout, Core.Window win)
  {
    if (win == null) {
      Log2.ReportDoesNotExist(null);
      return false;
    }
    bool fok = false;
    if (layout == AppGame.Layout.Desktop) {
      AddMainButtons(win);
      fok = true;
    }
    if (layout == AppGame.Layout.PhonePortrait) {
      AddPhonePortraitButtons(win);
      fok = true;
    }
    if (layout == AppGame.Layout.PhoneLandscape) {
      AddPhoneLandscapeButtons(win);
      fok = true;
    }
    if (layout == AppGame.Layout.TabletPortrait) {
      AddTabletPortraitButtons(win);
      fok = true;
    }
    if (layout == AppGame.Layout.TabletLandscape) {
      AddTabletLandscapeButtons(win);
      fok = true;
    }
    if (!fok && layout == AppGame.Layout.TabletPortrait) {
      AddPhonePortraitButtons(win);
      fok = true;
    }
    if (!fok && layout == AppGame.Layout.TabletLandscape) {
      AddPhoneLandscapeButtons(win);
      fok = true;
    }
    if (!fok) {
      AddMainButtons(win);
      fok = true;
    }
    return fok;
  }
  /// <summary>
  /// Full-screen 640x480 window with no title bar, no hide button and no drawn background, used for
  /// the desktop layout and any unrecognised layout. MainWindow is nulled first so a failed
  /// AddWindow leaves it null.
  /// </summary>
  public Core.Window CreateMainWindow(Core.WindowGroup mwins)
  {
    MainWindow = null;
    Core.Window.WindowOptions wg = new Core.Window.WindowOptions()
    {
      Placement = global::Core.Window.WindowPlacement.Default,
      X = 0.0F,
      Y = 0.0F,
      Width = 640.0F,
      Height = 480.0F,
      DragMode = global::Core.Window.DragMode.None,
      HasTitleBar = false,
      HasExtraButton = false,
      HasHideButton = false,
      BackgroundTexture = "MWIN_TEXBUT_NONE",
      BorderTexture = "MWIN_TEXBUT_NONE",
      Font = "MWIN_FONT_DEFAULT",
      Title = null,
      HideButtonText = null,
      ExtraButtonText = null,
      TitleKey = null,
      HideTexture = null,
      ExtraTexture = null,
      HideButtonToken = null,
      ExtraButtonToken = null
    };
    mwins.SetLayout(AppGame.Layout.Desktop);
    MainWindow = mwins.AddWindow("MainWin", wg);
    if (MainWindow == null) {
      Log2.Error("Could not add window");
      return null;
    }
    // Opaque white at full alpha, while the controls added below use alpha 0.7.
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    // A failure to add controls is only logged: the window still gets this page as its popup menu
    // and is returned.
    if (!AddMainButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// Builds one row on the window's first group: a background panel, a right-aligned label, an
  /// input and a '?' button. All four are attempted even if one fails; fok turns false for each
  /// null control and the method then returns false.
  /// </summary>
  public bool AddMainButtons(Core.Window mwinw)
  {
    BackButton = null;
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // The panel spans x 101 to 539 (101+438) and y 200 to 255; the row below sits at y 215 to 237,
    // inside it.
    BackButton = mwinw.GetFirstGroup().AddControl("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 101.0F, 200.0F, 438.0F, 55.0F);
    if (BackButton != null) {
      BackButton.SetFont("Main");
      BackButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      BackButton.SetScale(1.0F, 1.0F);
      BackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    // Right-aligned label ending at x 381.6 (108.6+273), just left of the input at 385.
    AlwaysStartText = mwinw.GetFirstGroup().AddControl("AlwaysStartText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Always Start With Current Player", 108.6F, 215.0F, 273.0F, 22.0F);
    if (AlwaysStartText != null) {
      AlwaysStartText.SetFont("Main");
      AlwaysStartText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartText.SetScale(1.0F, 1.0F);
      AlwaysStartText.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      AlwaysStartText.SetTextKey("Startup_AlwaysStartText");
    } else {
      fok = false;
    }
    // The input spans 385 to 502 and the '?' button 508 to 529, so the row ends 10 units inside
    // the panel edge at 539.
    AlwaysStartButton = mwinw.GetFirstGroup().AddControl("AlwaysStart", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 385.0F, 215.0F, 117.0F, 22.0F);
    if (AlwaysStartButton != null) {
      AlwaysStartButton.SetFont("Main");
      AlwaysStartButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartButton.SetScale(1.0F, 1.0F);
      AlwaysStartButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartInfo = mwinw.GetFirstGroup().AddControl("AlwaysStartInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 508.0F, 215.0F, 21.0F, 22.0F);
    if (AlwaysStartInfo != null) {
      AlwaysStartInfo.SetFont("Main");
      AlwaysStartInfo.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartInfo.SetScale(1.0F, 1.0F);
      AlwaysStartInfo.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    if (!fok) {
      Log2.Error("Could not add button(s) to window");
      return false;
    }
    return true;
  }

  /// <summary>
  /// Phone portrait window: a strip 115 tall at y 50 with a title bar and a hide button labelled
  /// Back, plus keys for the title and button. Null handling, logging and the popup-menu call match
  /// CreateMainWindow.
  /// </summary>
  public Core.Window CreatePhonePortraitWindow(Core.WindowGroup mwins)
  {
    MainWindow = null;
    Core.Window.WindowOptions wg = new Core.Window.WindowOptions()
    {
      Placement = global::Core.Window.WindowPlacement.Default,
      X = 0.0F,
      Y = 50.0F,
      Width = 640.0F,
      Height = 115.0F,
      DragMode = global::Core.Window.DragMode.None,
      HasTitleBar = true,
      HasExtraButton = false,
      HasHideButton = true,
      BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
      BorderTexture = "MWIN_TEXBUT_DEFAULT",
      Font = "Main",
      Title = "Startup Options",
      HideButtonText = "Back",
      ExtraButtonText = null,
      TitleKey = "Options_StartupTitle",
      HideTexture = "MWIN_TEXBUT_DEFAULT",
      ExtraTexture = null,
      HideButtonToken = "Common_ButtonGoBack",
      ExtraButtonToken = null
    };
    mwins.SetLayout(AppGame.Layout.PhonePortrait);
    MainWindow = mwins.AddWindow("MainWin", wg);
    if (MainWindow == null) {
      Log2.Error("Could not add window");
      return null;
    }
    // Alpha 0.7 and centred alignment, where the desktop window is opaque and left-aligned.
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    if (!AddPhonePortraitButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// BackButton is neither reset nor created here, so it keeps any earlier value; the hide button
  /// on the title bar carries the Back text. The other three controls follow the same fok rule as
  /// AddMainButtons.
  /// </summary>
  public bool AddPhonePortraitButtons(Core.Window mwinw)
  {
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // The label spans x 36.15 to 603.84 in the 640-wide window, leaving about 36 units on each
    // side, and is centred.
    AlwaysStartText = mwinw.GetFirstGroup().AddControl("AlwaysStartText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Always Start With Current Player", 36.15F, 20.0F, 567.69F, 20.0F);
    if (AlwaysStartText != null) {
      AlwaysStartText.SetFont("Main");
      AlwaysStartText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartText.SetScale(1.0F, 1.0F);
      AlwaysStartText.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
      AlwaysStartText.SetTextKey("Startup_AlwaysStartText");
    } else {
      fok = false;
    }
    // The second row, y 50 to 95, fits within the window's height of 115. The input runs 180 to
    // 460.78 and the '?' button 519.13 to 580.83; both use SetAutoFit(true).
    AlwaysStartButton = mwinw.GetFirstGroup().AddControl("AlwaysStart", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 180.0F, 50.0F, 280.78F, 45.0F);
    if (AlwaysStartButton != null) {
      AlwaysStartButton.SetAutoFit(true);
      AlwaysStartButton.SetFont("Main");
      AlwaysStartButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartButton.SetScale(1.0F, 1.0F);
      AlwaysStartButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartInfo = mwinw.GetFirstGroup().AddControl("AlwaysStartInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 519.13F, 50.0F, 61.7F, 45.0F);
    if (AlwaysStartInfo != null) {
      AlwaysStartInfo.SetAutoFit(true);
      AlwaysStartInfo.SetFont("Main");
      AlwaysStartInfo.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartInfo.SetScale(1.0F, 1.0F);
      AlwaysStartInfo.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    if (!fok) {
      Log2.Error("Could not add button(s) to window");
      return false;
    }
    return true;
  }
  /// <summary>
  /// Phone landscape window: the same title bar and Back hide button as portrait, but 150 tall at y
  /// 55.
  /// </summary>
  public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup mwins)
  {
    MainWindow = null;
    Core.Window.WindowOptions wg = new Core.Window.WindowOptions()
    {
      Placement = global::Core.Window.WindowPlacement.Default,
      X = 0.0F,
      Y = 55.0F,
      Width = 640.0F,
      Height = 150.0F,
      DragMode = global::Core.Window.DragMode.None,
      HasTitleBar = true,
      HasExtraButton = false,
      HasHideButton = true,
      BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
      BorderTexture = "MWIN_TEXBUT_DEFAULT",
      Font = "Main",
      Title = "Startup Options",
      HideButtonText = "Back",
      ExtraButtonText = null,
      TitleKey = "Options_StartupTitle",
      HideTexture = "MWIN_TEXBUT_DEFAULT",
      ExtraTexture = null,
      HideButtonToken = "Common_ButtonGoBack",
      ExtraButtonToken = null
    };
    mwins.SetLayout(AppGame.Layout.PhoneLandscape);
    MainWindow = mwins.AddWindow("MainWin", wg);
    if (MainWindow == null) {
      Log2.Error("Could not add window");
      return null;
    }
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    if (!AddPhoneLandscapeButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// Same controls and x positions as the portrait helper, with taller rows and no SetAutoFit
  /// calls; BackButton is likewise left untouched.
  /// </summary>
  public bool AddPhoneLandscapeButtons(Core.Window mwinw)
  {
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // Label at y 25 to 60, then the input and '?' button at y 65 to 130, inside the height of 150.
    AlwaysStartText = mwinw.GetFirstGroup().AddControl("AlwaysStartText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Always Start With Current Player", 36.15F, 25.0F, 567.69F, 35.0F);
    if (AlwaysStartText != null) {
      AlwaysStartText.SetFont("Main");
      AlwaysStartText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartText.SetScale(1.0F, 1.0F);
      AlwaysStartText.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
      AlwaysStartText.SetTextKey("Startup_AlwaysStartText");
    } else {
      fok = false;
    }
    AlwaysStartButton = mwinw.GetFirstGroup().AddControl("AlwaysStart", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 180.0F, 65.0F, 280.78F, 65.0F);
    if (AlwaysStartButton != null) {
      AlwaysStartButton.SetFont("Main");
      AlwaysStartButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartButton.SetScale(1.0F, 1.0F);
      AlwaysStartButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartInfo = mwinw.GetFirstGroup().AddControl("AlwaysStartInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 519.13F, 65.0F, 61.7F, 65.0F);
    if (AlwaysStartInfo != null) {
      AlwaysStartInfo.SetFont("Main");
      AlwaysStartInfo.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartInfo.SetScale(1.0F, 1.0F);
      AlwaysStartInfo.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    if (!fok) {
      Log2.Error("Could not add button(s) to window");
      return false;
    }
    return true;
  }
  /// <summary>
  /// Uses the same untitled 640x480 options and opaque, left-aligned setup as the desktop window;
  /// only the layout value and the button helper differ.
  /// </summary>
  public Core.Window CreateTabletPortraitWindow(Core.WindowGroup mwins)
  {
    MainWindow = null;
    Core.Window.WindowOptions wg = new Core.Window.WindowOptions()
    {
      Placement = global::Core.Window.WindowPlacement.Default,
      X = 0.0F,
      Y = 0.0F,
      Width = 640.0F,
      Height = 480.0F,
      DragMode = global::Core.Window.DragMode.None,
      HasTitleBar = false,
      HasExtraButton = false,
      HasHideButton = false,
      BackgroundTexture = "MWIN_TEXBUT_NONE",
      BorderTexture = "MWIN_TEXBUT_NONE",
      Font = "MWIN_FONT_DEFAULT",
      Title = null,
      HideButtonText = null,
      ExtraButtonText = null,
      TitleKey = null,
      HideTexture = null,
      ExtraTexture = null,
      HideButtonToken = null,
      ExtraButtonToken = null
    };
    mwins.SetLayout(AppGame.Layout.TabletPortrait);
    MainWindow = mwins.AddWindow("MainWin", wg);
    if (MainWindow == null) {
      Log2.Error("Could not add window");
      return null;
    }
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    if (!AddTabletPortraitButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// Tablet row: a wider panel drawn at scale 1.8 by 2.3 and full alpha, with the label, input and
  /// '?' button at alpha 0.7.
  /// </summary>
  public bool AddTabletPortraitButtons(Core.Window mwinw)
  {
    BackButton = null;
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // The panel spans x 25 to 610 and y 30 to 85; the row at y 45 to 70 sits inside it.
    BackButton = mwinw.GetFirstGroup().AddControl("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 25.0F, 30.0F, 585.0F, 55.0F);
    if (BackButton != null) {
      BackButton.SetFont("Main");
      BackButton.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
      BackButton.SetScale(1.8F, 2.3F);
      BackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartText = mwinw.GetFirstGroup().AddControl("AlwaysStartText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Always Start With Current Player", 30.0F, 45.0F, 335.0F, 25.0F);
    if (AlwaysStartText != null) {
      AlwaysStartText.SetFont("Main");
      AlwaysStartText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartText.SetScale(1.0F, 1.0F);
      AlwaysStartText.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      AlwaysStartText.SetTextKey("Startup_AlwaysStartText");
    } else {
      fok = false;
    }
    // The input runs 380 to 525.16 and the '?' button 555 to 594.56, ending inside the panel edge
    // at 610.
    AlwaysStartButton = mwinw.GetFirstGroup().AddControl("AlwaysStart", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 380.0F, 45.0F, 145.16F, 25.0F);
    if (AlwaysStartButton != null) {
      AlwaysStartButton.SetFont("Main");
      AlwaysStartButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartButton.SetScale(1.0F, 1.0F);
      AlwaysStartButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartInfo = mwinw.GetFirstGroup().AddControl("AlwaysStartInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 555.0F, 45.0F, 39.56F, 25.0F);
    if (AlwaysStartInfo != null) {
      AlwaysStartInfo.SetFont("Main");
      AlwaysStartInfo.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartInfo.SetScale(1.0F, 1.0F);
      AlwaysStartInfo.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    if (!fok) {
      Log2.Error("Could not add button(s) to window");
      return false;
    }
    return true;
  }

  /// <summary>
  /// Same untitled 640x480 options as the desktop window, but the window's text alignment is
  /// centred rather than left.
  /// </summary>
  public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup mwins)
  {
    MainWindow = null;
    Core.Window.WindowOptions wg = new Core.Window.WindowOptions()
    {
      Placement = global::Core.Window.WindowPlacement.Default,
      X = 0.0F,
      Y = 0.0F,
      Width = 640.0F,
      Height = 480.0F,
      DragMode = global::Core.Window.DragMode.None,
      HasTitleBar = false,
      HasExtraButton = false,
      HasHideButton = false,
      BackgroundTexture = "MWIN_TEXBUT_NONE",
      BorderTexture = "MWIN_TEXBUT_NONE",
      Font = "MWIN_FONT_DEFAULT",
      Title = null,
      HideButtonText = null,
      ExtraButtonText = null,
      TitleKey = null,
      HideTexture = null,
      ExtraTexture = null,
      HideButtonToken = null,
      ExtraButtonToken = null
    };
    mwins.SetLayout(AppGame.Layout.TabletLandscape);
    MainWindow = mwins.AddWindow("MainWin", wg);
    if (MainWindow == null) {
      Log2.Error("Could not add window");
      return null;
    }
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    if (!AddTabletLandscapeButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// Like the tablet portrait row, with taller controls and SetAutoFit(true) on the label, input
  /// and '?' button.
  /// </summary>
  public bool AddTabletLandscapeButtons(Core.Window mwinw)
  {
    BackButton = null;
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // Panel x 55 to 585 and y 35 to 100; row y 50 to 85. The label runs 65 to 355, the input 365
    // to 510.16 and the '?' button 535 to 570.
    BackButton = mwinw.GetFirstGroup().AddControl("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 55.0F, 35.0F, 530.0F, 65.0F);
    if (BackButton != null) {
      BackButton.SetFont("Main");
      BackButton.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
      BackButton.SetScale(1.8F, 2.3F);
      BackButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartText = mwinw.GetFirstGroup().AddControl("AlwaysStartText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Always Start With Current Player", 65.0F, 50.0F, 290.0F, 35.0F);
    if (AlwaysStartText != null) {
      AlwaysStartText.SetAutoFit(true);
      AlwaysStartText.SetFont("Main");
      AlwaysStartText.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartText.SetScale(1.0F, 1.0F);
      AlwaysStartText.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      AlwaysStartText.SetTextKey("Startup_AlwaysStartText");
    } else {
      fok = false;
    }
    AlwaysStartButton = mwinw.GetFirstGroup().AddControl("AlwaysStart", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 365.0F, 50.0F, 145.16F, 35.0F);
    if (AlwaysStartButton != null) {
      AlwaysStartButton.SetAutoFit(true);
      AlwaysStartButton.SetFont("Main");
      AlwaysStartButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartButton.SetScale(1.0F, 1.0F);
      AlwaysStartButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AlwaysStartInfo = mwinw.GetFirstGroup().AddControl("AlwaysStartInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535.0F, 50.0F, 35.0F, 35.0F);
    if (AlwaysStartInfo != null) {
      AlwaysStartInfo.SetAutoFit(true);
      AlwaysStartInfo.SetFont("Main");
      AlwaysStartInfo.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AlwaysStartInfo.SetScale(1.0F, 1.0F);
      AlwaysStartInfo.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    if (!fok) {
      Log2.Error("Could not add button(s) to window");
      return false;
    }
    return true;
  }

  /// <summary>
  /// Nulls the group, window and control fields so a new page holds no references; ActiveProfile is
  /// left to the constructors and SetController.
  /// </summary>
  public override void Initialize()
  {
    StartupGroup = null;
    MainWindow = null;
    BackButton = null;
    AlwaysStartText = null;
    AlwaysStartButton = null;
    AlwaysStartInfo = null;
  }
}
}
