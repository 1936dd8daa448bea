/*
 * Two named modes, Simple (0) and Extended (1); no behavior here.
 */
namespace JaltaLio.Mobile.Presentation.Controls
{
    public enum ScannerParametersControlMode
    {
        Simple,
        Extended
    }
}
