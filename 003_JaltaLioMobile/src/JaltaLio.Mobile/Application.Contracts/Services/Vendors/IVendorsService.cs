/*
 * Declares asynchronous vendor queries: one takes no arguments and returns VendorModel items, and
 * the other returns a list of strings for an integer vendor id.
 */
using JaltaLio.Mobile.Application.Core.Models.Users;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Vendors
{
    public interface IVendorsService
    {
        Task<IEnumerable<VendorModel>> GetVendorsByCurrentUserAsync();
        Task<List<string>> GetCompanyPrefixesByVendorIdAsync(int vendorId);
    }
}
