/*
 * Runs a timed splash or transition screen: it shows up to four image tiles or content drawn by a
 * PictureManager, fades it in, holds, fades it out and then stops. Configure or ShowTransition
 * picks the content and the mode, SetLayout fixes the area, and Start loads textures and arms the
 * clock; after that the host calls Update and Draw each frame. Update moves a phase number through
 * fade-in, hold, fade-out and stop, and separately grows an overlay sprite. Draw reads the same
 * fields to render the tiles, footer label, overlay and fade. Stop releases resources and calls
 * the finish callback once if the screen was running.
 */
using System;
using Core;
using Hud;

namespace App.Friends
{
    public class SplashScreen
    {

        private AppGame _engine;
        private SplashScreen2 _effectManager;

        /// <summary>
        /// Receives the parent object given to Configure or ShowTransition when Stop ends a screen
        /// that was running.
        /// </summary>
        public delegate void CompletedHandler(Object p);
        public delegate string FooterTextFactory(Object p);
        /// <summary>
        /// Receives the seconds spent in the hold phase and the parent object; returning true
        /// starts the fade-out.
        /// </summary>
        public delegate bool HoldCondition(double time, Object parent);

        /// <summary>
        /// Size of the particle coordinate arrays; Start fills only the first _particleCounter
        /// entries, five of the ten.
        /// </summary>
        private const int PARTICLE_MAX = 10;
        private const sbyte PARTICLES_MAX = 5;
        /// <summary>
        /// In seconds; without a hold callback, Update restarts the hold timer each time this much
        /// game time has passed.
        /// </summary>
        private const double RUN_DELAY = 2;
        /// <summary>
        /// Fade-out length in milliseconds: alpha falls from 1 to 0 over 1.5 s.
        /// </summary>
        private const float FADE_DURATION_MS = 1500;
        /// <summary>
        /// Fade-in divisor in milliseconds; with the 0.5 offset in Update, the fade-in begins after
        /// 0.8 s and completes at 2.4 s.
        /// </summary>
        private const float FADE_UP_MS = 1600;

        /// <summary>
        /// 0 until set up, 1 after Configure (image tiles), 2 after ShowTransition (PictureManager
        /// content); Start refuses to run at 0.
        /// </summary>
        private sbyte _operationMode;

        private bool _isOn;
        private bool _hasSound;
        private bool _hasTex;

        private String[] _texs;
        private String _formulaTex;
        private String _effectTex;
        private String _soundName;

        private Microsoft.Xna.Framework.Matrix _texsMatrix;
        private ManagedTexture[] _texsSrites;
        private ManagedTexture _effectSprite;
        private ManagedTexture _fomulaSprite;

        private PictureManager _videoDlg;
        private ProgressBar _fader;

        /// <summary>
        /// Phase: 1 fade-in, 2 hold, 3 fade-out, 4 stop on the next Update; Draw renders nothing
        /// below 1.
        /// </summary>
        private sbyte _fadeMode;
        /// <summary>
        /// Draw passes this to _fader.DrawInvertedFade on every frame where it is not exactly 1.
        /// </summary>
        private float _fadeAlpha;
        private bool _particlesActive;

        private bool _hasLabel;
        private TextRenderer _label;
        private float _scaleX;
        private float _scaleY;
        private FooterTextFactory _titelCallBack;
        private HoldCondition _updateCallback;
        private CompletedHandler _finishCallback;
        private object _callbackParam;
        /// <summary>
        /// Set from SetLayout's offsetCentered; when true, Layout scales the height by the
        /// viewport's pointScaleY about the rectangle's vertical centre.
        /// </summary>
        private bool _videoFade;
        /// <summary>
        /// Serves as the overlay's stage: 0 not started, 1 growing, 2 done at full size; Draw shows
        /// the overlay at stage 1 or above.
        /// </summary>
        private float _effectAlpha;
        /// <summary>
        /// Grows from 0.3 to 0.9 at one unit per second; _effectFade is the overlay's alpha and
        /// rises at two units per second up to 1.
        /// </summary>
        private float _effectScale;
        private float _effectFade;
        private int _particleCounter = PARTICLES_MAX;
        private float[] _particleX = new float[PARTICLE_MAX];
        private float[] _particleY = new float[PARTICLE_MAX];

