/*
 * Builds the orders list page's content in code as one grid of elements whose visibility follows
 * view model flags: the list, a loading spinner, empty-list and empty-search placeholders, and a
 * create-order button.
 */
namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
    using JaltaLio.Mobile.Device.Views.Bases;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class OrdersListPage : BasePage
    {
        private View CreateOrdersListContent()
        {
            var ordersList = new CollectionView();
            // nameof only supplies the property name; the path resolves at runtime against the
            // BindingContext the grid passes down.
            ordersList.SetBinding(ItemsView.ItemsSourceProperty, nameof(OrdersListPageViewModel.OrderSearchItems));

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(OrdersListPageViewModel.IsLoading));

            var emptyOrdersView = new Label();
            emptyOrdersView.SetBinding(VisualElement.IsVisibleProperty, nameof(OrdersListPageViewModel.IsEmptyOrdersList));

            var emptySearchImage = new Image();
            // The image, title and description share one flag, so the empty-search placeholder
            // shows or hides as a unit.
            emptySearchImage.SetBinding(VisualElement.IsVisibleProperty, nameof(OrdersListPageViewModel.IsSearchResultsEmpty));

            var emptySearchTitle = new Label();
            emptySearchTitle.SetBinding(VisualElement.IsVisibleProperty, nameof(OrdersListPageViewModel.IsSearchResultsEmpty));

            var emptySearchDescription = new Label();
            emptySearchDescription.SetBinding(VisualElement.IsVisibleProperty, nameof(OrdersListPageViewModel.IsSearchResultsEmpty));

            var createOrderButton = new Button();
            createOrderButton.SetBinding(VisualElement.IsVisibleProperty, nameof(OrdersListPageViewModel.IsCanCreateOrder));
            createOrderButton.SetBinding(Button.CommandProperty, nameof(OrdersListPageViewModel.OpenOrderCreatePageCommand));

            // No row or column is set, so all children share one cell and overlap, with later
            // children drawn on top.
            return new Grid
            {
                Children =
                {
                    ordersList,
                    loadingIndicator,
                    emptyOrdersView,
                    emptySearchImage,
                    emptySearchTitle,
                    emptySearchDescription,
                    createOrderButton
                }
            };
        }
    }
}
