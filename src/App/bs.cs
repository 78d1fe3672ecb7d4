/*
 * Gives text clipboard access: Clipboard is the entry point and passes work to PlatformClipboard,
 * which uses the AppKit general pasteboard. Null or empty text is refused before the pasteboard is
 * touched, and pasteboard exceptions are logged and reported as false or null.
 */
using System;

namespace App
{
    public static class Clipboard
    {
        /// <summary>
        /// Checks if the clipboard is accessible.
        /// </summary>
        /// <returns><c>true</c>, if the clipboard is available, <c>false</c> otherwise.</returns>
        public static bool IsSupported()
        {
            // Reports support unconditionally, so callers get no platform check from it.
            return true;
        }

        /// <summary>
        /// Copies the given text to the clipboard.
        /// </summary>
        /// <returns><c>true</c>, if text was copied, <c>false</c> otherwise.</returns>
        /// <param name="text">Text.</param>
        public static bool CopyText(string text)
        {
            if (text == null)
            {
                Log2.Error("Invalid parameters");
                return false;
            }

            // Empty text returns false without logging, unlike null.
            if (StringExtensions.IsNullOrEmpty(text))
                return false;

            return PlatformClipboard.SetClipboardText(text);
        }

        public static string PasteText(int capacity = -1)
        {
            string pasteString = null;

            // The whole clipboard text is always fetched, and any length limit is applied
            // afterwards here.
            pasteString = PlatformClipboard.GetClipboardText(-1);

            // A positive capacity cuts longer text to its first capacity characters, so capacity 5
            // turns "abcdefgh" into "abcde"; zero or a negative value returns the text unchanged.
            if (capacity > 0 && StringExtensions.IsNotNullOrEmpty(pasteString) && pasteString.Length > capacity)
                return pasteString.Substring(0, capacity);

            return pasteString;
        }

    }

    /// <summary>
    /// Access to the pasteboard.
    /// </summary>
    public static class PlatformClipboard
    {
        /// <summary>
        /// Copy the specified text to the pasteboard.
        /// </summary>
        /// <returns><c>true</c>, if the text has been copied, <c>false</c> otherwise.</returns>
        /// <param name="text">Text.</param>
        public static bool SetClipboardText(string text)
        {
            if (text == null)
            {
                Log2.Error("Invalid parameters");
                return false;
            }

            if (StringExtensions.IsNullOrEmpty(text))
                return false;

            try
            {
                // Contents are cleared before setting, so a failed SetStringForType leaves the
                // pasteboard empty rather than holding the previous text.
                AppKit.NSPasteboard.GeneralPasteboard.ClearContents();
                if (AppKit.NSPasteboard.GeneralPasteboard.SetStringForType(text, AppKit.NSPasteboard.NSStringType) == false)
                {
                    Log2.Error("SetStringForType() failed.");
                    return false;
                }
                return true;
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return false;
            }
        }

        public static string GetClipboardText(int capacity = -1)
        {
            try
            {
                // Reads the plain string type only; a thrown exception is logged and yields null.
                return AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType);
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return null;
            }
        }
    }
}
