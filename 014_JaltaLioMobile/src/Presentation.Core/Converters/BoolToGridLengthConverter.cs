/*
 * Turns a bool into a grid row or column size for one-way bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{

    public class BoolToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true yields Auto sizing. False, null or any non-bool value yields a
            // zero absolute length, which collapses the row or column.
            if ( value is bool valueCasted && valueCasted )
            {
                return new GridLength(1, GridUnitType.Auto);
            }

            return new GridLength(0, GridUnitType.Absolute);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
