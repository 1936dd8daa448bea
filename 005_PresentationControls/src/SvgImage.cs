/*
 * Extends the cached SVG image with two bindable additions. IsErrorOccured is raised on the main
 * thread when a load fails, and TintColor turns a colour into a solid tint transformation. Both
 * services come from the Prism container during construction, and the error handler is subscribed
 * there. When the renderer property changes and the resolver reports no renderer for this image,
 * the handler is removed.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Presentation.Contracts;
using static JaltaLio.Mobile.Presentation.Core.Constants;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class SvgImage : SvgCachedImage
    {
        private readonly IRendererResolver _rendererResolver;
        private readonly IEssentialsService _essentialsService;

        public SvgImage()
        {
            _rendererResolver = ContainerLocator.Current.Resolve<IRendererResolver>();
            _essentialsService = ContainerLocator.Current.Resolve<IEssentialsService>();

            Error += SvgImageError;
        }

        public static readonly BindableProperty IsErrorOccuredProperty =
            BindableProperty.Create(nameof(IsErrorOccured), typeof(bool), typeof(SvgImage));
        /// <summary>
        /// Only ever set to true here. Nothing in this class resets it after a later successful
        /// load.
        /// </summary>
        public bool IsErrorOccured
        {
            get { return (bool)GetValue(IsErrorOccuredProperty); }
            set { SetValue(IsErrorOccuredProperty, value); }
        }

        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color),
            typeof(SvgImage), Color.Default, propertyChanged: OnTintColorPropertyChanged);
        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == BindableProperties.csRenderer)
            {
                // Once the resolver reports no renderer, error events stop updating
                // IsErrorOccured.
                if (!_rendererResolver.HasRenderer(this))
                    Error -= SvgImageError;
            }
        }

        private static void OnTintColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SvgImage control)
            {
                if (newValue is Color color)
                {
                    // Color.Default is skipped, so resetting TintColor to Default keeps the
                    // previous tint. Any other colour replaces the whole Transformations list with
                    // a single solid tint built from its hex string.
                    if (control != null && color != Color.Default)
                    {
                        control.Transformations = new List<FFImageLoading.Work.ITransformation>()
                        {
                            new TintTransformation(color.ToHex())
                            {
                                EnableSolidColor = true
                            }
                        };
                    }
                }
            }
        }

        private void SvgImageError(object sender, CachedImageEvents.ErrorEventArgs e)
        {
            // Marshals the flag change to the main thread, so bindings observing it update there.
            _essentialsService.ExecuteInMainThread(() => IsErrorOccured = true);
        }
    }
}
