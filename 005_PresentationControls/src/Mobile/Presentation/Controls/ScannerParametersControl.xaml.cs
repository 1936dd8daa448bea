/*
 * A Xamarin.Forms grid that shows and edits the scan parameters of the active tag reader: output
 * power, session, scan mode and battery level. The constructor resolves its services from the
 * Prism container, binds its child labels, slider and buttons to the control's own bindable
 * properties, and applies the speed preset and layout. Slider moves and session changes are
 * written into the resolved IReaderConfiguration. ActiveReaderChanged events refresh the
 * connection state, battery level and slider range. The Mode property switches between a Simple
 * and an Extended arrangement by moving rows and toggling visibility. The event subscriptions are
 * removed once the control loses its renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Ioc;

using static JaltaLio.Mobile.Presentation.Core.Constants;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Converters;
using JaltaLio.Mobile.Presentation.Contracts;
using JaltaLio.Mobile.Reader.Enums;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class ScannerParametersControl : Grid
    {
        /// <summary>
        /// Backs IsReaderConnected even though the field is named for editability. Like every
        /// property here it defaults to OneWayToSource, so values the control assigns flow out to
        /// the bound source and are not read back from it.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsReaderConnected), typeof(bool), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty OutputPowerProperty = BindableProperty.Create(nameof(OutputPower), typeof(int), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty SessionsProperty = BindableProperty.Create(nameof(Sessions), typeof(IReadOnlyList<int>), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource);

        /// <summary>
        /// Each change is forwarded by SelectedSessionPropertyChanged into
        /// Configuration.SessionMode.
        /// </summary>
        public static readonly BindableProperty SelectedSessionProperty = BindableProperty.Create(nameof(SelectedSession), typeof(int), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource, propertyChanged: SelectedSessionPropertyChanged);

        public static readonly BindableProperty BatteryLevelProperty = BindableProperty.Create(nameof(BatteryLevel), typeof(int), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty SelectedScanModeProperty = BindableProperty.Create(nameof(SelectedScanMode), typeof(InventoryCommandMode), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource);

        /// <summary>
        /// Registered under the name "Mode". Changes run SetScannerParametersControlMode through
        /// the static callback.
        /// </summary>
        public static readonly BindableProperty ScannerParametersControlModeProperty = BindableProperty.Create(nameof(Mode), typeof(ScannerParametersControlMode), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource, propertyChanged: ScannerParametersControlModePropertyChanged);

        /// <summary>
        /// Changes make the two session buttons re-query CanExecute.
        /// </summary>
        public static readonly BindableProperty IsSearchModeEnabledProperty = BindableProperty.Create(nameof(IsSearchModeEnabled), typeof(bool), typeof(ScannerParametersControl), null, BindingMode.OneWayToSource, propertyChanged: OnSearchModeEnabledPropertyChanged);

        /// <summary>
        /// Has a capacity of one. It is handed to ExecuteTaskWithSemaphoreAndIgnoreOthers around
        /// the connection-detail navigation.
        /// </summary>
        private readonly SemaphoreSlim _openReaderSettingsSemaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly ITagReaderManager _tagReaderManager;
        /// <summary>
        /// Despite its name, it is used only to read the battery level.
        /// </summary>
        private readonly IReaderSettingsManager _activeReaderConfigurator;
        private readonly IApplicationNavigationService _navigationService;
        private readonly IRendererResolver _rendererResolver;
        private readonly IEssentialsService _essentialsService;
        private readonly ITranslationService _translationService;
        private readonly IResourcesProvider _resourcesProvider;
        private readonly IApplicationPreferences _applicationPreferences;

        public ScannerParametersControl()
        {
            // This must run first so that the ctr* child views exist before the bindings below
            // reference them.
            InitializeComponent();

            _tagReaderManager = ContainerLocator.Container.Resolve<ITagReaderManager>();
            _activeReaderConfigurator = ContainerLocator.Container.Resolve<IReaderSettingsManager>();
            _navigationService = ContainerLocator.Container.Resolve<IApplicationNavigationService>();
            _rendererResolver = ContainerLocator.Container.Resolve<IRendererResolver>();
            _essentialsService = ContainerLocator.Container.Resolve<IEssentialsService>();
            _translationService = ContainerLocator.Container.Resolve<ITranslationService>();
            _resourcesProvider = ContainerLocator.Container.Resolve<IResourcesProvider>();
            _applicationPreferences = ContainerLocator.Container.Resolve<IApplicationPreferences>();

            Configuration = ContainerLocator.Container.Resolve<IReaderConfiguration>();
            // The value is raised to the minimum but not capped at the maximum. For example,
            // OutputPower 5 with MinimumPower 10 gives 10.
            OutputPower = Math.Max(Configuration.OutputPower, Configuration.MinimumPower);

            // D2 pads to two digits, so 7 is shown as "07 dBm".
            ctrLabelOutputPower.SetBinding(Label.TextProperty, new Binding(nameof(OutputPower), stringFormat: "{0:D2} dBm", source: this));
            ctrLabelSelectedSession.SetBinding(Label.TextProperty, new Binding(nameof(SelectedSession), source: this));
            ctrLabelBatteryLevel.SetBinding(Label.TextProperty, new Binding(nameof(BatteryLevel), stringFormat: "{0:D1}%", source: this));

            ctrLabelSelectedScanMode.SetBinding(Label.TextProperty, new Binding(nameof(SelectedScanMode), converter: new ScanCommandModeTranslationConverter(), source: this));

            // The slider can only be dragged while a reader is connected.
            ctrSlider.SetBinding(IsEnabledProperty, new Binding(nameof(IsReaderConnected), source: this));
            UpdatePowerByConfiguration();
            ctrSlider.ValueChanged += CtrSlider_ValueChanged;
            // The handler is attached before Value is assigned, so if this assignment changes the
            // slider, the value is written back to Configuration.OutputPower.
            ctrSlider.Value = OutputPower;

            ctrBorderedImageButtonSettings.Command = new AsyncCommand(OpenSettingsCommandAsync);

            ctrBorderedImageButtonBatteryLevel.SetBinding(BorderedImageButton.ImageSourceProperty, new Binding(nameof(BatteryLevel), converter: new PercentageValueToImageSourceConverter(), source: this));
            ctrBorderedImageButtonBatteryLevel.SetBinding(BorderedImageButton.ImageColorProperty, new Binding(nameof(BatteryLevel), converter: new BatteryLevelToImageColorConverter(), source: this));

            ctrBorderedButtonReader.Command = new AsyncCommand(OpenApplicationReaderSettingsCommandAsync);

            // Both session buttons are disabled while search mode is on.
            // OnSearchModeEnabledPropertyChanged re-evaluates this predicate.
            ctrBorderedButtonSpeedSessionMode.Command = new DelegateCommand(SelectSpeedSessionModeCommand, () => !IsSearchModeEnabled);
            ctrBorderedButtonDensitySessionMode.Command = new DelegateCommand(SelectDensitySessionModeCommand, () => !IsSearchModeEnabled);

            _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;

            // Runs the handler once with a null argument to initialise the connection state
            // without waiting for an event. Because the handler is async void, BatteryLevel is
            // filled in after the constructor continues.
            OnActiveReaderChanged(this, null);

            // Publishes every SessionMode value as its int, in enum declaration order.
            Sessions = Enum.GetValues(typeof(SessionMode))
                .OfType<SessionMode>()
                .Select(e => (int)e)
                .ToList();

            UpdateReaderIcon();

            // Starts on the speed preset. This overwrites SelectedSession and SelectedScanMode
            // before the layout below is computed from them.
            SelectSpeedSessionModeCommand();

            SelectDefaultScanSettingByScanReaderSettings(SelectedScanMode, SelectedSession);
        }

        public IReaderConfiguration Configuration { get; }

        public ScannerParametersControlMode Mode
        {
            get => (ScannerParametersControlMode)GetValue(ScannerParametersControlModeProperty);
            set => SetValue(ScannerParametersControlModeProperty, value);
        }

        public InventoryCommandMode SelectedScanMode
        {
            get => (InventoryCommandMode)GetValue(SelectedScanModeProperty);
            set => SetValue(SelectedScanModeProperty, value);
        }

        public int BatteryLevel
        {
            get => (int)GetValue(BatteryLevelProperty);
            set => SetValue(BatteryLevelProperty, value);
        }

        public int SelectedSession
        {
            get => (int)GetValue(SelectedSessionProperty);
            set => SetValue(SelectedSessionProperty, value);
        }

        public IReadOnlyList<int> Sessions
        {
            get => (IReadOnlyList<int>)GetValue(SessionsProperty);
            set => SetValue(SessionsProperty, value);
        }

        public int OutputPower
        {
            get => (int)GetValue(OutputPowerProperty);
            set => SetValue(OutputPowerProperty, value);
        }

        public bool IsSearchModeEnabled
        {
            get => (bool)GetValue(IsSearchModeEnabledProperty);
            set => SetValue(IsSearchModeEnabledProperty, value);
        }

        /// <summary>
        /// Only assignments through this setter refresh the reader icon; a direct SetValue on
        /// IsEditableProperty would bypass it.
        /// </summary>
        public bool IsReaderConnected
        {
            get => (bool)GetValue(IsEditableProperty);
            set
            {
                SetValue(IsEditableProperty, value);

                UpdateReaderIcon();
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Once the renderer is gone, the reader manager's event and the slider no longer
            // reference this control.
            if (propertyName == BindableProperties.csRenderer && !_rendererResolver.HasRenderer(this))
            {
                _tagReaderManager.ActiveReaderChanged -= OnActiveReaderChanged;

                ctrSlider.ValueChanged -= CtrSlider_ValueChanged;
            }
        }

        /// <summary>
        /// The sender and the ReaderInfo argument are ignored, so a null argument works. The
        /// connection flag is set before the await, so the icon updates at once. The slider range
        /// is refreshed only when a reader is present.
        /// </summary>
        private async void OnActiveReaderChanged(object sender, ReaderInfo e)
        {
            IsReaderConnected = _tagReaderManager.ActiveReader != null;

            BatteryLevel = await _activeReaderConfigurator.GetBatteryLevel(false);

            if (IsReaderConnected)
            {
                UpdatePowerByConfiguration();
            }
        }

        /// <summary>
        /// Writes the slider range through ExecuteInMainThread, because this is also reached from
        /// the reader-change handler.
        /// </summary>
        private void UpdatePowerByConfiguration()
        {
            _essentialsService.ExecuteInMainThread(() =>
            {
                ctrSlider.Maximum = Configuration.MaximumPower;
                ctrSlider.Minimum = Configuration.MinimumPower;
            });
        }

        /// <summary>
        /// Static callback, so every session change, including one made by the presets, reaches the
        /// configuration.
        /// </summary>
        private static void SelectedSessionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScannerParametersControl scannerParametersControl)
            {
                scannerParametersControl.Configuration.SessionMode = scannerParametersControl.SelectedSession;
            }
        }

        /// <summary>
        /// The popup is seeded with the current session and the scan mode as an int. A null result
        /// leaves all state unchanged.
        /// </summary>
        private async Task OpenSettingsCommandAsync()
        {
            ScanReaderSettings scanReaderSettings = await _navigationService.ShowScanReaderSettingsPopUpAsync(new ScanReaderSettings(SelectedSession, (int)SelectedScanMode));

            if (scanReaderSettings != null)
            {
                OnApplySelectedSettingsCommand(scanReaderSettings);
            }
        }

        /// <summary>
        /// The settings are applied first so that the layout pass below reads the new values.
        /// </summary>
        private void OnApplySelectedSettingsCommand(ScanReaderSettings scanReaderSettings)
        {
            SetSelectedScanReaderSettings(scanReaderSettings);

            SelectDefaultScanSettingByScanReaderSettings(SelectedScanMode, SelectedSession);
        }

        private void SetSelectedScanReaderSettings(ScanReaderSettings scanReaderSettings)
        {
            SelectedSession = scanReaderSettings.SelectedSession;
            SelectedScanMode = (InventoryCommandMode)scanReaderSettings.SelectedScanMode;
        }

        /// <summary>
        /// Awaits navigation together with a 200 ms delay on iOS, so the returned task completes
        /// only after both.
        /// </summary>
        private Task OpenApplicationReaderSettingsCommandAsync()
        {
            return _openReaderSettingsSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(
                async () =>
                {
                    Task navigationTask = _navigationService.ToConnectionDetail();

                    Task delayTaskForIphoneX = _essentialsService.DevicePlatform == RuntimeDevicePlatform.iOS
                        ? Task.Delay(TimeSpan.FromMilliseconds(200))
                        : Task.CompletedTask;

                    await Task.WhenAll(navigationTask, delayTaskForIphoneX);
                }, false);
        }

        /// <summary>
        /// When connected, the reader icon spans one column next to the visible battery indicator.
        /// When disconnected, it spans two columns and the battery image and label are hidden.
        /// </summary>
        private void UpdateReaderIcon()
        {
            _essentialsService.ExecuteInMainThread(() =>
            {
                ctrBorderedImageButtonReaderIcon.ImageSource = (ImageSource)ContainerLocator.Container.Resolve<IResourcesProvider>().GetSvgImageFromResources(IsReaderConnected ? ImagesConstants.csReader : ImagesConstants.csReaderDisconnected);

                ctrBorderedImageButtonReaderIcon.SetValue(ColumnSpanProperty, IsReaderConnected ? 1 : 2);

                ctrBorderedImageButtonBatteryLevel.IsVisible = IsReaderConnected;
                ctrLabelBatteryLevel.IsVisible = IsReaderConnected;
            });
        }

        /// <summary>
        /// Convert.ToInt32 on a double rounds to the nearest even integer at halves, so 20.5
        /// becomes 20 and 21.5 becomes 22. OutputPower is read back from Configuration so it
        /// mirrors the stored value.
        /// </summary>
        private void CtrSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            Configuration.OutputPower = Convert.ToInt32(e.NewValue);
            OutputPower = Configuration.OutputPower;
        }

        /// <summary>
        /// Custom scan settings force Extended. Setting Mode fires the mode callback before the
        /// banner logic below runs, so the banner visibility set here wins.
        /// </summary>
        private void SelectDefaultScanSettingByScanReaderSettings(InventoryCommandMode selectedScanMode, int selectedSession)
        {
            if (_applicationPreferences.UseCustomScanSettings)
            {
                Mode = ScannerParametersControlMode.Extended;
            }

            // In Simple mode the speed button is highlighted and the simple layout applied, with
            // no banner handling.
            if (Mode == ScannerParametersControlMode.Simple)
            {
                SelectSessionMode(true);
                SetScannerParametersControlMode(Mode);
                return;
            }

            // Only these two pairs show the banner: Standard with session 3 is labelled density,
            // and TagFocus with session 1 is labelled speed. For example, TagFocus with session 3
            // falls through and hides it.
            if (selectedScanMode == InventoryCommandMode.Standard && selectedSession == 3
                || selectedScanMode == InventoryCommandMode.TagFocus && selectedSession == 1)
            {
                ctrStackLayoutDefaultScanModeSettings.IsVisible = true;

                ctrLabelDefaultScanModeSettings.Text = selectedScanMode == InventoryCommandMode.Standard
                    ? _translationService.Translate(TranslationConstants.csDensity)
                    : _translationService.Translate(TranslationConstants.csSpeed);

                // With the banner shown, the scan-mode block moves down to row 3 and spans one
                // row.
                ctrStackLayoutScanMode.SetValue(RowProperty, 3);
                ctrStackLayoutScanMode.SetValue(RowSpanProperty, 1);

                return;
            }

            ctrStackLayoutDefaultScanModeSettings.IsVisible = false;

            // Without the banner, the scan-mode block takes its place, starting at row 2 and
            // spanning two rows.
            ctrStackLayoutScanMode.SetValue(RowProperty, 2);
            ctrStackLayoutScanMode.SetValue(RowSpanProperty, 2);
        }

        private static void ScannerParametersControlModePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is ScannerParametersControl scannerParametersControl) || newValue == null)
            {
                return;
            }

            // The new value is round-tripped through its string form and parsed case-insensitively
            // before the layout is applied.
            if (Enum.TryParse(newValue.ToString(), true, out ScannerParametersControlMode mode))
            {
                scannerParametersControl.SetScannerParametersControlMode(mode);
            }
        }

        /// <summary>
        /// Extended puts the power title and value in row 0, the slider in row 1 and the reader
        /// button in row 2, and shows the settings, banner, scan-mode and session views. Simple
        /// shows the simple grid, moves power to rows 3–4 and the reader button to row 0, and hides
        /// those views.
        /// </summary>
        private void SetScannerParametersControlMode(ScannerParametersControlMode mode)
        {
            if (mode == ScannerParametersControlMode.Extended)
            {
                ctrGridSimpleMode.IsVisible = false;

                ctrLabelOutputPowerTitle.SetValue(RowProperty, 0);
                ctrLabelOutputPower.SetValue(RowProperty, 0);
                ctrSlider.SetValue(RowProperty, 1);

                ctrBorderedButtonReader.SetValue(RowProperty, 2);

                ctrBorderedImageButtonSettings.IsVisible = true;
                ctrStackLayoutDefaultScanModeSettings.IsVisible = true;
                ctrStackLayoutScanMode.IsVisible = true;
                ctrStackLayoutSelectedSession.IsVisible = true;

                return;
            }

            ctrGridSimpleMode.IsVisible = true;

            ctrLabelOutputPowerTitle.SetValue(RowProperty, 3);
            ctrLabelOutputPower.SetValue(RowProperty, 3);
            ctrSlider.SetValue(RowProperty, 4);

            ctrBorderedButtonReader.SetValue(RowProperty, 0);

            ctrBorderedImageButtonSettings.IsVisible = false;
            ctrStackLayoutDefaultScanModeSettings.IsVisible = false;
            ctrStackLayoutScanMode.IsVisible = false;
            ctrStackLayoutSelectedSession.IsVisible = false;
        }

        /// <summary>
        /// Highlights the speed button and applies the first default preset.
        /// </summary>
        private void SelectSpeedSessionModeCommand()
        {
            SelectSessionMode(true);

            SetSelectedScanReaderSettings(ScanReaderSettings.GetDefaultScanSettings().ElementAt(0));
        }

        /// <summary>
        /// Highlights the density button and applies the second default preset.
        /// </summary>
        private void SelectDensitySessionModeCommand()
        {
            SelectSessionMode(false);

            SetSelectedScanReaderSettings(ScanReaderSettings.GetDefaultScanSettings().ElementAt(1));
        }

        /// <summary>
        /// The chosen button gets the selected primary colour from resources and the other gets
        /// white, so exactly one appears selected.
        /// </summary>
        private void SelectSessionMode(bool isSpeedSessionModeSelected)
        {
            ctrBorderedButtonSpeedSessionMode.ContentBackgroundColor = isSpeedSessionModeSelected
                ? (Brush)_resourcesProvider.GetResource<Color>(ResourcesKeys.csSelectedPrimaryColor)
                : (Brush)Color.White;
            ctrBorderedButtonDensitySessionMode.ContentBackgroundColor = isSpeedSessionModeSelected
                ? (Brush)Color.White
                : (Brush)_resourcesProvider.GetResource<Color>(ResourcesKeys.csSelectedPrimaryColor);
        }

        /// <summary>
        /// Switching search mode off only re-enables the commands. Backgrounds are set again by the
        /// next SelectSessionMode call, and border colours are not touched there.
        /// </summary>
        private static void OnSearchModeEnabledPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ScannerParametersControl scannerParametersControl))
            {
                return;
            }

            (scannerParametersControl.ctrBorderedButtonSpeedSessionMode.Command as DelegateCommand)?.RaiseCanExecuteChanged();
            (scannerParametersControl.ctrBorderedButtonDensitySessionMode.Command as DelegateCommand)?.RaiseCanExecuteChanged();

            if (newvalue is bool isEnabled && isEnabled)
            {
                scannerParametersControl.SetSimpleModeButtonsInactiveState();
            }
        }

        /// <summary>
        /// Greys out both session buttons with the inactive background and a silver border, both
        /// looked up from resources.
        /// </summary>
        private void SetSimpleModeButtonsInactiveState()
        {
            SolidColorBrush inactiveButtonBackground = _resourcesProvider.GetResource<SolidColorBrush>(ResourcesKeys.csInactiveButtonBackground);

            ctrBorderedButtonSpeedSessionMode.ContentBackgroundColor = inactiveButtonBackground;
            ctrBorderedButtonDensitySessionMode.ContentBackgroundColor = inactiveButtonBackground;

            Color borderColor = _resourcesProvider.GetResource<Color>(ResourcesKeys.csSilverColor);

            ctrBorderedButtonSpeedSessionMode.BorderColor = borderColor;
            ctrBorderedButtonDensitySessionMode.BorderColor = borderColor;
        }
    }
}
