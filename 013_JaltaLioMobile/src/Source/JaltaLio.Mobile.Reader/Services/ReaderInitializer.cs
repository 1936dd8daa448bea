/*
 * Starts transport discovery and reacts to transport state changes by refreshing the reader
 * manager's reader list. When a transport is discovered and no reader is active, it connects to
 * the matching reader. The change handler is attached in the constructor, so transport events are
 * handled from construction onward, not only after Initialize. RestoreAsync refreshes the readers,
 * SleepAsync disconnects the active one, and Terminate logs an exception and then disconnects in
 * the background.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Reader.Interfaces;
using TechnologySolutions.Rfid;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace JaltaLio.Mobile.Reader.Services
{
    public class ReaderInitializer : IReaderInitializer, IReaderTerminator
    {
        private readonly IAsciiTransportsManager _transportsManager;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly ILogger _logger;

        public ReaderInitializer(
            IAsciiTransportsManager transportsManager,
            ITagReaderManager tagReaderManager,
            ILogger logger)
        {
            _transportsManager = transportsManager;
            _transportsManager.TransportChanged += OnTransportsManagerTransportChanged;
            _tagReaderManager = tagReaderManager;
            _logger = logger;
        }

        public void Initialize()
        {
            // Only enumerators in the Off state are started, so a repeat call leaves running ones
            // untouched.
            foreach (var enumerator in _transportsManager.Enumerators)
            {
                if (enumerator.State == EnumerationState.Off)
                {
                    enumerator.Start();
                }
            }
        }

        public async Task RestoreAsync()
        {
            await _tagReaderManager.RefreshReaders();
        }

        public async Task SleepAsync()
        {
            if (_tagReaderManager.ActiveReader != null)
            {
                await _tagReaderManager.DisconnectActiveReader();
            }
        }

        public void Terminate(Exception ex)
        {
            _logger.LogWarning(LoggingMessages.Warning.csReaderWasTerminatedByException + ex.Message);

            if (_tagReaderManager.ActiveReader != null)
            {
                // Not awaited: the disconnect continues in the background and Terminate returns at
                // once.
                SleepAsync().SafeFireAndForget();
            }
        }

        /// <summary>
        /// A null transport, and any state not listed in the switch, lead to no action beyond the
        /// log line.
        /// </summary>
        private async void OnTransportsManagerTransportChanged(object sender, TransportStateChangedEventArgs e)
        {
            _logger.LogInformation($"Bluetooth iOS transport changed:{e.Transport?.State}");

            if (e.Transport == null) return;
            switch (e.Transport.State)
            {
                case ConnectionState.Connected:
                case ConnectionState.Connecting:
                case ConnectionState.NotPermitted:
                    await _tagReaderManager.RefreshReaders();
                    break;
                case ConnectionState.Discovered:
                    // Refreshing first lets TryConnectToTransport find the newly discovered
                    // transport in Readers.
                    await _tagReaderManager.RefreshReaders();
                    await TryConnectToTransport(e.Transport);
                    break;
                case ConnectionState.Disconnecting:
                    break;
            }
        }

        private async Task TryConnectToTransport(IAsciiTransport transport)
        {
            // if reader already connected then do nothing
            if (_tagReaderManager.ActiveReader != null) return;

            // Readers are matched by comparing their Id with the transport's DisplayName; with no
            // match nothing is attempted.
            var readerToConnect = _tagReaderManager.Readers.FirstOrDefault(nr => nr.Id == transport.DisplayName);
            if (readerToConnect != null)
            {
                try
                {
                    await _tagReaderManager.Connect(readerToConnect, true);
                }
                catch (Exception e)
                {
                    // A failed connection is logged at information level with the reader Id and is
                    // not rethrown, so the transport handler finishes normally.
                    _logger.LogInformation(e, LoggingMessages.Trace.csFailedAttemptToConnectToReader,
                        readerToConnect.Id);
                }
            }
        }
    }
}
