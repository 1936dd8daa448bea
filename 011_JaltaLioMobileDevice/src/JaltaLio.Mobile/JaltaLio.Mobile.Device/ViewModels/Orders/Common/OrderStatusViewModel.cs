using System.Linq;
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
            IsAllStatusesByOrderPlacementType = orderStatuses.Count() > 2;
            if (IsAllStatusesByOrderPlacementType)
            {
                Status = OrderStatus.None;
                Title = translationService.Translate(TranslationConstants.csAll);
            }
            else
            {
                Title = string.Join(" / ", orderStatuses.Select(x => translationService.Translate(x.GetTranslationKey(orderPlacementType))));
                Status = orderStatuses.First();
            }
        }

        public OrderStatus Status { get; private set; }

        public OrderStatus[] Statuses { get; private set; }

        public bool IsAllStatusesByOrderPlacementType { get; }
    }
}
