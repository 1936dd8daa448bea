/*
 * Builds in code the list cell for one transfer order: a white card with rounded corners whose
 * taller top row holds the order's item template and whose bottom row holds a three-segment
 * progress bar bound to the order's origin and destination figures. Tapping the card runs the
 * page's detail command for that order. Colors and text style are looked up in the page resources
 * first, then in the application resources.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.Views.Orders.Transfer;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common;

public partial class OrdersListPage : BasePage
{
    private View CreateTransferOrderItemView()
    {
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = 110 },
                new RowDefinition { Height = 30 }
            },
            BackgroundColor = Color.White,
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        CornerRadiusEffect.SetCornerRadius(grid, new CornerRadius(4));
        TouchEffect.SetPressedOpacity(grid, 0.4);
        // The card's own binding context is the order (see the parameter binding below), so the
        // command path is resolved from the element named ctrThis instead of from the item.
        grid.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.OpenOrderDetailPageCommand", source: this.FindByName("ctrThis")));
        // Binding "." passes the bound order object itself as the command parameter.
        grid.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

        var itemView = new TransferOrderItemTemplateContentView();
        Grid.SetRow(itemView, 0);
        grid.Children.Add(itemView);

        var progressBar = new MultiProgressBar();
        Grid.SetRow(progressBar, 1);
        progressBar.SetValue(MultiProgressBar.ModeProperty, MultiProgressBarMode.Triple);

        progressBar.RightSideProgressBarColor = (Color)FindStaticResource("LightSilverColor");
        progressBar.SetBinding(MultiProgressBar.RightSideTitleProperty, new Binding("TotalOrigin"));
        progressBar.SetValue(MultiProgressBar.RightSideTitleColorProperty, Color.Black);
        // The right segment is fixed at 1, while the center and left segments follow the bound
        // origin and destination percentages.
        progressBar.SetValue(MultiProgressBar.RightSideProgressBarPercentProperty, 1d);

        progressBar.CenterSideProgressBarColor = (Color)FindStaticResource("WarningColor");
        progressBar.SetBinding(MultiProgressBar.CenterSideTitleProperty, new Binding("OriginVerified"));
        progressBar.CenterSideTitleColor = (Color)FindStaticResource("WarningColor");
        progressBar.SetBinding(MultiProgressBar.CenterSideProgressBarPercentProperty, new Binding("PercentOrigin"));

        progressBar.LeftSideProgressBarColor = (Color)FindStaticResource("SeaBlueColor");
        progressBar.SetBinding(MultiProgressBar.LeftSideTitleProperty, new Binding("TotalDestination"));
        progressBar.LeftSideTitleColor = (Color)FindStaticResource("SeaBlueColor");
        progressBar.SetBinding(MultiProgressBar.LeftSideProgressBarPercentProperty, new Binding("PercentDestination"));

        progressBar.SetValue(MultiProgressBar.ProgressHeightRequestProperty, 4d);
        progressBar.TextStyle = (Style)FindStaticResource("LabelMicroBold");
        progressBar.VerticalOptions = LayoutOptions.End;
        grid.Children.Add(progressBar);

        return grid;
    }

    private object FindStaticResource(string key)
    {
        // A null page dictionary or a missing key falls through to the application resources,
        // whose indexer throws if the key is absent there too.
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Xamarin.Forms.Application.Current.Resources[key];
    }
}
