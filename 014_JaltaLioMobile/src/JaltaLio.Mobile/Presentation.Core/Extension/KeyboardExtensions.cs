/*
 * Translates the application's enKeyboard enum into the Xamarin.Forms Keyboard of the same name,
 * so settings expressed in the application layer can drive entry keyboards.
 */
using System;
using JaltaLio.Mobile.Application.Core.Enums;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Extensions
{
    public static class KeyboardExtensions
    {
        public static Keyboard Convert(this enKeyboard keyboard)
        {
            switch (keyboard)
            {
                case enKeyboard.Chat:
                    return Keyboard.Chat;
                case enKeyboard.Default:
                    return Keyboard.Default;
                case enKeyboard.Email:
                    return Keyboard.Email;
                case enKeyboard.Numeric:
                    return Keyboard.Numeric;
                case enKeyboard.Plain:
                    return Keyboard.Plain;
                case enKeyboard.Telephone:
                    return Keyboard.Telephone;
                case enKeyboard.Text:
                    return Keyboard.Text;
                case enKeyboard.Url:
                    return Keyboard.Url;
                // Any value outside the listed members, such as an integer cast to the enum, falls
                // back to the default keyboard instead of throwing.
                default:
                    return Keyboard.Default;
            }
        }
    }
}
