/*
 * Builds the page's view tree in code: a header bound to view-model commands, then in row 1 a
 * bound session list with an empty-state view, overlaid by a loader visible while IsBusy is true.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Converters;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard.Scan
{
    public partial class SavedScanPage : BasePage
    {
        public SavedScanPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("ContentToVisible", new ContentToVisible());
            Resources.Add("IsFillCollectionConverter", new IsFillCollectionConverter());
            Resources.Add("UpImageSource", ProvideSvgImage(ImagesConstants.csChevronUp));
            Resources.Add("DownImageSource", ProvideSvgImage(ImagesConstants.csChevronDown));

            var rootGrid = new Grid
            {
                Style = FindApplicationStyle("RootGrid")
            };

            var header = new HeaderControl();
            header.SetBinding(HeaderControl.TitleCommandProperty, "LocationsCommand");
            header.SetBinding(HeaderControl.TitleProperty, "Title");
            header.SetBinding(HeaderControl.CommandProperty, "BackCommand");
            header.SetBinding(HeaderControl.NavigationParametersProperty, "NavigationParameters");
            rootGrid.Children.Add(header);

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical
            };
            Grid.SetRow(scrollView, 1);

            var sessionsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 20)
            };
            sessionsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Sessions");

            var emptyView = new Grid
            {
                Margin = new Thickness(20),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var emptyImage = new BorderedImageButton
            {
                Margin = new Thickness(0),
                ImageSource = (ImageSource)ProvideSvgImage(ImagesConstants.csEmptyPostponedScans),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emptyImage, 0);
            emptyImage.SetValue(BorderedImageButton.ImageHeightRequestProperty, 300d);
            emptyImage.SetValue(BorderedImageButton.ImageWidthRequestProperty, 300d);
            emptyView.Children.Add(emptyImage);

            var emptyLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = FindApplicationStyle("SecondaryLabelLargeTitle"),
                Text = (string)((IMarkupExtension)new TranslateExtension
                {
                    Text = TranslationConstants.csEmptyPostponedSessions
                }).ProvideValue(null)
            };
            Grid.SetRow(emptyLabel, 1);
            emptyView.Children.Add(emptyLabel);

            BindableLayout.SetEmptyView(sessionsLayout, emptyView);
            BindableLayout.SetItemTemplate(sessionsLayout, new DataTemplate(new aa { parentValues = new object[] { this } }.LoadDataTemplate));

            scrollView.Content = sessionsLayout;
            rootGrid.Children.Add(scrollView);

            var busyView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyView, 1);
            busyView.SetBinding(IsVisibleProperty, "IsBusy");

            var loaderLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loaderLayout.Children.Add(new Loader());
            busyView.Content = loaderLayout;
            rootGrid.Children.Add(busyView);

            Content = rootGrid;
        }

        private static object ProvideSvgImage(string source)
        {
            return ((IMarkupExtension)new SvgImageResourcesExtension { Source = source }).ProvideValue(null);
        }

        private static Style FindApplicationStyle(string key)
        {
            // Throws if the key is absent or its value is not a Style.
            return (Style)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
