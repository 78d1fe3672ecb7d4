/*
 * Funnels every logging helper into the private Log method, which sets a sticky error flag, stores
 * caller and module in NLog's mapped diagnostics context, writes through one NLog logger, then
 * raises the Logged event. Configure builds an in-memory NLog configuration with console and file
 * targets. Initialize subscribes a console echo handler, so with both in use each message reaches
 * the console twice in two formats. Caller text comes from a stack walk in GetCaller unless passed
 * in, and the Raw variants skip it. CallTimer is a nested stopwatch reporting elapsed milliseconds
 * through TraceRaw or the console.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using Ionic;
using Ionic.Zlib;
using NLog;
using NLog.Config;
using NLog.Targets;
using System.Xml;

namespace App
{
    public static class Log2
    {
        public const int DefaultWidth = 7;


        /// <summary>
        /// Signature of Logged subscribers, which run synchronously inside Log on the thread that
        /// logged.
        /// </summary>
        public delegate void LogHandler(LogEventArgs args);
        /// <summary>
        /// Note has no NLog level of its own: WriteToNLog writes it as Warn for the Warning
        /// category and as Info otherwise.
        /// </summary>
        public enum LogLevel2
        {
            Trace = 0, 
            Debug, 
            Note, 
            Info, 
            Warn, 
            Error, 
            Fatal
        }


        /// <summary>
        /// Only Warning changes NLog output, by raising Note messages to Warn; Banner reaches NLog
        /// as Info and is otherwise visible only to subscribers through LogEventArgs.Category.
        /// </summary>
        public enum LogCategory
        {
            Standard = 0, 
            Warning, 
            Banner
        }


        /// <summary>
        /// Each value maps to a fixed sentence in GetErrorText; the Report methods log that
        /// sentence at Error level and the Warn methods at Warn level.
        /// </summary>
        public enum ErrorCode
        {
            AlreadyExists = 0, 
            AlreadySetup, 
            IncorrectParameters, 
            Disposed, 
            DoesNotExist, 
            InternalError, 
            NeedsUpdating, 
            NoAccess, 
            NoData, 
            NoMemory, 
            NotImplemented, 
            NotSupported, 
            NotTested, 
            NotValid, 
            NotVerified, 
            NotSetup, 
            ShouldNotGetHere
        }


        /// <summary>
        /// Payload handed to each Logged subscriber; Timestamp is local time even when UseUtc is
        /// set, and Caller is null for the Raw methods.
        /// </summary>
        public class LogEventArgs
        {
            public LogLevel2 Level;
            public LogCategory Category;
            public string Caller;
            public ModuleName Module;
            /// <summary>
            /// When an exception was logged, this holds FormatException's text instead of the
            /// message the caller passed.
            /// </summary>
            public string Message;
            public DateTime Timestamp;
        }


        /// <summary>
        /// Wraps a module name so it can be stored in the diagnostics context and rendered through
        /// ToString.
        /// </summary>
        public class ModuleName
        {
            private string name = "";


            public ModuleName(string name)
            {
                // A null argument replaces the empty default, so ToString can then return null.
                this.name = name;
            }
    

            public override string ToString()
            {
                return name;
            }
        }


        /// <summary>
        /// Measures wall-clock time since construction and since the previous Tick or Stop, and
        /// writes one aligned line per call once that gap reaches the effective interval.
        /// </summary>
        public class CallTimer
        {
            /// <summary>
            /// Format appends these spaces and then cuts the result to Width minus one characters,
            /// so the millisecond figures start in the same column on every line.
            /// </summary>
            private static readonly string Padding = new string(' ', 70);
            private static readonly int Width = 70;
            /// <summary>
            /// Last fallback in GetInterval, shared by every timer; null means every Tick and Stop
            /// prints.
            /// </summary>
            public static double? DefaultInterval = null;

            /// <summary>
            /// When true, lines go straight to Console and bypass NLog, the subscribers and the
            /// diagnostics context.
            /// </summary>
            private bool toConsole;
            private string label;
            private double? interval;
            private DateTime started = DateTime.MinValue;
            private DateTime lastTick = DateTime.MinValue;


            [DebuggerStepThrough]
            public CallTimer(string label = null, double? interval = null, bool toConsole = false, byte allAtOnce = 0,
                [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0)
            {
                // Both clocks start at construction; a null interval leaves the choice to the
                // per-call value or DefaultInterval.
                this.toConsole = toConsole;
                this.label = label;
                started = DateTime.Now;
                lastTick = DateTime.Now;
                this.interval = interval;
            }


            [DebuggerStepThrough]
            public void Tick(string message = null, double? interval = null, byte allAtOnce = 0,
                [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0)
            {
                TimeSpan total = DateTime.Now - started;
                TimeSpan sinceLast = DateTime.Now - lastTick;
                // The per-call interval wins, then this timer's own, then DefaultInterval, in the
                // order GetInterval checks them.
                double? seconds = GetInterval(interval);

                // With no interval at all every call prints; with 0.5 seconds and a 300 ms gap
                // nothing is written.
                if (!seconds.HasValue || sinceLast >= TimeSpan.FromSeconds(seconds.Value))
                {
                    // The line starts with the 50-character caller field, then ": " and the quoted
                    // message, before Format trims it and adds the times.
                    string text = Format(Describe(caller, fileName, lineNumber) + ": " + Quote(message), total, sinceLast, true);

                    if (toConsole) Console.WriteLine(text);
                    else Log2.TraceRaw(text);
                }

                // lastTick moves even when the line was suppressed, so the interval is compared
                // with the gap between consecutive calls: with a 1-second interval and calls every
                // 0.5 s, nothing is written.
                lastTick = DateTime.Now;
            }


            [DebuggerStepThrough]
            private double? GetInterval(double? value)
            {
                if (value.HasValue) return value.Value;
                if (interval.HasValue) return interval.Value;
                return DefaultInterval;
            }


            /// <summary>
            /// Uses the same interval gate as Tick but marks the line with " [End]" and a trailing
            /// period; started is not reset, so later Ticks keep counting total time from
            /// construction.
            /// </summary>
            [DebuggerStepThrough]
            public void Stop(string message = null, double? interval = null, byte allAtOnce = 0,
                [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0)
            {
                TimeSpan total = DateTime.Now - started;
                TimeSpan sinceLast = DateTime.Now - lastTick;
                double? seconds = GetInterval(interval);

                if (!seconds.HasValue || sinceLast >= TimeSpan.FromSeconds(seconds.Value))
                {
                    // With the caller field present, Format leaves 13 characters after the
                    // 4-character prefix, 50-character field and ": ", so " [End]" survives in
                    // full only for messages of at most three characters.
                    string ending = Quote(message) + " [End]";
                    string text = Format(Describe(caller, fileName, lineNumber) + ": " + ending, total, sinceLast, false);

                    if (toConsole) Console.WriteLine(text);
                    else Log2.TraceRaw(text);
                }

                lastTick = DateTime.Now;
            }


            [DebuggerStepThrough]
            private string Quote(string message)
            {
                // Null and empty give an empty string; parse becomes "parse" followed by a colon
                // and a space.
                if (StringExtensions.IsNotNullOrEmpty(message))
                    return "\"" + message + "\": ";

                return "";
            }


            [DebuggerStepThrough]
            private string Describe(string caller, string fileName, int lineNumber)
            {
                // The label is appended to the caller name, or replaces it when the caller is
                // empty.
                if (StringExtensions.IsNotNullOrEmpty(label))
                {
                    if (StringExtensions.IsNotNullOrEmpty(caller)) caller = caller + " " + label;
                    else caller = label;
                }

                // With neither caller nor label the field is empty and the line begins with the ":
                // " separator.
                if (string.IsNullOrEmpty(caller))
                    return "";

                // Path only strips the separators of the running platform; the next step also
                // removes a directory written with backslashes where backslash is not a separator.
                string file = Path.GetFileNameWithoutExtension(fileName);
                int index = file.LastIndexOf('\\');
                if (index >= 0) file = file.Substring(index + 1, file.Length - index - 1);

                string text = file + ">" + caller;
                // The field is always 50 characters: shorter text is padded on the right and
                // longer text keeps its last 50, so a 60-character "Folder>Method" loses its first
                // 10 and keeps the method name.
                if (text.Length < 50) return text.PadRight(50);
                if (text.Length > 50) return text.Substring(text.Length - 50);
                return text;
            }


            /// <summary>
            /// Prefix, text and 70 spaces are cut to 69 characters, so text beyond 65 characters is
            /// dropped; the gap and the total follow in whole milliseconds, such as "120ms
            /// (3400ms)", with a period only for Stop.
            /// </summary>
            [DebuggerStepThrough]
            private string Format(string text, TimeSpan total, TimeSpan sinceLast, bool running)
            {
                return (CallTiming.Prefix + text + Padding).Substring(0, Width - 1) + " " + sinceLast.TotalMilliseconds.ToString("F0") 
                    + "ms (" + total.TotalMilliseconds.ToString("F0") + "ms)" + (running ? "" : ".");
            }
        }


		// EVENT
        private static event LogHandler Logged;

        /// <summary>
        /// One logger named after this class carries every message, and the "*" rule in Configure
        /// matches it; NLog applies a configuration assigned later to loggers already created.
        /// </summary>
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();     // thread-safe


        public static string LinePrefix = "";
        /// <summary>
        /// Affects only the timestamp Console_NLog prints; NLog layouts and LogEventArgs.Timestamp
        /// stay on local time.
        /// </summary>
        public static bool UseUtc = false;              // use UTC time
        /// <summary>
        /// Set inside Log before anything that can fail and never cleared by this class, so once
        /// true it stays true.
        /// </summary>
        public static bool HasErrorOccurred = false;    // set once an error or fatal message is logged
        /// <summary>
        /// Lets Initialize return early so repeated calls do not add the echo handler again.
        /// </summary>
        private static bool isInitialized = false;


        /// <summary>
        /// Handlers run inside Log's try block: one that throws is swallowed and stops the handlers
        /// after it in the invocation list.
        /// </summary>
        public static void Subscribe(LogHandler handler)
        {
            Logged += handler;
        }


        public static void Unsubscribe(LogHandler handler)
        {
            Logged -= handler;
        }


        // FILE PATH
        public static string GetLogFilePath() {

            // Renders the first FileTarget's file name layout with a dummy Info event; when no
            // configuration is loaded, reading AllTargets throws, and the exception is logged and
            // null returned.
            try
            {
                // Get FileTarget
                var filePathFileTarget = LogManager.Configuration.AllTargets.FirstOrDefault(l => l is FileTarget) as FileTarget;
                // Null also when the configuration has no file target.
                if (filePathFileTarget == null) return null;


                // Get Layout
                return filePathFileTarget.FileName.Render(new LogEventInfo { Level = LogLevel.Info });
            }
            catch (Exception ex)
            {
                // The failure goes through LogException, so subscribers see it as well as NLog.
                LogException(ex);
                return null;
            }
        }


        /// <summary>
        /// Builds the file path from the arguments, so ("logs") gives logs/LogFile.log and (null,
        /// "run.log") gives ./run.log, then replaces the whole NLog configuration; returns false
        /// only if building or applying it throws.
        /// </summary>
        public static bool Configure(string filePath, string fileName = null, bool deleteExisting = false)
        {
            try
            {
                string filePath1 = filePath;
                if (StringExtensions.IsNullOrEmpty(filePath)) filePath1 = ".";

                if (StringExtensions.IsNotNullOrEmpty(fileName)) filePath1 += "/" + fileName;
                else filePath1 += "/LogFile.log";


                // The path is pasted into the XML as is, so it must not contain a double quote,
                // ampersand or angle bracket. Both targets take every level from Trace up and
                // print the Caller item that Log sets. throwExceptions makes NLog failures surface
                // as exceptions, which Log then swallows.
                string logConfig = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<nlog throwExceptions=""true""
      xmlns=""http://www.nlog-project.org/schemas/NLog.xsd""
      xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" >
  <targets>
    <target name=""console"" xsi:type=""Console"" layout=""${date:format=HH\:mm\:ss}|${level}|${mdc:item=Caller}|${message}"" />
    <target name=""file"" xsi:type=""File"" fileName=""" + filePath1 + @""" 
            encoding=""UTF-8"" layout=""${date:format=yyyy-MM-dd HH\:mm\:ss.ff}|${level}|${mdc:item=Caller}|${message}"" />
  </targets> 
  <rules>
    <logger name=""*"" minlevel=""Trace"" writeTo=""console,file"" />
  </rules>
</nlog>";


                // Assigning replaces any earlier configuration; no file name is given because the
                // XML comes from a string.
                LogManager.Configuration = new XmlLoggingConfiguration(XmlReader.Create(new StringReader(logConfig)), null);


                // A separate try lets a failed delete be logged while Configure still reports
                // success.
                try
                {
                    // Runs after the new configuration is applied, so GetLogFilePath resolves the
                    // new file target.
                    if (deleteExisting && File.Exists(Log2.GetLogFilePath()))
                    {
                        File.Delete(Log2.GetLogFilePath());
                    }
                }
                catch (Exception ex)
                {
                    // Logged through the configuration just applied.
                    Log2.LogException(ex, "Could not delete file.");
                }

                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }


        /// <summary>
        /// Repeated calls return at the guard without subscribing the echo handler again.
        /// </summary>
        public static void Initialize()
        {
            if (isInitialized)
                return;


            Subscribe(Console_NLog);    // echo messages to the console
            isInitialized = true;
        }


        /// <summary>
        /// Writes its own console format, timestamped when the handler runs rather than from
        /// LogEventArgs.Timestamp; any exception is swallowed so console trouble does not reach
        /// Log.
        /// </summary>
        private static void Console_NLog(LogEventArgs b)
        {
            try
            {
                string time = "";
                if (UseUtc) time = DateTimeExtensions.FormatTime(DateTime.UtcNow) + " > ";
                else time = DateTimeExtensions.FormatTime(DateTime.Now) + " > ";


                // NLOG: Console
                switch (b.Level)
                {
                    // Tags are padded to the same width, as in "[Note]  " against "[Trace] ", so
                    // the caller column lines up; a null Caller prints as empty text.
                    case LogLevel2.Trace:
                        Console.WriteLine(time + " [Trace] " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Debug:
                        Console.WriteLine(time + " [Debug] " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Note:
                        Console.WriteLine(time + " [Note]  " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Info:
                        Console.WriteLine(time + " [Info]  " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Warn:
                        Console.WriteLine(time + " [Warn]  " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Error:
                        Console.WriteLine(time + " [Error] " + b.Caller + " " + b.Message);
                        break;

                    case LogLevel2.Fatal:
                        Console.WriteLine(time + " [Fatal] " + b.Caller + " " + b.Message);
                        break;

                    default:
                        // Reached only by values outside the enum, such as a cast integer.
                        Console.WriteLine(time + " [???]   " + b.Caller + " " + b.Message);
                        break;
                }
            }
            catch 
            { }
        }


        // (CORE) LOG
        private static void Log(LogLevel2 type, LogCategory category, ModuleName moduleName, string message, Exception ex, string caller)
        {
            // Set before the try, so an error is recorded even if writing it fails.
            if (!HasErrorOccurred && (type == LogLevel2.Error || type == LogLevel2.Fatal))
                HasErrorOccurred = true;



            // Every failure below is caught, so logging does not throw back into the caller; with
            // throwExceptions on, NLog failures end here without output.
            try
            {
                // MAPPED DIAGNOSTICS CONTEXT
                MappedDiagnosticsContext.Set("ModuleName", moduleName);
                // NLog keeps these values per thread and the layouts in Configure print Caller, so
                // the Raw methods, which pass null, leave that column empty.
                MappedDiagnosticsContext.Set("Caller", caller);



                // LOG
                {
                    // NLog gets the caller's own message before the event path below may replace
                    // it.
                    WriteToNLog(type, category, message, ex);
                }



                // EVENT
                if (Logged != null)
                {
                    // Subscribers get only FormatException's text, without the custom message or
                    // stack trace, while NLog's Error path writes "[ message ] : " plus the whole
                    // exception.
                    if (ex != null) message = FormatException(ex);

                    // Timestamp is taken here in local time, after NLog has written the entry.
                    Logged?.Invoke(new LogEventArgs
                    {
                        Module = moduleName,
                        Message = message,
                        Level = type,
                        Category = category,
                        Timestamp = DateTime.Now,
                        Caller = caller
                    });
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Maps each level onto the NLog logger; the exception is used only at Error level, and an
        /// Error call with neither message nor exception writes nothing.
        /// </summary>
        private static void WriteToNLog(LogLevel2 type, LogCategory category, string message, Exception ex)
        {
            switch (type)
            {
                case LogLevel2.Trace:
                    logger.Trace(message);
                    break;

                case LogLevel2.Debug:
                    logger.Debug(message);
                    break;

                case LogLevel2.Note:
                    if (category == LogCategory.Warning) logger.Warn(message);
                    else                        logger.Info(message);
                    break;

                case LogLevel2.Info:
                    logger.Info(message);
                    break;

                case LogLevel2.Warn:
                    logger.Warn(message);
                    break;

                case LogLevel2.Error:
                    // With both, NLog receives "[ Could not delete file. ] : " followed by the
                    // exception's ToString, which includes its stack trace.
                    if (ex != null && message != null)
                        logger.Error("[ " + message + " ] : " + ex);
                    else if (ex != null)
                        logger.Error(ex);
                    else if (message != null)
                        logger.Error(message);
                    break;

                case LogLevel2.Fatal:
                    // Fatal writes only the message; any exception passed in is not included.
                    logger.Fatal(message);
                    break;
            }
        }


        // TRACE
        public static void Trace(string message = null)
        {
            // GetCaller(false) yields Type::Method of whoever called Trace, such as Worker::Run;
            // with no message that text doubles as the message, marking that the method was
            // reached.
            if (message == null)
            {
                string error = GetCaller(false);
                Log(LogLevel2.Trace, LogCategory.Standard, null, error, null, error);
            }
            else
            {
                Log(LogLevel2.Trace, LogCategory.Standard, null, message, null, GetCaller(false));
            }
        }


        public static void TraceModule(ModuleName moduleName, string message = null)
        {
            if (message == null)
            {
                string error = GetCaller(false);
                Log(LogLevel2.Trace, LogCategory.Standard, moduleName, error, null, error);
            }
            else
            {
                Log(LogLevel2.Trace, LogCategory.Standard, moduleName, message, null, GetCaller(false));
            }
        }


        /// <summary>
        /// No stack walk and a null caller; CallTimer writes its lines through here.
        /// </summary>
        public static void TraceRaw(string message)
        {
            Log(LogLevel2.Trace, LogCategory.Standard, null, message, null, null);
        }


        public static void TraceStart()
        {
            // The message becomes the caller name plus " - Start", such as Worker::Run - Start;
            // TraceEnd does the same with " - End".
            string error = GetCaller(false);
            Log(LogLevel2.Trace, LogCategory.Standard, null, error + " - Start", null, error);
        }


        public static void TraceEnd()
        {
            string error = GetCaller(false);
            Log(LogLevel2.Trace, LogCategory.Standard, null, error + " - End", null, error);
        }


        // DEBUG
        public static void DebugMessage(string message)
        {
            Log(LogLevel2.Debug, LogCategory.Standard, null, message, null, GetCaller(false));
        }


        public static void DebugRaw(string message)
        {
            Log(LogLevel2.Debug, LogCategory.Standard, null, message, null, null);
        }


        public static void DebugModule(ModuleName moduleName, string message)
        {
            Log(LogLevel2.Debug, LogCategory.Standard, moduleName, message, null, GetCaller(false));
        }


        /// <summary>
        /// Writes the same Note line interval times five, or once when interval is zero or
        /// negative, so interval 2 gives ten identical lines; the caller is resolved once before
        /// the loop.
        /// </summary>
        public static void WriteBanner(int interval, string message)
        {
            string method = GetCaller(false);

            int cnt = 1;
            // A product past int range wraps negative and the loop writes nothing.
            if (interval > 0) cnt = interval * 5;

            for (int i = 0; i < cnt; i++)
                Log(LogLevel2.Note, LogCategory.Banner, null, "Dbg> *** " + message + " ***", null, method);
        }


        /// <summary>
        /// Same as WriteBanner but without a caller.
        /// </summary>
        public static void WriteBannerRaw(int interval, string message)
        {
            int cnt = 1;
            if (interval > 0) cnt = interval * 5;

            for (int i = 0; i < cnt; i++)
                Log(LogLevel2.Note, LogCategory.Banner, null, "Dbg> *** " + message + " ***", null, null);
        }


        /// <summary>
        /// The caller keeps the DateTime? in a field and passes it by ref; a null timer is due at
        /// once and each write pushes it seconds ahead, so with 5 seconds, calls at 0 s, 3 s and 5
        /// s log at 0 s and 5 s.
        /// </summary>
        public static bool ThrottledDebug(ref DateTime? timer, double seconds, string message)
        {
            if (!IsTimerDue(ref timer, seconds))
                return false;

            Log(LogLevel2.Debug, LogCategory.Standard, null, message, null, GetCaller(false));
            return true;
        }


        public static bool ThrottledDebugRaw(ref DateTime? timer, double seconds, string message)
        {
            if (!IsTimerDue(ref timer, seconds))
                return false;

            // DebugRaw logs without a caller.
            DebugRaw(message);
            return true;
        }


        // NOTE
        public static void NoteCategory(LogCategory category, string message)
        {
            Log(LogLevel2.Note, category, null, message, null, GetCaller(false));
        }


        /// <summary>
        /// Note level with the Warning category, so NLog records it as Warn.
        /// </summary>
        public static void NoteWarning(string message)
        {
            Log(LogLevel2.Note, LogCategory.Warning, null, message, null, GetCaller(false));
        }


        public static void NoteNotImplemented()
        {
            Log(LogLevel2.Note, LogCategory.Warning, null, GetErrorText(ErrorCode.NotImplemented), null, GetCaller(false));
        }


        /// <summary>
        /// A non-empty caller replaces the stack walk.
        /// </summary>
        public static bool ThrottledNote(ref DateTime? timer, double seconds, LogCategory category, string message, byte allAtOnce = 0, string caller = null)
        {
            if (!IsTimerDue(ref timer, seconds))
                return false;

            Log(LogLevel2.Note, category, null, message, null, GetCaller(false, caller));
            return true;
        }


        public static bool ThrottledNoteWarning(ref DateTime? timer, double seconds, string message)
        {
            // The caller is resolved here and passed in, because a walk inside ThrottledNote would
            // name this method instead of its caller.
            return ThrottledNote(ref timer, seconds, LogCategory.Warning, message, 0, GetCaller(false));
        }


        /// <summary>
        /// A null timer starts at MinValue so the first call is due; zero or negative seconds make
        /// every call due.
        /// </summary>
        private static bool IsTimerDue(ref DateTime? timer, double seconds)
        {
            if (timer == null) timer = DateTime.MinValue;
            if (DateTime.Now < timer) return false;
            timer = DateTime.Now.AddSeconds(seconds);
            return true;
        }

        
        /// <summary>
        /// Unlike WriteBanner, this goes through NoteCategory, which walks the stack on every line
        /// and names this method as the caller.
        /// </summary>
        public static void WriteBannerDebug(int interval, string message)
        {
            int cnt = 1;
            if (interval > 0) cnt = interval * 5;

            for (int i = 0; i < cnt; i++)
                NoteCategory(LogCategory.Banner, "Dbg> *** " + message + " ***");
        }


        // INFO
        public static void Info(string message)
        {
            // Trace, Debug, Note and Info resolve the caller in the short Type::Method form.
            Log(LogLevel2.Info, LogCategory.Standard, null, message, null, GetCaller(false));
        }


        public static void InfoModule(ModuleName moduleName, string message)
        {
            Log(LogLevel2.Info, LogCategory.Standard, moduleName, message, null, GetCaller(false));
        }


        public static void InfoRaw(string message)
        {
            Log(LogLevel2.Info, LogCategory.Standard, null, message, null, null);
        }


        // WARNING
        public static void Warn(string message)
        {
            // Warn and Error levels use GetCaller(true): full type names plus the caller's caller,
            // such as App.Program::Main -> App.Worker::Run.
            Log(LogLevel2.Warn, LogCategory.Standard, null, message, null, GetCaller(true));
        }


        public static void WarnModule(ModuleName moduleName, string message)
        {
            Log(LogLevel2.Warn, LogCategory.Standard, moduleName, message, null, GetCaller(true));
        }


        public static void WarnRaw(string message)
        {
            Log(LogLevel2.Warn, LogCategory.Standard, null, message, null, null);
        }


        // ERROR
        public static void Error(string message)
        {
            Log(LogLevel2.Error, LogCategory.Standard, null, message, null, GetCaller(true));
        }


        public static void ErrorModule(ModuleName moduleName, string message)
        {
            Log(LogLevel2.Error, LogCategory.Standard, moduleName, message, null, GetCaller(true));
        }


        public static void ErrorRaw(string message)
        {
            Log(LogLevel2.Error, LogCategory.Standard, null, message, null, null);
        }


		// ERROR OR WARNING
		public static void ReportCondition(bool isWarning, string message)
		{
			// isWarning only picks the level; the caller form matches Warn and Error.
			if (isWarning) Log(LogLevel2.Warn, LogCategory.Standard, null, message, null, GetCaller(true));
			else Log(LogLevel2.Error, LogCategory.Standard, null, message, null, GetCaller(true));
		}


		public static void ReportConditionModule(ModuleName moduleName, bool isWarning, string message)
		{
            if (isWarning)  Log(LogLevel2.Warn, LogCategory.Standard, moduleName, message, null, GetCaller(true));
			else            Log(LogLevel2.Error, LogCategory.Standard, moduleName, message, null, GetCaller(true));
		}


        // EXCEPTION
        public static void LogException(Exception ex, string message = null)
        {
            // message may be null, in which case NLog receives the exception alone; subscribers
            // get FormatException's text either way.
            Log(LogLevel2.Error, LogCategory.Standard, null, message, ex, GetCaller(true));
        }


        public static void LogExceptionModule(ModuleName moduleName, Exception ex, string message = null)
        {
            Log(LogLevel2.Error, LogCategory.Standard, moduleName, message, ex, GetCaller(true));
        }


		// ERRORS
		[DebuggerStepThrough]
		private static string GetErrorText(ErrorCode error)
		{
            switch (error)
            {
                case ErrorCode.AlreadyExists:
                    return "Already exists.";

                case ErrorCode.AlreadySetup:
                    return "Already setup.";

                case ErrorCode.IncorrectParameters:
                    return "Incorrect parameters.";

                case ErrorCode.Disposed:
                    return "Disposed.";

                case ErrorCode.DoesNotExist:
                    return "Does not exist.";

                case ErrorCode.InternalError:
                    return "Internal error.";

                case ErrorCode.NeedsUpdating:
                    return "Needs updating.";

                case ErrorCode.NoAccess:
                    return "No access.";

                case ErrorCode.NoData:
                    return "No data.";

                case ErrorCode.NoMemory:
                    return "No memory.";

                case ErrorCode.NotImplemented:
                    return "Not implemented.";

                case ErrorCode.NotSupported:
                    return "Not supported.";

                case ErrorCode.NotTested:
                    return "Not tested.";

                case ErrorCode.NotValid:
                    return "Not valid.";

                case ErrorCode.NotVerified:
                    return "Not verified.";

                case ErrorCode.NotSetup:
                    return "Not setup.";

                case ErrorCode.ShouldNotGetHere:
                    return "Should not get here.";

                // Reached only by values outside the enum, such as a cast integer.
                default:
                    return "An unknown error occurred.";
            }
        }


        // ERROR
        public static void ReportCode(ErrorCode error)
        {
            // The caller is resolved here because a walk inside ErrorWithCaller would be one frame
            // deeper and name this method.
            ErrorWithCaller(null, GetErrorText(error), GetCaller(true));
        }


        public static void ReportCodeInModule(ModuleName moduleName, ErrorCode error)
        {
            ErrorWithCaller(moduleName, GetErrorText(error), GetCaller(true));
        }


        // (1) ERRORS
        public static void ReportAlreadyExists(ModuleName moduleName = null)
        {
            // Each Report method below logs its code's fixed text at Error level, with the caller
            // resolved in the public method.
            ErrorCodeWithCaller(moduleName, ErrorCode.AlreadyExists, GetCaller(true));
        }


        public static void ReportAlreadySetup(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.AlreadySetup, GetCaller(true));
        }


        public static void ReportIncorrectParameters(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.IncorrectParameters, GetCaller(true));
        }



        public static void ReportDoesNotExist(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.DoesNotExist, GetCaller(true));
        }


        public static void ReportDisposed(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.Disposed, GetCaller(true));
        }


        public static void ReportInternalError(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.InternalError, GetCaller(true));
        }


        public static void ReportNeedsUpdating(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NeedsUpdating, GetCaller(true));
        }


        public static void ReportNoAccess(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NoAccess, GetCaller(true));
        }


        public static void ReportNoData(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NoData, GetCaller(true));
        }


        public static void ReportNoMemory(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NoMemory, GetCaller(true));
        }


        public static void ReportNotImplemented(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotImplemented, GetCaller(true));
        }


        public static void ReportNotSupported(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotSupported, GetCaller(true));
        }


        public static void ReportNotTested(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotTested, GetCaller(true));
        }


        public static void ReportNotValid(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotValid, GetCaller(true));
        }


        public static void ReportNotVerified(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotVerified, GetCaller(true));
        }


        public static void ReportNotSetup(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.NotSetup, GetCaller(true));
        }


        public static void ReportShouldNotGetHere(ModuleName moduleName = null)
        {
            ErrorCodeWithCaller(moduleName, ErrorCode.ShouldNotGetHere, GetCaller(true));
        }


		/// <summary>
		/// Takes a caller computed earlier, so the name reflects the public method's caller rather
		/// than this helper's.
		/// </summary>
		private static void ErrorWithCaller(ModuleName moduleName, string message, string caller)
		{
			Log(LogLevel2.Error, LogCategory.Standard, moduleName, message, null, caller);
		}

    
        private static void ErrorCodeWithCaller(ModuleName moduleName, ErrorCode error, string caller)
		{
            Log(LogLevel2.Error, LogCategory.Standard, moduleName, GetErrorText(error), null, caller);
		}


        // (2) WARNINGS
        public static void ReportCodeOptions(ErrorCode error, byte allAtOnce = 0, string message = "")
        {
            // Logs at Warn level with only the code's fixed text, so it does not set
            // HasErrorOccurred.
            WarnWithCaller(null, GetErrorText(error), GetCaller(true));
        }


        public static void ReportCodeModuleOptions(ModuleName moduleName, ErrorCode error, byte allAtOnce = 0, string message = "")
        {
            WarnWithCaller(moduleName, GetErrorText(error), GetCaller(true));
        }


        public static void WarnAlreadySetup(ModuleName moduleName = null)
        {
            // The Warn methods mirror the Report ones at Warn level, leaving HasErrorOccurred
            // untouched.
            WarnCodeWithCaller(moduleName, ErrorCode.AlreadySetup, GetCaller(true));
        }


        public static void WarnNeedsUpdating(ModuleName moduleName = null)
        {
            WarnCodeWithCaller(moduleName, ErrorCode.NeedsUpdating, GetCaller(true));
        }


        public static void WarnNotImplemented(ModuleName moduleName = null)
        {
            WarnCodeWithCaller(moduleName, ErrorCode.NotImplemented, GetCaller(true));
        }


        public static void WarnNotSetup(ModuleName moduleName = null)
        {
            WarnCodeWithCaller(moduleName, ErrorCode.NotSetup, GetCaller(true));
        }


        public static void WarnNotTested(ModuleName moduleName = null)
        {
            WarnCodeWithCaller(moduleName, ErrorCode.NotTested, GetCaller(true));
        }


        private static void WarnWithCaller(ModuleName moduleName, string message, string caller)
        {
            Log(LogLevel2.Warn, LogCategory.Standard, moduleName, message, null, caller);
        }


        private static void WarnCodeWithCaller(ModuleName moduleName, ErrorCode error, string caller)
        {
            Log(LogLevel2.Warn, LogCategory.Standard, moduleName, GetErrorText(error), null, caller);
        }


        // EXIT
        public static bool Require(bool allGood, string message)
        {
            // Returns allGood unchanged, so callers can write if (!Log2.Require(ok, text)) return;
            // a failure is logged at Error level.
            if (allGood) return true;

            ErrorWithCaller(null, message, GetCaller(true));
            return false;
        }


        /// <summary>
        /// Logs at Fatal, which sets HasErrorOccurred, then throws a plain Exception, so control
        /// does not return normally to the caller.
        /// </summary>
        public static void Fatal(string message)
        {
            Log(LogLevel2.Fatal, LogCategory.Standard, null, "(Exit) " + message, null, GetCaller(true));
            throw new Exception("Exiting... [ " + message + " ]");
        }


        // ASSERT
        [DebuggerStepThrough]
        public static void Assert(bool good, string message = "")
        {
            // Logs at Fatal and throws only when good is false; the thrown message carries the
            // same text.
            if (good) return;

            Log(LogLevel2.Fatal, LogCategory.Standard, null, "(Assert) " + message, null, GetCaller(true));
            throw new Exception("Assert!   " + message);
        }


        [DebuggerStepThrough]
        public static void AssertCode(bool good, ErrorCode error)
        {
            if (good) return;

            Log(LogLevel2.Fatal, LogCategory.Standard, null, "(Assert) " + GetErrorText(error), null, GetCaller(true));
            throw new Exception("Assert!   " + GetErrorText(error));
        }


        // FUNCTION
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCaller(bool includeCaller, string caller = null)
        {
            // An explicit caller wins and skips the costly stack walk.
            if (StringExtensions.IsNotNullOrEmpty(caller)) return caller;

            // USE LOWER CALL STACK (resource intensive)
			// With caller: caller's caller & method (full names) when available .. else, class & method name
			try
			{
				if (includeCaller)
				{
					// Skipping two frames drops GetCaller and the Log2 method that called it, so
					// frame 0 is that method's caller; NoInlining keeps GetCaller a frame of its
					// own so the count holds.
					var st = new StackTrace(2, false);
					var sf = st.GetFrame(0);
                    var sf2 = st.GetFrame(1);

					var method = sf.GetMethod();
                    // Null when frame 0 is the top of the stack.
                    var method2 = sf2?.GetMethod();        // caller's caller

                    if (method2 != null)
                    {
                        // The caller's caller comes first, such as App.Program::Main ->
                        // App.Worker::Run.
                        return method2.DeclaringType.FullName + "::" + method2.Name + " -> " + method.DeclaringType.FullName + "::" + method.Name;
                    }

                    return method.DeclaringType.FullName + "::" + method.Name;
				}
				else
				{
					// Same two-frame skip, but with only the short type name, such as Worker::Run.
					var sf = new StackTrace(2, false).GetFrame(0);
					var method = sf.GetMethod();

					return method.DeclaringType.Name + "::" + method.Name;
				}
			}
			catch (Exception)
			{
				// Any failure, such as a frame whose method has no declaring type, yields "??"
				// instead of an exception.
				return "??";
			}
        }


		// CONVERSIONS
		[DebuggerStepThrough]
		public static string FormatException(Exception ex)
		{
			// Keeps only message texts from the exception and one level of inner exception, with
			// no stack trace: outer "Load failed" with inner "File missing" gives "[ Load failed ]
			// - [ File missing ]".
			var message = "";

			// ex must not be null since its Message is read first; Log only calls this when ex is
			// set, and an empty outer message contributes nothing.
			if (ex.Message.Length > 0)
				message += "[ " + ex.Message + " ]";
                
			// An inner exception with an empty message adds nothing, and deeper inner exceptions
			// are never read.
			if (ex.InnerException != null && ex.InnerException.Message.Length > 0)
			{
				if (ex.Message.Length > 0) message += " - ";
				message += "[ " + ex.InnerException.Message + " ]";
			}

			return message;
		}
    }
}
