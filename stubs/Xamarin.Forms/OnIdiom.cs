// Stand-in for Xamarin.Forms (not served here): OnIdiom<T> picks the value for a phone.
namespace Xamarin.Forms
{
    public class OnIdiom<T>
    {
        T _phone, _tablet;
        bool _phoneSet, _tabletSet;
        public T Phone { get => _phone; set { _phone = value; _phoneSet = true; } }
        public T Tablet { get => _tablet; set { _tablet = value; _tabletSet = true; } }
        public T Default { get; set; }
        public static implicit operator T(OnIdiom<T> onIdiom)
            => Device.Idiom == TargetIdiom.Tablet ? (onIdiom._tabletSet ? onIdiom.Tablet : onIdiom.Default)
                : onIdiom._phoneSet ? onIdiom.Phone : onIdiom.Default;
    }
}
