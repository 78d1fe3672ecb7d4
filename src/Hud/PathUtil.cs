/*
 * String-only path helpers that accept both '/' and '\' as separators; the normalizing ones
 * rewrite backslashes to '/' and drop trailing slashes. The extraction methods find the last
 * separator or dot with LastSeparatorIndex or LastDotIndex and cut around it. When the expected
 * part is missing they log through Log2 and return null, or in a few cases the input or an empty
 * string. Only CombinePath consults the file system, through DataFile.
 */
#region

using System;
using System.IO;
using App;

#endregion

namespace Hud
{
    public static class PathUtil
    {

        /// <summary>
        /// Backslashes are trimmed before slashes, so "a/\" becomes "a" but "a\/" becomes "a\".
        /// </summary>
        public static string TrimTrailingSeparators(string path)
        {

            if (path == null) {
                return path;
            }

            return path.TrimEnd('\\').TrimEnd('/');
        }

        public static string NormalizeSeparators(string path)
        {

            if (path == null) {
                return path;
            }

            return path.Replace('\\', '/');
        }

        /// <summary>
        /// Rewrites separators to '/' and then removes every trailing '/': "C:\Dir\\" becomes
        /// "C:/Dir", and "/" becomes empty.
        /// </summary>
        public static string NormalizeTrailingSlash(string path)
        {

            if (path == null) {
                return path;
            }

            return NormalizeSeparators(path).TrimEnd('/');
        }

        public static string TrimSlashes(string path)
        {

            if (path == null) {
                return path;
            }

            return PathUtil.NormalizeSeparators(path).Trim('/');
        }


        /// <summary>
        /// Returns everything before the last separator, always with '/' separators:
        /// "C:\Dir\file.txt" gives "C:/Dir". A path with no separator, or with only a leading one,
        /// comes back unchanged. A path made only of slashes gives an empty string.
        /// </summary>
        public static string GetDirectoryName(string path)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No path.");
                return null;
            }

            path = NormalizeTrailingSlash(path);

            if (StringExtensions.IsNullOrEmpty(path)) {
                return path;
            }

            int index = LastSeparatorIndex(path);

            if (index <= 0) {
                return path;
            }

            if (index >= path.Length - 1) {
                return path;
            }

