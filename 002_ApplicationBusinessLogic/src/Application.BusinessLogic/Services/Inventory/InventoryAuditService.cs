/*
 * Starts a server-side inventory audit for the vendor and location held in the user context, then
 * waits until the inventory service reports that the audit has finished. The audit request is sent
 * first, and the wait begins only after that request returns. The wait polls status through
 * IInventoryService. Any failure from either step is logged and rethrown, so callers still see the
 * exception.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.API.Models.Inventory;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Infrastructure.API.Client.Inventory;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Inventory
{
    public class InventoryAuditService : IInventoryAuditService
    {
        private readonly IInventoryApiService _inventoryApiService;
        private readonly IInventoryService _inventoryService;
        private readonly IUserContext _userContext;
        private readonly ILogger _logger;

        public InventoryAuditService(
            IInventoryApiService inventoryApiService, 
            IInventoryService inventoryService,
            IUserContext userContext,
            ILogger logger)
        {
            _inventoryApiService = inventoryApiService;
            _inventoryService = inventoryService;
            _userContext = userContext;
            _logger = logger;
        }

        public async Task ExecuteInventoryAudit()
        {
            try
            {
                var request = new GetInventoryBaseRequestModel
                {
                    VendorId = _userContext.Vendor.Id,
                    LocationId = _userContext.Location.Id,
                    LocationType = _userContext.Location.Type
                };

                await _inventoryApiService.AuditInventory(request);

                // No date marker is passed, so the wait ends at the first Ready or Error status
                // returned. An Error status reaches this method as an exception.
                await _inventoryService.WaitForInventoryToBeUpdated(_userContext.Location.Type, _userContext.Location.Id);
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorDuringInventoryAuditing);
                throw;
            }
        }
    }
}
