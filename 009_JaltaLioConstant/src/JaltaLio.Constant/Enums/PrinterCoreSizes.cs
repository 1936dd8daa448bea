/*
 * Printer core sizes stored in a byte: Small is 0 and Large is 1, each with display text.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum PrinterCoreSizes : byte
    {
        [Description("Small Core")]
        Small,

        [Description("Large Core")]
        Large
    }
}
