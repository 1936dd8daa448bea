/*
 * Picks a battery icon for a percentage by dividing it by ten and choosing one of five SVG
 * resources through the resources provider.
 */
using System;
using System.Globalization;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class PercentageValueToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Non-numeric text makes int.Parse throw. Integer division drops the remainder, so 45
            // becomes 4.
            int val = int.Parse(value.ToString().ToLower()) / 10;
            // The provider is resolved from the Prism container on each call.
            IResourcesProvider resolve = ContainerLocator.Current.Resolve<IResourcesProvider>();
            switch (val)
            {
                case 0:
                {
                    return resolve.GetSvgImageFromResources("battery-empty.svg");
                }
                // The buckets are: 0 to 9 gives empty, 10 to 39 gives quarter, 40 to 59 gives
                // half, 60 to 89 gives three-quarters, and 90 or more gives full.
                case >= 1 and <= 3:
                    return resolve.GetSvgImageFromResources("battery-quarter.svg");
                case > 3 and < 6:
                    return resolve.GetSvgImageFromResources("battery-half.svg");
                case >= 6 and < 9:
                    return resolve.GetSvgImageFromResources("battery-three-quarters.svg");
                default:
                    return resolve.GetSvgImageFromResources("battery-full.svg");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
