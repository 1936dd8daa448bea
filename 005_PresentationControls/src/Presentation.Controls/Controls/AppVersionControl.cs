/*
 * A label that shows "v: " followed by the build version. The version and AppSettings are resolved
 * from the Prism container once, at construction, so later setting changes are not reflected.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class AppVersionControl : Label
    {
        public AppVersionControl()
        {
            var buildVersionProvider = ContainerLocator.Current.Resolve<IBuildVersionProvider>();
            var appSettings = ContainerLocator.Current.Resolve<AppSettings>();

            var version = buildVersionProvider.CurrentVersion;

            var appVersion = version.ToString();

            // When ShortApplicationVersion is set, only major and minor are kept. For example,
            // major 2 and minor 3 give "v: 2.3".
            if (appSettings.ShortApplicationVersion)
            {
                appVersion = $"{version.Major}.{version.Minor}";
            }

            Text = $"v: {appVersion}";
        }
    }
}
