/*
 * Drives a page that lists the tag types recorded in one scan session, lets the user choose which
 * types to upload, and uploads the chosen tags. On navigation it reads the session id and restores
 * the session's products in the background. It then loads per-type counters and each type's EPC
 * list into two observable collections. Any change to those collections, or to an item's
 * IsSelected or TagsCount, recomputes the selected total, the count that affects inventory and an
 * auto-written session comment. Upload needs confirmation, goes through the subclass, and on
 * success deletes the local session and navigates back.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncCommand = System.Windows.Input.AsyncCommand;
using DelegateCommand = Prism.Commands.DelegateCommand;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Xamarin.CommunityToolkit.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using Microsoft.Extensions.Logging;
using JaltaLio.Common.Helpers;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Enums;
using System.Text;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.EF.Services;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.Presentation.Core.Models.Navigation;
namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common
{
    /// <summary>
    /// AllTags returns the list instance itself rather than a copy.
    /// </summary>
    public class TagsGroup : List<JaltaLio.Common.Tag>
    {
        public string ItemGroupTitle { get; set; }
        public List<JaltaLio.Common.Tag> AllTags => this;
    }
    /// <summary>
    /// Subclasses supply the page mode, the main tag types, the types with no inventory impact, the
    /// inventory estimate and the actual upload call.
    /// </summary>
    abstract class BaseUploadDetailsPageViewModel : BaseScanFilteringSortingPageViewModel
    {
        #region Fields
        /// <summary>
        /// Seconds waited at each of the two progress steps after a successful upload, four seconds
        /// in all.
        /// </summary>
        const int csScanSessionUploadProcessingDelay = 2;

        protected readonly IScanSessionsManagingService _scanSessionsManagingService;
        /// <summary>
        /// This is the selected tag total minus the selected tags whose type is in
        /// NoImpactOnInventoryTypes. It is set by RecalculateTotalTagsCount and is protected so
        /// that subclasses can use it.
        /// </summary>
        protected int _affectInventoryTagsCount;

        readonly IActiveScanSessionService _activeScanSessionService;
        readonly InventoryTagsDataService _inventoryTagsDataService;
        readonly ScanTagsDataService _scanTagsDataService;
        readonly ScanTagsCountersDataService _scanTagsCountersDataService;

        ObservableCollection<TagTypesSelectViewModel> _mainTagTypeItems;
        ObservableCollection<TagTypesSelectViewModel> _extraTagTypeItems;

        int _totalSelectedTagsCount;
        int _currentInventoryTagsCount;
        int _currentScanSessionId;
        double _uploadSessionProgress;
        string _sessionComment;
        #endregion

        #region C'tor
        public BaseUploadDetailsPageViewModel(InventoryTagsDataService inventoryTagsDataService, IScanSessionsManagingService scanSessionsManagingService, IActiveScanSessionService activeScanSessionService, IViewModelBaseFacade viewModelFacade) : base(activeScanSessionService, viewModelFacade)
        {
            ShowLocationInPageTitle = false;
            _inventoryTagsDataService = inventoryTagsDataService;

            _scanSessionsManagingService = scanSessionsManagingService;
            _activeScanSessionService = activeScanSessionService;
            // Both data services are built with the vendor id from the user context. Init runs
            // without being awaited, and its exceptions go to SafeFireAndForget rather than out of
            // the constructor.
            _scanTagsDataService = new ScanTagsDataService(_userContext.Vendor.Id, _logger);
            _scanTagsDataService.Init().SafeFireAndForget();

            _scanTagsCountersDataService = new ScanTagsCountersDataService(_userContext.Vendor.Id, _logger);
            _scanTagsCountersDataService.Init().SafeFireAndForget();

            // The command stays disabled until the selected types hold at least one tag. The
            // TotalSelectedTagsCount setter re-evaluates it.
            UploadScanSessionCommand = new AsyncCommand(OnAskUploadScanSessionCommand, () => TotalSelectedTagsCount > 0);

            // These go through the property setters, not the fields, so OnCollectionChanged gets
            // subscribed to each collection.
            MainTagTypeItems = new ObservableCollection<TagTypesSelectViewModel>();
            ExtraTagTypeItems = new ObservableCollection<TagTypesSelectViewModel>();
        }
        #endregion

        #region Commands
        public AsyncCommand UploadScanSessionCommand { get; }
        #endregion

        #region Properties
        public ObservableCollection<TagTypesSelectViewModel> MainTagTypeItems
        {
            get => _mainTagTypeItems;
            // The old collection is unhooked before the new one is hooked, so only the current
            // collection's changes trigger recalculation. A null value leaves nothing subscribed.
            set
            {
                if (_mainTagTypeItems != null)
                {
                    _mainTagTypeItems.CollectionChanged -= OnCollectionChanged;
                }
                SetProperty(ref _mainTagTypeItems, value);
                if (_mainTagTypeItems != null)
                {
                    _mainTagTypeItems.CollectionChanged += OnCollectionChanged;
                }
            }
        }

        public ObservableCollection<TagTypesSelectViewModel> ExtraTagTypeItems
        {
            get => _extraTagTypeItems;
            set
            {
                if (_extraTagTypeItems != null)
                {
                    _extraTagTypeItems.CollectionChanged -= OnCollectionChanged;
                }
                SetProperty(ref _extraTagTypeItems, value);
                if (_extraTagTypeItems != null)
                {
                    _extraTagTypeItems.CollectionChanged += OnCollectionChanged;
                }
            }
        }

        public int CurrentInventoryTagsCount
        {
            get => _currentInventoryTagsCount;
            private set => SetProperty(ref _currentInventoryTagsCount, value);
        }

        public int TotalSelectedTagsCount
        {
            get => _totalSelectedTagsCount;
            // Each assignment also notifies EstimatedInventoryTagsCount and re-evaluates the
            // upload command, even when SetProperty finds the value unchanged.
            private set
            {
                SetProperty(ref _totalSelectedTagsCount, value);
                RaisePropertyChanged(nameof(EstimatedInventoryTagsCount));
                UploadScanSessionCommand.RaiseCanExecuteChanged();
            }
        }

        public string SessionComment
        {
            get => _sessionComment;
            set => SetProperty(ref _sessionComment, value);
        }

        public double UploadSessionProgress
        {
            get => _uploadSessionProgress;
            private set => SetProperty(ref _uploadSessionProgress, value);
        }

        public abstract ScanPageInventoryMode ScanPageType { get; }

        public abstract int EstimatedInventoryTagsCount { get; }

        /// <summary>
        /// Types listed here still count toward TotalSelectedTagsCount but are subtracted from
        /// _affectInventoryTagsCount.
        /// </summary>
        protected abstract IList<ScannedTagTypes> NoImpactOnInventoryTypes { get; }
        #endregion

        #region Methods

        /// <summary>
        /// This is async void as an override of the navigation callback, so exceptions after the
        /// first await do not reach the caller. Without a SessionId parameter the page goes back
        /// and loads nothing.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters != null && parameters.TryGetValue(ParamKey.SessionId.ToString(), out int sessionId))
            {
                _currentScanSessionId = sessionId;

                // Products are restored without being awaited, alongside the location setup and
                // counter loading below.
                FillProductsForSession().SafeFireAndForget();
            }
            else
            {
                await _navigationService.GoBackAsync();
                return;
            }

            await SetupLocationAsync(false, int.MinValue);
            await GetTagsCounters();
        }

        /// <summary>
        /// The default extra types are Archived and Inactive, unselected, with counts taken from
        /// the session counters.
        /// </summary>
        protected virtual List<ExtraTagTypesSelectViewModel> GetExtraTagTypesList(ProductCountersEntity tagCounts)
        {
            var res = new List<ExtraTagTypesSelectViewModel>()
            {
                new ExtraTagTypesSelectViewModel(ScannedTagTypes.Archived) { IsSelected = false, TagsCount = tagCounts.Archived },
                new ExtraTagTypesSelectViewModel(ScannedTagTypes.Inactive) { IsSelected = false, TagsCount = tagCounts.Inactive },
            };

            return res;
        }

        protected abstract Task<bool> UploadScanSessionAsync(JaltaLio.Mobile.Application.Core.Models.Session.SessionModel session, IList<string> tagEpcs);

        protected abstract List<TagTypesSelectViewModel> GetMainTagTypesList(ProductCountersEntity tagCounts);

        /// <summary>
        /// Products are restored one by one, and each FillScannedProducts call is awaited before
        /// the next starts.
        /// </summary>
        async Task FillProductsForSession()
        {
            var info = await _activeScanSessionService.RestoreProductsForSession(_currentScanSessionId);

            foreach (var product in info)
            {
                await FillScannedProducts(product);
            }
        }

        /// <summary>
        /// The order is the verified inventory count, then the per-type counters, then the All
        /// counter, then main and extra types. The flag passed for the per-type counters is true
        /// only on a Relocate page. Types with zero tags are skipped and never appear in the lists.
        /// Each Add fires OnCollectionChanged, so totals update as items arrive.
        /// </summary>
        async Task GetTagsCounters()
        {
            CurrentInventoryTagsCount = await _inventoryTagsDataService.GetVerifiedTagsCount();

            var tagCounts = await _scanTagsCountersDataService.GetTagTypesCountersForSession(_currentScanSessionId, ScanPageType == ScanPageInventoryMode.Relocate);

            UpdateTagTypeCounterByType(ScannedTagTypes.All, tagCounts.TotalTags);

            var mainTypes = GetMainTagTypesList(tagCounts);
            foreach (var item in mainTypes.Where(x => x.TagsCount > 0))
            {
                var list = await _scanTagsDataService.GetTagsForSessionByType(_currentScanSessionId, item.Model);
                // Each type's EPCs are stored on its item now, and UploadScanSession reads them
                // from there.
                item.TagEpcList = list.Select(t => t.EPC).ToList();
                MainTagTypeItems.Add(item);
                UpdateTagTypeCounterByType(item.Model, item.TagsCount);
            }

            var extraTypes = GetExtraTagTypesList(tagCounts);
            foreach (var item in extraTypes.Where(x => x.TagsCount > 0))
            {
                var grouped = await _scanTagsDataService.GetTagsForSessionByType(_currentScanSessionId, item.Model);
                item.TagEpcList = grouped.Select(t => t.EPC).ToList();
                // Extra types also count distinct products by grouping their tags on Key. For
                // example, five tags over two keys gives ProductsCount 2, and that product count,
                // not the tag count, goes to the type counter.
                item.ProductsCount = grouped.GroupBy(t => t.Key).Count();
                ExtraTagTypeItems.Add(item);
                UpdateTagTypeCounterByType(item.Model, item.ProductsCount);
            }
        }

        /// <summary>
        /// Removed items are unsubscribed and added items subscribed, so item property changes
        /// reach Item_PropertyChanged. The total is recomputed once per item.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TagTypesSelectViewModel item in e.OldItems)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                    RecalculateTotalTagsCount();
                }
            }
            if (e.NewItems != null)
            {
                foreach (TagTypesSelectViewModel item in e.NewItems)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                    RecalculateTotalTagsCount();
                }
            }
        }

        /// <summary>
        /// Only IsSelected and TagsCount feed the totals, so other notifications such as SubTitle
        /// are ignored.
        /// </summary>
        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TagTypesSelectViewModel.IsSelected) || e.PropertyName == nameof(TagTypesSelectViewModel.TagsCount))
            {
                RecalculateTotalTagsCount();
            }
        }

        void RecalculateTotalTagsCount()
        {
            // For example, selected main types with 10 and 4 tags and a selected extra type with 3
            // give 17. If the 4-tag type is in NoImpactOnInventoryTypes, _affectInventoryTagsCount
            // becomes 13.
            TotalSelectedTagsCount = MainTagTypeItems.Where(item => item.IsSelected)
                                                      .Sum(item => item.TagsCount)
                                     + ExtraTagTypeItems.Where(item => item.IsSelected)
                                                         .Sum(item => item.TagsCount);

            _affectInventoryTagsCount = TotalSelectedTagsCount
                                        - MainTagTypeItems.Where(item => item.IsSelected && NoImpactOnInventoryTypes.Contains(item.Model)).Sum(i=>i.TagsCount)
                                        - ExtraTagTypeItems.Where(item => item.IsSelected && NoImpactOnInventoryTypes.Contains(item.Model)).Sum(i => i.TagsCount);

            // This is raised again because the TotalSelectedTagsCount setter notified before
            // _affectInventoryTagsCount was updated.
            RaisePropertyChanged(nameof(EstimatedInventoryTagsCount));
            // The summary overwrites SessionComment, so text typed by the user is replaced on
            // every selection or count change.
            CreateSelectedTagsSummary();
        }

        void CreateSelectedTagsSummary()
        {
            var sb = new StringBuilder();

            AppendSelectedTagsInfo(sb, MainTagTypeItems);
            AppendSelectedTagsInfo(sb, ExtraTagTypeItems);

            // Trailing newline characters are trimmed. With nothing selected the body is empty,
            // and the comment becomes an empty string rather than a lone title.
            var commentBody = sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());

            SessionComment = !string.IsNullOrWhiteSpace(commentBody) ? _translationService.Translate(TranslationConstants.csScanSessionCommentBodyTitle) + Environment.NewLine + commentBody : string.Empty;
        }

        void AppendSelectedTagsInfo(StringBuilder stringBuilder, IList<TagTypesSelectViewModel> list)
        {
            foreach (var item in list.Where(i => i.IsSelected))
            {
                // Each selected type adds one line: the type name, the lower-cased translation of
                // the tags word, a colon and the count.
                stringBuilder.Append($"{item.Model} {_translationService.Translate(TranslationConstants.csTags).ToLowerInvariant()}: {item.TagsCount}{Environment.NewLine}");
            }
        }

        /// <summary>
        /// The prompt is filled with the translated Add word on an Add page and with the archive
        /// button title otherwise. The upload runs only from the popup's yes command.
        /// </summary>
        Task OnAskUploadScanSessionCommand()
        {
            var translationWord = ScanPageType == ScanPageInventoryMode.Add ? TranslationConstants.csAdd : TranslationConstants.csArchiveButtonTitle;

            return _navigationService.ShowWarningPopUpAsync(string.Format(_translationService.Translate(TranslationConstants.csAskUploadScanSessionTags), _translationService.Translate(translationWord)),
                yesCommand: new DelegateCommand(async () => await UploadScanSession()));
        }

        /// <summary>
        /// The session is read from local storage, then its comment and UTC end time are set. EPCs
        /// of the selected main types come first, followed by those of the selected extra types.
        /// </summary>
        async Task UploadScanSession()
        {
            var session = await _scanSessionsManagingService.GetSessionById(_currentScanSessionId);

            session.Comment = SessionComment;
            session.EndTime = DateTime.UtcNow;

            var epcs = MainTagTypeItems.Where(i => i.IsSelected).SelectMany(i => i.TagEpcList).ToList();

            epcs.AddRange(ExtraTagTypeItems.Where(i => i.IsSelected).SelectMany(i => i.TagEpcList));

            // This is captured before the upload so it can be passed back in the navigation
            // parameters.
            var unknownTagsUpload = MainTagTypeItems.Any(m => m.Model == ScannedTagTypes.Unknown && m.IsSelected);

            try
            {
                // Progress is 0.2 before the upload, 0.6 after local cleanup and 1.0 after one
                // delay. The finally block resets busy state and progress whether the upload
                // succeeded, failed or threw.
                IsBusy = true;
                UploadSessionProgress = 0.2;

                if (await UploadScanSessionAsync(session, epcs))
                {
                    // The local session is deleted and the active session service disposed before
                    // navigating back with NeedReloadInventory set.
                    await _scanSessionsManagingService.DeleteAsync(session.Id);

                    _activeScanSessionService.Dispose();

                    UploadSessionProgress = 0.6;

                    await Task.Delay(TimeSpan.FromSeconds(csScanSessionUploadProcessingDelay));

                    UploadSessionProgress = 1.0;

                    await Task.Delay(TimeSpan.FromSeconds(csScanSessionUploadProcessingDelay));

                    var param = new PostScanUploadNavigationParams()
                    {
                        NeedReloadInventory = true,
                        UnknownProductsUploaded = unknownTagsUpload
                    };
                    //restart inventory flow
                    await _navigationService.GoBackAsync(new NavigationParameters
                    {
                        { nameof(ParamKey.Param), param}
                    });
                }
                else
                {
                    // A false result is logged and shown to the user, and the local session is
                    // kept.
                    var errorText = _translationService.Translate(TranslationConstants.csUploadSessionError);

                    _logger.LogError(errorText);

                    await _alertService.ShowAsync(errorText);
                }
            }
            finally
            {
                IsBusy = false;
                UploadSessionProgress = 0;
            }
        }

        #endregion
    }
}
