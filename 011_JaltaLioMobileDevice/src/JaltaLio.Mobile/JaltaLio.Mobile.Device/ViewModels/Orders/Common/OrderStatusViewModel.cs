/*
 * Builds a selectable order-status entry, either from a set of statuses or from one status with a
 * title and optional image. With the array constructor, more than two statuses collapse into a
 * single All entry. Otherwise the translated names are joined and the first status is used. The
 * static factories translate a key through the container's translation service.
 */
using System.Linq;
using Prism.Ioc;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class OrderStatusViewModel : SelectableViewModel
    {
        public OrderStatusViewModel(OrderStatus[] orderStatuses,
                                    ITranslationService translationService,
                                    OrderPlacementType orderPlacementType)
        {
            Statuses = orderStatuses;
            // Three or more statuses count as all; for example, three statuses give Status All
            // with the translated csAll title. With one or two statuses the title becomes
            // something like "New / Approved", and the array must hold at least one entry because
            // First() is called on it.
            IsAllStatusesByOrderPlacementType = orderStatuses.Count() > 2;
            if (IsAllStatusesByOrderPlacementType)
            {
                Status = OrderStatus.All;
                Title = translationService.Translate(TranslationConstants.csAll);
            }
            else
            {
                Title = string.Join(" / ", orderStatuses.Select(x => translationService.Translate(x.GetTranslationKey(orderPlacementType))));
                Status = orderStatuses.First();
            }
        }

        public OrderStatusViewModel(OrderStatus status, string title, string image = null)
        {
            Status = status;
            Statuses = new[] { status };
            Title = title;
            Image = image;
        }

        public static OrderStatusViewModel CreateNew(string image = null) => Create(OrderStatus.New, TranslationConstants.csStatusNew, image);
        /// <summary>
        /// Purchase in transit maps to the Approved status, and receiving below maps to Shipped.
        /// </summary>
        public static OrderStatusViewModel CreatePurchaseInTransit(string image = null) => Create(OrderStatus.Approved, TranslationConstants.csStatusApproved, image);
        public static OrderStatusViewModel CreateOrderReceiving(string image = null) => Create(OrderStatus.Shipped, TranslationConstants.csReceiving, image);
        public static OrderStatusViewModel CreateComplete(string image = null) => Create(OrderStatus.Completed, TranslationConstants.csStatusCompleted, image);
        /// <summary>
        /// Sale uses the same status and key as CreateNew, so the two entries differ only by image.
        /// </summary>
        public static OrderStatusViewModel CreateSale(string image = null) => Create(OrderStatus.New, TranslationConstants.csStatusNew, image);
        public static OrderStatusViewModel CreateSaleShippingQC(string image = null) => Create(OrderStatus.ShippingQC, TranslationConstants.csStatusShippingQC, image);

        private static OrderStatusViewModel Create(OrderStatus status, string key, string image) =>
            new OrderStatusViewModel(status, ContainerLocator.Current?.Resolve<ITranslationService>().Translate(key) ?? key, image);

        public string Image { get; }

        public OrderStatus Status { get; private set; }

        public OrderStatus[] Statuses { get; private set; }

        public bool IsAllStatusesByOrderPlacementType { get; }
    }
}
