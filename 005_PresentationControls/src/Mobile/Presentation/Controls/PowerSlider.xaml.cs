/*
 * Holds a minimum, maximum and selected power as three bindable doubles for binding from XAML or
 * view models. The class has no logic linking the three values and adds no visual content of its
 * own.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class PowerSlider : ContentView
    {
        #region Fields

        /// <summary>
        /// No defaults are supplied, so all three properties start at 0.0.
        /// </summary>
        public static readonly BindableProperty MinimumPowerProperty = BindableProperty.Create(
            nameof(MinimumPower),
            typeof(double),
            typeof(PowerSlider));

        public static readonly BindableProperty MaximumPowerProperty = BindableProperty.Create(
            nameof(MaximumPower),
            typeof(double),
            typeof(PowerSlider));

        public static readonly BindableProperty SelectedPowerProperty = BindableProperty.Create(
            nameof(SelectedPower),
            typeof(double),
            typeof(PowerSlider));

        #endregion
        #region Properties

        public double MinimumPower
        {
            get => (double)GetValue(MinimumPowerProperty);
            set => SetValue(MinimumPowerProperty, value);
        }

        public double MaximumPower
        {
            get => (double)GetValue(MaximumPowerProperty);
            set => SetValue(MaximumPowerProperty, value);
        }

        /// <summary>
        /// SelectedPower is not checked against MinimumPower or MaximumPower, so any value is
        /// stored as given.
        /// </summary>
        public double SelectedPower
        {
            get => (double)GetValue(SelectedPowerProperty);
            set => SetValue(SelectedPowerProperty, value);
        }

        #endregion
        #region Methods

        #region Public methods

        /// <summary>
        /// Sets no content and creates no bindings.
        /// </summary>
        public PowerSlider()
        {
        }

        #endregion
        #endregion
    }
}
