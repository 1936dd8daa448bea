/*
 * Binds a single InventoryCommandMode property to a group of checkable controls, each passing its
 * own mode as the converter parameter. Convert reports whether the bound mode equals that
 * parameter. ConvertBack returns the parameter's mode when a control becomes checked.
 */
using System;
using System.Globalization;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class ScanCommandModeConverter : IValueConverter
    {
        /// <summary>
        /// Holds the last mode matched or checked and is shared by every binding that uses this
        /// instance. ConvertBack returns it on an uncheck, so the bound property keeps its current
        /// mode.
        /// </summary>
        private InventoryCommandMode _currentMode;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool parsed = Enum.TryParse(value.ToString(), out InventoryCommandMode valueToParse) &&
                      Enum.TryParse(parameter.ToString(), out InventoryCommandMode parameterToParse) &&
                      valueToParse == parameterToParse;

            if ( parsed )
            {
                _currentMode = valueToParse;
            }

            return parsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isChecked = Enum.TryParse(parameter.ToString(), out InventoryCommandMode parameterAsInventoryMode) &&
                             bool.TryParse(value.ToString(), out bool isCheckedChange) && isCheckedChange;

            if ( isChecked )
            {
                _currentMode = parameterAsInventoryMode;
                return parameterAsInventoryMode;
            }

            return _currentMode;
        }
    }
}
