/*
 * Migrates one old binary user file, plus its optional .fav and .sta companions, into the current
 * per-user files. Convert checks the old file's size against what ObjectCopier reports for
 * UserFileRecord, reads the record through the encryptor, and validates version and field ranges.
 * It then registers a user with the user manager before writing options, favourites and stats, in
 * that order. The private structs are Pack=1 sequential mirrors of the old layout, so their field
 * order, types and array lengths decide both the size check and where every value is read from.
 * Once the user is saved, an exception while building or saving options, or while reading a
 * favourite entry, is logged and the method still returns true.
 */
namespace Hud
{
	using System;
	using System.Globalization;
	using System.Runtime.InteropServices;


	//*************************************************
	// This class converts files from an old format to the latest format.
	// It should basically never be called, but we leave it so old users can be caught up if they haven't played for a while.

	public static class UserFileConverter
	{
		//*************************************************
		// Version of the old user file that can be converted.
		private const float OldFileVersion = 4.3f;

		//*************************************************
		// Convert old user file to the latest version of solitaire. Returns true if conversion done.
		public static bool Convert(App.AppGame game, App.Friends.SplashScreen2 splash, App.Friends.UserManager userManager, App.Encryptor encryptor, string oldFilePath, string newFilePath)
		{
			// No old file means nothing to convert, so false is returned before any other check
			// runs.
			if (!DataFile.FileExists(oldFilePath, true))
				return false;

			if (DataFile.FileExists(newFilePath, false))
			{
				//*************************************************
				// Do not overwrite new style file.
				App.Log2.Error("New user file exists already: " + newFilePath);
				return false;
			}

			//*************************************************
			// Get file size to do initial checks.
			UserFileRecord sol;
			sol = new UserFileRecord();
			// The old file must be exactly 16 bytes longer than numSol, so adding, removing or
			// resizing any field in the structs below makes every old file fail the size test that
			// follows.
			long numSol = ObjectCopier.GetStructSize(sol);

			System.Nullable<long> numFi = DataFile.GetFileSize(oldFilePath, true);
			if (!numFi.HasValue)
			{
				App.Log2.Error("Cannot get old user file size.");
				return false;
			}
			if (numFi.Value != numSol + 16)
			{
				//*******************
				// We have to just check the size before we can load the file and get the version.
				App.Log2.DebugMessage("UI: " + ObjectCopier.GetStructSize(sol).ToString());
				App.Log2.DebugMessage("IO: " + ObjectCopier.GetStructSize(default(UserOptionsRecord)).ToString());
				App.Log2.DebugMessage("DO: " + ObjectCopier.GetStructSize(default(DecksRecord)).ToString());
				App.Log2.DebugMessage("CO: " + ObjectCopier.GetStructSize(default(CameraRecord)).ToString());
				App.Log2.DebugMessage("LO: " + ObjectCopier.GetStructSize(default(LightRecord)).ToString());
				App.Log2.DebugMessage("SO: " + ObjectCopier.GetStructSize(default(SetsRecord)).ToString());
				App.Log2.DebugMessage("MO: " + ObjectCopier.GetStructSize(default(GameOptionsRecord)).ToString());
				App.Log2.DebugMessage("PO: " + ObjectCopier.GetStructSize(default(PrintRecord)).ToString());
				App.Log2.DebugMessage("MO: " + ObjectCopier.GetStructSize(default(MenusRecord)).ToString());
				App.Log2.DebugMessage("DO: " + ObjectCopier.GetStructSize(default(PathsRecord)).ToString());

				App.Log2.Error("Old file size " + numFi.Value.ToString() + " != " + numSol.ToString() + " + " + 16.ToString());
				return false;
			}

			//*************************************************
			if (encryptor == null)
			{
				// The encryptor is checked only after the size test, so a wrongly sized file is
				// rejected even when no encryptor is set up.
				App.Log2.Error("Encryption not setup.");
				return false;
			}

			// ReadStructFromFile fills sol in place through ref; a false result ends the
			// conversion with no error logged here.
			if (!encryptor.ReadStructFromFile(oldFilePath, ref sol))
				return false;

			//*************************************************
			// Check fields seem OK.
			// Check version is fairly close.
			if (!App.DesktopHelper.NearlyEqual(sol.FileVersion, OldFileVersion))
			{
				// NearlyEqual is used because FileVersion is a float and 4.3 has no exact binary
				// form, so an exact comparison could fail on a value written as 4.3.
				App.Log2.Error("Cannot convert user file with version of " + sol.FileVersion.ToString() + ".");
				return false;
			}

			// Check other things which will cause a crash or errors.
			if (sol.ContentLength == 0 || sol.FileVersion < 2 || sol.FileVersion >= 7 ||
				sol.Options.ClickedDlcButton < 0 ||
				sol.Options.CameraRecord.Current < 0 || sol.Options.CameraRecord.Current > 12)
			{
				// Rejected here, before any user is created: a zero ContentLength, which later
				// becomes the large user id, a negative ClickedDlcButton, or a camera Current
				// outside 0 to 12 inclusive.
				App.Log2.Error("Problem in old user file.");
				return false;
			}

			//*************************************************
			// Version number.
			string verText = ObjectCopier.BytesToCString(sol.Options.ReservedBytes10);
			// The game version is stored as text in the 10-byte ReservedBytes10 field; empty text
			// ends the conversion without a log.
			if (App.StringExtensions.IsNullOrEmpty(verText))
				return false;
			int verNum;
			// Parsing uses the invariant culture and integer style, so surrounding whitespace and
			// a leading sign are allowed, and the device locale has no effect on the result.
			if (!int.TryParse(verText, NumberStyles.Integer, CultureInfo.InvariantCulture, out verNum))
			{
				App.Log2.Error("Could not parse game version text: " + verText);
				return false;
			}
			// Accepted range is 2000 to 6999; 4300, for example, passes and later becomes
			// gameVersion 4.3 through the division by 1000.
			if (verNum < 2000 || verNum >= 7000)
			{
				App.Log2.Error("Bad game version: " + verNum.ToString());
				return false;
			}

			//*************************************************
			// User name.
			string name = ObjectCopier.BytesToCString(sol.GameCodeBytes);
			// The user name comes from GameCodeBytes, a 34-byte buffer; an empty name rejects the
			// file.
			if (App.StringExtensions.IsNullOrEmpty(name))
				return false;

			//*************************************************
			// Store code.
			string storeCode = ObjectCopier.BytesToCString(sol.SettingsPathBytes);
			// A null store code is fatal, but an empty one is allowed and leaves storeName null,
			// so the user is created without a store name.
			if (storeCode == null)
				return false;
			string storeName = null;
			// The code is resolved to a name only when a splash screen with a loading screen is
			// available; then an unknown code that yields an empty name rejects the file, and
			// otherwise storeName stays null even for a non-empty code.
			if (App.StringExtensions.IsNotNullOrEmpty(storeCode) && splash != null && splash.LoadingScreen != null)
			{
				storeName = splash.LoadingScreen.GetNameByCode(storeCode);
				if (App.StringExtensions.IsNullOrEmpty(storeName))
					 return false;
			}

			//*************************************************
			// Time stuff.
			uint time = ((uint)sol.Options.VersionBytes[0] << 24) + ((uint)sol.Options.VersionBytes[1] << 16) + ((uint)sol.Options.VersionBytes[2] << 8) + sol.Options.VersionBytes[3];
			// The time value built just above reads the four VersionBytes as a big-endian unsigned
			// number: bytes 01 02 03 04 give 0x01020304, which is 16909060.
			UserOptionsManager.UserExtraData extraData = new UserOptionsManager.UserExtraData();

			//*************************************************
			// Setup user info.
			App.Friends.User UserInfo = new App.Friends.User(game, splash, null, name, null, storeName, time, extraData);
			// The user keeps the old file version, while the options file written below is stamped
			// 7.
			UserInfo.fileVersion = sol.FileVersion;
			UserInfo.gameVersion = verNum / 1000F;

			// ContentLength becomes the user id; a rejected id stops conversion before the user is
			// saved.
			if (!UserInfo.TrySetUserIdLarge(sol.ContentLength))
				return false;

			// Every step after this one runs only once the user is saved, and none of them returns
			// false.
			if (!userManager.SaveUser(UserInfo, false, true))
				return false;

			// For sta files.
			string fileHint = PathUtil.GetFileNameWithoutExtension(oldFilePath);

			//*************************************************
			// Options file.
			try
			{
				// The whole options mapping sits in one try block, so an exception while building
				// or saving solOpt is logged and the favourites and stats are still converted.
				UserOptionsRecord opt = sol.Options;
				// Values are mostly copied as they are; sbyte flags become bool through > 0, so
				// negative stored values read as false, and LightingSystem maps only 1 to system 1
				// and everything else to 0. For decks, only the first ten of the sixteen card-back
				// slots are carried over, and the current desktop deck name is always set to
				// "Belgian 1" rather than read from the file.
				UserOptionsManager.SolUserOptions solOpt = new UserOptionsManager.SolUserOptions()
				{
					// File version.
					FileVersion = 7f,

					// This nested struct needs instantiating.....
					ModulesOptions = new App.Friends.SplashScreen2.Options()
					{
						DateFormat = (App.Friends.SplashScreen2.DateFormat)opt.ReservedSByte9,
						OptionsSubScreenId = App.ScreenId.NotSet
					},

					CameraOptionsStore = new App.Friends.CameraController.CameraOptions()
					{
						Current = (short)opt.CameraRecord.Current,
					},

					LightOptions = new App.Friends.LightingPresets.Options()
					{
						ColourSet = (App.Friends.LightingPresets.ColourSet)opt.LightRecord.ColourSet,
						MainColour = new Engine.ColourRGB(
							opt.LightRecord.MainColour.Red,
							opt.LightRecord.MainColour.Green,
							opt.LightRecord.MainColour.Blue),
						System = (App.Friends.LightingPresets.System)(opt.LightRecord.LightingSystem == 1 ? 1 : 0),
						DirectionalAmbientLevel = opt.LightRecord.DirectionalAmbientLevel,
					},

					SetsOptionsStore = new App.Friends.BoardManager.SetsOptions()
					{
						// Was setup.
						Setup = true,

						CurSetDesktop = opt.SetsRecord.CurSetDesktop,
						WhichDesktop = opt.SetsRecord.WhichDesktop,
						WhichMobile = opt.SetsRecord.WhichMobile,
						CurSetPhone = opt.SetsRecord.CurSetPhone,
						CurSetTablet = opt.SetsRecord.CurSetTablet,

						UsingCustomPhoto = opt.UsingCustomPhoto > 0,

						// Image search path.
						ImageSearchPath = ObjectCopier.BytesToCString(opt.GameOptions.ImageSearchPathBytes),
					},
				};

				// Deck stuff.
				solOpt.DeckOptionsStore = new App.Friends.DeckManager.DecksOptions(null, false)
				{
					LockFourCols = (opt.DecksRecord.LockFourCols > 0),
					UserCardBacksDesktop = new string[]
					{
						opt.DecksRecord.CardBack1Desktop.ToText(), opt.DecksRecord.CardBack2Desktop.ToText(),
						opt.DecksRecord.CardBack3Desktop.ToText(), opt.DecksRecord.CardBack4Desktop.ToText(),
						opt.DecksRecord.CardBack5Desktop.ToText(), opt.DecksRecord.CardBack6Desktop.ToText(),
						opt.DecksRecord.CardBack7Desktop.ToText(), opt.DecksRecord.CardBack8Desktop.ToText(),
						opt.DecksRecord.CardBack9Desktop.ToText(), opt.DecksRecord.CardBack10Desktop.ToText(),
					},

					CurDeckNameDesktop = "Belgian 1",
					CurBackDesktop = opt.DecksRecord.CurBackDesktop,
					PublishName = ObjectCopier.BytesToCString(opt.PathsRecord.PublishName),
					PrintCardsBlurCards = (opt.PrintRecord.PrintBlurCards > 0),
					PrintCardsCardsShape = opt.PrintRecord.PrintCardsShape,
					PrintCardsImagesSize = opt.PrintRecord.PrintImagesSize,
				};
				// GameAdNum is wrapped in an IntHolder, and RotationSettingMobile takes its
				// default because the old record has no field for it; the mobile fields come from
				// the top level of UserOptionsRecord, not from GameOptions.
				solOpt.Misc = new UserOptionsManager.MiscOptions()
				{
					Language = ObjectCopier.BytesToCString(opt.GameOptions.Language),
					CardAlign = opt.GameOptions.CardAlign,
					CardSpacing = opt.GameOptions.CardSpacing,
					ShowDeckNumCards = (opt.GameOptions.ShowDeckNumCards > 0),
					UndoLevel = opt.GameOptions.UndoLevel,
					FoundationEffects = opt.GameOptions.FoundationEffects,
					SwapMouseButtons = (opt.GameOptions.SwapMouseButtons > 0),
					Power = opt.GameOptions.Power,
					ShowScore = (opt.GameOptions.ShowScore > 0),
					ShowTime = (opt.GameOptions.ShowTime > 0),
					ShowTimeFormat = opt.GameOptions.ShowTimeFormat,
					ShowClock = (opt.GameOptions.ShowClock > 0),
					HideMenuButton = (opt.GameOptions.HideMenuButton > 0),
					ScoreTimeBlend = opt.GameOptions.ScoreTimeBlend,
					GameOverWhatToDo = opt.GameOptions.GameOverWhatToDo,
					GameOverMoveCards =
						(opt.GameOptions.GameOverMoveCards > 0),
					GameOverShowText = opt.GameOptions.GameOverShowText,
					BatteryShowType = opt.GameOptions.BatteryShowType,
					BatteryPos = opt.GameOptions.BatteryPos,
					BatteryThrobPerc = opt.GameOptions.BatteryThrobPerc,
					BatteryTrans = opt.GameOptions.BatteryTrans,
					PowerType = opt.GameOptions.PowerType,
					ShowPlayableMoves =
						(opt.GameOptions.ShowPlayableMoves > 0),
					ShowUndoPopup =
						(opt.GameOptions.ShowUndoPopup > 0),
					ShowFourColsDeckPopup =
						(opt.GameOptions.ShowFourColsDeckPopup > 0),

					GameAdNum = new Engine.IntHolder(opt.GameOptions.GameAdNum),

					HideMenuMobile
						= opt.HideMenuMobile,
					HideStatsbarMobile
						= opt.HideStatsbarMobile > 0,
					HideTypeMobile
						= opt.HideTypeMobile,
					MenuSizeMobile
						= opt.MenuSizeMobile,
					OverallBrightnessMobile
						= opt.OverallBrightnessMobile,
					ShowBatteryMobile
						= opt.ShowBatteryMobile > 0,
					CardsBrightnessMobile
						= opt.CardsBrightnessMobile,
					BgBrightnessMobile
						= opt.BgBrightnessMobile,

					RotationSettingMobile = App.Friends.SettingsManager.MobileRotationMode.Default,

					CursorSpeed = opt.CursorSpeed,

				};
				// ScoresWhich and ScoresRange are cast straight to their enums, so whatever number
				// was stored is carried into the enum unchanged.
				solOpt.Scores = new UserOptionsManager.ScoresOptions()
				{
					Which = (UserOptionsManager.ScoresWhich)opt.ScoresWhich,
					Range = (App.Friends.HighScores.Range)opt.ScoresRange,
					UpdateAutomatically =
						(opt.UpdateAutomatically > 0),
					AskedForAutoUpdate =
						(opt.AskedForAutoUpdate > 0),
					Friends =
						(opt.ScoresFriends > 0),
				};
				// EndGameState and EndGameScreenId are read from the outer UserFileRecord, not
				// from opt; the int screen id is reinterpreted as uint, so -1 would become
				// 4294967295.
				solOpt.Menus = new UserOptionsManager.MenuOptions()
				{
					McType = opt.MenusRecord.McType,
					OcType = opt.MenusRecord.OcType,
					ScPieSet = opt.MenusRecord.ScPieSet,
					ScGraphSet = opt.MenusRecord.ScGraphSet,
					ScGraphType = opt.MenusRecord.ScGraphType,
					EndGameState = (GameSession2.GameState)sol.EndGameState,
					EndGameScreen = new App.ScreenId((uint)sol.EndGameScreenId)
				};
				// The old record has no controller sound fields, so controller sounds take the
				// card sound switch and volume.
				solOpt.Sounds = new UserOptionsManager.SoundOptions()
				{
					CardSoundsOn =
						(opt.GameOptions.CardSoundsOn > 0),
					CardSoundsVol = opt.GameOptions.CardSoundsVolume,
					ControllerSoundsOn =
						(opt.GameOptions.CardSoundsOn > 0),
					ControllerSoundsVol = opt.GameOptions.CardSoundsVolume,
					GameMusicOn =
						(opt.GameMusicOn > 0),
					GameMusicVol100 = opt.GameMusicVol100,
				};
				// The remaining scalars are copied one to one, with sbyte-to-bool fields again
				// using > 0.
				solOpt.OcmLastMonth = opt.OcmLastMonth;
				solOpt.OcmLastYear1 = opt.OcmLastYear1;
				solOpt.OcmLastYear2 = opt.OcmLastYear2;
				solOpt.PromptedToReviewApp =
					(opt.PromptedToReviewApp > 0);
				solOpt.CurrentTipNum = opt.CurrentTipNum;
				solOpt.MainMenuTabPos = opt.MainMenuTabPos;
				solOpt.ClickedFriendsButton =
					opt.ClickedFriendsButton;
				solOpt.ClickedVideoButton =
					opt.ClickedVideoButton;
				solOpt.ClickedTipsButton =
					opt.ClickedTipsButton;
				solOpt.ClickedGamesButton =
					opt.ClickedGamesButton;
				solOpt.VideosType =
					opt.VideosType;
				solOpt.VideosViewedUpgradeVideo =
					(opt.VideosViewedUpgradeVideo > 0);
				solOpt.UpgradesLastPackSelected =
					opt.UpgradesLastPackSelected;
				solOpt.GameSpeed = opt.GameSpeed;
				solOpt.ClickedDlcButton =
					opt.ClickedDlcButton;

				// Now write the options to disc.
				UserOptionsManager.SaveSolOptions(userManager.GetUserFilePath(fileHint, UserOptionsManager.GetFileExtension(UserOptionsManager.UserFileKind.Options), false, false), solOpt);
			}
			catch (Exception ex)
			{
				// Catching here keeps options failures from changing the return value; the
				// exception is logged after the warning.
				App.Log2.Warn("Could not save options:");
				App.Log2.LogException(ex, null);
			}

			//*************************************************
			// Fav file.
			string favFile = PathUtil.GetPathWithoutExtension(oldFilePath, false) + ".fav";
			// The favourites file sits beside the old user file with its extension replaced by
			// .fav; its absence is not an error.
			if (DataFile.FileExists(favFile, false))
			{
				FavsRecord favFi;
				favFi = new FavsRecord();
				// A failed read zeroes FavCount so the block below is skipped.
				if (!DataFile.ReadStructFromFile(favFile, ref favFi))
					favFi.FavCount = 0;

				// A count of zero or less writes no favourites file at all.
				if (favFi.FavCount > 0)
				{
					UserOptionsManager.UserFavs favsData = new UserOptionsManager.UserFavs()
					{
						FileVersion = 7f,
						GameCodes = new System.Collections.Generic.List<string>()
					};

					// Each favourite is a fixed 5-byte slot in FavCodes, so the 1000-byte buffer
					// holds 200 entries: entry 3 is copied from bytes 15 to 19.
					for (int gameNum = 0; gameNum < favFi.FavCount; gameNum ++)
					{
						try
						{
							byte[] rec = new byte[5];
							// When FavCount exceeds 200, Array.Copy throws for each slot past the
							// end; the catch below logs it and the loop goes on, so only the
							// readable codes are saved.
							Array.Copy(favFi.FavCodes, gameNum * 5, rec, 0, 5);

							string gameCodeRec = ObjectCopier.FromAsciiBytes(rec, true);
							favsData.GameCodes.Add(gameCodeRec);
						}
						catch (Exception ex)
						{
							App.Log2.LogException(ex, null);
						}
					}

					// Favourites are written next to newFilePath with the favourites extension,
					// while options and stats go through userManager.GetUserFilePath with the hint
					// taken from the old file name.
					UserOptionsManager.SaveFavourites(PathUtil.GetPathWithoutExtension(newFilePath, false) + UserOptionsManager.GetFileExtension(UserOptionsManager.UserFileKind.Favourites), favsData);
				}
			}

			//*************************************************
			// Stats file.
			string staFile = PathUtil.GetPathWithoutExtension(oldFilePath, false) + ".sta";
			// The stats file is copied, not converted, to a user file path built from the old
			// file's base name with the sta extension.
			if (DataFile.FileExists(staFile, false))
			{
				string newStaFile = userManager.GetUserFilePath(fileHint, "sta", false, false);
				DataFile.CopyFile(staFile, newStaFile, false);
			}

			// True is returned once the user is saved, even if the options mapping threw, some
			// favourites could not be read, or no .fav or .sta file existed.
			return true;
		}

