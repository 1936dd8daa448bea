/*
 * Runs a bulk tag-encoding screen: the user searches active products page by page and selects one,
 * which starts a TID scan. ProcessReadedTagsAsyncVirtual sorts each read by the shape of its TID
 * and EPC, drops duplicates, and queues tags whose EPC maps to no product as encoding candidates.
 * Starting bulk encoding pairs each candidate with a generated EPC and then loops: scan, stop on a
 * read, write by TID through WriteTagAsync, and rescan once no write is pending. The lists,
 * counters, flags and the shared CancellationTokenSource link these steps, and three semaphores
 * keep searches, writes and completion from overlapping. When no candidates remain, a finish popup
 * offers saving the serial numbers and returning to the dashboard.
 */
using Prism.Navigation;
using JaltaLio.API.Models.Products;
using JaltaLio.Common;
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Scanning;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Presentation.Core.Collections;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;

namespace JaltaLio.Mobile.ViewModels.Dashboard.WriteTag
{
    internal sealed class WriteBulkTagsPageViewModel : BaseScanTagsPageViewModel
    {
        /// <summary>
        /// Number of search pages already requested; the next request starts at offset _page *
        /// _portion, and a value of 0 means no page has been loaded since the last new search.
        /// </summary>
        private int _page;
        /// <summary>
        /// Page size for product search, also used to decide whether the last page was full enough
        /// to load another.
        /// </summary>
        private readonly int _portion = 20;

        /// <summary>
        /// An EPC shorter than this is rejected outright. An EPC of 24 to 28 characters with no
        /// separate TID is treated as an EPC alone, and any longer EPC is split with its last 24
        /// characters taken as the TID.
        /// </summary>
        private const int _tidLengthMin = 24;
        private const int _tidLengthMax = 28;

        private int _readTags;
        private int _availableToEncodeTags;
        private int _encodedTags;
        private int _writeErrorTags;
        private bool _isSearchResultsEmpty;
        private bool _isAnyAvailableToEncodeTags;
        private bool _isAnyReadTags;
        private bool _isBulkEncodingStarted;
        private bool _isAnyEncodedTags;
        private bool _isAnyWriteErrorTags;
        private bool _isEncodingStopped;
        private string _searchInput;

        private string _readTargetTagsTitle;
        private string _readTargetTagsDescription;

        private ProductViewModel _selectedProduct;

        private readonly IProductsService _productService;
        private readonly ITagToProductMapperService _tagToProductMapperService;
        private readonly ITagWriter _tagWriter;
        private readonly IReaderTriggerActionManager _readerTriggerActionManager;
        private readonly IWriteProductTagService _writeProductTagService;
        private readonly IReaderConfiguration _readerConfiguration;
        private readonly IReaderTriggerSoftwareSinglePressManager _readerTriggerSoftwareSinglePressManager;

        /// <summary>
        /// Candidates still to be written; each holds the TID and old EPC read from the tag and,
        /// once generation has run, the new EPC model assigned to it by position.
        /// </summary>
        private readonly List<BulkEncodingTagModel> _availableToEncodeTagItems = new List<BulkEncodingTagModel>();
        private readonly List<BulkEncodingTagModel> _encodedTagItems = new List<BulkEncodingTagModel>();
        /// <summary>
        /// Tags counted during the read phase, used to drop repeats by EPC or by TID so that each
        /// physical tag raises ReadTags only once.
        /// </summary>
        private readonly List<TransponderArgs> _readTidsAndEpcs = new List<TransponderArgs>();
        /// <summary>
        /// Reads received during encoding whose writes have not finished; once it is empty,
        /// WriteTagAsync restarts the scan.
        /// </summary>
        private HashSet<TransponderArgs> _readTidsAndEpcsDuringEncoding = new HashSet<TransponderArgs>();

        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Serialises paged search loads and the start of bulk encoding, so a repeated tap or
        /// scroll event cannot start a second run.
        /// </summary>
        private readonly SemaphoreSlim _unitOfWorkSempahoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Lets only one tag write run at a time, because each read during encoding starts its own
        /// WriteTagAsync task.
        /// </summary>
        private readonly SemaphoreSlim _writeTagAsyncSemaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards the completion step so that overlapping writes that both bring the count to zero
        /// do not show the finish popup twice.
        /// </summary>
        private readonly SemaphoreSlim _stopBulkWriteSemaphoreSlim = new SemaphoreSlim(1, 1);

