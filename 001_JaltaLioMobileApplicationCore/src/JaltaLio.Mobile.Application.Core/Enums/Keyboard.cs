/*
 * Keyboard kinds for text entry, with explicit values from 0 to 7.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum enKeyboard
    {
        Default = 0,

        Plain = 1,

        Email = 2,

        Text = 3,

        Url = 4,

        Numeric = 5,

        Telephone = 6,

        Chat = 7
    }
}
