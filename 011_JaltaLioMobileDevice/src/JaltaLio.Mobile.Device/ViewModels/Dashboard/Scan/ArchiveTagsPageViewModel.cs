/*
 * Runs the archive scan page. On arrival it initializes from the navigation parameters, creates an
 * archive session only if none is active, and then starts listening for scans, keeping IsBusy set
 * while this runs. Going back deletes any current session and disposes the active session service,
 * so an unfinished archive scan is discarded. Finishing passes the session id to the archive
 * upload details page. The page also fixes which tag types the tag list offers and rejects
 * products in Draft or Archive status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Navigation;
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan
{
    /// <summary>
    /// Archive tags page view model.
    /// </summary>
    class ArchiveTagsPageViewModel : BaseScanInventoryPageViewModel
    {
        public ArchiveTagsPageViewModel(IViewModelBaseFacade viewModelFacade,
                                        IScanSessionsManagingService scanSessionsManagingService,
                                        IActiveScanSessionService activeScanSessionService,
                                        IScanProductsService scanProductsService,
                                        ITagReaderManager tagReaderManager,
                                        INotificationsService notificationsService,
                                        IVendorProductSynchronizer vendorProductSynchronizer,
                                        IReaderTriggerSoftwareSinglePressManager readerTriggerSoftwareSinglePressManager,
                                        ISleepManager sleepManager)
                                        : base(viewModelFacade,
                                               scanSessionsManagingService,
                                               activeScanSessionService,
                                               scanProductsService,
                                               tagReaderManager,
                                               notificationsService,
                                               vendorProductSynchronizer,
                                               readerTriggerSoftwareSinglePressManager,
                                               sleepManager)
        {
            Title = _translationService.Translate(TranslationConstants.csArchiveTagsTitle);
        }

        #region BaseClassImplementation

        public override ScanPageInventoryMode ScanPageType => ScanPageInventoryMode.Archive;

        #endregion

        #region BaseClassOverrides

        /// <summary>
        /// The finally block clears IsBusy even if a step throws, but the exception itself is not
        /// caught here.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                IsBusy = true;

                await InternalInitializeAsync(parameters);

                // An already active session is kept rather than replaced, and a new archive
                // session is created only when none exists.
                if (_activeScanSessionService.CurrentSession == null)
                {
                    await _scanSessionsManagingService.CreateAndInitNewArchiveSession();
                }

                // Listening starts last, once initialization is done and a session exists to
                // receive the scans.
                await StartListeningScans();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The base back handling runs first. Deletion and Dispose then run whatever the base
        /// returned, and that result is passed back unchanged.
        /// </summary>
        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            var baseBackResult = await base.OnBackCommandAsync(needPopNavigation);

            if (_activeScanSessionService.CurrentSession != null)
            {
                // Delete the current session.
                await _scanSessionsManagingService.DeleteAsync(_activeScanSessionService.CurrentSession.Id);
            }

            // Dispose runs even when there was no session to delete.
            _activeScanSessionService.Dispose();

            return baseBackResult;
        }

        protected override async Task OnFinishScanSessionCommand()
        {
            try
            {
                IsBusy = true;
                // The base finish runs before the session id is read. CurrentSession is used
                // without a null check, so a session must still be active at this point.
                await base.OnFinishScanSessionCommand();
                INavigationParameters parameters = new NavigationParameters();
                parameters.Add(ParamKey.SessionId.ToString(), _activeScanSessionService.CurrentSession.Id);
                // The upload details page locates the session through the SessionId parameter key,
                // so the id must be added before navigating.
                await _navigationService.ToArchiveUploadDetailsAsync(parameters);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns six types, with All first, followed by New, Reverified, Found, Archived and
        /// Inactive.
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

        /// <summary>
        /// A product in Draft or Archive status returns false. Every other status returns true, so
        /// already archived products are not taken up again.
        /// </summary>
        protected override bool IsAcceptableProduct(ProductByTagViewModel productForTag) =>
            productForTag.Product.Status != ProductStatus.Draft && productForTag.Product.Status != ProductStatus.Archive;

        #endregion
    }
}
