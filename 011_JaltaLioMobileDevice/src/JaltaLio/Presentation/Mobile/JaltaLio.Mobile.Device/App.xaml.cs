/*
 * Sets up the Prism application: it registers services and page/view-model pairs in the DryIoc
 * container, then on startup sets the resource culture, loads the XAML resources, applies the
 * theme and navigates to the sign-in page. Prism runs RegisterTypes before OnInitialized, so every
 * registered page can already be resolved when the first navigation starts. It also builds a list
 * cell template for divergence items in code. The template shows one of two layouts depending on
 * the bound item's IsDraft flag. The template reads styles and row definitions from the
 * application's resource dictionary, so it needs the keys that InitializeComponent loads.
 */
using System;
using System.ComponentModel;
using Prism.Ioc;
using Xamarin.Forms;
using JaltaLio.Mobile.Views;
using Xamarin.Forms.Xaml;
using Prism.DryIoc;
using JaltaLio.Mobile.ViewModels;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Extensions;
using JaltaLio.Mobile.Presentation.ViewModels;
using JaltaLio.Mobile.Presentation.Controls;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System.Net.NetworkInformation;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using System.Globalization;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Helpers;
using DryIoc;
using Xamarin.Essentials;
using JaltaLio.Mobile.Reader;
using JaltaLio.API.Client;
using JaltaLio.Mobile.LocalDb;
using JaltaLio.Mobile.Views.Mails;
using JaltaLio.Mobile.Views.ListDivergences;
using JaltaLio.Mobile.Views.Outbound;
using JaltaLio.Mobile.Views.Options;
using JaltaLio.Mobile.Views.Parameters;
using JaltaLio.Mobile.Views.Profile;
using JaltaLio.Mobile.Views.Settings;
using JaltaLio.Mobile.Views.Subscriptions;
using JaltaLio.Mobile.Presentation.Controls.Layout;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Plugin.Fingerprint;
using JaltaLio.Common.Extensions;

