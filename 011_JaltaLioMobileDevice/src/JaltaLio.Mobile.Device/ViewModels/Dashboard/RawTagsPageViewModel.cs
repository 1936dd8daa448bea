/*
 * Shows each distinct EPC reported by the reader service while the page is visible, and keeps the
 * device awake meanwhile. Navigating to the page subscribes to EpcReceived and starts a standard
 * scan if a reader is active. The hardware trigger starts and stops scanning. Navigating away
 * unsubscribes, stops scanning and allows sleep again. Tapping a tag copies its EPC to the
 * clipboard and shows a toast.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using Prism.Commands;
using Prism.Navigation;

using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.ViewModels.Dashboard
{
    public class RawTagsPageViewModel : ViewModelBase
    {
        private readonly IReaderEpcReadingService _readerInventoryService;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly ISleepManager _sleepManager;
        /// <summary>
        /// Counts EPCs added since the last clear, so it moves in step with RawEpcs.Count.
        /// </summary>
        private int _uniqueCount;
        private InventoryCommandMode _scanCommandMode;

        public DelegateCommand<SelectableViewModel<string>> TagSelectedCommand { get; }
        public DelegateCommand ClearCommand { get; }
        public ObservableCollection<SelectableViewModel<string>> RawEpcs { get; set; } = new ObservableCollection<SelectableViewModel<string>>();

        public int UniqueCount
        {
            get => _uniqueCount;
            set => SetProperty(ref _uniqueCount, value);
        }

        public InventoryCommandMode ScanCommandMode
        {
            get => _scanCommandMode;
            set
            {
                // Only a real change logs and restarts scanning in the new mode; the returned task
                // is not awaited.
                if(SetProperty(ref _scanCommandMode, value))
                {
                    _logger.LogInformation(LoggingMessages.Information.csInventoryModeWasSet, _scanCommandMode);
                    _readerInventoryService.StartScanEpcs(_scanCommandMode);
                }
            }
        }

        public RawTagsPageViewModel(IReaderEpcReadingService readerInventoryService,
            IViewModelBaseFacade viewModelBaseFacade,
            ITagReaderManager tagReaderManager,
            ISleepManager sleepManager) : base(viewModelBaseFacade)
        {
            Title = _translationService.Translate(TranslationConstants.csReadEPC);

            _readerInventoryService = readerInventoryService;
            _tagReaderManager = tagReaderManager;
            _sleepManager = sleepManager;

            ClearCommand = new DelegateCommand(ClearExecute, ClearCanExecute);
            TagSelectedCommand = new DelegateCommand<SelectableViewModel<string>>(OnTagSelectedCommand);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            _sleepManager.SetNoSleepMode(this);

            // Subscribed before scanning starts so the first reads are not missed, and removed in
            // OnNavigatedFrom so handlers do not pile up across visits.
            _readerInventoryService.EpcReceived += OnEpcReceived;

            if(_tagReaderManager.ActiveReader is not null)
            {
                // With no active reader nothing is started here, though a trigger press still
                // calls StartScanEpcs.
                await _readerInventoryService.StartScanEpcs(InventoryCommandMode.Standard);
            }
        }

        public override async void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            _sleepManager.ResetToCanSleepMode();

            _readerInventoryService.EpcReceived -= OnEpcReceived;

            // Stop is awaited after unsubscribing, so EPCs arriving during shutdown are not added
            // to the list.
            await _readerInventoryService.StopScanEpcs();
        }

        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // Holding the trigger scans in Standard mode regardless of ScanCommandMode, and
            // releasing it stops the scan. Neither call is awaited.
            if(command == enCommand.TriggerPress)
            {
                _readerInventoryService.StartScanEpcs(InventoryCommandMode.Standard).SafeFireAndForget(false, null);
            }
            else if(command == enCommand.TriggerRelease)
            {
                _readerInventoryService.StopScanEpcs().SafeFireAndForget(false, null);
            }
        }

        private void OnEpcReceived(object sender, TransponderArgs e)
        {
            // Linear search over the list, so each read costs time in proportion to the unique
            // count; a repeat of a known EPC changes nothing.
            if(!RawEpcs.Any(x => x.Model == e.EPC))
            {
                RawEpcs.Add(new SelectableViewModel<string>(e.EPC));
                // Refreshes Clear, which is disabled while the list is empty.
                ClearCommand.RaiseCanExecuteChanged();
                UniqueCount++;
            }
        }

        private async void OnTagSelectedCommand(SelectableViewModel<string> selectedEPC)
        {
            await _essentialsService.CopyToClipboardAsync(selectedEPC.Model);

            await _alertService.ShowToast(string.Format(_translationService.Translate(TranslationConstants.csTagToClipboard),
                selectedEPC.Model));
        }

        private bool ClearCanExecute()
        {
            // True only when at least one EPC is listed.
            return RawEpcs?.Any() == true;
        }

        private void ClearExecute()
        {
            // UniqueCount is reset along with the list so the next read counts from 1.
            RawEpcs?.Clear();
            UniqueCount = 0;
            ClearCommand.RaiseCanExecuteChanged();
        }
    }
}
