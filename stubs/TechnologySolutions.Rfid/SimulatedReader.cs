// Stand-in for the reader itself (a TSL 1128 handheld, not available here): it answers the commands of the SDK stand-in
// from the tags in its field, read from the JSON file named by JALTALIO_READER_TAGS (default: reader-tags.json beside the
// assembly; an array of { "epc", "tid", "rssi" }). Writes and locks change the tags in memory. The host presses and
// releases the trigger with PressTrigger/ReleaseTrigger; while it is held, the single-press action repeats every 250 ms.
// Each command is echoed as "CS: " and its command line, with the output power and query session it carries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace TechnologySolutions.Rfid.Simulation
{
    public class SimulatedTag
    {
        /// <summary>EPC bank words (CRC, PC, EPC...), as hex; 8 EPC words fit.</summary>
        private const int EpcBankWords = 10;
        private string _epcBank = "";

        public string Epc
        {
            get => _epcBank.Substring(8, Math.Min((Convert.ToInt32(Pc, 16) >> 11) * 4, _epcBank.Length - 8));
            set => _epcBank = "0000" + (value.Length / 4 << 11).ToString("X4") + value.ToUpperInvariant();
        }

        /// <summary>The PC word (EPC length in words in its top 5 bits).</summary>
        public string Pc => _epcBank.Substring(4, 4);

        public string Tid { get; set; } = "";
        /// <summary>
        /// Each tag keeps one fixed RSSI and reports it on every read, while a real reader measures
        /// it again for each response.
        /// </summary>
        public int Rssi { get; set; } = -50;
        public bool Locked { get; set; }

        /// <summary>
        /// Every bank other than TID maps to the EPC bank here, so reserved and user memory read as
        /// EPC memory; a Gen2 tag keeps these banks apart.
        /// </summary>
        internal string Bank(Databank bank) => bank == Databank.TransponderIdentifier ? Tid : _epcBank;

        internal string Read(Databank bank, int wordOffset, int words)
        {
            var memory = Bank(bank);
            var start = Math.Min(wordOffset * 4, memory.Length);
            return memory.Substring(start, Math.Min(words * 4, memory.Length - start));
        }

        internal TransponderBackscatterErrorCode? Write(Databank bank, int wordOffset, string data)
        {
            data = data.ToUpperInvariant().PadRight((data.Length + 3) / 4 * 4, '0');
            // Only the EPC bank accepts writes here; a write to any other bank, or any write after
            // a lock, fails as MemoryLocked, whatever state that bank is really in.
            if (Locked || bank != Databank.ElectronicProductCode) return TransponderBackscatterErrorCode.MemoryLocked;
            if (wordOffset * 4 + data.Length > EpcBankWords * 4) return TransponderBackscatterErrorCode.ExceededTransponderMemory;
            var memory = _epcBank.PadRight(wordOffset * 4 + data.Length, '0');
            _epcBank = memory.Substring(0, wordOffset * 4) + data + memory.Substring(wordOffset * 4 + data.Length);
            return null;
        }
    }

    public static class SimulatedReader
    {
        private const string TagsFileVariable = "JALTALIO_READER_TAGS";
        private const string DefaultTagsFile = "reader-tags.json";

        internal static readonly object Sync = new object();

        private static List<SimulatedTag> _tags;
        private static AsciiCommander _listener;
        private static TranspondersCommandBase _scan;
        private static bool _pressed;
        private static Timer _releaseTimer, _repeatTimer;
        private static TriState _buzzer = TriState.Yes, _vibrate = TriState.Yes, _autoReconnect = TriState.No, _asyncSwitch;
        private static SwitchAction _singlePress, _doublePress;

        static SimulatedReader() => ResetSwitch();

        /// <summary>
        /// These values are fixed: a real reader reports its own serial number, firmware, Bluetooth
        /// address and power range, and its battery level changes over time.
        /// </summary>
        public static string SerialNumber { get; } = "000123";
        public static string FirmwareVersion { get; } = "2.4.1";
        public static string BluetoothMacAddress { get; } = "00:07:80:00:01:23";
        public static int BatteryLevel { get; } = 87;
        public static int MinimumOutputPower { get; } = 10;
        public static int MaximumOutputPower { get; } = 29;

        /// <summary>The Bluetooth name, with the model number the app looks for.</summary>
        public static string Name => "1128-" + SerialNumber;

        /// <summary>The tags in the field (loaded on first use).</summary>
        public static List<SimulatedTag> Tags => _tags ??= Load();

        public static bool IsTriggerPressed => _pressed;

        /// <summary>Presses the trigger: "SW: on" (when reported) and the single-press action: the last inventory or read
        /// sent (e.g. with -n), else a plain inventory.</summary>
        public static void PressTrigger()
        {
            lock (Sync)
            {
                if (_pressed) return;
                _pressed = true;
                if (_asyncSwitch == TriState.Yes) Emit("SW: on");
                if (_singlePress != SwitchAction.None) RunTriggered(_scan ?? new InventoryCommand());
                _repeatTimer = new Timer(_ => { lock (Sync) if (_pressed && _singlePress != SwitchAction.None) RunTriggered(_scan ?? new InventoryCommand()); }, null, 250, 250);
            }
        }

        public static void ReleaseTrigger()
        {
            lock (Sync)
            {
                _releaseTimer?.Dispose();
                _releaseTimer = null;
                _repeatTimer?.Dispose();
                _repeatTimer = null;
                if (!_pressed) return;
                _pressed = false;
                if (_asyncSwitch == TriState.Yes) Emit("SW: off");
            }
        }

        internal static void Attach(AsciiCommander commander) { lock (Sync) _listener = commander; }

        internal static void Detach(AsciiCommander commander)
        {
            lock (Sync)
            {
                if (_listener == commander) _listener = null;
            }
        }

        internal static void Execute(AsciiCommandBase command)
        {
            Emit("CS: " + command.CommandLine());
            var read = (command as ActionCommandBase)?.ReadParameters == true;
            var act = (command as ActionCommandBase)?.TakeNoAction != true;
            switch (command)
            {
                case AlertCommand alert:
                    _buzzer = Keep(alert.BuzzerEnabled, _buzzer);
                    _vibrate = Keep(alert.VibrateEnabled, _vibrate);
                    if (read) Emit($"PR: -b {alert.BuzzerEnabled = _buzzer} -v {alert.VibrateEnabled = _vibrate}");
                    break;
                case SleepCommand sleep:
                    _autoReconnect = Keep(sleep.AutoReconnect, _autoReconnect);
                    if (read) Emit($"PR: -a {sleep.AutoReconnect = _autoReconnect} -m {sleep.BluetoothMacAddress = BluetoothMacAddress}");
                    break;
                case BatteryStatusCommand battery:
                    Emit($"BP: {battery.BatteryLevel = BatteryLevel}%");
                    break;
                case VersionInformationCommand version:
                    Emit("US: " + (version.SerialNumber = SerialNumber));
                    Emit("AF: " + (version.FirmwareVersion = FirmwareVersion));
                    break;
                case ShowRegionCommand region:
                    Emit($"PR: -min {region.MinimumOutputPower = MinimumOutputPower} -max {region.MaximumOutputPower = MaximumOutputPower}");
                    break;
                case SwitchActionCommand switchAction:
                    if (switchAction.ResetParameters) ResetSwitch();
                    _asyncSwitch = Keep(switchAction.AsynchronousReportingEnabled, _asyncSwitch);
                    _singlePress = switchAction.SinglePressAction ?? _singlePress;
                    _doublePress = switchAction.DoublePressAction ?? _doublePress;
                    if (read)
                    {
                        switchAction.AsynchronousReportingEnabled = _asyncSwitch;
                        switchAction.SinglePressAction = _singlePress;
                        switchAction.DoublePressAction = _doublePress;
                        Emit($"PR: -asr {_asyncSwitch} -s {_singlePress} -d {_doublePress}");
                    }
                    break;
                case SwitchSinglePressCommand singlePress:
                    Emit("OK:");
                    PressTrigger();
                    _releaseTimer?.Dispose();
                    _releaseTimer = new Timer(_ => ReleaseTrigger(), null, TimeSpan.FromSeconds(singlePress.PressDuration), Timeout.InfiniteTimeSpan);
                    return;
                case AbortCommand _:
                    ReleaseTrigger();
                    break;
                case TranspondersCommandBase transponders:
                    if (transponders is InventoryCommand || transponders is ReadTransponderCommand) _scan = transponders;
                    if (act && !Run(transponders))
                    {
                        Emit("ER: 005");
                        return;
                    }
                    break;
            }
            Emit("OK:");
        }

        /// <summary>Runs an inventory, read, write or lock on each tag in the field that the select parameters pick.</summary>
        private static bool Run(TranspondersCommandBase command)
        {
            var found = false;
            foreach (var tag in Tags.Where(t => Matches(t, command)).ToList())
            {
                found = true;
                Emit("EP: " + tag.Epc);
                if (command.Report.HasFlag(AsciiOperations.TagFields.Rssi)) Emit("RI: " + tag.Rssi);
                switch (command)
                {
                    case ReadTransponderCommand read:
                        Emit("RD: " + tag.Read(read.Bank, read.Offset, read.Length));
                        break;
                    case WriteTransponderCommand write:
                        var error = tag.Write(write.Bank, write.Offset, write.Data);
                        Emit(error == null ? "WW: " + (write.Data.Length + 3) / 4 : "EB: " + (int)error);
                        break;
                    case LockCommand _:
                        // A lock marks the whole tag here, so every later write fails whatever
                        // lock payload the command carries; Gen2 locks act bank by bank.
                        tag.Locked = true;
                        Emit("LS: Lock Success");
                        break;
                }
            }
            return found;
        }

        private static void RunTriggered(TranspondersCommandBase command)
        {
            Emit("CS: " + command.CommandName + command.QueryParameters());
            Emit(Run(command) ? "OK:" : "ER: 005");
        }

        /// <summary>True when the tag's bank holds the select mask's first SelectLength bits at SelectOffset.</summary>
        internal static bool Matches(SimulatedTag tag, ISelectParameters select)
        {
            if (string.IsNullOrEmpty(select.SelectData) || select.SelectBank == null) return true;
            var mask = Bits(select.SelectData);
            var memory = Bits(tag.Bank(select.SelectBank.Value));
            var offset = select.SelectOffset ?? 0;
            var length = select.SelectLength ?? mask.Length;
            return length <= mask.Length && offset + length <= memory.Length && string.CompareOrdinal(memory, offset, mask, 0, length) == 0;
        }

        private static string Bits(string hex) =>
            string.Concat(hex.Select(c => Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0')));

        private static TriState Keep(TriState given, TriState current) => given == TriState.NotSpecified ? current : given;

        private static void ResetSwitch()
        {
            _asyncSwitch = TriState.Yes;
            _singlePress = SwitchAction.Inventory;
            _doublePress = SwitchAction.None;
        }

        private static void Emit(string line) => _listener?.Receive(line);

        private static List<SimulatedTag> Load()
        {
            var path = Environment.GetEnvironmentVariable(TagsFileVariable);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, DefaultTagsFile);
                if (!File.Exists(path)) return new List<SimulatedTag>();
            }
            return JsonSerializer.Deserialize<List<SimulatedTag>>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }
}
