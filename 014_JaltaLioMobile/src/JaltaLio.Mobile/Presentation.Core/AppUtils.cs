/*
 * Gives a view a 10-unit top margin only on iOS and only when INativeVersion.Check(12, 0) returns
 * false; on other platforms the margin is left unchanged.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core;

public static class AppUtils
{
    public static void UpdateTopMarginByOs(this View view)
    {
        if (Device.RuntimePlatform == Device.iOS && !ContainerLocator.Current.Resolve<INativeVersion>().Check(12, 0))
        {
            view.Margin = new Thickness(0, 10, 0, 0);
        }
    }
}
