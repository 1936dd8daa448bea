/*
 * Password reset outcomes; Success is zero, so an unset value reads as Success.
 */
namespace JaltaLio.Constant.Enums.Security
{
    public enum ResetPasswordStatus
    {
        Success,
        EmailNotRegistered,
        InternalError
    }
}
