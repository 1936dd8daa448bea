// Stand-in for Xamarin.Forms (not served here): animations finish at once (the end value is applied, callbacks run).
using System.Threading.Tasks;
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Easing
    {
        readonly Func<double, double> _f;
        public Easing(Func<double, double> easingFunc) => _f = easingFunc;
        public double Ease(double v) => _f(v);
        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinIn = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => x);
        public static readonly Easing SinInOut = new Easing(x => x);
        public static readonly Easing CubicIn = new Easing(x => x);
        public static readonly Easing CubicOut = new Easing(x => x);
        public static readonly Easing CubicInOut = new Easing(x => x);
        public static readonly Easing BounceIn = new Easing(x => x);
        public static readonly Easing BounceOut = new Easing(x => x);
        public static readonly Easing SpringIn = new Easing(x => x);
        public static readonly Easing SpringOut = new Easing(x => x);
        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
    }
}

namespace Xamarin.Forms
{
    public class Animation : System.Collections.IEnumerable
    {
        readonly System.Collections.Generic.List<Animation> _children = new System.Collections.Generic.List<Animation>();
        readonly Action<double> _callback;
        readonly double _start, _end;
        readonly Action _finished;

        public Animation() { }
        public Animation(Action<double> callback, double start = 0.0f, double end = 1.0f, Easing easing = null, Action finished = null)
        { _callback = callback; _start = start; _end = end; _finished = finished; }

        public void Add(double beginAt, double finishAt, Animation animation) => _children.Add(animation);
        public Animation Insert(double beginAt, double finishAt, Animation animation) { _children.Add(animation); return this; }
        public Animation WithConcurrent(Animation animation, double beginAt = 0, double finishAt = 1) { _children.Add(animation); return this; }
        public System.Collections.IEnumerator GetEnumerator() => _children.GetEnumerator();

        internal void Finish()
        {
            _callback?.Invoke(_end);
            foreach (var child in _children) child.Finish();
            _finished?.Invoke();
        }

        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            Finish();
            finished?.Invoke(_end, false);
        }
    }

    public interface IAnimatable { void BatchBegin(); void BatchCommit(); }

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
