/*
 * Wraps inventory API calls in request models filled from the user context and application
 * preferences, and provides a polling wait on the server's inventory status. GetAll and
 * GetInventoryStatus each build one request and pass it to the API service.
 * WaitForInventoryToBeUpdated calls GetInventoryStatus repeatedly until it sees a final status.
 */
using System;
using JaltaLio.API.Models.Inventory;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Infrastructure.API.Client.Inventory;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Inventory;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Inventory
{
    internal class InventoryService : IInventoryService
    {
        private readonly IInventoryApiService _inventoryApiService;
        private readonly IUserContext _userContext;
        private readonly IApplicationPreferences _applicationPreferences;

        public InventoryService(
            IInventoryApiService inventoryApiService,
            IUserContext userContext,
            IApplicationPreferences applicationPreferences)
        {
            _inventoryApiService = inventoryApiService;
            _userContext = userContext;
            _applicationPreferences = applicationPreferences;
        }

        public async Task<IReadOnlyList<InventoryItemResponseModel>> GetAll(LocationModel location, TagInventoryMode mode)
        {
            var requestModel = new InventoryRequestModel
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                VendorId = _userContext.Vendor.Id,
                LocationId = location.Id,
                LocationType = location.Type,
                Mode = mode
            };
            
            // The API result is copied into a list, so callers get a filled list rather than a
            // lazy sequence. Task.Run runs the call on the thread pool.
            return await Task.Run(async () => (await _inventoryApiService.GetInventory(requestModel)).ToList());
        }

        public Task<InventoryStatusResponse> GetInventoryStatus(string locationType, int locationId)
        {
            var requestModel = new GetInventoryBaseRequestModel
            {
                LocationId = locationId,
                LocationType = locationType,
                VendorId = _userContext.Vendor.Id,
            };

            return _inventoryApiService.GetInventoryStatus(requestModel);
        }

        /// <summary>
        /// Polls once per second with no limit on attempts. It returns only after a Ready status,
        /// throws after an Error status, and passes on any exception from the status call.
        /// </summary>
        public async Task WaitForInventoryToBeUpdated(string locationType, int locationId, DateTime? dateMarker = null)
        {
            InventoryStatusResponse response;

            while (true)
            {
                response = await GetInventoryStatus(locationType, locationId);

                // The delay follows every poll, including the last one, so even an immediate Ready
                // costs about one second.
                await Task.Delay(TimeSpan.FromMilliseconds(1000));

                // Responses older than the marker are skipped whatever their status. With a marker
                // T and a LastModified earlier than T, even a Ready response loops again.
                if (dateMarker.HasValue && dateMarker > response.LastModified)
                {
                    continue;
                }

                if (response.Status == InventoryStatus.Ready || response.Status == InventoryStatus.Error)
                {
                    break;
                }
            }

            if (response.Status == InventoryStatus.Error)
            {
                throw new Exception("Server returned error on inventory audit execution");
            }
        }
    }
}
