/*
 * Bit-flag product states with None as zero; the type is marked Obsolete, so every use raises a
 * compiler warning.
 */
using System;

namespace JaltaLio.Constant.Enums.Products
{
    [Obsolete]
    [Flags]
    public enum ProductStatusOld
    {
        None = 0,
        Active = 1,
        Inactive = 2,
        Draft = 4
    }
}
