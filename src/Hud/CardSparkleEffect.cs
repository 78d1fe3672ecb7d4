/*
 * Runs a fixed pool of 13 sparkle particle effects over the card table. Spawn takes a free slot,
 * or reuses slots in round-robin order when all are busy, and records the effect's position and
 * scale, sets its particle settings and starts it. Update advances each playing effect's elapsed
 * time and finishes it once Emit reports nothing left, and Draw renders each playing effect under
 * its own pushed transform. The four arrays are parallel and indexed by slot. Every effect shares
 * the one texture in effectRenderer, which LoadContent and UnloadContent attach to and detach from
 * effects already playing.
 */
using App;
using Core;
using Microsoft.Xna.Framework;

namespace Hud
{
  public class CardSparkleEffect
  {
    public const int MaxEffects = 13;
    /// <summary>
    /// Slot i of Images, ImagesPosWorld, ImagesPosScale and ImagesDisplayTimeMSec all describe the
    /// same effect.
    /// </summary>
    private GameSession[] Images = new GameSession[MaxEffects];
    private Vector3[] ImagesPosWorld = new Vector3[MaxEffects];
    private Vector3[] ImagesPosScale = new Vector3[MaxEffects];
    private float[] ImagesDisplayTimeMSec = new float[MaxEffects];
    /// <summary>
    /// The slot used by the latest Spawn. It is -1 before the first Spawn, so the first round-robin
    /// pick is slot 0.
    /// </summary>
    private int iImageNext = -1;
    public ManagedTexture effectRenderer;
    private GameSession2 Game3D;

    public CardSparkleEffect(GameSession2 game3d)
    {
      Game3D = game3d;
      Log2.Assert(Game3D != null, "No game.");
      // The renderer starts without an image; LoadContent loads the texture into it later.
      effectRenderer = new ManagedTexture(Game3D.GetGame(), null, false);
      for (int i = 0; i < MaxEffects; i++)
      {
        Images[i] = new GameSession(Game3D.GetGame());
      }
      // Runs after every slot is built, so all slots start stopped with zero position, scale and
      // time.
      ResetAll();
    }

    public void ResetAll()
    {
      for (int i = 0; i < MaxEffects; i++)
      {
        if (Images[i] != null && Images[i].IsPlaying())
        {
          Images[i].Finish();
        }
        ImagesPosWorld[i] = Vector3.Zero;
        ImagesPosScale[i] = Vector3.Zero;
        ImagesDisplayTimeMSec[i] = 0;
      }
    }

    public bool LoadContent()
    {
      if (!effectRenderer.LoadImage("Content/Solitaire/Misc/NormalEffect.xnb", true, ManagedTexture.TextureAlphaMode.Auto)) { Log2.Error("Could not load normal effect texture"); }
      for (int i = 0; i < MaxEffects; i++)
      {
        // Effects already playing get the reloaded texture here; new effects receive it through
        // ConfigureDeal in Spawn.
        if (Images[i] != null && Images[i].IsPlaying()) { Images[i].GetDealSettings().Texture = effectRenderer; }
      }

      return true;
    }

    public void UnloadContent()
    {
      for (int i = 0; i < MaxEffects; i++)
      {
        // Playing effects drop the texture before it is released, so none of them still refers to
        // it afterwards.
        if (Images[i] != null && Images[i].IsPlaying()) { Images[i].GetDealSettings().Texture = null; }
      }

      effectRenderer.ReleaseTexture();
    }

