namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum WarningPopUpType
    {
        Question,
        Confirmation,
        Error,
        Warning,
        WarningConfirmation,
        ErrorConfirmation
    }
}
