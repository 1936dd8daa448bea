/*
 * Simulates trigger single presses from software by sending a SwitchSinglePressCommand, either
 * once or in a background loop repeated until cancelled. Only the latest loop's
 * CancellationTokenSource is kept: starting a new loop cancels the previous one, and
 * StopProgramSinglePress cancels it and sends an AbortCommand to the reader.
 */
using JaltaLio.Mobile.Reader.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace JaltaLio.Mobile.Reader.Services
{
    internal class ReaderTriggerSoftwareSinglePressManager : IReaderTriggerSoftwareSinglePressManager
    {
        private readonly IReaderCommander _readerCommander;
        /// <summary>
        /// Default press duration, used when the caller passes no commandDuration.
        /// </summary>
        private const int MaxSwitchSinglePressCommandDurationByTslSdk = 99;
        
        private CancellationTokenSource? _cancellationTokenSource;

        public ReaderTriggerSoftwareSinglePressManager(IReaderCommander readerCommander)
        {
            _readerCommander = readerCommander;
        }

        public Task StartProgramSinglePress(bool repeatCyclically = true, int? commandDuration = null)
        {
            var singlePressCommand = new SwitchSinglePressCommand();

            var expectedPressDuration = commandDuration is not null ? commandDuration.Value : MaxSwitchSinglePressCommandDurationByTslSdk;
            singlePressCommand.PressDuration = expectedPressDuration;

            // One-shot presses get the default token, so they neither cancel a running loop nor
            // can be cancelled themselves.
            CancellationToken cancellationToken = default;
            if (repeatCyclically)
            {
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = _cancellationTokenSource.Token;
            }

            return Task.Run(async () =>
            {
                if (repeatCyclically)
                {
                    try
                    {
                        // Small correction delay is used to avoid running SwitchSinglePressCommand many times
                        int delayBeforeRepeat = expectedPressDuration + 1;

                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // The token is not passed here, so a send already in progress
                            // completes before the loop notices cancellation.
                            await _readerCommander.ExecuteAsync(singlePressCommand);
                            // The wait is one second longer than the press, so with the default
                            // duration of 99 the command is sent again every 100 seconds.
                            // Cancelling ends the wait early with an OperationCanceledException,
                            // which is caught below.
                            await Task.Delay(TimeSpan.FromSeconds(delayBeforeRepeat), cancellationToken);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Task was cancelled
                    }
                }
                else
                {
                    await _readerCommander.ExecuteAsync(singlePressCommand);
                }
            });
        }

        public Task StopProgramSinglePress()
        {
            // Cancelling only stops further repeats; the AbortCommand is sent to the reader even
            // when no loop is running.
            _cancellationTokenSource?.Cancel();

            return _readerCommander.ExecuteAsync(new AbortCommand());
        }
    }
}
