/*
 * Obsolete scan sub-kinds stored as short, from 210 to 280 in steps of ten; the values are not bit
 * flags, so a combination such as New|Absent has its own member, AddNewAbsent (240).
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    [System.Obsolete]
    public enum ScanSubTypes : short
    {
        [Description("New")]
        AddNew = 210,

        [Description("Absent")]
        AddAbsent = 220,

        [Description("Verified")]
        AddVerified = 230,

        [Description("New|Absent")]
        AddNewAbsent = 240,

        [Description("New|Verified")]
        AddNewVerified = 250,

        [Description("Absent|Verified")]
        AddAbsentVerified = 260,

        /// <summary>
        /// AddNewAbsentVerified displays simply as "All".
        /// </summary>
        [Description("All")]
        AddNewAbsentVerified = 270,

        [Description("Archived")]
        AddArchived = 280
    }
}
