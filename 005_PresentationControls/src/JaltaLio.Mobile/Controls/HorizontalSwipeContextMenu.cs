/*
 * Builds a swipe-to-reveal row. A Grid stacks a horizontal strip of action views, taken from
 * RightItems, underneath the InternalContent view, and horizontal pans translate the content left
 * to uncover the strip. Setting InternalContent runs Initialize, which fills the strip and records
 * each action's starting width. When swiping is enabled, Initialize also prepares a transparent
 * tap panel and a pan recognizer, and the recognizer is attached only on Android. The Started,
 * Running and Completed phases of a pan share the starting translation and touch fields; on
 * completion the content snaps open to the strip's width, slides fully away to run
 * SwipeToTheLeftCommand, or returns to zero. A command-bus broadcast makes other rows close when
 * one is swiped, and the binding context's select and unsubscribe events close or detach the row.
 */
using System;
using System.Linq;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Presentation.Contracts.Models;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using View = Xamarin.Forms.View;

namespace JaltaLio.Mobile.Presentation.Controls
{
    /// <summary>
    /// a ContentView that provides a similar to https://docs.microsoft.com/en-us/xamarin/get-started/quickstarts/swipe-context-item features
    /// For Android platform is achived via using pan gestures, so works only if user touches a rigth sections when swipes right-to-left
    /// For iOS is based on original SwipeView
    #region Example
    /// <controls:HorizontalSwipeContextMenu>
    ///    <controls:HorizontalSwipeContextMenu.RightItems>
    ///        <ContentView WidthRequest="{StaticResource SwipeItemButtonWidth}" BackgroundColor="{StaticResource DangerColor}">
    ///            <t:Label HorizontalTextAlignment="Center" VerticalTextAlignment="Center" Text="Delete" Style="{StaticResource SmallLabelStyle}"
    ///                     HorizontalOptions="Center" VerticalOptions="Center" />
    ///
    ///            <ContentView.GestureRecognizers>
    ///                <TapGestureRecognizer Command="{Binding ListViewModel.DeleteItemCommand}" CommandParameter="{Binding .}" />
    ///            </ContentView.GestureRecognizers>
    ///        </ContentView>
    ///    </controls:HorizontalSwipeContextMenu.RightItems>
    ///    <StackLayout>
    // .....
    ///    </StackLayout>
    ///</controls:HorizontalSwipeContextMenu>
    #endregion
    [ContentProperty(nameof(InternalContent))]
    public class HorizontalSwipeContextMenu : ContentView
    {
        #region Private fields
        /// <summary>
        /// Supplies the device platform, display width and density, and the main-thread dispatch
        /// used by the snap and command logic.
        /// </summary>
        private readonly IEssentialsService _essentialsService;
        /// <summary>
        /// Shared bus: every completed or canceled pan broadcasts UnselectAllMenu with this row's
        /// binding context, and each listening row closes unless that context is its own.
        /// </summary>
        private readonly ICommandsBus _commandsBus;
        private readonly ILogger _logger;
        private PanGestureRecognizer _panGesture;
        private TapGestureRecognizer _tapGesture;
        private TapGestureRecognizer _menuTapGesture;
        /// <summary>
        /// Holds the strip first and InternalContent above it; the cancel tap panel is added on top
        /// only while the row is open.
        /// </summary>
        private Grid _gridContainer;
        private StackLayout _menuContainer;
        private ContentView _cancelTapPanel;
        private View _internalContent;
        /// <summary>
        /// Number of views in the strip; ApplyWidthRequestForEveryMenu divides the stretched strip
        /// width by it.
        /// </summary>
        private int _menusCount;
        /// <summary>
        /// Sum of the actions' starting WidthRequest values. It is both the translation at which a
        /// drag counts as opening the row and the width the strip returns to.
        /// </summary>
        private double _originalWidth;
        /// <summary>
        /// Content translation and pan TotalX captured at Started, so Running adds the new TotalX
        /// to where the content already was; for example, an open row at -160 dragged right by 30
        /// moves to -130.
        /// </summary>
        private double _xInternalContentTranslationStarted;
        private double _xTouchStarted;
        /// <summary>
        /// Scratch values for the Running phase: the raw pan offset, the resulting translation and
        /// its absolute value.
        /// </summary>
        private double totalXE;
        private double totalX;
        private double totalXPositive2;
        private ISelectable _selectableBindingContext;
        private IUnSubscriber _unSubscriber;
        /// <summary>
        /// True while _cancelTapPanel is in the grid; Running also uses it to let right drags
        /// through so an open row can be dragged closed.
        /// </summary>
        private bool _isCancelTapPanelShown;
        #endregion

