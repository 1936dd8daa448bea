/*
 * Binding converter that gives true for null or a value equal to zero once converted to double;
 * binding back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    /// <summary>True when the number is zero (or not set).</summary>
    public class ZeroToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Strings are parsed with the invariant culture, so "0.0" gives true and "0,5" is not
            // read as one half; text that is not a number throws FormatException.
            return value == null || System.Convert.ToDouble(value, CultureInfo.InvariantCulture) == 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
