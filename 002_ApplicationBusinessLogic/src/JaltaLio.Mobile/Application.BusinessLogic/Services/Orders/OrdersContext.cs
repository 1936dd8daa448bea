/*
 * Holds the order placement type the user has selected, as one settable value exposed through
 * IOrdersContext.
 */
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core.Enums.Orders;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Orders
{
    internal class OrdersContext : IOrdersContext
    {
        public OrderPlacementType SelectedOrderPlacementType { get; set; }
    }
}
