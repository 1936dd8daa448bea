/*
 * Holds the connection state shown by a reader button: whether a reader is active, its type and
 * its battery level, all read from the tag reader manager's active reader. State is refreshed when
 * the view model is created, when the manager raises ActiveReaderChanged, and when a resume
 * message arrives through the messaging service. Each of these paths ends in
 * UpdateConnectionFlags. ReadersPageCommand navigates to the connection detail page.
 */
using System;
using System.Windows.Input;
using Prism.Mvvm;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;
using JaltaLio.Mobile.Application.Core.Enums.Messages;
using JaltaLio.Mobile.Models.Messages;
using JaltaLio.Mobile.Reader.Enums;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Presentation.Controls
{
    [Obsolete]
    public class ReaderButtonViewModel : BindableBase
    {
        #region Constructor

        private readonly ITagReaderManager _tagReaderManager;
        private readonly IReaderSettingsManager _readerSettingsManager;
        private readonly IApplicationNavigationService _navigationService;
        private readonly IMessagingService _messagingService;
        /// <summary>
        /// Fields are assigned before UpdateConnectionFlags runs, because it reads both the reader
        /// manager and the settings manager. The initial state is computed before the event and
        /// resume subscriptions are added.
        /// </summary>
        public ReaderButtonViewModel(
            ITagReaderManager tagReaderManager,
            IApplicationNavigationService navigationService,
            IReaderSettingsManager readerSettingsManager,
            IMessagingService messagingService)
        {
            _navigationService = navigationService;
            _tagReaderManager = tagReaderManager;
            _readerSettingsManager = readerSettingsManager;
            _messagingService = messagingService;

            ReadersPageCommand = new DelegateCommand(OnReadersPageCommand);
            UpdateConnectionFlags();

            _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;
            // Subscribes to resume messages under the string form of AppMessagesKey.Resume, with
            // this instance as the subscriber.
            _messagingService.Subscribe<ResumeSource>(this, AppMessagesKey.Resume.ToString(), OnAppResumes);
        }

        #endregion

        #region Commands

        public ICommand ReadersPageCommand { get; }

        #endregion

        #region Properties

        private bool _isConnected;
        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }


        private bool _isConnecting;
        public bool IsConnecting
        {
            get => _isConnecting;
            set => SetProperty(ref _isConnecting, value);
        }

        /// <summary>
        /// Starts as Rfd8500 and changes only once an active reader reports its type; losing the
        /// reader does not reset it.
        /// </summary>
        private ReaderType _readerType = ReaderType.Rfd8500;
        public ReaderType ReaderType
        {
            get => _readerType;
            set => SetProperty(ref _readerType, value);
        }

        
        private int _batteryLevel;
        public int BatteryLevel
        {
            get => _batteryLevel;
            set => SetProperty(ref _batteryLevel, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The command takes a plain action, so navigation is awaited inside an async void method
        /// and the command returns before navigation finishes.
        /// </summary>
        private async void OnReadersPageCommand() =>
            await _navigationService.ToConnectionDetail();

        #endregion

        #region Events

        /// <summary>
        /// The resume source is ignored; any resume re-reads the active reader.
        /// </summary>
        private void OnAppResumes(ResumeSource source)
        {
            UpdateConnectionFlags();
        }

        /// <summary>
        /// The sender and reader argument are ignored; the current active reader is read from the
        /// manager instead.
        /// </summary>
        private void OnActiveReaderChanged(object sender, ReaderInfo e)
        {
            UpdateConnectionFlags();
        }

        /// <summary>
        /// IsConnecting and IsConnected are always opposites. With no active reader, the flags read
        /// connecting and not connected, and ReaderType and BatteryLevel keep their last values.
        /// With a reader, the flags and type are set at once, but BatteryLevel is set only after
        /// the settings manager's call completes, so the shown battery level can lag behind the
        /// other properties.
        /// </summary>
        private async void UpdateConnectionFlags()
        {
            var activeReader = _tagReaderManager.ActiveReader;

            IsConnecting = activeReader == null;
            IsConnected = activeReader != null;

            if (activeReader != null)
            {
                ReaderType = activeReader.ReaderType;
                BatteryLevel = await _readerSettingsManager.GetBatteryLevel();
            }
        }
        #endregion
    }
}