        /// <summary>
        /// Overlay centre x, centre y, full width and full height, filled in by Layout and scaled
        /// by _effectScale in Draw.
        /// </summary>
        private float[] _effectPosition = new float[] { 0, 0, 1, 1 };

        private bool _showFullScreen;
        /// <summary>
        /// A width above zero marks that SetLayout was called; until then, Layout uses its built-in
        /// rectangle.
        /// </summary>
        private Engine.Dimension _presetRect = new Engine.Dimension(0, 0, 0, 0);
        private Engine.Dimension _rect = new Engine.Dimension(0, 0, 0, 0);

        /// <summary>
        /// Creates every sprite holder empty up front, so later calls can test HasTexture and load
        /// lazily; the default label scale is 1.3 by 1.2.
        /// </summary>
        public SplashScreen(AppGame e, SplashScreen2 effectManager)
        {
            _engine = e;
            _effectManager = effectManager;

            // Empty names make unconfigured slots count as unused tiles in LoadTextures and
            // Layout.
            _texs = new String[] { "", "", "", "" };
            _texsSrites = new ManagedTexture[4];
            _scaleX = 1.3f;
            _scaleY = 1.2f;
            _particleCounter = PARTICLES_MAX;
            _particleX = new float[PARTICLE_MAX];
            _particleY = new float[PARTICLE_MAX];

            _effectPosition = new float[] { 0, 0, 1, 1 };
            for (int loop = 0; loop < 4; loop++)
            {
                _texsSrites[loop] = new ManagedTexture(_engine, null, false);
            }
            _effectSprite = new ManagedTexture(_engine, null, false);
            _fomulaSprite = new ManagedTexture(_engine, null, false);

            _videoDlg = new PictureManager(_engine);
            _fader = new ProgressBar(_engine);
        }

