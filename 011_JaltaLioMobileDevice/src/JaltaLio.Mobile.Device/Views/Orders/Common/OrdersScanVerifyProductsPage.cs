namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    // Missing from the first commit: the scan/verify page of an existing order (its view model derives from NewOrdersScanVerifyProductsPageViewModel).
    public sealed class OrdersScanVerifyProductsPage : OrdersScanProductsPage
    {
    }
}
