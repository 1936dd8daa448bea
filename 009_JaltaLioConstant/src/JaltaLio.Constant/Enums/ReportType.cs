/*
 * Report kinds Epc, SkuEpc and Sku, numbered 0 to 2.
 */
namespace JaltaLio.Constant.Enums
{
    public enum ReportType
    {
        Epc,
        SkuEpc,
        Sku
    }
}
