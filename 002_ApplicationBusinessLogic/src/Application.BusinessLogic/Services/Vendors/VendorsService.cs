/*
 * Fetches the current user's vendors and a vendor's company prefixes from the vendors API and maps
 * the responses to models. Prefixes are read page by page until a short or empty page ends the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Users;
using JaltaLio.Mobile.Application.Contracts.Services.Vendors;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Infrastructure.API.Client.Vendors;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.API.Models.Users;
using System;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Vendors
{
    public class VendorsService : IVendorsService
    {
        private readonly IVendorsApiService _vendorsApiService;

        public VendorsService(IVendorsApiService vendorsApiService)
        {
            _vendorsApiService = vendorsApiService;
        }


        public async Task<IEnumerable<VendorModel>> GetVendorsByCurrentUserAsync()
        {
            var vendors = await _vendorsApiService.GetVendorsByCurrentUserAsync();

            // Select is lazy, so each time the returned sequence is enumerated, ToModel runs again
            // on the fetched items.
            return vendors.Select(x => x.ToModel());
        }

        public async Task<List<string>> GetCompanyPrefixesByVendorIdAsync(int vendorId)
        {
            var companyPrefixes = await GetAllCompanyPrefixesByVendorIdAsync(vendorId);
            return companyPrefixes.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Pages hold take items and start at offset 0. For example, 250 prefixes arrive as pages
        /// of 100, 100 and 50, and the short page ends the recursion; exactly 200 prefixes need a
        /// third request that comes back empty. Each deeper page is awaited before Concat, so every
        /// request has finished before the method returns.
        /// </summary>
        private async Task<IEnumerable<CompanyPrefixesByVendorResponseModel>> GetAllCompanyPrefixesByVendorIdAsync(int vendorId, int take = 100, int offset = 0)
        {
            var result = await _vendorsApiService.GetCompanyPrefixesByVendorIdAsync(vendorId, take, offset);            
            if (result.Empty())
                return Array.Empty<CompanyPrefixesByVendorResponseModel>();
            if (result.Count < take)
                return result;

            return result.Concat(await GetAllCompanyPrefixesByVendorIdAsync(vendorId, take, offset + take));
        }
    }
}
