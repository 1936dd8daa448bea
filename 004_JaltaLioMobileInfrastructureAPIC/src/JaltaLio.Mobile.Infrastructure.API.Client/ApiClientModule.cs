/*
 * Registers the API client's services with the Prism container when the module loads. The three
 * transport services (retry, request building and HTTP execution) are singletons, so every feature
 * service resolved later shares one instance of each. The feature API services are registered per
 * resolve and receive those shared instances through their constructors. Nothing happens after
 * initialization.
 */
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Assets;
using JaltaLio.Mobile.Infrastructure.API.Client.HandheldReaders;
using JaltaLio.Mobile.Infrastructure.API.Client.Inventory;
using JaltaLio.Mobile.Infrastructure.API.Client.Locations;
using JaltaLio.Mobile.Infrastructure.API.Client.Media;
using JaltaLio.Mobile.Infrastructure.API.Client.Orders;
using JaltaLio.Mobile.Infrastructure.API.Client.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.RoadShow;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.SubLocations;
using JaltaLio.Mobile.Infrastructure.API.Client.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Users;
using JaltaLio.Mobile.Infrastructure.API.Client.Vendors;

namespace JaltaLio.Mobile.Infrastructure.API.Client
{
    public class ApiClientModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, HttpService copies the base URL from AppSettings once, in its
            // constructor, so a later change to that setting is not picked up.
            containerRegistry.RegisterSingleton<IRetryService, RetryService>();
            containerRegistry.RegisterSingleton<IRequestBuilderService, RequestBuilderService>();
            containerRegistry.RegisterSingleton<IHttpService, HttpService>();

            // Register, unlike RegisterSingleton, creates a new instance on every resolve.
            containerRegistry.Register<IVendorsApiService, VendorsApiService>();
            containerRegistry.Register<ILocationsApiService, LocationsApiService>();
            containerRegistry.Register<IUsersApiService, UsersApiService>();
            containerRegistry.Register<IInventoryApiService, InventoryApiService>();
            containerRegistry.Register<IOrdersApiService, OrdersApiService>();
            containerRegistry.Register<IProductsApiService, ProductsApiService>();
            containerRegistry.Register<IRoadShowApiService, RoadShowApiService>();
            containerRegistry.Register<IAssetsApiService, AssetsApiService>();
            containerRegistry.Register<ITagsApiService, TagsApiService>();
            containerRegistry.Register<ISubLocationsApiService, SubLocationsApiService>();
            containerRegistry.Register<IMediaApiService, MediaApiService>();
            containerRegistry.Register<IHandheldReadersApiService, HandheldReadersApiService>();
        }

        /// <summary>
        /// There is nothing to do once the container is built, because all wiring happens in
        /// RegisterTypes.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
