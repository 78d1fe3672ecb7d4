/*
 * Drives the scene camera from stored settings and from user gestures. Settings live in
 * Options.Cams, or on phone and tablet in four per-layout settings. ApplyCameraView or
 * ApplyLayoutCamera turns one setting into the LookFrom and LookAt points and sets the field of
 * view and aspect on game.SceneRenderer. UpdateView then hands those points to the renderer.
 * Pointer input runs BeginInput, then repeated UpdateInput, then EndInput: a drag shifts both
 * points together, while a second gesture changes pitch and zoom distance around LookAt. EndInput
 * and ZoomBy can write the resulting view back into the current setting so it persists.
 */
using System;
using Hud;
using App;
using Microsoft.Xna.Framework;

namespace App.Friends {
    public partial class CameraController {
        public const int ExtraCameraIndex = 10;
        /// <summary>
        /// Options.Cams always holds this many settings, indices 0 to 11, although Init and
        /// ApplyCameraPreset use the literal 12 rather than this constant.
        /// </summary>
        public const int CameraCount = 12;
        public const float DefaultFov = 30f;
        public const float DefaultDistanceLimit = 1.3f;
        public const float MinDistanceEpsilon = 1E-05f;
        public const float MinZoomLength = 20f;
        public const float DefaultSideOffset = 0f;
        public const float MaxPitchDegrees = 89f;
        public const float MinPitchAngle = 0f;
        /// <summary>
        /// Used as the upper clamp in SetPitchAngle: 1.553343 radians is about 89 degrees, so the
        /// camera never reaches straight overhead.
        /// </summary>
        public const float MaxPitchRadians = 1.553343f;
        /// <summary>
        /// Static, so it is shared by every controller and every CameraOptions; each constructor
        /// overwrites it, including with null.
        /// </summary>
        private static CameraOverrideHandler overrideHandler;

        private AppGame game;
        /// <summary>
        /// Used instead of Options.Cams by ApplyLayoutCamera for every camera number except 11;
        /// SelectCameraForLayout returns these same instances, so changes to them persist.
        /// </summary>
        private CameraSetting phonePortraitCamera, phoneLandscapeCamera, tabletPortraitCamera, tabletLandscapeCamera;
        /// <summary>
        /// Public fields rather than properties, so CameraSetting can update them in place through
        /// ref parameters.
        /// </summary>
        public Vector3 LookFrom,
                       LookAt;
        public CameraOptions Options;
        /// <summary>
        /// Null until ComputeMaxZoom succeeds once; after that it keeps the last computed cap even
        /// if the renderer later becomes unavailable.
        /// </summary>
        public float? MaxZoomDistance = null;
        private const float PhonePortraitAspect = 0.73f;
        private const float PhoneLandscapeAspect = 1.6f;
        private const float TabletPortraitAspect = 0.8f;
        private const float TabletLandscapeAspect = 1.44f;

        #region Input tracking

        /// <summary>
        /// A non-null dragStartPoint marks a drag gesture as active; dragLookAt and dragLookFrom
        /// hold the baseline view that the drag offset is added to.
        /// </summary>
        private Vector3? dragStartPoint = null,
                         dragLookAt = null,
                         dragLookFrom = null;
        /// <summary>
        /// False until the first UpdateInput after BeginInput, which only captures the baseline.
        /// </summary>
        private bool dragStarted = false;

        /// <summary>
        /// A non-null zoomTouch marks a pitch-and-zoom gesture as active and holds the previous
        /// screen position, so each update works on the delta since the last step.
        /// </summary>
        private Vector2? zoomTouch = null;
        private bool zoomStarted = false;

        #endregion Input tracking

        public Vector3 GetLookAt() {
            return LookAt;
        }

        public Vector3 GetLookFrom() {
            return LookFrom;
        }