        public ObservableRangeCollection<ProductViewModel> ProductsBySearch { get; set; } = new ObservableRangeCollection<ProductViewModel>();

        public WriteBulkTagsPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderEpcReadingService readerInventoryService,
            IVendorProductService vendorProductService,
            TagParser tagParser,
            ITagWriter tagWriter,
            INotificationsService notificationsService,
            ITagValidationService tagValidationService,
            ITagReaderManager tagReaderManager,
            IProductsService productService,
            ITagToProductMapperService tagToProductMapperService,
            IReaderTriggerActionManager readerTriggerActionManager,
            IWriteProductTagService writeProductTagService,
            IReaderTriggerSoftwareSinglePressManager readerTriggerSoftwareSinglePressManager,
            IReaderConfiguration readerConfiguration) : base
            (
                viewModelFacade,
                readerInventoryService,
                vendorProductService,
                tagParser,
                notificationsService,
                tagValidationService,
                tagReaderManager
            )
        {
            // The page reads in TID mode, and the titles are set at once so the header shows the
            // read-phase text before any encoding starts.
            ShowLocationInPageTitle = false;
            _scanCommandMode = InventoryCommandMode.Tid;
            UpdateReadTargetTitles();

            _productService = productService;
            _tagToProductMapperService = tagToProductMapperService;
            _tagWriter = tagWriter;
            _readerTriggerActionManager = readerTriggerActionManager;
            _writeProductTagService = writeProductTagService;
            _readerConfiguration = readerConfiguration;
            _readerTriggerSoftwareSinglePressManager = readerTriggerSoftwareSinglePressManager;

            Title = _translationService.Translate(TranslationConstants.csWriteTagBulk);

            SearchProductsCommand = new AsyncCommand(SearchCommandAsync);
            SelectProductCommand = new AsyncCommand<ProductViewModel>(OnSelectProductCommandAsync);
            RemainingItemsThresholdReachedCommand = new AsyncCommand(RemainingItemsThresholdReachedCommandAsync);
            // The start and clear commands can only run while candidates or read tags exist, so
            // every change to those flags is followed by RaiseCanExecuteChanged.
            StartBulkEncodingCommand = new AsyncCommand(OnStartBulkEncodingCommandAsync, () => IsAnyAvailableToEncodeTags);
            ClearAndReadAgainCommand = new DelegateCommand(OnClearAndReadAgainCommand, () => IsAnyReadTags);
            ShowFinishCommand = new AsyncCommand(OnShowFinishCommandAsync);
            FinishCommand = new AsyncCommand(OnFinishCommandAsync);
        }

        public ICommand SearchProductsCommand { get; }

        public ICommand SelectProductCommand { get; }

        public ICommand RemainingItemsThresholdReachedCommand { get; }

        public DelegateCommand ClearAndReadAgainCommand { get; }

        public AsyncCommand StartBulkEncodingCommand { get; }

        public AsyncCommand ShowFinishCommand { get; }

        public AsyncCommand FinishCommand { get; }

        public string SearchInput
        {
            get => _searchInput;
            set => SetProperty(ref _searchInput, value);
        }

        public string ReadTargetTagsTitle
        {
            get => _readTargetTagsTitle;
            private set => SetProperty(ref _readTargetTagsTitle, value);
        }

        public string ReadTargetTagsDescription
        {
            get => _readTargetTagsDescription;
            private set => SetProperty(ref _readTargetTagsDescription, value);
        }

        public int ReadTags
        {
            get => _readTags;
            private set => SetProperty(ref _readTags, value);
        }

        public int AvailableToEncodeTags
        {
            get => _availableToEncodeTags;
            private set => SetProperty(ref _availableToEncodeTags, value);
        }

