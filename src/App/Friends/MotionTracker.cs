/*
 * Holds a desired camera position, target, zoom and offset, pushes them into the scene renderer,
 * and animates them step by step. Apply saves the renderer's orbit, fixed, zoom and offset state
 * and installs these values, and Restore puts the saved state back; IsApplied makes the two
 * alternate. Update advances three independent motions per fixed step: acceleration moves the
 * position, a tween glides it toward a point on the way to the target, and an impulse shifts
 * position and target together. Update only changes fields; nothing in it sends them to the
 * renderer.
 */
using System;

using Microsoft.Xna.Framework;

using Hud;

namespace App.Friends
{
  /// <summary>
  /// Moves, zooms and glides the camera position and its target.
  /// </summary>
  public class MotionTracker
  {
    private AppGame          App;
    /// <summary>
    /// True between a successful Apply and the next Restore, so the renderer state is not captured
    /// twice.
    /// </summary>
    private bool             IsApplied;
    private bool             IsOrbitActive;
    private bool             IsOrbitClockwise;
    /// <summary>
    /// Holds what SetCameraFixed(true) returned in Apply and is passed back to SetCameraFixed in
    /// Restore.
    /// </summary>
    private bool             IsCameraFixed;
    /// <summary>
    /// Renderer values captured in Apply and written back by Restore.
    /// </summary>
    private float            SavedZoom;
    private float            SavedOffsetX;
    private float            SavedOffsetY;

    private bool             IsAccelerationActive;
    private AccelerationState AccelerationInfo;

    private bool             IsTweenActive;
    private TweenState       TweenInfo;

    private bool             IsImpulseActive;
    private ImpulseState     ImpulseInfo;

    /// <summary>
    /// Public fields that callers and Update change directly; Apply sends them to the renderer.
    /// </summary>
    public float             offsetX;
    public float             offsetY;
    public float             zoom;
    public Vector3           position;
    public Vector3           target;

    public void SetOffset(float x, float y)
    {
      offsetX            = x;
      offsetY            = y;
    }

    public void SetZoom(float zoom)
    {
      this.zoom          = zoom;
    }

    public void SetPosition(float x, float y, float z)
    {
      position           = new Vector3(x, y, z);
    }

    public void SetTarget(float x, float y, float z)
    {
      target             = new Vector3(x, y, z);
    }

    public void StopTween()
    {
      IsTweenActive      = false;
    }

    public void StopImpulse()
    {
      IsImpulseActive    = false;
    }

    /// <summary>
    /// Returns a reference to the field itself, so writes through it change the stored value
    /// without going through the setters.
    /// </summary>
    public ref Vector3 GetTargetRef()
    {
      return ref target;
    }

    public ref Vector3 GetPositionRef()
    {
      return ref position;
    }

    public MotionTracker(AppGame App)
    {
      // Starts at position (0, -1, 100) looking at the origin, with zero zoom and offset and no
      // motion active.
      this.App             = App;

      offsetX              = 0f;
      offsetY              = 0f;
      zoom                 = 0f;
      position             = new Vector3(0f, -1f, 100f);
      target               = new Vector3(0f, 0f, 0f);

      IsApplied            = false;
      IsOrbitActive        = false;
      IsOrbitClockwise     = false;
      IsCameraFixed        = false;
      SavedZoom            = 0f;
      SavedOffsetX         = 0f;
      SavedOffsetY         = 0f;

      IsAccelerationActive = false;
      AccelerationInfo     = new AccelerationState();

      IsTweenActive        = false;
      TweenInfo            = new TweenState();

      IsImpulseActive      = false;
      ImpulseInfo          = new ImpulseState();
    }

    ~MotionTracker()
    {

    }

