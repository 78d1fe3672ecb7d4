/*
 * Wires up the app's startup pieces and keeps its saved settings. SplashScreen2 creates the
 * settings, user and loading-screen objects, maps splash items and file names to asset paths, and
 * loads and draws a menu background: one texture on phone or tablet, a picture set on desktop. It
 * also turns the layout and the viewport aspect ratio into table sizes and scale factors.
 * TouchTracker keeps three press slots and cancels the active one when the pointer strays too far
 * after a short delay. SettingsManager reads and writes one ResolutionSettings record in
 * Settings.dat, encrypted when an Encryptor is given and JSON otherwise, and covers defaults,
 * weekly update checks, license acceptance and window or full-screen state. InitSettings must run
 * before Settings is used, and SetModuleInfo must run before LoadSettings or CheckForUpdates,
 * which bail out while ModuleKind is None.
 */
namespace App.Friends
{
	using System;
	using System.Reflection;
	using Hud;
	using App;
	using Engine;
	using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Core;

	/// <summary>
	/// Holds the game, an optional program name, a scale and an optional item path resolver. It
	/// owns the Settings, GameModule and LoadingScreen objects made by its Init and Start methods,
	/// plus the menu background resources that Initialize loads and Release frees.
	/// </summary>
	public class SplashScreen2
    {
        #region Public - Fields

        public const string ConfigToken = "CONFIG_TOKEN_PLACEHOLDER";

        /// <summary>
        /// Set once by the constructor and left null when no name is given.
        /// </summary>
        public string ProgramName;
        public float Scale;
        /// <summary>
        /// Null until InitSettings runs, and InitModule until GameModule exists, and StartLoading
        /// until LoadingScreen exists; each call builds a fresh object and replaces the old
        /// reference.
        /// </summary>
        public SettingsManager Settings;
        public UserManager GameModule;
        public CountryFlagMap LoadingScreen;

        /// <summary>
        /// Starts as a fresh SplashConfig; InitModule copies a caller's members into this same
        /// instance rather than swapping the reference.
        /// </summary>
        public SplashConfig ModuleConfig = new SplashConfig();

        #endregion

        #region Private - Fields

        /// <summary>
        /// Consulted first by ResolveItemPath; when it is null, or it returns null for an item, the
        /// built-in SplashPaths table answers instead.
        /// </summary>
        private SplashItemPathResolver itemPathResolver;
        /// <summary>
        /// Only one of the two background holders is used: the texture when
        /// PlatformDetector.IsPhoneOrTablet is true, the picture manager otherwise. Initialize,
        /// Update and Finish all branch on that same check or on the field being null.
        /// </summary>
        private ManagedTexture menuBackgroundTexture;
        private PictureManager menuBackgroundPictures;
        private AppGame game;
        /// <summary>
        /// Fallback for file names that ResolveFilePath does not map to an item itself; set only by
        /// RegisterPathResolver.
        /// </summary>
        private PictureManager.PathResolver pathResolver;

        /// <summary>
        /// Reference viewport aspect ratios (width over height) for each device kind and
        /// orientation. GetScale divides the current aspect ratio by one of these, so a viewport at
        /// exactly the reference ratio scales by 1.
        /// </summary>
        private const float PhonePortraitAspect = 0.73f;
        private const float PhoneLandscapeAspect = 1.61f;
        private const float TabletPortraitAspect = 0.8f;
        private const float TabletLandscapeAspect = 1.44f;

        #endregion

        #region Constructors

        public SplashScreen2(AppGame game, string programName, float scale, SplashItemPathResolver itemPathResolver)
        {
            this.game = game;

            if (programName != null)
            {
                // The name is checked with TextTools.IsSafeText before it is kept; a null name
                // skips the check.
                Log2.Assert(TextTools.IsSafeText(programName, false, false, false, false), "Program name is not alpha-numeric.");
                this.ProgramName = programName;
            }
            else
            {
                this.ProgramName = null;
            }

            this.Scale = scale;

            this.itemPathResolver = itemPathResolver;
        }

        #endregion

        #region Public - Methods

        /// <summary>
        /// Creates the SettingsManager with this object's game and the given encryptor and pad,
        /// hands it the module info, and sets the game's ShutdownRequested handler to the manager's
        /// ApplyWindowState. Settings stays null until this runs.
        /// </summary>
        public void InitSettings(in SettingsManager.ModuleInfo moduleInfo, Encryptor encryptor, GamePadController gamePad)
        {
            this.Settings = new SettingsManager(this.game, this, encryptor, gamePad);
            this.Settings.SetModuleInfo(in moduleInfo);
            this.game.ShutdownRequested = new AppGame.ShutdownHandler(this.Settings.ApplyWindowState);
        }

        public void InitModule(
            float value,
            sbyte mode,
            Encryptor encryptor,
            UserManager.StateChangedHandler stateChanged,
            System.Type userType,
            UserManager.UserRemovedHandler userRemoved,
            UserManager.UserCreateHandler userCreate,
            string arg1,
            string arg2,
            in SplashConfig userModule)
        {
            // A null userModule keeps the default SplashConfig values; otherwise every member is
            // copied over the existing instance.
            if (userModule != null)
            {
                ObjectCopier.CopyMembersFrom<SplashConfig>(this.ModuleConfig, userModule);
            }

            // The UserManager gets this object as its owner, followed by the caller's arguments
            // unchanged.
            this.GameModule = new UserManager(
                this.game,
                this,
                value,
                mode,
                encryptor,
                stateChanged,
                userType,
                userRemoved,
                userCreate,
                arg1,
                arg2);
        }

		/// <summary>
		/// Each call builds a new CountryFlagMap, so calling it twice drops the first one;
		/// visibility is applied at once with both extra arguments set to zero.
		/// </summary>
		public void StartLoading(bool visible = true)
		{
			this.LoadingScreen = new CountryFlagMap (this.game, this);
			this.LoadingScreen.SetVisible (visible, 0.0f, 0.0f);
        }

        /// <summary>
        /// Returns the custom resolver's answer when it gives a non-null path, and falls back to
        /// the fixed SplashPaths entry otherwise. For example, a resolver that returns null for
        /// MenuBgXnb yields SplashPaths.MenuBgXnbPath. Items with no case below, including every
        /// value from None to Cursor, log an error and return null unless the custom resolver
        /// handles them.
        /// </summary>
        public string ResolveItemPath(SplashItem item)
        {
            if (this.itemPathResolver != null)
            {
                string path = this.itemPathResolver(item);

                if (path != null)
                {
                    return path;
                }
            }

            switch (item)
            {
                case SplashItem.GrassRing:
                    return SplashPaths.GrassRingPngPath;
                case SplashItem.GgTextPng:
                    return SplashPaths.GgTextPngPath;
                case SplashItem.GgTextTtx:
                    return SplashPaths.GgTextTtxPath;
                case SplashItem.Misc:
                    return SplashPaths.MiscImagePath;
                case SplashItem.MenuBgTtx:
                    return SplashPaths.MenuBgTtxPath;
                case SplashItem.MenuBgXnb:
                    return SplashPaths.MenuBgXnbPath;
                default:
                    Log2.Error("Unexpected item :" + item.ToString());
                    return null;
            }
        }

