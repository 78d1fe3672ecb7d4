/*
 * Gathers general helpers: copying same-named members by reflection, string-to-byte conversion
 * with an optional trailing zero, marshalled struct images, protobuf-net serialization, fixed-size
 * name buffers, base-36 text, a control-character file scan, working-directory access and a shared
 * random source. Nearly every method catches exceptions, logs them through Log2 and signals
 * failure with null, false, default or zero instead of throwing. StructToBytes produces the images
 * that TryFillStruct and BytesToStruct read back and that AreStructsEqual compares. Shared state
 * is limited to the cached UseByteArrays answer and one lock-guarded Random.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using App;
using ProtoBuf;

#endregion

namespace Hud
{
    public static class ObjectCopier
    {

        /// <summary>
        /// Matches members by name on the runtime types, public fields first and then public
        /// properties; a name missing on the target is skipped. Values are assigned as they are, so
        /// reference-typed members end up shared between both objects. Exceptions from SetValue are
        /// not caught here.
        /// </summary>
        public static void CopyMembersFrom<T>(this T target, T source) where T : class
        {

            Type sourceType = source.GetType();
            Type targetType = target.GetType();

            FieldInfo[] fields = sourceType.GetFields();

            foreach (var fi in fields)
            {
                var targetField = targetType.GetField(fi.Name);

                if (targetField == null) {
                    continue;
                }

                targetField.SetValue(target, fi.GetValue(source));
            }

            PropertyInfo[] properties = sourceType.GetProperties();

            foreach (var pi in properties)
            {
                var targetProperty = targetType.GetProperty(pi.Name);

                if (targetProperty == null) {
                    continue;
                }

                targetProperty.SetValue(target, pi.GetValue(source, null), null);
            }
        }
        
        /// <summary>
        /// Null is logged and gives null. With addTerminator a zero is appended before encoding, so
        /// "AB" yields {65, 66, 0} instead of {65, 66}; non-ASCII characters become '?'.
        /// </summary>
        public static byte[] ToAsciiBytes(string text, bool addTerminator = false)
        {

            if (text == null) {
                Log2.Error("No string.");
                return null;
            }

            try {

                if(addTerminator) {
                    return Encoding.ASCII.GetBytes(text + "\0");
                }

                return Encoding.ASCII.GetBytes(text);
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        public static string FromAsciiBytes(byte[] data, bool hasTerminator = false)
        {

            if (data == null) {
                Log2.Error("No array.");
                return null;
            }

            try {

                if(hasTerminator) {
                
                    string text = Encoding.ASCII.GetString(data);

                    // An empty array or a missing final zero is logged, then decoded through the
                    // plain path, so {65, 66} still gives "AB"; with the zero, {65, 66, 0} gives
                    // "AB" as well.
                    if (text.Length < 1) {
                        Log2.Error("No end char.");
                        return FromAsciiBytes(data);
                    }

                    if (text[text.Length - 1] != '\0') {
                        Log2.Error("End char is not 0.");
                        return FromAsciiBytes(data);
                    }

                    return text.Substring(0, text.Length - 1);
                }

                return Encoding.ASCII.GetString(data);
            } catch(Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// UTF-8 twin of ToAsciiBytes; one character may take several bytes, but the terminator
        /// always adds exactly one zero byte at the end.
        /// </summary>
        public static byte[] ToUtf8Bytes(string text, bool addTerminator = false)
        {
            
            if (text == null) {
                Log2.Error("No string.");
                return null;
            }

            try {
                if(addTerminator) {
                    return Encoding.UTF8.GetBytes(text + "\0");
                }

                return Encoding.UTF8.GetBytes(text);
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// UTF-8 twin of FromAsciiBytes, with the same fallback to the unstripped text when the
        /// final zero is missing.
        /// </summary>
        public static string FromUtf8Bytes(byte[] data, bool hasTerminator = false)
        {
         
            if (data == null) {
                Log2.Error("No array.");
                return null;
            }

            try {

                if(hasTerminator) {
                
                    string text = Encoding.UTF8.GetString(data);

                    if (text.Length < 1) {
                        Log2.Error("No end char.");
                        return FromUtf8Bytes(data);
                    }

                    if (text[text.Length - 1] != '\0') {
                        Log2.Error("End char is not 0.");
                        return FromUtf8Bytes(data);
                    }

                    return text.Substring(0, text.Length - 1);
                }

                return Encoding.UTF8.GetString(data);
            } catch(Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }
        
        /// <summary>
        /// Marshal.SizeOf gives the byte count, StructureToPtr writes value into a temporary
        /// unmanaged buffer, and Marshal.Copy moves those bytes into the managed array. A value
        /// that cannot be marshalled is logged and gives null.
        /// </summary>
        public static byte[] StructToBytes(object value)
        {

            try {

                int size = Marshal.SizeOf(value);

                byte[] data = new byte[size];

                IntPtr intPtr = Marshal.AllocHGlobal(size);

                Marshal.StructureToPtr(value, intPtr, false);
                
                Marshal.Copy(intPtr, data, 0, size);

                Marshal.FreeHGlobal(intPtr);

                return data;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// data.Length must equal the marshalled size of T exactly. value is assigned only after
        /// the copy and conversion succeed, so on any failure, including a null array, it keeps its
        /// old contents and false is returned.
        /// </summary>
        public static bool TryFillStruct<T>(byte[] data, ref T value) where T : struct
        {

            try {

                int size = Marshal.SizeOf(value);

                if (size != data.Length) {
                    Log2.Error("Size of object (" + size + ") is not size of array (" + data.Length + ").");
                    return false;
                }

                IntPtr intPtr = Marshal.AllocHGlobal(size);

                Marshal.Copy(data, 0, intPtr, size);

                value = (T)Marshal.PtrToStructure(intPtr, value.GetType());

                Marshal.FreeHGlobal(intPtr);

                return true;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Same conversion as TryFillStruct, but it starts from a default T; on a size mismatch or
        /// exception it returns a default T and sets failed.
        /// </summary>
        public static T BytesToStruct<T>(byte[] data, out bool failed) where T : struct
        {

            try {

                T result = new T();

                int size = Marshal.SizeOf(result);

                if (size != data.Length) {
                    Log2.Error("Size of object (" + size + ") is not size of array (" + data.Length + ").");
                    failed = true;
                    return new T();
                }

                IntPtr intPtr = Marshal.AllocHGlobal(size);

                Marshal.Copy(data, 0, intPtr, size);

                result = (T)Marshal.PtrToStructure(intPtr, result.GetType());

                Marshal.FreeHGlobal(intPtr);

                failed = false;
                return result;
            } catch (Exception ex) {
                Log2.LogException(ex);
                failed = true;
                return new T();
            }
        }

        /// <summary>
        /// A failed conversion looks the same as bytes that decode to a default struct.
        /// </summary>
        public static T BytesToStructOrDefault<T>(byte[] data) where T : struct
        {
            bool failed;
            return BytesToStruct<T>(data, out failed);
        }
        
        /// <summary>
        /// Equality here means identical marshalled bytes, not Equals on the managed fields; a
        /// value that cannot be marshalled makes the result false.
        /// </summary>
        public static bool AreStructsEqual<T>(T first, T second) where T : struct
        {

            byte[] firstBytes = StructToBytes(first);
            byte[] secondBytes = StructToBytes(second);

            if (firstBytes == null || secondBytes == null) {
                return false;
            }

            if (firstBytes.Length != secondBytes.Length) {
                Log2.Error("Arrays do not have the same length.");
                return false;
            }

            int length = firstBytes.Length;

            for (int i = 0; i < length; i++)
            {
                if (firstBytes[i] != secondBytes[i]) {
                    return false;
                }
            }

            return true;
        }

        public static int? TryGetStructSize(object value)
        {

            try {
                return Marshal.SizeOf(value);
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// A failure from TryGetStructSize becomes 0, so callers must treat 0 as no size.
        /// </summary>
        public static int GetStructSize(object value)
        {
            int? size = TryGetStructSize(value);
            return size.HasValue ? size.Value : 0;
        }

        public static byte[] SerializeToBytes<T>(T value)
        {

            try {

                using (MemoryStream stream = new MemoryStream()) {

                    ProtoBuf.Serializer.Serialize <T>(stream, value);

                    return stream.ToArray();
                }
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Any failure, including a null array rejected by the MemoryStream constructor, is logged
        /// and gives default(T), which is null for reference types.
        /// </summary>
        public static T DeserializeFromBytes<T>(byte[] data)
        {

            try {
                using (MemoryStream stream = new MemoryStream(data)) {
                    return ProtoBuf.Serializer.Deserialize<T>(stream);
                }
            } catch (Exception ex) {
                Log2.LogException(ex);
                return default(T);
            }
        }

        /// <summary>
        /// Returns exactly length bytes, zero-filled, with the UTF-8 name at the start: "abc" with
        /// length 5 gives {97, 98, 99, 0, 0}. A null name gives all zeros, and a name of exactly
        /// length bytes leaves no trailing zero. A negative length is logged and gives null.
        /// </summary>
        public static byte[] FixedNameBytes(string name, int length, bool truncate)
        {

            try {

                byte[] result = new byte[length];

                if (name == null) {
                    return result;
                }

                // With truncate, characters are dropped from the end until the encoded size fits,
                // so "abcdef" with length 4 becomes "abcd"; without truncate the call gives null.
                if (Encoding.UTF8.GetByteCount(name) > length) {
                    if (truncate) {
                        Log2.Warn("Name too long: " + name + ". Truncating...");
                        while (Encoding.UTF8.GetByteCount(name) > length) {
                            name = name.Substring(0, name.Length - 1);
                        }
                    } else {
                        Log2.Error("Name too long: " + name);
                        return null;
                    }
                }

                byte[] nameBytes = Encoding.UTF8.GetBytes(name);

                if (nameBytes != null) {
                    for (int i = 0; i < nameBytes.Length; i++)
                    {
                        result[i] = nameBytes[i];
                    }
                }

                return result;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Cuts at the first zero character, the reverse of FixedNameBytes: {72, 105, 0, 0} gives
        /// "Hi". Text with no zero comes back whole.
        /// </summary>
        public static string BytesToCString(byte[] data)
        {

            if (data == null) {
                return null;
            }

            try {
                string text = Encoding.UTF8.GetString(data, 0, data.Length);
                if (text == null) {
                    return null;
                }

                for (int i = 0; i < text.Length; i++)
                {
                    if(text[i] == '\0') {
                        return text.Substring(0, i);
                    }
                }

                return text;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }





        /// <summary>
        /// Letters come first, so digit value 0 is 'A' and 26 is '0'. Lowercase letters are not
        /// digits.
        /// </summary>
        private const string Base36Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// Each remainder by 36 is inserted at the front as the next lower digit. For 37 the
        /// remainder is 1 ('B') and the quotient is 1, which gives 'B' again, so the result is
        /// "BB". Zero gives an empty string.
        /// </summary>
        public static string ToBase36(ulong value)
        {

            char[] digits = Base36Chars.ToCharArray();

            int radix = digits.Length;

            StringBuilder builder = new StringBuilder();

            ulong remaining = value;

            while (remaining != 0) {
                ulong i = remaining % (ulong)radix;
                remaining /= (ulong)radix;
                builder.Insert(0, digits[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads from the rightmost digit and multiplies the place value by 36 at each step: "BB"
        /// gives 1 + 1 × 36 = 37. An empty string gives 0. Null, or any character outside the
        /// alphabet, is logged and gives null.
        /// </summary>
        public static ulong? FromBase36(string text)
        {

            if (text == null) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            if(text.Length == 0) {
                return 0;
            }

            ulong result = 0;
            int radix = Base36Chars.Length;
            ulong factor = 1;

            for (int pos = text.Length - 1; pos >= 0; pos--)
            {
                
                int i = Base36Chars.IndexOf(text[pos]);

                if (i < 0) {
                    Log2.Error(string.Format("Invalid char {0} ({1}) in '{2}'.", text[pos], (int)text[pos], text));
                    return null;
                }

                result += factor * (ulong)i;
                factor *= (ulong)radix;
            }

            return result;
        }



        /// <summary>
        /// Returns true as soon as any of the first 1000 decoded characters falls in an
        /// IsControlChar range. It returns false for an empty file or when none is found, and true
        /// when reading throws. FileShare.ReadWrite lets the file be read while another process
        /// holds it open for writing.
        /// </summary>
        public static bool FileLooksLikeText(string path)
        {
            
            try {

				if(new FileInfo(path).Length == 0) {
		            return false;
				}

				using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))	
				{
					using (StreamReader streamReader = new StreamReader(fileStream)) 
					{
					
						long count = 0;
					
						int character;
						while ((character = streamReader.Read()) != -1 && count < 1000) 
						{
							
							if(IsControlChar(character)) {
					            return true;
							}
						
							count++;
						}
					}
				}
				
	            return false;
			
            } catch (Exception ex) {
                Log2.LogException(ex);
                return true;
            }
        }

        /// <summary>
        /// Both ranges are exclusive: codes 1 to 7 and 14 to 25 match, while 0, tab, line feed,
        /// carriage return and 26 do not.
        /// </summary>
        private static bool IsControlChar(int character)
        {
            return (character > ControlChars.NullChar && character < ControlChars.Backspace) || (character > ControlChars.CarriageReturn && character < ControlChars.Substitute);
        }



        /// <summary>
        /// Backslashes become slashes and trailing slashes are removed, so "C:\" becomes "C:".
        /// Gives null on failure.
        /// </summary>
        public static string GetCurrentDirectory()
        {

            try {
                return PathUtil.NormalizeTrailingSlash(Directory.GetCurrentDirectory());
            } catch (Exception ex) {
                Log2.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Success means EqualsNullSafe finds the requested path equal to the normalized result of
        /// GetCurrentDirectory, so pass the path with forward slashes and no trailing slash. When
        /// false is returned, the working directory may already have changed.
        /// </summary>
        public static bool SetCurrentDirectory(string path)
        {

            if (StringExtensions.IsNullOrEmpty(path)) {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            try {

                Directory.SetCurrentDirectory(path);
                
                if(!StringExtensions.EqualsNullSafe(path, GetCurrentDirectory())) {
                    Log2.Error("Current directory was not changed.");
                    return false;
                }

                return true;
            } catch (Exception ex) {
                Log2.LogException(ex);
                return false;
            }
        }





        private static bool? useByteArrays = null;

        /// <summary>
        /// The first call settles the cached answer. It is false when the runtime name of the
        /// ByteArrays type is still "ByteArrays", reported through Log2.ErrorRaw if report is set,
        /// and true otherwise or on an exception. Later calls return the cache and never log.
        /// </summary>
        public static bool UseByteArrays(bool report)
        {

            if (useByteArrays.HasValue) {
                return useByteArrays.Value;
            }

            try {

                if (StringExtensions.EqualsNullSafe(typeof(ByteArrays).Name, "ByteArrays")) {

                    if (report) {
                        Log2.ErrorRaw("OBF");
                    }

                    useByteArrays = false;

                    return false;
                } else {
                
                    useByteArrays = true;
                    return true;
                }
            } catch(Exception ex) {
                Log2.LogException(ex);
                useByteArrays = true;
                return true;
            }
        }





        /// <summary>
        /// System.Random is not thread-safe, so every draw from this shared instance happens under
        /// randomLock.
        /// </summary>
        private static readonly System.Random random = new System.Random();
        private static readonly object randomLock = new object();

        /// <summary>
        /// The result is in [min, max), with the upper bound exclusive. A negative bound or max
        /// &lt;= min is reported and returns min, so (3, 3) gives 3 without a draw.
        /// </summary>
        public static int RandomBetween(int min, int max)
        {

            if (min < 0) {
                Log2.ReportIncorrectParameters(null);
                return min;
            }

            if (max < 0) {
                Log2.ReportIncorrectParameters(null);
                return min;
            }

            if (max <= min) {
                Log2.ReportIncorrectParameters(null);
                return min;
            }

            lock (randomLock) {
                return random.Next(min, max);
            }
        }

        /// <summary>
        /// Returns 0 to max - 1. A max of 0 gives 0, and a negative max is reported and gives 0.
        /// </summary>
        public static int RandomInt(int max)
        {

            if (max < 0) {
                Log2.ReportIncorrectParameters(null);
                return 0;
            }

            lock (randomLock) {
                return random.Next(max);
            }
        }

        public static int RandomInt()
        {

            lock (randomLock) {
                return random.Next();
            }
        }

        public static bool RandomBool()
        {

            lock (randomLock) {
                return random.Next(2) == 1;
            }
        }

        /// <summary>
        /// True unless the draw is divisible by odds + 1, so the chance is about odds / (odds + 1):
        /// odds 1 gives about one half and odds 9 about nine in ten. Odds below 1 always give
        /// false.
        /// </summary>
        public static bool RandomChance(int odds)
        {

            if (odds < 1) {
                return false;
            }

            if(RandomInt() % (odds + 1) > 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exclusive bounds for IsControlChar, so these four characters never count as control
        /// characters themselves.
        /// </summary>
        private static class ControlChars
        {
            public static char NullChar = '\0';
            public static char Backspace = '\u0008';
            public static char CarriageReturn = '\r';
            public static char Substitute = '\u001A';
        }

    }

}
