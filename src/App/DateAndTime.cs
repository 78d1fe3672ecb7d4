/*
 * Combines a CalendarDate and a TimeOfDay into one timestamp. Converting to and from
 * System.DateTime joins the two parts, and hour stepping relies on DateTime, so crossing midnight
 * also moves the date.
 */
namespace App {

	[System.Serializable]
	public struct DateAndTime {
		[System.Reflection.Obfuscation]
		public CalendarDate Date;
		[System.Reflection.Obfuscation]
		public TimeOfDay Time;

		public DateAndTime(in System.DateTime dt) {
			Date = new CalendarDate(dt);
			Time = new TimeOfDay(dt);
		}

		public void SetFromDateTime(in System.DateTime dt) {
			Date.SetFromDateTime(dt);
			Time.SetFromDateTime(dt);
		}

		public System.DateTime ToDateTime() {
			return new System.DateTime(Date.Year, (int)Date.Month, (int)Date.Day,
				Time.Hour, Time.Minute, Time.Second);
		}
		//----------------------------

		public bool IsValid() {
			if (Date.IsValid() == false) {
				return false;
			}
			if (Time.IsValid() == false) {
				return false;
			}
			return true;
		}

		//------------------------------

		public DateAndTime PreviousHour() {
			System.DateTime dt = ToDateTime();
			// Going back an hour from 00:30 lands at 23:30 on the previous day, because DateTime
			// carries the change into the date.
			dt = dt.AddHours(-1);
			return new DateAndTime(dt);
		}

		public DateAndTime NextHour() {
			System.DateTime dt = ToDateTime();
			dt = dt.AddHours(1);
			return new DateAndTime(dt);
		}
		//---------------------

		public int ToTotalMinutes()       // minutes
		{
			// Seconds are ignored and each year gets 366 day slots, as in ToTotalDays, so this
			// orders timestamps rather than counting elapsed minutes. Every date through year 4073
			// fits in int.
			int ydays = Date.DayOfYear();
			return Time.Minute + Time.Hour * 60 + ydays * 24 * 60 + Date.Year * 366 * 24 * 60;
		}
		//----------------------------

		public override string ToString() {
			return Date.ToString() + " " + Time.ToString();
		}
		//--------------------------

		public static DateAndTime Now() {
			System.DateTime dt = System.DateTime.Now;
			return new DateAndTime(dt);
		}

		public static DateAndTime UtcNow {
			get {
				System.DateTime dt = System.DateTime.UtcNow;
				return new DateAndTime(dt);
			}
		}
	};
};
