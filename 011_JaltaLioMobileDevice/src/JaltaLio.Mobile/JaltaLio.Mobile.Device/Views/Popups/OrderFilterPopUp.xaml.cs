using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderFilterPopUp : BasePopUp
    {
    }
}
