/*
 * Maps an order status to one of the app's color constants for display. The value is turned into
 * text and parsed as an OrderStatus. Text that does not parse, and any status without its own
 * branch, fall back to the primary color.
 */
using System;
using System.Globalization;
using Prism.Ioc;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class OrderStatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be non-null because ToString is called on it. Enum.TryParse also accepts
            // numeric text, so "3" parses to the status with that number.
            if ( Enum.TryParse(value.ToString(), out OrderStatus order) )
            {
                // The orders context is resolved from the Prism container on every successful
                // parse.
                IOrdersContext ordersContext = ContainerLocator.Current.Resolve<IOrdersContext>();
                return order switch
                {
                    OrderStatus.Confirmed => Constants.Colors.csSecondaryColor,
                    OrderStatus.InValidation => Constants.Colors.csVioletColor,
                    OrderStatus.PickingConfirmationPending => ordersContext.SelectedOrderPlacementType ==
                                                              Application.Core.Enums.Orders.OrderPlacementType.IN
                        ? Constants.Colors.csWarningColor
                        : Constants.Colors.csWarningColor,
                    OrderStatus.InPreparation => Constants.Colors.csWarningColor,
                    OrderStatus.ToPay => Constants.Colors.csSeaBlueColor,
                    OrderStatus.Completed => Constants.Colors.csSuccessColor,
                    OrderStatus.Cancelled => Constants.Colors.csErrorColor,
                    OrderStatus.Created => Constants.Colors.csSecondaryColor,
                    _ => Constants.Colors.csPrimary
                };
            }

            return Constants.Colors.csPrimary;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
