/*
 * Adapts the shared scan-and-verify page to purchase orders. Origin is reported as fully verified
 * by returning the order quantity, the product-adding mode can be switched, and scanned products
 * are updated or added to the processed list. Saving is blocked while any excess tags are still
 * marked for removal.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Purchase
{
    public sealed class PurchaseOrdersScanVerifyProductsPageViewModel : OrdersScanVerifyProductsPageViewModel
    {
        public PurchaseOrdersScanVerifyProductsPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderEpcReadingService readerInventoryService,
            IVendorProductService vendorProductService,
            TagParser tagParser,
            IOrdersService ordersService,
            INotificationsService notificationsService,
            ITagValidationService tagValidationService,
            ITagReaderManager tagReaderManager)
            : base(
                 viewModelFacade,
                 readerInventoryService,
                 vendorProductService,
                 tagParser,
                 ordersService,
                 notificationsService,
                 tagValidationService,
                 tagReaderManager)
        {
        }


        protected override bool IsChangeAddingProductsModeAvailableVirtual()
        {
            return true;
        }

        /// <summary>
        /// Returning the full quantity makes every ordered item count as verified at origin.
        /// </summary>
        protected override int GetOriginVerifiedValueVirtual()
        {
            return Model.Order.Quantity;
        }

        protected override Task UpdateProcessedProductByTagVirtualAsync(ProductOrdersViewModel existedProduct, ProductByTagViewModel product)
        {
            return UpdateOrAddProcessedProductByTagAsync(existedProduct, product);
        }

        protected override Task SaveCommandAsync()
        {
            // While tags are waiting for removal, only a notification is shown, and the save is
            // skipped without an error.
            if (ForRemoveTagsCount > 0)
            {
                _notificationsService.ShowNotificationToRemoveExcessedtags();
                return Task.CompletedTask;
            }

            return base.SaveCommandAsync();
        }
    }
}
