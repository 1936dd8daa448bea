/*
 * Declares one read-write property for the selected OrderPlacementType.
 */
using JaltaLio.Mobile.Application.Core.Enums.Orders;

namespace JaltaLio.Mobile.Application.Contracts.Services.Orders
{
    public interface IOrdersContext
    {
        OrderPlacementType SelectedOrderPlacementType { get; set; }
    }
}
