using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Device.ViewModels;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// Verification scan in which products outside the order, or with extra tags, get their own
    /// wrong-product entries.
    /// </summary>
    public class OrdersScanVerifyProductsPageViewModel : NewOrdersScanVerifyProductsPageViewModel
    {
        public OrdersScanVerifyProductsPageViewModel(IViewModelBaseFacade viewModelFacade,
                                                     IReaderEpcReadingService readerInventoryService,
                                                     IVendorProductService vendorProductService,
                                                     JaltaLio.Common.TagParser tagParser,
                                                     IOrdersService ordersService,
                                                     INotificationsService notificationsService,
                                                     ITagValidationService tagValidationService,
                                                     ITagReaderManager tagReaderManager)
            : base(viewModelFacade, readerInventoryService, vendorProductService, tagParser, ordersService, notificationsService, tagValidationService, tagReaderManager)
        {
        }

        /// <summary>
        /// Every product added from a tag enters the list as a wrong product, with the read
        /// quantity and the order type.
        /// </summary>
        protected override ProductOrdersViewModel GetProductToAddProcessedProductByTagVirtual(ProductByTagViewModel product, int quantity)
            => new WrongProductViewModel(product, _orderPlacementType, quantity, Model.Order.Type);

        protected override async Task AddTagsToExistedProductVirtualAsync(ProductByTagViewModel product, JaltaLio.Common.Tag tag)
        {
            // Products are matched by product id, and only the first match is updated.
            var existedProduct = Products.FirstOrDefault(x => x.Model.ProductId == product.Product.Id);
            if (!existedProduct.IsCompletelyVerified)
            {
                // add tag. there are unscanned tags of the products
                if (existedProduct is WrongProductViewModel wrongProduct)
                    // Sometimes we can read twice the tags, and add duplicates.
                    wrongProduct.AddTag(tag.ToModel());
                else
                    // this product can be recognized several times, but with another tags
                    await base.AddTagsToExistedProductVirtualAsync(product, tag);
            }
            // user verified all tags of the verifiyng product, but the user try to add another tags fo that product
            // we need to scroll to the end of list and add this new products
            else
            {
                // After full verification, further tags go to an excess entry. An existing excess
                // entry just takes the tag. Otherwise the verified entry is replaced by a new
                // excess entry at the top of the list.
                if (existedProduct is ExcessedTagsWrongProductViewModel)
                {
                    ((ExcessedTagsWrongProductViewModel)existedProduct).AddExcessedTag(tag);
                }
                else
                {
                    RemoveItemFromProducts(existedProduct);
                    // We have to wait a bit to have time for Remove-animation for existed product, otherwise fire an exception
                    // on Android (the view is unavailable).
                    await Task.Delay(TimeSpan.FromSeconds(0.4));
                    // The new entry reuses the same item model, so the order item data stays and
                    // only the view model type changes.
                    var wrongProductTagsVM = new ExcessedTagsWrongProductViewModel(existedProduct.Model, _orderPlacementType, Model.Order.Type);
                    wrongProductTagsVM.AddExcessedTag(tag);
                    InsertItemToProducts(0, wrongProductTagsVM);
                }
            }
        }

        protected override Task OpenProductDetailPopupCommandAsyncVirtual(ProductOrdersViewModel model)
            => OpenProductDetailPopupCommandAsync(model);

        /// <summary>
        /// Only wrong products have their quantity reduced when a tag is removed.
        /// </summary>
        protected override bool IsCanReduceQuantityForRemovedProductByTag(ProductOrdersViewModel existedProduct)
            => existedProduct is WrongProductViewModel;

        /// <summary>
        /// Excess tags are allowed only while the order is in ShippingQC and its origin-verified
        /// count differs from the order quantity. A null Model returns false before any member is
        /// read.
        /// </summary>
        protected override bool IsCanAddExcessedTagsProductVirtual()
            => Model != null
                && base.IsCanAddExcessedTagsProductVirtual()
                && Model.Order.Status == OrderStatus.ShippingQC
                && Model.Order.OriginVerified != Model.GetQuantity();
    }
}
