/*
 * A catalog product with identity, descriptive attributes, status and image. Title and IsDraft are
 * computed, and ToString returns Title.
 */
using System;
using JaltaLio.Constant.Enums.Products;

namespace JaltaLio.Mobile.Application.Core.Models.Products
{
    public class ProductModel
    {
        public int Id { get; set; }

        public string Category { get; set; }

        public string Name { get; set; }

        public string ItemNumber { get; set; }

        public string CompanyPrefix { get; set; }

        public string Sku { get; set; }

        public string Properties { get; set; }

        public string Key { get; set; }

        public string Gtin { get; set; }

        /// <summary>
        /// Joins Name and Category with a space, for example "Shirt Apparel"; an empty part leaves
        /// a stray space.
        /// </summary>
        public string Title => $"{Name} {Category}";

        public string FullTitle { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        public string Weight { get; set; }

        public ProductStatus Status { get; set; }

        public string ImageUrl { get; set; }

        public DateTime Updated { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Defaults to 1, so a product counts as one item per tag unless set otherwise.
        /// </summary>
        public int ItemsPerTag { get; set; } = 1;

        /// <summary>
        /// True only for the Draft status; every other status gives false.
        /// </summary>
        public bool IsDraft => Status == ProductStatus.Draft;

        public override string ToString()
        {
            return Title;
        }
    }
}