        public CameraController(AppGame program, CameraOverrideHandler reset_camera_hook = null) {
            // The program is a precondition: most methods below read game.SceneRenderer or
            // game.ViewportManager through it.
            Log2.Assert (program != null, "No program");
            game = program;
            // A placeholder view until a camera is applied.
            LookFrom = new Vector3 (0f,  1f, 1f);
            LookAt = new Vector3 (0f, 0f,  0f);
            phonePortraitCamera = new CameraSetting { From = new Vector3 (0f, 0f, -100f), Side = 0f, Distance = 0.0001f, Height = 215f, FOV = 30f, Aspect = 0.73f };
            phoneLandscapeCamera = new CameraSetting { From = new Vector3 (0f, 0f, -100f), Side = 0f, Distance = 0.0001f, Height = 232f, FOV = 30f, Aspect = 1.6f  };
            tabletPortraitCamera = new CameraSetting { From = new Vector3 (0f, 0f, -100f), Side = 0f, Distance = 0.0001f, Height = 215f, FOV = 30f, Aspect = 0.8f  };
            tabletLandscapeCamera = new CameraSetting { From = new Vector3 (0f, 0f, -100f), Side = 0f, Distance = 0.0001f, Height = 232f, FOV = 30f, Aspect = 1.44f };

            // Set before CameraOptions is built on the next line, because its constructor calls
            // ApplyCameraPreset, which consults this handler.
            overrideHandler = reset_camera_hook;
            Options = new CameraOptions();
        }

        public void ResetOptions() {
            Options = new CameraOptions();
        }
        public void ApplyCameraIndex(int num) {
            if (game == null) {
                Log2.ReportInternalError (null);
                return;
            }
            // Resets only the stored setting at index num (or all of them for -1); nothing is sent
            // to the renderer here.
            ApplyCameraPreset (Options, num);
        }

        public float? ComputeMaxZoom() {
            if (game == null) {
                Log2.ReportInternalError (null);
                return null;
            }
            if (game.SceneRenderer == null  ||  !game.SceneRenderer.IsDeviceReady())
                return null;
            // The cap is 90% of the renderer's far plane, e.g. a far plane of 1000 gives 900,
            // which keeps a zoomed-out camera's target inside the visible depth.
            MaxZoomDistance = game.SceneRenderer.GetFarPlane() * 0.9f;
            return MaxZoomDistance;
        }

        public CameraSetting GetCurrentCamera() {
            // Returns null, after logging, when Current is outside Cams; callers that chain a
            // method on the result depend on Current being valid.
            if (Options.Current < 0  ||  Options.Current >= Options.Cams.Length) {
                Log2.Error ("Bad current camera number: " + Options.Current);
                return null;
            }
            return Options.Cams [Options.Current];
        }

