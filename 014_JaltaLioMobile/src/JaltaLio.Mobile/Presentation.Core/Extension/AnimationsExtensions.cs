/*
 * Adds an awaitable width animation to views that tweens WidthRequest from its current value to a
 * target and completes when the animation finishes.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Extensions
{
    public static class AnimationsExtensions
    {
        public static async Task<bool> AnimateWidthTo(this
            View view,
            double width,
            uint duration = 250,
            Easing easing = null)
        {
            // The completion source turns the animation's finished callback into a task that
            // carries the callback's boolean flag.
            var tcs = new TaskCompletionSource<bool>();

            var animation = new Animation(
                (x) => { view.WidthRequest = x; },
                view.WidthRequest,
                width
            );

            // Committed under a fixed handle name on the view, advancing a frame about every 16 ms
            // for the given duration.
            animation.Commit(view, "WidthAnimation",
                rate: 16,
                length: duration,
                easing: easing,
                finished: (finalValue, finished) =>
                {
                    tcs.SetResult(finished);
                });

            return await tcs.Task;
        }
    }
}
