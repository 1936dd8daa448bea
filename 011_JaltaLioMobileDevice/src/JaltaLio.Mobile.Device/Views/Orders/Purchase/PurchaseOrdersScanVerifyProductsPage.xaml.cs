/*
 * Sealed purchase-order page built on OrdersVerifyProductPage, with a constructor that adds
 * nothing to the base.
 */
using JaltaLio.Mobile.Device.Views.Orders.Common;

namespace JaltaLio.Mobile.Device.Views.Orders.Purchase
{
    public sealed partial class PurchaseOrdersScanVerifyProductsPage : OrdersVerifyProductPage
    {
        public PurchaseOrdersScanVerifyProductsPage()
        {
        }
    }
}
