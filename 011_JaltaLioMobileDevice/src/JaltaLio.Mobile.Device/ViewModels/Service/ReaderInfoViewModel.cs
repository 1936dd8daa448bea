/*
 * Represents one reader row in the connection list, holding the reader's saved properties, its
 * connection status and battery level, plus flags that decide which parts of the row are shown.
 * UpdateModelVirtual swaps in new properties and formats the last-used date and time. The page
 * calls SetConnectionStatus to move the row between statuses, and tapping a row that is not
 * connected toggles IsExpanded. The visibility flags are computed from IsExpanded and
 * ConnectionStatus, so every change raises property-changed for them by hand.
 */
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Connection;
using JaltaLio.Mobile.Application.Core.Models.Reader;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Service
{
    public class ReaderInfoViewModel : ViewModelBase<ReaderInfoProperties>
    {
        /// <summary>
        /// Assigned only in UpdateModelVirtual; Reader, FirmwareVersion and SerialNumber all read
        /// from it.
        /// </summary>
        private ReaderInfoProperties _readerInfo;
        private int _batteryLevel;
        private bool _isExpanded;

        public ReaderInfoViewModel(ReaderInfoProperties model) : base(model)
        {
            TapCommand = new AsyncCommand(TapCommandAsync);
        }

        public ICommand TapCommand { get; }

        public ReaderInfoProperties Reader => _readerInfo;
        public ConnectionStatus ConnectionStatus { get; private set; }
        public int BatteryLevel
        {
            get => _batteryLevel;

            set => SetProperty(ref _batteryLevel, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;

            set => SetProperty(ref _isExpanded, value);
        }
        /// <summary>
        /// True when the row is expanded and either Disconnected or ConnectionFailed, so the
        /// connect option also stays for a row whose attempt failed.
        /// </summary>
        public bool IsConnectVisible => IsExpanded && (ConnectionStatus == ConnectionStatus.Disconnected || ConnectionStatus == ConnectionStatus.ConnectionFailed);
        public bool IsExpandedAndAvailableForConnections => IsExpanded && ConnectionStatus == ConnectionStatus.Disconnected;
        public bool IsExpandedAndConnecting => IsExpanded && ConnectionStatus == ConnectionStatus.Connecting;
        public bool IsExpandedAndConnectionFailed => IsExpanded && ConnectionStatus == ConnectionStatus.ConnectionFailed;
        public bool IsConnected => ConnectionStatus == ConnectionStatus.Connected;
        public string FirmwareVersion => _readerInfo.FirmwareVersion;
        /// <summary>
        /// SerialNumber reports the model's Name.
        /// </summary>
        public string SerialNumber => _readerInfo.Name;
        public string LastUsedDate { get; private set; }
        public string LastUsedTime { get; private set; }
        public bool IsLastUsedDateVisible { get; private set; }

        protected override void UpdateModelVirtual(ReaderInfoProperties model)
        {
            base.UpdateModelVirtual(model);

            _readerInfo = model;

            // A LastUsedDateTime of DateTime.MinValue leaves the date fields and
            // IsLastUsedDateVisible with their previous values, and no change notice is raised for
            // them or for FirmwareVersion.
            if (_readerInfo.LastUsedDateTime > System.DateTime.MinValue)
            {
                IsLastUsedDateVisible = true;
                // Converted to local time and formatted with the invariant culture, which gives
                // month/day/four-digit year and a 12-hour time with an AM or PM marker whatever
                // the device language.
                LastUsedDate = _readerInfo.LastUsedDateTime.ToLocalTime().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                LastUsedTime = _readerInfo.LastUsedDateTime.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture);

                RaisePropertyChanged(nameof(FirmwareVersion));
                RaisePropertyChanged(nameof(LastUsedDate));
                RaisePropertyChanged(nameof(LastUsedTime));
            }

            UpdateConnectionStatusProperties();
        }

        internal void SetConnectionStatus(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
            RaisePropertyChanged(nameof(ConnectionStatus));

            // For Connecting, only IsConnectVisible and IsExpandedAndConnecting are raised again;
            // any other status raises all five derived flags.
            if (ConnectionStatus == ConnectionStatus.Connecting)
            {
                RaisePropertyChanged(nameof(IsConnectVisible));
                RaisePropertyChanged(nameof(IsExpandedAndConnecting));
            }
            else
            {
                UpdateConnectionStatusProperties();
            }
        }

        private Task TapCommandAsync()
        {
            // Connected rows ignore taps and keep their current expanded state.
            if (ConnectionStatus == ConnectionStatus.Connected)
            {
                return Task.CompletedTask;
            }

            // IsExpanded raises its own change, but the derived flags also depend on it, so they
            // are raised next.
            IsExpanded = !IsExpanded;

            UpdateConnectionStatusProperties();

            return Task.CompletedTask;
        }

        private void UpdateConnectionStatusProperties()
        {
            RaisePropertyChanged(nameof(IsExpandedAndConnectionFailed));
            RaisePropertyChanged(nameof(IsExpandedAndAvailableForConnections));
            RaisePropertyChanged(nameof(IsConnected));
            RaisePropertyChanged(nameof(IsConnectVisible));
            RaisePropertyChanged(nameof(IsExpandedAndConnecting));
        }
    }
}