        /// <summary>
        /// Known file names are turned into SplashItem values and sent through ResolveItemPath, so
        /// the custom item resolver gets first say even for file-name lookups. "MenuBg.jpg" maps to
        /// the MenuBgXnb item. For these names the folder is ignored; it reaches only the fallback
        /// resolver. An unknown name with no fallback resolver logs an error and yields null.
        /// </summary>
        public string ResolveFilePath(string folder, string fileName)
        {
            if (StringExtensions.EqualsNullSafe(fileName, "GrassRing.png"))
            {
                return this.ResolveItemPath(SplashItem.GrassRing);
            }
            else if (StringExtensions.EqualsNullSafe(fileName, "GgText.png"))
            {
                return this.ResolveItemPath(SplashItem.GgTextPng);
            }
            else if (StringExtensions.EqualsNullSafe(fileName, "TexEffects1.png"))
            {
                return this.ResolveItemPath(SplashItem.TexEffects);
            }
            else if (StringExtensions.EqualsNullSafe(fileName, "Misc.png"))
            {
                return this.ResolveItemPath(SplashItem.Misc);
            }
            else if (StringExtensions.EqualsNullSafe(fileName, "MenuBg.jpg"))
            {
                return this.ResolveItemPath(SplashItem.MenuBgXnb);
            }
            else if (this.pathResolver != null)
            {
                return this.pathResolver(folder, fileName);
            }
            else
            {
                Log2.Error("Unexpected file <" + fileName + ">");
                return null;
            }
        }

        /// <summary>
        /// A null argument keeps whatever fallback was registered before rather than clearing it.
        /// Every call then installs this instance's ResolveFilePath as PictureManager's global
        /// resolver, so picture loads anywhere go through this object.
        /// </summary>
        public void RegisterPathResolver(PictureManager.PathResolver resolver = null)
        {
            if (resolver != null)
            {
                this.pathResolver = resolver;
            }

            PictureManager.SetPathResolver(new PictureManager.PathResolver(this.ResolveFilePath));
        }

