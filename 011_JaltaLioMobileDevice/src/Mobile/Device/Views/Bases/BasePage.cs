/*
 * Sets up the shared look and back-button handling for content pages. The parameterless
 * constructor resolves the logger from the Prism container, hides the navigation bar, applies the
 * app's "BackPageColor" resource and, on iOS, adds top padding and safe-area insets. Hardware back
 * presses are logged and, for a ViewModelBase binding context, sent to its hardware-back command,
 * whose result decides whether the default back handling runs.
 */
using Microsoft.Extensions.Logging;
using Prism;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JaltaLio.Mobile.Device.Views.Bases
{
    public class BasePage : ContentPage
    {
        private readonly ILogger _logger;

        public BasePage(ILogger logger) : base() => _logger = logger;

        public BasePage() : this(ContainerLocator.Current.Resolve<ILogger>())
        {
            NavigationPage.SetHasNavigationBar(this, false);
            
            // The resource must exist and hold a Color, or this lookup or cast throws during
            // construction.
            this.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["BackPageColor"];

            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                this.Padding = new Thickness(0, 10, 0, 0);
            }

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override bool OnBackButtonPressed()
        {
            _logger.LogInformation(LoggingMessages.Information.csBackButtonPressed, this.GetType().Name);

            if (BindingContext is ViewModelBase viewModel)
            {
                viewModel.ExecuteHardwareBackCommand()
                    .ContinueWith(x =>
                    {
                        if (x.Result)
                        {
                            base.OnBackButtonPressed();
                        }
                    });
            }

            // The press is always reported as handled, so the view model's task decides whether to
            // go back.
            return true;
        }
    }
}
