/*
 * Pushes the stored buzzer and vibrate preferences to a connected reader, reads back its firmware,
 * battery, sleep and power values into the shared reader configuration, and offers separate read
 * and write operations for those settings. InitSettingsAfterConnectAsync drives the connect
 * sequence. GetFirmwareVersion caches the serial number and firmware version in fields that
 * GetPowerSettings uses and then clears, so the firmware read must come first for that cached pair
 * to be used. Power limits come from the reader's region parameters narrowed to the
 * device-specific library configuration, and the library limits are used alone when the region
 * query fails.
 */
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;        

namespace JaltaLio.Mobile.Reader.Services
{
    internal class ReaderSettingsManager : IReaderSettingsManager
    {
        private readonly IReaderCommander _readerCommander;
        private readonly IReaderConfiguration _readerConfiguration;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ILogger _logger;
        /// <summary>
        /// Resolved from the container only on first access, at the end of
        /// InitSettingsAfterConnectAsync, so resolution is deferred until then rather than
        /// happening at construction.
        /// </summary>
        private readonly Lazy<IReaderInfoProvider> _readerInfoProvider;
        /// <summary>
        /// Filled by GetFirmwareVersion and cleared by GetPowerSettings in its finally block; when
        /// null, the power query reads version information from the reader itself.
        /// </summary>
        private string? _readerSerialNumber;
        private string? _readerFirmwareVersion;

        public ReaderSettingsManager(IReaderCommander readerCommander,
                                     IReaderConfiguration readerConfiguration,
                                     IApplicationPreferences applicationPreferences,
                                     ILogger logger)
        {
            _readerCommander = readerCommander;
            _readerConfiguration = readerConfiguration;
            _applicationPreferences = applicationPreferences;
            _readerInfoProvider = new Lazy<IReaderInfoProvider>(() => ContainerLocator.Current.Resolve<IReaderInfoProvider>());
            _logger = logger;
        }

        /// <summary>
        /// Applies stored preferences to the reader and reads its device values after successful connection
        /// </summary>
        public async Task InitSettingsAfterConnectAsync()
        {
            await UpdateBuzzerAndVibrate(_applicationPreferences.IsBuzzerEnabled, _applicationPreferences.IsVibrateEnabled);
            
            // Must run before GetPowerSettings, because it caches the serial number and firmware
            // version that the power query uses to select the device library configuration.
            var firmwareVersion = await GetFirmwareVersion();
            _readerConfiguration.FirmwareVersion = firmwareVersion;

            // Forcing the update sends a battery query instead of returning whatever level was
            // stored before this connection.
            var batteryLevel = await GetBatteryLevel(true);
            _readerConfiguration.BatteryLevel = batteryLevel;

            var sleepSettings = await GetSleepSettings();
            _readerConfiguration.AutoReconnectEnabled = sleepSettings.IsAutoReconnectEnabled;

            var powerSettings = await GetPowerSettings();
            // Both GetPowerSettings paths set MinPower and MaxPower, either from the narrowed
            // region values or from the library fallback, which is what the null-forgiving reads
            // rely on.
            _readerConfiguration.MinimumPower = powerSettings!.MinPower!.Value;
            _readerConfiguration.MaximumPower = powerSettings.MaxPower!.Value;

            // Runs after all reader values are stored, so the preferences receive the reader info
            // gathered by this sequence.
            _applicationPreferences.UpdateReaderInfoProperties(_readerInfoProvider.Value.GetReaderInfoProperties());
        }

        public async Task<ReaderSleepSettings> GetSleepSettings()
        {
            var sleepCommand = await _readerCommander.ReadAsync<SleepCommand>();

            return new ReaderSleepSettings()
            {
                IsAutoReconnectEnabled = sleepCommand.AutoReconnect == TriState.Yes,
                MacAddress = sleepCommand.BluetoothMacAddress
            };
        }

        public async Task<ReaderAlertSettings> GetAlertSettings()
        {
            var alertCommand = await _readerCommander.ReadAsync<AlertCommand>();

            return new ReaderAlertSettings()
            {
                IsBuzzerEnabled = alertCommand.BuzzerEnabled == TriState.Yes,
                IsVibrateEnabled = alertCommand.VibrateEnabled == TriState.Yes
            };
        }

        /// <summary>
        /// Without forceUpdate the cached level is returned and the reader is not contacted; with
        /// it the reader is queried and the cache is refreshed.
        /// </summary>
        public async Task<int> GetBatteryLevel(bool forceUpdate = false)
        {
            if (forceUpdate)
            {
                var command = await _readerCommander.ReadOnlyAsync<BatteryStatusCommand>();
                _readerConfiguration.BatteryLevel = command.BatteryLevel;
                return command.BatteryLevel;
            }
            
            return _readerConfiguration.BatteryLevel;
        }

