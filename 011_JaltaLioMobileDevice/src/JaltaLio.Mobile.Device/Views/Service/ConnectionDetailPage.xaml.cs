/*
 * Code-behind for a Xamarin.Forms page derived from BasePage, whose layout comes from the XAML
 * file named in the attribute.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Device.Views.Bases;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

// ReSharper disable once CheckNamespace
namespace JaltaLio.Mobile.Views.Service
{
	[XamlFilePath("Views/Service/ConnectionDetailPage.xaml")]
	public partial class ConnectionDetailPage : BasePage
    {
        public ConnectionDetailPage()
        {
            // Builds the controls declared in that XAML; code touching them belongs after this
            // call.
            InitializeComponent();
        }
    }
}