        /// <summary>
        /// Checks and stores the tile names, overlay image, sound and label settings, then selects
        /// image mode. Returns false when tex1 is empty or when Log2.Require reports a named file
        /// missing. Nothing is loaded here; Start does that. A label scale of zero or less keeps
        /// the previous scale.
        /// </summary>
        public bool Configure(String tex1, String tex2, String tex3, String tex4, String effectTex, String formulaTex, String soundFile, TextRenderer label, float scaleX, float scaleY, FooterTextFactory titel, HoldCondition update, CompletedHandler finish, Object parent, bool showFullScreen)
        {
            if (StringExtensions.IsNullOrEmpty(tex1)) { Log2.Error("Parameter error"); return false; }
            if (!Log2.Require(DataFile.FileExists(tex1, false), "Tex 1 does not exist:" + tex1)) { return false; }
            if (StringExtensions.IsNotNullOrEmpty(tex2))
            {
                if (!Log2.Require(DataFile.FileExists(tex2, false), "Tex 2 does not exist:" + tex2)) { return false; }
            }
            if (StringExtensions.IsNotNullOrEmpty(tex3))
            {
                if (!Log2.Require(DataFile.FileExists(tex3, false), "Tex 3 does not exist:" + tex3)) { return false; }
            }
            if (StringExtensions.IsNotNullOrEmpty(tex4))
            {
                if (!Log2.Require(DataFile.FileExists(tex4, false), "Tex 4 does not exist:" + tex4)) { return false; }
            }
            // Slots 2–4 are cleared first and written only when a name is given, so images from
            // an earlier call are not kept.
            _texs[0] = tex1;
            _texs[1] = _texs[2] = _texs[3] = "";
            if (StringExtensions.IsNotNullOrEmpty(tex2))
            {
                _texs[1] = tex2;
            }
            if (StringExtensions.IsNotNullOrEmpty(tex3))
            {
                _texs[2] = tex3;
            }
            if (StringExtensions.IsNotNullOrEmpty(tex4))
            {
                _texs[3] = tex4;
            }

            // The formula image is not checked here; a bad name shows up only when LoadTextures
            // fails to load it.
            _formulaTex = formulaTex;

            if (StringExtensions.IsNotNullOrEmpty(effectTex))
            {
                if (!Log2.Require(DataFile.FileExists(effectTex, false), "Effect Tex does not exist:" + effectTex)) { return false; }
                _effectTex = effectTex;
                _hasTex = true;
            }
            else
            {
                _hasTex = false;
            }
            if (StringExtensions.IsNotNullOrEmpty(soundFile))
            {
                if (!Log2.Require(DataFile.FileExists(soundFile, false), "Sound file does not exist:" + soundFile)) { return false; }
                _soundName = soundFile;
                _hasSound = true;
            }
            else { _hasSound = false; }
            if (label != null)
            {
                _label = label;
                if (scaleX > 0) _scaleX = scaleX;
                if (scaleY > 0) _scaleY = scaleY;
                _hasLabel = true;
            }
            else { _hasLabel = false; }
            _titelCallBack = titel;
            _finishCallback = finish;
            _updateCallback = update;
            _callbackParam = parent;
            // In full-screen mode, LoadTextures loads the tiles with alpha required and Draw
            // mirrors them horizontally.
            _showFullScreen = showFullScreen;
            _operationMode = 1;
            return true;
        }
        /// <summary>
        /// Sets up content drawn by the PictureManager from tex1 and tex2 instead of tiles. Tile
        /// and overlay names are cleared so that LoadTextures and Layout take the mode-2 branch.
        /// Returns false, leaving the mode unchanged, when the sound check fails or LoadFromFile
        /// reports failure.
        /// </summary>
        public bool ShowTransition(String tex1, String tex2, String soundFile = null, TextRenderer label = null, float scaleX = 0f, float scaleY = 0f, FooterTextFactory titel = null, HoldCondition update = null, CompletedHandler finish = null, Object parent = null)
        {
            _texs[0] = null;
            _texs[1] = null;
            _texs[2] = null;
            _texs[3] = null;

            _formulaTex = null;
            _hasTex = false;

            if (StringExtensions.IsNotNullOrEmpty(soundFile))
            {
                if (!Log2.Require(DataFile.FileExists(soundFile, false), "Sound file does not exist:" + soundFile)) { return false; }
                _soundName = soundFile;
                _hasSound = true;
            }
            else { _hasSound = false; }
            if (label != null)
            {
                _label = label;
                if (scaleX > 0) _scaleX = scaleX;
                if (scaleY > 0) _scaleY = scaleY;
                _hasLabel = true;
            }
            else { _hasLabel = false; }
            _titelCallBack = titel;
            _finishCallback = finish;
            _updateCallback = update;
            _callbackParam = parent;
            // Mirroring applies only to image tiles, so it is always off for this mode.
            _showFullScreen = false;

            _effectManager.RegisterPathResolver(null);
            if (!_videoDlg.LoadFromFile(tex1, tex2, false)) { return false; }
            _operationMode = 2;
            return true;
        }

        /// <summary>
        /// Stores the rectangle in both _rect and _presetRect, whose positive width makes Layout
        /// use it instead of the default, then lays out at once. A width of zero or less keeps the
        /// default 200,115,240,250 area.
        /// </summary>
        public void SetLayout(float x, float y, float w, float h, bool offsetCentered)
        {
            _videoFade = offsetCentered;
            _rect = new Engine.Dimension(x, y, w, h);
            _presetRect = new Engine.Dimension(x, y, w, h);
            Layout();
        }

        /// <summary>
        /// Forwards the rectangle's fields to SetLayout unchanged.
        /// </summary>
        public void SetLayoutBounds(in Engine.Dimension rect, bool offsetCentered)
        {
            this.SetLayout(rect.X, rect.Y, rect.W, rect.H, offsetCentered);
        }

