/*
 * Builds the sorting popup in code: a shadowed row frame style and a selectable image-button style
 * are created, then four rows each pair an ascending and a descending button with entries of the
 * view model's TagSortings list. Each button's binding context is one list entry, so that entry's
 * IsSelected drives the style's data triggers. A tap sends the entry to SelectSortingCommand on
 * the popup's own binding context. Resources come from the application-wide dictionary, and texts
 * and SVG images come from markup extensions.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class ScannedTagsSortingPopUp : BasePopUp
    {
        private void InitializeComponent()
        {
            var frameContainerWithShadowStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 54d },
                    new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0d) },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = ShadowEffect.ColorProperty, Value = FindResource("PrimaryColor") },
                    new Setter { Property = ShadowEffect.RadiusProperty, Value = 4d },
                    new Setter { Property = ShadowEffect.OffsetYProperty, Value = 4d },
                    new Setter
                    {
                        Property = ShadowEffect.OpacityProperty,
                        Value = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android ? 1.0d : 0.2d
                    }
                }
            };

            var sortingImageButtonStyle = new Style(typeof(BorderedImageButton))
            {
                BasedOn = (Style)FindResource("keyImageButtonPrimary"),
                Triggers =
                {
                    new DataTrigger(typeof(BorderedImageButton))
                    {
                        Binding = new Binding("IsSelected"),
                        Value = true,
                        Setters =
                        {
                            new Setter { Property = BorderedButton.ContentBackgroundColorProperty, Value = FindResource("SelectedPrimaryColor") },
                            new Setter { Property = BorderedImageButton.ImageColorProperty, Value = FindResource("DarkTextColor") },
                            new Setter { Property = BorderedButton.BorderThicknessProperty, Value = 1d }
                        }
                    },
                    new DataTrigger(typeof(BorderedImageButton))
                    {
                        Binding = new Binding("IsSelected"),
                        Value = false,
                        Setters =
                        {
                            new Setter { Property = BorderedButton.ContentBackgroundColorProperty, Value = new SolidColorBrush(Color.White) },
                            new Setter { Property = BorderedImageButton.ImageColorProperty, Value = FindResource("DarkBluePrimaryColor") },
                            new Setter { Property = BorderedButton.BorderThicknessProperty, Value = 0d },
                            new Setter { Property = BorderedButton.BorderColorProperty, Value = new SolidColorBrush(Color.White) }
                        }
                    }
                },
                Setters =
                {
                    new Setter { Property = BorderedButton.BorderColorProperty, Value = FindResource("PrimaryColor") },
                    new Setter { Property = BorderedButton.BorderThicknessProperty, Value = 0d },
                    new Setter { Property = BorderedButton.BorderRadiusProperty, Value = 4d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 50d },
                    new Setter { Property = BorderedButton.CommandProperty, Value = new Binding("BindingContext.SelectSortingCommand", source: this) },
                    new Setter { Property = BorderedButton.CommandParameterProperty, Value = new Binding(".") }
                }
            };

            Resources = new ResourceDictionary
            {
                { "FrameContainerWithShadowStyle", frameContainerWithShadowStyle },
                { "keySortingImageButtonStyle", sortingImageButtonStyle }
            };

            var titleLabel = new Label
            {
                Text = Translate(TranslationConstants.csSorting),
                Style = (Style)FindResource("SecondaryLabelLargeTitleBold")
            };

            var popupFrame = new Frame
            {
                Style = (Style)FindResource("PopupFrameBaseStyle")
            };
            popupFrame.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, (double)new OnIdiom<double> { Phone = 0.68d, Tablet = 0.38d });
            popupFrame.Padding = new Thickness(10d, 20d);
            popupFrame.Margin = new Thickness(0d);
            popupFrame.HorizontalOptions = LayoutOptions.Center;
            popupFrame.VerticalOptions = LayoutOptions.Center;
            popupFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 16d,
                IsClippedToBounds = true,
                Children =
                {
                    titleLabel,
                    new StackLayout
                    {
                        Children =
                        {
                            CreateSortingRow(frameContainerWithShadowStyle, sortingImageButtonStyle, TranslationConstants.csName, ImagesConstants.csSortTextAsc, ImagesConstants.csSortTextDesc, 0),
                            CreateSortingRow(frameContainerWithShadowStyle, sortingImageButtonStyle, TranslationConstants.csScanTime, ImagesConstants.csSortTimeAsc, ImagesConstants.csSortTimeDesc, 2),
                            CreateSortingRow(frameContainerWithShadowStyle, sortingImageButtonStyle, TranslationConstants.csSKUSorting, ImagesConstants.csSortTextAsc, ImagesConstants.csSortTextDesc, 4),
                            CreateSortingRow(frameContainerWithShadowStyle, sortingImageButtonStyle, TranslationConstants.csTagsCount, ImagesConstants.csSortNumberAsc, ImagesConstants.csSortNumberDesc, 6)
                        }
                    }
                }
            };

            Content = popupFrame;
        }

        private Frame CreateSortingRow(Style frameStyle, Style buttonStyle, string titleKey, string ascendingImage, string descendingImage, int ascendingIndex)
        {
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10d, 0d, 0d, 0d),
                Text = Translate(titleKey),
                TextColor = (Color)FindResource("DarkBluePrimaryColor"),
                Style = (Style)FindResource("LabelTitleBold")
            };
            Grid.SetColumn(titleLabel, 0);

            var ascendingButton = new BorderedImageButton
            {
                ImageSource = SvgImage(ascendingImage),
                Style = buttonStyle,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(ascendingButton, 1);
            // For the scan-time row, ascendingIndex is 2, so this button binds TagSortings[2] and
            // the descending one binds TagSortings[3]; the four rows together use indices 0
            // through 7.
            ascendingButton.SetBinding(BindableObject.BindingContextProperty, new Binding($"TagSortings[{ascendingIndex}]"));

            var descendingButton = new BorderedImageButton
            {
                ImageSource = SvgImage(descendingImage),
                Style = buttonStyle,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(descendingButton, 2);
            descendingButton.SetBinding(BindableObject.BindingContextProperty, new Binding($"TagSortings[{ascendingIndex + 1}]"));

            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 55d },
                    new ColumnDefinition { Width = 55d }
                },
                ColumnSpacing = 10d,
                Children = { titleLabel, ascendingButton, descendingButton }
            };

            return new Frame
            {
                Style = frameStyle,
                Content = grid
            };
        }

        /// <summary>
        /// Reads only the application-level dictionary, so the styles this popup adds to its own
        /// Resources are not found here, and an absent key throws.
        /// </summary>
        private static object FindResource(string key)
        {
            return Xamarin.Forms.Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Invokes the markup extension directly, with no service provider, to get translated
            // text outside XAML.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource SvgImage(string source)
        {
            return (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = source }).ProvideValue(null);
        }
    }
}