    public bool Apply()
    {
      // A second Apply logs and returns true without capturing the renderer state again, so the
      // first saved state is kept.
      if (IsApplied)
      {
        Log2.ReportAlreadySetup(null);
        return true;
      }

      // Without a renderer nothing is saved and IsApplied stays false.
      if (App.SceneRenderer == null)
      {
        return false;
      }

      IsOrbitActive           = App.SceneRenderer.IsCameraOrbiting();
      IsOrbitClockwise        = App.SceneRenderer.IsCameraOrbitClockwise();
      IsCameraFixed           = App.SceneRenderer.SetCameraFixed(true);
      SavedZoom               = App.SceneRenderer.GetCameraZoom();

      App.SceneRenderer.GetCameraOffset(
                        out SavedOffsetX,
                        out SavedOffsetY);

      // Zoom and offset are written, and ApplyCamera called, only when they differ from the
      // renderer's current values; position and target are always set.
      if ((zoom != SavedZoom)
          || (offsetX != SavedOffsetX)
          || (offsetY != SavedOffsetY))
      {
        if (zoom != SavedZoom)
        {
          App.SceneRenderer.SetCameraZoom(zoom, false);
        }

        if ((offsetX != SavedOffsetX)
            || (offsetY != SavedOffsetY))
        {
          App.SceneRenderer.SetCameraOffset(offsetX, offsetY, false);
        }

        App.SceneRenderer.ApplyCamera();
      }

      App.SceneRenderer.SetCamera(
                        in position,
                        in target);

      IsApplied = true;
      return true;
    }

    public void Restore()
    {
      // With no renderer, a pending Apply is dropped after logging.
      if (App.SceneRenderer == null)
      {
        if (IsApplied == true)
        {
          Log2.ReportInternalError(null);
          IsApplied = false;
        }

        return;
      }

      if (!IsApplied)
      {
        Log2.ReportNotSetup(null);
        return;
      }

      // Compares the saved values with the current fields, so zoom or offset changes made after
      // Apply decide whether anything is written back.
      if ((SavedZoom != zoom)
          || (SavedOffsetX != offsetX)
          || (SavedOffsetY != offsetY))
      {
        if (SavedZoom != zoom)
        {
          App.SceneRenderer.SetCameraZoom(SavedZoom, false);
        }

        if ((SavedOffsetX != offsetX)
            || (SavedOffsetY != offsetY))
        {
          App.SceneRenderer.SetCameraOffset(SavedOffsetX, SavedOffsetY, false);
        }

        App.SceneRenderer.ApplyCamera();
      }

      App.SceneRenderer.SetCameraFixed(IsCameraFixed);

      // Orbit is restarted in its saved direction. When it was not orbiting, any orbit started
      // since Apply is stopped.
      if (IsOrbitActive)
      {
        if (IsOrbitClockwise)
        {
          App.SceneRenderer.StartCameraOrbit(true);
        }
        else
        {
          App.SceneRenderer.StartCameraOrbit(false);
        }
      }
      else
      {
        App.SceneRenderer.StopCameraOrbit();
      }

      IsApplied = false;
    }

    public void Nudge(Vector3 distance)
    {
      // Moves only the position, so the direction toward the target changes.
      position += distance;      
    }

    public void Accelerate(Vector3 acceleration)
    {
      // Acceleration stays active until replaced; Update adds Acceleration × FixedStepSeconds to
      // the position each step, which is a constant rate.
      IsAccelerationActive          = true;
      AccelerationInfo.Acceleration = acceleration;
    }

    public void BlendTowardTarget(float zoom)
    {
      // zoom is the percentage of the way from position to target: 0 leaves the position unchanged
      // and 100 lands on the target. From (0, -1, 100) toward the origin, 25 gives (0, -0.75, 75).
      position = MathUtil.Lerp(
                        in position,
                        in target,
                        zoom / 100f);
    }

    public void TweenTo(float zoom, float speed)
    {
      // Reaches the same end point as BlendTowardTarget gradually. Progress rises by speed ×
      // FixedStepSeconds per Update, so speed 0.5 at a 1/60 s step takes 120 steps, and speed 0 or
      // below never finishes. A new call restarts from the current position.
      IsTweenActive            = true;

      TweenInfo.TweenSpeed     = speed;
      TweenInfo.TweenStart     = position;
      TweenInfo.TweenEnd       = MathUtil.Lerp(
                                    in position,
                                    in target,
                                    zoom / 100f);

      TweenInfo.TweenProgress  = 0f;
    }

