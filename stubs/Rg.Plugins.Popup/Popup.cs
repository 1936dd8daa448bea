// Stand-in for Rg.Plugins.Popup (not served here): PopupPage and the popup stack, raising Appearing/Disappearing and Popped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Exceptions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty BackgroundInputTransparentProperty = BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);

        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        public bool BackgroundInputTransparent { get => (bool)GetValue(BackgroundInputTransparentProperty); set => SetValue(BackgroundInputTransparentProperty, value); }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;
    }
}

namespace Rg.Plugins.Popup.Events
{
    /// <summary>
    /// Carries no data in this stub, whereas the plugin's PopupNavigationEventArgs gives the page
    /// that was navigated and whether the navigation was animated.
    /// </summary>
    public class PopupNavigationEventArgs : EventArgs { }
}

namespace Rg.Plugins.Popup.Exceptions
{
    public class RGPopupStackInvalidException : Exception
    {
        public RGPopupStackInvalidException(string message) : base(message) { }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Popped;
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static Contracts.IPopupNavigation _instance;
        public static Contracts.IPopupNavigation Instance => _instance ?? (_instance = new PopupNavigationImpl());
    }

    internal sealed class PopupNavigationImpl : Contracts.IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

        /// <summary>
        /// The animate argument is ignored in this stub, as it is by PopAsync, PopAllAsync and
        /// RemovePageAsync, and each task is already complete when returned, whereas the plugin
        /// plays the page's appearing or disappearing animation when animate is true and finishes
        /// the task once it ends.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) return Task.FromException(new RGPopupStackInvalidException("The page has been pushed already. Pop or remove the page before to push it again"));
            _stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            return _stack.Count == 0 ? Task.FromException(new RGPopupStackInvalidException("No Page in PopupStack"))
                : RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate)
        {
            if (_stack.Count == 0) throw new RGPopupStackInvalidException("No Page in PopupStack");
            while (_stack.Count > 0) await RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Contains(page)) return Task.FromException(new RGPopupStackInvalidException("The page has not been pushed yet or has been removed already"));
            _stack.Remove(page);
            page.SendDisappearing();
            Popped?.Invoke(this, new PopupNavigationEventArgs());
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// The device's back button: the top popup handles it, or is closed; returns false when there is no popup.
        public static bool SendBackPressed(Action backPressedHandler)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            if (!top.SendBackButtonPressed()) PopupNavigation.Instance.RemovePageAsync(top).Wait();
            return true;
        }
    }
}

// Namespaces the project imports without using their members.
namespace Rg.Plugins.Popup.Extensions { public static class NavigationExtensions { } }
