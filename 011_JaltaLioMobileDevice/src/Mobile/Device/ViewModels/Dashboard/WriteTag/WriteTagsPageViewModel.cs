/*
 * Writes tags for a product or asset picked from search. Picking one prompts for a count, has the
 * current write service generate that many serial and EPC pairs, and lists them with the first one
 * selected. Each write, started by the button or by the reader trigger while armed, writes the
 * selected tag's EPC, optionally locks it, saves it with any extra fields and moves on to the next
 * tag. After the last tag the user chooses to write more, switch product or finish.
 * AssetsModeEnabled switches search, generation and saving between products and assets.
 */
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Assets;
using JaltaLio.Mobile.Application.Contracts.Services.Locations;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.ViewModels.Base;
using JaltaLio.API.Models.Products;
using JaltaLio.API.Models;
using JaltaLio.Mobile.Presentation.ViewModels.Tags;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using Xamarin.CommunityToolkit.ObjectModel;

namespace JaltaLio.Mobile.ViewModels.Dashboard.WriteTag
{
    public class WriteTagsPageViewModel : ViewModelSearchProducts
    {
        private readonly ITagWriter _tagWriter;
        private readonly IReaderTriggerActionManager _readerTriggerActionManager;
        private readonly ISublocationsService _sublocationsService;
        private readonly IWriteProductTagService _writeProductTagService;
        private readonly IWriteAssetsTagService _writeAssetsTagService;
        private readonly IAssetsService _assetsService;
        /// <summary>
        /// Points at either the product or the asset service, as set by SwitchWriteTagMode. It
        /// starts on products because the assets flag starts false.
        /// </summary>
        private IWriteTagService _writeTagService;

        private ObservableCollection<TagGenWithStateViewModel> _tags;
        private TagGenWithStateViewModel _selectedTag;
        private bool _isScannerConnected;
        private bool _assetsModeEnabled;
        /// <summary>
        /// Arms trigger-started writes. It is set true once a count is accepted and cleared by
        /// ResetProductSelection.
        /// </summary>
        private bool _isReadyToWrite;
        private bool _isLockRequired;
        private string _sn;
        private DateTime? _expirationDate;
        private string _lotNumber;
        private decimal? _cost;
        private DateTime? _sellBy;
        private SublocationModel _sublocation;
        private List<SublocationModel> _sublocations;

        public WriteTagsPageViewModel(IViewModelBaseFacade viewModelBaseFacade,
            IProductsService productService,
            ISublocationsService sublocationsService,
            IReaderConfiguration readerConfiguration,
            ITagWriter tagWriter,
            IActiveReaderFacade activeReaderFacade,
            IReaderTriggerActionManager readerTriggerActionManager,
            IWriteProductTagService writeProductTagService,
            IWriteAssetsTagService writeAssetsagService,
            IAssetsService assetsService) : base(viewModelBaseFacade, productService, activeReaderFacade)
        {

            ShowLocationInPageTitle = false;
            Title = _translationService.Translate(TranslationConstants.csWriteTags);

            _tagWriter = tagWriter;
            _readerTriggerActionManager = readerTriggerActionManager;
            _assetsService = assetsService;
            _sublocationsService = sublocationsService;
            _writeTagService = writeProductTagService;
            _writeProductTagService = writeProductTagService;
            _writeAssetsTagService = writeAssetsagService;
            
            MinimumPower = readerConfiguration.MinimumPower;
            MaximumPower = readerConfiguration.MaximumPower;
            WritePower = readerConfiguration.OutputPower;

            WriteTagCommand = new AsyncCommand(OnWriteTagCommandAsync, IsCanWriteTagCommand);

            // Starting with an empty list keeps IsCanWriteTagCommand from calling Any on a null
            // list.
            Tags = new ObservableCollection<TagGenWithStateViewModel>();
        }

        public IAsyncCommand WriteTagCommand { get; }

        public double MinimumPower { get; set; }
        public double MaximumPower { get; set; }
        public double WritePower { get; set; }

        public ObservableCollection<TagGenWithStateViewModel> Tags
        {
            get => _tags;
            set
            {
                SetProperty(ref _tags, value);
                // The write guard checks Tags.Any(), so replacing the list must re-query it.
                // Adding or removing items in the existing collection does not trigger this.
                WriteTagCommand.RaiseCanExecuteChanged();
            }
        }

