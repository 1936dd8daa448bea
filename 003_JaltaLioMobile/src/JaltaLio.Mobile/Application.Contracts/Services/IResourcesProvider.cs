/*
 * Declares resource lookups: images and SVG images returned as object, typed resources by name,
 * and the ResourceManager itself.
 */
using System.Resources;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IResourcesProvider
    {
        object GetImageFromResources(string image);

        object GetSvgImageFromResources(string image);

        T GetResource<T>(string resourceName);

        ResourceManager GetResourceManager();
    }
}
