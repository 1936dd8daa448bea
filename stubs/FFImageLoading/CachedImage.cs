// Stand-in for FFImageLoading (not served here): CachedImage/SvgCachedImage are inert views holding their source; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation { }
}

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        /// <summary>
        /// The colour is dropped here, unlike FFImageLoading, where this transformation tints the
        /// loaded image.
        /// </summary>
        public TintTransformation(string hexColor) { }
        public bool EnableSolidColor { get; set; }
    }
}

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class ErrorEventArgs : EventArgs { }
        public class FinishEventArgs : EventArgs { }
    }

    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null,
            defaultValueCreator: b => new List<ITransformation>());

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }

        /// <summary>
        /// Error and Finish are never raised in this stub; FFImageLoading raises them when loading
        /// fails or finishes.
        /// </summary>
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;
    }
}

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : global::FFImageLoading.Forms.CachedImage { }

    public class SvgImageSource : ImageSource
    {
        public SvgImageSource(ImageSource imageSource) => ImageSource = imageSource;
        public ImageSource ImageSource { get; }

        public static SvgImageSource FromResource(string resource, Assembly resolvingAssembly)
            => new SvgImageSource(ImageSource.FromResource(resource, resolvingAssembly));

        public override string ToString() => ImageSource?.ToString();
    }
}
