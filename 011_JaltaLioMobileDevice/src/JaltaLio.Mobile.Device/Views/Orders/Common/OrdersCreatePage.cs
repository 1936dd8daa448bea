using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    // Missing from the first commit (only an obj/ XamlC fragment declared it): the order create page, base of the detail pages.
    public class OrdersCreatePage : BasePage
    {
    }
}
