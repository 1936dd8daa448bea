// Stand-in for Xamarin.Forms (not served here): BindableObject/BindableProperty value store with the created callbacks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangedDelegate<in TPropertyType>(BindableObject bindable, TPropertyType oldValue, TPropertyType newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal ValidateValueDelegate Validate;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue,
                DefaultValueCreator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged,
                propertyChanging, coerceValue, defaultValueCreator);

        public override string ToString() => PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextChangedInternal());

        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        bool _inheritingContext;
        internal bool BindingContextIsExplicit;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        public object GetValue(BindableProperty property)
        {
            if (_values.TryGetValue(property, out var value)) return value;
            if (property.DefaultValueCreator != null)
                return _values[property] = property.DefaultValueCreator(this);
            return property.DefaultValue;
        }

        /// <summary>
        /// A binding on the property stays in place and a later Apply overwrites this value,
        /// whereas Xamarin.Forms' SetValue removes a one-way or one-time binding from the property.
        /// </summary>
        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, true);

        internal void SetValueCore(BindableProperty property, object value, bool fromUser)
        {
            if (property == BindingContextProperty && !_inheritingContext) BindingContextIsExplicit = true;
            // When no conversion works, ConvertTo hands the value back unchanged and it is stored
            // even if it is not of the property's type, whereas Xamarin.Forms rejects such a value
            // with an ArgumentException.
            value = ConvertTo(value, property.ReturnType);
            if (property.Validate != null && !property.Validate(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.Coerce != null) value = property.Coerce(this, value);
            var old = GetValue(property);
            if (Equals(old, value)) { _values[property] = value; return; }
            property.Changing?.Invoke(this, old, value);
            _values[property] = value;
            OnPropertyChanged(property.PropertyName);
            property.Changed?.Invoke(this, old, value);
            if (fromUser && _bindings.TryGetValue(property, out var expr)) expr.TargetChanged(value);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            var expr = new BindingExpression(binding, this, targetProperty);
            _bindings[targetProperty] = expr;
            expr.Apply();
        }

        public void SetBinding(BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));

        public void RemoveBinding(BindableProperty property)
        {
            if (_bindings.TryGetValue(property, out var expr)) { expr.Detach(); _bindings.Remove(property); }
        }

        public void ApplyBindings()
        {
            foreach (var expr in new List<BindingExpression>(_bindings.Values)) expr.Apply();
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || bindable.BindingContextIsExplicit) return;
            bindable._inheritingContext = true;
            try { bindable.SetValue(BindingContextProperty, value); }
            finally { bindable._inheritingContext = false; }
        }

        void BindingContextChangedInternal()
        {
            foreach (var pair in new List<KeyValuePair<BindableProperty, BindingExpression>>(_bindings))
                if (pair.Key != BindingContextProperty) pair.Value.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (value is string s)
                {
                    var fromString = Xaml.XamlValueConverter.FromString(s, target);
                    if (fromString != null) return fromString;
                }
                if (target.IsEnum) return Enum.ToObject(target, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
                var op = target.GetMethod("op_Implicit", new[] { value.GetType() }) ?? value.GetType().GetMethod("op_Implicit", new[] { value.GetType() });
                if (op != null && target.IsAssignableFrom(op.ReturnType)) return op.Invoke(null, new[] { value });
            }
            catch (Exception) { }
            return value;
        }
    }
}
