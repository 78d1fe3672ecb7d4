/*
 * Maps game numbers, codes, configuration file names and translated titles between two lists: the
 * configured list (games, sized by GameCount) and the full list (fullGameList and gameInfos, sized
 * by MaxFullGameCount). Titles come from "GN_" plus the file name, looked up in an English cache,
 * then the language file, then the stored Title. EnableFullSet and RestoreGameSet swap to the full
 * set and back, saving variant and two unlock flags in between. The pointer half works as a chain:
 * MoveDragPointer turns screen input into world PointerPosition, EndDragHover and
 * FindClosestDropTarget choose ActiveDragIndex, UpdateSelection turns that into ClickTarget, and
 * TryPlayCard and ApplyMoveResult act on it. While a hold is active, input is queued in
 * pendingMoves, and ProcessPendingClicks replays it later.
 */
using System;
using System.Collections.Generic;
using App;
using Hud;
using Engine;
using CardsCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable ConditionIsAlwaysTrueOrFalse

namespace Solitaire.Core
{
	public partial class GenClass
	{
		// Class for general card functions

		public string          GetGameFileName(int  gameNum)
		{                                                                                           // Return Filename for game num gameNum
			// Guards against calls made before the list is loaded. Callers get a placeholder
			// string rather than an exception, so a non-empty result does not prove the game
			// exists.
			if (GamesLoaded <= 0)
			{
				Log2.Error("Games list not setup");
				return "(No filename)";
			}
			// Valid configured numbers run from 0 to GameCount - 1. With 12 games, for example, 12
			// is rejected and logged.
			if ((gameNum < 0) || (gameNum >= GameCount))
			{
				Log2.Error("Invalid game num passed in");
				return "InvalidFilename";
			}
			return games[gameNum].FileName;                                                         // These are the configuration names, not necessarily same as full strings
		}

		/// <summary>
		/// Uses the same two guards as GetGameFileName, but failures return UNSET. Callers such as
		/// GetGameCodeName and HasGameCode test for that value.
		/// </summary>
		public GenClass.GameCode GetGameCode(int  gameNum)
		{                                                                                           // Return code for game num gameNum
			if (GamesLoaded <= 0)
			{
				Log2.Error("Games list not setup");
				return GenClass.GameCode.UNSET;
			}
			if ((gameNum < 0) || (gameNum >= GameCount))
			{
				Log2.Error("Invalid game num passed in");
				return GenClass.GameCode.UNSET;
			}
			return games[gameNum].Code;
		}

		public string GetGameCodeName(int  gameNum)
		{                                                                                           // Return game code string for game num gameNum
			GenClass.GameCode code = this.GetGameCode(gameNum);
			// UNSET becomes null instead of its enum text, so callers never receive "UNSET" as if
			// it were a real code name.
			if (code == GenClass.GameCode.UNSET)
				return null;
			return code.ToString();
		}
		public GenClass.GameCode GetCurrentGameCode()
		{                                                                                           // Return code for current game
			// variant holds the current configured game number. A negative or too-large variant
			// gives UNSET, with an error logged.
			return GetGameCode(variant);
		}

		public string GetCurrentGameCodeName()
		{                                                                                           // Return game code string for current game
			return GetGameCodeName(variant);
		}

		/// <summary>
		/// Linear search of the configured list in which the first match wins, so a duplicated code
		/// resolves to its lowest index. Passing reportMissing false lets IsValidFullGame probe
		/// membership without logging.
		/// </summary>
		public int FindGameIndex(GenClass.GameCode  code, bool reportMissing = true)
		{                                                                                           // Return game num for game code
			for (int index = 0; index < GameCount; index++)
			{
				if (games[index].Code == code)
					return index;
			}
			if (reportMissing)
				Log2.Error("Could not find code <" + code.ToString() + ">");
			return -1;
		}

		public int FindGameIndexByCodeName(string codeName, bool reportMissing = true)
		{                                                                                           // Return game num for game code string
			// ParseGameCode already logs its failures, so this path returns -1 without a second
			// message.
			GenClass.GameCode? code = ParseGameCode(codeName);
			if (code == null)
				return -1;
			return this.FindGameIndex(code.Value, reportMissing);
		}

		public string GetGameFileNameAt(int  gameNum)
		{                                                                                           // Return game filename for game num gameNum
			return this.GetGameFileName(gameNum);
		}
		/// <summary>
		/// Searches the full list rather than the configured one, so the result is a full game
		/// number. Matching ignores letter case.
		/// </summary>
		public int FindGameIndexByFileName(string  fileName)
		{                                                                                           // Return full game num for game filename
			if ((fileName == null) || StringExtensions.IsNullOrEmpty(fileName))
			{
				Log2.Error("No filename");
				return -1;
			}
			for (int index = 0; index < MaxFullGameCount; index++)
			{
				if (StringExtensions.EqualsOrdinalIgnoreCase(this.fullGameList[index].FileName, fileName))
					return index;
			}
			Log2.Error("Could not find file <" + fileName + ">");
			return -1;
		}

		/// <summary>
		/// Resolution order: the English cache when English is active or the option forces English
		/// names, then the current language file, then the Title stored for the matching full game.
		/// </summary>
		public string GetGameName(int  gameNum)
		{                                                                                           // Return full name (translated) for game num gameNum
			if ((gameNum < 0) || (gameNum >= GameCount))                                           // Game num must exist in game list setup for this config
			{
				Log2.Error("Invalid game num: " + gameNum.ToString() + " [" + GameCount.ToString() + "]");
				return "(Invalid Game Name)";
			}
			// The token is built from the configuration file name; a file name ABC gives the token
			// GN_ABC.
			string token = "GN_" + GetGameFileNameAt(gameNum);
			if ((LanguageManager.IsEnglish()) || (gameHost.GetOptions(false).Misc.ShowGameNamesInEnglish))   // Currently hard wired just to do English
			{
				string englishName = this.LookupEnglishName(token);                                  // Find the full table names first
				if (StringExtensions.IsNotNullOrEmpty(englishName))
					return englishName;
			}
			int    tokenIndex = LanguageManager.GetTokenIndex(token);                               // Look in Lang file
			if (tokenIndex < 0)
			{
				// Warnings are capped at 25 per instance so that a language file missing many
				// names cannot flood the log. Nothing in this file resets the counter.
				if (this.missingTranslationCount < 25)
				{
					Log2.Warn("[" + token + "] No translation.");
					this.missingTranslationCount++;
				}
				// gameInfos is indexed by full game number, so the configured number is first
				// mapped through its code to a full index.
				int fullIndex = FindFullGameIndex(games[gameNum].Code);                             // The version which is all caps anyway
				return this.gameInfos[fullIndex].Title;
			}
			return LanguageManager.GetTokenDefaultText(tokenIndex);
		}
		/// <summary>
		/// The cache is built once, on the first call, from every full game. Later calls only read
		/// from it.
		/// </summary>
		private string LookupEnglishName(string  token)
		{                                                                                           // Return entry in englishNameCache for token (built from config file)
			if (this.englishNameCache == null)                                                      // Setup the table names which are referenced differently
			{
				string previousLanguage = null;
				// The cache must hold English text whatever language is current, so the language
				// is switched to English for the build and switched back afterwards.
				// previousLanguage stays null when English is already active, which skips the
				// restore.
				if (LanguageManager.IsEnglish() == false)
				{
					previousLanguage = LanguageManager.GetCurrentLanguageId();                      // Set English temporarily
					LanguageManager.SelectLanguageByName("English");
				}
				this.englishNameCache = new Dictionary<string, string>();
				// Covers all full games, not only configured ones, so GetFullGameName can share
				// the cache. Tokens whose text is empty are left out, so lookups for them fall
				// back to the language file.
				for (int index = 0; index < GenClass.MaxFullGameCount; index++)
				{
					string key = "GN_" + this.fullGameList[index].FileName;
					// The ?. operator yields null when FetchText finds nothing, and the emptiness
					// check below then skips the entry.
					string name = LanguageManager.FetchText(key)?.GetKey();
					if (StringExtensions.IsNotNullOrEmpty(name))
						this.englishNameCache.Add(key, name);
				}
				if (previousLanguage != null)
					LanguageManager.SelectLanguageByName(previousLanguage);
			}
			// A missing token is logged and returns null. Both callers treat null or empty as "not
			// found" and carry on to the language file.
			if (!this.englishNameCache.ContainsKey(token))
			{
				Log2.Error("Entry not found for: " + token);
				return null;
			}
			return this.englishNameCache[token];
		}

