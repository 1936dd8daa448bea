/*
 * Supplies images from embedded resources as ImageSource or SvgImageSource, the localized string
 * resource manager, and typed values from the running application's resource dictionary.
 */
using System.Reflection;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Device.Resx;
using Xamarin.Forms;
using FFImageLoading.Svg.Forms;
using Prism;

namespace JaltaLio.Mobile.Device.Providers
{
    public class ResourcesProvider : IResourcesProvider
    {
        public object GetImageFromResources(string image)
        {
            return ImageSource.FromResource(image.AsDeviceSharedRes(), (Assembly)null);
        }

        public object GetSvgImageFromResources(string image)
        {
            return SvgImageSource.FromResource(image.AsDeviceSharedRes(), (Assembly)null);
        }

        public System.Resources.ResourceManager GetResourceManager()
        {
            return AppRes.ResourceManager;
        }

        /// <summary>
        /// Returns default when no Prism application is running or the key is missing. A value of a
        /// different type makes the cast throw.
        /// </summary>
        public T GetResource<T>(string resourceName)
        {
            if (PrismApplicationBase.Current is null)
            {
                return default;
            }

            if (PrismApplicationBase.Current.Resources.TryGetValue(resourceName, out var value))
            {
                return (T)value;
            }

            return default;
        }
    }
}
