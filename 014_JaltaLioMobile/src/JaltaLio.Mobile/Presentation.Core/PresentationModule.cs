/*
 * Prism module that registers the essentials and logging services as singletons, so each of those
 * interfaces resolves to one shared instance; initialization does nothing.
 */
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Presentation.Core.Services;

namespace JaltaLio.Mobile.Presentation.Core;

public class PresentationModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<IEssentialsService, EssentialsService>();
        // LogService's constructor also needs AppSettings, ILogger and IApplicationPreferences to
        // be resolvable when it is first requested.
        containerRegistry.RegisterSingleton<ILogService, LogService>();
    }
    
    public void OnInitialized(IContainerProvider containerProvider) {}
}
