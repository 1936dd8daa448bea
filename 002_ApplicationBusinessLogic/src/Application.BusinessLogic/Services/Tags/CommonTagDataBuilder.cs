/*
 * Builds tag payload bytes from the current vendor's abbreviation and the product's item number,
 * joined by a pipe, taking the vendor from the shared user context.
 */
using System.Text;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core.Models.Products;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class CommonTagDataBuilder : ITagDataBuilder
    {
        private readonly IUserContext _userContext;

        public CommonTagDataBuilder(IUserContext userContext)
        {
            _userContext = userContext;
        }

        public byte[] GetData(ProductModel productModel)
        {
            //Vendor abbreviation + "|"  vendor's item number
            var value = $"{_userContext.Vendor.Abbreviation}|{productModel.ItemNumber}";
            // For example "ABC" and "1234" give "ABC|1234", which is eight bytes. ASCII encoding
            // turns any non-ASCII character into '?'.
            return Encoding.ASCII.GetBytes(value);
        }
    }
}
