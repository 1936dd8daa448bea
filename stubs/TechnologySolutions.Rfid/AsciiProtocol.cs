// Stand-in for the TSL ASCII 2 SDK (not served here): TechnologySolutions.Rfid.AsciiProtocol, the commander that sends
// commands to the reader and hands each response line to its responders (logger, the command in progress, switch, ...).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;
using TechnologySolutions.Rfid.Simulation;

namespace TechnologySolutions.Rfid.AsciiProtocol
{
    public enum TriState { NotSpecified, Yes, No }
    public enum QuerySession { S0, S1, S2, S3 }
    public enum QueryTarget { A, TargetA = A }
    public enum QuerySelect { All }
    public enum SelectTarget { S0, S1, S2, S3, SL }
    public enum SelectAction { A, CurrentFlagA = A }
    public enum Databank { ElectronicProductCode = 1, TransponderIdentifier = 2, Epc = ElectronicProductCode, Tid = TransponderIdentifier }
    public enum SwitchAction { None, Inventory, ToggleReadModifyWrite }
    public enum SwitchState { Off, On }
    public enum BuzzerTone { Two }
    public enum AlertDuration { FourSec }
    public enum ErrorCode { Success = 0, Error = 1, NoTransponders = 5 }
    public enum TransponderBackscatterErrorCode { ExceededTransponderMemory = 3, MemoryLocked = 4 }
    public enum TransponderAccessErrorCode { }

    /// <summary>The serial connection to a reader (here: to the simulated reader).</summary>
    public interface IAsciiSerialTransport : IAsciiConnection { }

    public interface IAsciiCommandResponder
    {
        /// <summary>Returns true when the line was handled and should go to no further responder.</summary>
        bool ProcessReceivedLine(AsciiResponseLine line);
    }

    public class AsciiResponseLine
    {
        public AsciiResponseLine(string fullLine)
        {
            FullLine = fullLine;
            var colon = fullLine.IndexOf(':');
            Header = colon < 0 ? fullLine : fullLine.Substring(0, colon);
            Value = colon < 0 ? "" : fullLine.Substring(colon + 1).Trim();
        }

        public string Header { get; }
        public string Value { get; }
        public string FullLine { get; }
    }

    public class AsciiCommander : IDisposable
    {
        private readonly List<IAsciiCommandResponder> _responders = new List<IAsciiCommandResponder>();
        private SimulatedConnection _connection;
        private AsciiCommandBase _current;

        public bool IsConnected => _connection?.IsOpen == true;
        public bool IsInCommand => _current != null;

        public void AddResponder(IAsciiCommandResponder responder) { lock (_responders) _responders.Add(responder); }
        public void RemoveResponder(IAsciiCommandResponder responder) { lock (_responders) _responders.Remove(responder); }
        public void ClearResponders() { lock (_responders) _responders.Clear(); }

        /// <summary>Adds the responder that hands lines to the command being executed.</summary>
        public void AddSynchronousResponder() => AddResponder(new SynchronousResponder(this));

        public bool Connect(IAsciiSerialTransport transport)
        {
            // Only a SimulatedConnection connects in this stub; any other transport leaves
            // _connection null and IsConnected false, whereas the SDK's commander sends and
            // receives through whichever transport it is given.
            _connection = transport as SimulatedConnection;
            if (IsConnected) SimulatedReader.Attach(this);
            return IsConnected;
        }

        public void Disconnect()
        {
            SimulatedReader.Detach(this);
            _connection = null;
        }

        public void Dispose() => Disconnect();

        public Task<TCommand> ExecuteAsync<TCommand>(TCommand command) where TCommand : AsciiCommandBase
        {
            lock (SimulatedReader.Sync)
            {
                _current = command;
                command.Begin();
                try
                {
                    if (IsConnected) SimulatedReader.Execute(command);
                }
                finally
                {
                    command.End();
                    _current = null;
                }
            }
            return Task.FromResult(command);
        }

        internal void Receive(string text)
        {
            var line = new AsciiResponseLine(text);
            IAsciiCommandResponder[] responders;
            lock (_responders) responders = _responders.ToArray();
            foreach (var responder in responders)
            {
                if (responder.ProcessReceivedLine(line)) break;
            }
        }

        private class SynchronousResponder : IAsciiCommandResponder
        {
            private readonly AsciiCommander _commander;
            public SynchronousResponder(AsciiCommander commander) => _commander = commander;
            public bool ProcessReceivedLine(AsciiResponseLine line) => _commander._current?.ProcessLine(line) == true;
        }
    }

    public class LoggerResponder : IAsciiCommandResponder
    {
        public event Action<string> LoggerMethod;

        public bool ProcessReceivedLine(AsciiResponseLine line)
        {
            LoggerMethod?.Invoke(line.FullLine);
            return false;
        }
    }

    public class SwitchStateEventArgs : EventArgs
    {
        public SwitchStateEventArgs(SwitchState state) => State = state;
        public SwitchState State { get; }
    }

    /// <summary>Raises SwitchStateChanged for the asynchronous "SW: on|off" lines of the reader's trigger.</summary>
    public class SwitchAsynchronousResponder : IAsciiCommandResponder
    {
        public event EventHandler<SwitchStateEventArgs> SwitchStateChanged;

        public bool ProcessReceivedLine(AsciiResponseLine line)
        {
            if (line.Header != "SW") return false;
            SwitchStateChanged?.Invoke(this, new SwitchStateEventArgs(line.Value == "on" ? SwitchState.On : SwitchState.Off));
            return true;
        }
    }

    public class TransponderData
    {
        public string Epc { get; set; }
        public int? Rssi { get; set; }
        public string ReadData { get; set; }
        public int? WordsWritten { get; set; }
        public bool IsLockSuccess { get; set; }
        public TransponderAccessErrorCode? TransponderAccessErrorCode { get; }
        public TransponderBackscatterErrorCode? TransponderBackscatterErrorCode { get; set; }
    }

    public class TransponderDataEventArgs : EventArgs
    {
        public TransponderDataEventArgs(TransponderData transponder) => Transponder = transponder;
        public TransponderData Transponder { get; }
    }

    /// <summary>Output power limits of the connected device.</summary>
    public class LibraryConfiguration
    {
        public static LibraryConfiguration Current { get; set; } = new LibraryConfiguration();

        public int MinimumOutputPower { get; } = 10;
        public int MaximumOutputPower { get; } = 29;

        public static LibraryConfiguration ConfigurationForDevice(string serialNumber, Version firmwareVersion) => new LibraryConfiguration();
    }

    public static class ParameterExtensions
    {
        /// <summary>Parses a response value (e.g. the "005" of "ER:005") as the given enum.</summary>
        public static T ParseParameterAs<T>(this string value) where T : struct => Enum.Parse<T>(value.Trim(), true);

        public static string Description(this Enum value) => Regex.Replace(value.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}
