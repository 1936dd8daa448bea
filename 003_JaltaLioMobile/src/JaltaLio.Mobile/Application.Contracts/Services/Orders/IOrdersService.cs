/*
 * Declares order operations: paged listing by filter, a blank order by type, a name check,
 * creating, reading and updating, item tag reads, verification at shipping and at receiving, and a
 * status change.
 */
using JaltaLio.Common.Pagination;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Orders
{
    /// <summary>
    /// Search by Order
    /// </summary>
    public interface IOrdersService
    {
        /// <summary>
        /// Results come back as an OffsetCollection.
        /// </summary>
        Task<OffsetCollection<OrderModel>> GetOrders(OrderFilterModel filterModel);

        Task<OrderDetailModel> GetBlankOrder(OrderType orderType);

        /// <summary>
        /// Takes the order id along with the name.
        /// </summary>
        Task<bool> CheckName(int orderID, string orderName);

        Task<OrderDetailModel> CreateOrder(OrderDetailModel model);

        Task<OrderDetailModel> GetOrder(int id);

        /// <summary>
        /// GetOrderItemTags returns allocation models, while GetOrderItemTagsForModel returns an
        /// item model instead.
        /// </summary>
        Task<IList<OrderItemTagAllocationModel>> GetOrderItemTags(OrderProductItemModel model);

        Task<OrderProductItemModel> GetOrderItemTagsForModel(OrderProductItemModel model);

        Task<OrderDetailModel> UpdateOrder(OrderDetailModel model);

        Task<OrderDetailModel> VerifyOnShipping(OrderDetailModel model);

        Task<OrderDetailModel> VerifyOnReceiving(OrderDetailModel model);

        /// <summary>
        /// Returns a bool rather than the updated order.
        /// </summary>
        Task<bool> ChangeOrderStatus(int Id, OrderStatus orderStatus);
    }
}
