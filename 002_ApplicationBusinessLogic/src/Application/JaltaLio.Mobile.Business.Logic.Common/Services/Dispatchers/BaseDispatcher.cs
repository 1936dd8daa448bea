/*
 * Queues events of type T and processes them one at a time on a background task, calling
 * ProcessEventAction for each in arrival order. TakeEvent filters through CanTakeEvent, adds the
 * event to a BlockingCollection and starts a consumer if none is running. A one-slot SemaphoreSlim
 * marks whether a consumer loop is active. StopDispatching completes the collection, so the loop
 * drains what is left and ends; a later TakeEvent then starts a fresh collection holding that
 * event.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    public abstract class BaseDispatcher<T> : IEventsDispatcher<T>
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private readonly ILogger _logger;
        private BlockingCollection<T> _blockingCollection = new BlockingCollection<T>();
        
        private string _dispatcherName;
        /// <summary>
        /// True while a consumer holds the semaphore slot, that is, between a successful Wait(0)
        /// and the Release after its loop ends.
        /// </summary>
        private bool IsProcessing => _semaphore.CurrentCount < 1;

        /// <summary>
        /// Computed once from the runtime type, so log entries name the concrete subclass.
        /// </summary>
        private string DispatcherName => _dispatcherName ?? (_dispatcherName = GetType().Name);

        public BaseDispatcher(ILogger logger)
        {
            _logger = logger;
        }

        protected virtual Func<T, bool> CanTakeEvent => _ => true;

        public Func<T, Task> ProcessEventAction { get; set; }

        public void StopDispatching()
        {
            _blockingCollection.CompleteAdding();
        }

        public void TakeEvent(T eventItem)
        {
            // ProcessEventAction must be assigned before the first event arrives; until then every
            // TakeEvent throws.
            if (ProcessEventAction == null)
            {
                throw new Exception("ProcessEventAction should be set to dispatch events");
            }
            
            if (CanTakeEvent?.Invoke(eventItem) == false)
            {
                return;
            }

            try
            {
                _blockingCollection.Add(eventItem);
            }
            catch (InvalidOperationException)
            {
                _blockingCollection = new BlockingCollection<T>
                {
                    eventItem
                };
                _logger.LogWarning(LoggingMessages.Warning.csEventDispatcherQueueRecreated, DispatcherName);
            }

            if (!IsProcessing)
            {
                ProcessQueue();
            }
        }

        private void ProcessQueue()
        {
            // Wait(0) never blocks: if another consumer already owns the slot, this call returns
            // and that consumer picks up the queued item.
            if (!_semaphore.Wait(0))
            {
                return;
            }
            _logger.LogInformation(LoggingMessages.Information.csEventDispatcherSemaphoreStarted, DispatcherName);
            Task.Factory.StartNew(async () =>
            {
                // GetConsumingEnumerable blocks while the collection is empty and ends only after
                // CompleteAdding, so the loop stays alive between events. A failing event is
                // logged and the loop moves on to the next one.
                foreach (var genericEvent in _blockingCollection.GetConsumingEnumerable())
                {
                    try
                    {
                        await ProcessEventAction.Invoke(genericEvent);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(
                            ex,
                            LoggingMessages.Error.csErrorDuringProcessingAsyncEventsQueue,
                            genericEvent);
                    }
                }

                _semaphore.Release();

                _logger.LogInformation(LoggingMessages.Information.csEventDispatcherSemaphoreFinished, DispatcherName);

                // The loop has just ended on a completed collection; if TakeEvent has meanwhile
                // swapped in a new non-empty collection, a new consumer is started for it.
                var currentCollection = _blockingCollection;
                if (!currentCollection.IsAddingCompleted && currentCollection.Count > 0)
                {
                    ProcessQueue();
                }
            });
        }
    }
}
