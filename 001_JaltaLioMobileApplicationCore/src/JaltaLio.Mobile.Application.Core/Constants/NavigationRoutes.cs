/*
 * Defines string route keys for pages, popups and one control. Each value is the constant's own
 * name without the cs prefix, so csLoginPage and the text "LoginPage" point at the same route.
 * Pages and popups share one flat list, told apart only by the Page, Popup or PopUp ending of each
 * name.
 */
namespace JaltaLio.Mobile.Application.Core.Constants
{
    /// <summary>
    /// Being constants, these values are copied into every assembly that reads them at compile
    /// time, so changing one needs those assemblies rebuilt before they see the new text.
    /// </summary>
    public static class NavigationRoutes
    {
        public const string csAddToInventoryPage = "AddToInventoryPage";
        public const string csAddUploadDetailsPage = "AddUploadDetailsPage";
        public const string csArchiveTagsPage = "ArchiveTagsPage";
        public const string csArchiveUploadDetailsPage = "ArchiveUploadDetailsPage";
        public const string csConnectionDetailPage = "ConnectionDetailPage";
        public const string csDashboardPage = "DashboardPage";
        /// <summary>
        /// Popup names end in both "Popup" and "PopUp"; C# string equality is case-sensitive, so
        /// the exact casing of each value is part of the key.
        /// </summary>
        public const string csDataLoadingPopup = "DataLoadingPopup";
        public const string csErrorPopUp = "ErrorPopUp";
        public const string csInfoPopUp = "InfoPopUp";
        public const string csInventoryAuditPopup = "InventoryAuditPopup";
        public const string csInventoryPage = "InventoryPage";
        public const string csLocationPopUp = "LocationPopUp";
        public const string csLoginPage = "LoginPage";
        public const string csOrderStatusesPopUp = "OrderStatusesPopUp";
        public const string csOrdersCreatePage = "OrdersCreatePage";
        public const string csOrdersFilterPopUp = "OrdersFilterPopUp";
        public const string csOrdersListPage = "OrdersListPage";
        public const string csOrdersSelectProductPage = "OrdersSelectProductPage";
        public const string csPopupAppMenu = "PopupAppMenu";
        public const string csProductItemsCounEditPopUp = "ProductItemsCounEditPopUp";
        public const string csProductsPage = "ProductsPage";
        public const string csPurchaseOrdersDetailPage = "PurchaseOrdersDetailPage";
        public const string csPurchaseOrdersScanVerifyProductPage = "PurchaseOrdersScanVerifyProductPage";
        public const string csRawTagsPage = "RawTagsPage";
        public const string csReaderSettingsPage = "ReaderSettingsPage";
        public const string csResumeScanSessionPopup = "ResumeScanSessionPopup";
        /// <summary>
        /// The one entry ending in Control rather than Page or a popup ending.
        /// </summary>
        public const string csRoadModeSelectorControl = "RoadModeSelectorControl";
        public const string csRoadShowSearchPage = "RoadShowSearchPage";
        public const string csSaleOrdersDetailPage = "SaleOrdersDetailPage";
        public const string csSavedScanPage = "SavedScanPage";
        public const string csScanReaderSettingsPopUp = "ScanReaderSettingsPopUp";
        public const string csSearchProductPage = "SearchProductPage";
        public const string csSearchSeekPage = "SearchSeekPage";
        public const string csSelectVendorPage = "SelectVendorPage";
        public const string csSettingsPage = "SettingsPage";
        public const string csTagTypesPopUp = "TagTypesPopUp";
        public const string csTransferNewOrdersScanVerifyProductPage = "TransferNewOrdersScanVerifyProductPage";
        public const string csTransferOrdersDetailPage = "TransferOrdersDetailPage";
        public const string csTransferOrdersScanProductPage = "TransferOrdersScanProductPage";
        public const string csTransferOrdersScanVerifyProductPage = "TransferOrdersScanVerifyProductPage";
        public const string csTransferOrdersVerifyProductPage = "TransferOrdersVerifyProductPage";
        public const string csWarningPopUp = "WarningPopUp";
        public const string csWriteTagsBulkPage = "WriteTagsBulkPage";
        public const string csWriteTagsPage = "WriteTagsPage";
        public const string csWriteTagsPopup = "WriteTagsPopup";
        /// <summary>
        /// csWriteTagsPage, csWriteTagsPopup, csWriteTagsBulkPage and this one share a prefix but
        /// are four separate keys.
        /// </summary>
        public const string csWriteTagsSelectionPage = "WriteTagsSelectionPage";
    }
}
