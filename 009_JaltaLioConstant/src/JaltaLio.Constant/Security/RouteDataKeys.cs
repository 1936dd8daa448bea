/*
 * Route value name under which the vendor id is found, matched as exact text.
 */
namespace JaltaLio.Constant.Security
{
    public static class RouteDataKeys
    {
        public const string VendorIdKey = "vendorId";
    }
}
