/*
 * Resolves per-user folders (home, desktop, documents, downloads, application data, pictures and a
 * common folder under application data) from Environment.GetFolderPath and builds paths inside
 * them. Each Get...Folder method returns null on failure rather than throwing, usually after
 * logging, and some refuse outright when a PlatformDetector check fails. The Get...Path and
 * Get...SubPath wrappers pass a folder result into the private CombinePath overloads, which reject
 * null or empty parts, so a failed folder lookup flows through as a null path. When createPath is
 * set, CombinePath also makes the joined path exist as a directory through DataFile.
 */
using System;
using System.IO;

using Hud;
using App;

namespace Core
{
    public static class FolderPaths
    {
        /// <summary>
        /// Returns the current user's home directory.
        /// </summary>
        /// <returns></returns>
        public static string GetHomeFolder()
        {
            string home = null;

            // The try covers both the lookup and PathUtil.NormalizeTrailingSlash, so an exception
            // from either is written to the console, logged and turned into a null result.
            try
            {
                // UserProfile is the home folder on every platform (Personal is Documents on Linux).
                home = PathUtil.NormalizeTrailingSlash(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

                // An empty result is treated the same as null: both are reported on the console
                // and in the log, and the caller gets null.
                if (StringExtensions.IsNullOrEmpty(home))
                {
                    Console.WriteLine("Error: Could not get home folder.");
                    Log2.Error("Could not get home folder.");
                    return null;
                }

                return home;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception getting home folder: " + e);
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Returns the current user's desktop directory.
        /// </summary>
        /// <returns></returns>
        public static string GetDesktopFolder(bool showIfError = true)
        {
            // The desktop lookup is refused when PlatformDetector.HasLocalStorage() is false,
            // whatever showIfError says; that case is reported as no access and returns null.
            if (!PlatformDetector.HasLocalStorage())
            {
                Log2.ReportNoAccess(null);
                return null;
            }

            string home = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // showIfError only suppresses the log message; the result is null either way.
            if (StringExtensions.IsNullOrEmpty(home))
            {
                if (showIfError)
                {
                    Log2.Error("Could not get the desktop directory.");
                }
                return null;
            }

            return PathUtil.NormalizeTrailingSlash(home);
        }

        /// <summary>
        /// Returns the current user's desktop directory with a file name.
        /// </summary>
        /// <returns></returns>
        public static string GetDesktopPath(string fileName, bool createPath = false)
        {
            // Asks for the desktop with logging on, so a missing desktop is logged here and then
            // also reported by CombinePath as incorrect parameters.
            return CombinePath(GetDesktopFolder(true), fileName, createPath);
        }

        /// <summary>
        /// Returns the current user's documents directory.
        /// </summary>
        /// <returns></returns>
        public static string GetDocumentsFolder(bool showIfError = true)
        {
            // The documents lookup is gated on PlatformDetector.SupportsAudio(); when it returns
            // false the method reports no access and returns null regardless of showIfError.
            if (!PlatformDetector.SupportsAudio())
            {
                Log2.ReportNoAccess(null);
                return null;
            }

            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (StringExtensions.IsNotNullOrEmpty(home))
            {
                // When Personal resolves to the same string as UserProfile, the documents folder
                // is taken to be a Documents child of it: for example both returning /home/user
                // gives /home/user/Documents before normalization.
                string set  = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (StringExtensions.EqualsNullSafe(home, set))
                {
                    home += "/Documents";
                }
            }

            if (StringExtensions.IsNullOrEmpty(home))
            {
                if (showIfError)
                {
                    Log2.Error("Could not get the documents directory.");
                }
                return null;
            }

            return PathUtil.NormalizeTrailingSlash(home);
        }

        /// <summary>
        /// Returns the current user's documents directory with a file name.
        /// </summary>
        /// <returns></returns>
        public static string GetDocumentsPath(string fileName, bool createPath = false)
        {
            return CombinePath(GetDocumentsFolder(true), fileName, createPath);
        }

        /// <summary>
        /// Resolves documents/set/fileName in two CombinePath steps; with createPath both the set
        /// folder and the final path are created as directories.
        /// </summary>
        public static string GetDocumentsSubPath(string set, string fileName, bool createPath = false)
        {
            return CombinePath(GetDocumentsFolder(true), set, fileName,  createPath);
        }

        /// <summary>
        /// Returns the current user's downloads directory.
        /// </summary>
        /// <returns></returns>
        public static string GetDownloadsFolder(bool showIfError = true)
        {
            // Gated on PlatformDetector.SupportsPrinting(); a false result is reported as no
            // access and returns null.
            if (!PlatformDetector.SupportsPrinting())
            {
                Log2.ReportNoAccess(null);
                return null;
            }

            string user = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The Personal path must contain exactly two forward slashes, as in /home/user, which
            // becomes /home/user/Downloads; a path such as /home/user/docs with three slashes, or
            // a backslash-separated path, is rejected with an error that includes the value,
            // regardless of showIfError.
            if (user == null ||
                StringExtensions.CountOccurrences(user, "/") != 2)
            {
                Log2.Error("Could not get users home folder.");
                if (user != null)
                {
                    Log2.Error("Got: " + user);
                }
                return null;
            }

            user += "/Downloads";

            if (StringExtensions.IsNullOrEmpty(user))
            {
                if (showIfError)
                {
                    Log2.Error("Could not get the downloads directory.");
                }
                return null;
            }

            // Unlike the other folder getters, the downloads folder must already exist; it is
            // never created here.
            if (!DataFile.DirectoryExists(user, false))
            {
                if (showIfError)
                {
                    Log2.Error("Downloads folder not accessible.");
                }
                return null;
            }

            return PathUtil.NormalizeTrailingSlash(user);
        }

        public static string GetDownloadsPath(string fileName, bool createPath = false)
        {
            return CombinePath(GetDownloadsFolder(true), fileName, createPath);
        }

        /// <summary>
        /// Returns the current user's application data directory.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDataFolder(bool showIfError = true)
        {
            // DoNotVerify makes GetFolderPath return the path even when the folder does not yet
            // exist, so callers can create it through createPath.
            string home = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);

            if (StringExtensions.IsNullOrEmpty(home))
            {
                if (showIfError)
                {
                    Log2.Error("Could not get the user application data directory.");
                }
                return null;
            }

            return PathUtil.NormalizeTrailingSlash(home);
        }

        /// <summary>
        /// Returns the current user's application data directory with the given filename.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDataPath(string fileName, bool createPath = false)
        {
            return CombinePath(GetAppDataFolder(true), fileName, createPath);
        }

        public static string GetAppDataSubPath(string set, string fileName, bool createPath = false)
        {
            // Unlike the documents variant this has no platform check, since GetAppDataFolder has
            // none.
            return CombinePath(GetAppDataFolder(true), set, fileName, createPath);
        }

        public static string GetPhotosFolder(bool showIfError = true)
        {
            // The pictures lookup has no platform check and no path helper; it only normalizes the
            // folder or returns null.
            string home = Environment.GetFolderPath(
                Environment.SpecialFolder.MyPictures);

            if (StringExtensions.IsNullOrEmpty(home))
            {
                if (showIfError)
                {
                    Log2.Error("Could not get the photos directory.");
                }
                return null;
            }

            return PathUtil.NormalizeTrailingSlash(home);
        }

        /// <summary>
        /// Gets the path to the common games directory.
        /// </summary>
        /// <returns>The games save path.</returns>
        public static string GetCommonFolder(bool createPath = false)
        {
            // The common folder is a fixed two-level path under application data, built by the
            // three-part CombinePath; with createPath both levels are created.
            string path = GetAppDataSubPath("TelriLia", "Common", createPath);
            if (StringExtensions.IsNullOrEmpty(path))
            {
                Log2.Error("Could not create/get directory");
                return null;
            }

            return path;
        }

        /// <summary>
        /// Gets the path to the common games directory and a file name.
        /// </summary>
        /// <returns>The games save path and file name.</returns>
        public static string GetCommonPath(string file, bool createPath = false)
        {
            // GetCommonFolder(false) resolves the common folder without creating it, so with
            // createPath set only the final combined path is checked and created through DataFile.
            return CombinePath(GetCommonFolder(false), file, createPath);
        }

        /// <summary>
        /// Joins two parts with a forward slash; a null or empty part is reported as incorrect
        /// parameters and yields null, which lets a failed folder lookup pass straight through the
        /// public wrappers.
        /// </summary>
        private static string CombinePath(string path, string file, bool createPath = false)
        {
            if (StringExtensions.IsNullOrEmpty(path) ||
                StringExtensions.IsNullOrEmpty(file))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            string result = path + "/" + file;

            // createPath treats the joined path itself as a directory, even when the last part is
            // a file name; the && chain stops at DirectoryExists when it already exists, so
            // CreateDirectory runs only for a missing path and its failure makes the result null.
            if (createPath &&
                !DataFile.DirectoryExists(result, false) &&
                !DataFile.CreateDirectory(result, true))
            {
                Log2.Error("Could not create directory:" + result);
                return null;
            }

            return result;
        }

        private static string CombinePath(string path, string set, string file, bool createPath = false)
        {
            if (StringExtensions.IsNullOrEmpty(path) ||
                StringExtensions.IsNullOrEmpty(set) ||
                StringExtensions.IsNullOrEmpty(file))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            // The intermediate folder is created first when createPath is set, so the final
            // directory has a parent to sit in; any failure there stops the chain with null.
            string dirPath = CombinePath(path, set, createPath);
            if (StringExtensions.IsNullOrEmpty(dirPath))
            {
                return null;
            }

            return CombinePath(dirPath, file, createPath);
        }
    }
}
