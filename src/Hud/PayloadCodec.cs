using System;
using System.Linq;
using System.Text;
using Ionic.Zlib;
using App;

namespace Hud
{
    /// <summary>
    /// Various encoding / decoding methods.
    /// </summary>
    public static class PayloadCodec
    {
        //////////////////////////////////////////////////////////////
        /// <summary>
        /// Encrypt a byte stream, deflate it and return the result as an url safe base 64 string.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data to encrypt.</param>
        /// <param name="deflate">Not used; the encrypted data is always deflated.</param>
        public static string EncryptAndEncode(string cipher, byte[] data, bool deflate = true)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                // Encryption works in place, so it runs on a copy to leave the caller's array
                // untouched.
                byte[] d = new byte[data.Length];
                Buffer.BlockCopy(data, 0, d, 0, data.Length);
                if (!Encryptor.EncryptInPlace(cipher, d))
                {
                    Log2.Error("Could not encrypt data.");
                    return null;
                }
                // Encryption comes before compression, so decoders must reverse the order: inflate
                // first, then decrypt.
                byte[] e = ZlibCompress(d);
                if (e == null || e.Length == 0)
                {
                    Log2.Error("Could not deflate data.");
                    return null;
                }
                d = null;
                string b = Convert.ToBase64String(e);
                if (b == null)
                {
                    Log2.Error("Could not convert data to base64.");
                    return null;
                }
                return ToUrlSafe(b);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Encrypt a string and return the result as a string.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data (UTF8) to encrypt.</param>
        /// <param name="deflate">Not used; the encrypted data is always deflated.</param>
        public static string EncryptEncodedText(string cipher, string data, bool deflate = true)
        {
            // Whether the bytes from GetBytes end in a null terminator decides if DecryptToText
            // can read the result, because it rejects payloads whose last byte is not zero.
            byte[] b = ObjectCopier.ToUtf8Bytes(data, true);
            if (b == null)
            {
                return null;
            }
            return EncryptAndEncode(cipher, b, deflate);
        }

