/*
 * Lists five inventory command modes; Standard is zero and therefore the default value.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Scanning
{
    public enum InventoryCommandMode
    {
        Standard,
        LotsOfTags,
        TagFocus,
        InventoryOnly,
        Tid
    }

}
