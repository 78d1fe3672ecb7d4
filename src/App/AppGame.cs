/*
 * Hosts a MonoGame game on macOS for an abstract subclass and drives that subclass's hooks from
 * Update, Draw, content loading and window resizing. Polled mouse changes and window key events
 * become UnitStatus.UnitState records, which go to the optional LogPanel first and then to
 * HandleInput. Initialise must run before MonoGame's Initialize, which starts the game and then,
 * through base.Initialize, loads content. A real client-size change releases all content and loads
 * it again. The frame rate is shared state: input wakes an idle throttle and a timed boost, and
 * quiet time lowers the rate again. It also resolves layouts, logical sizes, data folders, full
 * screen switching, orientation transforms and a content manager that disposes what it loads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using AppKit;
using Core;
using Hud;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace App
{
  public abstract class AppGame : Game
  {
    /// <summary>
    /// Matches the starting length of fpsSamples; SetFrameSmoothing can change the live count, and
    /// this constant does not follow it.
    /// </summary>
    public const int FpsSampleCount=5;
    public static int? OptionalIndex;
    public const double RepeatDelaySeconds=0.3;
    /// <summary>
    /// Game-time wait after tracking starts before the window title first shows the FPS; later
    /// title updates come every 0.1 seconds.
    /// </summary>
    private const double TitleFpsDelaySeconds=0.5;

    /// <summary>
    /// Game time of the last dispatched input; CheckIdle keeps the timed boost going while this is
    /// under 0.25 seconds old.
    /// </summary>
    private double lastInputTime;
    /// <summary>
    /// Consulted before mouse visibility changes or is read: a true answer to ShowMouse or
    /// HideMouse leaves IsMouseVisible as it is, and a non-null answer to a null query is what
    /// IsMouseVisibleNow returns.
    /// </summary>
    public NullableBoolFilter MouseVisibilityFilter;
    public TextRenderer Canvas;
    public TextRenderer.FontSettings CanvasSettings;
    public ScreenScaler ViewportManager;
    public SpriteRenderer SceneRenderer;
    private bool firstLoadDone;
    private bool fpsTracking;
    private bool showFpsInTitle;
    private double nextTitleUpdate;
    public LogPanel Overlay;
    public ShutdownHandler ShutdownRequested;
    public bool IsPaused;
    /// <summary>
    /// Seconds of total game time, set at each Update; EndTimeMeasure can move it forward between
    /// updates from a stopwatch.
    /// </summary>
    public double GameTime;
    /// <summary>
    /// Mean of fpsSamples, updated only while fpsTracking is on.
    /// </summary>
    public float AverageFps;
    public readonly string RegionCode;
    private bool useJapaneseFont;
    private double targetFps;
    private double currentFps;
    /// <summary>
    /// Null when no timed boost is configured; SetTimedFps creates it and CancelTimedStep or
    /// ResetFixedStep clears it.
    /// </summary>
    private TimedStepState timedStep;
    /// <summary>
    /// Set by SetVsyncPreference; when on, drawing stops once activeFrames runs out, and the rate
    /// drops to 4 fps until input or activation arrives.
    /// </summary>
    private bool throttleWhenIdle;
    /// <summary>
    /// Frames left to draw before idle throttling kicks in; ApplyFrameRate refills it and
    /// ShouldRender spends it.
    /// </summary>
    private int activeFrames;
    /// <summary>
    /// Set once the main window has been found or the two-second search has given up;
    /// OnClientSizeChanged releases and reloads content only after that.
    /// </summary>
    private bool mainWindowChecked;
    private DateTime? mainWindowDeadline;
    private AssetCache assetCache;
    public FontSetupHandler FontSetup;
    public Stopwatch FrameTimer;
    public double TimerBaseTime;
    /// <summary>
    /// Id handed out by BeginTimeMeasure; only the latest id is accepted by EndTimeMeasure and
    /// StopTimeMeasure.
    /// </summary>
    public int FrameCounter;
    public string AppDataPath;
    public string SharedDataPath;
    public string PublicSharedPath;
    /// <summary>
    /// Caches that the public folder was seen to exist, so EnsurePublicFolder skips the disk check.
    /// </summary>
    public bool PublicPathReady;
    private bool shiftDown;
    private bool controlDown;
    private bool altDown;
    private bool commandDown;
    /// <summary>
    /// Earliest wall-clock time at which TryConsumeKey may report a held key again; null when no
    /// key is being held.
    /// </summary>
    private DateTime? keyRepeatTime;
    internal GraphicsDeviceManager graphicsManager;
    private StartupSettings startupSettings;
    /// <summary>
    /// Window position saved by EnterFullScreen for ExitFullScreen to restore.
    /// </summary>
    private Point? windowedPosition;
    /// <summary>
    /// Position to apply after the next client-size change, set by ExitFullScreen and cleared once
    /// applied.
    /// </summary>
    private Point? pendingWindowPosition;
    private ScreenOrientation orientation;
    private ScreenOrientation baseOrientation;
    private DateTime? notTestedWarningTime;

    private Vector2 mousePosition=Vector2.Zero;
    /// <summary>
    /// UseDefaultFont passes this as the scale argument of ConfigureFont, ShadowOffset as the
    /// offset, NotesOffsetY as the spacing and NotesScale as the line height scale.
    /// </summary>
    public readonly Vector2 MainFontPosition=new Vector2(0.23f,0.26f);
    public readonly Vector2 ShadowOffset=new Vector2(-1f,-2.2f);
    public readonly float NotesOffsetY=-14f;
    public readonly float NotesScale=0.7f;
    private int fpsSampleCount=5;
    private float[] fpsSamples=new float[5];
    /// <summary>
    /// Last client bounds seen; Update and OnClientSizeChanged compare against it to tell a real
    /// size change from a repeat.
    /// </summary>
    private Rectangle lastClientBounds=Rectangle.Empty;
    public float FpsValue=60f;
    /// <summary>
    /// Holds the elapsed seconds of the last Update rather than a fixed setting; FpsValue is its
    /// reciprocal, so 0.02 gives 50.
    /// </summary>
    public float FixedStepSeconds=0.016666668f;
    /// <summary>
    /// True until the first LoadContent, which also reads the window orientation.
    /// </summary>
    private bool firstLoad=true;
    public KeyboardState KeyboardState=Keyboard.GetState();
    private DateTime lastDisplayModeChange=DateTime.MinValue;

    public event ContentLoadHandler ContentLoaded;
    public event UnloadHandler ContentUnloaded;
    public event ResizeHandler Resized;
    public event OrientationHandler OrientationChanged;
    public event UpdateHandler Updated;
    public event DrawHandler Drawn;

    /// <summary>
    /// Subclass hooks as this class calls them: StartGame in Initialize, PauseGame after the
    /// content handlers in LoadAll, CanContinue once after the first load, StopGame in ReleaseAll,
    /// CloseGame after Resized, RefreshView after orientation changes, UpdateFrame every Update,
    /// Draw2 for each drawn frame and screenshot, HandleInput for input the log panel did not take,
    /// and OnActivated, OnDeactivate and OnExit from the game events. False results from StartGame,
    /// PauseGame and UpdateFrame are logged as fatal.
    /// </summary>
    protected abstract StartupSettings GetStartupSettings();
    protected abstract bool StartGame();
    protected abstract bool PauseGame();
    protected abstract void StopGame();
    protected abstract bool CanContinue();
    protected abstract void CloseGame();
    protected abstract void RefreshView();
    protected abstract bool UpdateFrame();
    protected abstract void Draw2();
    protected abstract bool HandleInput(in UnitStatus.UnitState state);
    protected abstract void OnActivated();
    protected abstract void OnDeactivate();
    protected abstract void OnExit();

    /// <summary>
    /// Runs before any graphics exist: the data folders are resolved and created here, and font
    /// settings are prepared so CanvasSettings already exists when content loads.
    /// </summary>
    public AppGame(bool useDefaultAppData,FolderLocation? appDataLocation,string appDataCompany,string appDataName,bool useCommonSharedData,FolderLocation? sharedDataLocation,string sharedDataName,StartMode startMode=StartMode.Standard)
    {
      // Two-letter ISO code of the current region, such as JP.
      RegionCode=RegionInfo.CurrentRegion.TwoLetterISORegionName;
      // Makes invariant culture the default for threads that have not set their own, so their
      // number formatting and parsing do not follow the user's locale.
      CultureInfo.DefaultThreadCurrentCulture=CultureInfo.InvariantCulture;
      SetupDataFolders(useDefaultAppData,appDataLocation,appDataCompany,appDataName,useCommonSharedData,sharedDataLocation,sharedDataName);
      if(startMode==StartMode.WithLogPanel)
      {
        // Only this start mode creates the log panel; DispatchInput offers every input to it
        // before the game.
        Overlay=new LogPanel(this);
      }
      Content.RootDirectory="Content";
      // useJapaneseFont is still false and no region is given, so this always selects the default
      // content font.
      LoadFontFromPath(null);
    }

    #region Handlers
    /// <summary>
    /// LoadAll calls each ContentLoaded handler separately, so a handler that returns false is
    /// logged and the remaining handlers still run.
    /// </summary>
    public void AddContentLoadHandler(ContentLoadHandler handler)
    {
      ContentLoaded+=handler;
    }

    public void RemoveContentLoadHandler(ContentLoadHandler handler)
    {
      ContentLoaded-=handler;
    }

    public void AddUnloadHandler(UnloadHandler handler)
    {
      ContentUnloaded+=handler;
    }

    public void RemoveUnloadHandler(UnloadHandler handler)
    {
      ContentUnloaded-=handler;
    }

    public void AddResizeHandler(ResizeHandler handler)
    {
      Resized+=handler;
    }

    public void RemoveResizeHandler(ResizeHandler handler)
    {
      Resized-=handler;
    }

    public void AddDrawHandler(DrawHandler handler)
    {
      Drawn+=handler;
    }

    public void RemoveDrawHandler(DrawHandler handler)
    {
      Drawn-=handler;
    }
    #endregion

    #region Layout
    /// <summary>
    /// An explicit layout is returned as given. Otherwise a desktop or unknown platform gives
    /// Desktop, and a mobile one combines PlatformDetector's tablet check with the stored
    /// orientation: a tablet in LandscapeRight gives TabletLandscape. An Unset orientation falls to
    /// Desktop.
    /// </summary>
    public Layout GetLayout(Layout layout=Layout.Unset)
    {
      if(layout!=Layout.Unset)
      {
        return layout;
      }
      if(PlatformDetector.IsDesktopOrUnset())
      {
        return Layout.Desktop;
      }
      bool tablet=PlatformDetector.IsTabletActive();
      switch(GetCurrentOrientation())
      {
        case ScreenOrientation.Portrait:
        case ScreenOrientation.PortraitUpsideDown:
          return tablet ? Layout.TabletPortrait : Layout.PhonePortrait;
        case ScreenOrientation.LandscapeLeft:
        case ScreenOrientation.LandscapeRight:
          return tablet ? Layout.TabletLandscape : Layout.PhoneLandscape;
        default:
          return Layout.Desktop;
      }
    }

    public bool IsMobile(Layout layout=Layout.Unset)
    {
      // Relies on enum order: every layout after Desktop, values 1 to 4, is a phone or tablet one.
      return GetLayout(layout)>Layout.Desktop;
    }

    public bool IsPhone(Layout layout)
    {
      Layout resolved=GetLayout(layout);
      return resolved==Layout.PhonePortrait || resolved==Layout.PhoneLandscape;
    }

    public bool IsPhonePortrait(Layout layout)
    {
      return GetLayout(layout)==Layout.PhonePortrait;
    }

    public bool IsTablet(Layout layout)
    {
      Layout resolved=GetLayout(layout);
      return resolved==Layout.TabletPortrait || resolved==Layout.TabletLandscape;
    }

    public bool IsPortrait(Layout layout=Layout.Unset)
    {
      Layout resolved=GetLayout(layout);
      // Desktop counts as portrait here, so for one layout IsPortrait and IsLandscape never both
      // return true.
      return resolved==Layout.Desktop || resolved==Layout.PhonePortrait || resolved==Layout.TabletPortrait;
    }

    public bool IsLandscape(Layout layout=Layout.Unset)
    {
      Layout resolved=GetLayout(layout);
      return resolved==Layout.PhoneLandscape || resolved==Layout.TabletLandscape;
    }

    /// <summary>
    /// Phone landscape is the one layout whose default button style is enlarged (scale 1.1 in
    /// ButtonStyler.ApplyButtonStyle).
    /// </summary>
    public bool IsLargeButtons()
    {
      return GetLayout()==Layout.PhoneLandscape;
    }

    /// <summary>
    /// Logical canvas width is 320 or 480 for phone portrait or landscape and 768 or 1024 for
    /// tablet. A desktop layout is logged as an error and gets 640, which pairs with 480 from
    /// GetLogicalHeight.
    /// </summary>
    public int GetLogicalWidth(Layout layout)
    {
      if(!IsMobile(layout))
      {
        Log2.Error("Not mobile.");
        return 640;
      }
      if(IsTablet(layout))
      {
        return IsPortrait(layout) ? 768 : 1024;
      }
      return IsPortrait(layout) ? 320 : 480;
    }

    public int GetLogicalHeight(Layout layout)
    {
      if(!IsMobile(layout))
      {
        Log2.Error("Not mobile.");
        return 480;
      }
      if(IsTablet(layout))
      {
        return IsPortrait(layout) ? 1024 : 768;
      }
      return IsPortrait(layout) ? 480 : 320;
    }

    /// <summary>
    /// Width over height: phone landscape gives 480/320 = 1.5, while desktop gives 640/480 ≈ 1.333
    /// after two logged errors.
    /// </summary>
    public float GetAspectRatio(Layout layout)
    {
      return (float)GetLogicalWidth(layout)/(float)GetLogicalHeight(layout);
    }

    /// <summary>
    /// Give exactly one of width or height. The other follows the layout's width/height ratio. For
    /// phone portrait the ratio is 0.667, so width 300 gives height 450. Each max limit then scales
    /// both sides down together. Giving both or neither is reported and returns 10 by 10×ratio.
    /// </summary>
    public Engine.Size ComputeSize(float? width,float? height,float? maxWidth,float? maxHeight,Layout layout=Layout.Unset)
    {
      float aspect=GetAspectRatio(layout);
      float w,h;
      if(width.HasValue && !height.HasValue)
      {
        w=width.Value;
        h=width.Value/aspect;
      }
      else if(height.HasValue && !width.HasValue)
      {
        h=height.Value;
        w=height.Value*aspect;
      }
      else
      {
        Log2.ReportNotSupported(null);
        return new Engine.Size(10f,10f*aspect);
      }
      // The width limit is applied first and the height limit second, each keeping the ratio:
      // phone portrait width 300 gives 300×450, and maxHeight 300 then turns that into 200×300.
      if(maxWidth.HasValue && w>maxWidth.Value)
      {
        h=h*maxWidth.Value/w;
        w=maxWidth.Value;
      }
      if(maxHeight.HasValue && h>maxHeight.Value)
      {
        w=w*maxHeight.Value/h;
        h=maxHeight.Value;
      }
      return new Engine.Size(w,h);
    }

    /// <summary>
    /// Uses the screen's height-to-width ratio from ViewportManager rather than a layout: with a
    /// ratio of 0.75, width 800 gives height 600. When both sides are given, one is kept and the
    /// other derived. With preferHeightWhenTall, a ratio of 1 or more keeps the height and a
    /// smaller one the width. Without it, a ratio of 1 or less keeps the height and a larger one
    /// the width. The max limits then apply as in ComputeSize.
    /// </summary>
    public Engine.Size ComputeSizeWithPreference(float? width,float? height,float? maxWidth,float? maxHeight,bool preferHeightWhenTall)
    {
      float aspect=ViewportManager.inverseAspectRatio;
      float w,h;
      if(width.HasValue && !height.HasValue)
      {
        w=width.Value;
        h=width.Value*aspect;
      }
      else if(height.HasValue && !width.HasValue)
      {
        h=height.Value;
        w=height.Value/aspect;
      }
      else if(preferHeightWhenTall)
      {
        if(aspect>=1f)
        {
          h=height.Value;
          w=height.Value/aspect;
        }
        else
        {
          w=width.Value;
          h=width.Value*aspect;
        }
      }
      else if(aspect<=1f)
      {
        h=height.Value;
        w=height.Value/aspect;
      }
      else
      {
        w=width.Value;
        h=width.Value*aspect;
      }
      if(maxWidth.HasValue && w>maxWidth.Value)
      {
        h=h*maxWidth.Value/w;
        w=maxWidth.Value;
      }
      if(maxHeight.HasValue && h>maxHeight.Value)
      {
        w=w*maxHeight.Value/h;
        h=maxHeight.Value;
      }
      return new Engine.Size(w,h);
    }
    #endregion

    #region Input
    /// <summary>
    /// Assigned by HookInputEvents during Initialize; until then, polled mouse changes and key
    /// events reach no handler.
    /// </summary>
    private MouseButtonCallback MouseButtonEventCB;
    private MouseMoveCallback MouseMoveEventCB;
    private MouseWheelCallback MouseWheelEventCB;
    private KeyCallback KeyEventCB;
    private MouseState lastMouseState;
    /// <summary>
    /// Keys currently held according to window KeyDown and KeyUp events, used to mark repeats.
    /// </summary>
    private readonly HashSet<Keys> keysHeld=new HashSet<Keys>();

    private void HookInputEvents()
    {
      MouseButtonEventCB=OnMouseButton;
      MouseMoveEventCB=OnMouseMove;
      MouseWheelEventCB=OnMouseWheel;
      KeyEventCB=OnKey;
    }

    /// <summary>
    /// Skipped while the window is inactive, so the boost neither starts nor ends in the
    /// background. Input within the last 0.25 seconds of game time extends the boost; otherwise an
    /// expired boost falls back to the base rate.
    /// </summary>
    private void CheckIdle()
    {
      if(!IsActive)
      {
        return;
      }
      if(GameTime-lastInputTime<0.25)
      {
        BoostTimedStep();
        return;
      }
      RelaxTimedStep();
    }

    public Vector2 GetRawMousePosition()
    {
      return new Vector2(mousePosition.X,mousePosition.Y);
    }

    /// <summary>
    /// Multiplies window pixels by ViewportManager.inverseScale; before ViewportManager exists, the
    /// raw position is returned.
    /// </summary>
    public Vector2 GetScaledMousePosition()
    {
      if(ViewportManager==null)
      {
        return GetRawMousePosition();
      }
      return new Vector2(mousePosition.X*ViewportManager.inverseScale.X,mousePosition.Y*ViewportManager.inverseScale.Y);
    }

    /// <summary>
    /// Half-open test on the raw window position: the left and top edges count as inside, the right
    /// and bottom edges do not.
    /// </summary>
    public bool IsPointInArea(in Engine.Dimension area)
    {
      return mousePosition.X>=area.X && mousePosition.Y>=area.Y
        && mousePosition.X<area.Right && mousePosition.Y<area.Bottom;
    }

    /// <summary>
    /// Turns the change in the polled mouse state since the last update into move, button and
    /// wheel events, in that order. Buttons are numbered 0 left, 1 right, 2 middle, 3 and 4 the
    /// extra buttons. The wheel delta is in MonoGame's units of 120 per notch.
    /// </summary>
    private void PollMouseEvents()
    {
      MouseState state=Mouse.GetState();
      // The first poll compares against a default MouseState, so it reports a move for any cursor
      // away from 0,0 and a wheel event for any non-zero wheel total.
      MouseState last=lastMouseState;
      lastMouseState=state;
      if(state.X!=last.X || state.Y!=last.Y)
      {
        MouseMoveEventCB?.Invoke(state.X,state.Y);
      }
      Microsoft.Xna.Framework.Input.ButtonState[] now={state.LeftButton,state.RightButton,state.MiddleButton,state.XButton1,state.XButton2};
      Microsoft.Xna.Framework.Input.ButtonState[] before={last.LeftButton,last.RightButton,last.MiddleButton,last.XButton1,last.XButton2};
      for(int i=0;i<now.Length;i++)
      {
        if(now[i]!=before[i])
        {
          MouseButtonEventCB?.Invoke((byte)i,now[i]==Microsoft.Xna.Framework.Input.ButtonState.Pressed,state.X,state.Y);
        }
      }
      // Wheel values are running totals, so the difference from the previous poll is the movement
      // since then.
      int wheelX=state.HorizontalScrollWheelValue-last.HorizontalScrollWheelValue;
      int wheelY=state.ScrollWheelValue-last.ScrollWheelValue;
      if(wheelX!=0 || wheelY!=0)
      {
        MouseWheelEventCB?.Invoke(wheelX,wheelY);
      }
    }

    /// <summary>
    /// A key-down for a key that is already held is a repeat.
    /// </summary>
    private void OnWindowKeyDown(object sender,InputKeyEventArgs e)
    {
      // HashSet.Add returns false when the key is already present, and that is what marks the
      // press as a repeat.
      bool repeat=!keysHeld.Add(e.Key);
      KeyEventCB?.Invoke(e.Key,true,repeat);
    }

    private void OnWindowKeyUp(object sender,InputKeyEventArgs e)
    {
      // Removing the key makes its next press count as a first press.
      keysHeld.Remove(e.Key);
      KeyEventCB?.Invoke(e.Key,false,false);
    }

    /// <summary>
    /// Packs a button change into a Complete state, with the button index from PollMouseEvents in
    /// Bearing and the pressed flag in IsDocked. Events that arrive while inactive are dropped
    /// without updating the stored position.
    /// </summary>
    private void OnMouseButton(byte button,bool down,float x,float y)
    {
      if(!IsActive)
      {
        return;
      }
      mousePosition.X=x;
      mousePosition.Y=y;
      UnitStatus.UnitState state=default(UnitStatus.UnitState);
      state.Mode=UnitStatus.UnitStateKind.Complete;
      state.Bearing=(sbyte)button;
      state.IsDocked=down;
      state.Position=new Vector2(x,y);
      DispatchInput(in state);
    }

    private void OnMouseMove(float x,float y)
    {
      if(!IsActive)
      {
        return;
      }
      mousePosition.X=x;
      mousePosition.Y=y;
      UnitStatus.UnitState state=default(UnitStatus.UnitState);
      state.Mode=UnitStatus.UnitStateKind.Position;
      state.Position=new Vector2(x,y);
      DispatchInput(in state);
    }

    private void OnMouseWheel(float x,float y)
    {
      if(!IsActive)
      {
        return;
      }
      UnitStatus.UnitState state=default(UnitStatus.UnitState);
      state.Mode=UnitStatus.UnitStateKind.Speed;
      // One 120-unit notch gives Speed 1, and two notches within one poll give 2; horizontal
      // movement in x is not passed on.
      state.Speed=y/120f;
      DispatchInput(in state);
    }

    /// <summary>
    /// Every input event passes through here. It stamps lastInputTime for CheckIdle and calls
    /// ApplyFrameRate, which restarts the idle countdown. If the LogPanel reports that it handled
    /// the state, the game's HandleInput never sees it.
    /// </summary>
    private void DispatchInput(in UnitStatus.UnitState state)
    {
      lastInputTime=GameTime;
      ApplyFrameRate();
      if(Overlay!=null && Overlay.HandleInput(in state))
      {
        return;
      }
      HandleInput(in state);
    }

    public void ShowMouse()
    {
      if(MouseVisibilityFilter?.Invoke(true)==true)
      {
        return;
      }
      IsMouseVisible=true;
    }

    public void HideMouse()
    {
      if(MouseVisibilityFilter?.Invoke(false)==true)
      {
        return;
      }
      IsMouseVisible=false;
    }

    public bool IsMouseVisibleNow()
    {
      bool? visible=MouseVisibilityFilter?.Invoke(null);
      if(visible.HasValue)
      {
        return visible.Value;
      }
      return IsMouseVisible;
    }
    #endregion

    /// <summary>
    /// Must run before MonoGame calls Initialize, which uses the startupSettings, SceneRenderer and
    /// graphicsManager set up here. The graphics manager comes first, and the renderers are built
    /// after it. This Canvas is replaced by CreateCanvas when LoadAll runs.
    /// </summary>
    internal void Initialise()
    {
      CreateGraphicsManager();
      ViewportManager=new ScreenScaler(this);
      SceneRenderer=new SpriteRenderer(this);
      SceneRenderer.SetDepthEnabled(false);
      LogGraphicsInfo();
      Canvas=new TextRenderer(this);
      Overlay?.ReloadFromHost();
    }

    #region Fonts
    /// <summary>
    /// Picks the Japanese font when ConfigureFullScreen has set the flag or the region is exactly
    /// "JP" in a null-safe comparison; any other value, null included, gives the default font.
    /// </summary>
    public void LoadFontFromPath(string region=null)
    {
      if(useJapaneseFont || StringExtensions.EqualsNullSafe(region,"JP"))
      {
        UseJapaneseFont();
        return;
      }
      UseDefaultFont();
    }

    /// <summary>
    /// If the Japanese flag is set, this is reported as an internal error, but the default font is
    /// configured anyway.
    /// </summary>
    public void UseDefaultFont()
    {
      if(useJapaneseFont)
      {
        Log2.ReportInternalError(null);
      }
      ConfigureFont(TextRenderer.FontSourceKind.Content,"Graphics/MainFont",null,MainFontPosition,ShadowOffset,NotesOffsetY,NotesScale,100,0,0,null,null,null);
    }

    /// <summary>
    /// Loads a TrueType file at run time instead of a content font; settings given as null keep
    /// their earlier values.
    /// </summary>
    public void UseJapaneseFont()
    {
      ConfigureFont(TextRenderer.FontSourceKind.Dynamic,PlatformDetector.AssetsFolder+"/Fonts/NotoSansCJK.ttf",null,new Vector2(0.17f,0.18f),new Vector2(0f,0f),0f,1f,100,1,0,new Engine.IVector2d(4,6),0.8f,null);
    }

    /// <summary>
    /// Sets the flag that LoadFontFromPath checks and switches to the Japanese font at once.
    /// Passing false clears the flag and leaves the current font settings unchanged.
    /// </summary>
    public void ConfigureFullScreen(bool useJapanese=true)
    {
      useJapaneseFont=useJapanese;
      if(useJapanese)
      {
        UseJapaneseFont();
      }
    }
    #endregion

    #region Frame rate
    /// <summary>
    /// Zero and negative rates are reported and change nothing. Fixed time steps are also turned
    /// on, so MonoGame calls Update at this rate: 60 gives a step of about 16.7 ms.
    /// </summary>
    public void SetTargetFps(double fps=60d)
    {
      if(fps<=0d)
      {
        Log2.ReportIncorrectParameters(null);
        return;
      }
      targetFps=fps;
      SetFrameRate(targetFps);
    }

    /// <summary>
    /// Changes only the running rate and leaves targetFps alone, which lets ShouldRender drop to 4
    /// fps and ApplyFrameRate later restore the target.
    /// </summary>
    private void SetFrameRate(double fps)
    {
      currentFps=fps;
      TargetElapsedTime=TimeSpan.FromSeconds(1d/fps);
      if(!IsFixedTimeStep)
      {
        IsFixedTimeStep=true;
      }
    }

    /// <summary>
    /// Switches MonoGame to variable time steps and drops any timed boost without restoring its
    /// base rate.
    /// </summary>
    public void ResetFixedStep()
    {
      if(IsFixedTimeStep)
      {
        IsFixedTimeStep=false;
      }
      timedStep=null;
    }

    /// <summary>
    /// Starts at baseFps. CheckIdle raises the rate to boostFps on input and returns it to baseFps
    /// once boostSeconds pass with no new input, so the defaults give 60 normally and 180 for one
    /// second after the latest input.
    /// </summary>
    public void SetTimedFps(double baseFps=60d,double boostFps=180d,double boostSeconds=1d)
    {
      timedStep=new TimedStepState()
      {
        BaseFps=baseFps,
        BoostFps=boostFps,
        BoostSeconds=boostSeconds,
        BoostUntil=null
      };
      SetTargetFps(baseFps);
    }

    public void CancelTimedStep()
    {
      if(timedStep==null)
      {
        return;
      }
      SetTargetFps(timedStep.BaseFps);
      timedStep=null;
    }

    private void BoostTimedStep()
    {
      if(timedStep==null)
      {
        return;
      }
      // Only the first boost changes the rate; later calls just move the end time forward from
      // now.
      if(!timedStep.BoostUntil.HasValue)
      {
        SetTargetFps(timedStep.BoostFps);
      }
      timedStep.BoostUntil=DateTime.Now.AddSeconds(timedStep.BoostSeconds);
    }

    private void RelaxTimedStep()
    {
      if(timedStep==null)
      {
        return;
      }
      // The boost ends on wall-clock time, not game time.
      if(timedStep.BoostUntil.HasValue && DateTime.Now>timedStep.BoostUntil.Value)
      {
        SetTargetFps(timedStep.BaseFps);
        timedStep.BoostUntil=null;
      }
    }

    public void RestartTimedStep()
    {
      BoostTimedStep();
    }

    /// <summary>
    /// Sets the idle-throttling flag that ApplyFrameRate and ShouldRender read; turning it on
    /// starts a full active period at once.
    /// </summary>
    public void SetVsyncPreference(bool enable=true)
    {
      throttleWhenIdle=enable;
      ApplyFrameRate();
    }

    public void ApplyFrameRate()
    {
      if(throttleWhenIdle)
      {
        // The cast applies before the multiply: a target of 59.94 gives 59×2 = 118 frames, about
        // two seconds at that rate, before ShouldRender drops to 4 fps.
        activeFrames=(int)targetFps*2;
        if(currentFps!=targetFps)
        {
          SetFrameRate(targetFps);
        }
      }
    }

    /// <summary>
    /// With throttling off, every frame renders. With it on, each counted frame spends one of
    /// activeFrames. The frame that reaches zero still renders and drops the rate to 4 fps. From
    /// then on, Draw skips its work until input or activation calls ApplyFrameRate. A check with
    /// countFrame false never spends a frame.
    /// </summary>
    private bool ShouldRender(bool countFrame)
    {
      if(!throttleWhenIdle)
      {
        return true;
      }
      if(activeFrames>0)
      {
        if(!countFrame)
        {
          return true;
        }
        activeFrames--;
        if(activeFrames==0 && currentFps!=4d)
        {
          SetFrameRate(4d);
        }
        return true;
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Order matters here. The window position and event hooks go in before orientation is read
    /// from the window. Input callbacks and the sprite batch exist before StartGame.
    /// base.Initialize, which in MonoGame loads content, comes after StartGame. A false StartGame
    /// is logged as fatal.
    /// </summary>
    protected override void Initialize()
    {
      ShowMouse();
      ApplyMultiSampling();
      if(startupSettings.WindowPosition.HasValue)
      {
        Window.Position=new Point(startupSettings.WindowPosition.Value.X,startupSettings.WindowPosition.Value.Y);
      }
      Activated+=OnGameActivated;
      Deactivated+=OnGameDeactivated;
      Exiting+=OnGameExiting;
      Window.AllowUserResizing=true;
      Window.ClientSizeChanged+=OnClientSizeChanged;
      Window.OrientationChanged+=OnWindowOrientationChanged;
      Window.KeyDown+=OnWindowKeyDown;
      Window.KeyUp+=OnWindowKeyUp;
      ConfigurePlatformWindow();
      // Reads the window's orientation once, so layout queries have a value before the first
      // resize or orientation event.
      OnWindowOrientationChanged(this,null);
      HookInputEvents();
      SceneRenderer.CreateSpriteBatch();
      if(!StartGame())
      {
        Log2.Fatal("Could not initialise the app.");
      }
      base.Initialize();
      // The version check only produces a log line; start-up goes on either way.
      string sdlVersion=null;
      if(!GraphicsDevice.SDL_CheckUsingCorrectVersion(ref sdlVersion))
      {
        Log2.Error("Unexpected SDL version: "+sdlVersion);
      }
    }

    #region Main window
    /// <summary>
    /// Called from every Update until it finishes. The first call sets a two-second deadline, and
    /// each later call looks quietly for the AppKit main window. When found, FullScreenNone is
    /// added so macOS native full screen is not offered for it. After the deadline, one error is
    /// logged and the search stops. Either way mainWindowChecked is set.
    /// </summary>
    private void TrySetupMainWindow()
    {
      if(mainWindowChecked)
      {
        return;
      }
      if(!mainWindowDeadline.HasValue)
      {
        mainWindowDeadline=DateTime.Now.AddSeconds(2d);
      }
      if(DateTime.Now>=mainWindowDeadline.Value)
      {
        Log2.Error("Giving up trying to get game window.");
        mainWindowChecked=true;
        return;
      }
      NSWindow window=GetMainWindow(true);
      if(window==null)
      {
        return;
      }
      mainWindowChecked=true;
      try
      {
        window.CollectionBehavior|=NSWindowCollectionBehavior.FullScreenNone;
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
      }
    }

    /// <summary>
    /// Returns null when there is no main window or AppKit throws; quiet suppresses only the
    /// missing-window message, not the exception log.
    /// </summary>
    public NSWindow GetMainWindow(bool quiet=false)
    {
      try
      {
        if(NSApplication.SharedApplication.MainWindow==null)
        {
          if(!quiet)
          {
            Log2.Error("No main window.");
          }
          return null;
        }
        return NSApplication.SharedApplication.MainWindow;
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        return null;
      }
    }

    /// <summary>
    /// Brings the app to the front even while another app is active, then makes the window key and
    /// orders it to the front; a missing window is logged and nothing happens.
    /// </summary>
    public void ActivateWindow()
    {
      NSWindow window=GetMainWindow(false);
      if(window==null)
      {
        return;
      }
      try
      {
        NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
        window.MakeKeyAndOrderFront(window);
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
      }
    }

    /// <summary>
    /// Restarts the idle countdown when the window regains focus, so a throttled loop draws again.
    /// </summary>
    private void OnGameActivated(object sender,EventArgs args)
    {
      ApplyFrameRate();
      OnActivated();
    }

    private void OnGameDeactivated(object sender,EventArgs args)
    {
      OnDeactivate();
    }

    private void OnGameExiting(object sender,EventArgs args)
    {
      OnExit();
    }
    #endregion

    public ScreenScaler GetGameData()
    {
      Log2.Assert(ViewportManager!=null,"");
      return ViewportManager;
    }

    public SpriteRenderer GetSceneRenderer()
    {
      Log2.Assert(SceneRenderer!=null,"");
      return SceneRenderer;
    }

    /// <summary>
    /// Created on first request with the same services and root directory as Content; what it loads
    /// is tracked and disposed by ReleaseAll.
    /// </summary>
    public ContentManager GetContentManager()
    {
      if(assetCache==null)
      {
        assetCache=new AssetCache(Content.ServiceProvider,Content.RootDirectory);
      }
      return assetCache;
    }

    public DisplayModeCollection GetDisplayModes()
    {
      return GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
    }

    public void Reserved()
    {
    }

    #region Content
    /// <summary>
    /// Only the first call re-reads the window orientation before loading.
    /// </summary>
    protected override void LoadContent()
    {
      if(firstLoad)
      {
        OnWindowOrientationChanged(this,null);
        firstLoad=false;
      }
      LoadAll();
    }

    /// <summary>
    /// Rebuilds the canvas from CanvasSettings, lets each ContentLoaded handler load its content,
    /// then calls PauseGame, where false is fatal. The first pass also calls
    /// SceneRenderer.OnResetComplete and CanContinue, whose result is ignored. It ends by
    /// restarting the idle countdown. OnClientSizeChanged calls this after ReleaseAll, so handlers
    /// must cope with loading again.
    /// </summary>
    public void LoadAll()
    {
      CreateCanvas();
      if(ContentLoaded!=null)
      {
        // GetInvocationList runs the handlers one at a time, so each false result is logged with
        // its own method instead of only the last handler's result being seen.
        foreach(ContentLoadHandler handler in ContentLoaded.GetInvocationList())
        {
          if(!handler())
          {
            Log2.Error("Did not load content for "+handler.Method?.ToString());
          }
        }
      }
      if(!PauseGame())
      {
        Log2.Fatal("Could not load resources.");
      }
      if(!firstLoadDone)
      {
        SceneRenderer.OnResetComplete();
        firstLoadDone=true;
        CanContinue();
      }
      ApplyFrameRate();
    }

    /// <summary>
    /// Creates CanvasSettings on first use, then overwrites only the fields whose argument is
    /// non-null. fontSize, outline and blur default to 100, 0 and 0 rather than null, so each call
    /// resets them unless the caller passes null. Changes take effect the next time CreateCanvas
    /// runs.
    /// </summary>
    public void ConfigureFont(TextRenderer.FontSourceKind kind,string fontPath,string texturePath,Vector2? scale=null,Vector2? offset=null,float? spacing=null,float? lineHeightScale=null,int? fontSize=100,int? outline=0,int? blur=0,Engine.IVector2d? textureSize=null,float? padding=null,bool? premultiplied=null)
    {
      if(CanvasSettings==null)
      {
        CanvasSettings=new TextRenderer.FontSettings(fontPath);
      }
      // The source kind is always replaced, unlike the optional fields below.
      CanvasSettings.LoadType=kind;
      if(fontPath!=null)
      {
        CanvasSettings.FontPath=fontPath;
      }
      if(texturePath!=null)
      {
        CanvasSettings.TexturePath=texturePath;
      }
      if(scale.HasValue)
      {
        CanvasSettings.Scale=scale.Value;
      }
      if(offset.HasValue)
      {
        CanvasSettings.Offset=offset.Value;
      }
      if(spacing.HasValue)
      {
        CanvasSettings.Spacing=spacing.Value;
      }
      if(lineHeightScale.HasValue)
      {
        CanvasSettings.LineHeightScale=lineHeightScale.Value;
      }
      if(fontSize.HasValue)
      {
        CanvasSettings.FontSize=fontSize.Value;
      }
      if(outline.HasValue)
      {
        CanvasSettings.Outline=outline.Value;
      }
      if(blur.HasValue)
      {
        CanvasSettings.Blur=blur.Value;
      }
      if(textureSize.HasValue)
      {
        CanvasSettings.TextureSize=textureSize.Value;
      }
      if(padding.HasValue)
      {
        CanvasSettings.Padding=padding.Value;
      }
      if(premultiplied.HasValue)
      {
        CanvasSettings.Premultiplied=premultiplied.Value;
      }
    }

    /// <summary>
    /// Each call builds a new TextRenderer. The substitutions map the euro sign, baht and bitcoin
    /// signs (both to one code point), superscript 0 and 4 to 9, superscript minus and Greek
    /// capital Xi to single code points U+0080 to U+008A, and curly quotes to straight ones.
    /// FontSetup runs after the substitutions and before LoadFont, so it can still adjust the
    /// renderer before the font is read.
    /// </summary>
    private void CreateCanvas()
    {
      Canvas=new TextRenderer(this,CanvasSettings);
      Canvas.AddSubstitution('€','\u0080');
      Canvas.AddSubstitution('฿','\u0081');
      Canvas.AddSubstitution('₿','\u0081');
      Canvas.AddSubstitution('⁰','\u0082');
      Canvas.AddSubstitution('⁴','\u0083');
      Canvas.AddSubstitution('⁵','\u0084');
      Canvas.AddSubstitution('⁶','\u0085');
      Canvas.AddSubstitution('⁷','\u0086');
      Canvas.AddSubstitution('⁸','\u0087');
      Canvas.AddSubstitution('⁹','\u0088');
      Canvas.AddSubstitution('⁻','\u0089');
      Canvas.AddSubstitution('Ξ','\u008A');
      Canvas.AddSubstitution('‘','\'');
      Canvas.AddSubstitution('’','\'');
      Canvas.AddSubstitution('“','"');
      Canvas.AddSubstitution('”','"');
      FontSetup?.Invoke(Canvas);
      Canvas.LoadFont();
    }

    public void ReloadCanvas()
    {
      CreateCanvas();
    }

    protected override void UnloadContent()
    {
      ReleaseAll();
    }

    /// <summary>
    /// Order: the game stops first, then unload handlers run while the old canvas still exists,
    /// then the canvas reference is dropped and the assets tracked by the content manager are
    /// disposed.
    /// </summary>
    public void ReleaseAll()
    {
      StopGame();
      ContentUnloaded?.Invoke();
      Canvas=null;
      if(assetCache!=null)
      {
        assetCache.Unload();
      }
    }

    /// <summary>
    /// False when no device exists yet or the device has lost resources or content or has been
    /// disposed.
    /// </summary>
    public bool IsGraphicsReady()
    {
      if(GraphicsDevice==null)
      {
        return false;
      }
      if(GraphicsDevice.ResourcesLost || GraphicsDevice.IsContentLost || GraphicsDevice.IsDisposed)
      {
        return false;
      }
      return true;
    }
    #endregion

    #region Update and draw
    protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
      TrySetupMainWindow();
      // Catches a width change that no resize event handled while ViewportManager.needsRefresh is
      // set. If no width has been recorded yet, the bounds are only stored. Otherwise the back
      // buffer is resized to the client area, OnClientSizeChanged runs, and the rest of this
      // update, including base.Update, is skipped.
      if(Window!=null && ViewportManager.needsRefresh && lastClientBounds.Width!=Window.ClientBounds.Width)
      {
        if(lastClientBounds.Width==0)
        {
          lastClientBounds=Window.ClientBounds;
        }
        else
        {
          Log2.DebugMessage("Un-processed window size change detected.");
          lastClientBounds=Window.ClientBounds;
          graphicsManager.PreferredBackBufferWidth=Window.ClientBounds.Width;
          graphicsManager.PreferredBackBufferHeight=Window.ClientBounds.Height;
          graphicsManager.ApplyChanges();
          OnClientSizeChanged(this,null);
          return;
        }
      }
      GameTime=gameTime.TotalGameTime.TotalSeconds;
      FixedStepSeconds=(float)gameTime.ElapsedGameTime.TotalSeconds;
      if(FixedStepSeconds>0f)
      {
        FpsValue=1f/FixedStepSeconds;
      }
      if(fpsTracking)
      {
        // Shifts the samples one place toward the end, dropping the oldest, and puts the newest at
        // index 0; right after the array is reset to zeros, a first sample of 60 with five slots
        // averages 12.
        for(int i=fpsSampleCount-2;i>=0;i--)
        {
          fpsSamples[i+1]=fpsSamples[i];
        }
        fpsSamples[0]=FpsValue;
        AverageFps=fpsSamples.Average();
        if(showFpsInTitle && Window!=null)
        {
          // The first pass only schedules the first title 0.5 seconds ahead, and later updates
          // come every 0.1 seconds. An inactive window keeps its old title, but the schedule still
          // moves on.
          if(nextTitleUpdate==0d)
          {
            nextTitleUpdate=GameTime+TitleFpsDelaySeconds;
          }
          else if(GameTime>=nextTitleUpdate)
          {
            if(IsActive)
            {
              string title;
              // Whole numbers from 10 fps up, so 59.6 shows as 60; one decimal place below that.
              if(AverageFps>=10f)
              {
                title="FPS: "+AverageFps.ToString("N0");
              }
              else
              {
                title="FPS: "+AverageFps.ToString("N1");
              }
              SetWindowTitle(title);
            }
            nextTitleUpdate=GameTime+0.1;
          }
        }
      }
      // Polling here delivers this frame's mouse changes to HandleInput before UpdateFrame runs,
      // and CheckIdle then sees the fresh lastInputTime.
      PollMouseEvents();
      CheckIdle();
      if(!UpdateFrame())
      {
        Log2.Fatal("An error occurred during app execution.");
      }
      Updated?.Invoke();
      base.Update(gameTime);
    }

    /// <summary>
    /// Sets the title of the AppKit main window rather than going through MonoGame's window; with
    /// no main window, nothing changes.
    /// </summary>
    public void SetWindowTitle(string title)
    {
      if(Window==null)
      {
        return;
      }
      NSWindow window=GetMainWindow(false);
      if(window!=null)
      {
        window.Title=title;
      }
    }

    /// <summary>
    /// Counts this frame against the idle throttle; when ShouldRender refuses, neither the subclass
    /// nor the Drawn handlers run and base.Draw is skipped.
    /// </summary>
    protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
    {
      if(!ShouldRender(true))
      {
        return;
      }
      Draw2();
      Drawn?.Invoke();
      base.Draw(gameTime);
    }

    /// <summary>
    /// Drives a frame outside MonoGame's loop. Only a failing UpdateFrame returns false, and then
    /// nothing is drawn and idle is not checked.
    /// </summary>
    public bool TryProcessFrame(bool update,bool draw,bool checkIdle)
    {
      if(update && !UpdateFrame())
      {
        return false;
      }
      if(draw)
      {
        RunDrawPasses();
      }
      if(checkIdle)
      {
        CheckIdle();
      }
      return true;
    }

    /// <summary>
    /// Draws and presents eight times in a row, each only while the device can present; this does
    /// not pass through ShouldRender, so it also draws while throttled.
    /// </summary>
    public void RunDrawPasses()
    {
      for(int i=0;i<8;i++)
      {
        if(CanSwapBuffers())
        {
          Draw2();
          Drawn?.Invoke();
          PresentBuffers();
        }
      }
    }

    /// <summary>
    /// Same eight passes as RunDrawPasses, but each frame is only cleared to the renderer's clear
    /// colour before presenting.
    /// </summary>
    public void PresentSceneFrames()
    {
      for(int i=0;i<8;i++)
      {
        if(CanSwapBuffers())
        {
          SceneRenderer?.ClearScreen();
          PresentBuffers();
        }
      }
    }

    /// <summary>
    /// Uses the same device test as PresentBuffers and logs an error each time it fails.
    /// </summary>
    public bool CanSwapBuffers()
    {
      if(GraphicsDevice==null || GraphicsDevice.IsDisposed || GraphicsDevice.IsContentLost)
      {
        Log2.Error("Cannot swap buffers now.");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Present errors are logged and swallowed, so a failing present does not escape to the game
    /// loop.
    /// </summary>
    public void PresentBuffers()
    {
      if(GraphicsDevice==null || GraphicsDevice.IsDisposed || GraphicsDevice.IsContentLost)
      {
        Log2.Error("Cannot swap buffers now.");
        return;
      }
      try
      {
        GraphicsDevice.Present();
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
      }
    }

    /// <summary>
    /// Starts a stopwatch anchored at the current GameTime and returns a new id. Starting again
    /// before StopTimeMeasure logs an error and replaces the running timer, which makes the old id
    /// stale.
    /// </summary>
    public int BeginTimeMeasure()
    {
      if(FrameTimer!=null)
      {
        Log2.Error("UpdateCurrentTimeEnd() was not called.");
      }
      FrameTimer=Stopwatch.StartNew();
      TimerBaseTime=GameTime;
      FrameCounter++;
      return FrameCounter;
    }

    /// <summary>
    /// With a matching id, GameTime becomes the anchor plus the stopwatch time: an anchor of 12.0
    /// and 0.25 seconds elapsed give 12.25. The next Update overwrites it from MonoGame. A stale id
    /// or a missing timer returns 0 and leaves GameTime alone.
    /// </summary>
    public double EndTimeMeasure(int id)
    {
      if(FrameTimer==null || id!=FrameCounter)
      {
        Log2.Error("UpdateCurrentTimeStart() was not called.");
        return 0d;
      }
      GameTime=TimerBaseTime+FrameTimer.Elapsed.TotalSeconds;
      return GameTime;
    }

    /// <summary>
    /// Only the latest id can stop the timer; clearing it lets the next BeginTimeMeasure start
    /// without the error.
    /// </summary>
    public void StopTimeMeasure(int id)
    {
      if(id!=FrameCounter)
      {
        Log2.ReportNotValid(null);
        return;
      }
      if(FrameTimer==null)
      {
        Log2.ReportNotSetup(null);
        return;
      }
      FrameTimer=null;
      TimerBaseTime=0d;
    }

    /// <summary>
    /// Turns on sample tracking in Update. A positive sampleCount replaces the array with zeros, so
    /// the average climbs over the first frames; null or a non-positive count keeps the current
    /// array. Phones and tablets never show the FPS in the title.
    /// </summary>
    public void SetFrameSmoothing(bool showInTitle,int? sampleCount=null)
    {
      fpsTracking=true;
      showFpsInTitle=showInTitle;
      if(sampleCount.HasValue && sampleCount.Value>0)
      {
        fpsSampleCount=sampleCount.Value;
        fpsSamples=new float[fpsSampleCount];
      }
      if(PlatformDetector.IsPhoneOrTablet())
      {
        showFpsInTitle=false;
      }
    }

    /// <summary>
    /// The first call turns on tracking with three samples. It returns early when the device or
    /// canvas is missing. The tint is lightened green at 60 fps or more, yellow from 45 and red
    /// below, each at 0.4 alpha. The text is drawn 1.5 times larger, right-aligned at x 635 and y
    /// 5, and then the previous scale is restored.
    /// </summary>
    public void RenderFpsOverlay()
    {
      if(!fpsTracking)
      {
        SetFrameSmoothing(true,3);
      }
      if(!SceneRenderer.IsDeviceReady())
      {
        return;
      }
      if(Canvas==null)
      {
        return;
      }
      Vector2 previousScale=Canvas.GetScale();
      Canvas.ScaleRelative(1.5f,1.5f);
      Engine.ColourRGB colour;
      Engine.ColourRGBA tint;
      if(AverageFps>=60f)
      {
        colour=Engine.Colour.FernGreen;
        colour=colour.Lighten(0.3f);
        tint=new Engine.ColourRGBA(in colour,0.4f);
        Canvas.SetTint(in tint);
      }
      else if(AverageFps>=45f)
      {
        colour=Engine.Colour.MarigoldYellow;
        tint=new Engine.ColourRGBA(in colour,0.4f);
        Canvas.SetTint(in tint);
      }
      else
      {
        colour=Engine.Colour.IndianRed;
        tint=new Engine.ColourRGBA(in colour,0.4f);
        Canvas.SetTint(in tint);
      }
      Canvas.BeginDrawing(1);
      Canvas.DrawTextAligned(635f,5f,TextRenderer.HorizontalAlignment.Right,TextRenderer.VerticalAlignment.Top,new LocalizedText("FPS: "+MathUtil.Round(AverageFps).ToString()),false);
      Canvas.EndDrawing();
      Canvas.SetScale(in previousScale);
    }

    /// <summary>
    /// Shows a label outside the normal loop; the label exists only for the eight draw passes and
    /// is disposed after them.
    /// </summary>
    public void ShowMessage(string text,TextLabel.VerticalAnchor anchor=TextLabel.VerticalAnchor.Middle,float scale=1f)
    {
      using(new TextLabel(this,Canvas,null,text,anchor,scale))
      {
        RunDrawPasses();
      }
    }

    /// <summary>
    /// Draws the message once, then waits through DesktopHelper.BusyWait for the given number of
    /// seconds.
    /// </summary>
    public void ShowTimedMessage(string text,double seconds,TextLabel.VerticalAnchor anchor=TextLabel.VerticalAnchor.Middle,float scale=1f)
    {
      ShowMessage(text,anchor,scale);
      DesktopHelper.BusyWait(seconds);
    }

    public void NoOp()
    {
    }
    #endregion

    /// <summary>
    /// With no filter, every command passes. Otherwise only a command the filter accepts can pass,
    /// and only when rejectMatches is false; with rejectMatches true, every command fails.
    /// </summary>
    public static bool PassesCommandFilter(string command,CommandFilter filter,bool rejectMatches)
    {
      if(filter==null)
      {
        return true;
      }
      if(!filter(command))
      {
        return false;
      }
      if(rejectMatches)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns at once unless DesktopHelper reports a pending popup. Otherwise it creates a
    /// temporary Game, finishes the desktop shutdown and exits that game, which the using block
    /// then disposes.
    /// </summary>
    public static void ExitIfNotNeeded()
    {
      if(!DesktopHelper.HasPendingPopup())
      {
        return;
      }
      using(Game game=new Game())
      {
        DesktopHelper.FinishShutdown();
        game.Exit();
      }
    }

    #region Data folders
    /// <summary>
    /// Fills AppDataPath, SharedDataPath and PublicSharedPath, creating the first two when missing.
    /// BuildAppDataRelativePath always leaves appDataLocation set, so the Value reads below cannot
    /// fail. Shared data is set up only when common shared data is requested or a shared location
    /// is given. The public path is only computed here; EnsurePublicFolder creates it.
    /// </summary>
    private void SetupDataFolders(bool useDefaultAppData,FolderLocation? appDataLocation,string appDataCompany,string appDataName,bool useCommonSharedData,FolderLocation? sharedDataLocation,string sharedDataName)
    {
      string relativePath=BuildAppDataRelativePath(useDefaultAppData,appDataCompany,appDataName,ref appDataLocation);
      if(StringExtensions.IsNotNullOrEmpty(relativePath))
      {
        AppDataPath=GetStandardFolder(appDataLocation.Value,null)+"/"+relativePath;
      }
      else
      {
        AppDataPath=GetStandardFolder(appDataLocation.Value,null);
      }
      if(AppDataPath!=null && !DataFile.DirectoryExists(AppDataPath,false))
      {
        DataFile.CreateDirectory(AppDataPath,true);
      }
      if(useCommonSharedData || sharedDataLocation.HasValue)
      {
        if(useCommonSharedData)
        {
          // Common shared data replaces any location or name passed in with Application Support
          // and a fixed folder name, logging an error if either was supplied.
          if(sharedDataLocation.HasValue || StringExtensions.IsNotNullOrEmpty(sharedDataName))
          {
            Log2.Error("Shared app data folder details present.");
          }
          sharedDataLocation=FolderLocation.ApplicationSupport;
          sharedDataName="TelriLia/Common";
        }
        sharedDataName=PathUtil.TrimSlashes(sharedDataName);
        if(StringExtensions.IsNotNullOrEmpty(sharedDataName))
        {
          SharedDataPath=GetStandardFolder(sharedDataLocation.Value,null)+"/"+sharedDataName;
        }
        else
        {
          SharedDataPath=GetStandardFolder(sharedDataLocation.Value,null);
        }
        if(SharedDataPath!=null && !DataFile.DirectoryExists(SharedDataPath,false))
        {
          DataFile.CreateDirectory(SharedDataPath,true);
        }
      }
      // Always a fixed subfolder of the Documents folder.
      PublicSharedPath=GetStandardFolder(FolderLocation.Documents,null)+"/TelriLia";
    }

    /// <summary>
    /// Both names are trimmed with PathUtil.TrimSlashes. Company "Studio" and name "Game" give
    /// "Studio/Game"; with only one name, just that one; with neither, null, and the caller uses
    /// the location root. useDefault forces Application Support and a fixed company name, logging
    /// if the caller supplied a location or company. A missing location is logged and becomes
    /// Application Support.
    /// </summary>
    private static string BuildAppDataRelativePath(bool useDefault,string company,string name,ref FolderLocation? location)
    {
      if(useDefault)
      {
        if(location.HasValue || StringExtensions.IsNotNullOrEmpty(company))
        {
          Log2.Error("App data folder details present.");
        }
        location=FolderLocation.ApplicationSupport;
        company="TelriLia";
      }
      if(!location.HasValue)
      {
        Log2.Error("No appDataFolderLocation.");
        location=FolderLocation.ApplicationSupport;
      }
      company=PathUtil.TrimSlashes(company);
      name=PathUtil.TrimSlashes(name);
      if(StringExtensions.IsNotNullOrEmpty(company) && StringExtensions.IsNotNullOrEmpty(name))
      {
        return company+"/"+name;
      }
      if(StringExtensions.IsNotNullOrEmpty(company))
      {
        return company;
      }
      if(StringExtensions.IsNotNullOrEmpty(name))
      {
        return name;
      }
      return null;
    }

    /// <summary>
    /// Prefers the macOS folders under the home folder, but only when DataFile confirms the folder
    /// exists. Otherwise it prints to the console and uses the matching .NET special folder, which
    /// DoNotVerify returns even when it does not exist. An unknown location is reported and gives
    /// the current directory ".".
    /// </summary>
    public static string GetStandardFolder(FolderLocation location,string subFolder=null)
    {
      string home=FolderPaths.GetHomeFolder();
      string path=null;
      if(StringExtensions.IsNotNullOrEmpty(home))
      {
        switch(location)
        {
          case FolderLocation.ApplicationSupport:
            path=home+"/Library/Application Support";
            break;
          case FolderLocation.Preferences:
            path=home+"/Library/Preferences";
            break;
          case FolderLocation.Documents:
            path=home+"/Documents";
            break;
        }
        if(path!=null && !DataFile.DirectoryExists(path,true))
        {
          path=null;
        }
      }
      if(StringExtensions.IsNotNullOrEmpty(path))
      {
        return path;
      }
      Console.WriteLine("Error: Could not get path. Returning standard.");
      switch(location)
      {
        case FolderLocation.ApplicationSupport:
          return PathUtil.NormalizeSeparators(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
        case FolderLocation.Preferences:
          return PathUtil.NormalizeSeparators(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));
        case FolderLocation.Documents:
          return PathUtil.NormalizeSeparators(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
        default:
          Log2.ReportIncorrectParameters(null);
          return ".";
      }
    }

    /// <summary>
    /// An unset path gives "." after a logged error, so callers never get null here; with create, a
    /// missing folder is made.
    /// </summary>
    public string GetAppDataFolder(bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(AppDataPath))
      {
        Log2.Error("App data folder is not set.");
        return ".";
      }
      if(create && !DataFile.DirectoryExists(AppDataPath,false))
      {
        DataFile.CreateDirectory(AppDataPath,true);
      }
      return AppDataPath;
    }

    public string GetAppDataSubPath(string name,bool create=false)
    {
      return GetAppDataFolder(create)+"/"+name;
    }

    /// <summary>
    /// Backslashes become forward slashes and trailing slashes are trimmed, so saves\slot1\ gives
    /// AppDataPath + "/saves/slot1". A missing app data path or sub folder name gives "." after a
    /// logged error. With create, the base folder and the sub folder are made if missing.
    /// </summary>
    public string GetAppDataSubFolder(string subFolder,bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(AppDataPath))
      {
        Log2.Error("App data folder is not set.");
        return ".";
      }
      if(StringExtensions.IsNullOrEmpty(subFolder))
      {
        Log2.Error("Sub folder name is not set.");
        return ".";
      }
      if(create && !DataFile.DirectoryExists(AppDataPath,false))
      {
        DataFile.CreateDirectory(AppDataPath,true);
      }
      subFolder=subFolder.Replace('\\','/');
      subFolder=subFolder.TrimEnd('/');
      string path=AppDataPath+"/"+subFolder;
      if(create && !DataFile.DirectoryExists(path,false))
      {
        DataFile.CreateDirectory(path,true);
      }
      return path;
    }

    /// <summary>
    /// fileName is appended as given; when the sub folder lookup fails, the result is "./" followed
    /// by the name.
    /// </summary>
    public string GetAppDataFilePath(string subFolder,string fileName,bool create=false)
    {
      return GetAppDataSubFolder(subFolder,create)+"/"+fileName;
    }

    public bool AlwaysTrue()
    {
      return true;
    }

    public bool HasSharedPath()
    {
      return StringExtensions.IsNotNullOrEmpty(SharedDataPath);
    }

    /// <summary>
    /// Returns null when no shared path was set up, whereas GetSharedSubFolder returns "." in that
    /// case.
    /// </summary>
    public string GetSharedFolder(bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(SharedDataPath))
      {
        Log2.Error("Private shared data folder is not set.");
        return null;
      }
      if(create && !DataFile.DirectoryExists(SharedDataPath,false))
      {
        DataFile.CreateDirectory(SharedDataPath,true);
      }
      return SharedDataPath;
    }

    public string GetSharedSubFolder(string subFolder,bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(SharedDataPath))
      {
        Log2.Error("Private shared data folder is not set (sub).");
        return ".";
      }
      if(StringExtensions.IsNullOrEmpty(subFolder))
      {
        Log2.Error("Sub folder name is not set.");
        return ".";
      }
      if(create && !DataFile.FileExists(SharedDataPath,false))
      {
        DataFile.CreateDirectory(SharedDataPath,true);
      }
      subFolder=subFolder.Replace('\\','/');
      subFolder=subFolder.TrimEnd('/');
      string path=SharedDataPath+"/"+subFolder;
      if(create && !DataFile.DirectoryExists(path,false))
      {
        DataFile.CreateDirectory(path,true);
      }
      return path;
    }

    public bool AlwaysTrueAlt()
    {
      return true;
    }

    public bool HasPublicPath()
    {
      return StringExtensions.IsNotNullOrEmpty(PublicSharedPath);
    }

    /// <summary>
    /// Returns true once the folder is known to exist and caches that in PublicPathReady. If create
    /// is set and creating or re-checking fails, PublicSharedPath is cleared, so every later call
    /// returns false at the first test. Without create, a missing folder gives false and nothing
    /// changes.
    /// </summary>
    public bool EnsurePublicFolder(bool create)
    {
      if(StringExtensions.IsNullOrEmpty(PublicSharedPath))
      {
        return false;
      }
      if(PublicPathReady)
      {
        return true;
      }
      if(DataFile.DirectoryExists(PublicSharedPath,false))
      {
        PublicPathReady=true;
        return true;
      }
      if(create)
      {
        if(!DataFile.CreateDirectory(PublicSharedPath,true) || !DataFile.DirectoryExists(PublicSharedPath,false))
        {
          Log2.Error("Could not create or access folder: "+PublicSharedPath);
          PublicPathReady=true;
          PublicSharedPath=null;
          return false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// With create, a folder that cannot be made gives null; without it, the path is returned
    /// whether or not the folder exists.
    /// </summary>
    public string GetPublicFolder(bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(PublicSharedPath))
      {
        Log2.Error("Public shared data folder is not set.");
        return null;
      }
      if(create && !EnsurePublicFolder(true))
      {
        return null;
      }
      return PublicSharedPath;
    }

    /// <summary>
    /// Returns null on any failure, unlike the app data versions, which return "."; the sub folder
    /// name is normalised the same way as there.
    /// </summary>
    public string GetPublicSubFolder(string subFolder,bool create=false)
    {
      if(StringExtensions.IsNullOrEmpty(PublicSharedPath))
      {
        Log2.Error("Public shared data folder is not set.");
        return null;
      }
      if(StringExtensions.IsNullOrEmpty(subFolder))
      {
        Log2.Error("Sub folder name is not set.");
        return null;
      }
      if(create && !EnsurePublicFolder(true))
      {
        return null;
      }
      subFolder=subFolder.Replace('\\','/');
      subFolder=subFolder.TrimEnd('/');
      string path=PublicSharedPath+"/"+subFolder;
      if(create && !DataFile.DirectoryExists(path,false))
      {
        if(!DataFile.CreateDirectory(path,true) || !DataFile.DirectoryExists(path,false))
        {
          Log2.Error("Could not create: "+path);
          return null;
        }
      }
      return path;
    }
    #endregion

    #region Keyboard
    private void ConfigurePlatformWindow()
    {
    }

    /// <summary>
    /// While inactive, every key clears all four modifier flags and nothing is dispatched, so a
    /// modifier released while unfocused is not left held. Modifier keys only update their flag and
    /// are never passed on. Command with Q, H, M or Tab is swallowed on press and release; Alt with
    /// Tab or Enter is swallowed on press only.
    /// </summary>
    private void OnKey(Keys key,bool down,bool repeat)
    {
      if(!IsActive)
      {
        shiftDown=false;
        controlDown=false;
        altDown=false;
        commandDown=false;
        return;
      }
      switch(key)
      {
        case Keys.LeftWindows:
        case Keys.RightWindows:
          commandDown=down;
          return;
        case Keys.LeftShift:
        case Keys.RightShift:
          shiftDown=down;
          return;
        case Keys.LeftControl:
        case Keys.RightControl:
          controlDown=down;
          return;
        case Keys.LeftAlt:
        case Keys.RightAlt:
          altDown=down;
          return;
      }
      bool systemShortcut=commandDown && (key==Keys.Q || key==Keys.H || key==Keys.M || key==Keys.Tab);
      UnitStatus.UnitState state;
      if(down)
      {
        bool altSwitch=altDown && (key==Keys.Tab || key==Keys.Enter);
        if(!altSwitch && !systemShortcut)
        {
          state=default(UnitStatus.UnitState);
          state.Mode=UnitStatus.UnitStateKind.Recorded;
          // A key press goes out as Recorded, with the key in Keyring and the repeat flag in
          // IsDocked.
          state.Keyring=(VirtualKey)key;
          state.IsDocked=repeat;
          DispatchInput(in state);
        }
      }
      else
      {
        // Releasing F while Shift and Command are held toggles full screen, and that release is
        // not dispatched.
        if(key==Keys.F && shiftDown && commandDown)
        {
          ToggleFullScreen();
          return;
        }
        if(!systemShortcut)
        {
          state=default(UnitStatus.UnitState);
          // A release goes out as Keyed with only the key set.
          state.Mode=UnitStatus.UnitStateKind.Keyed;
          state.Keyring=(VirtualKey)key;
          DispatchInput(in state);
        }
      }
    }

    /// <summary>
    /// Polls MonoGame's keyboard state directly instead of the flags kept by OnKey.
    /// </summary>
    public bool IsKeyDown2(VirtualKey key)
    {
      return Keyboard.GetState().IsKeyDown((Keys)key);
    }

    public bool IsShiftHeld()
    {
      return shiftDown;
    }

    public bool IsCtrlHeld()
    {
      return controlDown;
    }

    public bool IsLeftAltHeld()
    {
      return altDown;
    }

    public bool IsRightAltHeld()
    {
      // Reports the flag that OnKey sets from the left and right Windows keys.
      return commandDown;
    }

    public bool IsRightAltAlias()
    {
      return IsRightAltHeld();
    }

    public bool IsLeftAltAlias()
    {
      return IsLeftAltHeld();
    }

    public bool IsAnyAltHeld()
    {
      // Counts Control as well as both alt queries.
      return IsLeftAltHeld() || IsRightAltHeld() || IsCtrlHeld();
    }

    public bool IsAnyModifierHeld()
    {
      return IsLeftAltHeld() || IsRightAltHeld() || IsCtrlHeld() || IsShiftHeld();
    }

    /// <summary>
    /// Maps keys to characters as on a US layout, using only the Shift flag from OnKey. Letters
    /// become upper case with Shift, and digits give their shifted symbols, so Shift+2 is '@'.
    /// Numpad keys ignore Shift. Tab gives a tab only when allowTab is set; any other key, Enter
    /// and Backspace included, gives null.
    /// </summary>
    public char? GetKeyCharacter(VirtualKey key,bool allowTab)
    {
      bool shift=IsShiftHeld();
      switch(key)
      {
        case VirtualKey.KeyA: return shift ? 'A' : 'a';
        case VirtualKey.KeyB: return shift ? 'B' : 'b';
        case VirtualKey.KeyC: return shift ? 'C' : 'c';
        case VirtualKey.KeyD: return shift ? 'D' : 'd';
        case VirtualKey.KeyE: return shift ? 'E' : 'e';
        case VirtualKey.KeyF: return shift ? 'F' : 'f';
        case VirtualKey.KeyG: return shift ? 'G' : 'g';
        case VirtualKey.KeyH: return shift ? 'H' : 'h';
        case VirtualKey.KeyI: return shift ? 'I' : 'i';
        case VirtualKey.KeyJ: return shift ? 'J' : 'j';
        case VirtualKey.KeyK: return shift ? 'K' : 'k';
        case VirtualKey.KeyL: return shift ? 'L' : 'l';
        case VirtualKey.KeyM: return shift ? 'M' : 'm';
        case VirtualKey.KeyN: return shift ? 'N' : 'n';
        case VirtualKey.KeyO: return shift ? 'O' : 'o';
        case VirtualKey.KeyP: return shift ? 'P' : 'p';
        case VirtualKey.KeyQ: return shift ? 'Q' : 'q';
        case VirtualKey.KeyR: return shift ? 'R' : 'r';
        case VirtualKey.KeyS: return shift ? 'S' : 's';
        case VirtualKey.KeyT: return shift ? 'T' : 't';
        case VirtualKey.KeyU: return shift ? 'U' : 'u';
        case VirtualKey.KeyV: return shift ? 'V' : 'v';
        case VirtualKey.KeyW: return shift ? 'W' : 'w';
        case VirtualKey.KeyX: return shift ? 'X' : 'x';
        case VirtualKey.KeyY: return shift ? 'Y' : 'y';
        case VirtualKey.KeyZ: return shift ? 'Z' : 'z';
        case VirtualKey.Digit0: return shift ? ')' : '0';
        case VirtualKey.Digit1: return shift ? '!' : '1';
        case VirtualKey.Digit2: return shift ? '@' : '2';
        case VirtualKey.Digit3: return shift ? '#' : '3';
        case VirtualKey.Digit4: return shift ? '$' : '4';
        case VirtualKey.Digit5: return shift ? '%' : '5';
        case VirtualKey.Digit6: return shift ? '^' : '6';
        case VirtualKey.Digit7: return shift ? '&' : '7';
        case VirtualKey.Digit8: return shift ? '*' : '8';
        case VirtualKey.Digit9: return shift ? '(' : '9';
        case VirtualKey.Numpad0: return '0';
        case VirtualKey.Numpad1: return '1';
        case VirtualKey.Numpad2: return '2';
        case VirtualKey.Numpad3: return '3';
        case VirtualKey.Numpad4: return '4';
        case VirtualKey.Numpad5: return '5';
        case VirtualKey.Numpad6: return '6';
        case VirtualKey.Numpad7: return '7';
        case VirtualKey.Numpad8: return '8';
        case VirtualKey.Numpad9: return '9';
        case VirtualKey.NumpadDecimal: return '.';
        case VirtualKey.NumpadDivide: return '/';
        case VirtualKey.OemBackslash: return '\\';
        case VirtualKey.OemTilde: return shift ? '~' : '`';
        case VirtualKey.OemSemicolon: return shift ? ':' : ';';
        case VirtualKey.OemQuotes: return shift ? '"' : '\'';
        case VirtualKey.OemQuestion: return shift ? '?' : '/';
        case VirtualKey.OemPlus: return shift ? '+' : '=';
        case VirtualKey.OemPipe: return shift ? '|' : '\\';
        case VirtualKey.OemPeriod: return shift ? '>' : '.';
        case VirtualKey.OemOpenBrackets: return shift ? '{' : '[';
        case VirtualKey.OemCloseBrackets: return shift ? '}' : ']';
        case VirtualKey.OemMinus: return shift ? '_' : '-';
        case VirtualKey.OemComma: return shift ? '<' : ',';
        case VirtualKey.NumpadSubtract: return shift ? '_' : '-';
        case VirtualKey.Space: return ' ';
        case VirtualKey.Tab:
          if(allowTab)
          {
            return '\t';
          }
          break;
      }
      return null;
    }

    /// <summary>
    /// The first poll that sees the key down returns true and blocks more trues for delay seconds;
    /// after that, a key still held returns true again. With delay 1, a key held 2.5 seconds and
    /// polled every frame gives true near 0, 1 and 2 seconds. A poll that sees the key up clears
    /// the block. All keys share one timer.
    /// </summary>
    public bool TryConsumeKey(VirtualKey key,double delay=1d)
    {
      if(!IsKeyDown2(key))
      {
        if(keyRepeatTime.HasValue)
        {
          keyRepeatTime=null;
        }
        return false;
      }
      if(keyRepeatTime.HasValue && DateTime.Now<keyRepeatTime.Value)
      {
        return false;
      }
      keyRepeatTime=DateTime.Now.AddSeconds(delay);
      return true;
    }
    #endregion

    #region Graphics
    /// <summary>
    /// Runs once from Initialise. It reads the subclass's StartupSettings and keeps them for
    /// Initialize, and full screen is off unless the settings turn it on.
    /// </summary>
    private void CreateGraphicsManager()
    {
      graphicsManager=new GraphicsDeviceManager(this);
      startupSettings=GetStartupSettings();
      graphicsManager.IsFullScreen=false;
      if(startupSettings.FullScreen.HasValue)
      {
        graphicsManager.IsFullScreen=startupSettings.FullScreen.Value;
      }
      if(startupSettings.WindowSize.HasValue)
      {
        graphicsManager.PreferredBackBufferWidth=startupSettings.WindowSize.Value.W;
        graphicsManager.PreferredBackBufferHeight=startupSettings.WindowSize.Value.H;
      }
      if(startupSettings.Format.HasValue)
      {
        graphicsManager.PreferredBackBufferFormat=startupSettings.Format.Value;
      }
      if(PlatformDetector.IsDesktopOrUnset())
      {
        if(!graphicsManager.IsFullScreen)
        {
          // A requested size close to the screen size counts as a maximise request. 1280×800 on a
          // 1440×900 area gives ratios of about 0.89 for both sides, inside 0.85 to 1.15 for width
          // and 0.8 to 1.2 for height.
          bool maximise=startupSettings.StartMaximised.HasValue && startupSettings.StartMaximised.Value;
          if(!maximise && startupSettings.WindowSize.HasValue && TryGetScreenArea(out Engine.IDimension screen) && screen.W>0 && screen.H>0)
          {
            float widthRatio=(float)startupSettings.WindowSize.Value.W/(float)screen.W;
            float heightRatio=(float)startupSettings.WindowSize.Value.H/(float)screen.H;
            if(widthRatio>0.85f && widthRatio<1.15f && heightRatio>0.8f && heightRatio<1.2f)
            {
              maximise=true;
            }
          }
          bool placed=false;
          if(maximise && TryGetScreenArea(out Engine.IDimension area) && area.W>0 && area.H>0)
          {
            // The gap between the client area and the window frame is the border and title bar.
            // The back buffer takes the full area width and the area height minus the top gap, and
            // the window moves left by the side gap so the client area starts at the area's left
            // edge.
            int borderX=Window.ClientBounds.X-Window.Position.X;
            int borderY=Window.ClientBounds.Y-Window.Position.Y;
            graphicsManager.PreferredBackBufferWidth=area.W;
            graphicsManager.PreferredBackBufferHeight=area.H-borderY;
            // Stored so that Initialize applies the same position again later.
            startupSettings.WindowPosition=new Engine.IVector2d(area.X-borderX,area.Y);
            Window.Position=new Point(area.X-borderX,area.Y);
            placed=true;
          }
          if(!placed && startupSettings.WindowPosition.HasValue)
          {
            Window.Position=new Point(startupSettings.WindowPosition.Value.X,startupSettings.WindowPosition.Value.Y);
          }
          Window.IsBorderless=false;
          Window.AllowUserResizing=true;
        }
        else
        {
          // Full screen at start is borderless at 0,0, with the back buffer snapped to the nearest
          // supported display mode and that mode's format.
          Window.Position=new Point(0,0);
          Window.IsBorderless=true;
          Window.AllowUserResizing=false;
          int width=graphicsManager.PreferredBackBufferWidth;
          int height=graphicsManager.PreferredBackBufferHeight;
          FindNearestDisplayMode(ref width,ref height,ref startupSettings.Format);
          graphicsManager.PreferredBackBufferWidth=width;
          graphicsManager.PreferredBackBufferHeight=height;
          if(startupSettings.Format.HasValue)
          {
            graphicsManager.PreferredBackBufferFormat=startupSettings.Format.Value;
          }
        }
      }
      else
      {
        // Phones and tablets may rotate to any of the four orientations.
        graphicsManager.SupportedOrientations=DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight | DisplayOrientation.Portrait | DisplayOrientation.PortraitDown;
      }
      Log2.InfoRaw("Graphics: Current Profile is "+graphicsManager.GraphicsProfile.ToString()+".");
      // Prefers the HiDef profile when the adapter supports it and falls back to Reach.
      if(GraphicsAdapter.DefaultAdapter.IsProfileSupported(GraphicsProfile.HiDef))
      {
        Log2.InfoRaw("Graphics: Using HiDef Profile.");
        graphicsManager.GraphicsProfile=GraphicsProfile.HiDef;
      }
      else
      {
        Log2.InfoRaw("Graphics: Using Reach Profile.");
        graphicsManager.GraphicsProfile=GraphicsProfile.Reach;
      }
      if(startupSettings.AALevel.HasValue && startupSettings.AALevel.Value>0)
      {
        // Only the preference is set here; ApplyMultiSampling sets the sample count in Initialize,
        // once a device exists.
        graphicsManager.PreferMultiSampling=true;
      }
      // Vertical sync is always off; the pace comes from the fixed time step and the idle
      // throttle.
      graphicsManager.SynchronizeWithVerticalRetrace=false;
    }

    private void LogGraphicsInfo()
    {
      Log2.InfoRaw("Graphics Card:    "+GraphicsAdapter.DefaultAdapter.Description);
      Log2.InfoRaw("Display Mode:     "+GraphicsAdapter.DefaultAdapter.CurrentDisplayMode?.ToString());
      Log2.InfoRaw("Graphics Profile: "+graphicsManager.GraphicsProfile.ToString());
    }

    /// <summary>
    /// If the size matches the last recorded bounds, only listeners are notified. A real change
    /// first flashes the screen gray. Once the main window search has finished, it releases all
    /// content, rescales and loads everything again, so the canvas and handler content are rebuilt
    /// at the new size. Resized and CloseGame run only when not paused. A position left by
    /// ExitFullScreen is applied last.
    /// </summary>
    private void OnClientSizeChanged(object sender,EventArgs args)
    {
      if(lastClientBounds.Width==Window.ClientBounds.Width && lastClientBounds.Height==Window.ClientBounds.Height)
      {
        lastClientBounds=Window.ClientBounds;
        if(!IsPaused)
        {
          Resized?.Invoke();
          CloseGame();
        }
        return;
      }
      ClearForResize();
      if(mainWindowChecked)
      {
        ReleaseAll();
      }
      lastClientBounds=Window.ClientBounds;
      ViewportManager.RefreshScale();
      if(mainWindowChecked)
      {
        LoadAll();
      }
      if(!IsPaused)
      {
        Resized?.Invoke();
        CloseGame();
      }
      if(pendingWindowPosition.HasValue)
      {
        Window.Position=pendingWindowPosition.Value;
        pendingWindowPosition=null;
      }
    }

    /// <summary>
    /// Presents eight frames cleared to Gray4, then restores the previous clear colour; skipped
    /// when no renderer or device is ready.
    /// </summary>
    private void ClearForResize()
    {
      if(SceneRenderer==null || !SceneRenderer.IsDeviceReady())
      {
        return;
      }
      Engine.ColourRGB previous=SceneRenderer.GetClearColour();
      Engine.ColourRGB gray=Engine.Colour.Gray4;
      SceneRenderer.SetClearColour(in gray);
      PresentSceneFrames();
      SceneRenderer.SetClearColour(in previous);
    }

    private void OnWindowOrientationChanged(object sender,EventArgs args)
    {
      UpdateOrientation(true);
    }

    /// <summary>
    /// Records the client bounds, so a following OnClientSizeChanged with the same size only
    /// notifies. Default maps to Portrait, and anything unrecognised maps to LandscapeRight.
    /// </summary>
    private void UpdateOrientation(bool fromWindow=true)
    {
      lastClientBounds=Window.ClientBounds;
      if(fromWindow)
      {
        switch(Window.CurrentOrientation)
        {
          case DisplayOrientation.Default:
          case DisplayOrientation.Portrait:
            SetBaseOrientation(ScreenOrientation.Portrait);
            break;
          case DisplayOrientation.PortraitDown:
            SetBaseOrientation(ScreenOrientation.PortraitUpsideDown);
            break;
          case DisplayOrientation.LandscapeLeft:
            SetBaseOrientation(ScreenOrientation.LandscapeLeft);
            break;
          case DisplayOrientation.LandscapeRight:
          default:
            SetBaseOrientation(ScreenOrientation.LandscapeRight);
            break;
        }
      }
      ViewportManager?.RefreshScale();
      // Listeners and RefreshView are skipped while paused; the scale is refreshed either way.
      if(!IsPaused)
      {
        OrientationChanged?.Invoke();
        RefreshView();
      }
    }

    /// <summary>
    /// The path must end in lower-case ".png", and an existing file is overwritten. Any failure
    /// while rendering or writing is logged and returns false.
    /// </summary>
    public bool SaveScreenshot(string path,bool log=false)
    {
      if(StringExtensions.IsNullOrEmpty(path))
      {
        Log2.ReportIncorrectParameters(null);
        return false;
      }
      if(!path.EndsWith(".png"))
      {
        Log2.Error("Only PNG files supported.");
        return false;
      }
      try
      {
        using(Texture2D texture=RenderToTexture())
        {
          using(FileStream stream=new FileStream(path,FileMode.Create))
          {
            texture.SaveAsPng(stream,texture.Width,texture.Height);
            if(log)
            {
              Log2.InfoRaw("Saved sceenshot to: "+path);
            }
            return true;
          }
        }
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        return false;
      }
    }

    /// <summary>
    /// Draws one subclass frame into a new colour render target the size of the back buffer, then
    /// switches back to the back buffer and presents. The caller owns the returned target and must
    /// dispose it.
    /// </summary>
    private Texture2D RenderToTexture()
    {
      int width=GraphicsDevice.PresentationParameters.BackBufferWidth;
      int height=GraphicsDevice.PresentationParameters.BackBufferHeight;
      RenderTarget2D target=new RenderTarget2D(GraphicsDevice,width,height,false,SurfaceFormat.Color,DepthFormat.None);
      GraphicsDevice.SetRenderTarget(target);
      CanSwapBuffers();
      Draw2();
      GraphicsDevice.SetRenderTarget(null);
      PresentBuffers();
      return target;
    }

    /// <summary>
    /// Looks for the requested size in the Color format, whatever format was passed in. An exact
    /// size in Color returns at once, leaving the size unchanged; an exact size in another format
    /// is used with a warning. Otherwise the smallest squared size difference wins, and a tie goes
    /// to a later Color mode. For 1366×768, 1280×720 (distance 9700) beats 1440×900 (22900).
    /// </summary>
    private void FindNearestDisplayMode(ref int width,ref int height,ref SurfaceFormat? format)
    {
      int exactIndex=-1;
      SurfaceFormat? exactFormat=null;
      int nearestIndex=-1;
      int nearestDistance=0;
      format=SurfaceFormat.Color;
      List<DisplayMode> modes=GetDisplayModes().ToList();
      for(int i=0;i<modes.Count;i++)
      {
        DisplayMode mode=modes[i];
        if(mode.Width==width && mode.Height==height)
        {
          if(!format.HasValue || mode.Format==format.Value)
          {
            return;
          }
          exactIndex=i;
          exactFormat=mode.Format;
        }
        else
        {
          int dx=mode.Width-width;
          int dy=mode.Height-height;
          int distance=dx*dx+dy*dy;
          if(nearestIndex<0 || distance<nearestDistance)
          {
            nearestIndex=i;
            nearestDistance=distance;
          }
          else if(distance==nearestDistance && mode.Format==format)
          {
            nearestIndex=i;
          }
        }
      }
      if(exactIndex>=0)
      {
        Log2.Warn("Match for format not found. Using match for format "+exactFormat.ToString()+".");
        DisplayMode exact=modes[exactIndex];
        width=exact.Width;
        height=exact.Height;
        format=exact.Format;
        return;
      }
      if(nearestIndex<0)
      {
        Log2.Error("Nearest mode not found: "+width.ToString()+" x "+height.ToString()+" ["+format.ToString()+"]");
        return;
      }
      DisplayMode nearest=modes[nearestIndex];
      width=nearest.Width;
      height=nearest.Height;
      format=nearest.Format;
    }

    /// <summary>
    /// Uses the first AppKit screen's visible frame, which leaves out the menu bar and Dock; no
    /// screens or any exception gives null.
    /// </summary>
    public static Engine.Dimension? GetDesktopDimension()
    {
      try
      {
        if(NSScreen.Screens.Length<1)
        {
          Log2.Error("No screens.");
          return null;
        }
        var frame=NSScreen.Screens[0].VisibleFrame;
        return new Engine.Dimension((float)frame.X,(float)frame.Y,(float)frame.Width,(float)frame.Height);
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        return null;
      }
    }

    public static Engine.Dimension? GetDesktopDimensionAlias()
    {
      return GetDesktopDimension();
    }

    /// <summary>
    /// Falls back from the desktop frame to the adapter's title-safe area, then to the full display
    /// mode size at 0,0; fractional sizes are truncated to whole pixels. Only when all three fail
    /// does it return false with an empty area.
    /// </summary>
    internal bool TryGetScreenArea(out Engine.IDimension area)
    {
      Engine.Dimension? desktop=GetDesktopDimensionAlias();
      if(desktop.HasValue)
      {
        area=new Engine.IDimension((int)desktop.Value.X,(int)desktop.Value.Y,(int)desktop.Value.W,(int)desktop.Value.H);
        return true;
      }
      area=new Engine.IDimension(0,0,0,0);
      GraphicsAdapter adapter=GraphicsAdapter.DefaultAdapter;
      if(adapter==null)
      {
        Log2.Error("No default adapter.");
        return false;
      }
      if(adapter.CurrentDisplayMode==null)
      {
        Log2.Error("No current display mode.");
        return false;
      }
      if(adapter.CurrentDisplayMode.TitleSafeArea.Width>0 && adapter.CurrentDisplayMode.TitleSafeArea.Height>0)
      {
        Rectangle safeArea=adapter.CurrentDisplayMode.TitleSafeArea;
        area=new Engine.IDimension(in safeArea);
        return true;
      }
      if(adapter.CurrentDisplayMode.Width>0 && adapter.CurrentDisplayMode.Height>0)
      {
        area=new Engine.IDimension(0,0,adapter.CurrentDisplayMode.Width,adapter.CurrentDisplayMode.Height);
        return true;
      }
      Log2.Error("Could not get the desktop area.");
      return false;
    }

    /// <summary>
    /// Needs a device, so it runs from Initialize; a failure is logged and start-up continues.
    /// </summary>
    private void ApplyMultiSampling()
    {
      if(startupSettings.AALevel.HasValue && startupSettings.AALevel.Value>0)
      {
        try
        {
          GraphicsDevice.PresentationParameters.MultiSampleCount=startupSettings.AALevel.Value;
          graphicsManager.ApplyChanges();
        }
        catch(Exception ex)
        {
          Log2.LogException(ex,null);
        }
      }
    }

    /// <summary>
    /// Saves the windowed position for ExitFullScreen, then applies full screen, borderless at 0,0;
    /// when a size is given, the whole apply runs twice. OnClientSizeChanged is called directly
    /// after each apply. On an exception, the saved position is dropped and false is returned.
    /// </summary>
    public bool EnterFullScreen(int? width=null,int? height=null,SurfaceFormat? format=null,int? multiSampleCount=null)
    {
      lastDisplayModeChange=DateTime.Now;
      try
      {
        windowedPosition=Window.Position;
        int passes=1;
        if(width.HasValue || height.HasValue)
        {
          passes=2;
        }
        for(int i=0;i<passes;i++)
        {
          if(width.HasValue)
          {
            graphicsManager.PreferredBackBufferWidth=width.Value;
          }
          if(height.HasValue)
          {
            graphicsManager.PreferredBackBufferHeight=height.Value;
          }
          if(format.HasValue)
          {
            graphicsManager.PreferredBackBufferFormat=format.Value;
          }
          graphicsManager.IsFullScreen=true;
          Window.AllowUserResizing=false;
          Window.IsBorderless=true;
          Window.Position=new Point(0,0);
          if(multiSampleCount.HasValue)
          {
            SetMultiSampling(multiSampleCount.Value,false);
          }
          graphicsManager.ApplyChanges();
          OnClientSizeChanged(null,null);
        }
        return true;
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        windowedPosition=null;
        return false;
      }
    }

    /// <summary>
    /// The window goes back to the explicit x,y if both are given, else to the position saved by
    /// EnterFullScreen, else wherever the system puts it. The chosen point is also kept in
    /// pendingWindowPosition for OnClientSizeChanged. The saved position is used up on the first
    /// pass.
    /// </summary>
    public bool ExitFullScreen(int? x=null,int? y=null,int? width=null,int? height=null,SurfaceFormat? format=null,int? multiSampleCount=null)
    {
      int passes=1;
      if(width.HasValue || height.HasValue)
      {
        passes=2;
      }
      lastDisplayModeChange=DateTime.Now;
      try
      {
        for(int i=0;i<passes;i++)
        {
          if(width.HasValue)
          {
            graphicsManager.PreferredBackBufferWidth=width.Value;
          }
          if(height.HasValue)
          {
            graphicsManager.PreferredBackBufferHeight=height.Value;
          }
          if(format.HasValue)
          {
            graphicsManager.PreferredBackBufferFormat=format.Value;
          }
          graphicsManager.IsFullScreen=false;
          if(multiSampleCount.HasValue)
          {
            SetMultiSampling(multiSampleCount.Value,false);
          }
          graphicsManager.ApplyChanges();
          Window.AllowUserResizing=true;
          Window.IsBorderless=false;
          if(x.HasValue && y.HasValue)
          {
            pendingWindowPosition=new Point(x.Value,y.Value);
          }
          else if(windowedPosition.HasValue)
          {
            pendingWindowPosition=windowedPosition.Value;
          }
          else
          {
            pendingWindowPosition=null;
          }
          if(pendingWindowPosition.HasValue)
          {
            Window.Position=pendingWindowPosition.Value;
          }
          windowedPosition=null;
        }
        return true;
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        return false;
      }
    }

    /// <summary>
    /// A ShutdownRequested handler, when set, is called instead of any full screen change;
    /// otherwise ViewportManager.needsRefresh chooses between entering and leaving full screen.
    /// </summary>
    public void ToggleFullScreen()
    {
      if(ShutdownRequested!=null)
      {
        ShutdownRequested();
        return;
      }
      if(ViewportManager.needsRefresh)
      {
        EnterFullScreen();
        return;
      }
      ExitFullScreen();
    }

    public int GetMultiSampleCount()
    {
      if(GraphicsDevice==null)
      {
        Log2.ReportNotSetup(null);
        return 0;
      }
      return GraphicsDevice.PresentationParameters.MultiSampleCount;
    }

    /// <summary>
    /// A positive count turns multisampling on and applies that count twice; zero or less turns it
    /// off with a count of 0. Exceptions are logged and return false.
    /// </summary>
    public bool SetMultiSampling(int count,bool unused)
    {
      try
      {
        if(count>0)
        {
          graphicsManager.PreferMultiSampling=true;
          for(int i=0;i<2;i++)
          {
            if(GraphicsDevice!=null)
            {
              GraphicsDevice.PresentationParameters.MultiSampleCount=count;
            }
            graphicsManager.ApplyChanges();
          }
        }
        else
        {
          graphicsManager.PreferMultiSampling=false;
          if(GraphicsDevice!=null)
          {
            GraphicsDevice.PresentationParameters.MultiSampleCount=0;
          }
          graphicsManager.ApplyChanges();
        }
        return true;
      }
      catch(Exception ex)
      {
        Log2.LogException(ex,null);
        return false;
      }
    }
    #endregion

    #region Orientation
    /// <summary>
    /// Stores the value as the current orientation and always resets baseOrientation to Portrait,
    /// which is the branch the transforms below then take.
    /// </summary>
    public void SetBaseOrientation(ScreenOrientation newOrientation)
    {
      orientation=newOrientation;
      baseOrientation=ScreenOrientation.Portrait;
    }

    public ScreenOrientation GetCurrentOrientation()
    {
      return orientation;
    }

    public ScreenOrientation GetBaseOrientation()
    {
      return baseOrientation;
    }

    public ScreenOrientation GetDefaultOrientation()
    {
      return orientation;
    }

    public void ReapplyOrientation()
    {
      RefreshView();
    }

    public bool IsPortraitNow()
    {
      return IsOrientationPortrait(orientation);
    }

    public bool IsLandscapeNow()
    {
      return IsOrientationLandscape(orientation);
    }

    /// <summary>
    /// Relies on enum order: LandscapeLeft and LandscapeRight are 2 and 3 and the portrait values
    /// are 0 and 1, so Unset (-1) counts as portrait and not as landscape.
    /// </summary>
    public bool IsOrientationLandscape(ScreenOrientation value)
    {
      return value>=ScreenOrientation.LandscapeLeft;
    }

    public bool IsOrientationPortrait(ScreenOrientation value)
    {
      return value<=ScreenOrientation.PortraitUpsideDown;
    }

    /// <summary>
    /// A Portrait lock sets Portrait when the orientation is not already portrait, and any other
    /// non-Reset value sets LandscapeLeft when it is not already landscape. Reset, and a lock
    /// toward the current family, assign GetDefaultOrientation instead.
    /// </summary>
    public void CycleOrientationLock(OrientationLock lockMode)
    {
      if(lockMode==OrientationLock.Reset)
      {
        orientation=GetDefaultOrientation();
        return;
      }
      if(lockMode==OrientationLock.Portrait)
      {
        if(orientation==ScreenOrientation.Portrait || orientation==ScreenOrientation.PortraitUpsideDown)
        {
          orientation=GetDefaultOrientation();
          return;
        }
        orientation=ScreenOrientation.Portrait;
        return;
      }
      if(orientation==ScreenOrientation.LandscapeLeft || orientation==ScreenOrientation.LandscapeRight)
      {
        orientation=GetDefaultOrientation();
        return;
      }
      orientation=ScreenOrientation.LandscapeLeft;
    }

    /// <summary>
    /// Maps a point from the base layout size to the current screen size, rotating for the base
    /// orientation. Portrait only scales: with base 320×480 and current 640×960, (10,20) becomes
    /// (20,40). A base size with a zero side returns the point unchanged.
    /// </summary>
    public Vector2 TransformPointToScreen(in Vector2 pos)
    {
      var baseSize=ViewportManager.BaseSize();
      var current=ViewportManager.CurrentSize();
      if(baseSize.W<=0 || baseSize.H<=0)
      {
        return pos;
      }
      switch(baseOrientation)
      {
        case ScreenOrientation.Portrait:
          return new Vector2(pos.X*current.W/baseSize.W,pos.Y*current.H/baseSize.H);
        case ScreenOrientation.PortraitUpsideDown:
          return new Vector2(current.W-pos.X*current.W/baseSize.W,current.H-pos.Y*current.H/baseSize.H);
        case ScreenOrientation.LandscapeLeft:
          return new Vector2(pos.Y*current.W/baseSize.H,current.H-pos.X*current.H/baseSize.W);
        case ScreenOrientation.LandscapeRight:
          return new Vector2((baseSize.H-pos.Y)*current.W/baseSize.H,pos.X*current.H/baseSize.W);
        default:
          return pos;
      }
    }

    /// <summary>
    /// Inverse of TransformPointToScreen: with the same sizes, (20,40) maps back to (10,20). Any
    /// case other than desktop with a Portrait base logs a not-tested warning, throttled to once a
    /// second.
    /// </summary>
    public Vector2 TransformPointFromScreen(in Vector2 pos)
    {
      var baseSize=ViewportManager.BaseSize();
      var current=ViewportManager.CurrentSize();
      if(baseSize.W<=0 || baseSize.H<=0)
      {
        return pos;
      }
      if(!PlatformDetector.IsDesktopOrUnset() || baseOrientation!=ScreenOrientation.Portrait)
      {
        Log2.ThrottledNoteWarning(ref notTestedWarningTime,1d,"Warning: Not tested");
      }
      switch(baseOrientation)
      {
        case ScreenOrientation.Portrait:
          return new Vector2(pos.X*baseSize.W/current.W,pos.Y*baseSize.H/current.H);
        case ScreenOrientation.PortraitUpsideDown:
          return new Vector2((current.W-pos.X)*baseSize.W/current.W,(current.H-pos.Y)*baseSize.H/current.H);
        case ScreenOrientation.LandscapeLeft:
          return new Vector2((-pos.Y+current.H)*baseSize.W/current.H,pos.X*baseSize.H/current.W);
        case ScreenOrientation.LandscapeRight:
          return new Vector2(pos.Y*baseSize.W/current.H,-baseSize.H*pos.X/current.W+baseSize.H);
        default:
          return pos;
      }
    }

    /// <summary>
    /// Rotates a point within the base size without scaling to the screen: for PortraitUpsideDown
    /// in 320×480, (10,20) becomes (310,460).
    /// </summary>
    public Vector2 TransformPointBase(in Vector2 pos)
    {
      var baseSize=ViewportManager.BaseSize();
      if(baseSize.W<=0 || baseSize.H<=0)
      {
        return pos;
      }
      switch(baseOrientation)
      {
        case ScreenOrientation.Portrait:
          return pos;
        case ScreenOrientation.PortraitUpsideDown:
          return new Vector2(baseSize.W-pos.X,baseSize.H-pos.Y);
        case ScreenOrientation.LandscapeLeft:
          return new Vector2(pos.Y*baseSize.W/baseSize.H,baseSize.H-pos.X*baseSize.H/baseSize.W);
        case ScreenOrientation.LandscapeRight:
          return new Vector2((baseSize.H-pos.Y)*baseSize.W/baseSize.H,pos.X*baseSize.H/baseSize.W);
        default:
          return pos;
      }
    }

    /// <summary>
    /// Same rotations as TransformPointBase, but within the current screen size instead of the base
    /// size.
    /// </summary>
    public Vector2 TransformPointOriented(in Vector2 pos)
    {
      var current=ViewportManager.CurrentSize();
      switch(baseOrientation)
      {
        case ScreenOrientation.Portrait:
          return pos;
        case ScreenOrientation.PortraitUpsideDown:
          return new Vector2(current.W-pos.X,current.H-pos.Y);
        case ScreenOrientation.LandscapeLeft:
          return new Vector2(pos.Y*current.W/current.H,current.H-pos.X*current.H/current.W);
        case ScreenOrientation.LandscapeRight:
          return new Vector2((current.H-pos.Y)*current.W/current.H,pos.X*current.H/current.W);
        default:
          return pos;
      }
    }

    /// <summary>
    /// Unexpected values are logged and named "?".
    /// </summary>
    public string GetOrientationName(ScreenOrientation value)
    {
      switch(value)
      {
        case ScreenOrientation.Unset:
          return "Unset";
        case ScreenOrientation.Portrait:
          return "Portrait";
        case ScreenOrientation.PortraitUpsideDown:
          return "PortraitUpsideDown";
        case ScreenOrientation.LandscapeLeft:
          return "LandscapeLeft";
        case ScreenOrientation.LandscapeRight:
          return "LandscapeRight";
        default:
          Log2.Error("Unexpected orientation: "+value.ToString());
          return "?";
      }
    }
    #endregion

    #region Nested types
    /// <summary>
    /// Start-up choices returned by GetStartupSettings; a null field leaves the matching default in
    /// CreateGraphicsManager.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false)]
    public struct StartupSettings
    {
      [System.Reflection.Obfuscation]
      public bool? FullScreen;
      [System.Reflection.Obfuscation]
      public Engine.ISize? WindowSize;
      [System.Reflection.Obfuscation]
      public bool? StartMaximised;
      [System.Reflection.Obfuscation]
      public Engine.IVector2d? WindowPosition;
      /// <summary>
      /// Above zero, requests multisampling with this sample count.
      /// </summary>
      [System.Reflection.Obfuscation]
      public int? AALevel;
      [System.Reflection.Obfuscation]
      public SurfaceFormat? Format;

      /// <summary>
      /// Short labels: FS full screen, WS window size, SM start maximised, WP window position, F
      /// format, AA sample count.
      /// </summary>
      public override string ToString()
      {
        return "FS: "+FullScreen.ToString()
          +", WS: "+WindowSize.ToString()
          +", SM: "+StartMaximised.ToString()
          +", WP: "+WindowPosition.ToString()
          +", F: "+Format.ToString()
          +", AA: "+AALevel.ToString();
      }
    }

    /// <summary>
    /// BoostUntil is null while running at the base rate and holds the boost's end time while
    /// boosted.
    /// </summary>
    private class TimedStepState
    {
      public double BaseFps;
      public double BoostFps;
      public double BoostSeconds;
      public DateTime? BoostUntil;
    }

    /// <summary>
    /// Content manager that records every disposable created while reading an asset and disposes
    /// them all on Unload. A failed load is logged and returns default(T), null for reference
    /// types, instead of throwing.
    /// </summary>
    private class AssetCache : ContentManager
    {
      private List<AssetDisposable> disposables=new List<AssetDisposable>();

      public AssetCache(IServiceProvider serviceProvider,string rootDirectory)
        : base(serviceProvider,rootDirectory)
      {
      }

      public override T Load<T>(string assetName)
      {
        try
        {
          return ReadAsset<T>(assetName,TrackDisposable);
        }
        catch(Exception ex)
        {
          Log2.Error("Exception trying to load asset: "+assetName);
          Log2.LogException(ex,null);
          return default(T);
        }
      }

      public override void Unload()
      {
        foreach(AssetDisposable item in disposables)
        {
          if(item.Resource!=null)
          {
            item.Resource.Dispose();
          }
        }
        // Emptying the list after disposal stops a later Unload from disposing the same resources
        // again.
        disposables.Clear();
      }

      private void TrackDisposable(IDisposable resource)
      {
        disposables.Add(new AssetDisposable() { Resource=resource });
      }

      private struct AssetDisposable
      {
        public IDisposable Resource;
      }
    }

    public delegate bool ContentLoadHandler();
    public delegate void ResizeHandler();
    public delegate void ShutdownHandler();
    public delegate void DrawHandler();
    public delegate bool CommandFilter(string command);

    /// <summary>
    /// The numeric order is relied on by IsOrientationPortrait and IsOrientationLandscape.
    /// </summary>
    public enum ScreenOrientation
    {
      Unset=-1,
      Portrait=0,
      PortraitUpsideDown=1,
      LandscapeLeft=2,
      LandscapeRight=3,
    }

    /// <summary>
    /// The numeric order is relied on by IsMobile, which treats every value above Desktop as
    /// mobile.
    /// </summary>
    [System.Reflection.Obfuscation]
    public enum Layout
    {
      Unset=-1,
      Desktop=0,
      PhonePortrait=1,
      PhoneLandscape=2,
      TabletPortrait=3,
      TabletLandscape=4,
    }

    public delegate bool? NullableBoolFilter(bool? value);

    /// <summary>
    /// Only WithLogPanel changes what the constructor does.
    /// </summary>
    public enum StartMode
    {
      Quiet=0,
      WithLogPanel=1,
      Standard=2,
    }

    public delegate void UnloadHandler();
    public delegate void MouseButtonCallback(byte button,bool down,float x,float y);
    public delegate void MouseMoveCallback(float x,float y);
    public delegate void MouseWheelCallback(float x,float y);
    public delegate void KeyCallback(Keys key,bool down,bool repeat);
    public delegate void OrientationHandler();
    public delegate void UpdateHandler();
    public delegate void FontSetupHandler(TextRenderer renderer);

    /// <summary>
    /// GetStandardFolder maps these to Library/Application Support, Library/Preferences and
    /// Documents under the home folder.
    /// </summary>
    public enum FolderLocation
    {
      ApplicationSupport=0,
      Preferences=1,
      Documents=2,
    }

    /// <summary>
    /// Input to CycleOrientationLock; any value other than Reset and Portrait is handled as
    /// Landscape.
    /// </summary>
    public enum OrientationLock
    {
      Reset=0,
      Portrait=1,
      Landscape=2,
    }
    #endregion
  }
}