namespace JaltaLio.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        

        #region Protected Methods

        /// <summary>
        /// Overrides a void method, so it is async void; awaiting lets navigation to the first page
        /// finish inside the startup call.
        /// </summary>
        protected override async void OnInitialized()
        {
            // Sets the culture before anything else runs, so later lookups through AppResources
            // use the device's current UI language.
            JaltaLio.Mobile.LocalResources.AppResources.Culture = CultureInfo.CurrentUICulture;

            InitializeComponent();
            // Copies the theme the platform reports at startup into the app's own theme setting,
            // which theme-dependent resources then resolve against.
            UserAppTheme = RequestedTheme;

            // The leading slash makes the sign-in page the new root, leaving no earlier page to go
            // back to.
            await NavigationService.NavigateAsync("/SignInPage");
        }
        /// <summary>
        /// Each service uses Register rather than a singleton registration, so every resolve
        /// creates a new instance.
        /// </summary>
        protected override async void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Desktop devices get the Windows desktop file helper; phones, tablets and other
            // idioms get the other FileHelper.
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop)
                containerRegistry.Register<IFileHelper, JaltaLio.Mobile.Reader.WindowsDesktop.FileHelper>();
            else
                containerRegistry.Register<IFileHelper, FileHelper>();

            containerRegistry.Register<ISettingsConfigurationManager, SettingsConfigurationManager>();
            containerRegistry.Register<IAddEditViewModel, AddEditModel>();

            containerRegistry.Register<IGrantUserAccess, GrantUserAccess>();
            containerRegistry.Register<IFinderServices, FinderServices>();
            containerRegistry.Register<IReceptionServices, ReceptionServices>();

            // No view model is given here, so Prism's view model locator falls back to its naming
            // convention for this page.
            containerRegistry.RegisterForNavigation<SplashPage>();
            // The page's type name is its navigation key, for example the "SignInPage" string used
            // in OnInitialized.
            containerRegistry.RegisterForNavigation<SignInPage, SignInViewModel>();
            containerRegistry.RegisterForNavigation<DashboardPage, DashboardViewModel>();
            containerRegistry.RegisterForNavigation<FinderPage, FinderViewModel>();
            containerRegistry.RegisterForNavigation<ReceptionPage, ReceptionViewModel>();
            containerRegistry.RegisterForNavigation<MailPage, MailViewModel>();

            containerRegistry.RegisterForNavigation<OutbounPage, OutboundViewModel>();
            containerRegistry.RegisterForNavigation<ListDivergencePage, ListDivergenceViewModel>();
            containerRegistry.RegisterForNavigation<CollectionePage, CollectionViewModel>();
            containerRegistry.RegisterForNavigation<AreaPage, AreaViewModel>();
            containerRegistry.RegisterForNavigation<SpacePage, SpaceViewModel>();
            containerRegistry.RegisterForNavigation<ExtrafinderPage, ExtrafinderViewModel>();
           

            // Adds the popup navigation service, so popup pages can be opened through navigation.
            containerRegistry.RegisterPopupNavigationService();

        }
        /// <summary>
        /// Only calls the base method, so the default convention-based view model lookup stays in
        /// effect.
        /// </summary>
        protected override void ConfigureViewModelLocator()
        {
            base.ConfigureViewModelLocator();
        }

        #endregion

        #region Templates

        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every cell gets its own
        /// views and bindings.
        /// </summary>
        internal DataTemplate CreateListDivergenceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var draftView = new StackLayout
                {
                    Margin = new Thickness(2, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                // The draft layout (GTIN plus company prefix and item number) is shown when the
                // bound item's IsDraft is true.
                draftView.SetBinding(VisualElement.IsVisibleProperty, "IsDraft");

                var itemView = new StackLayout
                {
                    Margin = new Thickness(2, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binds to the draft view's visibility through an inverted converter, so only one
                // of the two layouts shows: IsDraft false shows name/category and SKU/properties
                // instead.
                itemView.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsVisible", source: draftView, converter: new InvertedBoolConverter()));

                // Indexing Resources throws if the style key is missing from the application
                // dictionary.
                var nameSpan = new Span { Style = (Style)Resources["SecondarySpanBold"] };
                nameSpan.SetBinding(Span.TextProperty, "Name");
                var categorySpan = new Span { Style = (Style)Resources["SecondarySpanBold"] };
                categorySpan.SetBinding(Span.TextProperty, "Category");
                var nameFormatted = new FormattedString();
                nameFormatted.Spans.Add(nameSpan);
                // A literal space span separates the two bound values; Name "Shirt" and Category
                // "Tops" render as "Shirt Tops".
                nameFormatted.Spans.Add(new Span { Text = " " });
                nameFormatted.Spans.Add(categorySpan);
                itemView.Children.Add(new Label
                {
                    Style = (Style)Resources["BaseLabelBold"],
                    FormattedText = nameFormatted
                });

                var skuSpan = new Span();
                skuSpan.SetBinding(Span.TextProperty, "Sku");
                var propertiesSpan = new Span();
                propertiesSpan.SetBinding(Span.TextProperty, "Properties");
                var skuFormatted = new FormattedString();
                skuFormatted.Spans.Add(skuSpan);
                skuFormatted.Spans.Add(new Span { Text = " " });
                skuFormatted.Spans.Add(propertiesSpan);
                itemView.Children.Add(new Label
                {
                    Style = (Style)Resources["BaseLabel"],
                    FormattedText = skuFormatted
                });

                var gtinLabel = new Label { Style = (Style)Resources["BaseLabelBold"] };
                gtinLabel.SetBinding(Label.TextProperty, "Gtin");
                draftView.Children.Add(gtinLabel);

                var companyPrefixSpan = new Span();
                companyPrefixSpan.SetBinding(Span.TextProperty, "CompanyPrefix");
                var itemNumberSpan = new Span();
                itemNumberSpan.SetBinding(Span.TextProperty, "ItemNumber");
                var codeFormatted = new FormattedString();
                codeFormatted.Spans.Add(companyPrefixSpan);
                codeFormatted.Spans.Add(new Span { Text = " " });
                codeFormatted.Spans.Add(itemNumberSpan);
                draftView.Children.Add(new Label
                {
                    Style = (Style)Resources["BaseLabel"],
                    FormattedText = codeFormatted
                });

                // The star column takes the remaining width and the second column is 40 units on
                // phones and 70 elsewhere. Both layouts sit in row 0, column 0 and overlap, and
                // their visibility bindings show just one of them.
                var contentGrid = new Grid { ColumnSpacing = 0 };
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new OnIdiom<GridLength> { Phone = 40, Default = 70 }
                });
                contentGrid.Children.Add(itemView);
                contentGrid.Children.Add(draftView);

                var separator = new BoxView { Style = (Style)Resources["Separator"] };
                // Puts the separator in the second row of the shared row layout from the
                // ListDivShema resource.
                Grid.SetRow(separator, 1);

                var rootGrid = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)Resources["ListDivShema"],
                    RowSpacing = 0
                };
                rootGrid.Children.Add(contentGrid);
                rootGrid.Children.Add(separator);

                // Wraps the layout in a ViewCell so a ListView can use it as an item cell.
                return new ViewCell { View = rootGrid };
            });
        }

        #endregion

        #region  Public Constructors

        /// <summary>
        /// The platform project passes its initializer so it can register platform-specific
        /// services alongside RegisterTypes.
        /// </summary>
        public App(IPlatformInitializer initializer)
              : base(initializer)
        { }

        /// <summary>
        /// Has no platform initializer, so only the registrations in RegisterTypes apply.
        /// </summary>
        public App() { }

        #endregion
    }
}
