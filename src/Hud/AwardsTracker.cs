/*
 * Keeps the player's lifetime solitaire counters for awards, saves them to a per-user file and
 * feeds them into a Core.AwardTracker that shows award progress. LoadData must run before anything
 * else: it reads or creates the FileData, fills in the share count, then registers the awards and
 * refreshes the tracker. The Record and Add methods raise counters in FileData, set the dirty flag
 * and ask the tracker to check awards. The tracker calls RefreshProgress through the recheck
 * callback to pull each counter into its award. Save and SaveAsync write the file, and
 * WaitForSaves waits for a running write to finish and then saves any changes not yet written.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GameCode = Solitaire.Core.GenClass.GameCode;

namespace Hud
{
    /***************************************************************************
     * FIELDS
     **************************************************************************/
    
    /// <summary>
    /// Tracks award progress.
    /// </summary>
    internal class AwardsTracker
    {
        /* STATICS.
         **********************************************************************/
        
        // Tasks.
        private static readonly global::App.ScreenId PlayerAwardId = new global::App.ScreenId("Gamr");
        /// <summary>
        /// Each id is used twice, in AddAward inside RegisterAwards and in FindAward inside
        /// RefreshProgress, so the two places must name the same ids.
        /// </summary>
        private static readonly global::App.ScreenId WinnerAwardId = new global::App.ScreenId("Winr");
        private static readonly global::App.ScreenId ContenderAwardId = new global::App.ScreenId("Cont");
        private static readonly global::App.ScreenId RevealerAwardId = new global::App.ScreenId("Revl");
        private static readonly global::App.ScreenId PyramidAwardId = new global::App.ScreenId("Pyra");
        private static readonly global::App.ScreenId ScorpionAwardId = new global::App.ScreenId("Scor");
        private static readonly global::App.ScreenId MysticalAwardId = new global::App.ScreenId("Myst");
        private static readonly global::App.ScreenId ShareAwardId = new global::App.ScreenId("Shar");
        
        /* CONSTS.
         **********************************************************************/
        
        // Thresholds.
        private const int PlayerFirstLevel = 25;
        /// <summary>
        /// RegisterAwards passes these values as the third AddAward argument for the Winner,
        /// Contender, Revealer, Pyramid and Scorpion awards.
        /// </summary>
        private const int WinnerFirstLevel = 10;
        private const int ContenderFirstLevel = 10;
        private const int ScorpionFirstLevel = 10;
        private const int PyramidFirstLevel = 10;
        private const int RevealerFirstLevel = 100;
        
        /* VARS.
         **********************************************************************/
        
        private global::App.Friends.GameLauncher launcher;
        private GameSession2 session;
        /// <summary>
        /// Built once in the constructor and kept for the life of this object; RegisterAwards
        /// clears its award list and fills it again on every LoadData.
        /// </summary>
        private global::Core.AwardTracker awardTracker;
        
        // State.
        private bool isDirty;
        /// <summary>
        /// isDirty is set by MarkDirty after any counter change and cleared by SaveAsync; isSaving
        /// is true only while SaveAsync awaits the write, and WaitForSaves polls it.
        /// </summary>
        private bool isSaving;
        
        // File data.
        private AwardsTracker.FileData fileData;
        
        /* INITIALIZATION.
         **********************************************************************/
        
        /// <param name="aSession"></param>
        public AwardsTracker(GameSession2 aSession)
        {
            session = aSession;
            launcher = aSession.GetGame();
            awardTracker = new global::Core.AwardTracker(aSession.GetGame(), aSession.GetGame().Session, SoundManager.GetSoundEngine(), true, 0.5f);
            // Registering RefreshProgress lets the Core tracker pull the current counter values
            // when it rechecks; RefreshProgress returns early on a null fileData, so a recheck
            // before LoadData leaves progress unchanged.
            awardTracker.SetRecheckCallback(this.RefreshProgress);
        }
        
        /// <returns></returns>
        public global::Core.AwardTracker GetAwards()
        {
            return awardTracker;
        }

        /* SOUNDS.
         **********************************************************************/
        
        public void ApplySoundSettings()
        {
            // The volume is the configured awards volume when award sounds are on and 0 when they
            // are off. Example: AwardsSoundsOn false with AwardsSoundsVol 0.8 sets 0.0.
            awardTracker.SetSoundVolume
            (
                session.GetOptions(false).Sounds.AwardsSoundsOn ?
                    session.GetOptions(false).Sounds.AwardsSoundsVol :
                    0.0f
            );
        }
        
        /* FILE I/O.
         **********************************************************************/
        
        /// <param name="isTemp"></param>
        /// <returns></returns>
        public string GetFilePath(bool isTemp)
        {
            // Builds the path from the current user's manager and name with the "awd" tag, and
            // passes isTemp straight through.
            return session.GetUser(false).manager.GetUserFilePath(session.GetUser(false).GetName(), "awd", isTemp, false);
        }
        
        /// <summary>
        /// Read award data. Must be called first before using object.
        /// </summary>
        public void LoadData()
        {
            // Locals.
            string path = this.GetFilePath(false);
            bool readOk;
            
            // Get file data.
            if (DataFile.FileExists(null, path, false))
            {
                // TryReadObjectFromNamedFile reports success through readOk; a failed read or a
                // null result is handled like a missing file and falls through to a fresh FileData
                // below.
                fileData = launcher.Session.TryReadObjectFromNamedFile<AwardsTracker.FileData>(null, path, out readOk);
                if (readOk && fileData != null)
                {
                    // A file saved without a games map gets an empty one, so GetGameData can index
                    // it.
                    if (fileData.Games == null)
                    {
                        global::App.Log2.Error("No games in file data.");
                        fileData.Games = new Dictionary<GameCode, FileDataGame>();
                    }
                }
                else
                {
                    fileData = null;
                }
            }
            
            // Default to empty.
            if (fileData == null)
            {
                // A new FileData starts with every counter at zero and an empty games map;
                // UpdateShares(false) then stores the verified contact count without marking dirty
                // or checking awards.
                fileData = new AwardsTracker.FileData();
                this.UpdateShares(false);
            }
            
            // Get and display awards.
            RegisterAwards();
        }

        /// <summary>
        /// Guard for the Record, Add, UpdateShares, save and wait methods. It returns false, and
        /// reports the missing setup, when LoadData has not yet produced fileData. It replaces a
        /// null games map in place so callers can index it.
        /// </summary>
        private bool HasFileData()
        {
            if (fileData == null)
            {
                global::App.Log2.ReportNotSetup(null);
                return false;
            }
            
            if (fileData.Games == null)
            {
                global::App.Log2.Error("No game.");
                fileData.Games = new Dictionary<GameCode, FileDataGame>();
            }
            
            return true;
        }
        
        /// <summary>
        /// Only sets the flag; nothing is written until Save, SaveAsync or WaitForSaves runs.
        /// </summary>
        private void MarkDirty()
        {
            if (!isDirty)
            {
                isDirty = true;
            }
        }
        
        /// Writes all totals.
        public bool Save()
        {
            // RunSync blocks the caller until SaveAsync finishes and hands back its result, so
            // Save returns the same bool synchronously.
            return global::App.AsyncRunner.RunSync
            (
                async () => await this.BeginSave()
            );
        }
        
        /// <returns>Success.</returns>
        public async Task<bool> SaveAsync()
        {
            // Validate.
            if (!this.HasFileData())
            {
                return false;
            }
            
            // Set flag.
            isSaving = true;
            
            // Write.
            bool retVal = await launcher.Session.SaveObjectWithNameAsync(null, this.GetFilePath(true), fileData);
            
            // Set flag.
            isSaving = false;
            // Both flags are reset only after the await completes, even when retVal is false, so
            // WaitForSaves sees isSaving true for the whole write.
            isDirty = false;
            
            return retVal;
        }
        
        /// <summary>
        /// Wrapper that Save hands to RunSync; it starts SaveAsync and returns its task.
        /// </summary>
        private Task<bool> BeginSave()
        {
            return this.SaveAsync();
        }
        
        /* GET/SET/QUERY.
         **********************************************************************/
        
        /// <summary>
        /// Finalize awards data.
        /// </summary>
        public void WaitForSaves()
        {
            // Locals.
            DateTime deadline;
            
            // Validate.
            if (!this.HasFileData())
            {
                return;
            }
            
            // Wait for any lingering writes to go through.
            deadline = DateTime.Now.AddSeconds(10);
            // Polls every 0.01 seconds for up to 10 seconds while a SaveAsync write is running.
            // Example: a write that finishes after 3 seconds ends the loop early, and one still
            // running at 10 seconds leaves isSaving true.
            while (isSaving && DateTime.Now < deadline)
            {
                global::App.DesktopHelper.BusyWait(0.01);
            }
            if (isSaving)
            {
                global::App.Log2.Error("Ongoing saves did not finish.");
                // A write still running after the deadline counts as unsaved, so the isDirty check
                // below forces a synchronous Save.
                isDirty = true;
            }
            
            // Write?
            if (isDirty)
            {
                this.Save();
            }
        }

        /// <summary>
        /// Clears the award list and rebuilds it from the start, then refreshes the tracker and
        /// applies the sound settings, so award volume follows the options after every load.
        /// </summary>
        private void RegisterAwards()
        {
            // Locals.
            int maxShares = 3;
            
            // More for trial versions.
            if (global::App.PlatformDetector.IsTrialVersion())
            {
                // maxShares is the fifth AddAward argument of the share award: 5 on trial versions
                // and 3 otherwise.
                maxShares = 5;
            }
            
            // Reset.
            awardTracker.Clear();
            
            // Add awards.
            awardTracker.AddAward(PlayerAwardId, 0, 25, 250, 2500, true, 5, 1, "PLAYER", "Awards_PlayerTitle", null, "Awards_PlayerDesc", null);
            awardTracker.AddAward(WinnerAwardId, 0, WinnerFirstLevel, 100, 1000, true, 10, 4, "WINNER", "Awards_WinnerTitle", null, "Awards_WinnerDesc", null);
            awardTracker.AddAward(ContenderAwardId, 0, ContenderFirstLevel, 100, 1000, true, 10, 13, "CONTENDER", "Awards_ContenderTitle", null, "Awards_ContenderDesc", null);
            awardTracker.AddAward(RevealerAwardId, 0, RevealerFirstLevel, 1000, 10000, true, 5, 16, "REVEALER", "Awards_RevealerTitle", null, "Awards_RevealerDesc", null);
            awardTracker.AddAward(PyramidAwardId, 0, PyramidFirstLevel, 100, 1000, true, 10, 22, "PYRAMID_MASTER", "Awards_PyramidMasterTitle", null, "Awards_PyramidMasterDesc", null);
            awardTracker.AddAward(ScorpionAwardId, 0, ScorpionFirstLevel, 100, 1000, true, 12, 28, "SCORPION_MASTER", "Awards_ScorpionMasterTitle", null, "Awards_ScorpionMasterDesc", null);
            awardTracker.AddAward(MysticalAwardId, 0, 1, 5, 25, false, 10, 46, "MYSTICAL", "Awards_MysticalTitle", null, "Awards_MysticalDesc", null);
            // The share award is added only when the app is not web hosted, so 7 awards are
            // registered when web hosted and 8 otherwise; RefreshProgress uses the same condition
            // and checks that count.
            if (!global::App.PlatformDetector.IsWebHosted())
            {
                awardTracker.AddAward(ShareAwardId, 0, 1, 2, maxShares, false, 5, 49, "SHARE", "Awards_ShareTitle", null, "Awards_ShareDesc", null);
            }
            
            // Perform init work.
            awardTracker.Refresh();
            
            // Sounds.
            this.ApplySoundSettings();
        }
        
        /// <param name="numCardsRevealed"></param>
        public void AddCardsRevealed(int numCardsRevealed)
        {
            // Validate.
            if (!this.HasFileData())
            {
                return;
            }
            
            // Skip saved games.
            if (session.GetInteraction().IsTutorialActive())
            {
                // Nothing is counted while a tutorial is active.
                return;
            }

            // Save new total.
            fileData.NumTableauCardsRevealed += numCardsRevealed;

            // Write data.
            this.MarkDirty();

            // Progress check.
            if (fileData.NumTableauCardsRevealed % 100 == 0)
            {
                // Awards are checked only when the running total lands exactly on a multiple of
                // 100. Example: from 95, adding 5 gives 100 and checks; adding 10 gives 105 and
                // does not, and the next check waits for another exact multiple.
                awardTracker.CheckAwards();
            }
        }
        
        /// <param name="code"></param>
        public void RecordGameStarted(GameCode code)
        {
            // Locals.
            FileDataGame gameData;
            bool isNew;
            
            // Validate.
            if (!this.HasFileData())
            {
                return;
            }
            // GameCode.UNSET is rejected with an error before any counter changes.
            if (code == GameCode.UNSET)
            {
                global::App.Log2.Error("No game code.");
                return;
            }
            
            // Skip saved games.
            if (session.GetInteraction().IsTutorialActive())
            {
                return;
            }
    
            // Save new total.
            fileData.NumGamesPlayed++;
            // GetGameData creates the per-game entry the first time a code is seen, so the first
            // start of a game adds it to the saved map with NumPlayed 1.
            gameData = this.GetGameData(code, out isNew);
            if (gameData != null)
            {
                gameData.NumPlayed++;
            }
    
            // Write data.
            this.MarkDirty();
            awardTracker.CheckAwards();
        }
        
        /// <param name="code"></param>
        /// <param name="score"></param>
        public void RecordGameWon(GameCode code, int score)
        {
            // Locals.
            FileDataGame gameData;
            bool isNew;
            
            // Validate.
            if (!this.HasFileData())
            {
                return;
            }
            if (code == GameCode.UNSET)
            {
                global::App.Log2.Error("No game code.");
                return;
            }
            
            // Skip saved games.
            if (session.GetInteraction().IsTutorialActive())
            {
                return;
            }

            // Save new total.
            fileData.NumGamesWon++;
            gameData = this.GetGameData(code, out isNew);
            if (gameData != null)
            {
                gameData.NumWon++;
                // The Pyramid and Scorpion win counts depend on the current game rules, not on
                // code. A win in special rule mode counts toward Pyramid, and a win where
                // IsVariantAllowed(true, true, false) holds counts toward Scorpion. One win can
                // count toward both.
                if (session.GetGameRules().IsSpecialRuleMode())
                {
                    fileData.NumPyramidTypeWins++;
                }
                if (session.GetGameRules().IsVariantAllowed(true, true, false))
                {
                    fileData.NumScorpionTypeWins++;
                }
            }
            // A positive score counts as mystical when it is a multiple of 1111 or exactly 1234 or
            // 4321. Example: 2222 and 1234 count and 1235 does not; the score > 0 guard stops 0,
            // which is a multiple of 1111, from counting.
            if (score > 0)
            {
                if
                (
                    score % 1111 == 0 ||
                    score == 1234 ||
                    score == 4321
                )
                {
                    fileData.NumMysticalScores++;
                }
            }

            // Write data.
            this.MarkDirty();
            awardTracker.CheckAwards();
        }
        
        /// <param name="code"></param>
        /// <param name="score"></param>
        public void RecordScoreSubmitted(GameCode code, int score)
        {
            // Locals.
            FileDataGame gameData;
            bool isNew;
            
            // Validate.
            if (!this.HasFileData())
            {
                return;
            }
            if (code == GameCode.UNSET)
            {
                global::App.Log2.Error("No game code.");
                return;
            }

            // Save new total.
            fileData.NumScoresSubmitted++;
            // Both the overall and the per-game submission counts go up; only the overall one
            // feeds the Contender award in RefreshProgress.
            gameData = this.GetGameData(code, out isNew);
            if (gameData != null)
            {
                gameData.NumScoresSubmitted++;
            }

            // Write data.
            this.MarkDirty();
            awardTracker.CheckAwards();
        }

        /// <summary>
        /// Returns the per-game entry for code and creates it when it is missing; isNew reports
        /// whether it was just created. UNSET gives null, and a stored null value is replaced with
        /// a fresh entry. The ContainsKey check means Add never meets a key that is already there.
        /// </summary>
        private FileDataGame GetGameData(GameCode code, out bool isNew)
        {
            // Default.
            isNew = false;
            
            // Validate.
            if (code == GameCode.UNSET)
            {
                global::App.Log2.Error("No game code.");
                return null;
            }
            
            // Already set.
            if (fileData.Games.ContainsKey(code))
            {
                if (fileData.Games[code] == null)
                {
                    global::App.Log2.Error("No game data was set for '" + code.ToString() + "'.");
                    fileData.Games[code] = new FileDataGame();
                }
                return fileData.Games[code];
            }
            
            // Create new.
            isNew = true;
            fileData.Games.Add(code, new FileDataGame());
            return fileData.Games[code];
        }
        
        /// <summary>
        /// Recounts shares from verified contacts on each call instead of adding to the stored
        /// count. When the app is web hosted it does nothing, which matches RegisterAwards and
        /// RefreshProgress, because neither of them sets up the share award there.
        /// </summary>
        public void UpdateShares(bool aShow)
        {
            // Locals.
            global::App.Friends.ContactManager contacts;

            // Do not track share awards for apps that do not have them.
            if (global::App.PlatformDetector.IsWebHosted())
            {
                return;
            }

            // Validate.
            if (!this.HasFileData())
            {
                return;
            }

            // Count number of shares.
            contacts = new global::App.Friends.ContactManager(launcher, session.GetGame().Session);

            // Check.
            fileData.NumSharesDone = contacts.CountVerified();
            // The count is stored before this check, so a zero result still replaces an earlier
            // count but never marks dirty or checks awards.
            if (fileData.NumSharesDone == 0)
            {
                return;
            }

            // Should display.
            if (aShow)
            {
                // With aShow false, as from LoadData, the new count is only stored; it is saved or
                // shown once something else marks dirty or checks awards.
                this.MarkDirty();
                awardTracker.CheckAwards();
            }
        }
        
        /// <summary>
        /// Update award progress.
        /// </summary>
        private void RefreshProgress(out bool aShowPopups)
        {
            // Save.
            aShowPopups = session.GetOptions(false).Misc.ShowAwardsPopups;

            // Defaults if no settings.
            if (fileData == null)
            {
                // aShowPopups is an out parameter and must be assigned before any return, which is
                // why it is set above this null check; with no fileData, every award keeps its
                // previous progress.
                return;
            }
            
            // Locals.
            int numTasks;
            
            // Setup.
            numTasks = 0;

            // Update.
            awardTracker.FindAward(PlayerAwardId, true).SetProgressValue(fileData.NumGamesPlayed);
            // Each counter is pushed into its award, and numTasks counts the pushes so the total
            // can be compared with the number of registered awards.
            numTasks++;
            awardTracker.FindAward(WinnerAwardId, true).SetProgressValue(fileData.NumGamesWon);
            numTasks++;
            awardTracker.FindAward(ContenderAwardId, true).SetProgressValue(fileData.NumScoresSubmitted);
            numTasks++;
            awardTracker.FindAward(RevealerAwardId, true).SetProgressValue(fileData.NumTableauCardsRevealed);
            numTasks++;
            awardTracker.FindAward(PyramidAwardId, true).SetProgressValue(fileData.NumPyramidTypeWins);
            numTasks++;
            awardTracker.FindAward(ScorpionAwardId, true).SetProgressValue(fileData.NumScorpionTypeWins);
            numTasks++;
            awardTracker.FindAward(MysticalAwardId, true).SetProgressValue(fileData.NumMysticalScores);
            numTasks++;
            if (!global::App.PlatformDetector.IsWebHosted())
            {
                awardTracker.FindAward(ShareAwardId, true).SetProgressValue(fileData.NumSharesDone);
                numTasks++;
            }
            
            // Check.
            if (numTasks != awardTracker.GetAwardCount())
            {
                // A mismatch means RegisterAwards and this method disagree on which awards exist.
                // Example: when web hosted, adding an award in RegisterAwards without a matching
                // line here logs "7 not 8".
                global::App.Log2.Error(string.Format("Tasks not aligned ({0} not {1}).", numTasks, awardTracker.GetAwardCount()));
            }
        }
        
        /* SUB-CLASSES.
         **********************************************************************/
        
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private class FileData
        {
            /* FIELDS.
             ******************************************************************/
            
            public long NumTableauCardsRevealed;
            /// <summary>
            /// Counters saved and loaded as part of the awards file; NumTableauCardsRevealed is a
            /// long and the others are int.
            /// </summary>
            public int NumGamesPlayed;
            public int NumGamesWon;
            public int NumFreeCellTypeWins;
            public int NumKlondikeTypeWins;
            public int NumPyramidTypeWins;
            public int NumSpiderTypeWins;
            public int NumScorpionTypeWins;
            public int NumFanTypeWins;
            public int NumSkillWins;
            public int NumLuckWins;
            public int NumDifficultWins;
            public int NumTripleDeckWins;
            public int NumScoresSubmitted;
            public int NumMysticalScores;
            public int NumSharesDone;
            /// <summary>
            /// Keyed by GameCode; values read from a file can be null, and GetGameData and the
            /// counting methods below handle that.
            /// </summary>
            public Dictionary<GameCode, FileDataGame> Games;

            /* CONSTRUCTOR.
             ******************************************************************/
            
            public FileData()
            {
                // A fresh instance always has a games map; LoadData and HasFileData add one to a
                // loaded instance that lacks it.
                this.Games = new Dictionary<GameCode, FileDataGame>();
            }

            /* MAIN.
             ******************************************************************/

            public int GetNumDifferentGamesPlayed()
            {
                if (Games == null)
                {
                    return 0;
                }

                int retVal = 0;

                foreach (KeyValuePair<GameCode, FileDataGame> kv in Games)
                {
                    // kv.Value?.NumPlayed is a nullable int, and null compared with 0 is false, so
                    // null entries are skipped. Example: played counts {2, 0, null} give 1.
                    if (kv.Value?.NumPlayed > 0)
                    {
                        retVal++;
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Counts games the same way as GetNumDifferentGamesPlayed, but by NumWon.
            /// </summary>
            public int GetNumDifferentGamesWon()
            {
                if (Games == null)
                {
                    return 0;
                }

                int retVal = 0;

                foreach (KeyValuePair<GameCode, FileDataGame> kv in Games)
                {
                    if (kv.Value?.NumWon > 0)
                    {
                        retVal++;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Per-game counters stored in FileData.Games; NumPlayed, NumWon and NumScoresSubmitted go
        /// up in the matching Record methods.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming")]
        private class FileDataGame
        {
            /* FIELDS.
             ******************************************************************/
            
            public int NumPlayed;
            public int NumWon;
            public int NumScoresSubmitted;
        }
    }
}
