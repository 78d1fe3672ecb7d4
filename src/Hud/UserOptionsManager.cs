using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using App;
using App.Friends;
using Engine;
using GameCode = Solitaire.Core.GenClass.GameCode;


namespace Hud
{
	public class UserOptionsManager
	{
		/// <summary>
		/// The settings used in the game that can be changed by the user.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class SolUserOptions
		{
			/// <summary>
			/// Creates the options.
			/// </summary>
			public SolUserOptions()
			{
			}
			/// <summary>
			/// The version of the file
			/// </summary>
			public float FileVersion ;
			/// <summary>
			/// The modules options
			/// </summary>
			public SplashScreen2.Options ModulesOptions ;
			/// <summary>
			/// The game speed. 1 is default.
			/// </summary>
			public sbyte GameSpeed ;
			/// <summary>
			/// The camera options
			/// </summary>
			public CameraController.CameraOptions CameraOptionsStore ;
			/// <summary>
			/// The light options
			/// </summary>
			public LightingPresets.Options LightOptions ;
			/// <summary>
			/// The sets options
			/// </summary>
			public BoardManager.SetsOptions SetsOptionsStore ;
			/// <summary>
			/// The decks options
			/// </summary>
			public DeckManager.DecksOptions DeckOptionsStore ;
			/// <summary>
			/// The month of the last OCM.
			/// </summary>
			public byte OcmLastMonth ;
			/// <summary>
			/// The last 4 of the OCL year.
			/// </summary>
			public byte OcmLastYear1 ;
			/// <summary>
			/// The last 2 of the OCL year.
			/// </summary>
			public byte OcmLastYear2 ;
			/// <summary>
			/// The misc options
			/// </summary>
			public MiscOptions Misc = new MiscOptions();
			/// <summary>
			/// The scores options.
			/// </summary>
			public ScoresOptions Scores = new ScoresOptions();
			/// <summary>
			/// The menus options
			/// </summary>
			public MenuOptions Menus = new MenuOptions();
			/// <summary>
			/// The sounds options.
			/// </summary>
			public SoundOptions Sounds = new SoundOptions();
			/// <summary>
			/// Whether prompted to review app
			/// </summary>
			public bool PromptedToReviewApp ;
			/// <summary>
			/// The index of the current tip, the next tip to show. -1 to start with random tips.
			/// </summary>
			public int CurrentTipNum ;
			/// <summary>
			/// The position of the main menu tab.
			/// </summary>
			public sbyte MainMenuTabPos ;
			/// <summary>
			/// How many times the invite friends screen was clicked, since the last successfull invite.
			/// </summary>
			public int ClickedFriendsButton ;
			/// <summary>
			/// How many times the video screen was clicked, since last time marked as watched.
			/// </summary>
			public int ClickedVideoButton ;
			/// <summary>
			/// How many times the tips screen was clicked, since last time tip marked as read.
			/// </summary>
			public int ClickedTipsButton ;
			/// <summary>
			/// How many times the games panel screen was clicked, since last time game played.
			/// </summary>
			public int ClickedGamesButton ;
			/// <summary>
			/// How many times the share sol button was clicked, since last time marked as clicked.
			/// </summary>
			public int ClickedShareButton ;
			/// <summary>
			/// The timer of when the player last clicked the share button (after timer reset button pressed).
			/// </summary>
			public DateTime? ClickedShareButtonDate ;
			/// <summary>
			/// the videos type.
			/// </summary>
			public sbyte VideosType ;
			/// <summary>
			/// Whether the video has been viewed: "video for upgrade" options.
			/// </summary>
			public bool VideosViewedUpgradeVideo ;
			/// <summary>
			/// The last upgrades pack selected.
			/// </summary>
			public int UpgradesLastPackSelected ;
			/// <summary>
			/// How many times the shop screen was clicked, since last time upgrade was bought.
			/// </summary>
			public int ClickedUpgradesButton ;
			/// <summary>
			/// The last seed number of a game started and set.
			/// </summary>
			public uint LastGameSeedNumber ;
			/// <summary>
			/// How many times the DLC screen was clicked, since last time a DLC was bought.
			/// </summary>
			public int ClickedDlcButton ;
		}

