/*
 * Registers each navigable page of the device app with the Prism container so the navigation
 * service can build a page by name and, where a second type argument is given, create the view
 * model bound to it. RegisterTypes only adds registrations and OnInitialized does nothing after
 * them. A route passed to the navigation service has to name a page registered here, because
 * navigation has nothing else to resolve.
 */
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.ViewModels.Dashboard;
using JaltaLio.Mobile.ViewModels.Dashboard.Search;
using JaltaLio.Mobile.ViewModels.Dashboard.Scan;
using JaltaLio.Mobile.ViewModels.Dashboard.WriteTag;
using JaltaLio.Mobile.ViewModels.Service;
using JaltaLio.Mobile.Views.Dashboard;
using JaltaLio.Mobile.Views.Dashboard.Scan;
using JaltaLio.Mobile.Views.Dashboard.WriteTag;
using JaltaLio.Mobile.Device.Views.Dashboard.Scan;
using JaltaLio.Mobile.Device.Views.Dashboard.Search;
using JaltaLio.Mobile.Device.Views.Dashboard.WriteTag;
using JaltaLio.Mobile.Device.ViewModels.Dashboard;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Search;
using JaltaLio.Mobile.Views.Login;
using JaltaLio.Mobile.Views.Service;
using JaltaLio.Mobile.Device.ViewModels.Login;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.ViewModels.Orders.Purchase;
using JaltaLio.Mobile.Device.ViewModels.Orders.Sale;
using JaltaLio.Mobile.Device.ViewModels.Orders.Transfer;
using JaltaLio.Mobile.Device.ViewModels.Products;
using JaltaLio.Mobile.Device.ViewModels.Service;
using JaltaLio.Mobile.Device.Views.Dashboard;
using JaltaLio.Mobile.Device.Views.Orders.Common;
using JaltaLio.Mobile.Device.Views.Orders.Purchase;
using JaltaLio.Mobile.Device.Views.Orders.Sale;
using JaltaLio.Mobile.Device.Views.Orders.Transfer;
using JaltaLio.Mobile.Device.Views.Service;

namespace JaltaLio.Mobile.Device
{
    /// <summary>
    /// Prism calls RegisterTypes as the module loads and OnInitialized after all registrations are
    /// in place.
    /// </summary>
    public class NavigationModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registering NavigationPage lets a route wrap a page in a navigation stack, for
            // example NavigationPage/DashboardPage, so later pages can be pushed and popped.
            containerRegistry.RegisterForNavigation<Xamarin.Forms.NavigationPage>();

            // Registration of Pages
            containerRegistry.RegisterForNavigation<BasePage>();


            // login view model
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            // No explicit key is given, so each page is reached by its class name, for example
            // "SelectVendorPage", and Prism creates the paired view model when that name is
            // navigated to.
            containerRegistry.RegisterForNavigation<SelectVendorPage, SelectVendorPageViewModel>();

            // Dashboard pages: the main dashboard plus the inventory and raw tags scanning
            // screens.
            containerRegistry.RegisterForNavigation<DashboardPage, DashboardPageViewModel>();
            containerRegistry.RegisterForNavigation<InventoryPage, InventoryPageViewModel>();
            containerRegistry.RegisterForNavigation<RawTagsPage, RawTagsPageViewModel>();

            containerRegistry.RegisterForNavigation<ProductsPage, ProductsPageViewModel>();

            // Search pages, including the product search whose view model builds on the shared
            // product search base.
            containerRegistry.RegisterForNavigation<SearchSeekPage, SearchSeekPageViewModel>();

            containerRegistry.RegisterForNavigation<SearchProductPage, SearchProductViewModel>();

            // Tag writing screens: single, bulk, and the selection page that chooses between them.
            containerRegistry.RegisterForNavigation<WriteTagsPage, WriteTagsPageViewModel>();
            containerRegistry.RegisterForNavigation<WriteBulkTagsPage, WriteBulkTagsPageViewModel>();

            containerRegistry.RegisterForNavigation<WriteTagsSelectionPage, WriteTagsSelectionPageViewModel>();

            // Service and settings screens for connection details, reader settings and saved scan
            // sessions.
            containerRegistry.RegisterForNavigation<ConnectionDetailPage, ConnectionDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<RoadShowSearchPage, RoadShowSearchPageViewModel>();
            containerRegistry.RegisterForNavigation<SavedScanPage, SavedScanPageViewModel>();
            containerRegistry.RegisterForNavigation<ReaderSettingsPage, ReaderSettingsPageViewModel>();

            containerRegistry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();

            // The order list and create pages are shared by every order kind; only the detail and
            // verify pages differ per kind.
            containerRegistry.RegisterForNavigation<OrdersListPage, OrdersListPageViewModel>();
            containerRegistry.RegisterForNavigation<OrdersCreatePage, OrdersCreatePageViewModel>();

            containerRegistry.RegisterForNavigation<TransferOrdersDetailPage, TransferOrdersDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<SaleOrdersDetailPage, SaleOrdersDetailPageViewModel>();
            // The route key here is the page name, PurchaseOrderDetailPage, even though its view
            // model is named PurchaseOrdersDetailPageViewModel.
            containerRegistry.RegisterForNavigation<PurchaseOrderDetailPage, PurchaseOrdersDetailPageViewModel>();

            containerRegistry.RegisterForNavigation<OrdersSelectProductPage, OrdersSelectProductPageViewModel>();
            containerRegistry.RegisterForNavigation<OrdersScanProductsPage, OrdersScanProductsPageViewModel>();
            containerRegistry.RegisterForNavigation<OrdersVerifyProductPage, OrdersVerifyProductPageViewModel>();

            // Three separate scan-and-verify flows, one each for new orders, existing orders and
            // purchase orders, each with its own view model.
            containerRegistry.RegisterForNavigation<NewOrdersScanVerifyProductsPage, NewOrdersScanVerifyProductsPageViewModel>();
            containerRegistry.RegisterForNavigation<OrdersScanVerifyProductsPage, OrdersScanVerifyProductsPageViewModel>();
            containerRegistry.RegisterForNavigation<PurchaseOrdersScanVerifyProductsPage, PurchaseOrdersScanVerifyProductsPageViewModel>();

            // Pages for adding tags to inventory and for the details of that upload.
            containerRegistry.RegisterForNavigation<AddToInventoryPage, AddToInventoryPageViewModel>();
            containerRegistry.RegisterForNavigation<AddUploadDetailsPage, AddUploadDetailsPageViewModel>();

            // Pages for archiving tags and for the details of that upload.
            containerRegistry.RegisterForNavigation<ArchiveTagsPage, ArchiveTagsPageViewModel>();
            containerRegistry.RegisterForNavigation<ArchiveUploadDetailsPage, ArchiveUploadDetailsPageViewModel>();
        }

        /// <summary>
        /// Nothing runs after registration; pages and view models are created only when they are
        /// navigated to.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
