/*
 * Groups string constants for the server API: a versioned route prefix, the OAuth client id,
 * secret and requested scopes, and the names of three token claims.
 */
namespace JaltaLio.Mobile.Application.Core.Constants
{
    public static class API
    {
        public const string csAPIV1 = "api/v1";
        public const string csClientId = "jaltalio.mobile";
        public const string csClientSecret = "jaltalio.mobile.secret";
        public const string csScope = "jaltalio.api offline_access";
        public const string csClaimVendorIdKey = "vendor_id";
        public const string csClaimLocationKey = "location_key";
        public const string csClaimRoleKey = "role";
    }
}