        public static void ApplyCameraPreset(CameraOptions camos, int num) {
            if (camos == null)
                return;
            // A handler that returns true takes over completely: none of the built-in values below
            // are written, and the range check is skipped.
            if (overrideHandler != null  &&  overrideHandler (camos, num))
                return;
            // Valid input is -1, meaning all twelve presets, or a single index 0 to 11; anything
            // else only logs.
            if (num < -1 || num >= 12) {
                Log2.Error ("Bad num " + num + ".");
                return;
            }

            // Each block overwrites the fields of the CameraSetting already in the array rather
            // than replacing it, so references held elsewhere see the new values.
            if (num < 0  ||  num == 0) {
                CameraSetting cam = camos.Cams [0];
                cam.From   = new Vector3 (0f, -0.04981f, -100f);
                cam.Side   = 0f;
                cam.Distance = 0.0001f;
                cam.Height   = 214.2574f;
                cam.FOV    = 30f;
                cam.Aspect = 1.27962f;
            }
            if (num < 0  ||  num == 1) {
                CameraSetting cam = camos.Cams [1];
                // Traced through UpdateLookFromAndAtVectors, this preset gives LookAt (0,
                // -3.40411, 12.14954) and LookFrom (0, -20.22662, 110.54954), since Y is negated
                // and Distance and Height are offsets from that target.
                cam.From   = new Vector3 (0f, 3.40411f, 12.14954f);
                cam.Side   = 0f;
                cam.Distance = 16.82251f;
                cam.Height   = 98.4f;
                cam.FOV    = 30f;
                cam.Aspect = 1.31037f;
            }
            if (num < 0  ||  num == 2) {
                CameraSetting cam = camos.Cams [2];
                cam.From   = new Vector3 (0f, 3.90467f, 6.36364f);
                cam.Side   = 0f;
                cam.Distance = 27.20287f;
                cam.Height   = 99.37531f;
                cam.FOV    = 30f;
                cam.Aspect = 1.35179f;
            }
            if (num < 0  ||  num == 3) {
                CameraSetting cam = camos.Cams [3];
                cam.From   = new Vector3 (0f, 8.13703f, 11.78246f);
                cam.Side   = 0f;
                cam.Distance = 35.06892f;
                cam.Height   = 84.68999f;
                cam.FOV    = 30f;
                cam.Aspect = 1.40442f;
            }
            if (num < 0  ||  num == 4) {
                CameraSetting cam = camos.Cams [4];
                cam.From   = new Vector3 (0f, 15.96869f, 14.95327f);
                cam.Side   = 0f;
                cam.Distance = 41.25613f;
                cam.Height   = 59.01589f;
                cam.FOV    = 30f;
                cam.Aspect = 1.54038f;
            }
            if (num < 0  ||  num == 5) {
                CameraSetting cam = camos.Cams [5];
                cam.From   = new Vector3 (0f, 0.03869f, -100f);
                cam.Side   = 0f;
                cam.Distance = 0.0001f;
                cam.Height   = 207.2592f;
                cam.FOV    = 30f;
                cam.Aspect = 1.29893f;
            }
            if (num < 0  ||  num == 6) {
                CameraSetting cam = camos.Cams [6];
                cam.From   = new Vector3 (0f, -5.19167f, -27.10281f);
                cam.Side   = 0f;
                cam.Distance = 34.57951f;
                cam.Height   = 127.2442f;
                cam.FOV    = 30f;
                cam.Aspect = 1.33675f;
            }
            if (num < 0  ||  num == 7) {
                CameraSetting cam = camos.Cams [7];
                cam.From   = new Vector3 (0f, 6.37531f, 5.34909f);
                cam.Side   = 0f;
                cam.Distance = 39.63995f;
                cam.Height   = 79.50245f;
                cam.FOV    = 30f;
                cam.Aspect = 1.46224f;
            }
            if (num < 0  ||  num == 8) {
                CameraSetting cam = camos.Cams [8];
                cam.From   = new Vector3 (0f, 8.57492f, 12.14954f);
                cam.Side   = 0f;
                cam.Distance = 38.31782f;
                cam.Height   = 88.97268f;
                cam.FOV    = 30f;
                cam.Aspect = 1.32757f;
            }
            if (num < 0  ||  num == 9) {
                CameraSetting cam = camos.Cams [9];
                cam.From   = new Vector3 (0f, 2.16355f, -4.6729f);
                cam.Side   = 0f;
                cam.Distance = 58.87854f;
                cam.Height   = 81.85175f;
                cam.FOV    = 30f;
                cam.Aspect = 1.44409f;
            }
            if (num < 0  ||  num == ExtraCameraIndex) {
                CameraSetting cam = camos.Cams [ExtraCameraIndex];
                cam.From   = new Vector3 (0f, 3.38411f, 12.14954f);
                cam.Side   = 0f;
                cam.Distance = 16.82251f;
                cam.Height   = 100.2392f;
                cam.FOV    = 30f;
                cam.Aspect = 1.31037f;
            }
            if (num < 0  ||  num == 11) {
                CameraSetting cam = camos.Cams [11];
                cam.From   = new Vector3 (0f, 0f, -100f);
                cam.Side   = 0f;
                cam.Distance = 0.0001f;
                cam.Height   = 204.1667f;
                cam.FOV    = 31.1f;
                cam.Aspect = 1.02264f;
            }
        }

