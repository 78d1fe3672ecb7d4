/*
 * Reads battery data from the macOS power-source APIs and draws it as a textured bar through the
 * app's scene renderer. Refresh fills a single BatteryState from the IOKit power-source list. Draw
 * turns that state's ChargePercent into a filled strip, an unfilled strip and an end cap, laid out
 * by BatteryDisplayOptions. Draw reads only the stored state and the loaded texture, so Refresh
 * and LoadTexture must have succeeded first, or Draw returns false without drawing. SetTexturePath
 * only records a file; the texture is replaced on the next LoadTexture.
 */
using System;

using System.Runtime.InteropServices;

using Foundation;
using ObjCRuntime;

using Core;
using Hud;

namespace App.Friends
{
  public class BatteryIndicator
  {
    private AppGame               App;
    /// <summary>
    /// One instance is reused by every refresh, and GetState returns this same object, so callers
    /// see later refreshes through it.
    /// </summary>
    private BatteryState          MacBatteryInfo;
    /// <summary>
    /// Set at the start of the first GetBatteryInfo call, even if that call then fails, so
    /// IsPresent triggers at most one implicit refresh.
    /// </summary>
    private bool                  IsIniialized;
    private BatteryDisplayOptions BarInfo;
    /// <summary>
    /// Null until LoadTexture succeeds, and null again after UnloadTexture or a failed load; Draw
    /// returns false while it is null.
    /// </summary>
    private ManagedTexture        BatteryHandle;

    /// <summary>
    /// Defaults to Battery.tga under the platform assets folder and changes only through
    /// SetTexturePath.
    /// </summary>
    private string                ButtonFilename;

    /// <summary>
    /// Keys and values looked up in each power-source description dictionary; a lookup finds an
    /// entry only when the text matches exactly.
    /// </summary>
    private const string AC_POWER_TXT           = "AC Power";
    private const string BATTERY_POWER_TXT      = "Battery Power";
    private const string CURRENT_CAPACITY_TXT   = "Current Capacity";
    private const string IS_CHARGING_TXT        = "Is Charging";
    private const string IS_PRESENT_TXT         = "Is Present";
    private const string MAX_CAPACITY_TXT       = "Max Capacity";
    private const string POWER_SOURCE_STATE_TXT = "Power Source State";

