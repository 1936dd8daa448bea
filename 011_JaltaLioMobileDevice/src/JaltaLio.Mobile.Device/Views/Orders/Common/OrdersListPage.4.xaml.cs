using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersListPage
    {

    }
}
