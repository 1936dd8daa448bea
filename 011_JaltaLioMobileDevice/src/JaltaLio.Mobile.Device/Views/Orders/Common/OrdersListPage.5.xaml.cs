using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlFilePath("Views/Orders/Common/OrdersListPage.xaml")]
    public partial class OrdersListPage : BasePage
    {
        
    }
}
