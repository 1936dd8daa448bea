/*
 * Translates the application's route constants into Prism navigation targets and maps a navigation
 * path back to its route. The constructor fills a fixed dictionary. GetNavigationTargetByRoute
 * looks up a key and throws for unknown routes. GetNavigationRouteByUriPath searches the values by
 * the last segment of a path and returns an empty string when nothing matches.
 */
using System;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using System.IO;
using System.Linq;

namespace JaltaLio.Mobile.Device.Providers
{
    public class NavigationRouteMappingProvider : INavigationRouteMappingProvider
    {
        #region -- Private properties --

        /// <summary>
        /// Keys are route constants and values are navigation targets. If the same key were added
        /// twice, Dictionary.Add would throw and the constructor would fail.
        /// </summary>
        private readonly IDictionary<string, string> _navigationMapping = new Dictionary<string, string>();
        
        #endregion
        
        #region -- Public methods --

        public NavigationRouteMappingProvider()
        {
            // A leading slash makes the navigation absolute in Prism, which replaces the stack
            // with a NavigationPage that holds the page. LoginPage, DashboardPage and
            // SelectVendorPage are the three entries that do this.
            _navigationMapping.Add(NavigationRoutes.csLoginPage, "/NavigationPage/LoginPage");
            // A bare page name is relative navigation, which pushes the page onto the current
            // stack.
            _navigationMapping.Add(NavigationRoutes.csWriteTagsPage, "WriteTagsPage");
            _navigationMapping.Add(NavigationRoutes.csWriteTagsBulkPage, "WriteBulkTagsPage");
            _navigationMapping.Add(NavigationRoutes.csWriteTagsSelectionPage, "WriteTagsSelectionPage");
            _navigationMapping.Add(NavigationRoutes.csDashboardPage, "/NavigationPage/DashboardPage");
            _navigationMapping.Add(NavigationRoutes.csInventoryPage, "InventoryPage");
            _navigationMapping.Add(NavigationRoutes.csRawTagsPage, "RawTagsPage");
            _navigationMapping.Add(NavigationRoutes.csProductsPage, "ProductsPage");
            _navigationMapping.Add(NavigationRoutes.csSavedScanPage, "SavedScanPage");
            _navigationMapping.Add(NavigationRoutes.csSearchSeekPage, "SearchSeekPage");
            _navigationMapping.Add(NavigationRoutes.csSearchProductPage, "SearchProductPage");
            _navigationMapping.Add(NavigationRoutes.csConnectionDetailPage, "ConnectionDetailPage");
            _navigationMapping.Add(NavigationRoutes.csReaderSettingsPage, "ReaderSettingsPage");
            _navigationMapping.Add(NavigationRoutes.csSelectVendorPage, "/NavigationPage/SelectVendorPage");
            _navigationMapping.Add(NavigationRoutes.csRoadShowSearchPage, "RoadShowSearchPage");
            _navigationMapping.Add(NavigationRoutes.csSettingsPage, "SettingsPage");
            _navigationMapping.Add(NavigationRoutes.csOrdersListPage, "OrdersListPage");
            _navigationMapping.Add(NavigationRoutes.csOrdersCreatePage, "OrdersCreatePage");
            _navigationMapping.Add(NavigationRoutes.csTransferOrdersDetailPage, "TransferOrdersDetailPage");
            _navigationMapping.Add(NavigationRoutes.csSaleOrdersDetailPage, "SaleOrdersDetailPage");
            // Values do not always match their constant names; here the purchase order detail
            // route maps to "PurchaseOrderDetailPage" in the singular.
            _navigationMapping.Add(NavigationRoutes.csPurchaseOrdersDetailPage, "PurchaseOrderDetailPage");
            _navigationMapping.Add(NavigationRoutes.csOrdersSelectProductPage, "OrdersSelectProductPage");
            // Transfer-order constants map to values without the "Transfer" prefix, and the
            // reverse lookup must be given these values, not the constant names.
            _navigationMapping.Add(NavigationRoutes.csTransferOrdersScanProductPage, "OrdersScanProductsPage");
            _navigationMapping.Add(NavigationRoutes.csTransferOrdersVerifyProductPage, "OrdersVerifyProductPage");
            _navigationMapping.Add(NavigationRoutes.csTransferOrdersScanVerifyProductPage, "OrdersScanVerifyProductsPage");
            _navigationMapping.Add(NavigationRoutes.csPurchaseOrdersScanVerifyProductPage, "PurchaseOrdersScanVerifyProductsPage");
            _navigationMapping.Add(NavigationRoutes.csTransferNewOrdersScanVerifyProductPage, "NewOrdersScanVerifyProductsPage");
            _navigationMapping.Add(NavigationRoutes.csAddToInventoryPage, "AddToInventoryPage");
            _navigationMapping.Add(NavigationRoutes.csAddUploadDetailsPage, "AddUploadDetailsPage");
            _navigationMapping.Add(NavigationRoutes.csArchiveTagsPage, "ArchiveTagsPage");
            _navigationMapping.Add(NavigationRoutes.csArchiveUploadDetailsPage, "ArchiveUploadDetailsPage");
        }
        
        /// <summary>
        /// An unregistered route throws an ArgumentException whose message names the route.
        /// </summary>
        public string GetNavigationTargetByRoute(string route)
        {
            if (_navigationMapping.ContainsKey(route))
            {
                return _navigationMapping[route];
            }
            
            throw new ArgumentException($"Route:{route} is not registered in NavigationRouteMappingProvider");
        }

        public string GetNavigationRouteByUriPath(string uri)
        {
            // Only the last path segment is compared. For example, "NavigationPage/InventoryPage"
            // becomes "InventoryPage", which matches the value stored under the inventory route
            // constant. A null uri gives a null file name, which matches no value.
            var fileName = Path.GetFileName(uri);
            // With no match, FirstOrDefault yields a default pair whose Key is null, so the ??
            // returns an empty string. When values repeat, the first match in enumeration order
            // wins.
            return _navigationMapping.FirstOrDefault(x => x.Value == fileName)
                .Key ?? string.Empty;
        }
        
        #endregion
    }
}
