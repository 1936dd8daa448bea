using System.Collections.Generic;
using Newtonsoft.Json;
using JaltaLio.Common;

namespace JaltaLio.API.Models.Tags
{
    /// <summary>
    /// Represents save product tags request model
    /// </summary>
    public class SaveProductTagsRequestModel : IVendorSpecificModel
    {
        /// <inheritdoc />
        public SaveProductTagsRequestModel()
        {
            // Starts empty so a request with no "tags" field yields an empty list rather than
            // null. Each SaveTagsModel carries only a serial number and identifier fields. Vendor
            // and product come once from this request.
            Tags = new List<SaveTagsModel>();
        }

        /// <summary>
        /// Comapny identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("productId")]
        public int ProductId { get; set; }

        /// <summary>
        /// Tag models list
        /// </summary>
        [JsonProperty("tags")]
        public List<SaveTagsModel> Tags { get; set; }
    }

    /// <summary>
    /// Represents save product tags model
    /// </summary>
    public class SaveProductTagsModel : SaveTagsModel, IVendorSpecificModel
    {
        /// <summary>
        /// Comapany identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("productId")]
        public int ProductId { get; set; }
    }
}
