/*
 * Builds a system-options page: a 'System' window collection with one untitled 640x480 window
 * holding a background panel, three labels, an input, three dropdowns, a '?' button and a Change
 * button, each kept in a public field. Construction and binding run in the same order as the
 * startup page: Initialize first, then SetController with a non-null host, which caches Screen and
 * ActiveProfile. Bind builds the collection on the manager's desktop. Every layout gets the same
 * window and controls, and the data, update and event overrides do nothing.
 */
using App;
namespace DeckGenerator
{
public class SystemOptionsPage : Core.ScreenElement
{
  public AppGame ActiveProfile;
  public Core.WindowGroup SystemGroup;
  public Core.Window MainWindow;
  public Core.Control BackPanel;
  public Core.Control ModeLabel;
  public Core.Control ModeButton;
  public Core.Control ResButton;
  public Core.Control FreqLabel;
  public Core.Control FreqButton;
  public Core.Control AaLabel;
  public Core.Control AaButton;
  public Core.Control AaInfoButton;
  public Core.Control ChangeButton;
  public SystemOptionsPage(Core.MessageWindowManager mwinp, Core.ScreenHost mwinpi)
    : base(mwinp, mwinpi)
       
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
  public SystemOptionsPage(Core.ScreenHost mwinpi)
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
  /// Asserts the host and its screen before calling the base version and reading Screen.Host into
  /// ActiveProfile.
  /// </summary>
  public void SetController(Core.ScreenHost mwinpi)
  {
    Log2.Assert(mwinpi != null && mwinpi.GetScreen() != null, "");
    base.SetController(mwinpi);
    Screen = mwinpi.GetScreen();
    ActiveProfile = Screen.Host;
  }
  /// <summary>
  /// Binds the host, then returns whatever TryEnter reports for entering screen app with this page.
  /// </summary>
  public bool BindAndShow(Core.ScreenHost mwinpi, ScreenId app)
  {
    Log2.Assert(mwinpi != null, "");
    SetController(mwinpi);
    return mwinpi.TryEnter(app, this);
  }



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
  /// Returns false for a null manager or when BuildSystemGroup returns null; otherwise the group is
  /// built on the manager's desktop.
  /// </summary>
  public override bool Bind(Core.MessageWindowManager mwinp)
  {
    if (mwinp == null) {
      Log2.Error("No mwinp");
      return false;
    }
    if (BuildSystemGroup(mwinp, mwinp.GetDesktop()) == null) {
      return false;
    }
    return true;
  }
  /// <summary>
  /// Clears SystemGroup first so early returns leave it null; uses mwindt, or the manager's desktop
  /// when mwindt is null, and logs each failure.
  /// </summary>
  public Core.WindowGroup BuildSystemGroup(Core.MessageWindowManager mwinp, Core.CollectionManager mwindt)
  {
    SystemGroup = null;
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
    Core.WindowGroup mwinsu = mwindtu.AddCollection("System");
    if (mwinsu != null) {
      bool fok = false;
      // The group first takes the manager's layout, but CreateSystemWindow sets it to Desktop, so
      // a PhonePortrait manager still ends up with a Desktop-layout group.
      mwinsu.SetLayout(mwinp.GetLayout());
      // Both branches call CreateSystemWindow, so every layout gets the same window; its result is
      // not checked before SystemGroup is stored.
      if (mwinp.GetLayout() == AppGame.Layout.Desktop) {
        CreateSystemWindow(mwinsu);
        fok = true;
      }
      if (!fok) {
        CreateSystemWindow(mwinsu);
        fok = true;
      }
    } else {
      Log2.Error("Could not create collection 'System'");
      return null;
    }
    SystemGroup = mwinsu;
    return mwinsu;
  }
  /// <summary>
  /// Adds the system controls to win for any layout. Returns false only for a null win, whether or
  /// not AddSystemButtons succeeded.
  /// </summary>
  public bool ApplyLayout(AppGame.Layout layout, Core.Window win)
  {
    if (win == null) {
      Log2.ReportDoesNotExist(null);
      return false;
    }
    bool fok = false;
    if (layout == AppGame.Layout.Desktop) {
      AddSystemButtons(win);
      fok = true;
    }
    if (!fok) {
      AddSystemButtons(win);
      fok = true;
    }
    return fok;
  }
  /// <summary>
  /// Same untitled full-screen 640x480 window as the startup desktop layout; a control failure is
  /// logged, and the window is still returned with this page as its popup menu.
  /// </summary>
  public Core.Window CreateSystemWindow(Core.WindowGroup mwins)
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
    MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
    MainWindow.SetScale(1.0F, 1.0F);
    MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Left);
    MainWindow.SetScrollRange(0.0F, 0.0F);
    if (!AddSystemButtons(MainWindow)) {
      Log2.Error("Could not add buttons to window");
    }
    MainWindow.SetPopupMenu(this);
    return MainWindow;
  }
  /// <summary>
  /// Nulls all ten control fields, then creates each one. Every control is attempted; fok turns
  /// false on any null and the method then returns false.
  /// </summary>
  public bool AddSystemButtons(Core.Window mwinw)
  {
    BackPanel = null;
    ModeLabel = null;
    ModeButton = null;
    ResButton = null;
    FreqLabel = null;
    FreqButton = null;
    AaLabel = null;
    AaButton = null;
    AaInfoButton = null;
    ChangeButton = null;
    if (mwinw == null) {
      Log2.Error("No window");
      return false;
    }
    bool fok = true;
    // The panel spans x 145 to 495 and y 130 to 350, centred on x 320 of the 640 width.
    BackPanel = mwinw.GetFirstGroup().AddControl("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 145.0F, 130.0F, 350.0F, 220.0F);
    if (BackPanel != null) {
      BackPanel.SetFont("Main");
      BackPanel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      BackPanel.SetScale(1.0F, 1.0F);
      BackPanel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    ModeLabel = mwinw.GetFirstGroup().AddControl("ModeText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Display Mode", 150.0F, 148.0F, 135.0F, 24.0F);
    if (ModeLabel != null) {
      ModeLabel.SetFont("Main");
      ModeLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      ModeLabel.SetScale(1.0F, 1.0F);
      ModeLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      ModeLabel.SetTextKey("Startup_DisplayMode");
    } else {
      fok = false;
    }
    // The right-hand column starts at x 290; its rows sit at y 148, 184.33, 220.67 and 257, about
    // 36.33 apart. Res has no label of its own and sits in the column under Mode.
    ModeButton = mwinw.GetFirstGroup().AddControl("Mode", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290.0F, 148.0F, 198.57F, 24.0F);
    if (ModeButton != null) {
      ModeButton.SetFont("Main");
      ModeButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      ModeButton.SetScale(1.0F, 1.0F);
      ModeButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    ResButton = mwinw.GetFirstGroup().AddControl("Res", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 290.0F, 184.33F, 198.57F, 24.0F);
    if (ResButton != null) {
      ResButton.SetFont("Main");
      ResButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      ResButton.SetScale(1.0F, 1.0F);
      ResButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    FreqLabel = mwinw.GetFirstGroup().AddControl("FreqText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Frequency", 150.0F, 220.67F, 135.0F, 24.0F);
    if (FreqLabel != null) {
      FreqLabel.SetFont("Main");
      FreqLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      FreqLabel.SetScale(1.0F, 1.0F);
      FreqLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      FreqLabel.SetTextKey("Startup_Frequency");
    } else {
      fok = false;
    }
    FreqButton = mwinw.GetFirstGroup().AddControl("Freq", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 290.0F, 220.67F, 85.07F, 24.0F);
    if (FreqButton != null) {
      FreqButton.SetFont("Main");
      FreqButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      FreqButton.SetScale(1.0F, 1.0F);
      FreqButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    AaLabel = mwinw.GetFirstGroup().AddControl("AaText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Anti-Aliasing", 150.0F, 257.0F, 135.0F, 24.0F);
    if (AaLabel != null) {
      AaLabel.SetFont("Main");
      AaLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AaLabel.SetScale(1.0F, 1.0F);
      AaLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Right);
      AaLabel.SetTextKey("Startup_Antialiasing");
    } else {
      fok = false;
    }
    AaButton = mwinw.GetFirstGroup().AddControl("Aa", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 290.0F, 257.0F, 160.0F, 24.0F);
    if (AaButton != null) {
      AaButton.SetFont("Main");
      AaButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AaButton.SetScale(1.0F, 1.0F);
      AaButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    // The '?' button spans 455 to 484.46, just right of the anti-aliasing dropdown that ends at
    // 450.
    AaInfoButton = mwinw.GetFirstGroup().AddControl("AaInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 455.0F, 257.0F, 29.46F, 24.0F);
    if (AaInfoButton != null) {
      AaInfoButton.SetFont("Main");
      AaInfoButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      AaInfoButton.SetScale(1.0F, 1.0F);
      AaInfoButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
    } else {
      fok = false;
    }
    // Centred on the panel: 268.9 + 102.19/2 ≈ 320.
    ChangeButton = mwinw.GetFirstGroup().AddControl("Change", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Change", 268.9F, 310.27F, 102.19F, 23.6F);
    if (ChangeButton != null) {
      ChangeButton.SetFont("Main");
      ChangeButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
      ChangeButton.SetScale(1.0F, 1.0F);
      ChangeButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
      ChangeButton.SetTextKey("System_Change");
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
  /// Clears the group, the window and all ten controls; ActiveProfile is set separately.
  /// </summary>
  public override void Initialize()
  {
    SystemGroup = null;
    MainWindow = null;
    BackPanel = null;
    ModeLabel = null;
    ModeButton = null;
    ResButton = null;
    FreqLabel = null;
    FreqButton = null;
    AaLabel = null;
    AaButton = null;
    AaInfoButton = null;
    ChangeButton = null;
  }
}
}
