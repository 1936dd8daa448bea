// Stand-in for Prism.Forms / Prism.DryIoc.Forms (not served here): PrismApplicationBase and PrismApplication start-up:
// container, platform and app registrations, the module catalog run in order (RegisterTypes then OnInitialized per module),
// then OnInitialized; sleep/resume handed to IApplicationLifecycleAware pages and view models.
using Prism.AppModel;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        private IContainerExtension _containerExtension;
        private IModuleCatalog _moduleCatalog;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            PlatformInitializer = platformInitializer;
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;
        public IContainerProvider Container => _containerExtension;
        protected IPlatformInitializer PlatformInitializer { get; }

        protected virtual void ConfigureViewModelLocator() =>
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => Container.Resolve(type));

        protected virtual void Initialize()
        {
            ContainerLocator.ResetContainer();
            ContainerLocator.SetContainerExtension(CreateContainerExtension);
            _containerExtension = ContainerLocator.Current;
            _moduleCatalog = new ModuleCatalog();
            _containerExtension.RegisterInstance(typeof(IModuleCatalog), _moduleCatalog);
            // Only the module catalog and navigation service are registered ahead of the app's
            // types; Prism also registers its other services, such as IEventAggregator and
            // IPageDialogService.
            _containerExtension.Register(typeof(INavigationService), typeof(PageNavigationService));
            PlatformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            _containerExtension.FinalizeExtension();
            ConfigureModuleCatalog(_moduleCatalog);
            InitializeModules();
        }

        protected virtual void InitializeModules()
        {
            // Every catalog module is started here; Prism's module manager leaves modules marked
            // OnDemand until they are loaded.
            foreach (var moduleType in _moduleCatalog.Modules)
            {
                var module = (IModule)_containerExtension.Resolve(moduleType);
                module.RegisterTypes(_containerExtension);
                module.OnInitialized(_containerExtension);
            }
        }

        protected abstract IContainerExtension CreateContainerExtension();
        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
        protected abstract void OnInitialized();
        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog) { }

        protected override void OnSleep() => ForCurrentPage(aware => aware.OnSleep());
        protected override void OnResume() => ForCurrentPage(aware => aware.OnResume());

        private static void ForCurrentPage(System.Action<IApplicationLifecycleAware> action)
        {
            var page = PageNavigationService.GetCurrentPage();
            if (page is IApplicationLifecycleAware pageAware) action(pageAware);
            if (page?.BindingContext is IApplicationLifecycleAware viewModelAware) action(viewModelAware);
        }
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication() : this(null) { }
        protected PrismApplication(IPlatformInitializer platformInitializer) : base(platformInitializer) { }
        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension();
    }
}
