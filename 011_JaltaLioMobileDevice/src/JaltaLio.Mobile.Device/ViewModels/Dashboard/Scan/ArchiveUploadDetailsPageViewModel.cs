/*
 * Fills in the shared upload details page for archiving scanned tags. The estimate subtracts the
 * affected tag count from the current inventory. The main tag types New, Reverified and Found all
 * start selected. Archived and Inactive are offered as extra types that start unselected, and
 * Archived is also disabled. Archived and New are marked as not changing inventory. The upload
 * goes to the archive-session upload, and the tag list offers the same six types as the archive
 * scan page.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using System.Threading.Tasks;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.LocalDb.EF.Services;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.Application.Core.Models.Session;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan
{
    /// <summary>
    /// Archive tags upload details page view model.
    /// </summary>
    class ArchiveUploadDetailsPageViewModel : BaseUploadDetailsPageViewModel
    {
        public ArchiveUploadDetailsPageViewModel(IInventoryService inventoryService,
                                                 InventoryTagsDataService inventoryTagsDataService,
                                                 IScanSessionsManagingService scanSessionsManagingService,
                                                 IActiveScanSessionService activeScanSessionService,
                                                 IViewModelBaseFacade viewModelFacade)
                                                 : base(inventoryTagsDataService, scanSessionsManagingService, activeScanSessionService, viewModelFacade)
        {
            Title = _translationService.Translate(TranslationConstants.csArchiveTagsTitle);
        }

        #region BaseClassImplementation

        /// <summary>
        /// Archiving shrinks the inventory, so the affected count is subtracted, for example 100
        /// current tags and 12 affected tags give 88.
        /// </summary>
        public override int EstimatedInventoryTagsCount => CurrentInventoryTagsCount - _affectInventoryTagsCount;
        public override ScanPageInventoryMode ScanPageType => ScanPageInventoryMode.Archive;

        #endregion

        #region BaseClassOverrides

        /// <summary>
        /// Holds only two types, and a new list is built on each read.
        /// </summary>
        protected override IList<ScannedTagTypes> NoImpactOnInventoryTypes => new List<ScannedTagTypes>()
            {
                ScannedTagTypes.Archived, // Already archived
                ScannedTagTypes.New, // Were not in inventory
            };

        /// <summary>
        /// Unlike the add page, no Unknown or Draft entries appear here, and all three main types
        /// start selected.
        /// </summary>
        protected override List<TagTypesSelectViewModel> GetMainTagTypesList(ProductCountersEntity tagCounts) =>
            new()
            {
                new TagTypesSelectViewModel(ScannedTagTypes.New) {
                    IsSelected = true,
                    TagsCount = tagCounts.New
                },
                new TagTypesSelectViewModel(ScannedTagTypes.Reverified)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Reverified
                },
                new TagTypesSelectViewModel(ScannedTagTypes.Found)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Found
                },
            };

        /// <summary>
        /// Archived is both unselected and disabled, so tags that are already archived cannot be
        /// chosen. Inactive sets no IsEnabled, which leaves the default of its class.
        /// </summary>
        protected override List<ExtraTagTypesSelectViewModel> GetExtraTagTypesList(ProductCountersEntity tagCounts) =>
           new()
           {
               new ExtraTagTypesSelectViewModel(ScannedTagTypes.Archived) {
                    IsSelected = false,
                    IsEnabled = false,
                    TagsCount = tagCounts.Archived
                },
                new ExtraTagTypesSelectViewModel(ScannedTagTypes.Inactive)
                {
                    IsSelected = false,
                    TagsCount = tagCounts.Inactive
                },
           };

        /// <summary>
        /// Hands the session and the chosen tag EPCs to the archive upload and returns its success
        /// flag unchanged.
        /// </summary>
        protected override Task<bool> UploadScanSessionAsync(SessionModel session, IList<string> tagEpcs) =>
            _scanSessionsManagingService.UploadArchiveScanSessionAsync(session, tagEpcs);

        /// <summary>
        /// Builds the same six types in the same order as the archive scan page, so filtering stays
        /// consistent between the two pages.
        /// </summary>
        protected override IList<ScannedTagTypeViewModel> GetTagTypesVirtual() =>
            new List<ScannedTagTypeViewModel>()
            {
                new ScannedTagTypeViewModel(ScannedTagTypes.All),
                new ScannedTagTypeViewModel(ScannedTagTypes.New),
                new ScannedTagTypeViewModel(ScannedTagTypes.Reverified),
                new ScannedTagTypeViewModel(ScannedTagTypes.Found),
                new ScannedTagTypeViewModel(ScannedTagTypes.Archived),
                new ScannedTagTypeViewModel(ScannedTagTypes.Inactive),
            };

        #endregion
    }
}
