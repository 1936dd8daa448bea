/*
 * Builds the login screen in code, binding its controls to LoginPageViewModel properties and
 * commands.
 */
using JaltaLio.Mobile.Device.ViewModels.Login;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Views.Login
{
    public partial class LoginPage : BasePage
    {
        /// <summary>
        /// The scroll form and the refresh overlay swap visibility on IsRefreshingToken, so only
        /// one shows.
        /// </summary>
        private void InitializeComponent()
        {
            var ctrLogoTap = new TapGestureRecognizer();
            ctrLogoTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(LoginPageViewModel.InitializeReaderCommand));

            var ctrLogo = new Image();
            ctrLogo.GestureRecognizers.Add(ctrLogoTap);

            var ctrRefreshOverlay = new Grid();
            ctrRefreshOverlay.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageViewModel.IsRefreshingToken));

            var ctrRefreshIndicator = new ActivityIndicator();
            ctrRefreshIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(LoginPageViewModel.IsRefreshingToken));
            ctrRefreshOverlay.Children.Add(ctrRefreshIndicator);

            var ctrBusyIndicator = new ActivityIndicator();
            ctrBusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(LoginPageViewModel.IsBusy));

            var ctrEmailEntry = new Entry();
            ctrEmailEntry.SetBinding(Entry.TextProperty, nameof(LoginPageViewModel.Email));

            var ctrEmailErrorLabel = new Label();
            ctrEmailErrorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageViewModel.IsEmailNotValid));
            ctrEmailErrorLabel.SetBinding(Label.TextProperty, nameof(LoginPageViewModel.ErrorMessage));

            var ctrPassEntry = new Entry();
            ctrPassEntry.SetBinding(Entry.IsPasswordProperty, nameof(LoginPageViewModel.IsHidePassword));
            ctrPassEntry.SetBinding(Entry.ReturnCommandProperty, nameof(LoginPageViewModel.LoginCommand));
            ctrPassEntry.SetBinding(Entry.TextProperty, nameof(LoginPageViewModel.Password));

            var ctrPasswordButton = new ImageButton();
            ctrPasswordButton.SetBinding(ImageButton.CommandProperty, nameof(LoginPageViewModel.ChangePasswordVisibilityCommand));

            var ctrPasswordLayout = new Grid();
            ctrPasswordLayout.Children.Add(ctrPassEntry);
            ctrPasswordLayout.Children.Add(ctrPasswordButton);

            var ctrErrorLabel = new Label();
            ctrErrorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageViewModel.IsErrorOccured));
            ctrErrorLabel.SetBinding(Label.TextProperty, nameof(LoginPageViewModel.ErrorMessage));

            var ctrRememberMeTap = new TapGestureRecognizer();
            ctrRememberMeTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(LoginPageViewModel.SelectRememberMeOnDeviceCommand));

            var ctrRememberMeCheckBox = new CheckBox();
            ctrRememberMeCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(LoginPageViewModel.IsRememberMeOnDeviceSelected));

            var ctrRememberMeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            ctrRememberMeLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageViewModel.IsRememberMeOnDeviceAvailable));
            ctrRememberMeLayout.GestureRecognizers.Add(ctrRememberMeTap);
            ctrRememberMeLayout.Children.Add(ctrRememberMeCheckBox);

            var ctrForgotPassButton = new Button();
            ctrForgotPassButton.SetBinding(Button.CommandProperty, nameof(LoginPageViewModel.ForgotPassCommand));

            var ctrLoginButton = new Button();
            ctrLoginButton.SetBinding(Button.CommandProperty, nameof(LoginPageViewModel.LoginCommand));

            var ctrBioAuthButton = new ImageButton();
            ctrBioAuthButton.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageViewModel.IsBioAuthVisible));
            ctrBioAuthButton.SetBinding(ImageButton.CommandProperty, nameof(LoginPageViewModel.BioAuthCommand));

            var ctrDontAccButton = new Button();
            ctrDontAccButton.SetBinding(Button.CommandProperty, nameof(LoginPageViewModel.DontAccCommand));

            var ctrFormLayout = new StackLayout
            {
                Children =
                {
                    ctrLogo,
                    ctrBusyIndicator,
                    ctrEmailEntry,
                    ctrEmailErrorLabel,
                    ctrPasswordLayout,
                    ctrErrorLabel,
                    ctrRememberMeLayout,
                    ctrForgotPassButton,
                    ctrLoginButton,
                    ctrBioAuthButton,
                    ctrDontAccButton
                }
            };

            var ctrForm = new ScrollView { Content = ctrFormLayout };
            ctrForm.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(LoginPageViewModel.IsRefreshingToken), converter: new InvertedBoolConverter()));

            Content = new Grid
            {
                Children =
                {
                    ctrForm,
                    ctrRefreshOverlay
                }
            };
        }
    }
}
