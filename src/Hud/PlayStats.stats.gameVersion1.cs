/*
 * Keeps play records in a binary file: a FileVersion header holding a float version, followed by
 * packed fixed-size StatsLine records. Each record holds a date, a win flag, seconds played and
 * the ScreenId of the game. AddPlay appends a record and creates the file with its header when it
 * is missing. ReadDayStats and CountDaysSinceFirst scan only the current game's records,
 * CompactFile rewrites the file without them, and ImportLines rebuilds it from NamedStatsFile
 * records. Reads first pass the header through ReadVersion, and marshalled struct sizes are
 * checked so the on-disk layout stays fixed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using App;

namespace Hud
{
  internal class StatsFile
  {
    public const string FileName = "stn";

    private GameSession2 session;

    internal StatsFile(GameSession2 game)
    {
      session = game;
    }

    /// <summary>
    /// Returns null when no user is loaded. Callers treat a null or empty path as nothing to do, or
    /// as failure.
    /// </summary>
    private string GetPath(bool ensureSession)
    {
      if (!session.GetUser(false).IsLoaded) {
        Log2.Error("User not loaded");
        return null;
      }

      return session.GetUser(false).manager.GetUserFilePath(session.GetUser(false).GetName(), FileName, ensureSession, false);
    }

    internal void Flush()
    {
    }

    /// <summary>
    /// Deletes the file when its header cannot be read or carries another version. AddPlay calls
    /// this first, so it then finds no file and creates a fresh one with a correct header.
    /// </summary>
    internal bool ValidateFile()
    {
      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return false;
      }
      if (!DataFile.FileExists(path, false)) {
        return false;
      }

      DataFile strm = new DataFile();
      if (!strm.Open(path, true)) {
        return false;
      }
      FileVersion? version = ReadVersion(strm);
      if (!version.HasValue) {
        Log2.Error("Could not get version (deleting).");
        strm.Close();
        DataFile.DeleteFile(path, true);
        return false;
      }

      strm.Close();
      return true;
    }

    /// <summary>
    /// Returns null on any of three failures: FileVersion does not marshal to 4 bytes, the read
    /// fails (the stream is then closed here), or the stored version is not nearly equal to
    /// FileVersion_.
    /// </summary>
    private FileVersion? ReadVersion(DataFile strm)
    {
      // Are we lying about the size?
      FileVersion file_version = new FileVersion();
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)file_version);
      if (!size_of_struct.HasValue || size_of_struct != 4) {
        Log2.Error("Bad statsVersionSize of " + size_of_struct);
        return null;
      }

      if (!session.Game.Session.ReadStruct<FileVersion>(strm, ref file_version))
      {
        Log2.Error("Could not read version.");
        strm.Close();
        return null;
      }

      if (!DesktopHelper.NearlyEqual(file_version.Version, FileVersion_) ) {
        Log2.Error("Incorrect version in file: " + file_version.Version);
        return null;
      }

      return file_version;
    }

    private bool WriteVersion (DataFile strm) {
      FileVersion file_version = new FileVersion();
      file_version.Version = FileVersion_;
      if (!session.Game.Session.WriteStructToStream<FileVersion>(strm, file_version)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// isPastEndOfFile is true only when the stream was already at its end before the read. This
    /// lets callers tell a clean end from a record that failed the size check, the read or IsValid.
    /// </summary>
    private StatsLine? ReadLine (DataFile strm, out bool isPastEndOfFile) {
      if (strm.IsEndOfFile()) {
        isPastEndOfFile = true;
        return null;
      }

      isPastEndOfFile = false;
      StatsLine line;
      // Are we lying about the size?
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)(line = default(StatsLine)));
      if (!size_of_struct.HasValue || size_of_struct != StatsLineSize) {
        Log2.Error("Struct size is " + size_of_struct + ", not " + StatsLineSize + ".");
        return null;
      }

      if (!session.Game.Session.ReadStruct<StatsLine>(strm, ref line))
      {
        Log2.Error("Could not read stats line.");
        strm.Close();
        return null;
      }

      if (!line.IsValid()) {
        Log2.Error("Stats line is not ok.");
        return null;
      }

      return line;
    }

    /// <summary>
    /// Validates before writing, so a record that IsValid rejects never reaches the file.
    /// </summary>
    private bool WriteLine(DataFile strm, in StatsLine line)
    {
      StatsLine line2 = line;
      if (!line2.IsValid()) {
        Log2.Error("Line is not valid.");
        return false;
      }
      if (!session.Game.Session.WriteStructToStream<StatsLine>(strm, line)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The game time is stored in whole seconds: a GameTimeDeciSecs of 1234 becomes 123 after
    /// integer division. The record is keyed by the current game's ScreenId.
    /// </summary>
    internal bool AddPlay(CalendarDate dt, bool isWin, int givenUp)
    {
      StatsLine line = new StatsLine {
        Date = dt,
        Won = (sbyte)(isWin ? 1 : 0),
        Time = (session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs / 10),
        Game = GetGameId()
      };
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)line);
      if (size_of_struct.HasValue && size_of_struct == StatsLineSize) {
        string path = GetPath(true);
        if (StringExtensions.IsNullOrEmpty(path)) {
          return false;
        }
        DataFile strm = new DataFile();
        bool doWrite = false;
        // Runs before the existence check, so a corrupt or mismatched file is deleted here. That
        // file then falls to the Create branch and gets a new header.
        ValidateFile();
        if (DataFile.FileExists(path, false)) {
          strm.Append(path);
        } else {
          strm.Create(path, false);
          doWrite = true;
        }
        // Covers a failed Append as well as a failed Create.
        if (!strm.IsOpen()) {
          Log2.Error("Could not open stats file");
          return false;
        }
        // Only a newly created file needs the header; an appended file already starts with one.
        if (doWrite && !WriteVersion(strm)) {
          strm.Close();
          return false;
        }

        if (!WriteLine(strm, line)) {
          strm.Close();
          return false;
        }

        strm.Close();

        return true;
      }

      Log2.Error("Struct size is " + size_of_struct + ", not " + StatsLineSize + ".");
      return false;
    }

    internal void DeleteFile()
    {
      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return;
      }
      if (!DataFile.FileExists(path, false)) {
        return;
      }
      DataFile.DeleteFile(path, true);
    }

    /// <summary>
    /// Rewrites the file without the current game's records. The file is moved to .tmp, the kept
    /// records are copied into a new file, and the .tmp is deleted, or moved back if the copy
    /// fails.
    /// </summary>
    internal void CompactFile()
    {
      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return;
      }
      if (!DataFile.FileExists(path, false)) {
        return;
      }

      string path_tmp = path + ".tmp";
      if (DataFile.FileExists(path_tmp, false)) {
        DataFile.DeleteFile(path_tmp, true);
      }
      // After this move, the data exists only in the .tmp file until it has been copied. The two
      // failed opens below still delete the .tmp.
      if (!DataFile.MoveFile(path, path_tmp)) {
        Log2.Error("Could not move file <" + path + "> to <" + path_tmp + ">");
        return;
      }

      DataFile ss_old = new DataFile();
      if (!ss_old.OpenForTextRead(path_tmp, true)) {
        Log2.Error("Could not open file <" + path_tmp + ">");
        DataFile.DeleteFile(path_tmp, true);
        return;
      }

      DataFile ss_new = new DataFile();
      if (!ss_new.Create(path, false)) {
        Log2.Error("Could not open file <" + path + ">");
        ss_old.Close();
        DataFile.DeleteFile(path_tmp, true);
        return;
      }

      // Starts true, so an old header that cannot be read, or a new header that cannot be written,
      // restores the .tmp copy.
      bool keepOld = true;
      FileVersion? file_version = ReadVersion(ss_old);
      if (!file_version.HasValue) {
        Log2.ReportInternalError(null);
      } else if (WriteVersion(ss_new)) {
        keepOld = false;
        ScreenId currentGame = GetGameId();
        // We write the contents of the file we just opened,
        // leaving out the lines of the current game.
        while (true/*this won't be an endless loop*/)
        {
          bool wasPastEOF;
          StatsLine? line_old = ReadLine(ss_old, out wasPastEOF);
          if (!line_old.HasValue) {
            // A clean end of input keeps the rewritten file, while a bad record restores the .tmp
            // copy. A header-only file reaches the clean-end case on its first read, which leaves
            // a new header-only file.
            keepOld = !wasPastEOF;
            Log2.Error("Internal Error 2");
            break;
          }

          if (line_old.Value.Game != currentGame) {
            if (!WriteLine(ss_new, line_old.Value)) {
            // Write error.
              keepOld = true;
              break;
            }
          }

          // Checked after each record, so the loop stops at the end of the input without another
          // ReadLine call.
          if (ss_old.IsEndOfFile()) {
            break;
          }
        }
      }

      ss_new.Close();
      ss_old.Close();
      // On restore, the partly written new file is deleted first so the .tmp copy can be moved
      // back to the original path.
      if (keepOld) {
        DataFile.DeleteFile(path, true);
        DataFile.MoveFile(path_tmp, path);
      } else {
        DataFile.DeleteFile(path_tmp, true);
      }
    }

    /// <summary>
    /// Counts only the current game's records and maps each date to an index by walking back from
    /// today. For example, with four entries, a record from two days ago matches on the second step
    /// back and goes to index 2. Dates outside the list's range are logged and skipped. Returns the
    /// count minus one, or 0 on any open, header or record failure; in that case, entries already
    /// accumulated stay in ptList.
    /// </summary>
    public int ReadDayStats(List<PlayStats.DayStats> ptList)
    {
      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return 0;
      }
      if (!DataFile.FileExists(path, false)) {
        return 0;
      }

      DataFile strm = new DataFile();
      if (!strm.OpenForTextRead(path, true)) {
        return 0;
      }

      FileVersion? file_version = ReadVersion(strm);
      if (!file_version.HasValue) {
        strm.Close();
        return 0;
      }

      ScreenId currentGame = GetGameId();

      while (!strm.IsEndOfFile())
      {
        bool wasPastEOF;
        StatsLine? line = ReadLine(strm, out wasPastEOF);
        if (!line.HasValue) {
          if (wasPastEOF) {
            // Game should ensure this can't happen.
            Log2.ReportInternalError(null);
          }
          strm.Close();
          return 0;
        }
        if (line.Value.Game != currentGame) {
          continue;
        }

        int apt = -1;
        CalendarDate ymd = CalendarDate.Today();

        if (line.Value.Date == ymd) {
          apt = 0;
        } else if (ptList.Count > 0) {
          for (int i = 0; i < (ptList.Count - 1); i++) {
            ymd = ymd.PreviousDay();
            if (line.Value.Date == ymd) {
              // Right after this, i is set to Count so the search ends at the first match.
              apt = i + 1;
              // we could also return here.
              i = ptList.Count;
            }
          }
        }

        if (apt >= 0) {
          ptList[apt].Accumulate(line.Value.Won == 1, line.Value.Time);
        } else {
          Log2.Error("Could not find date");
        }
      }

      strm.Close();

      return ptList.Count - 1;
    }

    /// <summary>
    /// Returns the number of days from the current game's earliest record through today, inclusive.
    /// It returns 0 when there is no file, no such record or a bad record. Example: an earliest
    /// record two days back gives 1 for today, 2 after one step back and 3 on reaching it.
    /// earliestYmd stays today unless a count is returned.
    /// </summary>
    internal int CountDaysSinceFirst(out CalendarDate earliestYmd)
    {
      earliestYmd = CalendarDate.Today();

      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return 0;
      }
      if (!DataFile.FileExists(path, false)) {
        return 0;
      }

      DataFile strm = new DataFile();
      if (!strm.OpenForTextRead(path, true)) {
        return 0;
      }

      FileVersion? file_version = ReadVersion(strm);
      if (!file_version.HasValue) {
        strm.Close();
        return 0;
      }

      ScreenId currentGame = GetGameId();

      // We get the earliest YMD from any line.
      CalendarDate ymdEarliest = CalendarDate.Today();
      // The earliest date starts at today, so records dated later than today never become the
      // earliest.
      bool foundAnyLindOfTheRightVersion = false;

      while (!strm.IsEndOfFile())
      {
        bool isPastEOF;
        StatsLine? line = ReadLine(strm, out isPastEOF);
        if (!line.HasValue) {
          Log2.ReportInternalError(null);
          strm.Close();
          return 0;
        }
        if (line.Value.Game != currentGame) {
          continue;
        }
        if (line.Value.Date < ymdEarliest) {
          ymdEarliest = line.Value.Date;
        }
        foundAnyLindOfTheRightVersion = true;
      }

      strm.Close();

      if (!foundAnyLindOfTheRightVersion) {
        return 0;
      }

      CalendarDate ymd = CalendarDate.Today();
      if (ymd == ymdEarliest) {
        return 1;
      }

      int numDays = 1;
      // Stops the backward walk if the earliest date is never reached; 0 is then returned.
      const int countLimit = 50000;
      do {
        ymd = ymd.PreviousDay();
        ++numDays;
      } while (ymd != ymdEarliest && numDays < countLimit);

      if (numDays >= countLimit) {
        Log2.Error("Could not get previous day count [ today: " + CalendarDate.Today().ToString() + "  first: " + ymdEarliest.ToString() + " ].");
        return 0;
      }

      earliestYmd = ymdEarliest;
      return numDays;
    }

    /// <summary>
    /// StatsFile records are matched to the current game by this ScreenId, built from the game's
    /// code name.
    /// </summary>
    private ScreenId GetGameId()
    {
      return new ScreenId(session.GetGameRules().GetCurrentGameCodeName());
    }

    /// <summary>
    /// Rebuilds the file from the given records, first deleting any existing file so the import
    /// fully replaces it. Each name must be wrapped in underscores, as NamedStatsFile writes them,
    /// and the inner name is looked up for its game index and code name. Names without the wrapping
    /// are logged. Unknown names, empty code names and records that WriteLine rejects are skipped
    /// without failing. Returns true once the header is written.
    /// </summary>
    internal bool ImportLines(List<NamedStatsFile.NamedStatsLine> lines)
    {
      if (lines == null || lines.Count == 0) {
        Log2.ReportIncorrectParameters(null);
        return false;
      }

      string path = GetPath(true/*make sure session has been started*/);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return false;
      }
      if (DataFile.FileExists(path, false)) {
        Log2.Error("File exists: " + path + ". Deleting...");
        DataFile.DeleteFile(path, true);
      }

      // create new file
      DataFile ss_new = new DataFile();

      if (!ss_new.Create(path, false)) {
        return false;
      }
      if (!WriteVersion(ss_new)) {
        ss_new.Close();
        DataFile.DeleteFile(path, true);
        return false;
      }

      foreach (NamedStatsFile.NamedStatsLine line in lines)
      {
        string gameName = line.GetName();
        // Example: "_abc_" becomes "abc", while "__" is too short and is rejected.
        if (gameName.Length > 2 &&
            gameName[0] == '_' &&
            gameName[gameName.Length - 1] == '_') {
          gameName = gameName.Substring(1, gameName.Length - 2);
          int pt = session.GetGameRules().FindGameIndex(gameName);
          if (pt >= 0) {
            string gameSerialNumber = session.GetGameRules().GetGameCodeName(pt);
            if (StringExtensions.IsNotNullOrEmpty(gameSerialNumber)) {
              StatsLine statsLine = new StatsLine {
                Date = new CalendarDate(line.Year, line.Month, line.Day),
                Won = line.Won,
                Time = line.Time,
                Game = new ScreenId(gameSerialNumber)
              };
              WriteLine(ss_new, statsLine);
            }
          }
        } else {
          Log2.Error("Invalid game name: " + gameName);
        }
      }

      ss_new.Close();

      return true;
    }

    internal void Close()
    {
    }

    /// <summary>
    /// Packed so the marshalled size matches StatsLineSize, which reads and writes check.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct StatsLine
    {
      public CalendarDate Date;
      public sbyte Won;
      public int Time;
      public ScreenId Game;

      /// <summary>
      /// Rejects an invalid date, a Won value other than 0 or 1, a negative time, or a game code
      /// that ScreenId does not accept.
      /// </summary>
      public bool IsValid()
      {
        if (!Date.IsValid(0, false)) {
          return false;
        }
        if (Won < 0 || Won > 1 || Time < 0) {
          return false;
        }
        if (!ScreenId.IsValidCode((uint)Game, false)) {
          return false;
        }
        return true;
      }
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct FileVersion
    {
      public float Version;
    };

    /// <summary>
    /// A header must match this version within NearlyEqual's tolerance, or the file is treated as
    /// unreadable.
    /// </summary>
    private const float FileVersion_ = 7.5f;

    /// <summary>
    /// Required marshalled size of StatsLine. A mismatch makes AddPlay and ReadLine fail without
    /// writing or reading a record.
    /// </summary>
    private const int StatsLineSize = 15;
  }
}
