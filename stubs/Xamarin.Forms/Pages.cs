// Stand-in for Xamarin.Forms (not served here): pages, the navigation stack with Appearing/Disappearing, and dialogs answered by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// The host program answers dialogs here; unset hooks give a default answer (cancel / accept / null).
    public static class DialogHost
    {
        /// (page, title, message, accept, cancel) -> true for accept. Default: true when there is an accept button.
        public static Func<Page, string, string, string, string, Task<bool>> Alert;
        /// (page, title, cancel, destruction, buttons) -> the chosen button text. Default: cancel.
        public static Func<Page, string, string, string, string[], Task<string>> ActionSheet;
        /// (page, title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue) -> the text or null. Default: initialValue.
        public static Func<Page, string, string, string, string, string, int, Keyboard, string, Task<string>> Prompt;
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsAppearing { get; private set; }

        public event EventHandler Appearing;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public virtual void SendAppearing()
        {
            if (IsAppearing) return;
            IsAppearing = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// No Disappearing event exists here, so only an OnDisappearing override hears of it;
        /// Xamarin.Forms also raises Disappearing.
        /// </summary>
        public virtual void SendDisappearing()
        {
            if (!IsAppearing) return;
            IsAppearing = false;
            OnDisappearing();
        }

        public virtual bool SendBackButtonPressed() => OnBackButtonPressed();

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformConfigurationRegistry<T, Page>(this);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => DialogHost.Alert?.Invoke(this, title, message, accept, cancel) ?? Task.FromResult(accept != null);

        public async Task DisplayAlert(string title, string message, string cancel)
            => await DisplayAlert(title, message, null, cancel);

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => DialogHost.ActionSheet?.Invoke(this, title, cancel, destruction, buttons ?? new string[0]) ?? Task.FromResult(cancel);

        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
            int maxLength = -1, Keyboard keyboard = default(Keyboard), string initialValue = "")
            => DialogHost.Prompt?.Invoke(this, title, message, accept, cancel, placeholder, maxLength, keyboard ?? Keyboard.Default, initialValue)
               ?? Task.FromResult(initialValue);
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((Element)b).SwapChild(o as Element, n as Element));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    /// <summary>
    /// Only the modal members here; the Xamarin.Forms interface also has NavigationStack,
    /// PushAsync, PopAsync, PopToRootAsync, InsertPageBefore and RemovePage.
    /// </summary>
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    /// A page stack (NavigationPage's) or, with no owner, the application's modal stack.
    internal sealed class NavigationImpl : INavigation
    {
        readonly NavigationPage _owner;
        internal readonly List<Page> Stack = new List<Page>();
        internal readonly List<Page> Modals = new List<Page>();
        public NavigationImpl(NavigationPage owner) => _owner = owner;

        public IReadOnlyList<Page> ModalStack => (Application.Current?.ModalNavigation.Modals ?? Modals).ToList();
        bool Visible => _owner == null || _owner.IsAppearing;

        public Task PushAsync(Page page, bool animated)
        {
            var previous = Stack.LastOrDefault();
            if (Visible) previous?.SendDisappearing();
            Stack.Add(page);
            _owner.AddLogicalChild(page);
            _owner.OnCurrentPageChanged();
            if (Visible) page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (Stack.Count <= 1) return Task.FromResult<Page>(null);
            var page = Stack[Stack.Count - 1];
            if (Visible) page.SendDisappearing();
            Stack.RemoveAt(Stack.Count - 1);
            _owner.RemoveLogicalChild(page);
            _owner.OnCurrentPageChanged();
            if (Visible) Stack.Last().SendAppearing();
            return Task.FromResult(page);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            var app = Application.Current;
            var modals = app?.ModalNavigation.Modals ?? Modals;
            (modals.LastOrDefault() ?? app?.MainPage)?.SendDisappearing();
            modals.Add(page);
            if (app != null) page.Parent = app;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var app = Application.Current;
            var modals = app?.ModalNavigation.Modals ?? Modals;
            if (modals.Count == 0) return Task.FromResult<Page>(null);
            var page = modals[modals.Count - 1];
            page.SendDisappearing();
            modals.RemoveAt(modals.Count - 1);
            (modals.LastOrDefault() ?? app?.MainPage)?.SendAppearing();
            return Task.FromResult(page);
        }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty CurrentPageProperty = BindableProperty.Create(nameof(CurrentPage), typeof(Page), typeof(NavigationPage));

        internal readonly NavigationImpl NavigationImpl;

        /// <summary>
        /// Only a parameterless constructor here; Xamarin.Forms also offers NavigationPage(Page
        /// root), which starts the stack with root.
        /// </summary>
        public NavigationPage() => NavigationImpl = new NavigationImpl(this);

        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public int StackDepth => NavigationImpl.Stack.Count;
        public IReadOnlyList<Page> Pages => NavigationImpl.Stack.ToList();

        /// <summary>
        /// The animated flag is ignored and there is no PushAsync(page) or PopAsync() overload;
        /// neither method raises Pushed or Popped as Xamarin.Forms does.
        /// </summary>
        public Task PushAsync(Page page, bool animated) => NavigationImpl.PushAsync(page, animated);
        public Task<Page> PopAsync(bool animated) => NavigationImpl.PopAsync(animated);

        internal void OnCurrentPageChanged()
        {
            SetValue(CurrentPageProperty, NavigationImpl.Stack.LastOrDefault());
        }

        public override void SendAppearing()
        {
            if (IsAppearing) return;
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            if (!IsAppearing) return;
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (StackDepth > 1) { PopAsync(true); return true; }
            return false;
        }

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
    }
}
