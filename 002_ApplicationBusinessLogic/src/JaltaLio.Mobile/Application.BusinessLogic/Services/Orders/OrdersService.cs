/*
 * Adapts order operations between the app's order models and the orders API client. Each call
 * converts the model to a request with the extension methods, awaits IOrdersApiService, and maps
 * the response back with ToModel. Create and update first recompute the order quantity from the
 * model before sending. Tag lookups return a list of allocations built from the request model's
 * own tags, or write results back onto that model. The class keeps no state of its own beyond the
 * injected API service.
 */
using JaltaLio.Common.Pagination;
using JaltaLio.Constant;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Infrastructure.API.Client.Orders;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Orders
{
    internal class OrdersService : IOrdersService
    {
        private readonly IOrdersApiService _ordersApiService;

        public OrdersService(
            IOrdersApiService ordersApiService
        )
        {
            _ordersApiService = ordersApiService;
        }

        public Task<bool> CheckName(int orderID, string orderName)
        {
            return _ordersApiService.CheckNameAsync(orderID, orderName);
        }


        public async Task<OrderDetailModel> GetBlankOrder(OrderType orderType)
        {
            return (await _ordersApiService.GetBlankOrderAsync(orderType)).ToModel();
        }


        [System.Obsolete("OrderType parameter should be deleted when Mobile all Releases below 8.0 will be marked as deprecated")]
        public async Task<OffsetCollection<OrderModel>> GetOrders(OrderFilterModel filterModel)
        {
            var res = await _ordersApiService.GetOrdersAsync(filterModel.ToRequest());
            // Rebuilds the paged collection with mapped items while keeping the server's Offset
            // and TotalCount, so callers can keep paging from where this page ended.
            return new OffsetCollection<OrderModel>(res.Select(x => x.ToModel()).ToList(), res.Offset, res.TotalCount);
        }

        public async Task<OrderDetailModel> CreateOrder(OrderDetailModel model)
        {
            // Quantity is recalculated from the model before the request is built, so the sent
            // order reflects the current items.
            model.Order.Quantity = model.GetQuantity();
            return (await _ordersApiService.CreateOrderAsync(model.ToRequest())).ToModel();
        }


        public async Task<OrderDetailModel> GetOrder(int id)
        {
            return (await _ordersApiService.GetOrderAsync(id)).ToModel();
        }

        public async Task<OrderDetailModel> UpdateOrder(OrderDetailModel model)
        {
            // Stamps every item with the parent order's Id before sending, so newly added items
            // are linked to the existing order.
            foreach (var s in model.OrderItems)
            {
                s.OrderId = model.Order.Id;
            }
            model.Order.Quantity = model.GetQuantity();
            // Distinct relies on the item type's equality, so duplicates are dropped only if that
            // equality treats them as equal.
            model.OrderItems = model.OrderItems.Distinct().ToList();

            return (await _ordersApiService.UpdateOrderAsync(model.ToRequest())).ToModel();
        }

        public async Task<OrderDetailModel> VerifyOnShipping(OrderDetailModel model)
        {
            return (await _ordersApiService.VerifyOnShippingAsync(model.ToVerifyRequest())).ToModel();
        }

        public async Task<OrderDetailModel> VerifyOnReceiving(OrderDetailModel model)
        {
            return (await _ordersApiService.VerifyOnReceivingAsync(model.ToVerifyRequest())).ToModel();
        }


        public async Task<bool> ChangeOrderStatus(int Id, OrderStatus orderStatus)
        {
            return await _ordersApiService.ChangeOrderStatusAsync(Id, new API.Models.Orders.OrderChangeStatusRequest { Status = orderStatus });
        }

        public async Task<IList<OrderItemTagAllocationModel>> GetOrderItemTags(OrderProductItemModel model)
        {
            // Each returned allocation is paired with the model tag that has the same serial
            // number; First throws InvalidOperationException if the server returns a serial number
            // missing from model.Tags.
            return (await _ordersApiService.GetOrderItemTagsAsync(model.ToRequest()))
                .Select(x => new { Tag = model.Tags.First(y => y.TagSerialNumber == x.SerialNumber), OrderItemTagAllocation = x })
                .Select(x => x.Tag.ToModel(x.OrderItemTagAllocation.OriginVerified, x.OrderItemTagAllocation.DestinationVerified)).ToList();
        }

        public async Task<OrderProductItemModel> GetOrderItemTagsForModel(OrderProductItemModel model)
        {
            // The passed model is updated in place: each result is matched back to its model tag
            // by serial number, that tag's Tag is replaced, and the same instance is returned.
            foreach (var orderItemTagsAllocation in await GetOrderItemTags(model))
            {
                var orderItemTagsAllocationModel = model.Tags.First(x => x.TagSerialNumber == orderItemTagsAllocation.TagSerialNumber);
                if (orderItemTagsAllocationModel != null)
                    orderItemTagsAllocationModel.Tag = orderItemTagsAllocation.Tag;
            }
            return model;
        }
    }
}
