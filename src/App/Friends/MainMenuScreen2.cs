/*
 * Builds and hosts the menu's sub-panels, links them to the game session, and reports whether they
 * all set up. The constructor runs first: it stores the launcher and session, creates every panel,
 * and wires the options menu and deck screens to the session through delegates. Most of those
 * delegates capture the session parameter and check it for null. IsReady then registers each panel
 * under a ScreenId and sets up the composite menus, returning false if any step fails.
 * UpdateScreen and ResetPanels later act on the composite panels and on whichever screen the base
 * host reports as current, and the typed accessors assert before returning their panel.
 */
using System.Collections.Generic;
using Hud;
using Core;
using Engine;
using CardsCore;

namespace App.Friends
{
    /// <summary> Program. </summary>
    public class MainMenuScreen2 : ScreenHost
    {
        /// <summary> Program state type. </summary>
        /// <param name="launcher">Program.</param>
        /// <param name="splash">Core.</param>
        /// <param name="session">Game Parameters.</param>
        /// <param name="windows">Engine.</param>
        /// <param name="userCallback">Game program.</param>
        /// <param name="messageHandler">Channel.</param>
        public MainMenuScreen2(GameLauncher launcher, SplashScreen2 splash, GameSession2 session, MessageWindowManager windows, UserMenu.UserCallback userCallback, UserMenu.MessageHandler messageHandler) : base(launcher, windows, false)
        {
            // Created before anything else. GetCallbacks hands out this same instance, and no
            // shown code reassigns the private field, so it is non-null for the host's lifetime.
            callbacks = new ScreenCallbacks();

            // Must be set before the panels are built, because the ToolbarPanel construction below
            // reads program.Session.
            program = launcher;
            Log2.Assert(program != null, "No program");

            // Must be set before the composite menus are built, because the OptionsMenu,
            // DecksPanel and MessagePanel arguments read game.GetTrackerPanel(),
            // game.GetInputDevices() and game.GetGame().Session.
            game = session;
            Log2.Assert(game != null, "No game");

            // Every panel gets the session plus this host. Order matters only where later code
            // reads an earlier field: OptionsPanel, DisplayPanel and SoundsPanel must exist before
            // the AddSubScreen calls at the end bind their methods as delegates.
            MainPanel = new Screens.GameplayMenuScreen(session, this);
            GamePanel = new Screens.MainMenuScreen(session, windows, this);
            ScorePanel = new Screens.StatisticsScreen(session, this);
            StatsPanel = new Screens.ScoresMenu(session, this);
            // Unlike its siblings, this panel takes the awards data fetched from the session's
            // graphics, so the session must already have graphics available here.
            AwardsPanel = new Screens.AwardsScreen(this, session.GetGraphics().GetAwards());
            AboutPanel = new DeckGenerator.MainScreen(session, this);
            // HelpPanel, PausePanel and the three option panels also receive the window manager,
            // which the other panels do not.
            HelpPanel = new Screens.HelpScreen(session, windows, this);
            PausePanel = new Screens.GameScreen(session, windows, this);
            FriendsPanel = new Screens.GameOverScreen(session, this);
            OptionsPanel = new Screens.OptionsScreen(session, windows, this);
            DisplayPanel = new Screens.DisplayOptionsScreen(session, windows, this);
            SoundsPanel = new Screens.SoundOptionsScreen(session, windows, this);
            GameOverPanel = new Screens.GameMenuScreen(session, this);
            VideoPanel = new Screens.VideosScreen(session, this);
            PlayerPanel = new Screens.MusicPlayerScreen(session, this);
            DebugPanel = new Screens.SessionMenuScreen(session, this);
            PopupPanel = new Screens.UndoCheatScreen(session, this);
            DlcOffersPanel = new Screens.PackShopScreen(session, this);
            DlcCodePanel = new Screens.CodeEntryScreen(session, this);
            FinishPanel = new Screens.GameVideoScreen(session, this);
            StatBarPanel = new Screens.StatBarController(session, this);
            InfoPanel = new Screens.NullPurchaseScreen(session, this);
            FriendsListPanel = new Screens.FallbackScreen(session, this);

            // Built from the launcher rather than the session, with null as its second argument.
            GameAdsPanel = new Screens.GameAdScreen(launcher, null, this);

            // Created before OptionsMenu because OptionsMenu takes it as a constructor argument.
            // If the text lookup returns null, the ?. passes a null key instead of throwing.
            CountryScoresPanel = new UserMenu(
                launcher,
                splash,
                this,
                windows,
                userCallback,
                messageHandler,
                LanguageManager.FetchText("Country_Note_Scores")?.GetKey(),
                true
                );

            // The many boolean arguments are positional, and their meaning is fixed by the
            // OptionsMenu constructor, so reordering them would silently move a feature flag. For
            // example, on a phone or tablet each of the four !IsPhoneOrTablet() arguments becomes
            // false. The delegates capture the session parameter, except the close action, which
            // reads the game field.
            OptionsMenu = new OptionsMenu(
                launcher,
                splash,
                this,
                windows,
                CountryScoresPanel,
                game.GetTrackerPanel(),
                game.GetInputDevices(),
                true,
                !PlatformDetector.IsPhoneOrTablet(),
                false,
                !PlatformDetector.IsLegacyDevice(),
                !PlatformDetector.IsPhoneOrTablet(),
                true,
                PlatformDetector.IsDesktopOrUnset(),
                !PlatformDetector.IsRestricted(),
                true,
                !PlatformDetector.IsPhoneOrTablet(),
                true,
                false,
                true,
                true,

                new Screens.OptionsScreen2.OptionsProvider(() => { return session.GetModuleOptions(); }),

                new Screens.OptionsScreen2.OverlayModeCheck(() =>
                {
                    // Overlay mode counts as active only while a session exists and its state is
                    // MainMenu. During play this check returns false.
                    return
                        (session != null) &&
                        (session.GetGameState() == GameSession2.GameState.MainMenu);
                }),

                new Screens.OptionsScreen2.HybridModeCheck(() => { return PlatformDetector.IsHybridModeSupported(); }),

                new Screens.OptionsScreen2.CloseAction(() => { game?.GetGameRules()?.ApplyCurrentLayout(); }),

                new Screens.OptionsScreen2.CloseGuard(() =>
                {
                    // Without a session the close is refused with false. Otherwise the deck view
                    // is reset before true is returned, so the reset always happens before the
                    // menu closes.
                    if (session == null) return false;

                    session.ResetDeckView();

                    return true;
                }),

                new Screens.BoardsScreen.BusyChangedHandler((bool busy) =>
                {
                    // Busy changes are dropped when there is no session. Otherwise the flag goes
                    // to the session's clear colour.
                    if (session == null) return;
                    session.UpdateClearColour(busy);
                }),

                new OptionsMenu.AreaChangedHandler((in Dimension area, bool flag) =>
                {
                    // The area is passed by readonly reference straight through to the session's
                    // menu-card drawing, together with the flag.
                    if (session == null) return;
                    session.DrawMenuCards(in area, flag);
                }),

                new Screens.CameraSettingsPanel.CameraSettingProvider(() =>
                {
                    // Returns null with no session, so the camera panel must cope with a null
                    // effects object.
                    if (session == null) return null;

                    return session.GetEffects();
                }),

                new Screens.CameraSettingsPanel.SettingsChangedHandler(() =>
                {
                    // The true argument is forwarded on every settings change. Nothing happens
                    // without a session.
                    if (session != null) session.UpdateCamera(true);
                }),

                new Screens.LightingScreen.OptionsProvider(() =>
                {
                    // Lighting options are read only when both a session and a user exist. Either
                    // missing gives null rather than an exception.
                    if (session == null || (session.GetUser(false) == null)) return null;
                    return session.GetOptions(false).LightOptions;
                }),

                new Screens.LightingScreen.ChangedAction(() =>
                {
                    // Relighting runs after every lighting change, but only when a session exists.
                    if (session != null) session.ApplyLighting(true);
                }),

                new Screens.BoardsScreen.BoardSetProvider(() =>
                {
                    // The board set comes from the session's tracker panel, the same object passed
                    // positionally to OptionsMenu above, or null with no session.
                    if (session == null) return null;

                    return session.GetTrackerPanel();
                }),
                null,
                new Screens.KeyHelpScreen.EntriesProvider(BuildKeyEntries),
                new Screens.KeyHelpScreen.BackAction(ShowMouseControlsHelp)
                );

            // Must follow OptionsMenu, which it receives. The three providers use ?. so each
            // returns null, not throwing, when the session is missing.
            DecksPanel = new DeckScreens(
                this,
                splash,
                OptionsMenu,
                game.GetInputDevices(),
                true,
                new DeckScreens.CardsProvider(() => { return session?.GetCards(); }),
                new DeckScreens.DeckProvider(() => { return session?.GetDecksSettings(); }),
                new DeckScreens.LoadCardsProvider(() => { return session?.GetDeckFactory(); }),

                new Screens.DeckGenScreen.ScreenFallback(()=>
                {
                    // Same fallback as the options close guard: false with no session, otherwise
                    // reset the deck view and report true.
                    if (session == null) return false;

                    session.ResetDeckView();

                    return true;
                }),

                new Screens.PublishDeckScreen.UserNameProvider(() => { return session?.GetUser(true)?.GetDisplayName(true); }),
                new Screens.PublishDeckScreen.CountryCodeProvider(() => { return session?.GetUser(true)?.CountryCode; }),
                true,
                true,
                LanguageManager.FetchText("Decks_Lock4ColsMessageSol")?.GetKey(),

                new Screens.DeckEditorScreen.DeckChangedHandler((name, kind) =>
                {
                    // Each deck change with a name and kind is forwarded to the session to show a
                    // deck offer, and ignored when no session exists.
                    if (session == null) return;

                    session.ShowDeckOffer(name, kind);
                })
                );

            // Created before ToolbarPanel, which takes this instance as its second argument.
            MessagePanel = new ContactsNavigator(this, null, game.GetGame().Session);

            // The user-name provider here yields null when there is no session or no user. The
            // numeric and enum arguments are passed through as they stand.
            ToolbarPanel = new RecommendController(
                this,
                MessagePanel,
                new Screens.RecommendScreen.CodeProvider(() => { return session?.GetUser(true)?.GetDisplayName(true); }),
                GameAdCarousel.Game2.Solitaire3D,
                7.84f,
                program.Session
                ,null);

            // Each entry binds six methods of one panel as delegates, so the panel fields must be
            // non-null by now. The ScreenId statics used as Ids are initialised before any
            // instance constructor runs, so they are already set.
            OptionsMenu.GetOptionsPage(false).AddSubScreen(
                new Screens.OptionsScreen2.SubScreenEntry()
                {
                    Id = GeneralOptionsScreen,

                    Label = new Screens.OptionsScreen2.LocalizedText("Main", "Options_MainTitleShort"),
                    SecondaryLabel = new Screens.OptionsScreen2.LocalizedText("General Options", "Options_MainTitle"),

                    OnLayout = OptionsPanel.PopulateLayout,
                    OnActivated = OptionsPanel.ApplyData,
                    OnSelected = OptionsPanel.Update,
                    OnInput = OptionsPanel.HandleEvent,
                    OnButtonPress = OptionsPanel.Dispatch,
                    OnClosing = OptionsPanel.TryClose
                }
                );

            // Same shape as the general options entry, except that closing is decided by
            // DisplayPanel.GetDefaultFlag.
            OptionsMenu.GetOptionsPage(false).AddSubScreen(
                new Screens.OptionsScreen2.SubScreenEntry()
                {
                    Id = DisplayOptionsScreen,
                    Label = new Screens.OptionsScreen2.LocalizedText("Display", "Options_DisplayTitleShort"),
                    SecondaryLabel = new Screens.OptionsScreen2.LocalizedText("Display Options", "Options_DisplayTitle"),

                    OnLayout = DisplayPanel.ApplyLayout,
                    OnActivated = DisplayPanel.ApplyData,
                    OnSelected = DisplayPanel.Update,
                    OnInput = DisplayPanel.HandleEvent,
                    OnButtonPress = DisplayPanel.Dispatch,
                    OnClosing = DisplayPanel.GetDefaultFlag
                }
                );

            // The third and last sub-screen on the page obtained with GetOptionsPage(false). Its
            // closing is decided by SoundsPanel.ExitWithResult.
            OptionsMenu.GetOptionsPage(false).AddSubScreen(
                new Screens.OptionsScreen2.SubScreenEntry()
                {
                    Id = SoundsOptionsScreen,
                    Label = new Screens.OptionsScreen2.LocalizedText("Sounds", "Options_SoundsTitleShort"),
                    SecondaryLabel = new Screens.OptionsScreen2.LocalizedText("Sounds", "Options_SoundsTitle"),

                    OnLayout = SoundsPanel.ApplyLayout,
                    OnActivated = SoundsPanel.ApplyData,
                    OnSelected = SoundsPanel.Update,
                    OnInput = SoundsPanel.HandleEvent,
                    OnButtonPress = SoundsPanel.Dispatch,
                    OnClosing = SoundsPanel.ExitWithResult
                }
                );
        }