        /// <summary>
        /// Loads the background only while its field is null, so repeated calls do not reload it. A
        /// failed load leaves the field null, and Finish then just clears the screen. The method
        /// returns true whether or not anything loaded.
        /// </summary>
        public bool Initialize()
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (this.menuBackgroundTexture == null)
                {
                    this.menuBackgroundTexture = new ManagedTexture (this.game, null, false);

                    // On a failed LoadImage the half-made texture is dropped; on success it is
                    // stretched to full screen.
                    if (this.menuBackgroundTexture.LoadImage(this.ResolveItemPath(SplashItem.MenuBgXnb), false, ManagedTexture.TextureAlphaMode.Auto))
                    {
                        this.menuBackgroundTexture.SetFullScreen();
                    }
                    else
                    {
                        this.menuBackgroundTexture = null;
                    }
                }
            }
            else
            {
                if (this.menuBackgroundPictures == null)
                {
                    this.menuBackgroundPictures = new PictureManager (this.game);

                    bool loaded = false;

                    // A newly built manager is checked for existing sets, and the TTX file is
                    // loaded only when it has none.
                    if (this.menuBackgroundPictures.GetSetCount() <= 0)
                    {
                        this.menuBackgroundPictures.LoadFromFile(null, this.ResolveItemPath(SplashItem.MenuBgTtx), false);
                    }

                    // The && chain is evaluated left to right, so the set and texture counts are
                    // checked only after CreateGraphics has returned true. All three must hold for
                    // the background to count as loaded.
                    if (this.menuBackgroundPictures.CreateGraphics() && this.menuBackgroundPictures.GetSetCount() > 0 && this.menuBackgroundPictures.GetTextureCount() > 0)
                    {
                        // Desktop backgrounds are always laid out in a fixed 640 by 480 draw area.
                        this.menuBackgroundPictures.SetDrawAreaValues(
                            0.0f,
                            0.0f,
                            640.0f,
                            480.0f);

                        loaded = true;
                    }

                    if (!loaded)
                    {
                        // Graphics are disposed before the reference is cleared, so a partly
                        // created picture set does not keep its resources.
                        this.menuBackgroundPictures.DisposeGraphics();
                        this.menuBackgroundPictures = null;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Frees whichever background exists and nulls the field, which lets a later Initialize
        /// load it again.
        /// </summary>
        public void Release()
        {
            if (this.menuBackgroundTexture != null)
            {
                this.menuBackgroundTexture.ReleaseTexture();
                this.menuBackgroundTexture = null;
            }

            if (this.menuBackgroundPictures != null)
            {
                this.menuBackgroundPictures.DisposeGraphics();
                this.menuBackgroundPictures = null;
            }
        }

        /// <summary>
        /// Advances the picture animation by a fixed step of 1.0 on every call, not by elapsed
        /// time. On phone and tablet the picture field stays null, so this does nothing there.
        /// </summary>
        public void Update()
        {
            if (this.menuBackgroundPictures != null)
            {
                this.menuBackgroundPictures.UpdateAnimation(1.0f);
            }
        }

        /// <summary>
        /// Draws the loaded background once, or clears the colour buffer when nothing is loaded.
        /// FinishFrame is called only when TryPrepare returned true, so a frame this method did not
        /// open is left for its owner to finish.
        /// </summary>
        public void Finish(MessageWindowManager messageWindows)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (this.menuBackgroundTexture == null)
                {
                    this.game.SceneRenderer.ClearColourBuffer();
                }
                else
                {
                    bool restore = this.game.SceneRenderer.TryPrepare(true);

                    // The full-screen texture is flushed between BeginSpriteBatch and
                    // EndSpriteBatch, so its draw lands in that batch.
                    this.game.SceneRenderer.BeginSpriteBatch(false);

                    this.menuBackgroundTexture.Flush();

                    this.game.SceneRenderer.EndSpriteBatch();

                    if (restore)
                    {
                        this.game.SceneRenderer.FinishFrame();
                    }
                }
            }
            else
            {
                if (this.menuBackgroundPictures == null)
                {
                    this.game.SceneRenderer.ClearColourBuffer();
                }
                else
                {
                    bool restore = this.game.SceneRenderer.TryPrepare(true);

                    this.menuBackgroundPictures.DrawAllSets();

                    if (restore)
                    {
                        this.game.SceneRenderer.FinishFrame();
                    }
                }
            }
        }

        /// <summary>
        /// Works in fixed steps: base table size and depth for the resolved layout, optional X and
        /// Y multipliers, an aspect correction for tablets against the phone camera, pushing the
        /// size to the board, and finally the scale factors. The board gets the size before the
        /// final scaling. For example, Desktop with tableXEnd 0.5 gives width 37.5 and height 60;
        /// the board receives 38.625 by 61.8, and because desktop factors are 1 the outputs stay
        /// 37.5 and 60.
        /// </summary>
        public void ComputeLayout(
            BoardManager board,
            CameraController camera,
            out float tableWidth,
            out float tableHeight,
            out float tableZ,
            AppGame.Layout layout = AppGame.Layout.Unset,
            float? tableXEnd = null,
            float? tableYEnd = null)
        {
            switch (this.game.GetLayout(layout))
            {
                case AppGame.Layout.Desktop:
                    tableWidth = 75.0f;
                    tableHeight = 60.0f;
                    tableZ = -23.5f;
                    break;
                case AppGame.Layout.PhonePortrait:
                case AppGame.Layout.TabletPortrait:
                    tableWidth = 45.0f;
                    tableHeight = 62.0f;
                    tableZ = -27.0f;
                    break;
                case AppGame.Layout.PhoneLandscape:
                    tableWidth = 114.0f;
                    tableHeight = 71.5f;
                    tableZ = -28.0f;
                    break;
                case AppGame.Layout.TabletLandscape:
                    tableWidth = 102.0f;
                    tableHeight = 80.0f;
                    tableZ = -28.0f;
                    break;
                // An unknown layout returns at once with 1, 1 and 0, skipping the multipliers,
                // camera correction, board update and scaling.
                default:
                    Log2.Error("Bad layout.");
                    tableWidth = 1.0f;
                    tableHeight = 1.0f;
                    tableZ = 0.0f;
                    return;
            }

            if (tableXEnd != null)
            {
                // For example, a Desktop width of 75 with tableXEnd 0.8 becomes 60.
                tableWidth *= tableXEnd.Value;
            }

            if (tableYEnd != null)
            {
                tableHeight *= tableYEnd.Value;

                Log2.Error("Not tested (tableYEnd)");
            }

            // With no camera, or no setting for the layout, the tablet aspect correction is
            // skipped. The lookup receives the caller's original layout argument, while the switch
            // below uses the resolved layout.
            CameraController.CameraSetting setting = camera?.SelectCameraForLayout(layout);

            if (setting != null)
            {
                switch (this.game.GetLayout(layout))
                {
                    case AppGame.Layout.PhoneLandscape:
                        break;
                    case AppGame.Layout.TabletPortrait:
                        // Tablet portrait width grows by the ratio of its camera aspect to the
                        // phone portrait camera aspect. For example, aspects of 0.75 and 0.6 turn
                        // a width of 45 into 56.25.
                        tableWidth *= (setting.Aspect / camera.SelectCameraForLayout (AppGame.Layout.PhonePortrait).Aspect);
                        break;
                    case AppGame.Layout.TabletLandscape:
                        // Tablet landscape corrects the height instead, against the phone
                        // landscape camera aspect.
                        tableHeight *= (setting.Aspect / camera.SelectCameraForLayout (AppGame.Layout.PhoneLandscape).Aspect);
                        break;
                    default:
                        break;
                }
            }

            if (board != null)
            {
                // On mobile only the width is scaled by GetScale before reaching the board; on
                // desktop both sides get a 3% margin.
                if (this.game.IsMobile(layout))
                {
                    float scale = this.GetScale(layout);

                    board.SetBoardLayout(layout, 0.0f, 0.0f, tableWidth * scale, tableHeight, true, true);
                }
                else
                {
                    board.SetBoardLayout(layout, 0.0f, 0.0f, tableWidth * 1.03f, tableHeight * 1.03f, true, true);
                }
            }

            float scaleX, scaleY;
            this.GetScaleFactors(out scaleX, out scaleY, layout);

            // Both outputs are multiplied by the same factor, which is below 1 only on mobile when
            // the viewport is narrower than its reference aspect.
            tableWidth *= scaleX;
            tableHeight *= scaleY;
        }

        /// <summary>
        /// Both factors are equal. They become GetScale only on mobile when the viewport aspect is
        /// below the reference for its device and orientation; otherwise they stay 1. Because they
        /// are applied only below the reference, they can shrink sizes but never enlarge them. For
        /// example, a phone portrait viewport at aspect 0.6 gives 0.6 / 0.73 ≈ 0.822, while one at
        /// 0.8 keeps 1.
        /// </summary>
        public void GetScaleFactors(out float scaleX, out float scaleY, AppGame.Layout layout = AppGame.Layout.Unset) 
        {
            float x = 1.0f;
            float y = 1.0f;

            if (this.game.IsMobile (layout))
            {
                if (this.game.IsPortrait (layout))
                {
                    float scale = this.GetScale (layout);

                    // && binds tighter than ||, so each device kind is paired with its own
                    // threshold.
                    if (this.game.IsPhone (layout) && this.game.ViewportManager.aspectRatio < PhonePortraitAspect ||
                        this.game.IsTablet (layout) && this.game.ViewportManager.aspectRatio < TabletPortraitAspect)
                    {
                        x *= scale;
                        y *= scale;
                    }
                }
                else
                {
                    float scale = this.GetScale (layout);

                    if (this.game.IsPhone (layout) && this.game.ViewportManager.aspectRatio < PhoneLandscapeAspect ||
                        this.game.IsTablet (layout) && this.game.ViewportManager.aspectRatio < TabletLandscapeAspect)
                    {
                        x *= scale;
                        y *= scale;
                    }
                }
            }

            scaleX = x;
            scaleY = y;
        }

        /// <summary>
        /// Returns the viewport aspect divided by the reference aspect for the layout's device and
        /// orientation. Any mobile layout that is not a phone takes the tablet branch. For example,
        /// a tablet in landscape at aspect 1.6 gives 1.6 / 1.44 ≈ 1.11. For a non-mobile layout it
        /// reports an internal error and returns 1.
        /// </summary>
        public float GetScale(AppGame.Layout layout)
        {
            if (!this.game.IsMobile (layout))
            {
                Log2.ReportInternalError (null);
                return 1.0f;
            }

            if (this.game.IsPhone (layout))
            {
                if (this.game.IsPortrait (layout))
                {
                    return (this.game.ViewportManager.aspectRatio / PhonePortraitAspect);
                }
                else
                {
                    return (this.game.ViewportManager.aspectRatio / PhoneLandscapeAspect);
                }
            }
            else
            {
                if (this.game.IsPortrait (layout))
                {
                    return (this.game.ViewportManager.aspectRatio / TabletPortraitAspect);
                }
                else
                {
                    return (this.game.ViewportManager.aspectRatio / TabletLandscapeAspect);
                }
            }
        }

        /// <summary>
        /// The initial values of 1 are always overwritten by the out parameters; GetScaleY below
        /// works the same way for the other axis.
        /// </summary>
        public float GetScaleX(AppGame.Layout layout = AppGame.Layout.Unset)
        {
            float scaleX = 1.0f;
            float scaleY = 1.0f;
            this.GetScaleFactors(out scaleX, out scaleY, layout);
            return scaleX;
        }

        public float GetScaleY(AppGame.Layout layout = AppGame.Layout.Unset)
        {
            float scaleX = 1.0f;
            float scaleY = 1.0f;
            this.GetScaleFactors(out scaleX, out scaleY, layout);
            return scaleY;
        }

        #endregion

        #region Public - Enums

        public delegate void SplashDrawHandler(User user, bool value1, bool value2);

        /// <summary>
        /// Per-user options that start from ApplyDefaults in both constructors, so the no-argument
        /// form matches passing a null country code.
        /// </summary>
        [Obfuscation(ApplyToMembers = false)]
        public class Options
        {
            #region Public - Constructors

            public Options()
            {
                this.ApplyDefaults(null);
            }

            public Options(string countryCode)
            {
                this.ApplyDefaults(countryCode);
            }

            #endregion

            #region Public - Methods

            /// <summary>
            /// Only a code equal to "US" picks the US date format; null or any other code gives
            /// RestOfWorld. The sub-screen and hybrid mode are reset to NotSet and Detect every
            /// time.
            /// </summary>
            public void ApplyDefaults(string countryCode)
            {
                if (countryCode != null &&
                    StringExtensions.EqualsNullSafe(countryCode, "US"))
                {
                    this.DateFormat = DateFormat.US;
                }
                else
                {
                    this.DateFormat = DateFormat.RestOfWorld;
                }

                this.OptionsSubScreenId = ScreenId.NotSet;
                this.HybridMode = PlatformDetector.HybridMode.Detect;
            }

            /// <summary>
            /// Defaults come first, then a member-wise copy from source, so a null source leaves
            /// exactly the defaults for countryCode and a non-null source overrides every member it
            /// copies.
            /// </summary>
            public void CopyFrom(SplashScreen2.Options source, string countryCode)
            {
                this.ApplyDefaults(countryCode);

                if (source != null)
                {
                    ObjectCopier.CopyMembersFrom<SplashScreen2.Options>(this, source);
                }
            }

            #endregion

            #region Public - Fields

            [Obfuscation()]
            public DateFormat DateFormat;
            [Obfuscation()]
            public ScreenId OptionsSubScreenId;
            [Obfuscation()]
            public PlatformDetector.HybridMode HybridMode;

            #endregion
        }

        [Obfuscation()]
        public enum DateFormat
        {
            US = 0,
            RestOfWorld = 1
        }

        /// <summary>
        /// Plain field container that InitModule fills by member-wise copy from a caller's instance
        /// into ModuleConfig.
        /// </summary>
        public class SplashConfig
        {
            public Engine.Dimension PrimarySize;
            public Engine.ColourRGBA PrimaryColour;
            public Engine.Dimension SecondarySize;
            public Engine.Dimension TextureSize;
            public string PrimaryText;
            public Vector2 PrimaryOffset;
            public SplashScreen2.SplashAnchor PrimaryAnchor;
            public SplashScreen2.SplashAnchor SecondaryAnchor;
            public SplashScreen2.SplashMode TextureMode;
            public string TexturePath;
            public float TitleWidthScale;
            public float TitleHeightScale;
            public bool ShowSecondary;
            public bool SecondaryAnimated;
            public bool TextureFiltered;
            public bool ShowPrimary;
            public bool PrimaryCentered;
            public bool SecondaryCentered;
            public bool SecondaryFlipped;
        }
        /// <summary>
        /// Fixed asset paths used by ResolveItemPath. The static readonly ones include
        /// PlatformDetector.AssetsFolder, read once when the type initializes; the const ones are
        /// compile-time strings under "Content".
        /// </summary>
        public class SplashPaths
        {
            #region Constructors

            public SplashPaths()
            {
            }

            #endregion

            #region Public - Fields

            public static readonly string SplashTtxPath = PlatformDetector.AssetsFolder + "/Common/Splash/" + "Splash" + ".ttx";
            public static readonly string GgTextTtxPath = PlatformDetector.AssetsFolder + "/Common/Splash/" + "GgText.ttx";
            public static readonly string GrassRingPngPath = PlatformDetector.AssetsFolder + "/Common/Splash/" + "GrassRing.png";
            public const string MenuBgTtxPath = "Content" + "/Common/MenuBg/" + "MenuBg.ttx";
            public const string MiscImagePath = "Content" + "/Common/Misc/" + "Misc.png";
            public const string MenuBgXnbPath = "Content" + "/Common/MenuBg/" + "MenuBg.xnb";
            public static readonly string GgTextPngPath = PlatformDetector.AssetsFolder + "/Common/Splash/" + "GgText.png";

            #endregion
        }

        /// <summary>
        /// Only values 9 to 15 have built-in paths in ResolveItemPath; the earlier values resolve
        /// only through a custom SplashItemPathResolver.
        /// </summary>
        public enum SplashItem : int
        {
            None = 0,
            Background = 1,
            Logo = 2,
            Header = 3,
            Footer = 4,
            Border = 5,
            Shadow = 6,
            Overlay = 7,
            Cursor = 8,

            GgTextTtx = 9,
            GrassRing = 10,
            GgTextPng = 11,
            TexEffects = 12,
            Misc = 13,
            MenuBgTtx = 14,
            MenuBgXnb = 15
        }

        public enum SplashMode : int
        {
            Default = 0,
            Stretch = 1,
            Tile = 2,
            Fill = 3,
            Fit = 4,
            Touch = 5
        }

        public enum SplashAnchor : int
        {
            Start = 0,
            Center = 1,
            End = 2
        }

        /// <summary>
        /// A resolver that returns null for an item falls through to the built-in path in
        /// ResolveItemPath.
        /// </summary>
        public delegate string SplashItemPathResolver(SplashScreen2.SplashItem item);

        #endregion

        #region Private - Fields

        private static readonly Vector2[] layoutScales = new Vector2[]
        {
            new Vector2(1.0f, 55.0f / 50.0f),     // Desktop
			
			new Vector2(1.0f, 55.0f / 100.0f),     // Phone portrait
			new Vector2(1.0f, 1.0f),     // Phone landscape

			new Vector2(1.0f, 55.0f / 100.0f),     // Tablet portrait
			new Vector2(1.0f, 1.0f)     // Tablet landscape
		};
		
		#endregion
	}

