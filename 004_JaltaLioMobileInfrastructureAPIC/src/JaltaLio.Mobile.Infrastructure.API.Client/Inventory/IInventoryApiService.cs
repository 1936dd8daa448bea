/*
 * Contract for inventory calls on a vendor location: fetching items, the clearverified call,
 * uploading a scan session, reading status and paging inventory tags.
 */
using JaltaLio.Common.Scan;
using JaltaLio.API.Models.Inventory;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Inventory;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Inventory
{
    public interface IInventoryApiService
    {
        Task<IReadOnlyList<InventoryItemResponseModel>> GetInventory(InventoryRequestModel invRequestModel);

        Task AuditInventory(GetInventoryBaseRequestModel param);

        Task<bool> UploadScanSession(UploadScanSessionRequest data);

        Task<InventoryStatusResponse> GetInventoryStatus(GetInventoryBaseRequestModel param);

        Task<InventoryTagsResponse> GetInventoryTags(GetInventoryTagsPaginatedRequestModel param);
    }
}
