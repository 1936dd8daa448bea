/*
 * Writes new EPC values to RFID tags and locks EPC memory through the reader commander. Each
 * public operation throws when there is no active reader. It then turns its input into hex padded
 * by NormalizeHex and, for writes, prefixes a header that TagHelper derives from the input's byte
 * count. It builds a tag access command with the library filter chain or a hand-built
 * WriteTransponderCommand, executes it, waits a fixed time and logs any response. Finally it hands
 * the command's transponders to ProcessOperationResult, which returns true or throws an Exception
 * carrying a chosen message. Connection state comes from the tag reader manager, whose
 * ActiveReaderChanged event is relayed as IsConnectedChanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Common.Extensions;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using JaltaLio.Common.Helpers;
using TechnologySolutions.Rfid.AsciiOperations;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid;

namespace JaltaLio.Mobile.Reader.Services
{
    internal class TagWriter : ITagWriter
    {
        /// <summary>
        /// Source of ActiveReader for IsConnected and of the change event relayed below; the active
        /// reader is also put into the warning logged when a write fails.
        /// </summary>
        private readonly ITagReaderManager _tagReaderManager;
        private readonly ILogService _logService;
        /// <summary>
        /// Runs every command this class builds; results are read from the command object itself
        /// after the await.
        /// </summary>
        private readonly IReaderCommander _readerCommander;
        /// <summary>
        /// Supplies OutputPower for every operation; only the two TID writes raise it to at least
        /// _minimumPowerToWriteInBulk.
        /// </summary>
        private readonly IReaderConfiguration _readerConfiguration;

        /// <summary>
        /// Raised with empty args on every ActiveReaderChanged from the manager; listeners re-read
        /// IsConnected to get the new state.
        /// </summary>
        public event EventHandler? IsConnectedChanged;

        /// <summary>
        /// Reader device power cannot be below 15 dBm at the moment bulk writing is made
        /// </summary>
        private const int _minimumPowerToWriteInBulk = 15;

        /// <summary>
        /// The subscription is made here, so IsConnectedChanged is relayed from construction on
        /// without a separate start call.
        /// </summary>
        public TagWriter(
            ILogService logger,
            ITagReaderManager tagReaderManager,
            IReaderConfiguration readerConfiguration,
            IReaderCommander readerCommander)
        {
            _tagReaderManager = tagReaderManager;
            _readerConfiguration = readerConfiguration;
            _logService = logger;
            _readerCommander = readerCommander;

            _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;
        }

        /// <summary>
        /// Connected means only that the manager holds a non-null ActiveReader; each public
        /// operation checks this first.
        /// </summary>
        public bool IsConnected
        {
            get { return _tagReaderManager.ActiveReader is not null; }
        }

        /// <summary>
        /// Change the EPC value of Writable tag
        /// </summary>
        /// <param name="epc"> The value New EPC</param>
        /// <returns></returns>
        public async Task<bool> WriteAsync(string epc)
        {
            // When not connected, this throws a plain Exception with the csReaderNotConnected
            // message instead of returning false.
            if (!IsConnected)
            {
                throw new Exception(LoggingMessages.Error.csReaderNotConnected);
            }

            // The header is computed from the ToBytes length of the EPC as given, before
            // NormalizeHex pads it, so padding does not change the header.
            var lengthHexHead = TagHelper.GetEPCHeaderHex(epc.ToBytes().Length);
            var epcHex = NormalizeHex(epc);
            // The header followed by the padded hex forms the whole block written from the PC word
            // offset onward.
            var writingEntity = lengthHexHead + epcHex;

            // BuildFilter selects with TagFilter.All, so any tag in range can receive this write,
            // unlike the TID and EPC variants that select one tag.
            var filter = BuildFilter(writingEntity, TagMemoryOffset.Epc.Bank, TagMemoryOffset.PC.Words);
            _logService.LogDebug("try to write epc:" + writingEntity, nameof(WriteAsync));

            // Relies on RunOperation's default 1500 ms wait before transponders are checked.
            return await RunOperation(writingEntity, filter);
        }

        /// <summary>
        /// Change the EPC value of Writable tag using TID memory bank
        /// </summary>
        /// <param name="tid">tag identificator - immutable representation of a given tag type and version. It is a Read Only value that is set by tag manufacturer.</param>
        /// <param name="epc">tag code - user input represents a particular tag</param>
        /// <returns></returns>
        public async Task<bool> WriteByTidAsync2(string tid, string epc)
        {
            if (!IsConnected)
            {
                throw new Exception(LoggingMessages.Error.csReaderNotConnected);
            }

            // Same header and padding steps as WriteAsync; the TID also goes through NormalizeHex,
            // so a TID shorter than 12 bytes is matched with zero bytes appended.
            var lengthHexHead = TagHelper.GetEPCHeaderHex(epc.ToBytes().Length);
            var hexEpc = NormalizeHex(epc);

            var epcMemory = lengthHexHead + hexEpc;
            var hexTid = NormalizeHex(tid);

            // The parsed TID is the selection mask for TagFilter.ForTid.
            var tagMemory = TagMemory.Parse(hexTid);

            _logService.LogDebug("try to write tid:" + tid + ", epc:" + epc, nameof(WriteByTidAsync2));
            _logService.LogDebug("try to write tidHex:" + hexTid + ", epc:" + epcMemory, nameof(WriteByTidAsync2));


            // Power floor example: an OutputPower of 10 gives 15, while 20 stays 20. The chain
            // selects the tag by TID and writes epcMemory to the EPC bank from the PC word offset.
            var filter = TagFilter.ForTid(tagMemory)
                                  .AtPower(_readerConfiguration.OutputPower < _minimumPowerToWriteInBulk 
                                            ? _minimumPowerToWriteInBulk 
                                            : _readerConfiguration.OutputPower)
                                  .ForTagAccess().
                                   ReportDefaults()
                                   .Write(TagMemoryOffset.Epc.Bank, TagMemoryOffset.PC.Words, epcMemory);

            var writeCommand = filter.ToTagAccessCommand();

            await _readerCommander.ExecuteAsync(writeCommand);
            // Waits a fixed 0.5 s before reading results, shorter than the 1500 ms RunOperation
            // default.
            await Task.Delay(TimeSpan.FromSeconds(0.5));

            // Response can be null and is only logged here; success is decided from the
            // transponder list in ProcessOperationResult.
            if (writeCommand.Response is not null)
            {
                _logService.LogDebug(string.Format("WriteCommand Response:{0}, {1}", writeCommand.Response.IsSuccessful, writeCommand.Response.ErrorCode), nameof(WriteByTidAsync2));
            }
            // epcMemory is passed only for the warning log when nothing was written.
            return ProcessOperationResult(epcMemory, writeCommand);
        }
        
        /// <summary>
        /// Same checks, padding and power floor as WriteByTidAsync2, but it builds the
        /// WriteTransponderCommand field by field instead of using the filter chain.
        /// </summary>
        public async Task<bool> WriteByTidAsync(string tid, string epc)
        {
            if (!IsConnected)
            {
                throw new Exception(LoggingMessages.Error.csReaderNotConnected);
            }

            var lengthHexHead = TagHelper.GetEPCHeaderHex(epc.ToBytes().Length);
            var hexEpc = NormalizeHex(epc);

            var epcMemory = lengthHexHead + hexEpc;
            var hexTid = NormalizeHex(tid);

            _logService.LogDebug("try to write tid:" + tid + ", epc:" + epc, nameof(WriteByTidAsync));
            _logService.LogDebug("try to write tidHex:" + hexTid + ", epc:" + epcMemory, nameof(WriteByTidAsync));

            // Select part: match the TID bank against hexTid over the parsed TID's full bit
            // length, with action A on select target S0, then query session S0 target A. Write
            // part: epcMemory goes to the EPC bank from the PC word offset, with its length in
            // words taken from the parsed data.
            var writeCommand = new WriteTransponderCommand
            {
                TakeNoAction = false,
                ReadParameters = true,
                ResetParameters = true,
                OutputPower = _readerConfiguration.OutputPower < _minimumPowerToWriteInBulk 
                              ? _minimumPowerToWriteInBulk 
                              : _readerConfiguration.OutputPower,

                QuerySession = QuerySession.S0,
                QueryTarget = QueryTarget.A,

                Offset = TagMemoryOffset.PC.Words,
                SelectTarget = SelectTarget.S0,
                SelectBank = Databank.Tid,
                SelectData = hexTid,
                SelectAction = SelectAction.A,
                SelectLength = TagMemory.Parse(hexTid).LengthBits,

                Data = epcMemory,
                Bank = Databank.Epc,
                Length = TagMemory.Parse(epcMemory).LengthWords,
            };

            // Awaits only the execution; results are read after the fixed delay below.
            await _readerCommander.ExecuteAsync(writeCommand);
            await Task.Delay(TimeSpan.FromSeconds(0.5));

            if (writeCommand.Response is not null)
            {
                _logService.LogDebug(string.Format("WriteCommand Response:{0}, {1}", writeCommand.Response.IsSuccessful, writeCommand.Response.ErrorCode), nameof(WriteByTidAsync));
            }
            return ProcessOperationResult(epcMemory, writeCommand);
        }

        /// <summary>
        /// Change the EPC value of Writable tag using hexadecimal value of EPC
        /// </summary>
        /// <param name="epcID">Epc Unique Identifiers</param>
        /// <param name="epc">tag code - user input represents a particular tag</param>
        /// <returns></returns>
        public async Task<bool> WriteByEpcAsync(string epcID, string epc)
        {
            // Selects the tag by its current EPC (epcID) and writes the new EPC over it; no power
            // floor applies here.
            if (!IsConnected)
            {
                throw new Exception(LoggingMessages.Error.csReaderNotConnected);
            }

            var lengthHexHead = TagHelper.GetEPCHeaderHex(epc.ToBytes().Length);
            var hexEpc = NormalizeHex(epc);
            var epcMemory = lengthHexHead + hexEpc;
           
            // epcID is padded by NormalizeHex too, so a current EPC shorter than 12 bytes is
            // matched with zero bytes appended.
            var epcIDHex = TagMemory.Parse(NormalizeHex(epcID));

            _logService.LogDebug("try to write epcID:" + epcID + ", epc:" + epc, nameof(WriteByEpcAsync));
            _logService.LogDebug($"try to write epcIDHex:{epcIDHex}, epc:{epcMemory}", nameof(WriteByEpcAsync));


            // ForEpc with the parsed current EPC, writing from the PC word offset like the other
            // EPC writes.
            var operationFilter = TagFilter.ForEpc(epcIDHex)
                                           .AtPower(_readerConfiguration.OutputPower)
                                           .ForTagAccess()
                                           .ReportDefaults()
                                           .Write(TagMemoryOffset.Epc.Bank, TagMemoryOffset.PC.Words, epcMemory);

            var writeCommand = operationFilter.ToTagAccessCommand();
            await _readerCommander.ExecuteAsync(writeCommand);

            await Task.Delay(TimeSpan.FromSeconds(0.5));

            if (writeCommand.Response != null)
            {
                _logService.LogDebug(string.Format("WriteCommand Response:{0}, {1}", writeCommand.Response.IsSuccessful, writeCommand.Response.ErrorCode), nameof(WriteByEpcAsync));
            }
            return ProcessOperationResult(epcMemory, writeCommand);
        }

        /// <summary>
        /// Lock the EPC value of Writable tag
        /// </summary>
        /// <param name="epc"> The value of EPC</param>
        /// <returns></returns>
        public Task<bool> LockAsync(string epc)
        {
            // LockAsync is not async, so this exception reaches the caller directly when the
            // method is called rather than through the returned Task.
            if (!IsConnected)
            {
                throw new Exception(LoggingMessages.Error.csReaderNotConnected);
            }

            // ExpectOne and Report(TagFields.Epc) make this filter narrower than the write
            // filters, which use ReportDefaults.
            var tagFilter = TagFilter.ForEpc(NormalizeHex(epc))
                                     .AtPower(_readerConfiguration.OutputPower)
                                     .ExpectOne()
                                     .ForTagAccess()
                                     .Report(TagFields.Epc);

            // Only the EPC bank restriction is set on the payload, to LockAndPermaLock.
            var memoryLockBits = new LockPayload()
            {
                EpcMemoryBankRestriction = MemoryBankRestriction.LockAndPermaLock
            };

            var filter = tagFilter.Lock(memoryLockBits.Payload);

            // The raw epc, not its normalized hex, is passed on and used only in the warning log;
            // success comes from IsLockSuccess in ProcessOperationResult.
            return RunOperation(epc, filter);
        }

        /// <summary>
        /// Runs the tag access operation and checks its result
        /// </summary>
        /// <param name="epc">tag code - user input represents a particular tag</param>
        /// <param name="filter">operation filter</param>
        /// <param name="delayInMilliseconds">delay time</param>
        /// <returns></returns>
        private async Task<bool> RunOperation(string epc, TagAccessFilterFields filter, int delayInMilliseconds = 1500)
        {
            // Shared by WriteAsync and LockAsync: build, execute, optionally wait, log, then check
            // the result.
            var writeCommand = filter.ToTagAccessCommand();
            await _readerCommander.ExecuteAsync(writeCommand);
            // A zero or negative delay skips waiting; both callers use the 1500 ms default.
            if (delayInMilliseconds > 0)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(delayInMilliseconds));
            }
            if (writeCommand.Response is not null)
            {
                _logService.LogDebug(string.Format("WriteCommand Response:{0}, {1}", writeCommand.Response.IsSuccessful, writeCommand.Response.ErrorCode), nameof(RunOperation));
            }
            return ProcessOperationResult(epc, writeCommand);
        }

        /// <summary>
        /// Incoming data comparison  
        /// </summary>
        /// <param name="epc">tag code - user input represents a particular tag</param>
        /// <param name="writeCommand"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private bool ProcessOperationResult(string epc, TranspondersCommandBase writeCommand)
        {
            // Success rule: at least one transponder reported more than zero words written or a
            // successful lock, and one is enough even if others failed. The method therefore
            // returns true or throws, never false.
            var transponders = writeCommand.Transponders;

            if (!transponders
                .Where(t => (t.WordsWritten.HasValue && t.WordsWritten.Value > 0) || t.IsLockSuccess).Any())
            {

                // Logs a warning with the EPC and the active reader before choosing the exception
                // message.
                _logService.LogWarning(LoggingMessages.Warning.csCurrentEpcHasNotbeenWrittenViaCurrentReader,
                                       epc, _tagReaderManager.ActiveReader);

                // With an empty transponder list, the no-transponders message is thrown unchanged.
                string errorString = LoggingMessages.Error.csNoTranspondersError;
                if (transponders.Any())
                {
                    // The not-enough-memory message is chosen when the response failed with error
                    // code "013" or the first transponder's backscatter code is
                    // ExceededTransponderMemory.
                    if (((writeCommand.Response is not null)
                         && (writeCommand.Response.IsSuccessful == false)
                         && (writeCommand.Response.ErrorCode == "013")) ||
                        transponders.First().TransponderBackscatterErrorCode ==
                           TransponderBackscatterErrorCode.ExceededTransponderMemory)
                    {
                        errorString = LoggingMessages.Error.csNotEnoughTransponderMemoryError;
                    }
                    else
                    {
                        // Otherwise it uses the first transponder's access error description, then
                        // its backscatter error description, then the unknown-error message; other
                        // transponders are not examined.
                        var noDataErrorCode = transponders.First().TransponderAccessErrorCode;
                        errorString = noDataErrorCode?.Description() ??
                            transponders.First().TransponderBackscatterErrorCode?.Description() ??
                            LoggingMessages.Error.csUnknownWriteTagError;
                    }
                }
                throw new Exception(errorString);
            }
            return true;
        }

        /// <summary>
        /// Filter that writes the value of "epcHex" to any tag seen from any antenna
        /// </summary>
        /// <param name="epcHex">hexadecimal value of EPC</param>
        /// <param name="bank">specifies the memory bank where data will be written</param>
        /// <param name="wordsOffset">starting address from where data will be written</param>
        /// <returns>new filters using the default options and updated including report fields</returns>
        private TagAccessFilterFields BuildFilter(string epcHex, MemoryBank bank, int wordsOffset)
        {
            // Parses the hex and writes it to the given bank and word offset on any tag the All
            // filter reaches, at OutputPower.
            var tagMemory = TagMemory.Parse(epcHex);
            var filter = TagFilter.All().AtPower(_readerConfiguration.OutputPower).ForTagAccess().ReportDefaults().Write(bank, wordsOffset, tagMemory);
            return filter;
        }

        /// <summary>
        /// Notifies subscribers that the connection state may have changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnActiveReaderChanged(object? sender, ReaderInfo e)
        {
            // The ReaderInfo argument is ignored; only the fact of a change is forwarded.
            IsConnectedChanged?.Invoke(this, EventArgs.Empty);
        }

        private string NormalizeHex(string value)
        {
            // A value that IsHex accepts is kept as given; anything else is replaced by its ToHex
            // form.
            string normalizedHex = value.IsHex() ? value : value.ToHex();

            var bytes = normalizedHex.ToBytes().Length;
            int desiredLength;
            // Rounds the byte count up to 12, 14 or 16: 10 bytes pad to 12, 13 to 14 and 15 to 16,
            // while exactly 12, 14 or 16 stay as they are.
            if (bytes <= 12)
            {
                desiredLength = 12;
            }
            else if (bytes <= 14)
            {
                desiredLength = 14;
            }
            else
            {
                desiredLength = 16;
            }

            // Each missing byte adds two '0' characters at the end, so 10 bytes get 4 zeros;
            // values longer than 16 bytes pass through unpadded and untruncated.
            if (bytes < desiredLength)
            {
                normalizedHex += new string('0', (desiredLength - bytes) * 2);
            }

            return normalizedHex;
        }
    }
}
