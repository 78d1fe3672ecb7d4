/*
 * Keeps play records in a second binary format in which the game is named rather than coded. The
 * file is a 16-byte header with a float version and 12 padding bytes, followed by packed 80-byte
 * NamedStatsLine records. Each record holds year, month, day, a win flag, a reserved byte, seconds
 * and a 68-byte game name. Names come from GetGameName, which wraps the rules' file name in
 * underscores, and records match the current game by string comparison. ReadAllRecords and
 * RenameToOld serve PlayStats.ImportStats, which reads every record, hands the records to
 * StatsFile.ImportLines and then moves this file to a .old name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using App;

namespace Hud
{
  internal class NamedStatsFile
  {
    public const string FileName = "sta";

    private GameSession2 session;

    internal NamedStatsFile(GameSession2 game)
    {
      session = game;
    }
  
    internal void Flush()
    {
    }

    /// <summary>
    /// Returns null when no user is loaded; callers treat that as nothing to do or as failure.
    /// </summary>
    private string GetPath(bool ensureSession)
    {
      if (!session.GetUser(false).IsLoaded) {
        Log2.Error("User not loaded");
        return null;
      }

      return session.GetUser(false).manager.GetUserFilePath(session.GetUser(false).GetName(), FileName, ensureSession, true);
    }
  
    /// <summary>
    /// Deletes the file when the header is unreadable or has another version. AddPlay's following
    /// existence check then creates a fresh file with a valid header.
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
      NamedFileVersion? version = ReadVersion(strm);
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
    /// Returns null on any of three failures: NamedFileVersion does not marshal to FileVersionSize,
    /// the read fails (the stream is then closed here), or the version is not nearly equal to
    /// FileVersion_.
    /// </summary>
    private NamedFileVersion? ReadVersion(DataFile strm)
    {
      // Are we lying about the size?
      NamedFileVersion file_version = new NamedFileVersion();
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)file_version);
      if (!size_of_struct.HasValue || size_of_struct != FileVersionSize) {
        Log2.Error("Bad statsVersionSize of " + size_of_struct);
        return null;
      }

      if (!session.Game.Session.ReadStruct<NamedFileVersion>(strm, ref file_version))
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
      NamedFileVersion file_version = new NamedFileVersion();
      file_version.Version = FileVersion_;
      if (!session.Game.Session.WriteStructToStream<NamedFileVersion>(strm, file_version)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// isPastEndOfFile is set only when the stream was at its end before reading. A null result
    /// with it false means the size check, the read or IsValid failed.
    /// </summary>
    private NamedStatsLine? ReadLine (DataFile strm, out bool isPastEndOfFile) {
      if (strm.IsEndOfFile()) {
        isPastEndOfFile = true;
        return null;
      }

      isPastEndOfFile = false;
      NamedStatsLine line;
      // Are we lying about the size?
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)(line = default(NamedStatsLine)));
      if (!size_of_struct.HasValue || size_of_struct != StatsLineSize) {
        Log2.Error("Struct size is " + size_of_struct + ", not " + StatsLineSize + ".");
        return null;
      }

      if (!session.Game.Session.ReadStruct<NamedStatsLine>(strm, ref line))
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
    /// Invalid records are refused before anything is written.
    /// </summary>
    private bool WriteLine(DataFile strm, in NamedStatsLine line)
    {
      NamedStatsLine line2 = line;
      if (!line2.IsValid()) {
        Log2.Error("Line is not valid.");
        return false;
      }
      if (!session.Game.Session.WriteStructToStream<NamedStatsLine> (strm, line)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Time is stored in whole seconds by integer division; for example, 1234 deciseconds becomes
    /// 123. SetName stores the wrapped current game name in the fixed-width name field.
    /// </summary>
    internal bool AddPlay(CalendarDate dt, bool isWin, int givenUp)
    {
      NamedStatsLine line = new NamedStatsLine {
        Year = dt.Year,
        Month = dt.Month,
        Day = dt.Day,
        Won = (sbyte)(isWin ? 1 : 0),
        Time = (session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs / 10)
      };
      line.SetName(GetGameName());
      int? size_of_struct = ObjectCopier.TryGetStructSize((object)line);
      if (size_of_struct.HasValue && size_of_struct == StatsLineSize) {
        string path = GetPath(true);
        if (StringExtensions.IsNullOrEmpty(path)) {
          return false;
        }
        DataFile strm = new DataFile();
        bool doWrite = false;
        // A corrupt or mismatched file is deleted here, so the existence check below creates a new
        // file and writes its header.
        ValidateFile();
        if (DataFile.FileExists(path, false)) {
          strm.Append(path);
        } else {
          strm.Create(path, false);
          doWrite = true;
        }
        if (!strm.IsOpen()) {
          Log2.Error("Could not open stats file");
          return false;
        }
        // Only a new file gets the header written; an appended file already has one.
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
    /// Rewrites the file without the current game's records. The file moves to .tmp and the other
    /// records are copied into a new file. The .tmp is then deleted on success, or moved back when
    /// the header or a record fails. After the move, the data exists only in the .tmp copy, and the
    /// two failed opens below delete that copy.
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

      // Stays true, restoring the .tmp copy, when the old header cannot be read or the new one
      // cannot be written.
      bool keepOld = true;
      NamedFileVersion? file_version = ReadVersion(ss_old);
      if (!file_version.HasValue) {
        Log2.ReportInternalError(null);
      } else if (WriteVersion(ss_new)) {
        keepOld = false;
        // We write the contents of the file we just opened,
        // leaving out the lines of the current game.
        while (true/*this won't be an endless loop*/)
        {
          bool wasPastEOF;
          NamedStatsLine? line_old = ReadLine(ss_old, out wasPastEOF);
          if (!line_old.HasValue) {
            // A clean end keeps the new file, while a record that fails to read restores the old
            // one. A header-only file ends on its first read and yields a header-only copy.
            keepOld = !wasPastEOF;
            Log2.Error("Internal Error 2");
            break;
          }

          NamedStatsLine line_old2 = line_old.Value;
          // Names are compared as strings, so every record whose name differs from the current
          // game's wrapped name is copied.
          if (!StringExtensions.EqualsNullSafe(line_old2.GetName(), GetGameName())) {
            if (!WriteLine(ss_new, line_old.Value)) {
            // Write error.
              keepOld = true;
              break;
            }
          }

          // Checked after each record, so the loop ends at the end of the input without another
          // ReadLine call.
          if (ss_old.IsEndOfFile()) {
            break;
          }
        }
      }

      ss_new.Close();
      ss_old.Close();
      // The partial new file is deleted before the .tmp copy is moved back to its path.
      if (keepOld) {
        DataFile.DeleteFile(path, true);
        DataFile.MoveFile(path_tmp, path);
      } else {
        DataFile.DeleteFile(path_tmp, true);
      }
    }

    /// <summary>
    /// Sums the current game's records into ptList by date: index 0 for today and index i for i
    /// days back, up to Count minus one days. Example: with four entries, a record from three days
    /// back matches on the third step and lands at index 3, while one from four days back is logged
    /// as not found. Returns Count minus one, or 0 on any failure; earlier accumulations are left
    /// in ptList.
    /// </summary>
    internal int ReadDayStats(List<PlayStats.DayStats> ptList)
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

      NamedFileVersion? file_version = ReadVersion(strm);
      if (!file_version.HasValue) {
        strm.Close();
        return 0;
      }

      // Computed once, since every record is compared against the same wrapped name.
      string todaySpecialName = GetGameName();
      while (!strm.IsEndOfFile())
      {
        bool wasPastEOF;
        NamedStatsLine? line = ReadLine(strm, out wasPastEOF);
        if (!line.HasValue) {
          if (wasPastEOF) {
            // Game should ensure this can't happen.
            Log2.ReportInternalError(null);
          }
          strm.Close();
          return 0;
        }
        NamedStatsLine line2 = line.Value;
        if (!StringExtensions.EqualsNullSafe(line2.GetName(), todaySpecialName)) {
          continue;
        }

        int apt = -1;
        // Dates are compared field by field because records store year, month and day separately.
        CalendarDate ymd = CalendarDate.Today();
        if (line2.Year == ymd.Year &&
            line2.Month == ymd.Month &&
            line2.Day == ymd.Day) {
          apt = 0;
        } else if (ptList.Count > 0) {
          for (int i = 0; i < (ptList.Count - 1); i++) {
            ymd = ymd.PreviousDay();
            if (line2.Year == ymd.Year &&
                line2.Month == ymd.Month &&
                line2.Day == ymd.Day) {
              // Right after this, i is set to Count so the search ends at the first match.
              apt = i + 1;
              // we could also return here.
              i = ptList.Count;
            }
          }
        }

        if (apt >= 0) {
          ptList[apt].Accumulate(line2.Won == 1, line2.Time);
        } else {
          Log2.Error("Could not find date");
        }
      }

      strm.Close();

      return ptList.Count - 1;
    }

    /// <summary>
    /// Counts days from the current game's earliest record through today, inclusive; an earliest
    /// record one day back gives 2. Returns 0 for no file, a bad header, a bad record or no
    /// matching record. earliestYmd is set only when a count is returned.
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

      NamedFileVersion? file_version = ReadVersion(strm);
      if (!file_version.HasValue) {
        strm.Close();
        return 0;
      }

      // We get the earliest YMD from any line.
      CalendarDate ymdEarliest = CalendarDate.Today();
      // The earliest date starts at today, so records dated after today never replace it.
      bool foundAnyLindOfTheRightVersion = false;
      while (!strm.IsEndOfFile())
      {
        bool isPastEOF;
        NamedStatsLine? line = ReadLine(strm, out isPastEOF);
        if (!line.HasValue) {
          Log2.ReportInternalError(null);
          strm.Close();
          return 0;
        }
        NamedStatsLine line2 = line.Value;
        if (!StringExtensions.EqualsNullSafe(line2.GetName(), GetGameName())) {
          continue;
        }
        // Compares year first, then month, then day. Example: within one year, month 3 day 20 is
        // earlier than month 4 day 1, because the month decides before the day is looked at.
        if (line2.Year < ymdEarliest.Year || 
            (line2.Year == ymdEarliest.Year && (line2.Month < ymdEarliest.Month ||
                                               (line2.Month == ymdEarliest.Month &&
                                                line2.Day < ymdEarliest.Day)))) {
          ymdEarliest.Year = line2.Year;
          ymdEarliest.Month = line2.Month;
          ymdEarliest.Day = line2.Day;
        }
        foundAnyLindOfTheRightVersion = true;
      }

      strm.Close();

      if (!foundAnyLindOfTheRightVersion) {
        return 0;
      }

      CalendarDate ymd = CalendarDate.Today();
      if (ymdEarliest.Year == ymd.Year &&
          ymdEarliest.Month == ymd.Month &&
          ymdEarliest.Day == ymd.Day) {
        return 1;
      }

      // Counting starts at 1 for today, and each step back adds one until the earliest date
      // matches. After 50000 steps the walk stops and 0 is returned.
      int numDays = 1;
      do {
        ymd = ymd.PreviousDay();
        ++numDays;
        if (ymd.Day == ymdEarliest.Day &&
            ymd.Month == ymdEarliest.Month &&
            ymd.Year == ymdEarliest.Year) {
          break;
        }
      } while (numDays < 50000);

      if (numDays >= 50000) {
        Log2.Error("Could not get previous day count [ today: " + CalendarDate.Today().ToString() + "  first: " + ymdEarliest.ToString() + " ].");
        return 0;
      }

      earliestYmd = ymdEarliest;
      return numDays;
    }

    /// <summary>
    /// Wraps the rules' file name in underscores, the form StatsFile.ImportLines requires. An empty
    /// name logs an error and yields "_?_", so all such records share one name.
    /// </summary>
    private string GetGameName()
    {
      string gameName = session.GetGameRules().GetGameFileName2(session.GetGameRules().variant);
      if (StringExtensions.IsNullOrEmpty(gameName)) {
        Log2.Error("No game name.");
        return "_?_";
      }
      return "_" + gameName + "_";
    }

    /// <summary>
    /// Returns every record in file order. Returns null when there is no file, the header fails,
    /// any record fails or there are no records, so a single bad record discards the whole list.
    /// </summary>
    internal List<NamedStatsLine> ReadAllRecords()
    {
      string path = GetPath(false);
      if (StringExtensions.IsNullOrEmpty(path)) {
        return null;
      }
      if (!DataFile.FileExists(path, false)) {
        return null;
      }

      DataFile strm = new DataFile();
      if (!strm.OpenForTextRead(path, true)) {
        return null;
      }

      NamedFileVersion? file_version = ReadVersion(strm);
      if (!file_version.HasValue) {
        strm.Close();
        return null;
      }

      List<NamedStatsLine> lines = new List<NamedStatsLine>();
      while (!strm.IsEndOfFile())
      {
        bool isPastEOF;
        NamedStatsLine? line = ReadLine(strm, out isPastEOF);
        if (!line.HasValue) {
          Log2.ReportInternalError(null);
          strm.Close();
          return null;
        }
        lines.Add(line.Value);
      }

      strm.Close();
      if (lines.Count == 0) {
        return null;
      }
      return lines;
    }

    /// <summary>
    /// Deletes an existing .old file first so the move has a free target. Afterwards the original
    /// path is gone, and ReadAllRecords finds no file.
    /// </summary>
    internal void RenameToOld()
    {
      string path = GetPath(false);
      string path2 = path + ".old";
      if (DataFile.FileExists(path2, false)) {
        DataFile.DeleteFile(path2, true);
      }
      DataFile.MoveFile(path, path2);
    }

    internal void Close()
    {
    }

    /// <summary>
    /// Packed layout: a 4-byte year, single bytes for month, day, win flag and reserved, a 4-byte
    /// time, then GameNameSize name bytes, for a total of StatsLineSize.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct NamedStatsLine
    {
      public int Year;
      public sbyte Month;
      public sbyte Day;
      public sbyte Won;
      public sbyte Reserved;
      public int Time;
      /// <summary>
      /// Marshalled as a fixed array of GameNameSize bytes, so every record keeps the same width.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = GameNameSize)]
      public byte[] NameBytes;

      public string GetName()
      {
        return ObjectCopier.BytesToCString(NameBytes);
      }

      public void SetName(string v)
      {
        NameBytes = ObjectCopier.FixedNameBytes(v, GameNameSize, true);
      }

      /// <summary>
      /// Accepts a valid date, a Won of 0 or 1, a non-negative time, and a non-empty decoded name
      /// of at most GameNameSize characters.
      /// </summary>
      public bool IsValid()
      {
        CalendarDate ymd = new CalendarDate(Year, Month, Day);
        if (!ymd.IsValid(0, false)) {
          return false;
        }
        if (Won < 0 || Won > 1 || Time < 0) {
          return false;
        }
        string name = GetName();
        if (StringExtensions.IsNullOrEmpty(name) || name.Length > GameNameSize) {
          return false;
        }

        return true;
      }
    };

    /// <summary>
    /// The 12 padding bytes bring the 4-byte version up to FileVersionSize.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct NamedFileVersion
    {
      public float Version;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
      public byte[] Padding;
    };

    /// <summary>
    /// A header must match this version within NearlyEqual's tolerance; ValidateFile deletes a file
    /// that does not.
    /// </summary>
    private const float FileVersion_ = 4.3f;

    private const int FileVersionSize = 16;

    /// <summary>
    /// Byte width of the stored game name. It sets the marshalled array size and is the width
    /// passed to SetName's conversion.
    /// </summary>
    private const int GameNameSize = 68;

    private const int StatsLineSize = 80; // GameNameSize + 4 + 1 + 1 + 1 + 1 + 4
    
  }
}