        /// <summary> None option. </summary>
        public static readonly ScreenId NoneScreen = new ScreenId("NONE");
        /// <summary> In intro. </summary>
        public static readonly ScreenId IntroScreen = new ScreenId("INTR");
        /// <summary> In main options. </summary>
        public static readonly ScreenId MainScreen = new ScreenId("MAIN");
        /// <summary> In about. </summary>
        public static readonly ScreenId AboutScreen = new ScreenId("ABOU");
        /// <summary> Playing game. </summary>
        public static readonly ScreenId GameScreen = new ScreenId("GAME");
        /// <summary> Scores are showing. </summary>
        public static readonly ScreenId ScoresScreen = new ScreenId("SCOR");
        /// <summary> Statistics are showing. </summary>
        public static readonly ScreenId StatsScreen = new ScreenId("STAT");
        /// <summary> Awards are showing. </summary>
        public static readonly ScreenId AwardsScreen = new ScreenId("AWAR");
        /// <summary> In pause. </summary>
        public static readonly ScreenId PauseScreen = new ScreenId("PAUS");
        /// <summary> In help. </summary>
        public static readonly ScreenId HelpScreen = new ScreenId("HELP");
        /// <summary> Showing popup. </summary>
        public static readonly ScreenId PopupScreen = new ScreenId("POPU");
        /// <summary> Friend mode played. </summary>
        public static readonly ScreenId FriendsScreen = new ScreenId("FRND");
        /// <summary> Friend mode list. </summary>
        public static readonly ScreenId FriendsListScreen = new ScreenId("FRLS");
        /// <summary> Game over. </summary>
        public static readonly ScreenId GameOverScreen = new ScreenId("GOVR");
        /// <summary> Inro a game mode. </summary>
        public static readonly ScreenId InGameMenuScreen = new ScreenId("INGM");
        /// <summary> Game finale. </summary>
        public static readonly ScreenId FinishScreen = new ScreenId("FINF");
        /// <summary> Videos. </summary>
        public static readonly ScreenId VideosScreen = new ScreenId("VIDS");
        /// <summary> Player. </summary>
        public static readonly ScreenId PlayerScreen = new ScreenId("PLYR");
        /// <summary> Debugging. </summary>
        public static readonly ScreenId DebugScreen = new ScreenId("DEBG");
        /// <summary> Design game. </summary>
        public static readonly ScreenId DesignScreen = new ScreenId("DESN");
        /// <summary> Downloadable content options. </summary>
        public static readonly ScreenId DlcOffersScreen = new ScreenId("DLCO");
        /// <summary> Downloadable content content. </summary>
        public static readonly ScreenId DlcCodeScreen = new ScreenId("DLCC");
        /// <summary> General ads. </summary>
        public static readonly ScreenId GameAdsScreen = new ScreenId("GADS");
        /// <summary> General options opening. </summary>
        public static readonly ScreenId GeneralOptionsScreen = new ScreenId("GENo");
        /// <summary> Display options opening. </summary>
        public static readonly ScreenId DisplayOptionsScreen = new ScreenId("DISo");
        /// <summary> Sound options opening. </summary>
        public static readonly ScreenId SoundsOptionsScreen = new ScreenId("SNDo");

