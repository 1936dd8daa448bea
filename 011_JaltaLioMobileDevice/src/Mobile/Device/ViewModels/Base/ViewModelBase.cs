/*
 * Provides the common base for the app's view models: services taken from one facade, bindable
 * title and busy flags, a back command, and the hooks Prism calls during navigation. Each time a
 * view model is navigated to, CommandsHandler is subscribed to the commands bus, the parameters
 * and any source route are stored, and OnInitializedByNavigatingTo runs once per instance.
 * OnNavigatedFrom removes the subscription, so the handler receives bus commands only while its
 * page is shown. The generic variant resolves the facade from the container itself and holds a
 * model that subclasses can swap through UpdateModel.
 */
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Presentation.Contracts.Models;

namespace JaltaLio.Mobile.ViewModels.Base
{
    public abstract class ViewModelBase : BindableBase, IInitialize, INavigationAware, IDestructible, IInitializeAsync, IUnSubscriber
    {
        public event EventHandler UnSubscribeEvent;

        protected readonly IApplicationNavigationService _navigationService;
        protected readonly ILogService _logger;
        protected readonly ICommandsBus _commandsBus;
        protected readonly ITranslationService _translationService;
        protected readonly IApplicationPreferences _applicationPreferences;
        protected readonly IEssentialsService _essentialsService;
        protected readonly IAlertService _alertService;
        protected readonly IUserContext _userContext;

        /// <summary>
        /// Holds the route passed under ParamKey.SourceRoute; a navigation that carries no such key
        /// leaves the earlier value in place.
        /// </summary>
        protected string _sourceRoute;

        private string _title;
        private bool _isBusy;  
        private bool _isOpenMenu;
        private bool _isLoading;
        private INavigationParameters _navigationParameters;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // SetProperty returns false when the value is unchanged, so IsBusyChanged fires
                // only on a real transition; setting true twice calls it once.
                if (SetProperty(ref _isBusy, value))
                {
                    IsBusyChanged();
                }
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Becomes true after the first OnNavigatedTo has run the one-time hook.
        /// </summary>
        protected bool IsInitialized { get; private set; }

        public bool IsOpenMenu
        {
            get => _isOpenMenu;
            set => SetProperty(ref _isOpenMenu, value);
        }

        public INavigationParameters NavigationParameters
        {
            get => _navigationParameters;
            set => SetProperty(ref _navigationParameters, value);
        }

        [SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors")]
        protected ViewModelBase(IViewModelBaseFacade viewModelBaseFacade)
        {
            _navigationService = viewModelBaseFacade.NavigationService;
            _logger = viewModelBaseFacade.Logger;
            _commandsBus = viewModelBaseFacade.CommandsBus;
            _translationService = viewModelBaseFacade.TranslationService;
            _applicationPreferences = viewModelBaseFacade.ApplicationPreferences;
            _essentialsService = viewModelBaseFacade.EssentialsService;
            _alertService = viewModelBaseFacade.AlertService;
            _userContext = viewModelBaseFacade.UserContext;

            // The on-screen back button always passes true, so it always pops the current page.
            BackCommand = new AsyncCommand(() => OnBackCommandAsync(true));
        }

        public IAsyncCommand BackCommand { get; private set; }

        /// <summary>
        /// Uses the default argument, so the page is popped and false is returned; an override that
        /// skips the pop and returns true reports a different outcome to the caller.
        /// </summary>
        public async Task<bool> ExecuteHardwareBackCommand()
        {
            return await OnBackCommandAsync();
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        public virtual Task InitializeAsync(INavigationParameters parameters)
        {
            return Task.CompletedTask;
        }

        #region INavigate events

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Pairs with the subscription in OnNavigatedTo, so each arrival adds the handler once
            // and leaving removes it.
            _commandsBus.CommandsExecutedEvent -= CommandsHandler;
        }

        [SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors")]
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            _commandsBus.CommandsExecutedEvent += CommandsHandler;

            NavigationParameters = parameters;

            // TryGetValue returns false when the key is absent, so _sourceRoute is updated only
            // when a route is actually supplied.
            if (parameters.TryGetValue(ParamKey.SourceRoute.ToString(), out string sourceRoute))
            {
                _sourceRoute = sourceRoute;
            }

            // The flag is set after the hook returns, so if the hook throws, the next arrival runs
            // it again.
            if (!IsInitialized)
            {
                OnInitializedByNavigatingTo(parameters);
                IsInitialized = true;
            }
        }

        protected virtual void OnInitializedByNavigatingTo(INavigationParameters parameters)
        {
        }

        #endregion

        public virtual void Destroy()
        {
        }

        protected virtual void IsBusyChanged()
        {
        }

        protected virtual void CommandsHandler(enCommand command, object param)
        {
        }

        /// <summary>
        /// Returns the inverse of needPopNavigation: false after popping the page, true when the
        /// pop was skipped.
        /// </summary>
        protected virtual async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            if (needPopNavigation)
            {
                await _navigationService.GoBackAsync();
            }

            return !needPopNavigation;
        }

        /// <summary>
        /// When offline, clears IsBusy so a caller that set it before the check is not left busy,
        /// shows the translated alert unless showMess is false, and returns false; when connected,
        /// it only returns true.
        /// </summary>
        protected async Task<bool> CheckNetState(bool showMess = true)
        {
            if (_essentialsService.IsConnectedToInternet)
            {
                return true;
            }

            IsBusy = false;

            if (showMess)
            {
                await _alertService.ShowAsync(_translationService.Translate(TranslationConstants.csNetNotAvilable));
            }

            return false;
        }
    }

    public abstract class ViewModelBase<T> : ViewModelBase
    {
        /// <summary>
        /// Only the model is passed in, so the facade is resolved through ContainerLocator before
        /// the base constructor runs.
        /// </summary>
        protected ViewModelBase(T model) : base(Prism.Ioc.ContainerLocator.Current.Resolve<IViewModelBaseFacade>())
        {
            // The virtual hook runs from the constructor, so an override executes before the
            // derived class's constructor body and cannot rely on that class's own fields being
            // set yet.
            UpdateModelVirtual(model);
        }

        protected T Model { get; private set; }

        protected virtual void UpdateModelVirtual(T model)
        {
            Model = model;
        }

        /// <summary>
        /// Lets code in the same assembly replace the model while still going through any override
        /// of UpdateModelVirtual.
        /// </summary>
        protected internal void UpdateModel(T model)
        {
            UpdateModelVirtual(model);
        }
    }
}
