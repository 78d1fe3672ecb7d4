/*
 * Checks a server for a newer version of one of several games, shows the answer in the UI, and
 * downloads and opens an update on the Mac. CheckForUpdate calls SetProgramInfo to build the query
 * and FetchUpdateResult to get the reply and any download link, then fills an UpdateInfo that
 * ShowVersionLabel, AnimateUpdateButton and ShowUpdateDialog display. A choice in the dialog
 * either opens a customer login page or, through a popup, calls DownloadFile. DownloadFile polls
 * ProcessDownload while BeginFileDownload streams the file into a part file, and the nested
 * handler classes report progress and completion back through shared static fields. downloadState
 * carries a download through its steps, and because all state is static, every call works on the
 * same fields.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using AppKit;
using Engine;

namespace Core
{
    public static class UpdateManager
    {
        /// <summary>
        /// Carries a success flag and a message: on success the text to show the user, on failure
        /// the error text.
        /// </summary>
        public delegate void DownloadCompletedHandler(bool success, string message);

        public delegate void DownloadProgressCallback(int percent, long bytesReceived, long? totalBytes);

        /// <summary>
        /// SetProgramInfo has a name only for the game entries; None and the Reserved values make
        /// it log and return false, so no check runs for them.
        /// </summary>
        public enum ProgramId : int
        {
            None = 0,
            Asteroids = 1,
            Balls = 2,
            Bugs = 3,
            Cribbage = 4,
            Cubes = 5,
            Cheveree = 6,
            Hearts = 7,
            Micropul = 8,
            Reversi = 9,
            Rummy = 10,
            Solitaire = 11,
            Sudoku = 12,
            TTPro = 13,
            Vroom = 14,
            Reserved15 = 15,
            EBookReader = 16,
            Reserved17 = 17,
            Reserved18 = 18,
            Minesweeper = 19,
            Reserved99 = 99,
        }

        /// <summary>
        /// SetProgramInfo gives only Trial, Extra1 and Extra2 their own program_type; every other
        /// value, Unset and Edition4 to Edition12 included, is sent as Full.
        /// </summary>
        public enum EditionType : int
        {
            Unset = -1,
            Trial = 0,
            Full = 1,
            Extra1 = 2,
            Extra2 = 3,
            Edition4 = 4,
            Edition5 = 5,
            Edition6 = 6,
            Edition7 = 7,
            Edition8 = 8,
            Edition9 = 9,
            Edition10 = 10,
            Edition11 = 11,
            Edition12 = 12,
        }

        /// <summary>
        /// Result of one update check. IsOutOfDate is set only when the server reply says so, and
        /// CheckForUpdate fills at most one of CustLoginUrl and DirectDownloadUrl, though the
        /// dialog code also handles both being set.
        /// </summary>
        public class UpdateInfo
        {
            public bool IsOutOfDate = false;
            public string ChangeLog = null;
            public string DirectDownloadUrl = null;
            public string UpgradeMessage = null;
            public string CustLoginUrl = null;
        }

        /// <summary>
        /// One shared instance whose methods are bound once into the static delegate caches, so
        /// every download reuses the same delegates; its methods write their results into
        /// UpdateManager's static fields.
        /// </summary>
        [System.Serializable()]
        private sealed class DownloadHandlers
        {
            public static readonly UpdateManager.DownloadHandlers Instance = new UpdateManager.DownloadHandlers();
            public static App.DesktopHelper.ExitCallback ProgressHandlerCache = null;
            public static UpdateManager.DownloadProgressCallback ProgressDelegateCache = null;
            public static UpdateManager.DownloadCompletedHandler CompletedDelegateCache = null;

            public DownloadHandlers()
            {
            }

            internal void StartDefaultDownload()
            {
                // A null link makes DownloadFile reuse the downloadLink stored by the last update
                // check, and true runs it with the progress window.
                UpdateManager.DownloadFile(null, true);
            }

            internal void ReportProgress(int percent, long bytesReceived, System.Nullable<long> totalBytes)
            {
                string progressText;
                // Shows a percentage when percent is positive or the total size is known;
                // otherwise it shows the bytes received so far, formatted as a size.
                if (percent > 0 || totalBytes != null)
                {
                    progressText = percent.ToString() + "%";
                }
                else
                {
                    progressText = App.DesktopHelper.FormatByteSize(bytesReceived, 1);
                }
                // Only writes while the progress window is open and has a text slot;
                // progressTextIndex is -1 outside the modal run in DownloadFile.
                if (UpdateManager.progressWindow != null && UpdateManager.progressWindow.IsWindowOpen() & UpdateManager.progressTextIndex >= 0)
                {
                    string message;
                    if (UpdateManager.downloadFileName != null)
                    {
                        // hasExplicitLink is passed as useFullName, so a download started with an
                        // explicit link is named with the full edition title.
                        message = "Downloading " + UpdateManager.GetProgramDisplayName(UpdateManager.hasExplicitLink) + " (" + progressText + ") ...";
                    }
                    else
                    {
                        message = "Downloading (" + progressText + ") ...";
                    }
                    UpdateManager.progressWindow.SetButtonText(UpdateManager.progressTextIndex, message);
                }
            }

            /// <summary>
            /// Setting downloadState to 10 or 3 here makes ProcessDownload return false, which ends
            /// the polling in DownloadFile.
            /// </summary>
            internal void ReportCompletion(bool success, string message)
            {
                if (success == true)
                {
                    UpdateManager.downloadState = 10;
                    UpdateManager.completionMessage = message;
                }
                else
                {
                    UpdateManager.errorMessage = message;
                    // A failed transfer can leave the part file behind, so it is removed before
                    // the state is marked as an error.
                    if (App.StringExtensions.IsNotNullOrEmpty(UpdateManager.partFilePath) && Hud.DataFile.FileExists(UpdateManager.partFilePath, false) == true)
                    {
                        Hud.DataFile.DeleteFile(UpdateManager.partFilePath, true);
                    }
                    UpdateManager.downloadState = 3;
                }
            }
        }

        /// <summary>
        /// Keeps the paths chosen after a finished download so the completion popup's exit callback
        /// can reveal them later through OpenDownloadedFile.
        /// </summary>
        private sealed class AppInstaller
        {
            /// <summary>
            /// Path of the .app expected beside a downloaded zip; null when the download was not a
            /// zip.
            /// </summary>
            public string InstallPath = null;
            /// <summary>
            /// True when that .app folder already existed before the zip was opened.
            /// </summary>
            public bool IsAppBundle = false;

            public AppInstaller()
            {
            }

            internal void InstallDownloaded()
            {
                UpdateManager.OpenDownloadedFile(InstallPath, IsAppBundle);
            }
        }

        /// <summary>
        /// Wraps the URL so the fetch can be handed as a method to AsyncRunner.RunSync in
        /// FetchUpdateResult.
        /// </summary>
        private sealed class UpdateCheckRequest
        {
            public string Url = null;

            public UpdateCheckRequest()
            {
            }

            internal System.Threading.Tasks.Task<string> FetchLatestVersion()
            {
                return Hud.WebHelper.DownloadStringAsync(Url, 10.0);
            }
        }

        /// <summary>
        /// Per-download state: forwards progress to the caller's callback and, when the transfer
        /// finishes, turns the part file into the final file.
        /// </summary>
        private sealed class DownloadProgressHandler
        {
            /// <summary>
            /// Set by BeginFileDownload to the cached ReportProgress delegate.
            /// </summary>
            public UpdateManager.DownloadProgressCallback ProgressCallback;
            public string PartFilePathValue;
            public UpdateManager.DownloadCompletedHandler CompletedCallback = null;
            /// <summary>
            /// Folder the part file and the final file live in, chosen by BeginFileDownload.
            /// </summary>
            public string FolderPath;
            /// <summary>
            /// Phrase naming that folder, used in the completion message.
            /// </summary>
            public string FolderDescription;

            public DownloadProgressHandler()
            {
            }

            internal void OnProgress(int percent, long bytesReceived, System.Nullable<long> totalBytes)
            {
                if (ProgressCallback != null)
                {
                    ProgressCallback(percent, bytesReceived, totalBytes);
                }
            }

            /// <summary>
            /// Checks run in order: transfer failure, cancellation, missing target name, then the
            /// move; each failing step deletes the part file so no partial file is left.
            /// </summary>
            internal void OnFinished(bool success, string message)
            {
                if (success == false)
                {
                    Hud.DataFile.DeleteFile(PartFilePathValue, true);
                    if (CompletedCallback != null)
                    {
                        CompletedCallback(false, message);
                    }
                    return;
                }
                // downloadState stays 2 only while a download runs; CancelDownload moves it to 3,
                // and no completion callback is made here, so the cancel message set there is what
                // the user sees.
                if (UpdateManager.downloadState != 2)
                {
                    // Cancelled: the transfer ran on to its end, but its file is not kept.
                    Hud.DataFile.DeleteFile(PartFilePathValue, true);
                    return;
                }
                // The target name comes from DownloadFile; without it there is nowhere to move the
                // part file.
                if (App.StringExtensions.IsNullOrEmpty(UpdateManager.downloadFileName) == true)
                {
                    Hud.DataFile.DeleteFile(PartFilePathValue, true);
                    App.Log2.Error("Internal Error 1 <" + PartFilePathValue + ">");
                    if (CompletedCallback != null)
                    {
                        CompletedCallback(false, "An error occurred setting up the download.");
                    }
                    return;
                }
                // For a folder path D and a downloadFileName of Game.zip this gives D/Game.zip.
                string targetPath = FolderPath + "/" + UpdateManager.downloadFileName;
                // An older file of the same name is removed first so the move can take its place.
                if (Hud.DataFile.FileExists(targetPath, false) == true)
                {
                    Hud.DataFile.DeleteFile(targetPath, true);
                }
                if (Hud.DataFile.MoveFile(PartFilePathValue, targetPath) == false)
                {
                    Hud.DataFile.DeleteFile(PartFilePathValue, true);
                    if (CompletedCallback != null)
                    {
                        CompletedCallback(false, "The download file could not be created.");
                    }
                    return;
                }
                // DownloadFile reads downloadedFilePath after the poll ends; downloadLink is
                // reused here to hold the message text instead of a link.
                UpdateManager.downloadedFilePath = targetPath;
                // For Game.zip in the Downloads folder this reads: The application "Game" has been
                // placed in your Downloads folder, followed by the advice to move it.
                UpdateManager.downloadLink = "The application \"" + Hud.PathUtil.GetFileNameWithoutExtension(UpdateManager.downloadFileName) + "\" has been placed " + FolderDescription + ".\n\nYou should move it to your Applications folder.";
                if (CompletedCallback != null)
                {
                    CompletedCallback(true, UpdateManager.downloadLink);
                }
                return;
            }
        }

        /// <summary>
        /// Set by SetProgramInfo and read by GetProgramDisplayName.
        /// </summary>
        private static UpdateManager.ProgramId programId = UpdateManager.ProgramId.None;
        /// <summary>
        /// Read by GetProgramDisplayName to pick the edition's title.
        /// </summary>
        private static UpdateManager.EditionType editionType = UpdateManager.EditionType.Unset;

        private static string platformName = "";  // e.g., Windows, Mac, or iOS.
        private static string programName = "";
        private static string programType = "";
        /// <summary>
        /// Filled from the server reply by FetchUpdateResult, read by DownloadFile when called
        /// without a link, and overwritten with the completion text after a successful move.
        /// </summary>
        private static string downloadLink = "";  // A link if there is one.
        /// <summary>
        /// Full query URL built by SetProgramInfo and used by CheckForUpdate.
        /// </summary>
        private static string checkUrl = "";

        /// <summary>
        /// Exists only during an interactive download; ProcessDownload and ReportProgress check it
        /// before use.
        /// </summary>
        private static Hud.AlertWindow progressWindow = null;
        /// <summary>
        /// Index of the status text slot in progressWindow, or -1 when there is none.
        /// </summary>
        private static int progressTextIndex = -1;

        /// <summary>
        /// Set by DownloadFile from the last path segment of the link.
        /// </summary>
        private static string downloadFileName = null;  // The base filename the download targets.
        /// <summary>
        /// True when DownloadFile got a link argument rather than reusing the stored one.
        /// </summary>
        private static bool hasExplicitLink = false;

        /// <summary>
        /// ProcessDownload sets 1, 2 and 4, the completion callback sets 10 or 3, and
        /// CancelDownload sets 3 only from 2.
        /// </summary>
        private static int downloadState = 0;  // 0 - do not start, 1 - just started, 2 - download in progress, 3 - error, 4 - could not start, 10 - complete.

        /// <summary>
        /// Shown in the completion popup; cleared when a new download starts.
        /// </summary>
        private static string completionMessage = null;
        /// <summary>
        /// Shown when the download does not reach 10; a default text is used if nothing set it.
        /// </summary>
        private static string errorMessage = null;

        /// <summary>
        /// Set by BeginFileDownload so ReportCompletion can delete it after a failure.
        /// </summary>
        private static string partFilePath = null;  // The suspected partial file.

        private static string downloadedFilePath = null;  // The actual local file that the update download targeted.

        /// <summary>
        /// SetProgramInfo appends the platform, program, type and version query to this.
        /// </summary>
        private const string CheckVersionUrl = "https://www.games.example/cgi-bin/common/updater/CheckVersionV2.cgi";

        /// <summary>
        /// Shared phase advanced by AnimateUpdateButton on each call, so every pulsing button
        /// follows the same wave.
        /// </summary>
        public static float PulsePhase = 0f;

        /// <summary>
        /// currentGame, messageWindows and currentUpdateInfo are saved by ShowUpdateDialog for
        /// HandleDialogChoice and the methods it calls.
        /// </summary>
        private static App.AppGame currentGame;
        private static MessageWindowManager messageWindows;
        private static UpdateManager.UpdateInfo currentUpdateInfo;

        public static bool IsSupported()
        {
            return true;
        }

        /// <summary>
        /// Returns false when the program is unknown, the request fails or the reply is empty;
        /// returns true otherwise, with info.IsOutOfDate set only when the reply reports an old
        /// version. info is always a new object, even on failure.
        /// </summary>
        public static bool CheckForUpdate(UpdateManager.ProgramId program, float version, UpdateManager.EditionType edition, out UpdateManager.UpdateInfo info)
        {
            info = new UpdateManager.UpdateInfo();

            if (SetProgramInfo(program, version, edition) == false)
            {
                return false;
            }
            string result;
            string error;
            if (FetchUpdateResult(checkUrl, false, out result, out error) == false)
            {
                return false;
            }
            if (App.StringExtensions.IsNullOrEmpty(result) == true)
            {
                return false;
            }
            // An up-to-date reply still counts as a successful check; info keeps its defaults.
            if (result.Contains("is out of date.") == false)
            {
                return true;
            }
            info.IsOutOfDate = true;
            info.ChangeLog = result;

            // The word custlogin in the link slot means the update must come through the customer
            // login page rather than as a direct file.
            if (App.StringExtensions.EqualsNullSafe(downloadLink, "custlogin") == true)
            {
                info.UpgradeMessage = "To upgrade to this version, you need to download the latest version via your TelriLia' Customer Login page.";
                info.UpgradeMessage += "\n\n";
                info.UpgradeMessage += "Check your emails to get your Customer Login details you received when you ordered the game, or use the email ";
                info.UpgradeMessage += "recovery system you will see online if you cannot find the order email.";
                info.CustLoginUrl = GetCustLoginUrl(program);
            }
            else if (App.StringExtensions.IsNotNullOrEmpty(downloadLink) == true)
            {
                info.DirectDownloadUrl = downloadLink;
            }
            return true;
        }

        /// <summary>
        /// Only six games have a login page; any other program logs an error and gets null, so the
        /// dialog offers no Go Online button for it.
        /// </summary>
        private static string GetCustLoginUrl(UpdateManager.ProgramId program)
        {
            switch (program)
            {
                case UpdateManager.ProgramId.Balls:
                    return "https://www.games.example/balls/custlogin/index.html";
                case UpdateManager.ProgramId.Cheveree:
                    return "https://www.games.example/cheveree/custlogin/index.html";
                case UpdateManager.ProgramId.Cribbage:
                    return "https://www.games.example/cribbage/custlogin/index.html";
                case UpdateManager.ProgramId.Hearts:
                    return "https://www.games.example/hearts/custlogin/index.html";
                case UpdateManager.ProgramId.Solitaire:
                    return "https://www.games.example/solitaire/custlogin/index.html";
                case UpdateManager.ProgramId.TTPro:
                    return "https://www.games.example/ttpro/custlogin/index.html";
                default:
                    App.Log2.Error("No custlogin link for: " + program.ToString());
                    return null;
            }
        }

        /// <summary>
        /// Writes either a short new-version notice or the localized up-to-date label onto the
        /// button.
        /// </summary>
        public static void ShowVersionLabel(Button button, float version, UpdateManager.UpdateInfo info)
        {
            if (button == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return;
            }
            if (info != null && info.IsOutOfDate == true)
            {
                button.SetTextNoLookup("V" + App.DesktopHelper.FormatFloat(version) + " - New Version Available!");
                return;
            }
            // If the up-to-date text lookup gives null, the null-conditional calls leave the
            // parentheses empty instead of throwing.
            button.SetTextNoLookup (App.LanguageManager.FetchTextOrDefault ("Startup_Version", "Version", false) + " " + App.DesktopHelper.FormatFloat (version) + " (" + App.LanguageManager.FetchTextOrDefault ("Startup_VersionUpToDate", "up to date", false)?.GetKey ()?.ToLower () + ")");
        }

        /// <summary>
        /// Does nothing unless an update is available, so only an out-of-date button pulses.
        /// </summary>
        public static void AnimateUpdateButton(App.AppGame game, Button button, UpdateManager.UpdateInfo info)
        {
            if (game == null || button == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return;
            }
            if (info == null || info.IsOutOfDate == false)
            {
                return;
            }
            // Advances the shared phase by twice the fixed step each call; if the pulse runs from
            // -1 to 1, the alpha below runs from 0.4 to 1.0.
            float pulse = App.DesktopHelper.SineOscillateSimple(ref PulsePhase, game.FixedStepSeconds * 2f);
            button.SetTintAlpha2(0.7f + 0.3f * pulse);
        }

        /// <summary>
        /// Needs a filled, out-of-date UpdateInfo and an open window manager with no popup showing;
        /// otherwise it logs and shows nothing.
        /// </summary>
        public static void ShowUpdateDialog(App.AppGame game, MessageWindowManager windows, UpdateManager.UpdateInfo info)
        {
            if (game == null || info == null || windows == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return;
            }
            if (info.ChangeLog == null || info.IsOutOfDate == false)
            {
                App.Log2.ReportInternalError(null);
                return;
            }
            if (windows.IsOpen() == false || windows.IsPopupOn() == true)
            {
                App.Log2.Error("Cannot show now.");
                return;
            }
            // Saved here because HandleDialogChoice is called later through the popup callback and
            // gets only the result.
            currentGame = game;
            messageWindows = windows;

            currentUpdateInfo = info;

            string text = info.ChangeLog;
            // Collapses each run of sixteen dashes in the change log into a single dash.
            text = text.Replace("----------------", "-");

            // The button set depends on which links exist: both give three buttons, one gives that
            // action plus Ok, none gives no action buttons.
            bool hasButtons = false;
            bool hasThreeButtons = false;
            if (App.StringExtensions.IsNotNullOrEmpty(info.CustLoginUrl) == true && App.StringExtensions.IsNotNullOrEmpty(info.DirectDownloadUrl) == true)
            {
                windows.SetButtonCaptions("Go Online", "Download", "Ok");
                hasButtons = true;
                hasThreeButtons = true;
            }
            else if (App.StringExtensions.IsNotNullOrEmpty(info.CustLoginUrl) == true)
            {
                windows.SetButtonCaptions("Go Online", "Ok");
                hasButtons = true;
            }
            else if (App.StringExtensions.IsNotNullOrEmpty(info.DirectDownloadUrl) == true)
            {
                windows.SetButtonCaptions("Download", "Ok");
                hasButtons = true;
            }

            // HandleDialogChoice receives the result once the user closes the panel.
            windows.ShowTextPanel("New Version Available", info.UpgradeMessage, text, "MWIN_TEXBUT_DEFAULT", 550f, 200f, (sbyte)1, (sbyte)(hasButtons == true ? 1 : 0), hasThreeButtons, new MessageWindowManager.PopupCallback(HandleDialogChoice));
            var popup = windows.GetPopupPanel();
            if (popup != null)
            {
                popup.SetUniformScale(0.5f);
            }
        }

        /// <summary>
        /// Maps the dialog result onto the links in currentUpdateInfo; None does nothing.
        /// </summary>
        public static void HandleDialogChoice(MessageWindowManager.PopupResult result)
        {
            if (currentUpdateInfo == null)
            {
                App.Log2.ReportInternalError(null);
                return;
            }
            if (result == MessageWindowManager.PopupResult.None)
            {
                return;
            }
            if (App.StringExtensions.IsNotNullOrEmpty(currentUpdateInfo.CustLoginUrl) == true && App.StringExtensions.IsNotNullOrEmpty(currentUpdateInfo.DirectDownloadUrl) == true)
            {
                // With three buttons, Confirmed opens the login page and any other non-None result
                // starts the download.
                if (result == MessageWindowManager.PopupResult.Confirmed)
                {
                    OpenCustomerLogin(currentUpdateInfo.CustLoginUrl);
                }
                else 
                {
                    BeginDownload(currentUpdateInfo.DirectDownloadUrl);
                }
                return;
            }
            // With a single link, any non-None result acts on it.
            if (App.StringExtensions.IsNotNullOrEmpty(currentUpdateInfo.CustLoginUrl) == true)
            {
                OpenCustomerLogin(currentUpdateInfo.CustLoginUrl);
                return;
            }
            if (App.StringExtensions.IsNotNullOrEmpty(currentUpdateInfo.DirectDownloadUrl) == true)
            {
                BeginDownload(currentUpdateInfo.DirectDownloadUrl);
            }
        }

        /// <summary>
        /// link is only checked here; the download itself, started from the popup's exit callback,
        /// uses the downloadLink stored by the last check.
        /// </summary>
        private static void BeginDownload(string link)
        {
            if (currentGame == null)
            {
                App.Log2.ReportInternalError(null);
                return;
            }
            if (App.StringExtensions.IsNullOrEmpty(link) == true)
            {
                App.Log2.ReportIncorrectParameters(null);
                return;
            }
            // The delegate to StartDefaultDownload is built on first use and cached in
            // DownloadHandlers.
            App.DesktopHelper.ShowPopupForGame(currentGame, App.DesktopHelper.PopupStyle.Info, null, "Preparing download...", DownloadHandlers.ProgressHandlerCache != null ? DownloadHandlers.ProgressHandlerCache : DownloadHandlers.ProgressHandlerCache = new App.DesktopHelper.ExitCallback(DownloadHandlers.Instance.StartDefaultDownload));
        }

        private static void OpenCustomerLogin(string url)
        {
            if (currentGame == null || messageWindows == null)
            {
                App.Log2.ReportInternalError(null);
                return;
            }
            if (App.StringExtensions.IsNullOrEmpty(url) == true)
            {
                App.Log2.ReportIncorrectParameters(null);
                return;
            }
            // Opens the login page in the game's online launcher with the prompt exit mode.
            App.Friends.OnlineLauncher.LaunchInternal(currentGame, messageWindows, null, url, App.Friends.OnlineLauncher.GoOnlineMode.Never, App.Friends.OnlineLauncher.ExitMode.Prompt);
        }

        /// <summary>
        /// Returns false when the link has no usable file name, or when a non-interactive download
        /// does not finish; an interactive run returns true after showing its result popup.
        /// </summary>
        public static bool DownloadFile(string link, bool interactive = true)
        {
            if (link != null)
            {
                downloadLink = link;
                hasExplicitLink = true;
            }
            else
            {
                hasExplicitLink = false;
            }

            // The download's file name is the link's last path segment; the completion handler
            // moves the part file to that name.
            downloadFileName = Hud.PathUtil.GetFileName(downloadLink);
            // A name starting with www, as a bare host name would, is rejected like an empty one.
            if (App.StringExtensions.IsNullOrEmpty(downloadFileName) == true || downloadFileName.StartsWith("www") == true)
            {
                if (interactive == true)
                {
                    App.DesktopHelper.ShowPopup(App.DesktopHelper.PopupStyle.Critical, null, "Internal Error 3.", null);
                }
                App.Log2.Error("No link filename.");
                return false;
            }

            // Resetting to 0 makes the first ProcessDownload call start the transfer.
            downloadState = 0;
            if (interactive == true)
            {
                // A window left from an earlier run is logged and closed before a new one is made.
                if (progressWindow != null)
                {
                    App.Log2.ReportAlreadyExists(null);
                    progressWindow.Close();
                    progressWindow = null;
                }
                progressWindow = new Hud.AlertWindow();
                Hud.AlertWindow.WindowInfo windowInfo = new Hud.AlertWindow.WindowInfo();
                windowInfo.Bounds = new IDimension(0, 0, 450, 90);
                windowInfo.MessageText = "Downloading...";
                // The Cancel button calls CancelDownload, which ends the modal run.
                progressWindow.Create(windowInfo, "Cancel", CancelDownload);
                // The status text slot is 330 wide, the window width less 120; ReportProgress
                // writes into it.
                progressTextIndex = progressWindow.AddButton(Hud.AlertWindow.ButtonKind.StaticText, new IDimension(10, 22, windowInfo.Bounds.W - 120, 20), "Downloading...");
                progressWindow.SetButtonAlignment(progressTextIndex, Hud.AlertWindow.TextAlignment.Left);
                // RunModal is given ProcessDownload and 0.1; the run ends when ProcessDownload
                // returns false or CancelDownload stops it.
                progressWindow.RunModal(0.1, ProcessDownload);
                progressWindow.Close();
                // Reset so ReportProgress stops writing once the window is closed.
                progressTextIndex = -1;
            }
            else
            {
                if (progressWindow != null)
                {
                    progressWindow.Close();
                    progressWindow = null;
                }
                // Polls for at most one minute; a download still running at the deadline leaves
                // the state at 2 and is treated as not completed.
                bool running = true;
                DateTime deadline = DateTime.Now.AddMinutes(1.0);
                while (DateTime.Now < deadline & running == true)
                {
                    running = ProcessDownload();
                    App.DesktopHelper.BusyWait(0.1);
                }
            }
            if (downloadState == 10)
            {
                if (interactive == true)
                {
                    UpdateManager.AppInstaller installer = new UpdateManager.AppInstaller();

                    // Folder of the downloaded file with any trailing slash or backslash trimmed,
                    // so joining with / gives one separator.
                    string folder = Path.GetDirectoryName(downloadedFilePath).TrimEnd('\\').TrimEnd('/');

                    string baseName = Hud.PathUtil.GetFileNameWithoutExtension(downloadedFilePath);
                    installer.InstallPath = null;
                    installer.IsAppBundle = false;
                    // For a zip, the expected app is the same base name with .app in the same
                    // folder, so Game.zip gives Game.app.
                    if (downloadedFilePath.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase) == true)
                    {
                        installer.InstallPath = folder + "/" + baseName + ".app";
                        // Measured before the archive is opened, so it tells whether a .app was
                        // already there rather than produced by this download.
                        installer.IsAppBundle = Hud.DataFile.DirectoryExists(installer.InstallPath, false);
                        // Hands the archive to the system to open, then waits two seconds before
                        // the completion popup.
                        NSWorkspace.SharedWorkspace.OpenFile(downloadedFilePath);
                        Thread.Sleep(2000);
                    }

                    // Closing the popup calls InstallDownloaded, which reveals the app or the
                    // file.
                    App.DesktopHelper.ShowPopup(App.DesktopHelper.PopupStyle.Info, "Download Complete!", completionMessage, new App.DesktopHelper.ExitCallback(installer.InstallDownloaded));
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Covers states with no error text set, such as the one-minute timeout or a
                // transfer that could not start.
                if (errorMessage == null)
                {
                    errorMessage = "The download did not complete.";
                }
                if (interactive == true)
                {
                    App.DesktopHelper.ShowPopup(App.DesktopHelper.PopupStyle.Warning, "Download", errorMessage, null);
                }
                else
                {
                    App.Log2.Error ("The download did not complete.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called repeatedly while a download runs: starts the transfer on state 0 and returns true
        /// while the state is 1 or 2, false once it reaches any other state.
        /// </summary>
        private static bool ProcessDownload()
        {
            if (downloadState == 0)
            {
                downloadState = 1;

                completionMessage = null;
                errorMessage = null;

                // Passes the cached ReportProgress and ReportCompletion delegates, creating each
                // on first use.
                if (BeginFileDownload(DownloadHandlers.ProgressDelegateCache != null ? DownloadHandlers.ProgressDelegateCache : DownloadHandlers.ProgressDelegateCache = new DownloadProgressCallback(DownloadHandlers.Instance.ReportProgress), DownloadHandlers.CompletedDelegateCache != null ? DownloadHandlers.CompletedDelegateCache : DownloadHandlers.CompletedDelegateCache = new DownloadCompletedHandler(DownloadHandlers.Instance.ReportCompletion)) == false)
                {
                    // progressWindow is set only in an interactive run, so the error popup is
                    // shown only then.
                    if (progressWindow != null)
                    {
                        App.DesktopHelper.ShowPopup(App.DesktopHelper.PopupStyle.Critical, null, "The download was not completed.", null);
                    }
                    downloadState = 4;
                    return false;
                }
                downloadState = 2;
                return true;
            }
            if (downloadState == 1)
            {
                return true;
            }
            else if (downloadState == 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing if the downloaded file is gone; otherwise reveals the app when an install
        /// path was set, or the file itself.
        /// </summary>
        private static void OpenDownloadedFile(string installPath, bool isAppBundle)
        {
            if (Hud.DataFile.FileExists(downloadedFilePath, false) == true)
            {
                if (App.StringExtensions.IsNotNullOrEmpty(installPath) == true)
                {
                    // If no .app existed before the zip was opened but one exists now, the archive
                    // has been expanded, so the zip is deleted.
                    if (isAppBundle == false && Hud.DataFile.DirectoryExists(installPath, false) == true)
                    {
                        Hud.DataFile.DeleteFile(downloadedFilePath, true);
                    }

                    App.DesktopHelper.RevealPath(installPath);
                }
                else
                {
                    App.DesktopHelper.RevealPath(downloadedFilePath);
                }
            }
        }

        /// <summary>
        /// Returns false and leaves the query URL unchanged for a program with no name here.
        /// </summary>
        public static bool SetProgramInfo(UpdateManager.ProgramId program, float version, UpdateManager.EditionType edition)
        {
            platformName = "Mac";
            switch (program)
            {
                case UpdateManager.ProgramId.Asteroids:
                    programName = "Asteroids";
                    break;
                case UpdateManager.ProgramId.Balls:
                    programName = "Balls";
                    break;
                case UpdateManager.ProgramId.Bugs:
                    programName = "Bugs";
                    break;
                case UpdateManager.ProgramId.Cribbage:
                    programName = "Cribbage";
                    break;
                case UpdateManager.ProgramId.Cubes:
                    programName = "Cubes";
                    break;
                case UpdateManager.ProgramId.Cheveree:
                    programName = "Cheveree";
                    break;
                case UpdateManager.ProgramId.Hearts:
                    programName = "Hearts";
                    break;
                case UpdateManager.ProgramId.Micropul:
                    programName = "Micropul";
                    break;
                case UpdateManager.ProgramId.Minesweeper:
                    programName = "Minesweeper";
                    break;
                case UpdateManager.ProgramId.Reversi:
                    programName = "Reversi";
                    break;
                case UpdateManager.ProgramId.Rummy:
                    programName = "Rummy";
                    break;
                case UpdateManager.ProgramId.Solitaire:
                    programName = "Solitaire";
                    break;
                case UpdateManager.ProgramId.Sudoku:
                    programName = "Sudoku";
                    break;
                case UpdateManager.ProgramId.TTPro:
                    programName = "TTPro";
                    break;
                case UpdateManager.ProgramId.Vroom:
                    programName = "Vroom";
                    break;
                case UpdateManager.ProgramId.EBookReader:
                    programName = "eBookReader";
                    break;
                default: // Should never encounter.
                    App.Log2.Error("Unknown program name: " + program.ToString());
                    return false;
            }
            programId = program;

            editionType = edition;
            if (edition == UpdateManager.EditionType.Trial)
            {
                programType = "Trial";
            }
            else if (edition == UpdateManager.EditionType.Extra1)
            {
                programType = "Extra1";
            }
            else if (edition == UpdateManager.EditionType.Extra2)
            {
                programType = "Extra2";
            }
            else
            {
                programType = "Full";
            }
            // Hearts as a Trial at version 1.2 gives
            // platform=Mac&program=Hearts&program_type=Trial&version=1.200, since F3 always writes
            // three decimals.
            checkUrl = CheckVersionUrl + "?platform=" + platformName + "&program=" + programName + "&program_type=" + programType + "&version=" + version.ToString("F3");
            return true;
        }

        /// <summary>
        /// Most games have a fixed title; Solitaire and Table Tennis Pro choose by edition unless
        /// useFullName asks for the full title.
        /// </summary>
        private static string GetProgramDisplayName(bool useFullName)
        {
            switch (programId)
            {
                case UpdateManager.ProgramId.Asteroids:
                    return "3D Asteroids";
                case UpdateManager.ProgramId.Balls:
                    return "Balls!";
                case UpdateManager.ProgramId.Bugs:
                    return "Bug Defender";
                case UpdateManager.ProgramId.Cribbage:
                    return "TelriLia' Cribbage";
                case UpdateManager.ProgramId.Cubes:
                    return "Cubes";
                case UpdateManager.ProgramId.Cheveree:
                    return "Cheveree";
                case UpdateManager.ProgramId.Hearts:
                    return "TelriLia' Hearts";
                case UpdateManager.ProgramId.Micropul:
                    return "Micropul";
                case UpdateManager.ProgramId.Minesweeper:
                    return "TelriLia' Minesweeper";
                case UpdateManager.ProgramId.Reversi:
                    return "3D Reversi Deluxe";
                case UpdateManager.ProgramId.Rummy:
                    return "TelriLia' Gin Rummy";
                case UpdateManager.ProgramId.Solitaire:
                    // Full or useFullName gives the full title, Extra1 and Extra2 their own
                    // titles, and every other edition the free title.
                    if (editionType == UpdateManager.EditionType.Full | useFullName == true)
                    {
                        return "Solitaire 3D";
                    }
                    if (editionType == UpdateManager.EditionType.Extra1)
                    {
                        return "Klondike 3D";
                    }
                    if (editionType == UpdateManager.EditionType.Extra2)
                    {
                        return "Pyramid 3D";
                    }
                    return "Free Solitaire 3D";
                case UpdateManager.ProgramId.Sudoku:
                    return "TelriLia' Sudoku";
                case UpdateManager.ProgramId.TTPro:
                    if (editionType == UpdateManager.EditionType.Full | useFullName == true)
                    {
                        return "Table Tennis Pro";
                    }
                    return "Table Tennis Pro Lite";
                case UpdateManager.ProgramId.Vroom:
                    return "Vroom Vroom !!!";
                case UpdateManager.ProgramId.EBookReader:
                    return "TelriLia' eBook Reader";
                default: // Should never encounter.
                    App.Log2.Error("Unknown program name");
                    return null;
            }
        }

        /// <summary>
        /// Returns false on an empty reply or one starting with a space then X; otherwise it
        /// returns true, stores any embedded download link in downloadLink and removes it from
        /// result.
        /// </summary>
        private static bool FetchUpdateResult(string url, bool ignoreResult, out string result, out string error)
        {
            UpdateManager.UpdateCheckRequest request = new UpdateManager.UpdateCheckRequest();
            request.Url = url;
            error = null;
            // Cleared first so a reply without a link leaves none from an earlier check.
            downloadLink = null;
            // Blocks until the fetch completes.
            result = App.AsyncRunner.RunSync<string>(request.FetchLatestVersion);
            // With ignoreResult the raw reply is returned without checks or link parsing.
            if (ignoreResult == true)
            {
                return true;
            }
            if (App.StringExtensions.IsNullOrEmpty(result) || (result.Length >= 2 && result[0] == ' ' && result[1] == 'X'))
            {
                App.Log2.Error("Got result: " + result);
                error = "An error was returned doing the update check.";
                return false;
            }
            // A reply of "Text.#DL:<L>" gives downloadLink L and result "Text."; the marker is
            // five characters long, hence the +5 and -5.
            int markerIndex = result.IndexOf("#DL:<");
            if (markerIndex >= 0)
            {
                int endIndex = result.IndexOf(">", markerIndex);
                // Without a closing > no link is stored, but the text is still cut at the marker.
                if (endIndex > 0)
                {
                    downloadLink = result.Substring(markerIndex + 5, endIndex - markerIndex - 5);
                    // Links longer than 256 characters are dropped.
                    if (App.StringExtensions.IsNotNullOrEmpty(downloadLink) == true && downloadLink.Length > 256)
                    {
                        App.Log2.Error("Link too long.");
                        downloadLink = null;
                    }
                }
                result = result.Substring(0, markerIndex);
            }
            return true;
        }

        /// <summary>
        /// Sets the cancel message and stops the modal run; a transfer already under way finishes
        /// and its file is discarded by OnFinished.
        /// </summary>
        private static void CancelDownload()
        {
            errorMessage = "The download was cancelled.";
            // Only a running download moves to the error state.
            if (downloadState == 2)
            {
                downloadState = 3;
            }
            if (progressWindow != null)
            {
                progressWindow.StopModal();
            }
        }

        /// <summary>
        /// Returns true only when the transfer was started; the result arrives later through the
        /// handler's callbacks.
        /// </summary>
        private static bool BeginFileDownload(UpdateManager.DownloadProgressCallback progress, UpdateManager.DownloadCompletedHandler completed)
        {
            UpdateManager.DownloadProgressHandler handler = new UpdateManager.DownloadProgressHandler();
            handler.ProgressCallback = progress;
            handler.CompletedCallback = completed;
            // Both paths are cleared so a failed start leaves nothing from an earlier download.
            partFilePath = null;

            downloadedFilePath = null;

            // Accepts only a non-empty link shorter than 256 characters.
            if (downloadLink == null || App.StringExtensions.IsNullOrEmpty(downloadLink) == true || downloadLink.Length >= 256)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }

            string partFile;
            // Tries the Downloads folder, then the Desktop, then Documents; the phrase for the one
            // found goes into the completion message.
            handler.FolderDescription = "in your Downloads folder";
            handler.FolderPath = FolderPaths.GetDownloadsFolder(true);
            if (App.StringExtensions.IsNullOrEmpty(handler.FolderPath))
            {
                handler.FolderDescription = "on your Desktop";
                handler.FolderPath = FolderPaths.GetDesktopFolder(true);
            }
            if (App.StringExtensions.IsNullOrEmpty(handler.FolderPath))
            {
                handler.FolderDescription = "in your Documents folder";
                handler.FolderPath = FolderPaths.GetDocumentsFolder(true);
            }
            if (App.StringExtensions.IsNullOrEmpty(handler.FolderPath))
            {
                App.Log2.Error("No folder.");
                return false;
            }

            // Every download uses the same part file name in the chosen folder, and any old one is
            // deleted first so the new transfer starts from empty.
            partFile = handler.FolderPath + "/" + "Download.part";
            handler.PartFilePathValue = partFile;
            partFilePath = handler.PartFilePathValue;
            if (Hud.DataFile.FileExists(handler.PartFilePathValue, false) == true)
            {
                Hud.DataFile.DeleteFile(handler.PartFilePathValue, true);
            }

            return Hud.WebHelper.DownloadFile(downloadLink, handler.PartFilePathValue, new Hud.WebHelper.DownloadProgressCallback(handler.OnProgress), new Hud.WebHelper.DownloadCompletedCallback(handler.OnFinished), 512000L, 1800.0);
        }
    }
}
