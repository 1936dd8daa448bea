/*
 * Print state stored as short; zero, the default, means not printed.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum PrintStatus : short
    {
        [Description("Not Printed")]
        NotPrinted = 0,
        Printed = 1
    }
}
