/*
 * Validates an Entry as a whole number no smaller than MinimumValue and publishes the result
 * through the two-way IsValid property. The TextChanged handler is hooked on attach and unhooked
 * on detach. Text that does not parse as an invariant-culture integer is rolled back to the
 * previous text. A parsed number below the minimum stays in the box but marks it invalid.
 */
using System.Globalization;
using Prism.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Behaviors
{
    public class NumericaValidationBehavior : BehaviorBase<Entry>
    {
        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(
                nameof(MinimumValue), typeof(int), typeof(NumericaValidationBehavior),
                default(int), BindingMode.TwoWay);

        /// <summary>
        /// Defaults to true, so a freshly attached Entry counts as valid until its text first
        /// changes.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(NumericaValidationBehavior),
                true, BindingMode.TwoWay);

        public int MinimumValue
        {
            get => (int) GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public bool IsValid
        {
            get => (bool) GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += TextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= TextChanged;
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            if ( sender is Entry entry )
            {
                // Cleared text is invalid whatever MinimumValue is.
                if ( string.IsNullOrEmpty(e.NewTextValue) )
                {
                    this.IsValid = false;
                    return;
                }

                int val = MinimumValue;
                if ( int.TryParse(e.NewTextValue, NumberStyles.Integer,
                         CultureInfo.InvariantCulture, out val) )
                {
                    // With MinimumValue 5, typing "3" sets IsValid to false and leaves "3"
                    // displayed, while "12" passes on.
                    if (val < MinimumValue)
                    {
                        this.IsValid = false;
                        return;
                    }
                    else
                    {
                        entry.Text = e.NewTextValue;
                    }
                }
                else
                {
                    // Restoring the old text raises TextChanged again, and that nested call
                    // validates the restored text.
                    entry.Text = e.OldTextValue;
                }

                this.IsValid = !string.IsNullOrEmpty(entry.Text);
            }
        }
    }
}
