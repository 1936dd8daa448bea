/*
 * Contract for listing the current user's vendors and paging one vendor's company prefixes, by
 * default 1000 items from offset 0.
 */
using JaltaLio.API.Models.Users;
using JaltaLio.Common.Pagination;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Vendors
{
    public interface IVendorsApiService
    {
        Task<IList<VendorResponseModel>> GetVendorsByCurrentUserAsync();

        Task<OffsetCollection<CompanyPrefixesByVendorResponseModel>> GetCompanyPrefixesByVendorIdAsync(int vendorId, int take = 1000, int offset = 0);
    }
}
