using System.CodeDom.Compiler;

using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Converters;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class DataLoadingPopup : BasePopUp
    {
        private Loader _loader;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            var countToBoolConverter = new CountToBoolConverter();
            var zeroToBoolConverter = new ZeroToBoolConverter();
            _loader = new Loader();

            this.SetValue (PopupPage.CloseWhenBackgroundIsClickedProperty, false);
            Resources.Add("CountToBoolConverter", countToBoolConverter);
            Resources.Add("ZeroToBoolConverter", zeroToBoolConverter);

            var __frameContent = new Frame
            {
                Style = (Style)FindResource("PopupFrameBaseStyle"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(20d)
            };
            __frameContent.SetValue(ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty, (double)new OnIdiom<double> { Phone = .21, Tablet = .15 });
            __frameContent.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, (double)new OnIdiom<double> { Phone = .76, Tablet = .42 });

            var mainGrid = new Grid
            {
                RowSpacing = 10d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var titleLabel = new Label
            {
                Style = (Style)FindResource("LabelTitleBold"),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, "Title");
            mainGrid.Children.Add(titleLabel);

            var contentLayout = new StackLayout
            {
                Spacing = 10d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentLayout, 1);
            contentLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsError", converter: new InvertedBoolConverter()));

            var loadingLabel = new Label
            {
                Text = Translate(TranslationConstants.csLoading),
                Style = (Style)FindResource("LabelTitle"),
                HorizontalOptions = LayoutOptions.Center
            };
            loadingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: new InvertedBoolConverter()));
            contentLayout.Children.Add(loadingLabel);

            // Inventory tags row
            var inventoryGrid = new Grid
            {
                ColumnSpacing = 10d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            inventoryGrid.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("keyAllTrueConverter"),
                Bindings =
                {
                    new Binding("IsLoading"),
                    new Binding("NeedLoadInventory")
                }
            });

            var inventoryCountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 10d
            };
            Grid.SetColumn(inventoryCountLayout, 0);

            var inventoryCheckButton = new BorderedImageButton
            {
                ImageSource = SvgImage(ImagesConstants.csCheck),
                ImageColor = (Color)FindResource("SuccessColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            inventoryCheckButton.SetBinding(VisualElement.IsVisibleProperty, "IsInventoryLoaded");
            inventoryCheckButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 20d);
            inventoryCheckButton.SetValue(BorderedImageButton.ImageWidthRequestProperty, 20d);
            inventoryCountLayout.Children.Add(inventoryCheckButton);

            var inventoryCountLabel = new Label
            {
                Style = (Style)FindResource("LabelSubTitleBold"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(inventoryCountLabel, 0);
            inventoryCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryTagsTotalCount", converter: (IValueConverter)FindResource("CountToBoolConverter")));
            inventoryCountLabel.SetBinding(Label.TextProperty, "InventoryTagsTotalCount");
            inventoryCountLayout.Children.Add(inventoryCountLabel);
            inventoryGrid.Children.Add(inventoryCountLayout);

            var tagsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindResource("LabelSubTitle"),
                Text = Translate(TranslationConstants.csTags)
            };
            Grid.SetColumn(tagsLabel, 1);
            inventoryGrid.Children.Add(tagsLabel);
            contentLayout.Children.Add(inventoryGrid);

            // Products row
            var productsGrid = new Grid
            {
                ColumnSpacing = 10d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            productsGrid.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("keyAllTrueConverter"),
                Bindings =
                {
                    new Binding("IsLoading"),
                    new Binding("AreProductsLoading"),
                    new Binding("ProductsTotalCount", converter: (IValueConverter)FindResource("CountToBoolConverter"))
                }
            });

            var productsCountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 10d
            };
            Grid.SetColumn(productsCountLayout, 0);

            var productsCheckButton = new BorderedImageButton
            {
                ImageSource = SvgImage(ImagesConstants.csCheck),
                ImageColor = (Color)FindResource("SuccessColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            productsCheckButton.SetBinding(VisualElement.IsVisibleProperty, "IsProductsLoaded");
            productsCheckButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 20d);
            productsCheckButton.SetValue(BorderedImageButton.ImageWidthRequestProperty, 20d);
            productsCountLayout.Children.Add(productsCheckButton);

            var productsCountLabel = new Label
            {
                Style = (Style)FindResource("LabelSubTitleBold"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            productsCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProductsTotalCount", converter: (IValueConverter)FindResource("CountToBoolConverter")));
            productsCountLabel.SetBinding(Label.TextProperty, "ProductsTotalCount");
            productsCountLayout.Children.Add(productsCountLabel);
            productsGrid.Children.Add(productsCountLayout);

            var productsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindResource("LabelSubTitle"),
                Text = Translate(TranslationConstants.csProducts)
            };
            Grid.SetColumn(productsLabel, 1);
            productsGrid.Children.Add(productsLabel);
            contentLayout.Children.Add(productsGrid);

            // Android progress
            var androidProgressLayout = new StackLayout
            {
                IsVisible = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            _loader.HorizontalOptions = LayoutOptions.Center;
            _loader.VerticalOptions = LayoutOptions.EndAndExpand;
            _loader.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsVisible", source: _loader));
            _loader.WidthRequest = 70d;
            _loader.HeightRequest = 70d;
            _loader.Color = (Color)FindResource("PrimaryColor");
            _loader.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("keyAllTrueConverter"),
                Bindings =
                {
                    new Binding("IsLoading", converter: new InvertedBoolConverter()),
                    new Binding("DataLoadingProgress", converter: (IValueConverter)FindResource("ZeroToBoolConverter"))
                }
            });
            androidProgressLayout.Children.Add(_loader);

            var androidProgressGrid = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            androidProgressGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            var androidProgressBar = new CircularProgressBar
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 70d,
                HeightRequest = 70d,
                Color = (Color)FindResource("PrimaryColor")
            };
            androidProgressBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataLoadingProgress", converter: (IValueConverter)FindResource("CountToBoolConverter")));
            androidProgressBar.SetBinding(CircularProgressBar.ProgressProperty, "DataLoadingProgress");
            androidProgressGrid.Children.Add(androidProgressBar);

            var androidProgressLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelLargeTitleBold"),
                TextColor = (Color)FindResource("DarkBluePrimaryColor")
            };
            androidProgressLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataLoadingProgress", converter: (IValueConverter)FindResource("CountToBoolConverter")));
            androidProgressLabel.SetBinding(Label.TextProperty, new Binding("DataLoadingProgress", stringFormat: "{0:F0}%"));
            androidProgressGrid.Children.Add(androidProgressLabel);
            androidProgressLayout.Children.Add(androidProgressGrid);
            contentLayout.Children.Add(androidProgressLayout);

            // iOS progress
            var iosProgressGrid = new Grid
            {
                IsVisible = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var iosProgressBar = new CircularProgressBar
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 70d,
                HeightRequest = 70d,
                Color = (Color)FindResource("PrimaryColor")
            };
            iosProgressBar.SetBinding(CircularProgressBar.SpinProperty, new Binding("IsLoading", converter: new InvertedBoolConverter()));
            iosProgressBar.SetValue(CircularProgressBar.StrokeProperty, 10d);
            iosProgressBar.SetValue(CircularProgressBar.ProgressProperty, 20d);
            var loadingTrigger = new DataTrigger(typeof(CircularProgressBar))
            {
                Binding = new Binding("IsLoading"),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = CircularProgressBar.ProgressProperty,
                        Value = new Binding("DataLoadingProgress")
                    }
                }
            };
            iosProgressBar.Triggers.Add(loadingTrigger);
            iosProgressGrid.Children.Add(iosProgressBar);

            var iosProgressLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelLargeTitleBold"),
                TextColor = (Color)FindResource("DarkBluePrimaryColor")
            };
            iosProgressLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            iosProgressLabel.SetBinding(Label.TextProperty, new Binding("DataLoadingProgress", stringFormat: "{0:F0}%"));
            iosProgressGrid.Children.Add(iosProgressLabel);
            contentLayout.Children.Add(iosProgressGrid);
            mainGrid.Children.Add(contentLayout);

            // Error section
            var errorGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 5d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetRow(errorGrid, 1);
            errorGrid.SetBinding(VisualElement.IsVisibleProperty, "IsError");

            var errorLabel = new Label
            {
                Text = Translate(TranslationConstants.csDataLoadingError),
                Style = (Style)FindResource("LabelTitle"),
                TextColor = (Color)FindResource("ErrorColor"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(errorLabel, 0);
            errorGrid.Children.Add(errorLabel);

            var retryLabel = new Label
            {
                Text = Translate(TranslationConstants.csRetry),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelTitleBold")
            };

            var retryButton = new BorderedButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Style = (Style)FindResource("keyBorderedButtonWithShadow"),
                WidthRequest = 100d,
                ContentBackgroundColor = (Color)FindResource("PrimaryColor")
            };
            Grid.SetRow(retryButton, 1);
            retryButton.SetBinding(BorderedButton.CommandProperty, "LoadDataCommand");
            retryButton.SetValue(BorderedButton.ContentProperty, retryLabel);
            errorGrid.Children.Add(retryButton);
            mainGrid.Children.Add(errorGrid);

            __frameContent.Content = mainGrid;
            this.Content = __frameContent;
        }

        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Xamarin.Forms.Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource SvgImage(string source)
        {
            return (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = source }).ProvideValue(null);
        }
    }
}
