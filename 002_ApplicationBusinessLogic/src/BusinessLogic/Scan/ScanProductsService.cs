/*
 * Turns EPC read events from the RFID reader into product notifications through a queue that a
 * background task drains. OnEpcReceived only enqueues and signals. The background loop parses each
 * EPC, reports the raw tag through ProcessScannedRawTagAction, maps it to a product and raises
 * ProductScanned on the main thread. StartListenRfidTransponders and StopListenRfidTransponders
 * commands on the commands bus switch listening on and off, while StartScanService and
 * StopScanService only start and stop the reader.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Scanning;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Scan
{
    public class ScanProductsService : IScanProductsService, IDisposable
    {
        #region Fields

        private readonly IReaderEpcReadingService _readerEpcReadingService;
        private readonly ITagToProductMapperService _tagToProductMapperService;
        private readonly IEssentialsService _essentialsService;
        private readonly ICommandsBus _commandsBus;
        private readonly TagParser _tagParser;
        private readonly ILogger _logger;

        private Task _backgroundEpcProcessingTask;
        private readonly ConcurrentQueue<string> _queue = new();
        /// <summary>
        /// Starts at zero so the consumer blocks until the first EPC arrives, and each received EPC
        /// adds one count.
        /// </summary>
        private readonly SemaphoreSlim _signal = new(0);
        /// <summary>
        /// Replaced on every subscribe because a cancelled source cannot be reset, and the previous
        /// one is cancelled on unsubscribe.
        /// </summary>
        private CancellationTokenSource _cts = new();

        /// <summary>
        /// Guards against a second subscription, which would attach OnEpcReceived twice and start
        /// another consumer over the same queue.
        /// </summary>
        private bool _listeningTransponders;

        #endregion

        #region Properties

        public event EventHandler<ProductByTagModel> ProductScanned;

        /// <summary>
        /// Called with the parsed tag's key, serial number and value for every dequeued EPC, before
        /// the product lookup.
        /// </summary>
        public Action<string, long, string> ProcessScannedRawTagAction { get; set; }

        #endregion
        
        #region Constructor

        public ScanProductsService(
            IReaderEpcReadingService readerEpcReadingService,
            ITagToProductMapperService tagToProductMapperService,
            IEssentialsService essentialsService,
            ICommandsBus commandsBus,
            TagParser tagParser,
            ILogger logger)
        {
            _readerEpcReadingService = readerEpcReadingService;
            _tagToProductMapperService = tagToProductMapperService;
            _essentialsService = essentialsService;
            _tagParser = tagParser;
            _commandsBus = commandsBus;
            _logger = logger;
            
            // Stays subscribed for the object's lifetime so bus commands can toggle transponder
            // listening, and is removed in Dispose.
            _commandsBus.CommandsExecutedEvent += OnCommandsBusCommandsExecutedEvent;
        }

        #endregion

        #region Interface implementation

        public Task StartScanService(InventoryCommandMode commandMode)
        {
            return _readerEpcReadingService.StartScanEpcs(commandMode);
        }

        public Task StopScanService()
        {
            return _readerEpcReadingService.StopScanEpcs();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs on the reader's event and does only an enqueue and a release, so parsing and
        /// lookups happen on the background task instead.
        /// </summary>
        private void OnEpcReceived(object sender, TransponderArgs e)
        {
            _queue.Enqueue(e.EPC);
            _signal.Release();
        }

        private async Task BackgroundProcessingTagMethod(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Wait until signaled or cancelled
                await _signal.WaitAsync(token);

                // Drains every queued EPC on each wake-up, so later semaphore counts may find an
                // empty queue; TryDequeue then fails and the loop goes back to waiting.
                while (_queue.TryDequeue(out string epc))
                {
                    // Stops promptly after a stop command even in the middle of a batch,
                    // discarding EPCs not yet processed.
                    if (token.IsCancellationRequested)
                    {
                        _queue.Clear();
                        return;
                    }

                    Console.WriteLine("Processing EPC: " + epc);
                    var tag = _tagParser.Parse(epc);
                    ProcessScannedRawTagAction.Invoke( tag.Key, tag.SerialNumber, tag.Value);
                    var productByTag = await _tagToProductMapperService.TryGetProductForTag(tag);
                    // Invalid tags come back as ProductByTagModel.Empty and are dropped without
                    // raising an event.
                    if (productByTag != ProductByTagModel.Empty)
                    {
                        // Marshals the event so handlers run on the main thread rather than on the
                        // pool thread running this loop.
                        _essentialsService.ExecuteInMainThread(() =>
                        {
                            ProductScanned?.Invoke(this, productByTag);
                        });
                    }
                }
            }
        }

        private void OnCommandsBusCommandsExecutedEvent(enCommand command, object param = null)
        {
            switch (command)
            {
                case enCommand.StartListenRfidTransponders:
                    TryToSubscribeOnTranspondersReceiving();
                    break;
                
                case enCommand.StopListenRfidTransponders:
                    UnsubscribeFromTranspondersReceiving();
                    break;
            }
        }

        /// <summary>
        /// Detaches the reader handler first so no new EPCs arrive, then cancels the consumer,
        /// observes its task without waiting, and empties the queue.
        /// </summary>
        private void UnsubscribeFromTranspondersReceiving()
        {
            _readerEpcReadingService.EpcReceived -= OnEpcReceived;
            _listeningTransponders = false;
            _cts.Cancel();
            _backgroundEpcProcessingTask.SafeFireAndForget();
            _queue.Clear();
        }

        private void TryToSubscribeOnTranspondersReceiving()
        {
            if (_listeningTransponders)
            {
                return;
            }
            _readerEpcReadingService.EpcReceived += OnEpcReceived;
            _listeningTransponders = true;
            _cts = new CancellationTokenSource();
            //start background task for EPC processing  
            _backgroundEpcProcessingTask = Task.Run(async () =>
            {
                // WaitAsync throws when the token is cancelled during a wait, and that exception
                // is caught here so stopping does not fault the task.
                try
                {
                    await BackgroundProcessingTagMethod(_cts.Token);
                }
                catch (Exception ex) when (ex is TaskCanceledException or OperationCanceledException)
                {
                    //swallow, ok on cancel
                }
            });
        }

        #endregion

        public void Dispose()
        {
            _commandsBus.CommandsExecutedEvent -= OnCommandsBusCommandsExecutedEvent;
        }
    }
}
