/*
 * Mutable payload of two independent boolean flags, both false unless set.
 */
namespace JaltaLio.Mobile.Presentation.Core.Models.Navigation
{
    public class PostScanUploadNavigationParams
    {
        public bool NeedReloadInventory { get; set; }

        public bool UnknownProductsUploaded { get; set; }
    }
}
