using Security;
using Foundation;

namespace App
{
    /// <summary>
    /// Thin public wrapper around SecureStorage.
    /// </summary>
    public static class SecureStore
    {
        /// Write a key encrypted on flash. Returns true on success.
        public static bool Save(string service, string account, string key, byte[] data, bool use_part_2_encrypt = false)
        {
            return SecureStorage.SaveEncrypted(service, account, key, data, use_part_2_encrypt);
        }
        /// Returns data from Flash Storage.
        public static byte[] Load(string service, string account, string key, bool report_error, bool use_part_2_encrypt = false)
        {
            return SecureStorage.LoadDecrypted(service, account, key, report_error, use_part_2_encrypt);
        }
    }
}
