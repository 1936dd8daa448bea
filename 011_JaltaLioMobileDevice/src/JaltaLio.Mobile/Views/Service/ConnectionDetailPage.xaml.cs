using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Service;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConnectionDetailPage : BasePage
{
}