    public bool IsReady()
    {
      return true;
    }
    public bool Update(float fTime = 1)
    {
      bool bReturn = false;
      float ddtimemsecdelta;

      // Time advances in milliseconds: three fixed steps per call on phones and tablets and two
      // elsewhere. With a step of 1/60 s and fTime 1, that is 50 ms or about 33.3 ms.
      if (PlatformDetector.IsPhoneOrTablet()) { ddtimemsecdelta = Game3D.GetGame().FixedStepSeconds * 1000f * 3 * fTime; } else { ddtimemsecdelta = Game3D.GetGame().FixedStepSeconds * 1000f * 2 * fTime; }
      for (int s = 0; s < MaxEffects; s++)
      {
        if (Images[s] != null && Images[s].IsPlaying())
        {
          ImagesDisplayTimeMSec[s] += ddtimemsecdelta;
          // Emit receives the effect's total elapsed time. A return of 0 finishes the effect,
          // which frees its slot for Spawn.
          if (Images[s].GetTable().Emit(ImagesDisplayTimeMSec[s], 0) == 0) { Images[s].Finish(); }
          bReturn = true;
        }
      }

      // True when at least one effect was playing at the start of this update.
      return bReturn;
    }
    public void Initialize()
    {
    }
    public void Draw()
    {
      for (int s = 0; s < MaxEffects; s++)
      {
        if (Images[s] != null && Images[s].IsPlaying())
        {
          SetVisible(true);
          bool bFirst = false;
          if (!bFirst) { Game3D.GetGame().SceneRenderer.PushTransform(); bFirst = true; }
          // Spawn stored Y negated, and negating it again gives back the caller's Y: pos.Y 120 is
          // stored as -120 and drawn at 120.
          Game3D.GetGame().SceneRenderer.SetScaledTranslation(ImagesPosWorld[s].X, -ImagesPosWorld[s].Y, 0.0f, ImagesPosScale[s].X, ImagesPosScale[s].Y, 1.0f);
          Images[s].Draw(false, false, false, false);
          if (bFirst) { Game3D.GetGame().SceneRenderer.PopTransform(); }
          SetVisible(false);
        }
      }
    }

    public void Dispose()
    {
    }

    public void Shutdown()
    {
    }

    public void Spawn(in Vector3 pos, in Vector3? scale)
    {
      // No sparkles spawn while the tutorial is playing.
      if (Game3D.GetTutorial().IsPlaying()) { return; }

      int ig = -1;
      for (int i = 0; i < MaxEffects; i++)
      {
        // Setting i to MaxEffects ends the loop at the first idle slot.
        if (Images[i] != null && !Images[i].IsPlaying()) { ig = i; i = MaxEffects; }
      }

      if (ig < 0)
      {
        // When every slot is busy, the next slot after the last one used is taken, wrapping round.
        // After slot 12 comes slot 0, and the effect still running there is replaced.
        ig = iImageNext + 1;
        if (ig >= MaxEffects) { ig = 0; }
      }
      iImageNext = ig;

      if (Images[ig] == null)
      {
        Log2.ReportNotSetup(null);
        return;
      }

      Vector3Extensions.Set(ref ImagesPosWorld[ig], pos.X, -pos.Y, pos.Z);
      if (scale.HasValue) { ImagesPosScale[ig] = scale.Value; } else { ImagesPosScale[ig] = Vector3.One; }
      Images[ig].ConfigureDeal(100, 1.0f, effectRenderer);
      // Only desktop or unset platforms get these fade, size, spread, speed and attractor values;
      // other platforms keep what ConfigureDeal set.
      if (PlatformDetector.IsDesktopOrUnset())
      {
        float scale2 = 1;
        Images[ig].GetDealSettings().StartAlpha = 0;
        Images[ig].GetDealSettings().EndAlpha = 0.2145832f;
        Images[ig].GetDealSettings().StartSize = 0.3437505f;
        Images[ig].GetDealSettings().EndSize = 0.3385415f;
        Images[ig].GetDealSettings().SpreadShape = 3;
        Images[ig].GetDealSettings().SpreadFactor = 1.287117f;
        Images[ig].GetDealSettings().SpreadMin = -0.5f;
        Images[ig].GetDealSettings().SpreadMax = 0.5f;
        Images[ig].GetDealSettings().LaunchAngle = 360.0f;
        Images[ig].GetDealSettings().SpeedScale = 2.5625f;
        scale2 = 0.5f;
        Images[ig].GetDealSettings().UseAttractor = true;
        Images[ig].GetDealSettings().AttractMin = -0.958549f*scale2;
        Images[ig].GetDealSettings().AttractMax = -0.502591f*scale2;
        Images[ig].GetDealSettings().AttractAxes.Set(true, true, true);
      }

      Images[ig].StartDeal(true, true);
      ImagesDisplayTimeMSec[ig] = 0.1f;
    }

    public void ClearEffects()
    {
      for (int i = 0; i < MaxEffects; i++)
      {
        ImagesPosWorld[i] = Vector3.Zero;
        // Unlike ResetAll, this resets scales to one rather than zero and leaves the display
        // timers as they are.
        ImagesPosScale[i] = Vector3.One;
        if (Images[i] != null && Images[i].IsPlaying())
        {
          Images[i].Finish();
        }
      }
    }

    public void SetOffset(float pHorzOffs, float pVertOffs, float pGWScale)
    {
    }

    public void Pause()
    {
    }

    public void SetVisible(bool x)
    {
    }
  }
}
