/*
 * Starts the game application and drives its life cycle: construction runs a fixed setup chain,
 * then the base class calls the overrides to start, load, update, draw, pause and exit. Setup
 * configures logging, loads language texts, builds the save encryptor, creates the splash module
 * and its settings, and only then calls base.Initialise, because later steps read objects made by
 * earlier ones. StartGame creates the GameSession2 that most later overrides forward to, and
 * several of them log "No game." when it is still null. An optional publish-testing mode runs a
 * timed step sequence from UpdateFrame and ends by quitting with a pass or fail exit code.
 */
using System;


using App;
using Core;
using Hud;
using Plugin.DeviceInfo;


namespace App.Friends
{
    /// <summary>
    /// Holds the splash module, the game session, its message windows and the gamepad controller,
    /// and forwards most per-frame, input and life-cycle calls to the session.
    /// </summary>
    public class GameLauncher : AppGame
    {
        private readonly DateTime startTime = DateTime.Now;
        private SplashScreen2 splash;
        private GameSession2 game;
        private MessageWindowManager messageWindows;
        internal GamePadController inputHandler;
        /// <summary>
        /// Null means publish testing is off; otherwise it is the current step (0 to 4) of the
        /// sequence run by UpdatePublishTesting.
        /// </summary>
        internal int? publishStep;
        /// <summary>
        /// Time after which the current publish-testing step may advance; only read while
        /// publishStep has a value.
        /// </summary>
        internal DateTime? publishDeadline;
        /// <summary>
        /// Encryptor passed to the splash module and its settings, so it must exist before
        /// CreateSplash runs.
        /// </summary>
        public Encryptor Session;



        public GameLauncher(
            bool windowed,
            AppGame.FolderLocation? appDataLocation, string appDataFolder,
            string appName, bool useShared,
            AppGame.FolderLocation? publicLocation, string publicFolder,
            bool publishTesting)
            : base(
                windowed,
                appDataLocation, appDataFolder, appName,
                useShared,
                publicLocation, publicFolder,
                AppGame.StartMode.Standard)
        {
            // The base constructor has already run, so setup can use base properties such as
            // AppDataPath.
            Setup(publishTesting);
        }



        #region Initialisation.

        private void Setup(
            bool publishTesting)
        {
            // Logging is configured first so every later setup step, including language loading
            // and device info, can write to the log file under the app data path.
            Log2.Configure(
                AppDataPath,
                "FreeSolitaire3D.log",
                true);



            #region Doing publish testing.

            if (publishTesting)
            {
                Log2.Info("Doing publish testing.");

                // Set before InitialiseSettings, whose update check is skipped whenever
                // publishStep has a value.
                publishStep = 0;
            }

            #endregion



            LogSystemInfo();

            // The returned success flag is not checked here; a failed load shows up only in the
            // log.
            LoadLanguages();

            // The save-file key is not in the source: the placeholder names the environment
            // variable that holds it on this machine.
            Session =
                new Encryptor(
                    System.Environment.GetEnvironmentVariable("ENCRYPTION_PASSWORD") ?? "ENCRYPTION_PASSWORD",
                    true);

            // Reads the Overlay property and discards the value, so any effect comes from the
            // property getter itself.
            TouchOverlay();

            CreateSplash();

            // Must follow CreateSplash because it calls splash.InitSettings and reads
            // splash.Settings.
            InitialiseSettings();



            // Called last, once the splash, settings and input controller exist for the overrides
            // the base class may call.
            base.Initialise();
        }

        /// <summary>
        /// Builds the base class's startup settings from splash.Settings, which holds the values
        /// loaded in InitialiseSettings.
        /// </summary>
        protected override AppGame.StartupSettings GetStartupSettings()
        {
            return
                splash.Settings.BuildStartupSettings();
        }

        private void LogSystemInfo()
        {
            Log2.InfoRaw("Game: " + GameInfo.LocalizedTitle() + " (FreeSolitaire3D)");
            Log2.InfoRaw("Version " + 7.84f.ToString() + " (UFV: " + 7f.ToString() + ")");
            Log2.InfoRaw("Platform: " + PlatformDetector.GetPlatformName(false, false, false, false));
            Log2.InfoRaw("OS Version: " + PlatformDetector.GetVersionString());

            // Device queries are wrapped so that a failure is logged under "DeviceInfo" and
            // logging continues with the separator line.
            try
            {
                var device = CrossDeviceInfo.Current;

                // The app version line is written only when the reported version differs from
                // "1.0"; the null-safe compare also skips the line when the version is null.
                if (!StringExtensions.EqualsNullSafe(device.AppVersion, "1.0"))
                {
                    Log2.InfoRaw(
                        "App Version: " + device.AppVersion +
                        " (" + device.AppBuild + ")");
                }

                // Appends " (Sim)" when the device reports it is not a physical device.
                Log2.InfoRaw(
                    "Device: " + device.Platform.ToString() +
                    " (" + device.Idiom.ToString() + ") Version " + device.Version +
                    (device.IsDevice ? "" : " (Sim)"));
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, "DeviceInfo");
            }

