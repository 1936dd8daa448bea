// Stand-in for Prism.Forms (not served here): page navigation over Application.Current.MainPage. Absolute uris ("/A/B")
// replace the MainPage, relative ones ("B", "../B", "../../") push onto / pop from the current NavigationPage (modally
// when there is none). New pages come from the names given to RegisterForNavigation, get their view model as BindingContext
// and receive Initialize/InitializeAsync and OnNavigatedTo; the page left gets OnNavigatedFrom, removed pages Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class PageNavigationService : IPlatformNavigationService
    {
        internal static readonly Dictionary<string, Type> Registry = new Dictionary<string, Type>();
        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container) => _container = container;

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) =>
            Run(async () =>
            {
                parameters ??= new NavigationParameters();
                var from = GetCurrentPage();
                if (!CanPop()) return;
                ForPageAndViewModel<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
                await Pop(true);
                ForPageAndViewModel<INavigatedAware>(GetCurrentPage(), a => a.OnNavigatedTo(parameters));
                Destroy(from);
            });

        /// <summary>
        /// useModalNavigation is ignored: a page goes modal only when no NavigationPage is on top,
        /// whereas Prism pushes modally when it is true.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated) =>
            Run(async () =>
            {
                parameters ??= new NavigationParameters();
                var app = Application.Current;
                var segments = name.Split('/');
                var from = GetCurrentPage();
                var removed = new List<Page>();
                var created = new List<Page>();

                if (name.StartsWith("/") || app.MainPage == null)
                {
                    if (app.MainPage != null) removed.AddRange(app.MainPage.Navigation.ModalStack.Prepend(app.MainPage).ToList());
                    foreach (var segment in segments.Where(s => s.Length > 0))
                        created.Add(await CreatePage(segment, parameters));
                    if (created.Count == 0) return;
                    ForPageAndViewModel<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
                    var nav = created[0] as NavigationPage;
                    var modals = new List<Page>();
                    foreach (var page in created.Skip(1))
                    {
                        if (nav != null && !(page is NavigationPage)) await nav.PushAsync(page, false);
                        else modals.Add(page);
                        if (page is NavigationPage pageNav) nav = pageNav;
                    }
                    app.MainPage = created[0];
                    foreach (var modal in modals) await app.MainPage.Navigation.PushModalAsync(modal, false);
                }
                else
                {
                    var back = segments.TakeWhile(s => s == "..").Count();
                    foreach (var segment in segments.Skip(back).Where(s => s.Length > 0))
                        created.Add(await CreatePage(segment, parameters));
                    ForPageAndViewModel<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
                    for (var i = 0; i < back && CanPop(); i++)
                        removed.Add(await Pop(animated && created.Count == 0 && i == back - 1));
                    foreach (var page in created)
                    {
                        var nav = GetCurrentNavigationPage();
                        if (nav != null && !(page is NavigationPage)) await nav.PushAsync(page, animated);
                        else await app.MainPage.Navigation.PushModalAsync(page, animated);
                    }
                    if (created.Count == 0)
                        ForPageAndViewModel<INavigatedAware>(GetCurrentPage(), a => a.OnNavigatedTo(parameters));
                }

                foreach (var page in created)
                    ForPageAndViewModel<INavigatedAware>(page, a => a.OnNavigatedTo(parameters));
                foreach (var page in removed)
                    Destroy(page);
            });

        public string GetNavigationUriPath()
        {
            var pages = new List<string>();
            void Add(Page page, string suffix)
            {
                pages.Add(NameOf(page) + suffix);
                if (page is NavigationPage nav)
                    pages.AddRange(nav.Pages.Select(NameOf));
            }

            var app = Application.Current;
            if (app?.MainPage == null) return "/";
            Add(app.MainPage, "");
            foreach (var modal in app.MainPage.Navigation.ModalStack)
                Add(modal, "?useModalNavigation=true");
            return "/" + string.Join("/", pages);
        }

        internal static Page GetCurrentPage()
        {
            var top = GetTopPage();
            return top is NavigationPage nav ? nav.CurrentPage : top;
        }

        private static Page GetTopPage()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        private static NavigationPage GetCurrentNavigationPage() => GetTopPage() as NavigationPage;

        private static bool CanPop()
        {
            var top = GetTopPage();
            return (top is NavigationPage nav && nav.StackDepth > 1) || Application.Current.MainPage.Navigation.ModalStack.Count > 0;
        }

        private static async Task<Page> Pop(bool animated)
        {
            var top = GetTopPage();
            if (top is NavigationPage nav && nav.StackDepth > 1)
                return await nav.PopAsync(animated);
            return await Application.Current.MainPage.Navigation.PopModalAsync(animated);
        }

        private async Task<Page> CreatePage(string segment, INavigationParameters parameters)
        {
            // Text after '?' is dropped, not parsed into the parameters as Prism does with a uri's
            // query string.
            var key = segment.Split('?')[0];
            if (!Registry.TryGetValue(key, out var viewType))
                throw new KeyNotFoundException($"No page registered for navigation with the name '{key}'.");
            // Xamarin.Forms' own pages (NavigationPage) are built empty, the app's pages by the container.
            var page = (Page)(viewType.Assembly == typeof(Page).Assembly ? Activator.CreateInstance(viewType) : _container.Resolve(viewType));
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
                ViewModelLocator.SetAutowireViewModel(page, true);
            ForPageAndViewModel<IInitialize>(page, a => a.Initialize(parameters));
            if (page is IInitializeAsync pageInit) await pageInit.InitializeAsync(parameters);
            if (page.BindingContext is IInitializeAsync viewModelInit) await viewModelInit.InitializeAsync(parameters);
            return page;
        }

        private static void Destroy(Page page)
        {
            if (page is NavigationPage nav)
                foreach (var child in nav.Pages.Reverse()) Destroy(child);
            ForPageAndViewModel<IDestructible>(page, a => a.Destroy());
        }

        private static void ForPageAndViewModel<T>(Page page, Action<T> action) where T : class
        {
            if (page is T aware) action(aware);
            if (page?.BindingContext is T viewModelAware && !ReferenceEquals(viewModelAware, page)) action(viewModelAware);
        }

        private static string NameOf(Page page) =>
            Registry.FirstOrDefault(r => r.Value == page.GetType()).Key ?? page.GetType().Name;

        private static async Task<INavigationResult> Run(Func<Task> navigation)
        {
            try
            {
                await navigation();
            }
            catch (Exception ex)
            {
                // The exception is written to stderr and swallowed; Prism reports it in the
                // returned result's Exception, with Success false.
                Console.Error.WriteLine($"Prism navigation failed: {ex}");
            }
            return new NavigationResult();
        }
    }
}

namespace Prism.Ioc
{
    public static class IContainerRegistryNavigationExtensions
    {
        /// <summary>
        /// Only records the page type under its class name; Prism also registers the page in the
        /// container.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry) where TView : Page
        {
            PageNavigationService.Registry[typeof(TView).Name] = typeof(TView);
            return containerRegistry;
        }

        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry)
            where TView : Page where TViewModel : class
        {
            ViewModelLocationProvider.Register<TView, TViewModel>();
            return containerRegistry.RegisterForNavigation<TView>();
        }
    }
}
