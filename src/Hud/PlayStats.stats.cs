/*
 * Records finished games as dated play records and serves per-day totals read back from them.
 * RecordPlay filters out tutorial games and bad flag pairs, and uses the board's AddedToStats
 * marker so a game is not counted twice. It then updates the scoreboard and play count and appends
 * a record through StatsFile. LoadDayStats must run before GetPlayTotals or GetDayStats, because
 * it sizes dayStats from CountDaysSinceFirst and fills it with ReadDayStats. ImportStats copies
 * every NamedStatsFile record into StatsFile and renames the source file only when that succeeds.
 */
using System;
using System.Collections.Generic;
using App;

namespace Hud
{
  public class PlayStats
  {
    private GameSession2 session;
    /// <summary>
    /// Per-day totals: index 0 is today and index n is n days back. The list stays empty until
    /// LoadDayStats runs.
    /// </summary>
    private List<DayStats> dayStats;

    private StatsFile statsFile;

    public PlayStats(GameSession2 game)
    {
      session = game;

      Log2.Assert(session != null, "No game.");

      dayStats = new List<DayStats>();

      statsFile = new StatsFile(game);
    }

    /// <summary>
    /// Exactly one of isWin and isLoose must be set; both or neither logs a parameter error and
    /// records nothing.
    /// </summary>
    public void RecordPlay(bool isWin, bool isLoose, int givenUp = 0)
    {
      // tutorial games do not count.
      if (session.GetGameRules().Board.vars.TutorialGame) {
        return;
      }
      
      // if both are valid OR if neitherAreValid.
      if ((!isWin && !isLoose) || (isWin && isLoose))
      {
        Log2.Error("Parameter Error");
        return;
      }

      // AddedToStats is 0 for a game not yet counted, 1 after a loss call and 2 after a win. A
      // loss reported after a win clears the marker to 0 without writing anything, and any other
      // repeat only logs an error.
      if (session.GetGameRules().Board.vars.AddedToStats > 0)
      {
        // it's valid to add a loose to previous win result.
        if (session.GetGameRules().Board.vars.AddedToStats == 2 && isLoose)
        {
          session.GetGameRules().Board.vars.AddedToStats = 0;
          return;
        }
        Log2.Error("Game already added to stats (" + isWin + ", " + isLoose + ")");
        return;
      }

      if (isWin) {
        session.GetScoreboard().RecordGameScore();
      }
      if (isLoose) {
        session.GetScoreboard().SaveScoresIfPlayed();
      }
      bool anyWasTallied = false;
      // A loss writes a record only once HasMaxPlays is true, but it sets the marker to 1 either
      // way, so a second call for the same game is refused.
      if (isLoose)
      {
        if (HasMaxPlays()) {
          anyWasTallied = true;
        }
        session.GetGameRules().Board.vars.AddedToStats = 1;
      }
      if (isWin) {
        anyWasTallied = true;
        session.GetGameRules().Board.vars.AddedToStats = 2;
      }
      if (!anyWasTallied) {
        return;
      }

      session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays++;

      CalendarDate today = CalendarDate.Today();

      session.GetTimeTracker().RefreshTime(true);

      statsFile.AddPlay(today, isWin, givenUp);
    }

    public void Flush()
    {
      statsFile.Flush();
    }

    /// <summary>
    /// True once the board's NumPlays reaches 8. RecordPlay uses it to decide whether a loss gets
    /// written.
    /// </summary>
    public bool HasMaxPlays()
    {
      if (session.GetGameRules().Board.vars.NumPlays >= 8)
      {
        return true;
      }
      return false;
    }

    public void DeleteStatsFile()
    {
      statsFile.DeleteFile();
    }

    public void CompactStatsFile()
    {
      statsFile.CompactFile();
    }