        public void ApplyCameraView(int num, float? aspectScale = null) {
            // Phone and tablet ignore Options.Cams here and go through the layout cameras, with
            // the aspect taken from the viewport.
            if (PlatformDetector.IsPhoneOrTablet()) {
                ApplyLayoutCamera (num, AppGame.Layout.Unset);
                return;
            }
            if (game == null) {
                Log2.ReportInternalError (null);
                return;
            }
            if (game.SceneRenderer == null)
                return;
            CameraSetting cam;
            // A non-negative num is used as an index with no range check, so callers must pass 0
            // to 11 or -1 for the current camera.
            if (num >= 0)
                cam = Options.Cams [num];
            else {
                // An out-of-range Current is repaired to 0 rather than aborting, so the view still
                // gets a camera.
                if (Options.Current < 0  ||  Options.Current >= 12) {
                    Log2.Error ("Bad current camera " + Options.Current + " (" + 12 + ")");
                    Options.Current = 0;
                }
                cam = Options.Cams [Options.Current];
            }
            // A zero FOV or Aspect marks a setting that was never filled in; the reset below
            // rewrites the same object that cam refers to, so cam already holds preset values when
            // used next, unless the override handler handled the reset.
            if (cam.FOV == 0  ||  cam.Aspect == 0) {
                Log2.Error ("Camera " + num + " (" + Options.Current + ") not ok. Setting default values.");
                if (num >= 0)
                    ApplyCameraIndex (num);
                else
                    ApplyCameraIndex (Options.Current);
            }
            // Derives both points from the setting, with X reduced by Side, Y negated and reduced
            // by Distance, and Z raised by Height.
            cam.UpdateLookFromAndAtVectors (ref LookFrom,
                                              ref LookAt);
            game.SceneRenderer.SetFieldOfView (cam.FOV, false);
            // The optional scale multiplies the stored aspect, e.g. 1.31037 with a scale of 2
            // passes 2.62074.
            if (aspectScale != null)
                game.SceneRenderer.SetFieldOfViewAdjusted (cam.Aspect * aspectScale.Value, true);
            else
                game.SceneRenderer.SetFieldOfViewAdjusted (cam.Aspect, true);

            UpdateView();
        }

        public void ApplyLayoutCamera(int num, AppGame.Layout layout) {
            if (game == null  ||  game.ViewportManager == null) {
                Log2.ReportInternalError (null);
                return;
            }
            if (game.SceneRenderer == null)
                return;
            // A negative num means the current camera, as in ApplyCameraView, but without a range
            // repair.
            if (num < 0)
                num = Options.Current;
            CameraSetting cam;
            // Camera 11 keeps its own stored setting on every layout; all other numbers share the
            // four per-layout settings.
            if (num != 11)
                cam = SelectCameraForLayout (layout);
            else
                cam = Options.Cams [11];
            if (cam.FOV == 0  ||  cam.Aspect == 0) {
                Log2.Error ("Camera " + num + " is invalid.");
                // On an invalid setting the stored preset for num is rewritten, but the view is
                // left unchanged for this call.
                ApplyCameraPreset (Options, num);
                return;
            }
            // Same mapping as UpdateLookFromAndAtVectors; for the phone portrait setting this
            // gives LookAt (0, 0, -100) and LookFrom (0, -0.0001, 115).
            LookFrom = new Vector3 (cam.From.X - cam.Side,
                               -cam.From.Y - cam.Distance,
                                cam.From.Z + cam.Height);
            LookAt = new Vector3 (cam.From.X,
                               -cam.From.Y,
                                cam.From.Z);
            game.SceneRenderer.SetFieldOfView (cam.FOV, false);
            // Unlike ApplyCameraView, the aspect comes from the viewport manager, so the setting's
            // own Aspect is only checked for zero.
            game.SceneRenderer.SetAspectRatio (game.ViewportManager.aspectRatio, true);

            UpdateView();
        }

