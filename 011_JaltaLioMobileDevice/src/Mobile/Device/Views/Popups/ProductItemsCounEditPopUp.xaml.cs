/*
 * Lets the user edit a product item's quantity in a popup. The model fills the title and a numeric
 * entry, plus and minus buttons step the entry by one, and the popup closes with either the
 * original quantity (Cancel) or the parsed entry value (Apply). The minimum is the item's tag
 * count, or 1 when it has no tags. That minimum is shared with the validation behavior, whose
 * validity decides whether Apply is enabled, and the minus button is disabled and dimmed when the
 * value reaches it. The keyboard service is resolved from the Prism container at construction and
 * set to resize mode when the popup appears and disappears.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Device.Views.Bases;
using Prism.Ioc;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class ProductItemsCounEditPopUp :
        BasePopUp<OrderProductItemModel, int>
    {
        public static readonly BindableProperty InputTextProperty =
            BindableProperty.Create(nameof(InputText), typeof(string), typeof(ProductItemsCounEditPopUp), defaultBindingMode: BindingMode.TwoWay);

        private readonly IKeyboardService _keyboardService;

        /// <summary>
        /// Zero until a model arrives, then set in OnModelUpdatedProtected; MinusCommand compares
        /// each decremented value against it.
        /// </summary>
        private int _minimumInputValue;

        public ProductItemsCounEditPopUp()
        {
            _keyboardService = ContainerLocator.Current.Resolve<IKeyboardService>();

            InitializeComponent();

            ctrBorderedButtonCancel.Command = new System.Windows.Input.AsyncCommand(CancelCommandAsync);
            ctrBorderedButtonApply.Command = new System.Windows.Input.AsyncCommand(ApplyCommandAsync);

            ctrBorderedImageButtonMinus.Command = new Command(MinusCommand);
            ctrBorderedImageButtonPlus.Command = new Command(PlusCommand);

            // OneWayToSource means typed text flows into InputText, but setting InputText does not
            // change the entry.
            ctrEntryInputQuantity.SetBinding(Entry.TextProperty, new Binding
            {
                Source = this,
                Path = InputTextProperty.PropertyName,
                Mode = BindingMode.OneWayToSource
            });

            // Apply is enabled only while the validation behavior reports the entry as valid.
            ctrBorderedButtonApply.SetBinding(IsEnabledProperty, new Binding
            {
                Source = ctrNumericaValidationBehavior,
                Path = JaltaLio.Mobile.Presentation.Core.Behaviors.NumericaValidationBehavior.IsValidProperty.PropertyName,
            });
        }

        public string InputText
        {
            get => (string)GetValue(InputTextProperty);
            set => SetValue(InputTextProperty, value);
        }

        protected override void OnModelUpdatedProtected(OrderProductItemModel model)
        {
            ctrLabelTitle.Text = model.Name;
            ctrEntryInputQuantity.Text = model.Quantity.ToString();

            // For example, an item with 3 tags gets minimum 3, and an item with no tags gets
            // minimum 1.
            _minimumInputValue = model.Tags.Count > 0 ? model.Tags.Count : 1;
            ctrNumericaValidationBehavior.MinimumValue = _minimumInputValue;

            // GetInputValue reads the text set just above, so a starting quantity already at the
            // minimum (such as 1 with no tags) opens with minus disabled.
            if( _minimumInputValue == GetInputValue() )
            {
                SetAvailabilityToMinusCommand(false);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _keyboardService?.SetKeyboardResizeType(this, KeyboardResizeType.Resize);
        }

        private Task CancelCommandAsync()
        {
            // Cancel hands back the model's original quantity, so the caller receives the value
            // unchanged.
            return CloseCommand.ExecuteAsync(Model.Quantity);
        }

        private Task ApplyCommandAsync()
        {
            return CloseCommand.ExecuteAsync(GetInputValue());
        }

        private int GetInputValue()
        {
            // Convert.ToInt32 throws on text that is not an integer, which is why the plus and
            // minus commands check with TryParse first.
            return Convert.ToInt32(ctrEntryInputQuantity.Text, CultureInfo.InvariantCulture);
        }

        private void PlusCommand(object obj)
        {
            // Non-integer text leaves the entry untouched instead of reaching GetInputValue.
            if( !int.TryParse(ctrEntryInputQuantity.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) )
            {
                return;
            }

            ctrEntryInputQuantity.Text = (GetInputValue() + 1).ToString();

            // Any increment moves the value above the minimum, so minus is re-enabled, for example
            // going from 1 to 2.
            if( ctrBorderedImageButtonMinus.IsEnabled == false )
            {
                SetAvailabilityToMinusCommand(true);
            }
        }

        private void MinusCommand(object obj)
        {
            if( !int.TryParse(ctrEntryInputQuantity.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) )
            {
                return;
            }

            var newValue = GetInputValue();
            newValue--;
            ctrEntryInputQuantity.Text = newValue.ToString();

            // With minimum 2 and entry 3, the new value 2 equals the minimum, so minus is
            // disabled.
            if( newValue == _minimumInputValue )
            {
                SetAvailabilityToMinusCommand(false);
            }
        }

        private void SetAvailabilityToMinusCommand(bool isAvailable)
        {
            ctrBorderedImageButtonMinus.IsEnabled = isAvailable;
            // A disabled minus button is shown at 30% opacity.
            ctrBorderedImageButtonMinus.Opacity = isAvailable ? 1 : .3;
        }
    }
}
