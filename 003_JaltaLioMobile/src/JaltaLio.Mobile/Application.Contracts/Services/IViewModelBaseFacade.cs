/*
 * Bundles eight services view models use behind one read-only interface: navigation, the command
 * bus, logging, translation, preferences, device essentials, alerts and the user context. A
 * constructor can then take one dependency instead of eight.
 */
using JaltaLio.Mobile.Application.Contracts.Services.Logging;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// Provides base viewModel services and tools
    /// </summary>
    public interface IViewModelBaseFacade
    {
        IApplicationNavigationService NavigationService { get; }

        ICommandsBus CommandsBus { get; }

        ILogService Logger { get; }

        ITranslationService TranslationService { get; }

        IApplicationPreferences ApplicationPreferences { get; }

        IEssentialsService EssentialsService { get; }

        IAlertService AlertService { get; }

        IUserContext UserContext { get; }
    }
}
