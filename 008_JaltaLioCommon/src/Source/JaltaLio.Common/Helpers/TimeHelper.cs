/*
 * Wraps TimeZoneInfo to convert between UTC and a named or given time zone, with nullable
 * overloads that pass null through. Overloads taking a string id resolve it through
 * GetTimeZoneById, which falls back to the machine's local zone when lookup fails. The overloads
 * taking a TimeZoneInfo reset the input's Kind before converting.
 */
using System;
using System.Collections.ObjectModel;

namespace JaltaLio.Common.Helpers
{
    public static class TimeHelper
    {
        /// <summary>
        /// Local date at midnight, re-read on every access.
        /// </summary>
        public static DateTime Today => DateTime.Today;

        public static ReadOnlyCollection<TimeZoneInfo> GetTimezones()
        {
            return TimeZoneInfo.GetSystemTimeZones();
        }

        /// <summary>
        /// Any exception from the lookup, such as an unknown id or a null id, silently yields
        /// TimeZoneInfo.Local instead of failing.
        /// </summary>
        public static TimeZoneInfo GetTimeZoneById(string timeZoneId)
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (Exception)
            {
                return TimeZoneInfo.Local;
            }
        }
        public static DateTime ConvertTimeFromUtc(DateTime dateTime, string timeZoneId)
        {
            var newTimeZone = GetTimeZoneById(timeZoneId);
            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, newTimeZone);
        }

        public static DateTime? ConvertTimeFromUtc(DateTime? dateTime, string timeZoneId)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            return ConvertTimeFromUtc(dateTime.Value, timeZoneId);
        }

        public static DateTime ConvertTimeToUtc(DateTime dateTime, string timeZoneId)
        {
            var newTimeZone = GetTimeZoneById(timeZoneId);
            return ConvertTimeToUtc(dateTime, newTimeZone);
        }

        public static DateTime ConvertTimeToUtc(DateTime dateTime, TimeZoneInfo timeZone)
        {
            // Unspecified kind makes the value read as wall-clock time in timeZone. 09:00 in a
            // zone fixed at UTC-5 becomes 14:00 UTC.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified), timeZone);
        }
        
        public static DateTime? ConvertTimeToUtc(DateTime? dateTime, string timeZoneId)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            return ConvertTimeToUtc(dateTime.Value, timeZoneId);
        }
        
        public static DateTime ConvertTimeFromUtc(DateTime dateTime, TimeZoneInfo timeZone)
        {
            // The value is forced to Utc kind, so it is treated as UTC whatever its incoming Kind.
            // 14:00 becomes 09:00 in a zone fixed at UTC-5.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), timeZone);
        }

        public static DateTime? ConvertTimeFromUtc(DateTime? dateTime, TimeZoneInfo timeZone)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            return ConvertTimeFromUtc(dateTime.Value, timeZone);
        }
    }
}
