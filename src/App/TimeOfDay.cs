/*
 * Holds a time of day as hour, minute and second fields. The fields are filled from
 * System.DateTime and can be checked or printed without a date.
 */
namespace App {

	[System.Serializable]
	public struct TimeOfDay {

		[System.Reflection.Obfuscation]
		public sbyte Hour;
		[System.Reflection.Obfuscation]
		public sbyte Minute;
		[System.Reflection.Obfuscation]
		public sbyte Second;

		public TimeOfDay(in System.DateTime dt) {
			Hour = (sbyte)dt.Hour;
			Minute = (sbyte)dt.Minute;
			Second = (sbyte)dt.Second;
		}

		public void SetFromDateTime(in System.DateTime dt) {
			Hour = (sbyte)dt.Hour;
			Minute = (sbyte)dt.Minute;
			Second = (sbyte)dt.Second;
		}

		public System.DateTime ToDateTime() {
			// Uses 1 January of year 1 as a carrier date. DateTime throws if a field is out of
			// range, so IsValid should pass first.
			return new System.DateTime(1, 1, 1, Hour, Minute, Second);
		}
		//--------------------------

		public bool IsValid(bool verbose = false) {
			// Accepts 00:00:00 through 23:59:59 and rejects a leap second such as 60.
			if ((Hour >= 0) && (Hour < 24) &&
				(Minute >= 0) && (Minute < 60) &&
				(Second >= 0) && (Second < 60)) {
				return true;
			} else {
				if (verbose) {
					Log2.Error("Invalid time: " + this.ToString());
				}
				return false;
			}
		}
		//---------------------------

		public override string ToString() {
			// Zero-padded as HH:MM:SS, for example 07:05:09.
			return Hour.ToString("D2") + ":" + Minute.ToString("D2") + ":" + Second.ToString("D2");
		}
		//---------------------------

		public static TimeOfDay Now() {
			System.DateTime dt = System.DateTime.Now;
			return new TimeOfDay(dt);
		}

		public static TimeOfDay UtcNow {
			get {
				System.DateTime dt = System.DateTime.UtcNow;
				return new TimeOfDay(dt);
			}
		}
	};
};
