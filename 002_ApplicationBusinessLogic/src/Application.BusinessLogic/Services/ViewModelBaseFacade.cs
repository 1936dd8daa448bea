/*
 * Bundles eight shared services (navigation, command bus, logging, translation, preferences,
 * essentials, alerts and the user context) into one object, which consumers of
 * IViewModelBaseFacade receive in place of eight separate dependencies.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    internal class ViewModelBaseFacade : IViewModelBaseFacade
    {
        /// <summary>
        /// Parameters are stored as given with no null checks, so a missing service shows up only
        /// when its property is used.
        /// </summary>
        public ViewModelBaseFacade(
            IApplicationNavigationService applicationNavigationService,
            ICommandsBus commandsBus,
            ILogService logger,
            ITranslationService translationService,
            IApplicationPreferences applicationPreferencies,
            IEssentialsService essentialsService,
            IAlertService alertService,
            IUserContext userContext)
        {
            NavigationService = applicationNavigationService;
            CommandsBus = commandsBus;
            Logger = logger;
            TranslationService = translationService;
            ApplicationPreferences = applicationPreferencies;
            EssentialsService = essentialsService;
            AlertService = alertService;
            UserContext = userContext;
        }

        /// <summary>
        /// Every property is get-only and set once in the constructor, so consumers share the same
        /// instances that were injected.
        /// </summary>
        public IApplicationNavigationService NavigationService { get; }

        public IApplicationPreferences ApplicationPreferences { get; }

        public IEssentialsService EssentialsService { get; }

        public ICommandsBus CommandsBus { get; }

        public ILogService Logger { get; }

        public ITranslationService TranslationService { get; }

        public IAlertService AlertService { get; }

        public IUserContext UserContext { get; }
    }
}