        /// <summary> Program. </summary>
        private GameLauncher program;

        /// <summary> Game. </summary>
        private GameSession2 game;

        /// <summary> Gameplay menu. </summary>
        public Screens.GameplayMenuScreen MainPanel;

        /// <summary> Main menu. </summary>
        public Screens.MainMenuScreen GamePanel;

        /// <summary> Help. </summary>
        public Screens.HelpScreen HelpPanel;

        /// <summary> Statistics. </summary>
        public Screens.StatisticsScreen ScorePanel;

        /// <summary> Scores. </summary>
        public Screens.ScoresMenu StatsPanel;

        /// <summary> Awards. </summary>
        public Screens.AwardsScreen AwardsPanel;

        /// <summary> About. </summary>
        public DeckGenerator.MainScreen AboutPanel;

        /// <summary> Game. </summary>
        public Screens.GameScreen PausePanel;

        /// <summary> Game over. </summary>
        public Screens.GameOverScreen FriendsPanel;

        /// <summary> General options. </summary>
        public Screens.OptionsScreen OptionsPanel;

        /// <summary> Game menu. </summary>
        public Screens.GameMenuScreen GameOverPanel;

        /// <summary> Videos. </summary>
        public Screens.VideosScreen VideoPanel;

        /// <summary> Music player. </summary>
        public Screens.MusicPlayerScreen PlayerPanel;

