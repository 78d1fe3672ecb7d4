/*
 * Central session object for a card game: its constructor creates every subsystem and hands each
 * one this instance, and the subsystems reach each other again through the getters below. It
 * drives the content lifecycle (LoadContent and UnloadContent around device loss), user selection
 * with option migration by stored game version, saving on deactivation and close, input routing
 * from pointer, touch, keyboard and gamepad, and per-frame update and drawing. The shared state is
 * gameState, which SetGameState changes together with the frame-rate settings; the user and
 * userOptions pair, which stays null until OnUserSelected; and the pointer and tap fields.
 * Construction comes first, then LoadContent, then OnUserSelected, before any user-dependent call;
 * UnloadUser or SaveAndClose persist everything again on the way out.
 */
using System;
using System.Globalization;
using App;
using App.Friends;
using CardsCore;
using Core;
using Microsoft.Xna.Framework;
using Screens;

namespace Hud
{
    public class GameSession2
    {
        /// <summary>
        /// Desktop hot spot in pointerScreen coordinates. In HandleButton, a press of button 0 with
        /// the pointer right of this x and above MenuButtonMaxY toggles the menu window instead of
        /// playing a card. Example: (600, 10) toggles the menu, while (600, 25) and (500, 10) go on
        /// to the card logic.
        /// </summary>
        private const int MenuButtonMinX = 580;
        private const int MenuButtonMaxY = 20;
        /// <summary>
        /// UpdatePointer opens the status overlay menu on desktop while the pointer is right of
        /// this x and above StatusAreaMaxY, and hides it otherwise. With the in-game menu screen
        /// open on desktop, a pointer left of this x hides that menu.
        /// </summary>
        private const int StatusAreaMinX = 575;
        private const int StatusAreaMaxY = 21;
        /// <summary>
        /// Double-tap window in GameTime seconds, used on phone and tablet only. A press of button
        /// 0 less than 0.3 s after lastClickTime counts as a double tap and tries an automatic
        /// move; HandleButton also moves lastClickTime back by this amount to rule out a double
        /// tap.
        /// </summary>
        private const double DoubleClickSeconds = 0.3;

        /// <summary>
        /// Set by UnloadContent and cleared by ReloadSounds. When set, the next LoadContent
        /// rebuilds the sound manager instead of only restarting the menu sound.
        /// </summary>
        private bool soundsReleased;
        /// <summary>
        /// Last clip range applied by SetWideClipRange, reused when that method gets null.
        /// ResetView always stores false here.
        /// </summary>
        private bool wideClipRange;
        internal GameLauncher Game;
        /// <summary>
        /// Defaults to "Game" when the constructor receives null.
        /// </summary>
        private string saveName;
        private int sessionId;
        private SplashScreen2 modules;
        private MessageWindowManager windows;
        private MainMenuScreen2 screens;
        /// <summary>
        /// Null until OnUserSelected and again after UnloadUser. Most user-dependent methods check
        /// both this field and IsLoaded before touching options or graphics.
        /// </summary>
        private User user;
        /// <summary>
        /// Created anew for each selected user. The option getters return null, with an assertion
        /// unless optional is passed, while this field is null.
        /// </summary>
        private UserOptionsManager userOptions;
        internal Cards CardSystem;
        internal CardRenderer DeckFactory;
        internal DeckManager DecksSettings;
        private Solitaire.Core.GenClass gameRules;
        private GameBoard board;
        private MenuController menuController;
        private GameTimer timer;
        private TutorialManager tutorial;
        private TutorialPlayer tutorialPlayer;
        private ScoreKeeper scoreKeeper;
        private PlayStats stats;
        private AwardsTracker awards;
        private CameraController camera;
        private BoardManager boards;
        private StatusOverlay statusOverlay;
        private CardSparkleEffect sparkles;
        private SolitaireController controller;
        private WinCelebration celebration;
        private RecordingPlayer recordingPlayer;
        private HudLayout hudLayout;
        private RecordLoader recordLoader;
        private SoundManager sounds;
        private GameState gameState;
        /// <summary>
        /// Carries the first deck-generation result from step 1 to step 2 of LoadUserGraphicsStep;
        /// a positive value means step 2 runs a second generation pass.
        /// </summary>
        private sbyte deckGenState;
        /// <summary>
        /// Set when a deactivation opened the pause screen, so that reactivation on that screen
        /// resets the game state through the debug panel; cleared on every activation.
        /// </summary>
        private bool pausedOnDeactivate;
        /// <summary>
        /// True while the cursor acceleration from the options is applied. It guards both the
        /// one-time read of originalCursorSpeed and its restore.
        /// </summary>
        private bool cursorSpeedApplied;
        /// <summary>
        /// System cursor acceleration captured before the first change, so DisableCursorLock can
        /// put it back and each EnableCursorLock steps from the same base.
        /// </summary>
        private DesktopHelper.AccelerationSettings originalCursorSpeed;
        /// <summary>
        /// Created in the constructor, but OnUserSelected sets it to null when no battery is
        /// present, which is why LoadContent and UnloadContent reach it with ?.
        /// </summary>
        private BatteryIndicator battery;
        /// <summary>
        /// True when the HUD menu was shown by a back press, so the next back press hides it with a
        /// transition instead of opening options.
        /// </summary>
        private bool menuShownByBack;
        /// <summary>
        /// Records where a back press came from: 1 when back opened options from the in-game menu,
        /// 2 when back was pressed on the main screen, and 0 once HandleBack has navigated back out
        /// of options.
        /// </summary>
        private sbyte backSource;
        /// <summary>
        /// Boards panel of the options menu, taken from the screens in the constructor; DrawFrame
        /// uses it for the main-menu edit preview.
        /// </summary>
        public BoardsScreen MainMenuView;
        public GameMenuScreen GameBoard;
        /// <summary>
        /// Required texture: LoadContent fails when it cannot be loaded.
        /// </summary>
        public ManagedTexture ScoreBackground;
        /// <summary>
        /// Phone and tablet only. Null on other platforms or when the image failed to load, so
        /// every user checks for null first.
        /// </summary>
        public ManagedTexture MenuBar;
        public ManagedTexture GameHost;
        private bool startupShown;
        /// <summary>
        /// Raw position of the last pointer event. Complete events replay it through UpdatePointer
        /// because they carry no movement of their own.
        /// </summary>
        private Vector2 lastPointer;
        /// <summary>
        /// Pointer mapped by TransformPointBase; passed to the game rules and to the recording
        /// player as the drag position.
        /// </summary>
        private Vector2 pointerBase;
        /// <summary>
        /// Pointer mapped to screen coordinates; compared against the hot-spot constants and
        /// exposed by reference through GetScreenPointer.
        /// </summary>
        private Vector2 pointerScreen;
        /// <summary>
        /// Touch tap tracking: 0 means idle, 1 means a press was seen and may still become a tap,
        /// and 2 means the pointer drifted more than 4 units after 0.15 s, so the release is not
        /// treated as a tap.
        /// </summary>
        private sbyte tapState;
        private Vector2 tapStart;
        private double tapStartTime;
        /// <summary>
        /// Set after a double tap triggered an automatic move, so the release that follows is
        /// swallowed instead of reaching the card logic.
        /// </summary>
        private bool suppressNextRelease;
        private double lastClickTime;
        /// <summary>
        /// Set by press and move events that carry their own position (Firing, Pursuing) and
        /// cleared by release-type events. While it is set, Position and Complete events are
        /// ignored; a Complete release clears it only once 2 seconds have passed.
        /// </summary>
        private DateTime? touchPressedAt;
        /// <summary>
        /// Decorative card fan drawn by DrawMenuCards. It is built lazily on the first call and
        /// dropped by ReleaseBoards, so it is rebuilt after the boards reload.
        /// </summary>
        private CardGroup menuCards;
        /// <summary>
        /// Makes the user's RunCounter count only the first user selection in each session.
        /// </summary>
        private bool firstUserLoad = true;

        /// <summary>
        /// Loads device resources in dependency order and returns false on the first required
        /// failure: window textures first, then effects, tutorial and award sprites, then the score
        /// background. Menu-bar textures load only on phone and tablet. User graphics are rebuilt
        /// only when a user is already loaded, which is the case after a device reset. Sounds are
        /// rebuilt when UnloadContent released them; otherwise only the menu sound is restarted.
        /// </summary>
        public bool LoadContent()
        {
            if (!this.windows.LoadTextures())
            {
                return false;
            }
            this.PreparePlatform();
            this.sparkles.LoadContent();
            this.tutorial.PrepareAssets();
            this.awards.GetAwards().LoadSprites();
            if (!this.ScoreBackground.LoadImage("Content/Solitaire/Misc/ScoreBg.jpg", false, ManagedTexture.TextureAlphaMode.Auto))
            {
                Log2.Error("Could not load score bg texture");
                return false;
            }
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.LoadMenuBarTextures();
            }
            this.celebration.SetupWhite();
            this.screens.UpdateScreen();
            this.battery?.LoadTexture();
            // Refreshes the main menu's new-items badge when the session is in the user menus or
            // the main screen is showing.
            if (this.gameState == GameState.UserMenus || this.windows.GetScreen() == MainMenuScreen2.MainScreen)
            {
                this.screens.Start().RefreshNewBadge();
            }
            if (this.user != null && this.user.IsLoaded)
            {
                if (!this.LoadUserGraphics())
                {
                    return false;
                }
                this.ApplyUserGraphics();
            }
            if (this.soundsReleased)
            {
                this.ReloadSounds();
            }
            else
            {
                this.sounds.PlayMenuSound();
            }
            return true;
        }

        /// <summary>
        /// Disposes the sound manager with true, loads the sounds again and restarts the menu
        /// sound. OnUserSelected and LoadContent both use it; clearing soundsReleased stops
        /// LoadContent from repeating the rebuild.
        /// </summary>
        public void ReloadSounds()
        {
            this.sounds.Dispose(true);
            this.sounds.LoadSounds();
            this.sounds.PlayMenuSound();
            this.soundsReleased = false;
        }

