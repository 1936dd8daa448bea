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

        public override int EstimatedInventoryTagsCount => CurrentInventoryTagsCount + _affectInventoryTagsCount;
        public override ScanPageInventoryMode ScanPageType => ScanPageInventoryMode.AddToInventory;

        #endregion

        #region BaseClassOverrides

        protected override IList<ScannedTagTypes> NoImpactOnInventoryTypes => new List<ScannedTagTypes>()
            {
                ScannedTagTypes.BadTags, // Bad tags
                ScannedTagTypes.ReverifiedProductTags, // Already reverified
                ScannedTagTypes.UnknownProductTags // Was not in inventory
            };

        protected override List<TagTypesSelectViewModel> GetMainTagTypesList(ProductCountersEntity tagCounts) =>
            new()
            {
                new TagTypesSelectViewModel(ScannedTagTypes.NewProductTags) {
                    IsSelected = true,
                    TagsCount = tagCounts.New
                }, // new
                new TagTypesSelectViewModel(ScannedTagTypes.ReverifiedProductTags)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Reverified
                }, // extra to reverified
                new TagTypesSelectViewModel(ScannedTagTypes.FoundProductTags)
                {
                    IsSelected = true,
                    TagsCount = tagCounts.Found
                }, // already found
                new TagTypesSelectViewModel(ScannedTagTypes.UnknownProductTags)
                {
                    IsSelected = false,
                    TagsCount = tagCounts.UnknownTags
                },
                new TagTypesSelectViewModel(ScannedTagTypes.BadTags)
                {
                    IsSelected = false,
                    TagsCount = tagCounts.Draft
                }
            };

        protected override Task<bool> UploadScanSessionAsync(SessionModel session, IList<string> tagEpcs) =>
            _scanSessionsManagingService.UploadAddScanSessionAsync(session, tagEpcs);

        #endregion
    }
}
