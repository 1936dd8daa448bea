/*
 * Builds the scanned-products panel in code: a header with a tag-type filter button, a sort button
 * and a search field, then two alternative bodies. One body is a paged products scroll view, the
 * other a grouped list of unrecognized tags. The triggers and bindings all read the panel's
 * binding context, so `SelectedTagTypeFilter.Model` decides which body is shown and which header
 * controls stay usable. Bindable properties and commands do the work, and `FindResource` supplies
 * styles and colors from this element or the application.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Presentation.ViewModels.ExpandablePanels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Common.Tags;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using JaltaLio.Mobile.Presentation.Core.Behaviors;
using JaltaLio.Mobile.Presentation.Core.Converters;
using JaltaLio.Mobile.Presentation.Core.Extensions;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedProductsExpandablePanelView : Expander
    {
        public ScannedProductsExpandablePanelView()
        { 
            // Margin is set before `InitializeComponent`, so a margin set in the XAML overrides
            // this default.
            Margin = ExpanderConstants.DefaultMargin;
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole panel body. The unknown-tags list is created first because the products
        /// scroll view binds its own visibility to that list and needs it as the binding source.
        /// </summary>
        private object LoadContentTemplate()
        {
            // `RecycleElement` reuses cells while scrolling, so the item templates must take all
            // their values from bindings, not from per-instance state.
            var unknownTagsListView = new ListView(ListViewCachingStrategy.RecycleElement);

            var content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)FindResource("BackPageColor")
            };
            // The content's height is a share of the screen height: 54% on tablets and 80% on
            // other devices.
            content.SetValue(ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty,
                Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet ? 0.54 : 0.8);
            content.Padding = new Thickness(0, 0, 0, 5);

            // Two auto-height rows: row 0 holds the filter button (3.5 star) and the sort button
            // (1 star), row 1 holds the search field spanning both columns. Each child sets its
            // own row and column inside its factory method.
            var headerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowSpacing = 10,
                ColumnSpacing = 15,
                Padding = new Thickness(10, 0, 10, 10),
                BackgroundColor = Color.White
            };

            headerGrid.Children.Add(CreateTagTypeFilterButton());
            headerGrid.Children.Add(CreateSortingButton());
            headerGrid.Children.Add(CreateSearchButton());
            content.Children.Add(headerGrid);

            content.Children.Add(CreateProductsScrollView(unknownTagsListView));

            // Grouping is on, so each item of `UnrecognizedTagGroups` is a group whose header and
            // rows use the two templates set below.
            unknownTagsListView.SetBinding(ListView.ItemsSourceProperty, "UnrecognizedTagGroups");
            unknownTagsListView.IsGroupingEnabled = true;
            unknownTagsListView.Style = (Style)FindResource("BaseXFList");
            unknownTagsListView.VerticalOptions = LayoutOptions.FillAndExpand;
            unknownTagsListView.HasUnevenRows = true;
            // Hidden by default. The trigger below shows the list only while the selected tag-type
            // filter is `Unknown`, and leaving that value restores this false.
            unknownTagsListView.IsVisible = false;

            var unknownTagsTrigger = new DataTrigger(typeof(ListView))
            {
                Binding = new Binding("SelectedTagTypeFilter.Model"),
                Value = ScannedTagTypes.Unknown
            };
            unknownTagsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            unknownTagsListView.Triggers.Add(unknownTagsTrigger);

            unknownTagsListView.GroupHeaderTemplate = new DataTemplate(LoadUnknownTagGroupHeaderTemplate);
            unknownTagsListView.ItemTemplate = new DataTemplate(LoadUnknownTagItemTemplate);
            content.Children.Add(unknownTagsListView);

            return content;
        }

        /// <summary>
        /// Builds the button that opens the tag-type filter popup and shows the current filter with
        /// its count.
        /// </summary>
        private BorderedButton CreateTagTypeFilterButton()
        {
            var button = new BorderedButton();
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, 0);
            button.SetBinding(BorderedButton.CommandProperty, "OpenTagTypeFiltersPopUpCommand");
            button.Style = (Style)FindResource("keyBorderedButtonWithShadow");
            button.HorizontalOptions = LayoutOptions.Fill;
            button.SetValue(BorderedButton.BorderThicknessProperty, 0.5);
            button.BorderColor = (Brush)FindResource("SilverColor");

            var buttonContent = new StackLayout
            {
                Padding = new Thickness(14, 0, 4, 0),
                Orientation = StackOrientation.Horizontal
            };
            // Rebinds the button content to `SelectedTagTypeFilter`, so `Title` and `TagsCount`
            // below are read from the selected filter, not from the panel's context.
            buttonContent.SetBinding(BindableObject.BindingContextProperty, "SelectedTagTypeFilter");

            var titleLabel = new Label
            {
                Style = (Style)FindResource("LabelOrderStatus"),
                FontSize = (double)FindResource("keyFontSizeLarge")
            };
            // With `Title` "Shoes" and `TagsCount` 12, the label reads "Shoes (12)".
            titleLabel.SetBinding(Label.TextProperty, new MultiBinding
            {
                StringFormat = "{0} ({1})",
                Bindings =
                {
                    new Binding("Title"),
                    new Binding("TagsCount")
                }
            });
            buttonContent.Children.Add(titleLabel);

            // The chevron is input-transparent, so taps on it reach the surrounding button and its
            // command.
            buttonContent.Children.Add(new SvgImage
            {
                Source = GetSvgImage(ImagesConstants.csChevronDown),
                WidthRequest = 25,
                HeightRequest = 25,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            });

            button.SetValue(BorderedButton.ContentProperty, buttonContent);
            return button;
        }

        /// <summary>
        /// Builds the sort button. Its command opens the sorting popup, its icon follows the
        /// selected sort case, and its background follows whether a product filter is applied.
        /// </summary>
        private BorderedImageButton CreateSortingButton()
        {
            var button = new BorderedImageButton();
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, 1);
            button.SetBinding(BorderedButton.CommandProperty, "OpenSortingPopUpCommand");
            button.ImageSource = GetSvgImage(ImagesConstants.csFilter);
            button.Style = (Style)FindResource("keyBorderedImageButtonWithShadowPrimary");
            button.IsEnabled = true;
            button.InactiveContentBackgroundColor = (Brush)FindResource("InactiveButtonBackground");

            var unknownTagsTrigger = new DataTrigger(typeof(BorderedImageButton))
            {
                Binding = new Binding("SelectedTagTypeFilter.Model"),
                Value = ScannedTagTypes.Unknown
            };
            // Sorting applies to products only, so the button is disabled while the `Unknown`
            // tag-type filter is selected.
            unknownTagsTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            button.Triggers.Add(unknownTagsTrigger);

            // One trigger per sort case swaps the icon when `SelectedTagSorting.Model` matches.
            // SKU sorting reuses the text icons of name sorting. With no matching case, the
            // `csFilter` icon set above stays.
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.NameAsc, ImagesConstants.csSortTextAsc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.NameDesc, ImagesConstants.csSortTextDesc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.TimeAsc, ImagesConstants.csSortTimeAsc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.TimeDesc, ImagesConstants.csSortTimeDesc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.SkuAsc, ImagesConstants.csSortTextAsc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.SkuDesc, ImagesConstants.csSortTextDesc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.QuantityAsc, ImagesConstants.csSortNumberAsc));
            button.Triggers.Add(CreateSortingTrigger(TagSortingCase.QuantityDesc, ImagesConstants.csSortNumberDesc));

            // These two triggers give the button a highlighted background while
            // `IsProductFilterApplied` matches "True", and a white one while it matches "False".
            var filterAppliedTrigger = new DataTrigger(typeof(BorderedImageButton))
            {
                Binding = new Binding("IsProductFilterApplied"),
                Value = "True"
            };
            filterAppliedTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = FindResource("SelectedPrimaryColor")
            });
            button.Triggers.Add(filterAppliedTrigger);

            var filterNotAppliedTrigger = new DataTrigger(typeof(BorderedImageButton))
            {
                Binding = new Binding("IsProductFilterApplied"),
                Value = "False"
            };
            filterNotAppliedTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = new SolidColorBrush(Color.White)
            });
            button.Triggers.Add(filterNotAppliedTrigger);

            return button;
        }

        /// <summary>
        /// Builds the search field in row 1. It is hidden for the `Unknown` filter because the
        /// unknown-tags list is not searched.
        /// </summary>
        private BorderedButton CreateSearchButton()
        {
            var button = new BorderedButton();
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, 0);
            Grid.SetColumnSpan(button, 2);
            button.Style = (Style)FindResource("keyBorderedButtonWithShadow");
            button.SetValue(BorderedButton.BorderThicknessProperty, 0.5);
            button.BorderColor = (Brush)FindResource("SilverColor");
            button.SetValue(BorderedButton.ContentBackgroundColorProperty, new SolidColorBrush(Color.White));
            button.IsVisible = true;

            var unknownTagsTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("SelectedTagTypeFilter.Model"),
                Value = ScannedTagTypes.Unknown
            };
            unknownTagsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            button.Triggers.Add(unknownTagsTrigger);

            var searchGrid = new Grid
            {
                Padding = new Thickness(10, 0, 14, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // This image button has no command bound. It is shown at a fixed 40 height in the
            // 40-wide first column.
            var searchImageButton = new BorderedImageButton();
            Grid.SetColumn(searchImageButton, 0);
            searchImageButton.SetValue(BorderedButton.ContentBackgroundColorProperty, new SolidColorBrush(Color.White));
            searchImageButton.ImageSource = GetSvgImage(ImagesConstants.csSearch);
            searchImageButton.ImageColor = (Color)FindResource("SecondaryColor");
            searchImageButton.Style = (Style)FindResource("keyImageButton");
            searchImageButton.HeightRequest = 40;
            searchImageButton.HorizontalOptions = LayoutOptions.Center;
            searchImageButton.VerticalOptions = LayoutOptions.Center;
            searchImageButton.SetValue(BorderedButton.BorderThicknessProperty, 0d);
            searchGrid.Children.Add(searchImageButton);

            var searchEntry = new Entry
            {
                HorizontalOptions = LayoutOptions.Fill,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                ReturnType = ReturnType.Search,
                FontFamily = "NunitoBoldItalic"
            };
            Grid.SetColumn(searchEntry, 1);
            // `Entry.Text` binds two-way by default, so typed text reaches `SearchText` before
            // `SearchCommand` runs.
            searchEntry.SetBinding(Entry.TextProperty, "SearchText");
            // `SearchCommand` runs when the search return key is pressed, and also from the
            // stopped-typing behavior below.
            searchEntry.SetBinding(Entry.ReturnCommandProperty, "SearchCommand");
            searchEntry.Effects.Add(new Xamarin.CommunityToolkit.Effects.RemoveBorderEffect());
            // The added behavior is `SetFocusWhenVisibleBehavior`.
            searchEntry.Behaviors.Add(new SetFocusWhenVisibleBehavior());

            // Runs `SearchCommand` one second after the last keystroke. A minimum length of 0
            // means clearing the field also triggers a search, and the keyboard stays open while
            // results load.
            var stoppedTypingBehavior = new Xamarin.CommunityToolkit.Behaviors.UserStoppedTypingBehavior
            {
                StoppedTypingTimeThreshold = 1000,
                MinimumLengthThreshold = 0,
                ShouldDismissKeyboardAutomatically = false
            };
            stoppedTypingBehavior.SetBinding(Xamarin.CommunityToolkit.Behaviors.UserStoppedTypingBehavior.CommandProperty, "SearchCommand");
            searchEntry.Behaviors.Add(stoppedTypingBehavior);
            searchGrid.Children.Add(searchEntry);

            button.SetValue(BorderedButton.ContentProperty, searchGrid);
            return button;
        }

        /// <summary>
        /// Builds the products body. It is visible exactly when the unknown-tags list is hidden, so
        /// only one of the two bodies is ever shown.
        /// </summary>
        private ScrollView CreateProductsScrollView(ListView unknownTagsListView)
        {
            var scrollView = new ScrollView
            {
                Padding = new Thickness(10, 0)
            };
            scrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "IsVisible",
                converter: new Xamarin.CommunityToolkit.Converters.InvertedBoolConverter(),
                source: unknownTagsListView));

            // Runs `LoadMoreProductsCommand` when the behavior's remaining-items threshold is
            // reached during scrolling, so `PaginatedProducts` can grow page by page.
            var loadMoreBehavior = new RemainingItemsThresholdReachedScrollViewBehaviour();
            loadMoreBehavior.SetBinding(RemainingItemsThresholdReachedScrollViewBehaviour.RemainingItemsThresholdReachedCommandProperty, "LoadMoreProductsCommand");
            scrollView.Behaviors.Add(loadMoreBehavior);

            var productsLayout = new StackLayout
            {
                Spacing = 10
            };
            productsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "PaginatedProducts");

            // While the `ContentToVisible` conversion of `SearchText` equals "True", the items
            // source switches to `SearchResultProducts`. When that stops, the trigger restores the
            // `PaginatedProducts` binding.
            var searchTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("SearchText", converter: new ContentToVisible()),
                Value = "True"
            };
            searchTrigger.Setters.Add(new Setter
            {
                Property = BindableLayout.ItemsSourceProperty,
                Value = new Binding("SearchResultProducts")
            });
            productsLayout.Triggers.Add(searchTrigger);

            BindableLayout.SetItemTemplate(productsLayout, new DataTemplate(LoadProductItemTemplate));

            scrollView.Content = productsLayout;
            return scrollView;
        }

        /// <summary>
        /// Builds a trigger that shows `image` on the sort button while `SelectedTagSorting.Model`
        /// equals `sortingCase`. It is static because it touches no instance state.
        /// </summary>
        private static DataTrigger CreateSortingTrigger(TagSortingCase sortingCase, string image)
        {
            var trigger = new DataTrigger(typeof(BorderedImageButton))
            {
                Binding = new Binding("SelectedTagSorting.Model"),
                Value = sortingCase
            };
            trigger.Setters.Add(new Setter
            {
                Property = BorderedImageButton.ImageSourceProperty,
                Value = GetSvgImage(image)
            });
            return trigger;
        }

        /// <summary>
        /// Calls the SVG markup extension from code with a null service provider, and casts its
        /// result to `ImageSource`. Each call builds a new extension.
        /// </summary>
        private static ImageSource GetSvgImage(string source)
        {
            var extension = new SvgImageResourcesExtension { Source = source };
            return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Looks up a resource in this element's own dictionary first, then in the application's.
        /// Dictionaries of parent pages are not searched. The application indexer throws if the key
        /// is in neither, and each caller's cast throws if the value has another type.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;

            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
