// Stand-in for Prism.Core / Prism.Forms (not served here): the Prism.Navigation contracts and parameters that need no Xamarin.Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Only Add and TryGetValue are declared here; Prism's INavigationParameters also has
    /// ContainsKey, Count, Keys, GetValue and GetValues.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value == null || entry.Value is T)
                    value = (T)entry.Value;
                else if (typeof(T).IsEnum)
                    value = (T)Enum.Parse(typeof(T), entry.Value.ToString());
                else
                    value = (T)Convert.ChangeType(entry.Value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
                return true;
            }
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Carries nothing here; Prism's INavigationResult reports Success and Exception.
    /// </summary>
    public interface INavigationResult { }

    public class NavigationResult : INavigationResult { }

    /// <summary>
    /// Prism's INavigationService also has Uri-based NavigateAsync overloads and a GoBackAsync that
    /// takes no parameters.
    /// </summary>
    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    public interface IPlatformNavigationService : INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);
        string GetNavigationUriPath();
    }

    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService service, string name, INavigationParameters parameters, bool? useModalNavigation = null, bool animated = true) =>
            ((IPlatformNavigationService)service).NavigateAsync(name, parameters, useModalNavigation, animated);

        public static string GetNavigationUriPath(this INavigationService service) => ((IPlatformNavigationService)service).GetNavigationUriPath();
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }
}

namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();
        void OnSleep();
    }
}

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry);
    }
}

// Namespaces the project imports without using a member of them.
namespace Prism.Services { internal static class PrismServicesNamespace { } }
namespace Prism.Events { internal static class PrismEventsNamespace { } }
namespace Prism.Common { internal static class PrismCommonNamespace { } }
