/*
 * Four sort keys, each ascending at an even value, then descending at the next odd value.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Tags
{
    public enum TagSortingCase
    {
        NameAsc,
        NameDesc,
        ScanTimeAsc,
        ScanTimeDesc,
        SkuAsc,
        SkuDesc,
        CountAsc,
        CountDesc
    }
}
