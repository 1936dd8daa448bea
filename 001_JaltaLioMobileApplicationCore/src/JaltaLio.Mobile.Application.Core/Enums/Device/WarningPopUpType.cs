/*
 * Kinds of warning pop-up, including plain, question, confirmation and error variants.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum WarningPopUpType
    {
        Default,
        Question,
        Confirmation,
        Error,
        Warning,
        WarningConfirmation,
        ErrorConfirmation
    }
}
