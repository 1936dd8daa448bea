/*
 * Carries the parameters of a product search as plain settable properties with no logic.
 */
using System;
using JaltaLio.Constant.Enums.Products;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents product search parameters
    /// </summary>
    public class ProductSearchParamModel
    {
        public string SessionId { get; set; }

        public string LaunchSessionId { get; set; }

        public int VendorId { get; set; }

        public string Keyword { get; set; }

        public int Offset { get; set; }

        public int Take { get; set; }

        /// <summary>
        /// The nullable filters can stay null, which is distinct from any set value; Offset and
        /// Take default to 0.
        /// </summary>
        public DateTime? DateFrom { get; set; }

        public bool? ShowDeleted { get; set; }

        public ProductOrderField? Order { get; set; }

        public ProductStatus? Status { get; set; }
    }
}
