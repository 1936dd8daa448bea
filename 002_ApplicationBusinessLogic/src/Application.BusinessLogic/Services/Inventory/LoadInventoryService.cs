/*
 * Copies the current vendor and location's inventory tags from the API into the local database,
 * chunk by chunk, and reports progress. StartLoadInventoryFlow first polls the inventory status.
 * If it is Ready with a LastModified date, only in-stock tags changed since then are fetched;
 * otherwise all in-stock tags are fetched, and sold and damaged tags are always fetched in full.
 * For each mode the tag count is requested first and split into chunks by ParallelChunkProcessor;
 * each chunk is fetched with retries, merged into the local store and counted into
 * LoadingProgressChanged. The user context must have a vendor and a location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.API.Models.Inventory;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Core.Models.Portions;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Inventory;
using JaltaLio.Mobile.LocalDb.EF.Models;
using JaltaLio.Mobile.LocalDb.EF.Services;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Inventory
{
    internal class LoadInventoryService : ILoadInventoryService
    {
        private readonly IUserContext _userContext;
        private readonly IInventoryApiService _inventoryApiService;
        private readonly IApplicationPreferences _applicationPreferences;

        private readonly InventoryTagsDataService _inventoryTagsDataService;
        private readonly AppSettings _appSettings;
        /// <summary>
        /// Both counters live on the instance and are never reset: loaded grows over every mode,
        /// while total is taken from the first mode with a non-zero count. Example: 500 in-stock
        /// and 200 sold tags report up to 500/500 and then up to 700/500.
        /// </summary>
        private int _loadedTagsCount;
        private int _totalTagsCount;

        public LoadInventoryService(
            IUserContext userContext,
            IInventoryApiService inventoryApiService,
            IApplicationPreferences applicationPreferences,
            InventoryTagsDataService inventoryTagsDataService,
            AppSettings appSettings
            )
        {
            _userContext = userContext;
            _inventoryApiService = inventoryApiService;
            _applicationPreferences = applicationPreferences;
            _inventoryTagsDataService = inventoryTagsDataService;
            _appSettings = appSettings;
        }

        /// <summary>
        /// Raised from chunk tasks started with Task.Run, so handlers run on thread-pool threads.
        /// </summary>
        public event EventHandler<ProcessLoading> LoadingProgressChanged;

        public async Task StartLoadInventoryFlow()
        {
            var info = await GetInventoryStatus();

            // An incremental load happens only when the status poll ended Ready; a status still in
            // preparation after all retries falls back to a full in-stock load.
            if (info.Status == InventoryStatus.Ready && info.LastModified is not null)
            {
                await RunTagsLoadForInventoryModes(inventoryModes: new[] { TagInventoryMode.InStock },
                    dateFrom: info.LastModified);
            }
            else
            {
                await RunTagsLoadForInventoryModes(inventoryModes: new[] { TagInventoryMode.InStock });
            }

            // Sold and damaged tags get no date filter, so each run reloads them all.
            await RunTagsLoadForInventoryModes(inventoryModes: new[]
            {
                TagInventoryMode.Sold,
            });

            await RunTagsLoadForInventoryModes(inventoryModes: new[]
            {
                TagInventoryMode.Damaged
            });
        }

        /// <summary>
        /// Asks for a single item and uses the response's Count as the number of tags matching the
        /// filter.
        /// </summary>
        private async Task<int> GetTagsCountForInventoryMode(TagInventoryMode[] inventoryModes, DateTime? dateFrom = null)
        {
            var request = new GetInventoryTagsPaginatedRequestModel
            {
                VendorId = _userContext.Vendor.Id,
                LocationId = _userContext.Location.Id,
                LocationType = _userContext.Location.Type,
                TagInventoryModes = inventoryModes,
                DateFrom = dateFrom,
                Skip = 0,
                Take = 1
            };

            var inventoryResponse = await _inventoryApiService.GetInventoryTags(request).ConfigureAwait(false);
            return inventoryResponse.Count;
        }

        private Task RunTagsLoadForInventoryModes(TagInventoryMode[] inventoryModes, DateTime? dateFrom = null)
        {
            var requestModel = new GetInventoryTagsPaginatedRequestModel
            {
                VendorId = _userContext.Vendor.Id,
                LocationId = _userContext.Location.Id,
                LocationType = _userContext.Location.Type,
                TagInventoryModes = inventoryModes,
                DateFrom = dateFrom
            };

            // Damaged tags are fetched two chunks at a time, all other modes one at a time.
            int maxThreadsNumb = inventoryModes.Contains(TagInventoryMode.Damaged) ? 2 : 1;
            return LoadAndStoreInvTagsInternalAsync(requestModel, maxThreadsNumb);
        }

        /// <summary>
        /// Polls while the status is a preparation state, spending one retry per poll and waiting
        /// between polls. Example with RetriesNumber 3: three Preparation replies mean two delays,
        /// then Preparation is returned without a final wait. Error throws at once.
        /// </summary>
        private async Task<(InventoryStatus Status, DateTime? LastModified)> GetInventoryStatus()
        {
            var tgSett = _appSettings.TagsLoader;

            var retries = tgSett.RetriesNumber;
            var retryDelaySeconds = tgSett.RetryDelaySeconds;
            var inventoryStatusParams = new GetInventoryBaseRequestModel
            {
                VendorId = _userContext.Vendor.Id,
                LocationId = _userContext.Location.Id,
                LocationType = _userContext.Location.Type,
            };

            InventoryStatus inventoryStatus;
            DateTime? inventoryLastModified;

            do
            {
                var inventoryStatusResponse = await _inventoryApiService.GetInventoryStatus(inventoryStatusParams);
                inventoryStatus = inventoryStatusResponse.Status;
                inventoryLastModified = inventoryStatusResponse.LastModified;

                if (inventoryStatus == InventoryStatus.Preparation 
                    || inventoryStatus == InventoryStatus.PreparationUpdate)
                {
                    retries--;
                    if (retries > 0) { await Task.Delay(TimeSpan.FromSeconds(retryDelaySeconds)); }
                } 
                else if (inventoryStatus == InventoryStatus.Error)
                {
                    throw new Exception("Inventory isn't up to date. Please contact support@company.example");
                }

            } while (inventoryStatus is not InventoryStatus.Ready && retries > 0);

            return new (inventoryStatus, inventoryLastModified);
        }

        private async Task LoadAndStoreInvTagsInternalAsync(
            GetInventoryTagsPaginatedRequestModel requestModel,
            int maxThreads = 1)
        {
            var tgSett = _appSettings.TagsLoader;

            // One retry budget is captured by every chunk of this mode, so failures anywhere use
            // it up for all, including the two concurrent damaged chunks.
            var retries = tgSett.RetriesNumber;

            var chunkSize = tgSett.ChunkSize;
            var retryDelaySeconds = tgSett.RetryDelaySeconds;

            var totalTagsCount = await GetTagsCountForInventoryMode(requestModel.TagInventoryModes, requestModel.DateFrom);
            if (_totalTagsCount == 0)
                _totalTagsCount = totalTagsCount;

            // With a count of zero there are no chunks, so nothing is fetched for this mode.
            var paralelChunkProcessor = new ParallelChunkProcessor(totalTagsCount, chunkSize, maxThreads);

            await paralelChunkProcessor.ProcessChunksAsync(async (skip, take) =>
            {
                var chunkRequest = new GetInventoryTagsPaginatedRequestModel
                {
                    VendorId = requestModel.VendorId,
                    LocationId = requestModel.LocationId,
                    LocationType = requestModel.LocationType,
                    TagInventoryModes = requestModel.TagInventoryModes,
                    DateFrom = requestModel.DateFrom,
                    Skip = skip,
                    Take = take
                };

                bool inventoryNotReady = false;
                bool isError = false;

                // Repeats the chunk request while it is in preparation or failed to save and
                // retries remain; a Ready reply that saves ends the loop.
                do
                {
                    inventoryNotReady = false;
                    isError = false;

                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    var inventoryResponse = await _inventoryApiService.GetInventoryTags(chunkRequest).ConfigureAwait(false);
                    watch.Stop();

                    switch (inventoryResponse.Status)
                    {
                        case InventoryStatus.Ready:
                            try
                            {
                                // A failure here, including a status string Enum.Parse cannot map,
                                // counts as a save error and refetches the same chunk.
                                await SaveTagsToDbAsync(inventoryResponse.Tags);
                            }
                            catch (Exception ex)
                            {
                                isError = true;
                                Console.WriteLine(ex);
                                retries--;
                                if (retries > 0) { await Task.Delay(TimeSpan.FromSeconds(retryDelaySeconds)); }
                                // Leaves only the switch; the loop condition decides whether to
                                // retry.
                                break;
                            }

                            // Progress is counted only after a successful merge, so a failed chunk
                            // never adds to it.
                            _loadedTagsCount += inventoryResponse.Tags.Count;
                            var args = new ProcessLoading(_loadedTagsCount, _totalTagsCount);
                            LoadingProgressChanged?.Invoke(this, args);
                            break;

                        case InventoryStatus.Preparation:
                        case InventoryStatus.PreparationUpdate:
                            inventoryNotReady = true;
                            retries--;
                            if (retries > 0) { await Task.Delay(TimeSpan.FromSeconds(retryDelaySeconds)); }
                            break;

                        // Error aborts this chunk at once without spending retries.
                        case InventoryStatus.Error:
                            throw new Exception("Inventory isn't up to date. Please contact support@company.example");
                    }
                } while ((inventoryNotReady || isError) && retries > 0);

                // Retries ran out, so the chunk fails; the exception surfaces through
                // ProcessChunksAsync, and the modes after this one are not loaded.
                if (inventoryNotReady || isError)
                {
                    throw new Exception("Inventory tags chunk could not be loaded.");
                }
            });
        }

        /// <summary>
        /// Maps each API tag to a local entity, parsing the inventory status string into
        /// TagInventoryMode, and hands the whole batch to MergeTags.
        /// </summary>
        private async Task SaveTagsToDbAsync(IReadOnlyList<TagModel> tags)
        {
            var tagsEntities = tags.Select(t => new InventoryTagEntity
            {
                Key = t.Key,
                SerialNumber = t.SerialNumber,
                Status = Enum.Parse<TagInventoryMode>(t.InventoryStatus),
                ModifiedDate = t.ModifiedDate,
            }).ToList();

            await _inventoryTagsDataService.MergeTags(tagsEntities);
        }
    }
}
