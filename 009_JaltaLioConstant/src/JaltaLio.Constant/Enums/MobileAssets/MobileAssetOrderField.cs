/*
 * Mobile asset fields that can be chosen as a sort key, numbered 0 to 2.
 */
namespace JaltaLio.Constant.Enums.MobileAssets
{
    public enum MobileAssetOrderField
    {
        Id,
        Name,
        CompanyPrefix
    }
}
