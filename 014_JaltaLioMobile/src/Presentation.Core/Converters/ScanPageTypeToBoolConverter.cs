/*
 * Reports true for the EAN candidate search scan page mode and false for order inventory, parsing
 * the value from its text form.
 */
using System;
using System.Globalization;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class ScanPageTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that does not parse returns false, but a parsed mode other than the two handled
            // ones throws NotImplementedException. A null value throws before parsing.
            if (Enum.TryParse(value.ToString(), out ScanPageInventoryMode scanPageInventoryMode))
            {
                return scanPageInventoryMode switch
                {
                    ScanPageInventoryMode.EANCandidatesSearch => true,
                    ScanPageInventoryMode.OrderInventory => false,
                    _ => throw new NotImplementedException()
                };
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
