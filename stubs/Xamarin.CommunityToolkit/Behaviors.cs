// Stand-in for Xamarin.CommunityToolkit 1.x (not served here): BaseBehavior<TView>, EventToCommandBehavior (runs its command
// when the named event is raised) and UserStoppedTypingBehavior (runs its command once the text stops changing).
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Behaviors.Internals;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors.Internals
{
    /// <summary>
    /// These behaviors attach like the toolkit's and run a command on a named event or after typing
    /// pauses, but with fewer options: the event behavior always passes a null parameter and has no
    /// event-args converter, and neither behavior has a CommandParameter.
    /// </summary>
    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        protected TView View { get; private set; }

        protected virtual void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            bindable.PropertyChanged += OnViewPropertyChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.PropertyChanged -= OnViewPropertyChanged;
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = View?.BindingContext;
    }
}

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event '{EventName}' on {bindable.GetType().Name}.");
            _handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnTriggerHandled)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            base.OnDetachingFrom(bindable);
        }

        private void OnTriggerHandled(object sender, EventArgs eventArgs)
        {
            if (Command?.CanExecute(null) == true)
                Command.Execute(null);
        }
    }

    public class UserStoppedTypingBehavior : BaseBehavior<InputView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));
        public static readonly BindableProperty StoppedTypingTimeThresholdProperty = BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);
        public static readonly BindableProperty MinimumLengthThresholdProperty = BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);
        /// <summary>
        /// This value is stored but never read in this stub, so the keyboard is left up; the
        /// toolkit unfocuses the view when it is true.
        /// </summary>
        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty = BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        private CancellationTokenSource _typing;

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public int StoppedTypingTimeThreshold { get => (int)GetValue(StoppedTypingTimeThresholdProperty); set => SetValue(StoppedTypingTimeThresholdProperty, value); }
        public int MinimumLengthThreshold { get => (int)GetValue(MinimumLengthThresholdProperty); set => SetValue(MinimumLengthThresholdProperty, value); }
        public bool ShouldDismissKeyboardAutomatically { get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty); set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value); }

        protected override async void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewPropertyChanged(sender, e);
            if (e.PropertyName != InputView.TextProperty.PropertyName) return;
            _typing?.Cancel();
            var typing = _typing = new CancellationTokenSource();
            var text = View.Text;
            try { await Task.Delay(StoppedTypingTimeThreshold, typing.Token); }
            catch (TaskCanceledException) { return; }
            if ((text?.Length ?? 0) < MinimumLengthThreshold) return;
            if (Command?.CanExecute(text) == true)
                Device.BeginInvokeOnMainThread(() => Command.Execute(text));
        }
    }
}
