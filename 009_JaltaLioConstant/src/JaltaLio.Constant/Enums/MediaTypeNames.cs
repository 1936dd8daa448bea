/*
 * MIME content types for CSV and XLSX files, as Content-Type strings.
 */
namespace JaltaLio.Constant.Enums
{
    public static class MediaTypeNames
    {
        public const string Csv = "text/csv";
        public const string Xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
    }
}
