/*
 * Chooses the tag allocation template from the runtime type of each item. Any other item gets
 * NotSupportedTemplate.
 */
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public class OrderItemTagAllocationDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OrderItemTagAllocationDataTemplate { get; set; }
        public DataTemplate OrderItemExcessedTagAllocationDataTemplate { get; set; }
        public DataTemplate NotSupportedTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Checked first. If the excessed view model derives from
            // OrderItemTagAllocationViewModel, swapping the two checks would make it get the plain
            // template.
            if (item is OrderItemExcessedTagAllocationViewModel)
            {
                return OrderItemExcessedTagAllocationDataTemplate;
            }
            if (item is OrderItemTagAllocationViewModel)
            {
                return OrderItemTagAllocationDataTemplate;
            }

            return NotSupportedTemplate;
        }
    }
}
