/*
 * Picks a battery tint by integer-dividing the level by ten: 0–9 gives the error color, 10–39 the
 * warning color, and anything higher the primary color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters;

public class BatteryLevelToImageColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value is parsed from its string form, so a null or non-numeric value throws; for
        // example, 25 becomes 2 and selects the warning color.
        var batt = int.Parse(value.ToString().ToLower()) / 10;
        Color color = Color.Default;
        switch (batt)
        {
            case 0:
                color = Constants.Colors.csErrorColor;
                break;
            case >= 1 and <= 3:
                color = Constants.Colors.csWarningColor;
                break;
            default:
                color = Constants.Colors.csPrimary;
                break;
        }

        return color;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