		/// <summary>
		/// Data for the misc. options in the game.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class MiscOptions
		{
			/// <summary>
			/// Misc options
			/// </summary>
			public MiscOptions()
			{
			}

			/// <summary>
			/// The language used in the game.
			/// </summary>
			public string Language ;

			/// <summary>
			/// The games panel game code selected by the user.
			/// </summary>
			public GameCode GamesPanelGameCode ;

			/// <summary>
			/// The card align used in the game.
			/// </summary>
			public sbyte CardAlign ;

			/// <summary>
			/// The card spacing used in the game.
			/// </summary>
			public sbyte CardSpacing ;

			/// <summary>
			/// Whether to show the deck num cards on the solitaire
			/// </summary>
			public bool ShowDeckNumCards ;

			/// <summary>
			/// The number of undos allowed in the game.
			/// </summary>
			public sbyte UndoLevel ;

			/// <summary>
			/// The effects used on the foundations.
			/// </summary>
			public sbyte FoundationEffects ;

			/// <summary>
			/// Whether to swap mouse buttons. Only for hardware mouse - For touch there is also swap clicks setting in the game.
			/// </summary>
			public bool SwapMouseButtons ;

			/// <summary>
			/// The game power:
			/// 0 - No power on games
			/// 1 - Power on games, don't show
			/// 2 - Power on games, and show
			/// (Allowing hints and other new features)
			/// </summary>
			public sbyte Power ;

			/// <summary>
			/// Whether to show score
			/// </summary>
			public bool ShowScore ;

			/// <summary>
			/// Whether to show time.
			/// </summary>
			public bool ShowTime ;

			/// <summary>
			/// The format or style of showing the time.
			/// 0 - digital clock
			/// 1 - alarm clock
			/// </summary>
			public sbyte ShowTimeFormat ;

			/// <summary>
			/// Whether to show a clock
			/// </summary>
			public bool ShowClock ;

			/// <summary>
			/// Whether to hide the menu button in solitaire
			/// </summary>
			public bool HideMenuButton ;

			/// <summary>
			/// The blend from score (0.0) to time (1.0).
			/// </summary>
			public float ScoreTimeBlend ;

			/// <summary>
			/// The game over what to do, options:
			/// 0 - Nothing
			/// 1 - Move cards
			/// 2 - Auto kings (user prompted)
			/// 3 - Auto kings (no prompt)
			/// 4 - Auto move (user prompted)
			/// 5 - Auto move (no prompt)
			/// </summary>
			public sbyte GameOverWhatToDo ;

			/// <summary>
			/// Whether to move the cards to the deck.
			/// </summary>
			public bool GameOverMoveCards ;

			/// <summary>
			/// The game over whether and how to show text on game over:
			/// 0 - Do not show
			/// 1 - Show + any auto move options
			/// 2 - Show + random colour effect
			/// 3 - Show + colour shadow effect
			/// </summary>
			public sbyte GameOverShowText ;

			/// <summary>
			/// The battery show type:
			/// 0 - Always
			/// 1 - Low or charger is plugged in
			/// 2 - When stationary or when charging
			/// 3 - Never
			/// </summary>
			public sbyte BatteryShowType ;

			/// <summary>
			/// Whether to the battery pos:
			/// 0 - In place of the clock
			/// 1 - Top right
			/// 2 - Top action bar
			/// </summary>
			public sbyte BatteryPos ;

			/// <summary>
			/// The  battery pos throb perc - [0, 100]
			/// </summary>
			public Int32 BatteryThrobPerc ;

			/// <summary>
			/// The transparency perc of the battery thing.
			/// </summary>
			public Int32 BatteryTrans ;

			/// <summary>
			/// The 
			/// 	Power type for games.
			/// 	
			/// 	0 - before, only a game for each board card after a game played.
			/// 	1 - for any card after a card is moved.
			/// 	2 - Always power on
			/// 	3 - Never power on / off
			/// </summary>
			public byte PowerType ;

			/// <summary>
			/// Whether to show the playable moves, on games with playable moves [since this may slow down the game]
			/// </summary>
			public bool ShowPlayableMoves ;

			/// <summary>
			/// Whether to show a popup for undo, only after certain conditions
			/// </summary>
			public bool ShowUndoPopup ;

			/// <summary>
			/// Whether to show the popup for changed number of columns on the deck.
			/// </summary>
			public bool ShowFourColsDeckPopup;

			/// <summary>
			/// Fire map popup -  the game num for the game.
			/// </summary>
			public IntHolder GameAdNum;

			/// <summary>
			/// Whether to hide the menu - tablets or large phones only
			/// 0 - no
			/// 1 - overlay
			/// 2 - split screen
			/// </summary>
			public sbyte HideMenuMobile ;

			/// <summary>
			/// Whether to hide the statsbar - tablets or large phones only
			/// </summary>
			public bool HideStatsbarMobile ;

			/// <summary>
			/// Whether to hide the type: 
			/// 0 - don't hide
			/// 1 - hide the statsbar
			/// 2 - hide the whole bar under menu button
			/// </summary>
			public sbyte HideTypeMobile ;

			/// <summary>
			/// The size type of the menu 
			/// 0 - Large
			/// 1 - Medium
			/// 2 - Small
			/// </summary>
			public sbyte MenuSizeMobile ;

			/// <summary>
			/// The menu position 
			/// 0 - Top right
			/// 1 - Bottom right
			/// 2 - Top left
			/// 3 - Bottom left
			/// </summary>
			public sbyte MenuPosMobile;

			/// <summary>
			/// The overall brightness of the game mobile
			/// </summary>
			public Int32 OverallBrightnessMobile ;

			/// <summary>
			/// Whether to show the battery life but hide the clock... use as an extra option, to show only the battery life remaining
			/// </summary>
			public bool ShowBatteryMobile ;

			/// <summary>
			/// The cards brightness mobile
			/// </summary>
			public Int32 CardsBrightnessMobile ;

			/// <summary>
			/// The background brightness mobile
			/// </summary>
			public Int32 BgBrightnessMobile ;

			/// <summary>
			/// The device rotation setting for mobile
			/// </summary>
			public SettingsManager.MobileRotationMode RotationSettingMobile ;

			/// <summary>
			/// The cursor speed:
			/// -1 ultra slow (nice for a controller on a personal computer)
			/// 0 - normal
			/// 1 - ultra fast (mobile default)
			/// </summary>
			public sbyte CursorSpeed ;

			/// <summary>
			/// Whether the values had being converted from the old type.
			/// </summary>
			public bool ConvertedStats ;

			/// <summary>
			/// Whether the user has started a game yet!
			/// </summary>
			public bool StartedAGame ;

			/// <summary>
			/// Whether to show game names in English.
			/// </summary>
			public bool ShowGameNamesInEnglish ;

			/// <summary>
			/// Whether the popup has being shown (game selection).
			/// </summary>
			public bool ShowedGameNamesNativeOrEnglishPopup ;

			/// <summary>
			/// Whether to show the mini awards popups
			/// </summary>
			public bool ShowAwardsPopups ;

			/// <summary>
			/// Whether to use the legacy interface (larger action bar on mobile)
			/// </summary>
			public bool UseLegacyInterface ;

			/// <summary>
			/// Whether to hide interface icons (too much noise for some users)...
			/// </summary>
			public bool HideInterfaceIcons = false;

			/// <summary>
			/// Whether to show the popup for score reduction.
			/// </summary>
			public bool ShowScoreReductionWarning;

		}

		/// <summary>
		/// Data for the graph, pie chart, and counter, boards - All the data for the Score type screen.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class ScoresOptions
		{
			/// <summary>
			/// Scores options.
			/// </summary>
			public ScoresOptions()
			{
			}

			/// <summary>
			/// Which scores to show:
			/// 0 - local
			/// 1 - world
			/// </summary>
			public ScoresWhich Which ;

			/// <summary>
			/// The range, 0 - Today, 1 - Month, 2 - Year, 3 - All,
			/// </summary>
			public HighScores.Range Range ;

			/// <summary>
			/// Whether to auto update the world tables
			/// </summary>
			public bool UpdateAutomatically ;

			/// <summary>
			/// Whether was asked for auto update
			/// </summary>
			public bool AskedForAutoUpdate ;

			/// <summary>
			/// The friends only type: true if on.
			/// </summary>
			public bool Friends ;

			/// <summary>
			/// The scores options for devices.
			/// </summary>
			public sbyte Devices ;
		}

		/// <summary>
		/// Data for the menus.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class MenuOptions
		{
			/// <summary>
			/// Menu options.
			/// </summary>
			public MenuOptions()
			{
			}

			/// <summary>
			/// The mc type.
			/// </summary>
			public sbyte McType ;
			/// <summary>
			/// The oc type
			/// </summary>
			public sbyte OcType ;
			/// <summary>
			/// The sc pie set
			/// </summary>
			public sbyte ScPieSet ;
			/// <summary>
			/// The sc graph set
			/// </summary>
			public sbyte ScGraphSet ;
			/// <summary>
			/// The sc graph type
			/// </summary>
			public sbyte ScGraphType ;

			/// <summary>
			/// State of the game when in game over.
			/// </summary>
			public GameSession2.GameState EndGameState ;
			/// <summary>
			/// Screen of the game when in game over.
			/// </summary>
			public ScreenId EndGameScreen ;
		}