		//*************************************************
		//*************************************************
		// Structs of the old file format.
		//*************************************************
		//*************************************************

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct FixedText
		{
			/// <summary>
			/// Fixed 512-byte text slot; with Pack=1 and ByValArray every FixedText takes exactly
			/// 512 bytes in the old layout, so the sixteen slots in DecksRecord span 8192 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
			public byte[] Bytes;

			/// <summary>
			/// Reads the slot as text through ObjectCopier; Convert uses it only for the ten
			/// desktop card backs.
			/// </summary>
			public string ToText()
			{
				return ObjectCopier.BytesToCString(this.Bytes);
			}
		}

		// Game options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct GameOptionsRecord
		{
			/// <summary>
			/// Language is a 64-byte text buffer copied to Misc.Language; the Reserved fields in
			/// this record are never read but keep later fields at their byte offsets.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public byte[] Language;

			public sbyte ReservedSByte1;
			public sbyte ReservedSByte2;
			public sbyte ReservedSByte3;
			public sbyte ReservedSByte4;
			public int ReservedInt1;
			public int ReservedInt2;
			public sbyte ReservedSByte5;
			public sbyte CardAlign;
			public sbyte CardSpacing;
			public sbyte ShowDeckNumCards;
			public sbyte CardSoundsOn;
			public sbyte ReservedSByte7;
			public sbyte ReservedSByte8;
			public sbyte ReservedSByte9;
			/// <summary>
			/// CardSoundsVolume is a 4-byte float, copied to both the card and controller sound
			/// volumes.
			/// </summary>
			public float CardSoundsVolume;
			public sbyte ReservedSByte10;
			public sbyte ReservedSByte11;
			public sbyte ReservedSByte12;
			public sbyte ReservedSByte13;
			public float ReservedFloat1;
			public sbyte UndoLevel;
			public sbyte FoundationEffects;
			public sbyte SwapMouseButtons;
			public sbyte Power;
			public sbyte ShowScore;
			public sbyte ShowTime;
			public sbyte ShowTimeFormat;
			public sbyte ShowClock;
			public sbyte HideMenuButton;
			public sbyte ReservedSByte14;
			public sbyte ReservedSByte15;
			public sbyte ReservedSByte16;
			public float ScoreTimeBlend;
			public sbyte GameOverWhatToDo;
			public sbyte GameOverMoveCards;
			public sbyte GameOverShowText;
			public sbyte ReservedSByte17;
			public sbyte BatteryShowType;
			public sbyte BatteryPos;
			public sbyte BatteryThrobPerc;
			public sbyte BatteryTrans;
			public byte PowerType;
			public sbyte ReservedSByte18;
			public sbyte ReservedSByte19;
			public sbyte ShowPlayableMoves;
			public sbyte ShowUndoPopup;
			public sbyte ShowFourColsDeckPopup;

			/// <summary>
			/// Another 512-byte text buffer, feeding SetsOptions.ImageSearchPath.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
			public byte[] ImageSearchPathBytes;

			/// <summary>
			/// A 4-byte int that is wrapped in an IntHolder during conversion.
			/// </summary>
			public int GameAdNum;
			public sbyte ReservedSByte20;
			public sbyte ReservedSByte21;
			public sbyte ReservedSByte22;
			public sbyte ReservedSByte23;
			public sbyte ReservedSByte24;
			public sbyte ReservedSByte25;
		};

