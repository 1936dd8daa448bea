/*
 * Product categories stored as short; the declared type is OwnerProductCategory, and Tag displays
 * as "Label/Tag".
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum OwnerProductCategory : short
    {
        Hardware = 0,
        [Description("Label/Tag")]
        Tag = 1,
        Label = 2,
        Ribbon = 3
    }
}
