/*
 * Builds the row template for transfer orders in this orders list in code rather than XAML. Each
 * row is a swipe container: swiping left reveals a cancel button, and both the swipe and the
 * button run the page view model's cancel command with the row's own item. Tapping the row runs
 * the open-detail command. The row body is a two-row grid with the item content view above a
 * two-part progress bar. Colors and styles are looked up in the page's resources first, then the
 * application's.
 */
namespace JaltaLio.Mobile.Device.Views.Orders.Common;

using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Effects;
using Prism.Mvvm;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Device.Views.Orders.Transfer;

using JaltaLio.Mobile.Device.Views.Orders.Common;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OrdersListPage : BasePage
{
	#region Constructor
	public OrdersListPage()
	{
		InitializeComponent ();
	}
    #endregion

	#region Transfer order item template
	/// <summary>
	/// A new DataTemplate is built on each read of this property, and the list calls
	/// CreateTransferOrderItem once for each row it realizes.
	/// </summary>
	private DataTemplate TransferOrderItemTemplate => new DataTemplate(CreateTransferOrderItem);

	private object CreateTransferOrderItem()
	{
		var contextMenu = new HorizontalSwipeContextMenu();
		// The swipe works only while the bound item's IsCanCancellOrder is true, so rows that
		// cannot be cancelled stay fixed.
		contextMenu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsCanCancellOrder"));
		// The source is the page, so the path reaches the page's BindingContext, the view model,
		// rather than the row item; the "." binding then passes the row item itself as the
		// parameter.
		contextMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding("BindingContext.CancellOrderCommand", source: this));
		contextMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));

		var cancelLayout = new StackLayout
		{
			Spacing = 4,
			BackgroundColor = (Color)GetResource("SelectedPrimaryColor"),
			HorizontalOptions = LayoutOptions.End,
			WidthRequest = 96
		};

		var cancelButton = new BorderTextButton();
		cancelButton.Style = (Style)GetResource("keyBorderedTextImageButtonWithShadowPrimary");
		cancelButton.BackgroundColor = (Color)GetResource("SelectedPrimaryColor");
		cancelButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.CancellOrderCommand", source: this));
		cancelButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
		// The label is translated once, when the row is built, with no service provider passed to
		// the extension.
		cancelButton.Text = (string)((IMarkupExtension)new TranslateExtension { Text = TranslationConstants.csCancel }).ProvideValue(null);
		cancelButton.TextStyle = (Style)GetResource("LabelTitleBold");
		cancelButton.VerticalOptions = LayoutOptions.CenterAndExpand;
		cancelLayout.Children.Add(cancelButton);

		// The cancel view goes into the right-side items, which a left swipe reveals, matching the
		// left-swipe command bound above.
		var cancelSwipeItem = new SwipeItemView { Content = cancelLayout };
		((SwipeItems)contextMenu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(cancelSwipeItem);

		// The first row, 110 high, holds the order content and the second, 30 high, holds the
		// progress bar.
		var itemGrid = new Grid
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
		itemGrid.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(4));
		itemGrid.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.OpenOrderDetailPageCommand", source: this));
		itemGrid.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

		var itemContent = new TransferOrderItemTemplateContentView();
		Grid.SetRow(itemContent, 0);
		itemGrid.Children.Add(itemContent);

		var progressBar = new MultiProgressBar();
		Grid.SetRow(progressBar, 1);
		progressBar.SetValue(MultiProgressBar.ModeProperty, MultiProgressBarMode.Double);
		progressBar.RightSideProgressBarColor = (Color)GetResource("LightSilverColor");
		progressBar.SetBinding(MultiProgressBar.RightSideTitleProperty, new Binding("TotalOrigin"));
		progressBar.SetValue(MultiProgressBar.RightSideTitleColorProperty, Color.Black);
		// The right side is fixed at 100% as a full-width track titled with TotalOrigin, and the
		// center side draws OriginVerified over it at PercentOrigin.
		progressBar.SetValue(MultiProgressBar.RightSideProgressBarPercentProperty, 1d);
		progressBar.CenterSideProgressBarColor = (Color)GetResource("WarningColor");
		progressBar.SetBinding(MultiProgressBar.CenterSideTitleProperty, new Binding("OriginVerified"));
		progressBar.CenterSideTitleColor = (Color)GetResource("WarningColor");
		progressBar.SetBinding(MultiProgressBar.CenterSideProgressBarPercentProperty, new Binding("PercentOrigin"));
		progressBar.SetValue(MultiProgressBar.ProgressHeightRequestProperty, 4d);
		progressBar.TextStyle = (Style)GetResource("LabelMicroBold");
		progressBar.VerticalOptions = LayoutOptions.End;
		itemGrid.Children.Add(progressBar);

		// The grid becomes the swipeable body, and the context menu itself is returned as the
		// template's root view.
		contextMenu.InternalContent = itemGrid;
		return contextMenu;
	}

	private object GetResource(string key)
	{
		// A key found in the page's resources wins; otherwise the application dictionary's indexer
		// is used, which fails if the key is missing there too.
		return Resources.TryGetValue(key, out var value) ? value : Xamarin.Forms.Application.Current.Resources[key];
	}
	#endregion
}
