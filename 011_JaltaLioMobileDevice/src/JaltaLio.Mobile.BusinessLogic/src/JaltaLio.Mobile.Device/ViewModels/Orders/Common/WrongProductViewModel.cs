/*
 * Specializes the order-product view model so that every line stays editable and any tag may be
 * removed. Tags added here only grow Model.Tags and raise Model.Quantity to at least the tag
 * count, leaving the verified counters untouched. MarkAllTagsAsOriginVerified instead sets the
 * origin counter from the tag count in one step. Every mutating path ends in the base
 * UpdatePropertiesByQuantity so the bound properties follow the model.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Presentation.ViewModels.Products;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class WrongProductViewModel : ProductOrdersViewModel
    {
        public WrongProductViewModel(OrderProductItemModel model, OrderPlacementType transferOrderType, Constant.Enums.OrderType orderType)
                    : base(model, transferOrderType, orderType)
        {
        }

        public WrongProductViewModel(ProductByTagViewModel model, OrderPlacementType orderPlacementType, int quantity, Constant.Enums.OrderType orderType, bool originVerified = false, bool destinationVerified = false)
            : base(model, orderPlacementType, quantity, orderType, originVerified, destinationVerified)
        {
        }

        public override bool IsEditable => true;
        /// <summary>
        /// Reports the current Quantity unchanged.
        /// </summary>
        public virtual int ExcessedTagsQuantity => Quantity;
        /// <summary>
        /// Builds a new list of tag strings from Model.Tags on each read, so callers get a copy of
        /// the strings rather than the tag models.
        /// </summary>
        public virtual List<string> ExcessedTags => Model.Tags.Select(x => x.Tag).ToList();

        protected internal override bool IsCanRemoveTag(string tag)
        {
            //-Because all excess products can be removed.
            return true;
        }

        /// <summary>
        /// Forwards to the virtual hook so subclasses can change the marking while callers keep one
        /// internal entry point.
        /// </summary>
        internal void MarkAllTagsAsOriginVerified()
        {
            MarkAllTagsAsOriginVerifiedVirtual();
        }

        protected virtual void MarkAllTagsAsOriginVerifiedVirtual()
        {
            // The counter is taken from the tag count rather than incremented. For example, with 3
            // tags and Model.Quantity 2, OriginVerified becomes 3 and Quantity is raised to 3.
            Model.OriginVerified = Model.Tags.Count;
            Model.Tags.ForEach(x => x.OriginVerified = true);

            if (Model.Quantity < Model.Tags.Count)
                Model.Quantity = Model.Tags.Count;

            UpdatePropertiesByQuantity();
        }

        protected internal override void AddTag(OrderItemTagAllocationModel orderItemTagAllocationModel)
        {
            // Unlike the base AddTag, neither OriginVerified nor DestinationVerified is
            // incremented here. The only effect is the tag itself and the quantity floor.
            if (_orderPlacementType == OrderPlacementType.Shipping || _orderType == Constant.Enums.OrderType.Purchase)
            {
                Model.Tags.Add(orderItemTagAllocationModel);

                if (Model.Quantity < Model.Tags.Count)
                    Model.Quantity = Model.Tags.Count;

                UpdatePropertiesByQuantity();
            }
            else
                throw new System.InvalidOperationException("Its not possible to add Tags on Receiving");
        }
    }
}