        public int EncodedTags
        {
            get => _encodedTags;
            private set => SetProperty(ref _encodedTags, value);
        }

        public int WriteErrorTags
        {
            get => _writeErrorTags;
            private set => SetProperty(ref _writeErrorTags, value);
        }

        public bool IsSearchResultsEmpty
        {
            get => _isSearchResultsEmpty;
            set => SetProperty(ref _isSearchResultsEmpty, value);
        }

        public ProductViewModel SelectedProduct
        {
            get => _selectedProduct;
            private set => SetProperty(ref _selectedProduct, value);
        }

        /// <summary>
        /// Both computed visibility properties depend on IsLoading and SearchInput but raise no
        /// change events themselves; UpdatePropertiesBySearchResults raises them after each search.
        /// </summary>
        public bool IsSearchResultsVisible => IsSearchResultsEmpty == false && IsLoading == false;

        public bool IsSearchSuggestionsEmpty => string.IsNullOrEmpty(SearchInput) && IsLoading == false;

        public bool IsProductSelected => _selectedProduct != null;

        public bool IsAnyAvailableToEncodeTags
        {
            get => _isAnyAvailableToEncodeTags;
            private set => SetProperty(ref _isAnyAvailableToEncodeTags, value);
        }

        public bool IsBulkEncodingStarted
        {
            get => _isBulkEncodingStarted;
            private set => SetProperty(ref _isBulkEncodingStarted, value);
        }

        public bool IsAnyReadTags
        {
            get => _isAnyReadTags;
            private set => SetProperty(ref _isAnyReadTags, value);
        }

        public bool IsAnyEncodedTags
        {
            get => _isAnyEncodedTags;
            private set => SetProperty(ref _isAnyEncodedTags, value);
        }

        public bool IsAnyWriteErrorTags
        {
            get => _isAnyWriteErrorTags;
            private set => SetProperty(ref _isAnyWriteErrorTags, value);
        }

        #region Base class overrides
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // TID reading is switched on only while this page is shown and switched off again in
            // OnNavigatedFrom, so the two overrides must stay paired.
            _readerConfiguration.IsTidReadable = true;

            if (_tagWriter.IsConnected)
            {
                // With the default trigger action disabled, a trigger press arrives through
                // CommandsHandler, which starts the scan itself.
                _readerTriggerActionManager.DisableTriggerAction();
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            if (_tagWriter.IsConnected)
            {
                _readerTriggerActionManager.RestoreDefaultTriggerAction();
            }

            _readerConfiguration.IsTidReadable = false;
        }

        protected override string GetDataLoadingPopUpTitle()
        {
            return _translationService.Translate(TranslationConstants.csDownloadingProducts);
        }

        protected override async Task OnDataSyncedAsync()
        {
            await base.OnDataSyncedAsync();
            await SetupLocationAsync(true, int.MinValue);
        }

        protected override void CommandsHandler(Application.Core.Enums.enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // Trigger presses only start a scan; stopping and encoding are driven by the reads and
            // commands below.
            if (command == Application.Core.Enums.enCommand.TriggerPress)
            {
                if (IsReaderAvailable)
                {
                    _ = StartScanCommand.ExecuteAsync().RunInTask();
                }
            }
        }