	/// <summary>
	/// Tracks three touch slots with indices 0 to 2. Press records a slot's start and makes it the
	/// active one. Move cancels the active slot once it strays past a distance threshold after a
	/// delay. Release resets a slot's flags without changing which slot is active, and Clear
	/// forgets the active slot but leaves slot state as it was.
	/// </summary>
	public class TouchTracker
    {
        #region Constructors

        public TouchTracker(AppGame game)
        {
            this.game = game;
            // Three slots, matching the 0 to 2 range checks in Press and Release.
            this.slots = new TouchTracker.TouchSlot[3];

            for (int index = 0; index < this.slots.Length; index++)
            {
                this.slots[index] = new TouchTracker.TouchSlot();
            }
        }

        #endregion

        #region Public - Methods

        public void Press(sbyte slot, Vector2 position, bool locked) 
        {
            // An out-of-range slot is reported and ignored, leaving the active slot and all slot
            // state unchanged.
            if (slot < 0 || slot > 2)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // The slot pressed last becomes the active one, so Move only ever affects the most
            // recent press.
            this.activeSlot = new sbyte?(slot);

            TouchTracker.TouchSlot touch = this.slots[(int)slot];
            touch.IsDown = true;
            touch.StartPosition = position;
            // The start time taken from the game clock is what Move measures its delay against.
            touch.StartTime = this.game.GameTime;
            touch.IsLocked = locked;
            touch.IsCancelled = false;
        }

