/*
 * Registers the business-logic services with the Prism container when the module loads. Long-lived
 * shared state is registered as singletons, so every resolver gets the same instance. That state
 * covers preferences, the header provider, the command bus, the user and orders contexts, reader
 * registration and the active scan session. Most other services are transient and are built fresh
 * on each resolve. The build-version provider is only a fallback, used when nothing has registered
 * one earlier, so module load order decides which implementation wins. OnInitialized does nothing;
 * all the work happens in RegisterTypes.
 */
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers;
using JaltaLio.Mobile.Application.BusinessLogic.Services;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Assets;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Dispatchers;
using JaltaLio.Mobile.Application.BusinessLogic.Services.HandheldReaders;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Inventory;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Locations;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Logging;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Notifications;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Products;
using JaltaLio.Mobile.Application.BusinessLogic.Services.RoadShow;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Scan;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Settings;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Tags;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Users;
using JaltaLio.Mobile.Application.BusinessLogic.Services.Vendors;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Assets;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Contracts.Services.Locations;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.RoadShow;
using JaltaLio.Mobile.Application.Contracts.Services.Scanning;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Contracts.Services.Users;
using JaltaLio.Mobile.Application.Contracts.Services.Vendors;
using JaltaLio.Mobile.Application.Providers;

namespace JaltaLio.Mobile.Application.BusinessLogic
{
    public class ApplicationModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // This guard lets a platform project register its own IBuildVersionProvider before
            // this module runs; if it has, the default is skipped instead of replacing it.
            if (!containerRegistry.IsRegistered<IBuildVersionProvider>())
            {
                containerRegistry.Register<IBuildVersionProvider, DefaultBuildVersionProvider>();
            }

            containerRegistry.RegisterSingleton<ITelemetryService, TelemetryService>();

            containerRegistry.RegisterSingleton<IApplicationPreferences, ApplicationPreferences>();
            containerRegistry.RegisterSingleton<IRestHeaderProvider, RestHeaderProvider>();

            // CommandsBus throws when it is constructed a second time, so this registration must
            // stay a singleton; a transient registration would fail on the second resolve.
            containerRegistry.RegisterSingleton<ICommandsBus, CommandsBus>();
            // The command handlers are registered by concrete class because the command bus
            // resolves them by class, not by interface.
            containerRegistry.RegisterSingleton<LogoutCommandHandler>();
            containerRegistry.RegisterSingleton<HttpExceptionCommandHandler>();
            containerRegistry.RegisterSingleton<IOrdersContext, OrdersContext>();
            containerRegistry.RegisterSingleton<IUserContext, UserContext>();

            // Transient: each resolve creates a new instance, so these services cannot keep state
            // in instance fields between different consumers.
            containerRegistry.Register<ILocationsService, LocationsService>();
            containerRegistry.Register<ISublocationsService, SublocationsService>();
            containerRegistry.Register<IVendorsService, VendorsService>();
            containerRegistry.Register<IUsersService, UsersService>();
            containerRegistry.Register<IOrdersService, OrdersService>();
            containerRegistry.Register<IRoadShowService, RoadShowService>();
            containerRegistry.Register<IAssetsService, AssetsService>();
            containerRegistry.Register<IProductsService, ProductService>();
            containerRegistry.Register<IInventoryService, InventoryService>();
            containerRegistry.Register<ITagService, TagService>();
            // These two tag writers are singletons while the tag services around them are
            // transient, so any state they hold lives for the whole app and is shared by every
            // caller.
            containerRegistry.RegisterSingleton<IWriteProductTagService, WriteProductTagService>();
            containerRegistry.RegisterSingleton<IWriteAssetsTagService, WriteAssetsTagService>();
            containerRegistry.Register<IVendorProductService, VendorProductService>();
            containerRegistry.Register<ITagDataBuilderFactory, TagDataBuilderFactory>();
            containerRegistry.RegisterSingleton<IVendorProductSynchronizer, VendorProductSynchronizer>();
            containerRegistry.Register<ILoadInventoryService, LoadInventoryService>();
            containerRegistry.Register<IInventoryAuditService, InventoryAuditService>();
            containerRegistry.Register<INotificationsService, NotificationsService>();
            containerRegistry.Register<IAlertService, AlertService>();
            containerRegistry.Register<IViewModelBaseFacade, ViewModelBaseFacade>();
            containerRegistry.Register<IDispatcherWithTimer, DispatcherWithTimer>();
            containerRegistry.Register<IScanSessionsManagingService, ScanSessionsManagingService>();
            containerRegistry.Register<IScanProductsService, ScanProductsService>();
            containerRegistry.RegisterSingleton<IActiveScanSessionService, ActiveScanSessionService>();
            containerRegistry.Register<ITagToProductMapperService, TagToProductMapperService>();
            containerRegistry.Register<ITagValidationService, TagValidationService>();

            // Registered as transient, so each consumer gets its own cache instead of one shared
            // cache.
            containerRegistry.Register<IUniqueFifoCacheService<string>, UniqueFifoCacheService<string>>();
            
            containerRegistry.RegisterSingleton<IRegisterReaderService, RegisterReaderService>();
            
            // A factory is used so the messaging service is wrapped in Lazy and resolved only the
            // first time SleepManager reads its Value. ISleepMode, by contrast, is resolved as
            // soon as the sleep manager itself is created.
            containerRegistry.RegisterSingleton<ISleepManager>(container => new SleepManager(
                container.Resolve<ISleepMode>(),
                new System.Lazy<IMessagingService>(() => container.Resolve<IMessagingService>())));
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
