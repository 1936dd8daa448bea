/*
 * Binding converter that gives true when the bound value is an enumerable with at least one item,
 * found with a single MoveNext; a null or non-enumerable value gives false.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    /// <summary>True when the value (a collection) has items.</summary>
    public class IsFillCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string is an IEnumerable of chars, so any non-empty string also gives true.
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
