/*
 * Builds the page in code, binding a reader-status banner, a pull-to-refresh item list and an Add
 * toolbar button to view-model commands.
 */
namespace JaltaLio.Mobile.Views.Service
{
    using global::Xamarin.Forms;
    using global::JaltaLio.Mobile.Device.ViewModels.Service;
    using global::JaltaLio.Mobile.Presentation.Controls;

    public partial class ConnectionDetailPage : global::JaltaLio.Mobile.Device.Views.Bases.BasePage
    {
        private ReaderIsNotConnectedView ctrReaderIsNotConnectedView;

        private void InitializeComponent()
        {
            this.SetBinding(BackCommandProperty, nameof(ConnectionDetailPageViewModel.BackCommand));
            this.SetBinding(NavigationParametersProperty, nameof(ConnectionDetailPageViewModel.NavigationParameters));

            ctrReaderIsNotConnectedView = new ReaderIsNotConnectedView();
            ctrReaderIsNotConnectedView.SetBinding(ReaderIsNotConnectedView.BluetoothSettingsCommandProperty, nameof(ConnectionDetailPageViewModel.BluetoothSettingsCommand));

            var itemsView = new CollectionView();
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ConnectionDetailPageViewModel.Items));

            var refreshView = new RefreshView { Content = itemsView };
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(ConnectionDetailPageViewModel.RefreshCommand));

            var addNewItem = new ToolbarItem { Text = "Add" };
            addNewItem.SetBinding(MenuItem.CommandProperty, nameof(ConnectionDetailPageViewModel.AddNewCommand));
            ToolbarItems.Add(addNewItem);

            var layout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            layout.Children.Add(ctrReaderIsNotConnectedView, 0, 0);
            layout.Children.Add(refreshView, 0, 1);

            Content = layout;
        }
    }
}
