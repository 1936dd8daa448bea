/*
 * Scrolls a CollectionView to whatever item is bound to SelectedItem. The scroll is triggered by
 * the bindable property's change callback, not by any event subscription on the view.
 */
using System;
using System.Threading.Tasks;
using Prism.Behaviors;
using Prism.Mvvm;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Behaviors
{
    public class ScrollToSelectedItemCollectionViewBehaviour : BehaviorBase<CollectionView>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(ScrollToSelectedItemCollectionViewBehaviour),
            default(object), BindingMode.TwoWay, propertyChanged: OnSelectedItemPropertyChanged);

        private static async void OnSelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ( bindable is ScrollToSelectedItemCollectionViewBehaviour scrollToItemCollectionViewBehaviour )
            {
                // The callback is async void and waits 0.6 seconds before scrolling. If
                // AssociatedObject is null by then, nothing scrolls.
                await Task.Delay(TimeSpan.FromSeconds(0.6));
                scrollToItemCollectionViewBehaviour.AssociatedObject?.ScrollTo(newValue);
            }
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }
    }
}
