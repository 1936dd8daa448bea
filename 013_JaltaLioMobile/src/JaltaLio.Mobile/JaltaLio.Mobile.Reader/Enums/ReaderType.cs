/*
 * Reader models whose numeric values equal the number in each member name.
 */
namespace JaltaLio.Mobile.Reader.Enums
{
    public enum ReaderType
    {
        R2128 = 2128,
        R2166 = 2166,
        R1128 = 1128,
        R1153 = 1153,
        R1166 = 1166,
        Rfd8500 = 8500,
    }
}
