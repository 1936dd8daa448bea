/*
 * Declares the app's navigation calls on top of Prism: going back, navigating by route, one named
 * method per screen, showing popups and hiding them. Most screen methods take Prism
 * INavigationParameters to carry data to the target. A few popups return a result: a bool, edited
 * reader settings, an order filter or an int count.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// App Navigation Service
    /// </summary>
    public interface IApplicationNavigationService
    {
        /// <summary>
        /// parameters defaults to null, so callers can go back without passing data.
        /// </summary>
        Task GoBackAsync(INavigationParameters parameters = null);

        /// <summary>
        /// route is a plain string, and parameters again default to null.
        /// </summary>
        Task NavigateAsync(string route, INavigationParameters parameters = null);

        Task ToWriteTags();

        Task ToWriteTagsBulk();

        Task ToWriteTagsSelectionAsync();

        Task ToDashboardAsync();

        Task ToInventory();

        Task ToRawTags();

        Task ToProducts();

        Task ToArchiveTagsAsync();

        /// <summary>
        /// parameters is optional here, while the related upload-details methods below require it.
        /// </summary>
        Task ToAddToInventoryAsync(INavigationParameters parameters = null);

        /// <summary>
        /// Unlike ToAddToInventoryAsync, these take parameters with no default, so a value must be
        /// supplied.
        /// </summary>
        Task ToAddUploadDetailsAsync(INavigationParameters parameters);

        Task ToArchiveUploadDetailsAsync(INavigationParameters parameters);

        Task ToSearchSeek();

        Task ToSearchProduct(INavigationParameters parameters);

        Task ToConnectionDetail();

        Task ToActiveReaderSettings();

        Task ToSavedScans();

        /// <summary>
        /// Callers that omit the flag pass true.
        /// </summary>
        Task ToLogin(bool isBioAuthActive = true);

        Task ToSelectVendor();

        Task ToRoadShowSearchPage();

        Task ToSettings(INavigationParameters parameters = null);

        Task ToTransferOrdersListPageAsync(INavigationParameters parameters);

        Task ToTransferOrdersCreatePageAsync(INavigationParameters parameters);

        Task ToTransferOrdersDetailPageAsync(INavigationParameters parameters);

        Task ToSaleOrdersDetailPageAsync(INavigationParameters parameters);

        /// <summary>
        /// Takes the concrete NavigationParameters class rather than the INavigationParameters
        /// interface used by the methods around it, so a value typed as the interface must be cast
        /// first.
        /// </summary>
        Task ToPurchaseOrdersDetailPageAsync(NavigationParameters navigationParameters);

        Task ToOrdersSelectProductsPageAsync(INavigationParameters parameters);

        Task ToTransferOrdersScanProductsPageAsync(INavigationParameters parameters);

        Task ToTransferOrdersVerifyProductsPageAsync(INavigationParameters parameters);

        Task ToTransferOrdersScanVerifyProductsPageAsync(INavigationParameters parameters);

        Task ToTransferNewOrdersScanVerifyProductsPageAsync(INavigationParameters parameters);

        Task ToPurchaseOrdersScanVerifyProductsPageAsync(INavigationParameters parameters);

        /// <summary>
        /// loadInventory defaults to false.
        /// </summary>
        Task ShowDataLoadingPopup(string title, bool loadInventory = false);

        /// <summary>
        /// Inventoy Audit
        /// </summary>
        /// <returns>True if inventory audit was completed successfully</returns>
        Task<bool> ShowInventoryAuditPopup();

        Task ShowWriteTagsPopup();

        Task ShowRoadModeSelectorControlPopup();

        /// <summary>
        /// context is optional here, while ShowLocationsPopupByContext requires one.
        /// </summary>
        Task ShowLocationsPopup(INavigatedAware context = null);

        Task ShowLocationsPopupByContext(INavigatedAware context);

        /// <summary>
        /// Resume Session
        /// </summary>
        /// <returns>True if session resumed</returns>
        Task<bool> ShowResumeScanSessionPopup(System.DateTime date);

        /// <summary>
        /// Each of these popups takes a Prism INavigatedAware context with no default.
        /// </summary>
        Task ShowOrderStatusesPopup(INavigatedAware context);

        Task ShowTagTypesPopup(INavigatedAware context);

        Task ShowTagSortingPopup(INavigatedAware context);

        Task ShowMenuPopup(INavigationParameters parameters = null);

        /// <summary>
        /// Every text argument defaults to an empty string rather than null. Both commands default
        /// to null, the type to Default and the orientation to Vertical.
        /// </summary>
        Task ShowWarningPopUpAsync(
        string message,
        string title = "",
        string subMessage = "",
        string description = "",
        string preTitle = "",
        string okButtonTitle = "",
        string noButtonTitle = "",
        ICommand yesCommand = null,
        ICommand noCommand = null,
        Core.Enums.WarningPopUpType popUpType = Core.Enums.WarningPopUpType.Default,
        Core.Enums.WarningPopUpButtonsOrientation buttonsOrientation = Core.Enums.WarningPopUpButtonsOrientation.Vertical);

        Task ShowErrorPopUpAsync(string message);

        /// <summary>
        /// Takes one title and one description, each with a list of sub-entries.
        /// </summary>
        Task ShowInfoPopUpAsync(
        string title,
        System.Collections.Generic.IList<string> subTitles,
        string description,
        System.Collections.Generic.IList<string> subDescriptions);

        /// <summary>
        /// excessedTags is optional and defaults to null. The placement type and the order type are
        /// separate enums from different namespaces, and both must be given.
        /// </summary>
        Task ShowOrderTagsPopUpAsync(Core.Models.Orders.OrderProductItemModel model, Core.Enums.Orders.OrderPlacementType transferOrderType, JaltaLio.Constant.Enums.OrderType orderType, JaltaLio.Constant.Enums.Orders.OrderStatus orderStatus, System.Collections.Generic.IList<string> excessedTags = null);
        /// <summary>
        /// Takes the current settings and returns a ScanReaderSettings value.
        /// </summary>
        Task<Core.Models.Settings.ScanReaderSettings> ShowScanReaderSettingsPopUpAsync(Core.Models.Settings.ScanReaderSettings model);

        /// <summary>
        /// Takes the current filter and returns an OrderFilterModel.
        /// </summary>
        Task<Core.Models.Orders.OrderFilterModel> ShowOrdersFilterPopUpAsync(Core.Models.Orders.OrderFilterModel model);

        /// <summary>
        /// Returns an int for the given order product item.
        /// </summary>
        Task<int> ShowProductItemsCounEditPopUpAsync(Core.Models.Orders.OrderProductItemModel model);

        /// <summary>
        /// HidePopup and HideAllPopups take no arguments and are separate calls.
        /// </summary>
        Task HidePopup();

        Task HideAllPopups();
    }
}
