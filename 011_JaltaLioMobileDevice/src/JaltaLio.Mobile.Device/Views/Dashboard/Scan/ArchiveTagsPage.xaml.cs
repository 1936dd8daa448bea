/*
 * Builds the scan page in code: a location prompt and a scan area share row 1 and swap visibility
 * on IsAcceptedSelectedLocation, and controls bind to view-model properties by name.
 */
using FFImageLoading.Forms;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expander = JaltaLio.Mobile.Presentation.Controls.Expander;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    public partial class ArchiveTagsPage : BasePage
    {
        private ArchiveTagsPage PageRoot;

        private void InitializeComponent()
        {
            PageRoot = this;

            var rootGrid = new Grid { Style = FindResource<Style>("RootGrid") };

            var header = new HeaderControl();
            Grid.SetRow(header, 0);
            header.SetBinding(HeaderControl.TitleProperty, new Binding("Title"));
            header.SetBinding(HeaderControl.CommandProperty, new Binding("BackCommand"));
            rootGrid.Children.Add(header);

            var locationSelectionGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1.8, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(locationSelectionGrid, 1);
            locationSelectionGrid.SetBinding(IsVisibleProperty, new Binding("IsAcceptedSelectedLocation", converter: new InvertedBoolConverter()));

            var locationImageButton = new BorderedImageButton
            {
                ImageSource = ProvideValue<ImageSource>(new SvgImageResourcesExtension { Source = ImagesConstants.csLocation }),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(locationImageButton, 0);
            locationImageButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 200d);
            locationImageButton.SetValue(BorderedImageButton.ImageWidthRequestProperty, 200d);
            locationSelectionGrid.Children.Add(locationImageButton);

            var selectLocationLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(selectLocationLayout, 1);

            var selectLocationLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold"),
                TextDecorations = TextDecorations.Underline,
                TextColor = FindResource<Color>("PrimaryColor"),
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csSelectLocation })
            };
            selectLocationLabel.SetBinding(TouchEffect.CommandProperty, new Binding("OpenLocationSelectionCommand"));
            selectLocationLayout.Children.Add(selectLocationLabel);

            var toContinueLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csToContinue }),
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold")
            };
            selectLocationLayout.Children.Add(toContinueLabel);

            locationSelectionGrid.Children.Add(selectLocationLayout);
            rootGrid.Children.Add(locationSelectionGrid);

            var scanGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0d
            };
            Grid.SetRow(scanGrid, 1);
            scanGrid.SetBinding(IsVisibleProperty, new Binding("IsAcceptedSelectedLocation"));

            var selectedLocationButton = new BorderTextImageButton
            {
                BackgroundColor = Color.White,
                TextColor = FindResource<Color>("SecondaryColor"),
                TextStyle = FindResource<Style>("SecondaryLabelLargeTitleBold")
            };
            Grid.SetRow(selectedLocationButton, 0);
            selectedLocationButton.SetBinding(BorderedButton.CommandProperty, new Binding("OpenLocationSelectionCommand"));
            selectedLocationButton.SetValue(ShadowEffect.ColorProperty, FindResource<Color>("PrimaryColor"));
            selectedLocationButton.SetValue(ShadowEffect.RadiusProperty, Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android ? 8d : 4d);
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                selectedLocationButton.SetValue(ShadowEffect.OffsetYProperty, 4d);
                selectedLocationButton.SetValue(ShadowEffect.OpacityProperty, 0.2d);
            }
            selectedLocationButton.SetBinding(BorderTextImageButton.TextProperty, new Binding("AcceptedSelectedLocation.Name"));
            selectedLocationButton.SetValue(BorderTextImageButton.TextHorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            scanGrid.Children.Add(selectedLocationButton);

            var countersView = new TagCountersView
            {
                Margin = new Thickness(15d, 10d),
                ViewBackgroundColor = FindResource<Color>("ErrorColor")
            };
            Grid.SetRow(countersView, 1);
            countersView.SetBinding(TagCountersView.CountersVmProperty, new Binding("CountersViewModel"));
            countersView.SetBinding(TagCountersView.CommandProperty, new Binding("ActivateTagTypeCommand"));
            countersView.SetBinding(TagCountersView.ActiveTagTypeProperty, new Binding("SelectedTagTypeFilter.Model"));
            countersView.SetValue(TagCountersView.ShowUnknownDraftProperty, false);
            countersView.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: new InvertedBoolConverter()));
            scanGrid.Children.Add(countersView);

            var scannerParameters = new ScannerParametersControl
            {
                Margin = new Thickness(20d, 10d, 20d, 0d)
            };
            Grid.SetRow(scannerParameters, 2);
            scannerParameters.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: new InvertedBoolConverter()));
            scannerParameters.SetBinding(ScannerParametersControl.SelectedScanModeProperty, new Binding("ScanCommandMode", BindingMode.OneWayToSource));
            scanGrid.Children.Add(scannerParameters);

            var actionsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(48) },
                    new RowDefinition { Height = new GridLength(48) }
                },
                RowSpacing = 10d,
                Padding = new Thickness(0d, 5d),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(actionsGrid, 3);
            actionsGrid.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: new InvertedBoolConverter()));

            var sessionButtonsGrid = new Grid
            {
                ColumnSpacing = 0d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                IsVisible = false
            };
            Grid.SetRow(sessionButtonsGrid, 0);
            var manualModeTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("CurrentMode"),
                Value = ScanningMode.Scanning
            };
            manualModeTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            sessionButtonsGrid.Triggers.Add(manualModeTrigger);

            var clearButton = new BorderedButton
            {
                Style = FindResource<Style>("keyBorderedButtonWithShadow"),
                InactiveContentBackgroundColor = FindResource<Brush>("InactiveButtonBackground")
            };
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(BorderedButton.CommandProperty, new Binding("AskClearScannedTagsCommand"));
            var clearLabel = new Label
            {
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csClear }),
                Style = FindResource<Style>("ButtonCenteredLabelStyle")
            };
            clearButton.SetValue(BorderedButton.ContentProperty, clearLabel);
            sessionButtonsGrid.Children.Add(clearButton);

            var finishButton = new BorderedButton
            {
                Style = FindResource<Style>("keyBorderedButtonFillBlue"),
                InactiveContentBackgroundColor = FindResource<Brush>("InactiveButtonBackground")
            };
            Grid.SetColumn(finishButton, 3);
            finishButton.SetBinding(BorderedButton.CommandProperty, new Binding("FinishScanSessionCommand"));
            var finishLabel = new Label
            {
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csFinish }),
                Style = FindResource<Style>("ButtonCenteredLabelStyle"),
                TextColor = Color.White
            };
            finishButton.SetValue(BorderedButton.ContentProperty, finishLabel);
            sessionButtonsGrid.Children.Add(finishButton);

            actionsGrid.Children.Add(sessionButtonsGrid);

            var autoScanButton = new BorderedButton
            {
                Margin = new Thickness(50d, 0d),
                Style = FindResource<Style>("keyBorderedButtonFillBlue"),
                InactiveContentBackgroundColor = FindResource<Brush>("InactiveButtonBackground")
            };
            Grid.SetRow(autoScanButton, 1);
            autoScanButton.SetBinding(BorderedButton.CommandProperty, new Binding("ManageAutoScanningCommand"));

            var scanningTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsAutoScanning"),
                Value = true
            };
            scanningTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = FindResource<object>("DarkBluePrimaryColor")
            });
            autoScanButton.Triggers.Add(scanningTrigger);

            var notScanningTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsAutoScanning"),
                Value = false
            };
            notScanningTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = FindResource<object>("PrimaryColor")
            });
            autoScanButton.Triggers.Add(notScanningTrigger);

            var autoScanContent = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                Spacing = 0d,
                VerticalOptions = LayoutOptions.Center
            };

            var startScanningLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            startScanningLayout.SetBinding(IsVisibleProperty, new Binding("IsAutoScanning", converter: new InvertedBoolConverter()));
            var playIcon = new SvgImage { HeightRequest = 20d, WidthRequest = 20d };
            playIcon.SetValue(CachedImage.SourceProperty, ProvideValue<ImageSource>(new SvgImageResourcesExtension { Source = ImagesConstants.csPlay }));
            startScanningLayout.Children.Add(playIcon);
            var startScanningLabel = new Label
            {
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csStartScanning }),
                Style = FindResource<Style>("ButtonCenteredLabelStyle"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            startScanningLayout.Children.Add(startScanningLabel);
            autoScanContent.Children.Add(startScanningLayout);

            var pauseScanningLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            pauseScanningLayout.SetBinding(IsVisibleProperty, new Binding("IsAutoScanning"));
            var pauseIcon = new SvgImage { HeightRequest = 20d, WidthRequest = 20d };
            pauseIcon.SetValue(CachedImage.SourceProperty, ProvideValue<ImageSource>(new SvgImageResourcesExtension { Source = ImagesConstants.csPause }));
            pauseScanningLayout.Children.Add(pauseIcon);
            var pauseScanningLabel = new Label
            {
                Text = ProvideValue<string>(new TranslateExtension { Text = TranslationConstants.csPauseScanning }),
                Style = FindResource<Style>("ButtonCenteredLabelStyle"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            pauseScanningLayout.Children.Add(pauseScanningLabel);
            autoScanContent.Children.Add(pauseScanningLayout);

            autoScanButton.SetValue(BorderedButton.ContentProperty, autoScanContent);
            actionsGrid.Children.Add(autoScanButton);
            scanGrid.Children.Add(actionsGrid);

            var productsPanel = new ScannedProductsExpandablePanelView();
            var collapsedTrigger = new Trigger(typeof(ScannedProductsExpandablePanelView))
            {
                Property = Expander.IsExpandedProperty,
                Value = false
            };
            collapsedTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 4 });
            productsPanel.Triggers.Add(collapsedTrigger);
            var expandedTrigger = new Trigger(typeof(ScannedProductsExpandablePanelView))
            {
                Property = Expander.IsExpandedProperty,
                Value = true
            };
            expandedTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 1 });
            expandedTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 5 });
            productsPanel.Triggers.Add(expandedTrigger);
            scanGrid.Children.Add(productsPanel);

            var busyOverlay = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyOverlay, 0);
            Grid.SetRowSpan(busyOverlay, 5);
            busyOverlay.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            var loaderLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loaderLayout.Children.Add(new Loader());
            busyOverlay.Content = loaderLayout;
            scanGrid.Children.Add(busyOverlay);

            rootGrid.Children.Add(scanGrid);

            Content = rootGrid;
        }

        private T FindResource<T>(string key)
        {
            // The page's own resources win, and a key missing there falls through to the
            // application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Xamarin.Forms.Application.Current.Resources[key];
        }

        private static T ProvideValue<T>(IMarkupExtension extension)
        {
            // Passes a null service provider, so only extensions that need no provider are used
            // here.
            return (T)extension.ProvideValue(null);
        }
    }
}
