/*
 * When the trigger fires, waits 0.4 seconds on a background task, then on the main thread sizes
 * the SVG image to its parent view's width and height. It falls back to the parent's requested
 * size when a measured dimension is negative, as before layout. Both services are resolved once in
 * the static constructor, so they must be registered before first use. A loading error skips
 * resizing, and exceptions are logged.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls.Triggers
{
    public class SvgImageFinishEventTriggerAction : TriggerAction<SvgImage>
    {
        private static readonly IEssentialsService _essentialsService;
        private static readonly ILogger _logger;

        static SvgImageFinishEventTriggerAction()
        {
            _essentialsService = ContainerLocator.Current.Resolve<IEssentialsService>();
            _logger = ContainerLocator.Current.Resolve<ILogger>();
        }

        public Aspect Aspect { get; set; }

        protected override void Invoke(SvgImage sender)
        {
            // Not awaited, so Invoke returns at once.
            Task.Run(() => UpdateSizeAsync(sender));
        }

        private async Task UpdateSizeAsync(SvgImage sender)
        {
            await Task.Delay(TimeSpan.FromSeconds(0.4));

            View? view = sender.Parent as View;

            await _essentialsService.ExecuteInMainThreadAsync(() =>
            {
                try
                {
                    if (sender.IsErrorOccured)
                        return;

                    sender.WidthRequest = view.Width < 0
                        ? view.WidthRequest
                        : view.Width;
                    sender.HeightRequest = view.Height < 0
                        ? view.HeightRequest
                        : view.Height;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, e.Message);
                }
            });
        }
    }
}