        /// <summary>
        /// Returns early when no slot is active, the slot is not down, it is locked, or it is
        /// already cancelled. A cancellation lasts until Release or the next Press on that slot.
        /// </summary>
        public void Move(Vector2 position)
        {
            if (!this.activeSlot.HasValue)
            {
                return;
            }

            TouchTracker.TouchSlot touch = this.slots[(int)this.activeSlot.Value];

            if (!touch.IsDown)
            {
                return;
            }

            if (touch.IsLocked)
            {
                return;
            }

            if (touch.IsCancelled)
            {
                return;
            }

            if (PlatformDetector.IsPhoneOrTablet())
            {
                // Mobile cancels only after more than 0.15 has passed since the press and when
                // either axis has moved more than 4, checked per axis rather than by straight-line
                // distance. For example, a press at (100,100) that moves to (103,105) after 0.2 is
                // cancelled because Y moved 5. A large move inside the first 0.15 does not cancel.
                if (this.game.GameTime > touch.StartTime + 0.15 && (
                    MathUtil.Abs(touch.StartPosition.X - position.X) > 4.0f ||
                    MathUtil.Abs(touch.StartPosition.Y - position.Y) > 4.0f))
                {
                    touch.IsCancelled = true;
                    return;
                }
            }
            else
            {
                // Desktop needs only that time has advanced past the press, and cancels when
                // either axis moves more than 20.
                if (this.game.GameTime > touch.StartTime + 0.0)
                {
                    if (MathUtil.Abs(touch.StartPosition.X - position.X) > 20.0f ||
                        MathUtil.Abs(touch.StartPosition.Y - position.Y) > 20.0f)
                    {
                        touch.IsCancelled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The position is not used. activeSlot is left as it was, so GetActiveSlot can still
        /// return this slot with IsDown false.
        /// </summary>
        public void Release(sbyte slot, Vector2 position)
        {
            if (slot < 0 || slot > 2)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            TouchTracker.TouchSlot touch = this.slots[(int)slot];
            touch.IsDown = false;
            touch.IsLocked = false;
            touch.IsCancelled = false;
        }

        /// <summary>
        /// Returns the live slot object, not a copy, so changes made by the caller show up in the
        /// tracker.
        /// </summary>
        public TouchTracker.TouchSlot GetActiveSlot()
        {
            if (this.activeSlot == null)
            {
                return null;
            }
            else
            {
                return this.slots[(int)this.activeSlot.Value];
            }
        }

        public void Clear()
        {
            this.activeSlot = null;
        }

        #endregion

        #region Private - Classes

        /// <summary>
        /// Mutable per-slot state that the tracker changes in place and hands out by reference.
        /// </summary>
        public class TouchSlot
        {
            #region Public - Fields

            public bool IsDown;
            public Microsoft.Xna.Framework.Vector2 StartPosition;
            public double StartTime;
            public bool IsLocked;
            public bool IsCancelled;

            #endregion
        }

        #endregion

        #region Private - Fields

        private AppGame game;

        private const double MobileMoveDelay = 0.15;
        private const double DesktopMoveDelay = 0.0;
        private const float MobileMoveThreshold = 4.0f;
        private const float DesktopMoveThreshold = 20.0f;

        /// <summary>
        /// Null means no slot is active; Press sets it and Clear resets it.
        /// </summary>
        public sbyte? activeSlot;
        public TouchTracker.TouchSlot[] slots;

        #endregion
    }

	/// <summary>
	/// Owns the ResolutionSettings record and the module description. It loads, defaults and saves
	/// the record, throttles update checks to one a week, tracks license acceptance per edition,
	/// and captures or switches window and full-screen state through the game's ViewportManager.
	/// </summary>
	public class SettingsManager
    {
        #region Public - Constants

        public const int LegacyFormat = 0;
        public const int CurrentFormat = 1;

        #endregion

        #region Public - Fields

        /// <summary>
        /// A struct held as a field, so methods update it in place. LoadSettings or ResetToDefaults
        /// fills it, and SaveSettings writes it out.
        /// </summary>
        public SettingsManager.ResolutionSettings Resolution;
        /// <summary>
        /// Filled through the out parameter of UpdateManager.CheckForUpdate each time
        /// CheckForUpdates actually runs a check.
        /// </summary>
        public UpdateManager.UpdateInfo VersionCheck;

        #endregion

        #region Private - Fields

        private AppGame game;
        private SplashScreen2 splash;
        private Encryptor encryptor;
        private GamePadController gamePad;
        private SettingsManager.ModuleInfo moduleInfo;
        /// <summary>
        /// Set only when a check really starts, so if CheckForUpdates bails out early,
        /// EnsureVersionChecked will try again next time.
        /// </summary>
        private bool versionChecked;
        /// <summary>
        /// Set before the file is read, so a failed read still counts as loaded and CheckForUpdates
        /// will not retry it.
        /// </summary>
        private bool settingsLoaded;

        #endregion

        #region Constructors

        public SettingsManager(AppGame game, SplashScreen2 splash, Encryptor encryptor, GamePadController gamePad)
        {
            this.game = game;
            this.splash = splash;
            this.encryptor = encryptor;
            this.gamePad = gamePad;
            this.moduleInfo = default;
        }

        #endregion

        #region Public - Methods

        public void SetModuleInfo(in SettingsManager.ModuleInfo moduleInfo)
        {
            // ModuleInfo is a struct, so this stores a copy; later changes to the caller's value
            // are not seen.
            this.moduleInfo = moduleInfo;
        }

        public SettingsManager.ModuleInfo GetModuleInfo()
        {
            return this.moduleInfo;
        }

        /// <summary>
        /// Forces one check per manager instance, ignoring the weekly limit.
        /// </summary>
        public void EnsureVersionChecked()
        {
            if (this.versionChecked)
            {
                return;
            }

            this.CheckForUpdates(true);
        }

        /// <summary>
        /// Returns false without checking when the module is None (logged) or Reserved99 (silent).
        /// Otherwise it loads settings if needed and, unless forced, skips when the last check was
        /// within seven days. The date and flag are stamped before the check, so a failed check
        /// still waits another week. The settings are then saved with exitedOk false. For example,
        /// a last check exactly seven days ago still counts as recent, while eight days ago
        /// triggers a check.
        /// </summary>
        public bool CheckForUpdates(bool force = false)
        {
            if (this.moduleInfo.ModuleKind == UpdateManager.ProgramId.None)
            {
                Log2.Error("Module not setup");
                return false;
            }

            if (this.moduleInfo.ModuleKind == UpdateManager.ProgramId.Reserved99)
            {
                return false;
            }

            if (!this.settingsLoaded)
            {
                this.LoadSettings();
            }

            if (!force)
            {
                CalendarDate weekAgo = CalendarDate.Today().AddDays(-7);

                if (this.Resolution.LastVersionCheckDate >= weekAgo)
                {
                    // Checked recently.
                    return false;
                }
            }

            this.Resolution.LastVersionCheckDate = CalendarDate.Today();

            this.versionChecked = true;

            bool result = UpdateManager.CheckForUpdate(this.moduleInfo.ModuleKind, this.moduleInfo.GameVersion, this.moduleInfo.LicenseKind, out this.VersionCheck);

            this.SaveSettings(false);

            return result;
        }

        /// <summary>
        /// Marks settings as loaded first, then reads the file. When the read fails it falls back
        /// to ResetToDefaults and returns false. On success the controller settings are repaired if
        /// needed and pushed to the pad.
        /// </summary>
        public bool LoadSettings()
        {
            if (this.moduleInfo.ModuleKind == UpdateManager.ProgramId.None)
            {
                Log2.Error("Module not setup");
                return false;
            }

            this.settingsLoaded = true;

            // Passing SetupVersion makes a file written with another setup version count as
            // unreadable, which leads to defaults.
            ResolutionSettings? settings = ReadSettingsFile(this.game.GetAppDataFolder(false), this.encryptor, this.moduleInfo.SetupVersion);

            if (settings == null)
            {
                this.ResetToDefaults();
                return false;
            }

            this.Resolution = settings.Value;

            this.Resolution.ControllerSettings.SetDefaultSettingsIfNotOk();

            this.ApplyControllerSettings();

			// Marks this run as not yet exited cleanly in memory; only SaveSettings(true) later
			// records a clean exit.
			this.Resolution.ProgramExitedOk = false;

            return true;
        }

        /// <summary>
        /// Returns null when the file is missing, cannot be read, has a different version (checked
        /// only when version is non-null, by exact float equality), or holds a non-positive window
        /// or full-screen size. Whether an encryptor is passed must match how SaveSettings wrote
        /// the file.
        /// </summary>
        public static ResolutionSettings? ReadSettingsFile(string folder, Encryptor encryptor, float? version)
        {
            string path = BuildSettingsFilePath(folder);

            if (!DataFile.FileExists(path, false))
            {
                return null;
            }

            bool ok;

            ResolutionSettings settings;

            if (encryptor != null)
            {
                settings = encryptor.TryReadObjectFromFile<ResolutionSettings>(path, out ok);
            }
            else
            {
                settings = DataFile.ReadJson<ResolutionSettings>(path, out ok);
            }

            if (!ok)
            {
                Log2.Error("Could not read file: " + path);
                return null;
            }

            if (version != null && settings.Version != version.Value)
            {
                Log2.Warn("Version in file " + settings.Version.ToString() + " != " + version.Value.ToString() + ".");
                return null;
            }

            // For example, a stored WW of 0 rejects the whole file, and LoadSettings then resets
            // to defaults.
            if (settings.WW <= 0 || settings.WH <= 0 || settings.FSW <= 0 || settings.FSH <= 0)
            {
                Log2.Error("Bad resolution values");
                return null;
            }

            settings.ControllerSettings.SetDefaultSettingsIfNotOk();

            return settings;
        }

        public void ApplyControllerSettings()
        {
            if (this.gamePad != null)
            {
                this.gamePad.SetSettings(this.Resolution.ControllerSettings);
            }
        }

        #endregion

        #region Private - Methods

        private string GetSettingsFilePath()
        {
            return SettingsManager.BuildSettingsFilePath(this.game.GetAppDataFolder(false));
        }

        /// <summary>
        /// Shared by the read and write paths, so both always point at the same Settings.dat in the
        /// folder.
        /// </summary>
        private static string BuildSettingsFilePath(string folder)
        {
            return folder + "/" + "Settings.dat";
        }

        /// <summary>
        /// Fills the record with defaults: 1024 by 768 for both window and full screen and a window
        /// position of -1, replaced by display bounds when they can be read. LanguageName is
        /// normalized from whatever value the field already holds. AlwaysLoadLastUser,
        /// PowerTypeMac, ProgramExitedOk and Extra1 to Extra3 are not touched and keep their
        /// current values.
        /// </summary>
        public void ResetToDefaults()
        {
            this.Resolution.Version = this.moduleInfo.SetupVersion;
            this.Resolution.LastLoadedGameVersion = this.moduleInfo.GameVersion;
            this.Resolution.ShowSplash = true;
            this.Resolution.LastVersionCheckDate = default;
            this.Resolution.Windowed = this.moduleInfo.StartsWindowed;
            this.Resolution.FSW = 1024;
            this.Resolution.FSH = 768;
            this.Resolution.FSFormat = SurfaceFormat.Color;
            this.Resolution.WX = -1;
            this.Resolution.WY = -1;
            this.Resolution.WW = 1024;
            this.Resolution.WH = 768;

            IDimension bounds;

            // The second bounds query, passed true, runs only when the first, passed false,
            // succeeded. It sets the window size and uses the bounds' CenterX and CenterY as the
            // window position.
            if (DesktopHelper.TryGetDisplayBounds(this.game, out bounds, false))
            {
                this.Resolution.FSW = bounds.W;
                this.Resolution.FSH = bounds.H;

                if (DesktopHelper.TryGetDisplayBounds(this.game, out bounds, true))
                {
                    this.Resolution.WW = bounds.W;
                    this.Resolution.WH = bounds.H;
                    this.Resolution.WX = bounds.CenterX;
                    this.Resolution.WY = bounds.CenterY;
                }
            }

            this.Resolution.AA = 0;
            this.Resolution.WMsTypeDX = 0;
            this.Resolution.WMsQualityDX = 0;
            this.Resolution.FSMsTypeDX = 0;
            this.Resolution.FSMsQualityDX = 0;
            this.Resolution.SyncMousePC = 2;
            this.Resolution.CursorTypePC = 1;
            this.Resolution.CardTexQuality = 2;
            this.Resolution.BoardTexQuality = 2;
            this.Resolution.LanguageName = LanguageManager.NormalizeLanguageName(this.Resolution.LanguageName, false, false);
            this.Resolution.LanguageWasSet = true;
            this.Resolution.MusicOn = true;
            this.Resolution.SoundOn = true;
            this.Resolution.MenuSoundsOn = true;
            this.Resolution.MenuSoundsVolume = null;
            this.Resolution.FullLicenseWasAccepted = false;
            this.Resolution.TrialLicenseWasAccepted = false;
            this.Resolution.Extra1LicenseWasAccepted = false;
            this.Resolution.Extra2LicenseWasAccepted = false;
            this.Resolution.InternetCheckedFreePC = null;
            this.Resolution.InternetCheckedFullPC = null;
            this.Resolution.InternetFtpCheckedFreePC = false;
            this.Resolution.InternetFtpCheckedFullPC = false;
            this.Resolution.StartupRotationSettingMobile = MobileRotationMode.Default;
            this.Resolution.LastUserLoaded = "";
            this.Resolution.JustRegistered = 0;
            this.Resolution.ProgramProblemDetected = 0;
            this.Resolution.HideTitleBarMobile = false;
            this.Resolution.HybridMode = PlatformDetector.HybridMode.Detect;

            // Controller defaults are set on the record first, then sent to the pad so the device
            // matches.
            this.Resolution.ControllerSettings.SetDefaultSettings();

            this.ApplyControllerSettings();
        }

        /// <summary>
        /// Missing license acceptance is only logged when exitedOk is true and a license is
        /// required; the save goes ahead anyway. The record then takes the game version, the exit
        /// flag and the pad's current settings, the window is kept on screen, and the file is
        /// written encrypted or as JSON. It returns false only when the write fails.
        /// </summary>
        public bool SaveSettings(bool exitedOk)
        {
            if (exitedOk && this.moduleInfo.RequiresLicense)
            {
                if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Trial && !this.Resolution.TrialLicenseWasAccepted)
                {
                    Log2.Error("Free license was not accepted.");
                }

                if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Full && !this.Resolution.FullLicenseWasAccepted)
                {
                    Log2.Error("Full license was not accepted.");
                }
                if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra1 && !this.Resolution.Extra1LicenseWasAccepted)
                {
                    Log2.Error("Extra 1 license was not accepted.");
                }
                if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra2 && !this.Resolution.Extra2LicenseWasAccepted)
                {
                    Log2.Error("Extra 2 license was not accepted.");
                }
            }

            this.Resolution.LastLoadedGameVersion = this.moduleInfo.GameVersion;
            this.Resolution.ProgramExitedOk = exitedOk;

            if (this.gamePad != null)
            {
                this.Resolution.ControllerSettings = this.gamePad.GetSettings();
            }

            string path = this.GetSettingsFilePath();

            this.SyncWindowSize();

            if (this.encryptor != null)
            {
                if (!this.encryptor.SaveEncryptedObject<ResolutionSettings>(path, this.Resolution))
                {
                    Log2.Error("Could not write to file: " + path);
                    return false;
                }
            }
            else
            {
                if (!DataFile.WriteJson<ResolutionSettings>(path, this.Resolution))
                {
                    Log2.Error("Could not write to file: " + path);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a default StartupSettings when any stored size is non-positive. Windowed mode
        /// uses the window size and position with no surface format; full screen uses the
        /// full-screen size at the origin with the saved format.
        /// </summary>
        public AppGame.StartupSettings BuildStartupSettings()
        {
            if (this.Resolution.WW <= 0 || this.Resolution.WH <= 0 || this.Resolution.FSW <= 0 || this.Resolution.FSH <= 0)
            {
                Log2.Error("Bad resolution values");
                return default;
            }

            AppGame.StartupSettings startup = new AppGame.StartupSettings();

            startup.FullScreen = !this.Resolution.Windowed;
            startup.AALevel = this.Resolution.AA;

            if (this.Resolution.Windowed)
            {
                this.SyncWindowSize();

                startup.WindowSize = new Engine.ISize(this.Resolution.WW, this.Resolution.WH);
                startup.WindowPosition = new IVector2d(this.Resolution.WX, this.Resolution.WY);
                startup.Format = null;
            }
            else
            {
                startup.WindowSize = new Engine.ISize(this.Resolution.FSW, this.Resolution.FSH);
                startup.WindowPosition = new IVector2d(0, 0);
                startup.Format = this.Resolution.FSFormat;
            }

            return startup;
        }

        /// <summary>
        /// Saves right away, so the chosen user and auto-load flag persist even if the program
        /// later stops without a clean exit.
        /// </summary>
        public void SetLastUser(string userName, bool alwaysLoad, bool exitedOk)
        {
            this.Resolution.LastUserLoaded = userName;
            this.Resolution.AlwaysLoadLastUser = alwaysLoad;

            this.SaveSettings(exitedOk);
        }

        public void SetAutoLoad(bool alwaysLoad, bool exitedOk)
        {
            this.Resolution.AlwaysLoadLastUser = alwaysLoad;

            this.SaveSettings(exitedOk);
        }

        /// <summary>
        /// Returns true while a license is required and the acceptance flag for the module's
        /// edition is not set. An edition with no case is logged and also returns true.
        /// </summary>
        public bool NeedsLicense()
        {
            if (!this.moduleInfo.RequiresLicense)
            {
                return false;
            }

            if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Trial)
            {
                if (this.Resolution.TrialLicenseWasAccepted)
                {
                    return false;
                }
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Full)
            {
                if (this.Resolution.FullLicenseWasAccepted)
                {
                    return false;
                }
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra1)
            {
                if (this.Resolution.Extra1LicenseWasAccepted)
                {
                    return false;
                }
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra2)
            {
                if (this.Resolution.Extra2LicenseWasAccepted)
                {
                    return false;
                }
            }
            else
            {
                Log2.Error("Not implemented for type: " + this.moduleInfo.LicenseKind.ToString());
            }

            return true;
        }

        /// <summary>
        /// For example, a LicenseName of "Gold" gives "Gold License", and a null or empty name
        /// gives just "License".
        /// </summary>
        private string GetLicenseTitle()
        {
            if (!this.moduleInfo.RequiresLicense)
            {
                Log2.ReportNotValid(null);
                return null;
            }

            if (StringExtensions.IsNullOrEmpty(this.moduleInfo.LicenseName))
            {
                return "License";
            }
            else
            {
                return this.moduleInfo.LicenseName + " License";
            }
        }

        /// <summary>
        /// Builds the dialog text from a shared disclaimer and an edition-specific distribution
        /// section: Trial, Extra1 and Extra2 share one section, and Full gets its own. Any other
        /// edition logs an error and returns null.
        /// </summary>
        private string GetLicenseText()
        {
            if (!this.moduleInfo.RequiresLicense)
            {
                Log2.ReportNotValid(null);
                return null;
            }

            string text = "";

            text += "Disclaimer of Warranty\n";
            text += "\n";
            text += "This software is provided \"as-is\", and no warranties of any kind (including implied warranties of merchantability or ";
            text += "fitness for a particular purpose), express or implied, are made as to it or any medium it may be on. Under no circumstances ";
            text += "will any remedy be provided for direct, indirect, special,  consequential, punitive, incidental or other damages arising from ";
            text += "use of this software, including such from negligence, strict liability, or breach of warranty or contract, even after notice of ";
            text += "the possibility of such damages.\n";
            text += "\n";

            if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Trial || this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra1 || this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra2)
            {
                text += "Distribution\n";
                text += "\n";
                text += "Provided that you verify that you are distributing the original unmodified version of this software you are hereby licensed to make ";
                text += "as many copies of this software as you wish; give exact copies of the software anyone; and distribute the software in its unmodified ";
                text += "form via electronic means.\n";
                text += "\n";
                text += "You are specifically prohibited from charging, or requesting donations, for any such copies, however made; and from distributing this ";
                text += "program with other products (commercial or otherwise) without prior written permission.";
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Full)
            {
                text += "The user must assume the entire risk of using the program.  Any liability of the seller will be limited exclusively to product ";
                text += "replacement or refund of purchase price.\n";
                text += "\n";
                text += "\n";
                text += "Distribution\n";
                text += "\n";
                text += "You are prohibited from making any copies of this program whatsoever or distributing this program by any means, electronically or otherwise.";
            }
            else
            {
                Log2.Error("Not implemented for type: " + this.moduleInfo.LicenseKind.ToString());
                return null;
            }

            return text;
        }

        /// <summary>
        /// Needs an open message window and ends any popup already showing before it opens the
        /// accept or decline question. The answer arrives later through OnLicenseDialogClosed, and
        /// the text is left-aligned when a text object is available.
        /// </summary>
        public void ShowLicenseDialog(MessageWindowManager messageWindows)
        {
            if (messageWindows == null || !messageWindows.IsOpen())
            {
                Log2.Error("MWin not on");
                return;
            }

            if (messageWindows.IsPopupOn())
            {
                Log2.Error("Have to turn off popup.");
                messageWindows.EndPopup();
            }

            messageWindows.SetMessageScale(0.8f);
            messageWindows.SetButtonCaptions("I Accept", "I Do Not Accept");
            messageWindows.ShowQuestion(this.GetLicenseTitle(), this.GetLicenseText(), new MessageWindowManager.PopupCallback(this.OnLicenseDialogClosed));

            messageWindows.GetPopupText()?.SetAlignment(TextRenderer.HorizontalAlignment.Left);
        }

        /// <summary>
        /// Any result other than Confirmed, such as declining, quits the game with code 0.
        /// </summary>
        private void OnLicenseDialogClosed(MessageWindowManager.PopupResult result)
        {
            if (result == MessageWindowManager.PopupResult.Confirmed)
            {
                this.AcceptLicense();
                return;
            }

            DesktopHelper.QuitGame(this.game, 0, null);
        }

        /// <summary>
        /// Sets the acceptance flag for the module's edition and saves straight away, so acceptance
        /// persists even without a clean exit.
        /// </summary>
        private void AcceptLicense()
        {
            if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Trial)
            {
                this.Resolution.TrialLicenseWasAccepted = true;
                this.SaveSettings(false);
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Full)
            {
                this.Resolution.FullLicenseWasAccepted = true;
                this.SaveSettings(false);
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra1)
            {
                this.Resolution.Extra1LicenseWasAccepted = true;
                this.SaveSettings(false);
            }
            else if (this.moduleInfo.LicenseKind == UpdateManager.EditionType.Extra2)
            {
                this.Resolution.Extra2LicenseWasAccepted = true;
                this.SaveSettings(false);
            }
            else
            {
                Log2.Error("Not implemented for type: " + this.moduleInfo.LicenseKind.ToString());
            }
        }