        /// <summary>
        /// Runs once per read. While bulk encoding is on it only hands reads to WriteTagAsync;
        /// otherwise it builds the read and candidate lists. Any exception is logged and the read
        /// is dropped.
        /// </summary>
        protected override async Task ProcessReadedTagsAsyncVirtual(TransponderArgs epcArgs)
        {
            try
            {
                _logger.LogDebug($"tid:{epcArgs.Tid}, epc:{epcArgs.EPC}", nameof(ProcessReadedTagsAsyncVirtual));

                if (epcArgs.EPC.Length < _tidLengthMin)
                {
                    _logger.LogDebug($"A new tag :{epcArgs.EPC} found, but its not supported.", nameof(ProcessReadedTagsAsyncVirtual));
                    return;
                }

                // During encoding each read stops the scan before the write starts, so the reader
                // is idle while WriteTagAsync writes by TID. The read is added to the pending set
                // before the write task starts so the pending count is correct.
                if (IsBulkEncodingStarted)
                {
                    if(_availableToEncodeTagItems.Count == 0)
                    {
                        StopScanningTagsForBulkEncode();
                        return;
                    }

                    StopScanningTagsForBulkEncode();

                    _readTidsAndEpcsDuringEncoding.Add(epcArgs);
                    _ = WriteTagAsync(epcArgs).RunInTask();
                    return;
                }

                // Set after a back press or finish, this ignores further reads until Clear and
                // Read Again resets it.
                if (_isEncodingStopped)
                {
                    return;
                }

                string tid = string.Empty;
                string epc = string.Empty;

                if (string.IsNullOrEmpty(epcArgs.Tid) == false)
                {
                    tid = epcArgs.Tid;
                    epc = epcArgs.EPC;
                }
                else if (epcArgs.EPC.Length >= _tidLengthMin && epcArgs.EPC.Length <= _tidLengthMax)
                {
                    var tag = ParseSingleReadedTag(epcArgs.EPC) ?? _tagParser.Parse(epcArgs.EPC);

                    if (tag == null || _readTidsAndEpcs.Any(x => x.EPC == epcArgs.EPC))
                    {
                        return;
                    }

                    var product = await _tagToProductMapperService.TryGetProductForTag(tag);
                    
                    if (product == null || product.Product == null)
                    {
                        //scan tid by epc
                        await _readerInventoryService.ReadTidByEpcAsync(epcArgs.EPC);
                        return;
                    }

                    _logger.LogDebug($"processed from args tid:{tid}, epc:{epcArgs.EPC}", nameof(ProcessReadedTagsAsyncVirtual));

                    ReadTags++;
                    _readTidsAndEpcs.Add(new TransponderArgs(epcArgs.EPC, tid));
                    return;
                }
                else
                {
                    // Example: a 48-character EPC gives its last 24 characters as the TID and its
                    // first 24 as the EPC.
                    tid = epcArgs.EPC.Substring(epcArgs.EPC.Length - _tidLengthMin, _tidLengthMin);
                    epc = epcArgs.EPC.Substring(0, epcArgs.EPC.Length - _tidLengthMin);
                }

                // Duplicates are detected by TID here, so the same tag read again with a different
                // EPC length still counts once.
                if(_readTidsAndEpcs.Any(x => x.Tid == tid))
                {
                    return;
                }

                _logger.LogDebug($"processed tid:{tid}, epc:{epc}", nameof(ProcessReadedTagsAsyncVirtual));

                ReadTags++;
                _readTidsAndEpcs.Add(new TransponderArgs(epc, tid));

                if(IsAnyReadTags == false)
                {
                    IsAnyReadTags = true;
                }

                // Only tags whose EPC parses and maps to no product become candidates; a tag
                // already linked to a product is counted in ReadTags but is not offered for
                // encoding.
                var tgSingle = ParseSingleReadedTag(epc) ?? _tagParser.Parse(epc);

                if(tgSingle != null)
                {
                    var product = await _tagToProductMapperService.TryGetProductForTag(tgSingle);

                    if(product == null || product.Product == null)
                    {
                        AvailableToEncodeTags++;
                        _availableToEncodeTagItems.Add(new BulkEncodingTagModel(tid, epc, product));
                        if(IsAnyAvailableToEncodeTags == false)
                        {
                            IsAnyAvailableToEncodeTags = true;
                        }
                    }
                }

                ClearAndReadAgainCommand.RaiseCanExecuteChanged();
                StartBulkEncodingCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex.Message, nameof(ProcessReadedTagsAsyncVirtual));
            }
        }
        #endregion

        /// <summary>
        /// Pressing back during encoding pauses instead of leaving: the base handler is called with
        /// no pop, the scan is cancelled and reads are ignored. Generated EPCs stay on the
        /// remaining candidates so a later start can resume without generating new ones.
        /// </summary>
        protected override Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            if (IsBulkEncodingStarted)
            {
                IsBulkEncodingStarted = false;
                _isEncodingStopped = true;
                // Re-enables the start command only if candidates are left; CanExecuteChanged is
                // not raised here.
                IsAnyAvailableToEncodeTags = _availableToEncodeTags > 0;
                UpdateReadTargetTitles();
                StopScanningTagsForBulkEncode();
                return base.OnBackCommandAsync(false);
            }

            return base.OnBackCommandAsync(needPopNavigation);
        }

        protected override async Task StartScanCommandAsyncVirtual()
        {
            await base.StartScanCommandAsyncVirtual();

            // The read trigger action is set up only when the base start actually switched to
            // scanning mode.
            if (CurrentMode != ScanningMode.Scanning)
            {
                return;
            }

            await _readerTriggerActionManager.SetupReadTriggerAction();
        }

        #region Line items

        /// <summary>
        /// A new search resets paging and clears the results on the main thread, then loads page 0;
        /// loading more pages goes through RemainingItemsThresholdReachedCommandAsync instead.
        /// </summary>
        private Task SearchCommandAsync()
        {
            return _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                IsLoading = true;

                ProductsBySearch.Clear();
                _page = 0;

                await SearchProductsAsync();

                IsLoading = false;

                UpdatePropertiesBySearchResults();
            });
        }

        private void UpdatePropertiesBySearchResults()
        {
            // An empty result counts as "no results" only when the user actually typed something,
            // so a blank box shows suggestions rather than an empty-results message.
            IsSearchResultsEmpty = !string.IsNullOrWhiteSpace(SearchInput) && ProductsBySearch.Empty();
            RaisePropertyChanged(nameof(IsSearchResultsVisible));
            RaisePropertyChanged(nameof(IsSearchSuggestionsEmpty));

        }

        private async Task SearchProductsAndSetBusyIndicatorAsync()
        {
            IsBusy = true;
            await SearchProductsAsync();
            IsBusy = false;
        }

        private async Task SearchProductsAsync()
        {
            // Blank input loads nothing and leaves _page unchanged.
            if (string.IsNullOrWhiteSpace(SearchInput))
            {
                return;
            }

            IsSearchResultsEmpty = false;

            try
            {
                var response = await _productService.SearchProductsAsync(new ProductSearchParamModel
                {
                    Keyword = SearchInput.Trim(),
                    Offset = _page * _portion,
                    Take = _portion,
                    Status = ProductStatus.Active
                });

                // The page counter is advanced as soon as the request returns, even when the
                // response is null, so the next load asks for the following offset.
                _page++;

                if (response == null)
                {
                    IsSearchResultsEmpty = true;
                    return;
                }

                IsSearchResultsEmpty = !response.Any();

                // The first page replaces any earlier results, and later pages are appended.
                if (_page == 1)
                {
                    ProductsBySearch.Clear();
                }
                ProductsBySearch.AddRange(response.Select(x => new ProductViewModel(x)));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SearchProductsAsync));
            }
        }

        /// <summary>
        /// Choosing a product both stores it for EPC generation and saving and immediately starts
        /// reading tags.
        /// </summary>
        private Task OnSelectProductCommandAsync(ProductViewModel model)
        {
            SelectedProduct = model;
            RaisePropertyChanged(nameof(IsProductSelected));

            return StartScanCommand.ExecuteAsync();
        }

        /// <summary>
        /// Loads another page only when every page so far came back full. Example: after 2 pages 40
        /// items means more may exist; 35 items means the last page was short, so loading stops.
        /// </summary>
        private Task RemainingItemsThresholdReachedCommandAsync()
        {
            if (ProductsBySearch.Count == _portion * _page && _page != 0)
            {
                return _unitOfWorkSempahoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(SearchProductsAndSetBusyIndicatorAsync);
            }

            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// Resets every count, list and flag of the read and encode phases, along with the base
        /// scan results, so the user can rescan from zero; it does nothing while busy.
        /// </summary>
        private void OnClearAndReadAgainCommand()
        {
            if (!IsAnyReadTags || IsBusy)
            {
                return;
            }

            _isEncodingStopped = false;
            _availableToEncodeTagItems.Clear();
            _encodedTagItems.Clear();
            ReadTags = 0;
            _readTidsAndEpcs.Clear();
            AvailableToEncodeTags = 0;
            EncodedTags = 0;
            WriteErrorTags = 0;
            IsAnyAvailableToEncodeTags = false;
            IsAnyReadTags = false;
            IsAnyEncodedTags = false;
            IsAnyWriteErrorTags = false;

            ClearScannedTagsAndProducts();

            ClearAndReadAgainCommand.RaiseCanExecuteChanged();
            StartBulkEncodingCommand.RaiseCanExecuteChanged();
        }

        private Task OnStartBulkEncodingCommandAsync()
        {
            if(IsAnyAvailableToEncodeTags == false)
            {
                return Task.CompletedTask;
            }

            return _unitOfWorkSempahoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(OnStartBulkEncodingAsync);
        }

        private async Task OnStartBulkEncodingAsync()
        {
            IsBusy = true;
            IsBulkEncodingStarted = true;
            UpdateReadTargetTitles();

            try
            {
                // If every candidate already has a generated EPC, as when resuming after a back
                // press, encoding restarts scanning without generating again. Example: 5 available
                // and 5 with generated models gives 0, so Generate is skipped.
                if (AvailableToEncodeTags - _availableToEncodeTagItems.Where(x => x.GeneratedTagModel != null).Count() == 0)
                {
                    _ = StartScanningTagsForToBulkEncode(TimeSpan.FromSeconds(0.5d)).RunInTask();
                    return;
                }

                // One EPC is requested per candidate; an empty result throws and is logged, so
                // encoding stays flagged as started but no scan begins.
                var epcs = await _writeProductTagService.Generate(SelectedProduct.Product, AvailableToEncodeTags);

                if (epcs == null || epcs.Count == 0)
                {
                    throw new ArgumentException($"Generated EPCs are empty for product:{SelectedProduct.Product.Name} and tags count:{AvailableToEncodeTags}");
                }

                _logger.LogDebug($"Tags to encode:", string.Empty);

                // EPCs are assigned by list position, so the generated list must hold at least as
                // many entries as there are candidates.
                for (int i = 0; i < _availableToEncodeTagItems.Count; i++)
                {
                    _availableToEncodeTagItems[i].GeneratedTagModel = epcs[i];
                    _logger.LogDebug($"Tid:{_availableToEncodeTagItems[i].Tid}, epc:{_availableToEncodeTagItems[i].Epc}, newEpc:{_availableToEncodeTagItems[i].GeneratedTagModel.Epc}", string.Empty);
                }

                _ = StartScanningTagsForToBulkEncode(TimeSpan.FromSeconds(0.5d)).RunInTask();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex, nameof(OnStartBulkEncodingAsync));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task StartScanningTagsForToBulkEncode(TimeSpan delayBeforeStart)
        {
            // Scanning does not restart after the last candidate is written or after encoding has
            // been stopped.
            if (AvailableToEncodeTags == 0 || IsBulkEncodingStarted == false)
            {
                return;
            }

            _logger.LogDebug($"entered..", nameof(StartScanningTagsForToBulkEncode));

            // Each scan round gets a fresh token source, and StopScanningTagsForBulkEncode cancels
            // whichever one is current.
            _cancellationTokenSource = new CancellationTokenSource();
            await ScanTagsToBulkEncodeAsync(delayBeforeStart, _cancellationTokenSource.Token);
        }

        private async Task ScanTagsToBulkEncodeAsync(TimeSpan delayBeforeStart, CancellationToken token)
        {
            await Task.Delay(delayBeforeStart, token);

            _logger.LogDebug($"started..", nameof(ScanTagsToBulkEncodeAsync));

            // The token ends both the start delay and the reading, so a read arriving during the
            // delay also cancels the round.
            await _readerInventoryService.StartReadingTidAsync(token, TimeSpan.FromSeconds(2));
        }

        private void StopScanningTagsForBulkEncode()
        {
            // Stopping is idempotent: a missing or already-cancelled source is left as it is, so
            // each read during encoding can call this safely.
            if(_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            _cancellationTokenSource.Cancel();

            _logger.LogDebug($"stopped..", nameof(StopScanningTagsForBulkEncode));
        }

        /// <summary>
        /// Runs after each successful or failed-for-memory write, but acts only once no candidates
        /// remain. If every tag failed, scanning just stops and no finish popup is shown.
        /// </summary>
        private Task StopScanningTagsForBulkEncodingOrComplete()
        {
            if(AvailableToEncodeTags != 0)
            {
                return Task.CompletedTask;
            }

            return _stopBulkWriteSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
            {
                StopScanningTagsForBulkEncode();

                if (IsAnyEncodedTags == false)
                {
                    return;
                }

                // The popup is opened on the main thread because this is reached from a background
                // write task.
                await _essentialsService.ExecuteInMainThread(OnShowFinishCommandAsync);
            });
        }

        private async Task WriteTagAsync(TransponderArgs epcArgs)
        {
            // The semaphore is taken before the try block, so the finally block releases it only
            // after it was actually acquired.
            await _writeTagAsyncSemaphoreSlim.WaitAsync();

            _logger.LogDebug($"starts with {_readTidsAndEpcsDuringEncoding.Count} scanned", nameof(WriteTagAsync));

            string tid = string.Empty;
            string epc = string.Empty;

            if (string.IsNullOrEmpty(epcArgs.Tid) == false)
            {
                tid = epcArgs.Tid;
                epc = epcArgs.EPC;
            }
            else if (epcArgs.EPC.Length >= _tidLengthMin && epcArgs.EPC.Length <= _tidLengthMax)
            {
                epc = epcArgs.EPC;
            }
            else
            {                
                tid = epcArgs.EPC.Substring(epcArgs.EPC.Length - _tidLengthMin, _tidLengthMin);
                epc = epcArgs.EPC.Substring(0, epcArgs.EPC.Length - _tidLengthMin);
            }

            // Candidates are matched by their old EPC. A tag already written now reports its new
            // EPC, finds no match and is skipped as already encoded.
            var tagModelToEncode = _availableToEncodeTagItems.FirstOrDefault(x => x.Epc == epc);

            try
            {
                if(tagModelToEncode == null)
                {
                    _logger.LogDebug($"{epc} is already encoded", nameof(WriteTagAsync));
                    return;
                }

                // A write that returns false leaves the candidate in the list, so a later read of
                // the same tag retries it.
                if (await _tagWriter.WriteByTidAsync(tagModelToEncode.Tid, tagModelToEncode.GeneratedTagModel.Epc))
                {
                    if (IsAnyEncodedTags == false)
                    {
                        IsAnyEncodedTags = true;
                    }

                    _encodedTagItems.Add(tagModelToEncode);
                    EncodedTags++;
                    AvailableToEncodeTags--;
                    _availableToEncodeTagItems.Remove(tagModelToEncode);

                    await StopScanningTagsForBulkEncodingOrComplete();
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex.Message, nameof(WriteTagAsync));

                // Only a not-enough-transponder-memory error, matched case-insensitively in the
                // message, drops the candidate as a write error; any other exception leaves it in
                // place to retry.
                if (ex.Message.ToLowerInvariant().Contains(LoggingMessages.Error.csNotEnoughTransponderMemoryError.ToLowerInvariant()))
                {
                    AvailableToEncodeTags--;
                    _availableToEncodeTagItems.Remove(tagModelToEncode);
                    WriteErrorTags++;

                    if (IsAnyWriteErrorTags == false)
                    {
                        IsAnyWriteErrorTags = true;
                    }

                    await StopScanningTagsForBulkEncodingOrComplete();
                }
            }
            finally
            {
                _readTidsAndEpcsDuringEncoding.Remove(epcArgs);

                _logger.LogDebug($"stops with {_readTidsAndEpcsDuringEncoding.Count} scanned", nameof(WriteTagAsync));

                // Scanning resumes one second after the last pending write finishes, unless no
                // candidates remain or encoding has stopped.
                if (_readTidsAndEpcsDuringEncoding.Count == 0)
                {
                    _ = StartScanningTagsForToBulkEncode(TimeSpan.FromSeconds(1d)).RunInTask();
                }
                _writeTagAsyncSemaphoreSlim.ReleaseSemaphore();
            }
        }

        /// <summary>
        /// With encoded tags it shows a popup giving the smallest and largest generated serial
        /// numbers and the error count, with keep-encoding and finish choices; finish runs
        /// FinishCommand. Without encoded tags it stops encoding and returns to the dashboard
        /// without saving.
        /// </summary>
        private async Task OnShowFinishCommandAsync()
        {
            if (IsAnyEncodedTags)
            {
                await _navigationService.ShowWarningPopUpAsync(
                    $"SN: {_encodedTagItems.Min(x=>x.GeneratedTagModel.SerialNumber)}-{_encodedTagItems.Max(x => x.GeneratedTagModel.SerialNumber)}{GetTagsWithEncodingErrorsInfo()}",
                    $"{Environment.NewLine}{EncodedTags} {_translationService.Translate(TranslationConstants.csTagsHaveBeenEncoded)}",
                    string.Empty,
                    Environment.NewLine + _translationService.Translate(TranslationConstants.csWouldYouLikeTo),
                    SelectedProduct.Title,
                    _translationService.Translate(TranslationConstants.csKeepEncoding),
                    _translationService.Translate(TranslationConstants.csFinish),
                    null,
                    FinishCommand);
            }
            else
            {
                IsBulkEncodingStarted = false;
                _isEncodingStopped = true;
                StopScanningTagsForBulkEncode();

                await _navigationService.ToDashboardAsync();
            }
        }

        /// <summary>
        /// Returns an extra popup line with the failed-write count, or an empty string when no
        /// write failed.
        /// </summary>
        private string GetTagsWithEncodingErrorsInfo()
        {
            if (IsAnyWriteErrorTags == false)
            {
                return string.Empty;
            }

            return $"{Environment.NewLine}{WriteErrorTags} {_translationService.Translate(TranslationConstants.csTagsHaveEncodingErrors)}";
        }

        /// <summary>
        /// Stops encoding first so no more writes start, then saves the serial numbers of the
        /// written tags under the selected product id. If saving fails, an error popup is shown,
        /// the page stays open and the written tags are not cleared.
        /// </summary>
        private async Task OnFinishCommandAsync()
        {
            IsBusy = true;

            try
            {
                IsBulkEncodingStarted = false;
                _isEncodingStopped = true;
                StopScanningTagsForBulkEncode();

                if (IsAnyEncodedTags)
                {
                    await _writeProductTagService.SaveTags(SelectedProduct.Product.Id, _encodedTagItems.Select(x => x.GeneratedTagModel.SerialNumber).ToList());
                    await Task.Delay(TimeSpan.FromSeconds(1d));//encoded tags tip
                }

                await _navigationService.ToDashboardAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex, nameof(OnFinishCommandAsync));
                await _navigationService.ShowErrorPopUpAsync($"{LoggingMessages.Error.csErrorOccuredDuring} saving encoded tags.{Environment.NewLine}{Environment.NewLine}{ex.Message}");
            }

            IsBusy = false;
        }

        /// <summary>
        /// The header text follows IsBulkEncodingStarted, so this must be called after every change
        /// to that flag that the user should see.
        /// </summary>
        private void UpdateReadTargetTitles()
        {
            ReadTargetTagsTitle = _translationService.Translate(IsBulkEncodingStarted ? TranslationConstants.csBulkEncodingTags : TranslationConstants.csReadTargetTags);
            ReadTargetTagsDescription = _translationService.Translate(IsBulkEncodingStarted ? TranslationConstants.csBulkEncodingTagsDescription : TranslationConstants.csReadTargetTagsDescription);
        }
    }
}
