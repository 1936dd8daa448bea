/*
 * Declares a factory that returns an ITagDataBuilder selected by a ProductModel.
 */
using JaltaLio.Mobile.Application.Core.Models.Products;

namespace JaltaLio.Mobile.Application.Contracts.Services.Tags {
    public interface ITagDataBuilderFactory {
        ITagDataBuilder Get(ProductModel productModel);
    }
}
