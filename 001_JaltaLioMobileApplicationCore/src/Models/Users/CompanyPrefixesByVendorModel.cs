/*
 * Links one company prefix value to a vendor by the vendor's id.
 */
#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Users
{
    public class CompanyPrefixesByVendorModel
    {
        public int Id { get; set; }
        public int VendorId { get; set; }
        public string? Value { get; set; }
    }
}
