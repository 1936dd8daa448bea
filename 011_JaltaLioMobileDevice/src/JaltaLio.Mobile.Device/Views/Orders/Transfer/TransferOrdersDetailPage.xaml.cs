/*
 * Subclasses OrdersCreatePage without changes; its empty constructor only runs the base
 * constructor.
 */
using JaltaLio.Mobile.Device.Views.Orders.Common;

namespace JaltaLio.Mobile.Device.Views.Orders.Transfer
{
    public class TransferOrdersDetailPage : OrdersCreatePage
    {
        public TransferOrdersDetailPage()
        {
        }
    }
}