        #region Bindable properties definitions
        /// <summary>
        /// The creator gives each instance its own empty SwipeItems, and every assignment reparents
        /// the items to this control through OnSwipeItemsChanged.
        /// </summary>
        public static readonly BindableProperty RightItemsProperty = BindableProperty.Create(nameof(RightItems),
            typeof(SwipeItems), typeof(HorizontalSwipeContextMenu), defaultBindingMode: BindingMode.TwoWay,
            defaultValueCreator: SwipeItemsDefaultValueCreator,
            propertyChanged: OnSwipeItemsChanged);

        /// <summary>
        /// Runs when the content is released more than 60% of the display width to the left; while
        /// it is null, such a drag only leaves the row open.
        /// </summary>
        public static readonly BindableProperty SwipeToTheLeftCommandProperty = BindableProperty.Create(nameof(SwipeToTheLeftCommand),
            typeof(ICommand), typeof(HorizontalSwipeContextMenu), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty SwipeToTheLeftCommandParameterProperty =
            BindableProperty.Create(
                nameof(SwipeToTheLeftCommandParameter), typeof(object),
                typeof(HorizontalSwipeContextMenu), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Read in Initialize and on every pan update; turning it off after Initialize makes pans
        /// return early but leaves the recognizers attached.
        /// </summary>
        public static readonly BindableProperty IsSwipeEnabledProperty =
            BindableProperty.Create(
                nameof(IsSwipeEnabled), typeof(bool),
                typeof(HorizontalSwipeContextMenu), true, BindingMode.TwoWay);


        #endregion

        #region Constructors
        /// <summary>
        /// The grid, the zero-spacing horizontal strip and the transparent panel are created here
        /// because Initialize and the pan handlers use them. The services come from Prism's
        /// container, so the container must be ready before this control is built.
        /// </summary>
        public HorizontalSwipeContextMenu() : base()
        {
            _gridContainer = new Grid();
            _menuContainer = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal, Spacing = 0
            };
            _cancelTapPanel = new ContentView(){BackgroundColor = Color.Transparent};
            this.Content = _gridContainer;
            _essentialsService = ContainerLocator.Current.Resolve<IEssentialsService>();
            _commandsBus = ContainerLocator.Current.Resolve<ICommandsBus>();
            _logger = ContainerLocator.Current.Resolve<ILogger>();
        }

        #endregion

        #region Public properties
        public SwipeItems RightItems
        {
            get { return (SwipeItems)GetValue(RightItemsProperty); }
            set { SetValue(RightItemsProperty, value); }
        }

        /// <summary>
        /// Marked as the ContentProperty, so child markup lands here. Each assignment runs
        /// Initialize, which reads RightItems and adds the strip and content to the grid, so
        /// RightItems should be set before this property.
        /// </summary>
        public View InternalContent
        {
            get => _internalContent;
            set
            {
                _internalContent = value;
                Initialize();
            }
        }


        public ICommand SwipeToTheLeftCommand
        {
            get { return (ICommand)GetValue(SwipeToTheLeftCommandProperty); }
            set { SetValue(SwipeToTheLeftCommandProperty, value); }
        }

        public object SwipeToTheLeftCommandParameter
        {
            get { return GetValue(SwipeToTheLeftCommandParameterProperty); }
            set { SetValue(SwipeToTheLeftCommandParameterProperty, value); }
        }

        public bool IsSwipeEnabled
        {
            get { return (bool)GetValue(IsSwipeEnabledProperty); }
            set { SetValue(IsSwipeEnabledProperty, value); }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// This override the default behavior inside SwipeView and re-route the handler to our own.
        /// </summary>
        /// <param name="panUpdatedEventArgs">The arguments sent with the pan gesture-updated event.</param>
        public void OnPanUpdated(PanUpdatedEventArgs panUpdatedEventArgs)
        {
            // Lets a host forward pans it receives into the same state machine; the sender
            // argument is not read by the handler.
            OnPanUpdatedPrivate(null, panUpdatedEventArgs);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Items may already hold views by the time the control gets a parent, so their parent
        /// chain is set again here.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if(RightItems!=null)
            {
                UpdateSwipeItemsParent(RightItems);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var bindingContext = BindingContext;
            // The bus handler is removed before it is added, so it stays attached once. The
            // context's own events are hooked only for the first ISelectable or IUnSubscriber
            // context seen.
            SubscribeTBindingContextInstanceEvents();
            if (RightItems != null)
            {
                BindableObject.SetInheritedBindingContext(RightItems, bindingContext);
            }

            // If the context changes while the content is still shifted, the completed-gesture
            // rules are applied again with no touch position, snapping the row open or closed.
            if (InternalContent.TranslationX > 0 || InternalContent.TranslationX < 0)
            {
                ApplyCompletedGesturesState();
            }
        }
        #endregion

        #region Private methods
        private void SubscribeEvents()
        {
            _panGesture = new PanGestureRecognizer();
            _panGesture.PanUpdated += OnPanUpdatedPrivate;

            // The recognizer is always created so UnSubscribeFromEvents can detach it, but it is
            // attached only on Android; on other platforms, pans reach the handler only through
            // OnPanUpdated.
            if (_essentialsService.DevicePlatform == RuntimeDevicePlatform.Android)
            {
                GestureRecognizers.Add(_panGesture);
            }
        }

        private void SubscribeTBindingContextInstanceEvents()
        {
            _commandsBus.CommandsExecutedEvent -= CommandsBus_CommandExecutedOriginal;
            _commandsBus.CommandsExecutedEvent += CommandsBus_CommandExecutedOriginal;
            // Only the first context is kept; a later, different ISelectable context is not
            // subscribed.
            if (_selectableBindingContext == null)
            {
                if (BindingContext is ISelectable selectable)
                {
                    _selectableBindingContext = selectable;
                    selectable.SelectedEvent += Selectable_SelectedEvent;
                }

                if (BindingContext is IUnSubscriber unSubscriber)
                {
                    _unSubscriber = unSubscriber;
                    _unSubscriber.UnSubscribeEvent += UnSubscribeFromEvents;
                }
            }
        }


        private void CommandsBus_CommandExecutedOriginal(enCommand command, object param = null)
        {
            // This is a reference comparison: the row whose context was sent keeps its state, and
            // every other row closes.
            if (command == enCommand.UnselectAllMenu && param != BindingContext)
            {
                ResetTranslationXToDefault();
            }
        }

        /// <summary>
        /// Detaches every handler and nulls the grid, strip and panel. After this, only members
        /// that check those fields for null, such as RemoveCancellablePanel and
        /// ResetTranslationXMenusToDefault, can run without an exception.
        /// </summary>
        private void UnSubscribeFromEvents(object sender, EventArgs e)
        {
            _commandsBus.CommandsExecutedEvent -= CommandsBus_CommandExecutedOriginal;
            if (_panGesture != null)
            {
                _panGesture.PanUpdated -= OnPanUpdatedPrivate;
                GestureRecognizers.Remove(_panGesture);
            }

            if (_selectableBindingContext != null)
            {
                _selectableBindingContext.SelectedEvent -= Selectable_SelectedEvent;
            }

            if (_unSubscriber != null)
            {
                _unSubscriber.UnSubscribeEvent -= UnSubscribeFromEvents;
            }

            if (_tapGesture != null)
            {
                _tapGesture.Tapped -= CancellablePanel_TapGesture;
            }
            _panGesture = null;
            _selectableBindingContext = null;
            _unSubscriber = null;
            _tapGesture = null;
            _cancelTapPanel = null;
            _gridContainer = null;
            _menuContainer = null;

        }

        /// <summary>
        /// Selecting the item closes its row.
        /// </summary>
        private void Selectable_SelectedEvent(object sender, EventArgs e)
        {
            ResetTranslationXToDefault();
        }

        private void OnPanUpdatedPrivate(object sender, PanUpdatedEventArgs e)
        {
            if (!IsSwipeEnabled)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Captured here so Running and the iOS tap check can measure from the
                    // gesture's start.
                    _xInternalContentTranslationStarted = InternalContent.TranslationX;
                    _xTouchStarted = e.TotalX;
                    break;

                case GestureStatus.Running:
                    // A rightward drag is ignored unless the row is open, so a closed row never
                    // moves right.
                    if (e.TotalX > 0 && !_isCancelTapPanelShown) return;
                    totalXE = e.TotalX;
                    // For example, a pan starting with the content at -160 and with TotalX now +40
                    // puts the content at -120.
                    totalX = totalXE + _xInternalContentTranslationStarted;
                    InternalContent.TranslationX = totalX;
                    totalXPositive2 = Math.Abs(totalX);
                    // Past the strip's natural width, the strip becomes fully opaque; when moving
                    // left, it is also stretched to the drag distance and split evenly, so two
                    // actions dragged to 300 get 150 each. Below that width, the strip stays half
                    // transparent.
                    if (totalXPositive2 > _originalWidth)
                    {
                        _menuContainer.Opacity = 1;
                        if (InternalContent.TranslationX < 0)
                        {
                            _menuContainer.WidthRequest = totalXPositive2;
                            ApplyWidthRequestForEveryMenu();
                        }
                    }
                    else
                    {
                        _menuContainer.Opacity = 0.5;
                    }

                    break;
                case GestureStatus.Completed:
                    // Broadcast before settling so other open rows close; this row ignores its own
                    // message because the parameter equals its context.
                    _commandsBus.SendCommand(enCommand.UnselectAllMenu, BindingContext); // separately
                    ApplyCompletedGesturesStateAndRaiseCommandIfNeeded(e.TotalX);
                    break;
                case GestureStatus.Canceled:
                    _commandsBus.SendCommand(enCommand.UnselectAllMenu, BindingContext); // separately
                    ResetTranslationXToDefault();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// If the content ends left of zero and beyond 60% of the display width (more than 216 on a
        /// 360-wide display) and a command is set, the content is pushed fully off screen and the
        /// strip fills the display. The command and the reset then run on the main thread.
        /// Otherwise, the normal open and close rules apply.
        /// </summary>
        private void ApplyCompletedGesturesStateAndRaiseCommandIfNeeded(double touchedX)
        {
            _menuContainer.Opacity = 1;
            if (InternalContent.TranslationX <= 0 && Math.Abs(InternalContent.TranslationX) > _essentialsService.DisplayWidth * 0.6)
            {
                if (SwipeToTheLeftCommand != null)
                {
                    InternalContent.TranslationX = -_essentialsService.DisplayWidth;
                    _menuContainer.WidthRequest = _essentialsService.DisplayWidth;
                    ApplyWidthRequestForEveryMenu();
                    _essentialsService.ExecuteInMainThread(() =>
                    {
                        SwipeToTheLeftCommand?.Execute(SwipeToTheLeftCommandParameter);
                        ResetTranslationXToDefault();
                    });
                    return;
                }
            }
            ApplyCompletedGesturesState(touchedX);
        }


        private void ResetTranslationXToDefault()
        {
            ResetTranslationXOfInternalContentToDefault();
            ResetTranslationXMenusToDefault();
        }

        /// <summary>
        /// Positive translation closes the row. A left translation past _originalWidth but short of
        /// the display width opens the row to exactly -_originalWidth and adds the tap panel.
        /// Anything shorter, or the full display width or more, closes it. Strip widths always
        /// return to their originals. NaN marks calls that have no touch position.
        /// </summary>
        private void ApplyCompletedGesturesState(double touchedX = Double.NaN)
        {
            _menuContainer.Opacity = 1;
            if (InternalContent.TranslationX > 0)
            {
                ResetTranslationXOfInternalContentToDefault();
            }
            else
            {
                var translationXAdjusted = Math.Abs(InternalContent.TranslationX);
                if (translationXAdjusted < _essentialsService.DisplayWidth)
                {
                    if ((translationXAdjusted > _originalWidth && translationXAdjusted < _essentialsService.DisplayWidth * 0.8) ||
                        translationXAdjusted > _originalWidth)
                    {
                        InternalContent.TranslationX =
                            RightItems != null ? -_originalWidth : _originalWidth; // in case of right swipe
                        ExecuteSwipeMenuCommandIfNeeded(touchedX);
                        AddCancellablePanel();
                    }
                    else
                    {
                        ExecuteSwipeMenuCommandIfNeeded(touchedX);
                        ResetTranslationXOfInternalContentToDefault();
                    }
                }
                else
                {
                    ExecuteSwipeMenuCommandIfNeeded(touchedX);
                    ResetTranslationXOfInternalContentToDefault();
                }
            }
            ResetTranslationXMenusToDefault();
        }

        /// <summary>
        /// On iOS, with the row already open, a pan whose ending TotalX is within 40 of its
        /// starting TotalX runs the first right item's Command with SwipeToTheLeftCommandParameter.
        /// This happens only if that value divided by the display density lies right of the strip's
        /// left edge; with density 2, a value of 600 is compared as 300. With NaN, both comparisons
        /// are false, so nothing runs.
        /// </summary>
        private void ExecuteSwipeMenuCommandIfNeeded(double touchedX)
        {
            var distance = Math.Abs(_xTouchStarted - touchedX);
            if (_essentialsService.DevicePlatform == RuntimeDevicePlatform.iOS && _isCancelTapPanelShown && touchedX != Double.NaN)
            {
                if (touchedX == _xTouchStarted || distance < 40)
                {
                    if (touchedX / _essentialsService.DisplayDensity > _menuContainer.Bounds.Left &&
                        RightItems != null && RightItems.Any())
                    {
                        RightItems.First().Command?.Execute(SwipeToTheLeftCommandParameter);
                    }
                }
            }
        }


        /// <summary>
        /// The flag makes this idempotent, so the panel is never added to the grid twice.
        /// </summary>
        private void AddCancellablePanel()
        {
            if(_isCancelTapPanelShown) return;
            _gridContainer.Children.Add(_cancelTapPanel);
            _isCancelTapPanelShown = true;
        }

        private void RemoveCancellablePanel()
        {
            if(_gridContainer == null || !_isCancelTapPanelShown) return;
            _gridContainer.Children.Remove(_cancelTapPanel);
            _isCancelTapPanelShown = false;
        }

        /// <summary>
        /// Bindings make the panel mirror the content's width, alignment and translation, so it
        /// sits exactly over the shifted content and catches a tap to close. AddCancellablePanel
        /// reuses this same instance each time.
        /// </summary>
        private ContentView CreateCancellablePanel()
        {
            _tapGesture = new TapGestureRecognizer();
            _tapGesture.Tapped += CancellablePanel_TapGesture;
            _cancelTapPanel.SetBinding(WidthRequestProperty,
                new Binding
                {
                    Source = InternalContent,
                    Path = WidthRequestProperty.PropertyName
                });
            _cancelTapPanel.SetBinding(HorizontalOptionsProperty,
                new Binding
                {
                    Source = InternalContent,
                    Path = HorizontalOptionsProperty.PropertyName
                });
            _cancelTapPanel.SetBinding(TranslationXProperty,
                new Binding
                {
                    Source = InternalContent,
                    Path = TranslationXProperty.PropertyName
                });

            _cancelTapPanel.GestureRecognizers.Add(_tapGesture);
            return _cancelTapPanel;
        }

        /// <summary>
        /// Removing the panel together with the zero translation keeps _isCancelTapPanelShown in
        /// step with the row's closed state.
        /// </summary>
        private void ResetTranslationXOfInternalContentToDefault()
        {
            InternalContent.TranslationX = 0;
            RemoveCancellablePanel();
        }

        /// <summary>
        /// Restores each action's width from the text Initialize stored in its StyleId, and the
        /// strip's width from _originalWidth.
        /// </summary>
        private void ResetTranslationXMenusToDefault()
        {
            if (_menuContainer == null) return;
            _menuContainer.WidthRequest = _originalWidth;
            foreach (View menu in _menuContainer.Children)
            {
                var originalWidth = Convert.ToDouble(menu.StyleId);
                menu.WidthRequest = originalWidth;
            }
        }

        /// <summary>
        /// With zero actions the loop body never runs, so the division by _menusCount never
        /// happens.
        /// </summary>
        private void ApplyWidthRequestForEveryMenu()
        {
            foreach (View menu in _menuContainer.Children)
            { 
                menu.WidthRequest = _menuContainer.WidthRequest / _menusCount;
            }
        }

        #endregion

        #region Static methods
        private static object SwipeItemsDefaultValueCreator(BindableObject bindable)
        {
            return new SwipeItems();
        }

        /// <summary>
        /// newValue is passed on without a check, so RightItems must not be set to null.
        /// </summary>
        private static void OnSwipeItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var swipeView = (HorizontalSwipeContextMenu)bindable;
            swipeView.UpdateSwipeItemsParent((SwipeItems)newValue);
        }
        #endregion

        /// <summary>
        /// Parents the collection to this control and each parentless item to the collection,
        /// giving every item a parent chain up to this control.
        /// </summary>
        private void UpdateSwipeItemsParent(SwipeItems swipeItems)
        {
            if (swipeItems.Parent == null)
            {
                // This is done just to get around the fact that Parent is internal and
                // can't be set by the SwipeItemsConverter.
                // See https://github.com/xamarin/Xamarin.Forms/issues/8561
                swipeItems.Parent = this;
            }

            foreach (var swipeItem in swipeItems)
            {
                if (swipeItem is Element element && element.Parent == null)
                {
                    element.Parent = swipeItems;
                }
            }
        }

        /// <summary>
        /// Only ContentView items contribute. The inner Content of each is moved into the strip,
        /// its WidthRequest is added to _originalWidth, and that width is stored as text in StyleId
        /// for later restores; two 80-wide actions give 160. On Android with swiping enabled, each
        /// moved view also gets a tap recognizer bound to the item's Command and CommandParameter.
        /// </summary>
        private void Initialize()
        {
            _originalWidth = 0;
            foreach (var menu in RightItems)
            {
                if ((menu as ContentView) is ContentView swipeMenuItem)
                {
                    _originalWidth += swipeMenuItem.Content.WidthRequest;
                    swipeMenuItem.Content.StyleId = swipeMenuItem.Content.WidthRequest.ToString();
                    if (_essentialsService.DevicePlatform == RuntimeDevicePlatform.Android && IsSwipeEnabled)
                    {
                        _menuTapGesture = new TapGestureRecognizer();
                        _menuTapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                            new Binding
                            {
                                Source = menu, Path = MenuItem.CommandProperty.PropertyName
                            });

                        _menuTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                            new Binding
                            {
                                Source = menu, Path = MenuItem.CommandParameterProperty.PropertyName
                            });

                        swipeMenuItem.Content.GestureRecognizers.Add(_menuTapGesture);
                    }

                    _menuContainer.Children.Add(swipeMenuItem.Content);
                }
            }

            // With items present, the strip is pushed to the right edge, where leftward drags
            // uncover it.
            _menuContainer.HorizontalOptions = RightItems != null ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand;
            _menusCount = _menuContainer.Children.Count();
            // The order matters: the strip is added first, so the content draws over it and hides
            // it until translated.
            _gridContainer.Children.Add(_menuContainer);
            _gridContainer.Children.Add(InternalContent);

            // Without swiping, neither the tap panel nor the pan recognizer is created.
            if(IsSwipeEnabled)
            {
                CreateCancellablePanel();
                SubscribeEvents();
            }
        }

        /// <summary>
        /// Tapping the transparent panel over an open row closes it.
        /// </summary>
        private void CancellablePanel_TapGesture(object sender, EventArgs e)
        {
            ResetTranslationXToDefault();
            RemoveCancellablePanel();
        }
    }
}