        /// <summary> Session menu. </summary>
        public Screens.SessionMenuScreen DebugPanel;

        /// <summary> Undo cheat. </summary>
        public Screens.UndoCheatScreen PopupPanel;

        /// <summary> Display options. </summary>
        public Screens.DisplayOptionsScreen DisplayPanel;

        /// <summary> Sounds options. </summary>
        public Screens.SoundOptionsScreen SoundsPanel;

        /// <summary> Pack shop. </summary>
        public Screens.PackShopScreen DlcOffersPanel;

        /// <summary> Code entry. </summary>
        public Screens.CodeEntryScreen DlcCodePanel;

        /// <summary> Game video. </summary>
        public Screens.GameVideoScreen FinishPanel;

        /// <summary> Status bar. </summary>
        public Screens.StatBarController StatBarPanel;

        /// <summary> Purchase info. </summary>
        public Screens.NullPurchaseScreen InfoPanel;

        /// <summary> Fallback. </summary>
        public Screens.FallbackScreen FriendsListPanel;

        /// <summary> Ads. </summary>
        public Screens.GameAdScreen GameAdsPanel;

        /// <summary> Gui.</summary>
        public UserMenu CountryScoresPanel;

        /// <summary> Options menu. </summary>
        public OptionsMenu OptionsMenu;

