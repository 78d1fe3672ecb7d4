using System;
using System.IO;
using System.Text;
using Hud;

namespace App
{
	/// <summary>
	/// Typed reads of fixed-layout binary records. Each record type supplies a ReadDelegate that
	/// reads its fields in file order, so a record is read field by field rather than marshalled
	/// whole. The byte count of a record is the marshalled size of its struct.
	/// </summary>
	public static class Serializer
	{
		public delegate bool ReadDelegate<T>(SerializationReader reader, ref T value);

		/// <summary>
		/// Reads one record of the struct's marshalled size from the file's current position.
		/// </summary>
		public static bool TryRead<T>(DataFile file, ref T value, ReadDelegate<T> handler) where T : struct
		{
			if (file == null || handler == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			return file.ReadStruct<T>(ref value, handler);
		}

		/// <summary>
		/// On failure, fail is true and the value read so far is returned, so callers must check
		/// the flag.
		/// </summary>
		public static T ReadData<T>(byte[] bytes, ReadDelegate<T> handler, out bool fail) where T : struct
		{
			T value = default(T);
			fail = !DeserializeObject<T>(bytes, ref value, handler);
			return value;
		}

		/// <summary>
		/// Runs the handler over the bytes. Data shorter than the handler reads fails; the handler's
		/// own result is returned otherwise.
		/// </summary>
		public static bool DeserializeObject<T>(byte[] data, ref T value, ReadDelegate<T> handler)
		{
			if (data == null || handler == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			try
			{
				using (MemoryStream stream = new MemoryStream(data, false))
				using (SerializationReader reader = new SerializationReader(stream))
				{
					return handler(reader, ref value);
				}
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
				return false;
			}
		}
	}

	/// <summary>
	/// Little-endian reads of packed record fields, the layout the record files are written in.
	/// </summary>
	public class SerializationReader : BinaryReader
	{
		public SerializationReader(Stream input)
			: base(input, Encoding.UTF8, false)
		{
		}
	}
}