        public TagGenWithStateViewModel SelectedTag
        {
            get => _selectedTag;
            set
            {
                // SetProperty reports true only on a real change, so assigning the same tag again
                // leaves its state alone. A newly selected non-null tag is marked Selected, and
                // the previous tag keeps whatever state it had.
                var isSelected = SetProperty(ref _selectedTag, value);

                if (isSelected && _selectedTag != null)
                {
                    _selectedTag.State = TagCreatorState.Selected;
                }
            }
        }

        public bool IsScannerConnected
        {
            get => _isScannerConnected;
            set
            {
                SetProperty(ref _isScannerConnected, value);
                WriteTagCommand.RaiseCanExecuteChanged();
            }
        }

        public bool AssetsModeEnabled
        {
            get => _assetsModeEnabled;
            set
            {
                // Only a real change swaps the service and clears results and search text. This
                // keeps results found in one mode from being written through the other mode's
                // service.
                var isSet = SetProperty(ref _assetsModeEnabled, value);

                if (isSet)
                {
                    SwitchWriteTagMode();
                    ClearSearchResult();
                    SearchText = string.Empty;
                }
            }
        }

        public bool IsLockRequired
        {
            get => _isLockRequired;
            set => SetProperty(ref _isLockRequired, value);
        }

        public string SN
        {
            get => _sn;
            set => SetProperty(ref _sn, value);
        }

        public DateTime? ExpirationDate
        {
            get => _expirationDate;
            set => SetProperty(ref _expirationDate, value);
        }

        public string LotNumber
        {
            get => _lotNumber;
            set => SetProperty(ref _lotNumber, value);
        }

        public decimal? Cost
        {
            get => _cost;
            set => SetProperty(ref _cost, value);
        }

        public DateTime? SellBy
        {
            get => _sellBy;
            set => SetProperty(ref _sellBy, value);
        }

        public SublocationModel Sublocation
        {
            get => _sublocation;
            set => SetProperty(ref _sublocation, value);
        }

        public List<SublocationModel> Sublocations
        {
            get => _sublocations;
            set => SetProperty(ref _sublocations, value);
        }

        /// <summary>
        /// The two event subscriptions are paired with removals in OnNavigatedFrom. If the writer
        /// is already connected, the reader's trigger action is disabled while this page is shown
        /// and restored on leaving. Location setup is started without being awaited.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters); 

            _tagWriter.IsConnectedChanged += OnIsConnectedChanged;
            _readerTriggerActionManager.TriggerPressed += OnTriggerPressed;

            if (_tagWriter.IsConnected)
            {
                await _readerTriggerActionManager.DisableTriggerAction();
            }

            SetupLocationAsync(true).SafeFireAndForget();
        }

        public override async void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            _tagWriter.IsConnectedChanged -= OnIsConnectedChanged;
            _readerTriggerActionManager.TriggerPressed -= OnTriggerPressed;

