/*
 * Shimmer placeholder that sweeps the AnchorX of the bdGradient element back and forth while
 * visible, and passes BackgroundBrush through to that element's background. Each time IsVisible
 * turns true, a loop starts on the thread pool. The loop runs until the view hides, or until it is
 * detached from the application after having been attached.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class SkeletonView : Frame
    {
        public static readonly BindableProperty BackgroundBrushProperty = BindableProperty.Create(nameof(BackgroundBrush),
            typeof(LinearGradientBrush), typeof(SkeletonView), propertyChanged: BackgroundBrushPropertyChanged);

        public SkeletonView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == Frame.IsVisibleProperty.PropertyName && IsVisible)
            {
                Task.Run(AnimateBackground);
            }
        }

        private async void AnimateBackground()
        {
            Action<double> forward = new Action<double>(input => bdGradient.AnchorX = input);
            Action<double> backward = new Action<double>(input => bdGradient.AnchorX = input);

            bool wasAttached = false;

            while (IsVisible)
            {
                bool attached = IsAttachedToApplication();
                // Stops only after the view has been seen attached and then lost. Before its first
                // attachment, the loop keeps running.
                if (wasAttached && !attached)
                {
                    break;
                }
                wasAttached |= attached;

                // One cycle sweeps 0.10→0.90 over 700 ms, waits out 1000 ms, then sweeps 0.90→0.10
                // over 400 ms and waits out 500 ms, with a frame every 16 ms, for 1.5 s per cycle.
                bdGradient.Animate("forward", forward, 0.10, 0.90, 16, 700);
                await Task.Delay(1000);

                bdGradient.Animate("backward", backward, 0.90, 0.10, 16, 400);
                await Task.Delay(500);
            }
        }

        private bool IsAttachedToApplication()
        {
            Element element = this;
            // Climbs to the root of the parent chain. Only a root that is the Application counts
            // as attached.
            while (element.Parent != null)
            {
                element = element.Parent;
            }
            return element is Xamarin.Forms.Application;
        }

        private static void BackgroundBrushPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SkeletonView control)
            {
                // Values that are not a Brush, including null, are ignored, so the previous
                // background stays.
                if (newValue is Brush brush)
                {
                    control.bdGradient.Background = brush;
                }
            }
        }

        public LinearGradientBrush BackgroundBrush
        {
            get { return (LinearGradientBrush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
    }
}
