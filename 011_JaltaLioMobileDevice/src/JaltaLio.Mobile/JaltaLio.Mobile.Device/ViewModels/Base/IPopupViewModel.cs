/*
 * Contract for view models that react when their popup appears and disappears.
 */
namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    internal interface IPopupViewModel
    {
        void OnPopupAppearing();
        
        void OnPopupDisappearing();
    }
}