            if (_tagWriter.IsConnected)
            {
                await _readerTriggerActionManager.RestoreDefaultTriggerAction();
            }
        }

        /// <summary>
        /// A cancelled count prompt resets the selection. Otherwise the extra fields are cleared,
        /// writing is armed and the popup is shown. The selection is reset again once the
        /// ShowWriteTagsPopup task completes.
        /// </summary>
        protected override async Task OnSelectedChanged(ProductModel productModel)
        {
            if (productModel == null)
            {
                return;
            }

            var proceed = await RequestTagsCount(productModel);

            if (!proceed)
            {
                await ResetProductSelection();
                return;
            }

            ClearAdditionalSettings();
            _isReadyToWrite = true;
            IsScannerConnected = _tagWriter.IsConnected;
            WriteTagCommand.RaiseCanExecuteChanged();

            await _navigationService.ShowWriteTagsPopup();
            await ResetProductSelection();
        }

        protected override void IsBusyChanged()
        {
            WriteTagCommand.RaiseCanExecuteChanged();
        }

        protected override async Task<List<ProductModel>> SearchOnServer(string keyword, CancellationToken cancellationToken = default)
        {
            // Asset search always asks for the first 20 results with a trimmed keyword, while
            // product search keeps the base behaviour.
            if (AssetsModeEnabled)
            {
                var assets = await _assetsService.SearchAssetsAsync(new ProductSearchParamModel
                {
                    SessionId = _applicationPreferences.SessionId,
                    LaunchSessionId = _applicationPreferences.LaunchSessionId,
                    Keyword = keyword.Trim(),
                    VendorId = _userContext.Vendor.Id,
                    Offset = 0,
                    Take = 20
                }, cancellationToken);

                return assets.ToList();
            }

            return await base.SearchOnServer(keyword, cancellationToken);
        }

        protected override async void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // After the base handler runs on Back, the reader trigger action is disabled again.
            if (command == enCommand.Back)
            {
                await _readerTriggerActionManager.DisableTriggerAction();
            }
        }

        /// <summary>
        /// The tag is captured at the start, so a selection change during the awaits does not
        /// redirect the save. A false write result becomes an exception so it shares the error
        /// path. operationName becomes Lock only when locking fails, which changes the log and
        /// alert text. IsBusy is cleared on both paths.
        /// </summary>
        private async Task OnWriteTagCommandAsync()
        {
            IsBusy = true;

            _logger.LogInformation("Write tag operation with lock {$NeedLock}", IsLockRequired);

            string operationName = "Write";

            var tag = SelectedTag;

            try
            {
                bool wasWritten = await _tagWriter.WriteAsync(tag.Epc);

                if (!wasWritten)
                {
                    throw new InvalidOperationException("Tag was not written.");
                }

                if (wasWritten && IsLockRequired)
                {
                    try
                    {
                        await _tagWriter.LockAsync(tag.Epc);
                    }
                    catch (Exception)
                    {
                        operationName = "Lock";
                        throw;
                    }
                }

                // Stays null in asset mode or when no extra field is filled. For example, if only
                // Cost is set to 5, the model carries Cost 5 and the rest null.
                TagIdentifierFieldsModel identifierModel = null;
                if (!AssetsModeEnabled && AdditionalSettingsSet())
                {
                    identifierModel = new TagIdentifierFieldsModel
                    {
                        SellBy = SellBy,
                        SN = SN,
                        Cost = Cost,
                        ExpDate = ExpirationDate,
                        LotNumber = LotNumber,
                        SubLocationId = Sublocation?.Id,
                    };
                }

                // Saved against the currently selected product's id. The fields are cleared
                // afterwards, so they apply to one tag only.
                await _writeTagService.SaveTag(tag.SerialNumber, Selected.Id, identifierModel);

                tag.State = TagCreatorState.Saved;
                ClearAdditionalSettings();

                // After the last tag, for example index 2 of 3, the next index is out of range, so
                // the user is asked what to do next.
                if (!SelectedNextTag())
                {
                    await GetNextActionConfirmation();
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuring + operationName.ToLower() + "{@Epc}.", tag.Epc);

                _alertService.Show(operationName + " tag operation error:" + Environment.NewLine + e.Message);
            }

            IsBusy = false;
        }

        /// <summary>
        /// True when any one of the six extra fields holds a value. An SN or lot number that is
        /// only whitespace counts as empty.
        /// </summary>
        private bool AdditionalSettingsSet()
        {
            var sellByDateIsNotSet = !SellBy.HasValue;
            var snIsNotSet = string.IsNullOrWhiteSpace(SN);
            var costIsNotSet = !Cost.HasValue;
            var expirationDateIsNotSet = !ExpirationDate.HasValue;
            var lotNumberIsNotSet = string.IsNullOrWhiteSpace(LotNumber);
            var sublocationNotSet = Sublocation is null;

            return 
                !sellByDateIsNotSet || 
                !snIsNotSet ||
                !costIsNotSet ||
                !expirationDateIsNotSet ||
                !lotNumberIsNotSet ||
                !sublocationNotSet;
        }

        private void ClearAdditionalSettings()
        {
            SellBy = null;
            SN = null;
            Cost = null;
            ExpirationDate = null;
            LotNumber = null;
            Sublocation = null;
        }

        /// <summary>
        /// IndexOf gives -1 for a tag not in the list, so a missing SelectedTag moves to the first
        /// tag if there is one.
        /// </summary>
        private bool SelectedNextTag()
        {
            int found = Tags.IndexOf(SelectedTag);
            found++;

            if (found < Tags.Count)
            {
                SelectedTag = Tags[found];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finish closes all popups and returns to the dashboard. One more asks for a new count for
        /// the same product and re-arms writing if a count is accepted. Another product, or a
        /// cancelled count, resets the selection.
        /// </summary>
        private async Task GetNextActionConfirmation()
        {
            var selectedProduct = Selected;
            if (selectedProduct is null)
            {
                await ResetProductSelection();
                return;
            }

            string finishAction = _translationService.Translate(JaltaLio.Mobile.Application.Core.TranslationConstants.csFinish);
            string nextAction = _translationService.Translate(JaltaLio.Mobile.Application.Core.TranslationConstants.csWriteTagOneMoreAction);
            string nextSkuAction = _translationService.Translate(JaltaLio.Mobile.Application.Core.TranslationConstants.csWriteTagAnotherSkuAction);

            var nextActionSelected = await _alertService.ShowActions(new[]
            {
                nextAction, nextSkuAction
            }, finishAction, _translationService.Translate(JaltaLio.Mobile.Application.Core.TranslationConstants.csWriteTagWriteMoreConfirmation));

            if (nextActionSelected == finishAction)
            {
                await _navigationService.HideAllPopups();
                await _navigationService.ToDashboardAsync();
                return;
            }

            var continueWithSameProduct = nextActionSelected == nextAction;
            if (continueWithSameProduct)
            {
                continueWithSameProduct = await RequestTagsCount(selectedProduct);
            }

            if (continueWithSameProduct)
            {
                _isReadyToWrite = true;
            }
            else
            {
                await ResetProductSelection();
            }
        }

        /// <summary>
        /// Clears the selection and current tag, hides the popup, then disarms trigger writes.
        /// </summary>
        private async Task ResetProductSelection()
        {
            Selected = null;
            SelectedTag = null;
            await _navigationService.HidePopup();
            _isReadyToWrite = false;
        }

        /// <summary>
        /// Loops until a positive integer is entered or the prompt is cancelled, which returns
        /// false. For "3" it builds 3 tags and returns true; "0", "-1" or "abc" show an error,
        /// empty the list and ask again.
        /// </summary>
        private async Task<bool> RequestTagsCount(ProductModel productModel)
        {
            do
            {
                var countStr = await _alertService.PromptAsync(_translationService.Translate(TranslationConstants.csInputProductCount), enKeyboard.Telephone, default, "1");

                if (countStr is null)
                {
                    return false;
                }

                if (int.TryParse(countStr, out var count) && count > 0)
                {
                    await BuildTagsList(productModel, count);

                    return true;
                }
                else
                {
                    await _alertService.ConfirmAsync(_translationService.Translate(TranslationConstants.csNotCorrectValue));
                    Tags = new ObservableCollection<TagGenWithStateViewModel>();
                }
            }
            while (true);
        }

        /// <summary>
        /// Sublocations are loaded only in product mode and only when tags came back. Each
        /// generated pair becomes a Created row. Selecting the first row through SelectedTag marks
        /// it Selected.
        /// </summary>
        private async Task BuildTagsList(ProductModel productModel, int countProduct)
        {
            IsBusy = true;
            IReadOnlyList<TagGenResModel> tags = await _writeTagService.Generate(productModel, countProduct);

            if (tags != null && tags.Any() && !AssetsModeEnabled)
            {
                var sublocations = await _sublocationsService.GetSublocations();
                Sublocations = sublocations?.ToList();
            }

            Tags = new ObservableCollection<TagGenWithStateViewModel>(
                tags.Select(i =>
                    new TagGenWithStateViewModel
                    {
                        State = TagCreatorState.Created,
                        SerialNumber = i.SerialNumber,
                        Epc = i.Epc,
                    })
                );

            SelectedTag = Tags.FirstOrDefault();

            IsBusy = false;
        }

        private void OnIsConnectedChanged(object sender, EventArgs e)
        {
            IsScannerConnected = _tagWriter.IsConnected;
        }

        private void OnTriggerPressed(object sender, EventArgs e)
        {
            // Trigger writes need an accepted count and the same guard as the button. The returned
            // task is not awaited.
            if (_isReadyToWrite && IsCanWriteTagCommand())
            {
                WriteTagCommand.ExecuteAsync();
            }
        }

        private void SwitchWriteTagMode()
        {
            if (AssetsModeEnabled)
            {
                _writeTagService = _writeAssetsTagService;
            }
            else
            {
                _writeTagService = _writeProductTagService;
            }
        }

        /// <summary>
        /// Requires a connected writer, a non-empty list, no running work and a selected tag.
        /// </summary>
        private bool IsCanWriteTagCommand()
        {
            return IsScannerConnected && Tags.Any() && !IsBusy && SelectedTag != null;
        }

    }

}
