/*
 * Two states: Init is zero and the default, and Scanning is one.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Scanning
{
    public enum ScanningMode
    {
        Init,
        Scanning
    }
}
