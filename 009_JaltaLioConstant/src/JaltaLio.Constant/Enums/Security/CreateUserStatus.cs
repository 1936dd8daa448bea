/*
 * User creation outcomes; Success is zero, the default value.
 */
namespace JaltaLio.Constant.Enums.Security
{
    public enum CreateUserStatus
    {
        Success,
        UserWithSuchEmailAlreadyExists,
        InternalError
    }
}
