/*
 * Assembles a snapshot of the connected reader's identity and status. It combines the active
 * reader from the reader manager, the firmware, reconnect and battery values from the reader
 * configuration, and the last-used time stored in application preferences.
 */
using System;
using System.Linq;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Reader;
using JaltaLio.Mobile.Reader.Extensions;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Reader.Services
{
    public class ReaderInfoProvider : IReaderInfoProvider
    {

        private readonly ITagReaderManager _tagReaderManager;
        private readonly IReaderConfiguration _readerConfiguration;
        private readonly IApplicationPreferences _applicationPreferences;


        public ReaderInfoProvider(ITagReaderManager tagReaderManager,
            IReaderConfiguration readerConfiguration,
            IApplicationPreferences applicationPreferences)
        {
            _tagReaderManager = tagReaderManager;
            _readerConfiguration = readerConfiguration;
            _applicationPreferences = applicationPreferences;
        }

        /// <summary>
        /// Returns null when no reader is active. LastUsedDateTime comes from the stored entry
        /// whose Id matches the active reader; with no matching entry it falls back to
        /// DateTime.MinValue.
        /// </summary>
        public ReaderInfoProperties GetReaderInfoProperties()
        {
            if (_tagReaderManager.ActiveReader == null) return null;

            return new ReaderInfoProperties()
            {
                Name = _tagReaderManager.ActiveReader.Name.GetOrderedSerialNumber(),
                ReaderType = _tagReaderManager.ActiveReader.ReaderType.ToString(),
                Id = _tagReaderManager.ActiveReader.Id,
                DisplayId = _tagReaderManager.ActiveReader.DisplayId,
                FirmwareVersion = _readerConfiguration.FirmwareVersion,
                AutoReconnectEnabled = _readerConfiguration.AutoReconnectEnabled,
                BatteryLevel = _readerConfiguration.BatteryLevel,
                LastUsedDateTime = _applicationPreferences.ReaderInfoProperties.FirstOrDefault(x => x.Id == _tagReaderManager.ActiveReader.Id)?.LastUsedDateTime ?? DateTime.MinValue
            };
        }
    }
}
