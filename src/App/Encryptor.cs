/*
 * Encrypts and decrypts byte arrays, strings and serialized values with a 16-byte key, and writes
 * or reads them through DataFile. Every encrypted buffer is a random 16-byte salt followed by AES
 * counter-mode output of the same length as the plaintext, so readers ask for the plaintext size
 * plus SaltLength. Encrypt and Decrypt are the core, and the string, Base64, struct, object and
 * JSON helpers convert to bytes, call them and handle files. SetPassword, called by the
 * constructor, must succeed before Encrypt or Decrypt do anything. EncryptInPlace and
 * DecryptInPlace are a separate static path that runs Cipher over whole 8-byte blocks.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Hud;

namespace App
{
    public class Encryptor
    {
        public const int SaltLength = 16;

        /// <summary>
        /// Holds the password's characters as bytes, zero-padded by SetPassword to 16 bytes, and is
        /// used directly as the AES key.
        /// </summary>
        byte[] passwordKey = new byte[SaltLength];
        /// <summary>
        /// Gates Encrypt and Decrypt, which log and return null until a password has been accepted.
        /// </summary>
        bool passwordSet = false;

        /// <summary>
        /// A rejected key does not throw; the instance is simply left without a password, which
        /// IsPasswordSet reports.
        /// </summary>
        public Encryptor(string key, bool weak)
        {
            // In weak mode every ASCII byte of key is lowered by 2 before use, so the stored key
            // differs from the string passed in; for example byte 0x43 becomes 0x41.
            if (weak)
            {
                var data = System.Text.Encoding.ASCII.GetBytes(key);
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] -= 2;
                }
                var texto = System.Text.Encoding.ASCII.GetString(data);
                SetPassword(texto);
            }
            else
            {
                SetPassword(key);
            }
        }

        /// <summary>
        /// Checks if a password has been set.
        /// </summary>
        /// <returns>True if a password is set, false otherwise.</returns>
        public bool IsPasswordSet()
        {
            return passwordSet;
        }

        /// <summary>
        /// Sets the password used for encryption.
        /// </summary>
        /// <returns><c>true</c> if the password was set; otherwise, <c>false</c>.</returns>
        /// <param name="key">Key.</param>
        public bool SetPassword(string key)
        {
            if (key == null || StringExtensions.IsNullOrEmpty(key))
            {
                Log2.Error("Invalid password");
                return false;
            }

            // Keys longer than 16 characters are rejected rather than cut, because each character
            // takes one byte of the 16-byte key.
            if (key.Length > 16)
            {
                Log2.Error("Invalid password");
                return false;
            }

            // Clears the previous key first so a shorter password keeps no trailing bytes of an
            // earlier one; for example "abc" gives those three bytes followed by thirteen zeros.
            for (int i = 0; i < SaltLength; i++)
                passwordKey[i] = 0;

            // Convert.ToByte throws OverflowException for a character above 255, and that
            // exception is not caught here.
            for (int i = 0; i < key.Length; i++)
                passwordKey[i] = Convert.ToByte(key[i]);

            passwordSet = true;
            return true;
        }

        /// <summary>
        /// Encrypt the specified data.
        /// </summary>
        /// <returns>The encrypted data.</returns>
        /// <param name="source">Source data.</param>
        public byte[] Encrypt(byte[] source)
        {
            if (passwordSet == false)
            {
                Log2.Error("Encryption not setup");
                return null;
            }

            if (source == null || source.Length == 0)
            {
                Log2.Error("Invalid data");
                return null;
            }
                
            try
            {
                // A fresh random salt on every call serves as the starting counter, so encrypting
                // the same data twice gives different output.
                var salt = new byte[SaltLength];
                
                using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                    rng.GetBytes(salt);

                var encryptedData = encryptData(source, salt);
                // The layout is salt first, then ciphertext; counter mode adds no padding, so 10
                // bytes of input give a 26-byte result.
                var target = new byte[SaltLength + encryptedData.Length];
                Buffer.BlockCopy(salt, 0, target, 0, salt.Length);
                Buffer.BlockCopy(encryptedData, 0, target, SaltLength, encryptedData.Length);

                return target;

            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return null;
            }
        }

        /// <summary>
        /// Decrypt the specified data.
        /// </summary>
        /// <returns>The decrypted data.</returns>
        /// <param name="source">Source data.</param>
        public byte[] Decrypt(byte[] source)
        {
            if (passwordSet == false)
            {
                Log2.Error("Encryption not setup");
                return null;
            }

            if (source == null || source.Length == 0)
            {
                Log2.Error("Invalid data");
                return null;
            }

            try
            {
                // The first SaltLength bytes are the counter start; input shorter than SaltLength
                // makes BlockCopy throw, which is logged and returned as null.
                var salt = new byte[SaltLength];
                Buffer.BlockCopy(source, 0, salt, 0, salt.Length);

                // Input of exactly SaltLength bytes leaves empty ciphertext and decrypts to an
                // empty array.
                var data = new byte[source.Length - SaltLength];
                Buffer.BlockCopy(source, SaltLength, data, 0, data.Length);

                return decryptData(data, salt);
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return null;
            }
        }

        /// <summary>
        /// Encrypt the specified data in string format.
        /// </summary>
        /// <returns>The encrypted data.</returns>
        /// <param name="source">Source data.</param>
        public byte[] EncryptString(string source)
        {
            // Converts the text to UTF-8 with ObjectCopier and returns the salt-prefixed
            // ciphertext, or null on any failure of Encrypt.
            return Encrypt(ObjectCopier.ToUtf8Bytes(source, true));
        }

        /// <summary>
        /// Decrypt the given data to a string.
        /// </summary>
        /// <returns>The decrypted string.</returns>
        /// <param name="data">Data.</param>
        public string DecryptToString(byte[] data)
        {
            var decryptedData = Decrypt(data);

            // A failed decryption returns null instead of being decoded as text.
            if (decryptedData == null)
                return null;

            return ObjectCopier.FromUtf8Bytes(decryptedData, true);
        }

        /// <summary>
        /// Encrypts the given string
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="text">Text.</param>
        public string EncryptToBase64(string text, bool pack)
        {
            var encryptedData = Encrypt(ObjectCopier.ToUtf8Bytes(text, true));
            if (encryptedData == null)
                return null;

            var textData = Convert.ToBase64String(encryptedData);
            if (textData == null)
            {
                Log2.Error("Could not convert data to base64.");
                return null;
            }

            // With pack the Base64 text is also passed through PayloadCodec.ToUrlSafe;
            // DecryptFromBase64 must be called with the same pack value to undo it.
            if (!pack)
                return textData;
            
            return PayloadCodec.ToUrlSafe(textData);
        }

        /// <summary>
        /// Decrypts the given string
        /// </summary>
        /// <returns>The normal text.</returns>
        public string DecryptFromBase64(string text, bool pack)
        {
            // Any failure, including malformed Base64 text, is logged and returned as null.
            try
            {
                string unpackedText;
                if (pack)
                    unpackedText = PayloadCodec.FromUrlSafe(text);
                else
                    unpackedText = text;

                var bData = Convert.FromBase64String(unpackedText);

                if (bData == null || bData.Length == 0)
                {
                    Log2.Error("Could not decode data.");
                    return null;
                }

                return ObjectCopier.FromUtf8Bytes(Decrypt(bData), true);
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return null;
            }
        }


        /// <summary>
        /// Counter mode XORs data with a key stream, so encryption and decryption are the same
        /// transform; this and decryptData must both pass the same incremental flag and the same
        /// salt.
        /// </summary>
        private byte[] encryptData(byte[] data, byte[] salt)
        {
            using (var inputStream = new MemoryStream(data))
            {
                using (var outputStream = new MemoryStream())
                {
                    AesCtrStream(passwordKey, salt, inputStream, outputStream, true);
                    outputStream.Flush();

                    return outputStream.ToArray();
                }
            }
        }

        private byte[] decryptData(byte[] data, byte[] salt)
        {
            using (var inputStream = new MemoryStream(data))
            {
                using (var outputStream = new MemoryStream())
                {
                    AesCtrStream(passwordKey, salt, inputStream, outputStream, true);
                    outputStream.Flush();

                    return outputStream.ToArray();
                }
            }
        }
        

        /// <summary>
        /// Writes salt plus ciphertext, SaltLength bytes more than data; ReadEncrypted with
        /// data.Length as size reads it back.
        /// </summary>
        public bool WriteEncrypted(DataFile file, byte[] data)
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if (data == null || data.Length == 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var edata = Encrypt(data);
            if (edata == null)
                return false;

            if (file.WriteBuffer(in edata, 0, null) == false)
                return false;

            return true;
        }

        public bool SaveStructToFile<T>(string fileName, T value) where T : struct
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            
            // The file is created before the data is prepared, so each later failure closes and
            // deletes it and no partial file is left behind.
            var file = new DataFile();
            if (file.Create(fileName, false) == false)
                return false;

            var data = ObjectCopier.StructToBytes((object)value);
            if (data == null)
            {
                file.Close();
                DataFile.DeleteFile(fileName, true);
                return false;
            }

            var edata = Encrypt(data);
            if (edata == null)
            {
                file.Close();
                DataFile.DeleteFile(fileName, true);
                return false;
            }
            
            if (file.WriteBuffer(in edata, 0, null) == false)
            {
                file.Close();
                DataFile.DeleteFile(fileName, true);
                return false;
            }
                
            file.Close();
            return true;
        }

        /// <summary>
        /// Writes at the file's current position, so several structs can follow each other and be
        /// read back in the same order with ReadStruct.
        /// </summary>
        public bool WriteStructToStream<T>(DataFile file, T value) where T : struct
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var data = ObjectCopier.StructToBytes((object)value);
            if (data == null)
                return false;

            var edata = Encrypt(data);
            if (edata == null)
                return false;

            if (file.WriteBuffer(in edata, 0, null) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Serialization and encryption run before the file is created, so a failure there leaves
        /// the file system untouched; a failed write closes the file and returns false.
        /// </summary>
        public bool SaveObjectToFile<T>(string fileName, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if ((object)obj == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var data = ObjectCopier.SerializeToBytes<T>(obj);
            if (data == null)
                return false;

            var edata = Encrypt(data);
            if (edata == null)
                return false;

            var file = new DataFile();
            if (file.Create(fileName, false) == false)
                return false;

            if (file.WriteBuffer(in edata, 0, null) == false)
            {
                file.Close();
                return false;
            }

            file.Close();
            return true;
        }

        public bool SaveObjectToNamedFile<T>(string directory, string fileName, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // Only fileName is passed on, so the file is saved exactly as SaveObjectToFile would
            // save it.
            return SaveObjectToFile<T>(fileName, obj);
        }

        public bool WriteObjectToStream<T>(DataFile file, T obj)
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
                
            if ((object)obj == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var data = ObjectCopier.SerializeToBytes<T>(obj);
            if (data == null)
                return false;

            var edata = Encrypt(data);
            if (edata == null)
                return false;

            if (file.WriteBuffer(in edata, 0, null) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Loads encrypted data from file
        /// </summary>
        /// <param name="file">File</param>
        /// <param name="size">Size of the decrypted data</param>
        public byte[] ReadEncrypted(DataFile file, int size)
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if (size <= 0)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            // Reads SaltLength extra bytes for the salt prefix; size must equal the plaintext
            // length that was written, because counter mode keeps the lengths equal.
            var data = file.ReadBytes(size + SaltLength);
            if (data == null)
                return null;

            return Decrypt(data);
        }

        public byte[] ReadEncryptedFromFile(string fileName, int size)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            var file = new DataFile();
            // The file is closed on both paths before decryption, so a decryption failure leaves
            // no file open.
            if (file.Open(fileName, true) == false)
                return null;

            var data = file.ReadBytes(size + SaltLength);
            if (data == null)
            {
                file.Close();
                return null;
            }

            file.Close();

            return Decrypt(data);
        }

        public bool ReadStruct<T>(DataFile file, ref T value) where T : struct
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // The number of bytes to read comes from the size of the struct passed in, so value is
            // both the size template and the destination that TryFillStruct writes.
            int? size = ObjectCopier.TryGetStructSize((object)value);
            if (size == null)
                return false;

            var data = file.ReadBytes(size.Value + SaltLength);
            if (data == null)
                return false;

            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return false;

            if (ObjectCopier.TryFillStruct<T>(decryptedData, ref value) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Loads encrypted data from file
        /// </summary>
        /// <returns>The loaded value, or null on failure.</returns>
        /// <param name="file">File</param>
        /// <param name="size">Size of the decrypted data</param>
        public async Task<T?> ReadStructAsync<T>(DataFile file, int? size) where T : struct
        {
            if (file == null)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if (size == null || size.Value <= 0)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            // The caller supplies the plaintext size; SaltLength is added here for the salt
            // prefix, as in ReadEncrypted.
            var data = await file.ReadBytesAsync(size.Value + SaltLength);
            if (data == null)
                return null;

            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return null;

            // A null result signals failure from any earlier step; the conversion itself is left
            // to BytesToStructOrDefault.
            return ObjectCopier.BytesToStructOrDefault<T>(decryptedData);
        }

        public bool ReadStructFromFile<T>(string fileName, ref T value) where T : struct
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            int? size = ObjectCopier.TryGetStructSize((object)value);
            if (size == null)
                return false;

            DataFile file = new DataFile();
            if (file.Open(fileName, true) == false)
                return false;

            var data = file.ReadBytes(size.Value + SaltLength);
            if (data == null)
            {
                file.Close();
                return false;
            }

            file.Close();

            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return false;

            if (ObjectCopier.TryFillStruct<T>(decryptedData, ref value) == false)
                return false;

            return true;
        }

        public T ReadObjectFromString<T>(string fileName)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }

            // Decrypts the whole file as one buffer, so it reads files written by
            // SaveObjectToFile.
            var data = DataFile.ReadFileBytes(fileName);
            if (data == null)
                return default(T);

            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return default(T);

            return ObjectCopier.DeserializeFromBytes<T>(decryptedData);
        }

        public async Task<T> ReadObjectFromStringAsync<T>(string fileName)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }

            var data = await DataFile.ReadFileBytesAsync(fileName);
            if (data == null)
                return default(T);

            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return default(T);

            return ObjectCopier.DeserializeFromBytes<T>(decryptedData);
        }

        public T ReadObjectFromFile<T>(string directory, string fileName)
        {
            if (StringExtensions.IsNullOrEmpty(fileName))
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }
            
            // Only fileName is used to read the file, exactly as in ReadObjectFromString.
            var data = DataFile.ReadFileBytes(fileName);
            if (data == null)
                return default(T);
                
            var decryptedData = Decrypt(data);
            if (decryptedData == null)
                return default(T);

            return ObjectCopier.DeserializeFromBytes<T>(decryptedData);
        }

        /// <summary>
        /// Objects take a JSON route here: DataFile.JsonSerialization turns obj into text that
        /// EncryptString encrypts as UTF-8, and DeserializeObject reverses it with Newtonsoft.Json.
        /// </summary>
        public byte[] EncryptObject<T>(T obj)
        {
            if ((object)obj == null)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            try
            {
                var json = DataFile.JsonSerialization.Serialize<T>(obj);
                return EncryptString(json);
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return null;
            }
        }

        public T DeserializeObject<T>(byte[] data, out bool success)
        {
            // success stays false on every early exit, so callers can tell a failed read from an
            // object that is legitimately default.
            success = false;

            if (data == null)
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }

            var json = DecryptToString(data);

            if (StringExtensions.IsNullOrEmpty(json))
                return default(T);

            try
            {
                // Set before deserializing and reset in the catch, so success ends true only when
                // JsonConvert returns without throwing.
                success = true;
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                return obj;
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                success = false;
                return default(T);
            }
        }
            
        /// <summary>
        /// Writes the salt-prefixed JSON ciphertext with DataFile.WriteAllBytes;
        /// TryReadObjectFromFile reads it back.
        /// </summary>
        public bool SaveEncryptedObject<T>(string name, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var data = EncryptObject<T>(obj);
            if (data == null)
                return false;

            if (DataFile.WriteAllBytes(name, data) == false)
                return false;
            
            return true;
        }

        public async Task<bool> SaveEncryptedObjectAsync<T>(string name, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            var data = EncryptObject<T>(obj);
            if (data == null)
                return false;

            if (await DataFile.WriteAllBytesAsync(name, data) == false)
                return false;

            return true;
        }

        public bool SaveObjectWithName<T>(string directory, string name, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            
            // Only name is passed on, so the file is written exactly as SaveEncryptedObject would
            // write it.
            return SaveEncryptedObject<T>(name, obj);
        }

        public async Task<bool> SaveObjectWithNameAsync<T>(string directory, string name, T obj)
        {
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            return await SaveEncryptedObjectAsync<T>(name, obj);
        }

        /// <summary>
        /// Pairs with SaveEncryptedObject: reads the whole file and hands it to DeserializeObject,
        /// whose success flag is passed through to the caller.
        /// </summary>
        public T TryReadObjectFromFile<T>(string name, out bool success)
        {
            success = false;
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }

            var data = DataFile.ReadFileBytes(name);
            if (data == null)
                return default(T);

            return DeserializeObject<T>(data, out success);
        }

        public T TryReadObjectFromNamedFile<T>(string directory, string name, out bool success)
        {
            success = false;
            if (StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return default(T);
            }

            var data = DataFile.ReadFileBytes(name);
            if (data == null)
                return default(T);

            return DeserializeObject<T>(data, out success);
        }

        public bool? VerifyLength(string fileName, uint length)
        {
            // Returns null when the file size cannot be read; otherwise reports whether the file
            // holds exactly length plaintext bytes plus the salt, so length 100 expects 116 bytes.
            long? size = DataFile.GetFileSize(fileName, true);
            if (size == null)
                return null;

            long expected = length + SaltLength;
            return size.Value == expected;
        }

        public static bool EncryptInPlace(string Key, byte[] pData)
        {
            if (pData == null || pData.Length == 0)
            {
                Log2.Error("No data.");
                return false;
            }

            // The key needs at least 8 characters and is given to Cipher as ASCII bytes.
            if (Key == null || Key.Length < 8)
            {
                Log2.Error("Invalid key.");
                return false;
            }

            try
            {
                var des3 = new Cipher(System.Text.Encoding.ASCII.GetBytes(Key));

                // Only whole 8-byte blocks are transformed: 21 bytes gives size 16 and the last 5
                // bytes stay as they are, and input shorter than 8 bytes gives size 0.
                int size = pData.Length - (pData.Length % 8);

                des3.EncryptBlocks(pData, size);
                return true;
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return false;
            }
        }

        public static bool DecryptInPlace(string Key, byte[] pData)
        {
            if (pData == null || pData.Length == 0)
            {
                Log2.Error("No data.");
                return false;
            }

            // The same key rules as EncryptInPlace apply, and the same trailing bytes are left
            // untouched, so a buffer round-trips only with the same key.
            if (Key == null || Key.Length < 8)
            {
                Log2.Error("Invalid key.");
                return false;
            }

            try
            {
                var des3 = new Cipher(System.Text.Encoding.ASCII.GetBytes(Key));

                int size = pData.Length - (pData.Length % 8);

                des3.DecryptBlocks(pData, size);
                return true;
            }
            catch (Exception E)
            {
                Log2.LogException(E, null);
                return false;
            }
        }

        /// <summary>
        /// Builds counter mode on top of AES in ECB mode: the salt is the starting counter, each
        /// counter block is encrypted to produce key stream bytes, and each input byte is XORed
        /// with the next one, so the output has the input's length and the same call both encrypts
        /// and decrypts.
        /// </summary>
        public static void AesCtrStream(byte[] key, byte[] salt, Stream inputStream, Stream outputStream, bool incremental)
        {
            var rijn = new System.Security.Cryptography.AesManaged();
            // ECB without padding encrypts each counter block on its own; the all-zero IV passed
            // below is not used by ECB.
            rijn.Mode = System.Security.Cryptography.CipherMode.ECB;
            rijn.Padding = System.Security.Cryptography.PaddingMode.None;

            // AES has a 128-bit block, so blockSize is 16, which matches SaltLength.
            var blockSize = rijn.BlockSize / 8;
            if (salt.Length != blockSize)
                throw new ArgumentException(
                    string.Format("Salt size must be same as block size (actual: {0}, expected: {1})",
                        salt.Length, blockSize));

            // Cloned so that incrementing the counter leaves the caller's salt array unchanged.
            byte[] vector = (byte[])salt.Clone();
            var outQueue = new System.Collections.Generic.Queue<byte>();
            var iVec = new byte[blockSize];
            var cryptor = rijn.CreateEncryptor(key, iVec);

            int data;
            // Processes one byte at a time until ReadByte returns -1; an empty input writes
            // nothing.
            while ((data = inputStream.ReadByte()) != -1)
            {
                // The queue empties after every 16 bytes, so each new block of input uses a new
                // encrypted counter value.
                if (outQueue.Count == 0)
                {
                    // Need to refill the out queue
                    var outData = new byte[blockSize];
                    cryptor.TransformBlock(vector, 0, vector.Length, outData, 0);

                    // incremental treats the counter as little-endian: byte 0 is bumped first and
                    // a wrap to zero carries into byte 1, so 0xFF, 0x00 becomes 0x00, 0x01; the
                    // other branch carries from the last byte toward the first.
                    if (incremental)
                    {
                        // vector++, starting at the first byte
                        for (int i = 0; i < vector.Length; ++i)
                        {
                            unchecked
                            {
                                if (++vector[i] != 0)
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // vector++, starting at the last byte
                        for (int i = vector.Length - 1; i >= 0; --i)
                        {
                            unchecked
                            {
                                if (++vector[i] != 0)
                                    break;
                            }
                        }
                    }

                    // Push all obtained values to the queue
                    foreach (var b in outData)
                        outQueue.Enqueue(b);
                }

                var value = outQueue.Dequeue();
                // XOR with the key stream byte; applying the same key stream again restores the
                // original byte.
                var outValue = (byte)((byte)data ^ value);

                outputStream.WriteByte(outValue);
            }
        }
    }
}
