/*
 * Wraps one order line's OrderProductItemModel for display and editing. The constructor installs
 * the model through SetModel and clones it, and that clone is the baseline IsCanClearVerification
 * compares against. AddTag, RemoveTag, SetQuantity and UpdateModel change the model, and each then
 * calls UpdatePropertiesByQuantity. That method recomputes the bound counters, percentages and
 * visibility flags from the model. Quantity writes through to Model.Quantity, and the
 * InputQuantity text binding feeds Quantity.
 */
using System;
using System.Diagnostics;
using System.Linq;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Presentation.ViewModels.Products;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// Shows the Title in the debugger for each line item.
    /// </summary>
    [DebuggerDisplay("{" + nameof(Title) + "}")]
    public class ProductOrdersViewModel : ProductViewModel
    {
        private int _tagsCount;
        private int _destinationVerified;
        private int _quantity;
        private int _iPTTitle;
        private int _originVerified;
        private int _verifiedQuantity;
        /// <summary>
        /// Snapshot from construction only. UpdateModel does not refresh it, so later comparisons
        /// are still against the first model's origin count.
        /// </summary>
        private readonly OrderProductItemModel _originalModel;
        private double _percentOrigin;
        private double _percentDestination;
        private string _inputQuantity;
        private string _fullTitle;
        private bool _isCompletelyVerified;
        private bool _isDestinationVerifiedVisible;
        private bool _isOriginVerifiedVisible;
        private bool _isDelimiterVisible;

        /// <summary>
        /// Reassigned on every SetModel call, so UpdateModel can switch a line between shipping and
        /// receiving rules.
        /// </summary>
        protected OrderPlacementType _orderPlacementType;
        protected readonly Constant.Enums.OrderType _orderType;

        public ProductOrdersViewModel(OrderProductItemModel model, OrderPlacementType orderPlacementType, Constant.Enums.OrderType orderType)
        {
            SetModel(model, orderPlacementType);
            // Cloned after SetModel, so the snapshot holds the model as passed in, including any
            // titles SetModel copied.
            _originalModel = (OrderProductItemModel)Model.Clone();
            _orderType = orderType;
        }

        /// <summary>
        /// Converts the tag-scanned product into an item model through ToModel, with the given
        /// quantity and verification flags, before the main constructor runs.
        /// </summary>
        public ProductOrdersViewModel(
            ProductByTagViewModel model,
            OrderPlacementType orderPlacementType,
            int quantity,
            Constant.Enums.OrderType orderType,
            bool originVerified = false,
            bool destinationVerified = false)
            : this(model.Product.ToModel(model.Tags, quantity, originVerified, destinationVerified), orderPlacementType, orderType)
        {
        }

        #region -- Public properties --

        public OrderProductItemModel Model { get; private set; }

        public string FullTitle { get => _fullTitle; set => SetProperty(ref _fullTitle, value); }

        //Hack: https://github.com/xamarin/Xamarin.Forms/issues/15057
        //We have to bind it because of bug.
        public string InputQuantity
        {
            get
            {
                return _inputQuantity;
            }
            set
            {
                // An empty text sets Quantity to 0, and digits such as "12" set Quantity and
                // Model.Quantity to 12. Non-numeric text is kept in the field while Quantity keeps
                // its previous value. The derived counters are not recomputed here.
                SetProperty(ref _inputQuantity, value,
                    () =>
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            Quantity = 0;
                            return;
                        }

                        if (int.TryParse(value, out int newValue))
                        {
                            Quantity = newValue;
                        }
                    });
            }
        }

        public int IPTTitle { get => _iPTTitle; set => SetProperty(ref _iPTTitle, value); }
        /// <summary>
        /// The private setter always writes the value through to Model.Quantity, so the model
        /// follows every change made through InputQuantity or SetQuantity.
        /// </summary>
        public virtual int Quantity
        {
            get => _quantity;
            private set
            {
                SetProperty(ref _quantity, value);
                Model.Quantity = value;
            }
        }
        public int OriginVerified { get => _originVerified; set => SetProperty(ref _originVerified, value); }
        public int DestinationVerified { get => _destinationVerified; set => SetProperty(ref _destinationVerified, value); }
        public int VerifiedQuantity { get => _verifiedQuantity; set => SetProperty(ref _verifiedQuantity, value); }
        public int TagsCount { get => _tagsCount; set => SetProperty(ref _tagsCount, value); }
        public bool IsCompletelyVerified { get => _isCompletelyVerified; set => SetProperty(ref _isCompletelyVerified, value); }
        public bool IsDestinationVerifiedVisible { get => _isDestinationVerifiedVisible; set => SetProperty(ref _isDestinationVerifiedVisible, value); }
        public bool IsOriginVerifiedVisible { get => _isOriginVerifiedVisible; set => SetProperty(ref _isOriginVerifiedVisible, value); }
        public bool IsDelimiterVisible { get => _isDelimiterVisible; private set => SetProperty(ref _isDelimiterVisible, value); }

        /// <summary>
        /// Requires all of the following: the line is not fully verified, a shipping line has at
        /// least one origin verification, and verification can be cleared. For example, a shipping
        /// line with OriginVerified 0 is never editable.
        /// </summary>
        public virtual bool IsEditable
        {
            get
            {
                return
                    IsCompletelyVerified == false
                    && (_orderPlacementType == OrderPlacementType.Shipping ? OriginVerified != 0
                    : true)
                    && IsCanClearVerification;
            }
        }

        /// <summary>
        /// True only when both counts exist and the current origin count exceeds the snapshot. For
        /// example, original 2 and current 3 gives true, while a null original gives false.
        /// </summary>
        public bool IsCanClearVerification
        {
            get
            {
                int? originalVerified = _originalModel.OriginVerified;
                int? currentVerified = Model.OriginVerified;
                return originalVerified < currentVerified && originalVerified.HasValue && currentVerified.HasValue;
            }
        }

        public double PercentOrigin { get => _percentOrigin; set => SetProperty(ref _percentOrigin, value); }
        public double PercentDestination { get => _percentDestination; set => SetProperty(ref _percentDestination, value); }

        #endregion

        public void UpdateModel(
            ProductByTagViewModel model,
            OrderPlacementType transferOrderType,
            int quantity,
            bool originVerified = false,
            bool destinationVerified = false)
        {
            // Replaces the model but keeps the construction-time snapshot used by
            // IsCanClearVerification.
            SetModel(model.Product.ToModel(model.Tags, quantity, originVerified, destinationVerified), transferOrderType);
        }

        public void UpdateModel(
            OrderProductItemModel model,
            OrderPlacementType transferOrderType)
        {
            SetModel(model, transferOrderType);
        }

        private void SetModel(OrderProductItemModel model, OrderPlacementType orderPlacementType)
        {
            //-for product validation when we dont have title.
            //-api doesnt retun title fully.
            _orderPlacementType = orderPlacementType;
            // If the incoming model lacks a FullTitle, its FullTitle and Title are taken from the
            // current model, which mutates the passed-in object. During construction Model is
            // still null, so nothing is copied.
            if (string.IsNullOrEmpty(model.FullTitle) && Model != null)
            {
                model.FullTitle = Model.FullTitle;
                model.Title = Model.Title;
            }

            Model = model;
            FullTitle = model.FullTitle;
            SubTitle = model.Sku;
            // Pushes the product fields to the base product view model before the counters are
            // recomputed.
            OnProductUpdated(model.ProductId, model.Title, model.Sku, model.Size, model.Color, model.Weight, model.ImageUrl);

            UpdatePropertiesByQuantity();
        }

        /// <summary>
        /// Shipping lines count origin verifications, and purchase orders that are not shipping
        /// count destination verifications. Anything else throws.
        /// </summary>
        protected internal virtual void AddTag(OrderItemTagAllocationModel orderItemTagAllocationModel)
        {
            if (_orderPlacementType == OrderPlacementType.Shipping)
            {
                Model.Tags.Add(orderItemTagAllocationModel);
                // The first tag only sets the counter to 1. The quantity floor is applied only
                // when the counter already had a value.
                if (Model.OriginVerified == null)
                    Model.OriginVerified = 1;
                else
                {
                    Model.OriginVerified = Model.OriginVerified + 1;

                    if (Model.Quantity < Model.Tags.Count)
                        Model.Quantity = Model.Tags.Count;
                }
            }
            else if(_orderType == Constant.Enums.OrderType.Purchase)
            {
                Model.Tags.Add(orderItemTagAllocationModel);
                if (Model.DestinationVerified == null)
                    Model.DestinationVerified = 1;
                else
                {
                    Model.DestinationVerified = Model.DestinationVerified + 1;

                    if (Model.Quantity < Model.Tags.Count)
                        Model.Quantity = Model.Tags.Count;
                }
            }
            else
                throw new InvalidOperationException("Its not possible to add Tags on Receiving");

            UpdatePropertiesByQuantity();
        }

        protected internal virtual void RemoveTag(string tag, bool isReduceQuantity)
        {
            // Removing an unknown tag is a no-op, with no refresh.
            var itemTag = Model.Tags.FirstOrDefault(x => x.Tag == tag);
            if (itemTag == null)
                return;

            Model.Tags.Remove(itemTag);

            if (isReduceQuantity)
            {
                Model.Quantity--;
            }

            // The origin counter drops only when the removed tag itself was flagged origin
            // verified. The destination counter is left unchanged.
            if (itemTag.OriginVerified)
                Model.OriginVerified--;

            UpdatePropertiesByQuantity();
        }

        protected internal virtual bool IsCanRemoveTag(string tag)
        {
            // The base rule allows removal only of a tag currently on the model.
            return Model.Tags.FirstOrDefault(x => x.Tag == tag) != null;
        }

        //-This function was created because of containers.
        //-They need this options when we adding container.
        //-Because of bug:
        //-https://github.com/xamarin/Xamarin.Forms/issues/15057
        //-We ignore Input Entry..
        //-So,we have to create this method to set new quantity.
        internal void SetQuantity(int value)
        {
            // Refreshes the derived properties right away, because setting Quantity alone does not
            // recompute them.
            Quantity = value;
            UpdatePropertiesByQuantity();
        }

        protected void UpdatePropertiesByQuantity()
        {
            // Setting the text routes through the InputQuantity parser into Quantity. This brings
            // the cached quantity in line with Model.Quantity before IsCompletelyVerified reads it
            // below.
            InputQuantity = Model.Quantity.ToString();
            IPTTitle = Model.ItemsPerTag;
            OriginVerified = Model.OriginVerified.GetValueOrDefault();
            DestinationVerified = Model.DestinationVerified.GetValueOrDefault();
            // Counts items rather than tags. For example, 3 tags at 4 items per tag gives 12.
            TagsCount = Model.Tags.Count * Model.ItemsPerTag;
            VerifiedQuantity = _orderPlacementType == OrderPlacementType.Shipping ? OriginVerified : DestinationVerified;
            // Shipping is complete when origin equals quantity. Otherwise the line is complete
            // when origin and destination are equal and both positive, or when destination equals
            // quantity. For example, origin 5, destination 5 and quantity 6 counts as complete on
            // receiving.
            IsCompletelyVerified = _orderPlacementType == OrderPlacementType.Shipping ? OriginVerified == Quantity : (OriginVerified == DestinationVerified && OriginVerified > 0 && DestinationVerified > 0) || (DestinationVerified == Quantity);
            IsDestinationVerifiedVisible = DestinationVerified > 0;
            IsOriginVerifiedVisible = OriginVerified > 0;
            IsDelimiterVisible = IsDestinationVerifiedVisible && IsOriginVerifiedVisible;
            // Uses floating-point division, so origin 3 over quantity 4 gives 0.75. A zero
            // quantity yields NaN or infinity rather than throwing.
            PercentOrigin = (double)OriginVerified / Model.Quantity;
            PercentDestination = (double)DestinationVerified / Model.Quantity;

            // These two properties are computed and have no backing field, so change notifications
            // are raised manually after every refresh.
            RaisePropertyChanged(nameof(IsCanClearVerification));
            RaisePropertyChanged(nameof(IsEditable));
        }
    }
}
