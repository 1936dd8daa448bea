using System.Runtime.CompilerServices;

using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan;
using JaltaLio.Mobile.Device.Views.Bases;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArchiveTagsPage : BasePage
    {
    }
}