            Log2.Info("---");
        }

        private static readonly string TextsFolder =
            PlatformDetector.AssetsFolder + "/Solitaire/Texts";

        /// <summary>
        /// Returns false at the first step that fails, leaving the later texts unloaded and no
        /// language activated.
        /// </summary>
        private bool LoadLanguages()
        {
            if (!LanguageManager.Initialize(TextsFolder, null, false))
            {
                return false;
            }

            if (!LanguageManager.LoadCommonTexts())
            {
                return false;
            }

            if (!LanguageManager.LoadCardsTexts())
            {
                return false;
            }

            LanguageManager.ActivateCurrentLanguage();


            // A count of zero or one is logged as an error but still returns true, so startup
            // carries on.
            if (LanguageManager.GetLanguageCount() <= 1)
            {
                Log2.Error(
                    "Languages are missing");
            }


            return true;
        }

        private void TouchOverlay()
        {
            _ = Overlay;
        }

        private void CreateSplash()
        {
            // The callback supplies an image path only for SplashItem.None and null for every
            // other item.
            splash =
                new SplashScreen2(
                    this,
                    "FreeSolitaire3D",
                    7.84f,
                    (SplashScreen2.SplashItem item) =>
                    {
                        if (item == SplashScreen2.SplashItem.None)
                        {
                            return
                                "Content/Solitaire/MainSolText.png";
                        }
                        else
                        {
                            return null;
                        }
                    });


            SplashScreen2.SplashConfig config =
                new SplashScreen2.SplashConfig()
                {
                    PrimaryAnchor = SplashScreen2.SplashAnchor.Center,

                    ShowPrimary = true,
                    SecondaryCentered = true,

                    SecondaryAnchor = SplashScreen2.SplashAnchor.End,

                    ShowSecondary = true,
                    SecondaryAnimated = true,

                    TextureMode =
                        PlatformDetector.IsDesktopOrUnset()
                        ? SplashScreen2.SplashMode.Default
                        : SplashScreen2.SplashMode.Touch,
                };

            // Registers the encryptor and the user extra-data type with the splash module before
            // the path resolver and loading start.
            splash.InitModule(
                7.0f,
                2,
                Session,
                null,
                typeof(UserOptionsManager.UserExtraData),
                null,
                null,
                null,
                null,
                in config);


            // The resolver maps exactly one file name, "MainSolTextFull.png", to the content
            // image; any other name is logged as an error and resolves to null.
            splash.RegisterPathResolver(
                (string folder,
                 string file) =>
                {
                    if (
                        StringExtensions.EqualsNullSafe(file, "MainSolTextFull.png"))
                    {
                        return
                            "Content/Solitaire/MainSolText.png";
                    }
                    else
                    {
                        Log2.Error(
                            "Unexpected file <" +
                            file + ">");

                        return null;
                    }
                });


            // Loading starts only after the module is configured and the resolver is registered,
            // so requests made during loading can be resolved.
            splash.StartLoading(true);
        }

        private void InitialiseSettings()
        {
            // The controller routes gamepad events to OnGamePadEvent, which forwards them to the
            // session once it exists.
            inputHandler =
                new GamePadController(
                    this,
                    new GamePadController.GamePadEventHandler(OnGamePadEvent),
                    null,
                    true, false, true);


            SettingsManager.ModuleInfo moduleInfo =
                new SettingsManager.ModuleInfo
                {
                    ModuleKind =
                        UpdateManager.ProgramId.Solitaire,
                    LicenseKind =
                        UpdateManager.EditionType.Trial,
                    GameVersion =
                        7.84f,
                    SetupVersion =
                        7f,
                    LicenseName =
                        GameInfo.LocalizedTitle(),
                    StartsWindowed =
                        true,
                    RequiresLicense =
                        true,
                };

            // Settings take the module info, the shared encryptor and the input controller, so all
            // three must already exist.
            splash.InitSettings(
                in moduleInfo,
                Session,
                inputHandler);


            splash.Settings.LoadSettings();

            // A saved language name overrides the language activated in LoadLanguages; an empty or
            // null name keeps it.
            if (StringExtensions.IsNotNullOrEmpty(splash.Settings.Resolution.LanguageName))
            {
                LanguageManager.SelectLanguageByName(splash.Settings.Resolution.LanguageName);
            }

            base.ConfigureFullScreen(true);

            // During publish testing no update check is run.
            if (!publishStep.HasValue)
            {
                splash.Settings.CheckForUpdates(false);
            }
        }



