namespace JaltaLio.Mobile.Application.Core.Enums.Scanning
{
    public enum InventoryCommandMode
    {
        Regular,
        LotsOfTags,
        TagFocus,
        InventoryOnly
    }

}
