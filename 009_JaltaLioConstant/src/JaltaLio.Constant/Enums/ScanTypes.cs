/*
 * Scan kinds stored as short with widely spaced codes; Default is zero, and Default and Hidden
 * carry no Description text.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum ScanTypes : short
    {
        Default = 0,

        Hidden = 100,

        [Description("Add")]
        Add = 200,

        [Description("Reset")]
        Reset = 450,

        [Description("Remove")]
        Remove = 600,

        [Description("QC remove")]
        QcRemove = 650,

        [Description("Auto-transfer")]
        AutoTransfer = 660,

        /// <summary>
        /// ManualDelete displays as "Deleted" rather than its member name.
        /// </summary>
        [Description("Deleted")]
        ManualDelete = 670,

        [Description("Manual Reset")]
        ManualReset = 680,

        [Description("Archive")]
        Archive = 700
    };
}