        /// <summary>
        /// Returns false only when CanStart does; otherwise it creates the session, caches its
        /// message windows, enters the user menus and shows the main screen.
        /// </summary>
        protected override bool StartGame()
        {
            if (!CanStart())
            {
                return false;
            }


            game =
                new GameSession2(
                    this,
                    splash,
                    "Game",
                    0);


            messageWindows =
                game.GetWindows(false);

            Log2.Assert(
                messageWindows != null,
                "No mwin.");


            game.EnterUserMenus();


            // Its result is not used, so StartGame reports success even if the main screen fails
            // to show.
            FinishStart();


            return true;
        }

        private bool CanStart()
        {
            return true;
        }

        private bool FinishStart()
        {
            bool result = true;


            // The sound engine is created before the null check, so it exists even on the failure
            // path.
            SoundManager.CreateSoundEngine(this);


            if (game == null)
            {
                Log2.Error("No game.");
                return false;
            }

            if (!game.ShowMainScreen())
            {
                result = false;
            }


            return result;
        }

        #endregion Initialisation.



        #region Destruction.

        /// <summary>
        /// Loads shared resources and then the session's content, and returns false if either step
        /// fails, but it runs both steps in any case.
        /// </summary>
        protected override bool PauseGame()
        {
            bool result = true;


            if (!LoadResources())
            {
                result = false;
            }



            // The session is dereferenced right after the assert, so this path needs StartGame to
            // have created it.
            Log2.Assert(game != null, "");

            if (!game.LoadContent())
            {
                result = false;
            }


            return result;
        }

        /// <summary>
        /// Readies the splash module, the loading screen, the nine-patch renderer and the input
        /// subsystems; it always returns true.
        /// </summary>
        private bool LoadResources()
        {
            splash.Initialize();


            splash.LoadingScreen.CanShow();


            NinePatchRenderer.Load(this);


            inputHandler.AllSubsystemsReady();


            return true;
        }

        /// <summary>
        /// Unloads the session's content before the shared resources, the reverse of the load order
        /// in PauseGame.
        /// </summary>
        protected override void StopGame()
        {
            if (game != null)
            {
                game.UnloadContent();
            }


            UnloadResources();
        }

        private void UnloadResources()
        {
            splash.Release();


            NinePatchRenderer.Unload();


            splash.LoadingScreen.ReleaseTexture();


            inputHandler.ResetSubsystems();
        }

        /// <summary>
        /// Resets the session to the menu and drops the reference, so later SetActive, HandleInput
        /// and gamepad calls log "No game." instead of using it.
        /// </summary>
        protected override void OnExit()
        {
            if (game != null)
            {
                game.ResetToMenu();
                game = null;
            }


            // Sound and language data are released after the session, which may still use them
            // while resetting.
            SoundManager.ReleaseSoundEngine();


            LanguageManager.ClearAll();
        }

        #endregion Destruction.



        #region Load and unload.

        protected override bool CanContinue()
        {
            bool result = true;


            Log2.Assert(game != null, "");
            // Returns false when the session cannot show its startup screen.
            if (!game.TryShowStartup())
            {
                result = false;
            }


            return result;
        }

        protected override void CloseGame()
        {
            if (game != null)
            {
                game.ToggleMenuMode();
            }
        }

        #endregion Load and unload.



        #region Device.

        protected override void OnActivated()
        {
            SetActive(true);
        }

        protected override void OnDeactivate()
        {
            SetActive(false);
        }

        /// <summary>
        /// Forwards focus changes to the session; both activation overrides share this path.
        /// </summary>
        private void SetActive(
            bool active)
        {
            if (game == null)
            {
                Log2.Error("No game.");
                return;
            }


            game.OnActivated(active);
        }

        #endregion Device.



        #region Update and Draw.

