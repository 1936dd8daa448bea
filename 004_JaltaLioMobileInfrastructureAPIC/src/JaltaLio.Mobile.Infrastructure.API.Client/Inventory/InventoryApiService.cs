/*
 * Calls inventory and tag endpoints for a vendor location. Each method builds its request through
 * the request builder and sends it with IHttpService. Failure handling differs by method:
 * GetInventory and AuditInventory do not check the response, and UploadScanSession reports success
 * as a bool. GetInventoryStatus and GetInventoryTags throw on failure.
 */
using RestSharp;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Inventory;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using JaltaLio.API.Models.Inventory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using JaltaLio.Common.Scan;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Inventory
{
    internal class InventoryApiService : IInventoryApiService
    {
        private readonly IRequestBuilderService _requestBuilderService;
        private readonly IHttpService _httpService;

        public InventoryApiService(IRequestBuilderService requestBuilderService, IHttpService httpService)
        {
            (_requestBuilderService, _httpService) = (requestBuilderService, httpService);
        }

        public async Task<IReadOnlyList<InventoryItemResponseModel>> GetInventory(InventoryRequestModel invRequestModel)
        {
            // Parameter names are sent exactly as written, mixed casing included.
            var request = _requestBuilderService.BuildGetRequest("inventory")
                .AddParameter("vendorId", invRequestModel.VendorId)
                .AddParameter("LocationType", invRequestModel.LocationType)
                .AddParameter("LocationId", invRequestModel.LocationId)
                .AddParameter("Mode", invRequestModel.Mode);

            var response = await _httpService.ExecuteRequest<InventoryItemsResponseModel>(request);
            // AsReadOnly wraps the Items list without copying it, so the caller cannot add or
            // remove entries through the result.
            return response.Model.Items.AsReadOnly();
        }

        /// <summary>
        /// Returns the HTTP task directly; the response is never inspected here.
        /// </summary>
        public Task AuditInventory(GetInventoryBaseRequestModel param)
        {
            var request = _requestBuilderService.BuildGetRequest("inventory/clearverified");

            request.AddParameter("vendorId", param.VendorId);
            request.AddParameter("locationType", param.LocationType);
            request.AddParameter("locationId", param.LocationId);

            return _httpService.ExecuteRequest(request);
        }

        public async Task<bool> UploadScanSession(UploadScanSessionRequest data)
        {
            var request = _requestBuilderService.BuildPostRequest("inventory/scansession")
                .AddJsonBody(data);

            var response = await _httpService.ExecuteRequest(request);

            // A failed upload returns false instead of throwing, so callers must check the result.
            return response.IsSuccess;
        }

        public async Task<InventoryStatusResponse> GetInventoryStatus(GetInventoryBaseRequestModel param)
        {
            var request = _requestBuilderService.BuildGetRequest("inventory/getinventorystatus")
                .AddParameter("vendorId", param.VendorId)
                .AddParameter("LocationType", param.LocationType)
                .AddParameter("LocationId", param.LocationId);

            var response = await _httpService.ExecuteRequest<InventoryStatusResponse>(request);

            // Prefers the exception carried by the response; when there is none, it throws a
            // generic one whose message names this method and the status code.
            if (!response.IsSuccess)
            {
                if (response.ErrorException != null)
                {
                    throw response.ErrorException;
                }

                throw new Exception($"Error in {nameof(GetInventoryStatus)}, StatusCode: {response.StatusCode}");
            }

            return response.Model;
        }

        public async Task<InventoryTagsResponse> GetInventoryTags(GetInventoryTagsPaginatedRequestModel param)
        {
            var request = _requestBuilderService.BuildGetRequest("tags/getinventorytags")
                .AddParameter("vendorId", param.VendorId)
                .AddParameter("LocationType", param.LocationType)
                .AddParameter("LocationId", param.LocationId)
                .AddParameter("skip", param.Skip)
                .AddParameter("take", param.Take);

            // Each mode is added as a separate parameter under the same name, so two modes produce
            // two tagInventoryModes entries rendered by enum name. TagInventoryModes must not be
            // null.
            foreach (var mode in param.TagInventoryModes)
            {
                request.AddParameter("tagInventoryModes", mode.ToString());
            }

            if (param.DateFrom.HasValue)
            {
                // Same culture-independent sortable format as the asset search.
                request.AddParameter("dateFrom", param.DateFrom.Value
                    .ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
            }
            
            var response = await _httpService.ExecuteRequest<InventoryTagsResponse>(request);

            // On failure, rethrows the exception carried by the response, with no fallback
            // message.
            if (!response.IsSuccess)
            {
                throw response.ErrorException;
            }

            return response.Model;
        }
    }
}