        /// <summary>
        /// Copies ViewportManager.needsRefresh into Windowed, then stores either the window
        /// position and size or the full-screen size, depending on that flag. The multisample count
        /// is stored as AA in both cases.
        /// </summary>
        public void CaptureWindowState()
        {
            if (this.game.ViewportManager == null)
            {
                Log2.Error("No window.");
                return;
            }

            this.SyncWindowSize();

            this.Resolution.Windowed = this.game.ViewportManager.needsRefresh;

            if (this.game.ViewportManager.needsRefresh)
            {
                if (this.game.ViewportManager != null)
                {
                    this.game.ViewportManager.GetWindowPosition(ref this.Resolution.WX, ref this.Resolution.WY);
                }

                this.Resolution.WW = this.game.ViewportManager.BaseSize().W;
                this.Resolution.WH = this.game.ViewportManager.BaseSize().H;

                this.Resolution.AA = (int)this.game.GetMultiSampleCount();
            }
            else
            {
                this.Resolution.FSW = this.game.ViewportManager.BaseSize().W;
                this.Resolution.FSH = this.game.ViewportManager.BaseSize().H;

                this.Resolution.AA = (int)this.game.GetMultiSampleCount();
            }
        }

        /// <summary>
        /// Does nothing unless there is a viewport with needsRefresh set and the screen area can be
        /// read; then it keeps the window within that area.
        /// </summary>
        public void SyncWindowSize()
        {
            if (this.game.ViewportManager == null ||
                !this.game.ViewportManager.needsRefresh)
            {
                return;
            }

            IDimension area;

            if (!this.game.TryGetScreenArea(out area))
            {
                return;
            }

            this.game.ViewportManager.KeepWindowInBounds(new Engine.ISize(area.W, area.H));
        }

