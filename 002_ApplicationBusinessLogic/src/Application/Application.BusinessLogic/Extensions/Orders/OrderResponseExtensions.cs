/*
 * Maps order responses from the API to app order models. The base ToModel dispatches on the
 * runtime type of the response to the transfer, customer or purchase overload. Each of those sets
 * its own fields and then calls MapBaseFields for the shared ones. Order details, product items
 * and tag allocations are mapped with their nested collections converted element by element.
 */
using JaltaLio.API.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using System;
using System.Linq;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders
{
    public static class OrderResponseExtensions
    {
        public static OrderDetailModel ToModel(
            this OrderDetailResponseModel responseModel)
        {
            // A null Order or OrderItems stays null in the model, because the null-conditional
            // skips the mapping.
            return new OrderDetailModel
            {
                Order = responseModel.Order?.ToModel(),
                OrderItems = responseModel.OrderItems?.Select(x => x.ToModel()).ToList()
            };
        }

        public static OrderModel ToModel(
            this OrderResponseModel responseModel)
        {
            // Inside each case the variable has the specific static type, so the call binds to the
            // more specific overload below rather than back to this method. Any other subtype
            // throws InvalidCastException naming its Type; a null response falls to default and
            // throws NullReferenceException when Type is read.
            switch (responseModel)
            {
                case TransferOrderResponseModel transferOrderResponseModel:
                    return transferOrderResponseModel.ToModel();
                case CustomerOrderResponseModel customerOrderResponseModel:
                    return customerOrderResponseModel.ToModel();
                case PurchaseOrderResponseModel purchaseOrderResponseModel:
                    return purchaseOrderResponseModel.ToModel();
                default:
                    throw new InvalidCastException($"{nameof(responseModel)} of type {responseModel.Type} is not supported");
            }
        }

        public static TransferOrderModel ToModel(
            this TransferOrderResponseModel responseModel)
        {
            // Destination fields are set here, and MapBaseFields then fills the rest, including
            // origin, identifiers and status.
            var model = new TransferOrderModel()
            {
                DestinationLocationType = responseModel.DestinationLocationType,
                DestinationLocationId = responseModel.DestinationLocationId
            };
            
            MapBaseFields(model, responseModel);

            return model;
        }

        public static CustomerOrderModel ToModel(
            this CustomerOrderResponseModel responseModel)
        {
            // Customer contact and address fields are not part of the base mapping, so they are
            // copied here before the shared fields.
            var model = new CustomerOrderModel()
            {
                CustomerName = responseModel.CustomerName,
                ZipCode = responseModel.ZipCode,
                AddressLine1 = responseModel.AddressLine1,
                AddressLine2 = responseModel.AddressLine2,
                CityId = responseModel.CityId,
                CountryId = responseModel.CountryId,
                StateId = responseModel.StateId,
                Email = responseModel.Email,
                Phone = responseModel.Phone,
            };

            MapBaseFields(model, responseModel);
            
            return model;
        }

        public static PurchaseOrderModel ToModel(
            this PurchaseOrderResponseModel responseModel)
        {
            // Same destination fields as a transfer order, but built as a PurchaseOrderModel.
            var model = new PurchaseOrderModel()
            {
                DestinationLocationType = responseModel.DestinationLocationType,
                DestinationLocationId = responseModel.DestinationLocationId
            };
            
            MapBaseFields(model, responseModel);

            return model;
        }

        /// <summary>
        /// Copies every field shared by all order kinds onto the given model and returns that same
        /// instance; the callers ignore the return value and keep using the model they passed in.
        /// </summary>
        private static OrderModel MapBaseFields(OrderModel orderModel, OrderResponseModel responseModel)
        {
            orderModel.CreateDate = responseModel.CreateDate;
            orderModel.ModifiedDate = responseModel.ModifiedDate;
            orderModel.CreateDateString = responseModel.CreateDateString;
            orderModel.CreateTime = responseModel.CreateTime;
            orderModel.CustomerNotes = responseModel.CustomerNotes;
            orderModel.DestinationIdentifier = responseModel.DestinationIdentifier;
            orderModel.DestinationVerified = responseModel.DestinationVerified;
            orderModel.Id = responseModel.Id;
            orderModel.Name = responseModel.Name;
            orderModel.OriginIdentifier = responseModel.OriginIdentifier;
            orderModel.OriginLocationId = responseModel.OriginLocationId;
            orderModel.OriginLocationType = responseModel.OriginLocationType;
            orderModel.OriginVerified = responseModel.OriginVerified;
            orderModel.PickSheetGenerated = responseModel.PickSheetGenerated;
            orderModel.Quantity = responseModel.Quantity;
            orderModel.ShippingMethod = responseModel.ShippingMethod;
            orderModel.Status = responseModel.Status;
            orderModel.Type = responseModel.Type;
            orderModel.VendorId = responseModel.VendorId;

            return orderModel;
        }

        public static OrderProductItemModel ToModel(this OrderProductItemResponseModel responseModel)
        {
            // Title and Name both come from the response Name. Tags must be non-null here, since
            // Select throws on a null source. Each tag is mapped with the allocation ToModel
            // below.
            return new OrderProductItemModel
            {
                Id = responseModel.Id,
                ProductId = responseModel.ProductId,
                Key = responseModel.Key,
                OrderId = responseModel.OrderId,
                BornDate = responseModel.BornDate,
                Cost = responseModel.Cost,
                CompanyPrefix = responseModel.CompanyPrefix,
                DestinationVerified = responseModel.DestinationVerified,
                ExpDate = responseModel.ExpDate,
                FullTitle = responseModel.FullTitle,
                Quantity = responseModel.Quantity,
                ItemNumber = responseModel.ItemNumber,
                ItemsPerTag = responseModel.ItemsPerTag,
                LotNumber = responseModel.LotNumber,
                OriginVerified = responseModel.OriginVerified,
                SN = responseModel.SN,
                SellBy = responseModel.SellBy,
                Sku = responseModel.Sku,
                Title = responseModel.Name,
                Deleted = responseModel.Deleted,
                Color = responseModel.Color,
                Size = responseModel.Size,
                Weight = responseModel.Weight,
                Name = responseModel.Name,
                Tags = responseModel.Tags.Select(
                    x => x.ToModel()).ToList()
            };
        }

        /// <summary>
        /// Copies the two verification flags and the serial number only, so Tag stays unset in this
        /// form.
        /// </summary>
        public static OrderItemTagAllocationModel ToModel(this OrderItemTagAllocationResponseModel responseModel)
        {
            return new OrderItemTagAllocationModel
            {
                DestinationVerified = responseModel.DestinationVerified,
                OriginVerified = responseModel.OriginVerified,
                TagSerialNumber = responseModel.TagSerialNumber
            };
        }
        
        /// <summary>
        /// Builds an allocation from a tag identifier. The verification flags come from the
        /// arguments instead of the response, and Tag is set from the EPC.
        /// </summary>
        public static OrderItemTagAllocationModel ToModel(this OrderTagIdentifierResponseModel responseModel, bool originVerified, bool destinationVerified)
        {
            return new OrderItemTagAllocationModel
            {
                DestinationVerified = destinationVerified,
                OriginVerified = originVerified,
                TagSerialNumber = responseModel.SerialNumber,
                Tag = responseModel.EPC
            };
        }
    }
}
