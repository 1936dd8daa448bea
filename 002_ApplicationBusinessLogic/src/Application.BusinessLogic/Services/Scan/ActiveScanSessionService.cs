/*
 * Tracks the scan session that is currently active: reads of tags are deduplicated by EPC, queued
 * on a timer dispatcher, and written in batches to the local database for the current session.
 * After each batch the per-session counters are read back and published through
 * TagCountersUpdated, with the absent count derived from a baseline loaded when the session is
 * activated. The data services are bound to the current vendor's id and are rebuilt when a
 * VendorChanged command runs. SetActiveSession must be called before tags are added, because batch
 * processing and counter recalculation read CurrentSession.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Ioc;
using Serilog;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Contracts.Services.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Session;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.LocalDb.EF.Services;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Scan
{
    public class ActiveScanSessionService : IActiveScanSessionService, IDisposable
    {

        /// <summary>
        /// Not readonly because OnCommandsExecutedEvent swaps in a freshly resolved mapper after a
        /// vendor change.
        /// </summary>
        private ITagToProductMapperService _tagToProductMapperService;
        private readonly IDispatcherWithTimer _dispatcherWithTimer;
        private readonly IUniqueFifoCacheService<string> _uniqueFifoCacheService;
        private readonly TagParser _tagParser;
        private readonly IUserContext _userContext;
        private readonly ICommandsBus _commandsBus;
        private readonly ILogService _logService;
        /// <summary>
        /// These four services are created per vendor id and replaced together in
        /// CreateAndInitDateServices, so none of them can be readonly.
        /// </summary>
        private InventoryTagsDataService _inventoryTagsDataService;
        private SessionDataService _sessionDataService;
        private ScanTagsDataService _scanTagsDataService;
        private ScanTagsCountersDataService _scanTagsCountersDataService;
        /// <summary>
        /// Baseline of absent inventory tags taken when the session is activated; each
        /// recalculation subtracts the found count from it instead of querying absent tags again.
        /// </summary>
        private int _initialAbsentTagsCount;
        private SessionModel _currentSession;

        public ActiveScanSessionService(InventoryTagsDataService inventoryTagsDataService, 
                                        ITagToProductMapperService tagToProductMapperService,
                                        IDispatcherWithTimer dispatcherWithTimer,
                                        IUniqueFifoCacheService<string> uniqueFifoCacheService,
                                        TagParser tagParser,
                                        IUserContext userContext,
                                        ICommandsBus commandsBus,
                                        ILogService logService)
        {

            _inventoryTagsDataService = inventoryTagsDataService;
            _tagToProductMapperService = tagToProductMapperService;
            _dispatcherWithTimer = dispatcherWithTimer;
            _uniqueFifoCacheService = uniqueFifoCacheService;
            _tagParser = tagParser;
            _userContext = userContext;
            _commandsBus = commandsBus;
            _logService = logService;

            // Lets the service react to a vendor switch while it is alive.
            _commandsBus.CommandsExecutedEvent += OnCommandsExecutedEvent;

            // The injected inventory service is passed through so that the first build does not
            // resolve a second instance from the container.
            CreateAndInitDateServices(_inventoryTagsDataService);
        }

        public event Action<TagCountersArgs> TagCountersUpdated;
        
        public SessionModel CurrentSession 
        { 
            get => _currentSession;
            // Setting a non-null session points the dispatcher's timer callback at
            // ProcessScannedTags; setting null leaves the previous callback in place.
            private set
            {
                _currentSession = value;
                if (_currentSession != null)
                {
                    _dispatcherWithTimer.TimerAction = (args) => ProcessScannedTags(args);
                }
            } 
        }

        public async Task SetActiveSession(SessionModel model)
        {
            CurrentSession = model;
            // The absent baseline has to be loaded before the counters are recalculated, otherwise
            // Absent would be computed from the old or zero baseline.
            await GetCurrentInvAndAbsentTagsCount();
            await RecalculateSessionCounters(CurrentSession.Id);
        }

        public async Task<bool> HasScannedTags()
        {
            if (CurrentSession == null)
            {
               return false;
            }
            
            // Counts across the whole session, passing the one-time flag so the counter service
            // can choose how to count.
            return await _scanTagsCountersDataService.GetTotalTagsCountForSession(CurrentSession.Id, CurrentSession.OneTimeSession) > 0;
        }

        public void AddScannedTag(string key, long serialNumber, string epc)
        {
            // Reads with no key are dropped before they reach the cache, so they never mark an EPC
            // as seen.
            if (string.IsNullOrEmpty(key))
                return;

            // Deduplication is by EPC only: the cache accepts each EPC once until CleanSessionData
            // resets it, so repeated reads of the same tag are never queued twice.
            bool isUnique = _uniqueFifoCacheService.Add(epc);
            if (isUnique)
            {
                _dispatcherWithTimer.EnqueueValue(key, serialNumber, epc);
            }
        }

        public async Task GetCurrentInvAndAbsentTagsCount()
        {
            // Publishes a counters model with only Absent filled in, so listeners see the baseline
            // before any scan results arrive.
            _initialAbsentTagsCount = await _inventoryTagsDataService.GetAbsentTagsCount();
            var tagTypesCountersModel = new TagTypesCountersModel { Absent = _initialAbsentTagsCount };
            var tagCountersArgs = new TagCountersArgs { Counters = tagTypesCountersModel };
            TagCountersUpdated?.Invoke(tagCountersArgs);
        }

        public async Task<IList<ProductByTagModel>> RestoreProductsForSession(int sessionId)
        {
            var tags = await _scanTagsDataService.GetAllTagsForSession(sessionId);
            var listOfProducts = new List<ProductByTagModel>();

            // Each stored EPC is parsed and mapped one at a time; tags with no matching product
            // come back as ProductByTagModel.Empty and are left out, so the list can be shorter
            // than the tag list.
            foreach (var tag in tags)
            {
                var parsedTag = _tagParser.Parse(tag.EPC);
                var productForTag = await _tagToProductMapperService.TryGetProductForTag(parsedTag);
                if (productForTag != ProductByTagModel.Empty)
                {
                    listOfProducts.Add(productForTag);
                }
            }

            return listOfProducts;
        }

        public void CleanSessionData()
        {
            // After a reset, EPCs already seen are accepted again by AddScannedTag and will be
            // queued and saved a second time.
            _uniqueFifoCacheService.ResetCache();
        }

        private async Task ProcessScannedTags(IEnumerable<(string key, long serialNumber, string epc)> values)
        {
            // Runs the save and the recount on the thread pool. CurrentSession is read when the
            // batch runs, not when the tags were queued.
            await Task.Run(async () =>
            {
                await _scanTagsDataService.SaveValues(values, CurrentSession.Id);
                await RecalculateSessionCounters(CurrentSession.Id);
            });
        }

        private async Task RecalculateSessionCounters(int sessionId)
        {
            // Needs CurrentSession to be non-null because the one-time flag is read from it, not
            // from the sessionId argument.
            var countersEntity = await _scanTagsCountersDataService.GetTagTypesCountersForSession(sessionId, CurrentSession.OneTimeSession);

            // Absent is the baseline minus tags found in this session, e.g. a baseline of 120 with
            // 45 found publishes 75 absent.
            var tagTypesCountersModel = new TagTypesCountersModel
            {
                TotalCount = countersEntity.TotalTags,
                Unknown = countersEntity.UnknownTags, 
                Absent = _initialAbsentTagsCount - countersEntity.Found, 
                Found = countersEntity.Found,
                Reverified = countersEntity.Reverified,
                Archived = countersEntity.Archived,
                New = countersEntity.New,
                Draft = countersEntity.Draft,
                Inactive = countersEntity.Inactive
            };

            var tagCountersArgs = new TagCountersArgs { Counters = tagTypesCountersModel };
            TagCountersUpdated?.Invoke(tagCountersArgs);
        }

        private void OnCommandsExecutedEvent(Core.Enums.enCommand command, object param = null)
        {
            // Only a vendor change matters here, because the data services are keyed by vendor id.
            if(command == Core.Enums.enCommand.VendorChanged)
            {
                _tagToProductMapperService = ContainerLocator.Current.Resolve<ITagToProductMapperService>();
                // Called with no argument, so the inventory service is resolved again from the
                // container along with the mapper.
                CreateAndInitDateServices();
            }
        }

        private void CreateAndInitDateServices(InventoryTagsDataService inventoryTagsDataService = null)
        {
            // Each service reads the vendor id once at construction, which is why a vendor change
            // needs new instances.
            _sessionDataService = new SessionDataService(_userContext.Vendor.Id);
            _scanTagsDataService = new ScanTagsDataService(_userContext.Vendor.Id, _logService);
            _scanTagsCountersDataService = new ScanTagsCountersDataService(_userContext.Vendor.Id, _logService);
            _inventoryTagsDataService = inventoryTagsDataService ?? ContainerLocator.Current.Resolve<InventoryTagsDataService>();
            // The Init calls are not awaited, so the constructor or event handler returns before
            // initialization has finished.
            _scanTagsCountersDataService.Init().SafeFireAndForget();
            _sessionDataService.Init().SafeFireAndForget();
            _scanTagsDataService.Init().SafeFireAndForget();
        }

        public void Dispose()
        {
            // Clearing the session first leaves the dispatcher callback in place but drops the
            // session the callback reads, then the EPC cache and the dispatcher are cleared.
            CurrentSession = null;
            CleanSessionData();
            _dispatcherWithTimer.Dispose();
        }
    }
}
