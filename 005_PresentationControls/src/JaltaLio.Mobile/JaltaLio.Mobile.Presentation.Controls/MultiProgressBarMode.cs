/*
 * Four named modes with implicit values 0 to 3; no behavior here.
 */
namespace JaltaLio.Mobile.Presentation.Controls
{
    public enum MultiProgressBarMode
    {
        Single,
        Dual,
        Triple,
        WithoutTitles
    }
}
