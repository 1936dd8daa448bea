/*
 * Keeps a list of RFID readers found by a transport enumerator and manages one active connection
 * to one of them. RefreshReaders, or a successful enumeration, loads the transport list that
 * Connect searches by id, so the list must be loaded before Connect is called. A successful
 * connect sets up the commander and settings, then watches the transport so that a lost or failed
 * link runs the lost-connection path. A deliberate disconnect, a lost link and a radio-activation
 * command from the commands bus all release the commander, clear ActiveReader, send
 * DisconnectReader on the bus and raise ActiveReaderChanged with null.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Reader.Extensions;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace JaltaLio.Mobile.Reader.Services
{
    internal class ReaderConnectionManager : ITagReaderManager
    {
        /// <summary>
        /// Connect's exception filter uses these markers: an exception whose message contains
        /// either of the first two, or whose type's full name contains the third, is rethrown
        /// without being logged.
        /// </summary>
        private const string DisabledBluetoothiOSDeviceMarker = "NotAvailable";
        private const string DisabledBluetoothAndroidDeviceMarker = "socket";
        private const string AndroidBluetoothCommonErrorType = "IOException";
        /// <summary>
        /// Total tries, not retries. With 3 tries and a 1 second delay, an enumerator that always
        /// fails costs about 2 seconds of waiting and three warnings.
        /// </summary>
        private const int RefreshReadersAttempts = 3;
        private static readonly TimeSpan RefreshReadersRetryDelay = TimeSpan.FromSeconds(1);

        private readonly IAsciiTransportsManager _asciiTransportsManager;
        private readonly IReaderCommander _readerCommander;
        private readonly IReaderSettingsManager _readerSettingsManager;
        private readonly IReaderSleepService _readerSleepService;
        private readonly IReaderConfiguration _readerConfiguration;
        private readonly ICommandsBus _commandsBus;
        private readonly ILogger _logger;
        private readonly IAsciiTransportEnumerator _activeEnumerator;
        private readonly INotificationsService _notificationsService;

        /// <summary>
        /// The supported subset of _asciiTransports as ReaderInfo. It stays null until the first
        /// listing succeeds.
        /// </summary>
        private IReadOnlyList<ReaderInfo> _readers;
        /// <summary>
        /// Every listed transport, including unsupported ones. It is rebuilt by RefreshReaders and
        /// whenever the enumerator reaches Succeeded.
        /// </summary>
        private IList<IAsciiTransport> _asciiTransports;
        /// <summary>
        /// The transport whose StateChanged this instance handles. It is set only at the end of a
        /// successful ConnectToTransport.
        /// </summary>
        private IAsciiTransport _activeTransport;

        public ReaderConnectionManager(IAsciiTransportsManager asciiTransportsManager,
                                       IReaderCommander readerCommander,
                                       IReaderSettingsManager readerSettingsManager,
                                       IReaderSleepService readerSleepService,
                                       IReaderConfiguration readerConfiguration,
                                       ICommandsBus commandsBus,
                                       ILogger logger,
                                       INotificationsService notificationsService)
        {
            _asciiTransportsManager = asciiTransportsManager;
            _readerCommander = readerCommander;
            _readerSettingsManager = readerSettingsManager;
            _readerSleepService = readerSleepService;
            _readerConfiguration = readerConfiguration;
            _commandsBus = commandsBus;
            _logger = logger;
            _notificationsService = notificationsService;
            _commandsBus.CommandsExecutedEvent += OnCommandsBusExecutedEvent;

            // Only the first enumerator that can show the add-new flow is used. If none qualifies,
            // the field stays null and no state handler is attached.
            _activeEnumerator = _asciiTransportsManager.Enumerators.FirstOrDefault(e => e.CanShowAddNew);
            if (_activeEnumerator != null)
            {
                // The async handler is started without the event awaiting it, so the event's
                // raiser does not wait for the listing to finish.
                _activeEnumerator.StateChanged += (s, e) => OnActiveEnumeratorStateChanged().SafeFireAndForget();
            }
        }

        public event EventHandler<ReaderInfo> ActiveReaderChanged;
        public event EventHandler<IReadOnlyList<ReaderInfo>> ReadersUpdated;

        public IReadOnlyList<ReaderInfo> Readers => _readers;

        public ReaderInfo ActiveReader { get; private set; }

        public async Task Connect(ReaderInfo readerInfo, bool internalConnect = false)
        {
            try
            {
                // With a reader already active, an internal connect never replaces it, and a
                // request for the same id does nothing. For example, with A active, Connect(B)
                // disconnects A and then connects B, while Connect(A) returns at once.
                if (ActiveReader != null)
                {
                    if (internalConnect || ActiveReader.Id == readerInfo.Id)
                    {
                        _logger.LogInformation(LoggingMessages.Information.csSkipAttemptToConnectToNewReader);
                        return;
                    }

                    await DisconnectActiveReader();
                    _logger.LogInformation(LoggingMessages.Information.csDisconnectActiveReaderBeforeConnectToNewReader);
                }

                // First throws if the id is not in the current transport list. The general catch
                // then logs that error and rethrows it.
                var transport = _asciiTransports.First(t => t.Id == readerInfo.Id);
                await ConnectToTransport(transport);
            }
            catch (Exception e) when (e.Message.Contains(DisabledBluetoothiOSDeviceMarker) || e.Message.Contains(DisabledBluetoothAndroidDeviceMarker) || e.GetType().FullName.Contains(AndroidBluetoothCommonErrorType))
            {
                throw;
            }
            catch (Exception e)
            {
                // Failures of internal connects are rethrown without logging.
                if (!internalConnect)
                {
                    _logger.LogError(e, LoggingMessages.Warning.csUnableToConnectToSpecifiedReader, readerInfo.Id);
                }

                throw;
            }
        }

        public async Task DisconnectActiveReader()
        {
            if (ActiveReader == null)
            {
                return;
            }

            // Declared outside the try so that the finally block can still close the transport
            // when the sleep call throws.
            IAsciiTransport activeTransport = null;

            try
            {
                // The transport is found by its Connected state in the list, not taken from
                // _activeTransport.
                activeTransport = _asciiTransports.FirstOrDefault(t => t.State == ConnectionState.Connected);

                // Sleep is sent while the link is still open. If it fails, the error is only
                // logged and the teardown below still runs.
                await _readerSleepService.SleepAsync();
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csConnectionProcessorHasBeenThrownExceptionDuringDisconnecting, ActiveReader?.Id);
            }
            finally
            {
                activeTransport?.Disconnect();

                _readerCommander.ReleaseCommander();
                // ActiveReader is cleared before the event is raised, so handlers receive null.
                ActiveReader = null;

                _commandsBus.SendCommand(enCommand.DisconnectReader);
                ActiveReaderChanged?.Invoke(this, ActiveReader);
                _notificationsService.ShowNotificationReaderIsDisconnected();
                // Detaching the handler stops the released transport from driving
                // ProcessReaderLostConnection.
                if (_activeTransport != null)
                {
                    _activeTransport.StateChanged -= OnActiveTransportStateChanged;
                }
                _activeTransport = null;
            }
        }

        /// <summary>
        /// Called from OnActiveTransportStateChanged with the transport's connection, which may be
        /// null. It runs the same teardown as a disconnect, but sends no sleep and shows a
        /// different notification.
        /// </summary>
        public void ProcessReaderLostConnection(IAsciiConnection connection)
        {
            // Logged before ActiveReader is cleared, so the lost reader still appears in the
            // entry.
            _logger.LogWarning(LoggingMessages.Warning.csReaderConnectionLost, ActiveReader);

            connection?.Dispose();

            _readerCommander.ReleaseCommander();
            ActiveReader = null;

            _commandsBus.SendCommand(enCommand.DisconnectReader);
            ActiveReaderChanged?.Invoke(this, ActiveReader);
            _notificationsService.ShowNotificationReaderConnectionLost();
        }

        public void InitializeNewConnection()
        {
            // Opens the enumerator's add-new flow. Any new transports are picked up by
            // OnActiveEnumeratorStateChanged when enumeration succeeds.
            _activeEnumerator.ShowAddNew();
        }

        /// <summary>
        /// Starts the retry countdown at RefreshReadersAttempts.
        /// </summary>
        public Task RefreshReaders() => RefreshReaders(RefreshReadersAttempts);

        private async Task RefreshReaders(int attemptsLeft)
        {
            try
            {
                // Both lists are replaced as a whole on each successful listing.
                _asciiTransports = (await _activeEnumerator.ListAsciiTransportsAsync()).ToList();
                _readers = _asciiTransports
                           .Where(at => IsSupportedReaderType(at.DisplayName))
                           .Select(at => at.ToReaderInfo())
                           .ToList();

                // ActiveReader is re-derived from whichever transport is Connected, even one
                // connected outside Connect. ActiveReaderChanged is not raised here.
                RefreshActiveReader();

                ReadersUpdated?.Invoke(this, _readers);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, LoggingMessages.Warning.csErrorDuringReadersListRefreshing);
                // Pre-decrement with 3 attempts: the first failure leaves 2 and retries, the
                // second leaves 1 and retries, the third reaches 0 and stops. The exception is not
                // rethrown, so the returned task completes normally.
                if (--attemptsLeft > 0)
                {
                    await Task.Delay(RefreshReadersRetryDelay);
                    await RefreshReaders(attemptsLeft);
                }
            }
        }

        private void RefreshActiveReader()
        {
            // Null when no transport is Connected, which clears ActiveReader.
            var connectedTransports = _asciiTransports.ToList().FirstOrDefault(at => at.State == ConnectionState.Connected);

            ActiveReader = connectedTransports?.ToReaderInfo();
        }

        private async Task ConnectToTransport(IAsciiTransport transport)
        {
            try
            {
                // ActiveReader is refreshed only after the connect call returns, so it reflects
                // the newly Connected transport. The commander is given the connection before the
                // settings are initialized.
                var connection = await transport.ConnectAsync();

                RefreshActiveReader();

                _readerCommander.InitCommander(connection);

                await _readerSettingsManager.InitSettingsAfterConnectAsync();

                // The firmware version is cached in _readerConfiguration. The reader is queried
                // only when both ActiveReader and the cache lack a version, so a later connect
                // that already has a cached value reuses it without asking the reader.
                if (ActiveReader != null && string.IsNullOrEmpty(ActiveReader.FirmwareVersion))
                {
                    if (string.IsNullOrEmpty(_readerConfiguration.FirmwareVersion))
                    {
                        var firmwareVersion = await _readerSettingsManager.GetFirmwareVersion();
                        _readerConfiguration.FirmwareVersion = firmwareVersion;
                    }

                    ActiveReader.FirmwareVersion = _readerConfiguration.FirmwareVersion;
                }

                ActiveReaderChanged?.Invoke(this, ActiveReader);
                _commandsBus.SendCommand(enCommand.ConnectReader, ActiveReader);
                _notificationsService.ShowNotificationReaderIsConnected();
                // Subscription happens last. If an earlier step throws, _activeTransport is left
                // unchanged and no handler is attached.
                _activeTransport = transport;
                _activeTransport.StateChanged += OnActiveTransportStateChanged;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void OnActiveTransportStateChanged(object sender, TransportStateChangedEventArgs e)
        {
            // Only Lost and Failed start the lost-connection path. Every other state is ignored.
            if (e.Transport.State == ConnectionState.Lost || e.Transport.State == ConnectionState.Failed)
            {
                ProcessReaderLostConnection(e.Transport.Connection);
            }
        }

        private bool IsSupportedReaderType(string displayName)
        {
            if (string.IsNullOrWhiteSpace(displayName))
            {
                return false;
            }

            // A display name passes if it contains the decimal value of any ReaderType member. For
            // example, with a member whose value is 1, any name containing "1" matches.
            return Enum.GetValues(typeof(Enums.ReaderType))
                        .OfType<Enums.ReaderType>()
                       .Any(e => displayName.Contains(((int)e).ToString()));
        }

        private async Task OnActiveEnumeratorStateChanged()
        {
            // Only the transport list is updated here. _readers and ActiveReader stay as they
            // were, and ReadersUpdated is not raised.
            if (_activeEnumerator.State == EnumerationState.Succeeded)
            {
                _asciiTransports = (await _activeEnumerator.ListAsciiTransportsAsync()).ToList();
            }
        }

        private void OnCommandsBusExecutedEvent(enCommand command, object param = null)
        {
            // Radio activation is handled as a disconnect, but without sending sleep or closing
            // the transport.
            if (command == enCommand.ActivateReaderRadio)
            {
                ActiveReader = null;
                _readerCommander.ReleaseCommander();
                _commandsBus.SendCommand(enCommand.DisconnectReader);
                ActiveReaderChanged?.Invoke(this, ActiveReader);
                _notificationsService.ShowNotificationReaderIsDisconnected();
                if (_activeTransport != null)
                {
                    _activeTransport.StateChanged -= OnActiveTransportStateChanged;
                }
                _activeTransport = null;
            }
        }
    }
}
