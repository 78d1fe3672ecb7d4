/*
 * Reads files asynchronously: text files are read line by line through a StreamReader over an
 * async-enabled FileStream, and binary files are read into a buffer sized from the stream length.
 * Both open the file with read sharing, so other readers may hold it open at the same time.
 */
namespace Engine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;

    [Obfuscation(Feature = "renaming")]
    public static class FileEx
    {
        private const int DefaultBufferSize = 4096;

        // File IO

        public static Task<string[]> ReadAllLinesAsync(string path)
        {
            // Defaults to UTF-8, though the StreamReader still switches encoding if the file
            // starts with a byte order mark.
            return ReadAllLinesAsync(path, Encoding.UTF8);
        }

        public static async Task<string[]> ReadAllLinesAsync(string path, Encoding encoding)
        {
            List<string> lines = new List<string>();
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, DefaultBufferSize, FileOptions.Asynchronous | FileOptions.SequentialScan))
            using (var reader = new StreamReader(fileStream, encoding))
            {
                string line;
                // ReadLineAsync returns null only at end of stream; an empty line comes back as an
                // empty string and is kept.
                while ((line = await reader.ReadLineAsync()) != null)
                    lines.Add(line);
            }
            return lines.ToArray();
        }

        public static async Task<byte[]> ReadAllBytesAsync(string fileName)
        {
            using (FileStream sourceStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[sourceStream.Length];
                await sourceStream.ReadAsync(buffer, 0, (int)sourceStream.Length);
                return buffer;
            }
        }
    }
}
