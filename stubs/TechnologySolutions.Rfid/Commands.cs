// Stand-in for the TSL ASCII 2 SDK (not served here): TechnologySolutions.Rfid.AsciiProtocol.Commands, the commands as
// parameter sets; the simulated reader answers them and their Response and Transponders are filled from its lines.
using System;
using System.Collections.Generic;
using TechnologySolutions.Rfid.AsciiOperations;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace TechnologySolutions.Rfid.AsciiProtocol.Parameters
{
    /// <summary>The select parameters that pick the tags a command acts on (bit offset and length in the bank).</summary>
    public interface ISelectParameters
    {
        Databank? SelectBank { get; set; }
        string SelectData { get; set; }
        int? SelectOffset { get; set; }
        int? SelectLength { get; set; }
    }
}

namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    public class AsciiCommandResponse
    {
        public bool IsSuccessful { get; internal set; }
        public string ErrorCode { get; internal set; }
        public List<AsciiResponseLine> Lines { get; } = new List<AsciiResponseLine>();
    }

    public abstract class AsciiCommandBase
    {
        private bool _executing;

        protected AsciiCommandBase(string commandName) => CommandName = commandName;

        public string CommandName { get; }
        public bool IsIndexedCommand { get; set; }
        public bool IsLibraryCommand { get; set; }
        public TimeSpan MaxSynchronousWait { get; set; } = TimeSpan.FromSeconds(5);
        public AsciiCommandResponse Response { get; private set; }

        public virtual string CommandLine() => CommandName;

        internal void Begin()
        {
            Response = new AsciiCommandResponse();
            _executing = true;
        }

        internal void End() => _executing = false;

        /// <summary>Takes the lines of this command's response until OK or ER.</summary>
        internal bool ProcessLine(AsciiResponseLine line)
        {
            if (!_executing) return false;
            Response.Lines.Add(line);
            if (line.Header == "OK" || line.Header == "ER")
            {
                Response.IsSuccessful = line.Header == "OK";
                Response.ErrorCode = line.Header == "ER" ? line.Value : null;
                _executing = false;
            }
            OnLine(line);
            return true;
        }

        protected virtual void OnLine(AsciiResponseLine line) { }
    }

    public abstract class ActionCommandBase : AsciiCommandBase
    {
        protected ActionCommandBase(string commandName) : base(commandName) { }

        public bool ResetParameters { get; set; }
        public bool TakeNoAction { get; set; }
        public bool ReadParameters { get; set; }

        public override string CommandLine() =>
            CommandName + (ResetParameters ? " -x" : "") + (TakeNoAction ? " -n" : "") + (ReadParameters ? " -p" : "");
    }

    public abstract class TranspondersCommandBase : ActionCommandBase, ISelectParameters
    {
        private readonly TransponderResponder _responder;

        protected TranspondersCommandBase(string commandName) : base(commandName) => _responder = new TransponderResponder(this);

        public int? OutputPower { get; set; }
        public QuerySession? QuerySession { get; set; }
        public QueryTarget? QueryTarget { get; set; }
        public QuerySelect? QuerySelect { get; set; }
        public SelectTarget? SelectTarget { get; set; }
        public SelectAction? SelectAction { get; set; }
        public Databank? SelectBank { get; set; }
        public string SelectData { get; set; }
        public int? SelectOffset { get; set; }
        public int? SelectLength { get; set; }

        /// <summary>The transponders of the synchronous response.</summary>
        public List<TransponderData> Transponders { get; } = new List<TransponderData>();

        /// <summary>Takes this command's transponder lines when they come asynchronously (trigger-driven).</summary>
        public IAsciiCommandResponder Responder => _responder;

        public event EventHandler<TransponderDataEventArgs> TransponderReceived;

        internal TagFields Report { get; set; } = TagFields.Epc;

        /// <summary>
        /// The line built here carries only the -x, -n and -p flags, the output power and the query
        /// session; the select, query target and command-specific parameters (bank, offset, length,
        /// data) are left out, whereas an ASCII protocol command line carries each parameter the
        /// command sets.
        /// </summary>
        public override string CommandLine() => base.CommandLine() + QueryParameters();

        /// <summary>The output power and query session, as the command line carries them.</summary>
        internal string QueryParameters() =>
            (OutputPower == null ? "" : $" -o {OutputPower}") + (QuerySession == null ? "" : $" -qs {QuerySession.ToString().ToLowerInvariant()}");

        public void ApplyQuery(TagFilter filter) => filter.ApplyQuery(this);
        public void ApplySelect(TagFilter filter) => filter.ApplySelect(this);
        public void ApplyReport(TagFields fields) => Report = fields;

        protected override void OnLine(AsciiResponseLine line) => _responder.Parse(line, true);

        internal void OnTransponder(TransponderData transponder, bool synchronous)
        {
            if (synchronous) Transponders.Add(transponder);
            TransponderReceived?.Invoke(this, new TransponderDataEventArgs(transponder));
        }

        private class TransponderResponder : IAsciiCommandResponder
        {
            private readonly TranspondersCommandBase _owner;
            private TransponderData _pending;

            public TransponderResponder(TranspondersCommandBase owner) => _owner = owner;

            public bool ProcessReceivedLine(AsciiResponseLine line) => Parse(line, false);

            internal bool Parse(AsciiResponseLine line, bool synchronous)
            {
                if (line.Header == "EP")
                {
                    Flush(synchronous);
                    _pending = new TransponderData { Epc = line.Value };
                    return true;
                }
                if (_pending == null) return false;
                switch (line.Header)
                {
                    case "RI": _pending.Rssi = int.Parse(line.Value); return true;
                    case "RD": _pending.ReadData = line.Value; return true;
                    case "WW": _pending.WordsWritten = int.Parse(line.Value); return true;
                    case "LS": _pending.IsLockSuccess = true; return true;
                    case "EB": _pending.TransponderBackscatterErrorCode = line.Value.ParseParameterAs<TransponderBackscatterErrorCode>(); return true;
                }
                Flush(synchronous);
                return false;
            }

            private void Flush(bool synchronous)
            {
                var transponder = _pending;
                _pending = null;
                if (transponder != null) _owner.OnTransponder(transponder, synchronous);
            }
        }
    }

    public class InventoryCommand : TranspondersCommandBase
    {
        public InventoryCommand() : base(".iv") { }

        public TriState TagFocus { get; set; }
        public TriState InventoryOnly { get; set; }
        public TriState FilterStrongest { get; set; }
        public TriState UseAlert { get; set; }
    }

    public class ReadTransponderCommand : TranspondersCommandBase
    {
        public ReadTransponderCommand() : base(".rd") { }

        public Databank Bank { get; set; } = Databank.Epc;
        public int Offset { get; set; }
        public int Length { get; set; }
    }

    public class WriteTransponderCommand : TranspondersCommandBase
    {
        public WriteTransponderCommand() : base(".wr") { }

        public Databank Bank { get; set; } = Databank.Epc;
        public int Offset { get; set; }
        public int Length { get; set; }
        public string Data { get; set; }
    }

    public class LockCommand : TranspondersCommandBase
    {
        public LockCommand() : base(".lo") { }
    }

    public class AbortCommand : AsciiCommandBase
    {
        public AbortCommand() : base(".ab") { }
    }

    public class SleepCommand : ActionCommandBase
    {
        public SleepCommand() : base(".sl") { }

        public TriState AutoReconnect { get; set; }
        public string BluetoothMacAddress { get; set; }
    }

    public class AlertCommand : ActionCommandBase
    {
        public AlertCommand() : base(".al") { }

        public TriState BuzzerEnabled { get; set; }
        public TriState VibrateEnabled { get; set; }
        public bool FindMe { get; set; }
        public BuzzerTone? BuzzerTone { get; set; }
        public AlertDuration? AlertDuration { get; set; }
    }

    public class BatteryStatusCommand : AsciiCommandBase
    {
        public BatteryStatusCommand() : base(".bl") { }

        public int BatteryLevel { get; set; }
    }

    public class VersionInformationCommand : AsciiCommandBase
    {
        public VersionInformationCommand() : base(".vr") { }

        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
    }

    public class ShowRegionCommand : ActionCommandBase
    {
        public ShowRegionCommand() : base(".sr") { }

        public int? MinimumOutputPower { get; set; }
        public int? MaximumOutputPower { get; set; }
    }

    public class SwitchActionCommand : ActionCommandBase
    {
        public SwitchActionCommand() : base(".sa") { }

        public TriState AsynchronousReportingEnabled { get; set; }
        public SwitchAction? SinglePressAction { get; set; }
        public SwitchAction? DoublePressAction { get; set; }
    }

    public class SwitchSinglePressCommand : AsciiCommandBase
    {
        public SwitchSinglePressCommand() : base(".ps") { }

        /// <summary>Seconds the trigger stays pressed unless an AbortCommand comes first.</summary>
        public int PressDuration { get; set; }
    }
}