		/// <summary>
		/// Data for the game sounds.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class SoundOptions
		{
			/// <summary>
			/// Sounds options.
			/// </summary>
			public SoundOptions()
			{
			}

			/// <summary>
			/// Whether card sounds on
			/// </summary>
			public bool CardSoundsOn ;
			/// <summary>
			/// The card sounds volume out of 100.
			/// </summary>
			public float CardSoundsVol ;

			/// <summary>
			/// Whether controller sounds on
			/// </summary>
			public bool ControllerSoundsOn ;
			/// <summary>
			/// The controller sounds volume out of 100.
			/// </summary>
			public float ControllerSoundsVol ;

			/// <summary>
			/// Whether menu sounds on
			/// </summary>
			public bool MenuSoundsOn ;

			/// <summary>
			/// The menu sounds volume out of 100.
			/// </summary>
			public float MenuSoundsVol ;

			/// <summary>
			/// Whether game music on.
			/// </summary>
			public bool GameMusicOn ;
			/// <summary>
			/// The game music volume out of 100.
			/// </summary>
			public Byte GameMusicVol100 ;

			/// <summary>
			/// Whether the awards sounds are on.
			/// </summary>
			public bool AwardsSoundsOn ;

			/// <summary>
			/// The awards sounds volume
			/// </summary>
			public float AwardsSoundsVol ;
		}

		/// <summary>
		/// The options settings for a game.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class UserSingleGameOptions : Object
		{
			/// <summary>
			/// Creates the options.
			/// </summary>
			public UserSingleGameOptions()
			{
			}
			/// <summary>
			/// The game code - it's the GameCode value converted to a string.
			/// </summary>
			public String GameCode  ;
			/// <summary>
			/// The high score for the game played.
			/// </summary>
			public Int32 GameScore ;
			/// <summary>
			/// The game time deciseconds.
			/// </summary>
			public Int32 GameTimeDeciSecs ;
			/// <summary>
			/// The game options
			/// </summary>
			public GameOptions GameOptions = new GameOptions();
			/// <summary>
			/// The misc options
			/// </summary>
			public MiscGameOptions MiscOptions = new MiscGameOptions();
		}

		/// <summary>
		/// Game options for a game.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class GameOptions : Object
		{
			/// <summary>
			/// Game options.
			/// </summary>
			public GameOptions()
			{
			}

			/// <summary>
			/// The autoplay setting
			/// </summary>
			public sbyte AutoplayLevel ;
			/// <summary>
			/// The variation of the solitaire: such as num cols.
			/// </summary>
			public sbyte Variation ;
			/// <summary>
			/// The number of games played.
			/// </summary>
			public UInt32 NumPlays ;
		}

		/// <summary>
		/// Misc game options.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class MiscGameOptions : Object
		{
			/// <summary>
			/// Misc game options.
			/// </summary>
			public MiscGameOptions()
			{
			}
			/// <summary>
			/// The minimum high score to include in internet tables.
			/// </summary>
			public Int32 InternetMinHighScore  ;
		}

		/// <summary>
		/// A container for all the options saved in the game about games.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class UserAllGamesOptions
		{
			/// <summary>
			/// Creates the options.
			/// </summary>
			public UserAllGamesOptions()
			{
			}
			/// <summary>
			/// The version of the file
			/// </summary>
			public float FileVersion ;
			/// <summary>
			/// The game options for each game.
			/// </summary>
			public List<UserSingleGameOptions> Games  = new List<UserSingleGameOptions>();
		}

		/// <summary>
		/// A container for the favourite games of a user.
		/// </summary>
		[System.Reflection.Obfuscation]
		public class UserFavs
		{
			/// <summary>
			/// Creates the favourites.
			/// </summary>
			public UserFavs()
			{
			}
			/// <summary>
			/// The version of the file
			/// </summary>
			public float FileVersion ;
			/// <summary>
			/// The game codes of the favourite games.
			/// </summary>
			public List<string> GameCodes = new List<string>();
		}


		/// <summary>
		/// A container for extra data for a user, such as the game status unlocked.
		/// </summary>
		[System.Reflection.Obfuscation(ApplyToMembers=false)]
		public class UserExtraData
		{
			/// <summary>
			/// Sets game version for this solitaire game ... can be changed in a future game version ... (from 100 for unlocked)
			/// </summary>
			[System.Reflection.Obfuscation]
			public String GameVersion_1000 ;

			/// <summary>
			/// previously ExtraGameFreeDate
			/// </summary>
			[System.Reflection.Obfuscation]
			public CalendarDate DateToUnlockGame;

			/// <summary>
			/// Whether the free extra game is unlocked 
			/// </summary>
			[System.Reflection.Obfuscation]
			public BoolOneByte ExtraGameUnlocked ;

			/// <summary>
			/// Whether Algerian Patience is unlocked
			/// </summary>
			[System.Reflection.Obfuscation]
			public BoolOneByte AlgerianPatienceUnlocked ;

			/// <summary>
			/// Whether has the decks DLC installed
			/// </summary>
			[System.Reflection.Obfuscation]
			public BoolOneByte HasDecksDLC ;

			/// <summary>
			/// Creates the data.
			/// </summary>
			public UserExtraData()
			{
				SetDefaultVersion();
			}

			/// <summary>
			/// Sets up the data.
			/// </summary>
			public void SetDefaultVersion()
			{
				// The version is stored as a string in thousandths. GetGameVersion divides it by
				// 1000, so a change here changes the value every caller compares against.
				GameVersion_1000 = 7840.ToString();
			}
		}



		/// <summary>
		/// Sets up the game options
		/// </summary>
		public UserOptionsManager(GameSession2 g, User user_)
		{
			// ResetDefaults below reads the session, so the session and user must be set before it
			// runs.
			game = g;
			user = user_;
			favs = new UserFavs();
			allGames = new UserAllGamesOptions();
			allGames.Games = new List<UserSingleGameOptions>();
			gameOptions = new UserSingleGameOptions();
			// A value of -1 means no game lookup has been cached yet.
			userSinglegameOptionsLastGameCodeIndex = -1;
			ResetDefaults();
		}



		/// <summary>
		/// Scores which.
		/// </summary>
		[System.Reflection.Obfuscation]
		public enum ScoresWhich
		{
			/// <summary>
			/// The local.
			/// </summary>
			Local = 0,
			/// <summary>
			/// The world.
			/// </summary>
			World = 1
		}

		/// <summary>
		/// The game groups.
		/// </summary>
		public enum GameGroup
		{
			Group0 = 0,
			Group1 = 1,
			Group2 = 2,
			Group3 = 3,
			Group4 = 4,
			Group5 = 5,
			Group6 = 6,
			Group7 = 7,
			Group8 = 8,
			Group9 = 9
		}



