/*
 * Wraps the platform keychain's generic-password items so a string value can be kept under a
 * service and account pair. StoreGenericPassword first queries for the pair and then either adds a
 * new item or updates the one it found, so storing the same pair again replaces the value instead
 * of failing. FetchGenericPassword reads the value back as a string and uses its out flag and the
 * log to separate a missing item from a refused read. Exceptions from the keychain calls are
 * caught and logged, and the methods return false or null.
 */
using System;
using Security;
using Foundation;

namespace App
{
    public static class KeychainAccess
    {
        /// Returns true on success.		
        /// NOTE: Account must not be null or blank.
        public static bool StoreGenericPassword(string service, string account, string data)
        {
            // Empty data is accepted and only a null value is rejected, while service and account
            // must both be non-empty.
            if (StringExtensions.IsNullOrEmpty(service) || StringExtensions.IsNullOrEmpty(account) || data == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            try
            {
                // The query matches on service and account only, so QueryAsData returns null when
                // no item with this pair exists, and that selects the add branch below.
                SecRecord q = new SecRecord(SecKind.GenericPassword);
                q.Service = service;
                q.Account = account;
                
                var Attributes = SecKeyChain.QueryAsData(q);
                if (Attributes == null)
                {
                    // A new item is written as the UTF-8 bytes of data; any status other than
                    // success is logged with its code and reported as false.
                    var errorAdd = SecKeyChain.AddGenericPassword(service, account, Hud.ObjectCopier.ToUtf8Bytes(data, false));
                    if (errorAdd != SecStatusCode.Success)
                    {
                        Log2.Error("Err: " + errorAdd.ToString());
                        return false;
                    }
                    return true;
                }

                // The second record carries the same pair plus the new value, and Update replaces
                // the value of whichever item matches q.
                SecRecord q2 = new SecRecord(SecKind.GenericPassword);
                q2.Service = service;
                q2.Account = account;
                q2.ValueData = NSData.FromString(data);

                var errorUpdate = SecKeyChain.Update(q, q2);
                if (errorUpdate != SecStatusCode.Success)
                {
                    Log2.Error("Err: " + errorUpdate.ToString());
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception from any keychain call ends up here and becomes a false result, so
                // callers see a single failure value.
                Log2.LogException(ex, null);
                return false;
            }
        }//end func.

        /// Returns data from flash. Null if not found.
        public static string FetchGenericPassword(string service, string account, bool report_error, out bool ok)
        {
            // ok starts true and stays true for bad parameters and refused reads; it ends false
            // both when the item is missing and on success, so a null return with ok false means
            // nothing is stored.
            ok = true;

            if (StringExtensions.IsNullOrEmpty(service) || StringExtensions.IsNullOrEmpty(account))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            byte[] data = null;
            SecStatusCode error = SecStatusCode.Success;
            try
            {
                error = SecKeyChain.FindGenericPassword(service, account, out data);
                // Any status other than success or -25300 is logged and returns here; -25300 falls
                // through to the branch below, which reports it as a missing item.
                if (error != SecStatusCode.Success && (int)error != -25300)
                {
                    Log2.Error("No access: " + error.ToString());
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log2.LogException(ex, "FindGenericPassword()");
                return null;
            }

            if ((int)error == -25300)
            {
                // report_error only decides whether the missing item is logged; ok is cleared
                // either way.
                if (report_error) Log2.ReportDoesNotExist(null);
                ok = false;
                return null;
            }

            if ((int)error == -25308)
            {
                if (report_error) Log2.Error("Interaction required");
                else Log2.NoteWarning("Interaction required");
                return null;
            }

            if ((int)error == -25293)
            {
                if (report_error) Log2.Error("Auth failed");
                else Log2.NoteWarning("Auth failed");
                return null;
            }

            if (error != SecStatusCode.Success)
            {
                Log2.Error("No access: " + error.ToString());
                return null;
            }
            // data holds the stored bytes, which are decoded as UTF-8 to match how
            // StoreGenericPassword adds new items.
            ok = false;
            return Hud.ObjectCopier.FromUtf8Bytes(data, false);
        }
    }
}