		// Menu options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct MenusRecord
		{
			/// <summary>
			/// Seven single-byte fields, 7 bytes in all; the five named ones are copied into
			/// MenuOptions.
			/// </summary>
			public sbyte McType;
			public sbyte OcType;
			public sbyte ScPieSet;
			public sbyte ScGraphSet;
			public sbyte ScGraphType;
			public sbyte ReservedSByte1;
			public sbyte ReservedSByte2;
		}

		// Decks options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct DecksRecord
		{
			/// <summary>
			/// DecksRecord totals 8202 bytes: four shorts (8), LockFourCols (1), sixteen 512-byte
			/// backs (8192) and a trailing byte (1).
			/// </summary>
			public short ReservedShort1;
			public short CurBackDesktop;
			public short ReservedShort2;
			public short ReservedShort3;
			public sbyte LockFourCols;

			// Desktop
			public FixedText CardBack1Desktop;
			public FixedText CardBack2Desktop;
			public FixedText CardBack3Desktop;
			public FixedText CardBack4Desktop;
			public FixedText CardBack5Desktop;
			public FixedText CardBack6Desktop;
			public FixedText CardBack7Desktop;
			public FixedText CardBack8Desktop;
			public FixedText CardBack9Desktop;
			public FixedText CardBack10Desktop;
			/// <summary>
			/// Slots 11 to 16 hold their place in the layout and are not converted.
			/// </summary>
			public FixedText ReservedBack11;
			public FixedText ReservedBack12;
			public FixedText ReservedBack13;
			public FixedText ReservedBack14;
			public FixedText ReservedBack15;
			public FixedText ReservedBack16;

			public sbyte ReservedSByte1;
		};

