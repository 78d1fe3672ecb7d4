/*
 * Keeps a local copy of an online score list for one program, set and date range, and sends new
 * scores to the score server. Setup fixes those parameters and builds a cache file name for the
 * combination. LoadSavedFile is polled: once its timer has run out it loads that cache, either as
 * an encrypted ScoreFile through Encryptor or as a DataFile stream when there is no encryptor,
 * provided the cache is fresh enough. Otherwise, when onlyOnce is set, it starts a download with
 * BeginUpdate. CheckUpdate is then polled until the DataDownloader finishes; it parses the reply
 * into _scores, rewrites the cache and calls StopUpdate. SubmitScore and DeleteScore make blocking
 * requests, and all of these methods share _scores, _isUpdating, _nextUpdateTime and the
 * downloader ring without any locking.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Hud;
using App;

namespace App.Friends
{
    /// <summary>
    /// An instance is usable only after Setup returns true. Most members check _isSetup, report
    /// through Log2.ReportNotSetup and return 0, false, -1 or null. ScoreCount, GetSetId and
    /// GetRange log in the same way but still return the current field.
    /// </summary>
    public class HighScores
    {
        /// <summary>
        /// GetServerUrl joins HttpPrefix and ServerHost. GetScoresUrl adds the cgi path and
        /// ScoresScript to that; it serves both the list download (a GET with a query string) and
        /// score submission (a POST of the encoded body).
        /// </summary>
        public static readonly string HttpPrefix = "http://";
        public static readonly string ServerHost = "www.telrilia.example";

        public static readonly string ScoresScript = "Scores.fcgi";

        public static readonly string TableKey = "YOUR_SCORES_KEY";

        /// <summary>
        /// Exclusive upper bound for the Range values that Setup accepts. The constructor sets 5
        /// when a background worker is used, which admits Day. Otherwise it sets 4, which stops at
        /// Week, so a Day setup then fails.
        /// </summary>
        public int RangeCount;

        /// <summary>
        /// SubmitToServer passes this as the key argument to PayloadCodec.EncryptEncodedText when
        /// it encodes the JSON submission.
        /// </summary>
        public const string ScoresEncryptionKey = "YOUR_SCORES_KEY";

        /// <summary>
        /// Sent as the "ver" member of every score submission.
        /// </summary>
        public const float ProtocolVersion = 1.1f;

        private const double MinutesForScoresFileToGoToInternet = 3;

        /// <summary>
        /// Longest user name accepted from a downloaded score line. A line with a longer name is
        /// dropped without a log entry.
        /// </summary>
        public const int MaxNameLength = 32;

        public const int DownloaderSlots = 20;

        public const int DownloaderSlotCount = 20;

        /// <summary>
        /// Buffer size handed to each DataDownloader that BeginUpdate creates.
        /// </summary>
        public const int ResponseBufferSize = 16384;

        private string _path;
        /// <summary>
        /// When non-null, the cache file holds an encrypted ScoreFile object; when null, it is
        /// written and read field by field with DataFile. Both LoadSavedFile and CheckUpdate branch
        /// on this value, so a cache written one way is read back correctly only while the same
        /// choice holds.
        /// </summary>
        private Encryptor _encryptor;
        private bool _isSetup;
        /// <summary>
        /// The program whose list is tracked. MainTest turns off cache reading and writing and uses
        /// a fixed file name with set 9999.
        /// </summary>
        private ScoreType2 _programId;
        private uint _setId;
        private Range _range;
        /// <summary>
        /// Optional predicate run on each score accepted from the cache or the server. Entries for
        /// which it returns false are left out of _scores.
        /// </summary>
        private ScoreFilter _subFilter;
        /// <summary>
        /// _majVersion is the cache format version and must equal a stored FileVersion.
        /// _gameVersion and _minVersion go out as the cv and gv query values, and _minVersion is
        /// also compared against a " V " reply in CheckUpdate.
        /// </summary>
        private ushort _majVersion;
        private ushort _gameVersion;
        private ushort _minVersion;
        /// <summary>
        /// When true, no network traffic happens: BeginUpdate only marks the update as running,
        /// CheckUpdate skips parsing, and SubmitScore reports Error. The constructor sets it false
        /// and no other code here changes it.
        /// </summary>
        private bool _stubOut;
        /// <summary>
        /// Limit on list size. A cache must hold fewer entries than this to be used, and the
        /// download parser stops once this many scores have been kept.
        /// </summary>
        private int _maxScores;
        /// <summary>
        /// When true, LoadSavedFile starts a download itself after its timer runs out and the cache
        /// did not supply scores.
        /// </summary>
        private bool _onlyOnce;
        /// <summary>
        /// Length of the cache freshness window and of the wait between downloads, in minutes.
        /// Setup rejects 0.
        /// </summary>
        private uint _updateMinutes;
        private bool _upperCase;
        private System.Collections.Generic.List<ScoreEntry> _scores;
        /// <summary>
        /// Null means nothing is scheduled yet. LoadSavedFile compares this against DateTime.Now to
        /// decide when to look at the cache, and BeginUpdate and CheckUpdate push it forward by
        /// _updateMinutes.
        /// </summary>
        private DateTime? _nextUpdateTime;
        /// <summary>
        /// True from a successful BeginUpdate until CheckUpdate finishes or StopUpdate runs. While
        /// it is set, LoadSavedFile and BeginUpdate return early without starting anything.
        /// </summary>
        private bool _isUpdating;
        private string _fileName;
        /// <summary>
        /// The set the cache file belongs to. LoadSavedFile and CheckUpdate compare the caller's
        /// set with it. It is 0 after Reset.
        /// </summary>
        private uint _fileSet;
        /// <summary>
        /// Sent as the sp and ep query values of the list download.
        /// </summary>
        private uint _first;
        private uint _last;
        /// <summary>
        /// Used only to choose RangeCount in the constructor.
        /// </summary>
        private bool _useBackgroundWorker;
        /// <summary>
        /// Index of the active slot in _dataDownloaders. RotateDownloader sets it back to 0 if it
        /// is ever out of range.
        /// </summary>
        private int _curDataDownloader;
        /// <summary>
        /// Ring of downloader slots. A download that is still running when the code rotates stays
        /// in its slot while the index moves on, so a new request does not overwrite it.
        /// </summary>
        private DataDownloader[] _dataDownloaders = new DataDownloader[20];

        /// <summary>
        /// The numeric value appears in the cache file name and is sent as pr or prog. Setup
        /// rejects Standard because its value is 0, and MainTest (99) turns off the cache file.
        /// </summary>
        public enum ScoreType2
        {
            Standard = 0,

            Beginner = 1,

            Intermediate = 2,
            Advanced = 3,
            Expert = 4,
            Custom = 5,

            Bonus = 40,
            Challenge = 45,
            Tournament = 50,
            Practice = 55,

            Training = 60,

            MainTest = 99,
        }

        /// <summary>
        /// Returns true to keep the entry in _scores.
        /// </summary>
        public delegate bool ScoreFilter(ScoreEntry ss);

        /// <summary>
        /// SubmitScore first calls this with finish true and no text, as a probe; later calls are
        /// made only if the probe returns true. Those later calls pass finish false. showDialog is
        /// true only for the "Submitting" notice, and dlgSecsToShow is 3 for some of the result
        /// messages.
        /// </summary>
        public delegate bool MessageCallback(
            bool finish, bool showDialog, string dlgTitle, string dlgMsg, double? dlgSecsToShow = null);

        [Serializable()]
        public class ScoreEntry
        {
            /// <summary>
            /// Set the score belongs to. The DataFile cache reader drops entries whose SetNumber
            /// differs from _fileSet, and SubmitToServer refuses a score whose SetNumber differs
            /// from its setNum argument.
            /// </summary>
            public uint SetNumber; /* Set number */

            /// <summary>
            /// The values
            /// </summary>
            public int Value1, Value2;

            public uint Value3, Value4;

            /// <summary>
            /// When
            /// </summary>
            public CalendarDate Date;

            /// <summary>
            /// Extra number - used to identify user
            /// </summary>
            public ushort UserId;

            /// <summary>
            /// The userName
            /// </summary>
            public string UserName;

            /// <summary>
            /// A downloaded line must carry a non-empty value here. It is sent as cc in both the
            /// delete request and the submission.
            /// </summary>
            public string ClientCode;

            /// <summary>
            /// A downloaded line must carry a non-empty value here that is shorter than 20
            /// characters.
            /// </summary>
            public string Feedback;

            /// <summary>
            /// A single character. The download takes it from the last regex group, and
            /// IsValidScore checks it with PlatformDetector.IsKnownPlatform when mustBeValid is
            /// true.
            /// </summary>
            public char Rating;

            /// <summary>
            /// IsValidScore accepts Flag1 from -1 to 9 and the other three from 0 to 9. Downloaded
            /// lines carry no flags, so those entries keep 0.
            /// </summary>
            public sbyte Flag1, Flag2, Flag3, Flag4; /* Filter values */

            public ScoreEntry()
            {
            }

            /// <summary>
            /// Copies every field from score but replaces the set number with setNum. If score is
            /// null, the constructor logs and returns with default fields; IsValidScore then
            /// rejects the entry because Value1 is 0.
            /// </summary>
            public ScoreEntry(uint setNum, ScoreEntry score)
            {
                if (score == null)
                {
                    Log2.Error("No score.");
                    return;
                }

                SetNumber = setNum;
                Value1 = score.Value1;
                Value2 = score.Value2;
                Value3 = score.Value3;
                Value4 = score.Value4;
                Date = score.Date;
                UserId = score.UserId;
                UserName = score.UserName;
                ClientCode = score.ClientCode;
                Feedback = score.Feedback;
                Rating = score.Rating;

                Flag1 = score.Flag1;
                Flag2 = score.Flag2;
                Flag3 = score.Flag3;
                Flag4 = score.Flag4;
            }

            /// <summary>
            /// Takes each field from the file form except SetNumberStored and uses setNum instead.
            /// LoadSavedFile passes _fileSet, so the encrypted cache path never filters by the
            /// stored set number, unlike the DataFile path.
            /// </summary>
            public ScoreEntry(uint setNum, ScoreForScoreFile score)
            {
                if (score == null)
                {
                    Log2.Error("No score.");
                    return;
                }

                SetNumber = setNum;
                Value1 = score.Value1;
                Value2 = score.Value2;
                Value3 = score.Value3;
                Value4 = score.Value4;
                Date = score.Date;
                UserId = score.UserId;
                UserName = score.UserName;
                ClientCode = score.ClientCode;
                Feedback = score.Feedback;
                Rating = score.Rating;
                Flag1 = score.Flag1;
                Flag2 = score.Flag2;
                Flag3 = score.Flag3;
                Flag4 = score.Flag4;
            }
        }

        /// <summary>
        /// Each value indexes the five name arrays below and RangeCodes, and is sent as ra. Setup
        /// accepts only values below RangeCount.
        /// </summary>
        [ObfuscationAttribute()]
        public enum Range
        {
            /// <summary>
            /// Not filtered to any date range
            /// </summary>
            All = 0,

            /// <summary>
            /// Within the same year.
            /// </summary>
            Year,

            /// <summary>
            /// Within the same month and year.
            /// </summary>
            Month,

            /// <summary>
            /// Within the same week.
            /// </summary>
            Week,

            /// <summary>
            /// Within the same day.
            /// </summary>
            Day
        }

        /// <summary>
        /// Every name array is indexed by (int)Range, so each needs five entries in the enum's
        /// order: All, Year, Month, Week, Day.
        /// </summary>
        public static readonly string[] PeriodNamesLower =
            {
                "all time",
                "yearly",
                "monthly",
                "weekly",
                "daily"
            };

        public static readonly string[] PeriodNamesUpper =
            {
                "ALL TIME",
                "YEARLY",
                "MONTHLY",
                "WEEKLY",
                "DAILY"
            };

        public static readonly string[] RangeNamesShort =
            {
                "ALL",
                "YEAR",
                "MONTH",
                "WEEK",
                "DAY"
            };

        public static readonly string[] PeriodNames =
            {
                "All Time",
                "Yearly",
                "Monthly",
                "Weekly",
                "Daily"
            };

        public static readonly string[] RangeNamesUpper =
            {
                "ALL TIME",
                "YEAR",
                "MONTH",
                "WEEK",
                "DAY"
            };

        /// <summary>
        /// The letter for _range ends the cache file name. For example, program 2, set 7 and Month
        /// give Scores_2_7_M.sco under _path.
        /// </summary>
        public static readonly char[] RangeCodes =
            {
                'A',
                'Y',
                'M',
                'W',
                'D'
            };

        [ObfuscationAttribute(ApplyToMembers = false)]
        public class ScoreForScoreFile
        {
            #pragma warning disable 169, 414, 219

            [ObfuscationAttribute()] [JsonProperty("a")] public int Value1;

            [ObfuscationAttribute()] [JsonProperty("b")] public int Value2;

            [ObfuscationAttribute()] [JsonProperty("c")] public uint Value3;

            [ObfuscationAttribute()] [JsonProperty("d")] public uint Value4;

            [ObfuscationAttribute()] [JsonProperty("D")] public CalendarDate Date;

            [ObfuscationAttribute()] [JsonProperty("U")] public ushort UserId;

            [ObfuscationAttribute()] [JsonProperty("N")] public string UserName;

            [ObfuscationAttribute()] [JsonProperty("C")] public string ClientCode;

            [ObfuscationAttribute()] [JsonProperty("F")] public string Feedback;

            [ObfuscationAttribute()] [JsonProperty("P")] public char Rating;

            [ObfuscationAttribute()] [JsonProperty("w")] public sbyte Flag1;

            [ObfuscationAttribute()] [JsonProperty("x")] public sbyte Flag2;

            [ObfuscationAttribute()] [JsonProperty("y")] public sbyte Flag3;

            [ObfuscationAttribute()] [JsonProperty("z")] public sbyte Flag4;

            [ObfuscationAttribute()] [JsonProperty("s")] public uint SetNumberStored;

            #pragma warning restore 169, 414, 219

            public ScoreForScoreFile()
            {
            }

            /// <summary>
            /// Copies every field and puts SetNumber into SetNumberStored. If score is null, it
            /// logs and leaves default values.
            /// </summary>
            public ScoreForScoreFile(ScoreEntry score)
            {
                if (score == null)
                {
                    Log2.Error("No score.");
                    return;
                }

                this.Value1 = score.Value1;
                this.Value2 = score.Value2;
                this.Value3 = score.Value3;
                this.Value4 = score.Value4;
                this.Date = score.Date;
                this.UserId = score.UserId;
                this.UserName = score.UserName;
                this.ClientCode = score.ClientCode;
                this.Feedback = score.Feedback;
                this.Rating = score.Rating;
                this.Flag1 = score.Flag1;
                this.Flag2 = score.Flag2;
                this.Flag3 = score.Flag3;
                this.Flag4 = score.Flag4;
                this.SetNumberStored = score.SetNumber;
            }
        }


        [ObfuscationAttribute()]
        public class ScoreFile
        {
            public ushort FileVersion;

            public DateAndTime FileDate;

            public ScoreForScoreFile[] ScoresInFile;
        }

        /// <summary>
        /// Stores the cache directory prefix, the optional encryptor (null selects the DataFile
        /// format) and the worker choice, and makes an empty list. Setup must still run before
        /// other members do anything.
        /// </summary>
        public HighScores(string path, Encryptor str, bool useBackgroundWorker)
        {
            _path = path;
            _encryptor = str;
            _stubOut = false;

            _programId = ScoreType2.Standard;
            _range = Range.All;

            // Placeholder range values; Setup replaces both.
            _first = 1;
            _last = 1;

            _scores = new System.Collections.Generic.List<ScoreEntry>();

            _useBackgroundWorker = useBackgroundWorker;
            if (_useBackgroundWorker)
            {
                RangeCount = 5;
            }
            else
            {
                RangeCount = 4;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. It calls Reset, which stops an update only if one was set
        /// up, then shuts down each non-null downloader and clears its slot.
        /// </summary>
        ~HighScores()
        {
            Reset();
            for (var i = 0; i < _dataDownloaders.Length; i++)
            {
                if (_dataDownloaders[i] != null)
                {
                    _dataDownloaders[i].Shutdown();
                    _dataDownloaders[i] = null;
                }
            }
        }

        /// <summary>
        /// Logs when not set up but still returns the count, which is 0 unless scores were left
        /// from before a Reset.
        /// </summary>
        public int ScoreCount()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
            }

            return _scores.Count;
        }

        public uint GetSetId()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
            }

            return _setId;
        }

        public Range GetRange()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
            }

            return _range;
        }

        /// <summary>
        /// Checks the arguments, then records them, clears the scores and the update schedule, and
        /// builds the cache file name. Any invalid argument triggers Reset, so a failed Setup also
        /// throws away an earlier valid setup.
        /// </summary>
        public bool Setup(ScoreType2 pid, ushort majVersion, ushort gameVersion, ushort minVersion, int maxScores, uint suid,
            Range theRange, ScoreFilter subFilter, bool onlyOnce, uint timeOut)
        {
            // Rejected cases: maxScores of 0 or less; pid Standard, whose value is 0; a range
            // outside 0 to RangeCount - 1, such as Day when RangeCount is 4; and timeOut 0.
            if ((maxScores <= 0) ||
                (pid == 0) ||
                ((int) theRange < 0) ||
                ((int) theRange >= RangeCount) ||
                (timeOut == 0))
            {
                Reset();
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            _programId = pid;
            _majVersion = majVersion;
            _gameVersion = gameVersion;
            _minVersion = minVersion;
            _maxScores = maxScores;
            _setId = suid;
            _range = theRange;
            _subFilter = subFilter;
            _onlyOnce = onlyOnce;
            _updateMinutes = timeOut;

            // With no time scheduled, the next LoadSavedFile call only schedules a check 0.2
            // seconds later.
            _nextUpdateTime = null;
            _isUpdating = false;

            _first = 1;
            // For maxScores 50 this gives sp=1 and ep=49 in the download query.
            _last = (uint) (maxScores - 1); /* Scores from 0 to (_last - 1)   */

            _scores.Clear();
            if (_programId != ScoreType2.MainTest)
            {
                // Numeric program id, set id and range letter keep each combination in its own
                // cache file.
                _fileName = _path + "/Scores_" + ((int) _programId).ToString() + "_" + _setId.ToString() + "_" +
                      RangeCodes[(int) _range].ToString() + ".sco";
                _fileSet = _setId;
            }
            else
            {
                // MainTest gets a fixed name and set 9999. Callers must still pass 9999 to
                // LoadSavedFile, which otherwise fails the set check, although neither
                // LoadSavedFile nor CheckUpdate touches the file for MainTest.
                _fileName = "ScoresMainTest.sco";
                _fileSet = 9999;
            }

            if (DebugLog)
            {
                Log2.InfoRaw(string.Format("SW> Setup [ {0}, {1} ].", PathUtil.GetFileName(_fileName), _fileSet));
            }

            // Set only after every field is in place, so the guards in other members pass only on
            // a complete setup.
            _isSetup = true;
            return true;
        }

        public bool IsReady()
        {
            return _isSetup;
        }

        /// <summary>
        /// Calls StopUpdate only when set up, because StopUpdate itself reports a not-set-up error
        /// otherwise. The file name and set are then cleared, and _isSetup goes false so other
        /// members refuse to work until Setup runs again.
        /// </summary>
        public void Reset()
        {
            if (_isSetup)
            {
                StopUpdate();
            }

            _scores.Clear();
            _fileName = null;
            _fileSet = 0;
            _isSetup = false;
        }

        public void EnableUpperCase()
        {
            _upperCase = true;
        }

        /// <summary>
        /// Stops a running download first. The cleared _isUpdating makes a later CheckUpdate return
        /// -1 instead of refilling the list that was just emptied.
        /// </summary>
        public void ClearScores()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            StopUpdate();
            _scores.Clear();
        }

        public bool IsUpdatingNow()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            return _isUpdating;
        }

        /// <summary>
        /// Polled by the caller. It returns 0 when nothing is ready yet or when there is an error,
        /// 1 when a download is running or was just started, and 2 when scores were loaded from the
        /// cache. The first call only schedules a check 0.2 seconds ahead; calls after that time
        /// try the cache. The mustLoad flag moves the time into the past so the check happens on
        /// this call.
        /// </summary>
        public sbyte LoadSavedFile(uint set, bool mustLoad = false)
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return 0;
            }

            if (_fileName == null)
            {
                return 0;
            }

            if (_fileSet == 0)
            {
                Log2.Error("File set not set.");
                return 0;
            }

            // The caller's set must match the set fixed at Setup, so a caller still holding an old
            // set cannot load another set's file.
            if (_fileSet != set)
            {
                Log2.Error(string.Format("File set is {0} not {1}.", _fileSet, set));
                return 0;
            }

            if (_isUpdating)
            {
                /* Already working */
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> Already updating (needed)");
                }

                return 1;
            }

            if (mustLoad)
            {
                // Setting the time just behind now makes the check below run on this same call.
                _nextUpdateTime = DateTime.Now.AddSeconds(-0.1); /* if forced, go to file instead of web or old local */
            }

            if (!_nextUpdateTime.HasValue)
            {
                /* check back in a little bit. runs once at the start of each level. */
                _nextUpdateTime = DateTime.Now.AddSeconds(0.2);
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> Setting update time");
                }
            }
            else if (DateTime.Now >= _nextUpdateTime.Value)
            {
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> Checking for saved file (" + System.IO.Path.GetFileName(_fileName) + ")...");
                }

                // MainTest, or a missing file, skips straight to the onlyOnce step at the end.
                if ((_programId != ScoreType2.MainTest) && DataFile.FileExists(_fileName, false))
                {
                    if (_encryptor != null)
                    {
                        bool ok;
                        ScoreFile data;
                        // A failed read clears data, so every failure below falls through to the
                        // "Could not read" log.
                        data = _encryptor.TryReadObjectFromFile<ScoreFile>(_fileName, out ok);
                        if (!ok) data = null;

                        if ((data != null) && (data.ScoresInFile != null))
                        {
                            if (data.FileVersion == _majVersion)
                            {
                                if (data.FileDate.IsValid())
                                {
                                    DateAndTime today = DateAndTime.Now();
                                    var todayNum = today.ToTotalMinutes();
                                    var fileNum = data.FileDate.ToTotalMinutes();

                                    // ToTotalMinutes turns both times into minute counts. With
                                    // _updateMinutes 60, a file stamped 45 minutes ago passes,
                                    // since fileNum is at least todayNum - 60; a file 61 minutes
                                    // old does not.
                                    if (fileNum >= todayNum - (long) _updateMinutes)
                                    {
                                        if (DebugLog)
                                        {
                                            Log2.InfoRaw("SW> Using saved file");
                                        }

                                        // The entry count must be below _maxScores. With maxScores
                                        // 50, a file of 50 entries is not used.
                                        int case3num = data.ScoresInFile.Length;

                                        /* Read scores */
                                        if ((case3num >= 0) && (case3num < _maxScores))
                                        {
                                            int case3row = 0;

                                            _scores.Clear();

                                            var ok1 = true;
                                            // A null or invalid entry ends the loop, by setting
                                            // ssnum to the count, and marks the whole file
                                            // unusable. Entries dropped only by the filter do not
                                            // count as a failure.
                                            for (int ssnum = 0; ssnum < case3num; ssnum++)
                                            {
                                                ScoreEntry ss = null;
                                                if (data.ScoresInFile[ssnum] != null)
                                                {
                                                    ss = new ScoreEntry(_fileSet, data.ScoresInFile[ssnum]);
                                                }

                                                if ((ss != null) && IsValidScore(ss, true))
                                                {
                                                    bool include;
                                                    if (_subFilter != null)
                                                    {
                                                        include = _subFilter(ss);
                                                    }
                                                    else
                                                    {
                                                        include = true;
                                                    }

                                                    if (include)
                                                    {
                                                        _scores.Add(ss);
                                                        case3row++;
                                                    }
                                                }
                                                else
                                                {
                                                    ok1 = false;
                                                    ssnum = case3num;
                                                }
                                            }

                                            if (ok1) /* Worked */
                                            {
                                                /* Don't want to download all day. Server doesn't have time when file was created, just date */
                                                _nextUpdateTime =
                                                    DateTime.Now.AddMinutes(_updateMinutes - (todayNum - fileNum));
                                                // When the file is exactly at the edge of the
                                                // window, the remaining time is zero, so the time is
                                                // already due. The cache file is then deleted so the
                                                // next pass downloads instead of reloading it.
                                                if (DateTime.Now >= _nextUpdateTime.Value)
                                                {
                                                    if (DebugLog)
                                                    {
                                                        Log2.InfoRaw("SW> Deleting saved file.");
                                                    }

                                                    DataFile.DeleteFile(_fileName, true);
                                                }

                                                ApplyUpperCase();
                                                return 2;
                                            }
                                            else
                                            {
                                                // The list is emptied so a partial read is not kept.
                                                // Control then reaches the onlyOnce step, which may
                                                // start a download.
                                                _scores.Clear();
                                                ApplyUpperCase();

                                                if (DebugLog)
                                                {
                                                    Log2.InfoRaw("SW> Problem reading scores");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (DebugLog)
                                            {
                                                Log2.InfoRaw("SW> Problem reading num scores: " + case3num.ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (DebugLog)
                                        {
                                            Log2.InfoRaw("SW> Saved file too old.");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (DebugLog)
                                {
                                    Log2.InfoRaw("SW> Saved file version is " + data.FileVersion.ToString() + " not " +
                                         _majVersion.ToString());
                                }
                            }
                        }
                        else
                        {
                            if (DebugLog)
                            {
                                Log2.InfoRaw("SW> Could not read data from saved file.");
                            }
                        }
                    }
                    else
                    {
                        // Reads the layout that CheckUpdate writes in the same order: a ushort
                        // version, a DateAndTime, an int count, then that many ScoreEntry objects.
                        bool error;
                        var sF = new DataFile();
                        if (sF.Open(_fileName, true))
                        {
                            ushort fileVersion;
                            fileVersion = sF.ReadObject<ushort>(out error, false);
                            if (!error && (fileVersion == _majVersion))
                            {
                                DateAndTime fileDate;
                                fileDate = sF.ReadObject<DateAndTime>(out error, true);
                                if (!error && fileDate.IsValid())
                                {
                                    DateAndTime today = DateAndTime.Now();
                                    var todayNum = today.ToTotalMinutes();
                                    var fileNum = fileDate.ToTotalMinutes();

                                    if (fileNum >= todayNum - (long) _updateMinutes)
                                    {
                                        if (DebugLog)
                                        {
                                            Log2.InfoRaw("SW> Using saved file");
                                        }

                                        int case3num = 0;
                                        case3num = sF.ReadObject<int>(out error, true);

                                        // The same count rule as the encrypted path applies. A
                                        // read error on the count skips both branches and is not
                                        // logged.
                                        if (!error && (case3num >= 0) && (case3num < _maxScores))
                                        {
                                            int case3row = 0;

                                            _scores.Clear();

                                            var ok1 = true;
                                            for (int ssnum = 0; ssnum < case3num; ssnum++)
                                            {
                                                ScoreEntry ss;
                                                ss = sF.ReadObject<ScoreEntry>(out error, true);
                                                if (!error && (ss != null) && IsValidScore(ss, true))
                                                {
                                                    var include = true;

                                                    // An entry from another set is logged and skipped.
                                                    // Unlike an invalid entry, it does not make the
                                                    // whole file fail.
                                                    if (ss.SetNumber != _fileSet)
                                                    {
                                                        Log2.Error(string.Format("Score set is {0} not {1}", ss.SetNumber,
                                                            _fileSet));
                                                        include = false;
                                                    }

                                                    if (include)
                                                    {
                                                        if (_subFilter != null)
                                                        {
                                                            include = _subFilter(ss);
                                                        }
                                                        else
                                                        {
                                                            include = true;
                                                        }
                                                    }

                                                    if (include)
                                                    {
                                                        _scores.Add(ss);
                                                        case3row++;
                                                    }
                                                }
                                                else
                                                {
                                                    ok1 = false;
                                                    ssnum = case3num;
                                                }
                                            }

                                            if (ok1) /* Worked */
                                            {
                                                /* Don't want to download all day, server doesnt give time, just date */
                                                _nextUpdateTime =
                                                    DateTime.Now.AddMinutes(_updateMinutes - (todayNum - fileNum));
                                                // Closed here because the return below skips the
                                                // Close at the end of this block, and before
                                                // DeleteFile acts on the same file.
                                                sF.Close();

                                                if (DateTime.Now >= _nextUpdateTime.Value)
                                                {
                                                    if (DebugLog)
                                                    {
                                                        Log2.InfoRaw("SW> Deleting saved file.");
                                                    }

                                                    DataFile.DeleteFile(_fileName, true);
                                                }

                                                ApplyUpperCase();
                                                return 2;
                                            }
                                            else
                                            {
                                                _scores.Clear();
                                                ApplyUpperCase();

                                                if (DebugLog)
                                                {
                                                    Log2.InfoRaw("SW> Problem reading scores");
                                                }
                                            }
                                        }
                                        else if (!error)
                                        {
                                            if (DebugLog)
                                            {
                                                Log2.InfoRaw("SW> Problem reading num scores: " + case3num.ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (DebugLog)
                                        {
                                            Log2.InfoRaw("SW> Saved file too old.");
                                        }
                                    }
                                }
                            }
                            else if (!error)
                            {
                                if (DebugLog)
                                {
                                    Log2.InfoRaw("SW> Saved file version is " + fileVersion.ToString() + " not " +
                                         _majVersion.ToString());
                                }
                            }
                            else
                            {
                                if (DebugLog)
                                {
                                    Log2.InfoRaw("SW> Could not read version from saved file.");
                                }
                            }

                            // Closes the file on every path that does not return 2 above.
                            sF.Close();
                        }
                        else
                        {
                            if (DebugLog)
                            {
                                Log2.InfoRaw("SW> Could not open file: <" + _fileName + ">");
                            }
                        }
                    }
                }
                else
                {
                    if (DebugLog)
                    {
                        Log2.InfoRaw("SW> No saved file found <" + _fileName + ">");
                    }
                }

                // Reached when the cache gave no scores: it was missing, unreadable, stale, of the
                // wrong version, held bad entries, or the program is MainTest. With onlyOnce set,
                // a download starts now, and 1 or 0 reports whether it started.
                if (_onlyOnce)
                {
                    return (sbyte) (BeginUpdate() ? 1 : 0);
                }
            }

            // Also returned on the first call, which only schedules the check, and on calls made
            // before the scheduled time.
            return 0; /* Do later */
        }

        private string GetServerUrl()
        {
            return HttpPrefix + ServerHost;
        }

        private string GetScoresUrl()
        {
            return GetServerUrl() + "/cgi-bin/common/scores/" + ScoresScript;
        }

        /// <summary>
        /// Starts one asynchronous list download and returns without waiting; CheckUpdate collects
        /// the result. If an update is already running, it returns true without starting another
        /// one.
        /// </summary>
        public bool BeginUpdate()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            if (_isUpdating)
            {
                /* Already working */
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> Already updating");
                }

                return true;
            }


            string strSysVersion = PlatformDetector.GetVersionString();

            if (!_stubOut)
            {
                // If the current slot's downloader is no longer running, it is dropped and the
                // slot is reused. If it is still running, the index moves to the next slot so the
                // running download is not overwritten.
                RotateDownloader("update"); /* Will close if there is one */

                string url;
                url = GetScoresUrl();

                // The query carries the versions, program, set, range, sp/ep bounds and platform
                // version string, in that order.
                url = url + "?zz=1";
                url = url + "&cv=" + _gameVersion.ToString();
                url = url + "&gv=" + _minVersion.ToString();
                url = url + "&pr=" + ((int) _programId).ToString();
                url = url + "&st=" + _setId.ToString();
                url = url + "&ra=" + ((int) _range).ToString();
                url = url + "&sp=" + _first.ToString();
                url = url + "&ep=" + _last.ToString();
                url = url + "&sv=" + strSysVersion;

                if (DebugLog) Log2.DebugRaw(url);

                string sThreadName = "SCMT" + _curDataDownloader.ToString();
                if (DebugLog) Log2.InfoRaw("SW> [" + sThreadName + "] Creating thread");
                // The thread name includes the slot index so log lines can be matched to a slot.
                _dataDownloaders[_curDataDownloader] = new DataDownloader(ResponseBufferSize, false, sThreadName, false);

                if (DebugLog) Log2.InfoRaw("SW> [" + _dataDownloaders[_curDataDownloader].Url + "] Starting reading...");
                // When the start fails, StopUpdate rotates away from the new downloader and
                // _isUpdating is left false, so a later call can try again.
                if (!_dataDownloaders[_curDataDownloader].StartDownload(url, 15))
                {
                    Log2.Error("StartReading() failed");
                    StopUpdate();
                    return false;
                }

                if (DebugLog) Log2.InfoRaw("SW> [" + _dataDownloaders[_curDataDownloader].Url + "] Started reading.");
            }

            _isUpdating = true;
            // Pushes the next scheduled check a full window ahead, so LoadSavedFile does not start
            // a second request meanwhile.
            _nextUpdateTime = DateTime.Now.AddMinutes(_updateMinutes);

            return true;
        }

        /// <summary>
        /// Polled after BeginUpdate. It returns 0 while loading; 1 when finished, with the list
        /// replaced and the cache written where allowed; -1 on bad data, a server denial, a message
        /// or a version reply, with errorMsg set; and -2 when the downloader fails, is cancelled or
        /// stops unexpectedly. The badVersion flag is true only when the server reports that the
        /// client version is too old.
        /// </summary>
        public sbyte CheckUpdate(uint set, out DataDownloader.DownloadStatus status, out string errorMsg, out bool badVersion)
        {
            // These defaults are what the caller sees on the early -1 returns below.
            status = DataDownloader.DownloadStatus.Failed;
            errorMsg = null;
            badVersion = false;

            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return -1;
            }

            if (!_isUpdating)
            {
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> Not updating.");
                }

                errorMsg = "Internal Error (not updating)";
                return -1;
            }

            if (!_stubOut)
            {
                if ((_curDataDownloader < 0) || (_curDataDownloader >= _dataDownloaders.Length))
                {
                    if (DebugLog)
                    {
                        Log2.InfoRaw("SW> Bad _curDataDownloader: " + _curDataDownloader.ToString());
                    }

                    errorMsg = "Internal Error (bad cwc)";
                    return -1;
                }

                DataDownloader cwc = _dataDownloaders[_curDataDownloader];
                if (cwc == null)
                {
                    if (DebugLog)
                    {
                        Log2.InfoRaw("SW> No web client.");
                    }

                    errorMsg = "Internal Error (no cwc)";
                    return -1;
                }

                status = cwc.GetStatus();

                // A downloader that is not finished but reports any status other than InProgress
                // is treated as broken, and the update stops.
                if (!cwc.IsFinished)
                {
                    if (status != DataDownloader.DownloadStatus.InProgress)
                    {
                        if (DebugLog)
                        {
                            Log2.InfoRaw("SW> Status is: " + status.ToString());
                        }

                        errorMsg = "Internal Error (status is " + status.ToString() + ")";

                        StopUpdate();
                        return -2;
                    }

                    /* Still loading */
                    return 0;
                }

                // Completed
                if (status != DataDownloader.DownloadStatus.Completed)
                {
                    if (status == DataDownloader.DownloadStatus.Failed)
                    {
                        errorMsg = cwc.ErrorMessage;
                        if (DebugLog)
                        {
                            Log2.InfoRaw("SW> Error downloading: " + errorMsg);
                        }
                    }
                    else if (status == DataDownloader.DownloadStatus.Cancelled)
                    {
                        errorMsg = "The update was cancelled.";
                        if (DebugLog)
                        {
                            Log2.InfoRaw("SW> Cancelled");
                        }
                    }
                    else
                    {
                        errorMsg = "Internal Error (unexpected status of " + status.ToString() + ")";
                        if (DebugLog)
                        {
                            Log2.InfoRaw("SW> Status unexpected: " + status.ToString());
                        }
                    }

                    StopUpdate();
                    return -2;
                }

                // A reply must hold at least three characters, because the first three form the
                // header checked below.
                string str = cwc.GetDataAsText2();
                if (str == null)
                {
                    Log2.Info("No text data received.");
                    StopUpdate();
                    status = DataDownloader.DownloadStatus.Failed;
                    errorMsg = "No data was received.";
                    return -1;
                }

                if (str.Length < 3)
                {
                    Log2.Info("Not enough text data received (" + str.Length.ToString() + ").");
                    StopUpdate();
                    status = DataDownloader.DownloadStatus.Failed;
                    errorMsg = "Not enought data was received.";
                    return -1;
                }

                // The finished downloader is dropped from its slot. The local cwc reference keeps
                // it reachable for the GetData2 calls in the branches below.
                RotateDownloader("done"); /* Will close if there is one */

                _isUpdating = false;
                // The next download is scheduled whether or not the reply parses.
                _nextUpdateTime = DateTime.Now.AddMinutes(_updateMinutes); /* Will wait to reload until _updateMinutes from now */

                if (VerboseLog) Log2.InfoRaw("Scores:");

                // Header forms: 'Y', 'C' or 'B' followed by a space and a newline mean a score
                // list (plain, compressed or encoded); " X " is a denial, " M " a message and " V
                // " version data. Anything else is invalid.
                if ((str[0] == 'Y') || (str[0] == 'C') || (str[0] == 'B'))
                {
                    if ((str[1] == ' ') && (str[2] == '\n'))
                    {
                        string nowBuf = null;
                        int lineEnd, ksnum;
                        string pattern;

                        if (str[0] == 'B')
                        {
                            if (DebugData) Log2.InfoRaw(string.Format("Got B64 data ({0}).", cwc.GetData2().Length));
                            // For 'B', the text after the three header characters goes to
                            // PayloadCodec.DecodeToText.
                            nowBuf = PayloadCodec.DecodeToText(str.Substring(3));
                        }
                        else if (str[0] == 'C')
                        {
                            if (DebugData) Log2.InfoRaw(string.Format("Got compressed data ({0}).", cwc.GetData2().Length));

                            byte[] unCompressed = null;
                            try
                            {
                                // For 'C', the raw bytes after the three header bytes are
                                // inflated. If the raw data is shorter than three bytes, the
                                // negative array size throws; that is caught and logged, and
                                // nowBuf stays null.
                                unCompressed = new byte[cwc.GetData2().Length - 3];
                                Array.Copy(cwc.GetData2(), 3, unCompressed, 0, unCompressed.Length);
                            }
                            catch (Exception ex)
                            {
                                Log2.LogException(ex, null);
                                unCompressed = null;
                            }

                            if (unCompressed != null)
                            {
                                nowBuf = PayloadCodec.InflateToText(unCompressed);
                            }
                        }
                        else
                        {
                            if (DebugData) Log2.InfoRaw(string.Format("Got scores data ({0}).", cwc.GetData2().Length));
                            nowBuf = str.Substring(3);
                        }

                        // An empty or missing decoded body fails here, before _scores is touched,
                        // so the previous list stays intact.
                        if (StringExtensions.IsNullOrEmpty(nowBuf))
                        {
                            Log2.Error("Bad scores data received.");
                            status = DataDownloader.DownloadStatus.Failed;
                            errorMsg = "Invalid scores data was received from the server.";
                            StopUpdate();
                            return -1;
                        }

                        _scores.Clear();

                        // The first line ends at the first '\n'. A body with no newline gives
                        // lineEnd -1, and a body starting with '\n' gives lineEnd 0; in both cases
                        // iBuf stays null and no scores are read.
                        lineEnd = -1;
                        for (int i = 0; i < nowBuf.Length; i++)
                        {
                            if (nowBuf[i] == '\n')
                            {
                                lineEnd = i;
                                break;
                            }
                        }

                        string iBuf = null;
                        if (lineEnd > 0)
                        {
                            iBuf = nowBuf.Substring(0, lineEnd);
                        }

                        ksnum = lineEnd + 1;

                        // Twelve groups, matched against a whole line: five unsigned digit runs
                        // (Value1, Value2, Value3, Value4, user id), three tokens without spaces
                        // (name, client code, feedback), a year-month-day date joined by dashes,
                        // and one word character (the rating).
                        pattern = @"^(\d+) (\d+) (\d+) (\d+) (\d+) ([^\s]+) ([^\s]+) ([^\s]+) (\d+)-(\d+)-(\d+) (\w)$";

                        System.Text.RegularExpressions.Regex regex;
                        regex = new System.Text.RegularExpressions.Regex(pattern);
                        // Parsing stops at a missing or empty line, at a line starting with '*',
                        // or once _maxScores scores have been kept.
                        while ((iBuf != null) && (iBuf.Length > 0) && (iBuf[0] != '*') && (_scores.Count < _maxScores))
                        {
                            System.Text.RegularExpressions.Match match;

                            match = regex.Match(iBuf);

                            if (match.Success)
                            {
                                int? value1, value2;
                                value1 = null;
                                value2 = null;
                                int val1, val12;
                                // A failed parse, for example a digit run too large for int,
                                // leaves the nullable value null. The checks below then drop the
                                // line without a log entry.
                                if (int.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val1))
                                {
                                    value1 = val1;
                                }

                                if (int.TryParse(match.Groups[2].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val12))
                                {
                                    value2 = val12;
                                }

                                uint? value3, value4;
                                value3 = null;
                                value4 = null;
                                uint val2, val22;
                                if (uint.TryParse(match.Groups[3].Value,
                                        System.Globalization.NumberStyles.AllowLeadingWhite |
                                        System.Globalization.NumberStyles.AllowTrailingWhite,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val2))
                                {
                                    value3 = val2;
                                }

                                if (uint.TryParse(match.Groups[4].Value,
                                        System.Globalization.NumberStyles.AllowLeadingWhite |
                                        System.Globalization.NumberStyles.AllowTrailingWhite,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val22))
                                {
                                    value4 = val22;
                                }

                                int? ui;
                                ui = null;
                                int val3, val4;
                                if (int.TryParse(match.Groups[5].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val3))
                                {
                                    ui = val3;
                                }

                                string userName = match.Groups[6].Value;
                                string clientCode = match.Groups[7].Value;
                                string feedback = match.Groups[8].Value;

                                // Each date part stays 0 if its parse fails, for example a month
                                // too large for sbyte. The date must then still pass IsValid for
                                // the line to be kept.
                                CalendarDate date = new CalendarDate(0, 0, 0);

                                if (int.TryParse(match.Groups[9].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val4))
                                {
                                    date.Year = val4;
                                }

                                sbyte val5;
                                if (sbyte.TryParse(match.Groups[10].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val5))
                                {
                                    date.Month = val5;
                                }

                                sbyte val6;
                                if (sbyte.TryParse(match.Groups[11].Value, System.Globalization.NumberStyles.Integer,
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        out val6))
                                {
                                    date.Day = val6;
                                }

                                var play = '\0';
                                var val7 = '\0';
                                if (char.TryParse(match.Groups[12].Value, out val7))
                                {
                                    play = val7;
                                }

                                // All of these must hold for the line to be kept: every number
                                // parsed, Value1 not negative, a positive user id, a non-empty
                                // name of at most MaxNameLength characters, a non-empty client
                                // code, feedback shorter than 20 characters, a valid date and a
                                // known platform rating.
                                if (value1.HasValue && (value1.Value >= 0) && value2.HasValue && value3.HasValue && value4.HasValue &&
                                    ui.HasValue && ((ui.Value > 0) && StringExtensions.IsNotNullOrEmpty(userName) && (userName.Length <= MaxNameLength)) &&
                                    StringExtensions.IsNotNullOrEmpty(clientCode) &&
                                    StringExtensions.IsNotNullOrEmpty(feedback) && (feedback.Length < 20) && date.IsValid(2000, true) &&
                                    PlatformDetector.IsKnownPlatform((byte) play, true))
                                {
                                    var score = new ScoreEntry
                                    {
                                        Value3 = value3.Value, Value4 = value4.Value, Date = date, UserName = userName.Replace('_', ' '),
                                        UserId = (ushort) ui.Value, ClientCode = clientCode, Feedback = feedback, Value1 = value1.Value,
                                        Value2 = value2.Value, Rating = play, SetNumber = _setId
                                    };
                                    bool include;
                                    if (_subFilter != null)
                                    {
                                        include = _subFilter(score);
                                    }
                                    else
                                    {
                                        include = true;
                                    }

                                    if (include)
                                    {
                                        _scores.Add(score);
                                    }
                                }
                            }
                            else
                            {
                                // A line that does not match is logged and skipped, and parsing
                                // goes on with the next line.
                                Log2.Error("Invalid line received: <" + iBuf + ">");
                            }

                            /* Get next line */
                            iBuf = null;
                            lineEnd = -1;
                            // Searches from ksnum, just past the previous newline. For "a\nb\n",
                            // the first line ends at index 1 and ksnum becomes 2; the next '\n' is
                            // found at 3, giving "b"; the search after that finds nothing, so
                            // lineEnd is -1 and the loop ends.
                            for (int i = ksnum; i < nowBuf.Length; i++)
                            {
                                if (nowBuf[i] == '\n')
                                {
                                    lineEnd = i;
                                    break;
                                }
                            }

                            // An empty line, where lineEnd equals ksnum, leaves iBuf null and ends
                            // parsing, as does a last line with no trailing newline.
                            if ((lineEnd > ksnum) && (lineEnd < nowBuf.Length))
                            {
                                iBuf = nowBuf.Substring(ksnum, lineEnd - ksnum);
                            }

                            ksnum = lineEnd + 1;
                        } /* (while (iBuf != NULL)) */
                    }
                    else /* if ((str[1] == ' ') && (str[2] == '\n')) */
                    {
                        Log2.Error("Invalid data received: <" + str + ">");

                        StopUpdate();
                        status = DataDownloader.DownloadStatus.Failed;
                        errorMsg = "Invalid data was receieved from the server.";
                        return -1;
                    }
                }
                else if ((str[0] == ' ') && (str[1] == 'X') && (str[2] == ' '))
                {
                    /* Denied due to error */
                    Log2.Error("Error received: <" + str + ">");

                    status = DataDownloader.DownloadStatus.Failed;
                    errorMsg = "The request was denied by the server.";

                    StopUpdate();
                    return -1;
                }
                else if ((str[0] == ' ') && (str[1] == 'M') && (str[2] == ' '))
                {
                    // The text after the header goes back in errorMsg with status Completed but a
                    // -1 return, so callers tell a server message from an error by the status.
                    errorMsg = str.Substring(3);
                    Log2.InfoRaw("Main scores message received: <" + errorMsg + ">");

                    status = DataDownloader.DownloadStatus.Completed;
                    StopUpdate();
                    return -1;
                }
                else if ((str[0] == ' ') && (str[1] == 'V') && (str[2] == ' '))
                {
                    status = DataDownloader.DownloadStatus.Failed;

                    System.Text.RegularExpressions.Regex regex;
                    regex = new System.Text.RegularExpressions.Regex(@"^(\d+) (\d+) (\d+)$");
                    System.Text.RegularExpressions.Match match;

                    match = regex.Match(str.Substring(3));

                    if (match.Success)
                    {
                        var my_vers = -1;
                        var game_vers = -1;
                        var min_vers = -1;
                        int val1, val2, val3;
                        if (int.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture,
                                out val1))
                        {
                            my_vers = val1;
                        }

                        if (int.TryParse(match.Groups[2].Value, System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture,
                                out val2))
                        {
                            game_vers = val2;
                        }

                        if (int.TryParse(match.Groups[3].Value, System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture,
                                out val3))
                        {
                            min_vers = val3;
                        }

                        if ((my_vers >= 0) && (game_vers >= 0) && (min_vers >= 0))
                        {
                            if ((my_vers == _minVersion) && (my_vers < game_vers))
                            {
                                errorMsg = "Your version of the game is too old (V" + my_vers + " < " +
                                           game_vers + ").";
                                badVersion = true;
                            }
                            else
                            {
                                errorMsg = "Invalid version data was received from the server";
                                Log2.Error("Version problem: <" + str + "> " + my_vers + ", " + _minVersion + ", " + game_vers +
                                     ", " + min_vers);
                            }
                        }
                        else
                        {
                            errorMsg = "Bad version data was received from the server";

                            Log2.Error("Could not get version numbers: <" + str + "> " + my_vers + ", " +
                                 _minVersion + ", " +
                                 game_vers + ", " + min_vers);
                        }
                    }
                    else
                    {
                        errorMsg = "Incorrect version data was received from the server";
                        Log2.Error("Could not get version: <" + str + ">");
                    }

                    StopUpdate();
                    return -1;
                }
                else
                {
                    Log2.Error("Invalid data received: <" + str + ">");

                    StopUpdate();
                    status = DataDownloader.DownloadStatus.Failed;
                    errorMsg = "Invalid data was receieved from the server.";
                    return -1;
                }
            } /* if (!_stubOut) */


            if (VerboseLog) Log2.InfoRaw(".");

            // MainTest results are kept only in memory; every other program writes the cache.
            if (_programId != ScoreType2.MainTest)
            {
                if (_scores.Count >= 0)
                {
                    ApplyUpperCase();

                    // Without a file name, or with a set that differs from the caller's, the
                    // scores are kept but not saved, and the call still returns 1 with status
                    // Completed.
                    if (!StringExtensions.IsNotNullOrEmpty(_fileName))
                    {
                        Log2.Error("No filename.");
                        status = DataDownloader.DownloadStatus.Completed;
                        StopUpdate();
                        return 1;
                    }

                    if (_fileSet != set)
                    {
                        Log2.Error(string.Format("File set num is {0} not {1}.", _fileSet, set));
                        status = DataDownloader.DownloadStatus.Completed;
                        StopUpdate();
                        return 1;
                    }

                    // A failure while saving is logged and swallowed, so the call still reports
                    // success for the scores in memory.
                    try
                    {
                        if (_encryptor != null)
                        {
                            ScoreFile data;
                            data = new ScoreFile();

                            // The stored version and a stamp of the current time are what
                            // LoadSavedFile checks before it trusts this file.
                            data.FileVersion = _majVersion;

                            data.FileDate = DateAndTime.Now();

                            data.ScoresInFile = new ScoreForScoreFile[_scores.Count];
                            for (int i = 0; i < _scores.Count; i++)
                            {
                                data.ScoresInFile[i] = new ScoreForScoreFile(_scores[i]);
                            }

                            _encryptor.SaveEncryptedObject(_fileName, data);

                            if (DebugLog)
                            {
                                Log2.InfoRaw("SW> Saved file [ " + data.FileDate + " " + _scores.Count + " " + _fileName +
                                     " ]");
                            }
                        }
                        else
                        {
                            // Writes the header and entries in the order that the DataFile branch
                            // of LoadSavedFile reads them.
                            var sF = new DataFile();
                            if (sF.Create(_fileName, false))
                            {
                                sF.WriteObject<ushort>(_majVersion);

                                var dn = DateAndTime.Now();
                                sF.WriteObject<DateAndTime>(dn);

                                sF.WriteObject<int>(_scores.Count);
                                for (int i = 0; i < _scores.Count; i++)
                                {
                                    sF.WriteObject<ScoreEntry>(_scores[i]);
                                }

                                sF.Close();

                                if (DebugLog)
                                {
                                    Log2.InfoRaw("SW> Saved file [ " + dn + " " + _scores.Count + " " + _fileName + " ]");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log2.LogException(ex, null);
                    } /* try */
                }
            }

            // Reached after a parsed list or in stub mode. StopUpdate rotates away from the
            // finished downloader.
            status = DataDownloader.DownloadStatus.Completed;
            StopUpdate();
            return 1;
        }

        /// <summary>
        /// If the current slot is empty, nothing changes. If its downloader is no longer running,
        /// the slot is cleared and the index stays, so the next request reuses it. If it is still
        /// running, the index moves to the next slot, wrapping from 19 to 0, and whatever was there
        /// is dropped, even if it is running too.
        /// </summary>
        public void RotateDownloader(string reason)
        {
            // This is only logged; the rotation below still runs.
            if (_stubOut) Log2.ReportInternalError(null);

            if ((_curDataDownloader < 0) || (_curDataDownloader >= _dataDownloaders.Length))
            {
                Log2.Error("Bad _curDataDownloader: " + _curDataDownloader.ToString());
                _curDataDownloader = 0;
            }

            DataDownloader cwc = _dataDownloaders[_curDataDownloader];
            if (cwc == null) return;
            if (cwc.GetStatus() != DataDownloader.DownloadStatus.InProgress)
            {
                if (DebugLog) Log2.InfoRaw("SW> [" + cwc.Url + "] Destroying webClient (" + reason + ").");

                _dataDownloaders[_curDataDownloader] = null;
                return;
            }

            var nextNum = _curDataDownloader + 1;
            if (nextNum >= _dataDownloaders.Length) nextNum = 0;


            /* Clear the next webclient, since it is old. */
            if (_dataDownloaders[nextNum] != null)
            {
                if ((_dataDownloaders[nextNum].GetStatus() == DataDownloader.DownloadStatus.InProgress) && DebugLog)
                {
                    Log2.InfoRaw("SW> [" + cwc.Url + "] Warning: Next webClient [" + _dataDownloaders[nextNum].Url + "] is in downloading state (" + (reason + ")...") +
                         "");
                }

                _dataDownloaders[nextNum] = null;
                if (DebugLog)
                {
                    Log2.InfoRaw("SW> [" + cwc.Url + "] Destroyed next webClient (" + reason + ").");
                }
            }

            if (DebugLog) Log2.InfoRaw("SW> [" + cwc.Url + "] Current webClient num is now " + nextNum.ToString() + " (" + reason + ")...");
            _curDataDownloader = nextNum;
        }

        /// <summary>
        /// Changes user names to upper case in place, using String.ToUpper and so the current
        /// culture. It does nothing when the list is empty or the option was never enabled, and
        /// EnableUpperCase cannot be undone.
        /// </summary>
        public void ApplyUpperCase()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            if (_scores.Count == 0)
            {
                return;
            }

            if (!_upperCase)
            {
                return;
            }

            for (int i = 0; i < _scores.Count; i++)
            {
                ScoreEntry s = _scores[i];
                // Entries reach _scores only after a non-empty name check, so each UserName has a
                // value here.
                if (_upperCase) s.UserName = s.UserName.ToUpper();
            }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so callers see later Clear and Add
        /// calls and can change it. An empty list gives null, and an error is logged unless
        /// needScores is false.
        /// </summary>
        public System.Collections.Generic.List<ScoreEntry> GetScores(bool needScores = true)
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            if (_scores.Count == 0)
            {
                if (needScores)
                {
                    Log2.Error("No scores");
                }

                return null;
            }

            return _scores;
        }

        /// <summary>
        /// Returns the entry at index num, or null when not set up, when the list is empty, or when
        /// num is outside 0 to Count - 1.
        /// </summary>
        public ScoreEntry GetScore(int num)
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            if (_scores.Count == 0)
            {
                Log2.Error("No scores");
                return null;
            }

            if ((num < 0) || (num >= _scores.Count))
            {
                Log2.Error("Bad num " + num.ToString() + " (" + _scores.Count.ToString() + ")");
                return null;
            }

            return _scores[num];
        }


        /// <summary>
        /// Only acts when a file name exists. Clearing _nextUpdateTime makes the next LoadSavedFile
        /// call wait 0.2 seconds again before checking; with the file gone, that check then leads
        /// to a download when onlyOnce is set.
        /// </summary>
        public void ClearSavedFile()
        {
            /* Clears any saved files and sets for reload next time */
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            if (_fileName != null)
            {
                _nextUpdateTime = null;
                if (DataFile.FileExists(_fileName, false))
                {
                    DataFile.DeleteFile(_fileName, true);
                }
            }
        }

        /// <summary>
        /// Ends the update state without waiting for the download. RotateDownloader drops a
        /// finished downloader or steps past a running one, and then _isUpdating goes false, which
        /// makes CheckUpdate return -1.
        /// </summary>
        public void StopUpdate()
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            if (DebugLog)
            {
                Log2.InfoRaw("SW> Stopping updating.");
            }

            if (!_stubOut)
            {
                RotateDownloader("stop"); /* Will close if there is one */
            }

            _isUpdating = false;
        }

        /// <summary>
        /// Sends a blocking GET that identifies the score by set, user id, values and client code,
        /// and treats a reply starting with 'Y' as success. The local list and cache file are then
        /// cleared and a fresh download started; the method returns true even if that download
        /// fails to start.
        /// </summary>
        public bool DeleteScore(ushort majVersion, ushort minVersion, ScoreEntry ss)
        {
            if (!_isSetup)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            if (!IsValidScore(ss, false))
            {
                return false;
            }


            if (!_stubOut)
            {
                string strURL;
                strURL = GetServerUrl() + "/cgi-bin/common/scores/ScoresDelete.cgi";

                strURL += "?gv=" + _minVersion.ToString();
                strURL += "&pr=" + ((int) _programId).ToString();
                strURL += "&st=" + _setId.ToString();
                strURL += "&uid=" + ss.UserId.ToString();
                // IsValidScore already requires Value1 above 0 and Value2 of 0 or more, so the
                // uint casts print the same digits as the signed values.
                strURL += "&v1=" + ((uint) ss.Value1).ToString();
                strURL += "&v2=" + ((uint) ss.Value2).ToString();
                strURL += "&v3=" + ss.Value3.ToString();
                strURL += "&v4=" + ss.Value4.ToString();
                strURL += "&cc=" + ss.ClientCode;

                if (DebugLog)
                {
                    Log2.DebugRaw(strURL);
                }

                // AsyncRunner.RunSync blocks the calling thread until the server replies.
                string result = AsyncRunner.RunSync<string>(() =>
                {
                    return TextDownloader.GetTextAsync(strURL);
                });

                if ((result == null) || (result.Length == 0) || (result[0] != 'Y'))
                {
                    Log2.Error("Did not get ok result");
                    if (DebugLog)
                    {
                        Log2.Error("Result: [" + StringExtensions.Truncate(result, 20, true) + "].");
                    }

                    return false;
                }
            }

            ClearScores();
            ClearSavedFile();

            BeginUpdate();

            return true;
        }

        /// <summary>
        /// The things used in the filter: IsToday, IsRecent, IsMonth, IsYear
        /// </summary>
        public static bool GetDateFlags(in CalendarDate today, in CalendarDate date, out bool isToday, out bool isRecent, out bool isMonth,
            out bool isYear)
        {
            isToday = false;
            isRecent = false;
            isMonth = false;
            isYear = false;

            CalendarDate ds = today;
            if (!ds.IsValid(2000, true))
            {
                return false;
            }

            ds = date;
            if (!ds.IsValid(2000, true))
            {
                return false;
            }

            if (date.Year != today.Year)
            {
                return true;
            }

            isYear = true;

            if (date.Month == today.Month)
            {
                isMonth = true;
            }

            if ((date.Month == today.Month) && (date.Day == today.Day))
            {
                isToday = true;
            }

            ds = today;
            if (ds.IsWithinMonth(date))
            {
                isRecent = true;
            }

            return true;
        }

        /// <summary>
        /// Range.All matches before any date is checked, so even invalid dates pass it. Week is
        /// tested with isRecent. Any other range gives false when either date is invalid.
        /// </summary>
        public bool IsInRange(in CalendarDate today, in CalendarDate date, Range theRange)
        {
            if (theRange == Range.All)
            {
                return true;
            }

            bool isToday, isRecent, isMonth, isYear;
            if (!GetDateFlags(in today, in date, out isToday, out isRecent,
                    out isMonth, out isYear))
            {
                return false;
            }

            switch (theRange)
            {
                case Range.Day:
                    return isToday;
                case Range.Week:
                    return isRecent;
                case Range.Month:
                    return isMonth;
                case Range.Year:
                    return isYear;
                default:
                    Log2.Error("Unknown range: " + ((int) theRange).ToString());
                    return false;
            }
        }

        /// <summary>
        /// Requires Value1 above 0, Value2 of 0 or more, a non-empty name, a non-zero user id,
        /// flags in range and a date valid from 2000. With mustBeValid true, the Rating character
        /// must also be a known platform code; cache reads pass true, while submit and delete pass
        /// false.
        /// </summary>
        public static bool IsValidScore(in ScoreEntry ss, bool mustBeValid)
        {
            if ((ss.Value1 <= 0) ||
                (ss.Value2 < 0) ||
                StringExtensions.IsNullOrEmpty(ss.UserName) ||
                (ss.UserId <= 0))
            {
                Log2.Error("IE_IS [" + ss.Value1.ToString() + " " + ss.Value2 + " " + ss.UserName + " " + ss.UserId + "]");
                return false;
            }

            if ((ss.Flag1 < -1) ||
                (ss.Flag1 > 9) ||
                (ss.Flag2 < 0) ||
                (ss.Flag2 > 9) ||
                (ss.Flag3 < 0) ||
                (ss.Flag3 > 9) ||
                (ss.Flag4 < 0) ||
                (ss.Flag4 > 9))
            {
                Log2.Error("IS_IF [" + ss.Flag1.ToString() + " " + ss.Flag2 + " " + ss.Flag3 + " " + ss.Flag4 + "]");
                return false;
            }

            if (!ss.Date.IsValid(2000, true))
            {
                return false;
            }

            if (StringExtensions.IsNullOrEmpty(ss.UserName))
            {
                Log2.Error("Invalid user name");
                return false;
            }

            if ((mustBeValid) &&
                (!PlatformDetector.IsKnownPlatform((byte) ss.Rating, true)))
            {
                return false;
            }

            return true;
        }

        [ObfuscationAttribute()]
        public enum SubmitResult
        {
            Error = -1,
            ProblemDownloading = -3, /* If fail because not given error from CGI, must be download problem */
            Unset = 0,
            Ok = 1,
            TooLow = 3,
            AddedNew = 4,
            SubmittedAlready = 5,
            BetterExists = 6,
            OldVersion = 7
        };

        /// <summary>
        /// Validates the score, shows progress through the optional callback, posts with
        /// SubmitToServer and then shows a message chosen by the result. In stub mode no request is
        /// made and the result stays Error, which shows the communication problem text. Unset and
        /// Ok show nothing.
        /// </summary>
        public SubmitResult SubmitScore(ScoreType2 pid, ushort majVersion, ushort gameVersion, uint timesStarted, uint setNum,
            ScoreEntry score, MessageCallback showMessageDlgFn, object dataSource, out int minScoreForInternetHighScoresList)
        {
            minScoreForInternetHighScoresList = 0;

            bool hasFn = false;
            if (showMessageDlgFn != null)
            {
                // The probe call decides whether any later dialog calls are made.
                if (showMessageDlgFn(true, false, null, null))
                {
                    hasFn = true;
                }
            }

            // FetchTextOrDefault is followed by ?.GetKey(), so this title and the other texts
            // fetched this way can be null.
            string titleError = LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)?.GetKey();

            if (score == null)
            {
                Log2.Error("Parameters error");
                if (hasFn) showMessageDlgFn(false, false, titleError, LanguageManager.FetchTextOrDefault("Common_InternalError", "Internal Error", false)?.GetKey());
                return SubmitResult.Error;
            }

            if (!IsValidScore(score, false))
            {
                if (hasFn) showMessageDlgFn(false, false, "Error", "Internal Error 1", null);
                return SubmitResult.Error;
            }

            string msgProblemCommunicating = LanguageManager.FetchTextOrDefault("Score_InternetProblemCommunicating", "Problem encountered communicating with TelriLia", false)?.GetKey();

            /* Show the "Submitting..." dlg */
            if (hasFn) showMessageDlgFn(false, true, null, LanguageManager.FetchTextOrDefault("Score_SubmittingScore", "Submitting your score...", false)?.GetKey());

            /* Do it */
            SubmitResult result = SubmitResult.Error;
            string msg = null;
            if (!_stubOut) /* Normal operation.  If true, this is a debug test of a specific part of the game */
            {
                result = SubmitToServer(pid, gameVersion, timesStarted, setNum, score,
                    out minScoreForInternetHighScoresList, out msg);
            }

            if (hasFn)
            {
                switch (result)
                {
                    case SubmitResult.Error:
                        // A message from the server or from SubmitToServer is preferred; otherwise
                        // the general communication problem text is shown.
                        showMessageDlgFn(false, false, titleError,
                            (StringExtensions.IsNotNullOrEmpty(msg))
                                ? msg
                                : msgProblemCommunicating);
                        break;
                    case SubmitResult.ProblemDownloading:
                        showMessageDlgFn(false, false, titleError, msgProblemCommunicating);
                        break;
                    case SubmitResult.AddedNew:
                        showMessageDlgFn(false, false, LanguageManager.FetchTextOrDefault("Scores_Congratulations", "Congratulations!", false)?.GetKey(),
                            LanguageManager.FetchTextOrDefault("Score_SubmittedScore", "Your score was submitted successfully!", false)?.GetKey(), 3);
                        break;
                    case SubmitResult.TooLow:
                        string tokenMsg = LanguageManager.FetchTextOrDefault("Score_InternetScoreTooLow", "Your score is too low for the internet high scores list.", false)?.GetKey();
                        // The current minimum is added only when the server gave a positive one,
                        // which SubmitToServer ensures for TooLow.
                        if (minScoreForInternetHighScoresList > 0)
                        {
                            tokenMsg = tokenMsg +
                                       "\n\n" + LanguageManager.FetchTextOrDefault("Score_InternetCurrrentMinimumIs", "The current minimum score needed is:", false)?.GetKey() + " " +
                                       minScoreForInternetHighScoresList.ToString();
                        }

                        showMessageDlgFn(false, false, LanguageManager.FetchTextOrDefault("Common_Sorry", "Sorry", false)?.GetKey(), tokenMsg);
                        break;
                    case SubmitResult.BetterExists:
                        showMessageDlgFn(false, false, null,
                            LanguageManager.FetchTextOrDefault("Score_BetterScoreExists", "You have already submitted as good a score or better.", false)?.GetKey(), 3);
                        break;
                    case SubmitResult.SubmittedAlready:
                        showMessageDlgFn(false, false, null,
                            LanguageManager.FetchTextOrDefault("Score_SubmittedAlready", "You have already submitted your best score.", false)?.GetKey(), 3);
                        break;
                    case SubmitResult.OldVersion:
                        showMessageDlgFn(false, false, null,
                            LanguageManager.FetchTextOrDefault("Scores_OldVersionNormal", "This game is out of date - you need to download the latest version.", false)?.GetKey());
                        break;
                } /* switch */
            } /* if hasFn */

            return result;
        }

        /// <summary>
        /// Packs the score and client details into SubmitWebData, serializes it to JSON, encodes it
        /// with ScoresEncryptionKey, and posts it synchronously. The reply is read by its
        /// two-character prefix; msg is filled only for errors meant to be shown to the player.
        /// </summary>
        private SubmitResult SubmitToServer(ScoreType2 pid, ushort gameVersion, uint timesStarted, uint setNum,
            ScoreEntry score, out int minScoreForInternetHighScoresList, out string msg)
        {
            minScoreForInternetHighScoresList = 0;
            msg = null;

            // The set passed in must match the score's own set, so a score cannot be sent under
            // another set.
            if (setNum != score.SetNumber)
            {
                Log2.Error(string.Format("Set {0} is not the same as the scores set {1}.", setNum, score.SetNumber));
                msg = "An internal error occurred (sn).";
                return SubmitResult.Error;
            }

            SubmitWebData webData = new SubmitWebData();

            webData.Command = "Sub";

            webData.Version = ProtocolVersion;

            webData.prog = (int) pid;
            webData.gver = gameVersion;
            webData.set = setNum;
            webData.uid = score.UserId;
            webData.name = score.UserName;
            webData.ClientCode = score.ClientCode;
            webData.Feedback = score.Feedback;
            webData.Value1 = score.Value1;
            webData.Value2 = score.Value2;
            webData.Value3 = score.Value3;
            webData.Value4 = score.Value4;
            webData.Flag1 = score.Flag1;
            webData.Flag2 = score.Flag2;
            webData.Flag3 = score.Flag3;
            webData.Flag4 = score.Flag4;
            // The date goes out as a single packed integer from CalendarDate.ToPackedValue.
            webData.date = (int) score.Date.ToPackedValue();
            webData.plat = PlatformDetector.GetPlatformCodeChar(false, false, false, false);
            webData.pver = PlatformDetector.GetVersionString();
            // The times-started count travels as maxn.
            webData.maxn = timesStarted;

            string submitDataInJson = null;
            try
            {
                submitDataInJson = JsonConvert.SerializeObject(webData);
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                submitDataInJson = null;
            }

            if (submitDataInJson == null)
            {
                msg = "Internal Error 3";
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.Error;
            }

            // A null result from the codec is reported as an internal error, and nothing is sent.
            var submitDataInBase64 = PayloadCodec.EncryptEncodedText(ScoresEncryptionKey, submitDataInJson, false);
            if (submitDataInBase64 == null)
            {
                msg = "Internal Error 4";
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.Error;
            }

            string httpResult = AsyncRunner.RunSync<string>(() =>
            {
                return TextDownloader.PostTextAsync(GetScoresUrl(), submitDataInBase64);
            });

            if (httpResult == null)
            {
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.ProblemDownloading;
            }

            int resultLength = httpResult.Length;
            // Replies outside 3 to 19 characters count as a transport problem, not a server
            // answer.
            if (resultLength > 19 || resultLength < 3)
            {
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.ProblemDownloading;
            }

            if (httpResult[0] == ' ' && httpResult[1] == 'A')
            {
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.AddedNew;
            }

            // The text after the three header characters is the current minimum. " B 1500" gives
            // TooLow with 1500, while an unparsable or non-positive value gives
            // ProblemDownloading.
            if (httpResult[0] == ' ' && httpResult[1] == 'B')
            {
                var minScoreInInternetList = -1;
                if (!int.TryParse(httpResult.Substring(3), System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out minScoreInInternetList))
                {
                    minScoreInInternetList = -2;
                }

                if (minScoreInInternetList > 0)
                {
                    minScoreForInternetHighScoresList = minScoreInInternetList;
                    return SubmitResult.TooLow;
                }

                Log2.Error("Bad min high score in result: " + httpResult);
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.ProblemDownloading;
            }

            if (httpResult[0] == ' ' && httpResult[1] == 'D')
            {
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.BetterExists;
            }

            if (httpResult[0] == ' ' && httpResult[1] == 'E')
            {
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.SubmittedAlready;
            }

            // The reply carries the version the server saw and the current online version. With
            // gameVersion 5, " V 5 7" gives OldVersion; " V 5 5" and " V 4 7" give Error; and a
            // newer client than online, as in " V 5 3", is also an Error.
            if (httpResult[0] == ' ' && httpResult[1] == 'V')
            {
                System.Text.RegularExpressions.Regex regex;
                regex = new System.Text.RegularExpressions.Regex(@" V (\d+) (\d+)");

                System.Text.RegularExpressions.Match match;
                match = regex.Match(httpResult);

                if (!match.Success)
                {
                    Log2.Error("Bad versions in result: " + httpResult);
                    minScoreForInternetHighScoresList = 0;
                    return SubmitResult.ProblemDownloading;
                }

                var myVers = -1;
                var onlineVers = -1;
                if (
                    !int.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out myVers) ||
                    !int.TryParse(match.Groups[2].Value, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out onlineVers))
                {
                    Log2.Error("Could not get versions from result: " + httpResult);
                    minScoreForInternetHighScoresList = 0;
                    return SubmitResult.ProblemDownloading;
                }

                if (myVers != gameVersion)
                {
                    minScoreForInternetHighScoresList = 0;
                    msg = "Problem reading high scores list  [GV" + gameVersion.ToString() + " > CGV" +
                          myVers.ToString() + "]";
                    return SubmitResult.Error;
                }

                if (onlineVers == gameVersion)
                {
                    minScoreForInternetHighScoresList = 0;
                    msg = "Problem reading high scores list  [V SAME " + onlineVers.ToString() + "]";
                    return SubmitResult.Error;
                }

                if (gameVersion > onlineVers)
                {
                    minScoreForInternetHighScoresList = 0;
                    msg = "Problem reading high scores list  [V" + gameVersion.ToString() + " > V" +
                          onlineVers.ToString() + "]";
                    return SubmitResult.Error;
                }

                minScoreForInternetHighScoresList = 0;
                return SubmitResult.OldVersion;
            }

            // The server's reason after the header is only logged; the player sees a general
            // message.
            if (httpResult[0] == ' ' && httpResult[1] == 'X')
            {
                /* Error */
                Log2.Error("CE: " + httpResult.Substring(3));
                msg = "There was a problem submitting your score.";
                minScoreForInternetHighScoresList = 0;
                return SubmitResult.Error;
            }

            Log2.Error("CE: Unknown [" + httpResult + "].");
            msg = "Unknown problem while submitting.";
            minScoreForInternetHighScoresList = 0;
            return SubmitResult.Error;
        }

        [ObfuscationAttribute]
        private struct SubmitWebData
        {
            [JsonProperty("ac")] public string Command;
            [JsonProperty("ver")] public float Version;
            public int prog;
            public float gver;
            public uint set;
            public int uid;
            public string name;
            [JsonProperty("cc")] public string ClientCode;
            [JsonProperty("fb")] public string Feedback;
            [JsonProperty("v1")] public int Value1;
            [JsonProperty("v2")] public int Value2;
            [JsonProperty("v3")] public uint Value3;
            [JsonProperty("v4")] public uint Value4;
            [JsonProperty("f1")] public sbyte Flag1;
            [JsonProperty("f2")] public sbyte Flag2;
            [JsonProperty("f3")] public sbyte Flag3;
            [JsonProperty("f4")] public sbyte Flag4;
            public int date;
            public string plat, pver;
            public uint maxn;
        }

        /// <summary>
        /// These are fixed to false, so every log call guarded by them is skipped.
        /// </summary>
        public static readonly bool DebugLog = false;
        public static readonly bool DebugData = false;

        public static readonly bool VerboseLog = false;
    }
}
