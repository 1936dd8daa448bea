/*
 * Xamarin.Forms page built on BasePage whose constructor builds its layout from the paired XAML
 * file.
 */
using JaltaLio.Mobile.Device.Views.Bases;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common;

public partial class OrdersVerifyProductPage : BasePage
{
    public OrdersVerifyProductPage()
    {
        InitializeComponent();
    }
}
