/*
 * Keeps reader settings for binding. The power range comes from app settings; output power,
 * session mode and firmware version are loaded from application preferences. Output power, session
 * mode and firmware version are written back to preferences on every set. Auto-reconnect changes
 * are passed to the reconnect handler, while battery level and the TID flag stay in memory.
 * Setting the minimum or maximum power clamps the current output power into the range. Every
 * property change is logged with its new value through the OnPropertyChanged override.
 */
using System.ComponentModel;
using Prism.Mvvm;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Reader;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Device.ViewModels.Reader
{
    /// <summary>
    /// ReaderConfiguration view model class.
    /// </summary>
    internal class ReaderConfiguration : BindableBase, IReaderConfiguration
    {
        private readonly IReaderAutoReconnectHandler _readerAutoReconnectHandler;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ILogger _logger;
        private int _maximumPower;
        private int _minimumPower;
        private int _outputPower;
        private int _sessionMode;
        private string _firmwareVersion;
        private int _batteryLevel;
        private bool _autoReconnectEnabled;
        private bool _isTidReadable;

        /// <summary>
        /// Constructor of <see cref="ReaderConfiguration"/> instances.
        /// </summary>
        /// <param name="appSettings">App settings.</param>
        /// <param name="readerAutoReconnectHandler">Reader auto reconnect handler.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="applicationPreferences">Application Preferences.</param>
        public ReaderConfiguration(
            AppSettings appSettings,
            IReaderAutoReconnectHandler readerAutoReconnectHandler,
            ILogger logger, 
            IApplicationPreferences applicationPreferences)
        {
            // The preferences reference is stored before any property is set, because the
            // OutputPower, SessionMode and FirmwareVersion setters write to it.
            _readerAutoReconnectHandler = readerAutoReconnectHandler;
            _applicationPreferences = applicationPreferences;
            // OutputPower is still 0 while the range is set, so the clamp calls made by these
            // setters return at once.
            MinimumPower = appSettings.Reader.MinimumPower;
            MaximumPower = appSettings.Reader.MaximumPower;
            // A stored value of 29 is replaced by MaximumPower; any other stored value is used as
            // is. For example, 29 with a maximum of 30 gives 30, while 20 stays 20. Clamping runs
            // only when MinimumPower or MaximumPower is set, so the value assigned here is not
            // clamped.
            OutputPower = applicationPreferences.OutputPower == 29 ? MaximumPower : applicationPreferences.OutputPower;
            SessionMode = applicationPreferences.SessionMode;
            FirmwareVersion = applicationPreferences.ReaderFirmwareVersion;
            // The logger is assigned last, so the property changes made above are not logged; the
            // null-conditional call in OnPropertyChanged skips them.
            _logger = logger;
        }

        /// <summary>
        /// The maximum power.
        /// </summary>
        public int MaximumPower
        {
            get => _maximumPower;
            set
            {
                SetProperty(ref _maximumPower, value);
                // The clamp runs after the new maximum is stored, and it runs even when
                // SetProperty found the value unchanged.
                AdjustOutputPowerValue();
            }
        }

        /// <summary>
        /// The minimum power.
        /// </summary>
        public int MinimumPower
        {
            get => _minimumPower;
            set
            {
                SetProperty(ref _minimumPower, value);
                AdjustOutputPowerValue();
            }
        }

        /// <summary>
        /// The output power.
        /// </summary>
        public int OutputPower
        {
            get => _outputPower;
            set
            {
                SetProperty(ref _outputPower, value);
                // The write to preferences happens on every set, including values that are
                // unchanged and values set by the clamp.
                _applicationPreferences.OutputPower = OutputPower;
            }
        }

        /// <summary>
        /// The session mode.
        /// </summary>
        public int SessionMode
        {
            get => _sessionMode;
            set
            {
                SetProperty(ref _sessionMode, value);
                _applicationPreferences.SessionMode = SessionMode;
            }
        }

        /// <summary>
        /// The firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get => _firmwareVersion;
            set
            {
                SetProperty(ref _firmwareVersion, value);
                _applicationPreferences.ReaderFirmwareVersion = FirmwareVersion;
            }
        }

        /// <summary>
        /// The battery level.
        /// </summary>
        public int BatteryLevel
        {
            get => _batteryLevel;
            set => SetProperty(ref _batteryLevel, value);
        }
        
        /// <summary>
        /// Value is auto reconnect is enabled.
        /// </summary>
        public bool AutoReconnectEnabled
        {
            get => _autoReconnectEnabled;
            set
            {
                SetProperty(ref _autoReconnectEnabled, value); 
                // The handler is called on every set, even when the value did not change and no
                // change notification was raised.
                _readerAutoReconnectHandler.HandleReaderAutoReconnect(value);
            }
        }

        /// <summary>
        /// The is tid readable.
        /// </summary>
        public bool IsTidReadable
        {
            get => _isTidReadable;
            set => SetProperty(ref _isTidReadable, value);
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // The logged value comes from GetValueByPropertyName. IsTidReadable and any unlisted
            // property are logged with an empty string.
            _logger?.LogInformation(
                LoggingMessages.Information.csReaderConfigurationPropertyChanged,
                args.PropertyName,
                GetValueByPropertyName(args.PropertyName));
        }

        private string GetValueByPropertyName(string propertyName)
        {
            var result = string.Empty;

            switch (propertyName)
            {
                case nameof(MaximumPower):
                    return MaximumPower.ToString();
                
                case nameof(MinimumPower):
                    return MinimumPower.ToString();
                
                case nameof(OutputPower):
                    return OutputPower.ToString();
                
                case nameof(SessionMode):
                    return SessionMode.ToString();
                
                case nameof(FirmwareVersion):
                    return FirmwareVersion.ToString();
                
                case nameof(BatteryLevel):
                    return BatteryLevel.ToString();
                
                case nameof(AutoReconnectEnabled):
                    return AutoReconnectEnabled.ToString();

                default:
                    return result;
            }
        }

        /// <summary>
        /// Clamps output power into the current range. For example, with a range of 10 to 30, an
        /// output of 35 becomes 30 and an output of 5 becomes 10. An output of 0 is left as is.
        /// Assigning OutputPower here saves the clamped value to preferences. That setter does not
        /// call this method again, so there is no recursion.
        /// </summary>
        private void AdjustOutputPowerValue()
        {
            if (OutputPower == 0)
                return;

            if (OutputPower > MaximumPower)
            {
                OutputPower = MaximumPower;
                return;
            }

            if (OutputPower < MinimumPower)
            {
                OutputPower = MinimumPower;
                return;
            }
        }
    }
}