		// Camera options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct CameraRecord
		{
			/// <summary>
			/// Twelve 32-byte matrix slots come before Current, so Current starts at byte 384 of
			/// this record and the record is 388 bytes.
			/// </summary>
			public MatrixRecord CameraSlot1;
			public MatrixRecord CameraSlot2;
			public MatrixRecord CameraSlot3;
			public MatrixRecord CameraSlot4;
			public MatrixRecord CameraSlot5;
			public MatrixRecord CameraSlot6;
			public MatrixRecord CameraSlot7;
			public MatrixRecord CameraSlot8;
			public MatrixRecord CameraSlot9;
			public MatrixRecord CameraSlot10;
			public MatrixRecord CameraSlot11;
			public MatrixRecord CameraSlot12;

			/// <summary>
			/// Current is a 4-byte int in the file, but Convert accepts only 0 to 12 and narrows it
			/// to short for the new camera options.
			/// </summary>
			public int Current;
		}

		// Light options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct LightRecord
		{
			/// <summary>
			/// LightRecord is 28 bytes: float 4, four sbytes 4, ColourRecord 12, four more sbytes
			/// 4, float 4.
			/// </summary>
			public float DirectionalAmbientLevel;

			/// <summary>
			/// Only the value 1 selects lighting system 1 in the conversion; any other stored value
			/// becomes 0.
			/// </summary>
			public sbyte LightingSystem;

			public sbyte ColourSet;
			public sbyte ReservedSByte1;
			public sbyte ReservedSByte2;

			public ColourRecord MainColour;

			public sbyte ReservedSByte3, ReservedSByte4, ReservedSByte5, ReservedSByte6;
			public float ReservedFloat1;
		};