		/// <summary>
		/// Sets all the options to their defaults.
		/// </summary>
		public void ResetDefaults()
		{
			options = new SolUserOptions();
			// This version must match the value that the loaders accept, or freshly saved files
			// will be rejected and deleted on the next load.
			options.FileVersion = 7f;
			options.Misc.CardAlign = 0;
			options.Misc.CardSpacing = 0;
			options.Misc.ShowDeckNumCards = true;
			options.Misc.FoundationEffects = 3;
			options.Misc.SwapMouseButtons = false;
			options.Misc.PowerType = 0;
			options.Misc.Power = 1;
			options.Misc.ShowScore = true;
			options.Misc.ShowTime = true;
			options.Misc.ShowTimeFormat = 0;
			options.Misc.ScoreTimeBlend = 0.5f;
			options.Misc.HideMenuButton = false;
			// Phones and tablets default to showing the clock, while other platforms hide it. The
			// same platform split applies below to moving cards on game over, menu sounds and
			// auto-updating scores.
			if (PlatformDetector.IsPhoneOrTablet()) { options.Misc.ShowClock = true; } else { options.Misc.ShowClock = false; }
			options.Misc.ShowAwardsPopups = true;
			options.Misc.UseLegacyInterface = false;
			options.Misc.HideInterfaceIcons = false;
			options.Misc.ShowScoreReductionWarning = true;
			options.Misc.GamesPanelGameCode = GameCode.KLON;
			options.Misc.GamesPanelGameCode = GameCode.TWEN;
			options.Misc.UndoLevel = 2;
			options.Misc.GameOverWhatToDo = 0;
			if (PlatformDetector.IsPhoneOrTablet()) { options.Misc.GameOverMoveCards = false; } else { options.Misc.GameOverMoveCards = true; }
			options.Misc.GameOverShowText = 1;
			options.Sounds.CardSoundsOn = true;
			options.Sounds.CardSoundsVol = 0.5f;
			options.Sounds.ControllerSoundsOn = true;
			// Volumes here are fractions, for example 0.2 for controller and awards sounds and 0.1
			// for menu sounds. Music is the exception and uses 50 out of 100.
			options.Sounds.ControllerSoundsVol = DefaultSoundVolume;
			if (PlatformDetector.IsPhoneOrTablet()) { options.Sounds.MenuSoundsOn = false; } else { options.Sounds.MenuSoundsOn = true; }
			options.Sounds.MenuSoundsVol = MenuSoundVolume;
			options.Sounds.AwardsSoundsOn = true;
			options.Sounds.AwardsSoundsVol = DefaultSoundVolume;
			options.Sounds.GameMusicOn = true;
			options.Sounds.GameMusicVol100 = 50;
			options.PromptedToReviewApp = false;
			// A value of -1 means tips start from a random one rather than a fixed index.
			options.CurrentTipNum = -1; //'Random_Tip'

			//defaults for new options...versions
			options.OcmLastMonth = 0;
			options.OcmLastYear1 = 0;
			options.OcmLastYear2 = 0;
			options.Menus.McType = 0;
			options.Menus.OcType = 0;
			options.Menus.ScPieSet = 0;
			options.Menus.ScGraphSet = 0;
			options.Menus.ScGraphType = 0;

			options.Menus.EndGameState = GameSession2.GameState.Unset;
			options.Menus.EndGameScreen = ScreenId.NotSet;
			// The country code comes from the session's user and is null when there is none. The
			// modules options are created with whatever value is found.
			options.ModulesOptions = new SplashScreen2.Options(game.GetUser(true)?.CountryCode);
			options.CameraOptionsStore = new CameraController.CameraOptions();
			options.LightOptions = new LightingPresets.Options();
			options.SetsOptionsStore = BoardManager.DefaultSetsOptions();
			// The default deck options depend on the cards currently loaded by the session.
			options.DeckOptionsStore = DeckManager.CreateOptions(game.GetCards());
			options.Misc.GameAdNum = new IntHolder(0); // Only for the fire map games - spacer etc.
			options.Misc.ShowUndoPopup = true;
			options.Misc.ShowFourColsDeckPopup = true;
			options.Misc.HideMenuMobile = 0; // Show
			options.Misc.HideStatsbarMobile = false; // Show
			options.Misc.HideTypeMobile = 0; // Show
			options.Misc.MenuSizeMobile = 0; // Large
			options.Misc.OverallBrightnessMobile = 100;
			options.Misc.CardsBrightnessMobile = 100;
			options.Misc.BgBrightnessMobile = 100;
			options.Misc.RotationSettingMobile = SettingsManager.MobileRotationMode.Default;
			options.Misc.ShowPlayableMoves = true;
			options.Misc.BatteryShowType = 0;
			options.Misc.BatteryPos = 0;
			options.Misc.BatteryThrobPerc = 15;
			options.Misc.BatteryTrans = 30;
			// By default the world scores for the current year are shown, without the friends
			// filter.
			options.Scores.Which = UserOptionsManager.ScoresWhich.World;
			options.Scores.Range = HighScores.Range.Year;
			options.Scores.Friends = false;
			if (PlatformDetector.IsPhoneOrTablet()) { options.Scores.UpdateAutomatically = false; } else { options.Scores.UpdateAutomatically = true; }
			options.Scores.AskedForAutoUpdate = false;
			options.UpgradesLastPackSelected = 0;
			options.ClickedFriendsButton = 0;
			options.VideosType = 0;
			options.ClickedVideoButton = 0;
			options.ClickedTipsButton = 0;
			options.ClickedGamesButton = 0;
			options.ClickedShareButton = 0;
			options.ClickedDlcButton = 0;
			options.VideosViewedUpgradeVideo = false;

			// Input defaults also apply the game speed. This sets the card move time before the
			// options are pushed to the live objects.
			ApplyInputDefaults();
			// Resetting the defaults also resets every game's options and the favourites, not just
			// the general options.
			RebuildAllGameOptions();
			favs = new UserFavs();
			// The new defaults are pushed to the camera, sets and deck objects right away so that
			// the screen matches them.
			UseUserOptionsSetup();
		}



		/// <summary>
		/// Sets the cursor and game speed defaults.
		/// </summary>
		public void ApplyInputDefaults()
		{
			options.Misc.CursorSpeed = 0;
			options.GameSpeed = 1;
			ApplyGameSpeed();
			options.Misc.ShowBatteryMobile = true;
		}



		/// <summary>
		/// Applies the game speed to the card move time.
		/// </summary>
		public void ApplyGameSpeed()
		{
			// The move time depends on both the platform and the speed. Speed 0 gives 10 on phones
			// and tablets and 7 elsewhere. Any other speed gives 16 and 12.
			if (PlatformDetector.IsPhoneOrTablet())
			{
				if (options.GameSpeed == 0)
				{
					GameSpeedHolder.SetValue(10f);
				}
				else
				{
					GameSpeedHolder.SetValue(16f);
				}
			}
			else
			{
				if (options.GameSpeed == 0)
				{
					GameSpeedHolder.SetValue(7f);
				}
				else
				{
					GameSpeedHolder.SetValue(12f);
				}
			}
		}




