// Stand-in for Xamarin.Forms (not served here): Application (Current, Resources, MainPage, lifecycle) and ResourceDictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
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

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
    }

    /// <summary>
    /// Lookups search only this dictionary's own entries, because there are no merged dictionaries,
    /// which Xamarin.Forms' ResourceDictionary also searches.
    /// </summary>
    public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var value)) return value;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set => _inner[key] = value;
        }

        public bool TryGetValue(string key, out object value) => _inner.TryGetValue(key, out value);

        public void Add(string key, object value) => _inner.Add(key, value);
        public void Add(Style style) => _inner[style.TargetType.FullName] = style;
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
