/*
 * Keeps the running score of the current card game and the per-variant local high-score lists, and
 * drives an online HighScores table. RecalculateScore builds the score from board state and a
 * per-variant ScoreRules set from GetScoreRules, then stores it in the current game options.
 * AddGameScore thins and extends localScores, which LoadLocalScores and SaveLocalScores move to
 * and from an encrypted per-variant file whose lines are keyed by GetSetNumber. Several methods
 * visit every variant by temporarily changing gen.variant, because GetScoreFilePath and
 * GetScoreRules both read it. The online table must be set up through LoadLocalScoresFound before
 * it can load, update or submit.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

using App;
using App.Friends;
using Core;
using CardsCore;
using Solitaire.Core;

namespace Hud
{
public class ScoreKeeper
{
    /// <summary>
    /// Upper bound on localScores. LoadLocalScores stops adding lines at this count, AddGameScore
    /// drops the lowest entry to make room, and the value is also passed to the online table as its
    /// size.
    /// </summary>
    public const int MaxSavedScores = 201;

    GameSession2 GS;
    MessageWindowManager mwin;
    GenClass gen;

    LocalizedText varScore;

    /// <summary>
    /// Entry most recently added by AddGameScore. An empty entry, with a score of 0, means none,
    /// and GetLastScore then reports null.
    /// </summary>
    HighScores.ScoreEntry ssLastGame;

    /// <summary>
    /// Online ranking table. It is created in the constructor but is only usable after
    /// LoadLocalScoresFound has set it up.
    /// </summary>
    HighScores classScores;

    /// <summary>
    /// Entries for the current variant and set number, kept in CompareScores order after every load
    /// and save. On entries, the FlagAccessors fields hold: Value1 the score, Value2 the game time
    /// in tenths of a second, Value3 the shuffle seed, Flag1 the addToMain value, Flag2 the
    /// seed-started flag, Flag3 the game speed plus one, and Flag4 a marker (1 new, 99 pending
    /// removal, 0 none).
    /// </summary>
    public List<HighScores.ScoreEntry> localScores;

    /// <summary>
    /// Subset of localScores filled by FillPeriodScores for one date range and one speed.
    /// </summary>
    public List<HighScores.ScoreEntry> periodScores;

    /// <summary>
    /// Position in localScores of the entry marked new by the last SaveLocalScores, or -1 when no
    /// entry is marked.
    /// </summary>
    public int ScoreIndex;
    /// <summary>
    /// Variant (gen.variant) that ScoreIndex refers to; it stays -1 until a marked entry is saved.
    /// </summary>
    public int ScoreGameNumber;

    public const int RankingCount = 2;

    /// <summary>
    /// Last entry passed to SubmitScore, set even when that entry is null.
    /// </summary>
    HighScores.ScoreEntry ssAdded;

    /// <summary>
    /// Passed to the table setup as its automatic refresh interval, in seconds.
    /// </summary>
    const int OnlineRefreshSeconds = 60;

    public HighScores GetScoreTable()
    {
        return classScores;
    }

    /// <summary>
    /// Takes the game rules and message windows from gs and asserts that each is present.
    /// ScoreIndex and ScoreGameNumber start at -1, meaning no entry is highlighted.
    /// </summary>
    internal ScoreKeeper(GameSession2 gs)
    {
        GS = gs;
        Log2.Assert(GS != null, "No game.");

        mwin = GS.GetWindows(false);
        Log2.Assert(mwin != null, "No mwin.");

        gen = gs.GetGameRules();
        Log2.Assert(gen != null, "No gen.");

        varScore = new LocalizedText("0");
        ScoreIndex = -1;
        ScoreGameNumber = -1;

        ssLastGame = new HighScores.ScoreEntry();

        localScores = new List<HighScores.ScoreEntry>();
        periodScores = new List<HighScores.ScoreEntry>();

        // The table works in the same Scores folder in which GetScoreFilePath builds the local
        // file paths.
        classScores = new HighScores(GS.GetGame().GetAppDataSubFolder("Scores", true), GS.GetGame().Session, false);
    }

    /// <summary>
    /// Resets the online table when the object is collected, if the table was set up.
    /// </summary>
    ~ScoreKeeper()
    {
        CloseScoreTable();
    }

    /// <summary>
    /// Zeroes the stored game score and then recomputes it from the board. The recompute can be
    /// skipped (see RecalculateScore), which leaves the shown value at 0.
    /// </summary>
    public void ResetScore()
    {
        GS.GetUserOptions(false).GetCurrentGameOptions().GameScore = 0;
        UpdateScoreText();
        RecalculateScore();
    }

	public void ResetGameScore()
	{
		GS.GetUserOptions(false).GetCurrentGameOptions().GameScore = 0;
		UpdateScoreText();
		RecalculateScore();
    }

	/// <summary>
	/// Rebuilds the score from scratch from board state and ScoreRules, stores it in the current
	/// game options and refreshes the text. With default rules, 10 cards on foundations, 30 seconds
	/// of play and one normal undo give 500 - 30 - 20 = 450.
	/// </summary>
	public void RecalculateScore()
	{
		// The whole method is skipped while the board is paused, while an action lock is held or
		// while a gesture runs, so the previous score stays until a later call.
		if(gen.Board.isPaused)
			return;
		
		if(gen.ActionLock != 0)
			return;

		if(GS.GetGestures().IsBusy())
			return;

		int sc = 0;

		ScoreRules sd = GetScoreRules();

		sc -= sd.StartPenalty;

		// Adds StockWastePenalty for each card counted in TotalCards beyond NumDealtOrig, then
		// subtracts it for each card held in the rules and ruleSet groups below. Every rule set
		// GetScoreRules builds leaves this penalty at 0.
		sc += (gen.Board.vars.TotalCards - gen.Board.vars.NumDealtOrig)*sd.StockWastePenalty;

		sc -= gen.Board.rules.State.NumCards*sd.StockWastePenalty;

		sc -= gen.Board.ruleSet.State.NumCards*sd.StockWastePenalty;

		// Each card on any foundation earns FoundationBonus.
		for(int i=0; i<gen.Board.foundations.GetCount(); i++)
			sc += sd.FoundationBonus * gen.Board.foundations.GetGroup(i).State.NumCards;

		int st = 0, sg = 0;
		// Piles are scored only when some rule is set. Tableaus and fans keep separate match
		// counts but use the same bonuses.
		if(sd.PrimaryRule >= 0 || sd.SecondaryRule >= 0)
		{
			for(int i=0; i<gen.Board.tableaus.GetCount(); i++)
			{
				CardGroup tabl = gen.Board.tableaus.GetGroup(i);
				
				// Each adjacent face-up pair is tested against the primary rule, where the pair is
				// the lower card at j-1 and the card lying on it at j. The secondary rule is tried
				// only when the primary rule did not match, so a pair never earns both bonuses.
				// Example with Klondike rules (primary 2, secondary 6): a same-suit pair passing
				// IsPreviousRank adds 25, and a mixed-suit pair passing it adds 10.
				if(tabl.State.NumCards > 1)
				{
					for(int j=1; j<tabl.State.NumCards; j++)
					{
						Card crd1 = tabl.GetCardAt(j-1);
						Card crd2 = tabl.GetCardAt(j);
						
						if(crd1.FaceUp2 && crd2.FaceUp2)
						{
							int sc1 = st;
							st += GetRuleScore(sd.PrimaryRule, true, i, crd1, crd2);

							if(sc1 == st)
								sg += GetRuleScore(sd.SecondaryRule, true, i, crd1, crd2);
						}
					}					
				}
				else if(tabl.State.NumCards == 1)
				{
					Card crd = tabl.GetCardAt(0);

					if(crd.FaceUp2)
					{
						int sc1 = st;
						st += GetRuleScore(sd.PrimaryRule, true, i, crd, null);

						if(sc1 == st)
							sg += GetRuleScore(sd.SecondaryRule, true, i, crd, null);
					}					
				}
			}
			
			// Tableau bonuses are applied here, before the counters are reset for the fans.
			sc += st * sd.PrimaryRuleBonus;
			sc += sg * sd.SecondaryRuleBonus;

			st = 0; sg = 0;
			// Fans pass cs_tabls as false, so the rule 21 FreeCellIndex check never scores a fan.
			for(int i=0; i<gen.Board.fans.GetCount(); i++)
			{
				CardGroup fan = gen.Board.fans.GetGroup(i);

				if(fan.State.NumCards > 1)
				{
					for(int j=1; j<fan.State.NumCards; j++)
					{
						Card crd1 = fan.GetCardAt(j-1);
						Card crd2 = fan.GetCardAt(j);
						
						if(crd1.FaceUp2 && crd2.FaceUp2)
						{
							int sc1 = st;
							st += GetRuleScore(sd.PrimaryRule, false, i, crd1, crd2);

							if(sc1 == st)
								sg += GetRuleScore(sd.SecondaryRule, false, i, crd1, crd2);
						}
					}					
				}
				else if(fan.State.NumCards == 1)
				{
					Card crd = fan.GetCardAt(0);

					if(crd.FaceUp2)
					{
						int sc1 = st;
						st += GetRuleScore(sd.PrimaryRule, false, i, crd, null);

						if(sc1 == st)
							sg += GetRuleScore(sd.SecondaryRule, false, i, crd, null);
					}					
				}
			}
			
			sc += st * sd.PrimaryRuleBonus;
			sc += sg * sd.SecondaryRuleBonus;
		}

		int score_ds = 0;
		// Charges TimePenalty for each whole TimePenaltyInterval of seconds. For example, 1234
		// tenths with interval 1 is 123 seconds, which costs 123 at the default penalty of 1. An
		// interval of 0 turns the time penalty off.
		if(sd.TimePenaltyInterval > 0)
			score_ds = GS.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs / 10 / sd.TimePenaltyInterval;
		sc -= score_ds * sd.TimePenalty;

		// Cheat undos, normal undos and unused moves are charged separately; GetScoreRules sets
		// CheatUndoPenalty to 0 for many variants.
		sc -= gen.Board.vars.UndoNumCheats * sd.CheatUndoPenalty;
		sc -= gen.Board.vars.UndoNumNormals * sd.UndoPenalty;
		sc -= gen.Board.vars.NumUnusedMoves * sd.NoMovePenalty;

		// Adds variant-specific points from the gen method chosen in GetScoreRules.
		if(sd.BonusCallback != null)
			sc += sd.BonusCallback();

		// The stored score never goes below zero.
		if(sc < 0) sc = 0;

		GS.GetUserOptions(false).GetCurrentGameOptions().GameScore = sc;
	
        UpdateScoreText();
    }

    public LocalizedText GetScoreText()
    {
        return varScore;
    }

    /// <summary>
    /// Replaces the text key with the digits of the stored score. On phones and tablets, the same
    /// text also goes to the friends panel through ShowTutorialText.
    /// </summary>
    public void UpdateScoreText()
    {
        varScore.ChangeKey(GS.GetUserOptions(false).GetCurrentGameOptions().GameScore.ToString());
        if(PlatformDetector.IsPhoneOrTablet())
            GS.GetScreens(false).GetDlcFriendsPanel().ShowTutorialText(varScore);
    }

    /// <summary>
    /// Saves only once NumPlays reaches 2, and passes addToMain as false.
    /// </summary>
    public void SaveScoresIfPlayed()
    {
        if(gen.Board.vars.NumPlays >= 2)
            AddGameScore(false);
    }

    /// <summary>
    /// Records the finished game with addToMain set to true, which also reports it through
    /// RecordGameWon.
    /// </summary>
    public void RecordGameScore()
    {
        AddGameScore(true);
    }

    /// <summary>
    /// Builds the path of the local score file for gen.variant, or returns null when the variant is
    /// outside 0..GameCount-1. allowForBackup selects the .sco extension and otherwise .scn is
    /// used; every call in this class passes false.
    /// </summary>
    public string GetScoreFilePath(bool forSave, bool allowForBackup)
    {
        if(gen.variant < 0 || gen.variant >= gen.GameCount)
        {
            Log2.Error("Invalid game num " + gen.variant.ToString());
            return null;
        }

        if(allowForBackup)
            return GS.GetGame().GetAppDataSubFolder("Scores", forSave) + "/" + gen.GetGameFileName2(gen.variant) + ".sco";
        else
            return GS.GetGame().GetAppDataSubFolder("Scores", forSave) + "/" + gen.GetGameFileName2(gen.variant) + ".scn";
    }
        
    /// <summary>
    /// Adds the current game's score to the local list for gen.variant and saves the list. Nothing
    /// is stored for a tutorial game, an unloaded user, a score of 0 or above 200000, zero play
    /// time, or a board flagged with ScoreProblem. In each of those cases ScoreIndex ends at -1 and
    /// ssLastGame ends empty. Older entries of the same user are thinned before the new entry is
    /// added.
    /// </summary>
    public void AddGameScore(bool addToMain)
    {
        ScoreIndex = -1;

        // Clears every new-entry marker, so that only the entry added below gets highlighted.
        for(int i=0; i<localScores.Count; i++)
            FlagAccessors.RefFlag4(localScores[i]) = 0;
        ssLastGame = new HighScores.ScoreEntry();

        if(gen.Board.vars.TutorialGame)
            return;

        if(!GS.GetUser(false).IsLoaded)
        {
            Log2.Error("User not loaded");
            return;
        }

        int newScore = GS.GetUserOptions(false).GetCurrentGameOptions().GameScore;

        if(newScore == 0)
            return;

		if(newScore > 200000)
		{
			Log2.NoteWarning("AddGameScore: AS_IS");
			return;
		}

        if(GS.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs == 0)
        {
			Log2.NoteWarning("AddGameScore: AS_DS");
            return;
        }

        GS.GetTimeTracker().CheckGameTimeRules("AS");

        if(gen.Board.vars.ScoreProblem)
        {
			Log2.NoteWarning("AddGameScore: AS_SP");
            return;
        }

        // Only the RecordGameScore path reports the game through RecordGameWon.
        if(addToMain)
            GS.GetGraphics().RecordGameWon(GS.GetGameRules().GetCurrentGameCode(), newScore);

        // Reloads from disk, which rebuilds localScores in CompareScores order. The pruning below
        // relies on that order and treats each user's first entry as their best.
        LoadLocalScores();

        for(int i=0; i<localScores.Count; i++)
            FlagAccessors.RefFlag4(localScores[i]) = 0;

        CalendarDate today = CalendarDate.UtcToday();

        // Speeds 1 and 2 are the stored Flag3 values, that is GameSpeed 0 and 1. For each speed,
        // the user's first entry sets bestYear, and entries from earlier years scoring below it
        // get marker 99. Within the current year, the first entry sets bestMonth, and
        // earlier-month entries below it get 99. Within the current month, the first entry sets
        // bestWeek, and entries more than 8 days older than today that score below it get 99.
        for(int speed = 1; speed < 3; speed++)
        {
            int bestYear = -1;
            int bestMonth = -1;
            int bestWeek = -1;

            for(int i = 0; i < localScores.Count; i++)
            {
                HighScores.ScoreEntry ss = localScores[i];

                if(FlagAccessors.RefFlag3(ss) == speed && ss.UserId == GS.GetUser(false).GetUserIdSmall()
                && StringExtensions.EqualsNullSafe(ss.UserName, GS.GetUser(false).GetDisplayName(true)))
                {
                    if(bestYear < 0)
                        bestYear = FlagAccessors.RefValue1(ss);

                    if(ss.Date.Year < today.Year)
                    {
                        if(FlagAccessors.RefValue1(ss) < bestYear)
                            FlagAccessors.RefFlag4(ss) = 99;
                    }
                    else
                    {
                        if(bestMonth < 0)
                            bestMonth = FlagAccessors.RefValue1(ss);

                        if(ss.Date.Month < today.Month)
                        {
                            if(FlagAccessors.RefValue1(ss) < bestMonth)
                                FlagAccessors.RefFlag4(ss) = 99;
                        }
                        else
                        {
                            if(bestWeek < 0)
                                bestWeek = FlagAccessors.RefValue1(ss);

                            // Example: on the 20th, an entry from the 11th (11 < 12) can be
                            // dropped while one from the 12th is kept. Before the 9th, nothing in
                            // the current month is dropped.
                            if(today.Day >= 9 && ss.Date.Day < today.Day - 8 && FlagAccessors.RefValue1(ss) < bestWeek)
                                FlagAccessors.RefFlag4(ss) = 99;
                        }
                    }
                }
            }
        }

        // Removes the entries marked 99. i is stepped back so that the entry shifting into slot i
        // is not skipped.
        for(int i = 0; i < localScores.Count; i++)
        {
            if(FlagAccessors.RefFlag4(localScores[i]) == 99)
            {
                localScores.RemoveAt(i);
                i--;
            }
        }

        // Makes room under MaxSavedScores by dropping the last entry, which is the lowest-ranked
        // one.
        if(localScores.Count >= MaxSavedScores)
            localScores.RemoveAt(localScores.Count - 1);

        // Feedback is filled from GetUserId when the entry is created.
        HighScores.ScoreEntry ssNew = new HighScores.ScoreEntry()
        {
            SetNumber = GetSetNumber(false),
            Date = today,
            UserId = GS.GetUser(false).GetUserIdSmall(),
            UserName = GS.GetUser(false).GetDisplayName(true),
            ClientCode = GS.GetUser(false).CountryCode,
            Feedback = GetUserId()
        };

        // An empty country code, or one that starts with '?', is stored as "US".
        if(StringExtensions.IsNullOrEmpty(ssNew.ClientCode) || ssNew.ClientCode[0] == '?')           
            ssNew.ClientCode = "US";

        // Marker 1 makes SaveLocalScores point ScoreIndex at this entry once the list is sorted.
        FlagAccessors.RefFlag4(ssNew) = 1;
        FlagAccessors.RefValue1(ssNew) = newScore;
        FlagAccessors.RefFlag1(ssNew) = (sbyte)(addToMain ? 1 : 0);
        FlagAccessors.RefFlag2(ssNew) = (sbyte)(gen.Board.vars.GameStartedWithSeed ? 1 : 0);
        FlagAccessors.RefFlag3(ssNew) = (sbyte)(GS.GetOptions(false).GameSpeed + 1);
        FlagAccessors.RefValue2(ssNew) = GS.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs;
        FlagAccessors.RefValue3(ssNew) = gen.Board.vars.ShuffleSeed;
        // Rating holds the platform code. It is not written to the file, which is why
        // LoadLocalScores compares entries with ignoreRating set.
        ssNew.Rating = (char)(int)PlatformDetector.GetPlatformCode(false, false, false, false);
        localScores.Add(ssNew);

        GS.GetTimeTracker().RefreshTime(true);

        ssLastGame = new HighScores.ScoreEntry();

        // ssLastGame takes the new entry's members, so GetLastScore can return it and
        // LoadLocalScores can mark it again after a reload.
        ObjectCopier.CopyMembersFrom(ssLastGame, ssNew);

        SaveLocalScores();
    }

    /// <summary>
    /// Returns ssLastGame only when it holds a positive score. Otherwise it returns null and logs
    /// an error unless errIfNull is false.
    /// </summary>
    public HighScores.ScoreEntry GetLastScore(bool errIfNull = true)
    {
        if(FlagAccessors.RefValue1(ssLastGame) <= 0)
        {
            if(errIfNull) Log2.Error("No last added score.");
            return null;
        }

        return ssLastGame;
    }

    /// <summary>
    /// Compares two entries field by field, checking the date with IsSameDate. Value3 (the shuffle
    /// seed) and Feedback are not compared. If either argument is null, it reports incorrect
    /// parameters and returns false.
    /// </summary>
    public bool AreScoresEqual(HighScores.ScoreEntry ss1, HighScores.ScoreEntry ss2, bool ignoreRating)
    {
        if(ss1 == null || ss2 == null)
        {
			Log2.ReportIncorrectParameters(null);
            return false;
        }

        if(FlagAccessors.RefValue1(ss1) != FlagAccessors.RefValue1(ss2))
            return false;

        if(FlagAccessors.RefValue2(ss1) != FlagAccessors.RefValue2(ss2))
            return false;

        if(FlagAccessors.RefFlag1(ss1) != FlagAccessors.RefFlag1(ss2))
            return false;

        if(FlagAccessors.RefFlag2(ss1) != FlagAccessors.RefFlag2(ss2))
            return false;

        if(FlagAccessors.RefFlag3(ss1) != FlagAccessors.RefFlag3(ss2))
            return false;
        
        if(ss1.SetNumber != ss2.SetNumber)
            return false;

        if(!ss1.Date.IsSameDate(ss2.Date))
            return false;

        if(ss1.UserId != ss2.UserId)
            return false;

        if(!StringExtensions.EqualsNullSafe(ss1.UserName, ss2.UserName))
            return false;

        if(!StringExtensions.EqualsNullSafe(ss1.ClientCode, ss2.ClientCode))
            return false;
        
        if(!ignoreRating)
        {
            if(ss1.Rating != ss2.Rating)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Sorts localScores, points ScoreIndex at the marked entry (Flag4 != 0) and writes every
    /// entry, as version 7.1, to the variant's .scn file through SaveEncryptedObject. Returns false
    /// when the path cannot be built or the write fails, but ScoreIndex is updated even then.
    /// </summary>
    public bool SaveLocalScores()
    {
        if(localScores.Count > 0)
            localScores.Sort(new Comparison<HighScores.ScoreEntry>(CompareScores));

        ScoreIndex = -1;

        // The loop does not stop at the first match, so when several entries are marked,
        // ScoreIndex ends on the lowest-ranked one.
        for(int i = 0; i < localScores.Count; i++)
        {
            if(FlagAccessors.RefFlag4(localScores[i]) != 0)
            {
                ScoreIndex = i;
                ScoreGameNumber = gen.variant;
            }
        }

        string lfdPath = GetScoreFilePath(true, false);

        if(StringExtensions.IsNullOrEmpty(lfdPath))
            return false;

        LocalScoresFileData lsfd = new LocalScoresFileData();

        // LoadLocalScores deletes any file whose version differs from this exact value, so
        // changing it discards all existing local scores.
        lsfd.Version = 7.1f;
        lsfd.GameKey = gen.GetGameFileName2(gen.variant);
        // Entry fields not copied below, such as Rating and Feedback, are not stored.
        lsfd.Lines = new LocalScoresFileDataLine[localScores.Count];

        for(int i = 0; i < localScores.Count; i++)
        {
            HighScores.ScoreEntry ss = localScores[i];

            lsfd.Lines[i] = new LocalScoresFileDataLine();
            lsfd.Lines[i].Score = FlagAccessors.RefValue1(ss);
            lsfd.Lines[i].Cheated = FlagAccessors.RefFlag1(ss);
            lsfd.Lines[i].SeedStarted = FlagAccessors.RefFlag2(ss);
            lsfd.Lines[i].SpeedSetting = FlagAccessors.RefFlag3(ss);
            lsfd.Lines[i].Date = ss.Date;
            lsfd.Lines[i].GameTime = FlagAccessors.RefValue2(ss);
            lsfd.Lines[i].ShuffleSeed = FlagAccessors.RefValue3(ss);
            lsfd.Lines[i].UserNumber = ss.UserId;
            lsfd.Lines[i].UserName = ss.UserName;
            lsfd.Lines[i].CountryCode = ss.ClientCode;
            lsfd.Lines[i].SetNum = ss.SetNumber;
        }

        if(!GS.Game.Session.SaveEncryptedObject<LocalScoresFileData>(lfdPath, lsfd))
        {
			Log2.Error("Could not write local scores data.");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Replaces localScores with the contents of the variant's file and refreshes the stats panel
    /// on every exit path. A missing file yields an empty list, while an unreadable file or one
    /// with another version is deleted. A line is kept only if its SetNum matches
    /// GetSetNumber(false), which includes the current GameSpeed, and at most MaxSavedScores lines
    /// are kept. The result is sorted by CompareScores.
    /// </summary>
    public void LoadLocalScores()
    {
        localScores.Clear();

        GS.GetScreens(false).GetStatsPanel().RebuildList(-1);

        string origLfd = GetScoreFilePath(false, false);

        if(StringExtensions.IsNullOrEmpty(origLfd) || !DataFile.FileExists(origLfd, false))
        {
            GS.GetScreens(false).GetStatsPanel().RebuildList(-1);
            return;
        }

		bool success_1;
		LocalScoresFileData lsfd = GS.Game.Session.TryReadObjectFromFile<LocalScoresFileData>(origLfd, out success_1);
		
		// A read that succeeds but yields null leaves the file in place; only a failed read
		// deletes it.
		if(!success_1 || lsfd == null)
		{
			if(!success_1)
				DataFile.DeleteFile(origLfd, true);

            GS.GetScreens(false).GetStatsPanel().RebuildList(-1);
			return; 
		}

		if(lsfd.Version != 7.1f)
		{
			Log2.Error("File version: " + lsfd.Version.ToString() + " != " + 7.1f.ToString());
			DataFile.DeleteFile(origLfd, true);
            GS.GetScreens(false).GetStatsPanel().RebuildList(-1);
			return; 
		}

		if(lsfd.Lines != null)
		{
			uint gnUInt = GetSetNumber(false);

			for(int i=0; i<lsfd.Lines.Length; i++)
			{
				// Uses continue rather than break, so once the cap is reached the remaining lines
				// are simply skipped.
				if(localScores.Count >= MaxSavedScores)
					continue;

				// ref lets the SetNum change below alter the array element in place.
				ref LocalScoresFileDataLine lfdd = ref lsfd.Lines[i];

				// Lines with SetNum 0 are given the current set number so that they load. The file
				// itself keeps 0 until the next SaveLocalScores.
				if(lfdd.SetNum == 0u)
				{
					Log2.Warn("Setting set num for older local score");
					lfdd.SetNum = gnUInt;
				}
				
				if(lfdd.SetNum == gnUInt)
				{
					HighScores.ScoreEntry ss = new HighScores.ScoreEntry()
					{
						SetNumber = lfdd.SetNum,
						Date = lfdd.Date,
						UserId = lfdd.UserNumber,
						UserName = lfdd.UserName,
						ClientCode = lfdd.CountryCode
					};

					FlagAccessors.RefValue1(ss) = lfdd.Score;
					FlagAccessors.RefFlag1(ss) = lfdd.Cheated;
					FlagAccessors.RefFlag2(ss) = lfdd.SeedStarted;
					FlagAccessors.RefFlag3(ss) = lfdd.SpeedSetting;
					FlagAccessors.RefValue2(ss) = lfdd.GameTime;
					FlagAccessors.RefValue3(ss) = lfdd.ShuffleSeed;
					
					// Marks again the entry last recorded by AddGameScore. Rating is ignored
					// because the file does not store it.
					if(AreScoresEqual(ss, ssLastGame, true))
						FlagAccessors.RefFlag4(ss) = 1;

					localScores.Add(ss);
				}
				else
				{
					Log2.Error(string.Format("Line set num {0} != {1}.", lfdd.SetNum, gnUInt));
				}
			}
		}

        if(localScores.Count > 0)
            localScores.Sort(new Comparison<HighScores.ScoreEntry>(CompareScores));

        GS.GetScreens(false).GetStatsPanel().RebuildList(-1);
    }

    /// <summary>
    /// Rewrites the user name on every local score line with the given user number, across all
    /// variants. It steps gen.variant through 0..GameCount-1 so that GetScoreFilePath points at
    /// each file in turn, then restores the variant. A file is saved only when one of its lines
    /// changed, and a failed save is not reported. Returns true whenever the argument and setup
    /// checks pass.
    /// </summary>
    public bool RenamePlayer(ushort userNumber, string oldName, string newName)
    {
        if(userNumber == 0 || StringExtensions.IsNullOrEmpty(oldName) || StringExtensions.IsNullOrEmpty(newName))
        {
			Log2.ReportIncorrectParameters(null);
            return false;
        }

        if(gen.GameCount < 1)
        {
			Log2.ReportNotSetup(null);
            return false;
        }

        int origGameNum = gen.variant; 
        gen.variant = 0;

        while(gen.variant < gen.GameCount)
        {
            string pcd = GetScoreFilePath(false, false);

            if(StringExtensions.IsNotNullOrEmpty(pcd) && DataFile.FileExists(pcd, false))
			{
				bool success_1;
				LocalScoresFileData lsfd = GS.Game.Session.TryReadObjectFromFile<LocalScoresFileData>(pcd, out success_1);
				
				if(success_1 && lsfd != null)
				{
					// Files with another version, or with no lines, are left unchanged and only
					// logged.
					if(lsfd.Version == 7.1f && lsfd.Lines != null)
					{
						int numChanged = 0;
						for(int i=0; i<lsfd.Lines.Length; i++)
						{
							ref LocalScoresFileDataLine lfdd = ref lsfd.Lines[i];

							// Lines already holding newName are skipped. If a line's old name
							// differs from oldName, a warning is logged but the line is still
							// renamed.
							if(lfdd.UserNumber == userNumber && !StringExtensions.EqualsNullSafe(lfdd.UserName, newName))
							{
								if(!StringExtensions.EqualsNullSafe(lfdd.UserName, oldName))
								{
									Log2.Warn("Old name was '" + lfdd.UserName + "' not '" + oldName + "'.");
								}
								lfdd.UserName = newName;
								numChanged++;
							}
						}

						if(numChanged > 0)
						{
							GS.Game.Session.SaveEncryptedObject<LocalScoresFileData>(pcd, lsfd);
						}
					}
					else
					{
						Log2.Error("Not updating file: " + PathUtil.GetFileName(pcd));
					}
				}
			}

            gen.variant++;
        }

        gen.variant = origGameNum;

        return true;
    }

    /// <summary>
    /// Sort order: higher score first, then shorter game time, then user names in descending
    /// CompareTo order. Example: (900, 300) comes before (900, 450), which comes before (800, 100).
    /// </summary>
    int CompareScores(HighScores.ScoreEntry s1, HighScores.ScoreEntry s2)
    {
        if(FlagAccessors.RefValue1(s1) != FlagAccessors.RefValue1(s2))
            return FlagAccessors.RefValue1(s2) - FlagAccessors.RefValue1(s1);

        if(FlagAccessors.RefValue2(s1) != FlagAccessors.RefValue2(s2))
            return FlagAccessors.RefValue2(s1) - FlagAccessors.RefValue2(s2);

        return s2.UserName.CompareTo(s1.UserName);
    }

    /// <summary>
    /// Removes every local entry whose name and country code match the current user, then saves the
    /// list.
    /// </summary>
    public void ResetUserScores()
    {
        LoadLocalScores();

        if(localScores.Count <= 0)
            return;

        // Counts the entries expected to remain, dropping by one for each removal. A mismatch with
        // the final count is reported as an internal error.
        int first3Refresh = localScores.Count;

        for(int i = 0; i < localScores.Count; i++)
        {
            HighScores.ScoreEntry ss = localScores[i];

            if(i < first3Refresh && StringExtensions.EqualsNullSafe(ss.UserName, GS.GetUser(false).GetDisplayName(true))
            && StringExtensions.EqualsNullSafe(ss.ClientCode, GS.GetUser(false).CountryCode))
            {
                localScores.RemoveAt(i);
                first3Refresh--;
                i--;
            }
        }

        if(localScores.Count != first3Refresh)
        {
            Log2.ReportInternalError(null);
        }

        SaveLocalScores();
    }

    /// <summary>
    /// Clears the current user's scores in every variant by setting gen.variant to each in turn,
    /// then restores it.
    /// </summary>
    public void ResetAllGames()
    {
        int origGameNum = gen.variant;

        for (int i = 0; i < gen.GameCount; i++)
        { 
            gen.variant = i;
            ResetUserScores();
        }

        gen.variant = origGameNum;
    }

    /// <summary>
    /// After a confirmed popup, removes the current user's entries that have the seed-started flag
    /// set, saves the list and refreshes the stats panel.
    /// </summary>
    public void OnGameEvent(MessageWindowManager.PopupResult result)
    {
        if(result != MessageWindowManager.PopupResult.Confirmed)
            return;

        LoadLocalScores();

        if(localScores.Count <= 0)
            return;

        int first3Refresh = localScores.Count;

        for(int i = 0; i < localScores.Count; i++)
        {
            HighScores.ScoreEntry ss = localScores[i];

            if(i < first3Refresh && StringExtensions.EqualsNullSafe(ss.UserName, GS.GetUser(false).GetDisplayName(true))
            && StringExtensions.EqualsNullSafe(ss.ClientCode, GS.GetUser(false).CountryCode) && FlagAccessors.RefFlag2(ss) != 0)
            {
                localScores.RemoveAt(i);
                first3Refresh--;
                i--;
            }
        }

        if(localScores.Count != first3Refresh)
        {
            Log2.ReportInternalError(null);
        }

        SaveLocalScores();

        ((ScreenElement)GS.GetScreens(false).GetStatsPanel()).ApplyData(null);
    }

    /// <summary>
    /// Fills periodScores from localScores. It takes entries with this set number whose stored
    /// speed (Flag3 minus one) equals gameSpeed and whose date, checked through
    /// HighScores.GetDateFlags, falls in range relative to today. Entries with another set number
    /// are logged and skipped. Always returns true.
    /// </summary>
    public bool FillPeriodScores(HighScores.Range range, bool checkForGameSpeed, sbyte gameSpeed, bool getEvenCheating)
    {
        periodScores.Clear();

        CalendarDate now = CalendarDate.UtcToday();
        uint gnUInt = GetSetNumber(false);

        for(int i = 0; i < localScores.Count; i++)
        {
            HighScores.ScoreEntry ss = localScores[i];

            if(ss.SetNumber != gnUInt)
            {
				Log2.Error(string.Format("Score set num {0} != {1}.", ss.SetNumber, gnUInt));
			}
			else if(FlagAccessors.RefFlag3(ss) - 1 == gameSpeed)
			{
				bool rangeIsIn, toDayIsSameWeek, toDayIsSameMonth, toDayIsSameYear;

				HighScores.GetDateFlags(in now, in ss.Date,
				out rangeIsIn, out toDayIsSameWeek, out toDayIsSameMonth, out toDayIsSameYear);

				if((range == HighScores.Range.All
				|| (range == HighScores.Range.Year && toDayIsSameYear)
				|| (range == HighScores.Range.Month && toDayIsSameMonth)
				|| (range == HighScores.Range.Week && toDayIsSameWeek)
				|| (range == HighScores.Range.Day && rangeIsIn)))
					periodScores.Add(ss);
			}
		}

        return true;
    }

    /// <summary>
    /// Builds the scoring rules for gen.variant. It starts from defaults, then applies three lists
    /// that turn off the cheat-undo penalty and pick a primary rule, then single assignments, then
    /// an if/else-if chain of per-variant changes. Later statements override earlier ones. Only the
    /// first matching branch of the chain applies.
    /// </summary>
    public ScoreRules GetScoreRules()
    {
        ScoreRules rules = new ScoreRules()
        {
            PrimaryRule = -1,
            SecondaryRule = -1,
            StockWastePenalty = 0,
            FoundationBonus = 50,
            PrimaryRuleBonus = 25,
            SecondaryRuleBonus = 10,
            TimePenaltyInterval = 1,
            TimePenalty = 1,
            CheatUndoPenalty = 100,
            UndoPenalty = 20,
            NoMovePenalty = 2,
            StartPenalty = 0,
            BonusCallback = null
        };

        int game = gen.variant;

        // Variants in this list pay nothing extra for cheat undos, and BuildScoreBreakdown then
        // shows a single line covering all undos.
        if(game == gen.AustralianPatienceIndex || game == gen.RainbowIndex || game == gen.TableauModeRun
        || game == gen.VariantCellsBuild || game == gen.ExcludedGameNumHigh || game == gen.ModeDelta
        || game == gen.CanfieldIndex || game == gen.BaseDealCount || game == gen.CurdsAndWheyAltIndex
        || game == gen.GolfIndex || game == gen.VariantTableauFoundation || game == gen.FreeCellIndex
        || game == gen.AlternateGameNum || game == gen.TableauModeSuitRows || game == gen.ReserveModeWaste
        || game == gen.ExtraVariantG || game == gen.ModeEta || game == gen.HalfDeckGameNum
        || game == gen.FullDeckGameNum || game == gen.VariantSpiderLock || game == gen.ExtraVariantK
        || game == gen.StonewallIndex || game == gen.ClockIndex || gen.IsReserveMode()
        || game == gen.ReserveModeDeck || game == gen.ModeKlondikeFive || game == gen.ModeKlondikeEight
        || game == gen.VariantTableauGrid || game == gen.AcesUpIndex || game == gen.ModeReverseDeal)
        {
            rules.CheatUndoPenalty = 0;
        }

        // Rule codes as GetRuleScore tests them: 1 different colour, 2 same suit, 3 same colour, 4
        // same suit up or down, 5 different suit, 6 any suit, and 21 variant-specific. Every code
        // except 4 and 21 also needs IsPreviousRank.
        if(game == gen.ColumnCount || game == gen.VariantWheelDeal || game == gen.ChallengeVariant
        || game == gen.ChineseSolitaireIndex || game == gen.ExtraVariantD || game == gen.VariantWheelSpread
        || game == gen.DoubleDealVariant || game == gen.ExtraVariantE || game == gen.VariantTableauFoundation
        || game == gen.KlondikeVariantA || game == gen.ExtraVariantH || game == gen.DefaultGameNum
        || game == gen.VariantWheelLock || game == gen.VariantSpiderBuild || game == gen.VariantWheelCycle
        || game == gen.ExtraVariantI || game == gen.VariantSpiderLock || game == gen.VariantFreeCellLike
        || game == gen.VariantDoubleDeal || game == gen.VariantDoubleTableau || game == gen.VariantTableauGrid
        || game == gen.ExtraVariantL || game == gen.VariantWheelGrid || game == gen.VariantSpiderTriple
        || game == gen.ModeSpaceTableau)
        {
            rules.PrimaryRule = 1;
        }

        if(game == gen.VariantCellsBuild || game == gen.KlondikeIndex || game == gen.TableauModeHalfColumns
        || game == gen.VariantCellsRun || game == gen.VariantTableauStack || game == gen.FortyThievesAltIndex
        || game == gen.ExtraVariantK || game == gen.TableauModeColumns || game == gen.ModeKlondikeFive
        || game == gen.ModeKlondikeEight || game == gen.ModeFoundationOne || game == gen.ExemptGame1
        || game == gen.ExemptGame2 || game == gen.ExemptGame3 || game == gen.ModeLastCardsFaceUp
        || game == gen.ForeCellIndex || game == gen.ExemptGame4 || game == gen.ExemptGame5
        || game == gen.CrazyQueensIndex || game == gen.ModeSpecialA || game == gen.ModeSpecialB
        || game == gen.VariantSpiderPair || gen.IsVariantAllowed(false, false, false))
        {
            rules.PrimaryRule = 2;
        }

        // These single assignments run after the lists above, so they override any primary rule
        // those lists set.
        if(game == gen.TableauModeRun || game == gen.TableauModeSuitRows)
            rules.PrimaryRule = 6;

        if(game == gen.ExtraVariantA)
            rules.PrimaryRule = 3;

        if(game == gen.BaseDealCount || game == gen.CurdsAndWheyAltIndex || game == gen.FreeCellIndex)
            rules.PrimaryRule = 21;

        if(game == gen.VariantSpiderGrid)
            rules.PrimaryRule = 5;

        if(game == gen.ExtraVariantB)
            rules.PrimaryRule = 4;

        // Variants with a BonusCallback get extra points from the named gen method in
        // RecalculateScore. Most of these branches also zero FoundationBonus.
        if(game == gen.AustralianPatienceIndex || game == gen.RainbowIndex)
        {
            rules.FoundationBonus = 0;
            rules.UndoPenalty = 100;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().CountCardsPlaced);
        }
        else if(game == gen.ExcludedGameNumHigh)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 0;
            rules.UndoPenalty = 100;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().ComputeScore);
        }
        else if(game == gen.ExtraVariantF)
        {
            rules.CheatUndoPenalty = 50;
            rules.NoMovePenalty = 0;
        }
        else if(game == gen.HalfDeckGameNum || game == gen.FullDeckGameNum)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 0;
            rules.UndoPenalty = 0;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().CalculateHomeBonus);
        }
        else if(game == gen.ClassicVariant)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 0;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().CalculateHomeBonus);
        }
        else if(game == gen.ModeDelta)
        {
            rules.FoundationBonus = 25;
            rules.UndoPenalty = 100;
        }
        else if(game == gen.KlondikeIndex)
        {
            rules.SecondaryRule = 6;
        }
        else if(game == gen.BaseDealCount || game == gen.CurdsAndWheyAltIndex)
        {
            rules.UndoPenalty = 100;
        }
        else if(game == gen.FreeCellIndex)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 50;
            rules.UndoPenalty = 100;
        }
        else if(game == gen.ZoneReserveLock)
        {
            // StartPenalty is subtracted once at the start of RecalculateScore. When it is set,
            // BuildScoreBreakdown words the foundation line differently.
            rules.StartPenalty = 120;
        }
        else if(game == gen.VariantSpiderLock)
        {
            rules.UndoPenalty = 100;
        }
        else if(game == gen.LowVariant || game == gen.VariantWheelSolo)
        {
            rules.NoMovePenalty = 5;
            // The start penalty equals the foundation bonus, 50 by default, so one foundation
            // card's worth is taken off.
            rules.StartPenalty = rules.FoundationBonus;
        }
        else if(game == gen.StonewallIndex || game == gen.ClockIndex)
        {
            rules.TimePenaltyInterval = 0;
            rules.FoundationBonus = 0;
            rules.UndoPenalty = 100;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().AssignCardLabels);
        }
        else if(gen.IsReserveMode() || game == gen.AcesUpIndex || game == gen.AlternateGameNum || game == gen.GolfIndex)
        {
            rules.UndoPenalty = 100;
            rules.NoMovePenalty = 0;
        }
        else if(game == gen.ModeKlondikeFive || game == gen.ModeKlondikeEight || game == gen.ModeFoundationOne
        || game == gen.ExemptGame1 || game == gen.ExemptGame2 || game == gen.ExemptGame3
        || game == gen.ModeLastCardsFaceUp || game == gen.ForeCellIndex || game == gen.ExemptGame4
        || game == gen.ExemptGame5 || game == gen.CrazyQueensIndex || game == gen.ModeSpecialA
        || game == gen.ModeSpecialB)
        {
            rules.SecondaryRule = 6;
            // These two variants move the foundation points onto the primary rule: the rule bonus
            // becomes 50 and foundation cards give nothing.
            if(game == gen.ModeKlondikeFive || game == gen.ModeKlondikeEight)
            {
                rules.PrimaryRuleBonus = rules.FoundationBonus;
                rules.FoundationBonus = 0;
            }
        }
        else if(game == gen.ModeReverseDeal)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 50;
            rules.UndoPenalty = 100;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().ComputeStockPenalty);
        }
        else if(game == gen.CanfieldIndex)
        {
            rules.FoundationBonus = 0;
            rules.PrimaryRuleBonus = 0;
            rules.UndoPenalty = 0;
            rules.BonusCallback = new ScoreBonusCallback(GS.GetGameRules().ComputeStackBonus);
        }
        else if(game == gen.ExtraVariantM)
        {
            rules.StartPenalty = 80;
        }

        return rules;
    }

	/// <summary>
	/// Builds the localized help text that lists how the current variant scores, with each item
	/// followed by a blank line and the last separator trimmed. Only amounts greater than zero are
	/// listed, so the text follows GetScoreRules.
	/// </summary>
	public string BuildScoreBreakdown()
	{
		ScoreRules sd = GetScoreRules();
		
		string res = "";

		// The numbers in these callback texts (+50, +100) are fixed text and are not read from the
		// callbacks.
		if(sd.BonusCallback != null)
		{
			if(gen.variant == gen.AustralianPatienceIndex || gen.variant == gen.RainbowIndex)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysShoterTab")?.ToString();
				res += "\n";
				res += "\n";
			}
			else if(gen.variant == gen.ExcludedGameNumHigh)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysEveryCardRemoved")?.ToString();
				res += ": +50\n\n";
			}
			else if(gen.variant == gen.HalfDeckGameNum || gen.variant == gen.FullDeckGameNum || gen.variant == gen.ClassicVariant)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysEveryCardRemoved")?.ToString();
				res += ": +50\n\n";
			}
			else if(gen.variant == gen.StonewallIndex || gen.variant == gen.ClockIndex)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysPoker")?.ToString();
				res += "\n\n";
			}
			else if(gen.variant == gen.ModeReverseDeal)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysTriPeaks")?.ToString();
				res += ": +50\n\n";
			}
			else if(gen.variant == gen.CanfieldIndex)
			{
				res += "\n";
                res += LanguageManager.FetchText("Score_SysClock")?.ToString();
				res += ": +100\n\n";
			}
		}

		if(sd.FoundationBonus > 0)
		{
			if(sd.StartPenalty > 0)
				res += LanguageManager.FetchText("Score_SysEveryNewCardFnd")?.ToString() + ": +" + sd.FoundationBonus.ToString() + "\n\n";
			else
				res += LanguageManager.FetchText("Score_SysEveryCardFnd")?.ToString() + ": +" + sd.FoundationBonus.ToString() + "\n\n";
		}
		
		if(sd.StockWastePenalty > 0)
		{
			res += LanguageManager.FetchText("Score_SysEveryCardStockWaste")?.ToString() + ": -" + sd.StockWastePenalty.ToString() + "\n\n";
		}
		
		string condEntry;
		
		// Picks the pile wording from the pile kinds the board has. With neither kind present, the
		// combined wording is used.
		if(gen.Board.tableaus.GetCount() > 0 && gen.Board.fans.GetCount() > 0)
            condEntry = LanguageManager.FetchText("Score_SysTabOrFan")?.GetKey();
		else if(gen.Board.tableaus.GetCount() > 0)
            condEntry = LanguageManager.FetchText("Score_SysTab")?.GetKey();
		else if(gen.Board.fans.GetCount() > 0)
            condEntry = LanguageManager.FetchText("Score_SysFan")?.GetKey();
		else
            condEntry = LanguageManager.FetchText("Score_SysTabAndOrFan")?.GetKey();
		
		// A rule line appears only when the rule is set and its bonus is positive; the rule's name
		// comes from GetRuleName.
		if(sd.PrimaryRule >= 0 && sd.PrimaryRuleBonus > 0)
		{
			res += LanguageManager.FormatTokenWithTwoArgs("Score_SysForXInY", GetRuleName(sd.PrimaryRule), condEntry);

			res += ": +" + sd.PrimaryRuleBonus.ToString() + "\n\n";
		}
		
		if(sd.SecondaryRule >= 0 && sd.SecondaryRuleBonus > 0)
		{
			res += LanguageManager.FormatTokenWithTwoArgs("Score_SysForXInY", GetRuleName(sd.SecondaryRule), condEntry);

			res += ": +" + sd.SecondaryRuleBonus.ToString() + "\n\n";
		}

		// The time line appears only when both the penalty and the interval are positive; an
		// interval of 1 uses the per-second wording.
		if(sd.TimePenalty > 0 && sd.TimePenaltyInterval > 0)
		{
			if(sd.TimePenaltyInterval == 1)
                res += LanguageManager.FetchText("Score_SysEverySecondPlaying")?.ToString() + ": -" + sd.TimePenalty.ToString() + "\n\n";
			else
                res += LanguageManager.FormatToken("Score_SysEveryNSecondsPlaying", sd.TimePenaltyInterval.ToString()) + ": -" + sd.TimePenalty.ToString() + "\n\n";
		}

		// When cheat undos cost extra, normal undos get their own label and a separate cheat-undo
		// line follows. Otherwise a single line covers every undo.
		if(sd.UndoPenalty > 0)
		{
			if(sd.CheatUndoPenalty > 0)
				res += LanguageManager.FetchText("Score_SysEveryNormalUndo")?.ToString() + ": -" + sd.UndoPenalty.ToString() + "\n\n";
			else
				res += LanguageManager.FetchText("Score_SysEveryUndo")?.ToString() + ": -" + sd.UndoPenalty.ToString() + "\n\n";
		}
		if(sd.CheatUndoPenalty > 0)
		{
			res += LanguageManager.FetchText("Score_SysEveryCheatUndo")?.ToString() + ": -" + sd.CheatUndoPenalty.ToString() + "\n\n";
		}
		if(sd.NoMovePenalty > 0)
		{
			res += LanguageManager.FetchText("Score_SysEveryNoMove")?.ToString() + ": -" + sd.NoMovePenalty.ToString() + "\n\n";
		}

		if(res.EndsWith("\n\n")) res = res.Substring(0, res.Length - 2);

		return res;
	}

	/// <summary>
	/// Returns the localized name key for a rule code, with rule 21 named after the variant.
	/// Unknown codes log an error and give "???".
	/// </summary>
	public string GetRuleName(int rule)
	{
        string str = "???";

        switch(rule)
        {
            case 6:
                str = LanguageManager.FetchText("Score_SysRuleAnySuitDown")?.GetKey();
                break;
            case 2:
                str = LanguageManager.FetchText("Score_SysRuleSameSuitDown")?.GetKey();
                break;
            case 3:
                str = LanguageManager.FetchText("Score_SysRuleSameColourDown")?.GetKey();
                break;
            case 1:
                str = LanguageManager.FetchText("Score_SysRuleAlternateDown")?.GetKey();
                break;
            case 5:
                str = LanguageManager.FetchText("Score_SysRuleDiffSuitDown")?.GetKey();
                break;
            case 4:
                str = LanguageManager.FetchText("Score_SysRuleSameSuitUpDown")?.GetKey();
                break;
            case 21:
                if(gen.variant == gen.FreeCellIndex)
                    str = LanguageManager.FetchText("Score_SysRuleGaps")?.GetKey();
                else if(gen.variant == gen.BaseDealCount)
                    str = LanguageManager.FetchText("Score_SysRuleCurdsAndWhey")?.GetKey();
                else if(gen.variant == gen.CurdsAndWheyAltIndex)
                    str = LanguageManager.FetchText("Score_SysRuleCurdsAndWhey")?.GetKey();
                else
                    Log2.Error("Unknow custom game " + gen.variant.ToString());
                break;
            default:
                Log2.Error("Unknow rule " + rule.ToString());
                break;
        }                

		return str;
    }

	/// <summary>
	/// Returns 1 when the card pair matches the rule and 0 otherwise; RecalculateScore sums these
	/// results per pile. crdOnCS is the lower card and crdOnTop the card lying on it, or null for a
	/// lone card. IsPreviousRank and IsAdjacentRank take the two cards in that order. A negative
	/// rule scores nothing.
	/// </summary>
	public int GetRuleScore(int rule, bool cs_tabls, int sIndex,
		Card crdOnCS, Card crdOnTop)
	{
		if(rule < 0)
			return 0;
		
		switch(rule)
		{
			case 6:
				if(crdOnCS != null && crdOnTop != null && gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 2:
				if(crdOnCS != null && crdOnTop != null && crdOnCS.Suit2 == crdOnTop.Suit2
				&& gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 3:
				if(crdOnCS != null && crdOnTop != null && gen.IsSameColour(crdOnCS.Suit2, crdOnTop.Suit2)
				&& gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 1:
				if(crdOnCS != null && crdOnTop != null && !gen.IsSameColour(crdOnCS.Suit2, crdOnTop.Suit2)
				&& gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 5:
				if(crdOnCS != null && crdOnTop != null && crdOnCS.Suit2 != crdOnTop.Suit2
				&& gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 4:
				if(crdOnCS != null && crdOnTop != null && crdOnCS.Suit2 == crdOnTop.Suit2
				&& gen.IsAdjacentRank(crdOnCS.Rank2, crdOnTop.Rank2))
					return 1;
				break;
			case 21:
				// ExcludedGameNumHigh never scores under rule 21, and ModeReverseDeal scores 0
				// below without logging.
				if(gen.variant == gen.ExcludedGameNumHigh)
					return 0;

				if(gen.variant == gen.FreeCellIndex)
				{
	                // For FreeCellIndex, a lone tableau card scores when each tableau from the
	                // start of its block of 13 through sIndex has a first card of the block's
	                // suit, with rank values 2, 3, 4 and so on. Example: sIndex 15 falls in the
	                // block starting at 13, so tableaus 13, 14 and 15 must hold rank values 2, 3
	                // and 4 of tableau 13's suit.
	                if (cs_tabls && crdOnCS != null && crdOnTop == null)
	                {
	                    int mySeq;
	                    // The tableau index picks its block of 13: 0-12, 13-25, 26-38, or 39 and
	                    // above.
	                    if (sIndex >= 39)
	                        mySeq = 39;
	                    else if (sIndex >= 26)
	                        mySeq = 26;
	                    else if (sIndex >= 13)
	                        mySeq = 13;
	                    else
	                        mySeq = 0;
						
						bool ok = true;
						for(int seq = mySeq; seq <= sIndex; seq++)
						{
							Card crd = gen.Board.tableaus.GetGroup(seq).GetCardChecked(0, true);
							Card tj = gen.Board.tableaus.GetGroup(mySeq).GetCardChecked(0, true);

							if(crd == null || tj == null || crd.Suit2 != tj.Suit2 || (int)crd.Rank2 != seq - mySeq + 2)
								ok = false;
						}
						
						if(ok)
						{
							return 1;
						}
					}
				}
				else if(gen.variant == gen.BaseDealCount || gen.variant == gen.CurdsAndWheyAltIndex)
				{
					// For the two Curds and Whey variants, a pair scores when the ranks are equal,
					// or when the suits match and IsPreviousRank holds.
					if(crdOnCS != null && crdOnTop != null)
					{
						if(crdOnCS.Rank2 == crdOnTop.Rank2)
						{
							return 1;
						}
						
						if(crdOnCS.Suit2 == crdOnTop.Suit2 && gen.IsPreviousRank(crdOnCS.Rank2, crdOnTop.Rank2))
						{
							return 1;
						}
					}
				}
				else
				{
					if(gen.variant == gen.ModeReverseDeal)
						return 0;

					Log2.Error("Unknow custom game " + gen.variant.ToString());
				}
				break;
			default:
				Log2.Error("Unknow rule " + rule.ToString());
				break;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Reloads the local list and returns the current user's highest entry, matched by display name
	/// and country code. On a tie the first entry in sort order is kept, which is the shorter game.
	/// Sets Feedback on the returned entry from GetUserId. Returns null when the user is not loaded
	/// or has no positive score.
	/// </summary>
	public HighScores.ScoreEntry GetCurrentBestScore()
    {
        if(!GS.GetUser(false).IsLoaded)
        {
            Log2.Error("User not loaded.");
            return null;
        }

        LoadLocalScores();

        if(localScores.Count <= 0)
            return null;

        int bestScore = 0;
        int bestIndex = -1;

        uint gnUInt = GetSetNumber(false);

		for(int i=0; i<localScores.Count; i++)
		{
			HighScores.ScoreEntry ss = localScores[i];

			if(ss.SetNumber != gnUInt)
			{
				Log2.Error(string.Format("Score set num {0} != {1}.", ss.SetNumber, gnUInt));
				continue;
			}

			if(StringExtensions.EqualsNullSafe(ss.UserName, GS.GetUser(false).GetDisplayName(true))
			&& StringExtensions.EqualsNullSafe(ss.ClientCode, GS.GetUser(false).CountryCode)
			&& FlagAccessors.RefValue1(ss) > bestScore)
			{
				bestIndex = i;
				bestScore = FlagAccessors.RefValue1(ss);
			}
		}

        if(bestIndex < 0)
            return null;

        localScores[bestIndex].Feedback = GetUserId();
        return localScores[bestIndex];
    }

    /// <summary>
    /// Returns the current user's entry with the latest date that is no older than two days before
    /// today. Among entries with the same date, the first in sort order wins. Returns null when no
    /// entry qualifies.
    /// </summary>
    public HighScores.ScoreEntry GetLatestScore()
    {
        if(!GS.GetUser(false).IsLoaded)
        {
            Log2.Error("User not loaded.");
            return null;
        }

        LoadLocalScores();

        if(localScores.Count <= 0)
            return null;

        int latestIndex = -1;

        CalendarDate latestDate;
        latestDate = default(CalendarDate);

        // Example: on the 10th, entries dated the 8th or later qualify.
        CalendarDate nowMinus2 = CalendarDate.UtcToday().AddDays(-2);

        uint gnUInt = GetSetNumber(false);

		for(int i=0; i<localScores.Count; i++)
		{
			HighScores.ScoreEntry ss = localScores[i];

			if(ss.SetNumber != gnUInt)
			{
				Log2.Error(string.Format("Score set num {0} != {1}.", ss.SetNumber, gnUInt));
				continue;
			}

			if(!StringExtensions.EqualsNullSafe(ss.UserName, GS.GetUser(false).GetDisplayName(true))
			|| !StringExtensions.EqualsNullSafe(ss.ClientCode, GS.GetUser(false).CountryCode))
				continue;

			if(ss.Date > latestDate)
			{
				if(ss.Date >= nowMinus2)
				{
					latestIndex = i;
					latestDate = ss.Date;
				}
			}
		}

        if(latestIndex < 0)
            return null;
            
        localScores[latestIndex].Feedback = GetUserId();
        return localScores[latestIndex];
    }

    /// <summary>
    /// Like GetCurrentBestScore, but searches periodScores filled for range at the current game
    /// speed, so the returned entry belongs to periodScores.
    /// </summary>
    public HighScores.ScoreEntry GetBestPeriodScore(HighScores.Range range)
    {
        if(!GS.GetUser(false).IsLoaded)
        {
            Log2.Error("User not loaded.");
            return null;
        }

        LoadLocalScores();

        if(localScores.Count <= 0)
            return null;

        if(!FillPeriodScores(range, true, GS.GetOptions(false).GameSpeed, false))
            return null;

        int bestScore = 0;
        int bestIndex = -1;

        uint gnUInt = GetSetNumber(false);

		for(int i=0; i<periodScores.Count; i++)
		{
			HighScores.ScoreEntry ss1 = periodScores[i];

			if(ss1.SetNumber != gnUInt)
			{
				Log2.Error(string.Format("Score set num {0} != {1}.", ss1.SetNumber, gnUInt));
				continue;
			}

			if(StringExtensions.EqualsNullSafe(ss1.UserName, GS.GetUser(false).GetDisplayName(true))
			&& StringExtensions.EqualsNullSafe(ss1.ClientCode, GS.GetUser(false).CountryCode)
			&& FlagAccessors.RefValue1(ss1) > bestScore)
			{
				bestIndex = i;
				bestScore = FlagAccessors.RefValue1(ss1);
			}
		}

        if(bestIndex < 0)
            return null;

        periodScores[bestIndex].Feedback = GetUserId();
        return periodScores[bestIndex];
    }

    /// <summary>
    /// Returns the current user's best entry dated within range. It skips any entry with a nonzero
    /// Flag4, such as the one LoadLocalScores marks as the game just recorded. bestScore rises only
    /// on in-range entries, so a higher out-of-range score never hides a lower in-range one.
    /// </summary>
    public HighScores.ScoreEntry GetBestScoreInRange(HighScores.Range range)
    {
        if(!GS.GetUser(false).IsLoaded)
        {
            Log2.Error("User not loaded.");
            return null;
        }

        LoadLocalScores();

        if(localScores.Count <= 0)
            return null;

        int bestScore = 0;
        int bestIndex = -1;
        int lastSelectionType = 0;

        uint gnUInt = GetSetNumber(false);
        CalendarDate now = CalendarDate.UtcToday();

		for(int i=0; i<localScores.Count; i++)
		{
			HighScores.ScoreEntry ss1 = localScores[i];

			if(ss1.SetNumber != gnUInt)
			{
				Log2.Error(string.Format("Score set num {0} != {1}.", ss1.SetNumber, gnUInt));
				continue;
			}

			if(!StringExtensions.EqualsNullSafe(ss1.UserName, GS.GetUser(false).GetDisplayName(true))
			|| !StringExtensions.EqualsNullSafe(ss1.ClientCode, GS.GetUser(false).CountryCode))
				continue;

			if(FlagAccessors.RefValue1(ss1) > bestScore)
			{
				if(lastSelectionType < 1)
					lastSelectionType = 1;

				if(FlagAccessors.RefFlag4(ss1) == 0)
				{
					if(lastSelectionType < 2)
						lastSelectionType = 2;

					bool rangeIsIn, toDayIsSameWeek, toDayIsSameMonth, toDayIsSameYear;

					HighScores.GetDateFlags(in now, in ss1.Date,
					out rangeIsIn, out toDayIsSameWeek, out toDayIsSameMonth, out toDayIsSameYear);

					if((range == HighScores.Range.All
					|| (range == HighScores.Range.Year && toDayIsSameYear)
					|| (range == HighScores.Range.Month && toDayIsSameMonth)
					|| (range == HighScores.Range.Week && toDayIsSameWeek)
					|| (range == HighScores.Range.Day && rangeIsIn)))
					{
						if(lastSelectionType < 3)
							lastSelectionType = 3;

						bestIndex = i;
						bestScore = FlagAccessors.RefValue1(ss1);
					}
				}
			}
		}

        if(bestIndex < 0)
            return null;
            
        localScores[bestIndex].Feedback = GetUserId();
        return localScores[bestIndex];
    }

    /// <summary>
    /// Returns the info panel's title when that panel reports it can close, and null otherwise. The
    /// result fills Feedback on entries returned above.
    /// </summary>
    public string GetUserId()
    {
        if(GS.GetScreens(false).GetInfoPanel().CanClose())
            return GS.GetScreens(false).GetInfoPanel().GetTitle();

        return null;
    }

    public void ClearPeriodScores()
    {
        periodScores.Clear();
    }

    /// <summary>
    /// Submits the entry returned by GetLatestScore. When that entry is null, SubmitScore shows an
    /// internal error instead.
    /// </summary>
    public void SubmitBestScore()
    {
        SubmitScore(GetLatestScore());
    }

    /// <summary>
    /// Sends ss to the online table. A null, invalid or zero-score entry shows an internal error,
    /// and a seed-started entry only shows an informational progress message. In each of these
    /// cases the method returns false without submitting. The submit call also writes
    /// InternetMinHighScore in the current game options through its out parameter.
    /// </summary>
    public bool SubmitScore(HighScores.ScoreEntry ss)
    {
        ssAdded = ss;

        if(ss == null)
        {
			Log2.Error("Internal Error (no ss)");

			mwin.ShowMessage((LocalizedText) null, LanguageManager.FetchText("Common_InternalError"));

			return false;
		}

		if(!HighScores.IsValidScore(in ss, false))
		{
			Log2.Error("Internal Error (invalid ss)");

			mwin.ShowMessage((LocalizedText) null, LanguageManager.FetchText("Common_InternalError"));

			return false;
		}

		if(FlagAccessors.RefFlag2(ss) != 0)
		{
			mwin.ShowProgress((string) null,
			LanguageManager.FetchText("Score_InternetGameNumberMessage")?.GetKey(),
			new HighScores.MessageCallback(OnSubmitProgress));
			
			return false;
		}
		
		if(FlagAccessors.RefValue1(ss) == 0)
		{
			Log2.Error("Internal Error (s 0)");
			mwin.ShowMessage((LocalizedText) null, LanguageManager.FetchText("Common_InternalError"));
			return false;
		}

		HighScores.SubmitResult res = classScores.SubmitScore(
				GetScoreCategory(),
				(ushort)100, (ushort)710,
				(uint)MaxSavedScores, GetSetNumber(false),
                ss,
				new HighScores.MessageCallback(OnSubmitProgress),
                (object)mwin, out GS.GetUserOptions(false).GetCurrentGameOptions().MiscOptions.InternetMinHighScore);

		// A newly added score is recorded, and UploadIfWorld is asked to upload the stats panel.
		if(res == HighScores.SubmitResult.AddedNew)
		{
			GS.GetGraphics().RecordScoreSubmitted(GS.GetGameRules().GetCurrentGameCode(), FlagAccessors.RefValue1(ss));
			
			GS.GetScreens(false).GetStatsPanel().UploadIfWorld(true);
		}

		// OldVersion clears LastVersionCheckDate to the default date. OldVersion and Error make
		// the method return false; any other result returns true.
		if(res == HighScores.SubmitResult.OldVersion)
			GS.GetResolution().LastVersionCheckDate = default(CalendarDate);

		if(res == HighScores.SubmitResult.Error || res == HighScores.SubmitResult.OldVersion)
		{
			Log2.Error("Problem submitting score [" + res.ToString() + "].");
			return false;
		}

		return true;
    }

    /// <summary>
    /// Progress callback for the online table. With checkPerformed set, it only reports whether the
    /// message window is still open with no popup. Otherwise it shows the text in connected or
    /// offline style, plus the percentage when given, and returns true.
    /// </summary>
    bool OnSubmitProgress(bool checkPerformed, bool wasConnected, string text, string btnText,
            double? percentDone)
    {
        if(checkPerformed)
        {
            if(mwin == null || !mwin.IsOpen() || mwin.IsPopupOn())
                return false;
            else
                return true;
        }

        if(wasConnected)
            mwin.SetText(text, btnText);
        else
            mwin.ShowOffline(text, btnText);

        if(percentDone.HasValue)
            mwin.SetPercentDone(percentDone.Value);

        return true;
    }

    /// <summary>
    /// Returns 0 until the table is set up and ready.
    /// </summary>
    public int GetScoreCount()
    {
        if(classScores == null || !classScores.IsReady())
            return 0;

        return classScores.ScoreCount();
    }

    /// <summary>
    /// Returns null until the table is set up and ready.
    /// </summary>
    public List<HighScores.ScoreEntry> GetScoreList()
    {
        if(classScores == null || !classScores.IsReady())
            return null;

        return classScores.GetScores(false);
    }

    /// <summary>
    /// Resets the online table and empties periodScores; localScores is kept.
    /// </summary>
    public void ClearScoreCache()
    {
        CloseScoreTable();

        ClearPeriodScores();
    }

    public HighScores.ScoreType2 GetScoreCategory()
    {
        return HighScores.ScoreType2.Intermediate;
    }

    /// <summary>
    /// Encodes the current game code as a base-36 number with the first character least
    /// significant. Letters count 0-25, digits count 26-35, and the character at position p is
    /// weighted by 36^p. Unless nextFreeSet is set, 1 is added, plus 2000000 per GameSpeed step, so
    /// for codes of up to four characters (at most 36^4 - 1 = 1679615) each speed gets its own
    /// range. Example: "BA" gives 1 + 0*36 = 1, then 2 at speed 0. An empty code returns 0.
    /// </summary>
    public uint GetSetNumber(bool nextFreeSet = false)
    {
        uint res = uint.MaxValue;

        uint setGameNum = 0U;

        string gameCode = GS.GetGameRules().GetCurrentGameCodeName();
		
		if(gameCode == null || StringExtensions.IsNullOrEmpty(gameCode))
			return 0U;

        int cl = gameCode.Length;

        for(int pos = 0; pos < cl; pos++)
        {
            char c = gameCode[pos];

            // For the code "CRQU", the fourth character is counted as '2'.
            if(pos == 3 && StringExtensions.EqualsNullSafe(gameCode, "CRQU"))
                c = '2';

            char val = (char)0;

            if(c >= 'A' && c <= 'Z')
                val = (char)(c - 'A');
            else if(c >= '0' && c <= '9')
                val = (char)(c - '0' + 26);
            else 
                Log2.Error("Unexpected char " + c.ToString() + " in gameCode <" + gameCode + ">");

            // Weight of this position, 36 raised to pos.
            uint setGameDevi = 1U;
            if(pos > 0)
            {
                for(int dim = 0; dim < pos; dim++)
                    setGameDevi *= 36;
            }

            setGameNum += setGameDevi * val;
        }

        if(!nextFreeSet)
        {
            setGameNum++;

            setGameNum += (uint)(2000000 * GS.GetOptions(false).GameSpeed);
        }

        if(setGameNum >= res)
            Log2.Error("Set num too long in gameCode <" + gameCode + ">");

        return setGameNum;
    }

    /// <summary>
    /// Resets the online table and sets it up for this set number, the saved range and the
    /// auto-update option, with the 60-second refresh. LoadScores and SaveScoreTable call it first
    /// whenever the table is not ready.
    /// </summary>
    bool LoadLocalScoresFound()
    {
        if(classScores == null)
        {
            Log2.ReportNotSetup(null);
            return false;
        }
        classScores.Reset();

        if(!classScores.Setup(GetScoreCategory(), (ushort)710, (ushort)120,
            (ushort)710, MaxSavedScores, GetSetNumber(false),
            GS.GetOptions(false).Scores.Range, (HighScores.ScoreFilter)null, GS.GetOptions(false).Scores.UpdateAutomatically,
            (uint)OnlineRefreshSeconds))
        {
            Log2.Error("Setup failed");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the table is set up and is currently updating.
    /// </summary>
    public bool IsScoreTableReady()
    {
        if(classScores == null || !classScores.IsReady())
            return false;

        return classScores.IsUpdatingNow();
    }

    /// <summary>
    /// Sets the table up if needed, then loads its saved file for this set number. Returns 0 when
    /// setup fails.
    /// </summary>
    public sbyte LoadScores()
    {
        if(classScores == null)
        {
            Log2.ReportNotSetup(null);
            return 0;
        }

        if(!classScores.IsReady() && !LoadLocalScoresFound())
            return 0;

        return classScores.LoadSavedFile(GetSetNumber(false), false);
    }

    /// <summary>
    /// Sets the table up if needed and starts an update, returning whether the update began.
    /// </summary>
    public bool SaveScoreTable()
    {
        if(classScores == null)
        {
            Log2.ReportNotSetup(null);
            return false;
        }

        if(!classScores.IsReady() && !LoadLocalScoresFound())
            return false;

        return classScores.BeginUpdate();
    }

    /// <summary>
    /// Checks the online table for an update and shows the status on the stats panel. A retry
    /// request shows the old-version text; any other info text is shown, flagged as an error when
    /// the download failed. A result of 1 resets the flags of every downloaded entry.
    /// </summary>
    public sbyte ReadScoresFromServer()
    {
        if(classScores == null || !classScores.IsReady())
        {
            Log2.Error("Class not setup.");
            return 0;
        }

		sbyte res;
		DataDownloader.DownloadStatus vt;
		string info_1;
		bool retry_1;		
        res = classScores.CheckUpdate(GetSetNumber(false),
		out vt,
		out info_1,
		out retry_1);
		
		if(retry_1)
        {
			GS.GetScreens(false).GetStatsPanel().SetStatus(LanguageManager.FetchText("Scores_OldVersionNormal")?.GetKey(), false);
		}
		else if(StringExtensions.IsNotNullOrEmpty(info_1))
        {
			GS.GetScreens(false).GetStatsPanel().SetStatus(info_1, vt == DataDownloader.DownloadStatus.Failed);
		}

        if(res == 1)
        {
            for(int i = 0; i < classScores.ScoreCount(); i++)
            {
                HighScores.ScoreEntry ss = classScores.GetScore(i);

                if(ss != null)
                {
                    // Flag1 of -1 lies outside the 0 or 1 stored for local entries. Flag4 of 0
                    // means no downloaded entry is highlighted as new.
                    FlagAccessors.RefFlag1(ss) = -1;
                    FlagAccessors.RefFlag2(ss) = 0;
                    FlagAccessors.RefFlag4(ss) = 0;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Clears the saved online file for each range. It sets the range option to each value in turn,
    /// because LoadLocalScoresFound reads that option, then restores the option.
    /// </summary>
    public void SetupAllRanges()
    {
        CloseScoreTable();

        if(classScores == null)
        {
            Log2.Error("No class.");
            return;
        }

        HighScores.Range origRange = GS.GetOptions(false).Scores.Range;
        for(int ri = 0; ri < classScores.RangeCount; ri++)
        {
            GS.GetOptions(false).Scores.Range = (HighScores.Range)ri;
            classScores.Reset();
            if(LoadLocalScoresFound())
            {
                classScores.ClearSavedFile();
				classScores.Reset();
			}
        }
        GS.GetOptions(false).Scores.Range = origRange;
    }

    /// <summary>
    /// Removes ss from the online table through DeleteScore. Returns false when the table is not
    /// ready.
    /// </summary>
    public bool UpdateScore(HighScores.ScoreEntry ss)
    {
        if(classScores == null || !classScores.IsReady())
        {
            Log2.Error("No scores main");
            return false;
        }

        return classScores.DeleteScore((ushort)100, (ushort)710, ss);
    }

    /// <summary>
    /// Resets the online table when it is ready and does nothing otherwise.
    /// </summary>
    public void CloseScoreTable()
    {
        if(classScores != null && classScores.IsReady())
        {
            classScores.Reset();
        }
    }

    /// <summary>
    /// One saved score line. The JSON names are the keys stored on disk, so renaming them stops
    /// existing files from loading.
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    private class LocalScoresFileDataLine
    {
        [Obfuscation, JsonProperty("S")]
        public int Score;
        [Obfuscation, JsonProperty("GT")]
        public int GameTime;
        [Obfuscation, JsonProperty("SD")]
        public uint ShuffleSeed;
        [Obfuscation, JsonProperty("C")]
        public sbyte Cheated;
        [Obfuscation, JsonProperty("SS")]
        public sbyte SeedStarted;
        [Obfuscation, JsonProperty("SP")]
        public sbyte SpeedSetting;
        [Obfuscation, JsonProperty("D")]
        public CalendarDate Date;
        [Obfuscation, JsonProperty("U")]
        public ushort UserNumber;
        [Obfuscation, JsonProperty("N")]
        public string UserName;
        [Obfuscation, JsonProperty("CC")]
        public string CountryCode;
        [Obfuscation, JsonProperty("SN")]
        public uint SetNum;

        /// <summary>
        /// Checks the ranges a line must meet: a positive score and game time, Cheated and
        /// SeedStarted of 0 or 1, a speed that is not negative, a valid date, a nonzero user
        /// number, a name of 1-32 characters, a country code of 1-3 characters and a nonzero set
        /// number.
        /// </summary>
        public bool IsValid()
        {
            if(Score <= 0)
                return false;

            if(GameTime <= 0)
                return false;

            if(Cheated < 0 || Cheated > 1)
                return false;

            if(SeedStarted < 0 || SeedStarted > 1)
                return false;

            if(SpeedSetting < 0)
                return false;

            if(!Date.IsValid(0, false))
                return false;

            if(UserNumber == 0)
                return false;

            if(StringExtensions.IsNullOrEmpty(UserName) || UserName.Length > 32)
                return false;

            if(StringExtensions.IsNullOrEmpty(CountryCode) || CountryCode.Length > 3)
                return false;

            if(SetNum == 0u)
                return false;

            return true;
        }
    }

    /// <summary>
    /// A whole local score file: the version (which must equal 7.1 to load), the variant's
    /// file-name key and the lines.
    /// </summary>
    [Obfuscation]
    private class LocalScoresFileData
    {
        [JsonProperty("V")]
        public float Version;
        [JsonProperty("G")]
        public string GameKey;
        [JsonProperty("L")]
        public LocalScoresFileDataLine[] Lines;
    }

    /// <summary>
    /// Supplies variant-specific points that RecalculateScore adds to the score.
    /// </summary>
    public delegate int ScoreBonusCallback();

    /// <summary>
    /// Per-variant scoring amounts built by GetScoreRules. The rule fields hold codes for
    /// GetRuleScore, with -1 meaning none. Penalties are subtracted and bonuses added once per
    /// counted item.
    /// </summary>
    public struct ScoreRules
    {
        public int PrimaryRule;
        public int SecondaryRule;
        public int StockWastePenalty;
        public int FoundationBonus;
        public int PrimaryRuleBonus;
        public int SecondaryRuleBonus;
        public int TimePenaltyInterval;
        public int TimePenalty;
        public int CheatUndoPenalty;
        public int UndoPenalty;
        public int NoMovePenalty;
        public int StartPenalty;
        public ScoreBonusCallback BonusCallback;
    }
}
}
