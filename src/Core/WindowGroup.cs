/*
 * Manages one collection of windows, with one list per layout, and drives their focus, per-frame
 * updates, drawing and input routing, plus an optional full-screen background texture. Most
 * methods read or change only the list of the active layout, and SetLayout changes which list that
 * is. Adding, removing or closing windows ends in RefreshFocus, which recomputes the
 * floating-window flag and settles focus. ResolveFocus, RouteInput, HandleKey, TryHandleKey and
 * HandleNavigation all start from FindFocusedWindow, so they depend on that focus state. Activate
 * also deactivates every other collection held by the same CollectionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;
using Hud;
using Engine;

namespace Core
{

/// <summary>
/// Collection of windows, optionally with a background image.
/// The windows are kept in one list per layout.
/// </summary>
public class WindowGroup
{
  //
  // Innards.
  //

  private bool m_Is_active;
  private string m_Background_file_path;
  private bool m_Is_bg_scaled;
  /// <summary>
  /// Stored by SetBackground and passed to LoadImage on each reload.
  /// </summary>
  private ManagedTexture.TextureAlphaMode m_Scaling_method;
  /// <summary>
  /// Stored by SetBackground only when the path or scaling settings change.
  /// </summary>
  private sbyte m_Background_intensity;
  /// <summary>
  /// Null when there is no background or loading failed; DrawWindows checks it before flushing.
  /// </summary>
  private ManagedTexture m_Background_texture;
  /// <summary>
  /// When false, ResolveFocus, RouteInput, HandleScroll, HandleKey, TryHandleKey and
  /// HandleNavigation return false at once.
  /// </summary>
  private bool m_Is_enabled;
  /// <summary>
  /// Cast to int to index windowsByLayout, so each layout value must lie in 0..4.
  /// </summary>
  private AppGame.Layout m_Active_layout;
  /// <summary>
  /// Once SetLayout runs, GetLayout returns this collection's layout instead of asking the host.
  /// </summary>
  private bool m_Is_custom_layout;
  /// <summary>
  /// Recomputed by RefreshFocus: true when at least one floating window of the active layout is
  /// shown. It changes draw order, focus choice and which windows take input.
  /// </summary>
  private bool m_Has_floating_windows;
  /// <summary>
  /// Set by SetDimOnModal; DrawWindows then dims the screen at 0.5 before drawing floating windows.
  /// </summary>
  private bool m_Is_pausing;
  private InputFilterHandler m_Input_filter;
  private FallbackHandler m_Fallback_action;
  /// <summary>
  /// Accumulates fixed-step time while the host auto-cycles; a negative value delays the next cycle
  /// step.
  /// </summary>
  private float m_Cycle_timer;
  /// <summary>
  /// The window that the auto-cycle is currently waiting on; RefreshFocus resets it to null.
  /// </summary>
  private Window m_Cycle_window;
  public MessageWindowManager host;
  public CollectionManager desktop;
  public string name;
  /// <summary>
  /// Five lists, one per layout index, created in the constructor.
  /// </summary>
  public List<Window>[] windowsByLayout;
  /// <summary>
  /// Set by SetArea; makes DrawWindows switch to renderViewport and restore the previous viewport
  /// afterwards.
  /// </summary>
  public bool hasClipping;
  public Viewport clipViewport;
  public Viewport renderViewport;
  /// <summary>
  /// When true, RouteInput ignores pointer events outside activeArea and hands them to the fallback
  /// action.
  /// </summary>
  public bool hasActiveArea;
  public Dimension activeArea;
  public bool isVisible;
  public uint sequence;
  /// <summary>
  /// HandleKey activates this window's focused button when Escape is pressed.
  /// </summary>
  public Window pinnedWindow;
  public bool isFocusLocked;
  public bool isHidden;
  public bool isTransient;

  /// <summary>
  /// Getter.
  /// True if this collection is the active one.
  /// </summary>
  internal bool IsActive()
  {
    return m_Is_active;
  }

  /// <summary>
  /// Getter.
  /// </summary>
  internal string GetName()
  {
    return name;
  }

  /// <summary>
  /// Getter.
  /// </summary>
  internal CollectionManager GetDesktop()
  {
    return desktop;
  }

  /// <summary>
  /// If set, the screen is dimmed behind the floating windows when drawing.
  /// </summary>
  internal void SetDimOnModal(bool dim = true)
  {
    // Only affects drawing while floating windows are shown.
    m_Is_pausing = dim;
  }

  /// <summary>
  /// Delegate.
  /// </summary>
  internal void SetInputFilter(InputFilterHandler filter, bool reportReplace = true)
  {
    // With reportReplace set, replacing an existing filter is logged, but the new filter is still
    // stored.
    if (reportReplace)
    {
      if (m_Input_filter != null)
      {
        Log2.ReportAlreadyExists((Log2.ModuleName)null);
      }
    }
    m_Input_filter = filter;
  }

  /// <summary>
  /// [Be mindful of garbage collection]
  /// </summary>
  internal void SetPinnedWindow(Window window)
  {
    // A null window disables the Escape shortcut in HandleKey.
    pinnedWindow = window;
  }

  public void SetFallbackAction(FallbackHandler action)
  {
    m_Fallback_action = action;
  }

  public override string ToString()
  {
    return name;
  }

  internal WindowGroup(MessageWindowManager parent, string name, CollectionManager collections)
  {
    if (parent == null)
    {
      // The constructor goes on after this call, and the next lines read host.
      Log2.Fatal("Internal Error (Collection)");
    }

    host = parent;

    // One list per layout; every method that indexes by m_Active_layout relies on these lists
    // existing.
    windowsByLayout = new List<Window>[5];
    for (int i = 0; i < 5; i++)
    {
      windowsByLayout[i] = new List<Window>();
    }

    m_Active_layout = AppGame.Layout.Desktop;
    m_Is_custom_layout = false;

    // Both viewports and the active area start as the full current screen size, so drawing covers
    // the whole screen until SetArea narrows it.
    clipViewport = new Viewport(0, 0, host.Host.ViewportManager.CurrentSize().W, host.Host.ViewportManager.CurrentSize().H, 0f, 1f);

    renderViewport = new Viewport(0, 0, host.Host.ViewportManager.CurrentSize().W, host.Host.ViewportManager.CurrentSize().H, 0f, 1f);

    activeArea.Set(0f, 0f, host.Host.ViewportManager.CurrentSize().W, host.Host.ViewportManager.CurrentSize().H);

    isVisible = true;

    this.name = name;
    desktop = collections;

    // Clears focus on the still-empty active list and marks the collection inactive; a new
    // collection never starts active.
    Deactivate();
    m_Is_enabled = true;
  }

  /// <summary>
  /// Destructor.
  /// </summary>
  ~WindowGroup()
  {
    // Runs when the collection is finalized, clearing the active layout's windows and freeing the
    // background and window resources.
    CloseAll();
    Release();
  }

  /// <summary>
  /// Makes this collection the active one and deactivates all the others.
  /// </summary>
  internal void Activate()
  {
    // Other collections are deactivated before this one is marked active, so only one collection
    // stays active at a time.
    foreach (WindowGroup someCollection in desktop.Collections)
    {
      if (someCollection != this)
      {
        someCollection.Deactivate();
      }
    }
    m_Is_active = true;
  }

  /// <summary>
  /// Takes the focus from all windows and marks the collection as not active.
  /// </summary>
  internal void Deactivate()
  {
    // Blurs windows in the active layout only; windows in other layouts keep whatever focus they
    // had.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.Blur();
    }

    m_Is_active = false;
  }

  /// <summary>
  /// Sets the active area to the first window. Returns true if success.
  /// </summary>
  public bool SelectFirstWindow()
  {
    // Cleared first, so an empty list leaves the collection with no active area and RouteInput
    // stops filtering by position.
    hasActiveArea = false;
    if (windowsByLayout[(int)m_Active_layout].Count == 0)
    {
      return false;
    }

    Window temp_window = windowsByLayout[(int)m_Active_layout][0];
    // The active area becomes the first window's screen bounds, not the union of all windows.
    activeArea.CopyFrom(in temp_window.ScreenBounds);
    hasActiveArea = true;

    return true;
  }

  /// <summary>
  /// Sets the area of the collection on the screen, and clips the drawing to it.
  /// </summary>
  /// <remarks>
  /// x and y: The pixel the area is offset by.
  /// width and height: The size of the area.
  /// reduceForTopBorder: If there is a top border, the area is moved down and shrunk by its height.
  /// </remarks>
  public void SetArea(int x, int y, int width, int height, bool reduceForTopBorder)
  {
    // Without a renderer no viewport can be built, so the area stays as it was.
    if (host.Renderer == null)
    {
      return;
    }

    if (reduceForTopBorder)
    {
      if (host.Desktop.displayHandler != null && host.Desktop.displayHandler.IsShowing())
      {
        // Example: SetArea(0, 0, 800, 600, true) with a shown bar of row height 24 gives y = 24
        // and height = 576.
        int top_border_width = host.Desktop.displayHandler.GetRowHeight();
        y = y + top_border_width;
        height = height - top_border_width;
      }
    }

    // A zero or negative size, including one caused by the border reduction, leaves the area,
    // clipping and viewports unchanged.
    if (width <= 0 || height <= 0)
    {
      return;
    }

    hasClipping = true;
    // renderViewport is built through the renderer's scaling and is the one applied while drawing;
    // clipViewport is built unscaled and is only stored here.
    renderViewport = host.Renderer.CreateScaledViewport(x, y, width, height);
    clipViewport = SpriteRenderer.CreateViewport(x, y, width, height);
    activeArea = new Dimension(x, y, width, height);
    hasActiveArea = true;

    return;
  }

  /// <summary>
  /// Sets the area of the collection. Without a value, the whole screen is used.
  /// </summary>
  public void ResetArea(Dimension? area, bool reduceForTopBorder)
  {
    // With no value, the area is the current screen size, still reduced for the top border if
    // asked.
    if (area.HasValue == false)
    {
      SetArea(0, 0, host.Host.ViewportManager.CurrentSize().W, host.Host.ViewportManager.CurrentSize().H, reduceForTopBorder);
      return;
    }
    // The float dimension values are cast to int, which drops any fraction: 10.7 becomes 10.
    SetArea((int)area.Value.X, (int)area.Value.Y, (int)area.Value.W, (int)area.Value.H, reduceForTopBorder);
  }

  internal void SetVisible(bool visible)
  {
    isVisible = visible;
    // Scaling is refreshed for windows of every layout, but layout is recomputed only for the
    // active one.
    for (int i = 0; i < 5; i++)
    {
      foreach (Window windowToOperateOn in windowsByLayout[i])
      {
        windowToOperateOn.UpdateScaling();
        if (i == (int)m_Active_layout)
        {
          windowToOperateOn.RecalculateLayout(false);
        }
      }
    }
  }

  internal bool GetVisible()
  {
    return isVisible;
  }

  internal void ResetWindows()
  {
    // Refreshes windows of all five layouts, not just the active one.
    for (int i = 0; i < 5; i++)
    {
      foreach (Window windowToOperateOn in windowsByLayout[i])
      {
        windowToOperateOn.OnRefresh();
      }
    }
  }

  internal bool SetBackground(string filePath, bool isScaled, ManagedTexture.TextureAlphaMode scalingMethod = ManagedTexture.TextureAlphaMode.None, sbyte intensity = 0)
  {
    // The old settings are saved before the path is cleared, so the unchanged-settings check below
    // can still compare them.
    string old_background_file_path = m_Background_file_path;
    bool old_is_bg_scaled = m_Is_bg_scaled;
    ManagedTexture.TextureAlphaMode old_scaling_method = m_Scaling_method;

    // Cleared first so that the empty-path and missing-file branches leave no background path
    // behind.
    m_Background_file_path = null;

    // An empty or null path counts as a request to remove the background and succeeds.
    if (string.IsNullOrEmpty(filePath))
    {
      ClearBackground();
      return true;
    }

    if (DataFile.FileExists(filePath, false) == false)
    {
      Log2.Error("File does not exist: " + filePath);
      ClearBackground();
      return false;
    }

    // Same path, scaling flag and scaling method keep the current texture: the path is restored
    // and nothing is reloaded.
    if (old_background_file_path != null && old_background_file_path.Equals(filePath) &&
        old_is_bg_scaled == isScaled &&
        old_scaling_method == scalingMethod)
    {
      m_Background_file_path = filePath;
      return true;
    }

    m_Background_file_path = filePath;
    m_Is_bg_scaled = isScaled;
    m_Scaling_method = scalingMethod;
    m_Background_intensity = intensity;

    // While the host is closed only the settings are stored; ReloadBackground, for example through
    // LoadAll, creates the texture later.
    if (host.IsOpen())
    {
      ReloadBackground();
    }

    return true;
  }

  /// <summary>
  /// Returns false on error.
  /// </summary>
  internal bool ReloadBackground()
  {
    // The old texture is always released first, so a reload never keeps two textures alive.
    if (m_Background_texture != null)
    {
      m_Background_texture.ReleaseTexture();
      m_Background_texture = null;
    }

    // With no path set there is nothing to load, which is not an error.
    if (StringExtensions.IsNotNullOrEmpty(m_Background_file_path) == false)
    {
      return true;
    }

    m_Background_texture = new ManagedTexture(host.Host, null, false);
    // On failure the path is cleared as well, so later reloads do nothing until SetBackground is
    // called again.
    if (m_Background_texture.LoadImage(m_Background_file_path, m_Is_bg_scaled, m_Scaling_method) == false)
    {
      Log2.Error("Could not load bg texture file: " + m_Background_file_path);
      m_Background_file_path = null;
      m_Background_texture = null;
      return false;
    }

    // The background is drawn over the full screen, which DrawWindows does by calling Flush.
    m_Background_texture.SetFullScreen();

    return true;
  }

  /// <summary>
  /// Disposes of the background texture.
  /// </summary>
  internal void ClearBackground()
  {
    // Only the texture is freed; m_Background_file_path is left as is, so ReloadBackground can
    // load it again.
    if (m_Background_texture != null)
    {
      m_Background_texture.ReleaseTexture();
      m_Background_texture = null;
    }
  }

  /// <summary>
  /// Loads the background and makes sure each window's resources are intact.
  /// </summary>
  internal bool LoadAll()
  {
    bool bgresults = true;
    // A background failure is recorded but the windows are still validated.
    if (ReloadBackground() == false)
    {
      bgresults = false;
    }

    // Windows of inactive layouts are not validated here.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (someWindow.ValidateGroups() == false)
      {
        bgresults = false;
      }
    }

    return bgresults;
  }

  /// <summary>
  /// Releases the background texture and the windows' resources.
  /// </summary>
  internal void Release()
  {
    ClearBackground();

    // Only windows of the active layout release their resources.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.DisposeGroups();
    }
  }

  /// <summary>
  /// Creates a window, adds it to the collection and focuses it.
  /// </summary>
  public Window AddWindow(string windowId, in Window.WindowOptions info)
  {
    // A duplicate id is only logged; the new window is still created and added.
    if (FindWindowById(windowId, false) != null)
    {
      Log2.Error("Window with id [" + windowId + " already exists.");
    }

    Window requested_window = new Window(host, windowId, this, m_Active_layout, info);
    // This first RefreshFocus runs before the new window is in the list.
    RefreshFocus();

    // Every existing window is blurred so that the new one ends up as the focused window.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.Blur();
    }

    windowsByLayout[(int)m_Active_layout].Add(requested_window);
    // The new window is blurred before RefreshFocus so that the focus rules run with it unfocused,
    // and only afterwards is it given focus explicitly.
    requested_window.Blur();
    RefreshFocus();

    requested_window.Focus();
    return requested_window;
  }

  /// <summary>
  /// Returns false if there is no window or the window couldn't be removed.
  /// </summary>
  public bool RemoveWindow(Window window)
  {
    if (window == null || windowsByLayout[(int)m_Active_layout] == null)
    {
      Log2.Error("No window or windows.");
      return false;
    }

    try
    {
      // Only the active layout's list is searched, so a window stored under another layout stays.
      windowsByLayout[(int)m_Active_layout].Remove(window);
    }
    catch (Exception e)
    {
      Log2.LogException(e, null);
      return false;
    }

    // Focus and the floating-window flag are recomputed, since the removed window may have held
    // the focus.
    RefreshFocus();

    return true;
  }

  /// <summary>
  /// Closes and removes all windows that come after the given window in the list.
  /// false: No window or windows, or window not found.
  /// </summary>
  internal bool CloseWindowsAbove(Window window)
  {
    if (window == null || windowsByLayout[(int)m_Active_layout] == null)
    {
      Log2.Error("No window or windows.");
      return false;
    }

    int src_i = -1;
    // The loop does not stop early, so src_i ends up as the last position of the window in the
    // list.
    for (int i = 0; i < windowsByLayout[(int)m_Active_layout].Count; i++)
    {
      if (window == windowsByLayout[(int)m_Active_layout][i])
      {
        src_i = i;
      }
    }

    if (src_i < 0)
    {
      Log2.Error("Could not find window.");
      return false;
    }

    // Number of windows after the given one; example: 5 windows with the given window at index 1
    // gives 5 - 1 - 1 = 3, and indices 4, 3 and 2 are removed.
    int times = windowsByLayout[(int)m_Active_layout].Count() - 1 - src_i;
    if (times == 0)
    {
      return true;
    }

    if (times < 0)
    {
      Log2.ReportInternalError((Log2.ModuleName)null);
      return false;
    }

    // Removes from the end of the list, so the indices of the windows that remain never shift.
    while (times > 0)
    {
      int last_i = windowsByLayout[(int)m_Active_layout].Count() - 1;
      // Each window's groups are cleared before it is taken out of the list.
      windowsByLayout[(int)m_Active_layout][last_i].ClearGroups();
      windowsByLayout[(int)m_Active_layout].RemoveAt(last_i);

      times--;
    }

    RefreshFocus();

    return true;
  }

  /// <summary>
  /// Destroys (removes) all windows in the collection.
  /// </summary>
  internal void CloseAll()
  {
    // Each window's groups are cleared before the list is emptied; windows in other layouts stay.
    foreach (Window windowToCleanUp in windowsByLayout[(int)m_Active_layout])
    {
      windowToCleanUp.ClearGroups();
    }
    windowsByLayout[(int)m_Active_layout].Clear();

    RefreshFocus();
  }

  internal void RefreshFocus()
  {
    // Any change to the window list restarts auto-cycling from the first window.
    m_Cycle_timer = 0;
    m_Cycle_window = null;

    // The focused window is taken before the loop, so the else branch below tests the focus as it
    // was before layouts were recalculated.
    Window main_window = FindFocusedWindow();
    m_Has_floating_windows = false;
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.RecalculateLayout(false);

      someWindow.LayoutButtons(true, true, false);

      // Only shown floating windows set the flag; hidden floating windows do not change input or
      // drawing.
      if (someWindow.GetPlacement() == Window.WindowPlacement.Floating)
      {
        if (someWindow.IsShown() == true)
        {
          m_Has_floating_windows = true;
        }
      }

      someWindow.ResetAnimation();
    }

    if (m_Has_floating_windows)
    {
      bool one_control_window_is_active = false;
      // First pass: every shown, focused, non-floating window is blurred, because shown floating
      // windows take the focus.
      foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
      {
        if (someWindow.GetPlacement() != Window.WindowPlacement.Floating)
        {
          if (someWindow.IsFocusedNow())
          {
            if (someWindow.IsShown())
            {
              someWindow.Blur();
              one_control_window_is_active = true;
            }
          }
        }
      }

      // With no focused window left, a floating window must receive focus as well.
      if (FindFocusedWindow() == null)
      {
        one_control_window_is_active = true;
      }

      foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
      {
        // The flag is cleared after one window is focused, so this pass focuses at most one
        // window: the first shown floating window that isn't already focused.
        if (one_control_window_is_active && someWindow.GetPlacement() == Window.WindowPlacement.Floating)
        {
          if (someWindow.IsFocusedNow() == false)
          {
            if (someWindow.IsShown())
            {
              someWindow.Focus();
              one_control_window_is_active = false;
            }
          }
        }
      }
    }
    else
    {
      // Without floating windows, focus is resolved again when nothing is focused or when the old
      // focus was on a floating window.
      if (FindFocusedWindow() == null || (main_window != null && main_window.GetPlacement() == Window.WindowPlacement.Floating &&
                          host != null))
      {
        FocusTopWindow();
      }
    }
  }

  internal void RefreshWindows()
  {
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.ResetBounds();
    }
  }

  internal void FocusTopWindow()
  {
    if (host == null)
    {
      return;
    }

    // The cursor is forced visible so that ResolveFocus goes through its pointer-based choice of
    // window; the real setting is restored right after.
    bool old_cursor_visible = host.Settings.IsCursorVisible;
    host.Settings.IsCursorVisible = true;
    ResolveFocus();
    host.Settings.IsCursorVisible = old_cursor_visible;

    // Fallback for a hidden cursor: if the collection is active and still nothing is focused, a
    // collection with exactly one window focuses that window.
    if (FindFocusedWindow() == null && m_Is_active && host.Settings.IsCursorVisible == false)
    {
      if (GetWindowCount() == 1)
      {
        if (GetFirstWindow() != null)
        {
          GetFirstWindow().Focus();
        }
      }
    }
  }

  public void ApplyOwnerLayout()
  {
    SetLayout(host.GetLayout());
  }

  /// <summary>
  /// Switches to a custom layout.
  /// </summary>
  public void SetLayout(AppGame.Layout layout)
  {
    bool old_is_active = m_Is_active;
    // Deactivating first blurs the windows of the old layout; after the switch, Activate also
    // deactivates every other collection.
    if (m_Is_active)
    {
      Deactivate();
    }
    m_Active_layout = layout;
    // From here on GetLayout no longer follows the host's layout.
    m_Is_custom_layout = true;
    if (old_is_active)
    {
      Activate();
    }
  }

  /// <summary>
  /// Gets the current active layout.
  /// </summary>
  public AppGame.Layout GetLayout()
  {
    if (m_Is_custom_layout)
    {
      return m_Active_layout;
    }

    if (host != null)
    {
      return host.GetLayout();
    }

    return AppGame.Layout.Desktop;
  }

  /// <summary>
  /// Updates the windows.
  /// Returns true if the focused window handled scroll input.
  /// </summary>
  internal bool UpdateWindowStates()
  {
    bool result = false;

    // While the host auto-cycles, the timer grows by one fixed step per call, starting from the
    // first window when no window is set.
    if (host.IsAutoCycling())
    {
      if (m_Cycle_window == null)
      {
        m_Cycle_window = GetFirstWindow();
      }

      m_Cycle_timer += 1f * host.Host.FixedStepSeconds;
    }

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      // The focused window handles scroll input, while every other window updates its buttons; the
      // result reports whether any focused window handled scroll.
      if (someWindow.IsFocusedNow())
      {
        if (someWindow.HandleScrollInput() && result == false)
        {
          result = true;
        }
      }
      else
      {
        someWindow.UpdateButtons();
      }

      // A negative timer holds the cycle back until enough steps have added up to bring it to
      // zero.
      if (host.IsAutoCycling() && someWindow == m_Cycle_window && m_Cycle_timer >= 0)
      {
        // The cycle moves on when the current window is hidden or when its animation update
        // returns true.
        if (someWindow.IsShown() == false || someWindow.UpdateAnimation())
        {
          m_Cycle_timer = 0;
          m_Cycle_window = someWindow.GetNextWindow();
          // At the end of the chain the cycle restarts at the first window with the timer at -2;
          // with FixedStepSeconds of 1/60 that waits 120 calls.
          if (m_Cycle_window == null)
          {
            m_Cycle_window = GetFirstWindow();
            m_Cycle_timer = -2;
          }
        }
      }
    }

    return result;
  }

  internal void LateUpdate()
  {
    // Runs UpdateButtons on every window of the active layout, including the focused one that
    // UpdateWindowStates skipped.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      someWindow.UpdateButtons();
    }
  }

  internal void DrawWindows()
  {
    if (windowsByLayout[(int)m_Active_layout].Count == 0)
    {
      return;
    }

    Viewport? restore_viewport = null;
    // The viewport that was active before is remembered only when it differs from the default, so
    // it can be put back afterwards.
    if (hasClipping)
    {
      if (host.Renderer.IsViewportDefault() == false)
      {
        restore_viewport = host.Renderer.GetCurrentViewport();
      }

      host.Renderer.SetViewport(in renderViewport);
    }

    // The background is drawn before any window, so it sits behind all of them.
    if (m_Background_texture != null && m_Background_texture.HasTexture())
    {
      m_Background_texture.Flush();
    }

    // Draw order: non-floating unfocused, non-floating focused, optional dim overlay, floating
    // unfocused, floating focused, so focused windows end on top within each placement.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (someWindow.GetPlacement() != Window.WindowPlacement.Floating && someWindow.IsFocusedNow() == false)
      {
        if (someWindow.IsShown())
        {
          someWindow.Draw();
        }
      }
    }

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (someWindow.GetPlacement() != Window.WindowPlacement.Floating && someWindow.IsFocusedNow())
      {
        if (someWindow.IsShown())
        {
          someWindow.Draw();
        }
      }
    }

    if (m_Has_floating_windows)
    {
      if (m_Is_pausing)
      {
        host.Hotkeys.DrawDimOverlay(0.5f);
      }
      foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
      {
        if (someWindow.GetPlacement() == Window.WindowPlacement.Floating)
        {
          if (someWindow.IsFocusedNow() == false)
          {
            if (someWindow.IsShown())
            {
              someWindow.Draw();
            }
          }
        }
      }

      // The focused floating window is drawn without the IsShown check that the other passes use.
      foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
      {
        if (someWindow.GetPlacement() == Window.WindowPlacement.Floating)
        {
          if (someWindow.IsFocusedNow())
          {
            someWindow.Draw();
          }
        }
      }
    }

    // The viewport is restored only while the host is open; otherwise the clip viewport stays in
    // place.
    if (hasClipping && host != null && host.IsOpen())
    {
      if (restore_viewport.HasValue)
      {
        Viewport old_viewport = restore_viewport.Value;
        host.Renderer.SetViewport(in old_viewport);
      }
      else
      {
        host.Renderer.ResetViewportToDefault();
      }
    }
  }

  /// <summary>
  /// Stops the collection from handling input.
  /// </summary>
  internal void Disable()
  {
    m_Is_enabled = false;
  }

  /// <summary>
  /// Lets the collection handle input again.
  /// </summary>
  internal void Enable()
  {
    m_Is_enabled = true;
  }

  /// <summary>
  /// Decides which window has the focus and lets it handle input.
  /// Returns true if the input was consumed.
  /// </summary>
  internal bool ResolveFocus()
  {
    if (m_Is_enabled == false)
    {
      return false;
    }

    bool any = false;
    Window master_window = FindFocusedWindow();
    Window old_master_window = master_window;

    // An ongoing scroll drag on the focused window consumes the input before focus is
    // reconsidered.
    if (master_window != null)
    {
      if (master_window.HandleScrollDrag())
      {
        return true;
      }
    }

    if (host.Settings.IsCursorVisible)
    {
      // Pointer-based focus is chosen only when the cursor is visible and the focused window
      // neither has an enabled button nor is being dragged.
      if (master_window == null || master_window.HasEnabledButton() == false)
      {
        if (master_window == null || !master_window.IsDragging)
        {
          Window active_control_window = null;

          // The last shown window that is on screen wins; while floating windows are shown, only
          // floating ones count.
          foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
          {
            if (someWindow.IsShown())
            {
              if (!m_Has_floating_windows || someWindow.GetPlacement() == Window.WindowPlacement.Floating)
              {
                if (someWindow.IsOnScreen() == true)
                {
                  active_control_window = someWindow;
                }
              }
            }
          }

          // Outside the Desktop layout, when no window is on screen, the last shown eligible
          // window is taken whether on screen or not.
          if (active_control_window == null && m_Active_layout != AppGame.Layout.Desktop)
          {
            foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
            {
              if (someWindow.IsShown())
              {
                if (!m_Has_floating_windows || someWindow.GetPlacement() == Window.WindowPlacement.Floating)
                {
                  active_control_window = someWindow;
                }
              }
            }
          }

          // The chosen window gets focus and every other focused window is blurred; if no window
          // was chosen, all of them end up blurred.
          foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
          {
            if (someWindow == active_control_window)
            {
              if (someWindow.IsFocusedNow() == false)
              {
                someWindow.Focus();
              }
            }
            else
            {
              if (someWindow.IsFocusedNow())
              {
                someWindow.Blur();
              }
            }
          }
        }
      }
    }

    master_window = FindFocusedWindow();
    // When focus moved away from a window, its controls lose IsFocusable2 and hovered controls are
    // released, so no button stays highlighted.
    if (old_master_window != null && master_window != old_master_window)
    {
      foreach (Page somePage in old_master_window.Groups)
      {
        foreach (Control someWidget in somePage.Buttons)
        {
          if (someWidget.IsFocusable2 == true)
          {
            someWidget.IsFocusable2 = false;
          }
          if (someWidget.IsHovered())
          {
            someWidget.Release();
          }
        }
      }
    }

    // While floating windows are shown, a focused non-floating window gives up focus to the first
    // floating window in the list.
    if (m_Has_floating_windows)
    {
      if (master_window != null)
      {
        if (master_window.GetPlacement() != Window.WindowPlacement.Floating)
        {
          master_window.Blur();
          master_window = null;
        }
      }

      if (master_window == null)
      {
        foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
        {
          if (master_window == null)
          {
            if (someWindow.GetPlacement() == Window.WindowPlacement.Floating)
            {
              someWindow.Focus();
              master_window = someWindow;
            }
          }
        }
      }
    }

    if (master_window == null)
    {
      any = false;
    }
    else
    {
      // Only the window that ends up focused handles the input; its result is the method's result.
      any = master_window.HandleInput();
    }

    return any;
  }

  /// <summary>
  /// Sends a pointer event to the focused window, or focuses a window that is on screen.
  /// If the pointer is outside the active area, the fallback action is used.
  /// Returns true if the event was consumed.
  /// </summary>
  internal bool RouteInput(sbyte button, bool pressed, byte clickCount, bool repeated)
  {
    if (m_Is_enabled == false)
    {
      return false;
    }

    if (windowsByLayout[(int)m_Active_layout].Count == 0)
    {
      return false;
    }

    // Outside the active area, the event goes to the fallback action if one is set; the fallback
    // runs for any button, pressed or not.
    if (hasActiveArea)
    {
      if (!host.IsMouseOver(in activeArea, null))
      {
        if (m_Fallback_action != null)
        {
          m_Fallback_action();
          return true;
        }
        return false;
      }
    }

    Window master_window = FindFocusedWindow();
    if (master_window != null)
    {
      if (master_window.IsOnScreen())
      {
        // A focused, on-screen window gets the event directly, unless floating windows are shown
        // and it isn't one of them.
        if (m_Has_floating_windows == false || master_window.GetPlacement() == Window.WindowPlacement.Floating)
        {
          return master_window.HandleMouse(button, pressed, clickCount, repeated, 0);
        }
      }

      // Releasing a drag of a focused window that is off screen consumes the event.
      if (master_window.IsDragging)
      {
        master_window.IsDragging = false;
        return true;
      }

      // The focused window did not take the event, so its controls lose IsFocusable2 and hovered
      // controls are released.
      foreach (Page somePage in master_window.Groups)
      {
        foreach (Control someWidget in somePage.Buttons)
        {
          if (someWidget.IsFocusable2 == true)
          {
            someWidget.IsFocusable2 = false;
          }
          if (someWidget.IsHovered())
          {
            someWidget.Release();
          }
        }
      }
    }

    // Only a press of button 0 goes on to refocus. Any other button or a release is consumed when
    // a fallback is set, and the fallback runs only for a button-0 release.
    if (button != 0 || !pressed)
    {
      if (m_Fallback_action != null)
      {
        if (button == 0)
        {
          m_Fallback_action();
        }
        return true;
      }
      return false;
    }

    if (master_window != null && master_window.GetPlacement() != Window.WindowPlacement.Floating)
    {
      master_window.Blur();
    }

    // The first window on screen that is eligible, floating when floating windows are shown,
    // receives focus and the click is consumed.
    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (host != null && host.IsOpen() && someWindow.IsOnScreen())
      {
        if (m_Has_floating_windows == false || someWindow.GetPlacement() == Window.WindowPlacement.Floating)
        {
          if (someWindow != master_window && master_window != null && master_window.IsFocusedNow() == true)
          {
            master_window.Blur();
          }
          someWindow.Focus();
          return true;
        }
      }
    }

    // No window took the click: with a fallback set the event counts as consumed, but the fallback
    // is not called here.
    if (m_Fallback_action != null)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Sends a mouse wheel event to the focused window.
  /// </summary>
  internal bool HandleScroll(float amount)
  {
    if (m_Is_enabled == false)
    {
      return false;
    }

    if (FindFocusedWindow() == null)
    {
      return false;
    }

    // FindFocusedWindow is called twice; both calls return the first focused window of the active
    // layout.
    if (FindFocusedWindow().HandleMouseWheel(amount))
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Sends a key to the input filter, the pinned window or the focused window.
  /// Returns true if the key was consumed.
  /// </summary>
  internal bool HandleKey(VirtualKey key)
  {
    if (host == null)
    {
      Log2.ReportCode(Log2.ErrorCode.NotSetup);
      return false;
    }

    if (m_Is_enabled == false)
    {
      return false;
    }

    // The filter sees every key first; a true result consumes the key before any window gets it.
    if (m_Input_filter != null && m_Input_filter(key))
    {
      return true;
    }

    // Escape activates the pinned window's focused button when that button is enabled and the host
    // isn't busy.
    if (pinnedWindow != null && key == VirtualKey.Escape && pinnedWindow.FocusedButton != null && pinnedWindow.FocusedButton.IsEnabled() && !host.IsBusy())
    {
      // The shortcut is skipped while the focused window has a hovered button being dragged.
      if (FindFocusedWindow() == null || FindFocusedWindow().GetHoveredButton(false) == null || !FindFocusedWindow().GetHoveredButton(false).IsDragging())
      {
        pinnedWindow.ActivateButton(pinnedWindow.FocusedButton, true);
        return true;
      }
    }

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      // Only the first focused window that belongs to the same host receives the key.
      if (someWindow.Host == host && host != null && host.IsOpen() && someWindow.IsFocusedNow())
      {
        if (someWindow.HandleKey(key))
        {
          return true;
        }
        // An unused Escape counts as consumed when a fallback is set, but HandleKey does not call
        // the fallback; TryHandleKey does.
        if (m_Fallback_action != null && key == VirtualKey.Escape)
        {
          return true;
        }
        return false;
      }
    }

    return false;
  }

  /// <summary>
  /// Forwards a key to the focused window. Escape runs the fallback action if the window didn't use it.
  /// </summary>
  internal bool TryHandleKey(VirtualKey key)
  {
    if (m_Is_enabled == false)
    {
      return false;
    }

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (someWindow.Host == host && host != null && host.IsOpen() && someWindow.IsFocusedNow())
      {
        if (someWindow.ForwardKey(key))
        {
          return true;
        }
        if (m_Fallback_action != null && key == VirtualKey.Escape)
        {
          m_Fallback_action();
          return true;
        }
        return false;
      }
    }

    return false;
  }

  /// <summary>
  /// Sends a navigation event to the focused window. Without one, the pointer
  /// is moved to the nearest window in the direction of the event.
  /// </summary>
  internal bool HandleNavigation(MessageWindowManager.InputEvent inputEvent)
  {
    if (m_Is_enabled == false)
    {
      return false;
    }

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      if (someWindow.Host == host && host != null && host.IsOpen() && someWindow.IsFocusedNow())
      {
        // A focused window takes every navigation event, and its result is returned whatever the
        // event kind.
        return someWindow.HandleMessage(inputEvent);
      }
    }

    if (windowsByLayout[(int)m_Active_layout].Count == 0)
    {
      return false;
    }

    // Without a focused window, pressed events move the pointer: Scroll goes left, Zoom right,
    // Escape up and Back down. Releases of those kinds are consumed without moving anything.
    switch (inputEvent.Kind)
    {
    default:
      return false;

    case MessageWindowManager.InputKind.Scroll:
      if (inputEvent.Pressed)
      {
        MoveFocus(-1, 0);
      }
      return true;

    case MessageWindowManager.InputKind.Zoom:
      if (inputEvent.Pressed)
      {
        MoveFocus(1, 0);
      }
      return true;

    case MessageWindowManager.InputKind.Escape:
      if (inputEvent.Pressed)
      {
        MoveFocus(0, -1);
      }
      return true;

    case MessageWindowManager.InputKind.Back:
      if (inputEvent.Pressed)
      {
        MoveFocus(0, 1);
      }
      return true;

    } // ... End of switch.
  } // ... End of HandleNavigation.

  /// <summary>
  /// Moves the pointer to the nearest window in the given direction.
  /// </summary>
  private bool MoveFocus(sbyte directionX, sbyte directionY)
  {
    if (directionX == 0 && directionY == 0)
    {
      Log2.ReportIncorrectParameters((Log2.ModuleName)null);
      return false;
    }

    // The reference point is moved one pixel in the requested direction, so windows that only
    // touch the pointer's position are not candidates.
    float desktop_x = host.MousePosition.X;
    float desktop_y = host.MousePosition.Y;

    if (directionX < 0)
    {
      desktop_x = desktop_x - 1;
    }
    else if (directionX > 0)
    {
      desktop_x = desktop_x + 1;
    }

    if (directionY < 0)
    {
      desktop_y = desktop_y - 1;
    }
    else if (directionY > 0)
    {
      desktop_y = desktop_y + 1;
    }

    List<Window> valid_windows = new List<Window>();

    foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
    {
      Dimension focus_rect = someWindow.GetScreenBounds();
      bool is_valid = true;

      // Windows are kept only if they lie wholly on the requested side; example: moving left from
      // x = 100 (reference 99) drops any window whose Right edge is above 99.
      if (directionX < 0 && focus_rect.Right > desktop_x)
      {
        is_valid = false;
      }
      else if (directionX > 0 && focus_rect.Left < desktop_x)
      {
        is_valid = false;
      }
      else if (directionY < 0 && focus_rect.Bottom > desktop_y)
      {
        is_valid = false;
      }
      else if (directionY > 0 && focus_rect.Top < desktop_y)
      {
        is_valid = false;
      }

      if (is_valid)
      {
        valid_windows.Add(someWindow);
      }
    }

    // If no window lies in that direction, all windows of the active layout become candidates.
    if (valid_windows.Count == 0)
    {
      foreach (Window someWindow in windowsByLayout[(int)m_Active_layout])
      {
        valid_windows.Add(someWindow);
      }
    }

    if (valid_windows.Count == 0)
    {
      return false;
    }

    float? target_shortest_dist = null;
    Window target_window = null;

    foreach (Window someWindow in valid_windows)
    {
      Dimension rect = someWindow.GetScreenBounds();
      // Distance along the direction of travel is weighted by 1.2, which favours windows that are
      // more in line with the movement.
      float dist_x = MathUtil.Abs(rect.CenterX - desktop_x);
      if (directionX != 0)
      {
        dist_x = dist_x * 1.20f;
      }
      float dist_y = MathUtil.Abs(rect.CenterY - desktop_y);
      if (directionY != 0)
      {
        dist_y = dist_y * 1.20f;
      }

      // Squared distance between centres; example: pointer (100,100) moving left to a centre
      // (50,120) gives (49*1.2)² + 20² = 3857.44, beating a centre (80,40) at (19*1.2)² + 60² =
      // 4119.84.
      float dist = (dist_x * dist_x + dist_y * dist_y);
      // A strict comparison: on equal distances the window earlier in the list is kept.
      if (target_shortest_dist.HasValue && dist >= target_shortest_dist.Value)
      {
        continue; // foreach
      }

      target_shortest_dist = dist;
      target_window = someWindow;
    }

    if (target_window == null)
    {
      return false;
    }

    CenterPointerOn(target_window);

    return true;
  }

  private void CenterPointerOn(Window window)
  {
    if (host == null || host.IsOpen() == false || host.Desktop == null)
    {
      return;
    }

    ScreenScaler deskman = host.Desktop;
    Vector2 center = window.ScreenBounds.Center;
    // Only the pointer is moved; focus follows later through ResolveFocus or RouteInput.
    deskman.SetScaledMousePosition(in center);
  }

  /// <summary>
  /// Gets the first window that has the focus.
  /// </summary>
  internal Window FindFocusedWindow()
  {
    // Returns the first focused window in list order even if several report focus, or null if none
    // does.
    return windowsByLayout[(int)m_Active_layout].Where(some => some.IsFocusedNow()).FirstOrDefault();
  }

  /// <summary>
  /// Returns the focused window, or the only window if there is exactly one.
  /// Otherwise, this returns null.
  /// </summary>
  internal Window GetActiveWindow()
  {
    Window master_window = FindFocusedWindow();
    if (master_window != null)
    {
      return master_window;
    }

    if (windowsByLayout[(int)m_Active_layout].Count == 1)
    {
      return windowsByLayout[(int)m_Active_layout][0];
    }

    return null;
  }

  /// <summary>
  /// Getter by id.
  /// </summary>
  internal Window FindWindowById(string windowId, bool report = true)
  {
    if (string.IsNullOrEmpty(windowId))
    {
      if (report)
      {
        Log2.Error("No Window ID");
      }
      return null;
    }

    // Only the active layout is searched; the comparison is an exact, case-sensitive match of
    // Name.
    Window found_window = windowsByLayout[(int)m_Active_layout].Where(variable => variable.Name.Equals(windowId)).FirstOrDefault();
    if (found_window == null)
    {
      if (report)
      {
        Log2.Error("Window " + windowId + " not found in collection " + name);
      }
      return null;
    }

    return found_window;
  }

  /// <summary>
  /// Convenience method for getting the widget-object with a known window-ID and widget-ID.
  /// </summary>
  public Control FindControl(string windowId, string widgetId, bool report = true)
  {
    Window parent_window = FindWindowById(windowId, report);
    if (parent_window == null)
    {
      return null;
    }

    // A missing window returns null before the control lookup; the report flag is passed through
    // to both lookups.
    return parent_window.FindButton(widgetId, report);
  }

  public int GetWindowCount()
  {
    return windowsByLayout[(int)m_Active_layout].Count;
  }

  /// <summary>
  /// Gets the first window of the active layout.
  /// </summary>
  public Window GetFirstWindow()
  {
    if (windowsByLayout[(int)m_Active_layout].Count < 1)
    {
      return null;
    }

    return windowsByLayout[(int)m_Active_layout][0];
  }

  /// <summary>
  /// Gets the first window in a specific layout.
  /// </summary>
  public Window GetFirstWindowIn(AppGame.Layout layout)
  {
    if (windowsByLayout[(int)layout].Count < 1)
    {
      return null;
    }

    return windowsByLayout[(int)layout][0];
  }

  /// <summary>
  /// Gets the first window in a specific layout, by the layout's index.
  /// </summary>
  public Window GetFirstWindowAt(int layoutIndex)
  {
    // Unlike GetFirstWindowIn, the index is range-checked against the five layouts before use.
    if (layoutIndex < 0 || layoutIndex >= 5)
    {
      Log2.Error("Bad layout.");
      return null;
    }

    if (windowsByLayout[layoutIndex].Count < 1)
    {
      return null;
    }

    return windowsByLayout[layoutIndex][0];
  }

  /// <summary>
  /// Getter by index.
  /// </summary>
  public Window GetWindowAt(int index)
  {
    if (index < 0 || index >= windowsByLayout[(int)m_Active_layout].Count)
    {
      Log2.Error("No " + index.ToString() + "'th window found.");
      return null;
    }

    return windowsByLayout[(int)m_Active_layout][index];
  }

  /// <summary>
  /// Gets the next Collection in the list; or null if there is no more.
  /// </summary>
  public WindowGroup GetNextSibling()
  {
    int wanted_index = GetIndexInParent();
    if (wanted_index < 0)
    {
      return null;
    }

    // The last collection in the list has no next sibling.
    if (wanted_index >= desktop.Collections.Count - 1)
    {
      return null;
    }

    return desktop.Collections[wanted_index + 1];
  }

  /// <summary>
  /// Gets the previous Collection in the list; or null if there is no more.
  /// </summary>
  public WindowGroup GetPreviousSibling()
  {
    int wanted_index = GetIndexInParent();
    if (wanted_index < 0)
    {
      return null;
    }

    if (wanted_index == 0)
    {
      return null;
    }

    return desktop.Collections[wanted_index - 1];
  }

  /// <summary>
  /// Getter for index.
  /// </summary>
  public int GetIndexInParent()
  {
    if (desktop == null)
    {
      Log2.Error("No parent.");
      return -1;
    }

    // Identity comparison: the collection must be the same object held in the desktop's list.
    for (int i = 0; i < desktop.Collections.Count; i++)
    {
      if (desktop.Collections[i] == this)
      {
        return i;
      }
    }

    Log2.Error("Could not find ourself in desktop.");
    return -1;
  }

  /// <summary>
  /// Returning true marks the key as consumed, and HandleKey then stops.
  /// </summary>
  public delegate bool InputFilterHandler(VirtualKey key);

  /// <summary>
  /// Called by RouteInput and TryHandleKey when input is not taken by any window.
  /// </summary>
  public delegate void FallbackHandler();
}
}
