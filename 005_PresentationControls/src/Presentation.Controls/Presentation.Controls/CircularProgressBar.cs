/*
 * Declares a view that only carries four bindable values, progress, spinning, stroke width and
 * color, for whatever draws it; it holds no drawing logic of its own.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    /// <summary>A round progress indicator: Progress in percent, or spinning while Spin is set.</summary>
    public class CircularProgressBar : View
    {
        /// <summary>
        /// Starts at 0 and accepts any double, since no validation callback is passed to Create.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(CircularProgressBar), 0d);
        public static readonly BindableProperty SpinProperty = BindableProperty.Create(nameof(Spin), typeof(bool), typeof(CircularProgressBar), false);
        /// <summary>
        /// Stroke starts at 10 and Color at Color.Default.
        /// </summary>
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(double), typeof(CircularProgressBar), 10d);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CircularProgressBar), Color.Default);

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public bool Spin { get => (bool)GetValue(SpinProperty); set => SetValue(SpinProperty, value); }
        public double Stroke { get => (double)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }
}
