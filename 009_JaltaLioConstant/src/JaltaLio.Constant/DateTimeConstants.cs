/*
 * Shared date format string: four-digit year, then two-digit month and day, joined by dashes.
 */
namespace JaltaLio.Constant
{
    public static class DateTimeConstants
    {
        public const string DateFormat = "yyyy-MM-dd";
    }
}
