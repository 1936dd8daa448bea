/*
 * Creates an allocation entry from a tag alone: with an empty serial number and both verification
 * flags false, its title comes from the tag and it is never verified.
 */
using JaltaLio.Mobile.Application.Core.Enums.Orders;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public sealed class OrderItemExcessedTagAllocationViewModel : OrderItemTagAllocationViewModel
    {
        public OrderItemExcessedTagAllocationViewModel(
            OrderPlacementType transferOrderType,
            string tag) : base(transferOrderType, tag, string.Empty, false, false)
        {
        }
    }
}