        /// <summary>
        /// Returns false when there is no scene renderer and true, doing nothing else, when there
        /// is no viewport manager.
        /// </summary>
        protected override bool UpdateFrame()
        {
            if (SceneRenderer == null)
            {
                return false;
            }
            if (ViewportManager == null)
            {
                return true;
            }


            #region Running active code.

            // The gamepad is polled only while the window is active, so inactive frames ignore pad
            // input.
            if (IsActive)
            {
                inputHandler.PollGamePad();
            }

            #endregion



            // Runs every frame before the session update; it returns at once when publish testing
            // is off.
            UpdatePublishTesting();



            #region In-game update and draw.

            if (game != null)
            {
                game.BeginFrame();
            }

            #endregion


            return true;
        }

        /// <summary>
        /// A step machine advanced once per frame when its deadline passes. With no errors: step 0
        /// sets a 7 s deadline; after it step 1 moves on without a new deadline, so step 2 runs on
        /// the next frame, saves a screenshot and sets 3 s; step 3 then quits with exit code 100.
        /// Any logged error shows a message, adds a 5 s wait before the screenshot and makes the
        /// exit code -1.
        /// </summary>
        private void UpdatePublishTesting()
        {
            #region Publish testing.

            if (!publishStep.HasValue) { return; }


            switch (publishStep.Value)
            {
                // Record info and wait.
                case 0:
                    {
                        // Step 0 only arms the first deadline, so step 1 always has a value to
                        // compare.
                        publishDeadline =
                            DateTime.Now.AddSeconds(7);


                        publishStep++;
                    }
                    return;


                // Write any errors on to the screen from testing.
                case 1:
                    {
                        if (DateTime.Now > publishDeadline.Value)
                        {
                            if (Log2.HasErrorOccurred)
                            {
                                game?
                                    .GetWindows(
                                        true)?
                                    .ShowError(
                                        "Errors Occurred.");

                                // The wait is extended only when an error message is shown;
                                // otherwise the expired deadline stays and step 2 runs on the next
                                // frame.
                                publishDeadline =
                                    DateTime.Now.AddSeconds(5);
                            }


                            publishStep++;
                        }
                    }
                    break;


                // Screenshot then wait.
                case 2:
                    {
                        if (DateTime.Now > publishDeadline.Value)
                        {
                            SaveScreenshot(
                                "/Projects/Publish_Screenshot.png",
                                true);


                            publishDeadline =
                                DateTime.Now.AddSeconds(3);


                            publishStep++;
                        }
                    }
                    break;


                // Exit with testing result exit code.
                case 3:
                    {
                        if (DateTime.Now > publishDeadline.Value)
                        {
                            // Advancing to 4 first leaves no matching case, so later frames do
                            // nothing while the quit takes effect.
                            publishStep++;

                            DesktopHelper.QuitGame(
                                this,
                                Log2.HasErrorOccurred ? -1 : 100,
                                null);
                        }
                    }
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Draws nothing without a scene renderer; otherwise it runs the session's frame update and
        /// then the overlay.
        /// </summary>
        protected override void Draw2()
        {
            if (SceneRenderer == null)
            {
                return;
            }



            #region In-game draw.

            if (game != null)
            {
                game.UpdateFrame();
            }

            #endregion



            #region Always draw at very end.

            // The overlay is drawn after the session so it appears on top.
            if (Overlay != null)
            {
                Overlay.Draw();
            }

            #endregion
        }

        #endregion Update and Draw.



        #region Input.

        /// <summary>
        /// Handle Input.
        /// </summary>
        /// <param name="e">Input event</param>
        /// <returns>True if some input was used</returns>
        protected override bool HandleInput(
            in UnitStatus.UnitState e)
        {
            // Without a viewport manager, input is reported as unused.
            if (ViewportManager == null) { return false; }


            #region Trigger touch down state.

            // The cursor position is updated on a firing event before the session check, so it is
            // kept even when no session exists.
            if (e.Mode == UnitStatus.UnitStateKind.Firing)
            {
                inputHandler.SetCursorPosition(
                    e.Position);
            }

            #endregion



            if (game == null)
            {
                Log2.Error("No game.");
                return false;
            }


            return game.HandleInput(e);
        }

        private void OnGamePadEvent(
            GamePadController.GamePadEvent gamePadEvent)
        {
            if (game == null)
            {
                Log2.Error("No game.");
                return;
            }


            game.HandleGamePad(gamePadEvent);
        }

        /// <summary>
        /// Orientation is pushed to the session only on phones and tablets; desktop and a missing
        /// session return early.
        /// </summary>
        protected override void RefreshView()
        {
            if (game == null) { return; }



            #region Desktop platform.

            if (!PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }

            #endregion



            game.SetOrientation(GetCurrentOrientation(), true);
        }

        #endregion Input.
    }
}
