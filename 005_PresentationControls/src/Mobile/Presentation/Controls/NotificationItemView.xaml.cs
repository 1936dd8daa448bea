/*
 * Shows a notification card that removes itself from its parent layout when it is dismissed,
 * swiped, tapped or times out. The parameterless constructor creates the commands, attaches a
 * left-or-right swipe gesture and binds the child controls' colors, title and commands to this
 * view's bindable properties, so later assignments to those properties restyle the card. The
 * message constructor chains to it, then picks colors and icon from the notification type and, if
 * a select command is supplied, wires tapping to run it and then close. Closing fades the view and
 * detaches it, and don't-show-again first records the notification id with the notifications
 * service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;
using JaltaLio.Mobile.Application.Core.Extensions;
using static JaltaLio.Mobile.Presentation.Core.Constants;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class NotificationItemView : BorderedButton
    {

        #region Fields

        /// <summary>
        /// Resolved from the Prism container in the constructor and used only by
        /// OnDontShowAgainCommand.
        /// </summary>
        private readonly INotificationsService _notificationsService;

        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Starts with one free slot and a maximum of one. ShowAnimatedAsync waits on it after the
        /// bar animation and before running CloseCommand, and OnDismissCommand releases it on every
        /// dismiss path.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreAnimationSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Passed to the ignored list on don't-show-again. It stays null when only the
        /// parameterless constructor runs, because only the message constructor assigns it.
        /// </summary>
        private readonly string _NotificationId;
        /// <summary>
        /// Optional command from the message constructor, run on tap just before the card closes.
        /// </summary>
        private readonly ICommand _selectCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Each bindable property below is a binding source for child controls, with this view as
        /// Source, so setting a property after construction updates those children.
        /// </summary>
        public static readonly BindableProperty LeftSideLineColorProperty = BindableProperty.Create(
            nameof(LeftSideLineColor),
            typeof(Color),
            typeof(NotificationItemView));

        public static readonly BindableProperty CardColorProperty = BindableProperty.Create(
            nameof(CardColor),
            typeof(Color),
            typeof(NotificationItemView));

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(NotificationItemView));

        /// <summary>
        /// Typed AsyncCommand rather than ICommand so that ShowAnimatedAsync can await
        /// ExecuteAsync.
        /// </summary>
        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
            nameof(CloseCommand),
            typeof(AsyncCommand),
            typeof(NotificationItemView));

        public static readonly BindableProperty DismissCommandProperty = BindableProperty.Create(
            nameof(DismissCommand),
            typeof(ICommand),
            typeof(NotificationItemView));

        public static readonly BindableProperty DontShowAgainCommandProperty = BindableProperty.Create(
            nameof(DontShowAgainCommand),
            typeof(ICommand),
            typeof(NotificationItemView));

        /// <summary>
        /// Bound to ctrBorderedButton's Command. It is assigned only when the message constructor
        /// receives a select command; otherwise it keeps its null default and tapping runs nothing.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(
            nameof(TapCommand),
            typeof(AsyncCommand),
            typeof(NotificationItemView));

        public static readonly BindableProperty SwipeCommandProperty = BindableProperty.Create(
            nameof(SwipeCommand),
            typeof(ICommand),
            typeof(NotificationItemView));

        public Color LeftSideLineColor
        {
            get => (Color) GetValue(LeftSideLineColorProperty);
            set => SetValue(LeftSideLineColorProperty, value);
        }

        public Color CardColor
        {
            get => (Color) GetValue(CardColorProperty);
            set => SetValue(CardColorProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public AsyncCommand CloseCommand
        {
            get => (AsyncCommand) GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public ICommand DismissCommand
        {
            get => (ICommand) GetValue(DismissCommandProperty);
            set => SetValue(DismissCommandProperty, value);
        }

        public ICommand DontShowAgainCommand
        {
            get { return (ICommand) GetValue(DontShowAgainCommandProperty); }
            set { SetValue(DontShowAgainCommandProperty, value); }
        }

        public AsyncCommand TapCommand
        {
            get { return (AsyncCommand) GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public ICommand SwipeCommand
        {
            get { return (ICommand) GetValue(SwipeCommandProperty); }
            set { SetValue(SwipeCommandProperty, value); }
        }

        #endregion

        #region Methods

        #region Public methods

        public NotificationItemView()
        {
            InitializeComponent();
            // Taken from the global Prism container, so the container must be set up before any
            // instance is created.
            _notificationsService = ContainerLocator.Current.Resolve<INotificationsService>();
            
            CloseCommand = new AsyncCommand(CloseCommandAsync);
            DismissCommand = new DelegateCommand(OnDismissCommand);
            DontShowAgainCommand = new DelegateCommand(OnDontShowAgainCommand);

            SwipeCommand = new AsyncCommand(SwipeCommandAsync);
            // A swipe in either direction runs SwipeCommand, which is the same fade-then-remove
            // path as CloseCommand. The recognizer sits on ctrBorderedButton, not on this view.
            var swipeGestureRecognizer = new SwipeGestureRecognizer {Direction = SwipeDirection.Left | SwipeDirection.Right, Command = SwipeCommand};
            ctrBorderedButton.GestureRecognizers.Add(swipeGestureRecognizer);

            // Both the inner button's content background and the bottom bar follow
            // LeftSideLineColor, while the card grid and the don't-show-again button follow
            // CardColor.
            ctrBorderedButton.SetBinding(ContentBackgroundColorProperty, new Binding
            {
                Source = this,
                Path = LeftSideLineColorProperty.PropertyName
            });

            ctrBoxViewBottomAnimatedBar.SetBinding(BoxView.ColorProperty, new Binding
            {
                Source = this,
                Path = LeftSideLineColorProperty.PropertyName
            });

            ctrBorderedButton.SetBinding(CommandProperty, new Binding
            {
                Source = this,
                Path = TapCommandProperty.PropertyName
            });
            
            ctrGridCardView.SetBinding(BackgroundColorProperty, new Binding
            {
                Source = this,
                Path = CardColorProperty.PropertyName
            });
            
            ctrLabelTitle.SetBinding(Label.TextProperty, new Binding
            {
                Source = this,
                Path = TitleProperty.PropertyName
            });

            // The close icon runs DismissCommand, which removes the card at once without the 500
            // ms fade that CloseCommand applies first.
            ctrBorderedImageButtonClose.SetBinding(CommandProperty, new Binding
            {
                Source = this,
                Path = DismissCommandProperty.PropertyName
            });
            
            ctrButtonDontShowAgain.SetBinding(BackgroundColorProperty, new Binding
            {
                Source = this,
                Path = CardColorProperty.PropertyName
            });
            
            ctrButtonDontShowAgain.SetBinding(CommandProperty, new Binding
            {
                Source = this,
                Path = DontShowAgainCommandProperty.PropertyName
            });
        }

        /// <summary>
        /// Chains to this() so every binding exists before Title and the colors are set here.
        /// </summary>
        public NotificationItemView(
            string message, 
            string notificationId,
            NotificationType notificationType,
            ICommand command = null) : this()
        {
            Title = message;
            _NotificationId = notificationId;
            _selectCommand = command;

            // Success and Warning keep this check-circle icon, and only Error switches to the
            // information icon. Any other enum value leaves both colors at their property
            // defaults.
            var imageSource = ImagesConstants.csCheckCircle;
            
            switch (notificationType)
            {
                case NotificationType.Success:
                    LeftSideLineColor = Colors.csSuccessColor;
                    CardColor = Colors.csSuccessLightColor;
                    break;
                case NotificationType.Warning:
                    LeftSideLineColor = Colors.csWarningColor;
                    CardColor = Colors.csWarningLightColor;
                    break;
                case NotificationType.Error:
                    LeftSideLineColor = Colors.csErrorColor;
                    CardColor = Colors.csErrorLightColor;
                    imageSource = ImagesConstants.csInformation;
                    break;
            }

            // With a select command, tapping the card runs it and then closes. The title is drawn
            // bold in dark blue in that case.
            if (command != null)
            {
                TapCommand = new AsyncCommand(TapCommandAsyncWithHandler);
                ctrLabelTitle.TextColor =  Colors.csDarkBlueColor;
                ctrLabelTitle.FontAttributes = FontAttributes.Bold;
            }

            // The icon is loaded as an SVG through an IResourcesProvider resolved at this point,
            // and the result is cast to ImageSource.
            ctrBorderedImageButtonNotificationIcon.ImageSource = (ImageSource)
                ContainerLocator.Current
                .Resolve<IResourcesProvider>()
                .GetSvgImageFromResources(imageSource);
        }

        /// <summary>
        /// Shrinks the bottom bar to zero width over 5000 ms. It then waits on the animation
        /// semaphore, so the automatic close is held back while that semaphore is taken, and only
        /// then runs CloseCommand.
        /// </summary>
        internal async Task ShowAnimatedAsync()
        {
            await ctrBoxViewBottomAnimatedBar.AnimateWidthTo(0, 5000);
            await _semaphoreAnimationSlim.WaitAsync();
            await CloseCommand.ExecuteAsync();
            _semaphoreAnimationSlim.ReleaseSemaphore();
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// Fades to 0.2 opacity over 500 ms rather than to 0. The view is then detached while it is
        /// still partly visible.
        /// </summary>
        private async Task CloseCommandAsync()
        {
            await this.FadeTo(0.2, 500);
            OnDismissCommand();
        }

        /// <summary>
        /// Releases the animation semaphore first and then detaches the view. Only StackLayout and
        /// Grid parents are handled, so under any other parent the view stays where it is.
        /// </summary>
        private void OnDismissCommand()
        {
            _semaphoreAnimationSlim.ReleaseSemaphore();

            if (Parent is StackLayout stackLayout)
            {
                stackLayout.Children.Remove(this);
                // Return skips the Grid check, since the parent has already been matched as a
                // StackLayout.
                return;
            }

            if (Parent is Grid grid)
            {
                grid.Children.Remove(this);
            }
        }

        /// <summary>
        /// Records the id in the service's ignored list before removing the view. If the id is
        /// null, that null is what gets passed.
        /// </summary>
        private void OnDontShowAgainCommand()
        {
            _notificationsService.AddNotificationToIgnoredList(_NotificationId);
            OnDismissCommand();
        }

        private Task TapCommandAsync() => _semaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
        {
            if (ctrButtonDontShowAgain.IsVisible)
            {
                _semaphoreAnimationSlim.ReleaseSemaphore();
                ctrButtonDontShowAgain.IsVisible = false;
            }
            else
            {
                await _semaphoreAnimationSlim.WaitAsync();
                ctrButtonDontShowAgain.IsVisible = true;
            }
        });

        /// <summary>
        /// Runs DontShowAgainCommand, so the id is recorded and the view removed.
        /// </summary>
        private void ctrButtonDontShowAgain_Clicked(object sender, EventArgs e)
        {
            DontShowAgainCommand.Execute();
        }

        /// <summary>
        /// A swipe behaves exactly like a close: the view fades, then is removed.
        /// </summary>
        private Task SwipeCommandAsync() => CloseCommandAsync();

        /// <summary>
        /// Runs the select command first without awaiting it, then returns the close task, so the
        /// command's effects begin before the fade.
        /// </summary>
        private Task TapCommandAsyncWithHandler()
        {
            _selectCommand?.Execute();
            return CloseCommandAsync();
        }

        #endregion
        #endregion
    }
}
