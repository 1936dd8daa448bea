/*
 * Builds an expander whose swipeable header shows the total count when expanded or a details
 * prompt when collapsed.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Presentation.Core;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan {
	public partial class ScannedProductsExpandablePanelView : JaltaLio.Mobile.Presentation.Controls.Expander {
		
		/// <summary>
		/// Up and down swipes both call ShowTagsPanelCommand, passing Open or Close.
		/// </summary>
		private void InitializeComponent() {
			_expanderControl = this;
			VerticalOptions = LayoutOptions.FillAndExpand;
			ExpandAnimationLength = 10;
			CollapseAnimationLength = 10;
			SetBinding(global::Xamarin.CommunityToolkit.UI.Views.Expander.IsExpandedProperty, new Binding("IsProductsPanelExpanded", BindingMode.TwoWay));

			var headerGrid = new Grid {
				Margin = new Thickness(0, 3, 0, 0),
				HeightRequest = 60
			};
			headerGrid.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: new InvertedBoolConverter()));

			var openSwipeGestureRecognizer = new SwipeGestureRecognizer {
				Direction = SwipeDirection.Up,
				CommandParameter = ProductPanelAction.Open
			};
			openSwipeGestureRecognizer.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("ShowTagsPanelCommand"));
			headerGrid.GestureRecognizers.Add(openSwipeGestureRecognizer);

			var closeSwipeGestureRecognizer = new SwipeGestureRecognizer {
				Direction = SwipeDirection.Down,
				CommandParameter = ProductPanelAction.Close
			};
			closeSwipeGestureRecognizer.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("ShowTagsPanelCommand"));
			headerGrid.GestureRecognizers.Add(closeSwipeGestureRecognizer);

			var outerFrame = new ContentView {
				BackgroundColor = (Color)global::Xamarin.Forms.Application.Current.Resources["DarkBluePrimaryColor"],
				Padding = new Thickness(0, 4, 0, 0)
			};
			outerFrame.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(30));

			var innerFrame = new ContentView {
				BackgroundColor = Color.White
			};
			innerFrame.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(32));

			var handleBox = new BoxView {
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(0, 4, 0, 0),
				HeightRequest = 6,
				WidthRequest = 100,
				BackgroundColor = (Color)global::Xamarin.Forms.Application.Current.Resources["DarkBluePrimaryColor"]
			};
			handleBox.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(3));

			innerFrame.Content = handleBox;
			outerFrame.Content = innerFrame;
			headerGrid.Children.Add(outerFrame);

			var bottomFillBox = new BoxView {
				BackgroundColor = Color.White,
				Margin = new Thickness(0, 25, 0, 0),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			headerGrid.Children.Add(bottomFillBox);

			var totalCountLabel = new Label {
				Margin = new Thickness(0, 10, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			totalCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", source: _expanderControl));
			var totalCountFormat = (string)new TranslateExtension {
				Text = TranslationConstants.csTotalTagItemsCounter,
			}.ProvideValue(null);
			totalCountLabel.SetBinding(Label.TextProperty, new Binding("CountersViewModel.TotalCount", stringFormat: totalCountFormat));
			totalCountLabel.Style = (Style)global::Xamarin.Forms.Application.Current.Resources["LabelTitleBold"];
			totalCountLabel.TextColor = (Color)global::Xamarin.Forms.Application.Current.Resources["DarkBluePrimaryColor"];
			headerGrid.Children.Add(totalCountLabel);

			var showDetailsLabel = new Label {
				Margin = new Thickness(0, 10, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			showDetailsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: new InvertedBoolConverter(), source: _expanderControl));
			showDetailsLabel.Text = (string)new TranslateExtension {
				Text = TranslationConstants.csShowScannedTagsDetails,
			}.ProvideValue(null);
			showDetailsLabel.Style = (Style)global::Xamarin.Forms.Application.Current.Resources["LabelTitleBold"];
			showDetailsLabel.TextColor = (Color)global::Xamarin.Forms.Application.Current.Resources["DarkBluePrimaryColor"];
			headerGrid.Children.Add(showDetailsLabel);

			SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.HeaderProperty, headerGrid);

			var contentTemplate = new DataTemplate();
			var contentTemplateLoader = new ScannedProductsExpandablePanelView.dl {
				parentValues = new object[] { contentTemplate, this },
				root = this
			};
			((IDataTemplate)contentTemplate).LoadTemplate = contentTemplateLoader.LoadDataTemplate;
			SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.ContentTemplateProperty, contentTemplate);
		}
	}
}
