/*
 * Builds in code the view for one sale order in the orders list: a swipe menu whose right-side
 * item cancels the order, wrapped around a tappable card that shows the order content above a
 * progress bar. Some bindings read the list item itself (".", "IsCanCancellOrder", "TotalOrigin").
 * The commands are reached through the page's BindingContext, so the page's view model must expose
 * CancellOrderCommand and OpenOrderDetailPageCommand. All styles and colors come through
 * GetResource.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.Views.Orders.Sale;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlFilePath("Views/Orders/Common/OrdersListPage.xaml")]
    public partial class OrdersListPage : BasePage
    {
        /// <summary>
        /// Checks the page's own resource dictionary first and falls back to the application
        /// dictionary, so a page-level key overrides an app-wide key of the same name; the fallback
        /// indexer throws if neither dictionary has the key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Xamarin.Forms.Application.Current.Resources[key];
        }

        private View CreateSaleOrderItemView()
        {
            var menu = new HorizontalSwipeContextMenu();
            // Swiping is enabled only while the item's IsCanCancellOrder is true.
            menu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsCanCancellOrder"));
            // With source set to this, the path resolves against the page, so the command comes
            // from the page's view model while the "." parameter binding passes the list item
            // itself.
            menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding("BindingContext.CancellOrderCommand", source: this));
            menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));

            var cancelLayout = new StackLayout
            {
                Spacing = 4d,
                BackgroundColor = (Color)GetResource("WarningLightColor"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 96d
            };

            var cancelButton = new BorderTextButton();
            cancelButton.Style = (Style)GetResource("keyBorderedTextImageButtonWithShadowPrimary");
            cancelButton.BackgroundColor = (Color)GetResource("WarningLightColor");
            cancelButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.CancellOrderCommand", source: this));
            cancelButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
            // The translation is resolved once, when the view is built, so the button holds a
            // plain string rather than a live binding.
            cancelButton.Text = (string)((IMarkupExtension)new TranslateExtension { Text = TranslationConstants.csCancel }).ProvideValue(null);
            cancelButton.TextStyle = (Style)GetResource("LabelTitleBold");
            cancelButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            cancelLayout.Children.Add(cancelButton);

            // The cancel layout becomes the menu's right-side swipe item; the cast relies on
            // RightItems already holding a SwipeItems instance.
            var swipeItemView = new SwipeItemView { Content = cancelLayout };
            ((SwipeItems)menu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItemView);

            var grid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0d,
                ColumnSpacing = 0d
            };
            // Fixed row heights of 122 for the order content and 30 for the progress bar make each
            // card 152 units tall.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(122) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(4));
            // Tapping anywhere on the card runs the page's detail command with the item as its
            // parameter.
            grid.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.OpenOrderDetailPageCommand", source: this));
            grid.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

            var itemContent = new SaleOrderItemTemplateContentView();
            Grid.SetRow(itemContent, 0);
            grid.Children.Add(itemContent);

            var progressBar = new MultiProgressBar();
            Grid.SetRow(progressBar, 1);
            // Uses the enum's default value, the member equal to zero.
            progressBar.SetValue(MultiProgressBar.ModeProperty, default(MultiProgressBarMode));
            progressBar.RightSideProgressBarColor = (Color)GetResource("LightSilverColor");
            progressBar.SetBinding(MultiProgressBar.RightSideTitleProperty, new Binding("TotalOrigin"));
            progressBar.SetValue(MultiProgressBar.RightSideTitleColorProperty, Color.Black);
            // The right side is fixed at 1 in silver and labelled with TotalOrigin, so it does not
            // change with any other item value.
            progressBar.SetValue(MultiProgressBar.RightSideProgressBarPercentProperty, 1d);
            progressBar.SetValue(MultiProgressBar.ProgressHeightRequestProperty, 4d);
            progressBar.TextStyle = (Style)GetResource("LabelMicroBold");
            progressBar.VerticalOptions = LayoutOptions.End;
            grid.Children.Add(progressBar);

            // The grid becomes the swipeable content, and the menu is the root view that gets
            // returned.
            menu.InternalContent = grid;
            return menu;
        }
    }
}