        /// <summary>
        /// Starts the fade-in. Requires a prior Configure or ShowTransition and refuses a second
        /// start while running. _isOn is set before LoadTextures because that method does nothing
        /// while the screen is off; on a load failure it is cleared again, so Start can be retried.
        /// </summary>
        public bool Start()
        {
            if (!Log2.Require(_operationMode > 0, "Splash not setup")) { return false; }
            if (!Log2.Require(!_isOn, "Splash is already on")) { return false; }
            _fadeMode = 1;
            _fadeAlpha = 0;
            _effectAlpha = 0;
            _effectScale = 0;
            _effectFade = 0;
            _isOn = true;
            if (!LoadTextures())
            {
                Log2.Error("Could not load textures");
                _isOn = false;
                return false;
            }
            if (_hasTex)
            {
                Log2.ReportNotImplemented(null);
            }
            _engine.PresentSceneFrames();
            if (_hasSound)
            {

                // Particle positions are drawn only when a sound was configured, each coordinate
                // random between 1.5 and 6.
                for (int loop = 0; loop < _particleCounter; loop++)
                {
                    _particleX[loop] = DesktopHelper.RandomRangeFloat(1.5f, 6f, false);
                    _particleY[loop] = DesktopHelper.RandomRangeFloat(1.5f, 6f, false);
                }
            }

            // The first Update stamps _deltaStart, so the fade-in clock starts at that frame
            // rather than before loading.
            _updateCaptain = true;
            return true;
        }

        private double _deltaStart;
        /// <summary>
        /// True after Start until the first Update records the start time, false while running,
        /// null after Stop.
        /// </summary>
        private bool? _updateCaptain;

