/*
 * Verifies scanned tags against the products of a new order by overriding hooks of the base verify
 * page. A scanned tag is matched to a product through its Key, and tags without a match are
 * collected for the caller. Each processed product is wrapped in a ProductOrdersViewModel and
 * inserted at the top of Products. Totals are summed from Products, the detail popup does nothing,
 * and quantity reduction on tag removal is always allowed.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Extensions;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class NewOrdersScanVerifyProductsPageViewModel : OrdersVerifyProductPageViewModel
    {
        #region Ctor

        public NewOrdersScanVerifyProductsPageViewModel(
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

        #endregion

        #region Overrides

        protected override void AddProcessedProductByTagVirtual(ProductByTagViewModel product)
        {
            var currentOrderItemProduct = _orderModelCloned.OrderItems.FirstOrDefault(x => x.ProductId == product.Product.Id);
            // With no tags the count starts at 0.
            var requestedTagsQnty = product.Tags?.Count ?? 0;
            // When the matching order item has no tags, the ordered Quantity may raise the count:
            // ordered 5 with 2 scanned tags gives 5, while 7 scanned tags stay 7. Items with tags
            // keep the scanned count.
            if (currentOrderItemProduct is not null && currentOrderItemProduct.Tags.Empty())
            {
                requestedTagsQnty = currentOrderItemProduct.Quantity > requestedTagsQnty
                    ? currentOrderItemProduct.Quantity
                    : requestedTagsQnty;
            }

            var productViewModel = GetProductToAddProcessedProductByTagVirtual(product, requestedTagsQnty);
            // Index 0 puts the newest product first in the list.
            InsertItemToProducts(0, productViewModel);
            // Bindings on VerifiedTags are refreshed after the list changes.
            RaisePropertyChanged(nameof(VerifiedTags));
        }

        protected override ProductModel GetProductByParsedTagsGroupVirtual(Tag tag, List<Tag> unrecognizedTags)
        {
            // Takes the first product whose Key equals the tag's Key; a tag with no match goes
            // into unrecognizedTags and null is returned.
            var product = _products.FirstOrDefault(p => p.Key == tag.Key);
            if (product == null)
            {
                unrecognizedTags.Add(tag);
            }
            return product;
        }

        protected virtual ProductOrdersViewModel GetProductToAddProcessedProductByTagVirtual(ProductByTagViewModel product, int quantity)
        {
            return new ProductOrdersViewModel(product, _orderPlacementType, quantity, Model.Order.Type, true, false);
        }

        protected override int GetTotalQuantityVirtual()
        {
            // An empty Products list gives 0.
            return Products.Sum(x => x.Quantity); ;
        }

        protected override Task OpenProductDetailPopupCommandAsyncVirtual(ProductOrdersViewModel model)
        {
            // Completes at once with no popup.
            return Task.CompletedTask;
        }

        #endregion

        #region Methods

        protected override bool IsCanReduceQuantityForRemovedProductByTag(ProductOrdersViewModel existedProduct) => true;

        #endregion
    }
}
