/*
 * Label output formats: Zpl is 0, the default, and Sld is 1.
 */
namespace JaltaLio.Constant.Enums
{
    public enum LabelFormatType
    {
        Zpl,
        Sld
    }
}