        /// <summary>
        /// Captures the current state first, then switches to the other mode. When needsRefresh is
        /// set it enters full screen with the stored full-screen size and format, or with all nulls
        /// if that size is non-positive. Otherwise it leaves full screen with the stored window
        /// rectangle, or nulls if the window size is non-positive.
        /// </summary>
        public void ApplyWindowState()
        {
            if (this.game.ViewportManager == null)
            {
                return;
            }

            this.CaptureWindowState();

            if (this.game.ViewportManager.needsRefresh)
            {
                if (this.Resolution.FSW > 0 && this.Resolution.FSH > 0)
                {
                    this.game.EnterFullScreen(this.Resolution.FSW, this.Resolution.FSH, this.Resolution.FSFormat, null);
                }
                else
                {
                    this.game.EnterFullScreen(null, null, (SurfaceFormat?)null, null);
                }
            }
            else
            {
                if (this.Resolution.WW > 0 && this.Resolution.WH > 0)
                {
                    this.game.ExitFullScreen(this.Resolution.WX,
                        this.Resolution.WY,
                        this.Resolution.WW,
                        this.Resolution.WH,
                        null,
                        null);
                }
                else
                {
                    this.game.ExitFullScreen(null, null, null, null, null, null);
                }
            }
        }

        #endregion

