using System;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents base order response model
    /// </summary>
    public abstract class OrderResponseModel
    {
        /// <summary>
        /// Date and time of creation
        /// </summary>
        [JsonProperty("creationTimeString")]
        public string CreateDateString { get; set; }

        /// <summary>
        /// Time of creation
        /// </summary>
        [JsonProperty("creationTime")]
        public string CreateTime { get; set; }

        /// <summary>
        /// Order quantity
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Verification of picked tags from origin location
        /// </summary>
        [JsonProperty("pickSheetGenerated")]
        public PrintStatus PickSheetGenerated { get; set; }

        /// <summary>
        /// Deatination location identifier
        /// </summary>
        [JsonProperty("destinationIdentifier")]
        public string DestinationIdentifier { get; set; }

        /// <summary>
        /// Origin location identifier
        /// </summary>
        [JsonProperty("originIdentifier")]
        public string OriginIdentifier { get; set; }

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
        /// Date of creation
        /// </summary>
        [JsonProperty("createDate")]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Modefied date
        /// </summary>
        [JsonProperty("modifiedDate")]
        public DateTime? ModifiedDate { get; set; }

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
        /// Verification of picked tags from origin location
        /// </summary>
        [JsonProperty("originVerified")]
        public int OriginVerified { get; set; }

        /// <summary>
        /// Verification of scanned tags at destination location
        /// </summary>
        [JsonProperty("destinationVerified")]
        public int DestinationVerified { get; set; }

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
    /// Represents purchase order response model
    /// </summary>
    public class PurchaseOrderResponseModel : OrderResponseModel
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
    /// Represents transfer order response model
    /// </summary>
    public class TransferOrderResponseModel : OrderResponseModel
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
    /// Represents customer order response model
    /// </summary>
    public class CustomerOrderResponseModel : OrderResponseModel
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
}
