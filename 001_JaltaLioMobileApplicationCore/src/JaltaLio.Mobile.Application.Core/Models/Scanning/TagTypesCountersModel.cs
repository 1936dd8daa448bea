/*
 * Nullable counters of scanned tags by category, such as new, found, absent, unknown and archived;
 * null is distinct from zero.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Scanning
{
    public class TagTypesCountersModel
    {
        public int? TotalCount { get; set; }

        public int? New { get; set; }

        public int? Reverified { get; set; }

        public int? Absent { get; set; }

        public int? Found { get; set; }

        public int? Unknown { get; set; }

        public int? Draft { get; set; }

        public int? Archived { get; set; }

        public int? Inactive { get; set; }
    }
}
