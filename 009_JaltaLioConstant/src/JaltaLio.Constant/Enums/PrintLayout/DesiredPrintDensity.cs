/*
 * Print density choices whose values 8, 12 and 24 differ from the dpi figures in their names.
 */
namespace JaltaLio.Constant.Enums.PrintLayout
{
    public enum DesiredPrintDensity
    {
        Dpi203 = 8,
        Dpi300 = 12,
        Dpi600 = 24
    }
}
