/*
 * Loads per-game layout coordinates from text layout files and builds the list of playable games
 * for GenClass. BeginGame clears the card-scale, X and Y state and then calls LoadGame. LoadGame
 * picks a layout file by platform and orientation through GetHelpText and hands it to
 * ReadLayoutFile, which maps the game code to its base variant code, finds that code in the full
 * game list, and reads the lines carrying that game's file key into the saved card scale and the
 * two slot arrays. The GetX/GetY family and HasColumn/HasRow then read those arrays, bounded by
 * lastGameIndex and lastVariant. BuildGameList2, RebuildGameInfos and SetGameInfo fill the games
 * array from fullGameList, and CacheGameNumbers then stores each code's position in named index
 * fields that ResolveGameNum and FormatGameString compare against.
 */
using Hud;
using App;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        /// <summary>
        /// Passing GameCode.UNSET with lookForCurrentGame false makes BeginGame clear all layout
        /// state. It then reloads the current variant's game when games are loaded, or returns
        /// without loading when none are; the boolean result is not checked here.
        /// </summary>
        public void ResetGame()
        {
            BeginGame(GameCode.UNSET, false); // Force reload.
        }

        /// <summary>
        /// Asks eventDispatcher for the layout. When eventDispatcher is null, it reports an error
        /// and falls back to casting boardView to AppGame and asking it with Layout.Unset; that
        /// cast throws InvalidCastException if boardView is not an AppGame.
        /// </summary>
        public AppGame.Layout GetLayout()
        {
            if (eventDispatcher == null)
            {
                Log2.Error("No MWin.");
                return ((AppGame)boardView).GetLayout(AppGame.Layout.Unset);
            }
            
            return eventDispatcher.GetLayout();
        }

        /// <summary>
        /// Returns PlatformDetector.IsDesktopOrUnset directly, so the answer depends only on the
        /// platform and never on game state.
        /// </summary>
        public bool CanContinue()
        {
            return PlatformDetector.IsDesktopOrUnset();
        }

        /// <summary>
        /// True exactly when PlatformDetector.IsPhoneOrTablet is true; GetHelpText and
        /// FormatGameString make the same platform check directly rather than through this method.
        /// </summary>
        public bool IsWideScreen()
        {
            return PlatformDetector.IsPhoneOrTablet();
        }

        /// <summary>
        /// Wraps PlatformDetector.IsPhoneActive; IsFullFeatured combines this result with the
        /// portrait check from IsAlternateMode.
        /// </summary>
        public bool IsFullVersion()
        {
            return PlatformDetector.IsPhoneActive();
        }

        /// <summary>
        /// Wraps PlatformDetector.IsTabletActive; LoadGame reads the second, overriding layout file
        /// only when this returns true.
        /// </summary>
        public bool UsesIpadLayout()
        {
            return PlatformDetector.IsTabletActive();
        }

        /// <summary>
        /// Reads the board view's current portrait state. GetHelpText uses it to choose portrait
        /// files over landscape files, and FormatGameString uses it for the portrait-only placement
        /// swaps.
        /// </summary>
        public bool IsAlternateMode()
        {
            return boardView.IsPortraitNow();
        }

        /// <summary>
        /// True only when both the phone check and the portrait check hold; for example, a phone
        /// held in landscape gives false, and so does a tablet in portrait.
        /// </summary>
        public bool IsFullFeatured()
        {
            if (IsFullVersion() == true && IsAlternateMode() == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the board view's landscape state; FormatGameString uses it for one landscape-only
        /// label swap.
        /// </summary>
        public bool IsReplayMode()
        {
            return boardView.IsLandscapeNow();
        }

        /// <summary>
        /// Clears every piece of layout state before any load, so values from a previous game never
        /// leak into the next one. A concrete code returns LoadGame's result. UNSET reloads the
        /// current variant's game when games are loaded; otherwise it succeeds silently or fails,
        /// depending on lookForCurrentGame.
        /// </summary>
        public bool BeginGame(GameCode gameCode, bool lookForCurrentGame)
        {
            // Until a _CS line sets scaleSaved again, GetCardScale returns 1.0 no matter what
            // savedScale holds.
            scaleSaved = false;
            
            savedScale = 1.0f;            
            
            // lastGameIndex and lastVariant count the X and Y slots read so far. Resetting them to
            // zero makes HasColumn, HasRow, GetX and GetY reject every index until a file supplies
            // keys.
            lastGameIndex = 0;
            lastVariant = 0;
            // Each array holds eight slots, matching the 0 to 7 suffixes that ReadLayoutFile looks
            // for.
            for (int i = 0; i < 8; i++)
            {
                scaleValuesA[i] = 0.0f;
            }

            for (int i = 0; i < 8; i++)
            {
                scaleValuesB[i] = 0.0f;
            }

            // pendingCount and pendingIndex count the keys found in the overriding file; they
            // restart at zero, and the matching flag arrays restart at false.
            pendingCount = 0;
            pendingIndex = 0;
            for (int i = 0; i < 8; i++)
            {
                scaleFlagsA[i] = false;
            }

            for (int i = 0; i < 8; i++)
            {
                scaleFlagsB[i] = false;
            }

            // UNSET means "reload whatever game is current" rather than naming a specific game.
            if (gameCode == GameCode.UNSET)
            {
                // variant >= 0 shows that a current game is selected. Its code comes from the
                // host's game rules, not from the variant index itself.
                if (GamesLoaded > 0 && variant >= 0)
                {
                    gameCode = GetGameCode(gameHost.GetGameRules().variant);
                    // A variant with no known code aborts here and leaves the layout state
                    // cleared.
                    if (gameCode == GameCode.UNSET)
                    {
                        return false;
                    }

                    return LoadGame(gameCode);
                }                

                // With no games loaded, ResetGame's call (false) counts as success. A caller that
                // expected a current game gets an error and false instead.
                if (lookForCurrentGame == false)
                {
                    return true;
                }
                else
                {
                    Log2.Error("No current game.");
                    return false;
                }                
            }
            
            return LoadGame(gameCode);
        }

        /// <summary>
        /// Joins a file name onto ContentPaths.LayoutsPath. The two false flags are passed
        /// unchanged to PathUtil.CombinePath.
        /// </summary>
        private string LookupText(string name)
        {
            return PathUtil.CombinePath(ContentPaths.LayoutsPath, name, false, false);
        }

        /// <summary>
        /// Returns the path of the layout file to read, not text. With tryIpad it chooses the iPad
        /// portrait or landscape file by IsAlternateMode. Otherwise, phones and tablets get the
        /// mobile portrait or landscape file, and every other platform gets the normal file
        /// regardless of orientation.
        /// </summary>
        public string GetHelpText(bool tryIpad)
        {
            if (tryIpad == true)
            {
                if (IsAlternateMode() == true)
                {
                    return LookupText(ContentPaths.IPadPortraitLayoutsFile);
                }
                return LookupText(ContentPaths.IPadLandscapeLayoutsFile);
            }
            else
            {
                if (PlatformDetector.IsPhoneOrTablet() == true)
                {
                    if (IsAlternateMode() == true)
                    {
                        return LookupText(ContentPaths.MobilePortraitLayoutsFile);
                    }
                    return LookupText(ContentPaths.MobileLandscapeLayoutsFile);
                }
                return LookupText(ContentPaths.NormalLayoutsFile);
            }
        }

        /// <summary>
        /// Reads the platform's base layout file and, on tablets, an iPad file on top of it. Both
        /// files write into the same arrays, so keys the iPad file repeats replace the base values,
        /// and keys it omits keep them.
        /// </summary>
        public bool LoadGame(GameCode gameCode)
        {
            // UNSET fails before any file is touched, leaving the state exactly as BeginGame
            // cleared it.
            if (gameCode == GameCode.UNSET)
            {
                Log2.Error("No game code.");
                return false;
            }

            GetHelpText(false);
            // The base file is read with doOverride false, so its keys set values and counts
            // without raising the override flags or pending counters.
            ReadLayoutFile(gameCode,GetHelpText(false),false);
            // A missing iPad file is not an error, and the base values simply stand. An empty
            // path, however, fails the load after the base file has already been applied.
            if (UsesIpadLayout() == true)
            {
                string iPadFileName = GetHelpText(true);

                if (StringExtensions.IsNullOrEmpty(iPadFileName) == true)
                {
                    Log2.Error("No ipad fileName.");
                    return false;
                }

                if (DataFile.FileExists(iPadFileName, false))
                {                    
                    // doOverride true marks each slot this file sets, so the overriding keys can
                    // be told apart from those of the base file.
                    ReadLayoutFile(gameCode,iPadFileName, true);
                }                                
            }

            // Returns true even when ReadLayoutFile logged a read or lookup failure, because
            // ReadLayoutFile reports nothing back.
            return true;            
        }

        /// <summary>
        /// Reads one layout file and stores this game's values. The key prefix comes from the base
        /// variant's full-list file name, so every code that GetVariantCode maps to the same base
        /// shares that base's lines. Within matching lines, a _CS: line sets the card scale, and
        /// _X_n: and _Y_n: lines (n from 0 to 7) set slot n of scaleValuesA and scaleValuesB.
        /// </summary>
        public void ReadLayoutFile(GameCode gameCode,string fileName, bool doOverride)
        {
            if (gameCode == GameCode.UNSET)
            {
                // UNSET is treated as a parameter error and leaves the arrays untouched.
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // Variant codes are mapped to the code whose layout entries they share before the full
            // list is searched.
            GameCode whichGameCode = GetVariantCode(gameCode);

            // A null result or an empty array ends the read with nothing changed, leaving whatever
            // BeginGame or an earlier file set.
            string[] lines = DataFile.ReadAllLines(fileName);
            if (lines == null)
            {
                Log2.Error("Could not read lines from file.");
                return;
            }

            if (lines.Length == 0)
            {
                Log2.Error("Empty file.");
                return;
            }

            // Linear search over the full game list for the mapped code; the value stays -1 if
            // nothing matches.
            int gameNum = -1;

            for (int i = 0; i < MaxFullGameCount; i++)
            {
                // A null code from TryGetFullGameCode never compares equal to whichGameCode, so
                // such slots are skipped.
                GameCode? whichCode = TryGetFullGameCode(i);

                if (whichCode == whichGameCode)
                {
                    gameNum = i;
                    // Setting i to the limit ends the loop after the first match, the same as a
                    // break.
                    i = MaxFullGameCount; // Break
                }
            }

            if (gameNum < 0)
            {
                Log2.Error("No gnum for game code: " + gameCode.ToString());
                return;
            }

            // The file key is the full game's file name, with ResolveFileKey swapping in the one
            // renamed key.
            string gameString = GetFullGameFileName(gameNum);
            gameString = ResolveFileKey(gameString);

            foreach (string line in lines)
            {
                // The underscore stops one key from matching another that merely starts with it.
                // For example, with keys A and AB, the line AB_X_0 does not start with A_.
                if (line.StartsWith(gameString + "_"))
                {                    
                    string str;
                    
                    // The card-scale line must hold exactly two numbers separated by a single
                    // space, in invariant culture; for example, "1.25 0.8" sets savedScale to 1.25
                    // and marks it saved. Two spaces between the numbers produce an empty piece
                    // and a count of three, which is rejected.
                    str = gameString + "_CS:";
                    if (line.StartsWith(str))
                    {
                        try
                        {
                            string[] pieces;
                            pieces = line.Substring(str.Length).Trim().Split(' ');
                            if (pieces != null && pieces.Length == 2)
                            {
                              
                                // The two parses run in order. If the second throws, the exception
                                // is logged, scaleSaved is not set by this line, and savedScale
                                // already holds the first number.
                                savedScale = float.Parse(pieces[0], NumberStyles.Float, NumberFormatInfo.InvariantInfo);
                                float.Parse(pieces[1], NumberStyles.Float, NumberFormatInfo.InvariantInfo);

                                scaleSaved = true;
                            }
                            else
                            {
                                Log2.Error("Could not get card scale from line: " + line);
                            }
                        }
                        catch (Exception e)
                        {
                            Log2.LogException(e, null);
                        }
                    }

                    // Every matching line is tested against all eight X keys. lastGameIndex
                    // becomes one past the highest slot seen; for example, keys _X_0 and _X_3 give
                    // 4, so slots 1 and 2 also count as present and read as zero after BeginGame.
                    for (int i = 0; i < 8; i++)
                    {
                        string s;

                        s = gameString + "_X_" + i.ToString();

                        if (ParseSettingLine(line, s, ref scaleValuesA[i]) == true)
                        {
                            if (i >= lastGameIndex)
                            {
                                lastGameIndex = i + 1;
                            }
                            // Only the overriding file flags slots. pendingCount grows once per
                            // matched X line, so a key repeated in that file is counted twice.
                            if (doOverride == true)
                            {
                                scaleFlagsA[i] = true;
                                pendingCount++;
                            }
                        }                        
                    }

                    // Same rule for the Y keys: lastVariant bounds scaleValuesB, and pendingIndex
                    // counts the hits from the overriding file.
                    for (int i = 0; i < 8; i++)
                    {
                        string s;

                        s = gameString + "_Y_" + i.ToString();

                        if (ParseSettingLine(line, s, ref scaleValuesB[i]) == true)
                        {
                            if (i >= lastVariant)
                            {
                                lastVariant = i + 1;
                            }

                            if (doOverride == true)
                            {
                                scaleFlagsB[i] = true;
                                pendingIndex++;
                            }
                        }
                    }                                       
                }
            }

            return;            
        }        

        /// <summary>
        /// Matches line against prefix followed by a colon and, on a match, parses the rest as an
        /// invariant-culture float into the ref target. For example, prefix "K_X_2" with line
        /// "K_X_2: -0.5" sets the target to -0.5 and returns true. The target is left untouched
        /// whenever false is returned.
        /// </summary>
        public bool ParseSettingLine(string line, string prefix, ref float floatVariableToSet)
        {
            if (line == null || prefix == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // Prefixes of two characters or fewer are rejected as parameter errors. The keys
            // ReadLayoutFile builds are always longer, since they end in _X_n or _Y_n.
            if (prefix.Length <= 2)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // A non-matching line is the usual case during ReadLayoutFile's scans, so it returns
            // false without logging.
            if (line.StartsWith(prefix + ":") == false)
            {
                return false;
            }

            string s;

            // Skips the prefix and the colon. Whitespace around the number is trimmed, so "K: 2.5
            // " parses as 2.5.
            s = line.Substring(prefix.Length + 1).Trim();

            // A key with nothing after the colon is logged as a problem in that line.
            if (StringExtensions.IsNullOrEmpty(s) == true)
            {
                Log2.Error("Problem in line: " + line);
                return false;
            }

            float f;

            // Invariant parsing means a comma decimal such as "0,5" fails here on every device
            // locale, while "0.5" always parses.
            if (float.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out f) == false)
            {
                Log2.Error("No number in line: " + line);
                return false;
            }

            floatVariableToSet = f;
            
            return true;
        }

        /// <summary>
        /// Maps a game index onto the index of the game it shares data with, using the fields
        /// CacheGameNumbers fills. The pairs mirror GetVariantCode; for example, ExtraVariantA
        /// (cached from AGSO) returns ColumnCount (cached from AGBE), just as GetVariantCode maps
        /// AGSO to AGBE. Checks run top to bottom, and the first field equal to gameNum decides.
        /// </summary>
        public int ResolveGameNum(int gameNum)
        {
            // GameCount bounds the range, so validity depends on the games array built most
            // recently; anything outside 0 to GameCount - 1 gives -1.
            if (gameNum < 0 || gameNum >= GameCount)
            {
                Log2.Error("Invalid game num passed in");
                return -1;
            }

            if (gameNum == ExtraVariantA)
            {
                return ColumnCount;
            }

            if (gameNum == VariantCornerTwo)
            {
                return VariantCornerOne;
            }
            
            if (gameNum == FortyThievesIndex)
            {
                return VariantCellsOpen;
            }
            
            if (gameNum == TableauModeSingle)
            {
                return TableauModeRun;
            }
            
            if (gameNum == TableauModeSuitRows)
            {
                return TableauModeRun;
            }

            if (gameNum == ChineseSolitaireIndex)
            {
                return ChallengeVariant;
            }

            if (gameNum == HardVariant)
            {
                return EasyVariant;
            }

            if (gameNum == ExtraVariantD)
            {
                return VariantWheelSpread;
            }

            if (gameNum == FortyThievesAltIndex)
            {
                return VariantTableauStack;
            }

            if (gameNum == VariantCellsBuild)
            {
                return VariantTableauFoundation;
            }

            if (gameNum == VariantTableauGrid)
            {
                return VariantTableauFoundation;
            }

            if (gameNum == VariantWheelLock)
            {
                return DefaultGameNum;
            }

            if (gameNum == VariantSpiderBuild)
            {
                return DefaultGameNum;
            }

            if (gameNum == VariantWheelCycle)
            {
                return DefaultGameNum;
            }

            if (gameNum == ExtraVariantE)
            {
                return DefaultGameNum;
            }

            if (gameNum == VariantWheelDeal)
            {
                return DefaultGameNum;
            }

            if (gameNum == ReserveModeCells)
            {
                return ReserveModeRuns;
            }

            if (gameNum == VariantWheelSolo)
            {
                return LowVariant;
            }

            if (gameNum == TableauModeHalfColumns)
            {
                return TableauModeColumns;
            }
            
            if (gameNum == StonewallIndex)
            {
                return ClockIndex;
            }

            if (gameNum == ModeReservePile)
            {
                return ModeCellPile;
            }

            if (gameNum == AcesUpIndex)
            {
                return ModeCellPile;
            }

            if (gameNum == ModeTwoDeckDeal)
            {
                return ModeFourSuits;
            }

            if (gameNum == DoubleScorpionIndex)
            {
                return ModeFourSuits;
            }

            if (gameNum == DropCount)
            {
                return ModeFourSuits;
            }

            if (gameNum == ModeSevenColumns)
            {
                return ModeFourSuits;
            }

            if (gameNum == ModeSevenColumnsAlt)
            {
                return ModeFourSuits;
            }

            if (gameNum == ModeNarrowTableau)
            {
                return ModeFourSuits;
            }

            if (gameNum == ExemptGame1)
            {
                return ModeFoundationOne;
            }

            if (gameNum == ExemptGame2)
            {
                return ModeFoundationOne;
            }

            if (gameNum == ExemptGame3)
            {
                return ModeFoundationOne;
            }

            if (gameNum == ExemptGame4)
            {
                return ForeCellIndex;
            }

            if (gameNum == ExemptGame5)
            {
                return ForeCellIndex;
            }

            if (gameNum == CrazyQueensIndex)
            {
                return ForeCellIndex;
            }

            if (gameNum == ModeEta)
            {
                return ModeZeta;
            }

            if (gameNum == WasteVariant)
            {
                return ModeSpaceTableau;
            }

            // Indices that match no field above, including the base games themselves, map to
            // themselves.
            return gameNum;            
        }

        /// <summary>
        /// Maps variant codes to the base code whose layout lines they share; ReadLayoutFile calls
        /// it before locating the game. Several codes collapse onto one, for example KLO2, LAVE,
        /// LAV2, EHVN and BLAL all map to KLON. No target is itself a source, so a second call
        /// changes nothing, and unlisted codes return unchanged.
        /// </summary>
        public GameCode GetVariantCode(GameCode gameCode)
        {
            if (gameCode == GameCode.AGSO)
            {
                return GameCode.AGBE;
            }

            if (gameCode == GameCode.BRKW)
            {
                return GameCode.ALTE;
            }

            if (gameCode == GameCode.AUS2)
            {
                return GameCode.AUSP;
            }

            if (gameCode == GameCode.CAIS)
            {
                return GameCode.BADO;
            }

            if (gameCode == GameCode.GDMS)
            {
                return GameCode.BADO;
            }

            if (gameCode == GameCode.CHS2)
            {
                return GameCode.CHSO;
            }

            if (gameCode == GameCode.CRQ3)
            {
                return GameCode.CRQU;
            }

            if (gameCode == GameCode.DEHN)
            {
                return GameCode.DOKL;
            }

            if (gameCode == GameCode.FOTE)
            {
                return GameCode.FOTH;
            }

            if (gameCode == GameCode.BAGA)
            {
                return GameCode.FRCE;
            }

            if (gameCode == GameCode.THCE)
            {
                return GameCode.FRCE;
            }

            if (gameCode == GameCode.KLO2)
            {
                return GameCode.KLON;
            }

            if (gameCode == GameCode.LAVE)
            {
                return GameCode.KLON;
            }

            if (gameCode == GameCode.LAV2)
            {
                return GameCode.KLON;
            }

            if (gameCode == GameCode.EHVN)
            {
                return GameCode.KLON;
            }

            if (gameCode == GameCode.BLAL)
            {
                return GameCode.KLON;
            }

            if (gameCode == GameCode.TSAD)
            {
                return GameCode.LBLU;
            }

            if (gameCode == GameCode.PEEK)
            {
                return GameCode.OSMO;
            }

            if (gameCode == GameCode.CRUL)
            {
                return GameCode.PERS;
            }

            if (gameCode == GameCode.POSQ)
            {
                return GameCode.POSH;
            }

            if (gameCode == GameCode.PYRB)
            {
                return GameCode.PYRA;
            }

            if (gameCode == GameCode.TUTO)
            {
                return GameCode.PYRA;
            }

            if (gameCode == GameCode.DSCR)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.DSC2)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.SCR2)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.SCII)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.SCI2)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.WASP)
            {
                return GameCode.SCOR;
            }

            if (gameCode == GameCode.SP3S)
            {
                return GameCode.SPID;
            }

            if (gameCode == GameCode.SP2S)
            {
                return GameCode.SPID;
            }

            if (gameCode == GameCode.SP1S)
            {
                return GameCode.SPID;
            }

            if (gameCode == GameCode.SPT3)
            {
                return GameCode.SPTT;
            }

            if (gameCode == GameCode.SPT2)
            {
                return GameCode.SPTT;
            }

            if (gameCode == GameCode.SPT1)
            {
                return GameCode.SPTT;
            }

            if (gameCode == GameCode.LNIV)
            {
                return GameCode.TOUR;
            }

            if (gameCode == GameCode.RUSO)
            {
                return GameCode.YUKO;
            }

            return gameCode;
        }

        /// <summary>
        /// Swaps the single key "PokerShuffle" for "PokerShuffleNew"; every other key passes
        /// through as given.
        /// </summary>
        private string ResolveFileKey(string gameString)
        {
            if (StringExtensions.EqualsNullSafe(gameString, "PokerShuffle") == true)
            {
                return "PokerShuffleNew";
            }           

            return gameString;
        }

        /// <summary>
        /// Returns 1.0 until a _CS line in a file read since the last BeginGame has fully parsed.
        /// After that it returns the first number from the last such line.
        /// </summary>
        public float GetCardScale()
        {
            if (scaleSaved == false)
            {                
                return 1.0f;
            }
            return savedScale;            
        }

        /// <summary>
        /// Delegates straight to GetCardScale, so both always agree.
        /// </summary>
        public float GetCardScaleOrDefault()
        {
            return GetCardScale();
        }

        /// <summary>
        /// Repeats GetCardScale's check line for line, so it returns the same value in every state.
        /// </summary>
        public float GetCardScaleFallback()
        {
            if (scaleSaved == false)
            {                
                return 1.0f;
            }
            return savedScale;            
        }

        /// <summary>
        /// Delegates to GetCardScaleFallback, giving the same result as GetCardScale.
        /// </summary>
        public float GetCardScaleValue()
        {
            return GetCardScaleFallback();
        }

        /// <summary>
        /// A column exists when its slot is below lastGameIndex. For example, lastGameIndex 4 makes
        /// 0 to 3 true and 4 false, and a negative slot is always false.
        /// </summary>
        public bool HasColumn(int num)
        {
            if (num < 0 || num >= lastGameIndex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rule for rows, bounded by lastVariant, which counts the Y slots read.
        /// </summary>
        public bool HasRow(int num)
        {
            if (num < 0 || num >= lastVariant)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the stored X factor for a slot. Out-of-range slots return 0 either way, and
        /// errorFree only suppresses the log line.
        /// </summary>
        public float GetX(int num,bool errorFree = false)
        {
            if (num < 0 || num >= lastGameIndex)
            {
                if (errorFree == true)
                {
                    return 0.0f;
                }
                else
                {
                    Log2.Error("Invalid var num " + num.ToString());
                    return 0.0f;
                }
            }            
            return scaleValuesA[num];            
        }

        /// <summary>
        /// Always logs on a bad slot, since it passes errorFree false.
        /// </summary>
        public float GetXValue(int num)
        {
            return GetX(num, false);            
        }

        /// <summary>
        /// Scales the factor by the card width in layout units; for example, factor 1.5 with
        /// CardWidth 80 gives 120. A bad slot yields 0 after logging.
        /// </summary>
        public float GetScaledX(int num)
        {
            return layout.CardWidth * GetX(num, false);
        }

        /// <summary>
        /// addToIt is added before scaling, so it is measured in card widths: factor 1.5 plus 0.5
        /// with width 80 gives 160.
        /// </summary>
        public float GetScaledXOffset(int num, float addToIt)
        {
            return layout.CardWidth * (GetX(num, false) + addToIt);
        }

        /// <summary>
        /// Returns the stored Y factor for a slot, bounded by lastVariant. Out-of-range slots
        /// return 0, and errorFree only suppresses the log line.
        /// </summary>
        public float GetY(int num, bool errorFree = false)
        {
            if (num < 0 || num >= lastVariant)
            {
                if (errorFree == true)
                {
                    return 0.0f;
                }
                else
                {
                    Log2.Error("Invalid var num " + num.ToString());
                    return 0.0f;
                }
            }
            return scaleValuesB[num];
        }

        /// <summary>
        /// Always logs on a bad slot, since it passes errorFree false.
        /// </summary>
        public float GetYValue(int num)
        {
            return GetY(num, false);            
        }

        /// <summary>
        /// Scales the Y factor by card height; for example, factor 2 with CardHeight 110 gives 220.
        /// </summary>
        public float GetScaledY(int num)
        {
            return layout.CardHeight * GetY(num, false);
        }

        /// <summary>
        /// addToIt is added before scaling, in card heights: factor 1 plus 0.25 with height 100
        /// gives 125.
        /// </summary>
        public float GetScaledYOffset(int num, float addToIt)
        {
            return layout.CardHeight * (GetY(num, false) + addToIt);
        }

        /// <summary>
        /// Resets the game counts, and sets FullSetSavedIndex back to -1 so the next BuildGameList2
        /// raises no internal error. It also sets the two saved unlock fields to null.
        /// </summary>
        public void ClearSetup()
        {
            GameCount = 0;
            VisibleGameCount = 0;
            GamesLoaded = 0;
            FullSetSavedIndex = -1;
            savedExtraGameUnlocked = null;
            savedAlgerianPatienceUnlocked = null;
        }        

        /// <summary>
        /// Builds the games array from a fixed starter set: GAPS, PYRA, SCOR, TWEN and TRPE, plus
        /// ALGP when the host's extra data marks it unlocked. The codes are sorted by full game
        /// name and copied in that order through SetGameInfo, after which CacheGameNumbers
        /// refreshes every index field.
        /// </summary>
        public bool BuildGameList2()
        {
            // A non-negative FullSetSavedIndex is reported but does not stop the build.
            if (FullSetSavedIndex >= 0)
            {
                Log2.ReportInternalError(null);
            }

            // Both counts restart at zero so SetGameInfo's last-slot check lines up with the first
            // index, 0.
            GamesLoaded = 0;
            GameCount = 0;            

            // The full list is filled on the first build and again after ResetAllStates has
            // cleared it.
            FillFullGameList();

            List<GameCode> gameCodes = new List<GameCode>();
            
            AddGame(ref gameCodes, GenClass.GameCode.GAPS);
            AddGame(ref gameCodes, GenClass.GameCode.PYRA);
            AddGame(ref gameCodes, GenClass.GameCode.SCOR);
            AddGame(ref gameCodes, GenClass.GameCode.TWEN);
            AddGame(ref gameCodes, GenClass.GameCode.TRPE);

            if ((bool)gameHost.GetExtraData(false).AlgerianPatienceUnlocked)
            {
                AddGame(ref gameCodes, GenClass.GameCode.ALGP);
            }

            // BeginGame reloads the current game only when GamesLoaded is above zero, so this
            // increment is what lets later resets reload.
            GamesLoaded++;
            if (GamesLoaded != 1)
            {
                Log2.Error("Not setup (" + GamesLoaded + ")");
                return false;
            }

            // Sorting before SetGameInfo fixes the game numbers: each code's index is its position
            // by full name, so the alphabetically first game becomes index 0.
            gameCodes.Sort((a, b) => CompareByGroup(a, b));

            for (int i = 0; i < gameCodes.Count; i++)
            {
                // GameCount++ passes the old count, but the field is already incremented when
                // SetGameInfo runs, so index equals GameCount - 1, as it requires.
                SetGameInfo(GameCount++, gameCodes[i]);
            }

            // Index fields must be recomputed because the sorted order decides every game number.
            CacheGameNumbers();

            // Cleaning.
            gameCodes = null;
            
            return true;
        }

        /// <summary>
        /// ALGP is hidden unless includeAll is true or it is unlocked, while SPIR is hidden on
        /// iPhone even with includeAll. UNSET logs and returns false, and every other code is
        /// available.
        /// </summary>
        public bool IsGameAvailable(GameCode gameCode, bool includeAll)
        {
            if (gameCode == GameCode.UNSET)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if (includeAll == false && (bool)gameHost.GetExtraData(false).AlgerianPatienceUnlocked == false && gameCode == GameCode.ALGP)
            {
                return false;
            }

            if (PlatformDetector.IsIPhone() == true && gameCode == GameCode.SPIR)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the full list in its own order and adds each available code; AddGame drops any
        /// duplicates.
        /// </summary>
        private void AddAvailableGames(ref List<GameCode> gameCodes, bool includeAll = false)
        {
            for (int i = 0; i < MaxFullGameCount; i++)
            {
                if (IsGameAvailable(fullGameList[i].Code, includeAll) == true)
                {
                    AddGame(ref gameCodes, fullGameList[i].Code);
                }
            }

            return;
        }

        /// <summary>
        /// Appends a code once. UNSET is logged and skipped, a code already present returns
        /// silently, and once MaxFullGameCount codes are held, further codes are logged and
        /// dropped.
        /// </summary>
        private void AddGame(ref List<GameCode> gameCodes, GameCode gameCode)
        {
            if (gameCodes == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (gameCode == GameCode.UNSET)
            {
                Log2.Error("No game code");
                return;
            }

            for (int i = 0; i < gameCodes.Count; i++)
            {
                if (gameCodes[i] == gameCode)
                {
                    return;
                }
            }

            if (gameCodes.Count >= MaxFullGameCount)
            {
                Log2.Error("Too many games");
                return;
            }

            gameCodes.Add(gameCode);
            
            return;
        }
                
        /// <summary>
        /// Orders codes by full game name through their full-list indices, using string.CompareTo,
        /// which compares culture-sensitively. UNSET compares equal to anything.
        /// </summary>
        private int CompareByGroup(GameCode a,GameCode b)
        {
            if (a == GameCode.UNSET || b == GameCode.UNSET)
            {
                return 0;
            }
            int ia;
            int ib;
            ia = FindFullGameIndex(a);
            ib = FindFullGameIndex(b);

            return GetFullGameName(ia).CompareTo(GetFullGameName(ib));
        }

        /// <summary>
        /// Rebuilds games from the full list in full-list order, unlike BuildGameList2's name
        /// order. It keeps only codes that pass IsGameAvailable, with onlyGetSetups passed as
        /// includeAll. GameCount becomes the number kept, and entries past it keep their old
        /// contents.
        /// </summary>
        public void RebuildGameInfos(bool onlyGetSetups = false)
        {
            int j;

            j = 0;
            for (int i = 0; i < MaxFullGameCount; i++)
            {
                if (IsGameAvailable(fullGameList[i].Code, onlyGetSetups) == true)
                {
                    // Each kept entry is a new FullGameInfo filled by CopyFrom, not the full-list
                    // object itself.
                    games[j] = new FullGameInfo();
                    games[j].CopyFrom(fullGameList[i]);
                    j++;
                }
            }

            GameCount = j;

            // Positions shift whenever a game is filtered out, so the index fields must be
            // refreshed after every rebuild.
            CacheGameNumbers();
            
            return;
        }

        /// <summary>
        /// Stores each full-list code's index among the current games in a named field;
        /// ResolveGameNum and FormatGameString compare game numbers against these fields. The
        /// counter i rises once per lookup and must finish equal to MaxFullGameCount, so a
        /// full-list code added without a lookup here shows up as a logged mismatch.
        /// </summary>
        public void CacheGameNumbers()
        {
            int i;

            i = 0;
            AustralianPatienceIndex = FindGameIndex(GameCode.ACCO, false);
            i++;
            CurdsAndWheyIndex = FindGameIndex(GameCode.ACUP, false);
            i++;
            ColumnCount = FindGameIndex(GameCode.AGBE, false);
            i++;
            ExtraVariantA = FindGameIndex(GameCode.AGSO, false);
            i++;
            ExtraVariantB = FindGameIndex(GameCode.ALGP, false);
            i++;
            VariantCornerOne = FindGameIndex(GameCode.ALTE, false);
            i++;
            VariantCellsOpen = FindGameIndex(GameCode.AUSP, false);
            i++;
            FortyThievesIndex = FindGameIndex(GameCode.AUS2, false);
            i++;
            TableauModeRun = FindGameIndex(GameCode.BADO, false);
            i++;
            VariantCellsBuild = FindGameIndex(GameCode.BAGA, false);
            i++;
            ExcludedGameNumHigh = FindGameIndex(GameCode.BARO, false);
            i++;
            ModeAlpha = FindGameIndex(GameCode.BECA, false);
            i++;
            ModeBeta = FindGameIndex(GameCode.BLHO, false);
            i++;
            VariantWheelDeal = FindGameIndex(GameCode.BLAL, false);
            i++;
            VariantPyramid = FindGameIndex(GameCode.BLBR, false);
            i++;
            VariantCornerTwo = FindGameIndex(GameCode.BRKW, false);
            i++;
            VariantRightTableau = FindGameIndex(GameCode.BRIG, false);
            i++;
            ModeGamma = FindGameIndex(GameCode.BRIS, false);
            i++;
            ModeDelta = FindGameIndex(GameCode.BUBI, false);
            i++;
            VariantFortyThieves = FindGameIndex(GameCode.CALC, false);
            i++;
            VariantWheelAlt = FindGameIndex(GameCode.CANF, false);
            i++;
            TableauModeSingle = FindGameIndex(GameCode.CAIS, false);
            i++;
            ChallengeVariant = FindGameIndex(GameCode.CHSO, false);
            i++;
            ChineseSolitaireIndex = FindGameIndex(GameCode.CHS2, false);
            i++;
            ModeEpsilon = FindGameIndex(GameCode.CICY, false);
            i++;
            CanfieldIndex = FindGameIndex(GameCode.CLOC, false);
            i++;
            KlondikeIndex = FindGameIndex(GameCode.COLE, false);
            i++;
            ExtraVariantC = FindGameIndex(GameCode.COLR, false);
            i++;
            EasyVariant = FindGameIndex(GameCode.CRQU, false);
            i++;
            HardVariant = FindGameIndex(GameCode.CRQ3, false);
            i++;
            VariantTableauBuild = FindGameIndex(GameCode.CRES, false);
            i++;
            TableauModeHalfColumns = FindGameIndex(GameCode.CRUL, false);
            i++;
            BaseDealCount = FindGameIndex(GameCode.CUWH, false);
            i++;
            CurdsAndWheyAltIndex = FindGameIndex(GameCode.CUW2, false);
            i++;
            ExtraVariantD = FindGameIndex(GameCode.DEHN, false);
            i++;
            VariantWheelSpread = FindGameIndex(GameCode.DOKL, false);
            i++;
            ModeTwoDeckDeal = FindGameIndex(GameCode.DSCR, false);
            i++;
            DoubleScorpionIndex = FindGameIndex(GameCode.DSC2, false);
            i++;
            DoubleDealVariant = FindGameIndex(GameCode.DOYU, false);
            i++;
            ExtraVariantE = FindGameIndex(GameCode.EHVN, false);
            i++;
            VariantCellsSpace = FindGameIndex(GameCode.EIOF, false);
            i++;
            ReserveModeFan = FindGameIndex(GameCode.FANN, false);
            i++;
            VariantLeftTableau = FindGameIndex(GameCode.FLGA, false);
            i++;
            VariantCellsRun = FindGameIndex(GameCode.FOR8, false);
            i++;
            VariantTableauStack = FindGameIndex(GameCode.FOTH, false);
            i++;
            FortyThievesAltIndex = FindGameIndex(GameCode.FOTE, false);
            i++;
            GolfIndex = FindGameIndex(GameCode.FRTO, false);
            i++;
            VariantTableauFoundation = FindGameIndex(GameCode.FRCE, false);
            i++;
            FreeCellIndex = FindGameIndex(GameCode.GAPS,false);
            i++;
            KlondikeVariantB = FindGameIndex(GameCode.GARG, false);
            i++;
            ExtraVariantF = FindGameIndex(GameCode.GIAN, false);
            i++;
            AlternateGameNum = FindGameIndex(GameCode.GIZA, false);
            i++;
            SpidersCrossingBaseIndex = FindGameIndex(GameCode.GOLF, false);
            i++;
            TableauModeSuitRows = FindGameIndex(GameCode.GDMS, false);
            i++;
            ZoneReserveLock = FindGameIndex(GameCode.GRCL, false);
            i++;
            KlondikeVariantA = FindGameIndex(GameCode.HARP, false);
            i++;
            ReserveModeWaste = FindGameIndex(GameCode.INTE, false);
            i++;
            VariantSpiderRun = FindGameIndex(GameCode.INCH, false);
            i++;
            ExtraVariantG = FindGameIndex(GameCode.KING, false);
            i++;
            ExtraVariantH = FindGameIndex(GameCode.KDN8, false);
            i++;
            DefaultGameNum = FindGameIndex(GameCode.KLON, false);
            i++;
            VariantWheelLock = FindGameIndex(GameCode.KLO2, false);
            i++;
            ReserveModeRuns = FindGameIndex(GameCode.LBLU, false);
            i++;
            ModeEta = FindGameIndex(GameCode.LNIV, false);
            i++;
            VariantSpiderBuild = FindGameIndex(GameCode.LAVE, false);
            i++;
            VariantWheelCycle = FindGameIndex(GameCode.LAV2, false);
            i++;
            ExtraVariantI = FindGameIndex(GameCode.MART, false);
            i++;
            HalfDeckGameNum = FindGameIndex(GameCode.MEMO, false);
            i++;
            FullDeckGameNum = FindGameIndex(GameCode.MEM2, false);
            i++;
            ExtraVariantJ = FindGameIndex(GameCode.MIMI, false);
            i++;
            ClassicVariant = FindGameIndex(GameCode.MOCA, false);
            i++;
            VariantSpiderLock = FindGameIndex(GameCode.NEYO, false);
            i++;
            VariantFreeCellLike = FindGameIndex(GameCode.NUTE, false);
            i++;
            LowVariant = FindGameIndex(GameCode.OSMO, false);
            i++;
            VariantWheelSolo = FindGameIndex(GameCode.PEEK, false);
            i++;
            ExtraVariantK = FindGameIndex(GameCode.PENG, false);
            i++;
            TableauModeColumns = FindGameIndex(GameCode.PERS, false);
            i++;
            ClockIndex = FindGameIndex(GameCode.POSH, false);
            i++;
            StonewallIndex = FindGameIndex(GameCode.POSQ, false);
            i++;
            ModeCellPile = FindGameIndex(GameCode.PYRA, false);
            i++;
            ModeReservePile = FindGameIndex(GameCode.PYRB, false);
            i++;
            IdleMode = FindGameIndex(GameCode.QOIT, false);
            i++;
            ActiveMode = FindGameIndex(GameCode.RENO, false);
            i++;
            WasteVariant = FindGameIndex(GameCode.RUSO, false);
            i++;
            ModeFourSuits = FindGameIndex(GameCode.SCOR, false);
            i++;
            DropCount = FindGameIndex(GameCode.SCR2, false);
            i++;
            ModeSevenColumns = FindGameIndex(GameCode.SCII, false);
            i++;
            ModeSevenColumnsAlt = FindGameIndex(GameCode.SCI2, false);
            i++;
            VariantCellsFan = FindGameIndex(GameCode.SEAT, false);
            i++;
            ReserveModeDeck = FindGameIndex(GameCode.SHAM, false);
            i++;
            ModeKlondikeEight = FindGameIndex(GameCode.SIMJ, false);
            i++;
            ModeKlondikeFive = FindGameIndex(GameCode.SIMO, false);
            i++;
            VariantAcesUp = FindGameIndex(GameCode.SIRT, false);
            i++;
            ModeFoundationOne = FindGameIndex(GameCode.SPID, false);
            i++;
            ExemptGame1 = FindGameIndex(GameCode.SP3S, false);
            i++;
            ExemptGame2 = FindGameIndex(GameCode.SP2S, false);
            i++;
            ExemptGame3 = FindGameIndex(GameCode.SP1S, false);
            i++;
            ModeFinalPile = FindGameIndex(GameCode.SPTR, false);
            i++;
            ModeLastCardsFaceUp = FindGameIndex(GameCode.SPTD, false);
            i++;
            ForeCellIndex = FindGameIndex(GameCode.SPTT, false);
            i++;
            ExemptGame4 = FindGameIndex(GameCode.SPT3, false);
            i++;
            ExemptGame5 = FindGameIndex(GameCode.SPT2, false);
            i++;
            CrazyQueensIndex = FindGameIndex(GameCode.SPT1, false);
            i++;
            ModeSpecialA = FindGameIndex(GameCode.SPCO, false);
            i++;
            ModeSpecialB = FindGameIndex(GameCode.SCTD, false);
            i++;
            RainbowIndex = FindGameIndex(GameCode.SPIR, false);
            i++;
            PyramidVariant = FindGameIndex(GameCode.STEP, false);
            i++;
            VariantDoubleDeal = FindGameIndex(GameCode.STON, false);
            i++;
            SpecialGameBIndex = FindGameIndex(GameCode.STRA, false);
            i++;
            VariantDoubleTableau = FindGameIndex(GameCode.STRE, false);
            i++;
            ModeWideTableau = FindGameIndex(GameCode.TBMI, false);
            i++;
            VariantTableauGrid = FindGameIndex(GameCode.THCE, false);
            i++;
            ReserveModeCells = FindGameIndex(GameCode.TSAD, false);
            i++;
            VariantSpiderGrid = FindGameIndex(GameCode.TAPO, false);
            i++;
            ModeZeta = FindGameIndex(GameCode.TOUR, false);
            i++;
            ModeReverseDeal = FindGameIndex(GameCode.TRPE, false);
            i++;
            ExtraVariantL = FindGameIndex(GameCode.TEHN, false);
            i++;
            VariantWheelGrid = FindGameIndex(GameCode.TRKL, false);
            i++;
            AcesUpIndex = FindGameIndex(GameCode.TUTO, false);
            i++;
            ExtraVariantM = FindGameIndex(GameCode.TWEN, false);
            i++;
            VariantWasteFan = FindGameIndex(GameCode.UNLI, false);
            i++;
            VariantSpiderPair = FindGameIndex(GameCode.WAMO, false);
            i++;
            ModeNarrowTableau = FindGameIndex(GameCode.WASP, false);
            i++;
            VariantSpiderTriple = FindGameIndex(GameCode.WCLF, false);
            i++;
            ModeSpaceTableau = FindGameIndex(GameCode.YUKO, false);
            i++;

            // A mismatch is only logged; every field already assigned above is kept.
            if (i != MaxFullGameCount)
            {
                Log2.Error(String.Format("{0} != {1}.", i, MaxFullGameCount));
            }
        }

        /// <summary>
        /// Copies the full-list entry for a code into games[index]. index must be the last slot,
        /// GameCount - 1, so callers raise GameCount first and fill games strictly in order. An
        /// unknown code is logged and leaves the slot unchanged.
        /// </summary>
        public bool SetGameInfo(int index,GameCode gameCode)
        {
            if (index != (GameCount - 1))
            {
                Log2.Error("Invalid game number " + index + " [" + GameCount + "]");
                return false;
            }

            for (int i = 0; i < MaxFullGameCount; i++)
            {
                // The first full-list match wins, and a fresh FullGameInfo is filled through
                // CopyFrom.
                if (fullGameList[i].Code == gameCode)
                {
                    games[index] = new FullGameInfo();
                    games[index].CopyFrom(fullGameList[i]);
                    return true;
                }
            }

            Log2.Error("Could not find game code <" + gameCode + ">");
            return false;
        }

        /// <summary>
        /// A negative gameNum means the current variant. Only strings for the current variant
        /// receive the platform placement swaps in FormatGameString. The game number is converted
        /// to a full-list index first, and FormatGameString indexes gameInfos with that index.
        /// </summary>
        public string GetGameString(PlaceKind codeType,int gameNum,int subItem0)
        {
            bool doCompatibilityChanges = false;

            if (gameNum < 0)
            {
                gameNum = variant;
            }

            if (gameNum == variant)
            {
                doCompatibilityChanges = true;
            }

            int theActNum = GetFullGameCodeIndex(gameNum);

            return FormatGameString(codeType, theActNum, subItem0, doCompatibilityChanges);
        }

        /// <summary>
        /// Builds display text for one entry of a game. GameCodes gives the full name, GameString
        /// the localized text for the game's path, GameCardTypes a localized entry name with
        /// optional placement, and CardPointTypes the entry's tags joined with spaces. subItem0
        /// picks the entry and may be negative only for the first two kinds. Failures return an
        /// empty string.
        /// </summary>
        public string FormatGameString(PlaceKind codeType, int gameNum, int subItem0, bool doCompatibilityChanges)
        {
            if (gameNum < 0 || (subItem0 < 0 && codeType != PlaceKind.GameCodes && codeType != PlaceKind.GameString))
            {
                Log2.Error("Invalid parameters");
                return "";
            }

            // A missing gameInfos array or entry for this index is logged, and an empty string is
            // returned.
            if (gameInfos == null || gameInfos[gameNum] == null)
            {
                Log2.Error("No game strings set (" + gameNum + ").");
                return "";
            }

            // An entry index past the end returns an empty string instead of throwing; for
            // example, subItem0 3 on a list of three entries.
            if (codeType == PlaceKind.GameCardTypes || codeType == PlaceKind.CardPointTypes)
            {
                if (gameInfos[gameNum].Entries == null || gameInfos[gameNum].Entries.Count <= subItem0)
                {
                    return "";
                }
            }

            switch (codeType)
            {
                case PlaceKind.GameCodes:
                    return GetFullGameName(gameNum);              

                case PlaceKind.GameString:
                    return LanguageManager.FetchText(gameInfos[gameNum]?.Path)?.GetKey();

                case PlaceKind.GameCardTypes:
                    {
                        string descriptionFirst;
                        string description;

                        // With a label, the result takes the form "name (placement)". An entry
                        // Index above 1 is inserted into the name through FormatToken; for
                        // example, Index 2 passes "2".
                        if (StringExtensions.IsNotNullOrEmpty(gameInfos[gameNum].Entries[subItem0].Label) == true)
                        {
                            descriptionFirst = null;
                            if (gameInfos[gameNum].Entries[subItem0].Index > 1)
                            {
                                string indexString;

                                indexString = gameInfos[gameNum].Entries[subItem0].Index.ToString();
                                descriptionFirst = LanguageManager.FormatToken(gameInfos[gameNum].Entries[subItem0].Name, indexString);
                            }
                            else
                            {
                                descriptionFirst = LanguageManager.FetchText(gameInfos[gameNum].Entries[subItem0].Name)?.GetKey();
                            }                            
                            description = LanguageManager.FetchText(gameInfos[gameNum].Entries[subItem0].Label)?.GetKey();

                            // On phones and tablets, for the current variant and the games listed,
                            // left and right placement labels are mirrored. The four checks test
                            // the original Label, not description, so each label is swapped
                            // exactly once; for example, RulePlace_Left yields the RulePlace_Right
                            // text.
                            if (PlatformDetector.IsPhoneOrTablet() == true)
                            {
                                if (doCompatibilityChanges == true)
                                {
                                    if (variant == KlondikeIndex || variant == ExtraVariantD || variant == ExtraVariantL || variant == VariantWheelSpread || variant == VariantTableauStack || variant == FortyThievesAltIndex || variant == AlternateGameNum || variant == ZoneReserveLock || variant == VariantSpiderRun || variant == DefaultGameNum || variant == VariantWheelLock || variant == VariantSpiderBuild || variant == VariantWheelCycle || variant == ExtraVariantJ || variant == ClassicVariant || variant == VariantSpiderLock || variant == VariantFreeCellLike || IsReserveMode() == true || variant == IdleMode || variant == VariantDoubleTableau || variant == VariantSpiderGrid || variant == VariantWheelGrid || variant == AcesUpIndex || variant == VariantSpiderPair)
                                    {
                                        if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_Left"))
                                        {
                                            description = LanguageManager.FetchText("RulePlace_Right")?.GetKey();
                                        }

                                        if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_TopLeft"))
                                        {
                                            description = LanguageManager.FetchText("RulePlace_TopRight").GetKey();
                                        }

                                        if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_Right"))
                                        {
                                            description = LanguageManager.FetchText("RulePlace_Left").GetKey();
                                        }

                                        if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_TopRight"))
                                        {
                                            description = LanguageManager.FetchText("RulePlace_TopLeft").GetKey();
                                        }
                                    }
                                }
                            }

                            // Portrait-only swaps run after the mirroring and overwrite it where
                            // both apply. A foundation-mode variant's TopRight becomes BottomLeft,
                            // and ExtraVariantB rotates Top to Right, Bottom to Center and Center
                            // to Top.
                            if (PlatformDetector.IsPhoneOrTablet() == true && IsAlternateMode() == true)
                            {
                                if (doCompatibilityChanges == true && IsFoundationMode(variant) == true && StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_TopRight"))
                                {
                                    description = LanguageManager.FetchText("RulePlace_BottomLeft")?.GetKey();
                                }

                                if (doCompatibilityChanges == true && variant == ExtraVariantB)
                                {
                                    if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_Top"))
                                    {
                                        description = LanguageManager.FetchText("RulePlace_Right")?.GetKey();
                                    }

                                    if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_Bottom"))
                                    {
                                        description = LanguageManager.FetchText("RulePlace_Center")?.GetKey();
                                    }

                                    if (StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_Center"))
                                    {
                                        description = LanguageManager.FetchText("RulePlace_Top")?.GetKey();
                                    }
                                }
                            }

                            // In landscape on phones and tablets, ModeLastCardsFaceUp's BottomLeft
                            // label reads as TopRight.
                            if (PlatformDetector.IsPhoneOrTablet() == true && IsReplayMode() == true)
                            {
                                if (doCompatibilityChanges == true && variant == ModeLastCardsFaceUp && StringExtensions.EqualsNullSafe(gameInfos[gameNum].Entries[subItem0].Label, "RulePlace_BottomLeft"))
                                {
                                    description = LanguageManager.FetchText("RulePlace_TopRight")?.GetKey();
                                }
                            }

                            // A null name or placement concatenates as empty; for example, "
                            // (Right text)" results when the name lookup finds nothing.
                            return descriptionFirst + " (" + description + ")";
                        }


                        // Without a label, only the name is returned: the index token when Index
                        // is above 1, otherwise the localized name, or an empty string when the
                        // name is missing.
                        string name;

                        if (gameInfos[gameNum].Entries[subItem0].Index > 1)
                        {
                            string indexString;

                            indexString = gameInfos[gameNum].Entries[subItem0].Index.ToString();
                            return LanguageManager.FormatToken(gameInfos[gameNum].Entries[subItem0].Name, indexString);
                        }

                        name = gameInfos[gameNum].Entries[subItem0].Name;
                        if (StringExtensions.IsNotNullOrEmpty(name) == false)
                        {
                            return "";
                        }

                        return LanguageManager.FetchText(name)?.GetKey();
                    }

                case PlaceKind.CardPointTypes:
                    {
                        string finalString;

                        finalString = "";
                        // Tags are localized one by one and joined by single spaces. A tag whose
                        // lookup yields null adds nothing, and the separator is only added once
                        // finalString is non-empty, so no leading space appears.
                        foreach (string word in gameInfos[gameNum].Entries[subItem0].Tags)
                        {
                            if (StringExtensions.IsNotNullOrEmpty(finalString) == true)
                            {
                                finalString += " ";
                            }

                            finalString += LanguageManager.FetchText(word)?.GetKey();
                        }

                        return finalString;
                    }

                // Any other PlaceKind yields the literal placeholder "XXX" rather than an empty
                // string.
                default:
                    return "XXX";

            }
        }
    }
}