        /// <summary> Main panel. </summary>
        public Screens.GameplayMenuScreen GetScreen()
        {
            // Each accessor follows one pattern: assert the field is set, then return it. The
            // panel fields are public and could be reassigned after construction, and the
            // assertion is what reports a null one.
            Log2.Assert(MainPanel != null, "");
            return MainPanel;
        }

        /// <summary> Main menu. </summary>
        public Screens.MainMenuScreen Start()
        {
            // UpdateScreen and ResetPanels use this accessor to reach GamePanel, so the assertion
            // covers those calls too.
            Log2.Assert(GamePanel != null, "");
            return GamePanel;
        }

        /// <summary> Statistics. </summary>
        public Screens.StatisticsScreen GetScorePanel()
        {
            // Returns ScorePanel, which holds the StatisticsScreen created in the constructor.
            Log2.Assert(ScorePanel != null, "");
            return ScorePanel;
        }

        /// <summary> Scores. </summary>
        public Screens.ScoresMenu GetStatsPanel()
        {
            // Returns StatsPanel, which holds the ScoresMenu created in the constructor.
            Log2.Assert(StatsPanel != null, "");
            return StatsPanel;
        }

        /// <summary> Awards. </summary>
        public Screens.AwardsScreen HasState()
        {
            Log2.Assert(AwardsPanel != null, "");
            return AwardsPanel;
        }

        /// <summary> Help. </summary>
        public Screens.HelpScreen ResetFlow()
        {
            Log2.Assert(HelpPanel != null, "");
            return HelpPanel;
        }

        /// <summary> About. </summary>
        public DeckGenerator.MainScreen Flush()
        {
            Log2.Assert(AboutPanel != null, "");
            return AboutPanel;
        }

        /// <summary> Game. </summary>
        public Screens.GameScreen CurrentState()
        {
            // Declared without override or new, so it hides the base host's member of the same
            // name. This one returns PausePanel, not a screen state.
            Log2.Assert(PausePanel != null, "");
            return PausePanel;
        }

        /// <summary> Game over. </summary>
        public Screens.GameOverScreen NextState()
        {
            // Returns FriendsPanel, whose type is GameOverScreen.
            Log2.Assert(FriendsPanel != null, "");
            return FriendsPanel;
        }

        /// <summary> Display options. </summary>
        public Screens.DisplayOptionsScreen PeekState()
        {
            Log2.Assert(DisplayPanel != null, "");
            return DisplayPanel;
        }

        /// <summary> General options. </summary>
        public Screens.OptionsScreen IsActive()
        {
            // Returns the general options panel whose methods the first sub-screen entry binds.
            Log2.Assert(OptionsPanel != null, "");
            return OptionsPanel;
        }

        /// <summary> Game menu. </summary>
        public Screens.GameMenuScreen IsVisible()
        {
            Log2.Assert(GameOverPanel != null, "");
            return GameOverPanel;
        }

