/*
 * Bridges the app's asset models and the asset API client: each method converts its input with
 * ToRequest and calls the matching client method. For search and generation, every returned item
 * is mapped with ToModel into a new read-only list. The injected client is the only state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.API.Models.Products;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Assets;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Assets;
using JaltaLio.Mobile.Application.Core.Models.Assets;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Infrastructure.API.Client.Assets;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Assets
{
    public class AssetsService : IAssetsService
    {
        private readonly IAssetsApiService _assetsApiService;

        public AssetsService(IAssetsApiService assetsApiService)
        {
            _assetsApiService = assetsApiService;
        }
        
        /// <summary>
        /// The cancellation token goes only to the client call; the mapping after it is
        /// synchronous.
        /// </summary>
        public async Task<IReadOnlyList<ProductModel>> SearchAssetsAsync(ProductSearchParamModel model, CancellationToken cancellationToken)
        {
            return (await _assetsApiService.SearchAssetsAsync(model.ToRequest(), cancellationToken))
                .Select(x => x.ToModel())
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// No cancellation token is taken; an empty API result yields an empty list.
        /// </summary>
        public async Task<IReadOnlyList<TagGenResModel>> AssetssGenerate(AssetGenModel requestModel)
        {
            return (await _assetsApiService.AssetssGenerate(requestModel.ToRequest()))
                .Select(x => x.ToModel())
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Returns the client's task directly, so any failure surfaces to whoever awaits it.
        /// </summary>
        public Task AssetsSave(AssetSaveModel requestModel)
        {
            return _assetsApiService.AssetsSave(requestModel.ToRequest());
        }
    }
}