		/// <summary>
		/// Sets game options for all games.
		/// </summary>
		public void RebuildAllGameOptions()
		{
			// A new container with version 7 replaces the old list, so scores, times and play
			// counts are all reset.
			allGames = new UserAllGamesOptions();
			allGames.FileVersion = 7f;
			allGames.Games = new List<UserSingleGameOptions>();

			// The loop runs over a fixed 125 entries of the full game list, so that list must hold
			// at least that many. Entries with no code are logged and skipped.
			for (int i = 0; i < 125; i++)
			{
				if (game.GetGameRules().fullGameList[i].Code != GameCode.UNSET)
				{
					//Add the game if not yet added:
					AddUserSingleGameOptionsForGameCode(game.GetGameRules().fullGameList[i].Code);
				}
				else
				{
					Log2.Error("No game code for entry " + i.ToString() + ".");
				}
			}
		}

		/// <summary>
		/// Adds options in the options file for the specified the game, creates with default values the new entry.
		/// </summary>
		/// <returns><c>true</c>, if the game options was added or already exists, <c>false</c> otherwise.</returns>
		/// <param name="gameCode">Game code.</param>
		private bool AddUserSingleGameOptionsForGameCode(GameCode gameCode)
		{
			if (gameCode == GameCode.UNSET)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			// Look up the game code:
			if (game.GetGameRules().FindFullGameIndex(gameCode) < 0) { Log2.Error("Game code problem [" + gameCode.ToString() + "]"); return false; }

			// Check that there are not game options already for this game!
			if (allGames.Games.Where(x => StringExtensions.EqualsNullSafe(x.GameCode, gameCode.ToString())).FirstOrDefault() != null) { Log2.Error("Have game options already for game code " + gameCode.ToString()); return true; }

			UserSingleGameOptions item = new UserSingleGameOptions()
			{
				GameCode = gameCode.ToString(),
				MiscOptions = new MiscGameOptions(),

				// The score and time may need updating later for unlocked games:
				GameTimeDeciSecs = 0 ,
				GameScore = 0 ,

				GameOptions = new GameOptions(),
			};

			// A new entry starts at the default variation with no plays and a zero score and time.
			item.GameOptions.Variation = DefaultVariation;

			item.GameOptions.NumPlays = 0;

			allGames.Games.Add(item);

			// Special options are set after the add, because SetupSpecialGameOptions looks the
			// entry up in the list by game code.
			SetupSpecialGameOptions(gameCode);

			return true;
		}

		/// <summary>
		/// Sets up special game options (such as autoplay)...(after added to the list).
		/// </summary>
		/// <param name="gameCode">Game code.</param>
		void SetupSpecialGameOptions(GameCode gameCode)
		{
			if (game == null) { Log2.Error("No game."); return; }
			if (gameCode == GameCode.UNSET) { Log2.ReportIncorrectParameters(null); return; }

			// The lookup uses the same string form of the game code that was stored on the entry.
			UserSingleGameOptions gameOptions = allGames.Games.Where(x => x.GameCode != null && StringExtensions.EqualsNullSafe(x.GameCode, gameCode.ToString())).FirstOrDefault();
			if (gameOptions == null) { Log2.Error("No game options for " + gameCode.ToString() + "."); return; }

			// Look up the game code:
			int i = game.GetGameRules().FindFullGameIndex(gameCode);
			if (i < 0) { return; }

			// The first special flag turns on the special handling. The next three flags pick
			// autoplay once, autoplay full or level 3, checked in that order. With no flag set,
			// autoplay is off.
			if (game.GetGameRules().fullGameList[i].SuitFlags[0])
			{
				if (game.GetGameRules().fullGameList[i].SuitFlags[1]) { gameOptions.GameOptions.AutoplayLevel = AutoplayOnce; }
				else if (game.GetGameRules().fullGameList[i].SuitFlags[2]) { gameOptions.GameOptions.AutoplayLevel = AutoplayFull; }
				else if (game.GetGameRules().fullGameList[i].SuitFlags[3]) { gameOptions.GameOptions.AutoplayLevel = 3; }
				else { gameOptions.GameOptions.AutoplayLevel = NoAutoplay; }

				// These two game codes always end with autoplay off, whatever their flags say.
				if (game.GetGameRules().TryGetFullGameCode(i) == GameCode.SIRT || game.GetGameRules().TryGetFullGameCode(i) == GameCode.ALGP) { gameOptions.GameOptions.AutoplayLevel = NoAutoplay; }
			}
			else
			{
				gameOptions.GameOptions.AutoplayLevel = NoAutoplay;
			}
		}

		/// <summary>
		/// Gets the extra user options, such as the game version and the games unlocked.
		/// </summary>
		/// <returns>The user extra data.</returns>
		/// <param name="noCreate">If set to <c>true</c> no create.</param>
		public UserExtraData GetExtraData(bool noCreate = false)
		{
			// The assert fires only when creation was wanted and there is no user. In both cases a
			// missing user returns null.
			Log2.Assert(noCreate || user != null, "");
			if (user == null) { return null; }
			// The extra data is created on first use, which also sets the default version string
			// in its constructor.
			if (user.ExtraData == null) { user.ExtraData = new UserExtraData(); }
			// The extra data is stored on the user without a fixed type. Any other type is logged
			// and gives null rather than throwing a cast exception.
			if (user.ExtraData is UserExtraData) { return (UserExtraData)user.ExtraData; }
			Log2.Error("User extra data has type: " + user.ExtraData.GetType()); 
			return null;
		}

		/// <summary>
		/// Returns the extension for the options types.
		/// </summary>
		/// <returns>The extension.</returns>
		/// <param name="type">Type.</param>
		public static string GetFileExtension(UserFileKind type)
		{
			switch (type)
			{
				// Each kind of file has its own extension, so the three files for one user name
				// never clash.
				case UserFileKind.Options: return ".opn";
				case UserFileKind.AllGamesOptions: return ".gop";
				case UserFileKind.Favourites: return ".fvr";
				default: Log2.Error("Unsupported file type: " + type.ToString()); return null;
			}
		}

		string GetOptionsFullFilename(UserFileKind type, bool cloud = false)
		{
			// File names are built from the user name, so nothing can be loaded or saved until a
			// named user exists. Every loader treats a null name as a failed load.
			if (user == null || StringExtensions.IsNullOrEmpty(user.GetName())) { Log2.Error("User not setup."); return null; }

			string ext = GetFileExtension(type);
			// GetFileExtension returns null for an unsupported kind, and that null stops the name
			// from being built.
			if (StringExtensions.IsNullOrEmpty(ext)) { return null; }

			// The cloud flag is passed through. Every caller shown here uses the default local
			// file.
			return user.manager.GetUserFilePath(user.GetName(), ext, cloud, false);
		}

