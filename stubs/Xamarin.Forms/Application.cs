// Stand-in for Xamarin.Forms (not served here): Application (Current, Resources, MainPage, lifecycle) and ResourceDictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public enum OSAppTheme { Unspecified, Light, Dark }

    public class Application : Element
    {
        static Application _current;
        Page _mainPage;
        ResourceDictionary _resources;
        internal readonly NavigationImpl ModalNavigation = new NavigationImpl(null);

        public Application() => _current = this;

        public static Application Current { get => _current; set => _current = value; }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (_mainPage == value) return;
                var old = _mainPage;
                old?.SendDisappearing();
                if (old != null) RemoveLogicalChild(old);
                _mainPage = value;
                ModalNavigation.Modals.Clear();
                if (value != null) { AddLogicalChild(value); value.SendAppearing(); }
                OnPropertyChanged(nameof(MainPage));
            }
        }

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public OSAppTheme UserAppTheme { get; set; }
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public INavigation Navigation => ModalNavigation;

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        ICollection<ResourceDictionary> _merged;

        public ICollection<ResourceDictionary> MergedDictionaries => _merged ?? (_merged = new List<ResourceDictionary>());
        public Type MergedWith { get; set; }
        public Uri Source { get; set; }
        public void SetAndLoadSource(Uri value, string resourcePath, System.Reflection.Assembly assembly, object lineInfo) => Source = value;

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var value)) return value;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set => _inner[key] = value;
        }

        public bool TryGetValue(string key, out object value)
        {
            if (_inner.TryGetValue(key, out value)) return true;
            if (_merged != null)
                foreach (var dict in _merged.Reverse())
                    if (dict.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void Add(string key, object value) => _inner.Add(key, value);
        public void Add(Style style) => _inner[style.Class ?? style.TargetType.FullName] = style;
        public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);
        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) => _inner.Remove(key);
        public void Clear() => _inner.Clear();
        public int Count => _inner.Count;
        public ICollection<string> Keys => _inner.Keys;
        public ICollection<object> Values => _inner.Values;
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => _inner.Add(item.Key, item.Value);
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => _inner.Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
