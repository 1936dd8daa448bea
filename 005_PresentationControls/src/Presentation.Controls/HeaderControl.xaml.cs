/*
 * Provides a page header with a logo button, a title label, the vendor name, a reader button and a
 * three-dots menu button. Display state comes in through bindable properties. The constructor
 * binds the inner elements to those properties with this control as the source, then resolves the
 * navigation, user-context and resource services from the Prism container, so that container must
 * be set up before any header is created. The logo image is chosen in code rather than by binding
 * and is refreshed when IsEntireLogo changes, while the three-dots button opens a menu popup
 * through the navigation service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class HeaderControl : Grid
    {
        private readonly IApplicationNavigationService _navigationService;

        private readonly IUserContext _userContext;

        /// <summary>
        /// Unlike most of the properties here, this one has a change callback, because the logo
        /// image and width are set in code instead of through a binding.
        /// </summary>
        public static readonly BindableProperty IsEntireLogoProperty =
            BindableProperty.Create(
                nameof(IsEntireLogo),
                typeof(bool),
                typeof(HeaderControl),
                false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: IsEntireLogoPropertyChanged);

        public static readonly BindableProperty IsReaderButtonVisibleProperty = BindableProperty.Create(
            nameof(IsReaderButtonVisible),
            typeof(bool),
            typeof(HeaderControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsThreeDotsMenuVisibleProperty = BindableProperty.Create(
            nameof(IsThreeDotsMenuVisible),
            typeof(bool),
            typeof(HeaderControl),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(HeaderControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(HeaderControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty NavigationParametersProperty = BindableProperty.Create(
            nameof(NavigationParameters),
            typeof(INavigationParameters),
            typeof(HeaderControl),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// TitleCommand is not bound in the constructor; its change callback attaches the command
        /// to the title label as a tap gesture instead.
        /// </summary>
        public static readonly BindableProperty TitleCommandProperty = BindableProperty.Create(
            nameof(TitleCommand),
            typeof(ICommand),
            typeof(HeaderControl),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TitleCommandPropertyChanged);

        public ICommand TitleCommand
        {
            get => (ICommand)GetValue(TitleCommandProperty);
            set => SetValue(TitleCommandProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsEntireLogo
        {
            get => (bool)GetValue(IsEntireLogoProperty);
            set => SetValue(IsEntireLogoProperty, value);
        }

        public bool IsReaderButtonVisible
        {
            get => (bool)GetValue(IsReaderButtonVisibleProperty);
            set => SetValue(IsReaderButtonVisibleProperty, value);
        }

        public bool IsThreeDotsMenuVisible
        {
            get => (bool)GetValue(IsThreeDotsMenuVisibleProperty);
            set => SetValue(IsThreeDotsMenuVisibleProperty, value);
        }

        public INavigationParameters NavigationParameters
        {
            get => (INavigationParameters)GetValue(NavigationParametersProperty);
            set => SetValue(NavigationParametersProperty, value);
        }
        
        public HeaderControl()
        {
            InitializeComponent();

            ctrLabelTitle.SetBinding(
                Label.TextProperty,
                new Binding
                {
                    Source = this,
                    Path = TitleProperty.PropertyName
                });
                
            ctrBorderedImageButtonLogo.SetBinding(
                BorderedButton.CommandProperty,
                new Binding
                {
                    Source = this,
                    Path = CommandProperty.PropertyName
                });
            

            ctrReaderButton.SetBinding(
                IsVisibleProperty,
                new Binding
                {
                    Source = this,
                    Path = IsReaderButtonVisibleProperty.PropertyName
                });

            ctrBorderedImageButtonThreeDots.SetBinding(
                IsVisibleProperty,
                new Binding
                {
                    Source = this,
                    Path = IsThreeDotsMenuVisibleProperty.PropertyName
                });

            // The services come from the static ContainerLocator rather than from constructor
            // parameters, because XAML creates the control through its parameterless constructor.
            _navigationService = ContainerLocator.Current.Resolve<IApplicationNavigationService>();
            _userContext = ContainerLocator.Current.Resolve<IUserContext>();
            
            // The command reads NavigationParameters at tap time, so parameters bound after
            // construction are the ones passed to the popup.
            ctrBorderedImageButtonThreeDots.Command = new AsyncCommand(OnThreeDotsMenuOpenAsync);
            // The vendor name is read only once, here. A vendor set on the user context later does
            // not appear, and a null Vendor leaves the label text null.
            ctrLabelVendor.Text = _userContext.Vendor?.Name;
            // This direct call is needed because the change callback runs only when IsEntireLogo
            // gets a value different from its current one. At this point the property still holds
            // false, so the short logo shows until true arrives.
            UpdateLogoImage(IsEntireLogo);
        }

        private Task OnThreeDotsMenuOpenAsync()
        {
            return _navigationService.ShowMenuPopup(NavigationParameters);
        }

        /// <summary>
        /// Chooses the SVG resource and the width together: true gives csLogoEntire at 140 wide,
        /// and false gives csLogo at 50 wide. The provider is resolved again on each call, and its
        /// result is cast to ImageSource.
        /// </summary>
        private void UpdateLogoImage(bool isEntireLogo)
        {
            var resourcesProvider = ContainerLocator.Current.Resolve<IResourcesProvider>();
            ctrBorderedImageButtonLogo.ImageSource = (ImageSource)resourcesProvider.
                GetSvgImageFromResources(isEntireLogo ? ImagesConstants.csLogoEntire : ImagesConstants.csLogo);
            ctrBorderedImageButtonLogo.ImageWidthRequest = isEntireLogo ? 140 : 50;
        }

        private static void IsEntireLogoPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is HeaderControl headerControl)
            {
                // Because the callback is static, the bindable is first matched to HeaderControl.
                // Convert.ToBoolean then turns the boxed new value back into a bool before the
                // logo is refreshed.
                headerControl.UpdateLogoImage(System.Convert.ToBoolean(newValue));
            }
        }

        private static void TitleCommandPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is HeaderControl headerControl)
            {
                // A null or non-ICommand value adds nothing. Each command that is assigned gets
                // its own TapGestureRecognizer on the title label, with no CommandParameter.
                if (newValue is ICommand command)
                {
                    var tableViewModelCommandGestureRecognizer = new TapGestureRecognizer
                    {
                        Command = command
                    };

                    headerControl.ctrLabelTitle
                        .GestureRecognizers
                        .Add(tableViewModelCommandGestureRecognizer);
                }
            }
        }
    }
}
