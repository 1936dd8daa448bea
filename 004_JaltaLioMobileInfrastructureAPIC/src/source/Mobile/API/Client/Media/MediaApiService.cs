/*
 * Builds the URL of a product's default thumbnail from the portal address, the versioned API
 * prefix and the id, without any network call; for product 42 the path ends in
 * /media/products/42/images/default/thumbnail.
 */
using JaltaLio.Mobile.Application.Core.Models.Settings;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Media
{
    internal class MediaApiService : IMediaApiService
    {
        private readonly AppSettings _appSettings;

        public MediaApiService(AppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        public string GetImageByProductId(int productId)
        {
            return $"{_appSettings.PortalAddress}/{JaltaLio.Mobile.Application.Core.Constants.API.csAPIV1}/media/products/{productId}/images/default/thumbnail";
        }
    }
}
