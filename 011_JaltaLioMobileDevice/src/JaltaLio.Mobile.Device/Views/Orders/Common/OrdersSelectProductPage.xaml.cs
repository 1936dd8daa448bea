/*
 * Code-behind for a product-selection page: while it is shown, the keyboard pans and the search
 * entry has focus; on leaving, resize mode returns; scrolling dismisses the keyboard if the search
 * entry is focused.
 */
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.Forms;
using JaltaLio.Mobile.Application.Contracts.Services;
using Prism.Ioc;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersSelectProductPage : BasePage
    {
        private readonly IKeyboardService _keyboardService;

        public OrdersSelectProductPage()
        {
            InitializeComponent();

            _keyboardService = ContainerLocator.Current.Resolve<IKeyboardService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pan is set on each appearance; the null-conditional call is skipped when no service
            // was stored.
            _keyboardService?.SetKeyboardResizeType(this, Application.Core.Enums.KeyboardResizeType.Pan);
            ctrSearchEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Undoes the Pan set in OnAppearing.
            _keyboardService?.SetKeyboardResizeType(this, Application.Core.Enums.KeyboardResizeType.Resize);
        }

        void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            // Runs only while the search entry is focused, so ordinary scrolling leaves focus
            // alone.
            if (ctrSearchEntry.IsFocused)
            {
                ctrSearchEntry.Unfocus();
                _keyboardService.HideKeyboard();

                ctrScrollView.Focus();
            }
        }
    }
}
