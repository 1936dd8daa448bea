/*
 * Synchronously maps a product id to a string for its image.
 */
namespace JaltaLio.Mobile.Infrastructure.API.Client.Media
{
    public interface IMediaApiService
    {
        string GetImageByProductId(int productId);
    }
}