    /// <summary>
    /// The Copy functions return CoreFoundation objects owned by the caller; here they are
    /// released after reading.
    /// </summary>
    [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOPSCopyPowerSourcesInfo")]
    static extern IntPtr IOPowerSourceCopyPowerSourcesInfo();

    /// <summary>
    /// Returns a caller-owned CFArray of power-source handles taken from the info blob;
    /// GetBatteryInfo releases it before the blob.
    /// </summary>
    [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOPSCopyPowerSourcesList")]
    static extern IntPtr IOPowerSourceCopyPowerSourcesList(IntPtr powerSourcesInfoRef);
    
    /// <summary>
    /// A Get function, so the returned dictionary is not owned by the caller and is not released
    /// here; it stays valid only while the info blob is alive.
    /// </summary>
    [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOPSGetPowerSourceDescription")]
    static extern IntPtr IOPowerSourceGetPowerSourceDescription(IntPtr powerSourcesInfoRef, IntPtr powerSourceRef);
    
    /// <summary>
    /// CoreFoundation array access and release, used to walk the power-source list and free the two
    /// Copy results.
    /// </summary>
    [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFArrayGetCount")]
    static extern nint CFArrayGetCount(IntPtr array);
    
    [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFArrayGetValueAtIndex")]
    static extern IntPtr CFArrayGetValueAtIndex(IntPtr array, nint index);

    [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFRelease")]
    static extern void CFRelease(IntPtr cf);

    /// <summary>
    /// Creates empty state and default display options; no battery query or texture load happens
    /// here.
    /// </summary>
    public BatteryIndicator(AppGame App)
    {
      this.App                    = App;
      MacBatteryInfo              = new BatteryState();
      BarInfo                     = new BatteryDisplayOptions();

      ButtonFilename = PlatformDetector.AssetsFolder + "/Common/Misc/Battery.tga";
    }

    /// <summary>
    /// Reads the current battery state.
    /// </summary>
    public bool Refresh()
    {
      // Always re-queries the system, unlike IsPresent, which queries only when nothing has been
      // read yet.
      return GetBatteryInfo();
    }

    /// <summary>
    /// Returns true if a battery exists on this device, else false.
    /// </summary>
    public bool IsPresent()
    {
      // After the first query this returns the cached flag, which can be stale until Refresh is
      // called again.
      if (IsIniialized == false)
      {
        Refresh();
      }

      return MacBatteryInfo.IsPresent;
    }

    /// <summary>
    /// Gets the current battery information.
    /// </summary>
    /// <returns>A struct of current battery information.</returns>
    public BatteryState GetState()
    {
      return MacBatteryInfo;
    }

    public bool SetTexturePath(string ButtonFilename)
    {
      if (    (ButtonFilename == null)
           || (StringExtensions.IsNullOrEmpty(ButtonFilename) == true) )
      {
        Log2.Error("No filename.");
        return false;
      }

      // The file is only checked for existence here; the texture is loaded on the next
      // LoadTexture, and a false return leaves the previous path in place.
      if (DataFile.FileExists(ButtonFilename, false) == false)
      {
        Log2.Error("File <" + ButtonFilename + "> does not exist");
        return false;
      }

      this.ButtonFilename = ButtonFilename;
      return true;
    }

    /// <summary>
    /// The flag is stored as IsHorizontal, so passing true gives the horizontal layout.
    /// </summary>
    public void ConfigureArea(bool Horizontal, in Engine.Dimension area)
    {
      BarInfo.IsHorizontal  = Horizontal;
      BarInfo.Bounds        = area;
    }

    /// <summary>
    /// Only RGB changes; alpha keeps its current value, which starts at 1, and is set separately
    /// through SetAlpha.
    /// </summary>
    public void SetColor(float R, float G, float B)
    {
      BarInfo.Color.R    = R;
      BarInfo.Color.G    = G;
      BarInfo.Color.B    = B;
    }

    public void SetAlpha(float A)
    {
      BarInfo.Color.A    = A;
    }

    /// <summary>
    /// Loads the texture into the system.
    /// </summary>
    public bool LoadTexture()
    {
      // Replaces any previous texture. The old handle is released only when it actually holds a
      // texture, and a failed load leaves BatteryHandle null so Draw returns false.
      if (StringExtensions.IsNullOrEmpty(ButtonFilename))
      {
        return false;
      }

      if ((BatteryHandle != null) && (BatteryHandle.HasTexture() == true))
      {
        BatteryHandle.ReleaseTexture();

        BatteryHandle                      = null;
      }

      BatteryHandle                        = new ManagedTexture(App, null, false);
      if (BatteryHandle.LoadImage(ButtonFilename, true, ManagedTexture.TextureAlphaMode.RequireAlpha) == false)
      {
        Log2.Error("Could not load battery texture");

        BatteryHandle                      = null;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Unloads the texture from the renderer system.
    /// </summary>
    public void UnloadTexture()
    {
      // Does nothing when no texture is held; afterwards Draw returns false until LoadTexture
      // succeeds again.
      if (BatteryHandle != null)
      {
        BatteryHandle.ReleaseTexture();

        BatteryHandle                      = null;
      }
    }

    /// <summary>
    /// Draws the battery bar on the screen at the configured area.
    /// </summary>
    /// <param name="Show">
    /// True to show, else false.
    /// </param>
    /// <returns>
    /// True if successful, else false.
    /// </returns>
    public bool Draw(bool Show = true)
    {
      ref BatteryState battery          = ref MacBatteryInfo;
      ref BatteryDisplayOptions bar     = ref BarInfo;

      // Both checks come before any renderer call, so a missing reading or texture returns false
      // without touching the 2D state.
      if (!battery.ChargePercent.HasValue) return false;

      if (BatteryHandle == null) return false;

      // Percent to a fraction, so 40 becomes 0.4; a percent above 100 makes unfill negative, which
      // skips the unfilled strip below.
      float ratio = battery.ChargePercent.Value * 0.01f;

      bool hasDraw2d = false;

      // A frame is prepared only when Show is true, and FinishFrame runs later only if that
      // preparation succeeded. The ortho mode is switched on here and off at the end on every path
      // past the early returns.
      if (Show == true)
      {
        hasDraw2d = App.SceneRenderer.TryPrepare(true);
      }

      App.SceneRenderer.Set2dOrtho(true);
      App.SceneRenderer.ResetWorldTransform();

      // The rightmost 7.5% of the width is the end cap, and the rest is split into a fill strip
      // from the left and an unfilled strip between it and the cap. With W = 200 and 40%:
      // allocated = 15, barWidth = 185, fill = 74 and unfill = 111, so the fill covers X..X+74,
      // the unfilled strip X+74..X+185 and the cap X+185..X+200.
      if (bar.IsHorizontal)
      {
        float allocated = bar.Bounds.W * 0.075f;
        float barWidth  = bar.Bounds.W - allocated;

        float fill         = barWidth * ratio;
        float unfill       = barWidth * (1f - ratio);

        // Fixed fractional texture coordinates that pick the sub-image drawn for each piece of the
        // bar.
        float Left1                  = 0.51f;
        float Right1                 = 0.74f;
        float Top1                   = 0.0f;
        float Bottom1                = 0.25f;

        float Left2                  = 0.244f;
        float Right2                 = 0.46f;
        float Top2                   = 0.5f;

        // Once the fill is wider than one unit, the unfilled piece uses a shifted texture
        // coordinate.
        if (fill > 1f)
        {
          Left2 = 0.278f;
        }

        BatteryHandle.SetRect(bar.Bounds.X + bar.Bounds.W - allocated, bar.Bounds.Y, allocated, bar.Bounds.H);
        BatteryHandle.DrawRectWithColor(Right2, Left1, Top2, Right1, bar.Color, false);

        // Each strip is drawn only when it has positive size, so 0% draws no fill and 100% draws
        // no unfilled strip.
        if (unfill > 0f)
        {
          BatteryHandle.SetRect(bar.Bounds.X + bar.Bounds.W - allocated - unfill, bar.Bounds.Y, unfill, bar.Bounds.H);
          BatteryHandle.DrawRectWithColor(Left2, Left1, Right2, Right1, bar.Color, false);
        }

        if (fill > 0f)
        {
          BatteryHandle.SetRect(bar.Bounds.X, bar.Bounds.Y, fill, bar.Bounds.H);
          BatteryHandle.DrawRectWithColor(Top1, Left1, Bottom1, Right1, bar.Color, false);
        }
      }
      else
      {
        // The top 10% of the height is the cap, the unfilled strip sits below it, and the fill
        // grows up from the bottom. With H = 100 and 30%: allocated = 10, barHeight = 90, fill =
        // 27 and unfill = 63, so the cap covers Y..Y+10, the unfilled strip Y+10..Y+73 and the
        // fill Y+73..Y+100.
        float allocated             = bar.Bounds.H * 0.1f;
        float barHeight             = bar.Bounds.H - allocated;

        float fill                  = barHeight * ratio;
        float unfill                = barHeight * (1f - ratio);

        float Left                  = 0.005f;
        float Right                 = 0.245f;
        float TopWhite              = 0.0f;
        float BottomWhite           = 0.04f;

        float TopGrey               = 0.244f;
        float BottomGrey            = 0.31f;
        float BottomBlue            = 0.5f;

        // As in the horizontal case, a fill larger than one unit changes the texture coordinate
        // that bounds the unfilled piece.
        if (fill > 1f)
        {
          TopGrey = 0.2f;
        }

        BatteryHandle.SetRect(bar.Bounds.X, bar.Bounds.Y, bar.Bounds.W, allocated);
        BatteryHandle.DrawRectWithColor(Left, TopWhite, Right, BottomWhite, bar.Color, false);

        if (unfill > 0f)
        {
          BatteryHandle.SetRect(bar.Bounds.X, bar.Bounds.Y + allocated, bar.Bounds.W, unfill);
          BatteryHandle.DrawRectWithColor(Left, BottomWhite, Right, TopGrey, bar.Color, false);
        }

        if (fill > 0f)
        {
          BatteryHandle.SetRect(bar.Bounds.X, bar.Bounds.Y + allocated + unfill, bar.Bounds.W, fill);
          BatteryHandle.DrawRectWithColor(Left, BottomGrey, Right, BottomBlue, bar.Color, false);
        }
      }

      if (hasDraw2d == true)
      {
        App.SceneRenderer.FinishFrame();
      }

      App.SceneRenderer.Set2dOrtho(false);
      return true;
    }

    /// <summary>
    /// Gets the battery state for current device.
    /// </summary>
    /// <returns>
    /// True if successful, else false.
    /// </returns>
    private bool GetBatteryInfo()
    {
      if (IsIniialized == false)
      {
        IsIniialized = true;
      }

      // Only IsPresent is reset before the query; IsCharging, OnAcPower and ChargePercent keep
      // their previous values when the query fails or a key is missing.
      MacBatteryInfo.IsPresent = false;

      IntPtr powerSourcesInfoBlobRef = IntPtr.Zero;
      IntPtr listRef                 = IntPtr.Zero;

      // The finally block releases whichever Copy results were obtained, on every exit path
      // including the early false returns and exceptions, and the list is released before the blob
      // it came from.
      try
      {
        powerSourcesInfoBlobRef = IOPowerSourceCopyPowerSourcesInfo();
        if (powerSourcesInfoBlobRef == IntPtr.Zero)
        {
          return false;
        }

        listRef = IOPowerSourceCopyPowerSourcesList(powerSourcesInfoBlobRef);
        if (listRef == IntPtr.Zero)
        {
          return false;
        }

        // An empty list returns false, while a non-empty list returns true even when no source
        // reports a battery.
        nint listCount = CFArrayGetCount(listRef);
        if (listCount == 0)
        {
          return false;
        }

        for (nint index = 0; index < listCount; index++)
        {
          // Each handle is turned into its description dictionary through the blob; a null
          // dictionary skips the entry.
          IntPtr powerSourcesInfoRef  = CFArrayGetValueAtIndex(listRef, index);
          IntPtr powerSourcesDictRef  = IOPowerSourceGetPowerSourceDescription(powerSourcesInfoBlobRef, powerSourcesInfoRef);

          var powerSourcesDictionary = Runtime.GetNSObject<NSDictionary>(powerSourcesDictRef);
          if (powerSourcesDictionary != null)
          {
            // Is battery present.
            bool? isPresent;

            isPresent                     = null;
            // A missing key or a value of another type makes the as cast yield null, the property
            // access then throws, and the catch turns that into no value; the same pattern guards
            // every key below.
            try
            {
              isPresent                   = (powerSourcesDictionary[IS_PRESENT_TXT] as NSNumber).BoolValue;
            }
            catch (Exception)
            {
              isPresent                   = null;
            }

            if (isPresent.HasValue)
            {
              MacBatteryInfo.IsPresent        = isPresent.Value;
            }

            // Max capacity.
            int maxCapacity;

            maxCapacity                     = -1;
            try
            {
              maxCapacity                   = (powerSourcesDictionary[MAX_CAPACITY_TXT] as NSNumber).Int32Value;
            }
            catch (Exception)
            {
              maxCapacity                   = -1;
            }

            // A missing or non-positive maximum becomes 100, which also keeps the percent division
            // from dividing by zero.
            if (maxCapacity <= 0)
            {
              maxCapacity                   = 100;
            }

            // Current capacity.
            int currentCapacity;

            currentCapacity                 = -1;
            try
            {
              currentCapacity               = (powerSourcesDictionary[CURRENT_CAPACITY_TXT] as NSNumber).Int32Value;
            }
            catch (Exception)
            {
              currentCapacity               = -1;
            }
            
            // Missing or negative current capacity counts as 0. The percent that follows is
            // integer math: current 45 with max 90 gives 4500 / 90 = 50, and current 2 with max 3
            // gives 200 / 3 = 66.
            if (currentCapacity < 0)
            {
              currentCapacity               = 0;
            }

            // Computer charge percentage.
            MacBatteryInfo.ChargePercent    = (currentCapacity * 100) / maxCapacity;

            // Is the battery charging.
            bool? isCharging;

            isCharging                     = null;
            try
            {
              isCharging                   = (powerSourcesDictionary[IS_CHARGING_TXT] as NSNumber).BoolValue;
            }
            catch (Exception)
            {
              isCharging                   = null;
            }

            if (isCharging.HasValue)
            {
              MacBatteryInfo.IsCharging       = isCharging.Value;
            }

            // Is device on battery power.
            string powerSourceState;
            powerSourceState              = null;

            try
            {
              powerSourceState            = (powerSourcesDictionary[POWER_SOURCE_STATE_TXT] as NSString).ToString();
            }
            catch (Exception)
            {
              powerSourceState            = null;
            }

            // State strings other than the two known values leave OnAcPower unchanged.
            if (powerSourceState != null)
            {
              if (StringExtensions.EqualsNullSafe(powerSourceState, BATTERY_POWER_TXT))
              {
                MacBatteryInfo.OnAcPower    = true;
              }
              else if (StringExtensions.EqualsNullSafe(powerSourceState, AC_POWER_TXT))
              {
                MacBatteryInfo.OnAcPower    = false;
              }
            }

            // The scan stops at the first source that reports a battery; until then each later
            // source overwrites the fields, so the last one read wins.
            if (MacBatteryInfo.IsPresent == true)
            {
              break;
            }
          }
        }

        return true;
      }
      catch (Exception Exception)
      {
        // The exception is logged, the finally block runs, and the method falls through to the
        // false return.
        Log2.LogException(Exception, null);
      }
      finally
      {
        if (listRef != IntPtr.Zero)
        {
          CFRelease(listRef);
        }

        if (powerSourcesInfoBlobRef != IntPtr.Zero)
        {
          CFRelease(powerSourcesInfoBlobRef);
        }
      }

      return false;
    }

    #region BatteryState structure

    /// <summary>
    /// Struct containing battery information.
    /// </summary>
    public class BatteryState
    {
      /// <summary>
      /// If true, the computer has a battery, else false.
      /// </summary>
      public bool IsPresent;

      /// <summary>
      /// If IsCharging is true, then the computer is currently charging, else
      /// it is not charging.
      /// </summary>
      public bool IsCharging;

      /// <summary>
      /// If true the computer is on battery power.
      /// </summary>
      public bool OnAcPower;

      /// <summary>
      /// The charge percentage in whole integer.
      /// </summary>
      public int? ChargePercent;
    }

    #endregion // BatteryState

    /// <summary>
    /// Layout and tint used by Draw, with Color passed to every piece drawn; the defaults are a
    /// horizontal bar in opaque white.
    /// </summary>
    public class BatteryDisplayOptions
    {
      public bool                         IsHorizontal;
      public Engine.Dimension             Bounds;
      public Engine.ColourRGBA            Color; 

      public BatteryDisplayOptions()
      {
        IsHorizontal                      = true;
        Bounds                            = new Engine.Dimension(1f, 200f, 210f, 200f);
        Color                             = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
      }
    }
  }
}