        /// <summary> Videos. </summary>
        public Screens.VideosScreen Shutdown()
        {
            Log2.Assert(VideoPanel != null, "");
            return VideoPanel;
        }

        /// <summary> Music player. </summary>
        public Screens.MusicPlayerScreen Cleanup()
        {
            Log2.Assert(PlayerPanel != null, "");
            return PlayerPanel;
        }

        /// <summary> Session menu. </summary>
        public Screens.SessionMenuScreen GetDebugPanel()
        {
            Log2.Assert(DebugPanel != null, "");
            return DebugPanel;
        }

        /// <summary> Undo cheat. </summary>
        public Screens.UndoCheatScreen GetPopupPanel()
        {
            Log2.Assert(DebugPanel != null, "");
            return PopupPanel;
        }

        /// <summary> Pack shop. </summary>
        public Screens.PackShopScreen GetDlcOffersPanel()
        {
            Log2.Assert(DlcOffersPanel != null, "");
            return DlcOffersPanel;
        }

        /// <summary> Code entry. </summary>
        public Screens.CodeEntryScreen GetDlcCodePanel()
        {
            Log2.Assert(DlcCodePanel != null, "");
            return DlcCodePanel;
        }

        /// <summary> Game video. </summary>
        public Screens.GameVideoScreen GetFinishPanel()
        {
            Log2.Assert(FinishPanel != null, "");
            return FinishPanel;
        }

        /// <summary> Purchase info. </summary>
        public Screens.NullPurchaseScreen GetInfoPanel()
        {
            // UpdateScreen and ResetPanels reach InfoPanel through this accessor.
            Log2.Assert(InfoPanel != null, "");
            return InfoPanel;
        }

        /// <summary> Ads. </summary>
        public Screens.GameAdScreen GetGameAdsPanel()
        {
            // GameAdsPanel is also used directly by UpdateScreen and ResetPanels without going
            // through this check.
            Log2.Assert(GameAdsPanel != null, "");
            return GameAdsPanel;
        }

        /// <summary> Status bar. </summary>
        public Screens.StatBarController GetDlcFriendsPanel()
        {
            Log2.Assert(StatBarPanel != null, "");
            return StatBarPanel;
        }

        /// <summary> Gui. </summary>
        public UserMenu GetCountryScores()
        {
            Log2.Assert(CountryScoresPanel != null, "");
            return CountryScoresPanel;
        }

        /// <summary> Options menu. </summary>
        public OptionsMenu GetOptionsMenu()
        {
            // Returns the composite options menu that owns the three registered sub-screens.
            Log2.Assert(OptionsMenu != null, "");
            return OptionsMenu;
        }

        /// <summary> Deck screens. </summary>
        public DeckScreens GetDecksPanel()
        {
            // DecksPanel is assigned in the constructor after OptionsMenu, so this returns null
            // only if the field is reassigned later.
            Log2.Assert(DecksPanel != null, "");
            return DecksPanel;
        }

        /// <summary> Contacts. </summary>
        public ContactsNavigator GetMessagePanel()
        {
            Log2.Assert(MessagePanel != null, "");
            return MessagePanel;
        }

        /// <summary> Recommendation. </summary>
        public RecommendController GetToolbarPanel()
        {
            Log2.Assert(MessagePanel != null, "");
            return ToolbarPanel;
        }

        /// <summary> Screen callbacks. </summary>
        public ScreenCallbacks GetCallbacks()
        {
            // No assertion is needed: the field is private and only assigned at the start of the
            // constructor.
            return callbacks;
        }

