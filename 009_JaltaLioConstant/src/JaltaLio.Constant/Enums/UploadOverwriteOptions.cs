/*
 * Bit-flag upload choices; All is 7, the OR of Overwrite (1), LeftOld (2) and Cancel (4).
 */
using System;

namespace JaltaLio.Constant.Enums
{
    [Flags]
    public enum UploadOverwriteOptions
    {
        Overwrite = 1,
        LeftOld = 2,
        Cancel = 4,
        All = 7
    }
}
