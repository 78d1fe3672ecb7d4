/*
 * Packs a four-character code into one uint, one character per byte with the first character
 * highest, and treats zero as not set. Strings are validated and become zero when rejected, while
 * uint conversions take any value unchecked. The JSON converter writes the text form and reads it
 * back through the string constructor, so an unset value round-trips as the not-set marker.
 */
using System;
using JsonConverter = Newtonsoft.Json.JsonConverter;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;
using JsonReader = Newtonsoft.Json.JsonReader;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using JsonWriter = Newtonsoft.Json.JsonWriter;


namespace App {
	[JsonConverter(typeof(ScreenIdConverter))]
	public struct ScreenId : IEquatable<ScreenId> {

		// This is the native data type:
		uint name;

		const string NA = "(not set)";
		public static readonly ScreenId NotSet = new ScreenId();

		/// <summary>
		/// Null and the not-set text both map to zero, so the ToString output for an unset id
		/// parses back to an unset id.
		/// </summary>
		public ScreenId(string name_str) {
			if (name_str == null) {
				name = 0;   // NA
			} else if (name_str.Equals(NA)) {
				name = 0;   // NA
			} else {
				name = UintFromString(name_str);
			}
		}

		public ScreenId(uint _uint) {
			name = _uint;
		}

		public void Clear() {
			name = 0;
		}

		public bool IsSet() {
			if (name == 0) {
				return false;
			} else {
				return true;
			}
		}

		public bool ValidateSet(bool verbose = true) {
			if (name == 0) {
				if (verbose) {
					Log2.Error("Screen ID is not set.");
				}
				return false;
			}
			return true;
		}

		public override string ToString() {
			if (name == 0) {
				return NA;
			}
			return StringFromUint(name);
		}

		static string StringFromUint(uint _uint) {
			// Takes one byte at a time from the top: 0x41424344 yields 'A', then 'B', 'C' and 'D'.
			// Each character takes an 8-bit lane, so round trips hold only for character codes up
			// to 255.
			uint val = _uint;
			string str = "";
			str += ((char)(val >> 24)).ToString();
			val -= ((uint)str[0] << 24);
			str += ((char)(val >> 16)).ToString();
			val -= ((uint)str[1] << 16);
			str += ((char)(val >> 8)).ToString();
			val -= ((uint)str[2] << 8);
			str += ((char)val).ToString();
			return str;
		}

		static uint UintFromString(string _str) {
			if (!IsValidCode(_str, true)) {
				return 0;
			}
			// Reverses StringFromUint: "ABCD" packs to 0x41424344.
			uint val = ((uint)_str[0] << 24) + ((uint)_str[1] << 16) + ((uint)_str[2] << 8) + _str[3];
			return val;
		}

		static bool IsValidCode(string _str, bool verbose = false) {
			if (_str.Length != 4) {
				if (verbose) {
					Log2.Error("Bad 4-char string: " + _str);
				}
				return false;
			}

			// A zero character would make its packed byte zero, so codes that contain one are
			// rejected. For the same reason, IsValidCode(uint) fails for any value with a zero
			// byte.
			if ((_str[0] == 0) || (_str[1] == 0) || (_str[2] == 0) || (_str[3] == 0)) {
				if (verbose) {
					Log2.Error("Bad 4-char string: " + _str);
				}
				return false;
			}
			return true;
		}

		public static bool IsValidCode(uint name, bool verbose = false) {
			return IsValidCode(StringFromUint(name), verbose);
		}

		public static implicit operator uint(ScreenId aname) {
			return aname.name;
		}

		public static implicit operator ScreenId(uint _uint) {
			return new ScreenId(_uint);
		}

		public bool Equals(ScreenId other) {
			return other.name == name;
		}

		public override bool Equals(object obj) {
			if (obj != null && obj.GetType() == this.GetType()) {
				return this.Equals((ScreenId)obj);
			}
			return false;
		}

		public static bool operator ==(ScreenId x, ScreenId y) {
			return x.name == y.name;
		}

		public static bool operator !=(ScreenId x, ScreenId y) {
			return x.name != y.name;
		}

		public override int GetHashCode() {
			return (int)name;
		}
	};

	class ScreenIdConverter : JsonConverter {
		public override bool CanConvert(Type objectType) {
			return objectType == typeof(string);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
			// Non-string tokens and JSON null give null, and strings go through the validating
			// constructor.
			var value = serializer.Deserialize(reader) as string;
			if (value is null) {
				return null;
			}
			return new ScreenId(value);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
			var av = (ScreenId)value;
			serializer.Serialize(writer, av.ToString());
		}
	};
};