		/// <summary>
		/// Loads the user options. Also deletes them if defaultOn or forceUseCamelot is true.
		/// </summary>
		/// <returns><c>true</c>, if the general options loaded, otherwise <c>false</c>.</returns>
		/// <param name="defaultOn">If set to <c>true</c> default on.</param>
		/// <param name="forceUseCamelot">If set to <c>true</c> the files are deleted and defaults used.</param>
		public bool LoadAll(bool defaultOn, bool forceUseCamelot)
		{
			bool result = true;

			// Reset before loading...
			ResetDefaults();
			// Reset the favourites before loading...
			favs = new UserFavs();
				 
			// If the general options fail to load, the defaults are restored, because a failed
			// read may already have replaced the options field with null. Only this file's failure
			// is reported through the result.
			if (LoadSolOptions(defaultOn, forceUseCamelot) == false){ ResetDefaults(); result = false; }// Reset back to the defaults!

			// A missing or bad games file is not an error. The games are committed first so that
			// the list rebuilt from the full game list is complete.
			if (LoadAllGames(defaultOn, forceUseCamelot) == false) { game.GetGameRules().CommitAllGames(); RebuildAllGameOptions(); }

			// A missing or bad favourites file leaves an empty favourites set.
			if(LoadFavourites(defaultOn, forceUseCamelot) == false) { favs = new UserFavs(); }

			return result;
		}



		/// <summary>
		/// Loads the user options - general options.
		/// </summary>
		/// <returns><c>true</c>, if successful, otherwise <c>false</c>.</returns>
		/// <param name="defaultOn">If set to <c>true</c> default on.</param>
		/// <param name="forceUseCamelot">If set to <c>true</c> the files are deleted and defaults used.</param>
		public bool LoadSolOptions(bool defaultOn, bool forceUseCamelot)
		{
			string fullFilename = GetOptionsFullFilename(UserFileKind.Options);
			if (StringExtensions.IsNullOrEmpty(fullFilename)) { return false; }

			// Either flag deletes all three files and keeps defaults. LoadAllGames and
			// LoadFavourites then also take this branch and return true, so LoadAll does not
			// rebuild anything again.
			if (defaultOn || forceUseCamelot)
			{
				DataFile.DeleteFile(null, fullFilename, true);
				DataFile.DeleteFile(null, GetOptionsFullFilename(UserFileKind.AllGamesOptions), false);
				DataFile.DeleteFile(null, GetOptionsFullFilename(UserFileKind.Favourites), false);
				ResetDefaults();
				return true;
			}

			else if (DataFile.FileExists(null, fullFilename, false))
			{
				bool success;
				// The read replaces the whole options object. A null or failed result deletes the
				// file so the next start does not fail on it again.
				options = DataFile.ReadJson<SolUserOptions>(null, fullFilename, out success);
				if (options == null  || success == false) { DataFile.DeleteFile(null, fullFilename, true); return false; }
				// Only version 7 is accepted, compared with a tolerance because the value is a
				// float. Any other version deletes the file and returns false, so LoadAll falls
				// back to defaults.
				if (DesktopHelper.NearlyEqual(options.FileVersion, 7f) == false) { Log2.Error("Invalid version in options file (" + options.FileVersion.ToString() + " not " + 7f.ToString() + ")"); DataFile.DeleteFile(null, fullFilename, true); return false; }

				// The card move time depends on GameSpeed, which has just been loaded, so it is
				// applied again here.
				ApplyGameSpeed();

				// Sections that are absent from older or partial files deserialize as null, so
				// each one is created with defaults before use.
				if (options.ModulesOptions == null) { options.ModulesOptions = new SplashScreen2.Options(game.GetUser(true)?.CountryCode); }
				if (options.CameraOptionsStore == null) { options.CameraOptionsStore = new CameraController.CameraOptions(); }
				if (options.LightOptions == null) { options.LightOptions = new LightingPresets.Options(); }
				// Loaded light values are passed through Validate before use.
				options.LightOptions.Validate();
				// This line has no null check, unlike the sections above it, so it relies on the
				// sets options always being present in the file.
				options.SetsOptionsStore.EnsureSetup(); // Cannot be null 
				if (options.DeckOptionsStore == null) { options.DeckOptionsStore = new DeckManager.DecksOptions(game.GetCards(), true); }

				// Sounds fallback
				if (options.Sounds.GameMusicVol100 > 100) { options.Sounds.GameMusicOn = true; options.Sounds.GameMusicVol100 = 90; }

				// Once loading has finished, the camera, sets and deck options are pushed to their
				// live objects.
				UseUserOptionsSetup(); // Make all the settings work...

				return true;
			}

			else
			{
				// File not found...
				return false;
			}
		}

		void UseUserOptionsSetup()
		{
			// Camera and deck options are copied into the live objects. The sets options object is
			// assigned by reference, so later changes to the tracker panel's options also change
			// the stored ones.
			if (game.GetEffects() != null && options.CameraOptionsStore != null) { game.GetEffects().Options.CopyFrom(options.CameraOptionsStore); }
			else { Log2.Error("No cameras or camera options."); }

			if (game.GetTrackerPanel() != null) { game.GetTrackerPanel().setOptions = options.SetsOptionsStore; }
			else { Log2.Error("No sets."); }

			if (game.GetDecksSettings() != null && options.DeckOptionsStore != null) { game.GetDecksSettings().Options.CopyFrom(in options.DeckOptionsStore, true); }
			else { Log2.Error("No decks or deck options."); }
		}


		/// <summary>
		/// Loads the game options for all games.
		/// </summary>
		/// <returns><c>true</c>, if successful, otherwise <c>false</c>.</returns>
		/// <param name="defaultOn">If set to <c>true</c> default on.</param>
		/// <param name="forceUseCamelot">If set to <c>true</c> the file is deleted.</param>
		public bool LoadAllGames(bool defaultOn, bool forceUseCamelot)
		{
			string fullFilename = GetOptionsFullFilename(UserFileKind.AllGamesOptions);
			if (StringExtensions.IsNullOrEmpty(fullFilename)) { return false; }

			if (defaultOn || forceUseCamelot)
			{
				DataFile.DeleteFile(null, fullFilename, true);
				return true;
			}

			else if (DataFile.FileExists(null, fullFilename, false))
			{
				bool success;
				// On success the whole list is replaced, and the cached index is not reset.
				// GetCurrentGameOptions checks the cached index against the game code before
				// trusting it.
				allGames = DataFile.ReadJson<UserAllGamesOptions>(null, fullFilename, out success);
				if (allGames == null || success == false) { DataFile.DeleteFile(null, fullFilename, true); return false; }
				// A version mismatch deletes the file and returns false. LoadAll then rebuilds the
				// list with defaults.
				if (DesktopHelper.NearlyEqual(allGames.FileVersion, 7f) == false) { Log2.Error("Invalid version in all game options file (" + allGames.FileVersion.ToString() + " not " + 7f.ToString() + ")"); DataFile.DeleteFile(null, fullFilename, true); return false; }

				return true;
			}

			else
			{
				// File not found... 
				return false;
			}
		}