		// Print cards subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct PrintRecord
		{
			/// <summary>
			/// Three sbyte settings, 3 bytes; PrintBlurCards becomes a bool through &gt; 0.
			/// </summary>
			public sbyte PrintImagesSize;
			public sbyte PrintCardsShape;
			public sbyte PrintBlurCards;
		}

		//***************************************
		// User options part of the old user file.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct UserOptionsRecord
		{
			/// <summary>
			/// Sub-records sit back to back in this exact order, with reserved bytes between some
			/// of them; reordering any member shifts the file offset of every later field.
			/// </summary>
			public DecksRecord DecksRecord;
			public sbyte ReservedSByte1;
			public sbyte ReservedSByte2;

			public CameraRecord CameraRecord;
			public LightRecord LightRecord;

			public SetsRecord SetsRecord;
			public sbyte ReservedSByte3;
			public sbyte ReservedSByte4;
			public sbyte ReservedSByte5;

			public GameOptionsRecord GameOptions;
			public PrintRecord PrintRecord;

			public MenusRecord MenusRecord;

			public PathsRecord PathsRecord;
			public byte ReservedByte1;
			public sbyte ReservedSByte6;

			public byte OcmLastMonth;
			public byte OcmLastYear1;
			public byte OcmLastYear2;
			public sbyte ReservedSByte7;
			public sbyte PromptedToReviewApp;
			public sbyte UsingCustomPhoto;
			public sbyte CurrentTipNum;
			public sbyte MainMenuTabPos;
			public sbyte ReservedSByte8;
			public sbyte ScoresWhich;
			public sbyte ScoresRange;
			public sbyte UpdateAutomatically;
			public sbyte GameMusicOn;
			public byte GameMusicVol100;
			public sbyte ClickedFriendsButton;
			public sbyte ScoresFriends;
			public sbyte ReservedSByte9;
			/// <summary>
			/// A 2-byte gap that Convert never reads, keeping VideosType and later fields at their
			/// file offsets.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
			public byte[] ReservedBytes2;
			public sbyte VideosType;
			public sbyte ClickedVideoButton;
			public sbyte ClickedTipsButton;
			public sbyte ClickedGamesButton;
			public sbyte VideosViewedUpgradeVideo;
			public sbyte AskedForAutoUpdate;
			public sbyte UpgradesLastPackSelected;
			public sbyte CursorSpeed;
			/// <summary>
			/// Unlike the other reserved fields, Convert reads these 10 bytes as the game version
			/// text, such as "4300".
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
			public byte[] ReservedBytes10;
			public sbyte ReservedSByte10;
			public sbyte GameSpeed;
			public sbyte ShowBatteryMobile;
			public sbyte ReservedSByte11;
			public sbyte ReservedSByte12;
			public sbyte ReservedSByte13;
			public sbyte HideMenuMobile;
			public sbyte HideStatsbarMobile;
			public sbyte HideTypeMobile;
			public sbyte MenuSizeMobile;
			public sbyte OverallBrightnessMobile;
			public sbyte ReservedSByte14;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
			public byte[] ReservedBytes5;
			public sbyte ReservedSByte15;
			public sbyte ReservedSByte16;
			public sbyte ReservedSByte17;
			/// <summary>
			/// The four bytes Convert combines big-endian into the user's time value.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
			public byte[] VersionBytes;
			/// <summary>
			/// Must be zero or more, or Convert rejects the file.
			/// </summary>
			public sbyte ClickedDlcButton;
			public sbyte CardsBrightnessMobile;
			public sbyte BgBrightnessMobile;
			/// <summary>
			/// 34 trailing reserved bytes keep the record at its full old size.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=34)]
			public byte[] ReservedBytes34;
		};

