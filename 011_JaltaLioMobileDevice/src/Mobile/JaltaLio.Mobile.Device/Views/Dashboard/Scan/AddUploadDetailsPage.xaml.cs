/*
 * Shows an upload-details page whose tag-type lists pass taps to the page's view model. A shared
 * item template binds a check box and two labels to each item's selected flag, title and subtitle.
 * The constructor opens the first tab and wires taps on two collection views to view-model calls.
 * Each time the page appears, the select-all image is set from the common tag types' selection
 * state.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Dashboard/Scan/AddUploadDetailsPage.xaml")]
    public partial class AddUploadDetailsPage : BasePage
    {
        /// <summary>
        /// Static, so every page shares one template; each item it builds binds to that item's own
        /// context.
        /// </summary>
        public static DataTemplate TagTypeItemTemplate { get; } = new DataTemplate(() =>
        {
            var selectedCheckBox = new CheckBox();
            selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(TagTypesSelectViewModel.IsSelected));

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, nameof(TagTypesSelectViewModel.Title));

            var subTitleLabel = new Label();
            subTitleLabel.SetBinding(Label.TextProperty, nameof(TagTypesSelectViewModel.SubTitle));

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    selectedCheckBox,
                    new StackLayout
                    {
                        Children = { titleLabel, subTitleLabel }
                    }
                }
            };
        });

        public AddUploadDetailsPage()
        {
            InitializeComponent();
            UpLoadDetailTabLayout.SelectedIndex = 0;

            // The safe cast makes taps do nothing until a view model of this type is the binding
            // context.
            EpcTypesCollectionView.ItemTapped += (sender, args) =>
            {
                (BindingContext as AddUploadDetailsPageViewModel)?.AddEpcTypes();
            };

            CommonTagTypesCollectionView.ItemTapped += (s, e) =>
            {
                (BindingContext as AddUploadDetailsPageViewModel)?.SelectAllCommonTagTypes();
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var models = (BindingContext as AddUploadDetailsPageViewModel)?.DashboardModel;

            // Comparing with true sends a null view model to the else branch. For example, three
            // types with one unselected show the off image, while an empty list shows the on
            // image.
            if (models?.CommonTagTypes.Any(x => x.IsSelected == false) == true)
            {
                SelectAllCommonTagTypesImage.Source = "ic_checkbox_off.svg";
            }
            else
            {
                SelectAllCommonTagTypesImage.Source = "ic_checkbox_on.svg";
            }
        }
    }
}
