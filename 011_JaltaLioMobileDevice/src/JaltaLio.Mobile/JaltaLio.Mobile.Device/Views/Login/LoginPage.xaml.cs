/*
 * Builds the login screen in code: a scroll view wraps a grid holding a token-refresh loader and a
 * form grid with rows for the version, logo, email, password, remember-me, login, biometric and
 * account controls. The controls are wired through binding paths that resolve against the page's
 * binding context. Resources come from the page first, then the application. Helper methods supply
 * translated text, SVG images and data triggers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Login;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Extensions;

namespace JaltaLio.Mobile.Views.Login
{
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Title = Translate(TranslationConstants.csLogin);
            Background = (Brush)FindStaticResource("keyPageBackgroundGradient");

            var initializeReaderBehavior = new EventToCommandBehavior { EventName = "Appearing" };
            initializeReaderBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "InitializeReaderCommand");
            Behaviors.Add(initializeReaderBehavior);

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };

            var rootGrid = new Grid();

            var refreshLoader = new Loader
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            refreshLoader.SetBinding(VisualElement.IsVisibleProperty, "IsRefreshingToken");
            refreshLoader.SetBinding(ActivityIndicator.IsRunningProperty, "IsRefreshingToken");
            rootGrid.Children.Add(refreshLoader);

            var contentGrid = new Grid();
            contentGrid.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new InvertedBoolConverter()));
            contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRefreshingToken", converter: new InvertedBoolConverter()));
            contentGrid.ColumnDefinitions = (ColumnDefinitionCollection)FindStaticResource("BaseColumnsSchema");
            contentGrid.Margin = (Thickness)FindStaticResource("RootMargin");
            contentGrid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter()
                .ConvertFromInvariantString("Auto,*,Auto,*,Auto,24,12,Auto,Auto,Auto,2,Auto,30,Auto,*,60,30,Auto,*");

            var appVersion = new AppVersionControl();
            Grid.SetRow(appVersion, 0);
            Grid.SetColumn(appVersion, 1);
            Grid.SetColumnSpan(appVersion, 2);
            appVersion.FontSize = (double)FindStaticResource("keyFontSizeMicro");
            appVersion.HorizontalOptions = LayoutOptions.End;
            contentGrid.Children.Add(appVersion);

            var logo = new BorderedImageButton();
            Grid.SetColumn(logo, 1);
            Grid.SetRow(logo, 2);
            logo.HorizontalOptions = LayoutOptions.Center;
            logo.ImageSource = SvgImage(ImagesConstants.csLogoEntire);
            bool isPhone = Xamarin.Forms.Device.Idiom == TargetIdiom.Phone;
            logo.SetValue(BorderedImageButton.ImageHeightRequestProperty, isPhone ? 65d : 87d);
            logo.SetValue(BorderedImageButton.ImageWidthRequestProperty, isPhone ? 200d : 370d);
            contentGrid.Children.Add(logo);

            var emailEntry = new ImagedEntry();
            Grid.SetRow(emailEntry, 4);
            Grid.SetColumn(emailEntry, 1);
            emailEntry.LeftImageSource = SvgImage(ImagesConstants.csMail);
            emailEntry.SetValue(ImagedEntry.ImageLeftHeightRequestProperty, 30d);
            emailEntry.SetValue(ImagedEntry.ImageLeftWidthRequestProperty, 30d);
            emailEntry.HeightRequest = 60d;
            emailEntry.VerticalOptions = LayoutOptions.Center;
            emailEntry.SetValue(ImagedEntry.KeyboardProperty, Keyboard.Email);
            emailEntry.Placeholder = Translate("Email");
            emailEntry.SetBinding(ImagedEntry.TextProperty, "Email");
            contentGrid.Children.Add(emailEntry);

            var emailErrorLabel = new Label();
            Grid.SetRow(emailErrorLabel, 5);
            Grid.SetColumn(emailErrorLabel, 1);
            emailErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEmailNotValid");
            emailErrorLabel.Style = (Style)FindStaticResource("BaseLabelBold");
            emailErrorLabel.FontSize = (double)FindStaticResource("keyFontSizeSmall");
            emailErrorLabel.HorizontalOptions = LayoutOptions.Start;
            emailErrorLabel.TextColor = (Color)FindStaticResource("ErrorColor");
            emailErrorLabel.SetBinding(Label.TextProperty, "ErrorMessage");
            contentGrid.Children.Add(emailErrorLabel);

            var passwordEntry = new ImagedEntry();
            Grid.SetRow(passwordEntry, 7);
            Grid.SetColumn(passwordEntry, 1);
            passwordEntry.HeightRequest = 60d;
            passwordEntry.SetValue(ImagedEntry.ImageLeftHeightRequestProperty, 30d);
            passwordEntry.SetValue(ImagedEntry.ImageLeftWidthRequestProperty, 30d);
            passwordEntry.SetValue(ImagedEntry.ImageRightHeightRequestProperty, 30d);
            passwordEntry.SetValue(ImagedEntry.ImageRightWidthRequestProperty, 29d);
            passwordEntry.SetValue(ImagedEntry.ImageRightMarginProperty, new Thickness(0d, 0d, 0d, 0d));
            passwordEntry.VerticalOptions = LayoutOptions.Center;
            passwordEntry.LeftImageSource = SvgImage(ImagesConstants.csLock);
            passwordEntry.SetBinding(ImagedEntry.IsPasswordProperty, "IsHidePassword");
            passwordEntry.Placeholder = Translate("Password");
            passwordEntry.SetBinding(ImagedEntry.RightImageCommandProperty, "ChangePasswordVisibilityCommand");
            passwordEntry.SetValue(ImagedEntry.ReturnTypeProperty, ReturnType.Send);
            passwordEntry.SetBinding(ImagedEntry.ReturnCommandProperty, "LoginCommand");
            passwordEntry.SetBinding(ImagedEntry.TextProperty, "Password");
            passwordEntry.Triggers.Add(CreateDataTrigger(typeof(ImagedEntry), "IsHidePassword", "True",
                new Setter { Property = ImagedEntry.RightImageSourceProperty, Value = SvgImage(ImagesConstants.csEyeOff) },
                new Setter { Property = ImagedEntry.ImageRightWidthRequestProperty, Value = 29d },
                new Setter { Property = ImagedEntry.ImageRightMarginProperty, Value = new Thickness(0d, 0d, 0d, 0d) }));
            passwordEntry.Triggers.Add(CreateDataTrigger(typeof(ImagedEntry), "IsHidePassword", "False",
                new Setter { Property = ImagedEntry.RightImageSourceProperty, Value = SvgImage(ImagesConstants.csEye) },
                new Setter { Property = ImagedEntry.ImageRightMarginProperty, Value = new Thickness(0d, 0.6, 0d, 0d) },
                new Setter { Property = ImagedEntry.ImageRightWidthRequestProperty, Value = 30d }));
            passwordEntry.Triggers.Add(CreateDataTrigger(typeof(ImagedEntry), "IsErrorOccured", "True",
                new Setter { Property = ImagedEntry.UnderlineSeparatorColorProperty, Value = FindStaticResource("ErrorColor") }));
            passwordEntry.Triggers.Add(CreateDataTrigger(typeof(ImagedEntry), "IsErrorOccured", "False",
                new Setter { Property = ImagedEntry.UnderlineSeparatorColorProperty, Value = FindStaticResource("DarkTextColor") }));
            contentGrid.Children.Add(passwordEntry);

            var loginErrorLabel = new Label();
            Grid.SetRow(loginErrorLabel, 8);
            Grid.SetColumn(loginErrorLabel, 1);
            loginErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsErrorOccured");
            loginErrorLabel.Style = (Style)FindStaticResource("BaseLabelBold");
            loginErrorLabel.FontSize = (double)FindStaticResource("keyFontSizeSmall");
            loginErrorLabel.HorizontalOptions = LayoutOptions.Start;
            loginErrorLabel.TextColor = (Color)FindStaticResource("ErrorColor");
            loginErrorLabel.SetBinding(Label.TextProperty, "ErrorMessage");
            contentGrid.Children.Add(loginErrorLabel);

            var rememberMeLayout = new StackLayout();
            Grid.SetRow(rememberMeLayout, 9);
            Grid.SetColumn(rememberMeLayout, 1);
            rememberMeLayout.SetBinding(VisualElement.IsVisibleProperty, "IsRememberMeOnDeviceAvailable");
            rememberMeLayout.HeightRequest = 38d;
            rememberMeLayout.Spacing = 0d;
            rememberMeLayout.Orientation = StackOrientation.Horizontal;
            var rememberMeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            rememberMeTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectRememberMeOnDeviceCommand");
            rememberMeLayout.GestureRecognizers.Add(rememberMeTap);

            var rememberMeCheckBox = new CheckBox();
            rememberMeCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsRememberMeOnDeviceSelected", BindingMode.TwoWay);
            rememberMeCheckBox.InputTransparent = false;
            rememberMeCheckBox.WidthRequest = 34d;
            rememberMeCheckBox.Margin = new Thickness(0d);
            rememberMeLayout.Children.Add(rememberMeCheckBox);

            var rememberMeLabel = new Label();
            rememberMeLabel.Text = Translate(TranslationConstants.csRememberOnThisdevice);
            rememberMeLabel.Style = (Style)FindStaticResource("SecondaryLabelLargeTitle");
            rememberMeLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsRememberMeOnDeviceSelected", "True",
                new Setter { Property = VisualElement.StyleProperty, Value = FindStaticResource("LabelTitleBold") }));
            rememberMeLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsRememberMeOnDeviceSelected", "False",
                new Setter { Property = VisualElement.StyleProperty, Value = FindStaticResource("SecondaryLabelLargeTitle") }));
            rememberMeLayout.Children.Add(rememberMeLabel);
            contentGrid.Children.Add(rememberMeLayout);

            var forgotPasswordLabel = new Label();
            Grid.SetRow(forgotPasswordLabel, 11);
            Grid.SetColumn(forgotPasswordLabel, 1);
            forgotPasswordLabel.IsVisible = false;
            forgotPasswordLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            forgotPasswordLabel.FontSize = (double)FindStaticResource("keyFontSizeMedium");
            forgotPasswordLabel.Text = Translate(TranslationConstants.csForgotPass);
            forgotPasswordLabel.TextColor = (Color)FindStaticResource("PrimaryColor");
            forgotPasswordLabel.Style = (Style)FindStaticResource("BaseLabelBold");
            forgotPasswordLabel.TextDecorations = TextDecorations.Underline;
            var forgotPasswordTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            forgotPasswordTap.SetBinding(TapGestureRecognizer.CommandProperty, "ForgotPassCommand");
            forgotPasswordLabel.GestureRecognizers.Add(forgotPasswordTap);
            contentGrid.Children.Add(forgotPasswordLabel);

            var loader = new Loader();
            Grid.SetRow(loader, 14);
            Grid.SetColumn(loader, 1);
            loader.HorizontalOptions = LayoutOptions.Center;
            loader.VerticalOptions = LayoutOptions.Center;
            contentGrid.Children.Add(loader);

            var loginButton = new Button();
            Grid.SetRow(loginButton, 13);
            Grid.SetColumn(loginButton, 1);
            loginButton.Text = Translate(TranslationConstants.csLogin);
            loginButton.SetBinding(Button.CommandProperty, "LoginCommand");
            loginButton.Style = (Style)FindStaticResource("BtAction");
            contentGrid.Children.Add(loginButton);

            var bioAuthButton = new BorderedImageButton();
            Grid.SetColumn(bioAuthButton, 1);
            Grid.SetRow(bioAuthButton, 15);
            bioAuthButton.SetBinding(VisualElement.IsVisibleProperty, "IsBioAuthVisible");
            bioAuthButton.HorizontalOptions = LayoutOptions.Center;
            bioAuthButton.VerticalOptions = LayoutOptions.Center;
            bioAuthButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 60d);
            bioAuthButton.SetValue(BorderedImageButton.ImageWidthRequestProperty, 60d);
            bioAuthButton.SetBinding(BorderedButton.CommandProperty, "BioAuthCommand");
            bioAuthButton.ImageColor = (Color)FindStaticResource("PrimaryColor");
            bioAuthButton.Triggers.Add(CreateDataTrigger(typeof(BorderedImageButton), "IsBioAuthTouchActive", "True",
                new Setter { Property = BorderedImageButton.ImageSourceProperty, Value = SvgImage(ImagesConstants.csImprint) }));
            bioAuthButton.Triggers.Add(CreateDataTrigger(typeof(BorderedImageButton), "IsBioAuthFaceIdActive", "True",
                new Setter { Property = BorderedImageButton.ImageSourceProperty, Value = SvgImage(ImagesConstants.csFaceID) }));
            contentGrid.Children.Add(bioAuthButton);

            bool isIos = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;
            var createAccountLabel = new Label();
            Grid.SetColumn(createAccountLabel, 1);
            Grid.SetRow(createAccountLabel, 17);
            createAccountLabel.Style = (Style)FindStaticResource("BaseLabelBold");
            createAccountLabel.FontSize = (double)FindStaticResource("keyFontSizeMedium");
            createAccountLabel.IsEnabled = !isIos;
            createAccountLabel.HorizontalOptions = LayoutOptions.Center;
            createAccountLabel.HorizontalTextAlignment = TextAlignment.Center;
            createAccountLabel.Text = isIos ? "" : Translate(TranslationConstants.csCreateAnAccount);
            createAccountLabel.TextColor = (Color)FindStaticResource("PrimaryColor");
            createAccountLabel.TextDecorations = TextDecorations.Underline;
            var createAccountTap = new TapGestureRecognizer();
            createAccountTap.SetBinding(TapGestureRecognizer.CommandProperty, "DontAccCommand");
            createAccountLabel.GestureRecognizers.Add(createAccountTap);
            contentGrid.Children.Add(createAccountLabel);

            rootGrid.Children.Add(contentGrid);
            scrollView.Content = rootGrid;
            Content = scrollView;
        }

        /// <summary>
        /// Page resources win over application resources with the same key. A key found in neither
        /// throws KeyNotFoundException, which stops the page from being built.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            var application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static string Translate(string key)
        {
            // Passes null as the service provider to the markup extension.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource SvgImage(string source)
        {
            return (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = source }).ProvideValue(null);
        }

        private static DataTrigger CreateDataTrigger(Type targetType, string path, string value, params Setter[] setters)
        {
            // The binding has no source, so it resolves against the target element's binding
            // context.
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            foreach (var setter in setters)
            {
                trigger.Setters.Add(setter);
            }
            return trigger;
        }
    }
}