		public string GetCurrentGameName()
		{                                                                                           // Return name for current game
			return this.GetGameName(variant);
		}

		/// <summary>
		/// Only when useEnglishOverrides is set, on phones and tablets, with English names in
		/// effect, do fixed strings replace the names of a few configured game numbers. Every other
		/// case falls through to GetGameName.
		/// </summary>
		public string GetDisplayGameName(int  gameNum, bool compact, bool useEnglishOverrides)      // More complex e.g. for Spider's Crossing
		{
			if ((gameNum < 0) || (gameNum >= GameCount))                                           // Game num must exist in game list setup for this config
			{
				Log2.Error("Invalid game num: " + gameNum.ToString() + " [" + GameCount.ToString() + "]");
				return "(Invalid Game Name)";
			}
			if ((useEnglishOverrides) && (PlatformDetector.IsPhoneOrTablet()))
			{
				if ((LanguageManager.IsEnglish()) || (gameHost.GetOptions(false).Misc.ShowGameNamesInEnglish))   // Currently hard wired just to do English
				{
					// These compare against game-number fields, so each override follows whichever
					// configured game that field currently points at.
					if (gameNum == ModeSpecialB)                                   return "Spider's Crossing TD";
					if (gameNum == ReserveModeCells)                               return "Three Shuffles";
					// The names with the (E) suffix are returned only while the board is in
					// portrait. In landscape these games fall through to their normal names.
					if (boardView.IsPortraitNow())
					{
						if (gameNum == FortyThievesIndex)                          return "Australian Patience (E)";
						if (gameNum == CurdsAndWheyAltIndex)                       return "Curds and Whey (E)";
						if (gameNum == FortyThievesAltIndex)                       return "Forty Thieves (E)";
						if (gameNum == ChineseSolitaireIndex)                      return "Chinese Solitaire (E)";
						if (gameNum == DoubleScorpionIndex)                        return "Double Scorpion (E)";
					}
				}
			}
			return GetGameName(gameNum);
		}
		/// <summary>
		/// Takes a full game number from 0 to MaxFullGameCount - 1. Unlike GetGameName, the English
		/// cache is used only when the language is not English and the option is on; with English
		/// active, the language file is read directly.
		/// </summary>
		public string GetFullGameName(int  fullGameNum)
		{                                                                                           // Return full name (translated) for full game num
			if ((fullGameNum < 0) || (fullGameNum >= GenClass.MaxFullGameCount))                   // Full game num can be anything in the .cfg file list
			{
				Log2.Error("Invalid full game num " + fullGameNum.ToString());
				return "(Invalid Game Name)";
			}
			string token = "GN_" + GetFullGameFileName(fullGameNum);
			if ((!LanguageManager.IsEnglish()) && (gameHost.GetOptions(false).Misc.ShowGameNamesInEnglish))  // Currently hard wired just to do English
			{
				string englishName = this.LookupEnglishName(token);                                  // Find the full table names first
				if (StringExtensions.IsNotNullOrEmpty(englishName))
					return englishName;
			}
			int tokenIndex = LanguageManager.GetTokenIndex(token);                                  // Look in Lang file
			if (tokenIndex < 0)
			{
				Log2.Warn("No translation for <" + token + ">");
				// Unlike GetGameName, this warning has no cap and is logged on every call.
				return gameInfos[fullGameNum].Title;
			}
			return LanguageManager.GetTokenDefaultText(tokenIndex);
		}
		/// <summary>
		/// An invalid number yields "?", which GetFullGameName's own range check prevents from
		/// being turned into a token.
		/// </summary>
		public string GetFullGameFileName(int  fullGameNum)
		{                                                                                           // Return non-translated full name for full game num (the configuration name!)
			if ((fullGameNum < 0) || (fullGameNum >= GenClass.MaxFullGameCount))                   // Full game num can be anything in the .cfg file list
			{
				Log2.Error("Invalid full game num " + fullGameNum.ToString());
				return "?";
			}
			return this.fullGameList[fullGameNum].FileName;
		}
		/// <summary>
		/// The nullable result lets callers tell a bad number (null) apart from whatever code is
		/// stored.
		/// </summary>
		public GenClass.GameCode? TryGetFullGameCode(int  fullGameNum)
		{                                                                                           // Return game code for full game num
			if ((fullGameNum < 0) || (fullGameNum >= GenClass.MaxFullGameCount))                   // Full game num can be anything in the .cfg file list
			{
				Log2.Error("Invalid full game num " + fullGameNum.ToString());
				return null;
			}
			return this.fullGameList[fullGameNum].Code;
		}

		/// <summary>
		/// UNSET is rejected up front, so it is never searched for in the full list.
		/// </summary>
		public int FindFullGameIndex(GenClass.GameCode  code)
		{                                                                                           // Look up game code in (full) list of all games
			if (code == GenClass.GameCode.UNSET)
			{
				Log2.Error("No game code");
				return -1;
			}
			for (int index = 0; index < GenClass.MaxFullGameCount; index++)
			{
				if (this.fullGameList[index].Code == code)
					return index;
			}
			Log2.Error("Could not find game code [" + code.ToString() + "]");
			return -1;
		}

		public int FindFullGameIndexByCodeName(string  codeName)
		{                                                                                           // Find a full game number from a game code string
			GenClass.GameCode? code = ParseGameCode(codeName);
			if (code == null)
			{
				return -1;
			}
			return this.FindFullGameIndex(code.Value);
		}

		/// <summary>
		/// Enum.TryParse here is case-sensitive and also accepts numeric text. "3", for example,
		/// parses to the value 3 even when no named member has it, and such a code then fails the
		/// later list searches.
		/// </summary>
		public static GenClass.GameCode? ParseGameCode(string  codeName)
		{                                                                                           // Convert string to enum
			if (StringExtensions.IsNullOrEmpty(codeName))
			{
				Log2.Error("No game code");
				return null;
			}
			// Any exception from parsing is logged and mapped to null, the same result as a failed
			// parse.
			try
			{
				GenClass.GameCode code;
				if (Enum.TryParse(codeName, out code) == true)
				{
					return code;
				}
				Log2.Error("Game code: '" + codeName + "' not found.");
				return null;
			}
			catch (Exception except)
			{
				Log2.LogException(except, null);
				return null;
			}
		}

