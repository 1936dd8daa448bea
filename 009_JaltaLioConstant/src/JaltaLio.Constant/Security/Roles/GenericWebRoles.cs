/*
 * Role name strings compared as exact text; Admin's value is "Administrator", and each web role
 * puts its location kind in parentheses.
 */
namespace JaltaLio.Constant.Security.Roles
{
    public sealed class GenericWebRoles
    {
        public const string Owner = "Owner";
        public const string Admin = "Administrator";
        public const string SupplierWeb = "Web User (Supplier)";
        public const string DcWeb = "Web User (Dc)";
        public const string StoreWeb = "Web User (Store)";
    }
}
