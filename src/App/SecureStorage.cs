/*
 * Keeps byte arrays in the keychain in encrypted text form. SaveEncrypted turns data into a string
 * with Hud.PayloadCodec.EncryptAndEncode, passing it service, and writes that string through
 * KeychainAccess.StoreGenericPassword. LoadDecrypted reads the string back through
 * FetchGenericPassword and turns it into bytes with DecryptToBytes and the same service. The
 * keychain item is addressed by a name built from account, key and the part-2 flag, with key also
 * used as the keychain account, so save and load must receive the same three values to reach the
 * same item.
 */
using System.Text;

namespace App
{
    internal static class SecureStorage
    {
        /// Returns true on success.
        public static bool SaveEncrypted(string service, string account, string key, byte[] data, bool use_part_2_encrypt = false)
        {
            if (StringExtensions.IsNullOrEmpty(service))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            if (StringExtensions.IsNullOrEmpty(key))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            // Unlike the keychain layer, empty data is refused here.
            if (data == null || data.Length == 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            // service is used only for encoding; the keychain location comes from account, key and
            // use_part_2_encrypt.
            string s = BuildServiceName(account, key, use_part_2_encrypt);
            if (StringExtensions.IsNullOrEmpty(s))
                return false; // Not found.
            string sdata = Hud.PayloadCodec.EncryptAndEncode(service, data, false);
            // An empty encoded string is taken as a failed encryption, and nothing is written.
            if (StringExtensions.IsNullOrEmpty(sdata))
                return false;
            return KeychainAccess.StoreGenericPassword(s, key, sdata);
        }
        /// Returns null if an error occurs or nothing is stored.
        public static byte[] LoadDecrypted(string service, string account, string key, bool report_error, bool use_part_2_encrypt = false)
        {
            if (StringExtensions.IsNullOrEmpty(service))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }
            if (StringExtensions.IsNullOrEmpty(key))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }
            string s = BuildServiceName(account, key, use_part_2_encrypt);
            if (StringExtensions.IsNullOrEmpty(s))
                return null; // Not found.
            bool notfound;
            string sdata;
            // The out value is true after bad parameters or a refused read, and false on success
            // or a missing item, so the two log lines below tell a failure apart from nothing
            // being stored.
            sdata = KeychainAccess.FetchGenericPassword(s, key, report_error, out notfound);
            if (notfound || sdata == null)
            {
                if (!notfound & report_error) Log2.Error("Not found.");
                if (notfound) Log2.Error("An error occurred.");
                return null;
            }
            // service must match the one used when saving, since it is passed to the decoding
            // step.
            return Hud.PayloadCodec.DecryptToBytes(service, sdata);
        }
        ///  Returns the keychain service name.
        static string BuildServiceName(string account, string key, bool part2)
        {
            // The name joins account and key with spaces, ends with a space, and appends S for
            // part 2. For example, account "user", key "token" and part2 true give "user token S",
            // while an empty account gives "token ". The part-2 flag therefore selects a separate
            // keychain item.
            if (StringExtensions.IsNullOrEmpty(key))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }
            StringBuilder sb;
            if (StringExtensions.IsNotNullOrEmpty(account))
            {
                sb = new StringBuilder(account);
                sb.Append(" ");
                sb.Append(key);
                sb.Append(" ");
                if (part2) sb.Append("S");
                return sb.ToString();
            }
            sb = new StringBuilder(key);
            sb.Append(" ");
            if (part2) sb.Append("S");
            return sb.ToString();
        }
    }
}