		/// <summary>
		/// Loads the users favourites settings.
		/// </summary>
		/// <returns><c>true</c>, if successful, otherwise <c>false</c>.</returns>
		/// <param name="defaultOn">If set to <c>true</c> to default to off.</param>
		/// <param name="forceUseCamelot">If set to <c>true</c> the file is deleted.</param>
		public bool LoadFavourites(bool defaultOn, bool forceUseCamelot)
		{
			string fullFilename = GetOptionsFullFilename(UserFileKind.Favourites);
			if (StringExtensions.IsNullOrEmpty(fullFilename)) { return false; }

			if (defaultOn || forceUseCamelot)
			{
				DataFile.DeleteFile(null, fullFilename, true);
				return true;
			}

			else if (DataFile.FileExists(null, fullFilename, false))
			{
				bool success;
				// The read replaces the favourites object. On a version mismatch the file is
				// deleted and LoadAll starts with empty favourites.
				favs = DataFile.ReadJson<UserFavs>(null, fullFilename, out success);
				if (favs == null || success == false) { DataFile.DeleteFile(fullFilename, true); return false; }
				if (DesktopHelper.NearlyEqual(favs.FileVersion, 7f) == false) { Log2.Error("Invalid version in favourties file (" + favs.FileVersion.ToString() + " not " + 7f.ToString() + ")"); DataFile.DeleteFile(fullFilename, true); return false; }

				return true;
			}

			else
			{
				// No file... 
				return false; 
			}
		}



		/// <summary>
		/// Gets the game version from the version string.
		/// </summary>
		/// <returns>The game version.</returns>
		public float GetGameVersion()
		{
			UserExtraData data = GetExtraData(false);
			if (data == null) { return 0.0f; }
			if (StringExtensions.IsNullOrEmpty(data.GameVersion_1000)) { return 0.0f; }
			int i;
			// The stored string is a whole number in thousandths, parsed with the invariant
			// culture so that device regional settings cannot change it. For example, "1500" gives
			// 1.5. Any text that does not parse gives 0, the same as a missing user or an empty
			// string.
			if (Int32.TryParse(data.GameVersion_1000, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i) == false) { return 0; }
			// Both operands are cast to float so the division keeps the fraction. Integer division
			// would turn 1500 into 1 instead of 1.5.
			return ((float)i / (float)1000);
		}



		/// <summary>
		/// Updates the user seed number.
		/// </summary>
		public void UpdateLastSeed()
		{
			// The seed is only recorded when a board exists and its seed is greater than 0. A seed
			// of 0 never replaces the stored value.
			if (game.GetGameRules().Board != null && game.GetGameRules().Board.vars.ShuffleSeed > 0 && game.GetGameRules().Board.vars.ShuffleSeed != options.LastGameSeedNumber)
			{
				options.LastGameSeedNumber = game.GetGameRules().Board.vars.ShuffleSeed;
			}
		}




		/// <summary>
		/// Copies the current settings into the options and saves all the options files.
		/// </summary>
		/// <returns><c>true</c>, if successful, otherwise <c>false</c>.</returns>
		public bool SaveAll()
		{
			// These settings could be changed in a game - so copy them from the screen to the options - 

			if (game.GetEffects() != null)
			{
				// Copy the camera
				options.CameraOptionsStore = new CameraController.CameraOptions(game.GetEffects().Options);
			}
			else
			{
				// With no live object, the saved section falls back to a fresh default so the file
				// never stores null for it. The same applies to the sets and deck sections below.
				options.CameraOptionsStore = new CameraController.CameraOptions();
			}

			if (game.GetTrackerPanel() != null)
			{
				// Copy the sets
				options.SetsOptionsStore = game.GetTrackerPanel().setOptions;
			}
			else
			{
				options.SetsOptionsStore = new BoardManager.SetsOptions();
			}

			if (game.GetDecksSettings() != null)
			{
				// The deck options are copied rather than shared, so later changes to the live
				// deck do not alter the saved object.
				options.DeckOptionsStore = new DeckManager.DecksOptions(in game.GetDecksSettings().Options, false);
			}
			else
			{
				options.DeckOptionsStore = DeckManager.CreateOptions(game.GetCards());
			}

			// The version is written each time so that the loaders' check for version 7 always
			// passes on the next start.
			options.FileVersion = 7f;
			// Saving stops at the first file that fails. Files that come after it keep their older
			// contents.
			if (SaveSolOptions(GetOptionsFullFilename(UserFileKind.Options), options) == false) { return false; }

			allGames.FileVersion = 7f;
			if (SaveAllGames(GetOptionsFullFilename(UserFileKind.AllGamesOptions), allGames) == false) { return false; }

			favs.FileVersion = 7f;
			if (SaveFavourites(GetOptionsFullFilename(UserFileKind.Favourites), favs) == false) { return false; }

			return true;
		}



		/// <summary>
		/// saves options to a file
		/// </summary>
		/// <returns><c>true</c>, if options was saved, <c>false</c> otherwise.</returns>
		/// <param name="filepath">Filepath.</param>
		/// <param name="o">O.</param>
		public static bool SaveSolOptions(string filepath, SolUserOptions o)
		{
			// Exceptions from writing are logged and turned into false, so callers only need to
			// check the result. The same holds for the other two save methods.
			if (o == null) { Log2.ReportIncorrectParameters(null); return false; }
			if (StringExtensions.IsNullOrEmpty(filepath)) { return false; }
			try
			{
				return DataFile.WriteJson<SolUserOptions>(null, filepath, o);
			}
			catch (Exception e)
			{
				Log2.LogException(e, null);
				return false;
			}
		}




		/// <summary>
		/// Saves options to a file.
		/// </summary>
		/// <returns><c>true</c>, if options was saved, <c>false</c> otherwise.</returns>
		/// <param name="filepath">Filepath.</param>
		/// <param name="o">O.</param>
		public static bool SaveAllGames(string filepath, UserAllGamesOptions o)
		{
			if (o == null) { Log2.ReportIncorrectParameters(null); return false; }
			if (StringExtensions.IsNullOrEmpty(filepath)) { return false; }
			try
			{
				return DataFile.WriteJson<UserAllGamesOptions>(null, filepath, o);
			}
			catch (Exception e)
			{
				Log2.LogException(e, null);
				return false;
			}
		}

