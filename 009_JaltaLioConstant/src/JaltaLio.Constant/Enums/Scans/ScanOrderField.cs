/*
 * Scan sort key with a single option, Id, whose value is 0.
 */
namespace JaltaLio.Constant.Enums.Scans
{
    public enum ScanOrderField
    {
        Id,
    }
}
