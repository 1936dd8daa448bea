/*
 * Shared date, time and money format strings, plus extensions that render dates with them and
 * convert between DateTime and Unix epoch milliseconds. The nullable overloads return an empty
 * string for null.
 */
using System;

namespace JaltaLio.Common.Helpers
{
	public static class DateHelper
	{
		public const string DateFormat = "MM/dd/yyyy";
		public const string TimeFormat = "h:mm tt";
		public const string DateTimeFormat = "MM/dd/yyyy hh:mm tt";
		public const string DateTimeFormatExcel = @"mm/dd/yyyy hh:mm AM/PM";
		
		public const string MoneyFormat = "{0:F2}";

		/// <summary>
		/// Accepts hour 1 to 12 with an optional leading zero, a colon, minutes with an optional
		/// tens digit, one space and am or pm in either case. Surrounding whitespace is allowed, as
		/// in " 9:05 PM ".
		/// </summary>
		public const string TimeRegularExpression =
			"^(\\s)*(0?[1-9]|1[0-2]):[0-5]?[0-9] (am|pm|AM|PM)(\\s)*$";

		public const string TimeErrorMessage = "Invalid Time Format. Should be HH:MM AM/PM";

		public static string FormatDate(this DateTime date)
		{
			return date.ToString(DateFormat);
		}

		public static string FormatDateTime(this DateTime date)
		{
			return date.ToString(DateTimeFormat);
		}

		public static string FormatDateTime(this DateTime? date)
		{
			return date != null ? FormatDateTime(date.Value) : string.Empty;
		}

		public static string FormatDate(this DateTime? date)
		{
			return date != null ? FormatDate(date.Value) : string.Empty;
		}
		
		private static DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// The result has Utc kind, since it is built from a Utc-kind epoch.
		/// </summary>
		public static DateTime FromEpochMs(long ms) => _unixEpoch.AddMilliseconds(ms);
		/// <summary>
		/// DateTime subtraction ignores Kind, so callers must pass a UTC value to get a true epoch
		/// offset. The cast truncates fractions: 1970-01-01 00:00:01.5 gives 1500.
		/// </summary>
		public static long ToEpochMs(this DateTime dateTime) => (long)(dateTime - _unixEpoch).TotalMilliseconds;
	}
}