		/// <summary>
		/// FetchTextOrDefault falls back to the stored Title without the warnings GetFullGameName
		/// writes. The English-names option is not consulted here.
		/// </summary>
		public string GetGameTitle(GenClass.GameCode  code)
		{                                                                                           // Find full translated name from code
			int fullIndex = this.FindFullGameIndex(code);
			if (fullIndex < 0)
				return "(Invalid Game)";
			return LanguageManager.FetchTextOrDefault("GN_" + this.fullGameList[fullIndex].FileName, this.gameInfos[fullIndex].Title, false).ToString();
		}

		public string GetGameTitleByCodeName(string  codeName)
		{                                                                                           // Find full translated name from game code string
			GenClass.GameCode? code = ParseGameCode(codeName);
			if (code == null)
			{
				return null;
			}
			return this.GetGameTitle(code.Value);
		}

		/// <summary>
		/// Parses its argument as a GameCode name through FindFullGameIndexByCodeName, then builds
		/// the title exactly as GetGameTitle does.
		/// </summary>
		public string GetGameTitleByFileName(string  codeName)
		{                                                                                           // Find full translated name from game code as a string e.g. CASSOARY
			int fullIndex = this.FindFullGameIndexByCodeName(codeName);
			if (fullIndex < 0)
				return "(Invalid Game)";
			return LanguageManager.FetchTextOrDefault("GN_" + this.fullGameList[fullIndex].FileName, this.gameInfos[fullIndex].Title, false).ToString();
		}

		/// <summary>
		/// This bounds check uses the list's Count. An invalid number returns null, which callers
		/// must check before use.
		/// </summary>
		public GenClass.FullGameInfo GetFullGameInfo(int  fullGameNum)
		{                                                                                           // Return the full game details for full game num
			if ((fullGameNum < 0) || (fullGameNum >= this.fullGameList.Count))
			{
				Log2.Error("Invalid full game num: " + fullGameNum.ToString());
				return null;
			}
			return this.fullGameList[fullGameNum];
		}

		/// <summary>
		/// Maps a configured number to a full number through its code. An out-of-range configured
		/// number gives UNSET, which FindFullGameIndex rejects with -1.
		/// </summary>
		public int GetFullGameCodeIndex(int     gameNum)
		{                                                                                           // Return the full game num for game num gameNum, -1 if not found
			GenClass.GameCode? code = GetGameCode(gameNum);
			if (code == null)
			{
				return -1;
			}
			return FindFullGameIndex(code.Value);
		}

		/// <summary>
		/// Returns true only when the full number is in range, its code is found in the full list,
		/// and that code is also in the configured list. The last lookup is silent, so full games
		/// that are not configured log nothing.
		/// </summary>
		public bool IsValidFullGame(int  fullGameNum)
		{                                                                                           // Return true if full game num is in list of games chosen to play
			GenClass.GameCode? code = TryGetFullGameCode(fullGameNum);
			if (code == null)
			{
				return false;
			}
			if (FindFullGameIndex(code.Value) < 0)
			{
				Log2.Error("Invalid full game num " + fullGameNum.ToString());
				return false;
			}
			if (FindGameIndex(code.Value, false) < 0)
				return false;
			return true;
		}

