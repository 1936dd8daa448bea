/*
 * Builds in code the item template for an orders list, on a page whose constructor only loads its
 * XAML. Each item is a horizontal swipe container whose body is a two-row card, with order details
 * on top and a progress bar titled with the item's TotalOrigin below. Commands come from the
 * BindingContext of ctrThis rather than from the item, while the item itself (".") is passed as
 * the parameter. So swiping left, tapping the cancel button or touching the card all act on that
 * item.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.Views.Orders.Transfer;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    using Application = Xamarin.Forms.Application;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class OrdersListPage : BasePage
    {
        public OrdersListPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Returns the template typed as object. The factory lambda runs once per item, so every
        /// item gets its own controls and bindings.
        /// </summary>
        object LoadDataTemplate()
        {
            var template = new DataTemplate(() =>
            {
                var borderedNoInfo = new HorizontalSwipeContextMenu();
                // Swiping is possible only while the item's IsCanCancellOrder is true.
                borderedNoInfo.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsCanCancellOrder"));
                // The path starts with BindingContext because the source is ctrThis, not the list
                // item, so the command comes from ctrThis's context.
                borderedNoInfo.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding("BindingContext.CancellOrderCommand", source: ctrThis));
                borderedNoInfo.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));
                #region RightTemplate
                // This fixed 96-unit panel is added to the container's right items and holds only
                // the cancel button.
                var separator = new StackLayout
                {
                    Spacing = 4,
                    BackgroundColor = (Color)Application.Current.Resources["SelectedPrimaryColor"],
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 96
                };

                var cancellImageButton = new BorderTextButton
                {
                    Style = Application.Current.Resources["keyBorderedTextImageButtonWithShadowPrimary"] as Style,
                    BackgroundColor = (Color)Application.Current.Resources["SelectedPrimaryColor"],
                    Text = new TranslateExtension { Text = TranslationConstants.csCancel }.ProvideValue(null) as string,
                    TextStyle = Application.Current.Resources["LabelTitleBold"] as Style,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // This binds the same cancel command and item parameter as the left swipe, so both
                // routes cancel the same order.
                cancellImageButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.CancellOrderCommand", source: ctrThis));
                cancellImageButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));


                separator.Children.Add(cancellImageButton);
                var swipeItem = new SwipeItemView
                {
                    Content = separator
                };

                #endregion RightTemplate

                borderedNoInfo.RightItems.Add(swipeItem);

                var innerGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = 110 }, new RowDefinition { Height = 30 }, },
                    BackgroundColor = Color.White,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                };


                // These effect properties are attached to the whole grid, so both the rounded
                // corners and the touch area cover the full card.
                innerGrid.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(4));
                innerGrid.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.OpenOrderDetailPageCommand", source: ctrThis));
                innerGrid.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                //INNER TOP PART (ZERO ROW)
                var orderInfo = new TransferOrderItemTemplateContentView();


                Grid.SetRow(orderInfo, 0);

                //INNER BOTTOM PART (SECOND ROW)
                var multiProgressBar = new MultiProgressBar
                {
                    RightSideProgressBarColor = (Color)Application.Current.Resources["LightSilverColor"],
                    RightSideTitleColor = Color.Black,
                    RightSideProgressBarPercent = 1,
                    ProgressHeightRequest = 4,
                    Mode = MultiProgressBarMode.ProgressBar,
                    TextStyle = Application.Current.Resources["LabelMicroBold"] as Style,
                    VerticalOptions = LayoutOptions.End
                };
                // Only the title is bound; the bar's colour, percent and mode stay fixed for every
                // item.
                multiProgressBar.SetBinding(MultiProgressBar.RightSideTitleProperty, new Binding("TotalOrigin"));
                Grid.SetRow(multiProgressBar, 1);
                innerGrid.Children.Add(orderInfo);
                innerGrid.Children.Add(multiProgressBar);

                // The card becomes the swipe container's main content, kept apart from the
                // right-side items added earlier.
                borderedNoInfo.InternalContent = innerGrid;



                return borderedNoInfo;
            });

            return template;
        }
    }

}
