/*
 * Drives RFID tag reading on the active reader and republishes each transponder it receives
 * through EpcReceived, either as an EPC alone or as an EPC with data read from the TID bank.
 * StartScanEpcs subscribes to configuration changes, creates a one-shot timer and builds a reader
 * command from the configured power, session and TID setting; StopScanEpcs undoes those steps. The
 * fields track one inventory command and one read command at a time. Each rebuild first calls
 * ResetCommand to detach the previous command's responder and handler, then registers a new
 * command with the commander and executes it. Session changes rebuild at once, power changes are
 * debounced through the timer, and ReadTidByEpcAsync rebuilds the inventory command in its finally
 * block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using TechnologySolutions.Rfid;
using TechnologySolutions.Rfid.AsciiOperations;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using Timer = System.Timers.Timer;

namespace JaltaLio.Mobile.Reader.Services
{
    public class ReaderEpcReadingService : IReaderEpcReadingService
    {
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IReaderTriggerActionManager _readerTriggerActionManager;

        private readonly IReaderConfiguration _readerConfiguration;
        private readonly IReaderCommander _readerCommander;
        private readonly ILogService _logService;

        private ServiceState _serviceState = ServiceState.Inactive;
        /// <summary>
        /// Floor for output power when reading the TID bank: a configured power of 15 is sent as
        /// 20, while 25 is sent unchanged.
        /// </summary>
        private const int _minimumPowerToReadInBulk = 20;
        /// <summary>
        /// Created on each start and disposed on stop; OnReaderConfigurationChanged restarts it on
        /// every OutputPower change.
        /// </summary>
        private Timer _changePowerTimer;
        private InventoryCommand _inventoryCommand;
        private ReadTransponderCommand _readTransponderCommand;
        /// <summary>
        /// Selects which inventory variant CreateInventoryCommand builds; StartScanEpcs sets it
        /// before any rebuild.
        /// </summary>
        private InventoryCommandMode _inventoryMode;

        public event EventHandler<TransponderArgs> EpcReceived;

        public ReaderEpcReadingService(IReaderConfiguration readerConfiguration,
            IReaderCommander readerCommander,
            ITagReaderManager tagReaderManager,
            IReaderTriggerActionManager readerTriggerActionManager,
            ILogService logService)
        {
            _readerConfiguration = readerConfiguration;
            _readerCommander = readerCommander;
            _tagReaderManager = tagReaderManager;
            _readerTriggerActionManager = readerTriggerActionManager;
            _logService = logService;
        }

        public async Task StartScanEpcs(InventoryCommandMode inventoryMode)
        {
            // A second start while already active only switches the inventory mode and rebuilds
            // the command, so the event subscription and timer from the first start are not
            // attached a second time.
            if (_serviceState == ServiceState.Active)
            {
                _inventoryMode = inventoryMode;
                await ResetInventoryCommand();
                return;
            }

            if (_serviceState == ServiceState.Inactive)
            {
                _readerConfiguration.PropertyChanged += OnReaderConfigurationChanged;
                // With AutoReset false the timer fires once, 500 ms after its most recent Start.
                _changePowerTimer = new Timer(500) {AutoReset = false};
                _changePowerTimer.Elapsed += OnChangePowerTimerElapsed;

                // Without an active reader no trigger action or command is set up, yet the state
                // still becomes Active, so a later start call takes the mode-switch path above.
                if (_tagReaderManager.ActiveReader != null)
                {
                    _inventoryMode = inventoryMode;
                    // StopScanEpcs reverts this with RestoreDefaultTriggerAction when a reader is
                    // still active.
                    await _readerTriggerActionManager.SetupInventoryTriggerAction();
                    await ResetInventoryCommand();
                }

                _serviceState = ServiceState.Active;
            }
        }

        public async Task StopScanEpcs()
        {
            // Removing a handler that was never added is a no-op for C# events, so stopping while
            // inactive does not throw here.
            _readerConfiguration.PropertyChanged -= OnReaderConfigurationChanged;
            if (_changePowerTimer != null)
            {
                _changePowerTimer.Elapsed -= OnChangePowerTimerElapsed;
                _changePowerTimer.Dispose();
            }

            // Detaching the responders and handlers stops further transponders from reaching
            // EpcReceived after the service stops.
            ResetCommand();

            if (_tagReaderManager.ActiveReader != null)
            {
                await _readerTriggerActionManager.RestoreDefaultTriggerAction();
            }

            _serviceState = ServiceState.Inactive;
        }

        /// <summary>
        /// Unregisters the current inventory and read commands from the commander and unhooks their
        /// handlers; the fields still hold the old command objects afterwards.
        /// </summary>
        private void ResetCommand()
        {
            if (_inventoryCommand != null)
            {
                (_readerCommander as IResponder).RemoveResponder(_inventoryCommand.Responder);
                _inventoryCommand.TransponderReceived -= OnTransponderReceived;
            }

            if (_readTransponderCommand != null)
            {
                (_readerCommander as IResponder).RemoveResponder(_readTransponderCommand.Responder);
                _readTransponderCommand.TransponderReceived -= OnTransponderReceivedByTid;
            }
        }

        /// <summary>
        /// Reads the TID of one tag identified by its EPC: the query and select both filter on that
        /// EPC in the EPC bank at offset 0, and the TID bank data comes back through
        /// OnTransponderReceivedByTid together with the EPC.
        /// </summary>
        public async Task ReadTidByEpcAsync(string epc)
        {
            try
            {
                // The inventory responder is removed first, so transponders from this read are
                // reported only through the TID handler.
                ResetCommand();
                _readTransponderCommand = new ReadTransponderCommand();
                _readTransponderCommand.ApplyQuery(TagFilter.ForEpc(epc));
                _readTransponderCommand.ApplyReport(TagFields.Tid);
                _readTransponderCommand.ApplySelect(TagFilter.ForEpc(epc));
                _readTransponderCommand.SelectBank = Databank.ElectronicProductCode;
                _readTransponderCommand.Offset = 0;
                _readTransponderCommand.Length = 6;
                _readTransponderCommand.OutputPower = _readerConfiguration.OutputPower;
                _readTransponderCommand.Bank = Databank.TransponderIdentifier;
                _readTransponderCommand.TransponderReceived += OnTransponderReceivedByTid;
                (_readerCommander as IResponder).AddResponder(_readTransponderCommand.Responder);

                await _readerCommander.ExecuteAsync(_readTransponderCommand);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the caller's task completes normally.
                _logService.LogError(e, e.Message, nameof(ReadTidByEpcAsync));
            }
            finally
            {
                // Runs after both success and failure and puts the regular inventory command back
                // in place using the current configuration.
                await ResetInventoryCommand();
            }
        }

        /// <summary>
        /// Repeatedly reads the TID bank of tags in range until cancellation is requested, waiting
        /// delay between reads.
        /// </summary>
        public async Task StartReadingTidAsync(CancellationToken cancellationToken, TimeSpan delay)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    ResetCommand();
                    // Unlike the commands built in CreateInventoryCommand, TakeNoAction is false
                    // here, so each ExecuteAsync performs a read. The session comes from the
                    // configuration, and power is floored at _minimumPowerToReadInBulk.
                    _readTransponderCommand = new ReadTransponderCommand
                    {
                        TakeNoAction = false,
                        ReadParameters = true,
                        ResetParameters = true,
                        Length = 6,
                        OutputPower = _readerConfiguration.OutputPower < _minimumPowerToReadInBulk
                            ? _minimumPowerToReadInBulk
                            : _readerConfiguration.OutputPower,
                        QuerySession = (QuerySession)_readerConfiguration.SessionMode,
                        QueryTarget = QueryTarget.TargetA,
                        SelectAction = SelectAction.CurrentFlagA,
                        Bank = Databank.TransponderIdentifier
                    };

                    _readTransponderCommand.TransponderReceived += OnTransponderReceivedByTid;
                    (_readerCommander as IResponder).AddResponder(_readTransponderCommand.Responder);

                    await _readerCommander.ExecuteAsync(_readTransponderCommand);
                    // The delay does not take the token, so cancellation is noticed only after the
                    // delay ends and the loop condition runs again. A negative delay other than -1
                    // ms throws, which ends the loop through the catch.
                    await Task.Delay(delay);
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the loop and is logged at debug level only; this method does
                // not rebuild the inventory command.
                _logService.LogDebug(ex.Message, nameof(StartReadingTidAsync));
            }
        }

        /// <summary>
        /// Builds and executes the command used for bulk reading. withTid selects a TID-reading
        /// command; otherwise _inventoryMode picks one of four inventory variants.
        /// </summary>
        private Task CreateInventoryCommand(int outputPower, int session, bool withTid = false)
        {
            ResetCommand();

            _logService.LogDebug($"{_inventoryMode} withTid:{withTid}, session:{session}", nameof(CreateInventoryCommand));

            // This branch takes power from the configuration, floored at 20, rather than from
            // outputPower. For a configured power of 12, outputPower would be 12 but the command
            // sends 20.
            if (withTid)
            {
                _readTransponderCommand = new ReadTransponderCommand
                {
                    TakeNoAction = true,
                    ReadParameters = true,
                    ResetParameters = true,
                    Length = 6,
                    OutputPower = _readerConfiguration.OutputPower < _minimumPowerToReadInBulk
                        ? _minimumPowerToReadInBulk
                        : _readerConfiguration.OutputPower,
                    QuerySession = (QuerySession)session,
                    QueryTarget = QueryTarget.TargetA,
                    SelectAction = SelectAction.CurrentFlagA,
                    Bank = Databank.TransponderIdentifier
                };
                _readTransponderCommand.TransponderReceived += OnTransponderReceivedByTid;
                (_readerCommander as IResponder).AddResponder(_readTransponderCommand.Responder);

                _logService.LogDebug($"CommandLine:{_readTransponderCommand.CommandLine()}", nameof(CreateInventoryCommand));

                return _readerCommander.ExecuteAsync(_readTransponderCommand);
            }
            switch (_inventoryMode)
            {
                // Standard Inventory
                case InventoryCommandMode.Standard:
                    // The same session integer is cast to both the select target and the query
                    // session.
                    _inventoryCommand = new InventoryCommand()
                    {
                        OutputPower = outputPower,
                        SelectTarget = (SelectTarget) session,
                        QuerySelect = QuerySelect.All,
                        QuerySession = (QuerySession)session,
                        QueryTarget = QueryTarget.TargetA
                    };
                    break;
                // Quick Config Inventory
                case InventoryCommandMode.LotsOfTags:

                    // Built through the TagFilter fluent builder, which expects many tags and also
                    // reports RSSI.
                    _inventoryCommand = TagFilter
                        .All()
                        .ExpectMany()
                        .AtPower(outputPower)
                        .ForInventory()
                        .UseSession(session)
                        .Report(TagFields.Rssi)
                        .ToInventory();
                    break;
                // Force Inventory with Tag Focus
                case InventoryCommandMode.TagFocus:

                    // Tag focus uses the SL select target and ignores the session argument.
                    _inventoryCommand = new InventoryCommand()
                    {
                        OutputPower = outputPower,
                        TagFocus = TriState.Yes,
                        SelectTarget = SelectTarget.SL,
                        QueryTarget = QueryTarget.TargetA
                    };
                    break;
                // Force Inventory without Tag Focus
                case InventoryCommandMode.InventoryOnly:

                    // Inventory-only mode uses the session only for the select target.
                    _inventoryCommand = new InventoryCommand()
                    {
                        OutputPower = outputPower,
                        SelectTarget = (SelectTarget)session,
                        InventoryOnly = TriState.Yes
                    };
                    break;
                default:
                    // CreateInventoryCommand is not async, so this throws from the call itself
                    // instead of through the returned Task.
                    throw new ArgumentException("Unknown InventoryMode value");
            }

            _inventoryCommand.ResetParameters = true;
            _inventoryCommand.TransponderReceived += OnTransponderReceived;
            (_readerCommander as IResponder).AddResponder(_inventoryCommand.Responder);
            // With TakeNoAction and ReadParameters set, executing sends the settings without
            // running an inventory immediately. The responder registered above keeps receiving
            // transponders that are reported later.
            _inventoryCommand.TakeNoAction = true;
            _inventoryCommand.ReadParameters = true;

            _logService.LogDebug($"CommandLine:{_inventoryCommand.CommandLine()}, {_inventoryCommand.CommandName}", nameof(CreateInventoryCommand));
            return _readerCommander.ExecuteAsync(_inventoryCommand);
        }

        private void OnTransponderReceived(object sender, TransponderDataEventArgs e)
        {
            // Inventory results carry only the EPC.
            EpcReceived?.Invoke(this, new TransponderArgs(e.Transponder.Epc));
        }

        private void OnTransponderReceivedByTid(object sender, TransponderDataEventArgs e)
        {
            // ReadData holds the TID bank contents read together with the EPC.
            EpcReceived?.Invoke(this, new TransponderArgs(e.Transponder.Epc, e.Transponder.ReadData));
        }

        private async void OnReaderConfigurationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Configuration changes are ignored until a first inventory command has been built.
            if (_inventoryCommand == null) return;

            if (e.PropertyName == nameof(IReaderConfiguration.SessionMode))
            {
                // A session change rebuilds the command immediately.
                await ResetInventoryCommand();
            }
            else if (e.PropertyName == nameof(IReaderConfiguration.OutputPower))
            {
                try
                {
                    // Stop followed by Start restarts the 500 ms countdown, so only the last power
                    // change in a burst leads to a rebuild.
                    _changePowerTimer.Stop();
                    _changePowerTimer.Start();
                }
                catch (ObjectDisposedException ex)
                {
                    // After deactivating the plugin service
                    // the timer continues to receive event messages
                    _readerConfiguration.PropertyChanged -= OnReaderConfigurationChanged;
                    _logService.LogError(ex, LoggingMessages.Error.csDisposeErrorInScanService, nameof(OnReaderConfigurationChanged));
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread after the debounce. Errors are logged here because an
        /// exception escaping an async void handler would not reach any caller.
        /// </summary>
        private async void OnChangePowerTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                await ResetInventoryCommand();
            }
            catch (Exception ex)
            {
                _logService.LogError(ex, ex.Message, nameof(OnChangePowerTimerElapsed));
            }
        }

        /// <summary>
        /// Single rebuild path: power, session and the TID flag are read from the configuration at
        /// call time, so each rebuild reflects the latest settings.
        /// </summary>
        private Task ResetInventoryCommand()
        {
            return CreateInventoryCommand(_readerConfiguration.OutputPower, _readerConfiguration.SessionMode, _readerConfiguration.IsTidReadable);
        }
    }
}
