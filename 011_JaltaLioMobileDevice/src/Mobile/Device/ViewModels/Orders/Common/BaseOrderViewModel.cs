using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Application.Contracts.Services;
using System;
using JaltaLio.Mobile.Application.Core.Models.Locations;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public abstract class BaseOrderViewModel<TOrderModel> : SelectableViewModel<TOrderModel>, IOrderViewModel where TOrderModel : OrderModel
    {
        private OrderStatusViewModel _Status;

        public string OrderNameTitle
        {
            get;
            protected set;
        }

        public string OrderStatusTitle
        {
            get;
        }

        public string OrderModifiedTitle
        {
            get;
        }

        public string OrderOriginTitle
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
        }

        public OrderStatusViewModel Status { get => _Status; set => SetProperty(ref _Status, value); }

        public string ModifiedDate
        {
            get;
        }

        public string ModifiedTime
        {
            get;
        }

        public string Origin
        {
            get;
            protected set;
        }

        public string OriginVerified
        {
            get;
        }

        public string TotalOrigin
        {
            get;
        }

        public double PercentOrigin
        {
            get;
        }

        public DateTime CreateDate
        {
            get;
        }

        public OrderType OrderType
        {
            get;
        }

        public string OrderDestinationTitle
        {
            get;
            protected set;
        }

        public string Destination
        {
            get;
            protected set;
        }
        public bool IsCanCancellOrder { get; protected set; }

    }
}