        /// <summary> Program setup assets, Variables and timed actions.</summary>
        /// <remarks> Called one time only, directly after the program has been created. </remarks>
        public override bool IsReady()
        {
            // Starts true, and any failing step clears it. Later steps still run, so a single
            // failure does not skip the rest: if only the AboutScreen registration fails, every
            // other panel is still registered and the result is false.
            bool ready = true;

            // Main menu
            if (!TryEnter(IntroScreen, MainPanel)) ready = false;
            // Each TryEnter pairs the ScreenId with the panel passed beside it. The pairings as
            // written decide which panel opens for each id.
            if (!TryEnter(MainScreen, GamePanel)) ready = false;

            if (!TryEnter(StatsScreen, ScorePanel)) ready = false;
            if (!TryEnter(ScoresScreen, StatsPanel)) ready = false;
            if (!TryEnter(AwardsScreen, AwardsPanel)) ready = false;

            if (!TryEnter(AboutScreen, AboutPanel)) ready = false;
            if (!TryEnter(HelpScreen, HelpPanel)) ready = false;

            if (!TryEnter(GameOverScreen, FriendsPanel)) ready = false;
            if (!TryEnter(InGameMenuScreen, GameOverPanel)) ready = false;

            if (!TryEnter(VideosScreen, VideoPanel)) ready = false;
            if (!TryEnter(PlayerScreen, PlayerPanel)) ready = false;

            // PauseScreen is registered against DebugPanel, and FriendsScreen further down against
            // InfoPanel, exactly as written here.
            if (!TryEnter(PauseScreen, DebugPanel)) ready = false;
            if (!TryEnter(PopupScreen, PopupPanel)) ready = false;
            if (!TryEnter(DlcOffersScreen, DlcOffersPanel)) ready = false;
            if (!TryEnter(DlcCodeScreen, DlcCodePanel)) ready = false;
            if (!TryEnter(FinishScreen, FinishPanel)) ready = false;
            if (!TryEnter(FriendsScreen, InfoPanel)) ready = false;
            if (!TryEnter(FriendsListScreen, FriendsListPanel)) ready = false;
            if (!TryEnter(GameAdsScreen, GameAdsPanel)) ready = false;

            // The composite menus are set up only after every individual panel registration has
            // been attempted.
            if (!CountryScoresPanel.ApplyAll(true)) ready = false;
            if (!OptionsMenu.Validate()) ready = false;
            if (!DecksPanel.RegisterScreens()) ready = false;

            // The toolbar is shown before the message panel it was built around.
            if (!ToolbarPanel.Show()) ready = false;

            if (!MessagePanel.Show()) ready = false;

            return ready;
        }

