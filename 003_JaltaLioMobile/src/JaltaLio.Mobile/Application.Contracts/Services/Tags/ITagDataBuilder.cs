/*
 * Declares one synchronous conversion from a ProductModel to a byte array.
 */
using JaltaLio.Mobile.Application.Core.Models.Products;

namespace JaltaLio.Mobile.Application.Contracts.Services.Tags
{
    public interface ITagDataBuilder
    {
        byte[] GetData(ProductModel productModel);
    }
}
