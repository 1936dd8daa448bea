/*
 * Records which location-select option the user last checked and, on accept, hands that choice as
 * a string to a command taken from the binding context, then closes the popup. The constructor
 * binds the command to the context's LocationSelectModeCommand.
 */
namespace JaltaLio.Mobile.Device.Views.Popups {
    using Xamarin.Forms.Xaml;
    
    
    public partial class RoadModeSelectorControl : global::JaltaLio.Mobile.Device.Views.Bases.BasePopUp {
        
        /// <summary>
        /// OneTime mode reads the command once when the binding context is applied, so later
        /// changes to the source command are not seen.
        /// </summary>
        public static global::Xamarin.Forms.BindableProperty AcceptCommandProperty = global::Xamarin.Forms.BindableProperty.Create("AcceptCommand", typeof(global::System.Windows.Input.ICommand), typeof(RoadModeSelectorControl), default(global::System.Windows.Input.ICommand), global::Xamarin.Forms.BindingMode.OneTime, default(global::Xamarin.Forms.BindableProperty.ValidateValueDelegate), default(global::Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate), default(global::Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate), default(global::Xamarin.Forms.BindableProperty.CoerceValueDelegate), default(global::Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate));
        
        /// <summary>
        /// Starts empty, so accepting before any option is checked passes an empty string.
        /// </summary>
        private string _locationSelectMode = string.Empty;
        
        public RoadModeSelectorControl() {
            this.InitializeComponent();
            this.SetBinding(AcceptCommandProperty, "LocationSelectModeCommand");
        }
        
        public global::System.Windows.Input.ICommand AcceptCommand {
            get {
                return (global::System.Windows.Input.ICommand)this.GetValue(AcceptCommandProperty);
            }
            set {
                this.SetValue(AcceptCommandProperty, value);
            }
        }
        
        private void RadioButtonAdd_CheckedChanged(object sender, global::Xamarin.Forms.CheckedChangedEventArgs e) {
            // This also fires when an option is unchecked, so only the checked side updates and
            // the last checked option wins.
            if ((e != null) && e.Value) {
                _locationSelectMode = ((global::JaltaLio.Mobile.Presentation.Controls.RadioButtonAdd)(sender)).Param.ToString();
            }
        }
        
        private async void OnAccept(object sender, global::System.EventArgs e) {
            // With no bound command nothing runs, but the popup still closes below.
            AcceptCommand?.Execute(_locationSelectMode);
            await global::Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
