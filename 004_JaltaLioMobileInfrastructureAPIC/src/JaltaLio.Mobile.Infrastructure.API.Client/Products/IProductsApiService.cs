/*
 * Contract for paginated product search with cancellation. It shares
 * ProductSearchParamRequestModel with asset search in IAssetsApiService.
 */
using System.Threading.Tasks;
using JaltaLio.API.Models.Products;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Products;
using System.Threading;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Products
{
    public interface IProductsApiService
    {
        Task<OffsetCollection<ProductResponseModel>> SearchProductsAsync(ProductSearchParamRequestModel model, CancellationToken cancellationToken = default);
    }
}
