// Stand-in for Xamarin.Forms (not served here): behaviours, effects, styles, setters, triggers and visual states (property holders).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        protected Behavior() { }
        void IAttachedObject.AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
        void IAttachedObject.DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() { }
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    public class Effect { }

    public class RoutingEffect : Effect
    {
        /// <summary>
        /// The effect id is dropped, so no platform effect is resolved for it as Xamarin.Forms
        /// would.
        /// </summary>
        protected internal RoutingEffect(string effectId) { }
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) => TargetType = targetType;
        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
    }

    public abstract class TriggerBase : BindableObject, IAttachedObject
    {
        internal TriggerBase(Type targetType) => TargetType = targetType;
        public Type TargetType { get; }
        /// <summary>
        /// Attaching does nothing here, so a trigger never watches its property, binding or event
        /// and its setters and actions are never applied, unlike Xamarin.Forms, which applies them
        /// while the condition holds.
        /// </summary>
        void IAttachedObject.AttachTo(BindableObject bindable) { }
        void IAttachedObject.DetachFrom(BindableObject bindable) { }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Trigger : TriggerBase
    {
        public Trigger(Type targetType) : base(targetType) { }
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    [ContentProperty(nameof(Setters))]
    public sealed class DataTrigger : TriggerBase
    {
        public DataTrigger(Type targetType) : base(targetType) { }
        public BindingBase Binding { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    [ContentProperty(nameof(Actions))]
    public sealed class EventTrigger : TriggerBase
    {
        public EventTrigger() : base(typeof(BindableObject)) { }
        public string Event { get; set; }
        public IList<TriggerAction> Actions { get; } = new List<TriggerAction>();
    }

    public abstract class TriggerAction
    {
        internal TriggerAction() { }
    }

    public abstract class TriggerAction<T> : TriggerAction where T : BindableObject
    {
        protected TriggerAction() { }
        protected abstract void Invoke(T sender);
    }

    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    public class VisualStateGroupList : List<VisualStateGroup>
    {
        public VisualStateGroupList() { }
    }

    /// <summary>
    /// This only holds the groups, and there is no GoToState, so no visual state's setters are ever
    /// applied.
    /// </summary>
    public static class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualElement), null,
            defaultValueCreator: b => new VisualStateGroupList());
        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) => visualElement.SetValue(VisualStateGroupsProperty, value);
    }
}
