/*
 * Page code-behind whose constructor only builds the layout declared in its XAML.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Dashboard.WriteTag
{
	public partial class WriteTagsSelectionPage : BasePage
	{
		public WriteTagsSelectionPage()
		{
			InitializeComponent();
		}
	}
}
