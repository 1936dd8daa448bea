/*
 * Layouts for a warning pop-up's buttons, plain or reversed.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum WarningPopUpButtonsOrientation
    {
        Horizontal,
        Vertical,
        VerticalReversed,
        HorizontalReversed
    }
}
