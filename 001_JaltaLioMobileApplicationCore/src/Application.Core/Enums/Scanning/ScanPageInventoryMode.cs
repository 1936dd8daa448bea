/*
 * Three inventory modes, numbered zero to two; Add is the default value.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Scanning
{
    public enum ScanPageInventoryMode
    {
        Add,
        Archive,
        Relocate
    }
}
