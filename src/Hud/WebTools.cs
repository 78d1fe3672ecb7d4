/*
 * Provides HTTP helpers around WebClient and HttpWebRequest. DataDownloader runs one polled
 * download per instance: StartDownload arms a timeout timer and starts an async fetch, then either
 * the completion handler or the timer marks it finished, and callers poll GetStatus or
 * HasCompleted2 before reading the bytes with GetData2 or its text and line forms. WebHelper and
 * TextDownloader give awaitable string, JSON, file and POST calls that log failures and return
 * null or false instead of throwing, adding TLS 1.2 to the process-wide protocol set before their
 * requests. Base32 converts bytes to and from a 32-character alphabet with '=' padding.
 */
namespace Hud
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using App;

    //
    public class DataDownloader : WebClient
    {
        /// <summary>
        /// One-shot timer armed by StartDownload; set to null when it fires or when
        /// FinishDownloading disarms it.
        /// </summary>
        private Timer timeoutTimer;
        /// <summary>
        /// Upper limit on accepted payload size in bytes; 0 or less means no limit, since the size
        /// check only runs when it is positive.
        /// </summary>
        private int maxBytes;
        /// <summary>
        /// Chooses the ErrorMessage text stored on failure: the exception's own message when true,
        /// a generic "No response received." when false. The error is logged either way.
        /// </summary>
        private bool logError;
        /// <summary>
        /// Payload of the last successful download; cleared by each StartDownload and set only
        /// after every check in the completion handler passes.
        /// </summary>
        private byte[] returnData;
        /// <summary>
        /// Created only when timeDownload is requested; stopped and released by the first
        /// completion that gets past the exit and finished checks.
        /// </summary>
        private Log2.CallTimer callTimer;
        public string Url;
        /// <summary>
        /// These flags are the whole download state read by GetStatus. IsDownloading and IsFinished
        /// are moved by StartDownload and FinishDownloading, while WasCancelled and HadError record
        /// why a finished download produced no data.
        /// </summary>
        public bool IsDownloading;
        public bool IsFinished;
        public bool HadError;
        public bool WasCancelled;
        public string ErrorMessage;
        /// <summary>
        /// Once set by Shutdown it is never cleared, so the instance refuses new downloads and
        /// ignores any later completions.
        /// </summary>
        public bool IsExiting;

        /// <summary>
        /// Negative values are terminal failure or exit states, zero and positive the normal
        /// progression; GetStatus derives the value from the flags rather than storing it.
        /// </summary>
        public enum DownloadStatus
        {
            Invalid = -1,
            Cancelled = -2,
            Failed = -3,
            Exiting = -4,
            NotStarted = 0,
            InProgress = 1,
            Completed = 2
        }

        /// <summary>
        /// The completion handler is attached once here, so every later StartDownload on the same
        /// instance reports through it. The url parameter only fills Url and labels the call timer.
        /// </summary>
        public DataDownloader(int maxDataBytes = 0, bool logErrors = true, string url = null, bool timeDownload = false)
        {
            maxBytes = maxDataBytes;
            logError = logErrors;
            Url = url;
            if (timeDownload)
                callTimer = new Log2.CallTimer(StringExtensions.IsNotNullOrEmpty(url) ? url : "DD", null, false, 0);
            WebHelper.EnableTls12();
            DownloadDataCompleted += new DownloadDataCompletedEventHandler(HandleDownloadDataCompleted);
        }

        /// <summary>
        /// Finalization only raises the IsExiting flag; it does not cancel a running request.
        /// </summary>
        ~DataDownloader()
        {
            Shutdown();
        }

        /// <summary>
        /// Returns true once the request is queued, not when it finishes; duration is the timeout
        /// in seconds. The result flags are reset first so a reused instance does not report the
        /// previous download's outcome.
        /// </summary>
        public bool StartDownload(string urlText, int duration)
        {
            if (IsExiting)
            {
                Log2.Error("We are exiting.");
                return false;
            }
            if (urlText == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            if (!urlText.StartsWith("http://") && !urlText.StartsWith("https://"))
            {
                Log2.Error("Bad url: " + urlText);
                return false;
            }
            try
            {
                // Clear things.
                IsFinished = false;
                WasCancelled = false;
                HadError = false;
                ErrorMessage = null;
                returnData = null;

                // Set things.
                timeoutTimer = new Timer(HandleTimeoutTimer, null, (long)duration * 1000, Timeout.Infinite);
                IsDownloading = true;

                // Start downloading.
                DownloadDataAsync(new Uri(urlText));

                // Woop!
                return true;
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                // If creating the Uri or starting the request throws, the download is marked
                // finished and the timeout timer disarmed so it cannot fire later.
                FinishDownloading(true);
                return false;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timeout elapses. If the download already finished
        /// it does nothing; otherwise it cancels the request and marks it cancelled and finished.
        /// Because IsFinished is then set, the completion event raised by the cancellation is
        /// dropped by the handler's IsFinished check.
        /// </summary>
        private void HandleTimeoutTimer(object p)
        {
            timeoutTimer = null;
            if (IsFinished)
                return;
            CancelAsync();
            WasCancelled = true;
            // Passes false because the timer has already fired and timeoutTimer was cleared just
            // above.
            FinishDownloading(false);
        }

        /// <summary>
        /// Moves the state to finished; changing the timer to Infinite disarms it so it cannot fire
        /// after the result is in.
        /// </summary>
        private void FinishDownloading(bool cancelTimeoutTimer = true)
        {
            IsFinished = true;
            IsDownloading = false;
            if (cancelTimeoutTimer && timeoutTimer != null)
            {
                timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                timeoutTimer = null;
            }
        }

        /// <summary>
        /// Reading e.Result throws when the download failed or was cancelled, so those outcomes
        /// arrive through the catch branch as an exception.
        /// </summary>
        private void HandleDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                HandleDownloadDataCompleted(e.Result, e.Cancelled, e.Error, null);
            }
            catch (Exception ex)
            {
                HandleDownloadDataCompleted(null, false, ex, null);
            }
        }

        /// <summary>
        /// Processes an outcome only once: the IsExiting and IsFinished checks drop results after
        /// shutdown or after the timeout already finished the download. The checks then run in
        /// order (cancelled, exception, error text, size, empty), and the first match sets the
        /// flags and returns. Only data passing all of them is stored.
        /// </summary>
        private void HandleDownloadDataCompleted(byte[] data, bool wasCancelled, Exception error, string errorText)
        {
            // Check for exit.
            if (IsExiting)
                return;

            // Check whether we should get out of here.
            if (IsFinished)
                return;

            // Clean things.
            FinishDownloading(true);
            if (callTimer != null)
            {
                callTimer.Stop(null, null, 0, "FinishedDownloading");
                callTimer = null;
            }

            // Have we been cancelled?
            if (wasCancelled)
            {
                Log2.Warn("Download was cancelled.");
                WasCancelled = true;
                return;
            }

            // Was there an error?
            if (error != null)
            {
                HadError = true;
                if (logError)
                {
                    if (StringExtensions.IsNotNullOrEmpty(error.Message))
                    {
                        Log2.Error("Error during download: " + error.Message);
                        ErrorMessage = error.Message;
                    }
                    else
                    {
                        Log2.Error("Unspecified error during download: " + error);
                        ErrorMessage = "An error occurred while downloading.";
                    }
                }
                else
                {
                    Log2.Error("Error during download: " + error);
                    ErrorMessage = "No response received.";
                }
                return;
            }

            // Was there an error given?
            if (errorText != null)
            {
                HadError = true;
                if (logError)
                {
                    Log2.Error("Error during download: " + errorText);
                    ErrorMessage = error.Message;
                }
                else
                {
                    Log2.Error("Error during download: " + errorText);
                    ErrorMessage = "No response received.";
                }
                return;
            }

            // Check for size.
            if (maxBytes > 0 && data.Length > maxBytes)
            {
                Log2.Error("Too much data downloaded (" + data.Length + " > " + maxBytes + ").");
                HadError = true;
                ErrorMessage = "Too much data downloaded.";
                return;
            }

            // Check for data.
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data received.");
                HadError = true;
                ErrorMessage = "No data received.";
                return;
            }

            // Save data.
            returnData = data;
        }

        /// <summary>
        /// Derived purely from the flags in priority order. Exit comes first, then not started
        /// (neither finished nor downloading), then in progress. For finished downloads, cancelled
        /// wins over failed, which wins over completed.
        /// </summary>
        public DownloadStatus GetStatus()
        {
            if (IsExiting)
                return DownloadStatus.Exiting;
            if (!IsFinished && !IsDownloading)
                return DownloadStatus.NotStarted;
            if (!IsFinished)
                return DownloadStatus.InProgress;
            if (WasCancelled)
                return DownloadStatus.Cancelled;
            if (HadError)
                return DownloadStatus.Failed;
            return DownloadStatus.Completed;
        }

        /// <summary>
        /// Returns true whenever polling should stop, including after shutdown or when no download
        /// was ever started; the log lines tell those cases apart from a real finish.
        /// </summary>
        public bool HasCompleted2()
        {
            if (IsExiting)
            {
                Log2.Warn("HasCompleted() called when exiting.");
                return true;
            }
            if (!IsFinished && !IsDownloading)
            {
                Log2.Error("Not doing anything.");
                return true;
            }
            return IsFinished;
        }

        /// <summary>
        /// Returns the stored payload only after a successful download, and null while downloading
        /// or after a failed, cancelled or never-run download. The array itself is returned, not a
        /// copy.
        /// </summary>
        public byte[] GetData2()
        {
            if (IsDownloading)
            {
                Log2.Error("GetData() called when downloading.");
                return null;
            }
            if (returnData == null)
            {
                Log2.Error("No data");
                return null;
            }
            return returnData;
        }

        public string GetDataAsText2()
        {
            if (IsDownloading)
            {
                Log2.Error("GetDataAsText() called when downloading.");
                return null;
            }

            if (returnData == null)
            {
                Log2.Error("No data");
                return null;
            }
            try
            {
                // Decodes as UTF-8 regardless of any charset the server sent.
                string text = Encoding.UTF8.GetString(returnData);
                if (text == null)
                {
                    Log2.Error("Could not convert data to text.");
                    return null;
                }
                return text;
            }
            catch (Exception ex)
            {
                Log2.Error("Data conversion problem:");
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// Splits on CRLF, CR or LF; CRLF is listed first so a Windows line end counts as one
        /// break. None keeps empty lines, so "a\r\n\r\nb" yields three entries: "a", "", "b".
        /// </summary>
        public string[] GetDataLines()
        {
            var text = GetDataAsText2();
            if (StringExtensions.IsNullOrEmpty(text))
                return null;
            try
            {
                return text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// Only sets the flag; a running request keeps going, but its completion is ignored.
        /// </summary>
        public void Shutdown()
        {
            IsExiting = true;
        }
    }





    //
    public class TimeoutWebClient : WebClient
    {
        /// <summary>
        /// Request timeout in milliseconds, applied to each request the client creates.
        /// </summary>
        private int _timeout;

        /// <summary>
        /// Seconds are converted to milliseconds and truncated, so 2.5 gives 2500 and the default
        /// gives 30000.
        /// </summary>
        public TimeoutWebClient(double timeoutSeconds = 30.0f)
        {
            var ts = (int)(timeoutSeconds * 1000.0);
            SetTimeout(ts);
        }

        /// <summary>
        /// WebClient exposes no timeout of its own, so it is set on each request as it is created.
        /// A SetTimeout call affects only requests created afterwards.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var wr = base.GetWebRequest(address);
            wr.Timeout = GetTimeout();
            return wr;
        }

        public int GetTimeout()
        {
            return _timeout;
        }

        public void SetTimeout(int value)
        {
            _timeout = value;
        }
    }

    //
    public static class WebHelper
    {
        /// <summary>
        /// ORs TLS 1.2 into the process-wide ServicePointManager settings, keeping protocols
        /// already enabled. Being global, this and Expect100Continue affect every later connection
        /// in the process. Failures are logged, not thrown.
        /// </summary>
        public static void EnableTls12()
        {
            try
            {
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
            }
        }

        /// <summary>
        /// Returns null on any failure, including an invalid address or a timeout; both catch
        /// branches log and return null in the same way.
        /// </summary>
        public static async Task<string> DownloadStringAsync(string address, double timeoutSeconds = 30.0f)
        {
            try
            {
                EnableTls12();
                using (var client = new TimeoutWebClient(timeoutSeconds))
                {
                    return await client.DownloadStringTaskAsync(new Uri(address));
                }
            }
            catch (WebException ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// An empty body is treated like a failure and yields null; splitting follows the same
        /// CRLF, CR, LF rule as DataDownloader.GetDataLines.
        /// </summary>
        public static async Task<string[]> DownloadLinesAsync(string address, double timeoutSeconds = 30.0f)
        {
            var result = await DownloadStringAsync(address, timeoutSeconds);
            if (StringExtensions.IsNullOrEmpty(result))
                return null;
            try
            {
                return result.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// Blocking call. isValid reports whether the request and parse succeeded. For HTTP error
        /// statuses the method still tries to parse the error body as JSON and returns it with
        /// isValid false, so a non-null result alone does not mean success.
        /// </summary>
        public static JObject DownloadJson(string address, out bool isValid, bool showError = true, double timeoutSeconds = 30.0f)
        {
            isValid = true;
            EnableTls12();
            try
            {
                using (TimeoutWebClient wc = new TimeoutWebClient(timeoutSeconds))
                {
                    return JObject.Parse(wc.DownloadString(address));
                }
            }
            catch (WebException ex)
            {
                isValid = false;
                if (showError)
                    Log2.LogException(ex, null);
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    if (showError)
                        Log2.Error("--> Code: " + ((HttpWebResponse)(ex.Response)).StatusCode);
                    if (showError)
                        Log2.Error("--> Description: " + ((HttpWebResponse)(ex.Response)).StatusDescription);
                    try
                    {
                        // Any failure reading or parsing the error body is swallowed, and the
                        // method falls through to return null.
                        using (var resp = new StreamReader(ex.Response.GetResponseStream()))
                            return JObject.Parse(resp.ReadToEnd());
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                isValid = false;
                if (showError)
                    Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// percentage and bytesReceived come from WebClient's progress event; totalBytesToReceive
        /// is null when the server gave no length.
        /// </summary>
        public delegate void DownloadProgressCallback(int percentage, long bytesReceived, long? totalBytesToReceive);
        public delegate void DownloadCompletedCallback(bool succeeded, string errorText);
        /// <summary>
        /// Process-wide guard allowing one DownloadFile at a time; cleared in the completion
        /// handler or when starting the download fails.
        /// </summary>
        private static bool m_downloadingFileNow;

        /// <summary>
        /// Starts an asynchronous download to localPath and returns true once it is queued; the
        /// outcome arrives later through downloadCompletedCallback. It returns false, with no
        /// callback, when another download is running or starting fails. The default timeout is
        /// 1800 seconds.
        /// </summary>
        public static bool DownloadFile(
                    string url,
                    string localPath,
                    DownloadProgressCallback downloadProgressCallback,
                    DownloadCompletedCallback downloadCompletedCallback,
                    long expectedSize = 0,
                    double timeoutSeconds = 1800.0f)
        {
            if (m_downloadingFileNow)
            {
                Log2.Error("Already a download in progress.");
                return false;
            }
            EnableTls12();
            try
            {
                m_downloadingFileNow = true;
                using (TimeoutWebClient wc = new TimeoutWebClient(timeoutSeconds))
                {
                    wc.DownloadProgressChanged += (s, e) =>
                    {
                        long? totalBytesToReceive = null;
                        // WebClient reports -1 when the response carries no content length.
                        if (e.TotalBytesToReceive > 0) // not -1
                            totalBytesToReceive = e.TotalBytesToReceive;
                        downloadProgressCallback?.Invoke(e.ProgressPercentage, e.BytesReceived, totalBytesToReceive);
                    };
                    // Checks run in order (cancelled, error, missing file, short file), and the
                    // first failure decides the message. The guard is cleared first, so the
                    // callback may start another download.
                    wc.DownloadFileCompleted += (s, e) =>
                    {
                        m_downloadingFileNow = false;
                        bool downloadFailed = false;
                        string downloadFailedText = null;
                        if (e.Cancelled)
                        {
                            downloadFailedText = "The download was cancelled.";
                            downloadFailed = true;
                        }
                        if (!downloadFailed && e.Error != null)
                        {
                            Log2.LogException(e.Error, null);
                            downloadFailedText = "There was a problem downloading the file.";
                            downloadFailed = true;
                        }
                        if (!downloadFailed && !File.Exists(localPath))
                        {
                            downloadFailedText = "The file downloaded could not be saved.";
                            downloadFailed = true;
                        }
                        // Only a file smaller than expectedSize fails, and the check is skipped
                        // when the size cannot be read. For example, with 1000 expected, 900 bytes
                        // on disk fails and 1200 passes.
                        if (!downloadFailed && expectedSize > 0)
                        {
                            var actualSize = GetFileSize(localPath);
                            if (actualSize != null)
                                if (actualSize < expectedSize)
                                {
                                    downloadFailedText = "There was a problem downloading the file.";
                                    downloadFailed = true;
                                }
                        }
                        downloadCompletedCallback?.Invoke(!downloadFailed, downloadFailedText);
                    };
                    wc.DownloadFileAsync(new Uri(url), localPath);
                    return true;
                }
            }
            catch (WebException ex)
            {
                Log2.LogException(ex, null);
                m_downloadingFileNow = false;
                return false;
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                m_downloadingFileNow = false;
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the path is invalid or the file is missing or
        /// inaccessible.
        /// </summary>
        public static long? GetFileSize(string path)
        {
            try
            {
                var fi = new FileInfo(path);
                return fi.Length;
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

    }




    //
    public static class TextDownloader
    {
        /// <summary>
        /// Sends a plain GET and returns the whole body as text, or null after logging any failure.
        /// This includes HTTP error statuses, which GetResponseAsync raises as WebException.
        /// </summary>
        public static async Task<string> GetTextAsync(string urlText)
        {
            try
            {
                if (StringExtensions.IsNullOrEmpty(urlText))
                {
                    Log2.ReportIncorrectParameters(null);
                    return null;
                }
                WebHelper.EnableTls12();
                var request = (HttpWebRequest)WebRequest.Create(new Uri(urlText));
                request.Method = "GET";
                System.Net.WebResponse response = await request.GetResponseAsync();
                return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// Encodes the text as ASCII, so characters outside ASCII are sent as '?', then posts it
        /// through PostJsonAsync with JSON content headers.
        /// </summary>
        public static async Task<string> PostTextAsync(string urlText, string text)
        {
            try
            {
                if (StringExtensions.IsNullOrEmpty(urlText))
                {
                    Log2.ReportIncorrectParameters(null);
                    return null;
                }
                if (StringExtensions.IsNullOrEmpty(text))
                {
                    Log2.Error("No text.");
                    return null;
                }
                WebHelper.EnableTls12();
                var binData = Encoding.ASCII.GetBytes(text);
                if (binData == null)
                    return null;
                return await PostJsonAsync(urlText, binData);
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }

        /// <summary>
        /// The body is written to the request stream before the response is requested; the response
        /// is then read to the end and returned as text, or null after logging any failure.
        /// </summary>
        public static async Task<string> PostJsonAsync(string urlText, byte[] data)
        {
            try
            {
                if (StringExtensions.IsNullOrEmpty(urlText))
                {
                    Log2.ReportIncorrectParameters(null);
                    return null;
                }
                if (data == null || data.Length == 0)
                {
                    Log2.Error("No data.");
                    return null;
                }
                WebHelper.EnableTls12();
                var request = (HttpWebRequest)WebRequest.Create(new Uri(urlText));
                request.Accept = "application/json";
                request.ContentType = "application/json";
                request.Method = "POST";
                using (var stream = await request.GetRequestStreamAsync())
                {
                    stream.Write(data, 0, data.Length);
                    var response = await request.GetResponseAsync();
                    return new StreamReader(response.GetResponseStream()).ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, null);
                return null;
            }
        }
    }






    /// <summary>
    /// Converts between bytes and text at 5 bits per character, where a character's index in
    /// Alphabet is its value.
    /// </summary>
    public static class Base32
    {
        /// <summary>
        /// Holds 32 characters, so valid values are 0 to 31; filled by the static constructor.
        /// </summary>
        public static readonly char[] Alphabet;

        /// <summary>
        /// Throws ArgumentNullException for null or empty input, and ArgumentException for any
        /// character outside Alphabet, which matches case-sensitively; trailing '=' padding is
        /// stripped first.
        /// </summary>
        public static byte[] Decode(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException("input");
            }

            input = input.TrimEnd('='); //remove padding characters
            // Bits left over below a whole byte are dropped: 8 characters give 40 bits, or 5
            // bytes, while 7 characters give 35 bits, truncated to 4 bytes.
            int byteCount = input.Length * 5 / 8; //this must be TRUNCATED
            byte[] returnArray = new byte[byteCount];

            byte curByte = 0, bitsRemaining = 8;
            int mask = 0, arrayIndex = 0;

            foreach (char c in input)
            {
                int cValue = CharToValue(c);

                // curByte fills from its top bits down, and bitsRemaining counts its free low
                // bits. The first character fills the top 5 bits and leaves 3. The second gives
                // its top 3 bits to finish the byte, and its low 2 bits start the next byte,
                // leaving 6 free.
                if (bitsRemaining > 5)
                {
                    mask = cValue << (bitsRemaining - 5);
                    curByte = (byte)(curByte | mask);
                    bitsRemaining -= 5;
                }
                else
                {
                    mask = cValue >> (5 - bitsRemaining);
                    curByte = (byte)(curByte | mask);
                    returnArray[arrayIndex++] = curByte;
                    curByte = (byte)(cValue << (3 + bitsRemaining));
                    bitsRemaining += 3;
                }
            }

            //if we didn't end with a full byte
            if (arrayIndex != byteCount)
            {
                returnArray[arrayIndex] = curByte;
            }

            return returnArray;
        }

        /// <summary>
        /// Throws for null or empty input. Output length rounds up to whole 8-character groups: 1
        /// byte gives 2 data characters plus 6 '=', 5 bytes give exactly 8, and 6 bytes give 16.
        /// </summary>
        public static string Encode(byte[] input)
        {
            if (input == null || input.Length == 0)
            {
                throw new ArgumentNullException("input");
            }

            int charCount = (int)Math.Ceiling(input.Length / 5d) * 8;
            char[] returnArray = new char[charCount];

            byte nextChar = 0, bitsRemaining = 5;
            int arrayIndex = 0;

            foreach (byte b in input)
            {
                // bitsRemaining is how many bits nextChar still needs. Each byte's top bits finish
                // it, and when fewer than 4 are needed, at least 5 bits of that byte remain, so a
                // second whole character is taken from its middle.
                nextChar = (byte)(nextChar | (b >> (8 - bitsRemaining)));
                returnArray[arrayIndex++] = ValueToChar(nextChar);

                if (bitsRemaining < 4)
                {
                    nextChar = (byte)((b >> (3 - bitsRemaining)) & 31);
                    returnArray[arrayIndex++] = ValueToChar(nextChar);
                    bitsRemaining += 5;
                }

                bitsRemaining -= 3;
                nextChar = (byte)((b << bitsRemaining) & 31);
            }

            //if we didn't end with a full char
            if (arrayIndex != charCount)
            {
                returnArray[arrayIndex++] = ValueToChar(nextChar);
                while (arrayIndex != charCount)
                {
                    returnArray[arrayIndex++] = '='; //padding
                }
            }

            return new string(returnArray);
        }

        /// <summary>
        /// Linear search over the 32 characters; any character not found throws.
        /// </summary>
        private static int CharToValue(char c)
        {
            for (int i = 0; i < Alphabet.Length; i++)
            {
                if (c == Alphabet[i])
                {
                    return i;
                }
            }

            throw new ArgumentException("Character '" + c + "' is not a Base32 character.", "c");
        }

        /// <summary>
        /// Maps a 5-bit value to its character; values of 32 or more throw.
        /// </summary>
        private static char ValueToChar(byte b)
        {
            if (b < 0 || b >= Alphabet.Length)
            {
                throw new ArgumentException("Byte " + b + " is not a value Base32 value.", "b");
            }
            return Alphabet[b];
        }

        /// <summary>
        /// Runs before Alphabet is first used, so Decode and Encode always see it filled.
        /// </summary>
        static Base32()
        {
            Alphabet = "ABCDEFGHIJKMNPQRSTUVWXYZ23456789".ToCharArray();
        }
    }
}
