using Prism.Commands;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using JaltaLio.API.Models.Enums.Remote;
using JaltaLio.Common.Enums;
using JaltaLio.Common.Exceptions;
using JaltaLio.Constant;
using JaltaLio.LocalDb.Interfaces.LocalData.LocalService.Remote;
using JaltaLio.Mobile.Device.Platforms;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.ViewModels.Orders.Filters;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersListPage : BasePage
    {
    }
}
