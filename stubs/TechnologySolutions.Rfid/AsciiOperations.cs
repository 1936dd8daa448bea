// Stand-in for the TSL ASCII 2 SDK (not served here): tag memory arithmetic (TechnologySolutions.Rfid) and the fluent
// TagFilter that builds inventory and tag-access commands (TechnologySolutions.Rfid.AsciiOperations).
using System;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace TechnologySolutions.Rfid
{
    public interface IReader { }

    /// <summary>Gen2 memory banks; the values match Databank.</summary>
    public enum MemoryBank { Epc = 1, Tid = 2 }

    /// <summary>Bytes of tag memory, given or shown as hex.</summary>
    public class TagMemory
    {
        private readonly byte[] _data;

        public TagMemory(byte[] data, int offset, int length) => _data = data.Skip(offset).Take(length).ToArray();

        public static TagMemory Parse(string hex)
        {
            hex = hex.Length % 2 == 0 ? hex : hex + "0";
            return new TagMemory(Convert.FromHexString(hex), 0, hex.Length / 2);
        }

        public int LengthBits => _data.Length * 8;
        public int LengthWords => (_data.Length + 1) / 2;

        public override string ToString() => Convert.ToHexString(_data);
    }

    /// <summary>Where things start in a bank: the EPC at bit 32 of the EPC bank (after CRC and PC), the PC at word 1.</summary>
    public class TagMemoryOffset
    {
        private TagMemoryOffset(MemoryBank bank, int bits)
        {
            Bank = bank;
            Bits = bits;
        }

        public static TagMemoryOffset PC { get; } = new TagMemoryOffset(MemoryBank.Epc, 16);
        public static TagMemoryOffset Epc { get; } = new TagMemoryOffset(MemoryBank.Epc, 32);

        public MemoryBank Bank { get; }
        public int Bits { get; }
        public int Words => Bits / 16;
    }

    public enum MemoryBankRestriction { LockAndPermaLock = 3 }

    /// <summary>The 20-bit Gen2 lock payload (10 mask bits, 10 action bits) as hex.</summary>
    public class LockPayload
    {
        public MemoryBankRestriction EpcMemoryBankRestriction { get; set; }

        public string Payload => ((int)EpcMemoryBankRestriction << 14 | (int)EpcMemoryBankRestriction << 4).ToString("X5");
    }
}

namespace TechnologySolutions.Rfid.AsciiOperations
{
    [Flags]
    public enum TagFields { Epc = 1, Rssi = 2, Tid = 4 }

    public class TagFilter
    {
        private MemoryBank? _bank;
        private TagMemory _mask;
        private int _offsetBits;
        private int _lengthBits;
        private int? _power;
        private int? _session;
        private TagFields _report = TagFields.Epc;

        public static TagFilter All() => new TagFilter();

        public static TagFilter ForEpc(string epc) => ForEpc(TagMemory.Parse(epc));

        public static TagFilter ForEpc(TagMemory epc) => ForMemory(MemoryBank.Epc, epc, TagMemoryOffset.Epc.Bits, epc.LengthBits);

        public static TagFilter ForTid(TagMemory tid) => ForMemory(MemoryBank.Tid, tid, 0, tid.LengthBits);

        /// <summary>Tags whose bank holds the first <paramref name="lengthBits"/> bits of <paramref name="mask"/> at <paramref name="offsetBits"/>.</summary>
        public static TagFilter ForMemory(MemoryBank bank, TagMemory mask, int offsetBits, int lengthBits) =>
            new TagFilter { _bank = bank, _mask = mask, _offsetBits = offsetBits, _lengthBits = lengthBits };

        public TagFilter UseSession(int session) { _session = session; return this; }
        public TagFilter AtPower(int power) { _power = power; return this; }
        public TagFilter ExpectOne() => this;
        public TagFilter ExpectMany() => this;
        public TagFilter ForInventory() => this;
        public TagFilter ForTagFinding() => this;
        public TagFilter ForTagAccess() => this;
        public TagFilter Report(TagFields fields) { _report = fields; return this; }
        public TagFilter ReportDefaults() => Report(TagFields.Epc);

        public InventoryCommand ToInventory() => Apply(new InventoryCommand());

        public TagAccessFilterFields Write(MemoryBank bank, int wordOffset, TagMemory data) => Write(bank, wordOffset, data.ToString());

        public TagAccessFilterFields Write(MemoryBank bank, int wordOffset, string data) => new TagAccessFilterFields(this, () =>
            new WriteTransponderCommand { Bank = (Databank)bank, Offset = wordOffset, Data = data, Length = TagMemory.Parse(data).LengthWords });

        /// <summary>
        /// The payload argument is ignored in this stub: the LockCommand built here carries no lock
        /// payload and no select parameters of its own beyond the filter's, whereas a Gen2 lock
        /// always sends its mask and action bits to the tag.
        /// </summary>
        public TagAccessFilterFields Lock(string payload) => new TagAccessFilterFields(this, () => new LockCommand());

        internal T Apply<T>(T command) where T : TranspondersCommandBase
        {
            ApplyQuery(command);
            ApplySelect(command);
            command.ApplyReport(_report);
            return command;
        }

        internal void ApplyQuery(TranspondersCommandBase command)
        {
            command.OutputPower = _power ?? command.OutputPower;
            command.QuerySession = (QuerySession?)_session ?? command.QuerySession;
        }

        internal void ApplySelect(ISelectParameters command)
        {
            if (_mask == null) return;
            command.SelectBank = (Databank)_bank;
            command.SelectData = _mask.ToString();
            command.SelectOffset = _offsetBits;
            command.SelectLength = _lengthBits;
        }
    }

    /// <summary>A filter with the tag-access operation (write or lock) to run on the tags it picks.</summary>
    public class TagAccessFilterFields
    {
        private readonly TagFilter _filter;
        private readonly Func<TranspondersCommandBase> _operation;

        internal TagAccessFilterFields(TagFilter filter, Func<TranspondersCommandBase> operation)
        {
            _filter = filter;
            _operation = operation;
        }

        public TranspondersCommandBase ToTagAccessCommand() => _filter.Apply(_operation());
    }
}