        /// <summary> Setup keys help .</summary>
        List<Screens.KeyHelpScreen.KeyEntry> BuildKeyEntries()
        {
            // The returned list keeps insertion order. It is handed to the key help screen through
            // the EntriesProvider delegate given to OptionsMenu.
            var entries = new List<Screens.KeyHelpScreen.KeyEntry>();

            // Some key descriptions are literal strings, while others are localised text from
            // LanguageManager.
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_NewGame"), "Control + N"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_MoveCursor"), LanguageManager.FetchText("Misc_ArrowKeys")));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_MainPress"), LanguageManager.FetchText("Misc_SpaceKey")));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_SecondaryPress"), LanguageManager.FetchText("Misc_EnterKey")));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_Undo"), "Control + Z"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_Redo"), "Control + Shift + Z"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_DeckCardKeyText"), LanguageManager.FetchText("Misc_TabKey")));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_FoundationKeyText"), "F"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_Auotplay"), "A"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_Rules"), "R"));
            // These entries come from factory methods on KeyHelpScreen, not from texts fetched
            // here. Only the options entry is given its key letter.
            entries.Add(Screens.KeyHelpScreen.CreateOptionsEntry("O"));
            entries.Add(Screens.KeyHelpScreen.CreateCameraEntry());
            entries.Add(Screens.KeyHelpScreen.CreateBoardEntry());
            entries.Add(Screens.KeyHelpScreen.CreateEditBoardEntry());
            entries.Add(Screens.KeyHelpScreen.CreateEditDeckEntry());
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_ShowScores"), "S"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_SwapButtons"), "W"));
            entries.Add(new Screens.KeyHelpScreen.KeyEntry(LanguageManager.FetchText("Keys_Pause"), "P"));

            // The fullscreen entry is added only on non-legacy devices, the same condition behind
            // the !IsLegacyDevice() flag passed to OptionsMenu.
            if (!PlatformDetector.IsLegacyDevice())
                entries.Add(Screens.KeyHelpScreen.CreateToggleFullscreenEntry());

            // Always added last, after any platform-dependent entry.
            entries.Add(Screens.KeyHelpScreen.CreateMainMenuEntry());

            return (entries);
        }

        /// <summary> Setup mouse control help. </summary>
        void ShowMouseControlsHelp()
        {
            // GetKey is called without ?. here, so every text lookup in this method must return
            // non-null.
            var left = LanguageManager.FetchText("Misc_LeftMouseButton").GetKey();
            var right = LanguageManager.FetchText("Misc_RightMouseButton").GetKey();
            var quickMoves = LanguageManager.FetchText("Keys_MouseControlsQuickMoves").GetKey();
            var dragCards = LanguageManager.FetchText("Keys_MouseControlsDragCrards").GetKey();
            var swap = LanguageManager.FetchText("Keys_MouseControlsSwap").GetKey();

            var text = "";

            // The swap option decides which button gets which action. When swapped, the left
            // button lists quick moves and the right lists card dragging. Unswapped, the two are
            // reversed. The swap hint always ends the text after a blank line.
            if (game.GetOptions(false).Misc.SwapMouseButtons)
            {
                text = left + ": " + quickMoves + "\n" +
                    right + ": " + dragCards + "\n\n" +
                    swap;
            }
            else
            {
                text = left + ": " + dragCards + "\n" +
                    right + ": " + quickMoves + "\n\n" +
                    swap;
            }

            // Reached as the key help screen's BackAction, so the message window opens from there.
            game.GetWindows(false).ShowMessage(
                LanguageManager.FetchText("Keys_MouseControlsMessageTitle").GetKey(),
                text
                );
        }

        /// <summary> Show screen. </summary>
        public override void OnShow()
        {

        }

        /// <summary> Opening check. </summary>
        public override void OnInput(ScreenId state) { }

        /// <summary> Closing a choice. </summary>
        public override void OnHide()
        {
            // Hiding this host refreshes the desktop's collections. Showing it, and the other
            // overrides here, do nothing.
            Screen.GetDesktop().RefreshCollections();
        }

        /// <summary> Closing check. </summary>
        public override void OnState(ScreenId state) { }

        /// <summary> Opening a choice. </summary>
        public override void OnExit()
        { }

        /// <summary> Update screen. </summary>

        public bool UpdateScreen()
        {
            // Each composite panel is null-checked, unlike IsReady, which calls them directly. A
            // missing panel is skipped and does not count as a failure.
            bool ok = true;

            if (CountryScoresPanel != null)
                if (!CountryScoresPanel.IsAvailable())
                    ok = false;

            if (OptionsMenu != null)
                if (!OptionsMenu.IsReady())
                    ok = false;

            if (DecksPanel != null)
                if (!DecksPanel.ValidateCurrentScreen())
                    ok = false;

            // base.CurrentState() is used on purpose. The unqualified name would call this class's
            // own CurrentState, which returns PausePanel instead of the host's current screen id.
            if (base.CurrentState() == MainScreen)
            {
                Start().RefreshNewBadge();
            }

            else if (base.CurrentState() == FriendsScreen)
            {
                // On the friends screen the info panel's IsVisible is called, and its result does
                // not affect ok.
                GetInfoPanel().IsVisible();
            }

            else if (base.CurrentState() == DlcOffersScreen)
            {
                GetDlcOffersPanel().GetController(false);
            }

            // A separate if, not part of the chain above. Of the screen-specific steps, only a
            // failed ad display changes the result.
            if (base.CurrentState() == GameAdsScreen)
            {
                if (!GameAdsPanel.TryShow())
                    ok = false;
            }

            return (ok);
        }
        /// <summary> Reset panels. </summary>

        public void ResetPanels()
        {
            // The composite panels are null-checked, but the three calls after them go through
            // accessors that assert their panels exist.
            if (CountryScoresPanel != null)
                CountryScoresPanel.Reset();

            if (OptionsMenu != null)
                OptionsMenu.Tick();

            if (DecksPanel != null)
                DecksPanel.ResetCardsScreen();

            Start().ClearNewBadge();
            GetInfoPanel().OnResize();
            GetDlcOffersPanel().StopVideo();

            // Ad pictures are cleared only when the host's current screen is the ads screen, read
            // from the base as in UpdateScreen.
            if (base.CurrentState() == GameAdsScreen)
                GameAdsPanel.ClearPictures();
        }

        // Sub states

        /// <summary> Screen callbacks. </summary>
        ScreenCallbacks callbacks;

        /// <summary> Recommendation. </summary>
        public RecommendController ToolbarPanel;

        /// <summary> Deck screens. </summary>
        public DeckScreens DecksPanel;



        /// <summary> Contacts. </summary>
        public ContactsNavigator MessagePanel;


        /// <summary> Screen callbacks. </summary>
        public class ScreenCallbacks
        {
            public void ClearCallbacks()
            {


            }

            /// <summary> Handle callback. </summary>
            public void HandleCallback(MessageWindowManager windows)
            {
                Log2.ReportNotImplemented(null);
            }
        }

    }
}