        /// <summary>
        /// Chooses the menu-bar image from device type and orientation: tablet portrait uses T1,
        /// tablet landscape T2, phone portrait N and phone landscape T1. Old textures are released
        /// first because RefreshAfterRotate calls this again after each rotation. Both textures get
        /// a 640 by 45 rectangle. A texture that failed to load is released and its field set to
        /// null.
        /// </summary>
        public void LoadMenuBarTextures()
        {
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }
            if (this.MenuBar != null)
            {
                this.MenuBar.ReleaseTexture();
                this.MenuBar = null;
            }
            if (this.GameHost != null)
            {
                this.GameHost.ReleaseTexture();
                this.GameHost = null;
            }
            this.MenuBar = new ManagedTexture(this.Game, null, false);
            if (PlatformDetector.IsTabletActive())
            {
                if (this.Game.IsPortraitNow())
                {
                    this.MenuBar.LoadImage("Content/Solitaire/Menus/MenuBar2_T1.jpg", false, ManagedTexture.TextureAlphaMode.Auto);
                }
                else
                {
                    this.MenuBar.LoadImage("Content/Solitaire/Menus/MenuBar2_T2.jpg", false, ManagedTexture.TextureAlphaMode.Auto);
                }
            }
            else if (this.Game.IsPortraitNow())
            {
                this.MenuBar.LoadImage("Content/Solitaire/Menus/MenuBar2_N.jpg", false, ManagedTexture.TextureAlphaMode.Auto);
            }
            else
            {
                this.MenuBar.LoadImage("Content/Solitaire/Menus/MenuBar2_T1.jpg", false, ManagedTexture.TextureAlphaMode.Auto);
            }
            if (this.MenuBar.HasTexture())
            {
                this.MenuBar.SetRect(0f, 0f, 640f, 45f);
            }
            else
            {
                this.MenuBar.ReleaseTexture();
                this.MenuBar = null;
            }
            this.GameHost = new ManagedTexture(this.Game, null, false);
            if (PlatformDetector.IsTabletActive())
            {
                this.GameHost.LoadImage("Content/Solitaire/Menus/Highlight_HD.png", true, ManagedTexture.TextureAlphaMode.RequireAlpha);
            }
            else
            {
                this.GameHost.LoadImage("Content/Solitaire/Menus/Highlight.png", true, ManagedTexture.TextureAlphaMode.RequireAlpha);
            }
            if (this.GameHost.HasTexture())
            {
                this.GameHost.SetRect(0f, 0f, 640f, 45f);
                return;
            }
            this.GameHost.ReleaseTexture();
            this.GameHost = null;
        }

        public bool PreparePlatform()
        {
            PlatformDetector.IsPhoneOrTablet();
            return true;
        }

        public void ReleaseGraphics()
        {
        }

        /// <summary>
        /// Runs LoadUserGraphicsStep with step 0, 1, 2 and so on until a step returns false or
        /// null. Null marks the normal end: steps 0 to 74 return true and step 75 returns null, so
        /// a full run makes 76 calls and returns true. False logs an error, asks the game to exit
        /// and returns false. Without a loaded user nothing is loaded and the result is true.
        /// </summary>
        public bool LoadUserGraphics()
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                return true;
            }
            int step = 0;
            bool? result = true;
            do
            {
                result = this.LoadUserGraphicsStep(step, true);
                step++;
            } while (result.HasValue && result.Value);
            if (result.HasValue && !result.Value)
            {
                Log2.Error("Could not create user graphics.");
                if (this.Game != null)
                {
                    this.Game.Exit();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Incremental loader driven by LoadUserGraphics. Step 0 clears deckGenState. Step 1 runs a
        /// first deck generation on non-mobile platforms, and a negative result is turned into 1.
        /// Step 2 runs a second generation when that state is positive. Steps 3 to 72 load board
        /// spaces 0 to 69. Steps 73 and 74 do nothing and return true, and any other step returns
        /// null to end the loop.
        /// </summary>
        public bool? LoadUserGraphicsStep(int step, bool unused)
        {
            if (step == 0)
            {
                this.deckGenState = 0;
            }
            else if (step == 1)
            {
                if (!PlatformDetector.IsPhoneOrTablet())
                {
                    // A result of 0 leaves deckGenState at 0, so step 2 skips the second pass; a
                    // positive result keeps it, and a negative one becomes 1, so both of those run
                    // step 2.
                    this.deckGenState = this.DeckFactory.GenerateDeck(true, 0, true);
                    if (this.deckGenState < 0)
                    {
                        this.deckGenState = 1;
                    }
                }
            }
            else if (step == 2)
            {
                if (this.deckGenState > 0)
                {
                    if (this.DeckFactory.GenerateDeck(false, 0, true) < 0)
                    {
                        Log2.Error("Could not generate deck");
                        return false;
                    }
                    this.deckGenState = 0;
                }
            }
            else if (step >= 3 && step < 73)
            {
                // The board-space index is step minus 3; for example, step 10 loads space 7. A
                // failed space aborts the whole load.
                if (!this.board.LoadSpaceStep(step - 3))
                {
                    Log2.Error("Could not load cards [" + (step - 3).ToString() + "]");
                    return false;
                }
            }
            else if (step != 73 && step != 74)
            {
                return null;
            }
            return true;
        }

        /// <summary>
        /// Re-applies the stored clip range and camera view, updates camera and lighting, reloads
        /// the boards panel data and resets the view while keeping the windows open. It is called
        /// after every rebuild of user graphics.
        /// </summary>
        public void ApplyUserGraphics()
        {
            this.SetWideClipRange(null);
            this.GetEffects()?.ApplyCameraView(-1, default(float?));
            this.UpdateCamera(false);
            this.screens.GetOptionsMenu().GetBoardsPanel(false).ReloadBoardData();
            this.ResetView(true);
        }

        /// <summary>
        /// Null reuses the last stored choice. Wide uses near and far planes 0.001 and 1000; narrow
        /// uses 10 and 300. The choice is stored before the camera view is applied again.
        /// </summary>
        public void SetWideClipRange(bool? wide)
        {
            if (!wide.HasValue)
            {
                wide = this.wideClipRange;
            }
            if (wide.Value)
            {
                this.Game.SceneRenderer.SetClipPlanes(0.001f, 1000f, true);
            }
            else
            {
                this.Game.SceneRenderer.SetClipPlanes(10f, 300f, true);
            }
            this.wideClipRange = wide.Value;
            this.GetEffects()?.ApplyCameraView(-1, default(float?));
        }

        /// <summary>
        /// Completes the current turn when a game is in progress, then releases resources roughly
        /// in reverse of LoadContent. Setting soundsReleased makes the next LoadContent rebuild the
        /// sounds.
        /// </summary>
        public void UnloadContent()
        {
            if (this.gameState == GameState.Playing)
            {
                this.gameRules.CompleteTurn();
            }
            this.screens.ResetPanels();
            this.battery?.UnloadTexture();
            this.tutorial.HideOverlay();
            this.awards.GetAwards().UnloadSprites();
            if (this.MenuBar != null)
            {
                this.MenuBar.ReleaseTexture();
                this.MenuBar = null;
            }
            if (this.GameHost != null)
            {
                this.GameHost.ReleaseTexture();
                this.GameHost = null;
            }
            this.ScoreBackground.ReleaseTexture();
            this.windows.UnloadTextures();
            this.ReleaseGraphics();
            this.ReleaseBoards();
            this.celebration.UnloadWhite();
            this.sparkles.UnloadContent();
            this.soundsReleased = true;
        }

        /// <summary>
        /// Disposes the board textures, clears the board spaces that LoadUserGraphicsStep loaded,
        /// and drops the menu card fan. UnlockDecksDlc and ReloadDecks follow it with
        /// LoadUserGraphics to rebuild them.
        /// </summary>
        public void ReleaseBoards()
        {
            this.boards.DisposeTextures();
            this.board.ClearSpaces();
            this.menuCards = null;
        }

        /// <summary>
        /// Asserts that the launcher and module host exist, then creates the subsystems. The order
        /// matters where one depends on another: CardSystem comes before the deck renderer and deck
        /// manager, gameRules comes before the deck manager that takes its readiness check, and
        /// screens comes before MainMenuView and GameBoard are read from it. Most subsystems
        /// receive this session.
        /// </summary>
        public GameSession2(GameLauncher game, SplashScreen2 modules, string saveName, int sessionId)
        {
            Log2.Assert(game != null, "no program");
            this.Game = game;
            Log2.Assert(modules != null, "no modules");
            this.modules = modules;
            if (saveName != null)
            {
                this.saveName = saveName;
            }
            else
            {
                this.saveName = "Game";
            }
            this.sessionId = sessionId;
            // Runs before the windows exist; with OnStateChanged empty, the only other effect is
            // the frame-rate setting for the non-playing state.
            this.SetGameState(GameState.Unset);
            this.originalCursorSpeed = default(DesktopHelper.AccelerationSettings);
            this.windows = new MessageWindowManager(this.Game);
            this.CardSystem = new Cards(this.Game);
            this.DeckFactory = new CardRenderer(this.Game, this.modules, this.CardSystem, true);
            this.gameRules = new Solitaire.Core.GenClass(this);
            this.DecksSettings = new DeckManager(this.Game, this.modules, this.CardSystem, this.DeckFactory, new DeckManager.ReadinessCheck(this.gameRules.IsCurrentGameReady));
            this.board = new GameBoard(this);
            this.awards = new AwardsTracker(this);
            this.screens = new MainMenuScreen2(this.Game, this.modules, this, this.windows, new UserMenu.UserCallback(this.OnUserSelected), null);
            this.menuController = new MenuController(this);
            this.timer = new GameTimer(this);
            this.tutorial = new TutorialManager(this);
            this.tutorialPlayer = new TutorialPlayer(this);
            this.scoreKeeper = new ScoreKeeper(this);
            this.stats = new PlayStats(this);
            this.camera = new CameraController(this.Game, new CameraController.CameraOverrideHandler(CameraPresets.ApplyCameraPresets));
            this.boards = new BoardManager(this.Game, "Free Solitaire 3D");
            this.statusOverlay = new StatusOverlay(this);
            this.sparkles = new CardSparkleEffect(this);
            this.controller = new SolitaireController(this);
            this.celebration = new WinCelebration(this);
            this.recordingPlayer = new RecordingPlayer(this);
            this.hudLayout = new HudLayout(this);
            this.recordLoader = new RecordLoader(this);
            this.sounds = new SoundManager(this);
            this.MainMenuView = this.screens.GetOptionsMenu().GetBoardsPanel(false);
            this.GameBoard = this.screens.IsVisible();
            // The card system asks CanUseDeck and CanEditDeck about each deck, so deck access
            // follows the user and DLC state held here.
            this.CardSystem.SetOption(new Cards.DeckChangeHandler(this.CanUseDeck));
            this.CardSystem.SetMode(new Cards.ElementFilterHandler(this.CanEditDeck));
            this.ScoreBackground = new ManagedTexture(this.Game, null, false);
            this.MenuBar = null;
            this.GameHost = null;
            this.battery = new BatteryIndicator(this.Game);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public GameLauncher GetGame()
        {
            return this.Game;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public SplashScreen2 GetModules()
        {
            return this.modules;
        }

        /// <summary>
        /// With optional set, a missing settings object only returns null instead of also failing
        /// the assertion.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public SettingsManager GetSettings(bool optional = false)
        {
            Log2.Assert(optional || (this.modules != null && this.modules.Settings != null), "");
            if (this.modules == null || this.modules.Settings == null)
            {
                return null;
            }
            return this.modules.Settings;
        }

        /// <summary>
        /// Returns a reference, so callers write straight into the stored resolution settings, as
        /// the Extra1, Extra2, HybridMode and JustRegistered updates do.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public ref SettingsManager.ResolutionSettings GetResolution()
        {
            Log2.Assert(this.modules != null && this.modules.Settings != null, "");
            return ref this.modules.Settings.Resolution;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public User GetUser(bool optional = false)
        {
            Log2.Assert(optional || this.user != null, "");
            return this.user;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool IsUserLoaded()
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                return false;
            }
            return true;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public UserOptionsManager GetUserOptions(bool optional = false)
        {
            Log2.Assert(optional || this.userOptions != null, "");
            return this.userOptions;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public UserOptionsManager.SolUserOptions GetOptions(bool optional = false)
        {
            Log2.Assert(optional || this.userOptions != null, "");
            if (this.userOptions == null)
            {
                return null;
            }
            return this.userOptions.GetOptions();
        }

        [System.Diagnostics.DebuggerStepThrough]
        public UserOptionsManager.UserExtraData GetExtraData(bool optional = false)
        {
            Log2.Assert(optional || this.userOptions != null, "");
            if (this.userOptions == null)
            {
                return null;
            }
            return this.userOptions.GetExtraData(false);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public UserOptionsManager.UserFavs GetFavourites(bool optional = false)
        {
            Log2.Assert(optional || this.userOptions != null, "");
            if (this.userOptions == null)
            {
                return null;
            }
            return this.userOptions.GetFavourites();
        }

        [System.Diagnostics.DebuggerStepThrough]
        public MessageWindowManager GetWindows(bool optional = false)
        {
            Log2.Assert(optional || this.windows != null, "");
            return this.windows;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public MainMenuScreen2 GetScreens(bool optional = false)
        {
            Log2.Assert(this.screens != null, "");
            return this.screens;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public Cards GetCards()
        {
            return this.CardSystem;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public CardRenderer GetDeckFactory()
        {
            return this.DeckFactory;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public DeckManager GetDecksSettings()
        {
            return this.DecksSettings;
        }

        /// <summary>
        /// Returns a reference to the screen-space pointer that UpdatePointer rewrites on every
        /// pointer event.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public ref Vector2 GetScreenPointer()
        {
            return ref this.pointerScreen;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string GetSaveName()
        {
            return this.saveName;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public int GetSessionId()
        {
            return this.sessionId;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public TextRenderer GetDisplay()
        {
            return this.Game.Canvas;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal Solitaire.Core.GenClass GetGameRules()
        {
            return this.gameRules;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public GameBoard GetCardLoader()
        {
            return this.board;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public MenuController GetDialogs()
        {
            return this.menuController;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public GameTimer GetTimeTracker()
        {
            return this.timer;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal TutorialManager GetInteraction()
        {
            return this.tutorial;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal TutorialPlayer GetHud()
        {
            return this.tutorialPlayer;
        }

        /// <summary>
        /// The play handler is the tutorial player: SolitaireController resets its moves with the
        /// board and hands it the card animation end.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TutorialPlayer GetPlayHandler(bool optional = false)
        {
            Log2.Assert(optional || this.tutorialPlayer != null, "");
            return this.tutorialPlayer;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public ScoreKeeper GetScoreboard()
        {
            return this.scoreKeeper;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal PlayStats GetStatsConverter()
        {
            return this.stats;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal AwardsTracker GetGraphics()
        {
            return this.awards;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal CameraController GetEffects()
        {
            return this.camera;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public StatusOverlay GetCursorHandler()
        {
            return this.statusOverlay;
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal CardSparkleEffect GetSoundManager()
        {
            return this.sparkles;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public SolitaireController GetGestures()
        {
            return this.controller;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public WinCelebration GetTransitions()
        {
            return this.celebration;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public RecordingPlayer GetTutorial()
        {
            return this.recordingPlayer;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public HudLayout GetPauseMenu()
        {
            return this.hudLayout;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public RecordLoader GetScreenMode()
        {
            return this.recordLoader;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public SoundManager GetDisplayDriver()
        {
            return this.sounds;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public BatteryIndicator GetPromotions()
        {
            return this.battery;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public GamePadController GetInputDevices()
        {
            return this.Game.inputHandler;
        }

        /// <summary>
        /// Resets rules, sparkles, status overlay and tutorial, switches to the UserMenus state and
        /// starts the screen host. The boards panel's refresh handler is bound to the RefreshLayout
        /// of the state current at that moment. The version-code check only writes a log entry.
        /// </summary>
        public bool EnterUserMenus()
        {
            if (GameInfo.VersionCode != 7840)
            {
                Log2.Error("Update AboutControl.ShowWhatsNew().");
            }
            this.gameRules.ResetState();
            this.sparkles.ResetAll();
            this.statusOverlay.Initialize();
            this.tutorial.Reset();
            this.SetGameState(GameState.UserMenus);
            ((ScreenHost)this.screens).Start();
            this.screens.GetOptionsMenu().GetBoardsPanel(false).SetRefreshHandler(new BoardsScreen.RefreshHandler(this.screens.PeekState().RefreshLayout));
            this.screens.GetCountryScores().IsCurrentUserSet();
            return true;
        }

        /// <summary>
        /// Order matters: the screen layout is refreshed and the window manager activated before
        /// the skin loads, the fonts are rebuilt around the standard "Main" font, and the skin is
        /// applied after the fonts exist. The awards system then gets the sound engine.
        /// </summary>
        internal bool ShowMainScreen()
        {
            this.screens.IsActive().RefreshLayout(this.windows, (Control.ControlEvent)null, -99, 0);
            this.windows.SetActive(true);
            SkinLoader.LoadWindowSkin(this.windows, PlatformDetector.AssetsFolder);
            this.windows.Fonts.ClearAllFonts();
            this.windows.Fonts.CreateStandardFont("Main");
            this.windows.Fonts.TryCreateStandard();
            this.ApplySkin();
            this.awards.GetAwards().SetSounds(SoundManager.GetSoundEngine());
            return true;
        }

        /// <summary>
        /// Applies the layout defaults, then on Xbox enlarges text style 0 by 1.5 in both
        /// dimensions (a height of 20 becomes 30), then applies the button styles.
        /// RefreshAfterRotate calls this again after each rotation.
        /// </summary>
        private void ApplySkin()
        {
            SkinLoader.ApplyLayoutDefaults(this.windows);
            if (PlatformDetector.IsXbox())
            {
                this.windows.Settings.TextStyles[0].Height *= 1.5f;
                this.windows.Settings.TextStyles[0].Width *= 1.5f;
            }
            ButtonStyler.ApplyDefaults(this.Game, this.windows);
        }

        public GameState GetGameState()
        {
            return this.gameState;
        }

        /// <summary>
        /// Also sets the frame pacing. While playing, phone and tablet target 65 fps and other
        /// platforms get SetTimedFps(40, 90, 2). In every other state, phone and tablet target 45
        /// fps and other platforms get SetTimedFps(60, 90, 1).
        /// </summary>
        public void SetGameState(GameState state)
        {
            this.gameState = state;
            if (this.gameState == GameState.Playing)
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    this.Game.SetTargetFps(65d);
                }
                else
                {
                    this.Game.SetTimedFps(40d, 90d, 2d);
                }
            }
            else if (PlatformDetector.IsPhoneOrTablet())
            {
                this.Game.SetTargetFps(45d);
            }
            else
            {
                this.Game.SetTimedFps(60d, 90d, 1d);
            }
            this.OnStateChanged();
        }

        public void OnStateChanged()
        {
        }

        /// <summary>
        /// False only when the game runs web hosted.
        /// </summary>
        public bool CanPlay()
        {
            if (PlatformDetector.IsWebHosted())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false, after reporting, when the screens were never created. The startup stage
        /// is requested only once per session, guarded by startupShown, while the view is reset on
        /// every call.
        /// </summary>
        public bool TryShowStartup()
        {
            if (this.screens == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (((ScreenHost)this.screens).CurrentState().IsSet())
            {
                this.screens.ReplaceState(1);
            }
            if (!this.startupShown)
            {
                this.startupShown = true;
                this.ShowStartupStage(2);
            }
            this.ResetView(true);
            return true;
        }

        /// <summary>
        /// Rebuilds renderer state, board layout, HUD and camera after a resolution or orientation
        /// change. It always ends with the narrow clip range and stores it, so a later
        /// SetWideClipRange(null) also stays narrow. Unless keepWindows is set, an open popup is
        /// ended and the screen host flushed. The main menu rebuilds its menu tree and applies
        /// camera view 10, and a game refreshes its rule highlights. Window state is captured for
        /// the settings at the end.
        /// </summary>
        public void ResetView(bool keepWindows = false)
        {
            if (this.Game.SceneRenderer != null)
            {
                this.Game.SceneRenderer.SetDebugOverlay(false);
                this.Game.SceneRenderer.ResetWorldTransform();
                this.Game.SceneRenderer.DisableLighting();
            }
            if (this.board != null)
            {
                this.board.LayoutBoard(0f, 0f, AppGame.Layout.Unset);
            }
            if (this.IsUserLoaded())
            {
                this.boards.UpdateBoardGeometry();
            }
            this.hudLayout.Refresh();
            this.statusOverlay.Layout();
            if (this.celebration.IsWhiteReady())
            {
                this.celebration.Cleanup(0);
            }
            if (this.IsUserLoaded())
            {
                this.screens.IsVisible().RefreshDragState();
            }
            this.SetWideClipRange(false);
            this.UpdateCamera(false);
            if (!keepWindows && this.windows.IsOpen() && ((ScreenHost)this.screens).IsVisible())
            {
                if (this.windows.IsPopupOn())
                {
                    this.windows.EndPopup();
                }
                ((ScreenHost)this.screens).Flush();
            }
            switch (this.gameState)
            {
                case GameState.MainMenu:
                    this.screens.Start().RebuildMenuTree();
                    this.GetEffects()?.ApplyCameraView(10, this.screens.Start().GetOptionalOffset());
                    this.UpdateCamera(false);
                    break;
                case GameState.Playing:
                    this.gameRules.UpdateRuleHighlights(true);
                    break;
            }
            this.modules.Settings.CaptureWindowState();
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.Game.SceneRenderer.EnableDepthState();
            }
            if (this.user != null)
            {
                this.screens.PeekState().RefreshLayout();
            }
        }

        public void ApplyLighting(bool force = false)
        {
            // Rule lighting is configured only during play or when forced; board geometry and the
            // clear colour are refreshed in every case.
            if (this.gameState == GameState.Playing | force)
            {
                this.gameRules.ConfigureLighting();
            }
            if (this.user != null)
            {
                this.boards.UpdateBoardGeometry();
            }
            this.UpdateClearColour(false);
        }

        /// <summary>
        /// Null when no user is loaded or no options exist yet. OnUserSelected dereferences the
        /// result directly, which relies on userOptions having been created just before.
        /// </summary>
        internal SplashScreen2.Options GetModuleOptions()
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                return null;
            }
            if (this.userOptions == null)
            {
                return null;
            }
            return this.userOptions.GetOptions().ModulesOptions;
        }

        /// <summary>
        /// The board manager is returned only while a user is loaded. ApplyStartState dereferences
        /// the result, so it must run after user selection.
        /// </summary>
        internal BoardManager GetTrackerPanel()
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                return null;
            }
            return this.boards;
        }

        /// <summary>
        /// With reset set, the camera view is applied again; otherwise the view is only updated.
        /// Either way lighting and the clear colour follow, through ApplyLighting.
        /// </summary>
        internal void UpdateCamera(bool reset = false)
        {
            if (reset)
            {
                this.GetEffects()?.ApplyCameraView(-1, default(float?));
            }
            else
            {
                this.GetEffects()?.UpdateView();
            }
            this.ApplyLighting(false);
        }

        /// <summary>
        /// Applies the CursorSpeed option to the system cursor acceleration. It needs a loaded user
        /// and fullscreen support. A speed of 0 or below restores the saved settings if they were
        /// changed. The original settings are read only before the first change, so each call steps
        /// from that base: a speed of 3 gives the original stepped by 3, not by 3 again on top of
        /// an earlier change. A value above 6 is reset to 0 and a step of 0 is applied.
        /// </summary>
        public void EnableCursorLock()
        {
            if (!this.IsUserLoaded())
            {
                return;
            }
            if (!PlatformDetector.SupportsFullscreen())
            {
                return;
            }
            if (this.GetOptions(false).Misc.CursorSpeed <= 0)
            {
                if (this.cursorSpeedApplied)
                {
                    this.DisableCursorLock();
                }
                return;
            }
            // A failed read leaves cursorSpeedApplied false, so nothing is applied and a later
            // call tries the read again.
            if (!this.cursorSpeedApplied && !DesktopHelper.TryReadAcceleration(ref this.originalCursorSpeed))
            {
                Log2.Error("Could not get cursor speed.");
                return;
            }
            DesktopHelper.AccelerationSettings settings = this.originalCursorSpeed;
            if (this.GetOptions(false).Misc.CursorSpeed < 0 || this.GetOptions(false).Misc.CursorSpeed > 6)
            {
                this.GetOptions(false).Misc.CursorSpeed = 0;
            }
            DesktopHelper.TryStepAcceleration(ref settings, (int)this.GetOptions(false).Misc.CursorSpeed);
            DesktopHelper.TrySetAcceleration(in settings);
            this.cursorSpeedApplied = true;
        }

        /// <summary>
        /// Puts back the acceleration captured by EnableCursorLock, and only when it was changed,
        /// so repeated calls and calls before any change do nothing.
        /// </summary>
        public void DisableCursorLock()
        {
            if (!PlatformDetector.SupportsFullscreen())
            {
                return;
            }
            if (!this.cursorSpeedApplied)
            {
                return;
            }
            DesktopHelper.TrySetAcceleration(in this.originalCursorSpeed);
            this.cursorSpeedApplied = false;
        }

        /// <summary>
        /// The board's first background colour is used only during play on desktop or an unset
        /// platform, when not asked for black, with a user present and a background of type 0.
        /// Every other case clears to black.
        /// </summary>
        public void UpdateClearColour(bool useBlack = false)
        {
            if (PlatformDetector.IsDesktopOrUnset() && this.gameState == GameState.Playing && !useBlack)
            {
                if (!PlatformDetector.IsPhoneOrTablet() && this.user != null && this.boards.currentBackground.BackgroundType == 0)
                {
                    this.Game.SceneRenderer.SetClearColour(in this.boards.currentBackground.BackgroundColour1);
                    return;
                }
                this.Game.SceneRenderer.SetClearColour(0f, 0f, 0f);
                return;
            }
            this.Game.SceneRenderer.SetClearColour(0f, 0f, 0f);
        }

        /// <summary>
        /// HideMenuMobile: 0 never hides, 1 hides only in landscape, 2 always hides, and any other
        /// value never hides.
        /// </summary>
        public bool ShouldHideMenu()
        {
            switch (this.GetOptions(false).Misc.HideMenuMobile)
            {
                case 0:
                    return false;
                case 1:
                    if (this.Game.IsLandscapeNow())
                    {
                        return true;
                    }
                    return false;
                case 2:
                    return true;
                default:
                    return false;
            }
        }

        public ScreenId GetDefaultScreen()
        {
            return MainMenuScreen2.MainScreen;
        }

        /// <summary>
        /// An integer kept as text in the resolution settings' Extra1 field. The getter returns -1
        /// when the settings are missing or the text does not parse; parsing uses the invariant
        /// culture, so the stored text reads the same under any locale.
        /// </summary>
        private int ExtraValue1
        {
            get
            {
                if (this.GetSettings(true) == null)
                {
                    Log2.Error("No resolution.");
                    return -1;
                }
                int value;
                if (!int.TryParse(this.GetResolution().Extra1, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return -1;
                }
                return value;
            }
            set
            {
                if (this.GetSettings(true) == null)
                {
                    Log2.Error("No resolution.");
                    return;
                }
                this.GetResolution().Extra1 = value.ToString();
            }
        }

        /// <summary>
        /// Same storage pattern on Extra2. HasDecksDlc, OnUserSelected and UnlockDecksDlc compare
        /// it with 10 and write 10 to it; -1 is returned when the settings are missing or the text
        /// is unreadable.
        /// </summary>
        private int DecksDlcMarker
        {
            get
            {
                if (this.GetSettings(true) == null)
                {
                    Log2.Error("No resolution.");
                    return -1;
                }
                int value;
                if (!int.TryParse(this.GetResolution().Extra2, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return -1;
                }
                return value;
            }
            set
            {
                if (this.GetSettings(true) == null)
                {
                    Log2.Error("No resolution.");
                    return;
                }
                this.GetResolution().Extra2 = value.ToString();
            }
        }

        /// <summary>
        /// Callback from the user menu. A cancel disposes sounds that are ready and returns false.
        /// Otherwise it loads the user's options, migrates them by stored version, syncs the DLC
        /// flags, rebuilds game lists, graphics and sounds, moves to MainMenu, and opens the
        /// default screen plus any needed notice. It returns false only on cancel or a graphics
        /// failure.
        /// </summary>
        public bool OnUserSelected(User selectedUser, bool isNew, bool cancelled)
        {
            if (cancelled)
            {
                if (this.sounds.IsReady())
                {
                    this.sounds.Dispose(false);
                }
                return false;
            }
            this.user = selectedUser;
            if (this.firstUserLoad)
            {
                this.user.RunCounter++;
                this.firstUserLoad = false;
            }
            // The game set is cleared before the new options manager loads, so nothing from a
            // previous user carries into the new one's game list.
            this.gameRules.ClearGameSet();
            this.userOptions = new UserOptionsManager(this, selectedUser);
            this.userOptions.LoadAll(isNew, cancelled);
            // Copies the user's hybrid-mode option into the resolution settings, which
            // SaveAndClose also writes back on phone and tablet.
            if (this.GetResolution().HybridMode != this.GetModuleOptions().HybridMode)
            {
                this.GetResolution().HybridMode = this.GetModuleOptions().HybridMode;
            }
            CameraPresets.ApplyCameraPresets(this.camera.Options, 10);
            CameraPresets.ApplyCameraPresets(this.camera.Options, 11);
            // Version migrations: each block applies its defaults only when the stored game
            // version is older than its threshold. For example, a save from 7.82 gets the
            // score-warning change but not the awards-popup default.
            if (this.userOptions.GetGameVersion() < 7.83f)
            {
                Log2.InfoRaw("Turning off score reduction warning message.");
                this.GetOptions(false).Misc.ShowScoreReductionWarning = false;
            }
            if (this.userOptions.GetGameVersion() < 7.821f)
            {
                Log2.InfoRaw("Setting default ShowAwardsPopups value.");
                this.GetOptions(false).Misc.ShowAwardsPopups = true;
            }
            // Also runs when the resolution settings have no menu volume yet. Menu sounds start
            // off on phone and tablet and on elsewhere, at volume 0.1, and the resolution settings
            // get a copy when they exist.
            if (this.userOptions.GetGameVersion() < 7.8f || !this.GetResolution().MenuSoundsVolume.HasValue)
            {
                Log2.InfoRaw("Setting default menu volume");
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    this.GetOptions(false).Sounds.MenuSoundsOn = false;
                }
                else
                {
                    this.GetOptions(false).Sounds.MenuSoundsOn = true;
                }
                this.GetOptions(false).Sounds.MenuSoundsVol = 0.1f;
                if (this.GetSettings(true) != null)
                {
                    this.GetResolution().MenuSoundsOn = this.GetOptions(false).Sounds.MenuSoundsOn;
                    this.GetResolution().MenuSoundsVolume = this.GetOptions(false).Sounds.MenuSoundsVol;
                }
                this.GetOptions(false).Sounds.ControllerSoundsOn = true;
                this.GetOptions(false).Sounds.ControllerSoundsVol = 0.2f;
            }
            this.awards.LoadData();
            // The battery indicator is dropped for good when no battery is found, so later code
            // skips it through the null checks.
            if (this.battery != null)
            {
                this.battery.Refresh();
                if (!this.battery.IsPresent())
                {
                    this.battery = null;
                }
            }
            // Syncs DLC ownership both ways between the settings marker and the user's extra data:
            // a marker of 10 sets the user flag, and a user flag without the marker writes 10 and
            // saves the settings, so either source being set leaves both set.
            if (this.DecksDlcMarker == 10 && this.GetOptions(false) != null && !(bool)this.GetExtraData(false).HasDecksDLC)
            {
                this.GetExtraData(false).HasDecksDLC = (Engine.BoolOneByte)true;
            }
            else if (this.user != null && this.user.IsLoaded && (bool)this.GetExtraData(false).HasDecksDLC && this.DecksDlcMarker != 10)
            {
                this.DecksDlcMarker = 10;
                this.GetSettings(true)?.SaveSettings(false);
            }
            this.board.Relayout(AppGame.Layout.Unset);
            this.gameRules.BuildGameList2();
            this.gameRules.variant = this.screens.Start().GetGamesPanelPos();
            // Stats are imported once for an existing user. ConvertedStats is set only when
            // ImportStats succeeds, so a failed import is tried again on the next selection.
            if (!isNew && !this.GetOptions(false).Misc.ConvertedStats && this.stats.ImportStats())
            {
                this.GetOptions(false).Misc.ConvertedStats = true;
            }
            // LoadUserGraphics has already requested an exit on failure; this only adds the
            // critical popup and reports failure.
            if (!this.LoadUserGraphics())
            {
                DesktopHelper.ShowPopupForGame(this.Game, DesktopHelper.PopupStyle.Critical, "ERROR", "An error occurred loading the user graphics.", null);
                return false;
            }
            this.ReloadSounds();
            this.CardSystem.SetMoveHandler(new Cards.CardSlotChanged(this.controller.OnCardMoved));
            this.gameRules.InitializeGames(false);
            this.screens.GetInfoPanel().Reset();
            // The state change to MainMenu also switches the frame rate to the menu setting.
            this.SetGameState(GameState.MainMenu);
            this.gameRules.SelectCode(this.screens.Start().GetGamesPanelPos());
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.screens.IsActive().OnRefresh();
                this.SetOrientation(this.Game.GetCurrentOrientation(), true);
            }
            // May replace the card-move handler installed above with null when card sounds are
            // off.
            this.UpdateCardSounds();
            if (PlatformDetector.SupportsFullscreen())
            {
                this.EnableCursorLock();
            }
            this.GetOptions(false).Misc.PowerType = this.GetResolution().PowerTypeMac;
            this.screens.IsActive().RefreshLayout(this.windows, (Control.ControlEvent)null, -1, 0);
            this.SyncLanguage();
            this.screens.PeekState().LayoutBattery((Control.ControlEvent)null, true);
            this.sounds.UpdateVolumes();
            this.windows.OpenScreen(this.GetDefaultScreen(), null);
            // JustRegistered 1 opens the About screen once, and setting it to 2 stops it opening
            // again.
            if (this.GetResolution().JustRegistered == 1)
            {
                this.windows.OpenScreen(MainMenuScreen2.AboutScreen, null);
                this.GetResolution().JustRegistered = 2;
            }
            // An unknown country code wires the country selection handler, shows the notice and
            // returns early. ApplyUserGraphics and the version notices are then skipped for this
            // selection, and closing the notice opens the country screen.
            if (this.modules.LoadingScreen.GetIndexByCode(this.user.CountryCode, true) < 0)
            {
                this.GetScreens(false).GetCountryScores().GetAccessPanel().SetSelectionHandler(new CountrySelectPanel.CountrySelectedHandler(this.OnCountrySelected));
                this.windows.ShowMessage(null, "Your country needs to be updated - please select it again.", new MessageWindowManager.PopupCallback(this.OnCountryMessageClosed));
                return true;
            }
            this.PreparePlatform();
            this.ApplyUserGraphics();
            string message = null;
            string title = null;
            // Only the first matching branch sets a notice. A desktop user at 7.7 gets the
            // interface notice and a phone user at 7.7 the awards notice. A user at 7.9, or a new
            // user, gets none.
            if (!isNew && this.user.gameVersion >= 7.83f && this.user.gameVersion < 7.831f && PlatformDetector.IsDesktopOrUnset())
            {
                Log2.Info(string.Format("Showing turn off scores warning option as GV = {0}.", this.user.gameVersion));
                title = null;
                message = "There is now an option to turn off the scores reduction warning message in the main options.";
            }
            else if (!isNew && this.user.gameVersion < 7.83f && PlatformDetector.IsDesktopOrUnset())
            {
                Log2.Info(string.Format("Showing new Interface popup as GV = {0}.", this.user.gameVersion));
                title = LanguageManager.FetchText("General_Interface")?.GetKey();
                message = LanguageManager.FetchText("General_NewInterfaceMessage")?.GetKey();
                this.GetOptions(false).Misc.UseLegacyInterface = false;
                this.GetOptions(false).Misc.HideInterfaceIcons = false;
            }
            else if (!isNew && this.user.gameVersion < 7.8f)
            {
                Log2.Info(string.Format("Showing new Awards popup as GV = {0}.", this.user.gameVersion));
                title = LanguageManager.FetchTextOrDefault("Awards_Title", "Awards", false)?.GetKey();
                message = "The game now has awards - See the 'Awards' screen more more details.\n\nNote: Awards progress starts from now, and does not take into account your previous play.";
                this.GetOptions(false).Sounds.AwardsSoundsOn = this.GetOptions(false).Sounds.CardSoundsOn;
                this.GetOptions(false).Sounds.AwardsSoundsVol = 0.2f;
            }
            else if (!isNew && this.user.gameVersion < 7.5f && PlatformDetector.IsDesktopOrUnset())
            {
                Log2.Info(string.Format("Showing new features popup as GV = {0}.", this.user.gameVersion));
                title = "GamePad, Keyboard & Cursors!";
                message = "You can now play with a GamePad or with the Keyboard.\n\nCustom cursors are also now available.\n\nSee the 'Controls' section in the options for more details.";
            }
            // An existing user with no notice gets the last session's state restored. The finish
            // panel opens when no popup is up and RunCounter is at least 10 with a remainder of 4
            // when divided by 5, that is, on runs 14, 19, 24 and so on.
            if (!isNew && message == null && title == null)
            {
                this.ApplyStartState();
                if (!this.windows.IsPopupOn() && this.GetUser(false).RunCounter >= 10u && this.GetUser(false).RunCounter % 5u == 4u)
                {
                    this.screens.GetFinishPanel().Open((string)null);
                }
            }
            // A notice is shown only when a window is open and no popup is up; closing it opens
            // the version history.
            if (title != null || message != null)
            {
                if (this.windows.IsOpen() && !this.windows.IsPopupOn())
                {
                    this.windows.ShowMessage(title, message, new MessageWindowManager.PopupCallback(this.OnVersionPopupClosed));
                }
                else
                {
                    Log2.Error("Could not show popup.");
                }
            }
            return true;
        }

        public void OnCountryMessageClosed(MessageWindowManager.PopupResult result)
        {
            this.windows.OpenScreen(CountryFlagMap.CountryTag, null);
        }

        /// <summary>
        /// Requires a loaded user; stores the chosen code on the user and refreshes the open
        /// screens.
        /// </summary>
        public void OnCountrySelected(string countryCode)
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            this.user.CountryCode = countryCode;
            this.windows.RefreshScreens();
        }

        /// <summary>
        /// When the language was just chosen at startup, the user's option takes the current
        /// language id and the flag is cleared. Otherwise the user's stored language id is looked
        /// up with an ordinal, case-insensitive compare, and the last match wins. If the match
        /// differs from the current language, it is selected, recorded in the resolution settings,
        /// and the windows are redrawn and laid out again. An unknown id leaves the language
        /// unchanged.
        /// </summary>
        public void SyncLanguage()
        {
            SettingsManager settings = this.GetSettings(false);
            if (settings.Resolution.LanguageWasSet)
            {
                this.GetOptions(false).Misc.Language = LanguageManager.GetCurrentLanguageId();
                settings.Resolution.LanguageWasSet = false;
                return;
            }
            int current = LanguageManager.ValidateCurrentLanguage();
            int found = -1;
            for (int i = 0; i < LanguageManager.GetLanguageCount(); i++)
            {
                if (StringExtensions.EqualsOrdinalIgnoreCase(this.GetOptions(false).Misc.Language, LanguageManager.GetLanguageId(i)))
                {
                    found = i;
                }
            }
            if (found >= 0 && found != current)
            {
                LanguageManager.SelectLanguageByIndex(found);
                settings.Resolution.LanguageName = LanguageManager.GetCurrentLanguageId();
                this.windows.Draw();
                if (this.windows.HasScreen())
                {
                    this.windows.RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Both paths end in OnDeckOfferClosed, which opens the DLC offers screen. Owners first see
        /// an "already own" question, whose callback goes to the same place.
        /// </summary>
        internal void ShowDeckOffer(string deckName, Cards.DeckKind kind)
        {
            if (this.HasDecksDlc())
            {
                this.windows.SetButtonCaptions(LanguageManager.FetchText("Common_ButtonContinue")?.GetKey(), null);
                this.windows.ShowQuestion(null, LanguageManager.FetchText("Upgrades_YourAlreadyOwnThisItem")?.GetKey(), new MessageWindowManager.PopupCallback(this.OnDeckOfferClosed));
                return;
            }
            this.OnDeckOfferClosed(MessageWindowManager.PopupResult.Confirmed);
        }

        private void OnDeckOfferClosed(MessageWindowManager.PopupResult result)
        {
            this.menuController.ReturnToMenu(MenuController.ReturnReason.Exit);
            this.windows.OpenScreen(MainMenuScreen2.DlcOffersScreen, UnlockGate.UnlockKind.Unlock);
        }

        /// <summary>
        /// Records ownership in the settings marker and, with a loaded user, in the user's extra
        /// data, and saves both. It then rebuilds the game list, board textures and user graphics
        /// so the decks become usable straight away. The toast appears only for a new unlock, with
        /// an open window, no popup and silent unset, and lasts 4 seconds. GetSettings(false)
        /// asserts that the settings exist.
        /// </summary>
        public void UnlockDecksDlc(bool silent = false)
        {
            bool alreadyOwned = this.HasDecksDlc();
            this.DecksDlcMarker = 10;
            this.GetSettings(false).SaveSettings(false);
            if (this.user != null && this.user.IsLoaded && this.GetOptions(false) != null)
            {
                this.GetExtraData(false).HasDecksDLC = (Engine.BoolOneByte)true;
                this.SaveUser();
            }
            if (this.gameRules != null)
            {
                this.gameRules.BuildGameList2();
            }
            this.ReleaseBoards();
            if (this.board != null)
            {
                this.board.Relayout(AppGame.Layout.Unset);
            }
            this.LoadUserGraphics();
            this.ApplyUserGraphics();
            if (!alreadyOwned && this.windows != null && this.windows.IsOpen() && !this.windows.IsPopupOn() && !silent)
            {
                this.windows.ShowToast(null, LanguageManager.FetchText("Upgrades_YourPurchasedItemIsNowAvailable"), 4d, false);
            }
        }

        /// <summary>
        /// Rebuilds the deck list, the boards and the user graphics, so decks added since start-up
        /// are listed. This grants nothing: which decks may be used is still decided by
        /// HasDecksDlc.
        /// </summary>
        public void ReloadDecks()
        {
            // Deck cards are reset only on platforms other than phone and tablet; the rest of the
            // rebuild runs everywhere.
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                this.DecksSettings.ResetCards();
            }
            this.ReleaseBoards();
            if (this.board != null)
            {
                this.board.Relayout(AppGame.Layout.Unset);
            }
            this.LoadUserGraphics();
            this.ApplyUserGraphics();
        }

        /// <summary>
        /// True when either the user's extra data or the settings marker holds ownership. Without a
        /// loaded user an internal error is reported, but the marker is still checked.
        /// </summary>
        public bool HasDecksDlc()
        {
            if (this.user != null && this.user.IsLoaded && this.GetOptions(false) != null)
            {
                if ((bool)this.GetExtraData(false).HasDecksDLC)
                {
                    return true;
                }
            }
            else
            {
                Log2.ReportInternalError(null);
            }
            if (this.DecksDlcMarker == 10)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deck filter for the card system. owned starts as true. Empty names, a missing or
        /// unloaded user, and ReadOnly decks return false. A ReadWrite deck returns true with owned
        /// taken from HasDecksDlc, and any other kind returns true and owned.
        /// </summary>
        public bool CanUseDeck(string deckName, Cards.DeckKind kind, out bool owned)
        {
            owned = true;
            if (StringExtensions.IsNullOrEmpty(deckName))
            {
                Log2.ReportInternalError(null);
                return false;
            }
            if (this.user == null || !this.user.IsLoaded)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (kind == Cards.DeckKind.ReadOnly)
            {
                return false;
            }
            if (kind == Cards.DeckKind.ReadWrite)
            {
                owned = this.HasDecksDlc();
                return true;
            }
            return true;
        }

        /// <summary>
        /// Same checks as CanUseDeck without the ownership test: only ReadOnly decks, empty names
        /// and a missing user are refused.
        /// </summary>
        public bool CanEditDeck(string deckName, Cards.DeckKind kind)
        {
            if (StringExtensions.IsNullOrEmpty(deckName))
            {
                Log2.ReportInternalError(null);
                return false;
            }
            if (this.user == null || !this.user.IsLoaded)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (kind == Cards.DeckKind.ReadOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores the state saved by SaveEndGameState at the last exit. A default screen is
        /// pushed first when none is showing. Options older than several versions are migrated. A
        /// save older than 7 shows the version history and stops without restoring. Otherwise,
        /// unless a popup is up or a publish test runs, a game in progress resumes when
        /// SaveGame(true, true) succeeds, or the last main-menu screen is reopened.
        /// </summary>
        public void ApplyStartState()
        {
            if (!this.windows.IsOpen())
            {
                this.windows.PushScreen(this.GetDefaultScreen(), (sbyte)-1);
            }
            else if (!this.windows.GetScreen().IsSet())
            {
                this.windows.PushScreen(this.GetDefaultScreen(), (sbyte)-1);
            }
            this.userOptions.GetGameVersion();
            if (this.userOptions.GetGameVersion() < 6.71f)
            {
                // Brightness values below 10 are raised to 100 for saves older than 6.71.
                if (this.GetOptions(false).Misc.CardsBrightnessMobile < 10)
                {
                    this.GetOptions(false).Misc.CardsBrightnessMobile = 100;
                }
                if (this.GetOptions(false).Misc.BgBrightnessMobile < 10)
                {
                    this.GetOptions(false).Misc.BgBrightnessMobile = 100;
                }
            }
            if (this.userOptions.GetGameVersion() < 6.4f)
            {
                this.GetTrackerPanel().setOptions.Reset();
                DeckManager.DecksOptions options = this.GetDecksSettings().Options;
                DeckManager.DecksOptions defaults = DeckManager.CreateOptions(this.GetCards());
                // Saves older than 6.4 get the boards' set options reset and the deck options
                // replaced by freshly created defaults.
                options.CopyFrom(in defaults, true);
            }
            if (this.userOptions.GetGameVersion() < 6f)
            {
                this.userOptions.ApplyInputDefaults();
            }
            if (this.userOptions.GetGameVersion() < 6.36f)
            {
                this.GetEffects().ResetOptions();
                this.GetEffects().Options.Current = 1;
            }
            if (this.userOptions.GetGameVersion() < 7f)
            {
                this.screens.Flush().ShowVersionHistory();
                return;
            }
            if (this.windows.IsPopupOn())
            {
                Log2.Warn("Not going to start state as popup is on.");
                return;
            }
            if (this.Game.publishStep.HasValue)
            {
                Log2.InfoRaw("Not going to start state (publish test).");
                return;
            }
            if (this.GetOptions(false).Menus.EndGameState == GameState.Playing)
            {
                if (this.gameRules.SaveGame(true, true))
                {
                    this.screens.Start().ResumeGame();
                    return;
                }
            }
            else if (this.GetOptions(false).Menus.EndGameState == GameState.MainMenu)
            {
                // Screens in the first list, and on phone and tablet the game screen, are not
                // reopened at startup. The DLC offers and game-ads screens run their own action
                // instead, and the design screen is skipped. A screen is reopened only when it is
                // set and differs from the current one.
                bool show = true;
                ScreenId screen = this.GetOptions(false).Menus.EndGameScreen;
                if (screen == MainMenuScreen2.FinishScreen || screen == OptionsMenu.OptionsKey || screen == DeckScreens.CardsDeckTabId || screen == OptionsMenu.SettingsKey || screen == MainMenuScreen2.PauseScreen || screen == MainMenuScreen2.ScoresScreen || screen == MainMenuScreen2.StatsScreen || screen == MainMenuScreen2.DlcCodeScreen || screen == OptionsMenu.LightsKey || screen == OptionsMenu.CameraKey || screen == DeckScreens.DeckGenTabId || screen == DeckScreens.PrintTabId || screen == OptionsMenu.StartupKey || screen == RecommendController.RecommendScreenId || screen == ContactsNavigator.ContactsListRequest || screen == ContactsNavigator.ContactsEditRequest)
                {
                    show = false;
                }
                else if (screen == MainMenuScreen2.GameScreen)
                {
                    if (PlatformDetector.IsPhoneOrTablet())
                    {
                        show = false;
                    }
                }
                else if (screen == MainMenuScreen2.DlcOffersScreen)
                {
                    show = false;
                    Screens.MainMenuScreen.DismissDlcButton(this);
                }
                else if (screen == MainMenuScreen2.GameAdsScreen)
                {
                    show = false;
                    this.screens.Start().ShowGameAds();
                }
                else if (screen == MainMenuScreen2.DesignScreen)
                {
                    show = false;
                }
                if (show && this.GetOptions(false).Menus.EndGameScreen.IsSet() && this.windows.GetScreen() != this.GetOptions(false).Menus.EndGameScreen)
                {
                    this.windows.OpenScreen(this.GetOptions(false).Menus.EndGameScreen, null);
                }
            }
        }

        /// <summary>
        /// Installs the controller's move callback only while card sounds are on, and null
        /// otherwise; OnUserSelected calls this after installing the callback.
        /// </summary>
        public void UpdateCardSounds()
        {
            if (this.GetOptions(false).Sounds.CardSoundsOn)
            {
                this.CardSystem.SetMoveHandler(new Cards.CardSlotChanged(this.controller.OnCardMoved));
                return;
            }
            this.CardSystem.SetMoveHandler(null);
        }

        /// <summary>
        /// Needs a loaded user. The order matters: the end state is saved while options still
        /// exist, options and user are written before the rules reset and the boards are released,
        /// and the user reference is cleared last.
        /// </summary>
        public void UnloadUser()
        {
            if (this.user == null)
            {
                Log2.NoteWarning("No user.");
                return;
            }
            if (!this.user.IsLoaded)
            {
                Log2.NoteWarning("User is not loaded.");
                return;
            }
            if (PlatformDetector.SupportsFullscreen())
            {
                this.DisableCursorLock();
            }
            this.screens.GetInfoPanel().Reset();
            this.SaveEndGameState();
            if (this.userOptions != null)
            {
                this.userOptions.SaveAll();
            }
            this.SaveUser();
            this.gameRules.ResetAllStates();
            this.ReleaseBoards();
            this.GetScoreboard().ScoreIndex = -1;
            this.sounds.Dispose(false);
            this.user = null;
        }

        public void ResetDeckView()
        {
            this.screens.ResetFlow().CloseHelp();
        }

        /// <summary>
        /// Desktop and unset platforms only reset the view with the windows closed; other platforms
        /// go through RefreshAfterRotate, which resets the view too.
        /// </summary>
        public void ToggleMenuMode()
        {
            if (PlatformDetector.IsDesktopOrUnset())
            {
                this.ResetView(false);
                return;
            }
            this.RefreshAfterRotate();
        }

        /// <summary>
        /// Focus change handler. Cursor acceleration follows focus where fullscreen is supported.
        /// Outside the win animation and recording playback, losing focus during play opens
        /// preferences and marks pausedOnDeactivate, and regaining it on the pause screen resets
        /// the game state. Losing focus also stops the music and, on phone, tablet or web with a
        /// device present and no playback, saves without unloading the user.
        /// </summary>
        public void OnActivated(bool active)
        {
            if (PlatformDetector.SupportsFullscreen())
            {
                if (!active)
                {
                    this.DisableCursorLock();
                }
                else
                {
                    this.EnableCursorLock();
                }
            }
            if (!this.celebration.IsWhiteReady() && !this.recordingPlayer.IsPlaying())
            {
                if (active && this.windows.IsOpen() && this.windows.GetScreen() == MainMenuScreen2.PauseScreen && this.pausedOnDeactivate)
                {
                    this.screens.GetDebugPanel().ResetGameState();
                }
                else if (!active && this.gameState == GameState.Playing)
                {
                    // Pauses on desktop only when no window is open, and on phone and tablet only
                    // while the in-game menu screen is showing.
                    if ((PlatformDetector.IsDesktopOrUnset() && !this.windows.IsOpen()) || (PlatformDetector.IsPhoneOrTablet() && this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen))
                    {
                        this.menuController.OpenPreferences();
                        this.pausedOnDeactivate = true;
                    }
                }
            }
            if (active)
            {
                this.pausedOnDeactivate = false;
                // Back from the browser that OnlineLauncher.OpenBrowser opened: its "Opening
                // browser..." message ends here.
                if (this.windows.IsBusy())
                {
                    this.windows.EndPopup();
                }
            }
            if (!active)
            {
                if (this.sounds != null)
                {
                    this.sounds.StopMusic(true);
                }
                if (this.Game.SceneRenderer.IsDeviceReady())
                {
                    if ((PlatformDetector.IsPhoneOrTablet() || PlatformDetector.IsWebHosted()) && !this.recordingPlayer.IsPlaying())
                    {
                        // Passing the tutorial's input permission as saveGame means an auto-play
                        // game is completed and removed only when input is allowed; afterwards an
                        // auto-play game still in progress is removed and the method returns.
                        this.SaveAndClose(this.tutorial.IsInputAllowed(), false);
                        if (this.IsUserLoaded() && this.gameState == GameState.Playing && this.gameRules.ShouldAutoPlay())
                        {
                            this.gameRules.RemoveOngoingGame();
                            return;
                        }
                    }
                }
                else
                {
                    Log2.Info("Not saving user as no device present.");
                }
            }
        }

        /// <summary>
        /// Phone and tablet only. With a loaded user, the rotation lock rewrites the request.
        /// Portrait mode turns a landscape request into the current orientation when the screen is
        /// already portrait, or into Portrait otherwise. Landscape mode turns the enum's default
        /// value or upside-down portrait into the current orientation when the screen is already
        /// landscape, or into LandscapeLeft otherwise. An unchanged orientation is ignored unless
        /// force is set.
        /// </summary>
        public void SetOrientation(AppGame.ScreenOrientation orientation, bool force)
        {
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }
            if (this.user != null && this.user.IsLoaded)
            {
                if (this.GetOptions(false).Misc.RotationSettingMobile == SettingsManager.MobileRotationMode.Portrait)
                {
                    if (orientation == AppGame.ScreenOrientation.LandscapeLeft || orientation == AppGame.ScreenOrientation.LandscapeRight)
                    {
                        if (this.Game.IsPortraitNow())
                        {
                            orientation = this.Game.GetCurrentOrientation();
                        }
                        else
                        {
                            orientation = AppGame.ScreenOrientation.Portrait;
                        }
                    }
                }
                else if (this.GetOptions(false).Misc.RotationSettingMobile == SettingsManager.MobileRotationMode.Landscape)
                {
                    if (orientation == default(AppGame.ScreenOrientation) || orientation == AppGame.ScreenOrientation.PortraitUpsideDown)
                    {
                        if (this.Game.IsLandscapeNow())
                        {
                            orientation = this.Game.GetCurrentOrientation();
                        }
                        else
                        {
                            orientation = AppGame.ScreenOrientation.LandscapeLeft;
                        }
                    }
                }
            }
            if (!force && orientation == this.Game.GetCurrentOrientation())
            {
                return;
            }
            // An open popup is ended before the base orientation changes; then the windows are
            // laid out again and the session refreshes its own layout.
            if (this.windows.IsPopupOn())
            {
                this.windows.EndPopup();
            }
            this.Game.SetBaseOrientation(orientation);
            if (this.windows.IsOpen())
            {
                this.windows.GetRenderer();
                this.windows.RefreshLayout();
            }
            else
            {
                this.windows.GetRenderer();
            }
            this.RefreshAfterRotate();
            if (this.recordingPlayer.IsPlaying())
            {
                this.recordingPlayer.ReplayCurrentState();
            }
        }

        /// <summary>
        /// Resets the view and the skin for the new screen shape. Everything after that needs a
        /// loaded user: the scores list, menu-bar textures chosen by orientation, HUD, tutorial,
        /// finish video, recording display and, on phone and tablet, the rules layout.
        /// </summary>
        public void RefreshAfterRotate()
        {
            this.ResetView(false);
            this.ApplySkin();
            if (this.user == null || !this.user.IsLoaded)
            {
                return;
            }
            if (this.windows.IsOpen() && this.windows.GetScreen() == MainMenuScreen2.ScoresScreen)
            {
                this.screens.GetStatsPanel().RebuildList(-1);
            }
            this.LoadMenuBarTextures();
            this.hudLayout.LayoutHud();
            this.tutorial.ApplyLayout();
            if (this.windows.IsOpen() && ((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.FinishScreen)
            {
                this.screens.GetFinishPanel().PlaceVideo();
            }
            if (this.recordingPlayer.IsPlaying())
            {
                this.recordingPlayer.RefreshDisplay();
                this.recordingPlayer.ShowGameName();
            }
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.gameRules.ReapplyLayout(true);
            }
        }

        /// <summary>
        /// Stores gameState and the open screen in the options for ApplyStartState at the next
        /// start, or NotSet when no window is open. During recording playback the session first
        /// returns to the menu with reason Quit, and playback started from the menu also reopens
        /// the videos screen, before gameState is recorded.
        /// </summary>
        internal void SaveEndGameState()
        {
            if (this.recordingPlayer.IsPlaying())
            {
                RecordingPlayer.StartFrom from = this.recordingPlayer.GetStartFrom(true);
                if (from == RecordingPlayer.StartFrom.Menu)
                {
                    this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
                    this.windows.OpenScreen(MainMenuScreen2.VideosScreen, null);
                }
                else if (from == RecordingPlayer.StartFrom.Restart)
                {
                    this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
                }
                else if (from == RecordingPlayer.StartFrom.Continue)
                {
                    this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
                }
                else if (from == RecordingPlayer.StartFrom.TutorialStart)
                {
                    this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
                }
                else
                {
                    Log2.Error("Unknown from where " + from.ToString());
                    this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
                }
            }
            this.GetOptions(false).Menus.EndGameState = this.gameState;
            if (this.windows.IsOpen())
            {
                this.GetOptions(false).Menus.EndGameScreen = this.windows.GetScreen();
                return;
            }
            this.GetOptions(false).Menus.EndGameScreen = ScreenId.NotSet;
        }

        public void ShowStartupStage(sbyte stage)
        {
        }

        /// <summary>
        /// A game in progress is completed and removed only when saveGame is set, the game is
        /// auto-play, not locked and not in playback. On phone and tablet the rotation and hybrid
        /// settings are copied into the startup settings. unloadUser saves through UnloadUser;
        /// otherwise a loaded user is saved in place. Window state and settings are saved in every
        /// case.
        /// </summary>
        public void SaveAndClose(bool saveGame, bool unloadUser)
        {
            if (saveGame && this.gameState == GameState.Playing && this.gameRules != null && this.gameRules.ShouldAutoPlay() && !this.gameRules.IsLocked() && !this.recordingPlayer.IsPlaying())
            {
                this.gameRules.CompleteTurn();
                this.gameRules.RemoveOngoingGame();
            }
            if (PlatformDetector.IsPhoneOrTablet() && this.IsUserLoaded())
            {
                if (this.userOptions != null)
                {
                    this.modules.Settings.Resolution.StartupRotationSettingMobile = this.userOptions.GetOptions().Misc.RotationSettingMobile;
                }
                if (this.GetModuleOptions() != null)
                {
                    this.modules.Settings.Resolution.HybridMode = this.GetModuleOptions().HybridMode;
                }
            }
            if (unloadUser)
            {
                this.UnloadUser();
            }
            else if (this.IsUserLoaded())
            {
                this.SaveEndGameState();
                if (this.userOptions != null)
                {
                    this.userOptions.SaveAll();
                }
                this.SaveUser();
            }
            this.modules.Settings.CaptureWindowState();
            this.modules.Settings.SaveSettings(true);
        }

        /// <summary>
        /// Requires a loaded user. The extra data's version is set and AwardsTracker.WaitForSaves
        /// is called before the module writes the user.
        /// </summary>
        private void SaveUser()
        {
            if (this.user == null || !this.user.IsLoaded)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            this.GetExtraData(false).SetDefaultVersion();
            this.awards.WaitForSaves();
            this.modules.GameModule.SaveUser(this.user, true, false);
        }

        /// <summary>
        /// Both paths unload the user. When tutorial input is not allowed, the current game is
        /// reset and the session saved without keeping the game; otherwise the game is saved.
        /// Scores, stats, records, moves, screens, windows, languages and sounds are then torn
        /// down.
        /// </summary>
        public void ResetToMenu()
        {
            if (this.recordingPlayer.IsPlaying())
            {
                this.menuController.ReturnToMenu(MenuController.ReturnReason.Quit);
            }
            if (!this.tutorial.IsInputAllowed())
            {
                if (this.user?.IsLoaded ?? false)
                {
                    this.screens.Start().ResetGame(0);
                }
                this.SaveAndClose(false, true);
            }
            else
            {
                this.SaveAndClose(true, true);
            }
            this.GetScoreboard().ScoreIndex = -1;
            this.scoreKeeper.CloseScoreTable();
            this.scoreKeeper.ClearPeriodScores();
            this.recordingPlayer.ExitPlayer(true);
            this.stats.ClearStats();
            this.recordLoader.ClearRecords();
            this.tutorialPlayer.ResetMoves();
            ((ScreenHost)this.screens).Shutdown();
            if (this.windows.IsOpen())
            {
                this.windows.CloseManager();
            }
            LanguageManager.ClearAll();
            this.sounds.Dispose(true);
        }

        /// <summary>
        /// Windows get the first chance at every event. On phone and tablet, with the in-game menu
        /// showing, an event inside the menu area goes to the windows only when the game is not
        /// paused and either not playing or holding no selected cards; any other event in that area
        /// except the default mode extends the menu's hide timer and is consumed. Events the
        /// windows do not take are dispatched by mode below, and the result says whether anything
        /// used the event.
        /// </summary>
        public bool HandleInput(in UnitStatus.UnitState e)
        {
            bool handled;
            if (this.windows.IsOpen())
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    if (this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                    {
                        // Events of the default mode update the pointer before the menu-area test.
                        if (e.Mode == default(UnitStatus.UnitStateKind))
                        {
                            this.UpdatePointer(in e.Position, false);
                        }
                        bool inMenu = this.GetPauseMenu().IsPointInMenu(in e.Position);
                        if (!this.gameRules.Board.isPaused & inMenu)
                        {
                            if (this.GetGameState() != GameState.Playing || this.GetGameRules().Board.selection.cardGroup.State.NumCards < 1)
                            {
                                if (this.windows.HandleInput(in e))
                                {
                                    return true;
                                }
                            }
                        }
                        if (inMenu && e.Mode != default(UnitStatus.UnitStateKind))
                        {
                            this.GetPauseMenu().ExtendHideTimer(-1);
                            return true;
                        }
                    }
                    else if (this.windows.HandleInput(in e))
                    {
                        return true;
                    }
                }
                else if (this.windows.HandleInput(in e))
                {
                    return true;
                }
            }
            handled = false;
            switch (e.Mode)
            {
                // Press with its own position: moves the pointer, sends a press of the event's
                // button and marks the touch as active.
                case UnitStatus.UnitStateKind.Firing:
                    this.lastPointer = e.Position;
                    this.UpdatePointer(in this.lastPointer, false);
                    handled = this.HandleButton(e.Bearing, true, false, true, false);
                    this.touchPressedAt = DateTime.Now;
                    break;
                case UnitStatus.UnitStateKind.Pursuing:
                    this.lastPointer = e.Position;
                    this.UpdatePointer(in e.Position, false);
                    this.touchPressedAt = DateTime.Now;
                    break;
                // Release after a drag: the pointer update is flagged as dragging and the button
                // release is sent as a tap.
                case UnitStatus.UnitStateKind.Patrolling:
                    this.lastPointer = e.Position;
                    this.UpdatePointer(in this.lastPointer, true);
                    handled = this.HandleButton(e.Bearing, false, true, true, false);
                    this.touchPressedAt = null;
                    break;
                case UnitStatus.UnitStateKind.Guarding:
                    this.lastPointer = e.Position;
                    this.UpdatePointer(in this.lastPointer, false);
                    handled = this.HandleButton(e.Bearing, false, false, true, false);
                    this.touchPressedAt = null;
                    break;
                case UnitStatus.UnitStateKind.Resting:
                    this.touchPressedAt = null;
                    break;
                // Hover movement counts only while no touch is marked. On phone and tablet a tap
                // candidate older than 0.15 s that has moved more than 4 units on either axis
                // stops being a tap. Example: a press at (100, 100) followed 0.2 s later by (103,
                // 106) moves 6 on Y, so tapState becomes 2.
                case UnitStatus.UnitStateKind.Position:
                    if (!this.touchPressedAt.HasValue)
                    {
                        this.lastPointer = e.Position;
                        this.UpdatePointer(in e.Position, false);
                        if (PlatformDetector.IsPhoneOrTablet() && this.tapState == 1 && this.Game.GameTime > this.tapStartTime + 0.15)
                        {
                            if (MathUtil.Abs(e.Position.X - this.tapStart.X) > 4f || MathUtil.Abs(e.Position.Y - this.tapStart.Y) > 4f)
                            {
                                this.tapState = 2;
                            }
                        }
                    }
                    break;
                // Button event without movement, ignored while a touch is marked. On phone and
                // tablet the last pointer is replayed, a press (IsDocked) starts a tap candidate
                // at that point and time, and any other event resets tapState.
                case UnitStatus.UnitStateKind.Complete:
                    if (!this.touchPressedAt.HasValue)
                    {
                        if (PlatformDetector.IsPhoneOrTablet())
                        {
                            // tapState 1 means the previous press is still a tap candidate. In
                            // that case the release is treated as a tap (isTap =
                            // true).
                            if (this.tapState == 1)
                            {
                                this.UpdatePointer(in this.lastPointer, true);
                                handled = this.HandleButton(e.Bearing, e.IsDocked, true, false, false);
                            }
                            else
                            {
                                this.UpdatePointer(in this.lastPointer, false);
                                handled = this.HandleButton(e.Bearing, e.IsDocked, false, false, false);
                            }
                            if (e.IsDocked)
                            {
                                this.tapState = 1;
                                this.tapStart.X = this.lastPointer.X;
                                this.tapStart.Y = this.lastPointer.Y;
                                this.tapStartTime = this.Game.GameTime;
                            }
                            else
                            {
                                this.tapState = 0;
                            }
                        }
                        else
                        {
                            handled = this.HandleButton(e.Bearing, e.IsDocked, false, false, false);
                        }
                    }
                    else if (!e.IsDocked)
                    {
                        // Guards against a marked touch that never received its release: a release
                        // arriving 2 s or more after the mark clears it.
                        if (DateTime.Now >= this.touchPressedAt.Value.AddSeconds(2d))
                        {
                            Log2.Warn("Turning off touch pressed flag.");
                            this.touchPressedAt = null;
                        }
                    }
                    break;
                case UnitStatus.UnitStateKind.Recorded:
                    handled = this.HandleKeyDown(e.Keyring, e.IsDocked);
                    break;
                case UnitStatus.UnitStateKind.Keyed:
                    handled = this.HandleKeyUp(e.Keyring);
                    break;
            }
            return handled;
        }

        /// <summary>
        /// While the screen host is visible, Back and Start are handled here and all other pad
        /// events go to the windows. Back hides the in-game menu during play and otherwise acts
        /// like HandleBack; Start resumes the game from the main screen when no popup is up. In
        /// play, the face buttons act as pointer buttons 0 and 1, and the shoulder actions move
        /// tutorial focus first, falling back to the card selection.
        /// </summary>
        internal void HandleGamePad(GamePadController.GamePadEvent padEvent)
        {
            if (((ScreenHost)this.screens).IsVisible())
            {
                if (padEvent.Action == GamePadController.GamePadAction.BackPressed)
                {
                    if (padEvent.IsReleased())
                    {
                        if (this.gameState == GameState.Playing && ((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.InGameMenuScreen)
                        {
                            this.windows.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
                            this.screens.IsVisible().HideMenu();
                            return;
                        }
                        this.windows.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
                        this.HandleBack();
                    }
                    return;
                }
                if (padEvent.Action == GamePadController.GamePadAction.StartPressed)
                {
                    if (padEvent.IsReleased() && ((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.MainScreen && !this.windows.IsPopupOn())
                    {
                        this.windows.SetRedraw(MessageWindowManager.RedrawMode.None);
                        this.screens.Start().ResumeGame();
                    }
                    return;
                }
                GamePadController.SendGamePadEvent(padEvent, this.windows);
                return;
            }
            switch (padEvent.Action)
            {
                // A and B presses and releases map to buttons 0 and 1 through HandleButton, with
                // fromController set; held repeats are ignored.
                case GamePadController.GamePadAction.ButtonAPressed:
                    if (!padEvent.IsHeld())
                    {
                        this.HandleButton(0, padEvent.IsPressed(), false, false, true);
                    }
                    return;
                case GamePadController.GamePadAction.ButtonBPressed:
                    if (!padEvent.IsHeld())
                    {
                        this.HandleButton(1, padEvent.IsPressed(), false, false, true);
                    }
                    return;
                case GamePadController.GamePadAction.ButtonAReleased:
                    if (padEvent.IsReleased())
                    {
                        this.gameRules.TryDrawStock();
                    }
                    return;
                case GamePadController.GamePadAction.ButtonBReleased:
                    if (padEvent.IsReleased())
                    {
                        this.gameRules.TryAutoMove2();
                    }
                    return;
                // The four shoulder actions move by one step: LeftShoulderPressed -1 on x,
                // LeftShoulderReleased +1 on x, RightShoulderPressed -1 on y,
                // RightShoulderReleased +1 on y. Each acts on down or held events, and the card
                // selection moves only when the tutorial did not take the focus move.
                case GamePadController.GamePadAction.LeftShoulderPressed:
                    if (padEvent.IsDownOrHeld() && !this.tutorial.MoveButtonFocus(-1, 0))
                    {
                        this.gameRules.TryMoveSelection(-1, 0, false, true);
                    }
                    return;
                case GamePadController.GamePadAction.LeftShoulderReleased:
                    if (padEvent.IsDownOrHeld() && !this.tutorial.MoveButtonFocus(1, 0))
                    {
                        this.gameRules.TryMoveSelection(1, 0, false, true);
                    }
                    return;
                case GamePadController.GamePadAction.RightShoulderPressed:
                    if (padEvent.IsDownOrHeld() && !this.tutorial.MoveButtonFocus(0, -1))
                    {
                        this.gameRules.TryMoveSelection(0, -1, false, true);
                    }
                    return;
                case GamePadController.GamePadAction.RightShoulderReleased:
                    if (padEvent.IsDownOrHeld() && !this.tutorial.MoveButtonFocus(0, 1))
                    {
                        this.gameRules.TryMoveSelection(0, 1, false, true);
                    }
                    return;
                // During play, Back toggles the menu window and re-lays out the in-game screen,
                // while Start returns to the menu with reason Exit.
                case GamePadController.GamePadAction.BackPressed:
                    if (padEvent.IsReleased())
                    {
                        this.menuController.ToggleMenuWindow();
                        this.windows.SetRedraw(MessageWindowManager.RedrawMode.Redraw);
                        this.screens.IsVisible().RefreshGlossaryLayout();
                        this.screens.IsVisible().ResetDragLayout();
                    }
                    return;
                case GamePadController.GamePadAction.StartPressed:
                    if (padEvent.IsReleased())
                    {
                        this.menuController.ReturnToMenu(MenuController.ReturnReason.Exit);
                        this.windows.SetRedraw(MessageWindowManager.RedrawMode.None);
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Clears the rules' selection group whenever the left stick moved the cursor this frame.
        /// </summary>
        public void ProcessAchievements()
        {
            if (this.Game.inputHandler.MoveCursorWithLeftStick())
            {
                this.gameRules.ClearSelectionGroup();
            }
        }

        /// <summary>
        /// Space and Enter act as buttons 0 and 1 and ignore repeats, but still report the key as
        /// handled. The arrows act only on presses, repeats included, and move tutorial focus
        /// before the card selection. Only these six keys return true.
        /// </summary>
        public bool HandleArrowKey(VirtualKey key, bool pressed, bool repeat)
        {
            switch (key)
            {
                case VirtualKey.Space:
                    if (!repeat)
                    {
                        this.HandleButton(0, pressed, false, false, true);
                    }
                    return true;
                case VirtualKey.Enter:
                    if (!repeat)
                    {
                        this.HandleButton(1, pressed, false, false, true);
                    }
                    return true;
                case VirtualKey.ArrowLeft:
                    if (pressed && !this.tutorial.MoveButtonFocus(-1, 0))
                    {
                        this.gameRules.TryMoveSelection(-1, 0, false, true);
                    }
                    return true;
                case VirtualKey.ArrowRight:
                    if (pressed && !this.tutorial.MoveButtonFocus(1, 0))
                    {
                        this.gameRules.TryMoveSelection(1, 0, false, true);
                    }
                    return true;
                case VirtualKey.ArrowUp:
                    if (pressed && !this.tutorial.MoveButtonFocus(0, -1))
                    {
                        this.gameRules.TryMoveSelection(0, -1, false, true);
                    }
                    return true;
                case VirtualKey.ArrowDown:
                    if (pressed && !this.tutorial.MoveButtonFocus(0, 1))
                    {
                        this.gameRules.TryMoveSelection(0, 1, false, true);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pointer, controller and key button entry point. Playing a card needs the Playing state
        /// and, on phone and tablet, the in-game menu screen, while on other platforms no window
        /// may be open. Recording playback and the tutorial take the event first there. On phone
        /// and tablet, a tap on a paused game shows the score summary instead. The return value is
        /// true only when the event was consumed.
        /// </summary>
        public bool HandleButton(sbyte button, bool pressed, bool isTap, bool fromPointer, bool fromController = false)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (button == 0)
                {
                    // The release that follows a double-tap auto move is swallowed once.
                    if (this.suppressNextRelease && !pressed)
                    {
                        this.suppressNextRelease = false;
                        return true;
                    }
                    // Every press of button 0 updates lastClickTime, whatever the state. Example:
                    // a press at 10.00 s stores 10.00, and a press at 10.25 s falls inside the 0.3
                    // s window and tries an automatic move.
                    if (pressed && this.Game.GameTime < this.lastClickTime + DoubleClickSeconds)
                    {
                        if (this.tutorial.IsInputAllowed() && this.gameRules.TryAutoMove())
                        {
                            this.suppressNextRelease = true;
                            return true;
                        }
                    }
                    else if (pressed)
                    {
                        this.lastClickTime = this.Game.GameTime;
                    }
                }
                if (this.gameState == GameState.Playing && this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                {
                    if (this.recordingPlayer.IsPlaying())
                    {
                        this.recordingPlayer.OnSpeedChanged(button, pressed, isTap);
                        return true;
                    }
                    if (this.tutorial.TryHandleClick(button, pressed))
                    {
                        return true;
                    }
                    if (!this.gameRules.Board.isPaused)
                    {
                        this.controller.ClearState();
                        this.gameRules.TryPlayCard(button, pressed, false, isTap, false, null, false, false);
                        // When the play left the controller with state, lastClickTime is moved to
                        // 0.3 s before now. The next press then needs to come before the current
                        // time to count, so it cannot be read as a double tap.
                        if (this.controller.HasState())
                        {
                            this.lastClickTime = this.Game.GameTime - DoubleClickSeconds;
                        }
                        if (!pressed)
                        {
                            this.scoreKeeper.RecalculateScore();
                        }
                    }
                    else if (!this.tutorial.IsTutorialActive())
                    {
                        this.scoreKeeper.LoadLocalScores();
                        bool isBest = false;
                        int bestRange = 0;
                        UserOptionsManager.UserSingleGameOptions gameOptions = this.userOptions.GetCurrentGameOptions();
                        string scoredText;
                        string timeText;
                        string bestText;
                        if (gameOptions != null && gameOptions.GameScore > 0)
                        {
                            for (int range = 0; range < this.scoreKeeper.GetScoreTable().RangeCount; range++)
                            {
                                HighScores.ScoreEntry entry = this.scoreKeeper.GetBestScoreInRange((HighScores.Range)range);
                                if (!isBest)
                                {
                                    if (entry == null || FlagAccessors.RefValue1(entry) < gameOptions.GameScore)
                                    {
                                        isBest = true;
                                        bestRange = range;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Log2.Error("No last game score.");
                        }
                        scoredText = LanguageManager.FormatToken("Scores_YouScoredX", this.scoreKeeper.GetScoreText().GetKey());
                        timeText = LanguageManager.FormatToken("Scores_InATimeOfX", this.timer.GetTimeLabel().GetKey());
                        bestText = LanguageManager.FormatTokenWithTwoArgs("Scores_ThisIsYourBestXScoreForY", HighScores.PeriodNamesLower[bestRange], this.gameRules.GetCurrentGameName());
                        if (scoredText != null && timeText != null && bestText != null)
                        {
                            string message;
                            if (isBest)
                            {
                                message = this.user.GetDisplayName(true) + ", " + scoredText + " " + timeText + ".\n\n" + bestText + "\n\n" + LanguageManager.FetchText("Scores_SubmitScoreQuestion")?.ToString();
                            }
                            else
                            {
                                message = this.user.GetDisplayName(true) + ", " + scoredText + " " + timeText + ".\n\n" + LanguageManager.FetchText("Score_BetterScoreExists")?.ToString();
                            }
                            this.GameBoard.ReturnToMenus();
                            this.windows.OpenScreen(MainMenuScreen2.ScoresScreen, null);
                            if (!this.windows.IsPopupOn())
                            {
                                if (isBest)
                                {
                                    this.windows.ShowQuestion(null, message, new MessageWindowManager.PopupCallback(this.screens.GetStatsPanel().OnReloadConfirmed));
                                }
                                else
                                {
                                    this.windows.ShowQuestion(message);
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            else
            {
                if (!this.windows.IsOpen() && this.gameState == GameState.Playing)
                {
                    if (this.recordingPlayer.IsPlaying())
                    {
                        this.recordingPlayer.OnSpeedChanged(button, pressed, isTap);
                        return true;
                    }
                    if (this.tutorial.TryHandleClick(button, pressed))
                    {
                        return true;
                    }
                    // The swap option applies on desktop before the menu hot spot and the card
                    // play, so the hot spot reacts to whichever physical button maps to 0.
                    if (PlatformDetector.IsDesktopOrUnset() && this.GetOptions(false).Misc.SwapMouseButtons)
                    {
                        if (button == 1)
                        {
                            button = 0;
                        }
                        else if (button == 0)
                        {
                            button = 1;
                        }
                    }
                    if (button == 0 & pressed && this.pointerScreen.X > MenuButtonMinX && this.pointerScreen.Y < MenuButtonMaxY)
                    {
                        this.menuController.ToggleMenuWindow();
                        return false;
                    }
                    // A click on a paused game on these platforms returns to the menu with reason
                    // Abandoned instead of playing a card.
                    if (this.gameRules.Board.isPaused)
                    {
                        this.menuController.ReturnToMenu(MenuController.ReturnReason.Abandoned);
                        return true;
                    }
                    this.gameRules.TryPlayCard(button, pressed, false, false, false, null, false, fromController);
                    if (!pressed)
                    {
                        this.scoreKeeper.RecalculateScore();
                    }
                }
                // While the win animation is showing, any button event advances the game-over
                // action.
                if (this.celebration.IsWhiteReady())
                {
                    this.screens.NextState().CheckGameOverAction();
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the position into both the base and the screen spaces before any dispatch, so the
        /// hot-spot tests and the drag logic see the same event. The in-game menu on phone and
        /// tablet, or no window at all, feeds the drag to playback or to the rules unless the
        /// tutorial is in mouse mode. The game-over and player screens treat movement as activity
        /// for their fades.
        /// </summary>
        public void UpdatePointer(in Vector2 position, bool dragging = false)
        {
            this.pointerBase = this.Game.TransformPointBase(in position);
            this.pointerScreen = this.Game.TransformPointToScreen(in position);
            this.ClearPointer();
            if (this.windows.IsOpen())
            {
                if (this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                {
                    if (PlatformDetector.IsPhoneOrTablet())
                    {
                        if (this.gameState == GameState.Playing)
                        {
                            if (this.recordingPlayer.IsPlaying())
                            {
                                this.recordingPlayer.OnViewChanged(this.pointerBase.X, this.pointerBase.Y, dragging);
                                return;
                            }
                            if (!this.tutorial.IsMouseMode())
                            {
                                this.gameRules.MoveDragPointer(in this.pointerBase, dragging, false);
                                return;
                            }
                        }
                    }
                    else if (this.pointerScreen.X < StatusAreaMinX)
                    {
                        this.screens.IsVisible().HideMenu();
                        return;
                    }
                }
                else
                {
                    if (this.windows.GetScreen() == MainMenuScreen2.GameOverScreen)
                    {
                        this.screens.NextState().StartFadeOut();
                        return;
                    }
                    if (this.windows.GetScreen() == MainMenuScreen2.PlayerScreen)
                    {
                        this.screens.Cleanup().ResetFadeTimer();
                        return;
                    }
                }
            }
            else if (this.gameState == GameState.Playing)
            {
                if (this.recordingPlayer.IsPlaying())
                {
                    this.recordingPlayer.OnViewChanged(this.pointerBase.X, this.pointerBase.Y, dragging);
                    return;
                }
                if (!this.tutorial.IsMouseMode())
                {
                    this.gameRules.MoveDragPointer(in this.pointerBase, dragging, false);
                }
                // On desktop, with no window open, the status overlay menu opens in the top-right
                // hot zone and hides elsewhere. Example: (600, 10) opens it and (600, 30) hides
                // it.
                if (PlatformDetector.IsDesktopOrUnset())
                {
                    if (this.pointerScreen.X > StatusAreaMinX && this.pointerScreen.Y < StatusAreaMaxY)
                    {
                        this.statusOverlay.OpenMenu(false);
                        return;
                    }
                    this.statusOverlay.HideMenu();
                }
            }
        }

        public void ClearPointer()
        {
        }

        /// <summary>
        /// A default result does nothing. Confirmed quits the game, and No invokes the launcher's
        /// ShutdownRequested handler when one is set.
        /// </summary>
        private void OnExitOrWindowed(MessageWindowManager.PopupResult result)
        {
            if (result == default(MessageWindowManager.PopupResult))
            {
                return;
            }
            if (result == MessageWindowManager.PopupResult.Confirmed)
            {
                DesktopHelper.QuitGame(this.Game, 0, null);
                return;
            }
            if (result == MessageWindowManager.PopupResult.No)
            {
                this.Game.ShutdownRequested?.Invoke();
            }
        }

        /// <summary>
        /// Any result other than the default quits the game.
        /// </summary>
        private void OnExitConfirmed(MessageWindowManager.PopupResult result)
        {
            if (result == default(MessageWindowManager.PopupResult))
            {
                return;
            }
            DesktopHelper.QuitGame(this.Game, 0, null);
        }

        /// <summary>
        /// Desktop and unset platforms only. Escape on the main screen with no popup asks before
        /// leaving: a two-button choice shown at double scale when the viewport needs no refresh
        /// and the device is not a legacy one, and a single exit question otherwise. During play,
        /// menu commands win over the arrow and button keys, and a handled arrow key wakes the
        /// controller cursor.
        /// </summary>
        public bool HandleKeyDown(VirtualKey key, bool repeat)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                return false;
            }
            if (((ScreenHost)this.screens).IsVisible() && ((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.MainScreen && !this.windows.IsPopupOn() && key == VirtualKey.Escape)
            {
                if (!this.Game.ViewportManager.needsRefresh && !PlatformDetector.IsLegacyDevice())
                {
                    this.windows.DoubleScale();
                    this.windows.SetButtonCaptions(LanguageManager.FetchSubText("Main_ExitOrWindowedButtons", 0).ToString(), LanguageManager.FetchSubText("Main_ExitOrWindowedButtons", 1).ToString(), null);
                    this.windows.ShowChoice(null, LanguageManager.FetchText("Main_ExitOrWindowedMsg").ToString(), new MessageWindowManager.PopupCallback(this.OnExitOrWindowed));
                    this.windows.ResetScale();
                    return true;
                }
                this.windows.SetButtonCaptions(LanguageManager.FetchSubText("Main_ExitOrWindowedButtons", 0).ToString(), null);
                this.windows.ShowQuestion(null, LanguageManager.FetchText("Main_ExitMsg").ToString(), new MessageWindowManager.PopupCallback(this.OnExitConfirmed));
                return true;
            }
            if (this.gameState == GameState.Playing)
            {
                if (this.menuController.HandleCommand(key))
                {
                    return true;
                }
                if (this.HandleArrowKey(key, true, repeat))
                {
                    this.GetInputDevices()?.WakeCursor();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases reach HandleArrowKey only during play on desktop, so Space and Enter send the
        /// matching button release.
        /// </summary>
        public bool HandleKeyUp(VirtualKey key)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                return false;
            }
            return this.gameState == GameState.Playing && this.HandleArrowKey(key, false, false);
        }

        /// <summary>
        /// Back-button state machine; returns true when the press was used. During play, the first
        /// press shows a hidden HUD menu and marks it as shown by back. A press on the in-game menu
        /// then hides it again, or, when it was not shown by back, opens options with backSource 1.
        /// From options, a press with either mark set navigates back and, when that lands on the
        /// in-game menu shown by back, hides it. Example: HUD hidden, back shows it, back hides it.
        /// </summary>
        public bool HandleBack()
        {
            if (this.gameState == GameState.Playing)
            {
                if (!this.hudLayout.IsMenuVisible())
                {
                    this.hudLayout.ExtendHideTimer(1);
                    this.menuShownByBack = true;
                    return true;
                }
                if (this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                {
                    if (this.menuShownByBack)
                    {
                        this.hudLayout.BeginMenuTransition(1);
                        this.menuShownByBack = false;
                    }
                    else
                    {
                        this.backSource = 1;
                        this.GameBoard.ShowOptions();
                    }
                    return true;
                }
                if (this.windows.GetScreen() == OptionsMenu.OptionsKey && (this.backSource > 0 || this.menuShownByBack))
                {
                    this.backSource = 0;
                    this.screens.GetOptionsMenu().GetOptionsPage(false).NavigateBack(true, false);
                    if (this.menuShownByBack && this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                    {
                        this.hudLayout.BeginMenuTransition(1);
                        this.menuShownByBack = false;
                    }
                    return true;
                }
            }
            else if (this.windows.IsOpen())
            {
                if (this.windows.GetScreen() == MainMenuScreen2.MainScreen)
                {
                    this.backSource = 2;
                    this.screens.Start().HandleBackPressed();
                    return true;
                }
                if (this.windows.GetScreen() == MainMenuScreen2.AboutScreen || this.windows.GetScreen() == MainMenuScreen2.GameScreen || this.windows.GetScreen() == MainMenuScreen2.ScoresScreen || this.windows.GetScreen() == MainMenuScreen2.StatsScreen || this.windows.GetScreen() == MainMenuScreen2.HelpScreen || this.windows.GetScreen() == MainMenuScreen2.FriendsScreen || this.windows.GetScreen() == MainMenuScreen2.VideosScreen || this.windows.GetScreen() == MainMenuScreen2.GameAdsScreen)
                {
                    this.windows.OpenScreen(MainMenuScreen2.MainScreen, null);
                    this.screens.Start().HandleBackPressed();
                    return true;
                }
                if (this.windows.GetScreen() == MainMenuScreen2.GameOverScreen)
                {
                    if (!this.hudLayout.IsMenuVisible())
                    {
                        this.hudLayout.ExtendHideTimer(1);
                        this.menuShownByBack = true;
                    }
                    else if (this.menuShownByBack)
                    {
                        this.hudLayout.BeginMenuTransition(1);
                        this.menuShownByBack = false;
                    }
                    else
                    {
                        this.GameBoard.ShowOptions();
                    }
                    return true;
                }
                if (this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                {
                    if (this.menuShownByBack)
                    {
                        this.hudLayout.BeginMenuTransition(1);
                        this.menuShownByBack = false;
                    }
                    else
                    {
                        this.GameBoard.ShowOptions();
                    }
                    return true;
                }
                if (this.windows.GetScreen() == OptionsMenu.OptionsKey)
                {
                    if (this.backSource > 0 || this.menuShownByBack)
                    {
                        this.backSource = 0;
                        this.screens.GetOptionsMenu().GetOptionsPage(false).NavigateBack(true, false);
                        if (this.menuShownByBack && this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                        {
                            this.hudLayout.BeginMenuTransition(1);
                            this.menuShownByBack = false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Per-frame draw entry; nothing runs without a scene renderer. Phone and tablet draw
        /// everything through DrawFrame. Desktop with a window runs the scene, input, middle layer,
        /// popups, windows, foreground and window drawing in that order; desktop without a window
        /// draws only the play state. The cursor highlight is refreshed during play when nothing is
        /// selected or the tutorial waits for a click, and outside play when no window is being
        /// dragged.
        /// </summary>
        public void UpdateFrame()
        {
            if (this.Game.SceneRenderer == null)
            {
                return;
            }
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.DrawFrame();
            }
            else if (this.windows.IsOpen())
            {
                this.Draw();
                this.windows.ProcessInput();
                this.DrawUserMenus();
                this.windows.ProcessPopups();
                this.windows.ProcessWindows();
                this.DrawOverlay();
                this.windows.Draw(false, true);
            }
            else
            {
                this.UpdateMenuState();
            }
            this.awards.GetAwards().DrawToasts();
            if (this.gameState == GameState.Playing)
            {
                if (!this.gameRules.HasSelection() || this.tutorial.IsAwaitingClick())
                {
                    this.Game.inputHandler.RefreshCursorHighlight();
                    return;
                }
            }
            else if (this.windows == null || !this.windows.IsOpen() || !this.windows.IsDragging2())
            {
                this.Game.inputHandler.RefreshCursorHighlight();
            }
        }

        /// <summary>
        /// Only the Playing and Decks states draw the board; the other states draw nothing here.
        /// </summary>
        public void UpdateMenuState()
        {
            switch (this.gameState)
            {
                case GameState.Playing:
                case GameState.Decks:
                    this.UpdatePlayState();
                    break;
            }
        }

        /// <summary>
        /// Draws one board frame. During recording playback, desktop draws the playback panel
        /// before the background and phone and tablet after it. A paused Stonewall or Clock variant
        /// clears depth first. Cards and effects are drawn between the card system's BeginDraw and
        /// EndDraw, and the status, tutorial and message banner go on top.
        /// </summary>
        public void UpdatePlayState()
        {
            if (this.recordingPlayer.IsPlaying())
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    this.DrawBackground(false);
                    this.statusOverlay.CloseMenu(true);
                    this.recordingPlayer.DrawPanel();
                }
                else
                {
                    this.recordingPlayer.DrawPanel();
                    this.DrawBackground(false);
                    this.statusOverlay.CloseMenu(true);
                }
            }
            else if (this.gameRules.Board.isPaused && (this.gameRules.variant == this.gameRules.StonewallIndex || this.gameRules.variant == this.gameRules.ClockIndex))
            {
                this.Game.SceneRenderer.ClearDepth();
                this.DrawBackground(false);
                this.statusOverlay.CloseMenu(true);
            }
            else
            {
                this.DrawBackground(false);
                this.statusOverlay.CloseMenu(true);
            }
            this.sparkles.Draw();
            this.tutorial.RefreshHighlight();
            this.CardSystem.BeginDraw();
            this.gameRules.RenderBoard();
            this.controller.ProcessEffects();
            this.CardSystem.EndDraw();
            if (this.recordingPlayer.IsPlaying())
            {
                this.recordingPlayer.ReleasePanel();
            }
            this.statusOverlay.OnClosed();
            this.statusOverlay.DrawStatus();
            this.tutorial.Draw();
            this.recordingPlayer.DrawMessageBanner();
        }

        /// <summary>
        /// Desktop only; phone and tablet draw nothing here. A type 0 background, or a missing
        /// texture, clears the screen unless skipClear is set, which DrawMenuCards uses to draw
        /// over existing content. A textured background is drawn inside a prepared frame, and only
        /// when a user exists.
        /// </summary>
        public void DrawBackground(bool skipClear)
        {
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                if (this.boards.currentBackground.BackgroundType == 0 || this.boards.backgroundTexture == null || !this.boards.backgroundTexture.HasTexture())
                {
                    if (!skipClear)
                    {
                        this.Game.SceneRenderer.ClearScreen();
                        return;
                    }
                }
                else
                {
                    this.Game.SceneRenderer.PrepareFrame(true);
                    if (this.user != null)
                    {
                        this.boards.backgroundTexture.Flush();
                    }
                    this.Game.SceneRenderer.FinishFrame();
                }
            }
        }

        /// <summary>
        /// The first call after a reset only builds a fan of six cards, each stretched to 1.1 on Y,
        /// and returns without drawing; later calls draw it. Drawing limits the viewport to the
        /// given area, optionally adds the background without clearing, and draws the cards with
        /// lighting. It then clears depth and restores the default viewport, so later drawing uses
        /// the full screen again.
        /// </summary>
        public void DrawMenuCards(in Engine.Dimension area, bool withBackground)
        {
            if (this.menuCards == null)
            {
                if (this.CardSystem == null)
                {
                    return;
                }
                this.menuCards = new CardGroup(this.CardSystem, (string)null);
                this.menuCards.FillGroup(this.CardSystem, "CardGroupForMenus", 52, 0, true, true, 0f, 0f, 0f, true, CardGroup.AlignType.HorzSpreadFan1, 6, 1.2f, 0f, 1.2f, 0f, false, 0, 0);
                this.menuCards.SetSpreadParams(2f, 1.5f, true);
                this.menuCards.AddNewCard(true, Cards.Suit.Hearts, Cards.Rank.AceHigh, 0, true);
                this.menuCards.AddNewCard(true, Cards.Suit.Spades, Cards.Rank.King, 0, true);
                this.menuCards.AddNewCard(true, Cards.Suit.Diamonds, Cards.Rank.Queen, 0, true);
                this.menuCards.AddNewCard(true, Cards.Suit.Clubs, Cards.Rank.Jack, 0, true);
                this.menuCards.AddNewCard(true, Cards.Suit.Hearts, Cards.Rank.Ten, 0, true);
                this.menuCards.AddNewCard(false, Cards.Suit.Hearts, Cards.Rank.Nine, 0, true);
                foreach (Card card in this.menuCards.CardItems)
                {
                    Vector3? position = null;
                    Vector3? rotation = null;
                    Vector3? scale = new Vector3(1f, 1.1f, 1f);
                    card.SetPlacementScaled(in position, in rotation, in scale);
                }
                this.menuCards.SetCardsAndLayout(this.CardSystem);
                return;
            }
            this.menuCards.SetSpreadParams(2f, 1.5f, true);
            this.GetEffects()?.ApplyCameraView(-1, default(float?));
            this.Game.SceneRenderer.SetViewportScaledDimension(in area);
            if (withBackground)
            {
                this.DrawBackground(true);
            }
            // The table and cards are lit as in a game (lighting is off from the start until a game's
            // draw turns it on); the state before is put back after them.
            bool lit = this.Game.SceneRenderer.TryEnableLighting();
            this.statusOverlay.CloseMenu(withBackground);
            this.CardSystem.BeginDraw();
            this.menuCards.NotifyGroup();
            this.CardSystem.EndDraw();
            this.statusOverlay.OnClosed();
            if (lit)
            {
                this.Game.SceneRenderer.DisableLighting();
            }
            this.Game.SceneRenderer.ClearDepth();
            this.Game.SceneRenderer.ResetViewportToDefault();
        }

        /// <summary>
        /// Desktop scene pass. The win animation replaces all other drawing and returns before the
        /// background screen layer. In Playing and Decks, a visible finish screen clears the screen
        /// before the board is drawn.
        /// </summary>
        public void Draw()
        {
            if (this.celebration.IsWhiteReady())
            {
                this.celebration.DrawWhite();
                return;
            }
            switch (this.gameState)
            {
                case GameState.Unset:
                case GameState.Splash:
                case GameState.UserMenus:
                    this.DrawDefault();
                    break;
                case GameState.MainMenu:
                case GameState.DeckGen:
                    this.DrawDefault();
                    break;
                case GameState.Playing:
                case GameState.Decks:
                    if (((ScreenHost)this.screens).IsVisible() && ((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.FinishScreen)
                    {
                        this.Game.SceneRenderer.ClearScreen();
                    }
                    this.UpdateMenuState();
                    break;
            }
            this.screens.Handle(ScreenView.Background);
        }

        /// <summary>
        /// Middle screen layer; UpdateFrame calls it after the input pass and before popups.
        /// </summary>
        public void DrawUserMenus()
        {
            this.screens.Handle(ScreenView.Middle);
        }

        public void DrawOverlay()
        {
            this.screens.Handle(ScreenView.Foreground);
        }

        /// <summary>
        /// Phone and tablet full frame. In the menu states, the boards panel's edit preview
        /// replaces the default draw when it starts. With windows open, the background layer, the
        /// HUD menu (when not paused and not on the popup screen) and every window group except the
        /// popup, status-bar and in-game groups are drawn first. The popup group follows in its own
        /// sprite batch, above the middle layer, and the foreground layer comes last.
        /// </summary>
        public void DrawFrame()
        {
            if (PlatformDetector.IsDesktopOrUnset())
            {
                this.Game.SceneRenderer.EnableDepthState();
            }
            switch (this.gameState)
            {
                case GameState.Unset:
                case GameState.Splash:
                case GameState.UserMenus:
                    this.DrawDefault();
                    break;
                case GameState.MainMenu:
                case GameState.DeckGen:
                    if (!this.MainMenuView.TryStartEdit(false))
                    {
                        this.DrawDefault();
                    }
                    break;
                case GameState.Playing:
                case GameState.Decks:
                    if (this.celebration.IsWhiteReady())
                    {
                        this.celebration.DrawWhite();
                    }
                    else
                    {
                        if (((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.FinishScreen)
                        {
                            this.Game.SceneRenderer.ClearScreen();
                        }
                        this.UpdateMenuState();
                    }
                    break;
            }
            if (this.windows.IsOpen())
            {
                this.screens.Handle(ScreenView.Background);
                this.Game.SceneRenderer.PrepareFrame(true);
                this.Game.SceneRenderer.ResetProjection();
                // The popup screen clears depth instead of drawing the HUD menu, and it draws the
                // status-bar layer after the window groups.
                if (((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.PopupScreen)
                {
                    this.Game.SceneRenderer.ClearDepth();
                }
                else if (!this.gameRules.Board.isPaused)
                {
                    this.hudLayout.DrawMenu();
                }
                this.Game.SceneRenderer.BeginSpriteBatch(false);
                for (int i = 0; i < this.windows.DesktopRoot.Collections.Count; i++)
                {
                    WindowGroup group = this.windows.DesktopRoot.Collections[i];
                    if (group != null && group != this.windows.PopupCollection && (object)group != (object)this.screens.StatBarPanel.StatusBarPanel && (object)group != (object)this.GameBoard.InGameCollection)
                    {
                        if (group.IsActive() && this.windows.GetDesktop().HasFocusHighlight)
                        {
                            this.windows.Hotkeys.Highlight(this.windows.GetDesktop().FocusedControl);
                        }
                        group.DrawWindows();
                    }
                }
                this.Game.SceneRenderer.EndSpriteBatch();
                if (((ScreenHost)this.screens).CurrentState() == MainMenuScreen2.PopupScreen)
                {
                    this.hudLayout.DrawStatusBarLayer();
                }
                this.Game.SceneRenderer.TryEndSpriteBatch();
                this.screens.Handle(ScreenView.Middle);
                this.Game.SceneRenderer.TryDisableCrop();
                if (this.windows.PopupCollection != null)
                {
                    this.Game.SceneRenderer.BeginSpriteBatch(false);
                    if (this.windows.PopupCollection.IsActive() && this.windows.GetDesktop().HasFocusHighlight)
                    {
                        this.windows.Hotkeys.Highlight(this.windows.GetDesktop().FocusedControl);
                    }
                    this.windows.PopupCollection.DrawWindows();
                    this.Game.SceneRenderer.EndSpriteBatch();
                }
                this.screens.Handle(ScreenView.Foreground);
                this.windows.ProcessWindows();
                this.Game.SceneRenderer.FinishFrame();
            }
            if (PlatformDetector.IsDesktopOrUnset())
            {
                this.Game.SceneRenderer.DisableDepthState();
            }
        }

        /// <summary>
        /// Depth is switched off while the module host draws, and switched back on only if it was
        /// on before.
        /// </summary>
        public void DrawDefault()
        {
            bool wasInScene = this.Game.SceneRenderer.TryDisableDepth();
            this.modules.Finish(this.windows);
            if (wasInScene)
            {
                this.Game.SceneRenderer.EnableDepthState();
            }
        }

        /// <summary>
        /// Per-frame update entry. With a window open, the gamepad sticks go to the windows and
        /// EndFrame handles the rest. Without one, the stick cursor and the play update run through
        /// ProcessAchievements and DrawPlaying.
        /// </summary>
        public void BeginFrame()
        {
            this.sounds.IsSoundDisabled();
            this.awards.GetAwards().UpdateToasts();
            if (this.windows.IsOpen())
            {
                this.windows.UpdateGamePad(this.Game.inputHandler.PreviousState.ThumbSticks.Left, this.Game.inputHandler.PreviousState.ThumbSticks.Right, this.Game.inputHandler.GetStickSensitivity());
                this.EndFrame();
                return;
            }
            this.ProcessAchievements();
            this.DrawPlaying();
        }

        /// <summary>
        /// Despite the name, only updates and always returns true. During play it finishes pending
        /// moves, ticks the timer, and updates the tutorial and HUD animations. The launcher's
        /// timed step restarts while sparkles, the controller, the win animation or the tutorial
        /// are active.
        /// </summary>
        public bool DrawPlaying()
        {
            bool sparklesActive = this.sparkles.Update(1f);
            if (PlatformDetector.IsPhoneOrTablet())
            {
                this.statusOverlay.Update(false);
            }
            else
            {
                this.statusOverlay.Update(false);
            }
            switch (this.gameState)
            {
                case GameState.MainMenu:
                    return true;
                case GameState.Playing:
                    this.gameRules.FinishMove();
                    this.timer.Tick();
                    this.tutorial.Update();
                    this.hudLayout.UpdateAnimations();
                    if (sparklesActive || this.controller.IsBusy() || this.celebration.IsWhiteReady() || this.tutorial.IsTutorialActive())
                    {
                        this.Game.RestartTimedStep();
                    }
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Update path used while a window is open; returns false when the screen host is not
        /// active. During play it runs DrawPlaying for recording playback, and on phone and tablet
        /// while the in-game menu is open. BeginFrame skips DrawPlaying whenever a window is open,
        /// so this is how the game keeps updating there.
        /// </summary>
        public bool EndFrame()
        {
            this.sparkles.IsReady();
            this.modules.Update();
            if (!((ScreenHost)this.screens).IsActive())
            {
                return false;
            }
            if (this.celebration.IsWhiteReady())
            {
                this.gameRules.FinishMove();
            }
            if (PlatformDetector.IsDesktopOrUnset())
            {
                this.statusOverlay.Update(true);
            }
            else
            {
                this.statusOverlay.Update(true);
            }
            switch (this.gameState)
            {
                case GameState.MainMenu:
                    return true;
                case GameState.Playing:
                    if (this.recordingPlayer.IsPlaying())
                    {
                        this.DrawPlaying();
                        return true;
                    }
                    if (PlatformDetector.IsPhoneOrTablet() && this.windows.GetScreen() == MainMenuScreen2.InGameMenuScreen)
                    {
                        this.DrawPlaying();
                    }
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Every version notice from OnUserSelected leads to the version history when closed.
        /// </summary>
        private void OnVersionPopupClosed(MessageWindowManager.PopupResult result)
        {
            this.screens.Flush().ShowVersionHistory();
        }

        public struct CardStack
        {
            public sbyte PressedLastFrame;
            public sbyte PressedLastFrame2;
            public sbyte PressedThisFrame;
            public sbyte UpdateInterval;
        }

        public struct ButtonFlags
        {
            public bool SubmitScore;
            public sbyte AutoState;
            public sbyte ButtonId;
            public bool ShowSubmittingScore;
        }

        public struct ControllerState
        {
            public bool ManipulateGameTime;
            public CardStack Keyboard;
            public TouchDirection Results;
            public ButtonFlags ViewEndPopup;
            public AxisOffsets FadeTransit;
        }

        /// <summary>
        /// Read by SetGameState for frame pacing and by the draw, update and input switches. The
        /// constructor sets Unset, EnterUserMenus sets UserMenus and OnUserSelected sets MainMenu.
        /// SaveEndGameState stores the value so ApplyStartState can resume Playing or MainMenu.
        /// </summary>
        [System.Reflection.Obfuscation]
        public enum GameState
        {
            Unset = -1,
            Splash = 0,
            UserMenus = 1,
            MainMenu = 2,
            Playing = 3,
            Decks = 4,
            DeckGen = 5,
        }

        public enum StackSlot
        {
            NotSet = 0,
            Skip = 1,
            Setup = 2,
            Setup_Submitting = 3,
            Show_Submitting = 4,
            Score_Submit_Yes = 5,
            Show = 6,
            Finished = 7,
            Submit_No = 8,
            Submit_Sending = 9,
            Submit_Retry = 10,
        }

        public struct TouchDirection
        {
            public StackSlot Handling;
        }

        public struct AxisOffsets
        {
            public sbyte PopupReqState;
            public sbyte PopupReqType;
            public sbyte FadeState;
            public sbyte FadeStep;
        }
    }
}
