/*
 * Routes page navigation through Prism's INavigationService and shows modal popups through
 * Rg.Plugins.Popup's PopupNavigation. Forward page moves go through ExecuteNavigateAsync, which
 * runs on the main thread, maps a logical route to a navigation target and stamps a TargetRoute
 * parameter; several calls first stamp a SourceRoute taken from the current URI path. Popups are
 * built by BuildPopup, which binds them to the current page's view model unless another context is
 * given. Some popup calls return once the push finishes, some wait for a pop, and some wait for a
 * TaskCompletionSource that the popup's view model completes. Going back strips TargetRoute from
 * the parameters before calling GoBackAsync.
 */
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Exceptions;
using Rg.Plugins.Popup.Services;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.ViewModels.PopUps;
using JaltaLio.Mobile.Device.ViewModels.Service;
using JaltaLio.Mobile.Device.Views.Popups;
using JaltaLio.Mobile.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Services.Implementations
{
    internal class ApplicationNavigationService : IApplicationNavigationService
    {
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;
        private readonly INavigationRouteMappingProvider _navigationRouteMappingProvider;
        private readonly IEssentialsService _essentialsService;
        private readonly ICommandsBus _commandsBus;

        /// <summary>
        /// Yields a view model only when MainPage is a NavigationPage whose current page has a
        /// ViewModelBase binding context, and null otherwise. ToSearchSeek and ToConnectionDetail
        /// read its NavigationParameters directly, so they expect such a page to be showing.
        /// BuildPopup uses it as the fallback binding context.
        /// </summary>
        private ViewModelBase CurrentAppContext => (Xamarin.Forms.Application.Current.MainPage as NavigationPage)?.CurrentPage?.BindingContext as ViewModelBase;

        public ApplicationNavigationService(INavigationService navigationService, ILogService logger, INavigationRouteMappingProvider navigationRouteMappingProvider, IEssentialsService essentialsService, ICommandsBus commandsBus)
        {
            _navigationService = navigationService;
            _logger = logger;
            _navigationRouteMappingProvider = navigationRouteMappingProvider;
            _essentialsService = essentialsService;
            _commandsBus = commandsBus;
        }


        #region -- INavigationService implementation --

        public Task ToWriteTags() =>
            ExecuteNavigateAsync(NavigationRoutes.csWriteTagsPage);

        public Task ToWriteTagsBulk() =>
            ExecuteNavigateAsync(NavigationRoutes.csWriteTagsBulkPage);

        public Task ToWriteTagsSelectionAsync() =>
            ExecuteNavigateAsync(NavigationRoutes.csWriteTagsSelectionPage);

        /// <summary>
        /// The first-launch command is awaited before navigating, so the dashboard is not opened
        /// until the command bus call returns.
        /// </summary>
        public async Task ToDashboardAsync()
        {
            if (_essentialsService.IsFirstLaunchForCurrentVersion)
                await _commandsBus.SendCommandAsync(enCommand.FirstLaunchUpdate);

            await ExecuteNavigateAsync(NavigationRoutes.csDashboardPage);
        }

        public Task ToInventory() =>
            ExecuteNavigateAsync(NavigationRoutes.csInventoryPage);

        public Task ToRawTags() =>
            ExecuteNavigateAsync(NavigationRoutes.csRawTagsPage);

        public Task ToProducts() =>
            ExecuteNavigateAsync(NavigationRoutes.csProductsPage);

        public Task ToArchiveTagsAsync() =>
            ExecuteNavigateAsync(NavigationRoutes.csArchiveTagsPage);

        public Task ToAddToInventoryAsync(INavigationParameters parameters = null) =>
            ExecuteNavigateAsync(NavigationRoutes.csAddToInventoryPage, parameters);

        public Task ToAddUploadDetailsAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csAddUploadDetailsPage, parameters);

        public Task ToArchiveUploadDetailsAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csArchiveUploadDetailsPage, parameters);

        public Task ToSavedScans() =>
            ExecuteNavigateAsync(NavigationRoutes.csSavedScanPage);

        /// <summary>
        /// Passes the current view model's own parameters object to AddSourceRoute. When it has no
        /// SourceRoute entry, the current URI path is added to that same object rather than to a
        /// copy.
        /// </summary>
        public Task ToSearchSeek() =>
            ExecuteNavigateAsync(NavigationRoutes.csSearchSeekPage, AddSourceRoute(CurrentAppContext.NavigationParameters));

        public Task ToSearchProduct(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csSearchProductPage, AddSourceRoute(parameters));

        public Task ToConnectionDetail() =>
            ExecuteNavigateAsync(NavigationRoutes.csConnectionDetailPage, AddSourceRoute(CurrentAppContext.NavigationParameters));

        public Task ToActiveReaderSettings() =>
            ExecuteNavigateAsync(NavigationRoutes.csReaderSettingsPage);

        /// <summary>
        /// The login page gets a NavigationToLoginModel under the Model key, carrying the biometric
        /// flag, which defaults to true.
        /// </summary>
        public Task ToLogin(bool isBioAuthActive = true) =>
            ExecuteNavigateAsync(NavigationRoutes.csLoginPage, new NavigationParameters
            {
                {
                    ParamKey.Model.ToString(),
                    new Presentation.Core.Models.Navigation.NavigationToLoginModel(isBioAuthActive)
                }
            });

        public Task ToSelectVendor() =>
            ExecuteNavigateAsync(NavigationRoutes.csSelectVendorPage);

        public Task ToRoadShowSearchPage() =>
            ExecuteNavigateAsync(NavigationRoutes.csRoadShowSearchPage);

        public Task ToSettings(INavigationParameters parameters = null) =>
            ExecuteNavigateAsync(NavigationRoutes.csSettingsPage, AddSourceRoute(parameters));

        /// <summary>
        /// If the orders list page already sits in the current navigation path, this goes back to
        /// it with relative "../" segments instead of pushing another copy. Otherwise it falls
        /// through to a normal forward navigation.
        /// </summary>
        public Task ToTransferOrdersListPageAsync(INavigationParameters parameters)
        {
            string currentUriPath = _navigationService.GetNavigationUriPath();
            string targetUri = _navigationRouteMappingProvider.GetNavigationTargetByRoute(NavigationRoutes.csOrdersListPage);

            // This is a substring test. The exact segment match below decides whether the
            // back-navigation branch is really taken.
            if (currentUriPath.Contains(targetUri))
            {
                string[] currntUriPathArray = currentUriPath.Split('/');

                // Find returns a segment equal to the target or null, and IndexOf then gives the
                // first matching position, or -1 when no segment matches exactly. The earliest
                // copy of the page in the path is the one returned to.
                int ind = System.Array.IndexOf(currntUriPathArray, currntUriPathArray.ToList().Find(x =>
                 x == targetUri));

                // A match at index 0, the root segment, or no match at all falls through to
                // forward navigation.
                if (ind > 0)
                {
                    // One "../" for each segment after the target. For the path "A/B/C/D" with
                    // target "B" at index 1, the count is 4 - 1 - 1 = 2, giving "../../", which
                    // removes C and D and leaves B on top.
                    var isrt = string.Concat(Enumerable.Repeat("../", currntUriPathArray.Length - ind - 1));
                    // Go Back!
                    return _navigationService.NavigateAsync(isrt, parameters, animated: false);
                }
            }
            // Takes the normal mapped route, so TargetRoute is stamped as well.
            return ExecuteNavigateAsync(NavigationRoutes.csOrdersListPage, parameters);
        }

        public Task ToTransferOrdersCreatePageAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csOrdersCreatePage, parameters);

        public Task ToTransferOrdersDetailPageAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csTransferOrdersDetailPage, parameters);

        public Task ToSaleOrdersDetailPageAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csSaleOrdersDetailPage, parameters);

        public Task ToPurchaseOrdersDetailPageAsync(NavigationParameters parameters) =>
                    ExecuteNavigateAsync(NavigationRoutes.csPurchaseOrdersDetailPage, parameters);

        public Task ToOrdersSelectProductsPageAsync(INavigationParameters parameters) =>
            ExecuteNavigateAsync(NavigationRoutes.csOrdersSelectProductPage, parameters);

        public Task ToTransferOrdersScanProductsPageAsync(INavigationParameters parameters) =>
                   ExecuteNavigateAsync(NavigationRoutes.csTransferOrdersScanProductPage, parameters);

        public Task ToTransferOrdersVerifyProductsPageAsync(INavigationParameters parameters) =>
          ExecuteNavigateAsync(NavigationRoutes.csTransferOrdersVerifyProductPage, parameters);

        public Task ToTransferOrdersScanVerifyProductsPageAsync(INavigationParameters parameters) =>
          ExecuteNavigateAsync(NavigationRoutes.csTransferOrdersScanVerifyProductPage, parameters);

        public Task ToTransferNewOrdersScanVerifyProductsPageAsync(INavigationParameters parameters) =>
          ExecuteNavigateAsync(NavigationRoutes.csTransferNewOrdersScanVerifyProductPage, parameters);

        public Task ToPurchaseOrdersScanVerifyProductsPageAsync(INavigationParameters parameters) =>
          ExecuteNavigateAsync(NavigationRoutes.csPurchaseOrdersScanVerifyProductPage, parameters);
        #endregion


        public Task GoBackAsync(INavigationParameters parameters = null) =>
            ExecuteNavigateBackAsync(parameters);

        /// <summary>
        /// With isAbsoluteRoute set, the route is handed to Prism unmapped, and AddTargetRoute
        /// resolves it back to a logical route for the TargetRoute parameter.
        /// </summary>
        public Task NavigateAsync(string route, INavigationParameters parameters = null) =>
            ExecuteNavigateAsync(route, parameters, true);


        #region -- IApplicationNavigationService implementation --

        /// <summary>
        /// Completes only after a popup is popped, through ShowBlockingPopup, not when the push
        /// finishes.
        /// </summary>
        public Task ShowDataLoadingPopup(string title, bool loadInventory = false)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csDataLoadingPopup);

            return ShowBlockingPopup<DataLoadingPopup>(true, new DataLoadingPopupViewModel(title, loadInventory));
        }

        /// <summary>
        /// The returned value is whatever the popup's view model sets on the source; the task stays
        /// pending until it does.
        /// </summary>
        public async Task<bool> ShowInventoryAuditPopup()
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csInventoryAuditPopup);

            var taskCompletionSource = new TaskCompletionSource<bool>();

            var popup = BuildPopup<InventoryAuditPopup>(true,
                new InventoryAuditPopupViewModel(taskCompletionSource));

            await PopupNavigation.Instance.PushAsync(popup);

            return await taskCompletionSource.Task;
        }

        public Task ShowWriteTagsPopup()
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csWriteTagsPopup);

            return ShowBlockingPopup<WriteTagsPopup>();
        }

        /// <summary>
        /// Bound to the current page's view model by BuildPopup's defaults, and returns as soon as
        /// the push completes.
        /// </summary>
        public Task ShowRoadModeSelectorControlPopup()
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csRoadModeSelectorControl);

            var popup = BuildPopup<RoadModeSelectorControl>();

            return PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// A current page view model deriving from ViewModelLocationBase takes priority over the
        /// passed context. A context that is not a ViewModelBase becomes null after the cast, so
        /// BuildPopup falls back to CurrentAppContext.
        /// </summary>
        public Task ShowLocationsPopup(INavigatedAware context = null)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csLocationPopUp);

            INavigatedAware popupContext = context;

            if (CurrentAppContext is ViewModelLocationBase baseViewModel)
                popupContext = baseViewModel;

            // Waits until a popup is popped before completing.
            return ShowBlockingPopup<LocationPopUp>(true, popupContext as ViewModelBase);
        }

        /// <summary>
        /// The scan-session date goes to the view model, and the answer comes back through the
        /// completion source.
        /// </summary>
        public async Task<bool> ShowResumeScanSessionPopup(DateTime date)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csResumeScanSessionPopup);

            var taskCompletionSource = new TaskCompletionSource<bool>();

            var popup = BuildPopup<ResumeScanSessionPopup>(true,
                new ResumeScanSessionPopupViewModel(date, taskCompletionSource));

            await PopupNavigation.Instance.PushAsync(popup);

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// Unlike ShowLocationsPopup, the given context is always used when it is a ViewModelBase,
        /// and the task completes once the push completes.
        /// </summary>
        public Task ShowLocationsPopupByContext(INavigatedAware context)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csLocationPopUp);

            var popup = BuildPopup<LocationPopUp>(true, context as ViewModelBase);

            return PopupNavigation.Instance.PushAsync(popup);
        }

        public Task ShowOrderStatusesPopup(INavigatedAware context)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csOrderStatusesPopUp);

            var popup = BuildPopup<OrderStatusesPopUp>(true, context as ViewModelBase);

            return PopupNavigation.Instance.PushAsync(popup);
        }

        public Task ShowTagTypesPopup(INavigatedAware context)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csTagTypesPopUp);

            var popup = BuildPopup<ScannedTagsTypesSelectionPopUp>(true, context as ViewModelBase);

            return PopupNavigation.Instance.PushAsync(popup);
        }

        public Task ShowTagSortingPopup(INavigatedAware context)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csTagTypesPopUp);

            var popup = BuildPopup<ScannedTagsSortingPopUp>(true, context as ViewModelBase);

            return PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// Every text argument except the message defaults to empty, and the commands are passed as
        /// given, possibly null. The returned task waits for a pop.
        /// </summary>
        public Task ShowWarningPopUpAsync(
            string message,
            string title = "",
            string subMessage = "",
            string description = "",
            string preTitle = "",
            string okButtonTitle = "",
            string noButtonTitle = "",
            ICommand yesCommand = null,
            ICommand noCommand = null,
            WarningPopUpType popUpType = WarningPopUpType.Default,
            WarningPopUpButtonsOrientation buttonsOrientation = WarningPopUpButtonsOrientation.Vertical)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csWarningPopUp);

            return ShowBlockingPopup<WarningPopUp>(true,
                new WarningPopUpViewModel(message, title, subMessage, description, preTitle, okButtonTitle, noButtonTitle,
                yesCommand, noCommand, popUpType, buttonsOrientation));
        }

        /// <summary>
        /// Reuses WarningPopUp with the Error type, horizontal buttons, empty texts and no
        /// commands. It does not wait for the popup to close.
        /// </summary>
        public Task ShowErrorPopUpAsync(string message)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csErrorPopUp);

            return PopupNavigation.Instance.PushAsync(BuildPopup<WarningPopUp>(true,
                new WarningPopUpViewModel(message, "", "", "", "", "", "", null, null, WarningPopUpType.Error, WarningPopUpButtonsOrientation.Horizontal)));
        }

        public Task ShowInfoPopUpAsync(
            string title,
            IList<string> subTitles,
            string description,
            IList<string> subDescriptions)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csInfoPopUp);

            return PopupNavigation.Instance.PushAsync(BuildPopup<InfoPopUp>(true,
                new InfoPopUpViewModel(title, subTitles, description, subDescriptions)));
        }

        /// <summary>
        /// excessedTags is optional and is handed to the view model as given, possibly null.
        /// </summary>
        public Task ShowOrderTagsPopUpAsync(
            OrderProductItemModel model,
            OrderPlacementType transferOrderType,
            JaltaLio.Constant.Enums.OrderType orderType,
            JaltaLio.Constant.Enums.Orders.OrderStatus orderStatus,
            IList<string> excessedTags = null)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csInfoPopUp);

            return PopupNavigation.Instance.PushAsync((BuildPopup<OrderItemTagsPopUp>(true,
                new OrderItemTagsPopUpViewModel(model, transferOrderType, orderType, orderStatus, excessedTags))));
        }

        /// <summary>
        /// The edited settings come back through the completion source that the view model is
        /// given, after the push has finished.
        /// </summary>
        public async Task<ScanReaderSettings> ShowScanReaderSettingsPopUpAsync(ScanReaderSettings scanReaderSettings)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csScanReaderSettingsPopUp);

            var tsc = new TaskCompletionSource<ScanReaderSettings>();

            var popup = BuildPopup<ScanReaderSettingsPopUp>(true,
                new ScanReaderSettingsPopUpViewModel(scanReaderSettings, tsc));

            await PopupNavigation.Instance.PushAsync(popup);

            return await tsc.Task;
        }

        /// <summary>
        /// The parameters are set on the popup page itself after it is bound to the current page's
        /// view model; null is allowed.
        /// </summary>
        public Task ShowMenuPopup(INavigationParameters parameters = null)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csPopupAppMenu);

            var popup = BuildPopup<PopupAppMenu>();

            popup.NavigationParameters = parameters;

            return PopupNavigation.Instance.PushAsync(popup);
        }

        public async Task<OrderFilterModel> ShowOrdersFilterPopUpAsync(OrderFilterModel model)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csOrdersFilterPopUp);

            var taskCompletionSource = new TaskCompletionSource<OrderFilterModel>();

            var popup = BuildPopup<OrderFilterPopUp>(true,
                new OrderFilterPopUpViewModel(model, taskCompletionSource));

            await PopupNavigation.Instance.PushAsync(popup);

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// BuildPopup still binds the current page's view model first. SetModel then receives the
        /// item and the completion source, so the count is returned from the page rather than from
        /// a dedicated view model.
        /// </summary>
        public async Task<int> ShowProductItemsCounEditPopUpAsync(OrderProductItemModel model)
        {
            _logger.LogInformation(LoggingMessages.Information.csNavigateTo, NavigationRoutes.csProductItemsCounEditPopUp);

            var taskCompletionSource = new TaskCompletionSource<int>();

            var popup = BuildPopup<ProductItemsCounEditPopUp>();
            popup.SetModel(model, taskCompletionSource);

            await PopupNavigation.Instance.PushAsync(popup);

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// Pops only the top popup, with animation, and does nothing when the stack is empty. A
        /// stack-invalid exception from the pop is logged rather than propagated.
        /// </summary>
        public async Task HidePopup()
        {
            try
            {
                _logger.LogInformation(LoggingMessages.Information.csNavigateBack);

                var popupStack = PopupNavigation.Instance.PopupStack;

                if (popupStack.Any())
                    await PopupNavigation.Instance.PopAsync(true);
            }
            catch (RGPopupStackInvalidException ex)
            {
                _logger.LogInformation(ex, LoggingMessages.Information.csAttemptToPopupFromEmptyNavigationStack);
            }
        }

        /// <summary>
        /// Removes every popup without animation. An empty stack is skipped, and a stack-invalid
        /// exception is logged.
        /// </summary>
        public async Task HideAllPopups()
        {
            try
            {
                _logger.LogInformation(LoggingMessages.Information.csNavigateBack);

                var popupStack = PopupNavigation.Instance.PopupStack;

                if (popupStack.Any())
                    await PopupNavigation.Instance.PopAllAsync(false);
            }
            catch (RGPopupStackInvalidException ex)
            {
                _logger.LogInformation(ex, LoggingMessages.Information.csAttemptToPopupAllFromEmptyNavigationStack);
            }
        }

        #endregion -- IApplicationNavigationService implementation --


        #region -- Private helpers --

        /// <summary>
        /// Push a popup and wait for a pop. The wait ends on the first Popped event raised after
        /// subscription, which PopupNavigation raises for whichever popup is popped.
        /// </summary>
        private async Task ShowBlockingPopup<T>(bool needContext = true, BindableBase context = null)
            where T : Rg.Plugins.Popup.Pages.PopupPage, new()
        {
            // Used only as a signal; the result is always null.
            var tcs = new TaskCompletionSource<object>();

            var popup = BuildPopup<T>(needContext, context);

            // The handler unsubscribes itself, so it runs once per call. TrySetResult also
            // tolerates a second completion without throwing.
            void OnPopupClosed(object sender, Rg.Plugins.Popup.Events.PopupNavigationEventArgs e)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.Popped -= OnPopupClosed;
                tcs.TrySetResult(null);
            }

            // Subscribing before the push ensures a pop that happens while the push is being
            // awaited still ends the wait.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.Popped += OnPopupClosed;

            await PopupNavigation.Instance.PushAsync(popup);

            await tcs.Task;
        }

        /// <summary>
        /// The new() constraint lets each popup page type be created directly. With needContext
        /// false, the page keeps whatever binding context its constructor set. With a null context
        /// it takes CurrentAppContext, which may itself be null.
        /// </summary>
        private T BuildPopup<T>(bool needContext = true, BindableBase context = null) where T : Rg.Plugins.Popup.Pages.PopupPage, new()
        {
            var popup = new T();

            if (needContext)
                popup.BindingContext = context ?? CurrentAppContext;

            return popup;
        }

        /// <summary>
        /// All forward navigation ends here. The lambda catches every exception and logs it with
        /// the method name, so navigation failures are not rethrown to callers. Logical routes are
        /// mapped to targets unless isAbsoluteRoute is set, while AddTargetRoute always receives
        /// the unmapped route.
        /// </summary>
        private Task ExecuteNavigateAsync(string route, INavigationParameters parameters = null, bool isAbsoluteRoute = false)
            => _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                try
                {
                    // The message without parameters is used only when parameters is null.
                    _logger.LogInformation(parameters == null ? LoggingMessages.Information.csNavigateTo : LoggingMessages.Information.csNavigateToWithParams,
                        route, parameters);

                    await _navigationService.NavigateAsync(
                    isAbsoluteRoute ? route : _navigationRouteMappingProvider.GetNavigationTargetByRoute(route),
                    AddTargetRoute(route, parameters));
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, LoggingMessages.Error.csErrorDuringNavigation, "ExecuteNavigateAsync");
                }
            });

        /// <summary>
        /// Unlike forward navigation, this is neither marshalled to the main thread nor wrapped in
        /// a try block. Null parameters are passed to GoBackAsync unchanged.
        /// </summary>
        private Task ExecuteNavigateBackAsync(INavigationParameters parameters = null)
        {
            _logger.LogInformation(parameters == null
                ? LoggingMessages.Information.csNavigateBack
                : LoggingMessages.Information.csNavigateBackWithParams, parameters);

            if (parameters != null)
            {
                // Only the presence of the key matters; the value read out is not used. Removal
                // builds a new parameters object, so the caller's instance keeps its entry.
                if (parameters.TryGetValue(ParamKey.TargetRoute.ToString(), out string targetRoute))
                {
                    parameters = RemoveKeyFromParameters(parameters, ParamKey.TargetRoute);
                }
            }

            return _navigationService.GoBackAsync(parameters);
        }

        /// <summary>
        /// Makes sure SourceRoute is set. With no entry, the current URI path is added to the given
        /// object. An entry shorter than the current path is replaced. Otherwise, if a TargetRoute
        /// is present, the mapped target may be appended to the existing source. Any exception is
        /// logged and the parameters built so far are returned.
        /// </summary>
        private INavigationParameters AddSourceRoute(INavigationParameters parameters = null)
        {
            if (parameters == null)
                parameters = new NavigationParameters();

            try
            {
                // Empty when the path cannot be read. Then no existing entry is ever shorter, so
                // existing entries are kept, and a missing one is added as empty.
                string uriPath = GetNavigationUriPath();

                if (parameters.TryGetValue(ParamKey.SourceRoute.ToString(), out string sourceRoute))
                {
                    // Compares lengths only. An entry "A/B" (3 characters) against a current path
                    // "A/B/C" (5) is replaced with "A/B/C".
                    if (sourceRoute.Length < uriPath.Length)
                    {
                        parameters = RemoveKeyFromParameters(parameters, ParamKey.SourceRoute);

                        parameters.Add(ParamKey.SourceRoute.ToString(), uriPath);
                    }
                    else if (parameters.TryGetValue(ParamKey.TargetRoute.ToString(), out string targetRoute))
                    {
                        string targetUri = _navigationRouteMappingProvider.GetNavigationTargetByRoute(targetRoute);

                        // Containment is tested with the logical route name, while the mapped
                        // target from the provider is what gets appended.
                        if (!sourceRoute.Contains(targetRoute))
                        {
                            sourceRoute = System.IO.Path.Combine(sourceRoute, targetUri);

                            parameters = RemoveKeyFromParameters(parameters, ParamKey.SourceRoute);

                            parameters.Add(ParamKey.SourceRoute.ToString(), sourceRoute);
                        }
                    }
                }
                else
                    parameters.Add(ParamKey.SourceRoute.ToString(), uriPath);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message, "AddSourceRoute");
            }

            return parameters;
        }

        /// <summary>
        /// Any exception from Prism is swallowed and an empty string is returned, so callers never
        /// see a failure here.
        /// </summary>
        private string GetNavigationUriPath()
        {
            try
            {
                return _navigationService.GetNavigationUriPath();
            }
            catch (Exception)
            { }
            return string.Empty;
        }

        /// <summary>
        /// A route containing '/' is treated as a URI path, as passed by NavigateAsync, and is
        /// resolved back to a logical route through the mapping provider. Any earlier TargetRoute
        /// is always removed, so the result is always a fresh copy. A new TargetRoute is added only
        /// when the resolved route is non-empty.
        /// </summary>
        private INavigationParameters AddTargetRoute(string route, INavigationParameters parameters)
        {
            if (parameters == null)
                parameters = new NavigationParameters();

            if (route.Contains('/'))
            {
                // When SourceRoute equals the destination path exactly, it is cut to the part
                // before the last '/'. For "A/B/C" it becomes "A/B", so the source no longer names
                // the page being opened.
                if (parameters.TryGetValue(ParamKey.SourceRoute.ToString(), out string sourceRoute) && sourceRoute == route)
                {
                    string directoryUr = sourceRoute.Substring(0, sourceRoute.LastIndexOf('/'));

                    parameters = RemoveKeyFromParameters(parameters, ParamKey.SourceRoute);

                    parameters.Add(ParamKey.SourceRoute.ToString(), directoryUr);
                }
                route = _navigationRouteMappingProvider.GetNavigationRouteByUriPath(route);
            }
            parameters = RemoveKeyFromParameters(parameters, ParamKey.TargetRoute);

            if (!string.IsNullOrEmpty(route))
                parameters.Add(ParamKey.TargetRoute.ToString(), route);

            return parameters;
        }

        /// <summary>
        /// Copies every entry except the given key into a new NavigationParameters and returns it,
        /// leaving the input object unchanged. Keys are compared with the enum's name string, and a
        /// missing key just yields a plain copy.
        /// </summary>
        private static INavigationParameters RemoveKeyFromParameters(INavigationParameters parameters, ParamKey paramKey)
        {
            INavigationParameters newParameters = new NavigationParameters();

            parameters.Where(x => x.Key != paramKey.ToString()).ForEach(x =>
            {
                newParameters.Add(x.Key, x.Value);
            });

            parameters = newParameters;

            return parameters;
        }

        #endregion -- Private helpers --
    }
}
