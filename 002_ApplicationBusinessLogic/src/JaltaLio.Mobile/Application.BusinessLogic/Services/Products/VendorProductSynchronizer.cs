/*
 * Downloads the current vendor's products from the server in pages and stores them locally, either
 * in full or only those changed since the last saved sync date. SyncAsync drives one run at a
 * time: it turns the stored date into a full or incremental request, runs the two loading passes,
 * and saves a new date when they finish. Deleted products are loaded before active ones, then
 * unknown products are removed locally. StopAsync cancels through a shared token source that is
 * checked after each page. Cancelling or forcing a sync clears the stored date so the next run is
 * a full reload.
 */
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using JaltaLio.API.Models.Products;
using JaltaLio.Common.Pagination;
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Portions;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Products
{
    internal class VendorProductSynchronizer : IVendorProductSynchronizer
    {
        private readonly ILogger _logger;
        private IVendorProductService _vendorProductService;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly IUserContext _userContext;
        private readonly IProductsService _productService;
        private readonly AppSettings _appSettings;

        /// <summary>
        /// Set for the length of one SyncAsync run; a second call made while it is set waits on
        /// _productsLoadingTask instead of starting another run.
        /// </summary>
        private bool _inProcess;

        public event EventHandler<ProcessLoading> LoadingProgressChanged;

        public VendorProductSynchronizer(
            ILogger logger,
            IVendorProductService vendorProductService,
            IApplicationPreferences applicationPreferences,
            IProductsService productService,
            AppSettings appSettings,
            IUserContext userContext)
        {
            _logger = logger;
            _vendorProductService = vendorProductService;
            _applicationPreferences = applicationPreferences;
            _appSettings = appSettings;
            _productService = productService;
            _userContext = userContext;
        }

        public async Task SyncAsync(bool force = false)
        {
            if (_inProcess)
            {
                // The waiting caller returns without saving a sync date; only the run that started
                // the loading saves it.
                await _productsLoadingTask;
                return;
            }

            _inProcess = true;

            // Cancellation ends the run quietly without saving a date; any other error is logged
            // and rethrown to the caller.
            try
            {
                if (force)
                {
                    // Clearing the stored date makes the lookup below return DateTime.MinValue, so
                    // the run becomes a full reload.
                    ResetLastSyncDate();
                }

                _cancellationTokenSource = new CancellationTokenSource();
                var lastSyncDate = _applicationPreferences.GetProductsLastSyncDateByVendor(_userContext.Vendor.Id);
                // DateTime.MinValue stands for never synced and is passed as null, which selects a
                // full sync.
                _productsLoadingTask = SynchronizeProductsInternalAsync(_cancellationTokenSource.Token, lastSyncDate != DateTime.MinValue ? lastSyncDate : null);
                var lastModifiedDateFromBackend = await _productsLoadingTask;
                // The saved value is the UTC time captured when the active-products pass started,
                // not a date read from the server.
                _applicationPreferences.SetProductsLastSyncDateByVendor(_userContext.Vendor.Id, lastModifiedDateFromBackend);
            }
            catch (TaskCanceledException) { }
            catch (Exception exc)
            {
                _logger.LogError(exc, LoggingMessages.Error.csExceptionDuringSyncVendorProducts);
                throw;
            }
            finally
            {
                // Clearing the source after disposal makes StopAsync do nothing when no run is
                // active.
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
                _inProcess = false;
            }
        }

        /// <summary>
        /// Only requests cancellation and returns at once; the page already being fetched still
        /// completes and is saved before the check after it stops the run.
        /// </summary>
        public Task StopAsync()
        {
            _cancellationTokenSource?.Cancel();
            return Task.CompletedTask;
        }

        private async Task<DateTime> SynchronizeProductsInternalAsync(CancellationToken cancellationToken, DateTime? lastSyncDate = null)
        {
            if (_userContext.Vendor == null)
                throw new ArgumentNullException($"{nameof(_userContext.Vendor)} can not be null to perform {nameof(SynchronizeProductsInternalAsync)}");

            // Each run replaces the injected service with one resolved from the container.
            _vendorProductService = ContainerLocator.Current.Resolve<IVendorProductService>();
            if (!lastSyncDate.HasValue)
            {
                // A full sync removes all local products first, so rows deleted on the server
                // while the app was offline do not remain.
                await _vendorProductService.DeleteAllProductsAsync();
            }

            // The company prefix reload runs in the background without being awaited; its errors
            // are only logged.
            _ = _userContext.ReloadCompanyPrefixes().RunInTask(ex => _logger.LogError(ex, LoggingMessages.Error.csErrorDuringCompanyPrefixesReload));
            var syncStartDate = await LoadProductsInternalAsync(lastSyncDate, deletedProducts: true, cancellationToken);
            // The result of the deleted-products pass is overwritten, so the returned date comes
            // from the active-products pass.
            syncStartDate = await LoadProductsInternalAsync(lastSyncDate, deletedProducts: false, cancellationToken);
            await _vendorProductService.DeleteUnknownProductsAsync();
            return syncStartDate;
        }

        private async Task<DateTime> LoadProductsInternalAsync(DateTime? lastSyncDate, bool deletedProducts, CancellationToken cancellationToken)
        {
            // The outcome goes through this source so any failure, including the cancellation
            // thrown below, is logged here and then rethrown by the await at the end.
            var _tcs = new TaskCompletionSource<DateTime>();
            var searchParam = new ProductSearchParamModel()
            {
                VendorId = _userContext.Vendor.Id,
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                Offset = 0,
                Take = _appSettings.ProductLoader.RecordsPerChunk,
                Order = ProductOrderField.UpdateDate,
                ShowDeleted = deletedProducts,
                DateFrom = lastSyncDate
            };

            // Taken before the first request, so the next incremental sync starts no later than
            // this pass began.
            var syncStartDate = DateTime.UtcNow;

            try
            {
                _logger.LogInformation(LoggingMessages.Information.csStartLoadingProductsFor, searchParam);

                var sw = Stopwatch.StartNew();
                OffsetCollection<Core.Models.Products.ProductModel> products;
                do
                {
                    products = await _productService.SearchProductsAsync(searchParam, cancellationToken);
                    if (!products.Any())
                        break;
                    // Next offset is this page's offset plus its count, e.g. with 500 per chunk
                    // and TotalCount 1200 the offsets go 0, 500, 1000, 1200, and the loop ends at
                    // 1200; an empty page ends it early.
                    searchParam.Offset = products.Offset + products.Count;
                    await _vendorProductService.UpdateProductsAsync(products);
                    // Reports how many products have been loaded so far against the server's
                    // total.
                    LoadingProgressChanged?.Invoke(this, new ProcessLoading(searchParam.Offset, products.TotalCount));

                    if (cancellationToken.IsCancellationRequested)
                    {
                        _logger.LogWarning(LoggingMessages.Warning.csLoadingHasBeenCancelled);
                        // Important. Sync process was interupted manually, this could be a 1st synchronization process, so we need to make a full data resync next time
                        ResetLastSyncDate();
                        throw new TaskCanceledException();
                    }
                } while (searchParam.Offset < products.TotalCount);

                sw.Stop();
                _tcs.TrySetResult(syncStartDate);
                _logger.LogInformation(LoggingMessages.Information.csFinishLoadingProductsFor, sw.Elapsed.ToString("g"), searchParam);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, LoggingMessages.Error.csExceptionDuringLoadingProducts, searchParam);
                _tcs.TrySetException(exc);
            }

            return await _tcs.Task;
        }

        private void ResetLastSyncDate()
        {
            // DateTime.MinValue is the marker SyncAsync reads as no previous sync.
            _applicationPreferences.SetProductsLastSyncDateByVendor(_userContext.Vendor.Id, DateTime.MinValue);
        }

        /// <summary>
        /// Shared with concurrent SyncAsync callers so they can await the loading already in
        /// progress.
        /// </summary>
        private Task<DateTime> _productsLoadingTask;
        private CancellationTokenSource _cancellationTokenSource;
    }
}
