using System.Threading.Tasks;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using System.Collections.ObjectModel;
using System.Linq;
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Windows.Input;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// Popup listing an order item's tags, with excessed tags listed before the regular ones.
    /// </summary>
    public class OrderItemTagsPopUpViewModel : ProductOrdersViewModel
    {
        private readonly IApplicationNavigationService _navigationService;
        private readonly ITranslationService _translationService;

        public OrderItemTagsPopUpViewModel(OrderProductItemModel model,
            OrderPlacementType orderPlacementType,
            OrderType orderType,
            OrderStatus orderStatus,
            IList<string> excessedTags = null) : base(model, orderPlacementType, orderType)
        {


            _navigationService = ContainerLocator.Current.Resolve<IApplicationNavigationService>();
            _translationService = ContainerLocator.Current.Resolve<ITranslationService>();

            Title = model.Title;
            SKUTitle = model.Sku;
            CompanyPrefixTitle = model.CompanyPrefix;
            ItemReferenceTitle = model.ItemNumber;
            IsCompanyPrefixTitleVisible = !string.IsNullOrEmpty(CompanyPrefixTitle);
            IsItemReferenceTitleVisisble = !string.IsNullOrEmpty(ItemReferenceTitle);

            bool isEmpty = model.Tags.Empty();
            IsShippingOrderPlacementType = orderPlacementType == OrderPlacementType.Shipping;
            // Also true when the item has no tags at all, since no tag is origin-verified then.
            IsShippingQCSkipped = !model.Tags.Any(x => x.OriginVerified);
            IsShippingQCSkippedAndNoTags = IsShippingQCSkipped && isEmpty;
            IsTagsVisible = !isEmpty;
            IsVerifiedInfoVisible = IsTagsVisible;
            IsShippingQCSTitleVisible = !isEmpty && IsShippingQCSkipped && orderType != OrderType.Purchase;
            string noTagsTitle = TranslationConstants.csTagsHaventVerifiedYet;

            // The status comparison relies on OrderStatus values being ordered, so every status
            // from Shipped onward counts as shipped.
            if (((orderPlacementType == OrderPlacementType.Shipping && isEmpty && (int)orderStatus >= (int)OrderStatus.Shipped) ||
                (orderPlacementType == OrderPlacementType.Receiving && isEmpty && orderType != OrderType.Purchase)))
            {
                noTagsTitle = TranslationConstants.csShippingQCIsSkipped;
            }

            NoTagsTitle = _translationService.Translate(noTagsTitle);

            // This is a working copy, so removing excessed entries leaves model.Tags unchanged.
            List<OrderItemTagAllocationModel> filteredNonExcessedTags = model.Tags.ToList();

            // Excessed tags keep the list visible even when the model has no tags. Verified info
            // then shows only if regular tags remain.
            if (excessedTags != null && excessedTags.Any())
            {
                // OrderItemTags has no initializer and is null until first filled. It stays null
                // when there is nothing to list.
                if (OrderItemTags is null)
                {
                    OrderItemTags = new ObservableCollection<OrderItemTagAllocationViewModel>();
                }

                // Each excessed entry removes at most one model tag with the same value, so a tag
                // listed twice appears twice and removes two matches.
                foreach (string excessedTag in excessedTags)
                {
                    OrderItemTags.Add(new OrderItemExcessedTagAllocationViewModel(orderPlacementType, excessedTag));

                    // So excessed tags won't be visible as valid ones
                    OrderItemTagAllocationModel containedOrderItemTag = filteredNonExcessedTags.FirstOrDefault(x => x.Tag == excessedTag);

                    if(containedOrderItemTag != null)
                    {
                        filteredNonExcessedTags.Remove(containedOrderItemTag);
                    }
                }

                IsTagsVisible = true;
                IsVerifiedInfoVisible = filteredNonExcessedTags.Any();
                IsShippingQCSTitleVisible = false;
            }

            // Example: model tags A and B with excessed B and C lists B and C as excessed, then A
            // as regular.
            if(IsTagsVisible && filteredNonExcessedTags.Any())
            {
                if(OrderItemTags is null)
                {
                    OrderItemTags = new ObservableCollection<OrderItemTagAllocationViewModel>();
                }

                filteredNonExcessedTags.ForEach(x => OrderItemTags.Add(new OrderItemTagAllocationViewModel(orderPlacementType, x.Tag, x.TagSerialNumber.ToString(), x.OriginVerified, x.DestinationVerified)));
            }

            CloseCommand = new AsyncCommand(CloseCommandAsync);
        }

        public ICommand CloseCommand { get; }

        public ObservableCollection<OrderItemTagAllocationViewModel> OrderItemTags { get; }

        public string SKUTitle { get; }

        public string CompanyPrefixTitle { get; }

        public string ItemReferenceTitle { get; }

        public string NoTagsTitle { get; }

        public bool IsShippingQCSkipped { get; }

        public bool IsShippingQCSkippedAndNoTags { get; }

        public bool IsTagsVisible { get; }

        public bool IsShippingQCSTitleVisible { get; }

        public bool IsCompanyPrefixTitleVisible { get; }

        public bool IsItemReferenceTitleVisisble { get; }

        public bool IsShippingOrderPlacementType { get; }

        public bool IsVerifiedInfoVisible { get; }

        private Task CloseCommandAsync()
        {
            return _navigationService.HidePopup();
        }
    }
}
