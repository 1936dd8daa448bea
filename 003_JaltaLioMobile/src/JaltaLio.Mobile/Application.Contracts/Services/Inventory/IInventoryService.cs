/*
 * Declares inventory reads: all items for a location in a given TagInventoryMode, the status for a
 * location type and id, and an awaited wait for an update.
 */
using JaltaLio.API.Models.Inventory;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Inventory
{
    public interface IInventoryService
    {
        Task<IReadOnlyList<InventoryItemResponseModel>> GetAll(LocationModel location, TagInventoryMode mode);

        Task<InventoryStatusResponse> GetInventoryStatus(string locationType, int locationId);

        /// <summary>
        /// dateMarker is optional and defaults to null.
        /// </summary>
        Task WaitForInventoryToBeUpdated(string locationType, int locationId, DateTime? dateMarker = null);
    }
}
