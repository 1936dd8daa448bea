/*
 * The two states a product panel can be asked to take: open or closed.
 */
namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common
{
    public enum ProductPanelAction
    {
        Open,
        Close
    }
}
