/*
 * Binds four controls on the orders list page to transfer-order properties, using paths taken from
 * TransferOrderViewModel member names.
 */
using DryIoc;
using ImTools;
using Prism.Navigation;
using JaltaLio.API.Data.Parameters.Filters;
using JaltaLio.Common;
using JaltaLio.Common.Extensions;
using JaltaLio.Mobile.Device.ViewModels.Orders;
using JaltaLio.Mobile.Device.ViewModels.Orders.Transfer;
using JaltaLio.Mobile.Device.Views.Bases;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common;

[XamlFilePath("Views/Orders/Common/OrdersListPage.xaml")]
public partial class OrdersListPage : BasePage
{
    /// <summary>
    /// The binding paths are relative, so each resolves against the control's BindingContext. Using
    /// nameof keeps the paths in step when view model properties are renamed.
    /// </summary>
    private static void ApplyTransferOrderBindings(
        BindableObject cancelOrderView,
        BindableProperty cancelOrderProperty,
        Label totalOriginLabel,
        Label originVerifiedLabel,
        ProgressBar originProgressBar)
    {
        // This binding is two-way, so a change made through the given view property is written
        // back to IsCanCancellOrder.
        cancelOrderView.SetBinding(cancelOrderProperty, new Binding(nameof(TransferOrderViewModel.IsCanCancellOrder), BindingMode.TwoWay));
        // These three bindings set no mode, so each uses its property's default mode.
        totalOriginLabel.SetBinding(Label.TextProperty, nameof(TransferOrderViewModel.TotalOrigin));
        originVerifiedLabel.SetBinding(Label.TextProperty, nameof(TransferOrderViewModel.OriginVerified));
        originProgressBar.SetBinding(ProgressBar.ProgressProperty, nameof(TransferOrderViewModel.PercentOrigin));
    }
}
