/*
 * Adds Param to the radio button: a bindable property that holds any object, with no default value
 * and no change handler.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class RadioButtonAdd : RadioButton
    {
        public static readonly BindableProperty ParamProperty =
            BindableProperty.Create(nameof(Param), typeof(object), typeof(RadioButtonAdd));
        public object Param
        {
            get => GetValue(ParamProperty);
            set => SetValue(ParamProperty, value);
        }
    }
}
