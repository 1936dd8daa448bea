/*
 * Builds in code the item template for a list of orders. Each row is a swipe container whose
 * right-side action cancels the order, wrapping a white rounded card that holds the sale-order
 * item view and a two-state progress bar. Commands bind through the page element named "ctrThis"
 * to the page's view model, while the other bindings resolve against the order item. Styles and
 * colors are looked up in the page's resources first, then in the application's.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.Views.Orders.Sale;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersListPage : BasePage
    {
        /// <summary>
        /// The lambda runs once for each row the list realizes, so every row gets its own controls
        /// and bindings.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The button text comes from the translate markup extension when the row is
                // created, as a plain string rather than a binding.
                BorderTextButton cancelButton = new BorderTextButton
                {
                    Style = (Style)FindStaticResource("keyBorderedTextImageButtonWithShadowPrimary"),
                    BackgroundColor = (Color)FindStaticResource("WarningLightColor"),
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = TranslationConstants.csCancel }).ProvideValue(null),
                    TextStyle = (Style)FindStaticResource("LabelTitleBold"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // Inside a template the binding context is the order item, so the command is
                // reached through the named page element and its BindingContext. The "." path on
                // the parameter passes the item itself.
                cancelButton.SetBinding(BorderedButton.CommandProperty, new Binding
                {
                    Source = FindByName("ctrThis"),
                    Path = "BindingContext.CancellOrderCommand"
                });
                cancelButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding { Path = "." });

                HorizontalSwipeContextMenu swipeContent = new HorizontalSwipeContextMenu
                {
                    RightItems =
                    {
                        new SwipeItemView
                        {
                            Content = new StackLayout
                            {
                                Spacing = 4,
                                BackgroundColor = (Color)FindStaticResource("WarningLightColor"),
                                HorizontalOptions = LayoutOptions.End,
                                WidthRequest = 96,
                                Children = { cancelButton }
                            }
                        }
                    }
                };
                // Swiping is possible only while the item's IsCanCancellOrder is true. A left
                // swipe runs the same cancel command with the item, so swiping and tapping the
                // button share one path.
                swipeContent.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding { Path = "IsCanCancellOrder" });
                swipeContent.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding()
                {
                    Source = FindByName("ctrThis"),
                    Path = "BindingContext.CancellOrderCommand"
                });
                swipeContent.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding() { Path = "." });

                SaleOrderItemTemplateContentView itemContent = new SaleOrderItemTemplateContentView();
                Grid.SetRow(itemContent, 0);

                // The right side is fixed at percent 1 and titled with TotalOrigin. The center
                // side, in the warning color, takes its title from OriginVerified and its fill
                // from PercentOrigin.
                MultiProgressBar progressBar = new MultiProgressBar
                {
                    Mode = MultiProgressBarMode.Tow_State,
                    RightSideProgressBarColor = (Color)FindStaticResource("LightSilverColor"),
                    RightSideTitleColor = Color.Black,
                    RightSideProgressBarPercent = 1,
                    CenterSideProgressBarColor = (Color)FindStaticResource("WarningColor"),
                    CenterSideTitleColor = (Color)FindStaticResource("WarningColor"),
                    ProgressHeightRequest = 4,
                    TextStyle = (Style)FindStaticResource("LabelMicroBold"),
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetRow(progressBar, 1);
                progressBar.SetBinding(MultiProgressBar.RightSideTitleProperty, new Binding
                {
                    Path = "TotalOrigin"
                });
                progressBar.SetBinding(MultiProgressBar.CenterSideTitleProperty, new Binding
                {
                    Path = "OriginVerified"
                });
                progressBar.SetBinding(MultiProgressBar.CenterSideProgressBarPercentProperty, new Binding
                {
                    Path = "PercentOrigin"
                });

                // Fixed rows of 122 and 30 make each card 152 high. The item view sits in row 0
                // and the bar in row 1, as set earlier with Grid.SetRow.
                Grid contentGrid = new Grid
                {
                    BackgroundColor = Color.White,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 122 },
                        new RowDefinition { Height = 30 }
                    },
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Children =
                    {
                        itemContent,
                        progressBar
                    }
                };
                contentGrid.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(4));
                // Tapping the card runs OpenOrderDetailPageCommand with the order item, through
                // TouchEffect's attached properties.
                contentGrid.SetBinding(TouchEffect.CommandProperty, new Binding
                {
                    Source = FindByName("ctrThis"),
                    Path = "BindingContext.OpenOrderDetailPageCommand",
                });
                contentGrid.SetBinding(TouchEffect.CommandParameterProperty, new Binding { Path = "." });
                // The card becomes the swipe's visible content, and the swipe menu is the root
                // returned for each row.
                swipeContent.InternalContent = contentGrid;

                return swipeContent;
            });
        }

        /// <summary>
        /// A page resource overrides an application resource with the same key. A key found in
        /// neither makes the application dictionary's indexer throw, and a value of the wrong type
        /// fails at the caller's cast.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return global::Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
