/*
 * File kinds Xlsx, Csv and Zip, with the implicit values 0, 1 and 2.
 */
namespace JaltaLio.Constant.Enums
{
    public enum FileFormat
    {
        Xlsx,
        Csv,
        Zip
    }
}
