/*
 * Encodes a product's GS1 company prefix and numeric item number into tag bytes through
 * Sgtin96.GetBytes.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core.Models.Products;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class GsOneTagDataBuilder : ITagDataBuilder
    {
        /// <summary>
        /// long.Parse throws if the item number is not numeric or is outside the range of long.
        /// </summary>
        public byte[] GetData(ProductModel productModel)
        {
            //GS1 Company Prefix + vendor's item number
            return Sgtin96.GetBytes(productModel.CompanyPrefix, long.Parse(productModel.ItemNumber), 0);
        }
    }
}
