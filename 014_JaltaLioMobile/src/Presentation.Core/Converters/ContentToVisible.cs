/*
 * Binding converter that gives true when the bound value's ToString has any non-whitespace text;
 * null, empty or whitespace-only values give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    /// <summary>True when the value (a text) has content.</summary>
    public class ContentToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: binding back from the view throws.
            throw new NotImplementedException();
        }
    }
}
