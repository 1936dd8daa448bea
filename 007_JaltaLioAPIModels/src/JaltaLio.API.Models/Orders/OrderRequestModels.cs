using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents save order detail request model
    /// </summary>
    public class OrderDetailRequestModel
    {
        /// <summary>
        /// Order information
        /// </summary>
        [JsonProperty("order")]
        public OrderRequestModel Order { get; set; }

        /// <summary>
        /// List of order product items
        /// </summary>
        [JsonProperty("orderItems")]
        public List<OrderProductItemRequestModel> OrderItems { get; set; }
    }

    /// <summary>
    /// Represents the model of new or updated order product
    /// </summary>
    public class OrderProductItemRequestModel
    {
        /// <summary>
        /// Order product item identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("productId")]
        public int ProductId { get; set; }

        /// <summary>
        /// Order identifier
        /// </summary>
        [JsonProperty("orderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        [JsonProperty("expiry")]
        public DateTime? ExpDate { get; set; }

        /// <summary>
        /// Lot number
        /// </summary>
        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Born date
        /// </summary>
        [JsonProperty("age")]
        public DateTime? BornDate { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("sn")]
        public string SN { get; set; }

        /// <summary>
        /// Sell by date
        /// </summary>
        [JsonProperty("sellBy")]
        public DateTime? SellBy { get; set; }

        /// <summary>
        /// Unit cost
        /// </summary>
        [JsonProperty("cost")]
        public decimal? Cost { get; set; }

        /// <summary>
        /// Item number
        /// </summary>
        [JsonProperty("itemNumber")]
        public string ItemNumber { get; set; }

        /// <summary>
        /// Product quantity
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }
    }

    /// <summary>
    /// Represents order save request model
    /// </summary>
    public class OrderRequestModel
    {
        /// <summary>
        /// Order identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Vendor identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Order status
        /// </summary>
        [JsonProperty("status")]
        public OrderStatus Status { get; set; }

        /// <summary>
        /// Order name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Order customer notes
        /// </summary>
        [JsonProperty("customerNotes")]
        public string CustomerNotes { get; set; }

        /// <summary>
        /// Order shipping method
        /// </summary>
        [JsonProperty("shippingMethod")]
        public string ShippingMethod { get; set; }

        /// <summary>
        /// Order type
        /// </summary>
        [JsonProperty("type")]
        public OrderType Type { get; set; }

        /// <summary>
        /// Origin location type
        /// </summary>
        [JsonProperty("originLocationType")]
        public LocationTypes OriginLocationType { get; set; }

        /// <summary>
        /// Origin location identifier
        /// </summary>
        [JsonProperty("originLocationId")]
        public int OriginLocationId { get; set; }
    }

    /// <summary>
    /// Represents purchase order save request model
    /// </summary>
    public class PurchaseOrderRequestModel : OrderRequestModel
    {
        /// <summary>
        /// Destination location type
        /// </summary>
        [JsonProperty("destinationLocationType")]
        public LocationTypes DestinationLocationType { get; set; }

        /// <summary>
        /// Destnation location identifier
        /// </summary>
        [JsonProperty("destinationLocationId")]
        public int DestinationLocationId { get; set; }
    }

    /// <summary>
    /// Represents transfer order save request model
    /// </summary>
    public class TransferOrderRequestModel : OrderRequestModel
    {
        /// <summary>
        /// Destination location type
        /// </summary>
        [JsonProperty("destinationLocationType")]
        public LocationTypes DestinationLocationType { get; set; }

        /// <summary>
        /// Destnation location identifier
        /// </summary>
        [JsonProperty("destinationLocationId")]
        public int DestinationLocationId { get; set; }
    }

    /// <summary>
    /// Represents customer order save request model
    /// </summary>
    public class CustomerOrderRequestModel : OrderRequestModel
    {
        /// <summary>
        /// Customer name
        /// </summary>
        [JsonProperty("customerName")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Zip code
        /// </summary>
        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        /// <summary>
        /// Address line 1
        /// </summary>
        [JsonProperty("addressLine1")]
        public string AddressLine1 { get; set; }

        /// <summary>
        /// Address line 2
        /// </summary>
        [JsonProperty("addressLine2")]
        public string AddressLine2 { get; set; }

        /// <summary>
        /// Country identifier
        /// </summary>
        [JsonProperty("countryId")]
        public int? CountryId { get; set; }

        /// <summary>
        /// State identifier
        /// </summary>
        [JsonProperty("stateId")]
        public int? StateId { get; set; }

        /// <summary>
        /// City identifier
        /// </summary>
        [JsonProperty("cityId")]
        public int? CityId { get; set; }

        /// <summary>
        /// Contact email
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Contact phone
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    /// <summary>
    /// Represents order change status request
    /// </summary>
    public class OrderChangeStatusRequest
    {
        /// <summary>
        /// Order identifiers
        /// </summary>
        [JsonProperty("orderIds")]
        public List<int> OrderIds { get; set; }

        /// <summary>
        /// Next order statuses
        /// </summary>
        [JsonProperty("status")]
        public OrderStatus Status { get; set; }
    }
}
