/*
 * Multi-binding converter that yields true only when every bound value is a boolean true, and maps
 * a true result back to true for each source.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters;

public class AllTrueMultiValueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A null array or a target type that can't hold a bool gives false; an empty array skips
        // the loop and gives true.
        if (values == null || !targetType.IsAssignableFrom(typeof(bool)))
        {
            return false;
        }

        foreach (var value in values)
        {
            if (value is bool boolValue)
            {
                if (!boolValue)
                {
                    return false;
                }
            }
            else
            {
                // Any value that isn't a bool, null included, makes the result false.
                return false;
            }
        }

        return true;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue || targetTypes.Any(t => !t.IsAssignableFrom(typeof(bool))))
        {
            return null;
        }

        // A false value returns null because it doesn't say which sources were false; a true value
        // sets every source to true.
        return boolValue ? targetTypes.Select(t => (object)true).ToArray() : null;
    }
}
