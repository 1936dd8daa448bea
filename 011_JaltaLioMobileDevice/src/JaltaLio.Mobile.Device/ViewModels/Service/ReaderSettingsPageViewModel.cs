/*
 * Shows and edits the active reader's settings: auto-reconnect, buzzer and vibrate switches, plus
 * read-only firmware, battery, serial number and reader type. On navigation it loads the switches
 * from the reader's sleep and alert settings and the remaining fields from the reader info
 * provider. Changing a switch sends the new value to the reader without waiting, and the buzzer
 * and vibrate values are also stored in application preferences. When the base class passes an
 * ActiveReaderChanged command, the page tells the user the reader is not connected and goes back.
 */
using System;
using System.Threading.Tasks;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Application.Core;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Service
{
    public class ReaderSettingsPageViewModel : ViewModelBase
    {
        private readonly IReaderSettingsManager _readerSettingsManager;
        private readonly IReaderInfoProvider _readerInfoProvider;

        private bool _isAutoReconnect;
        private bool _isBuzzerEnabled;
        private bool _isVibrateEnabled;
        private string _firmwareVersion;
        private int _batteryLevel;
        private string _serialNumber;
        private string _readerType;

        public ReaderSettingsPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderSettingsManager readerSettingsManager,
            IReaderInfoProvider readerInfoProvider) : base(viewModelFacade)
        {
            _readerSettingsManager = readerSettingsManager;
            _readerInfoProvider = readerInfoProvider;
            Title = _translationService.Translate(TranslationConstants.csReaderSettings);
        }

        public int BatteryLevel
        {
            get => _batteryLevel;

            set => SetProperty(ref _batteryLevel, value);
        }

        public bool IsAutoReconnect
        {
            get => _isAutoReconnect;

            set
            {
                // SetProperty returns true only when the value changed, so setting the same value
                // sends nothing to the reader. Unlike buzzer and vibrate, auto-reconnect is not
                // written to application preferences.
                if (SetProperty(ref _isAutoReconnect, value))
                {
                    UpdateAutoReconnect();
                }
            }
        }

        public bool IsBuzzerEnabled
        {
            get => _isBuzzerEnabled;
            set
            {
                if (SetProperty(ref _isBuzzerEnabled, value))
                {
                    UpdateIsBuzzer();
                    // The preference is written right after the reader update is started, without
                    // waiting for that update to succeed.
                    _applicationPreferences.IsBuzzerEnabled = value;
                }
            }
        }

        public bool IsVibrateEnabled
        {
            get => _isVibrateEnabled;

            set
            {
                if (SetProperty(ref _isVibrateEnabled, value))
                {
                    UpdateIsVibrate();
                    _applicationPreferences.IsVibrateEnabled = value;
                }
            }
        }

        public string FirmwareVersion
        {
            get => _firmwareVersion;

            set => SetProperty(ref _firmwareVersion, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;

            set => SetProperty(ref _serialNumber, value);
        }

        public string ReaderType
        {
            get => _readerType;

            set => SetProperty(ref _readerType, value);
        }

        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // Every ActiveReaderChanged command triggers the alert and the back navigation; the
            // current reader is not checked here.
            if (command == enCommand.ActiveReaderChanged)
            {
                NavigateBackIfNoAnyActiveReader().SafeFireAndForget();
            }
        }

        /// <summary>
        /// The method is async void because it overrides a void method; exceptions from the loads
        /// are caught below.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            IsBusy = true;

            try
            {
                var sleepSettings = await _readerSettingsManager.GetSleepSettings();

                // Loaded values go into the backing fields with a manual change notice, so the
                // setters' side effects do not push them straight back to the reader or to
                // preferences.
                _isAutoReconnect = sleepSettings.IsAutoReconnectEnabled;

                RaisePropertyChanged(nameof(IsAutoReconnect));

                var alertSettings = await _readerSettingsManager.GetAlertSettings();

                _isBuzzerEnabled = alertSettings.IsBuzzerEnabled;

                RaisePropertyChanged(nameof(IsBuzzerEnabled));

                _isVibrateEnabled = alertSettings.IsVibrateEnabled;

                RaisePropertyChanged(nameof(IsVibrateEnabled));

                // Runs only if both settings reads succeed. An exception at any step skips the
                // rest, is written to debug output, and leaves the remaining fields at their
                // earlier values.
                var readerInfoProperties = _readerInfoProvider.GetReaderInfoProperties();

                FirmwareVersion = readerInfoProperties.FirmwareVersion;
                BatteryLevel = readerInfoProperties.BatteryLevel;
                SerialNumber = readerInfoProperties.Name;
                ReaderType = readerInfoProperties.ReaderType;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void UpdateAutoReconnect()
        {
            // Not awaited, so the setter returns before the reader confirms the change.
            _readerSettingsManager.UpdateIsAutoReconnect(IsAutoReconnect).SafeFireAndForget();
        }

        private void UpdateIsBuzzer()
        {
            _readerSettingsManager.UpdateIsBuzzer(IsBuzzerEnabled).SafeFireAndForget();
        }

        private void UpdateIsVibrate()
        {
            _readerSettingsManager.UpdateIsVibrate(IsVibrateEnabled).SafeFireAndForget();
        }

        private Task NavigateBackIfNoAnyActiveReader()
        {
            // Runs on the main thread, and the back navigation starts only after the alert task
            // completes.
            return _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                await _alertService.ShowAsync(_translationService.Translate(TranslationConstants.csReaderIsNotConnected));

                await _navigationService.GoBackAsync();
            });
        }
    }
}
