/*
 * Shows one ordered product's row, with its quantity, title, SKU and optional color/size/weight
 * options. The constructor resolves the application preferences from the Prism container, binds
 * two labels to this view's own bindable properties, and then sizes the title and grid rows from
 * two preference flags. Setting ExcessedTagsQuantity runs a static callback that swaps between the
 * excessed-tags group and the destination-verified layout.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Convert;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersProductsItemView
    {
        /// <summary>
        /// Applied to the quantity label's text color by the binding made in the constructor.
        /// </summary>
        public static readonly BindableProperty QuantityTextColorProperty =
            BindableProperty.Create(nameof(QuantityTextColor), typeof(Color), typeof(OrdersProductsItemView), Color.Default);

        /// <summary>
        /// Its property-changed callback switches the excessed-tags and destination-verified
        /// visibility.
        /// </summary>
        public static readonly BindableProperty ExcessedTagsQuantityProperty =
            BindableProperty.Create(nameof(ExcessedTagsQuantity), typeof(int), typeof(OrdersProductsItemView), 0, propertyChanged: ExcessedTagsQuantityPropertyChanged);

        private readonly IApplicationPreferences _applicationPreferences;

        public OrdersProductsItemView()
        {
            InitializeComponent();

            // The container locator must be set up before this view is built, and the preferences
            // are read only during construction.
            _applicationPreferences = ContainerLocator.Current.Resolve<IApplicationPreferences>();

            // Source = this lets the label follow QuantityTextColor no matter what the label's
            // BindingContext is.
            ctrLabelQuantity.SetBinding(Label.TextColorProperty,
                                        new Binding
                                        {
                                            Source = this,
                                            Path = QuantityTextColorProperty.PropertyName
                                        });

            ctrLabelExcessedTagsQuantity.SetBinding(Label.TextProperty,
                                                    new Binding
                                                    {
                                                        Source = this,
                                                        Path = ExcessedTagsQuantityProperty.PropertyName
                                                    });

            if (!_applicationPreferences.IsShowProductItemTemplateOptions)
            {
                // RemoveAt(2) drops the grid's third row definition, so the grid must define at
                // least three rows.
                _gridTitleSkuOptions.Children.Remove(ctrGridColorSizeWeight);
                _gridTitleSkuOptions.RowDefinitions.RemoveAt(2);
            }

            // A one-line title is 21 high with options and 28 without. A two-line title is 42
            // high.
            if (_applicationPreferences.IsProductCardTitleOfOneLine)
            {
                _labelTitle.MaxLines = 1;

                if (!_applicationPreferences.IsShowProductItemTemplateOptions)
                {
                    _labelTitle.HeightRequest = 28;
                    ctrSkuStackLayout.HeightRequest = 28;

                    // With the options row gone, the SKU layout spans two rows to fill the space.
                    SetRowSpan(ctrSkuStackLayout, 2);

                    _gridHeightRow1.Height = new GridLength(58);
                }
                else
                {
                    _labelTitle.HeightRequest = 21;
                    _gridHeightRow1.Height = new GridLength(65);
                }
            }
            else
            {
                _labelTitle.MaxLines = 2;
                _labelTitle.HeightRequest = 42;

                // With options the row height is 86, and without them it is 64.
                _gridHeightRow1.Height = new GridLength(_applicationPreferences.IsShowProductItemTemplateOptions ? 86 : 64);
            }
        }

        public Color QuantityTextColor
        {
            get => (Color)GetValue(QuantityTextColorProperty);
            set => SetValue(QuantityTextColorProperty, value);
        }

        public int ExcessedTagsQuantity
        {
            get => (int)GetValue(ExcessedTagsQuantityProperty);
            set => SetValue(ExcessedTagsQuantityProperty, value);
        }

        private static void ExcessedTagsQuantityPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // For example, a value of 3 shows both tag elements, sets the label to "3" and hides
            // the verified layout. A value of 0 or less does the reverse.
            var excessedTagsQuantity = ToInt32(newValue);

            if (bindable is OrdersProductsItemView view)
            {
                var hasExcessedTags = excessedTagsQuantity > 0;
                view.ctrStackLayoutExcessedTags.IsVisible = hasExcessedTags;
                view.ctrContentViewExcessedTags.IsVisible = hasExcessedTags;
                view.ctrLabelExcessedTagsQuantity.Text = excessedTagsQuantity.ToString();
                view.ctrStackLayoutDestinationVerified.IsVisible = !hasExcessedTags;
            }
        }
    }
}
