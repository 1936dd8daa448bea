/*
 * Declares keyboard control: setting a resize type on a Xamarin.Forms BindableObject, and hiding
 * the keyboard.
 */
using JaltaLio.Mobile.Application.Core.Enums;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IKeyboardService
    {
        void SetKeyboardResizeType(BindableObject bindableObject, KeyboardResizeType keyboardResizeType);

        void HideKeyboard();
    }
}
