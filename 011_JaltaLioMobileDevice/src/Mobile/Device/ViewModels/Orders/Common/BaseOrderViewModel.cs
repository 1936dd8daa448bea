/*
 * Builds the read-only display state of one order card from an order model. The constructor does
 * all the work once: it formats dates, resolves the origin name and computes the origin progress,
 * while the subclass constructors for purchase, sale and transfer orders then fill in the name
 * title, the destination and its title through the protected setters. Only Status raises change
 * notification after construction.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Application.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Locations;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// The type argument ties each subclass to its own order model; GetModel lets callers get the
    /// model back as another OrderModel type.
    /// </summary>
    public abstract class BaseOrderViewModel<TOrderModel> : SelectableViewModel<TOrderModel>, IOrderViewModel where TOrderModel : OrderModel
    {
        private OrderStatusViewModel _Status;

        protected BaseOrderViewModel(TOrderModel model, ITranslationService translationService, IReadOnlyList<LocationModel> locations, OrderPlacementType orderPlacementType) : base(model)
        {
            // ModifiedDate falls back to CreateDate when it has never been set, and both are
            // turned into local time before formatting.
            var modified = (model.ModifiedDate ?? model.CreateDate).ToLocalTime();
            Name = model.Name;
            Status = new OrderStatusViewModel(model.Status, model.Status.ToString());
            OrderType = model.Type;
            CreateDate = model.CreateDate;
            // The format uses invariant culture, so the text is MM/dd/yyyy on every device locale,
            // and the time is like "3:07 PM".
            ModifiedDate = modified.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            ModifiedTime = modified.ToString("h:mm tt", CultureInfo.InvariantCulture);
            OrderStatusTitle = translationService.Translate(csStatus) + ":";
            OrderModifiedTitle = translationService.Translate(csModified) + ":";
            OrderOriginTitle = translationService.Translate(csOrigin) + ":";
            // Resolution order: name of the matching location by id, else the raw
            // OriginIdentifier, else the translated N/A text.
            Origin = locations.FirstOrDefault(x => x.Id == model.OriginLocationId)?.Name ?? model.OriginIdentifier ?? translationService.Translate(csNA);
            OriginVerified = model.OriginVerified.ToString();
            TotalOrigin = model.Quantity.ToString();
            // Casting to double avoids integer division (3 verified of 4 gives 0.75, not 0), and a
            // zero quantity yields 0.
            PercentOrigin = model.Quantity == 0 ? 0 : (double)model.OriginVerified / model.Quantity;
            // Only orders still in New status can be cancelled.
            IsCanCancellOrder = model.Status == Constant.Enums.Orders.OrderStatus.New;
        }

        /// <summary>
        /// The "as" cast returns null when Model is not a TModel instead of throwing.
        /// </summary>
        public TModel GetModel<TModel>() where TModel : OrderModel => Model as TModel;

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

        /// <summary>
        /// SetProperty notifies bindings, so a status replaced later refreshes the view.
        /// </summary>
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
