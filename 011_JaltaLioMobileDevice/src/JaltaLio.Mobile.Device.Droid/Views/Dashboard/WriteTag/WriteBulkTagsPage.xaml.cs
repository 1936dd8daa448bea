/*
 * Code-behind for a page that makes the soft keyboard resize the layout while the page is shown,
 * switches it back to pan mode when the page leaves, and closes the keyboard when the user
 * scrolls.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Device.Views.Bases;
using Prism.Ioc;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Dashboard.WriteTag
{
    public partial class WriteBulkTagsPage : BasePage
    {
        private readonly IKeyboardService? _keyboardService;

        public WriteBulkTagsPage()
        {
            InitializeComponent();

            // The service comes from the shared Prism container because this constructor takes no
            // parameters.
            _keyboardService = Prism.Ioc.ContainerLocator.Current.Resolve<IKeyboardService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Resize);

            // Focus is set after the resize mode so that the keyboard that opens shrinks the page
            // rather than panning it.
            ctrSearchEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Pan);
        }

        private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            if (ctrSearchEntry.IsFocused)
            {
                ctrSearchEntry.Unfocus();
                _keyboardService.HideKeyboard();
                ctrScrollView.Focus();
            }
        }
    }
}
