using Newtonsoft.Json;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents model for reorder filter
    /// </summary>
    public class InventoryReorderFilterModel
    {
        /// <summary>
        /// Show items with set min/max
        /// </summary>
        [JsonProperty("showMinMax")]
        public bool? ShowMinMax { get; set; }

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
        public int? SupplierId { get; set; }

        /// <summary>
        /// Reached min items
        /// </summary>
        [JsonProperty("reachedMin")]
        public bool ReachedMin { get; set; }

        /// <summary>
        /// Items to show which has reahced specified percent range
        /// </summary>
        [JsonProperty("reachedPercent")]
        public int? ReachedPercent { get; set; }

        /// <summary>
        /// Company identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int? VendorId { get; set; }

        /// <summary>
        /// Hide items which does not contain in inventory
        /// </summary>
        [JsonProperty("hideNotInInventory")]
        public bool HideNotInInventory { get; set; }
    }
}
