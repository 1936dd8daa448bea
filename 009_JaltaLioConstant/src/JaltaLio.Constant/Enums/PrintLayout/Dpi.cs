/*
 * Printer resolutions whose values equal the figure in the name, so a cast yields 203, 300 or 600.
 */
namespace JaltaLio.Constant.Enums.PrintLayout
{
    public enum Dpi
    {
        D203 = 203,
        D300 = 300,
        D600 = 600
    }


}