        /// <summary>
        /// Loads whatever the current mode needs, then re-runs Layout. Each sprite loads only if it
        /// holds no texture yet, so repeated calls skip work already done. Returns true without
        /// doing anything while the screen is off, and false as soon as one load reports failure.
        /// Tile 0 is required in image mode; tiles 1–3 load only when named.
        /// </summary>
        public bool LoadTextures()
        {
            if (!_isOn) { return true; }
            if (_operationMode == 2)
            {
                if (!_videoDlg.IsGraphicsCreated()) { _videoDlg.CreateGraphics(); }
            }
            else
            {
                if (!_showFullScreen)
                {
                    if (!_texsSrites[0].HasTexture() && !_texsSrites[0].LoadImage(_texs[0], false, ManagedTexture.TextureAlphaMode.None))
                    {
                        return false;
                    }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[1]) && !_texsSrites[1].HasTexture() && !_texsSrites[1].LoadImage(_texs[1], false, ManagedTexture.TextureAlphaMode.None))
                    {
                        return false;
                    }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[2]) && !_texsSrites[2].HasTexture() && !_texsSrites[2].LoadImage(_texs[2], false, ManagedTexture.TextureAlphaMode.None))
                    {
                        return false;
                    }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[3]) && !_texsSrites[3].HasTexture() && !_texsSrites[3].LoadImage(_texs[3], false, ManagedTexture.TextureAlphaMode.None))
                    {
                        return false;
                    }
                }
                else
                {
                    // Full-screen tiles load with the first flag true and alpha required, unlike
                    // the windowed tiles above.
                    if (!_texsSrites[0].HasTexture() && !_texsSrites[0].LoadImage(_texs[0], true, ManagedTexture.TextureAlphaMode.RequireAlpha)) { return false; }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[1]) && !_texsSrites[1].HasTexture() && !_texsSrites[1].LoadImage(_texs[1], true, ManagedTexture.TextureAlphaMode.RequireAlpha)) { return false; }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[2]) && !_texsSrites[2].HasTexture() && !_texsSrites[2].LoadImage(_texs[2], true, ManagedTexture.TextureAlphaMode.RequireAlpha)) { return false; }
                    if (StringExtensions.IsNotNullOrEmpty(_texs[3]) && !_texsSrites[3].HasTexture() && !_texsSrites[3].LoadImage(_texs[3], true, ManagedTexture.TextureAlphaMode.RequireAlpha)) { return false; }
                }
            }

            if (StringExtensions.IsNotNullOrEmpty(_formulaTex))
            {
                if (!_fomulaSprite.HasTexture() && !_fomulaSprite.LoadImage(_formulaTex, true, ManagedTexture.TextureAlphaMode.RequireAlpha)) { return false; }
            }
            if (_hasTex)
            {
                if (!_effectSprite.HasTexture() && !_effectSprite.LoadImage(_effectTex, false, ManagedTexture.TextureAlphaMode.None)) { return false; }
            }
            Layout();

            return true;
        }

        /// <summary>
        /// Computes the drawing area, then places the tiles or the PictureManager area and the
        /// overlay in it. Example: with a 640 by 480 base size and the default height 250, the
        /// width becomes 250 × 4/3 × 480/640 = 250. It stays centred on the old centre x of 320, so
        /// x becomes 195.
        /// </summary>
        public void Layout()
        {
            float x = 200;
            float y = 115;
            float w = 240;
            float h = 250;
            if (_presetRect.W > 0)
            {
                // The preset is refreshed from _rect on each call, so the two rectangles agree.
                _presetRect = new Engine.Dimension(_rect);
                x = _presetRect.X;
                y = _presetRect.Y;
                w = _presetRect.W;
                h = _presetRect.H;
                if (_videoFade)
                {
                    // Scales about the centre, e.g. y 100 and h 200 with pointScaleY 1.5 give cy
                    // 200, h 300 and y 50.
                    float cy = y + (h / 2f);
                    h = h * _engine.ViewportManager.pointScaleY;
                    y = cy - (h / 2f);
                }
            }
            if (_engine.ViewportManager.BaseSize().W > 0 && _engine.ViewportManager.BaseSize().H > 0)
            {
                float cx = x + (w / 2);
                // The width is forced to a 4:3 shape corrected by the base aspect ratio, whatever
                // width was passed in.
                w = h * 4 / 3 * _engine.ViewportManager.BaseSize().H / _engine.ViewportManager.BaseSize().W;
                x = cx - (w / 2f);
            }

            float w2 = (w / 2f);
            float h2 = (h / 2f);
            if (_operationMode == 2)
            {
                _videoDlg.SetDrawAreaValues(x, y, w, h);
            }
            else if (StringExtensions.IsNotNullOrEmpty(_texs[1]))
            {
                // A second tile name splits the area into four quadrants; tiles 2 and 3 get rects
                // even if they are unnamed.
                _texsSrites[0].SetRect(x, y, w2, h2);
                _texsSrites[1].SetRect(x + w2, y, w2, h2);
                _texsSrites[2].SetRect(x, y + h2, w2, h2);
                _texsSrites[3].SetRect(x + w2, y + h2, w2, h2);
            }
            else
            {
                _texsSrites[0].SetRect(x, y, w, h);
            }
            // These lines set the overlay centre to x + w/2 and y + 3.3h/8 + 3h/32, with size w/2
            // by 3h/16; for y 115 and h 250 the centre y is 115 + 103.125 + 23.4375 = 241.5625.
            _effectPosition[0] = x + w2 / 2f;
            _effectPosition[1] = y + ((h * 3.3f) / 8f);
            _effectPosition[2] = w2;
            _effectPosition[3] = h2 * 3f / 8f;
            _effectPosition[0] = _effectPosition[0] + (_effectPosition[2] / 2f);
            _effectPosition[1] = _effectPosition[1] + (_effectPosition[3] / 2f);
            // The area centre's offset from 320,240 is normalised by 320 and 240, with y flipped:
            // a centre x of 480 gives 0.5, a centre y of 120 gives 0.5, and a centre at 320,240
            // gives no translation.
            float tileOffsetX = -(320 - (x + w2)) / 320f;
            float tileOffsetY = (240 - (y + h2)) / 240f;
            _texsMatrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(tileOffsetX, tileOffsetY, 0f);

            if (_hasTex)
            {
                Log2.ReportNeedsUpdating(null);
            }
        }

        /// <summary>
        /// Skips the rest of the fade-in by jumping to the hold phase at full alpha; _deltaStart is
        /// not reset, so the hold callback's elapsed time still counts from the earlier stamp.
        /// </summary>
        public void Finish()
        {
            _fadeMode = 2;
            _fadeAlpha = 1;
        }

        /// <summary>
        /// Releases all four tile textures and the formula texture whether or not they were loaded,
        /// the effect texture only when one was configured, and the PictureManager graphics.
        /// </summary>
        public void Unload()
        {
            _texsSrites[0].ReleaseTexture();
            _texsSrites[1].ReleaseTexture();
            _texsSrites[2].ReleaseTexture();
            _texsSrites[3].ReleaseTexture();

            _fomulaSprite.ReleaseTexture();

            if (_hasTex)
            {
                _effectSprite.ReleaseTexture();
            }

            _videoDlg.DisposeGraphics();
        }

        /// <summary>
        /// Advances one frame of the phase machine. Returns false while off or when the engine has
        /// no SceneRenderer, otherwise true, including on the frame that stops the screen. Elapsed
        /// time is _engine.GameTime minus _deltaStart, which each phase change resets.
        /// </summary>
        public bool Update()
        {
            if (!_isOn) return false;
            if (_engine.SceneRenderer == null) return false;
            if (_operationMode == 2)
            {
                _videoDlg.UpdateAnimation(1);
            }

            if (_updateCaptain.HasValue && _updateCaptain.Value)
            {
                _deltaStart = _engine.GameTime;
                _updateCaptain = false;
            }
            if (_hasSound && _particlesActive)
            {
                Log2.ReportNeedsUpdating(null);
            }
            if (_fadeMode == 1)
            {
                // Example: 1.6 s after the stamp, alpha is 1000 × 1.6 / 1600 − 0.5 = 0.5; before
                // 0.8 s it clamps to 0.
                _fadeAlpha = (float)(1000 * (_engine.GameTime - _deltaStart)) / FADE_UP_MS - 0.5f;

                if (_fadeAlpha < 0)
                {
                    _fadeAlpha = 0;
                }
                if (_fadeAlpha > 1)
                {
                    _fadeAlpha = 1;
                    _fadeMode = 2;
                    _deltaStart = _engine.GameTime;
                }
                // The overlay begins growing once alpha passes 0.2, about 1.12 s into the fade-in.
                if (_effectAlpha == 0 && _fadeAlpha > 0.2f)
                {
                    _effectAlpha = 1;
                    _effectScale = 0.3f;
                    _effectFade = 0;
                }
            }
            else if (_fadeMode == 2)
            {
                if (_updateCallback != null)
                {
                    if (_updateCallback(_engine.GameTime - _deltaStart, _callbackParam))
                    {
                        _fadeMode = 3;
                        _deltaStart = _engine.GameTime;
                    }
                }
                else
                {
                    // Only the callback branch moves to phase 3; here the hold timer just restarts
                    // every RUN_DELAY seconds.
                    if (_engine.GameTime >= _deltaStart + RUN_DELAY)
                    {
                        _deltaStart = _engine.GameTime;
                    }
                }
            }
            else if (_fadeMode == 3)
            {
                // Example: 0.75 s into the fade-out, alpha is 1 − 750/1500 = 0.5; at 1.5 s it
                // reaches 0 and phase 4 follows.
                _fadeAlpha = 1 - (float)(1000 * (_engine.GameTime - _deltaStart)) / FADE_DURATION_MS;
                if (_fadeAlpha > 1)
                {
                    _fadeAlpha = 1;
                }
                if (_fadeAlpha <= 0)
                {
                    _fadeAlpha = 0;
                    _fadeMode = 4;
                }
            }
            else if (_fadeMode == 4)
            {
                // Stop runs on the Update after alpha reaches 0, so one more frame is drawn with
                // alpha 0.
                Stop();
                return true;
            }
            // Growth uses the fixed step: from 0.3, the scale reaches 0.9 after 0.6 s and the
            // alpha reaches 1 after 0.5 s, then stage 2 freezes both.
            if (_effectAlpha == 1)
            {
                _effectScale += 1 * _engine.FixedStepSeconds;
                _effectFade += 2 * _engine.FixedStepSeconds;
                if (_effectFade > 1)
                {
                    _effectFade = 1;
                }
                if (_effectScale >= 0.9f)
                {
                    _effectScale = 0.9f;
                    _effectAlpha = 2;
                }
            }
            return true;
        }

        /// <summary>
        /// Forces the hold phase with a caller-chosen alpha; Draw applies the fade whenever that
        /// value is not exactly 1.
        /// </summary>
        public void SetProgress(float fadeAlpha)
        {
            _fadeMode = 2;
            _fadeAlpha = fadeAlpha;
        }
        /// <summary>
        /// Renders one frame in order: content, footer label, overlay, fade. It finishes the frame
        /// only when TryPrepare returned true. pVideoPictureInPicture 1 or 2 switches the renderer
        /// mode first; other values leave it unchanged. Returns false while off, and true
        /// otherwise, even when nothing was ready to draw.
        /// </summary>
        public bool Draw(sbyte pVideoPictureInPicture)
        {
            if (!_isOn) { return false; }

            if (pVideoPictureInPicture == 1) _engine.SceneRenderer.PictureInPicture();
            else if (pVideoPictureInPicture == 2) _engine.SceneRenderer.Expanded();

            // In image mode, nothing is drawn until tile 0 has a texture.
            if (_operationMode != 2 && !_texsSrites[0].HasTexture()) { return true; }
            if (_fadeMode < 1) { return true; }
            bool mirrorNavigationMatrix = _engine.SceneRenderer.TryPrepare(true);
            if (_operationMode == 2)
            {
                _videoDlg.DrawAllSets();
            }
            else
            {
                // Full-screen tiles are drawn under a horizontally mirrored matrix, which is
                // restored right after.
                if (_showFullScreen)
                {
                    _engine.SceneRenderer.MirrorMatrixHorizontal();
                }
                // All four tiles are flushed when tile 1 is loaded, even if tiles 2 and 3 were
                // never named.
                if (_texsSrites[1].HasTexture())
                {
                    _texsSrites[0].Flush();
                    _texsSrites[1].Flush();
                    _texsSrites[2].Flush();
                    _texsSrites[3].Flush();
                }
                else
                {
                    _texsSrites[0].Flush();
                }
                if (_showFullScreen)
                {
                    _engine.SceneRenderer.MirrorMatrixNormal();
                }
            }
            if (_hasLabel && _label != null)
            {
                // The footer is drawn at the configured scale in white, and the scale is reset to
                // 1 afterwards.
                _label.SetScale(_scaleX, _scaleY);
                _label.SetTint(1f, 1f, 1f, 1f);
                if (_titelCallBack != null)
                {
                    _label.DrawTextAligned(320f, 450f, new LocalizedText(_titelCallBack(_callbackParam)), true);
                }
                else
                {
                    string footer = "(c) " + DateTime.Now.Year.ToString() + " Brightleaf.example";
                    _label.DrawTextAligned(320f, 450f, new LocalizedText(footer), true);
                }
                _label.SetScale(1f, 1f);
            }
            // Shown from the growing stage on and sized about the overlay centre; e.g. at scale
            // 0.5, a 120-wide slot draws 60 wide.
            if (_effectAlpha >= 1 && _fomulaSprite.HasTexture())
            {
                _engine.SceneRenderer.MirrorMatrixHorizontal();
                if (_effectScale > 0)
                {
                    float w = _effectPosition[2] * _effectScale;
                    float h = _effectPosition[3] * _effectScale;
                    _fomulaSprite.SetRect(_effectPosition[0] - (w / 2f), _effectPosition[1] - (h / 2f), w, h);
                    _fomulaSprite.SetTintRgba(1, 1, 1, _effectFade);
                    _fomulaSprite.Flush();
                }
                _engine.SceneRenderer.MirrorMatrixNormal();
            }
            if (_fadeAlpha != 1)
            {
                _fader.DrawInvertedFade(_fadeAlpha);
            }

            // FinishFrame runs only when TryPrepare returned true above.
            if (mirrorNavigationMatrix)
            {
                _engine.SceneRenderer.FinishFrame();
            }
            return true;
        }
        public bool IsRunning()
        {
            return this._isOn;
        }
        /// <summary>
        /// Releases textures and the PictureManager, marks the screen off and clears the start
        /// flag. The finish callback runs only if the screen was running on entry, so a second Stop
        /// does not call it again.
        /// </summary>
        public void Stop()
        {
            Unload();
            _videoDlg.Release();


            if (_hasSound)
            {
                _particlesActive = false;
            }
            bool wasRunning;
            wasRunning = _isOn;
            _isOn = false;
            _updateCaptain = null;
            if (_finishCallback != null && wasRunning)
            {
                _finishCallback(_callbackParam);
            }
        }

        /// <summary>
        /// Clears _isOn before Stop, so resources are released but the finish callback is not
        /// called.
        /// </summary>
        public void Abort()
        {
            _isOn = false;
            Stop();
        }
    }
}
