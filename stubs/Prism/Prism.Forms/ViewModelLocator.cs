// Stand-in for Prism.Forms (not served here): the ViewModelLocator.AutowireViewModel attached property, BehaviorBase<T>
// and the Prism EventToCommandBehavior (runs its command when the named event is raised).
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached("AutowireViewModel",
            typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);
        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is true)
                ViewModelLocationProvider.AutoWireViewModelChanged(bindable, (view, viewModel) => ((BindableObject)view).BindingContext = viewModel);
        }
    }
}

namespace Prism.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            if (bindable.BindingContext != null) BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        private void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = AssociatedObject.BindingContext;
    }

    public class EventToCommandBehavior : BehaviorBase<BindableObject>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsParameterPathProperty = BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public string EventArgsParameterPath { get => (string)GetValue(EventArgsParameterPathProperty); set => SetValue(EventArgsParameterPathProperty, value); }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event '{EventName}' on {bindable.GetType().Name}.");
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// The command gets null unless EventArgsParameterPath is set; this stub has no
        /// CommandParameter or EventArgsConverter, which Prism's behavior offers for choosing the
        /// argument.
        /// </summary>
        private void OnEventRaised(object sender, EventArgs eventArgs)
        {
            object parameter = null;
            if (!string.IsNullOrEmpty(EventArgsParameterPath))
            {
                parameter = eventArgs;
                foreach (var name in EventArgsParameterPath.Split('.'))
                    parameter = parameter?.GetType().GetRuntimeProperty(name)?.GetValue(parameter);
            }
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }
}
