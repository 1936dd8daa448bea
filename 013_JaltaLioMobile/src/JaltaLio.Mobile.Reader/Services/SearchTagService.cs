/*
 * Runs an RFID search for one tag and reports how strong its signal is. ApplyFilter stores the tag
 * bytes and restarts trigger handling. It then builds an EPC-filtered inventory command and sends
 * it to the reader. While the trigger is held, each response is turned into a 0–100 percent value
 * and raised through FindUpdate; releasing the trigger detaches the responder and reports Stop.
 * One one-shot timer reports 0 percent after a quiet spell, and another delays resending the
 * command after output-power changes.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Common;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Timers;
using TechnologySolutions.Rfid;
using TechnologySolutions.Rfid.AsciiOperations;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace JaltaLio.Mobile.Reader.Services
{
    internal class SearchTagService : ISearchTagService, IDisposable
    {
        /// <summary>
        /// These constants shape TransformSignalToPercent: the multiplier is the base of the
        /// scaling coefficient and MaxPowerValue is both its divisor and the upper cap.
        /// </summary>
        private const int BasePowerMultiplier = 1;
        private const double MaxPowerValue = 100.0;
        /// <summary>
        /// Milliseconds without any tag response before a 0 percent update is raised.
        /// </summary>
        private const int SearchResultTimeout = 3000;
        /// <summary>
        /// Session number passed to UseSession on both filter branches.
        /// </summary>
        private const int SearchSessionMode = 0;

        private readonly IReaderCommander _readerCommander;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IReaderTriggerActionManager _readerTriggerActionManager;
        private readonly IReaderConfiguration _readerConfiguration;
        private readonly ILogger _logger;

        private readonly Timer _searchResultsTimer;

        private byte[] _tagData;
        private bool _ignoreFilterValue;
        private InventoryCommand _searchTagCommand;
        private SignalNormalize _normalizer;
        private readonly Timer _changePowerTimer;

        public event EventHandler<TagFoundArgs> FindUpdate;

        public SearchTagService(IReaderCommander readerCommander,
            ITagReaderManager tagReaderManager,
            IReaderTriggerActionManager readerTriggerActionManager,
            IReaderConfiguration readerConfiguration,
            ILogger logger)
        {
            _readerCommander = readerCommander;
            _tagReaderManager = tagReaderManager;
            _readerTriggerActionManager = readerTriggerActionManager;
            _readerConfiguration = readerConfiguration;
            _logger = logger;

            _normalizer = new SignalNormalize();

            // AutoReset is false, so the timer fires once per start; each response restarts it, so
            // it fires only after 3 s of silence.
            _searchResultsTimer = new Timer(SearchResultTimeout) { AutoReset = false };
            _searchResultsTimer.Elapsed += OnSearchResultTimerElapsed;

            // Debounces power changes: a burst of OutputPower notifications resends the command
            // once, 500 ms after the last one.
            _changePowerTimer = new Timer(500d) { AutoReset = false };
            _changePowerTimer.Elapsed += OnChangePowerTimerElapsed;

            // Subscribed for the lifetime of the service and removed only in Dispose.
            _readerConfiguration.PropertyChanged += OnReaderConfigurationPropertyChanged;
        }

        /// <summary>
        /// With no active reader yet, the search trigger action is set up later by
        /// OnActiveReaderChanged.
        /// </summary>
        public async Task Start()
        {
            _readerTriggerActionManager.TriggerReleased += OnTriggerReleased;
            _readerTriggerActionManager.TriggerPressed += OnTriggerPressed;

            if (_tagReaderManager.ActiveReader != null)
            {
                await _readerTriggerActionManager.SetupSearchTriggerAction();
            }
            else
            {
                _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;
            }
        }

        /// <summary>
        /// Removes all handlers added by Start, so a following Start does not add them twice.
        /// </summary>
        public async Task Stop()
        {
            _readerTriggerActionManager.TriggerReleased -= OnTriggerReleased;
            _readerTriggerActionManager.TriggerPressed -= OnTriggerPressed;
            _tagReaderManager.ActiveReaderChanged -= OnActiveReaderChanged;

            if (_tagReaderManager.ActiveReader == null)
            {
                return;
            }

            _searchTagCommand = null;
            await _readerTriggerActionManager.RestoreDefaultTriggerAction();
        }

        /// <summary>
        /// Stop runs first so the old handlers are detached, and the data is stored before the
        /// command is built from it.
        /// </summary>
        public async Task ApplyFilter(byte[] data, bool ignoreFilterValue)
        {
            await Stop();
            _tagData = data;
            _ignoreFilterValue = ignoreFilterValue;
            await Start();
            await ApplyFilterInternal();
        }

        private async Task ApplyFilterInternal()
        {
            BuildSearchTagCommand();
            await _readerCommander.ExecuteAsync(_searchTagCommand, false);
        }

        private void BuildSearchTagCommand()
        {
            TagFilter filter;

            // With ignoreFilterValue set on SGTIN-96 data, the leading bits are excluded from the
            // match as well as the serial number.
            if (_ignoreFilterValue && TagParser.IsGtin96(_tagData))
            {
                // Drops the first three characters and pads back to 24, so the pattern keeps its
                // length while comparison starts 12 bits into the EPC.
                TagMemory gtin96Bits = TagMemory.Parse(TagParser.BytesToSgtin96Tag(_tagData, string.Empty).Value.Substring(3).PadRight(24, '0'));
                // Bits compared are the total less the serial bits and the 12 skipped bits, so
                // tags differing only in those bits still match.
                int filteringBitsCount = gtin96Bits.LengthBits - Sgtin96.SerialNumberBitsCount - 12;

                filter = TagFilter.ForMemory(MemoryBank.Epc, gtin96Bits, TagMemoryOffset.Epc.Bits + 12, filteringBitsCount)
                    .UseSession(SearchSessionMode);
            }
            else
            {
                TagMemory memory = new TagMemory(_tagData, 0, _tagData.Length);
                // For SGTIN-96 the trailing serial bits are left out, so any serial of that item
                // matches; other data must match in full.
                int bitsCount = TagParser.IsGtin96(_tagData) ? memory.LengthBits - Sgtin96.SerialNumberBitsCount : memory.LengthBits;

                filter = TagFilter.ForMemory(MemoryBank.Epc, memory, TagMemoryOffset.Epc.Bits, bitsCount)
                    .UseSession(SearchSessionMode);
            }

            // Output power is read here, at build time, so a power change only takes effect once
            // the command is rebuilt.
            _searchTagCommand = filter
                .AtPower(_readerConfiguration.OutputPower)
                .ForTagFinding()
                .ExpectOne()
                .Report(TagFields.Rssi | TagFields.Epc)
                .ToInventory();

            _searchTagCommand.FilterStrongest = TriState.No;
            _searchTagCommand.UseAlert = TriState.Yes;
            _searchTagCommand.TakeNoAction = true;
            _searchTagCommand.ResetParameters = true;
            _searchTagCommand.ReadParameters = true;
        }

        private void SubscribeOnSearchResults()
        {
            _searchTagCommand.TransponderReceived += OnTransponderReceived;
            _readerCommander.AddResponder(_searchTagCommand.Responder);
        }

        private void UnsubscribeFromSearchResults()
        {
            if (_searchTagCommand != null)
            {
                _searchTagCommand.TransponderReceived -= OnTransponderReceived;
                _readerCommander.RemoveResponder(_searchTagCommand.Responder);
            }
        }

        /// <summary>
        /// Responses without RSSI are ignored and do not restart the silence timer.
        /// </summary>
        private void OnTransponderReceived(object sender, TransponderDataEventArgs e)
        {
            TransponderData transponder = e.Transponder;

            if (transponder?.Rssi == null)
            {
                return;
            }

            // Stop then Start restarts the 3 s countdown from this response.
            _searchResultsTimer.Stop();
            _searchResultsTimer.Start();

            int valueInPercents = TransformSignalToPercent(e.Transponder.Rssi, e.Transponder.Epc);

            TagFoundArgs args = new TagFoundArgs() { Mode = TagSearchingMode.Searching, Percent = valueInPercents };
            FindUpdate?.Invoke(this, args);
        }

        /// <summary>
        /// Adds a boost that grows with strength. Normalized 50 gives coefficient 1.5 and 75; 33
        /// gives 43.89, truncated to 43; 80 gives 144, capped at 100.
        /// </summary>
        private int TransformSignalToPercent(int? rawSignalValue, string epc)
        {
            int normalizedRawValue = _normalizer.Normalize(rawSignalValue);
            double coefficient = BasePowerMultiplier + (normalizedRawValue / MaxPowerValue);
            double signalInPercents = normalizedRawValue * coefficient;
            int result = (int)(signalInPercents > MaxPowerValue ? MaxPowerValue : signalInPercents);

            _logger.LogInformation($"EPC found: {epc}, raw Rssi value - {rawSignalValue}, normalized value - " +
                $"{normalizedRawValue}, result - {result}");

            return result;
        }

        private void OnSearchResultTimerElapsed(object sender, ElapsedEventArgs e)
        {
            TagFoundArgs args = new TagFoundArgs() { Mode = TagSearchingMode.Searching, Percent = 0 };
            FindUpdate?.Invoke(this, args);
        }

        /// <summary>
        /// A command must already exist from ApplyFilter, since subscribing reads its
        /// TransponderReceived event and Responder.
        /// </summary>
        private void OnTriggerPressed(object sender, EventArgs e)
        {
            SubscribeOnSearchResults();
            FindUpdate?.Invoke(this, new TagFoundArgs() { Mode = TagSearchingMode.Start });
        }

        /// <summary>
        /// Detaches only when a command exists, so a release before any filter is applied still
        /// reports Stop.
        /// </summary>
        private void OnTriggerReleased(object sender, EventArgs e)
        {
            UnsubscribeFromSearchResults();
            FindUpdate?.Invoke(this, new TagFoundArgs() { Mode = TagSearchingMode.Stop });
        }

        /// <summary>
        /// Rebuilds the command rather than resending the old one, so the new OutputPower is used.
        /// </summary>
        private async void OnChangePowerTimerElapsed(object sender, ElapsedEventArgs e)
        {
            await ApplyFilterInternal();
        }

        /// <summary>
        /// Configuration changes are ignored until ApplyFilter has supplied tag data.
        /// </summary>
        private async void OnReaderConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_tagData == null)
            {
                return;
            }

            // A session-mode change resends at once; power changes go through the debounce timer.
            if (e.PropertyName == nameof(_readerConfiguration.SessionMode))
            {
                await ApplyFilterInternal();
            }
            else if (e.PropertyName == nameof(_readerConfiguration.OutputPower))
            {
                _changePowerTimer.Stop();
                _changePowerTimer.Start();
            }
        }

        /// <summary>
        /// A null argument means the reader went away, so nothing is set up until a reader appears.
        /// </summary>
        private async void OnActiveReaderChanged(object sender, ReaderInfo e)
        {
            if (e != null)
            {
                await _readerTriggerActionManager.SetupSearchTriggerAction();
            }
        }

        /// <summary>
        /// Trigger and reader-change handlers are removed by Stop, not here; only the timers and
        /// the configuration subscription are released.
        /// </summary>
        public void Dispose()
        {
            if (_searchResultsTimer != null)
            {
                _searchResultsTimer.Elapsed -= OnSearchResultTimerElapsed;
                _searchResultsTimer.Dispose();
            }

            if (_changePowerTimer != null)
            {
                _changePowerTimer.Elapsed -= OnChangePowerTimerElapsed;
                _changePowerTimer.Dispose();
            }

            _readerConfiguration.PropertyChanged -= OnReaderConfigurationPropertyChanged;
        }
    }
}
