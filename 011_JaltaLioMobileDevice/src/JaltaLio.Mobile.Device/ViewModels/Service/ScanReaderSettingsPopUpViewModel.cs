/*
 * Backs a pop-up that edits a reader's scan session and scan mode, either by tapping one of two
 * preset combinations or by picking both values by hand. The constructor builds the session,
 * scan-mode and preset lists, then replays the incoming settings through the same selection
 * handlers the UI commands use. The session, scan-mode and preset handlers call one another: a
 * session or mode change looks up a matching preset, and choosing a preset drives the mode and
 * session handlers, with the preset's IsSelected guard ending the loop. TagFocus pins the session
 * to S1 and disables the others, and the earlier session comes back when another mode is picked.
 * Applying or tapping the background closes through CloseCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Presentation.Core.Converters;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Reader.Enums;

namespace JaltaLio.Mobile.Device.ViewModels.Service
{
    public class ScanReaderSettingsPopUpViewModel : PopUpViewModelBase<ScanReaderSettings>
    {
        #region Attributes

        private bool _isDefaultScanSettingsSelected;
        private bool _isCustomScanSettingsVisible;
        /// <summary>
        /// Set only while SelectDefaultScanSettingByScanReaderSettings selects a preset, so that
        /// session changes driven by the preset skip the session warning, and the preset is neither
        /// applied nor the pop-up closed at once.
        /// </summary>
        private bool _ignoreScanSessionWarning;
        /// <summary>
        /// -1 means no session is saved; otherwise it holds the session's int value from before
        /// TagFocus forced S1, so that session can be restored when another scan mode is chosen.
        /// </summary>
        private int _readerSessionBackupValue = -1;
        private bool? _isSessionInformationVisible;
        private bool? _isScanModeInformationVisible;

        private SelectableViewModel<int> _selectedSession;

        private SelectableViewModel<InventoryCommandMode> _selectedScanMode;

        private SelectableViewModel<ScanReaderSettings> _selectedDefaultScanSetting;

        /// <summary>
        /// The S1 entry of Sessions, the one session left enabled under TagFocus.
        /// </summary>
        private readonly SelectableViewModel<int> _tagFocusFirstSession;

        private readonly TaskCompletionSource<ScanReaderSettings> _taskCompletionSource;

        #endregion

        #region Constructors

        public ScanReaderSettingsPopUpViewModel(ScanReaderSettings scanReaderSettings,
            TaskCompletionSource<ScanReaderSettings> taskCompletionSource) : base(scanReaderSettings, taskCompletionSource)
        {
            _taskCompletionSource = taskCompletionSource;

            ApplyCommand = new DelegateCommand(OnApplyCommand);
            SelectSessionCommand = new DelegateCommand<SelectableViewModel<int>>(OnSelectSessionCommand);
            SelectScanModeCommand = new DelegateCommand<SelectableViewModel<InventoryCommandMode>>(OnSelectScanModeCommand);
            SelectDefaultScanSettingCommand = new DelegateCommand<SelectableViewModel<ScanReaderSettings>>(OnSelectDefaultScanSettingCommand);
            ShowCustomScanSettingCommand = new DelegateCommand(OnShowCustomScanSettingCommand);
            ShowSessionInformationCommand = new DelegateCommand(OnShowSessionInformationCommand);
            ShowScanModeInformationCommand = new DelegateCommand(OnShowScanModeInformationCommand);

            // Each session item wraps a SessionMode value cast to int, so selection compares plain
            // ints with ScanReaderSettings.SelectedSession.
            Sessions = new ObservableCollection<SelectableViewModel<int>>(Enum.GetValues(typeof(SessionMode)).OfType<SessionMode>().Select(x => new SelectableViewModel<int>((int)x)));
            var converter = new ScanCommandModeTranslationConverter();
            // Each scan mode gets a display title from the translation converter, called with the
            // invariant culture.
            ScanModes = new ObservableCollection<SelectableViewModel<InventoryCommandMode>>(Enum.GetValues(typeof(InventoryCommandMode)).OfType<InventoryCommandMode>().Select(x => new SelectableViewModel<InventoryCommandMode>(x)
            {
                Title = (string)converter.Convert(x, typeof(InventoryCommandMode), null, System.Globalization.CultureInfo.InvariantCulture)
            }));

            DefaultScanSettings = new ObservableCollection<SelectableViewModel<ScanReaderSettings>>(GetDefaultScanSettings());

            // First throws if the incoming session matches no SessionMode value. The session must
            // be set before the scan mode, because the TagFocus branch reads
            // SelectedSession.Model.
            SelectedSession = Sessions.First(x => x.Model == scanReaderSettings.SelectedSession);
            SelectedSession.IsSelected = true;
            // Must be assigned before the scan-mode call below, which hands it to the session
            // command when the incoming mode is TagFocus.
            _tagFocusFirstSession = Sessions.First(x => (int)x.Model == (int)SessionMode.S1);

            // Called directly rather than through the command; since SelectedScanMode is still
            // null, it takes the first-selection branch.
            OnSelectScanModeCommand(ScanModes.First(x => (int)x.Model == (int)scanReaderSettings.SelectedScanMode));

            // Marks the preset whose mode and session equal the incoming ones, if there is one;
            // the flag set inside keeps this from applying and closing the pop-up.
            SelectDefaultScanSettingByScanReaderSettings(scanReaderSettings.SelectedScanMode, scanReaderSettings.SelectedSession);
        }

        #endregion

        #region Properties

        public ICommand ApplyCommand { get; }
        public ICommand SelectSessionCommand { get; }
        public ICommand SelectScanModeCommand { get; }
        public ICommand SelectDefaultScanSettingCommand { get; }
        public ICommand ShowCustomScanSettingCommand { get; }
        public ICommand ShowSessionInformationCommand { get; }
        public ICommand ShowScanModeInformationCommand { get; }

        public ObservableCollection<SelectableViewModel<int>> Sessions { get; }
        public ObservableCollection<SelectableViewModel<InventoryCommandMode>> ScanModes { get; }
        public ObservableCollection<SelectableViewModel<ScanReaderSettings>> DefaultScanSettings { get; }

        public SelectableViewModel<int> SelectedSession
        {
            get => _selectedSession;
            set => SetProperty(ref _selectedSession, value);
        }

        public SelectableViewModel<InventoryCommandMode> SelectedScanMode
        {
            get => _selectedScanMode;
            set => SetProperty(ref _selectedScanMode, value);
        }

        public SelectableViewModel<ScanReaderSettings> SelectedDefaultScanSetting
        {
            get => _selectedDefaultScanSetting;
            set => SetProperty(ref _selectedDefaultScanSetting, value);
        }

        public bool IsDefaultScanSettingsSelected
        {
            get => _isDefaultScanSettingsSelected;
            set => SetProperty(ref _isDefaultScanSettingsSelected, value);
        }

        public bool IsCustomScanSettingsVisible
        {
            get => _isCustomScanSettingsVisible;
            set => SetProperty(ref _isCustomScanSettingsVisible, value);
        }

        public bool? IsSessionInformationVisible
        {
            get => _isSessionInformationVisible;
            set => SetProperty(ref _isSessionInformationVisible, value);
        }

        public bool? IsScanModeInformationVisible
        {
            get => _isScanModeInformationVisible;
            set => SetProperty(ref _isScanModeInformationVisible, value);
        }

        #endregion

        #region Methods

        public override void OnBackGroundClicked()
        {
            base.OnBackGroundClicked();
            // Closes with a null parameter, so no new settings are passed.
            CloseCommand.Execute(null);
        }

        private void OnApplyCommand()
        {
            // Builds a fresh settings object from the current session and the int value of the
            // current scan mode.
            var scanReaderSettings = new ScanReaderSettings(SelectedSession.Model, (int)SelectedScanMode.Model);

            CloseCommand.Execute(scanReaderSettings);
        }

        private void OnSelectSessionCommand(SelectableViewModel<int> model)
        {
            // Disabled sessions, which are the non-S1 ones under TagFocus, and the session already
            // selected are ignored.
            if (!model.IsEnabled || SelectedSession.Model == model.Model)
            {
                return;
            }

            // Any session above S1 shows a warning, unless the change comes from a preset lookup.
            if (model.Model > (int)SessionMode.S1 && !_ignoreScanSessionWarning)
            {
                _alertService.Show(_translationService.Translate(TranslationConstants.csScanSessionWarning), null);
            }

            // Under TagFocus a non-S1 choice is redirected to S1 through the command, after the
            // current session is saved as the backup.
            if (SelectedScanMode.Model == InventoryCommandMode.TagFocus && model.Model != (int)SessionMode.S1)
            {
                _readerSessionBackupValue = SelectedSession.Model;
                SelectSessionCommand.Execute(Sessions.First(x => x.Model == (int)SessionMode.S1));

                return;
            }

            // The new item is flagged, the old one cleared, and the reference swapped, so only one
            // session shows as selected.
            model.IsSelected = true;
            SelectedSession.IsSelected = false;
            SelectedSession = model;
            SelectedSession.IsSelected = true;

            // Lets the preset list follow a manual change: a matching preset gets marked,
            // otherwise the current preset is unmarked.
            SelectDefaultScanSettingByScanReaderSettings((int)SelectedScanMode.Model, SelectedSession.Model);
        }

        private void OnSelectScanModeCommand(SelectableViewModel<InventoryCommandMode> model)
        {
            // Only the constructor's first call finds no current mode; later calls for the mode
            // already selected return early.
            if (SelectedScanMode == null)
            {
                SelectedScanMode = model;
                SelectedScanMode.IsSelected = true;
            }
            else
            {
                if (SelectedScanMode.Model == model.Model)
                {
                    return;
                }

                SelectedScanMode.IsSelected = false;
                SelectedScanMode = model;
                SelectedScanMode.IsSelected = true;
            }

            // Example: in a non-TagFocus mode with session S2, picking TagFocus saves S2's value,
            // moves to S1 and disables every other session. Picking another mode afterwards
            // re-enables them all, reselects S2 through the command and resets the backup to -1.
            if (SelectedScanMode.Model == InventoryCommandMode.TagFocus)
            {
                _readerSessionBackupValue = SelectedSession.Model;
                SelectSessionCommand.Execute(_tagFocusFirstSession);
                Sessions.Where(x => x.Model != _tagFocusFirstSession.Model).ForEach(x => x.IsEnabled = false);

                SelectDefaultScanSettingByScanReaderSettings((int)SelectedScanMode.Model, SelectedSession.Model);
            }
            else
            {
                Sessions.ForEach(x => x.IsEnabled = true);

                if (_readerSessionBackupValue > -1)
                {
                    // Returns after restoring, because the session handler already updates the
                    // preset selection.
                    SelectSessionCommand.Execute(Sessions.First(x => x.Model == _readerSessionBackupValue));
                    _readerSessionBackupValue = -1;

                    return;
                }

                SelectDefaultScanSettingByScanReaderSettings((int)SelectedScanMode.Model, SelectedSession.Model);
            }
        }

        private void OnSelectDefaultScanSettingCommand(SelectableViewModel<ScanReaderSettings> model)
        {
            // Stops the loop back from the mode and session handlers, which look up and reselect
            // this same preset while it is still marked.
            if (SelectedDefaultScanSetting == model && model.IsSelected)
            {
                return;
            }

            if (SelectedDefaultScanSetting != null)
            {
                SelectedDefaultScanSetting.IsSelected = false;
            }
            model.IsSelected = true;
            SelectedDefaultScanSetting = model;

            // Mode goes before session: leaving TagFocus first re-enables the sessions and
            // entering it disables them, so the preset's session is then accepted or redirected to
            // match. Both handlers are called directly, not through the commands.
            OnSelectScanModeCommand(ScanModes.First(x => (int)x.Model == model.Model.SelectedScanMode));
            OnSelectSessionCommand(Sessions.First(x => x.Model == model.Model.SelectedSession));

            // Tapping a preset while the custom panel is hidden applies it and closes at once;
            // with the panel open, or during a lookup, it only changes the selection.
            if (IsCustomScanSettingsVisible || _ignoreScanSessionWarning)
            {
                return;
            }

            OnApplyCommand();
        }

        private void OnShowCustomScanSettingCommand()
        {
            // Opening or closing the custom panel also hides both information panels.
            IsCustomScanSettingsVisible = !IsCustomScanSettingsVisible;

            IsSessionInformationVisible = false;
            IsScanModeInformationVisible = false;
        }

        /// <summary>
        /// Lazy iterator, enumerated once by the constructor. It takes the first two entries of
        /// ScanReaderSettings.GetDefaultScanSettings, calling it again for each, and titles them
        /// Speed and Density.
        /// </summary>
        private IEnumerable<SelectableViewModel<ScanReaderSettings>> GetDefaultScanSettings()
        {
            yield return new SelectableViewModel<ScanReaderSettings>(ScanReaderSettings.GetDefaultScanSettings().ElementAt(0))
            {
                Title = _translationService.Translate(TranslationConstants.csSpeed)
            };

            yield return new SelectableViewModel<ScanReaderSettings>(ScanReaderSettings.GetDefaultScanSettings().ElementAt(1))
            {
                Title = _translationService.Translate(TranslationConstants.csDensity)
            };
        }

        private void OnShowSessionInformationCommand()
        {
            // Showing one information panel hides the other.
            IsScanModeInformationVisible = false;
            IsSessionInformationVisible = !IsSessionInformationVisible;
        }

        private void OnShowScanModeInformationCommand()
        {
            IsSessionInformationVisible = false;
            IsScanModeInformationVisible = !IsScanModeInformationVisible;
        }

        private void SelectDefaultScanSettingByScanReaderSettings(int selectedScanMode, int selectedSession)
        {
            // The first preset whose mode and session both match, or null.
            var defaultScanSetting = DefaultScanSettings.FirstOrDefault(x => x.Model.SelectedScanMode == selectedScanMode && x.Model.SelectedSession == selectedSession);

            if (defaultScanSetting != null)
            {
                // The flag wraps the call so the preset's session change shows no warning and the
                // preset is not applied.
                _ignoreScanSessionWarning = true;
                OnSelectDefaultScanSettingCommand(defaultScanSetting);
                _ignoreScanSessionWarning = false;
            }
            else if (SelectedDefaultScanSetting != null)
            {
                // No preset matches, so the old preset is only unmarked and stays in
                // SelectedDefaultScanSetting; the IsSelected check lets it be chosen again later.
                SelectedDefaultScanSetting.IsSelected = false;
            }
        }
        #endregion
    }
}
