/*
 * Builds, in code, the list-item template for transfer orders. Each item stacks labels and
 * progress bars bound to a TransferOrderViewModel's origin and destination figures, and tapping an
 * item runs the page's open-detail command with that item as its parameter.
 */
using JaltaLio.Mobile.Device.ViewModels.Orders.Transfer;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersListPage : BasePage
    {
        private DataTemplate CreateTransferOrderTemplate()
        {
            // The factory runs for each item the list realizes, so every item gets its own
            // controls and gesture recognizer.
            return new DataTemplate(() =>
            {
                var totalOriginLabel = new Label();
                totalOriginLabel.SetBinding(Label.TextProperty, nameof(TransferOrderViewModel.TotalOrigin));

                var originVerifiedLabel = new Label();
                originVerifiedLabel.SetBinding(Label.TextProperty, nameof(TransferOrderViewModel.OriginVerified));

                // ProgressBar shows progress between 0 and 1, so the percent values display as
                // fractions of that range.
                var originProgress = new ProgressBar();
                originProgress.SetBinding(ProgressBar.ProgressProperty, nameof(TransferOrderViewModel.PercentOrigin));

                var totalDestinationLabel = new Label();
                totalDestinationLabel.SetBinding(Label.TextProperty, nameof(TransferOrderViewModel.TotalDestination));

                var destinationProgress = new ProgressBar();
                destinationProgress.SetBinding(ProgressBar.ProgressProperty, nameof(TransferOrderViewModel.PercentDestination));

                var tapGesture = new TapGestureRecognizer();
                // The source is the page rather than the item, so the path reaches the command on
                // the page's BindingContext.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenOrderDetailPageCommand", source: this));
                // The "." path passes the item's whole BindingContext, the order view model, as
                // the parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var layout = new StackLayout
                {
                    Children =
                    {
                        totalOriginLabel,
                        originVerifiedLabel,
                        originProgress,
                        totalDestinationLabel,
                        destinationProgress
                    }
                };
                layout.GestureRecognizers.Add(tapGesture);

                return layout;
            });
        }
    }
}
