/*
 * Serves product searches and product image URLs by passing work to the products and media API
 * clients. A search turns the parameter model into an API request. It maps each returned product
 * into an app model inside a new offset collection, then fills each model's image URL through the
 * media client.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Services;
using JaltaLio.API.Models;
using JaltaLio.API.Models.Products;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.Media;
using JaltaLio.Mobile.Infrastructure.API.Client.Products;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Products
{
    public class ProductService : IProductsService
    {
        #region Fields
        
        private readonly IProductsApiService _productsApiService;
        private readonly IMediaApiService _mediaApiService;

        #endregion

        #region Constructor

        public ProductService(
            IProductsApiService productsApiService,
            IMediaApiService mediaApiService)
        {
            _productsApiService = productsApiService;
            _mediaApiService = mediaApiService;
        }
        #endregion

        #region Interface implementation

        /// <summary>
        /// Returns the media client's result directly, without any call to the products API.
        /// </summary>
        public string GetProductImageUrlById(int productId)
        {
            return _mediaApiService.GetImageByProductId(productId);
        }

        public async Task<OffsetCollection<ProductModel>> SearchProductsAsync(ProductSearchParamModel model,
            CancellationToken cancellationToken = default)
        {
            var offsetCollectionProduct = await _productsApiService.SearchProductsAsync(model.ToRequest(), cancellationToken);
            // Rebuilds the paged collection around the mapped items and carries over Offset and
            // TotalCount from the API result, so paging still matches the server.
            var offsetCollectionProductModel = offsetCollectionProduct.Select(x => x.ToModel())
                .ToOffsetCollection(offsetCollectionProduct.Offset,offsetCollectionProduct.TotalCount);

            // ImageUrl is filled per item after mapping, with one media call per product, so a
            // page of 20 products makes 20 calls.
            offsetCollectionProductModel.ForEach(x => x.ImageUrl =  _mediaApiService.GetImageByProductId(x.Id));
            
            return offsetCollectionProductModel;
        }

        #endregion
        
    }
    
    
}
