/*
 * While this page is visible, the keyboard pans the content instead of resizing it, and leaving
 * the page switches back to resize; the keyboard service comes from the Prism container when the
 * page is built.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersListPage : BasePage
    {
        private readonly IKeyboardService _keyboardService;

        public OrdersListPage()
        {
            InitializeComponent();

            _keyboardService = ContainerLocator.Current.Resolve<IKeyboardService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set on every appearance, not once in the constructor, because leaving the page
            // switches the mode back.
            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Pan);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Without this, the Pan mode would stay in effect for whatever page is shown next.
            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Resize);
        }
    }
}