        /// <summary>
        /// Encrypt a null terminated ASCII string and return the result as a string.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data (ASCII) to encrypt.</param>
        /// <param name="deflate">Not used; the encrypted data is always deflated.</param>
        public static string EncryptAsciiText(string cipher, string data, bool deflate = true)
        {
            try
            {
                // The extra byte stays zero, so the ASCII text is sent with a trailing null that
                // DecryptToText requires; non-ASCII characters become '?'. A null data throws here
                // and is logged.
                byte[] b = new byte[data.Length + 1];
                Encoding.ASCII.GetBytes(data, 0, data.Length, b, 0);
                return EncryptAndEncode(cipher, b, deflate);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Converts a base 64 string to an url / filename safe base 64 string.
        /// </summary>
        public static string ToUrlSafe(string data)
        {
            if (data == null)
            {
                return null;
            }
            // The three swaps map the base 64 characters '+', '/' and '=' to '-', '.' and '_',
            // which are safe in URLs and file names; FromUrlSafe must stay its exact inverse. For
            // example "ab+/cd==" becomes "ab-.cd__".
            if (data.Contains("+"))
            {
                data = data.Replace('+', '-');
            }
            if (data.Contains("/"))
            {
                data = data.Replace('/', '.');
            }
            if (data.Contains("="))
            {
                data = data.Replace('=', '_');
            }
            return data;
        }

        /// <summary>
        /// Converts a url / filename safe base 64 string to a normal base 64 string.
        /// </summary>
        public static string FromUrlSafe(string data)
        {
            if (data == null)
            {
                return null;
            }
            // A normal base 64 string never contains '-', '.' or '_', so these swaps only undo
            // ToUrlSafe and leave plain base 64 input unchanged.
            if (data.Contains("-"))
            {
                data = data.Replace('-', '+');
            }
            if (data.Contains("."))
            {
                data = data.Replace('.', '/');
            }
            if (data.Contains("_"))
            {
                data = data.Replace('_', '=');
            }
            return data;
        }

        /// <summary>
        /// Decrypt a stream of bytes using a string cipher and return decrypted bytes.
        /// </summary>
        /// <param name="cipher">The cipher string. (Required)</param>
        /// <param name="data">The data to decrypt.</param>
        public static byte[] DecryptToBytes(string cipher, string data)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (StringExtensions.IsNullOrEmpty(data))
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                // FromBase64String throws on malformed input, which the catch logs before
                // returning null.
                byte[] d = Convert.FromBase64String(FromUrlSafe(data));
                if (d == null || d.Length == 0)
                {
                    Log2.Error("Could not decode data.");
                    return null;
                }
                // The payload was encrypted and then deflated, so it is inflated before it is
                // decrypted.
                byte[] i = ZlibUncompress(d);
                if (i == null || i.Length == 0)
                {
                    Log2.Error("Could not decompress data.");
                    return null;
                }
                d = null;
                // Decryption happens in place on the inflated buffer, which is then returned as
                // is.
                if (!Encryptor.DecryptInPlace(cipher, i))
                {
                    Log2.Error("Could not decrypt data.");
                    return null;
                }
                return i;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Decrypt a string using a string cipher and return the result as a UTF8 decoded string.
        /// </summary>
        /// <param name="cipher">The cipher string. (Required)</param>
        /// <param name="data">The data to decrypt.</param>
        public static string DecryptToText(string cipher, string data)
        {
            byte[] b = DecryptToBytes(cipher, data);
            if (b == null)
            {
                return null;
            }
            if (b.Length < 1)
            {
                Log2.Error("No bytes.");
                return null;
            }
            // The encoders that call this pair always append a trailing zero byte, so a missing
            // one means the payload was not produced by them or was decrypted with the wrong
            // cipher.
            if (b[b.Length - 1] != 0)
            {
                Log2.Error("Not null terminated.");
                return null;
            }
            try
            {
                // The length excludes the terminator, so the returned string holds no trailing
                // null.
                return Encoding.UTF8.GetString(b, 0, b.Length - 1);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Decode an url safe base 64 string and inflate it into the decoded byte stream, and return
        /// the result.
        /// </summary>
        /// <param name="data">The base 64 string.</param>
        public static byte[] DecodeToBytes(string data)
        {
            if (StringExtensions.IsNullOrEmpty(data))
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                byte[] d = Convert.FromBase64String(FromUrlSafe(data));
                if (d == null || d.Length == 0)
                {
                    Log2.Error("Could not decode data.");
                    return null;
                }
                byte[] i = ZlibUncompress(d);
                if (i == null || i.Length == 0)
                {
                    Log2.Error("Could not decompress data.");
                    return null;
                }
                return i;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Decode an url safe base 64 string and inflate it into the decoded string, and return
        /// the result.
        /// </summary>
        /// <param name="data">The base 64 string.</param>
        public static string DecodeToText(string data)
        {
            byte[] b = DecodeToBytes(data);
            if (b == null)
            {
                return null;
            }
            try
            {
                // Unlike DecryptToText, no null terminator is expected here; every byte is
                // decoded.
                return Encoding.UTF8.GetString(b, 0, b.Length);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Cleans the data: upper cases it, maps '1' and 'L' to 'I' and drops characters outside the base 32 alphabet.
        /// </summary>
        public static string NormalizeBase32(string data)
        {
            if (data == null)
            {
                // Only null is rejected; an empty string or one with no valid characters returns
                // an empty string.
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return null;
            }
            string d = "";
            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                if (c >= 'a' && c <= 'z')
                {
                    // Subtracting 97 and adding 65 shifts 'a'-'z' to 'A'-'Z', so 'q' (113) becomes
                    // 'Q' (81).
                    c = (char)(c - 97 + 65);
                }
                // Runs after upper casing, so a lower case 'l' also becomes 'I'. Hand typed codes
                // often mix up these shapes.
                if (c == '1' || c == 'L')
                {
                    c = 'I';
                }
                // Setting j to 32 ends the search after the first match, so each kept character is
                // appended once; characters outside the alphabet are dropped without a log entry.
                for (int j = 0; j < 32; j++)
                {
                    if (c == Base32.Alphabet[j])
                    {
                        d += c.ToString();
                        j = 32;
                    }
                }
            }
            return d;
        }

        /// <summary>
        /// Decrypt a base 32 text encoding using a cipher and return decrypted bytes.
        /// </summary>
        /// <param name="cipher">The cipher string. (Required)</param>
        /// <param name="data">The data to decrypt.</param>
        public static byte[] DecryptBase32ToBytes(string cipher, string data)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (data == null || StringExtensions.IsNullOrEmpty(data))
            {
                Log2.Error("No data.");
                return null;
            }
            // Typed input is normalized before decoding, so spaces, dashes and other stray
            // characters are ignored.
            string s = NormalizeBase32(data);
            // An input with no valid base 32 characters returns null without logging.
            if (StringExtensions.IsNullOrEmpty(s))
            {
                return null;
            }
            byte[] d = null;
            try
            {
                // A decode failure is only logged here; the null check below turns it into a null
                // return.
                d = Base32.Decode(s);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
            if (d == null || d.Length == 0)
            {
                Log2.Error("Could not decode from base 32");
                return null;
            }
            s = null;
            // Like the base 64 path, the bytes are inflated first and then decrypted.
            byte[] i = ZlibUncompress(d);
            if (i == null || i.Length == 0)
            {
                Log2.Error("Could not inflate data.");
                return null;
            }
            d = null;
            if (!Encryptor.DecryptInPlace(cipher, i))
            {
                Log2.Error("Could not decrpyt data.");
                i = null;
                return null;
            }
            return i;
        }

        /// <summary>
        /// Encrypt a byte stream and return the result as a string.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data to encrypt.</param>
        public static string EncryptBytesToUrlString(string cipher, byte[] data)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                byte[] d = new byte[data.Length];
                Buffer.BlockCopy(data, 0, d, 0, data.Length);
                if (!Encryptor.EncryptInPlace(cipher, d))
                {
                    Log2.Error("Could not encrypt data.");
                    return null;
                }
                // This path does not compress; its output must be read with DecryptBase64ToBytes,
                // not DecryptToBytes.
                string b = Convert.ToBase64String(d);
                if (b == null)
                {
                    Log2.Error("Could not convert data to base64.");
                    return null;
                }
                return ToUrlSafe(b);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Encrypt a string and return the result as a URL string.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data (ASCII) to encrypt.</param>
        public static string EncryptAsciiBytes(string cipher, string data)
        {
            try
            {
                // The zero byte left at the end is the terminator DecryptBase64ToText checks for.
                byte[] b = new byte[data.Length + 1];
                Encoding.ASCII.GetBytes(data, 0, data.Length, b, 0);
                return EncryptBytesToUrlString(cipher, b);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Decrypt a stream of url encoded bytes using a string cipher and return decrypted bytes.
        /// </summary>
        /// <param name="cipher">The cipher string. (Required)</param>
        /// <param name="data">The data to decrypt.</param>
        public static byte[] DecryptBase64ToBytes(string cipher, string data)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (StringExtensions.IsNullOrEmpty(data))
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                // Without a compression step, the decoded bytes are decrypted directly.
                byte[] d = Convert.FromBase64String(FromUrlSafe(data));
                if (d == null || d.Length == 0)
                {
                    Log2.Error("Could not decode data.");
                    return null;
                }
                if (!Encryptor.DecryptInPlace(cipher, d))
                {
                    Log2.Error("Could not decrypt data.");
                    return null;
                }
                return d;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Decrypt a stream of url encoded bytes using a string cipher and return a UTF8 decoded string.
        /// </summary>
        /// <param name="cipher">The cipher string. (Required)</param>
        /// <param name="data">The data to decrypt.</param>
        public static string DecryptBase64ToText(string cipher, string data)
        {
            byte[] b = DecryptBase64ToBytes(cipher, data);
            if (b == null)
            {
                return null;
            }
            if (b.Length < 1)
            {
                Log2.Error("No bytes.");
                return null;
            }
            // Payloads from EncryptAsciiBytes end in a zero byte; its absence rejects the input.
            if (b[b.Length - 1] != 0)
            {
                Log2.Error("Not null terminated.");
                return null;
            }
            try
            {
                return Encoding.UTF8.GetString(b, 0, b.Length - 1);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Encrypt and then deflate / compress the bytes, and return the result in bytes.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data to encrypt.</param>
        /// <param name="deflate">Not used; the encrypted data is always deflated.</param>
        public static byte[] EncryptAndDeflate(string cipher, byte[] data, bool deflate = true)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                byte[] d = new byte[data.Length];
                Buffer.BlockCopy(data, 0, d, 0, data.Length);
                if (!Encryptor.EncryptInPlace(cipher, d))
                {
                    Log2.Error("Could not encrpyt data.");
                    return null;
                }
                // Returns raw deflated bytes with no base 64 step; DecryptAndInflate reverses it.
                byte[] i = ZlibCompress(d);
                if (i == null || i.Length == 0)
                {
                    Log2.Error("Could not deflate data.");
                    return null;
                }
                d = null;
                return i;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Deflate / compress the provided bytes and return results in bytes.
        /// </summary>
        /// <param name="data">The data to deflate.</param>
        /// <param name="decompress">Not used; the compressed bytes are always returned.</param>
        public static byte[] Deflate(byte[] data, bool decompress = true)
        {
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            try
            {
                // The flag is ignored, so this always compresses.
                byte[] d = ZlibCompress(data);
                if (d == null || d.Length == 0)
                {
                    Log2.Error("Could not deflate data.");
                    return null;
                }
                return d;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Inflate / decompress the provided bytes and return results in bytes.
        /// </summary>
        /// <param name="data">The data to inflate.</param>
        public static byte[] Inflate(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            // Uncompress failures are logged inside ZlibUncompress, and the null check here turns
            // them into a null return.
            byte[] ret = ZlibUncompress(data);
            if (ret == null || ret.Length == 0)
            {
                Log2.Error("Could not inflate data.");
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Inflate / decompress the provided bytes and return results as a UTF8 decoded string.
        /// </summary>
        /// <param name="data">The data to inflate.</param>
        public static string InflateToText(byte[] data)
        {
            byte[] b = Inflate(data);
            if (b == null)
            {
                return null;
            }
            try
            {
                return Encoding.UTF8.GetString(b, 0, b.Length);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Inflate / decompress and then decrypt the bytes and return the results.
        /// </summary>
        /// <param name="cipher">The cipher. (Required)</param>
        /// <param name="data">The data to Decrypt.</param>
        public static byte[] DecryptAndInflate(string cipher, byte[] data)
        {
            if (StringExtensions.IsNullOrEmpty(cipher))
            {
                Log2.Error("No cipher");
                return null;
            }
            if (data == null || data.Length == 0)
            {
                Log2.Error("No data.");
                return null;
            }
            // Inflation must come before decryption, mirroring EncryptAndDeflate.
            byte[] ret = ZlibUncompress(data);
            if (ret == null || ret.Length == 0)
            {
                Log2.Error("Could not inflate data.");
                return null;
            }
            if (!Encryptor.DecryptInPlace(cipher, ret))
            {
                Log2.Error("Could not decrpyt data.");
                return null;
            }
            return ret;
        }

        // Deflate / compress the provided bytes and return results in bytes.
        private static byte[] ZlibCompress(byte[] data)
        {
            try
            {
                // CompressBuffer writes a zlib stream (header and checksum), not raw deflate, so
                // only ZlibUncompress can read the result.
                return ZlibStream.CompressBuffer(data);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        // Inflate / decompress the provided bytes and return results in bytes.
        private static byte[] ZlibUncompress(byte[] data)
        {
            try
            {
                // Corrupt or truncated input throws inside the library, and the catch turns that
                // into a null return.
                return ZlibStream.UncompressBuffer(data);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }
    }
}
