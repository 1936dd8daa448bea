/*
 * Runs queued reader commands one at a time, in the order they were queued. ProcessCommand adds
 * each delegate and its completion source to a blocking queue, and starts a consumer through
 * ProcessQueue if none is running. The consumer runs on a background task. It awaits each
 * delegate, completes its source, and releases the one-slot semaphore when the consuming
 * enumeration ends. StopDispatching is called directly or when the bus reports DisconnectReader.
 * It completes the current queue so the consumer can finish, then swaps in a fresh empty queue for
 * later commands.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Reader.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Services
{
    internal class ReaderCommandsProcessor : IReaderCommandsProcessor
    {
        /// <summary>
        /// The single slot is taken from ProcessQueue until the consumer loop ends, so at most one
        /// consumer runs.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private readonly ICommandsBus _commandsBus;
        private readonly ILogger _logger;
        /// <summary>
        /// This field is reassigned by StopDispatching, and by ProcessCommand when Add fails on a
        /// completed queue.
        /// </summary>
        private BlockingCollection<Tuple<Func<Task>, TaskCompletionSource<bool>>> _blockingCollection = new BlockingCollection<Tuple<Func<Task>, TaskCompletionSource<bool>>>();
        private string _dispatcherName;

        public ReaderCommandsProcessor(ICommandsBus commandsBus, ILogger logger)
        {
            _commandsBus = commandsBus;
            _logger = logger;

            _commandsBus.CommandsExecutedEvent += OnCommandsBusCommandsExecutedEvent;
        }

        private bool IsProcessing => _semaphore.CurrentCount < 1;

        private string DispatcherName => _dispatcherName ?? (_dispatcherName = "ReaderCommandsProcessor");

        /// <summary>
        /// The returned task completes with true after the command runs, even when the command
        /// threw an error that is only logged. Only ObjectDisposedException faults it.
        /// </summary>
        public Task ProcessCommand(Func<Task> func)
        {
            var processCommandTcs = new TaskCompletionSource<bool>();

            try
            {
                _blockingCollection.Add(new Tuple<Func<Task>, TaskCompletionSource<bool>>(func, processCommandTcs));
            }
            catch (InvalidOperationException)
            {
                // Add throws InvalidOperationException once CompleteAdding was called. The new
                // queue is seeded with this command so the command is not dropped.
                _blockingCollection = new BlockingCollection<Tuple<Func<Task>, TaskCompletionSource<bool>>>
                {
                    new Tuple<Func<Task>, TaskCompletionSource<bool>>(func, processCommandTcs)
                };

                _logger.LogWarning(LoggingMessages.Warning.csEventDispatcherQueueRecreated, DispatcherName);
            }

            // A running consumer will reach the new item. The Wait(0) in ProcessQueue covers two
            // callers who both see the slot as free.
            if (!IsProcessing)
            {
                ProcessQueue();
            }

            return processCommandTcs.Task;
        }

        public void StopDispatching()
        {
            // The consumer still yields items already in the old queue, then its enumeration ends.
            // Later commands go to the new collection.
            _blockingCollection.CompleteAdding();
            _blockingCollection = new BlockingCollection<Tuple<Func<Task>, TaskCompletionSource<bool>>>();

            _logger.LogInformation(LoggingMessages.Information.csEventDispatcherSemaphoreFinished, DispatcherName);
        }

        private void SafeReleaseSemaphore()
        {
            // Release is skipped when the slot is free, since releasing past the maximum count of
            // 1 throws SemaphoreFullException.
            if (IsProcessing)
            {
                _semaphore.Release();
            }
        }

        private void ProcessQueue()
        {
            // Wait(0) tries to take the slot without blocking, and returns false if another
            // consumer holds it.
            if (!_semaphore.Wait(0))
            {
                return;
            }

            _logger.LogInformation(LoggingMessages.Information.csEventDispatcherSemaphoreStarted, DispatcherName);

            Task.Factory.StartNew(async () =>
            {
                // The enumerable is bound to the collection present at the start. It blocks for
                // new items until CompleteAdding is called on that collection.
                foreach (var item in _blockingCollection.GetConsumingEnumerable())
                {
                    try
                    {
                        await item.Item1();
                    }
                    catch (ObjectDisposedException e)
                    {
                        _logger.LogError(e, LoggingMessages.Error.csErrorDuringProcessingReaderCommandsQueue);
                        item.Item2.SetException(e);
                        // SetException has already completed the source, so skipping to the next
                        // item avoids a SetResult call that would throw.
                        continue;
                    }
                    catch (Exception e) when (string.Equals(e.Message, "Session unexpectedly null when writing data to accessory", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _logger.LogWarning(e, "Error during attempt to execute command - reader actually disconnected");
                        _commandsBus.SendCommand(enCommand.ActivateReaderRadio);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, LoggingMessages.Error.csErrorDuringProcessingReaderCommandsQueue);
                    }

                    item.Item2.SetResult(true);
                }

                SafeReleaseSemaphore();

                _logger.LogInformation(LoggingMessages.Information.csEventDispatcherSemaphoreFinished, DispatcherName);

                // StopDispatching may have swapped in a new queue that already holds commands.
                // Nothing else consumes it, so a new consumer is started here.
                if (_blockingCollection.Count > 0)
                {
                    ProcessQueue();
                }
            });
        }

        private void OnCommandsBusCommandsExecutedEvent(enCommand command, object param = null)
        {
            if (command == enCommand.DisconnectReader)
            {
                StopDispatching();
            }
        }
    }
}