		/// <summary>
		/// Stops at the first configured game whose file name matches. It returns false with an
		/// error when the name is empty or no games are configured.
		/// </summary>
		public bool HasGameFileName(string  fileName)
		{                                                                                           // Return true if game list includes game named fileName
			if ((fileName == null) || StringExtensions.IsNullOrEmpty(fileName))
			{
				Log2.Error("No filename");
				return false;
			}
			if (GameCount <= 0)
			{
				Log2.Error("No games");
				return false;
			}
			for (int index = 0; index < GameCount; index++)
			{
				if (StringExtensions.EqualsNullSafe(GetGameFileNameAt(index), fileName))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Goes through GetGameCode for each configured index and stops at the first match. UNSET
		/// and an empty list are rejected with a logged error.
		/// </summary>
		public bool HasGameCode(GenClass.GameCode  code)
		{                                                                                           // Return true if game list includes game with code
			if (code == GenClass.GameCode.UNSET)
			{
				Log2.Error("No code");
				return false;
			}
			if (GameCount <= 0)
			{
				Log2.Error("No games");
				return false;
			}
			for (int index = 0; index < GameCount; index++)
			{
				if (GetGameCode(index) == code)
					return true;
			}
			return false;
		}

		public bool HasGameCodeName(string codeName)
		{
			GenClass.GameCode? code = ParseGameCode(codeName);
			if (code == null)
			{
				return false;
			}
			return this.HasGameCode(code.Value);
		}

		// For full game list
		public bool EnableFullSet()
		{                                                                                           // Game list will be all games
			// FullSetSavedIndex doubles as a flag: -1 means the configured set is active, and any
			// value of 0 or more is the variant to return to. A second call without RestoreGameSet
			// in between is refused.
			if (this.FullSetSavedIndex >= 0)
			{
				Log2.Error("Already done");
				return false;
			}
			// A negative variant is stored as 0, so the saved index is always 0 or more and the
			// flag test above keeps working.
			if (variant < 0)
				variant = 0;
			this.FullSetSavedIndex = variant;
			// Both unlock flags are saved before being forced true, so RebuildGameInfos sees every
			// game unlocked. RestoreGameSet writes the saved values back.
			this.savedExtraGameUnlocked = gameHost.GetExtraData(false).ExtraGameUnlocked;         // Save to restore later, at the end ov the game
			this.savedAlgerianPatienceUnlocked = gameHost.GetExtraData(false).AlgerianPatienceUnlocked;
			// Set to 0 because game numbers take on a new meaning once the list is rebuilt around
			// the full set.
			variant = 0;
			gameHost.GetExtraData(false).ExtraGameUnlocked = true;
			gameHost.GetExtraData(false).AlgerianPatienceUnlocked = true;
			this.RebuildGameInfos(false);
			return true;
		}
		public bool IsNotInFullSet()
		{                                                                                           // games number may be out of step with game group in config, reconcile if we changed
			if (this.FullSetSavedIndex < 0)
				return true;
			return false;
		}

		/// <summary>
		/// Writes back the variant and unlock flags saved by EnableFullSet, clears the saved state
		/// so EnableFullSet can run again, and rebuilds the configured list. A flag whose saved
		/// value is null is left as it is.
		/// </summary>
		public void RestoreGameSet()
		{                                                                                           // Back from full games
			if (this.FullSetSavedIndex < 0)
				Log2.Error("Games were not set to full set");
			variant       = this.FullSetSavedIndex;
			if (this.savedExtraGameUnlocked != null)
				gameHost.GetExtraData(false).ExtraGameUnlocked = this.savedExtraGameUnlocked.Value;
			if (this.savedAlgerianPatienceUnlocked != null)
				gameHost.GetExtraData(false).AlgerianPatienceUnlocked = this.savedAlgerianPatienceUnlocked.Value;
			this.FullSetSavedIndex  = -1;
			this.savedExtraGameUnlocked  = null;
			this.savedAlgerianPatienceUnlocked  = null;
			this.BuildGameList2();
		}
		/// <summary>
		/// Returns to a blank configured state and drops any saved full-set state without restoring
		/// variant or the unlock flags. GameCount stays 0 until a list is built.
		/// </summary>
		public void ClearGameSet()
		{                                                                                           // For setting up games each time we restart game
			this.FillFullGameList();
			this.GameCount = 0;
			this.CacheGameNumbers();
			this.FullSetSavedIndex = -1;
			this.savedExtraGameUnlocked = null;
			this.savedAlgerianPatienceUnlocked = null;
		}
		/// <summary>
		/// holdDepth counts the queued entries in pendingMoves. Zeroing it discards them without
		/// replaying them.
		/// </summary>
		public void ResetPendingClicks()                                                        // Clear the list of card movements for restarting game
		{
			this.holdDepth = 0;
		}
		/// <summary>
		/// While gestures are busy and no tutorial is playing, the hold's end is pushed to 0.02
		/// seconds past the current game time on every call. Once gestures stop, the hold clears
		/// when game time reaches that mark; if the last busy call was at 10.00, it clears at the
		/// first call at or after 10.02.
		/// </summary>
		private void UpdateHoldTimer()
		{                                                                                           // Set counter off for restart game
			if (gameHost.GetGestures().IsBusy())
			{
				if (gameHost.GetTutorial().IsPlaying() == false)
				{
					holdStartTime = boardView.GameTime + 0.02;
				}
			}
			else if (holdStartTime != null)
			{
				if (boardView.GameTime >= holdStartTime.Value)
				{
					holdStartTime = null;
				}
			}
		}

		/// <summary>
		/// Input counts as held while the hold timer is pending or gestures are busy. TryPlayCard
		/// queues input instead of acting on it during this time.
		/// </summary>
		private bool IsHoldActive()
		{                                                                                           // For restart game
			if (holdStartTime != null)
				return true;// We put in a pause so we can see how it's done previously
			if (gameHost.GetGestures().IsBusy())                                                 // Suppress waiting if we are hurrying
				return true;
			return false;
		}

		/// <summary>
		/// Called repeatedly; once the hold has ended, it replays the queued input in order. It
		/// returns true only when the queue was dropped because the game is not playing, is paused,
		/// or gestures are busy.
		/// </summary>
		public bool ProcessPendingClicks()
		{                                                                                           // For restart game
			this.UpdateHoldTimer();
			if ((this.holdDepth > 0) && (this.IsHoldActive() == false))
			{
				if (gameHost.GetGameState() != GameSession2.GameState.Playing || Board.isPaused || gameHost.GetGestures().IsBusy())
				{
					this.holdDepth = 0;
					return true;
				}
				// The real cursor position is saved so the pointer can be put back where the
				// player actually is after the replay.
				Vector2 originalPosition = cursorPosition;
				Vector2 lastPosition = cursorPosition;
				bool                                     moved = false;
				for (int index = 0; index < this.holdDepth; index++)
				{
					GenClass.AnimationState pending = pendingMoves[index];
					// Entries older than five seconds of game time are skipped rather than
					// replayed.
					if (boardView.GameTime < pending.elapsed + 5.0)                                 // 5 secs to prevent buggy loops
					{
						// The pointer is moved only when an entry's position differs from the
						// previous replayed one, so repeated clicks at one spot unproject once.
						if ((pending.position.X != lastPosition.X) || (pending.position.Y != lastPosition.Y))
						{
							this.MoveDragPointer(in pending.position, pending.isDone, true);
							lastPosition = pending.position;
							moved = true;
						}
						// TryPlayCard zeroes holdDepth on every path taken by a replayed call,
						// which would end this loop after one entry. The count is therefore
						// restored after each call.
						int savedDepth = this.holdDepth;
						this.TryPlayCard(pending.stage, pending.isActive, false, pending.isDone, true);
						this.holdDepth = savedDepth;
					}
				}
				// The pointer is returned to its real position if any replayed move shifted it or
				// a selection is still held.
				if ((moved) || (HasSelection()))
					this.MoveDragPointer(in originalPosition, false, true);
				this.holdDepth = 0;
				this.TryClearSelection(false);
			}
			return false;
		}

		/// <summary>
		/// Unprojects a screen position onto the world plane Z = 0 to produce PointerPosition,
		/// moves any dragged group to follow, and on touch devices may scroll the selection. Input
		/// is ignored while the tutorial's play state is 1.
		/// </summary>
		public void MoveDragPointer(in Vector2       pos, bool isTap = false, bool isReplay = false)
		{                                                                                           // Mouse goes down etc.
			if (gameHost.GetTutorial().GetPlayState() == 1)
				return;
			cursorPosition = pos;
			this.PointerPosition.Z = 0.0f;
			if (PlatformDetector.IsPhoneOrTablet())
			{
				// On phones and tablets, the pause menu's game viewport, which may be null, is
				// passed to the unprojection.
				Viewport? viewport = gameHost.GetPauseMenu().gameViewport;
				boardView.SceneRenderer.UnprojectWithOptionalViewport(in viewport, in this.cursorPosition, this.PointerPosition.Z, ref this.PointerPosition);
			}
			else
				boardView.SceneRenderer.UnprojectToWorld(in this.cursorPosition, this.PointerPosition.Z, ref this.PointerPosition);
			// EndDragHover runs on every platform. The scrolling below runs only on touch devices.
			this.EndDragHover(false);
			if (PlatformDetector.IsPhoneOrTablet() == false)
				return;
			// -1000 is the marker TryPlayCard sets to mean there is no previous drag point. The
			// first move after it only records the point.
			if (this.previousDragPosition.X == -1000.0)
			{
				this.previousDragPosition = pos;
			}
			else
			{
				// Only after a real press (dragDirection 1) with cards held and scroll budget left
				// does finger movement nudge the selected group along Y.
				if (this.dragDirection == 1 && Board.selection.HasCards() && (double)this.remainingScroll > 0.0)
				{
					Vector2 delta = pos - this.previousDragPosition;
					float distance = (float)Math.Sqrt(delta.X * (double)delta.X + delta.Y * (double)delta.Y);
					// The scroll is proportional to finger distance. A 10-unit move with
					// FixedStepSeconds of 1/60 gives 6 × 10 / 60 = 1.0, which is clamped to 0.4 if
					// only 0.4 of budget remains.
					float scroll = 6f * distance * boardView.FixedStepSeconds;
					if (scroll > (double)this.remainingScroll)
						scroll = this.remainingScroll;
					Board.selection.cardGroup.State.Pos.Y += scroll;
					Board.selection.cardGroup.UpdateTransform();
					// EndDragHover places the group at PointerPosition.Y - GrabOffsetY, so
					// reducing GrabOffsetY by the same amount keeps later placements in line with
					// this shift.
					this.GrabOffsetY -= scroll;
					this.remainingScroll -= scroll;
					this.accumulatedScroll += scroll;
					// dragOffset grows linearly from 0 to 2.7 as accumulatedScroll reaches
					// scrollLimit; half the budget used gives 1.35. The guard avoids dividing by
					// zero.
					if ((double)this.scrollLimit > 0.0)
					{
						this.dragOffset.Y = this.accumulatedScroll * 3f * 0.9f / this.scrollLimit;
						this.dragOffset.X = this.accumulatedScroll * 3f * 0.9f / this.scrollLimit;
					}
				}
				this.previousDragPosition = pos;
			}
		}
		/// <summary>
		/// Acts only while Board.isDealing is set and cards are selected. It keeps the grab point
		/// under the pointer, re-runs the drop-target search, and highlights the chosen card. The
		/// highlight is skipped when skipHighlight is set, the target is a space or card link, a
		/// space move is pending, or the game is one of two excluded variants.
		/// </summary>
		public void EndDragHover(bool skipHighlight)
		{                                                                                           // Move active pack to current mouse position
			if (Board.isDealing && Board.selection.HasCards())
			{
				Board.selection.cardGroup.ArrangeAt(this.PointerPosition.X - this.GrabOffsetX, this.PointerPosition.Y - this.GrabOffsetY, Board.selection.cardGroup.State.Pos.Z);
				this.FindClosestDropTarget();
				if (skipHighlight == false && this.ActiveDragIndex >= 0 && !this.hasPendingMove)
				{
					GenClass.CardLocation2 link = this.DragLinks[this.ActiveDragIndex];
					if (link.isSpace == false && link.isCard == false && variant != ClassicVariant && variant != SpecialGameBIndex)
						link.card.Selected2 = true;
				}
			}
		}

		/// <summary>
		/// Tests the corners of a box 90% of a card's size, centred on the selected group, against
		/// every drag link. A hit on a card (kind 0) beats any pile-area hit; among candidates, the
		/// nearest by the current best's measure wins. The result is left in ActiveDragIndex (-1
		/// when there is no target) and hasPendingMove.
		/// </summary>
		public void FindClosestDropTarget()
		{                                                                                           // Find out where active pack is relative to other packs
			if (this.DragLinks.Count > 0)
			{
				this.ActiveDragIndex = -1;
				float bestDistance = 0.0f;
				float bestDistanceX = 0.0f;
				float bestDistanceY = 0.0f;
				sbyte bestKind = 0;
				bool foundCardHit = false;
				float groupX = Board.selection.cardGroup.State.Pos.X;
				float groupY = Board.selection.cardGroup.State.Pos.Y;
				float[] cornerX = new float[4];
				float[] cornerY = new float[4];
				// Corners 0 to 3 are (-,-), (+,-), (-,+), (+,+) around the centre. A group at
				// (100, 50) with half width 10 and half height 14 gives X at 91 and 109 and Y at
				// 37.4 and 62.6.
				cornerX[0] = groupX - gameHost.DeckFactory.HalfCardWidth * 0.9f;
				cornerX[2] = cornerX[0];
				cornerX[1] = groupX + gameHost.DeckFactory.HalfCardWidth * 0.9f;
				cornerX[3] = cornerX[1];
				cornerY[0] = groupY - gameHost.DeckFactory.HalfCardHeight * 0.9f;
				cornerY[1] = cornerY[0];
				cornerY[2] = groupY + gameHost.DeckFactory.HalfCardHeight * 0.9f;
				cornerY[3] = cornerY[2];
				for (int linkIndex = 0; linkIndex < this.DragLinks.Count; ++linkIndex)
				{
					GenClass.CardLocation2 link = this.DragLinks[linkIndex];
					if (link.cardGroup != null && link.card != null)
					{
						// Highlights left by the previous search are cleared on every non-space
						// link before it is retested.
						if (!link.isSpace)
							link.card.Selected2 = false;
						for (int corner = 0; corner < 4; ++corner)
						{
							bool cardHit = !link.isSpace && link.card.HitTestPoint(cornerX[corner], cornerY[corner]);
							bool groupHit = false;
							float hitX = 0.0f;
							float hitY = 0.0f;
							// The pile area is tested only when no card was hit, and it reports
							// the hit point in hitX and hitY.
							if (!cardHit)
								groupHit = link.cardGroup.HitTestArea(cornerX[corner], cornerY[corner], groupX, groupY, out hitX, out hitY, true);
							if (cardHit | groupHit)
							{
								float distanceX = 0.0f;
								float distanceY = 0.0f;
								sbyte kind = -1;
								// A card hit is measured from the card's fixed position, offset by
								// its group's position, to the corner.
								if (cardHit)
								{
									if (link.cardGroup != null)
									{
										distanceX = MathUtil.Abs(link.cardGroup.State.Pos.X + link.card.FixedPos2.X - cornerX[corner]);
										distanceY = MathUtil.Abs(link.cardGroup.State.Pos.Y + link.card.FixedPos2.Y - cornerY[corner]);
									}
									else
									{
										distanceX = MathUtil.Abs(link.card.FixedPos2.X - cornerX[corner]);
										distanceY = MathUtil.Abs(link.card.FixedPos2.Y - cornerY[corner]);
									}
									kind = 0;
								}
								else if (groupHit)
								{
									// An area hit is measured from the hit point to the group
									// centre. Kind records the pile's layout: 1 (vertical) later
									// compares X distance only, 2 (fanned) compares Y only, and 0
									// uses straight-line distance.
									distanceX = MathUtil.Abs(hitX - groupX);
									distanceY = MathUtil.Abs(hitY - groupY);
									if (link.cardGroup.IsVerticalAlign())
										kind = 1;
									else if (link.cardGroup.IsFannedAlign())
										kind = 2;
									else
										kind = 0;
								}
								float distance = (float)Math.Sqrt(distanceX * (double)distanceX + distanceY * (double)distanceY);
								// The pile matching ClickTarget is pushed half a card further away
								// along its layout axis, so another overlapping pile is preferred
								// as the drop.
								if (link.group + link.index == this.ClickTarget)
								{
									float factor = 0.5f;
									if (link.cardGroup.IsVerticalAlign())
									{
										distanceX += gameHost.DeckFactory.CardWidth * factor;
										distance += gameHost.DeckFactory.CardWidth * factor;
									}
									if (link.cardGroup.IsFannedAlign())
									{
										distanceY += gameHost.DeckFactory.CardHeight * factor;
										distance += gameHost.DeckFactory.CardHeight * factor;
									}
								}
								// While ActionLock is nonzero, card links carry a penalty of three
								// card heights in every distance measure.
								if ((int)this.ActionLock != 0 && link.isCard)
								{
									float penalty = gameHost.DeckFactory.CardHeight * 3f;
									distanceX += penalty;
									distanceY += penalty;
									distance += penalty;
								}
								// A candidate is accepted when its kind is valid, it is a card hit
								// or no card hit has been found yet, and either nothing is chosen
								// yet or it is nearer by the best's measure. If the best is
								// vertical at distanceX 8, a new candidate at distanceX 5 replaces
								// it.
								if (kind >= (sbyte)0 && (!foundCardHit || (int)kind == 0) && (this.ActiveDragIndex < 0 || (int)bestKind == 0 && (double)distance < (double)bestDistance || ((int)bestKind == 1 && (double)distanceX < (double)bestDistanceX || (int)bestKind == 2 && (double)distanceY < (double)bestDistanceY)))
								{
									this.ActiveDragIndex = linkIndex;
									// Records whether the winning link is an empty space.
									// UpdateSelection then leaves DragTargetPlace at -1.
									this.hasPendingMove = link.isSpace;
									bestDistance = distance;
									bestDistanceX = distanceX;
									bestDistanceY = distanceY;
									bestKind = kind;
									if ((int)kind == 0)
										foundCardHit = true;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Tests a box of one card around the pile point, offset by the group's position when a
		/// group is given. A pile point (0, 0) in a group at (100, 50) with half width 10 accepts x
		/// from 90 to 110.
		/// </summary>
		public bool IsPointInPile(float       x, float y, CardGroup group, float pileX, float pileY)
		{                                                                                           // Is the mouse near a pos relative to group (if not, absolute)
			if (group != null)
			{
				pileX += (float)group.State.Pos.X;
				pileY += (float)group.State.Pos.Y;
			}
			if (x < pileX - gameHost.DeckFactory.HalfCardWidth || x > pileX + gameHost.DeckFactory.HalfCardWidth || y < pileY - gameHost.DeckFactory.HalfCardHeight || y > pileY + gameHost.DeckFactory.HalfCardHeight)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the PointerPosition from the last MoveDragPointer. The card's absolute position
		/// takes precedence over the group's, and passing both as null is logged and returns false.
		/// </summary>
		public bool IsPointOverCard(CardGroup           group, Card card)
		{                                                                                           // Is the mouse near this card or group (card takes priority if not null)?
			if (group == null && card == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			Vector3 position;
			if (card != null)
				position = card.ComputeAbsolutePos();
			else
				position = group.GetPos();
			if (this.PointerPosition.X < position.X - gameHost.DeckFactory.HalfCardWidth || this.PointerPosition.X > position.X + gameHost.DeckFactory.HalfCardWidth || this.PointerPosition.Y < position.Y - gameHost.DeckFactory.HalfCardHeight || this.PointerPosition.Y > position.Y + gameHost.DeckFactory.HalfCardHeight)
				return false;
			return true;
		}

		/// <summary>
		/// Handles a pointer press or release. It tracks drag state, turns a desktop release
		/// without a drag (or a touch tap) into an internal action-1 press and release, and queues
		/// input while a hold is active. On an action-1 press it tries variant-specific quick
		/// moves; otherwise it updates the selection and passes the result to ApplyMoveResult.
		/// </summary>
		public bool TryPlayCard(sbyte       action, bool isPress, bool isReplay, bool isTap = false, bool isQueued = false, object recordedEvent = null, bool isInternal = false, bool beginDrag = false)
		{                                                                                           // Mouse moved to new pos, etc.
			if (beginDrag)
				this.isDragging = true;
			else if (this.isDragging && action == (sbyte)0 && (isReplay == false && isInternal == false))
				this.isDragging = false;
			// A fresh user input discards any selection group. Replayed, queued, internal and
			// drag-start calls keep it.
			if (this.HasSelection() && isReplay == false && (isQueued == false && isInternal == false) && beginDrag == false)
				this.ClearSelectionGroup();
			if (gameHost.GetTutorial().IsPlaying() == false && IsInPlayableRange())
			{
				// On desktop, a press records its position and time. A release counts as a drag if
				// more than 0.5 s have passed or the pointer moved beyond a threshold of 1 unit
				// with a selection, or 6 without. A press at (100, 100) released at (104, 101)
				// with no selection stays a click.
				if (PlatformDetector.IsDesktopOrUnset())
				{
					if (isPress)
					{
						this.dragPosition = cursorPosition;
						this.pressTime = boardView.GameTime;
						this.dragStarted = false;
					}
					else if (boardView.GameTime - this.pressTime > 0.5)
					{
						this.dragStarted = true;
					}
					else
					{
						float threshold;
						if (this.HasSelection())
							threshold = 1f;
						else
							threshold = 6f;
						if (MathUtil.Abs(cursorPosition.X - this.dragPosition.X) > threshold || MathUtil.Abs(cursorPosition.Y - this.dragPosition.Y) > threshold)
						{
							this.dragStarted = true;
							// Movement that ends within the threshold of lastDragPosition is not
							// counted as a drag.
							if (this.lastDragPosition != null && (MathUtil.Abs(cursorPosition.X - lastDragPosition.Value.X) <= threshold && MathUtil.Abs(cursorPosition.Y - lastDragPosition.Value.Y) <= threshold))
							{
								this.dragStarted = false;
							}
						}
					}
				}
				// A real action-0 release with cards held and no drag becomes a click. The drop
				// completes, then an internal action-1 press and release run; being internal, they
				// keep the selection and isDragging.
				if (action == (sbyte)0 && isReplay == false && IsHoldActive() == false && (isPress == false && Board.selection.HasCards()))
				{
					if (PlatformDetector.IsPhoneOrTablet() && isTap || PlatformDetector.IsDesktopOrUnset() && !dragStarted)
					{
						this.CompleteDrop();
						// A skip count of 1 is set before the synthetic calls. If they make no
						// move, the skip is consumed here so it does not carry over.
						gameHost.GetGestures().SetSkipCount(1);
						this.moveMade = false;
						this.TryPlayCard((sbyte)1, true, false, false, false, null, true);
						bool played = this.TryPlayCard((sbyte)1, false, false, false, false, null, true);
						if (!this.moveMade)
						{
							gameHost.GetGestures().ConsumeSkip(true);
							this.moveMade = false;
						}
						this.TryClearSelection(false);
						return played;
					}
				}
			}
			// Resets the marker so the next MoveDragPointer starts a fresh touch scroll.
			this.previousDragPosition.X = -1000f;
			this.previousDragPosition.Y = -1000f;
			// The card count is captured before anything moves, so the sound checks later can tell
			// whether cards changed.
			int numCards = Board.selection.cardGroup.State.NumCards;
			// dragDirection 1 (a real action-0 press) enables touch scrolling in MoveDragPointer;
			// a release sets 0 and anything else sets -1.
			if (action == (sbyte)0 && isReplay == false)
				this.dragDirection = (sbyte)(isPress ? 1 : 0);
			else
				this.dragDirection = (sbyte)-1;
			// While held, live input is queued up to BlockCardTotal entries, and anything beyond
			// that is dropped. A replayed call during a hold clears the queue instead. Nothing is
			// acted on in either case.
			if (this.IsHoldActive())
			{
				if (isReplay == false)
				{
					if (holdDepth < BlockCardTotal)
					{
						ref GenClass.AnimationState pending = ref pendingMoves[holdDepth];
						pending.elapsed = boardView.GameTime;
						pending.position = cursorPosition;
						pending.stage = action;
						pending.isActive = isPress;
						pending.isDone = isTap;
						holdDepth++;
					}
				}
				else
					holdDepth = 0;
				return false;
			}
			holdDepth = 0;
			// Nothing past this point runs unless Board.isDealing is set.
			if (Board.isDealing == false)
				return false;
			bool forDrag;
			if (isPress == false)
				forDrag = true;
			else
				forDrag = false;
			// Some variants upgrade a real action-0 press to action 1. VariantAcesUp does so only
			// when the pointer is over a tableau, which is ClickTarget 200 through 200 + count -
			// 1.
			if (isReplay == false && action == (sbyte)0)
			{
				if (isPress)
				{
					if (variant == SpidersCrossingBaseIndex || variant == ModeReverseDeal || variant == ModeBeta)
						action = (sbyte)1;
					else if (variant == VariantAcesUp)
					{
						if (this.UpdateSelection(forDrag) && this.ClickTarget >= 200 && this.ClickTarget < 200 + Board.tableaus.GetCount())
						{
							action = (sbyte)1;
						}
					}
				}
			}
			bool autoMoveAfter = false;
			// For these variants the action is forced back to 0 and autoMoveAfter is set, so a
			// release rejected by the drop callback falls back to TryAutoMove.
			if (variant == CurdsAndWheyIndex || variant == ExcludedGameNumHigh || variant == FreeCellIndex || variant == StonewallIndex || variant == ClockIndex || IsReserveMode() || variant == AlternateGameNum || variant == AcesUpIndex || variant == AustralianPatienceIndex || variant == RainbowIndex || variant == ClassicVariant || variant == CanfieldIndex || variant == GolfIndex)
			{
				action = (sbyte)0;
				autoMoveAfter = true;
			}
			// In VariantAcesUp, an action-1 input on place 500 is ignored.
			if (action == (sbyte)1 && variant == VariantAcesUp && (this.UpdateSelection(forDrag) && this.ClickTarget == (short)500))
				return false;
			if (action == (sbyte)1)
			{
				if (gameHost.GetTutorial().IsPlaying() == false)
					this.UpdateSelection(forDrag);
				// In this method, targets from 100 upward index Board.cells and targets from 200
				// upward index Board.tableaus.
				if ((int)this.ClickTarget < 0)
					return false;
				if (isPress)
				{
					short hitPile = 0;
					bool rbOther = false;
					this.autoRefill = false;
					// For these variants, pressing a tableau card looks for another tableau whose
					// top card is one rank higher. A same-suit match stops the search; otherwise
					// the first rank-only match is kept. A picked 5 of hearts with a 6 of spades
					// on pile 1 and a 6 of hearts on pile 3 targets pile 3.
					if (variant == KlondikeIndex || variant == ModeKlondikeFive || variant == ModeKlondikeEight || variant == ModeFoundationOne || variant == ExemptGame1 || variant == ExemptGame2 || variant == ExemptGame3 || variant == ModeFinalPile || variant == ModeLastCardsFaceUp || variant == ForeCellIndex || variant == ExemptGame4 || variant == ExemptGame5 || variant == CrazyQueensIndex || variant == ModeSpecialA || variant == ModeSpecialB)
					{
						bool foundSameSuit = false;
						bool foundRankOnly = false;
						short targetPlace = -1;
						short targetPile = -1;
						bool sameSuitRun = true;
						short pickedPlace;
						short cardPos;
						if (this.FindHitAtPointer(out pickedPlace, out cardPos, forDrag) && (int)pickedPlace >= 200 && (int)pickedPlace <= Board.tableaus.GetCount() + 200)
						{
							CardGroup cardGroup = Board.tableaus.GetGroup((int)pickedPlace - 200);
							if ((int)cardPos >= 0 && (int)cardPos < cardGroup.State.NumCards)
							{
								// In the two Klondike modes, any card below the picked one with a
								// different suit clears sameSuitRun. That skips the targeted
								// attempts and leaves the untargeted fallback.
								if (variant == ModeKlondikeFive || variant == ModeKlondikeEight)
								{
									if ((int)cardPos < cardGroup.State.NumCards - 1)
									{
										Cards.Suit suit = cardGroup.GetCardSafe(cardPos).GetSuit();
										for (int index = (int)cardPos + 1; index < cardGroup.State.NumCards; ++index)
										{
											if (cardGroup.GetCardAt(index).GetSuit() != suit)
											{
												sameSuitRun = false;
												// Setting the index to NumCards ends the suit scan
												// early.
												index = cardGroup.State.NumCards;
											}
										}
									}
								}
								Card pickedCard = cardGroup.GetCardSafe(cardPos);
								for (short index = 0; (int)index < Board.tableaus.GetCount(); ++index)
								{
									if ((int)index != (int)pickedPlace - 200)
									{
										Card card = Board.tableaus.GetGroup((int)index).GetTopCard(false);
										if (card != null)
										{
											if (pickedCard.Suit2 == card.Suit2 && (int)pickedCard.Rank2 == (int)card.Rank2 - 1)
											{
												foundSameSuit = true;
												targetPlace = (short)200;
												targetPile = index;
												index = (short)Board.tableaus.GetCount();
											}
											else if ((int)pickedCard.Rank2 == (int)card.Rank2 - 1 && !foundSameSuit && !foundRankOnly)
											{
												targetPlace = (short)200;
												targetPile = index;
												foundRankOnly = true;
											}
										}
									}
								}
							}
						}
						// A Klondike press on place 500 with no same-suit match is flagged as both
						// kinds with target 500, so the targeted attempts aim there.
						if (!foundSameSuit && variant == KlondikeIndex && (int)pickedPlace == 500)
						{
							foundSameSuit = true;
							foundRankOnly = true;
							targetPlace = (short)500;
							targetPile = (short)-1;
						}
						if (sameSuitRun && hitPile == (short)0 && !foundSameSuit)
						{
							// In these special variants, a card in a cell (target 100 upward) is
							// also matched against tableau tops with the same preference order.
							if (variant == ModeSpecialA || variant == ModeSpecialB || variant == ModeFinalPile)
							{
								if ((int)pickedPlace >= 100 && (int)pickedPlace <= 100 + Board.cells.GetCount() && ((int)cardPos >= 0 && (int)cardPos < Board.cells.GetGroup((int)pickedPlace - 100).State.NumCards))
								{
									Card cellCard = Board.cells.GetGroup((int)pickedPlace - 100).GetCardSafe(cardPos);
									for (short index = 0; (int)index < Board.tableaus.GetCount(); ++index)
									{
										Card topCard = Board.tableaus.GetGroup((int)index).GetTopCard(false);
										if (topCard != null)
										{
											if (cellCard.Suit2 == topCard.Suit2 && (int)cellCard.Rank2 == (int)topCard.Rank2 - 1)
											{
												foundSameSuit = true;
												targetPlace = (short)200;
												targetPile = index;
												index = (short)Board.tableaus.GetCount();
											}
											else if ((int)cellCard.Rank2 == (int)topCard.Rank2 - 1 && !foundSameSuit && !foundRankOnly)
											{
												targetPlace = (short)200;
												targetPile = index;
												foundRankOnly = true;
											}
										}
									}
								}
							}
						}
						// The drop rule is changed between attempts: first same suit, then rank
						// only, then default space handling. The saved rules are put back
						// afterwards.
						ref GenClass.SelectionRule dropRule = ref Board.vars.SelDropRule;
						short previousRule = dropRule.TableauRule;
						short previousSpaceRule = dropRule.TableauSpaceRule;
						dropRule.TableauRule = 2;
						dropRule.TableauSpaceRule = FanSpaceCode;
						// Each later attempt runs only while hitPile is still 0, so the first
						// successful move stops the chain. The untargeted attempt runs last, only
						// when the picked cards are not one suit.
						if ((sameSuitRun && (int)hitPile == 0) & foundSameSuit)
							hitPile = this.TryQuickMove(targetPlace, targetPile, out rbOther);
						dropRule.TableauRule = 6;
						dropRule.TableauSpaceRule = FanSpaceCode;
						if ((sameSuitRun && (int)hitPile == 0) & foundRankOnly)
							hitPile = this.TryQuickMove(targetPlace, targetPile, out rbOther);
						dropRule.TableauSpaceRule = 0;
						if ((int)hitPile == 0)
							hitPile = this.TryQuickMove(targetPlace, targetPile, out rbOther);
						if ((int)hitPile == 0 && !sameSuitRun)
							hitPile = this.TryQuickMove((short)-1, (short)-1, out rbOther);
						// The saved rules are restored whether or not any attempt moved cards.
						dropRule.TableauRule = previousRule;
						dropRule.TableauSpaceRule = previousSpaceRule;
					}
					else if (variant == BaseDealCount || variant == CurdsAndWheyAltIndex)
					{
						// These variants make one untargeted attempt with the temporary rules. If
						// it fails, they try again under the restored rules.
						ref GenClass.SelectionRule dropRule = ref Board.vars.SelDropRule;
						short previousRule = dropRule.TableauRule;
						short previousSpaceRule = dropRule.TableauSpaceRule;
						dropRule.TableauRule = 2;
						dropRule.TableauSpaceRule = FanSpaceCode;
						hitPile = this.TryQuickMove((short)-1, (short)-1, out rbOther);
						dropRule.TableauRule = previousRule;
						dropRule.TableauSpaceRule = previousSpaceRule;
						if ((int)hitPile == 0)
							hitPile = this.TryQuickMove((short)-1, (short)-1, out rbOther);
					}
					else
						hitPile = this.TryQuickMove((short)-1, (short)-1, out rbOther);
					// autoRefill is held off during the attempts and switched back on before any
					// move is animated.
					this.autoRefill = true;
					// A nonzero hitPile means a move was found. It is animated, hit candidates are
					// rebuilt, and moveMade tells the click path a move happened. An action-1
					// press returns false either way.
					if ((int)hitPile != 0)
					{
						this.AnimateMove(hitPile, rbOther);
						this.RestartGame3();
						this.BuildHitCandidates();
						this.ResetCandidates();
						this.ActiveDragIndex = -1;
						this.moveMade = true;
					}
					return false;
				}
			}
			// During tutorial playback the selection is only updated for replayed input.
			if (gameHost.GetTutorial().IsPlaying() == false)
				this.UpdateSelection(forDrag);
			else if (isReplay)
				this.UpdateSelection(forDrag);
			// With no target, live input drops the held cards back. A move sound plays if the
			// selected card count changed.
			if ((int)this.ClickTarget < 0)
			{
				if (!isReplay && Board.selection.HasCards())
				{
					this.CompleteDrop();
					if (gameHost.GetOptions(false).Sounds.CardSoundsOn && !isReplay && Board.selection.cardGroup.State.NumCards != numCards)
						gameHost.GetDisplayDriver().PlaySoundById(gameHost.GetGestures().GetMoveDelay());
				}
				return false;
			}
			else
			{
				if (this.ApplyMoveResult(action, isPress, isReplay, numCards, autoMoveAfter, recordedEvent))
					return true;
				return false;
			}
		}
		/// <summary>
		/// Action 1 proceeds only for ClickTarget 400; otherwise held cards are dropped and false
		/// is returned. The rest defers to AutoplayContext.dropCallback: success runs the replay
		/// check, refill and sound, while failure may auto-move on release. The held cards are then
		/// dropped.
		/// </summary>
		public bool ApplyMoveResult(sbyte       action, bool isPress, bool isReplay, int numCardsBefore, bool autoMoveAfter, object recordedEvent)
		{                                                                                           // Check this move, isPress = mouse press, numCardsBefore = number of cards before move
			if ((int)action == 1 && (int)this.ClickTarget != 400)
			{
				if (Board.selection.HasCards())
					CompleteDrop();
				return false;
			}
			if (AutoplayContext.dropCallback != null)
			{
				// The drag state is saved before the callback, for live input only.
				if (isReplay == false)
					SaveDragState();
				if (AutoplayContext.dropCallback(action, isPress, (sbyte)0))
				{
					if (recordedEvent != null)
					{
						RecordingPlayer.MousePressEvent pressEvent = (RecordingPlayer.MousePressEvent)recordedEvent;
						// On replay, the recorded DragX and DragY are compared with the current
						// ClickTarget and DragTargetPlace. A mismatch is only logged.
						if (pressEvent.DragX != ClickTarget || pressEvent.DragY != DragTargetPlace)
						{
							Log2.Error(pressEvent.DragX.ToString() + ", " + pressEvent.DragY.ToString() + " != " + this.ClickTarget.ToString() + ", " + this.DragTargetPlace.ToString());
						}
					}
					if (isReplay == false)
					{
						ProcessAutoRefill(true);
						// The sound depends on whether cards are still selected. It is suppressed
						// when a pending skip, such as the one the click path in TryPlayCard sets,
						// is consumed.
						if (gameHost.GetOptions(false).Sounds.CardSoundsOn && !isReplay && Board.selection.cardGroup.State.NumCards != numCardsBefore && !gameHost.GetGestures().ConsumeSkip(true))
						{
							if (Board.selection.HasCards())
								gameHost.GetDisplayDriver().PlaySoundById(gameHost.GetGestures().GetFoundationDelay());
							else
								gameHost.GetDisplayDriver().PlaySoundById(gameHost.GetGestures().GetMoveDelay());
						}
					}
					return true;
				}
				if (!isPress & autoMoveAfter)
					TryAutoMove(true);
			}
			if (isReplay == false)
			{
				// NumUnusedMoves is saved around CompleteDrop so that dropping the held cards back
				// leaves the counter as it was.
				int numUnusedMoves = Board.vars.NumUnusedMoves;
				CompleteDrop();
				Board.vars.NumUnusedMoves = numUnusedMoves;
			}
			return false;
		}

		/// <summary>
		/// Acts only on phones and tablets, and never while paused or holding cards. When
		/// TryAutoMove2 finds nothing and no card is hovered, the pause menu's hide timer is
		/// extended. Desktop always gets false.
		/// </summary>
		public bool TryAutoMove()
		{                                                                                           // At mouse up, look for a card or deck and see if we can move it

			if (PlatformDetector.IsPhoneOrTablet())
			{
				if (this.Board.isPaused)
					return false;
				if (this.Board.selection.HasCards())
					return false;
				if (this.TryAutoMove2())
					return true;
				if (!this.FindHoveredCard(true))
					this.gameHost.GetPauseMenu().ExtendHideTimer((sbyte)1);
			}
			return false;
		}

		/// <summary>
		/// During a drag with a chosen link, the target is the link's group plus index, and the
		/// place is its card index unless the link is a space. Otherwise a hit test at the pointer
		/// writes ClickTarget and DragTargetPlace directly.
		/// </summary>
		public bool UpdateSelection(bool forDrag)
		{                                                                                           // Ascertain which pile we are dropping onto: -1 no pile etc. forDrag true for dragging a card; return true if pile was found
			// Both are reset to -1 first, so a failed lookup leaves no target behind.
			ClickTarget = (short)-1;
			DragTargetPlace = (short)-1;
			if (forDrag && ActiveDragIndex >= 0)
			{
				GenClass.CardLocation2 link = this.DragLinks[this.ActiveDragIndex];
				ClickTarget = (short)(link.group + link.index);
				if (hasPendingMove)
					this.DragTargetPlace = (short)-1;
				else
					this.DragTargetPlace = (short)link.cardIndex;
				return true;
			}
			bool found = true;
			if (!this.FindHitAtPointer(out this.ClickTarget, out this.DragTargetPlace, forDrag))
				found = false;
			// A touch press sets the scroll budget for MoveDragPointer from how far GrabOffsetY
			// exceeds a limit (1 on tablets, -4 otherwise), with a minimum of 3. On a phone,
			// GrabOffsetY 2 gives 6, while GrabOffsetY -5 gives 0, which is raised to 3.
			if (PlatformDetector.IsPhoneOrTablet() && forDrag == false)
			{
				float limit;
				if (PlatformDetector.IsTabletActive())
					limit = 1f;
				else
					limit = -4f;
				if ((double)this.GrabOffsetY > (double)limit)
					this.remainingScroll = this.GrabOffsetY - limit;
				else
					this.remainingScroll = 0f;
				if ((double)this.remainingScroll < 3.0)
					this.remainingScroll = 3f;
				this.scrollLimit = this.remainingScroll;
				this.accumulatedScroll = 0f;
				this.dragOffset.X = 0f;
				this.dragOffset.Y = 0f;
			}
			return found;
		}
	}
}