    /// <summary>
    /// Returns the day count minus one on success. It returns 0 when there is no file, no record of
    /// the current game or a read error. Example: the earliest record is three days old, so
    /// CountDaysSinceFirst gives 4, four zeroed entries are added and ReadDayStats returns 3.
    /// </summary>
    public int LoadDayStats()
    {
      dayStats.Clear();
      CalendarDate earliestYmd;
      int cnt = statsFile.CountDaysSinceFirst(out earliestYmd);
      if (cnt <= 0)
      {
        return cnt;
      }

      for (int i = 0; i < cnt; i++)
      {
        dayStats.Add(new DayStats {
          Plays = 0,
          Wins = 0,
          TotalTime = 0
        });
      }

      return statsFile.ReadDayStats(dayStats);
    }

    // index == 0 means today,
    // index == 1 means yesterday,
    // etc.
    internal void GetPlayTotals(int p, int index, out int numPlays, out int numWins)
    {
      numPlays = 0;
      numWins = 0;

      // p is only range-checked against GameCount; the totals come from the single dayStats list.
      if ((p < 0) || p >= session.GetGameRules().GameCount) {
        return;
      }

      if (dayStats == null) {
        return;
      }

      // A negative index sums every loaded day; otherwise days 0 through index are summed, clamped
      // to the list length. With five days loaded, index 2 sums today and the two days before, and
      // index 9 sums all five.
      int lmt;
      if (index < 0) {
        lmt = dayStats.Count;
      } else {
        lmt = index + 1;
        if (lmt > dayStats.Count) {
          lmt = dayStats.Count;
        }
      }

      int xnumPlays = 0;
      int xnumWins = 0;
      for (int i = 0; i < lmt; i++)
      {
        xnumPlays += dayStats[i].Plays;
        xnumWins += dayStats[i].Wins;
      }

      numPlays = xnumPlays;
      numWins = xnumWins;
    }

    // index == 0 means today,
    // index == 1 means yesterday,
    // etc.
    internal void GetDayStats(int p, int index, out int numPlays, out int numWins, out int numSecs)
    {
      numPlays = 0;
      numWins = 0;
      numSecs = 0;

      if ((p < 0) || p >= session.GetGameRules().GameCount) {
        return;
      }

      if (dayStats == null) {
        return;
      }

      if ((index < 0) || index >= dayStats.Count) {
        return;
      }

      numPlays = dayStats[index].Plays;
      numWins = dayStats[index].Wins;
      numSecs = dayStats[index].TotalTime;
    }

    /// <summary>
    /// Drops the cached day totals; the file on disk is left as it is.
    /// </summary>
    public void ClearStats()
    {
      statsFile.Close();

      dayStats.Clear();
    }

    /// <summary>
    /// Needs a loaded user. A null list means the source file is missing, unreadable or empty,
    /// which counts as success. The source is renamed only after ImportLines succeeds, so on
    /// failure it stays in place for another attempt.
    /// </summary>
    public bool ImportStats()
    {
      if (!session.IsUserLoaded()) {
        Log2.ReportNotSetup(null);
        return false;
      }

      NamedStatsFile oldFile = new NamedStatsFile(session);
      List<NamedStatsFile.NamedStatsLine> lines = oldFile.ReadAllRecords();
      oldFile.Close();
      if (lines == null) {
        // there are no lines, so there is nothing to save.
        return true;
      }

      if (!statsFile.ImportLines(lines)) {
        // failed
        lines.Clear();
        GC.Collect();
        return false;
      }

      // success
      oldFile.RenameToOld();
      lines.Clear();
      GC.Collect();

      return true;
    }

    internal class DayStats
    {
      public int Plays;
      public int Wins;
      public int TotalTime;

      /// <summary>
      /// Adds one play, counts it as a win when won is set, and adds time to the running total.
      /// </summary>
      public void Accumulate(bool won, int time)
      {
        if (won) {
          Wins++;
        }
        TotalTime += time;
        Plays++;
      }
    }
  }
}
