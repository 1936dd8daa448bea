/*
 * Builds in code a popup showing an order item's title, SKU, optional company prefix and item
 * reference, a verified-of-total quantity line and a scrollable tag list, mostly bound to the
 * binding context. InitializeComponent places views into a 13-row grid through AddToGrid, keeps
 * the tag templates and their selector in the frame's resources, and registers two names in the
 * popup's name scope. Label colors switch through data triggers on IsShippingOrderPlacementType.
 */
using System.Diagnostics.CodeAnalysis;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Orders.Common;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public partial class OrderItemTagsPopUp : Bases.BasePopUp
    {
        private OrderItemTagsPopUp ctrThis;
        private Label ctrLabelVerifiedColon;

        public OrderItemTagsPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rows 0, 2, 4 and 12 are 6-unit spacers and row 3 holds the full-width separator. Only
        /// row 10, the tag list, is star-sized, so it takes the height left over.
        /// </summary>
        private void InitializeComponent()
        {
            var orderItemTagAllocationTemplate = new DataTemplate(CreateOrderItemTagView);
            var orderItemExcessedTagAllocationTemplate = new DataTemplate(CreateOrderItemTagView);
            var notSupportedTemplate = new DataTemplate(typeof(Label));
            var templateSelector = new OrderItemTagAllocationDataTemplateSelector
            {
                OrderItemTagAllocationDataTemplate = orderItemTagAllocationTemplate,
                OrderItemExcessedTagAllocationDataTemplate = orderItemExcessedTagAllocationTemplate,
                NotSupportedTemplate = notSupportedTemplate
            };

            var resources = new ResourceDictionary
            {
                { "keyOrderItemTagAllocationViewModelDateTemplate", orderItemTagAllocationTemplate },
                { "keyOrderItemExcessedTagAllocationViewModelDataTemplate", orderItemExcessedTagAllocationTemplate },
                { "keyDataTemplateNotSupported", notSupportedTemplate },
                { "keyOrderItemTagAllocationDataTemplateSelector", templateSelector }
            };

            var frame = new Frame
            {
                Style = FindResource<Style>("PopupFrameBaseStyle"),
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Resources = resources
            };
            frame.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, (double)new OnIdiom<double> { Phone = .86, Tablet = .48 });
            frame.SetValue(ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty, (double)new OnIdiom<double> { Phone = .46, Tablet = .32 });

            var grid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("6,Auto,6,1,6,Auto,Auto,Auto,Auto,Auto,*,Auto,6"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("10,*,10"),
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // Title
            var titleLabel = new Label
            {
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold"),
                TextColor = FindResource<Color>("SecondaryColor"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            AddToGrid(grid, titleLabel, 1, 1);

            var separator = new BoxView { Style = FindResource<Style>("PageSeparator") };
            AddToGrid(grid, separator, 3, 0);
            Grid.SetColumnSpan(separator, 3);

            // SKU
            var skuLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            skuLayout.Children.Add(new Label
            {
                Style = FindResource<Style>("SecondaryLabelSubTitle"),
                MaxLines = 1,
                MinimumWidthRequest = 28,
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate(TranslationConstants.csSKU)
            });
            skuLayout.Children.Add(CreateValueLabel("SKUTitle"));
            AddToGrid(grid, skuLayout, 5, 1);

            // Company prefix
            var companyPrefixLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 6, 0, 0)
            };
            companyPrefixLayout.SetBinding(IsVisibleProperty, "IsCompanyPrefixTitleVisible");
            companyPrefixLayout.Children.Add(new Label
            {
                Style = FindResource<Style>("SecondaryLabelSubTitle"),
                Text = Translate(TranslationConstants.csCompanyPrefix)
            });
            companyPrefixLayout.Children.Add(CreateValueLabel("CompanyPrefixTitle"));
            AddToGrid(grid, companyPrefixLayout, 6, 1);

            // Item reference
            var itemReferenceLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 6, 0, 0)
            };
            itemReferenceLayout.SetBinding(IsVisibleProperty, "IsItemReferenceTitleVisisble");
            itemReferenceLayout.Children.Add(new Label
            {
                Style = FindResource<Style>("SecondaryLabelSubTitle"),
                Text = Translate(TranslationConstants.csItemReference)
            });
            itemReferenceLayout.Children.Add(CreateValueLabel("ItemReferenceTitle"));
            AddToGrid(grid, itemReferenceLayout, 7, 1);

            // Verified quantity
            var verifiedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            };
            verifiedLayout.SetBinding(IsVisibleProperty, "IsVerifiedInfoVisible");

            var verifiedColonLabel = new Label
            {
                Text = Translate(TranslationConstants.csVerifiedColon),
                Style = FindResource<Style>("LabelLargeTitleBold")
            };
            verifiedColonLabel.Triggers.Add(CreatePlacementTypeTrigger("True", "WarningColor"));
            verifiedColonLabel.Triggers.Add(CreatePlacementTypeTrigger("False", "SeaBlueColor"));
            verifiedLayout.Children.Add(verifiedColonLabel);

            var verifiedQuantityLabel = new Label();
            verifiedQuantityLabel.SetBinding(Label.TextProperty, "VerifiedQuantity");
            verifiedQuantityLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: verifiedColonLabel));
            verifiedQuantityLabel.Style = FindResource<Style>("LabelLargeTitleBold");
            verifiedLayout.Children.Add(verifiedQuantityLabel);

            verifiedLayout.Children.Add(new Label
            {
                Text = Translate(TranslationConstants.csOf),
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold")
            });

            var quantityLabel = new Label();
            quantityLabel.SetBinding(Label.TextProperty, "Quantity");
            quantityLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: verifiedColonLabel));
            quantityLabel.Style = FindResource<Style>("LabelLargeTitleBold");
            quantityLabel.Triggers.Add(CreatePlacementTypeTrigger("True", "DarkBluePrimaryColor"));
            quantityLabel.Triggers.Add(CreatePlacementTypeTrigger("False", "WarningColor"));
            verifiedLayout.Children.Add(quantityLabel);
            AddToGrid(grid, verifiedLayout, 8, 1);

            // Tags header
            var isnLabel = new Label
            {
                Text = Translate(TranslationConstants.csISN),
                Margin = new Thickness(0, 6, 0, 0),
                Style = FindResource<Style>("SecondaryLabelSubTitle")
            };
            isnLabel.SetBinding(IsVisibleProperty, "IsTagsVisible");
            AddToGrid(grid, isnLabel, 9, 1);

            // No tags warning
            var noTagsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            };
            noTagsLayout.SetBinding(IsVisibleProperty, "IsShippingQCSkippedAndNoTags");
            var noTagsImage = new BorderedImageButton
            {
                ImageSource = SvgImage(ImagesConstants.csWarning),
                HeightRequest = 100,
                WidthRequest = 100,
                ImageColor = FindResource<Color>("WarningColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            noTagsImage.SetValue(BorderedImageButton.ImageHeightRequestProperty, 100d);
            noTagsImage.SetValue(BorderedImageButton.ImageWidthRequestProperty, 100d);
            noTagsLayout.Children.Add(noTagsImage);
            var noTagsLabel = new Label
            {
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold"),
                HorizontalOptions = LayoutOptions.Center
            };
            noTagsLabel.SetBinding(Label.TextProperty, "NoTagsTitle");
            noTagsLayout.Children.Add(noTagsLabel);
            AddToGrid(grid, noTagsLayout, 9, 1);
            Grid.SetRowSpan(noTagsLayout, 3);

            // Tags list
            var tagsScrollView = new ScrollView { Margin = new Thickness(0, 6, 0, 0) };
            tagsScrollView.SetBinding(IsVisibleProperty, "IsTagsVisible");
            var tagsLayout = new StackLayout();
            tagsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "OrderItemTags");
            BindableLayout.SetItemTemplateSelector(tagsLayout, templateSelector);
            tagsScrollView.Content = tagsLayout;
            AddToGrid(grid, tagsScrollView, 10, 1);

            // Shipping QC skipped
            var shippingQcLayout = new StackLayout
            {
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0),
                Orientation = StackOrientation.Horizontal
            };
            shippingQcLayout.SetBinding(IsVisibleProperty, "IsShippingQCSTitleVisible");
            var shippingQcImage = new BorderedImageButton
            {
                ImageSource = SvgImage(ImagesConstants.csWarning),
                ImageColor = FindResource<Color>("WarningColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            shippingQcImage.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
            shippingQcImage.SetValue(BorderedImageButton.ImageWidthRequestProperty, 24d);
            shippingQcLayout.Children.Add(shippingQcImage);
            shippingQcLayout.Children.Add(new Label
            {
                Style = FindResource<Style>("SecondaryLabelLargeTitleBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate(TranslationConstants.csShippingQCIsSkipped)
            });
            AddToGrid(grid, shippingQcLayout, 11, 1);
            Grid.SetColumnSpan(shippingQcLayout, 2);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ctrThis", this);
            nameScope.RegisterName("ctrLabelVerifiedColon", verifiedColonLabel);
            ctrThis = this;
            ctrLabelVerifiedColon = verifiedColonLabel;

            frame.Content = grid;
            Content = frame;
        }

        private static void AddToGrid(Grid grid, View view, int row, int column)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            grid.Children.Add(view);
        }

        private static Label CreateValueLabel(string path)
        {
            var label = new Label
            {
                Style = FindResource<Style>("LabelSubTitle"),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// When IsShippingOrderPlacementType matches value, the trigger sets the label's text color
        /// to the named application color.
        /// </summary>
        private static DataTrigger CreatePlacementTypeTrigger(string value, string colorKey)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsShippingOrderPlacementType"),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource<Color>(colorKey) });
            return trigger;
        }

        private static T FindResource<T>(string key)
        {
            // Throws if the key is missing from the application resources or holds a value of
            // another type.
            return (T)Xamarin.Forms.Application.Current.Resources[key];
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