		/// <summary>
		/// Saves options to a file.
		/// </summary>
		/// <returns><c>true</c>, if options was saved, <c>false</c> otherwise.</returns>
		/// <param name="filepath">Filepath.</param>
		/// <param name="o">O.</param>
		public static bool SaveFavourites(string filepath, UserFavs o)
		{
			if (o == null) { Log2.ReportIncorrectParameters(null); return false; }
			if (StringExtensions.IsNullOrEmpty(filepath)) { return false; }
			try
			{
				return DataFile.WriteJson<UserFavs>(null, filepath, o);
			}
			catch (Exception e)
			{
				Log2.LogException(e, null);
				return false;
			}
		}



		/// <summary>
		/// Gets the game options (SolGameOptions) for the current game.
		/// </summary>
		/// <returns>Returns the game options for the current game.</returns>
		public UserSingleGameOptions GetCurrentGameOptions()
		{
			// Every failure path returns the shared fallback object rather than null. Callers can
			// always read it, but changes made to it are not saved with any game.
			if (game == null) { Log2.Error("No game."); return gameOptions; }

			if (user == null || user.IsLoaded == false) { Log2.Error("User not loaded."); return gameOptions; }

			// The variant must be a valid index into the game rules before its code is looked up.
			if (game.GetGameRules().variant < 0 || game.GetGameRules().variant >= game.GetGameRules().GameCount) { Log2.Error("Invalid game num: " + game.GetGameRules().variant.ToString() + " [" + game.GetGameRules().GameCount.ToString() + "]"); return gameOptions; }
			// An in-memory list with the wrong version is rebuilt with defaults. This discards any
			// per-game scores and plays that the list held.
			if (DesktopHelper.NearlyEqual(allGames.FileVersion, 7f) == false) { RebuildAllGameOptions(); }

			GameCode? gameCode = game.GetGameRules().GetGameCode(game.GetGameRules().variant);
			if (gameCode == null || gameCode == GameCode.UNSET) { Log2.Error("No game code for current game."); return gameOptions; }

			string gameCodeString = gameCode.ToString();

			// This cached index is checked against the current list size before use. LoadAllGames
			// and RebuildAllGameOptions replace the list, so a stale index may point past the end
			// or at another game.
			if (userSinglegameOptionsLastGameCodeIndex >= 0 && userSinglegameOptionsLastGameCodeIndex < allGames.Games.Count)
			{
				// A cache hit still has to match the game code. Otherwise a reordered or reloaded
				// list would hand back the options of the wrong game.
				if (StringExtensions.EqualsNullSafe(gameCodeString, allGames.Games[userSinglegameOptionsLastGameCodeIndex].GameCode) == true)
				{
					return allGames.Games[userSinglegameOptionsLastGameCodeIndex];
				}
			}
			// On a cache miss this is a linear search. The index is remembered so that repeated
			// calls for the same game skip the loop.
			for (int i = 0; i < allGames.Games.Count; i++)
			{
				if (StringExtensions.EqualsNullSafe(allGames.Games[i].GameCode, gameCodeString) == true)
				{
					userSinglegameOptionsLastGameCodeIndex = i;
					return allGames.Games[i];
				}
			}
			// Add it - it must be a new game added since last save...
			if (AddUserSingleGameOptionsForGameCode(gameCode.Value) == false) { Log2.Error("Could not add entry"); return gameOptions; }
			// The new entry is expected at the end of the list.
			// AddUserSingleGameOptionsForGameCode returns true without adding when an entry
			// already exists, so this check stops the index from being set to some unrelated last
			// item.
			if (allGames.Games.Count == 0 || StringExtensions.EqualsNullSafe(allGames.Games[allGames.Games.Count - 1].GameCode, gameCodeString) == false) { Log2.Error("Game options were not added for game: " + gameCode.ToString()); return gameOptions; }
			userSinglegameOptionsLastGameCodeIndex = allGames.Games.Count -1 ;
			return allGames.Games[allGames.Games.Count - 1];
		}


		/// <summary>
		/// Gets the sol user options.
		/// </summary>
		/// <returns>The sol user options.</returns>
		[DebuggerStepThrough]
		public SolUserOptions GetOptions() { return options; }

		/// <summary>
		/// Gets the users favs.
		/// </summary>
		/// <returns>The users favs.</returns>
		[DebuggerStepThrough]
		public UserFavs GetFavourites() { return favs; }

		/// <summary>
		/// The user options settings
		/// </summary>
		private SolUserOptions options;
		/// <summary>
		/// The user favourites
		/// </summary>
		private UserFavs favs;

		/// <summary>
		/// The all games options, one for each game
		/// </summary>
		private UserAllGamesOptions allGames;
		/// <summary>
		/// The fallback game options settings
		/// </summary>
		private UserSingleGameOptions gameOptions;
		/// <summary>
		/// The index of where to find the game options for a game, quick map
		/// </summary>
		private int userSinglegameOptionsLastGameCodeIndex;

		/// <summary>
		/// The time to move a card, set from the game speed
		/// </summary>
		public FloatHolder GameSpeedHolder = new FloatHolder(1f);
		///<summary>
		///The game session, contains all the data for the program
		///</summary>
		private GameSession2 game;
		/// <summary>
		/// The user the options belong to.
		/// </summary>
		private User user;

		/// <summary>
		/// The types of options saved by the game.
		/// </summary>
		public enum UserFileKind
		{
			/// <summary>
			/// General options.
			/// </summary>
			Options = 0,
			/// <summary>
			/// Game options.
			/// </summary>
			AllGamesOptions = 1,
			/// <summary>
			/// Favourites options.
			/// </summary>
			Favourites = 2
		}

		/// <summary>
		/// The maximum highlight count.
		/// </summary>
		public const int MaxHighlightCount = 64;
		/// <summary>
		/// The default deck index.
		/// </summary>
		public const int DefaultDeckIndex = 0;
		/// <summary>
		/// The default slot.
		/// </summary>
		public const int DefaultSlot = 0;
		/// <summary>
		/// Autoplay off.
		/// </summary>
		public const int NoAutoplay = 0;
		/// <summary>
		/// Autoplay level 1.
		/// </summary>
		public const int AutoplayOnce = 1;
		/// <summary>
		/// The default variation.
		/// </summary>
		public const int DefaultVariation = 0;
		/// <summary>
		/// Autoplay level 2.
		/// </summary>
		public const int AutoplayFull = 2;
		/// <summary>
		/// The default menu sounds volume.
		/// </summary>
		internal const float MenuSoundVolume = 0.1f;
		/// <summary>
		/// The default controller and awards sounds volume.
		/// </summary>
		internal const float DefaultSoundVolume = 0.2f;
	}
}
