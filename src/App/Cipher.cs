using System;
using System.Security.Cryptography;

namespace App
{
    /// <summary>
    /// The 8-byte block cipher of the save-file and payload formats: Triple DES in ECB mode with no
    /// padding, run in place over whole blocks. The key bytes are used as given: 24 or more give
    /// three-key Triple DES from the first 24, 16 to 23 give two-key Triple DES from the first 16,
    /// and 8 to 15 give single DES from the first 8 (Triple DES with three equal keys).
    /// </summary>
    public class Cipher
    {
        private const int BlockSize = 8;

        private readonly SymmetricAlgorithm algorithm;

        public Cipher(byte[] key)
        {
            if (key == null || key.Length < BlockSize)
            {
                throw new ArgumentException("The key must have at least 8 bytes.", "key");
            }
            int keyLength;
            if (key.Length >= 24)
            {
                keyLength = 24;
            }
            else if (key.Length >= 16)
            {
                keyLength = 16;
            }
            else
            {
                keyLength = BlockSize;
            }
            byte[] usedKey = new byte[keyLength];
            Array.Copy(key, usedKey, keyLength);
            if (keyLength == BlockSize)
            {
                this.algorithm = DES.Create();
            }
            else
            {
                this.algorithm = TripleDES.Create();
            }
            this.algorithm.Mode = CipherMode.ECB;
            this.algorithm.Padding = PaddingMode.None;
            this.algorithm.Key = usedKey;
        }

        /// <summary>
        /// Encrypts the first size bytes of data in place. size must be a whole number of blocks.
        /// </summary>
        public void EncryptBlocks(byte[] data, int size)
        {
            using (ICryptoTransform transform = this.algorithm.CreateEncryptor())
            {
                this.TransformInPlace(transform, data, size);
            }
        }

        /// <summary>
        /// Decrypts the first size bytes of data in place. size must be a whole number of blocks.
        /// </summary>
        public void DecryptBlocks(byte[] data, int size)
        {
            using (ICryptoTransform transform = this.algorithm.CreateDecryptor())
            {
                this.TransformInPlace(transform, data, size);
            }
        }

        private void TransformInPlace(ICryptoTransform transform, byte[] data, int size)
        {
            if (data == null || size < 0 || size > data.Length || size % BlockSize != 0)
            {
                throw new ArgumentException("The size must be a whole number of blocks within the data.", "size");
            }
            if (size == 0)
            {
                return;
            }
            byte[] output = new byte[size];
            int done = transform.TransformBlock(data, 0, size, output, 0);
            Array.Copy(output, 0, data, 0, done);
        }
    }
}
