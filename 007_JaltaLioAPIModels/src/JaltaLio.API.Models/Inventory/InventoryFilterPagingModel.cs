using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents filter paging model
    /// </summary>
    public class InventoryFilterPagingModel
    {
        /// <summary>
        /// Current page
        /// </summary>
        [JsonProperty("currentPageNumber")]
        public int CurrentPageNumber { get; set; } = 1;

        /// <summary>
        /// Page size
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Order by
        /// </summary>
        [JsonProperty("orderBy")]
        public string OrderBy { get; set; }

        /// <summary>
        /// Ascending sorting
        /// </summary>
        [JsonProperty("asc")]
        public bool Asc { get; set; }

        /// <summary>
        /// Ordering direction
        /// </summary>
        public string OrderDirection => Asc ? "asc" : "desc";

        /// <summary>
        /// Instance of facilitiy paging model
        /// </summary>
        public InventoryFilterPagingModel()
        {
            // A payload that sends no "orderBy" sorts by "Name", passed on as a plain string with
            // no check against real fields.
            OrderBy = "Name";
            // Set here because a bool field starts as false. Without this line an omitted "asc"
            // would make OrderDirection return "desc".
            Asc = true;
        }
    }
}
