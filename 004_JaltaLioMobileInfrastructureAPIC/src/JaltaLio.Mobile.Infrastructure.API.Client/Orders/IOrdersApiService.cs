/*
 * Contract for order calls: filtered paging, fetching by id, a blank order for an OrderType,
 * create, update, status change, name check and item tags. It also covers tag verification on
 * shipping and receiving. Most of these return OrderDetailResponseModel, and
 * ChangeOrderStatusAsync and CheckNameAsync return bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.API.Models.Orders;
using JaltaLio.Common.Pagination;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Orders
{
    public interface IOrdersApiService
    {
        Task<bool> ChangeOrderStatusAsync(int id, OrderChangeStatusRequest orderChangeStatusRequest);

        Task<bool> CheckNameAsync(int orderID, string orderName);

        Task<OrderDetailResponseModel> CreateOrderAsync(OrderDetailRequestModel requestModel);

        Task<OrderDetailResponseModel> GetBlankOrderAsync(OrderType orderType);

        Task<OrderDetailResponseModel> GetOrderAsync(int id);

        Task<IList<OrderTagIdentifierResponseModel>> GetOrderItemTagsAsync(OrderProductItemRequestModel orderProductItemRequestModel);

        Task<OffsetCollection<OrderResponseModel>> GetOrdersAsync(OrderFilterRequestModel requestModel);

        Task<OrderDetailResponseModel> UpdateOrderAsync(OrderDetailRequestModel requestModel);

        Task<OrderDetailResponseModel> VerifyOnReceivingAsync(OrderTagVerifyRequestModel orderTagVerifyRequestModel);

        Task<OrderDetailResponseModel> VerifyOnShippingAsync(OrderTagVerifyRequestModel requestModel);
    }
}