    public void Translate(Nullable<float> x, Nullable<float> y, Nullable<float> z)
    {
      // Moves position and target by the same amount so the view direction is kept; null axes are
      // left alone.
      if (x.HasValue)
      {
        position.X                 += x.Value;
        target.X                   += x.Value;
      }

      if (y.HasValue)
      {
        position.Y                 += y.Value;
        target.Y                   += y.Value;
      }

      if (z.HasValue)
      {
        position.Z                 += z.Value;
        target.Z                   += z.Value;
      }
    }

    public void ApplyImpulse(Vector3 impulse)
    {
      // The impulse stays active until StopImpulse; Update shifts position and target by Impulse ×
      // FixedStepSeconds each step.
      IsImpulseActive              = true;
      ImpulseInfo.Impulse          = impulse;
    }

    public void ApplyImpulseComponents(float x, float y, float z)
    {
      IsImpulseActive              = true;
      Vector3Extensions.Set(ref ImpulseInfo.Impulse, x, y, z);
    }

    public void Update()
    {
      if (IsAccelerationActive)
      {
        // Axes with zero acceleration are skipped.
        if (AccelerationInfo.Acceleration.X != 0f)
        {
          position.X              += AccelerationInfo.Acceleration.X * App.FixedStepSeconds;
        }

        if (AccelerationInfo.Acceleration.Y != 0f)
        {
          position.Y              += AccelerationInfo.Acceleration.Y * App.FixedStepSeconds;
        }

        if (AccelerationInfo.Acceleration.Z != 0f)
        {
          position.Z              += AccelerationInfo.Acceleration.Z * App.FixedStepSeconds;
        }
      }

      if (IsTweenActive)
      {
        // Position is set from the progress before it is advanced, so the first Update after
        // TweenTo leaves the position at the start.
        position                   = MathUtil.Lerp(
                                        in TweenInfo.TweenStart,
                                        in TweenInfo.TweenEnd,
                                        TweenInfo.TweenProgress);

        TweenInfo.TweenProgress   += TweenInfo.TweenSpeed * App.FixedStepSeconds;

        // The last lerp used a progress below 1, so snapping makes the final position exactly
        // TweenEnd.
        if (TweenInfo.TweenProgress >= 1f)
        {
          // Finish.
          position                 = TweenInfo.TweenEnd;
          IsTweenActive            = false;
        }
      }

      // Runs after the tween, so while a tween is active its next step overwrites the impulse's
      // change to position, while the target keeps its change.
      if (IsImpulseActive)
      {
        if (ImpulseInfo.Impulse.X != 0f)
        {
          float change             = ImpulseInfo.Impulse.X * App.FixedStepSeconds;

          position.X              += change;
          target.X                += change;
        }

        if (ImpulseInfo.Impulse.Y != 0f)
        {
          float change             = ImpulseInfo.Impulse.Y * App.FixedStepSeconds;

          position.Y              += change;
          target.Y                += change;
        }

        if (ImpulseInfo.Impulse.Z != 0f)
        {
          float change             = ImpulseInfo.Impulse.Z * App.FixedStepSeconds;

          position.Z              += change;
          target.Z                += change;
        }
      }
    }

    public void Release()
    {
    }

    public class AccelerationState
    {
      public Vector3          Acceleration = Vector3.Zero;
    }

    /// <summary>
    /// TweenStart and TweenEnd are fixed when TweenTo is called; Update reads them unchanged.
    /// </summary>
    public class TweenState
    {
      public float            TweenSpeed;
      public float            TweenDelay;
      public float            TweenProgress;
      public Vector3          TweenStart = Vector3.Zero;
      public Vector3          TweenEnd = Vector3.Zero;
    }

    public class ImpulseState
    {
      public Vector3          Impulse = Vector3.Zero;
    }
  }
}
