/*
 * Builds API request models from application order, filter, line item and tag models.
 * ToRequest(OrderModel) dispatches on the runtime subtype to the transfer, customer or purchase
 * overload. Each of those sets its own subtype fields, then calls MapBaseFields for the fields
 * shared by every order. An OrderDetailModel becomes either a full detail request, with the order
 * and its line items, or a tag verification request that gathers the tags of every line into one
 * flat list.
 */
using System.Linq;

using JaltaLio.Constant;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.API.Models.Orders;
using JaltaLio.API.Models.Tags;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders
{
    public static class OrderRequestsExtensions
    {
        /// <summary>
        /// Filter, sorting, paging (Offset, Take) and date range fields are copied one to one.
        /// </summary>
        public static OrderFilterRequestModel ToRequest(this OrderFilterModel model)
        {
            return new OrderFilterRequestModel
            {
                Asc = model.Asc,
                DestinationLocationId = model.DestinationLocationId,
                DestinationType = model.DestinationType,
                Offset = model.Offset,
                OrderBy = model.OrderBy,
                OrderDirection = model.OrderDirection,
                OrderTypeStatuses = model.OrderTypeStatuses,
                VendorId = model.VendorId,
                OriginLocationId = model.OriginLocationId,
                OriginType = model.OriginType,
                SearchString = model.SearchString,
                Take = model.Take,
                StartDate = model.StartDate,
                EndDate = model.EndDate
            };
        }

        public static OrderDetailRequestModel ToRequest(this OrderDetailModel model)
        {
            return new OrderDetailRequestModel
            {
                Order = model.Order.ToRequest(),
                OrderItems = model.OrderItems?.Select(x => x.ToRequest()).ToList()
            };
        }

        public static OrderRequestModel ToRequest(this OrderModel model)
        {
            // Null matches no type pattern, so a null order, like a plain OrderModel of no listed
            // subtype, reaches the default branch. That branch throws ArgumentOutOfRangeException
            // with parameter name "order".
            switch (model)
            {
                case TransferOrderModel transfer:
                    // transfer is typed TransferOrderModel, so overload resolution picks the
                    // specific overload below instead of calling this method again. The same holds
                    // for the other two cases.
                    return transfer.ToRequest();

                case CustomerOrderModel customer:
                    return customer.ToRequest();

                case PurchaseOrderModel purchase:
                    return purchase.ToRequest();

                default:
                    throw new System.ArgumentOutOfRangeException("order");
            }
        }

        public static TransferOrderRequestModel ToRequest(this TransferOrderModel model)
        {
            var requestModel = new TransferOrderRequestModel
            {
                DestinationLocationType = model.DestinationLocationType,
                DestinationLocationId = model.DestinationLocationId,
            };

            // The return value is ignored because MapBaseFields fills in and returns the same
            // instance it was given.
            MapBaseFields(model, requestModel);

            return requestModel;
        }

        public static CustomerOrderRequestModel ToRequest(this CustomerOrderModel model)
        {
            // Customer orders send name, address, location ids and contact details. Unlike
            // transfer and purchase orders, they send no destination location.
            var requestModel = new CustomerOrderRequestModel
            {
                CustomerName = model.CustomerName,
                ZipCode = model.ZipCode,
                AddressLine1 = model.AddressLine1,
                AddressLine2 = model.AddressLine2,
                CountryId = model.CountryId,
                StateId = model.StateId,
                CityId = model.CityId,
                Email = model.Email,
                Phone = model.Phone
            };

            MapBaseFields(model, requestModel);

            return requestModel;
        }

        public static PurchaseOrderRequestModel ToRequest(this PurchaseOrderModel model)
        {

            var requestModel = new PurchaseOrderRequestModel
            {
                DestinationLocationType = model.DestinationLocationType,
                DestinationLocationId = model.DestinationLocationId
            };

            MapBaseFields(model, requestModel);

            return requestModel;
        }

        /// <summary>
        /// Copies the fields common to every order type onto requestModel in place. Every subtype
        /// overload calls it after creating its request.
        /// </summary>
        private static OrderRequestModel MapBaseFields(OrderModel orderModel, OrderRequestModel requestModel)
        {
            requestModel.CustomerNotes = orderModel.CustomerNotes;
            requestModel.Id = orderModel.Id;
            requestModel.Name = orderModel.Name;
            requestModel.OriginLocationId = orderModel.OriginLocationId;
            requestModel.OriginLocationType = orderModel.OriginLocationType;
            requestModel.ShippingMethod = orderModel.ShippingMethod;
            requestModel.Status = orderModel.Status;
            requestModel.Type = orderModel.Type;
            requestModel.VendorId = orderModel.VendorId;

            return requestModel;
        }

        /// <summary>
        /// Only the listed line fields are sent. Tags, verified counts and product display fields
        /// such as Title stay out of the request.
        /// </summary>
        public static OrderProductItemRequestModel ToRequest(this OrderProductItemModel model)
        {
            return new OrderProductItemRequestModel
            {
                BornDate = model.BornDate,
                Cost = model.Cost,
                ExpDate = model.ExpDate,
                Id = model.Id,
                ItemNumber = model.ItemNumber,
                LotNumber = model.LotNumber,
                OrderId = model.OrderId,
                ProductId = model.ProductId,
                Quantity = model.Quantity,
                SN = model.SN,
                SellBy = model.SellBy
            };
        }

        public static OrderTagVerifyRequestModel ToVerifyRequest(this OrderDetailModel model)
        {
            return new OrderTagVerifyRequestModel
            {
                OrderId = model.Order.Id,
                OrderStatus = model.Order.Status,
                Tags = model.OrderItems?.SelectMany(x => x.Tags).Select(x => x.ToRequest()).ToList()
            };
        }

        /// <summary>
        /// Only the tag value is sent; verification flags and serial number are dropped.
        /// </summary>
        public static TagRequestModel ToRequest(this OrderItemTagAllocationModel model)
        {
            return new TagRequestModel
            {
                Tag = model.Tag
            };
        }
    }
}