        public async Task UpdateIsAutoReconnect(bool isEnabled)
        {
            var cmd = new SleepCommand
            {
                AutoReconnect = isEnabled ? TriState.Yes : TriState.No
            };
            await _readerCommander.WriteAsync(cmd);
            // The configuration changes only after the write completes; if WriteAsync throws, the
            // stored flag keeps its previous value.
            _readerConfiguration.AutoReconnectEnabled = (cmd.AutoReconnect == TriState.Yes);
        }

        /// <summary>
        /// Only BuzzerEnabled is set on this command; VibrateEnabled is left unset, and
        /// UpdateIsVibrate does the same the other way round.
        /// </summary>
        public async Task UpdateIsBuzzer(bool isEnabled)
        {
            var cmd = new AlertCommand
            {
                BuzzerEnabled = isEnabled ? TriState.Yes : TriState.No,
            };
            await _readerCommander.WriteAsync(cmd);
        }

        public async Task UpdateIsVibrate(bool isEnabled)
        {
            var cmd = new AlertCommand
            {
                VibrateEnabled = isEnabled ? TriState.Yes : TriState.No
            };
            await _readerCommander.WriteAsync(cmd);
        }

        public async Task UpdateBuzzerAndVibrate(bool isBuzzerEnabled, bool isVibrateEnabled)
        {
            AlertCommand cmd = new()
            {
                BuzzerEnabled = isBuzzerEnabled ? TriState.Yes : TriState.No,
                VibrateEnabled = isVibrateEnabled ? TriState.Yes : TriState.No
            };

            await _readerCommander.WriteAsync(cmd);
        }

        public async Task<string> GetFirmwareVersion()
        {
            var versionCommand = await _readerCommander.ReadOnlyAsync<VersionInformationCommand>();
            _readerSerialNumber = versionCommand.SerialNumber;
            _readerFirmwareVersion = versionCommand.FirmwareVersion;
            return versionCommand.FirmwareVersion;
        }

        public async Task<ReaderPowerSettings> GetPowerSettings()
        {
            try
            {
                // Null cached values make the helper query version information itself; a failure
                // there is logged and leaves LibraryConfiguration.Current as it was.
                await SetLibraryConfigurationByReaderSettings(_readerSerialNumber!, _readerFirmwareVersion!);

                var command = new ShowRegionCommand
                {
                    ReadParameters = true
                };
                
                await _readerCommander.ExecuteAsync(command);
                // The narrower of the two ranges wins: a region reporting 10 to 31 against library
                // limits of 10 to 29 gives MinPower 10 and MaxPower 29.
                return new ReaderPowerSettings()
                {
                    MinPower = Math.Max(command.MinimumOutputPower!.Value, LibraryConfiguration.Current.MinimumOutputPower),
                    MaxPower = Math.Min(command.MaximumOutputPower!.Value, LibraryConfiguration.Current.MaximumOutputPower)
                };
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, LoggingMessages.Warning.csNotSupportedReaderCommand);
                return new ReaderPowerSettings()
                {
                    MinPower = LibraryConfiguration.Current.MinimumOutputPower,
                    MaxPower = LibraryConfiguration.Current.MaximumOutputPower
                };
            }
            finally
            {
                // Cleared whether or not the query succeeded, so the next call reads version
                // information again unless GetFirmwareVersion runs first.
                _readerSerialNumber = null;
                _readerFirmwareVersion = null;
            }
        }

        /// <summary>
        /// Makes the reader announce itself with a four-second buzz and vibration. The first
        /// command only reads the current alert parameters and takes no action, and that same
        /// object is executed again after the find-me alert.
        /// </summary>
        public async Task FindActiveReaderAsync()
        {
            AlertCommand currentAlertCommand = new AlertCommand
            {
                ReadParameters = true,
                TakeNoAction = true
            };
            await _readerCommander.ExecuteAsync(currentAlertCommand, true);
            var cmdAlert = new AlertCommand
            {
                FindMe = true,
                BuzzerEnabled = TriState.Yes,
                VibrateEnabled = TriState.Yes,
                BuzzerTone = BuzzerTone.Two,
                AlertDuration = AlertDuration.FourSec
            };

            await _readerCommander.ExecuteAsync(cmdAlert, true);
            await _readerCommander.ExecuteAsync(currentAlertCommand, false);
        }

        /// <summary>
        /// Picks the library configuration for this device, reading version information from the
        /// reader when either value is null or empty. Errors, including a firmware string that
        /// Version cannot parse, are logged and not rethrown.
        /// </summary>
        private async Task SetLibraryConfigurationByReaderSettings(string serialNumber, string firmwareVersion)
        {
            try
            {
                if (string.IsNullOrEmpty(serialNumber) || string.IsNullOrEmpty(firmwareVersion))
                {
                    var versionCommand = await _readerCommander.ReadOnlyAsync<VersionInformationCommand>();
                    serialNumber = versionCommand.SerialNumber!;
                    firmwareVersion = versionCommand.FirmwareVersion!;
                }

                LibraryConfiguration.Current = LibraryConfiguration.ConfigurationForDevice(serialNumber, new Version(firmwareVersion!));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, LoggingMessages.Error.csErrorDuringConfiguringReaderPowerSettings);
            }
        }
    }

}
