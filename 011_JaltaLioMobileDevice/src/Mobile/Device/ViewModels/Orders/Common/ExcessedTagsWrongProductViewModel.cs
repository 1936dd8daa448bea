/*
 * Tracks tags that were scanned for a wrong-product line beyond what the order holds, on top of
 * the base wrong-product behaviour. Excess tags are kept apart from Model.Tags in a private list,
 * deduplicated by tag value, and count toward Quantity. Only they can be removed. When the line is
 * marked origin-verified, they move into the model and the list is emptied.
 */
using JaltaLio.Common;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using System.Collections.Generic;
using System.Linq;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public sealed class ExcessedTagsWrongProductViewModel : WrongProductViewModel
    {
        /// <summary>
        /// Holds excess tags only; at most one entry per tag Value.
        /// </summary>
        private readonly List<Tag> _excessedTags = new List<Tag>();

        public ExcessedTagsWrongProductViewModel(OrderProductItemModel model, OrderPlacementType transferOrderType, OrderType orderType) : base(model, transferOrderType, orderType)
        {
        }

        public ExcessedTagsWrongProductViewModel(
            ProductByTagViewModel model,
            OrderPlacementType orderPlacementType,
            int quantity,
            OrderType orderType,
            bool originVerified = false,
            bool destinationVerified = false) : base(model, orderPlacementType, quantity, orderType, originVerified, destinationVerified)
        {
        }

        public override List<string> ExcessedTags { get => _excessedTags.Select(x => x.Value).ToList(); }

        internal void AddExcessedTag(Tag tag)
        {
            // A repeated value is ignored silently, so no change notification is raised.
            if (_excessedTags.Any(x => x.Value == tag.Value))
            {
                return;
            }

            _excessedTags.Add(tag);

            // Both notifications are needed because Quantity includes the excess count.
            RaisePropertyChanged(nameof(ExcessedTagsQuantity));
            RaisePropertyChanged(nameof(Quantity));
        }

        protected internal override void RemoveTag(string tag, bool isReduceQuantity)
        {
            // The base removal always runs first; the excess list is touched only if the tag is in
            // it.
            base.RemoveTag(tag, isReduceQuantity);

            var item = _excessedTags.ToList().FirstOrDefault(x => x.Value == tag);
            if (item is null)
            {
                return;
            }

            _excessedTags.Remove(item);

            UpdatePropertiesByQuantity();

            RaisePropertyChanged(nameof(ExcessedTagsQuantity));
            RaisePropertyChanged(nameof(Quantity));
        }

        /// <summary>
        /// Only tags in the excess list can be removed; tags from the model return false.
        /// </summary>
        protected internal override bool IsCanRemoveTag(string tag)
        {
            return _excessedTags.ToList().Any(x => x.Value == tag);
        }

        protected override void MarkAllTagsAsOriginVerifiedVirtual()
        {
            // The excess tags are converted and added to Model.Tags before the base call runs, and
            // clearing the list drops ExcessedTagsQuantity to zero.
            Model.Tags.AddRange(_excessedTags.Select(x => x.ToModel()).ToList());
            _excessedTags.Clear();
            base.MarkAllTagsAsOriginVerifiedVirtual();
        }

        public override bool IsEditable { get => true; }

        /// <summary>
        /// For example, 5 tags in the base line plus 2 excess tags gives 7.
        /// </summary>
        public override int Quantity { get => base.Quantity + ExcessedTagsQuantity; }

        public override int ExcessedTagsQuantity { get => _excessedTags.Count(); }
    }
}
