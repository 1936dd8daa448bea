/*
 * Login outcomes numbered 0 to 4; plain Success is zero, and two further Success variants follow.
 */
namespace JaltaLio.Constant.Enums.Security
{
    public enum LoginStatus
    {
        Success,
        SuccessButPasswordMustBeChanged,
        UserDisabled,
        Failed,
        SuccessButTermsAreNotAccepted
    }
}
