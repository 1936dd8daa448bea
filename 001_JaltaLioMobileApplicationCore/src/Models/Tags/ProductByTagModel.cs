/*
 * Pairs a tag with the product found for it; the Epc is read from the wrapped tag data rather than
 * stored as a separate copy.
 */
using Newtonsoft.Json;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Core.Models.Products;

#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    [System.Diagnostics.DebuggerDisplay("EPC:{TagEpc}, Product:{Product}")]
    public class ProductByTagModel
    {
        public ProductByTagModel(Common.Tag? tag)
        {
            this.TagData = tag;
        }

        /// <summary>
        /// A single shared instance built with no tag, so its TagEpc is null and Product starts
        /// unset.
        /// </summary>
        public static ProductByTagModel Empty { get; } = new ProductByTagModel(default);

        public string? TagEpc => this.TagData?.Value;

        public ProductModel? Product { get; set; }

        public Common.Tag? TagData { get; set; }
    }
}
