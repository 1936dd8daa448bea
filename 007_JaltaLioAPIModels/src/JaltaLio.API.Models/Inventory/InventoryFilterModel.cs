using System;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents invetory details filter query parameters model
    /// </summary>
    public class InventoryFilterModel
    {
        /// <summary>
        /// Paging info
        /// </summary>
        [JsonProperty("paging")]
        public InventoryFilterPagingModel Paging { get; set; }

        /// <summary>
        /// Search keyword
        /// </summary>
        [JsonProperty("searchKeyword")]
        public string SearchKeyword { get; set; }

        /// <summary>
        /// Supplier identifier
        /// </summary>
        [JsonProperty("supplierId")]
        public int SupplierId { get; set; }

        /// <summary>
        /// Tags inventory mode
        /// </summary>
        [JsonProperty("mode")]
        public TagInventoryMode Mode { get; set; }

        /// <summary>
        /// Tags inventory scan type
        /// </summary>
        [JsonProperty("scanSubType")]
        [Obsolete("Delete when everybody updates to 8.0")]
        public ScanSubTypes? ScanSubType { get; set; }

        /// <summary>
        /// Tags expiration date (max)
        /// </summary>
        [JsonProperty("maxExpDate")]
        public DateTime? MaxExpDate { get; set; }

        /// <summary>
        /// Tags born date date (max)
        /// </summary>
        [JsonProperty("maxBornDate")]
        public DateTime? MaxBornDate { get; set; }

        /// <summary>
        /// Tags scan time from
        /// </summary>
        [JsonProperty("dateFrom")]
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// Tags scan time to
        /// </summary>
        [JsonProperty("dateTo")]
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Company identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int? VendorId { get; set; }

        /// <summary>
        /// Tag key 
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Tag isn number
        /// </summary>
        [JsonProperty("isn")]
        public long? Isn { get; set; }
    }
}
