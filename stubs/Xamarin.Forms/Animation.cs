// Stand-in for Xamarin.Forms (not served here): animations finish at once (the end value is applied, callbacks run).
using System.Threading.Tasks;
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Easing { }
}

namespace Xamarin.Forms
{
    public class Animation
    {
        readonly Action<double> _callback;
        readonly double _end;
        readonly Action _finished;

        public Animation(Action<double> callback, double start = 0.0f, double end = 1.0f, Easing easing = null, Action finished = null)
        { _callback = callback; _end = end; _finished = finished; }

        internal void Finish()
        {
            _callback?.Invoke(_end);
            _finished?.Invoke();
        }

        /// <summary>
        /// Rate, length, easing and repeat are ignored, so repeat is never called, while
        /// Xamarin.Forms calls it after each run to decide on another.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            Finish();
            finished?.Invoke(_end, false);
        }
    }

    public interface IAnimatable { }

    public static class AnimationExtensions
    {
        public static void Animate(this IAnimatable self, string name, Action<double> callback, double start, double end, uint rate = 16, uint length = 250,
            Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
            => new Animation(callback, start, end).Commit(self, name, rate, length, easing, finished, repeat);
    }

    public static class ViewExtensions
    {
        public static void CancelAnimations(this VisualElement view) { }
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) { view.Opacity = opacity; return Task.FromResult(true); }
    }
}
