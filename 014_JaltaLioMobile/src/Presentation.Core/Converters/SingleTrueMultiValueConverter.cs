/*
 * Combines several bound bools into one, returning true as soon as a true value is met. In
 * reverse, it spreads true to every source.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class SingleTrueMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ( values == null || !targetType.IsAssignableFrom(typeof(bool)) )
            {
                return false;
            }

            // Values are read in order. [false, true] gives true; [null, true] gives false because
            // the non-bool comes first; [true, null] gives true.
            foreach ( var value in values )
            {
                if ( value is not bool boolValue )
                {
                    return false;
                }

                if ( boolValue )
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue && targetTypes.All(t => t.IsAssignableFrom(typeof(bool))))
            {
                if (boolValue)
                {
                    return targetTypes.Select(_ => (object) true).ToArray();
                }
            }

            // False, a non-bool value, or any target type that cannot take a bool yields null.
            return null;
        }
    }
}
