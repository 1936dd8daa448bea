/*
 * Configures what the reader's hardware trigger does on a single press, and turns its asynchronous
 * switch reports into application commands and events. The SwitchAsynchronousResponder is wired to
 * OnSwitchStateChanged in the constructor, but it receives reports only after
 * AddSwitchResponderToCommander registers it with the commander, which must also implement
 * IResponder. The setup, disable and restore methods each send one SwitchActionCommand.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Reader.Interfaces;
using System;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using JaltaLio.Mobile.Application.Core.Enums;


namespace JaltaLio.Mobile.Reader.Services
{
    public class ReaderTriggerActionManager : IReaderTriggerActionManager
    {
        private readonly IReaderCommander _readerCommander;
        private readonly ICommandsBus _commandBus;

        private readonly SwitchAsynchronousResponder _switchResponder;

        public event EventHandler TriggerPressed;
        public event EventHandler TriggerReleased;

        public ReaderTriggerActionManager(IReaderCommander readerCommander, ICommandsBus commandBus)
        {
            _switchResponder = new SwitchAsynchronousResponder();
            _switchResponder.SwitchStateChanged += OnSwitchStateChanged;

            _readerCommander = readerCommander;
            _commandBus = commandBus;
        }

        public void AddSwitchResponderToCommander()
        {
            (_readerCommander as IResponder).AddResponder(_switchResponder);
        }

        /// <summary>
        /// Asynchronous reporting stays on, so trigger presses still reach OnSwitchStateChanged
        /// while the single press starts an inventory.
        /// </summary>
        public async Task SetupInventoryTriggerAction()
        {
            var command = new SwitchActionCommand
            {
                AsynchronousReportingEnabled = TriState.Yes,
                SinglePressAction = SwitchAction.Inventory
            };
            await _readerCommander.ExecuteAsync(command);
            var success = command.Response;
        }

        public Task SetupReadTriggerAction()
        {
            var command = new SwitchActionCommand
            {
                AsynchronousReportingEnabled = TriState.Yes,
                SinglePressAction = SwitchAction.ToggleReadModifyWrite
            };
            return _readerCommander.ExecuteAsync(command);
        }

        /// <summary>
        /// Search reuses the inventory trigger configuration unchanged.
        /// </summary>
        public Task SetupSearchTriggerAction()
        {
            return SetupInventoryTriggerAction();
        }

        public async Task DisableTriggerAction()
        {
            var command = new SwitchActionCommand
            {
                AsynchronousReportingEnabled = TriState.Yes,
                ReadParameters = true, // Read parameters to force command transmission on changes
                SinglePressAction = SwitchAction.None,
                DoublePressAction = SwitchAction.None
            };
            await _readerCommander.ExecuteAsync(command);
            var success = command.Response;
        }

        /// <summary>
        /// Resets the switch action parameters to the reader's defaults and reads them back;
        /// asynchronous reporting is not set explicitly here.
        /// </summary>
        public async Task RestoreDefaultTriggerAction()
        {
            var command = new SwitchActionCommand
            {
                ResetParameters = true,
                ReadParameters = true
            };
            await _readerCommander.ExecuteAsync(command);
            var success = command.Response;
        }

        /// <summary>
        /// Forwards press and release to the command bus before raising the matching event, passing
        /// null as the event args; any other switch state is ignored.
        /// </summary>
        private void OnSwitchStateChanged(object sender, SwitchStateEventArgs e)
        {
            if (e.State == SwitchState.On)
            {
                _commandBus.SendCommand(enCommand.TriggerPress);
                    TriggerPressed?.Invoke(this, null);
            }
            else if (e.State == SwitchState.Off)
            {
                _commandBus.SendCommand(enCommand.TriggerRelease);
                TriggerReleased?.Invoke(this, null);
            }
        }
    }
}