            return path.Substring(0, index);
        }

        /// <summary>
        /// Only dots after the last separator count, so "C:/a.b/file.txt" gives "txt" while
        /// "C:/a.b/file" gives null. A dot at position 0 or at the end also gives null, so
        /// ".bashrc" and "file." have no extension.
        /// </summary>
        public static string GetExtension(string fileName, bool reportMissing = true)
        {

            if (fileName == null || StringExtensions.IsNullOrEmpty(fileName)) {
                Log2.Error("No fileName.");
                return null;
            }

            int start = LastSeparatorIndex(fileName);
            
            if (start < 0) {
                start = 0;
            }

            int index = -1;

            int length = fileName.Length;

            if (length > start) {

                for (int i = length - 1; i >= start; i--)
                {
                    if (fileName[i] == '.')
                    {
                        index = i;
                        i = -1;
                    }

                }

            }

            if (index <= 0) {
                if (reportMissing) {
                    Log2.Error("No extension found: " + fileName);
                }
                return null;
            }

            if (index >= (length - 1)) {
                if (reportMissing) {
                    Log2.Error("No extension found: " + fileName);
                 }
                return null;
            }

            return fileName.Substring(index + 1);
        }

        /// <summary>
        /// Returns the part after the last separator, or the whole input when there is none. A
        /// trailing separator is logged and gives an empty string, not null.
        /// </summary>
        public static string GetFileName(string path)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No fileName.");
                return null;
            }

            int index = LastSeparatorIndex(path);

            if (index < 0) {
                return path;
            }

            if (index == (path.Length - 1)) {
                Log2.Error("No fileName in: " + path);
                return "";
            }

            return path.Substring(index + 1);
        }

        /// <summary>
        /// Uses the last dot anywhere in the string and ignores separators: "dir/file.txt" gives
        /// "dir/file". With no usable dot (none, the first character or the last character),
        /// allowMissing returns the input unchanged; otherwise the call is logged and gives null.
        /// </summary>
        public static string GetPathWithoutExtension(string fileName, bool allowMissing = false)
        {

            if (fileName == null || StringExtensions.IsNullOrEmpty(fileName)) {
                Log2.Error("No fileName.");
                return null;
            }

            int index = LastDotIndex(fileName);

            if (index <= 0) {
                if (allowMissing) {
                    return fileName;
                }
                Log2.Error("No extension in [ [" + fileName + " ]].");
                return null;
            }

            if (index >= (fileName.Length - 1)) {
                if (allowMissing) {
                    return fileName; 
                }
                Log2.Error("No extension in [ [" + fileName + " ]].");
                return null;
            }

            return fileName.Substring(0, index);
        }

        /// <summary>
        /// A path ending in a separator also gives null, because GetFileName returns an empty
        /// string there.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            // The file name is taken before the extension is removed. A path with no extension
            // gives null, which GetPathWithoutExtension logs.
            return GetPathWithoutExtension(GetFileName(path), false);
        }

        /// <summary>
        /// Returns the last segment, which for "a/b/file.txt" is "file.txt". A path without a
        /// separator, or one ending in a separator, is logged and gives null.
        /// </summary>
        public static string GetLastFolderName(string path)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No path.");
                return null;
            }

            int index = LastSeparatorIndex(path);
            
            if (index < 0) {
                Log2.Error("No sub folder found.");
                return null;
            }

            if (index == (path.Length - 1)) {
                Log2.Error("No subfolder after last divider in: " + path);
                return null;
            }

            return path.Substring(index + 1);
        }

        public static string GetLastPathSegment(string path, bool reportEmpty = true)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                if (reportEmpty) {
                    Log2.Error("No path.");
                }
                return null;
            }

            int index = LastSeparatorIndex(path);
            
            if (index < 0) {
                return path;
            }

            // Only one trailing separator is tolerated: "a/b/" gives "b", "/" gives an empty
            // string, and "a/b//" also gives an empty string. The Length check keeps
            // LastSeparatorIndex from logging on an empty remainder.
            if (index == (path.Length - 1)) {
                string trimmed = path.Substring(0, path.Length - 1);
                int start = trimmed.Length > 0 ? LastSeparatorIndex(trimmed) : -1;
                return trimmed.Substring(start + 1);
            }

            return path.Substring(index + 1);
        }

        /// <summary>
        /// Strips the last segment and its separator: "C:/Work/file.txt" gives "C:/Work". A path
        /// without a separator, one ending in a separator, or one whose only separator is the first
        /// character, such as "/file", is logged and gives null.
        /// </summary>
        public static string GetParentDirectory(string path)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No path.");
                return null;
            }

            string folder = GetLastFolderName(path);

            if (StringExtensions.IsNullOrEmpty(folder)) {                
                return null;
            }

            if (!path.EndsWith("/" + folder, StringComparison.OrdinalIgnoreCase) && !path.EndsWith("\\" + folder, StringComparison.OrdinalIgnoreCase)) {
                Log2.Error("Path problem: " + path + " (" + folder + ")");
                return null;
            }

            path = path.Substring(0, path.Length - folder.Length - 1);

            if (path.Length == 0) {
                Log2.Error("No root in path: " + path);
                return null;
            }

            return path;
        }

        /// <summary>
        /// Scans from the end for either separator. An empty path is logged and gives -1, and so
        /// does a path without separators.
        /// </summary>
        private static int LastSeparatorIndex(string path, bool reportMissing = false)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No path.");
                return -1;
            }

            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (path[i] == '/') {
                    return i;
                }
                if (path[i] == '\\') {
                    return i;
                }
            }

            if (reportMissing) {
                Log2.Error("No slash found in: " + path);
            }

            return -1;
        }

        private static int LastDotIndex(string path, bool reportMissing = false)
        {

            if (path == null || StringExtensions.IsNullOrEmpty(path)) {
                Log2.Error("No path.");
                return -1;
            }

            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (path[i] == '.') {
                    return i;
                }
            }

            if (reportMissing) {
                Log2.Error("No dot found in: " + path);
            }

            return -1;
        }
        
        /// <summary>
        /// Joins with a single '/' after normalizing only the directory: "C:\Data\" and "x.txt"
        /// give "C:/Data/x.txt", while fileName is used as given. When requested, the directory
        /// check runs on the original directory string and the file check on the combined path; a
        /// failed check gives null.
        /// </summary>
        public static string CombinePath(string directory, string fileName, bool requireDirectory = false, bool requireFile = false)
        {

            if (StringExtensions.IsNullOrEmpty(directory) || StringExtensions.IsNullOrEmpty(fileName)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if (requireDirectory) {
                if (!DataFile.DirectoryExists(directory, true)) {
                    return null;
                }
            }

            directory = NormalizeTrailingSlash(directory);

            string combined = directory + "/" + fileName;

            if (requireFile) {
                if (!DataFile.FileExists(combined, true)) {
                    return null;
                }
            }

            return combined;
        }

    }

}
