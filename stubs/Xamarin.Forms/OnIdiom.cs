// Stand-in for Xamarin.Forms (not served here): OnIdiom<T>/OnPlatform<T> pick the value for a phone running Android.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class OnIdiom<T>
    {
        T _phone, _tablet;
        bool _phoneSet, _tabletSet;
        public T Phone { get => _phone; set { _phone = value; _phoneSet = true; } }
        public T Tablet { get => _tablet; set { _tablet = value; _tabletSet = true; } }
        public T Desktop { get; set; }
        public T TV { get; set; }
        public T Watch { get; set; }
        public T Default { get; set; }
        public static implicit operator T(OnIdiom<T> onIdiom)
            => Device.Idiom == TargetIdiom.Tablet ? (onIdiom._tabletSet ? onIdiom.Tablet : onIdiom.Default)
                : onIdiom._phoneSet ? onIdiom.Phone : onIdiom.Default;
    }

    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        public T Default { get; set; }
        public IList<On> Platforms { get; } = new List<On>();
        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            var on = onPlatform.Platforms.FirstOrDefault(o => o.Platform != null && o.Platform.Contains(Device.RuntimePlatform));
            return on != null ? (T)BindableObject.ConvertTo(on.Value, typeof(T)) : onPlatform.Default;
        }
    }

    [ContentProperty(nameof(Value))]
    public class On
    {
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }
}
