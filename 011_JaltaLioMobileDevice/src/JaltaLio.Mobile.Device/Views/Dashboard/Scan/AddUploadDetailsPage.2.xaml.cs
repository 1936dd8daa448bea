/*
 * Builds the row template for a list of tag type choices on the upload details page, where each
 * row shows a check box and a subtitle. The factory runs once per row and creates new controls,
 * whose bindings resolve against that row's tag type item.
 */
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Dashboard/Scan/AddUploadDetailsPage.xaml")]
    public partial class AddUploadDetailsPage : BasePage
    {
        private static DataTemplate CreateTagTypeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var subTitleLabel = new Label();
                subTitleLabel.SetBinding(Label.TextProperty, nameof(TagTypesSelectViewModel.SubTitle));

                var selectedCheckBox = new CheckBox();
                // The check box binding is two-way by default, so ticking the box writes back to
                // the item's IsSelected.
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(TagTypesSelectViewModel.IsSelected));

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { selectedCheckBox, subTitleLabel }
                };
                // Binding the whole row, not just the check box, turns the row on or off according
                // to the item's IsEnabled.
                itemLayout.SetBinding(IsEnabledProperty, nameof(TagTypesSelectViewModel.IsEnabled));

                return itemLayout;
            });
        }
    }
}
