/*
 * Declares a cancellable product search that returns an OffsetCollection, and a URL lookup for a
 * product image by id.
 */
using JaltaLio.API.Models.Products;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Application.Core.Models.Products;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Products
{
    public interface IProductsService
    {
        /// <summary>
        /// Search Product
        /// </summary>
        Task<OffsetCollection<ProductModel>> SearchProductsAsync(ProductSearchParamModel model, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a string synchronously, unlike the search.
        /// </summary>
        string GetProductImageUrlById(int productId);
    }
}
