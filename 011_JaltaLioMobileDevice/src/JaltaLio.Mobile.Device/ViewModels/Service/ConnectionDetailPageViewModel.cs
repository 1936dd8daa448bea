/*
 * Backs a page that lists known tag readers and lets the user connect, disconnect, locate or add
 * one, keeping each row's connection status and battery level in step with the reader manager.
 * While the page is shown it subscribes to the manager's ActiveReaderChanged and ReadersUpdated
 * events, and it unsubscribes on leaving, so event-driven updates reach the list only during that
 * window. Entering the page starts a refresh that reads the active reader's battery level and then
 * asks the manager to refresh its readers. ReadersUpdated clears and rebuilds Items through
 * FilterReadersAsync. Both that rebuild and active-reader changes add rows through
 * RefreshReaderInfoAsync, which puts the connected reader first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Prism.Navigation;

using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums.Connection;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Reader;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Reader;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Service
{
    public class ConnectionDetailPageViewModel : ViewModelBase
    {
        private readonly IReaderSettingsManager _readerSettingsManager;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IActiveReaderFacade _activeReaderFacade;
        private readonly IReaderAutoReconnectHandler _readerAutoReconnectHandler;
        private readonly IBluetoothService _bluetoothService;

        /// <summary>
        /// Rows bound to the list; the connected reader is placed at index 0 when its row is added
        /// or when it becomes active.
        /// </summary>
        public ObservableCollection<ReaderInfoViewModel> Items { get; } = new ObservableCollection<ReaderInfoViewModel>();
        public ConnectionDetailPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            ITagReaderManager tagReaderManager,
            IReaderSettingsManager readerSettingsManager,
            IActiveReaderFacade activeReaderFacade,
            IReaderAutoReconnectHandler readerAutoReconnectHandler,
            IBluetoothService bluetoothService)
            : base(viewModelFacade)
        {
            _readerSettingsManager = readerSettingsManager;
            _tagReaderManager = tagReaderManager;
            _activeReaderFacade = activeReaderFacade;
            _readerAutoReconnectHandler = readerAutoReconnectHandler;
            _bluetoothService = bluetoothService;

            ConnectReaderCommand = new AsyncCommand<ReaderInfoViewModel>(OnConnectReader);
            DisconnectCommand = new AsyncCommand(OnDisconnect);
            AddNewCommand = new AsyncCommand(OnAddNewCommand);
            SettingsCommand = new AsyncCommand(OnSettingsCommand);
            BluetoothSettingsCommand = new DelegateCommand(OnBluetoothSettingsCommand);
            RefreshCommand = new AsyncCommand(RefreshCommandAsync);
            FindReaderCommand = new AsyncCommand<ReaderInfoViewModel>(FindReaderCommandAsync);
        }

        public IAsyncCommand<ReaderInfoViewModel> ConnectReaderCommand { get; }
        public IAsyncCommand DisconnectCommand { get; }
        public IAsyncCommand AddNewCommand { get; }
        public IAsyncCommand SettingsCommand { get; }
        public ICommand BluetoothSettingsCommand { get; }
        public IAsyncCommand RefreshCommand { get; }
        public IAsyncCommand<ReaderInfoViewModel> FindReaderCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Removed again in OnNavigatedFrom; without the matching removal the handlers would
            // keep changing Items after the page is left.
            _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;
            _tagReaderManager.ReadersUpdated += OnReadersUpdated;

            // Started without awaiting, so OnNavigatedTo returns at once.
            RefreshCommandAsync().SafeFireAndForget();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            _tagReaderManager.ActiveReaderChanged -= OnActiveReaderChanged;
            _tagReaderManager.ReadersUpdated -= OnReadersUpdated;
        }

        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            // With no source route recorded, back goes to the dashboard; otherwise it navigates to
            // that route with the current navigation parameters. Both paths return false.
            if (string.IsNullOrEmpty(_sourceRoute))
            {
                await _navigationService.ToDashboardAsync();
            }
            else
            {
                await _navigationService.NavigateAsync(_sourceRoute, NavigationParameters);
            }

            return false;
        }

        private Task OnSettingsCommand()
        {
            // Ignored while a connect, disconnect or list rebuild has IsBusy set.
            if (IsBusy)
            {
                return Task.CompletedTask;
            }

            return _navigationService.ToActiveReaderSettings();
        }

        private async Task OnDisconnect()
        {
            try
            {
                IsBusy = true;

                await _tagReaderManager.DisconnectActiveReader();

                // The list is rebuilt after disconnecting, so the former active reader is filtered
                // again; if it is in ReadersWithoutAutoReconnect, it drops out once it is no
                // longer active.
                await FilterReadersAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task FindReaderCommandAsync(ReaderInfoViewModel viewModel) => _readerSettingsManager.FindActiveReaderAsync();

        private async Task OnConnectReader(ReaderInfoViewModel readerVM)
        {
            // Null rows, rows already Connected and taps while busy are ignored, so only one
            // connect attempt runs at a time from this page.
            if (readerVM is null ||
                readerVM.ConnectionStatus == ConnectionStatus.Connected ||
                IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;

                readerVM.SetConnectionStatus(ConnectionStatus.Connecting);

                // The row shows Connecting for at least two seconds before the connect call is
                // made.
                await Task.Delay(TimeSpan.FromSeconds(2));

                // Success is not marked here, because Connected is set only by
                // OnActiveReaderChanged and RefreshReaderInfoAsync. A failure marks the row
                // ConnectionFailed and logs a warning without rethrowing.
                await _tagReaderManager.Connect(readerVM.Reader.ToModel());
            }
            catch (Exception e)
            {
                readerVM.SetConnectionStatus(ConnectionStatus.ConnectionFailed);
                _logger.LogWarning(e, LoggingMessages.Warning.csUnableToConnectToReader, nameof(OnConnectReader));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task OnAddNewCommand() => _activeReaderFacade.InitializeNewConnectionAsync();

        private void OnReadersUpdated(object sender, IReadOnlyList<ReaderInfo> e)
        {
            // An event handler cannot await, so the rebuild is started and left to run.
            FilterReadersAsync().SafeFireAndForget();
        }

        private async void OnActiveReaderChanged(object sender, ReaderInfo e)
        {
            // A null reader means none is active, so only the first Connected row is set to
            // Disconnected.
            if (e is null)
            {
                Items.FirstOrDefault(i => i.ConnectionStatus == ConnectionStatus.Connected)?.SetConnectionStatus(ConnectionStatus.Disconnected);
            }
            else
            {
                // Every row is reset first so that only the newly active reader ends up Connected.
                Items.ForEach(r => r.SetConnectionStatus(ConnectionStatus.Disconnected));

                ReaderInfoViewModel readerItem = Items.FirstOrDefault(i => i.Reader.Id == e.Id);

                if (readerItem != null)
                {
                    readerItem.SetConnectionStatus(ConnectionStatus.Connected);

                    // A failed battery read is only logged; the row is still moved to the top.
                    try
                    {
                        readerItem.BatteryLevel = await _readerSettingsManager.GetBatteryLevel();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning(ex, "Unable to read battery level in {0}", nameof(OnActiveReaderChanged));
                    }

                    // Removing the row and re-inserting it at index 0 on the main thread moves it
                    // to the top of the bound list, with a half-second gap between the two steps.
                    await _essentialsService.ExecuteInMainThread(async () =>
                    {
                        Items.Remove(readerItem);

                        await Task.Delay(TimeSpan.FromSeconds(0.5));

                        Items.Insert(0, readerItem);
                    });
                }
                else
                {
                    // The active reader has no row yet, so RefreshReaderInfoAsync creates one and
                    // inserts it at index 0 because its Id matches ActiveReader.
                    await _essentialsService.ExecuteInMainThread(() => RefreshReaderInfoAsync(e));
                }
            }
        }

        private Task FilterReadersAsync()
        {
            // The whole rebuild runs on the main thread because it changes the bound Items
            // collection. IsBusy is cleared in finally even if a refresh throws.
            return _essentialsService.ExecuteInMainThread(async () =>
            {
                IsBusy = true;

                try
                {
                    Items.Clear();

                    await Task.Delay(TimeSpan.FromSeconds(0.4));

                    // Keeps the active reader plus every reader not listed in
                    // ReadersWithoutAutoReconnect. For example, readers A, B and C, with B active
                    // and {B, C} listed, give rows for A and B.
                    var readers = _tagReaderManager.Readers.Where(r => _tagReaderManager.ActiveReader?.Id == r.Id || !_readerAutoReconnectHandler.ReadersWithoutAutoReconnect.Contains(r.Id));

                    foreach (var reader in readers)
                    {
                        // Each reader is awaited in turn, so every row's position is settled
                        // before the next: the active reader goes to index 0 and the others are
                        // appended in manager order.
                        await RefreshReaderInfoAsync(reader);
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        private async Task RefreshReaderInfoAsync(ReaderInfo e)
        {
            // An existing row is not recreated; it only takes the saved properties, if there are
            // any, and keeps its status and place.
            ReaderInfoViewModel viewModel = Items.FirstOrDefault(x => x?.Reader?.Id == e.Id);

            ReaderInfoProperties savedReaderApplicationPropertiesInfo = _applicationPreferences.ReaderInfoProperties.FirstOrDefault(x => x.Id == e.Id);

            if (viewModel != null)
            {
                if (savedReaderApplicationPropertiesInfo != null)
                {
                    viewModel.UpdateModel(savedReaderApplicationPropertiesInfo);
                }

                return;
            }

            // A new row starts from the reader info, and saved application properties with the
            // same Id, when present, then replace its model.
            viewModel = new ReaderInfoViewModel(e.ToModel());

            if (viewModel.Reader.Id == _tagReaderManager.ActiveReader?.Id)
            {
                viewModel.SetConnectionStatus(ConnectionStatus.Connected);

                // Only the active reader's row gets a battery level, and an exception from this
                // read propagates to the caller.
                viewModel.BatteryLevel = await _readerSettingsManager.GetBatteryLevel();
            }

            if (savedReaderApplicationPropertiesInfo != null)
            {
                viewModel.UpdateModel(savedReaderApplicationPropertiesInfo);
            }

            if (viewModel.ConnectionStatus == ConnectionStatus.Connected)
            {
                Items.Insert(0, viewModel);
            }
            else
            {
                Items.Add(viewModel);
            }
        }

        private void OnBluetoothSettingsCommand()
        {
            _bluetoothService.OpenBluetoothSettings();
        }

        private async Task RefreshCommandAsync()
        {
            // When no reader is active, the battery step is an already completed task, so only
            // RefreshReaders runs.
            Task getBatteryLevelTask = Task.CompletedTask;

            if (_tagReaderManager.ActiveReader != null)
            {
                getBatteryLevelTask = _readerSettingsManager.GetBatteryLevel(true);
            }

            await getBatteryLevelTask;

            // Readers are refreshed only after the battery read finishes, so an exception from
            // that read skips the refresh.
            await _tagReaderManager.RefreshReaders();
        }
    }
}