        #region Public - Enums

        public delegate string SettingsSectionNamer(SettingsManager.SettingsSection section);

        public enum SettingsSection : int
        {
            General = 0,
            Audio = 1,
            Video = 2,
            Input = 3,
            Controller = 4,
            Network = 5,
            Cards = 6,
            Board = 7
        }

        public enum MobileRotationMode : int
        {
            Default = 0,
            Portrait = 1,
            Landscape = 2
        }

        #endregion

        #region Public - Structs

        /// <summary>
        /// Describes the running module. ModuleKind None blocks loading and update checks, and
        /// Reserved99 blocks only update checks. SetupVersion becomes the settings Version that
        /// must match on read, and GameVersion is recorded in the settings and sent with update
        /// checks.
        /// </summary>
        public struct ModuleInfo
        {
            public UpdateManager.ProgramId ModuleKind;
            public float GameVersion;
            public float SetupVersion;
            public string LicenseName;
            public SettingsManager.SettingsSectionNamer SectionNamer;
            public bool HasSplash;
            public bool AllowsFullscreen;
            public bool ShowsIntro;
            public bool AllowsWindowed;
            public bool HasDisclaimer;
            public bool StartsWindowed;
            public bool RequiresLicense;
            public UpdateManager.EditionType LicenseKind;
        }

        /// <summary>
        /// Read and written as one object by ReadSettingsFile and SaveSettings. WX, WY, WW and WH
        /// are the window position and size, and FSW and FSH the full-screen size. All four sizes
        /// must be positive before ReadSettingsFile or BuildStartupSettings will accept the record.
        /// </summary>
        [Obfuscation()]
		public struct ResolutionSettings
		{
			public float Version;
			public float LastLoadedGameVersion;
			public bool ShowSplash;
			public CalendarDate LastVersionCheckDate;

			public bool Windowed;
			public int WX;
			public int WY;
			public int WW;
			public int WH;
			public int FSW;
			public int FSH;
			public SurfaceFormat? FSFormat;
			public int AA;
			public int WMsTypeDX;
			public int WMsQualityDX;
			public int FSMsTypeDX;
			public int FSMsQualityDX;
			public sbyte BoardTexQuality;
			public sbyte CardTexQuality;
			public string LanguageName;
			public bool LanguageWasSet;
			public sbyte SyncMousePC;
			public sbyte CursorTypePC;
			public bool FullLicenseWasAccepted;
			public bool TrialLicenseWasAccepted;
			public bool Extra1LicenseWasAccepted;
			public bool Extra2LicenseWasAccepted;
			public bool SoundOn;
			public bool MenuSoundsOn;
			public float? MenuSoundsVolume;
			public bool MusicOn;
			public byte PowerTypeMac;
			public bool? InternetCheckedFreePC;
			public bool? InternetCheckedFullPC;
			public bool InternetFtpCheckedFreePC;
			public bool InternetFtpCheckedFullPC;
			public SettingsManager.MobileRotationMode StartupRotationSettingMobile;
			public string LastUserLoaded;
			public bool AlwaysLoadLastUser;
			public int ProgramProblemDetected;
			public sbyte JustRegistered;
			public bool HideTitleBarMobile;
			public PlatformDetector.HybridMode HybridMode;
			/// <summary>
			/// False after LoadSettings and after any SaveSettings(false); true only after
			/// SaveSettings(true).
			/// </summary>
			public bool ProgramExitedOk;
			public string Extra1;
			public string Extra2;
			public string Extra3;
			public GamePadController.Settings ControllerSettings;
		}

        #endregion
    }
}