        public CameraSetting SelectCameraForLayout(AppGame.Layout layout) {
            // Tablet is tested before orientation, giving four outcomes from the two flags.
            if (game.IsTablet (layout)) {
                if (game.IsPortrait (layout))
                    return tabletPortraitCamera;
                return tabletLandscapeCamera;
            } else
                if (game.IsPortrait (layout))
                    return phonePortraitCamera;
            return phoneLandscapeCamera;
        }

        /// <summary>
        /// Must be called after LookFrom or LookAt change for the renderer to show it; the setters
        /// below leave that to their callers.
        /// </summary>
        public void UpdateView() {
            if (game.SceneRenderer == null)
                return;
            game.SceneRenderer.LookAtFromTo (LookFrom, LookAt);
        }

        public static float GetMinimumZoom() {
            // Every branch returns DefaultDistanceLimit; the branches differ only in what they
            // report. SetZoomDistance applies its own minimum of 20 instead.
            if (PlatformDetector.IsDesktopOrUnset())
                return DefaultDistanceLimit;
            if (PlatformDetector.IsTabletActive()) {
                Log2.ReportNeedsUpdating (null);
                return DefaultDistanceLimit;
            }
            if (PlatformDetector.IsPhoneOrTablet()) {
                Log2.ReportNeedsUpdating (null);
                return DefaultDistanceLimit;
            }
            Log2.ReportInternalError (null);
            return DefaultDistanceLimit;
        }

        public float GetPitchAngle() {
            // Offsets of LookFrom from LookAt in the Z and Y axes, with the Y offset negated so
            // that it is positive when LookFrom lies below LookAt in Y.
            float _z = LookFrom.Z - LookAt.Z;
            float y_ = -(LookFrom.Y - LookAt.Y);
            return MathUtil.Angle (_z, y_);
        }

        /// <summary>
        /// With check set, f is clamped to 0 through about 89 degrees in radians; without it, any
        /// angle is applied as given.
        /// </summary>
        public void SetPitchAngle(float f, bool check) {
            if (check) {
                if (f < 0f)
                    f = 0f;
                if (f > 1.553343f)
                    f = 1.553343f;
            }
            float _z = LookFrom.Z - LookAt.Z;
            float y_ = -(LookFrom.Y - LookAt.Y);
            // The distance is kept and only its split changes: sine goes to the Y offset and
            // cosine to Z, e.g. offsets 3 (Z) and 4 (Y) give a length of 5, and f = 0 then gives Z
            // 5 and Y 0 raised to 1E-05.
            float L = MathUtil.Hypot (_z, y_);
            y_ = (float) (L * Math.Sin (f));
            _z = (float) (L * Math.Cos (f));
            // The floor keeps LookFrom.Y strictly below LookAt.Y, so the Y offset never reaches
            // zero or turns negative; X of LookFrom and all of LookAt stay as they are.
            if (y_ < 1E-05f)
                y_ = 1E-05f;
            LookFrom.Z = LookAt.Z + _z;
            LookFrom.Y = LookAt.Y - y_;
        }

        public float GetZoomDistance() {
            float _z = LookFrom.Z - LookAt.Z;
            float y_ = -(LookFrom.Y - LookAt.Y);
            return MathUtil.Hypot (_z, y_);
        }

        public void SetZoomDistance(float length) {
            // Lengths are clamped to at least 20, and to at most the far-plane cap when the
            // renderer is ready; with no ready renderer there is no upper limit.
            if (length < 20f)
                length = 20f;
            float? n = ComputeMaxZoom();
            if (n != null  &&  length > MaxZoomDistance.Value)
                length = MaxZoomDistance.Value;
            // The current pitch is kept while the length changes, using the same sine and cosine
            // split and Y floor as SetPitchAngle.
            float angle = GetPitchAngle();
            float y_ = (float) (length * Math.Sin (angle));
            float _z = (float) (length * Math.Cos (angle));
            if (y_ < 1E-05f)
                y_ = 1E-05f;
            LookFrom.Z = LookAt.Z + _z;
            LookFrom.Y = LookAt.Y - y_;
        }

