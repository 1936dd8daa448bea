/*
 * Declares asset operations: a cancellable product search returning a read-only list, generation
 * from an AssetGenModel returning tag results, and a save with no result.
 */
using JaltaLio.API.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Assets;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Assets
{
    public interface IAssetsService
    {
        /// <summary>
        /// Search Assets
        /// </summary>
        Task<IReadOnlyList<ProductModel>> SearchAssetsAsync(ProductSearchParamModel searchParam, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the search, generation takes no cancellation token.
        /// </summary>
        Task<IReadOnlyList<TagGenResModel>> AssetssGenerate(AssetGenModel requestModel);

        Task AssetsSave(AssetSaveModel requestModel);
    }
}
