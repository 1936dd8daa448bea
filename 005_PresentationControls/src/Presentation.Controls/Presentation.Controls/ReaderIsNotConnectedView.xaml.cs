/*
 * Shows a panel with an add-new-reader button when no reader is usable, and hides itself
 * otherwise. Services come from the Prism container locator, since the view is built through a
 * parameterless constructor. Visibility is recomputed on the tag reader manager's
 * ActiveReaderChanged event, when ShowAddNewReaderStateForNonActiveReaderOnly changes, and once
 * during construction. Each of these paths goes through OnActiveReaderChanged, which hands the
 * update to the main thread. The event handler is detached when the renderer property changes and
 * the resolver reports no renderer for the view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Presentation.Contracts;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using static JaltaLio.Mobile.Presentation.Core.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    [XamlFilePath("ReaderIsNotConnectedView.xaml")]
    public partial class ReaderIsNotConnectedView : Grid
    {
        private readonly IActiveReaderFacade _activeReaderFacade;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IRendererResolver _rendererResolver;
        private readonly IEssentialsService _essentialsService;
        /// <summary>
        /// Allows one visibility update at a time, since several triggers can start
        /// UpdateIsVisibleAsync before an earlier run ends.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);
        public ReaderIsNotConnectedView()
        {
            InitializeComponent();

            var container = ContainerLocator.Current;
            _activeReaderFacade = container.Resolve<IActiveReaderFacade>();
            _tagReaderManager = container.Resolve<ITagReaderManager>();
            _rendererResolver = container.Resolve<IRendererResolver>();
            _essentialsService = container.Resolve<IEssentialsService>();
            // The add-new-reader button starts a new connection through the facade.
            ctrButtonAddNewReader.Command = new AsyncCommand(OpenSettingsCommandAsync);
            _tagReaderManager.ActiveReaderChanged += OnActiveReaderChanged;
            // Computes the initial visibility without waiting for the first event.
            OnActiveReaderChanged(null, null);
        }

        #region Properties

        /// <summary>
        /// Defaults to true. When false, a missing active reader alone no longer shows the view; it
        /// then appears only when the reader list is null or empty.
        /// </summary>
        public static readonly BindableProperty ShowAddNewReaderStateForNonActiveReaderOnlyProperty = BindableProperty.Create(
            nameof(ShowAddNewReaderStateForNonActiveReaderOnly),
            returnType: typeof(bool),
            declaringType: typeof(ReaderIsNotConnectedView),
            defaultValue: true,
            propertyChanged: OnShowAddNewReaderStateForNonActiveReaderOnlyPropertyChanged
        );

        /// <summary>
        /// Ignores the old and new values and reruns the full visibility check, which reads the
        /// current property value.
        /// </summary>
        private static void OnShowAddNewReaderStateForNonActiveReaderOnlyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ReaderIsNotConnectedView readerIsNotConnectedView)
            {
                readerIsNotConnectedView.OnActiveReaderChanged(null, null);
            }
        }

        public bool ShowAddNewReaderStateForNonActiveReaderOnly
        {
            get => (bool)GetValue(ShowAddNewReaderStateForNonActiveReaderOnlyProperty);
            set => SetValue(ShowAddNewReaderStateForNonActiveReaderOnlyProperty, value);
        }

        #endregion

        #region INotifyPropertyChanged

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Reacts only to the renderer property. When the resolver finds no renderer for this
            // view, the handler is removed, so the manager's event no longer calls into it.
            if (propertyName == BindableProperties.csRenderer)
            {
                if (!_rendererResolver.HasRenderer(this))
                {
                    _tagReaderManager.ActiveReaderChanged -= OnActiveReaderChanged;
                }
            }

        }

        #endregion

        #region Methods

        /// <summary>
        /// The sender and argument are unused, so the constructor and the property callback pass
        /// nulls. The update task goes to SafeFireAndForget instead of being awaited, so this
        /// handler returns at once.
        /// </summary>
        private void OnActiveReaderChanged(object sender, ReaderInfo e) =>
            _essentialsService.ExecuteInMainThread(UpdateIsVisibleAsync).SafeFireAndForget();

        private async Task UpdateIsVisibleAsync()
        {
            await _semaphoreSlim.WaitAsync();
            // && binds tighter than ||. The view is visible when there is no active reader and the
            // flag is set, or when the reader list is null or empty. For example, no active
            // reader, flag false and two readers gives hidden; with zero readers the view is
            // visible whatever the flag or the active reader.
            IsVisible = _tagReaderManager.ActiveReader == null && ShowAddNewReaderStateForNonActiveReaderOnly ||
                (_tagReaderManager.Readers?.Any() != true);
            _semaphoreSlim.ReleaseSemaphore();
        }

        /// <summary>
        /// Returns the facade's task without awaiting it, leaving completion to the AsyncCommand
        /// that wraps this method.
        /// </summary>
        private Task OpenSettingsCommandAsync()
        {
            return _activeReaderFacade.InitializeNewConnectionAsync();
        }
        #endregion
    }
}
