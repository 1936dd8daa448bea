/*
 * Fills in the shared upload details page for adding scanned tags to inventory. It sets the
 * translated title and estimates the inventory size after upload by adding the affected tag count
 * to the current count. It lists the tag types offered for upload, with New, Reverified and Found
 * preselected, and marks Draft, Reverified and Unknown as not changing inventory. The upload
 * itself is handed to the add-session upload of the scan sessions service.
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
    /// Add to inventory upload details page view model.
    /// </summary>
    class AddUploadDetailsPageViewModel : BaseUploadDetailsPageViewModel
    {
        public AddUploadDetailsPageViewModel(IInventoryService inventoryService,
                                             InventoryTagsDataService inventoryTagsDataService,
                                             IScanSessionsManagingService scanSessionsManagingService,
                                             IActiveScanSessionService activeScanSessionService,
                                             IViewModelBaseFacade viewModelFacade)
                                             : base(inventoryTagsDataService, scanSessionsManagingService, activeScanSessionService, viewModelFacade)
        {
            Title = _translationService.Translate(TranslationConstants.csAddToInventoryTitle);
        }

        #region BaseClassImplementation

        /// <summary>
        /// Adding grows the inventory, so the affected count is added, for example 100 current tags
        /// and 12 affected tags give 112.
        /// </summary>
        public override int EstimatedInventoryTagsCount => CurrentInventoryTagsCount + _affectInventoryTagsCount;
        public override ScanPageInventoryMode ScanPageType => ScanPageInventoryMode.Add;

        #endregion

        #region BaseClassOverrides

        /// <summary>
        /// A new list is built on each read, so changes made by a caller do not carry over to the
        /// next read.
        /// </summary>
        protected override IList<ScannedTagTypes> NoImpactOnInventoryTypes => new List<ScannedTagTypes>()
            {
                ScannedTagTypes.Draft, // Bad tags
                ScannedTagTypes.Reverified, // Already reverified
                ScannedTagTypes.Unknown // Was not in inventory
            };

        /// <summary>
        /// Each entry takes its count from the matching counter field; Unknown reads UnknownTags.
        /// Unknown and Draft start unselected, so only New, Reverified and Found tags are included
        /// unless the user changes the selection.
        /// </summary>
        protected override List<TagTypesSelectViewModel> GetMainTagTypesList(ProductCountersEntity tagCounts) =>
            new()
            {
                new TagTypesSelectViewModel(ScannedTagTypes.New) {
                    IsSelected = true,
                    TagsCount = tagCounts.New
                }, // new
                new TagTypesSelectViewModel(ScannedTagTypes.Reverified)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Reverified
                }, // extra to reverified
                new TagTypesSelectViewModel(ScannedTagTypes.Found)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Found
                }, // already found
                new TagTypesSelectViewModel(ScannedTagTypes.Unknown)
                {
                    IsSelected = false,
                    TagsCount = tagCounts.UnknownTags
                },
                new TagTypesSelectViewModel(ScannedTagTypes.Draft)
                {
                    IsSelected = false,
                    TagsCount = tagCounts.Draft
                }
            };

        /// <summary>
        /// Hands the session and the chosen tag EPCs to the add upload and returns its success flag
        /// unchanged.
        /// </summary>
        protected override Task<bool> UploadScanSessionAsync(SessionModel session, IList<string> tagEpcs) =>
            _scanSessionsManagingService.UploadAddScanSessionAsync(session, tagEpcs);

        #endregion
    }
}
