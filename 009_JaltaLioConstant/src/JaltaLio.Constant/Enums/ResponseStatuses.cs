/*
 * Bit-flag response outcomes held in one byte and marked Obsolete; each member is a distinct power
 * of two, so Success|Added is 5.
 */
using System;

namespace JaltaLio.Constant.Enums
{
    [Serializable]
    [Flags]
    [Obsolete]
    public enum ResponseStatuses : byte
    {
        Success = 1,
        Error = 2,
        Added = 4,
        PartialSuccess = 8,
        Redirect = 16,
        Callback = 32
    }
}
