/*
 * Turns a raw tag into a display entry for an order item, resolving the tag parser and user
 * context from the container during construction. The title prefers the serial number and
 * otherwise uses the corrected tag's display value when it differs from the raw tag. Verification
 * takes the origin flag for shipping orders and the destination flag for every other placement
 * type.
 */
using Prism.Mvvm;
using Prism.Ioc;
using JaltaLio.Common;
using JaltaLio.Common.Helpers;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Orders;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class OrderItemTagAllocationViewModel : BindableBase
    {
        public OrderItemTagAllocationViewModel(
            OrderPlacementType transferOrderType,
            string tag,
            string serialNumber,
            bool originVerified = false,
            bool destinationVerified = false)
        {
            TagParser tagParser = ContainerLocator.Current.Resolve<TagParser>();
            Tag parsedTag = tagParser.Parse(tag);
            var userContext = ContainerLocator.Current.Resolve<IUserContext>();
            // The correction is keyed on the user context's vendor id.
            parsedTag = TagHelper.FixWrongTag(userContext.Vendor.Id, parsedTag, out string errorMessage);

            Title = string.IsNullOrEmpty(serialNumber) ?
                            tag != parsedTag.DisplayValue ?
                            parsedTag.DisplayValue :
                            tag :
                            serialNumber;

            IsVerified = transferOrderType == OrderPlacementType.Shipping ?
                         originVerified :
                         destinationVerified;
        }

        public string Title { get; }

        public bool IsVerified { get; }
    }
}
