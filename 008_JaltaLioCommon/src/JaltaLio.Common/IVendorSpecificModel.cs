/*
 * Marks a model that belongs to one vendor through VendorId.
 */
namespace JaltaLio.Common
{
    public interface IVendorSpecificModel
    {
        int VendorId { get; set; }
    }
}
