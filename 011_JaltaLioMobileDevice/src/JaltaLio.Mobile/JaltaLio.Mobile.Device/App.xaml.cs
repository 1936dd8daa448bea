/*
 * Starts the Prism app: Prism calls RegisterTypes to fill the DryIoc container, then OnInitialized
 * loads the XAML, opens the login screen and sets a post-scanning callback.
 */
using Prism.DryIoc;
using Prism.Ioc;
using JaltaLio.Mobile.LocalDb;
using JaltaLio.Mobile.Reader.Bootstrap;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DependencyResolver = JaltaLio.Mobile.Bootstrap.DependencyResolver;

namespace JaltaLio.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Built once and shared by every control that uses this template, each use creating its
        /// own search bar.
        /// </summary>
        internal static readonly DataTemplate SearchBarTemplate = new DataTemplate(CreateSearchBar);

        public App()
        {
        }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        protected override void OnInitialized()
        {
            InitializeComponent();

            // LoginView is nested inside MainNavigationPage, so the login screen opens with a
            // navigation stack.
            NavigationService.NavigateAsync("MainNavigationPage/LoginView");

            MobileEntryPointBootstrapper.SetPostScanningCallback(LocalDbBootstrapper.PostEntryPointScanning);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            DependencyResolver.Register(containerRegistry);
        }

        private static object CreateSearchBar()
        {
            var searchBar = new SearchBar { StyleId = "searchBar" };
            // Takes the templated parent's BindingContext, so the bindings below resolve against
            // that parent's view model.
            searchBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
            searchBar.SetBinding(SearchBar.TextProperty, new Binding("SearchText", BindingMode.TwoWay));
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("SearchCommand"));
            // The source is the search bar itself, so SearchCommand receives the text typed so
            // far.
            searchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", source: searchBar));
            return searchBar;
        }
    }
}