		//*************************************************
		// List of game codes.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct FavsRecord
		{
			/// <summary>
			/// Number of 5-byte codes stored in FavCodes; the only check applied to it is &gt; 0.
			/// </summary>
			public int FavCount;
			/// <summary>
			/// 1000 bytes, room for 200 five-byte game codes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
			public byte[] FavCodes;
		}

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct HeaderRecord
		{
			public sbyte HeaderFlag1;
			public sbyte HeaderFlag2;
			public uint HeaderCount;
		}

		/// <summary>
		/// MatrixRecord is eight 4-byte floats, 32 bytes; Convert copies none of the twelve camera
		/// slots, only Current.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct MatrixRecord
		{
			public float Component1, Component2, Component3, Component4;
			public float Component5, Component6, Component7, Component8;
		}

		/// <summary>
		/// Three floats, 12 bytes, passed as red, green and blue to Engine.ColourRGB.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct ColourRecord
		{
			public float Red;
			public float Green;
			public float Blue;
		};

		// Sets options subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct SetsRecord
		{
			/// <summary>
			/// Five sbytes, 5 bytes; the file order puts CurSetPhone and CurSetTablet before
			/// WhichMobile, so the fields must keep this order rather than match the new options.
			/// </summary>
			public sbyte CurSetDesktop;
			public sbyte WhichDesktop;
			public sbyte CurSetPhone;
			public sbyte CurSetTablet;
			public sbyte WhichMobile;
		}

