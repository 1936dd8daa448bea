/*
 * Prepares the local database in two steps. It first runs the migration service, then resolves
 * InventoryTagsDataService from the Prism container and applies its migrations. A one-slot
 * semaphore stops overlapping calls from running this together. Failures are logged, not rethrown,
 * so callers get a completed task either way.
 */
using Prism.Ioc;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.EF.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Models;
using JaltaLio.Mobile.Application.Core.Extensions;

namespace JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers
{
    internal sealed class PrepareDataBaseCommandHandler : 
        BaseCommandHandler
    {
        private readonly ILogger _logger;
        private readonly IApplicationDbMigrationService _applicationDbMigrationService;
        private readonly SemaphoreSlim _unitOfWorkSemaphore = new SemaphoreSlim(1, 1);

        public PrepareDataBaseCommandHandler(IApplicationDbMigrationService applicationDbMigrationService,
            ILogger logger)
        {
            _logger = logger;
            _applicationDbMigrationService = applicationDbMigrationService;
        }

        public override Task HandleAsync()
        {
            return _unitOfWorkSemaphore.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
            {
                try
                {
                    await _applicationDbMigrationService.MigrateDatabaseIfNecessary();
                    // Resolved from the container on each call rather than injected; it runs only
                    // after the first migration finishes and is skipped if that step throws.
                    await ContainerLocator.Current.Resolve<InventoryTagsDataService>().ApplyMigrations();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.Message);
                }
            });
        }
    }
}