        /// <summary>
        /// Mode 0 starts a drag from the given world point and mode 1 starts a pitch-and-zoom
        /// gesture from the given screen touch; any other mode does nothing.
        /// </summary>
        public void BeginInput(sbyte mode, Vector2 touch, Vector3 lookFrom) {
            if (mode == 0) {
                dragStartPoint = lookFrom;
                dragLookAt = LookAt;
                dragLookFrom = LookFrom;
                dragStarted = false;
            }
            else
            if (mode == 1) {
                zoomTouch = touch;
                zoomStarted = false;

                // Moves the target to Z 0 at the start of the gesture, so pitch and zoom pivot
                // around a point at that depth; the renderer sees this only at the next
                // UpdateView.
                LookAt.Z = 0f;
            }
        }

        public void UpdateInput(Vector2 touch, Vector3 lookFrom) {
            if (game.ViewportManager == null)
                return;

            // The first update after BeginInput returns right after capturing the baseline, so the
            // zoom branch is also skipped on that call.
            if (dragStartPoint != null) {
                // The offset runs from the current point back to the start point, so both camera
                // points move against the pointer's movement; e.g. start (10, 0, 0) and current
                // (12, 0, 0) shift both by -2 in X.
                Vector3 s = dragStartPoint.Value - lookFrom;
                if (!dragStarted) {
                    dragLookFrom = LookFrom;
                    dragLookAt = LookAt;
                    dragStarted = true;
                    return;
                }
                LookAt = dragLookAt.Value + s;
                LookFrom = dragLookFrom.Value + s;
                UpdateView();
                // The baseline and start point are rebased after each step, so only new movement
                // moves the view.
                dragLookFrom = LookFrom;
                dragLookAt = LookAt;
                dragStartPoint = lookFrom;
            }

            if (zoomTouch != null) {
                if (!zoomStarted) {
                    zoomTouch = touch;
                    zoomStarted = true;
                    return;
                }
                // Screen deltas from the previous touch: horizontal movement changes pitch by
                // 0.003 radians per unit and vertical movement changes distance by 0.5 per unit,
                // e.g. a move from (100, 200) to (90, 220) adds 0.03 to pitch and 10 to distance.
                float x = zoomTouch.Value.X - touch.X;
                float y = zoomTouch.Value.Y - touch.Y;
                if (x != 0) {
                    float f = GetPitchAngle() + x * 0.003f;
                    SetPitchAngle (f, true);
                }
                if (y != 0) {
                    float L = GetZoomDistance() + -y * 0.5f;
                    SetZoomDistance (L);
                }
                UpdateView();
                // Saved so the next update measures only new movement.
                zoomTouch = touch;
            }
        }

        /// <summary>
        /// Ends both kinds of gesture at once; with check set, the final view is written back into
        /// the current setting so a later ApplyCameraView restores it.
        /// </summary>
        public void EndInput(sbyte mode, Vector2 touch, Vector3 lookFrom, bool check) {
            dragStartPoint = null;
            zoomTouch = null;
            if (check)
                GetCurrentCamera().UpdateFromLookFromAndLookAtVectors (LookFrom,
                                                         LookAt);
        }

        public void ZoomBy(float y, bool check) {
            // Each unit of y moves the camera 5 closer, e.g. y = 2 cuts 10 from the distance, then
            // SetZoomDistance applies the same limits as for gestures.
            float L = GetZoomDistance() + y * -5f;
            SetZoomDistance (L);
            UpdateView();
            if (check)
                GetCurrentCamera().UpdateFromLookFromAndLookAtVectors (LookFrom,
                                                         LookAt);
        }
    } // end of partial class CameraController
}
