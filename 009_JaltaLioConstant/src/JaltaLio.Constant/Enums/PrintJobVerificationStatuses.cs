/*
 * Verification states numbered 0 to 4; OpenNone (4) is its own member, not a bit combination,
 * since Open|None would be 1.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum PrintJobVerificationStatuses
    {
        Open,
        None,
        Verified,
        Closed,

        /// <summary>
        /// open+none
        /// </summary>
        [Description("Open + None")]
        OpenNone
    }
}
