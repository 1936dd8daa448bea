/*
 * Lets XAML size views, grid rows and columns, and layout spacing as a fraction of the device
 * display. Each attached property has a change callback. It multiplies the new fraction by
 * DisplayWidth or DisplayHeight from a service resolved from the Prism container, then writes the
 * product into WidthRequest, HeightRequest, Height, Width, Spacing or ColumnSpacing. Two height
 * properties work together so that, on high-scaled-density displays, an alternate fraction
 * replaces the normal one when it is positive. Sizes are computed only when a property value
 * changes.
 */
using JaltaLio.Mobile.Application.Contracts.Services;

using Prism.Ioc;

using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.AttachedProperties
{
    public static class ElementSizeAttachedProperty
    {
        /// <summary>
        /// This is a static field initializer, so it runs when the class is first used. At that
        /// point the Prism container must already be able to resolve IEssentialsService, or using
        /// any of these properties from XAML fails.
        /// </summary>
        private static readonly IEssentialsService _essentialsService = Prism.Ioc.ContainerLocator.Current.Resolve<IEssentialsService>();

        /// <summary>
        /// The value is a fraction of the display width, not a percentage. For example, 0.5 on a
        /// display 400 units wide gives a WidthRequest of 200. The default of 0 does not raise the
        /// change callback, so the view keeps its own WidthRequest until a value is set.
        /// </summary>
        public static readonly BindableProperty WidthPersentOfScreenProperty =
            BindableProperty.CreateAttached("WidthPersentOfScreen", typeof(double), typeof(View), (double)0, BindingMode.TwoWay, propertyChanged: WidthPersentOfScreenChanged);

        /// <summary>
        /// The static Get/Set pairs named after each property are the accessors XAML uses to read
        /// and assign the attached value on an element.
        /// </summary>
        public static double GetWidthPersentOfScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(WidthPersentOfScreenProperty);
        }

        public static void SetWidthPersentOfScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(WidthPersentOfScreenProperty, value);
        }

        public static void WidthPersentOfScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // On anything that is not a View the value is stored but nothing is resized.
            if (bindable is View element && newValue != null)
            {
                element.WidthRequest = _essentialsService.DisplayWidth * (double)newValue;
            }
        }

        public static readonly BindableProperty HeightPersentOfHeightScreenProperty =
            BindableProperty.CreateAttached("HeightPersentOfHeightScreen", typeof(double), typeof(View), (double)0, BindingMode.TwoWay, propertyChanged: HeightPersentOfHeightScreenChanged);

        public static double GetHeightPersentOfHeightScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(HeightPersentOfHeightScreenProperty);
        }

        public static void SetHeightPersentOfHeightScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(HeightPersentOfHeightScreenProperty, value);
        }

        public static void HeightPersentOfHeightScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View element && newValue != null)
            {
                // The high-scaled fraction is read here so that this property and the high-scaled
                // one give the same result in either order. For example, with DisplayHeight 800, a
                // normal value of 0.3 and a high-scaled value of 0.25, a high-density device gets
                // 200. Otherwise, or when the high-scaled value is 0, the device gets 240.
                var highScalledPersent = GetHighScalledHeightPersentOfHeightScreen(bindable);
                element.HeightRequest = _essentialsService.DisplayHeight *
                    (_essentialsService.IsHighScalledDensity ?
                        (highScalledPersent > 0) ? highScalledPersent : (double)newValue : (double)newValue);
            }
        }

        public static readonly BindableProperty HighScalledHeightPersentOfHeightScreenProperty =
           BindableProperty.CreateAttached("HighScalledHeightPersentOfHeightScreen", typeof(double), typeof(View), (double)0, BindingMode.TwoWay, propertyChanged: HighScalledHeightPersentOfHeightScreenChanged);

        public static double GetHighScalledHeightPersentOfHeightScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(HighScalledHeightPersentOfHeightScreenProperty);
        }

        public static void SetHighScalledHeightPersentOfHeightScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(HighScalledHeightPersentOfHeightScreenProperty, value);
        }

        private static void HighScalledHeightPersentOfHeightScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            double newVal = (double)newValue;
            // Only a positive value changes anything, so setting it back to 0 leaves the last
            // HeightRequest in place. On a display that is not high-scaled density, the callback
            // recomputes from the normal fraction. That keeps the result the same whichever of the
            // two properties was set last.
            if (bindable is View element && newValue != null && newVal > 0)
            {
                element.HeightRequest = _essentialsService.DisplayHeight *
                    (_essentialsService.IsHighScalledDensity ? newVal : GetHeightPersentOfHeightScreen(bindable));
            }
        }

        public static readonly BindableProperty HeightPersentOfWidthScreenProperty =
            BindableProperty.CreateAttached("HeightPersentOfWidthScreen", typeof(double), typeof(View), (double)0, BindingMode.TwoWay, propertyChanged: HeightPersentOfWidthScreenChanged);

        public static double GetHeightPersentOfWidthScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(HeightPersentOfWidthScreenProperty);
        }

        public static void SetHeightPersentOfWidthScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(HeightPersentOfWidthScreenProperty, value);
        }

        /// <summary>
        /// Height follows the display width, so the element keeps a fixed aspect ratio relative to
        /// the screen width. For example, 0.5625 on a 360-wide display gives 202.5.
        /// </summary>
        public static void HeightPersentOfWidthScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View element && newValue != null)
            {
                element.HeightRequest = _essentialsService.DisplayWidth * (double)newValue;
            }
        }

        /// <summary>
        /// This property is declared for RowDefinition, and its change callback is the method named
        /// HeightPersentOfScreenChanged.
        /// </summary>
        public static readonly BindableProperty RowHeightPersentOfScreenProperty =
                 BindableProperty.CreateAttached("RowHeightPersentOfScreen", typeof(double), typeof(RowDefinition), (double)0, BindingMode.TwoWay, propertyChanged: HeightPersentOfScreenChanged);

        public static double GetRowHeightPersentOfScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(RowHeightPersentOfScreenProperty);
        }

        public static void SetRowHeightPersentOfScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(RowHeightPersentOfScreenProperty, value);
        }

        public static void HeightPersentOfScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RowDefinition element && newValue != null)
            {
                // The double is implicitly converted to an absolute GridLength, so the row becomes
                // a fixed height rather than star or auto sizing.
                element.Height = _essentialsService.DisplayHeight * (double)newValue;
            }
        }

        /// <summary>
        /// Despite the name, this property applies to a ColumnDefinition and sets the column's
        /// width.
        /// </summary>
        public static readonly BindableProperty RowWidthPersentOfScreenProperty =
            BindableProperty.CreateAttached("RowWidthPersentOfScreen", typeof(double), typeof(ColumnDefinition), (double)0, BindingMode.TwoWay, propertyChanged: RowWidthPersentOfScreenChanged);

        public static double GetRowWidthPersentOfScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(RowWidthPersentOfScreenProperty);
        }

        public static void SetRowWidthPersentOfScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(RowWidthPersentOfScreenProperty, value);
        }

        public static void RowWidthPersentOfScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ColumnDefinition element && newValue != null)
            {
                // As with rows, the column becomes an absolute GridLength equal to the display
                // width times the fraction.
                element.Width = _essentialsService.DisplayWidth * (double)newValue;
            }
        }

        public static readonly BindableProperty SpacingPersentOfWidthScreenProperty =
            BindableProperty.CreateAttached("SpacingPersentOfWidthScreen", typeof(double), typeof(StackLayout), (double)0, BindingMode.TwoWay, propertyChanged: SpacingPersentOfWidthScreenChanged);

        public static double GetSpacingPersentOfWidthScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(SpacingPersentOfWidthScreenProperty);
        }

        public static void SetSpacingPersentOfWidthScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(SpacingPersentOfWidthScreenProperty, value);
        }

        public static void SpacingPersentOfWidthScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is StackLayout element && newValue != null)
            {
                // The gap between stacked children scales with display width even when the
                // StackLayout is vertical.
                element.Spacing = _essentialsService.DisplayWidth * (double)newValue;
            }
        }

        public static readonly BindableProperty ColumnSpacingPersentOfWidthScreenProperty =
            BindableProperty.CreateAttached("ColumnSpacingPersentOfWidthScreen", typeof(double), typeof(Grid), (double)0, BindingMode.TwoWay, propertyChanged: ColumnSpacingPersentOfWidthScreenChanged);

        public static double GetColumnSpacingPersentOfWidthScreen(BindableObject bindable)
        {
            return (double)bindable.GetValue(ColumnSpacingPersentOfWidthScreenProperty);
        }

        public static void SetColumnSpacingPersentOfWidthScreen(BindableObject bindable, double value)
        {
            bindable.SetValue(ColumnSpacingPersentOfWidthScreenProperty, value);
        }

        public static void ColumnSpacingPersentOfWidthScreenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Grid element && newValue != null)
            {
                // Only the gap between columns is set. RowSpacing keeps whatever value the Grid
                // already has.
                element.ColumnSpacing = _essentialsService.DisplayWidth * (double)newValue;
            }
        }
    }
}