		// Paths subset.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct PathsRecord
		{
			/// <summary>
			/// PathsRecord is 1302 bytes: 512 + 512 + 66 + 82 + 130; only PublishName is converted,
			/// into the deck options.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
			public byte[] ReservedPath1;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
			public byte[] ReservedPath2;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=66)]
			public byte[] PublishName;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=82)]
			public byte[] ReservedPath3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=130)]
			public byte[] ReservedPath4;
		};

		//*************************************************
		// Old user file structure.
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct UserFileRecord
		{
			/// <summary>
			/// FileVersion is first, at offset 0, and must be close to 4.3 for conversion to go on.
			/// </summary>
			public float FileVersion;

			/// <summary>
			/// Must be non-zero; it is passed to TrySetUserIdLarge as the user id.
			/// </summary>
			public uint ContentLength;

			// Game user name.
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
			public byte[] GameCodeBytes;

			/// <summary>
			/// Convert reads these 66 bytes as the store code; an empty code skips the store-name
			/// lookup.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=66)]
			public byte[] SettingsPathBytes;

			/// <summary>
			/// Holds every setting Convert maps, read together with the rest of the record in one
			/// struct read.
			/// </summary>
			public UserOptionsRecord Options;

			// Game state at game over.
			public sbyte EndGameState;
			/// <summary>
			/// Three reserved bytes sit between EndGameState and EndGameScreenId, keeping the int
			/// at its file offset.
			/// </summary>
			public sbyte ReservedSByte1;
			public sbyte ReservedSByte2;
			public sbyte ReservedSByte3;

			// Game screen at game over.
			public int EndGameScreenId;
		};
	}
}
