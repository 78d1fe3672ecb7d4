/*
 * Reads and writes data either from the game's read-only content container, opened through
 * TitleContainer, or from ordinary files, choosing between the two with IsContentPath. An instance
 * holds at most one open stream plus an optional text reader or writer over it. Callers open the
 * stream with Open, TryOpen, Create or Append, optionally call PrepareReader or PrepareWriter,
 * read or write, then call Close. The isContent flag makes the write methods refuse streams that
 * came from the container. The static helpers cover whole-file text, bytes, JSON, structs and
 * file-system operations. Most failures are logged through App.Log2 and returned as false, null or
 * a default value rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Microsoft.Xna.Framework;

using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Hud
{
	/// <summary>
	/// Platform file wrapper.
	/// </summary>
	public class DataFile
	{
		static DataFile()
		{

		}

		///<summary>Null means no stream.</summary>
		private System.IO.Stream stream = null;

		/// <summary>
		/// Each opener sets stream only on success and Close sets it back to null, so this is the
		/// test of whether the instance currently holds a file.
		/// </summary>
		public bool IsOpen()
		{
			return (stream != null);
		}

		public bool IsReaderPrepared()
		{
			return streamReader != null;
		}

		/// <summary>
		/// True when the opened stream comes from the content container,
		/// which cannot be written to.
		/// </summary>
		private bool isContent = false;


		/// <summary>
		/// Set only by PrepareReader. While it is non-null, ReadObject, WriteObject and the
		/// WriteBuffer methods refuse to run, because the reader and those calls would share one
		/// stream.
		/// </summary>
		private System.IO.StreamReader streamReader = null;

		/// <summary>
		/// Set only by PrepareWriter. Text written through it can stay in its buffer until Close
		/// disposes it.
		/// </summary>
		private System.IO.StreamWriter streamWriter = null;

		/// <summary>
		/// A process-wide setting that is read only when PrepareWriter or
		/// JsonSerialization.Serialize runs, so changing it affects later writers only, not ones
		/// already prepared.
		/// </summary>
		public static bool UseWindowsLineEndings = false;

		/// <summary>
		/// Releases the stream if the owner never called Close.
		/// </summary>
		~DataFile()
		{
			this.Close();
		}

		/// <summary>
		/// Non-content paths go to OpenFile with readOnly false, which needs an existing file and
		/// opens it for reading and writing.
		/// </summary>
		public bool Open(string path, bool logErrors = true)
		{
			if (IsContentPath(path))
			{
				return this.OpenContent(path, logErrors);
			}
			else
			{
				return this.OpenFile(path, false, logErrors);
			}
		}


		/// <summary>
		/// Opens the file only if it exists; returns false otherwise.
		/// </summary>
		public bool TryOpen(string path, bool logErrors = false)
		{
			// The existence check runs with logging off, so a missing file gives a silent false,
			// and logErrors defaults to false here, unlike Open.
			if (!FileExists(path, false))
			{
				return false;
			}

			if (IsContentPath(path))
			{
				return this.OpenContent(path, logErrors);
			}
			else
			{
				return this.OpenFile(path, false, logErrors);
			}
		}


		private bool OpenContent(string path, bool logErrors = true)
		{
			// A stream that is already open is logged and closed rather than refused, which is
			// different from the writing openers below.
			if (this.IsOpen())
			{
				global::App.Log2.Error("File was already opened: " + path);
				this.Close();
			}

			// Cleared first so that any early return leaves the flag false.
			isContent = false;

			if (string.IsNullOrEmpty(path))
			{
				if (logErrors)
				{
					global::App.Log2.Error("No fileName specified");
				}
				return false;
			}

			try
			{
				stream = TitleContainer.OpenStream(path);

			}
			catch (Exception err)
			{
				if (logErrors)
				{
					global::App.Log2.LogException(err, null);
				}
				return false;
			}

			// Set only after the container stream opened. WriteObject and the WriteBuffer methods
			// check this flag before writing.
			isContent = true;

			return true;
		}


		private bool OpenFile(string path, bool readOnly, bool logErrors)
		{
			if (this.IsOpen())
			{
				global::App.Log2.Error("File was already opened: " + path);
				this.Close();
			}

			if (string.IsNullOrEmpty(path))
			{
				if (logErrors)
				{
					global::App.Log2.Error("No file name specified");
				}
				return false;
			}

			bool opened = true;

			try
			{
				if (readOnly)
				{
					// Read access with ReadWrite sharing lets other handles keep reading and
					// writing the file while this one reads it.
					stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				}
				else
				{
					// The two-argument File.Open asks for read and write access with no sharing,
					// and it throws when the file does not exist, which lands in the catch.
					stream = File.Open(path, FileMode.Open);
				}
			}
			catch (Exception err)
			{
				if (logErrors)
				{
					global::App.Log2.LogException(err, null);
				}
				opened = false;
			}

			if (!opened)
			{
				return false;
			}

			isContent = false;

			return true;
		}


		/// <summary>
		/// Open for writing, replacing any existing file.
		/// </summary>
		public bool Create(string path, bool allowContent = false)
		{
			// Content paths are refused unless allowContent is set. When it is set, the path is
			// written as an ordinary file at that relative location.
			if (IsContentPath(path))
			{
				if (allowContent)
				{
					return this.OpenFileForWriting(path);
				}
				else
				{
					global::App.Log2.ReportNotSupported(null);
					return false;
				}
			}
			else
			{
				return this.OpenFileForWriting(path);
			}
		}


		private bool OpenFileForWriting(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}
			// Unlike the read openers, an already open instance is refused here instead of being
			// closed.
			if (this.IsOpen())
			{
				global::App.Log2.Error("File was already opened: " + path);
				return false;
			}

			bool opened = true;
			try
			{
				// FileMode.Create makes a new file or truncates an existing one to zero length.
				stream = File.Open(path, FileMode.Create);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				opened = false;
			}
			if (!opened)
			{
				return false;
			}

			isContent = false;

			return true;
		}


		/// <summary>
		/// Open file for appending.
		/// </summary>
		public bool Append(string path)
		{
			if (IsContentPath(path))
			{
				global::App.Log2.ReportNotSupported(null);
				return false;
			}
			else
			{
				return this.OpenFileForAppending(path);
			}
		}


		private bool OpenFileForAppending(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}
			if (this.IsOpen())
			{
				global::App.Log2.Error("File was already opened: " + path);
				return false;
			}


			try
			{
				// FileMode.Append creates the file if it is missing, positions the stream at its
				// end and grants write access only.
				stream = File.Open(path, FileMode.Append);

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			isContent = false;

			return true;
		}

		/// <summary>
		/// Prepare the opened file for reading text.
		/// </summary>
		public bool PrepareReader()
		{
			if (!this.IsOpen())
			{
				global::App.Log2.Error("File is not open.");
				return false;
			}

			// Only one reader per stream is allowed; a second call fails instead of replacing the
			// first reader.
			if (this.streamReader != null)
			{
				global::App.Log2.Error("Already prepared.");
				return false;
			}

			try
			{
				// The StreamReader takes nothing from the stream until its first read. It detects
				// the encoding from a byte-order mark and otherwise uses UTF-8.
				streamReader = new System.IO.StreamReader(this.stream);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Prepare the opened file for writing text.
		/// </summary>
		public bool PrepareWriter()
		{
			if (!this.IsOpen())
			{
				global::App.Log2.Error("File is not open.");
				return false;
			}

			if (this.streamWriter != null)
			{
				global::App.Log2.Error("Already prepared.");
				return false;
			}

			try
			{
				// The StreamWriter encodes as UTF-8 without a byte-order mark and buffers its
				// output.
				this.streamWriter = new System.IO.StreamWriter(this.stream);

				// WriteLine2 ends each line with this value, chosen once per writer from
				// UseWindowsLineEndings.
				if (UseWindowsLineEndings)
				{
					streamWriter.NewLine = "\r\n";
				}
				else
				{
					streamWriter.NewLine = "\n";
				}

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			return true;
		}


		public bool OpenForTextRead(string path, bool logErrors = true)
		{
			if (IsContentPath(path))
			{
				return this.OpenContentForTextRead(path, logErrors);
			}
			else
			{
				return this.OpenFileForTextRead(path, logErrors);
			}
		}


		private bool OpenContentForTextRead(string path, bool logErrors = true)
		{
			if (!this.OpenContent(path, logErrors))
			{
				return false;
			}

			// If the reader cannot be built, the stream is closed so the instance is not left open
			// without a reader.
			if (!this.PrepareReader())
			{
				this.Close();
				return false;
			}

			return true;
		}


		private bool OpenFileForTextRead(string path, bool logErrors = true)
		{
			// The file is opened read-only with shared write access, so other handles can keep
			// writing it during the read.
			if (!this.OpenFile(path, true, logErrors))
			{
				return false;
			}


			if (!this.PrepareReader())
			{
				this.Close();
				return false;
			}

			return true;

		}

		public bool TryOpenForTextRead(string path)
		{
			// Passing false silences only the open failures; a failure in PrepareReader is still
			// logged.
			return this.OpenForTextRead(path, false);
		}


		/// <summary>
		/// Returns null both at the end of the text and on an error, so a caller can tell the two
		/// apart only through the log.
		/// </summary>
		public string ReadLine2()
		{
			if (stream == null)
			{
				global::App.Log2.Error("File is not opened.");
				return null;
			}

			if (this.streamReader == null)
			{
				global::App.Log2.Error("File is not ready for reading.");
				return null;
			}

			try
			{
				return this.streamReader.ReadLine();
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}

		public bool WriteLine2(string line)
		{
			if (this.stream == null)
			{
				global::App.Log2.Error("File is not opened.");
				return false;
			}

			if (this.streamWriter == null)
			{
				global::App.Log2.Error("File is not ready for writing.");
				return false;
			}

			try
			{
				// The line gets the NewLine chosen in PrepareWriter and may stay buffered until
				// Close disposes the writer.
				streamWriter.WriteLine(line);
				return true;
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}
		}

		/// <summary>
		/// A new formatter is built on each call, each time carrying the binder that rewrites
		/// assembly names in both directions.
		/// </summary>
		public static BinaryFormatter CreateFormatter()
		{
			return new BinaryFormatter() {
				Binder = new SharedAssemblyBinder()
			};
		}

		public T ReadObject<T>(out bool failed, bool logErrors = true)
		{
			if (stream == null)
			{
				global::App.Log2.Error("File is not opened.");
				failed = true;
				return default(T);
			}

			// Binary reading is refused once a text reader exists over the same stream.
			if (this.streamReader != null)
			{
				global::App.Log2.Error("File should not be prepared for stream reading.");
				failed = true;
				return default(T);
			}

			try
			{

				// The out parameter must be assigned on every path, so it is set before the call
				// and set back to true in the catch.
				failed = false;
				// If the stored object is not a T, the cast throws, which lands in the catch and
				// returns default with failed set to true.
				return (T)CreateFormatter().Deserialize(stream);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				failed = true;
				return default(T);
			}

		}


		public bool WriteObject<T>(T value)
		{
			if (isContent)
			{
				global::App.Log2.Error("Cannot write to content.");
				return false;
			}
			if (stream == null)
			{
				global::App.Log2.Error("File has not been opened for writing.");
				return false;
			}
			if (streamReader != null)
			{
				global::App.Log2.Error("File has been prepared for reading.");
				return false;
			}

			// Only null references are refused here; a value type T is boxed by Serialize and
			// never null.
			if (value == null)
			{
				global::App.Log2.Error("Nothing to write.");
				return false;
			}

			try
			{
				// The object is written at the current position, so several objects can be written
				// one after another and read back in the same order with ReadObject.
				CreateFormatter().Serialize(stream, value);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Specify number to read.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (stream == null)
			{
				global::App.Log2.Error("File is not opened.");
				return null;
			}

			// A count below 1 is rejected, so a request for zero bytes returns null, not an empty
			// array.
			if (count < 1)
			{
				global::App.Log2.ReportIncorrectParameters(null);
				return null;
			}

			try
			{
				byte[] result = null;

				using (MemoryStream mem = new MemoryStream())
				{
					byte[] array = new byte[count];
					// A single Read may return fewer bytes than asked, and a short read counts as
					// failure: asking for 8 with 5 left logs "Read 5 bytes, not 8." and returns
					// null, although the position has already moved past those 5 bytes.
					int do_read = stream.Read(array, 0, array.Length);

					if (do_read != count)
					{
						global::App.Log2.Error("Read " + do_read + " bytes, not " + count + ".");
						return null;
					}

					// The bytes pass through a MemoryStream, and the length is checked once more
					// before being returned.
					mem.Write(array, 0, do_read);
					result = mem.ToArray();

					if (result.Length != count)
					{
						global::App.Log2.ReportInternalError(null);
						return null;
					}

					return result;
				}

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}

		}

		/// <summary>
		/// Specify number to read.
		/// </summary>
		public async Task<byte[]> ReadBytesAsync(int count)
		{
			if (stream == null)
			{
				global::App.Log2.Error("File is not opened.");
				return null;
			}
			if (count < 1)
			{
				global::App.Log2.ReportIncorrectParameters(null);
				return null;
			}

			try
			{
				byte[] result = null;

				using (MemoryStream mem = new MemoryStream())
				{
					byte[] array = new byte[count];
					// The asynchronous read follows the same single-call rule, so a short read
					// also returns null.
					int do_read = await stream.ReadAsync(array, 0, array.Length);

					if (do_read != count)
					{
						global::App.Log2.Error("Read " + do_read + " bytes, not " + count + ".");
						return null;
					}

					await mem.WriteAsync(array, 0, do_read);
					result = mem.ToArray();

					if (result.Length != count)
					{
						global::App.Log2.ReportInternalError(null);
						return null;
					}

					return result;

				}

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}


		public bool ReadBuffer(byte[] buffer, int offset = 0, int? size = null)
		{
			if (this.stream == null)
			{
				global::App.Log2.Error("File has not been opened.");
				return false;
			}

			if (buffer == null || buffer.Length == 0)
			{
				global::App.Log2.Error("Nothing to write.");
				return false;
			}

			// With no size given, the rest of the buffer is filled: a 10-byte buffer with offset 4
			// reads 6 bytes into indexes 4 to 9.
			if (size == null)
			{
				size = buffer.Length - offset;
			}
			// Offset 4 with size 7 needs index 10 of a 10-byte buffer, because 4 + 7 = 11 > 10, so
			// it is rejected before anything is read.
			if (offset < 0 || offset > buffer.Length || (offset + size.Value) > buffer.Length)
			{
				global::App.Log2.Error("Array not big enough. [" + offset + ", " + size.Value + ", " + buffer.Length);
				return false;
			}


			try
			{
				int do_read = stream.Read(buffer, offset, size.Value);

				// A short read fails, but the bytes that did arrive stay in the buffer.
				if (do_read < size.Value)
				{
					global::App.Log2.Error("Only read " + do_read + ", not " + size.Value);
					return false;
				}
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}
			return true;
		}



		/// <summary>
		/// The in modifier only stops this method from reassigning the array reference; the checks
		/// and range rules match ReadBuffer.
		/// </summary>
		public bool WriteBuffer(in byte[] array, int offset = 0, int? size = null)
		{
			if (isContent)
			{
				global::App.Log2.Error("Cannot write to content.");
				return false;
			}
			if (stream == null)
			{
				global::App.Log2.Error("File has not been opened for writing.");
				return false;
			}
			if (streamReader != null)
			{
				global::App.Log2.Error("File has been prepared for reading.");
				return false;
			}


			// An empty array is refused even when size is zero, so nothing can be written from an
			// empty array.
			if (array == null || array.Length == 0)
			{
				global::App.Log2.Error("Nothing to write.");
				return false;
			}
			if (size == null)
			{
				size = array.Length - offset;
			}
			if (offset < 0 || offset > array.Length || (offset + size.Value) > array.Length)
			{
				global::App.Log2.Error("Array not big enough. [" + offset + ", " + size.Value + ", " + array.Length);
				return false;
			}


			try
			{
				// Bytes go straight to the stream, ahead of any text still buffered in
				// streamWriter.
				stream.Write(array, offset, size.Value);

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			return true;
		}


		public async Task<bool> WriteBufferAsync(byte[] buffer, int offset = 0, int? size = null)
		{
			if (isContent)
			{
				global::App.Log2.Error("Cannot write to content.");
				return false;
			}
			if (stream == null)
			{
				global::App.Log2.Error("File has not been opened for writing.");
				return false;
			}
			if (streamReader != null)
			{
				global::App.Log2.Error("File has been prepared for reading.");
				return false;
			}

			if (buffer == null || buffer.Length == 0)
			{
				global::App.Log2.Error("Nothing to write.");
				return false;
			}
			if (size == null)
			{
				size = buffer.Length - offset;
			}
			if (offset < 0 || offset > buffer.Length || (offset + size.Value) > buffer.Length)
			{
				global::App.Log2.Error("Array not big enough. [" + offset + ", " + size.Value + ", " + buffer.Length);
				return false;
			}

			try
			{
				await stream.WriteAsync(buffer, offset, size.Value);

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Create refuses content paths here. If the write fails, the file is closed first, because
		/// it was opened without sharing, and then deleted so no partial file is left. An empty
		/// array, for example, fails in WriteBuffer, and the file is created and then removed.
		/// </summary>
		public static bool WriteAllBytes(string path, byte[] data)
		{
			DataFile file = new DataFile();
			if (!file.Create(path, false))
			{
				return false;
			}

			if (!file.WriteBuffer(in data))
			{
				file.Close();
				DataFile.DeleteFile(path, true);

				return false;
			}

			file.Close();

			return true;
		}


		public static async Task<bool> WriteAllBytesAsync(string path, byte[] data)
		{
			DataFile file = new DataFile();
			if (!file.Create(path, false))
			{
				return false;
			}

			// The asynchronous version follows the same order: close, then delete the partial file
			// on failure.
			bool result = await file.WriteBufferAsync(data);
			if (!result)
			{
				file.Close();
				DataFile.DeleteFile(path, true);
				return false;
			}

			file.Close();
			return true;
		}


		public bool ReadStruct<T>(ref T value) where T : struct
		{
			// The buffer size comes from ObjectCopier; a null or non-positive size stops the read
			// before any bytes are taken from the stream.
			int? size = ObjectCopier.TryGetStructSize(value);

			if (size == null || size <= 0)
			{
				global::App.Log2.Error("No struct size.");
				return false;
			}

			byte[] data = new byte[size.Value];

			// ReadBuffer fills the whole array or fails, so TryFillStruct receives exactly size
			// bytes.
			if (!this.ReadBuffer(data))
			{
				return false;
			}

			if (!ObjectCopier.TryFillStruct<T>(data, ref value))
			{
				return false;
			}

			return true;
		}

		public bool ReadStruct<T>(ref T value, global::App.Serializer.ReadDelegate<T> handler) where T : struct
		{
			int? size = ObjectCopier.TryGetStructSize(value);

			if (size == null || size <= 0)
			{
				global::App.Log2.Error("No struct size.");
				return false;
			}

			byte[] data = new byte[size.Value];

			if (!this.ReadBuffer(data))
			{
				return false;
			}

			// In this overload the caller's handler, by way of App.Serializer, turns the bytes
			// into the struct in place of ObjectCopier.
			if (!global::App.Serializer.DeserializeObject<T>(data, ref value, handler))
			{
				return false;
			}

			return true;
		}

		public bool WriteStruct<T>(in T value) where T : struct
		{
			// WriteBuffer is used, so the content, open-stream and no-reader checks all apply to
			// the struct bytes too.
			byte[] array = ObjectCopier.StructToBytes(value);

			if (array == null)
			{
				return false;
			}
			return this.WriteBuffer(in array);
		}


		/// <summary>
		/// The same create, write, and on failure close-then-delete order as WriteAllBytes.
		/// </summary>
		public static bool WriteStructToFile<T>(string path, in T structure) where T : struct
		{
			DataFile file = new DataFile();
			if (!file.Create(path, false))
			{
				return false;
			}

			if (!file.WriteStruct<T>(in structure))
			{
				file.Close();
				DataFile.DeleteFile(path, true);
				return false;
			}

			file.Close();
			return true;
		}


		public bool Flush()
		{
			global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotImplemented);
			return false;
		}

		public bool Truncate(ulong size)
		{
			global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotImplemented);
			return false;
		}

		public bool Seek(ulong position)
		{
			global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotImplemented);
			return false;
		}


		public bool Rewind()
		{
			global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotImplemented);
			return false;
		}


		public ulong GetPosition()
		{
			global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotImplemented);
			return 0;
		}


		public bool IsEndOfFile()
		{
			if (stream == null)
			{
				global::App.Log2.Error("Not opened.");
				return false;
			}

			// This compares Position with Length, so it needs a stream that reports both.
			if (stream.Position >= stream.Length)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Calling Close on a closed instance returns at once, so it may be called more than once,
		/// and the finalizer also calls it.
		/// </summary>
		public void Close()
		{
			if (!this.IsOpen())
			{
				return;
			}

			if (this.streamReader != null)
			{
				this.streamReader.Dispose();
				this.streamReader = null;
			}


			// The writer is disposed before the stream so its buffered text is flushed into the
			// stream first. Disposing the writer also closes the stream, and the second Dispose on
			// the stream has no further effect.
			if (this.streamWriter != null)
			{
				this.streamWriter.Dispose();
				this.streamWriter = null;
			}

			if (this.stream != null)
			{
				this.stream.Dispose();
				this.stream = null;
			}

			// Reset so a reused instance starts out writable.
			isContent = false;
		}


		/// <summary>
		/// Returns the whole text, or null after logging any failure.
		/// </summary>
		public static string ReadText(string path)
		{
			if (IsContentPath(path))
			{
				return ReadContentText(path);
			}
			else
			{
				return ReadFileText(path);
			}
		}

		private static string ReadContentText(string path)
		{
			try
			{
				// The stream and its reader are both disposed before returning, even when reading
				// throws.
				using (Stream stream = TitleContainer.OpenStream(path))
				{
					using (StreamReader sr = new StreamReader(stream))
					{
						return sr.ReadToEnd();
					}
				}
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}

		private static string ReadFileText(string path)
		{
			try
			{
				// File.ReadAllText detects the encoding from a byte-order mark and otherwise uses
				// UTF-8.
				return File.ReadAllText(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}


		public static string[] ReadAllLines(string path)
		{
			if (IsContentPath(path))
			{
				return ReadFileLines(path);
			}
			else
			{
				return ReadContentLines(path);
			}
		}

		public static async Task<string[]> ReadAllLinesAsync(string path)
		{
			if (IsContentPath(path))
			{
				return await ReadFileLinesAsync(path);
			}
			else
			{
				return await ReadContentLinesAsync(path);
			}
		}


		public static string[] ReadFileLines(string path)
		{
			try
			{
				// Returns null on failure; an existing empty file gives an empty array.
				return File.ReadAllLines(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}

		public static async Task<string[]> ReadFileLinesAsync(string path)
		{
			try
			{
				// Any exception from Engine.FileEx is logged and turned into null.
				return await Engine.FileEx.ReadAllLinesAsync(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}


		public static string[] ReadContentLines(string path)
		{
			try
			{
				return File.ReadAllLines(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}

		public static async Task<string[]> ReadContentLinesAsync(string path)
		{
			try
			{
				return await Engine.FileEx.ReadAllLinesAsync(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}



		public static byte[] ReadFileBytes(string path)
		{
			// The array stays null when the read throws, so null is the only failure signal.
			byte[] array = null;
			try
			{
				array = File.ReadAllBytes(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
			}

			return array;
		}

		public static async Task<byte[]> ReadFileBytesAsync(string path)
		{
			try
			{
				return await Engine.FileEx.ReadAllBytesAsync(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return null;
			}
		}


		public static T ReadJson<T>(string path, bool logErrors = true)
		{
			try
			{
				// When ReadText fails it returns null, and JsonConvert then throws on the null
				// string, so the result is default(T). The text "null" also gives default(T), but
				// without logging.
				return JsonConvert.DeserializeObject<T>(ReadText(path));
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return default(T);
			}
		}

		public static T ReadJson<T>(string folder, string path, out bool success)
		{
			// Forwards to the path-only overload below.
			return DataFile.ReadJson<T>(path, out success);
		}

		public static T ReadJson<T>(string path, out bool success)
		{
			try
			{
				// success is set to true before parsing because it is an out parameter. Only an
				// exception sets it to false, so JSON text "null" gives default(T) with success
				// still true.
				success = true;
				return JsonConvert.DeserializeObject<T>(ReadText(path));
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				success = false;
				return default(T);
			}
		}


		public static bool WriteJson<T>(string path, T value)
		{
			// Content paths are refused before anything is serialized.
			if (IsContentPath(path))
			{
				global::App.Log2.Error("Cannot write to content.");
				return false;
			}

			try
			{
				string json = JsonSerialization.Serialize<T>(value);
				// WriteAllText creates the file or replaces its contents.
				File.WriteAllText(path, json);
				return true;
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}
		}

		public static bool WriteJson<T>(string folder, string path, T value)
		{
			return DataFile.WriteJson<T>(path, value);
		}


		public static bool ReadStructFromFile<T>(string path, ref T value) where T : struct
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}

			// file size is new requirement for reading struct
			int? struct_size = ObjectCopier.TryGetStructSize(value);
			if (struct_size == null)
			{
				return false;
			}
			long? file_size = GetFileSize(path, true);
			if (file_size == null)
			{
				return false;
			}
			// A size mismatch stops the read before the file is opened: a 16-byte struct and a
			// 20-byte file log "File size is 20 not 16".
			if (struct_size.Value != file_size.Value)
			{
				global::App.Log2.Error("File size is " + file_size.Value + " not " + struct_size.Value);
				return false;
			}


			var file = new DataFile();
			// OpenForTextRead prepares a StreamReader, but nothing reads through it, so ReadBuffer
			// inside ReadStruct still gets its bytes from the start of the stream.
			if (!file.OpenForTextRead(path, true))
			{
				global::App.Log2.Error("Could not open file: " + path);
				return false;
			}

			if (!file.ReadStruct<T>(ref value))
			{
				global::App.Log2.Error("Could not read from file : " + path);
				file.Close();
				return false;
			}

			file.Close();
			return true;
		}

		public static bool ReadStructFromFile<T>(string path, ref T value, global::App.Serializer.ReadDelegate<T> handler) where T : struct
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}

			// file size is new requirement for reading struct
			int? struct_size = ObjectCopier.TryGetStructSize(value);
			if (struct_size == null)
			{
				return false;
			}
			long? file_size = GetFileSize(path, true);
			if (file_size == null)
			{
				return false;
			}
			if (struct_size.Value != file_size.Value)
			{
				global::App.Log2.Error("File size is " + file_size.Value + " not " + struct_size.Value);
				return false;
			}


			var file = new DataFile();
			if (!file.OpenForTextRead(path, true))
			{
				global::App.Log2.Error("Could not open file: " + path);
				return false;
			}

			// Same steps as the overload above, with the caller's handler building the struct from
			// the bytes.
			if (!file.ReadStruct<T>(ref value, handler))
			{
				global::App.Log2.Error("Could not read from file : " + path);
				file.Close();
				return false;
			}

			file.Close();
			return true;
		}



		/// <summary>
		/// When creating a directory, all its parent directories are created as well
		/// if they do not already exist.
		/// </summary>
		public static bool CreateDirectory(string path, bool logErrors = true)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}

			if (IsContentPath(path))
			{
				global::App.Log2.ReportCode(global::App.Log2.ErrorCode.NotSupported);
				return false;
			}


			try
			{
				// Directory.CreateDirectory creates any missing parent directories and succeeds
				// when the directory already exists.
				if (System.IO.Directory.CreateDirectory(path) == null)
				{
					global::App.Log2.Error("No DI.");
					return false;
				}
			}
			catch (Exception err)
			{
				if (logErrors)
				{
					global::App.Log2.LogException(err, null);
				}
				return false;
			}

			// Existence is checked again after creation, and with logErrors set a missing
			// directory is logged.
			if (!DirectoryExists(path, false))
			{
				if (logErrors)
				{
					global::App.Log2.Error("Directory was not created" + " : " + path);
				}
				return false;
			}

			return true;
		}


		public static long? GetFileSize(string path, bool logErrors = true)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return null;
			}

			long? num = null;

			try
			{
				// FileInfo.Length throws for a missing file. That lands in the general catch,
				// which logs regardless of logErrors, and null is returned.
				FileInfo info = new FileInfo(path);
				num = info.Length;
			}
			catch (System.NotSupportedException)
			{
				if (logErrors)
				{
					global::App.Log2.Error("Getting the file size is not supported.");
				}
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
			}

			return num;
		}


		public static DateTime? GetLastWriteTime(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return null;
			}

			DateTime? time = null;

			try
			{
				// File.GetLastWriteTime does not throw for a missing file; it returns a fixed
				// placeholder time, so the result is not null in that case.
				time = File.GetLastWriteTime(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
			}

			return time;
		}


		public static bool DeleteFile(string path, bool logErrors = true)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}
			if (IsContentPath(path))
			{
				global::App.Log2.Error("Not supported for content.");
				return false;
			}


			bool deleted = true;
			try
			{
				// File.Delete does not throw when the file is missing, so deleting an absent file
				// returns true.
				File.Delete(path);

			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				deleted = false;
			}

			return deleted;
		}


		public static bool DeleteFile(string folder, string path, bool logErrors = true)
		{
			return DeleteFile(path, logErrors);
		}

		public static bool ReplaceFile(string path, string replacement, bool logErrors = true)
		{
			global::App.Log2.ReportNotImplemented(null);

			return false;
		}

		/// <summary>
		/// If a file does no exists, return true.
		/// </summary>
		public static bool DeleteFileIfExists(string path, bool logErrors = true)
		{
			if (!FileExists(path, false))
			{
				return true;
			}

			return DeleteFile(path, logErrors);
		}

		public static bool DeleteFileIfExists(string folder, string path, bool logErrors = true)
		{
			if (!FileExists(folder, path, false))
			{
				return true;
			}

			return DeleteFile(folder, path, logErrors);
		}

		public static bool DeleteDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No name specified");
				return false;
			}
			if (IsContentPath(path))
			{
				global::App.Log2.Error("Not supported for content.");
				return false;
			}

			bool deleted = true;
			try
			{
				// The delete is not recursive, so a directory that still has entries throws and
				// the method returns false.
				Directory.Delete(path);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				deleted = false;
			}

			return deleted;
		}


		/// <summary>
		/// Examples: "C:/saves/a.dat" and "/home/a.dat" are file paths, "Content/ui.xnb" is
		/// content, and null or empty input is reported and treated as a file path.
		/// </summary>
		public static bool IsContentPath(string path)
		{
			if (global::App.StringExtensions.IsNullOrEmpty(path))
			{
				global::App.Log2.ReportIncorrectParameters(null);
				return false;
			}

			// A drive letter in the second character marks an absolute file-system path.
			if (path.Length >= 2 && path[1] == ':')
			{
				return false;
			}

			if (path.Length >= 1 && global::App.CharExtensions.IsPathSeparator(path[0]))
			{
				return false;
			}

			if (path.StartsWith(global::App.PlatformDetector.AssetsFolder + @"/"))
			{
				return true;
			}

			if (path.StartsWith(@"Content/"))
			{
				return true;
			}


			// Any other relative path, such as "saves/a.dat", is logged but still treated as
			// content.
			global::App.Log2.Error("Content file does not start with 'Content/' or '" + global::App.PlatformDetector.AssetsFolder + "'.");
			return true;
		}


		/// <summary>
		/// With 'strip' set, removes the content folder prefix and the ".xnb" extension.
		/// </summary>
		public static string ToContentName(string path, bool strip)
		{
			if (global::App.StringExtensions.IsNullOrEmpty(path))
			{
				global::App.Log2.ReportIncorrectParameters(null);
				return path;
			}

			if (path.StartsWith(@"Content/") == false && path.StartsWith(global::App.PlatformDetector.AssetsFolder + @"/") == false)
			{
				global::App.Log2.Error("File does not start with 'Content/' or '" + global::App.PlatformDetector.AssetsFolder + "/': " + path);
				return path;
			}

			string result;
			if (strip)
			{
				// "Content/" is eight characters, so "Content/ui/font.xnb" becomes "ui/font.xnb"
				// and then "ui/font". Any other path that passed the prefix check loses seven
				// characters.
				if (path[0] == 'C')
				{
					result = path.Substring(8);
				}
				else
				{
					result = path.Substring(7);
				}

				// The extension is matched without regard to case, so ".XNB" is removed too.
				if (result.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase))
				{
					result = result.Substring(0, result.Length - 4);
				}
			}
			else
			{
				// With strip false, the path comes back unchanged once it has passed the prefix
				// check.
				return path;
			}
			return result;
		}


		public static bool FileExists(string path, bool logErrors = false)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName specified");
				return false;
			}

			if (IsContentPath(path))
			{
				try
				{
					// A content path counts as existing when a container stream for it can be
					// opened; the stream is disposed at once.
					using (TitleContainer.OpenStream(DataFile.ToContentName(path, false)))
					{
						return true;
					}
				}
				catch (Exception err)
				{
					if (logErrors)
					{
						global::App.Log2.LogException(err, null);
					}
					return false;
				}
			}

			// File.Exists returns false, rather than throwing, for paths that are invalid or
			// cannot be reached.
			if (File.Exists(path) == false)
			{
				if (logErrors)
				{
					global::App.Log2.Error("File does not exist: " + path);
				}
				return false;
			}

			return true;
		}


		public static bool FileExists(string folder, string path, bool logErrors = false)
		{
			// Only path is checked; folder is not passed on.
			bool ok = FileExists(path, logErrors);

			return ok;
		}

		public static bool DirectoryExists(string path, bool logErrors = false)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No path specified");
				return false;
			}

			// Only the file system is checked, so this does not look inside the content container.
			if (Directory.Exists(path) == false)
			{
				if (logErrors)
				{
					global::App.Log2.Error("Directory does not exist: " + path);
				}
				return false;
			}

			return true;
		}


		public static bool CopyFile(string source, string destination, bool keepExisting)
		{
			if (!FileExists(source, false))
			{
				global::App.Log2.Error("File does not exist:" + source);
				return false;
			}

			// With keepExisting, an existing destination fails here with a clear message before
			// File.Copy is tried.
			if (keepExisting)
			{
				if (FileExists(destination, false))
				{
					global::App.Log2.Error("File already exists:" + destination);
					return false;
				}
			}

			// Content destinations are refused, but only after the existence checks above have
			// run.
			if (IsContentPath(destination))
			{
				global::App.Log2.Error("Not supported for content files.");
				return false;
			}

			try
			{
				// Overwriting is allowed exactly when keepExisting is false.
				File.Copy(source, destination, !keepExisting);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			// The copy is confirmed by checking the destination again.
			if (!FileExists(destination, false))
			{
				global::App.Log2.Error("File was not copied: " + source + " to " + destination);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Copies a file into a directory, keeping its file name.
		/// </summary>
		/// <param name="source">Absolute path and name for input file.</param>
		/// <param name="destinationDir">Absolute directory path only for output file.</param>
		/// <param name="keepExisting">If to fail instead of overwriting an existing destination file.</param>
		/// <returns></returns>
		public static bool CopyFileToDirectory(string source, string destinationDir, bool keepExisting)
		{
			if (!FileExists(source, false))
			{
				global::App.Log2.Error("File does not exist:" + source);
				return false;
			}

			// The directory and the file name are joined with a forward slash.
			string destination_file = destinationDir + @"/" + PathUtil.GetFileName(source);

			if (keepExisting)
			{
				if (FileExists(destination_file, false))
				{
					global::App.Log2.Error("File already exists:" + destination_file);
					return false;
				}
			}

			if (IsContentPath(destination_file))
			{
				global::App.Log2.Error("Not supported for content files.");
				return false;
			}

			bool copied = true;
			try
			{
				global::System.IO.File.Copy(source, destination_file, !keepExisting);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				copied = false;
			}

			if (!copied)
			{
				return false;
			}

			if (FileExists(destination_file, false) == false)
			{
				global::App.Log2.Error("File was not copied: " + source + " to " + destination_file);
				return false;
			}

			return true;
		}


		public static bool MoveFile(string oldName, string newName)
		{
			if (!FileExists(oldName, false))
			{
				global::App.Log2.Error("File does not exist:" + oldName);
				return false;
			}
			// An existing destination is refused up front, because File.Move would throw on it.
			if (FileExists(newName, false))
			{
				global::App.Log2.Error("New file exists:" + newName);
				return false;
			}

			if (IsContentPath(oldName) || IsContentPath(newName))
			{
				global::App.Log2.Error("Not supported for content files.");
				return false;
			}

			try
			{
				File.Move(oldName, newName);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			// The move counts as done only when the new name exists and the old name is gone.
			if (!FileExists(newName, false))
			{
				global::App.Log2.Error("File was not moved: " + oldName + " to " + newName);
				return false;
			}
			if (FileExists(oldName, false))
			{
				global::App.Log2.Error("Existing file still exists: " + oldName + " to " + newName);
				return false;
			}

			return true;
		}


		public static bool MoveDirectory(string oldName, string newName)
		{
			if (!DirectoryExists(oldName, false))
			{
				global::App.Log2.Error("Directory does not exist:" + oldName);
				return false;
			}
			if (DirectoryExists(newName, false))
			{
				global::App.Log2.Error("New directory exists:" + newName);
				return false;
			}

			if (IsContentPath(oldName) || IsContentPath(newName))
			{
				global::App.Log2.Error("Not supported for content directories.");
				return false;
			}

			try
			{
				// Directory.Move throws when the target is on another volume, which ends as false.
				Directory.Move(oldName, newName);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			if (!DirectoryExists(newName, false))
			{
				global::App.Log2.Error("Directory was not moved: " + oldName + " to " + newName);
				return false;
			}
			if (DirectoryExists(oldName, false))
			{
				global::App.Log2.Error("Existing directory still exists: " + oldName + " to " + newName);
				return false;
			}

			return true;
		}


		public static bool RenameDirectory(string oldName, string newName)
		{
			if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
			{
				global::App.Log2.Error("Invalid parameters");
				return false;
			}
			// The target is checked before the source, so when both checks fail, the "exists"
			// message is the one logged.
			if (DirectoryExists(newName, false))
			{
				global::App.Log2.Error("Directory" + newName + " exists");
				return false;
			}
			if (!DirectoryExists(oldName, false))
			{
				global::App.Log2.Error("Directory " + oldName + " does not exist");
				return false;
			}

			if (IsContentPath(oldName) || IsContentPath(newName))
			{
				global::App.Log2.Error("Not supported for content.");
				return false;
			}

			try
			{
				Directory.Move(oldName, newName);
			}
			catch (Exception err)
			{
				global::App.Log2.LogException(err, null);
				return false;
			}

			if (!DirectoryExists(newName, false))
			{
				global::App.Log2.Error("Directory was not renamed: " + oldName + " to " + newName);
			}
			if (DirectoryExists(oldName, false))
			{
				global::App.Log2.Error("Existing directory still exists:  " + oldName + " to " + newName);
				return false;
			}

			return true;
		}



		public static bool PickFile(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				global::App.Log2.Error("No fileName");
				return false;
			}

			if (!FileExists(path, false))
			{
				global::App.Log2.Error("File does not exist");
				return false;
			}

			if (IsContentPath(path))
			{
				global::App.Log2.Error("Not supported for content.");
				return false;
			}

			global::App.Log2.ReportNotImplemented(null);

			return false;
		}

		/// <summary>
		/// Returns the name up to its first dot.
		/// </summary>
		public static string GetFileNameWithoutExtension(string name)
		{
			if (name == null)
			{
				global::App.Log2.ReportIncorrectParameters(null);
				return null;
			}
			if (name.Length == 0)
			{
				global::App.Log2.Error("Empty file name.");
				return name;
			}

			// The name is cut at the first dot: "save.tar.gz" gives "save", ".hidden" gives "",
			// and "readme" is returned whole after logging.
			int dot_i = name.IndexOf(".");
			if (dot_i < 0)
			{
				global::App.Log2.Error("No extension in file name.");
				return name;
			}
			else if (dot_i == 0)
			{
				global::App.Log2.Error("File name starts with a dot.");
				return "";
			}

			return name.Substring(0, dot_i);
		}


		#region serialize binary

		public sealed class SharedAssemblyBinder : SerializationBinder
		{
			/// <summary>
			/// Files written through BindToName carry a fixed assembly name. This method rewrites
			/// that name to the running assembly, then resolves the type there, falling back to a
			/// lookup by name in the core library.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				string old_assembly = "SharedAssembly, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

				// The replacement inside typeName also covers generic type arguments that embed
				// assembly-qualified names.
				assemblyName = Assembly.GetExecutingAssembly().FullName;
				typeName = typeName.Replace(old_assembly, assemblyName);

				// Only the program's own types and the plain values written alone (a ushort, an int)
				// are read back; any other type that a file names is refused.
				Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName)) ?? typeof(int).Assembly.GetType(typeName);
				if (type == null || (!type.IsPrimitive && type.Assembly != Assembly.GetExecutingAssembly()))
					throw new SerializationException("Type is not one the program saves: " + typeName);

				return type;
			}

			/// <summary>
			/// A fixed assembly name is written in place of the real one, so saved files do not
			/// depend on the running assembly's name or version.
			/// </summary>
			public override void BindToName(Type serializedType, out string assemblyName,
									out string typeName)
			{
				base.BindToName(serializedType, out assemblyName, out typeName);
				assemblyName = "SharedAssembly, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
			}
		}


		public static class JsonSerialization
		{
			public static string Serialize<T>(T value)
			{

				var writer = new StringWriter(new StringBuilder(256), CultureInfo.InvariantCulture);
				if (DataFile.UseWindowsLineEndings)
				{
					writer.NewLine = "\r\n";
				}
				else
				{
					writer.NewLine = "\n";
				}

				// CreateDefault also applies JsonConvert.DefaultSettings if any have been set.
				var jsonSerializer = JsonSerializer.CreateDefault();

				using(var jsonTextWriter = new JsonTextWriter(writer))
				{
					// Indented output uses one tab per nesting level, and its line breaks follow
					// the NewLine set on the StringWriter above.
					jsonTextWriter.Formatting = Formatting.Indented;
					jsonTextWriter.IndentChar = '\t';
					jsonTextWriter.Indentation = 1;

					jsonSerializer.Serialize(jsonTextWriter, value, typeof(T));
				}
					
				// Disposing the JsonTextWriter closes the StringWriter, but the StringWriter still
				// returns its text afterwards.
				return writer.ToString();
			}
		}

		#endregion
	}
}
