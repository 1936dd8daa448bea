/*
 * Empty OrdersCreatePage subclass whose constructor implicitly calls the base parameterless
 * constructor.
 */
using JaltaLio.Mobile.Device.Views.Orders.Common;

namespace JaltaLio.Mobile.Device.Views.Orders.Sale
{
    public class SaleOrdersDetailPage : OrdersCreatePage
    {
        public SaleOrdersDetailPage() { }
    }
}
