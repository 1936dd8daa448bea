/*
 * Sealed page derived from OrdersScanProductsPage; its constructor here does nothing beyond the
 * base constructor.
 */
namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public sealed partial class NewOrdersScanVerifyProductsPage : OrdersScanProductsPage
    {
        public NewOrdersScanVerifyProductsPage()
        {
        }
    }
}
