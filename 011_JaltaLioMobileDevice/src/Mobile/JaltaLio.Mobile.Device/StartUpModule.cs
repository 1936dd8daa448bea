/*
 * Registers the device project's services, view model locators and logging with the Prism
 * container when the module loads. RegisterTypes adds messaging, translation, reader, alert,
 * resource, navigation and tag-search event services, and calls ConfigureLogger partway through.
 * ConfigureLogger reads the app settings once, sets up a remote logger only when a Seq address is
 * configured, and registers the loaded settings in either case. OnInitialized does nothing.
 */
using System;
using Prism.Modularity;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Device.Providers;
using Xamarin.Forms;
using JaltaLio.Mobile.Logger;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Device.ViewModels.Reader;
using JaltaLio.Mobile.Device.Services;
using JaltaLio.Mobile.Application.BusinessLogic.Services;
using JaltaLio.Mobile.Device.ViewModels.Base;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using Xamarin.Essentials;
using JaltaLio.Mobile.Device.Services.Implementations;

namespace JaltaLio.Mobile.Device
{
    public class StartUpModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IMessagingService, MessagingServiceProvider>();
            containerRegistry.RegisterSingleton<ITranslationService, TranslationService>();

            ConfigureLogger(containerRegistry);

            containerRegistry.RegisterSingleton<IReaderConfiguration, ReaderConfiguration>();

            containerRegistry.RegisterSingleton<IAlertServiceProvider, AlertServiceProvider>();
            containerRegistry.RegisterSingleton<IResourcesProvider, ResourcesProvider>();
            // Plain Register creates a new instance on each resolve, unlike the singletons above.
            containerRegistry.Register<INavigationRouteMappingProvider, NavigationRouteMappingProvider>();
            containerRegistry.Register<IApplicationNavigationService, ApplicationNavigationService>();

            containerRegistry.Register<IEventsDispatcher<Tuple<int, int>>, TagSearchResultEventDispatcher>();

            // Scoped locators share one instance within a container scope.
            containerRegistry.RegisterScoped<ViewModelLocationSelection>();
            containerRegistry.RegisterScoped<ViewModelLocationBase>();
        }

        private void ConfigureLogger(IContainerRegistry containerRegistry)
        {
            // These two are resolved during registration, so they must already be registered
            // before this module's RegisterTypes runs.
            var buildVersionProvider = containerRegistry.GetContainer().Resolve<IBuildVersionProvider>();
            var appPreferences = containerRegistry.GetContainer().Resolve<IApplicationPreferences>();
            var settingsProvider = new SettingsProvider();
            var appSettings = settingsProvider.Get();

            // With a null or empty address, no logger is added and no session id is stored, but
            // the settings are still registered below.
            if (!string.IsNullOrEmpty(appSettings.SeqServerAddress))
            {
                var deviceProperties = new
                {
                    DeviceInfo.Model,
                    DeviceInfo.DeviceType,
                    DeviceInfo.Idiom,
                    DeviceInfo.Manufacturer,
                    DeviceInfo.Name,
                    DeviceInfo.Platform,
                    DeviceInfo.Version,
                    DeviceInfo.VersionString
                };

                // Format "N" gives 32 hex digits without hyphens. The same id is stored in
                // preferences and passed to the logger.
                var sessionId = Guid.NewGuid().ToString("N");

                appPreferences.LaunchSessionId = sessionId;

                containerRegistry.AddLogger(
                    appSettings.SeqServerAddress,
                    deviceProperties,
                    appSettings.AppCenterSecrets,
                    appSettings.ApplicationProfile.ToString(),
                    Xamarin.Forms.Device.RuntimePlatform,
                    buildVersionProvider.CurrentVersion.ToString(),
                    sessionId);
            }

            // Registering instances gives consumers this provider and the exact settings object
            // read above, rather than a fresh load.
            containerRegistry.RegisterInstance<ISettingsProvider>(settingsProvider);
            containerRegistry.RegisterInstance<AppSettings>(appSettings);
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
