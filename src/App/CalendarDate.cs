/*
 * Holds a calendar date as year, month and day fields, with validity checks, arithmetic, ordering
 * and text forms. Arithmetic converts to System.DateTime and back, so it needs a date that
 * DateTime accepts. DayOfYear and DaysInMonth share two static tables, and DaysInMonth fills them
 * on first use. Every comparison operator and CompareTo go through one static Compare.
 */
using System.Runtime.InteropServices;


namespace App {

	[System.Serializable,
		StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CalendarDate : System.IComparable<CalendarDate> {
		[System.Reflection.Obfuscation]
		public const int Monday = 0;
		[System.Reflection.Obfuscation]
		public const int Tuesday = 1;
		[System.Reflection.Obfuscation]
		public const int Wednesday = 2;
		[System.Reflection.Obfuscation]
		public const int Thursday = 3;
		[System.Reflection.Obfuscation]
		public const int Friday = 4;
		[System.Reflection.Obfuscation]
		public const int Saturday = 5;
		[System.Reflection.Obfuscation]
		public const int Sunday = 6;

		[System.Reflection.Obfuscation]
		public const int January = 1;
		[System.Reflection.Obfuscation]
		public const int February = 2;
		[System.Reflection.Obfuscation]
		public const int March = 3;
		[System.Reflection.Obfuscation]
		public const int April = 4;
		[System.Reflection.Obfuscation]
		public const int May = 5;
		[System.Reflection.Obfuscation]
		public const int June = 6;
		[System.Reflection.Obfuscation]
		public const int July = 7;
		[System.Reflection.Obfuscation]
		public const int August = 8;
		[System.Reflection.Obfuscation]
		public const int September = 9;
		[System.Reflection.Obfuscation]
		public const int October = 10;
		[System.Reflection.Obfuscation]
		public const int November = 11;
		[System.Reflection.Obfuscation]
		public const int December = 12;

		[System.Reflection.Obfuscation]
		public int Year;
		[System.Reflection.Obfuscation]
		public sbyte Month;
		[System.Reflection.Obfuscation]
		public sbyte Day;

		public CalendarDate(int _year, sbyte _month, sbyte _day) {
			Year = _year;
			Month = _month;
			Day = _day;
		}

		public CalendarDate(in System.DateTime dt) {
			Year = dt.Year;
			Month = (sbyte)dt.Month;
			Day = (sbyte)dt.Day;
		}

		public void SetFromDateTime(in System.DateTime dt) {
			Year = dt.Year;
			Month = (sbyte)dt.Month;
			Day = (sbyte)dt.Day;
		}

		public System.DateTime ToDateTime() {
			// DateTime's constructor throws for out-of-range parts, such as a Day of 30 in
			// February, so check IsValid first when the fields come from outside.
			return new System.DateTime(Year, Month, Day);
		}
		//----------------------

		public static bool IsLeapYear(int year) {
			// Negative years are reported and treated as non-leap. Otherwise the Gregorian rule
			// applies: 2024 and 2000 are leap years, but 1900 is not, because it divides by 100
			// and not by 400.
			if (year < 0) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			return (year % 4 == 0) && ((year % 100 != 0) || (year % 400 == 0));
		}

		public bool IsLeapYear() {
			if (Year < 0) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			return (Year % 4 == 0) && ((Year % 100 != 0) || (Year % 400 == 0));
		}

		/// <summary>
		/// Checks the general ranges first and then the real length of the month. February's limit
		/// depends on IsLeapYear, so 2023-02-29 fails while 2024-02-29 passes. Messages are logged
		/// only when verbose is set.
		/// </summary>
		public bool IsValid(int year_start = 0, bool verbose = false) {
			if ((Year >= year_start) && (Month >= January) && (Month <= December) &&
				(Day >= 1) && (Day <= 31)) {
				if (Month == January || Month == March || Month == May ||
					Month == July || Month == August || Month == October ||
					Month == December) {
					return true;
				} else if (Month == February) {
					if (IsLeapYear()) {
						if (Day <= 29) {
							return true;
						} else {
							if (verbose) {
								Log2.Error("Month only has 29 days: " + this.ToString());
							}
							return false;
						}
					} else {
						if (Day <= 28) {
							return true;
						} else {
							if (verbose) {
								Log2.Error("Month only has 28 days: " + this.ToString());
							}
							return false;
						}
					}
				} else if (Day <= 30) {
					return true;
				} else {
					if (verbose) {
						Log2.Error("Month only has 30 days: " + this.ToString());
					}
					return false;
				}
			} else {
				if (verbose) {
					Log2.Error("Invalid date: " + this.ToString());
				}
				return false;
			}
		}

		public bool IsSameDate(CalendarDate other) {
			if (Year == other.Year && Month == other.Month && Day == other.Day) {
				return true;
			} else {
				return false;
			}
		}

		public uint ToPackedValue() {
			// Each month gets 50 slots and each year gets 750. This leaves room because Day stays
			// below 50 and Month*50 stays below 750. Example: 2024-03-15 gives 15 + 150 + 1518000
			// = 1518165.
			return (uint)(Day + Month * 50 + Year * 50 * 15);
		}

		public void SetFromPackedValue(uint _date) {
			try {
				// Unpacking reverses ToPackedValue: 1518165 / 750 = 2024 with remainder 165, then
				// 165 / 50 = 3 for the month and 165 - 150 = 15 for the day.
				Year = (int)(_date / 750);
				_date = (uint)(_date - Year * 50 * 15);
				Month = (sbyte)(_date / 50);
				Day = (sbyte)(_date - Month * 50);
			} catch {
				Log2.Error("Could not make date from: " + _date);
			}
		}

		public int ToTotalDays() {
			// Every year is given 366 slots, so the value orders dates correctly but is not a true
			// day count: after 31 December of a non-leap year the value jumps by 2.
			return DayOfYear() + Year * 366;
		}

		static byte[] lengths;
		static ushort[] addings;

		public static int DaysInMonth(sbyte m, int y) {
			if (lengths == null) {
				// Filled once. lengths holds the non-leap month lengths after a dummy entry 0, and
				// addings[i] holds the days before month i, for example addings[3] = 31 + 28 = 59.
				lengths = new byte[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
				addings = new ushort[13];
				addings[0] = 0;
				addings[1] = 0;
				for (int i = 2; i <= December; ++i) {
					addings[i] = (ushort)(addings[i - 1] + lengths[i - 1]);
				}
			}
			if (m == 2 && IsLeapYear(y)) {
				return 29;
			}
			// The month indexes the table directly, so a value outside 0 to 12 throws, and index 0
			// returns 0.
			return lengths[m];
		}

		public int DaysInThisMonth() {
			return DaysInMonth(Month, Year);
		}

		public int DayOfYear() {
			if (addings == null) {
				// Forces the shared tables to be built before addings is read.
				DaysInMonth(1, 1);
			}
			// Leap years add one day after February: 2024-03-01 gives 59 + 1 + 1 = 61.
			if (IsLeapYear() && (Month > 2)) {
				return addings[Month] + Day + 1;
			} else {
				return addings[Month] + Day;
			}
		}

		public CalendarDate FirstDayOfMonth() {
			System.DateTime dt = DateTimeExtensions.PreviousMonday(ToDateTime());
			return new CalendarDate(dt);
		}

		public CalendarDate LastDayOfMonth() {
			System.DateTime dt = DateTimeExtensions.NextSunday(ToDateTime());
			return new CalendarDate(dt);
		}

		public bool IsWithinMonth(CalendarDate other) {
			return (other >= FirstDayOfMonth() && other <= LastDayOfMonth());
		}

		public CalendarDate AddDays(int delta_days) {
			// DateTime handles rollover across months, years and leap days; for example, NextDay
			// on 2024-02-28 gives 2024-02-29.
			System.DateTime dt = ToDateTime();
			dt = dt.AddDays(delta_days);
			return new CalendarDate(dt);
		}

		public CalendarDate PreviousDay() {
			return AddDays(-1);
		}

		public CalendarDate NextDay() {
			return AddDays(1);
		}
		//-----------------------


		public string ToIsoString() {
			return Year.ToString("D4") + "-" + Month.ToString("D2") + "-" + Day.ToString("D2");
		}

		//-----------------------


		static int Compare(CalendarDate x, CalendarDate y) {
			if (x.Year == y.Year) {
				if (x.Month == y.Month) {
					if (x.Day == y.Day) {
						return 0;
					} else if (x.Day < y.Day) {
						return -1;
					} else {
						return +1;
					}
				} else if (x.Month < y.Month) {
					return -1;
				} else {
					return +1;
				}
			} else if (x.Year < y.Year) {
				return -1;
			} else {
				return +1;
			}
		}

		public int CompareTo(CalendarDate other) {
			return Compare(this, other);
		}

		public static bool operator <(CalendarDate x, CalendarDate y) {
			return Compare(x, y) < 0;
		}

		public static bool operator >(CalendarDate x, CalendarDate y) {
			return Compare(x, y) > 0;
		}
		public static bool operator <=(CalendarDate x, CalendarDate y) {
			return Compare(x, y) <= 0;
		}

		public static bool operator >=(CalendarDate x, CalendarDate y) {
			return Compare(x, y) >= 0;
		}

		public static bool operator ==(CalendarDate x, CalendarDate y) {
			return Compare(x, y) == 0;
		}

		public static bool operator !=(CalendarDate x, CalendarDate y) {
			return Compare(x, y) != 0;
		}

		public override bool Equals(object obj) {
			// Any other type, including a boxed value of a different struct, compares unequal, and
			// the null check comes before the cast.
			if (obj != null && obj.GetType() == this.GetType()) {
				return this.IsSameDate((CalendarDate)obj);
			}
			return false;
		}

		public override int GetHashCode() {
			// Equal dates have equal packed values, so this hash agrees with Equals and ==.
			return (int)this.ToPackedValue();
		}

		public override string ToString() {
			return Year.ToString() + "." + Month.ToString("D2") + "." + Day.ToString("D2");
		}

		public static CalendarDate Today() {
			System.DateTime dt = System.DateTime.Now;
			return new CalendarDate(dt);
		}

		public static CalendarDate UtcToday() {
			System.DateTime dt = System.DateTime.UtcNow;
			return new CalendarDate(dt);
		}

		public static int GetCentury(int year) {
			// Integer division truncates toward zero: 2024 gives century 20 and year-in-century
			// 24, while -150 gives -1 and -50.
			return year / 100;
		}

		public static int GetYearInCentury(int year) {
			return year - GetCentury(year) * 100;
		}
	};
};
