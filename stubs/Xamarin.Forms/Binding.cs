// Stand-in for Xamarin.Forms (not served here): bindings (Binding, MultiBinding, relative sources) and converters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        internal virtual object Evaluate(BindableObject target, BindableProperty property, BindingExpression expr, out bool ok)
        {
            ok = false;
            return null;
        }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
        public string Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        internal object ResolveSource(BindableObject target, BindableProperty property)
        {
            if (Source is RelativeBindingSource rel) return rel.Resolve(target);
            if (Source != null) return Source;
            if (property == BindableObject.BindingContextProperty) return (target as Element)?.Parent?.BindingContext;
            return target.BindingContext;
        }

        internal object GetRaw(BindableObject target, BindableProperty property, BindingExpression expr, out bool ok)
        {
            ok = false;
            var source = ResolveSource(target, property);
            if (source == null) return null;
            var parts = PathParts(Path);
            object current = source;
            foreach (var part in parts)
            {
                expr?.Watch(current, part.Name);
                current = Step(current, part);
                if (current == null) { ok = part == parts[parts.Count - 1]; return null; }
            }
            ok = true;
            return current;
        }

        /// <summary>
        /// There is no TargetNullValue, so a null at the end of the path goes through the converter
        /// and StringFormat as null.
        /// </summary>
        internal override object Evaluate(BindableObject target, BindableProperty property, BindingExpression expr, out bool ok)
        {
            var value = GetRaw(target, property, expr, out ok);
            if (!ok) return FallbackValue;
            if (Converter != null) value = Converter.Convert(value, property.ReturnType, ConverterParameter, CultureInfo.CurrentCulture);
            if (StringFormat != null) value = string.Format(CultureInfo.CurrentCulture, StringFormat, value);
            return value;
        }

        internal void SetBack(BindableObject target, BindableProperty property, object value)
        {
            var source = ResolveSource(target, property);
            var parts = PathParts(Path);
            if (source == null || parts.Count == 0) return;
            object current = source;
            for (int i = 0; i < parts.Count - 1 && current != null; i++) current = Step(current, parts[i]);
            var last = parts[parts.Count - 1];
            if (current == null || last.Index != null) return;
            var prop = current.GetType().GetProperty(last.Name, BindingFlags.Public | BindingFlags.Instance);
            if (prop == null || !prop.CanWrite) return;
            if (Converter != null) value = Converter.ConvertBack(value, prop.PropertyType, ConverterParameter, CultureInfo.CurrentCulture);
            prop.SetValue(current, BindableObject.ConvertTo(value, prop.PropertyType));
        }

        internal sealed class PathPart { public string Name; public string Index; }

        internal static List<PathPart> PathParts(string path)
        {
            var list = new List<PathPart>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".") return list;
            foreach (var raw in path.Trim().Split('.'))
            {
                var seg = raw.Trim();
                while (seg.Length > 0)
                {
                    int b = seg.IndexOf('[');
                    if (b < 0) { list.Add(new PathPart { Name = seg }); break; }
                    if (b > 0) list.Add(new PathPart { Name = seg.Substring(0, b) });
                    int e = seg.IndexOf(']', b);
                    list.Add(new PathPart { Index = seg.Substring(b + 1, e - b - 1).Trim() });
                    seg = seg.Substring(e + 1);
                }
            }
            return list;
        }

        internal static object Step(object current, PathPart part)
        {
            var type = current.GetType();
            if (part.Index == null)
            {
                var prop = type.GetProperty(part.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                if (prop == null)
                {
                    var props = type.GetProperties().Where(p => p.Name == part.Name && p.GetIndexParameters().Length == 0).ToList();
                    prop = props.FirstOrDefault(p => p.DeclaringType == type) ?? props.FirstOrDefault();
                }
                return prop?.GetValue(current);
            }
            if (current is IList list && int.TryParse(part.Index, out var i)) return i >= 0 && i < list.Count ? list[i] : null;
            if (current is IDictionary dict) return dict.Contains(part.Index) ? dict[part.Index] : null;
            foreach (var p in type.GetProperties())
            {
                var ps = p.GetIndexParameters();
                if (ps.Length != 1) continue;
                try { return p.GetValue(current, new[] { BindableObject.ConvertTo(part.Index, ps[0].ParameterType) }); }
                catch (Exception) { return null; }
            }
            if (current is IEnumerable seq && int.TryParse(part.Index, out var n)) return seq.Cast<object>().Skip(n).FirstOrDefault();
            return null;
        }
    }

    [ContentProperty(nameof(Bindings))]
    public sealed class MultiBinding : BindingBase
    {
        public IList<BindingBase> Bindings { get; set; } = new List<BindingBase>();
        public IMultiValueConverter Converter { get; set; }
        static readonly BindableProperty AnyProperty = BindableProperty.Create("Value", typeof(object), typeof(MultiBinding));

        /// <summary>
        /// Children are evaluated against a placeholder property of type object, so their
        /// converters get object as the target type. The multi converter always gets a null
        /// parameter because this stub has no ConverterParameter, which Xamarin.Forms' MultiBinding
        /// has.
        /// </summary>
        internal override object Evaluate(BindableObject target, BindableProperty property, BindingExpression expr, out bool ok)
        {
            var values = Bindings.Select(b => b.Evaluate(target, AnyProperty, expr, out _)).ToArray();
            ok = true;
            return Converter != null ? Converter.Convert(values, property.ReturnType, null, CultureInfo.CurrentCulture)
                : StringFormat != null ? string.Format(CultureInfo.CurrentCulture, StringFormat, values) : values.FirstOrDefault();
        }
    }

    public enum RelativeBindingSourceMode { TemplatedParent, Self, FindAncestor, FindAncestorBindingContext }

    public sealed class RelativeBindingSource
    {
        public RelativeBindingSource(RelativeBindingSourceMode mode, Type ancestorType = null, int ancestorLevel = 1)
        {
            Mode = mode; AncestorType = ancestorType; AncestorLevel = ancestorLevel;
        }
        public RelativeBindingSourceMode Mode { get; }
        public Type AncestorType { get; }
        public int AncestorLevel { get; }
        public static RelativeBindingSource Self { get; } = new RelativeBindingSource(RelativeBindingSourceMode.Self);

        internal object Resolve(BindableObject target)
        {
            if (Mode == RelativeBindingSourceMode.Self) return target;
            int level = AncestorLevel;
            for (var e = (target as Element)?.Parent; e != null; e = e.Parent)
            {
                // TemplatedParent takes the nearest TemplatedView or ContentView ancestor rather
                // than the view whose control template created the target, as Xamarin.Forms does.
                bool match = Mode == RelativeBindingSourceMode.TemplatedParent ? e is TemplatedView || e is ContentView
                    : AncestorType == null || AncestorType.IsInstanceOfType(Mode == RelativeBindingSourceMode.FindAncestor ? e : e.BindingContext);
                if (match && --level <= 0) return Mode == RelativeBindingSourceMode.FindAncestorBindingContext ? e.BindingContext : e;
            }
            return null;
        }
    }

    internal sealed class BindingExpression
    {
        readonly BindingBase _binding;
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly List<(INotifyPropertyChanged source, PropertyChangedEventHandler handler)> _watched = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        bool _busy;

        public BindingExpression(BindingBase binding, BindableObject target, BindableProperty property)
        {
            _binding = binding; _target = target; _property = property;
        }

        BindingMode Mode => _binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : _binding.Mode;

        public void Apply()
        {
            Detach();
            if (Mode == BindingMode.OneWayToSource) { TargetChanged(_target.GetValue(_property)); return; }
            var value = _binding.Evaluate(_target, _property, Mode == BindingMode.OneTime ? null : this, out var ok);
            if (!ok && _binding.FallbackValue == null) return;
            value = BindableObject.ConvertTo(value, _property.ReturnType);
            if (value != null && !_property.ReturnType.IsInstanceOfType(value)) return;
            if (value == null && _property.ReturnType.IsValueType && Nullable.GetUnderlyingType(_property.ReturnType) == null) value = _property.DefaultValue;
            _busy = true;
            try { _target.SetValueCore(_property, value, false); }
            finally { _busy = false; }
        }

        public void Watch(object source, string name)
        {
            if (!(source is INotifyPropertyChanged npc)) return;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || name == null || e.PropertyName == name) Apply();
            };
            npc.PropertyChanged += handler;
            _watched.Add((npc, handler));
        }

        public void TargetChanged(object value)
        {
            if (_busy || !(_binding is Binding b) || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)) return;
            _busy = true;
            try { b.SetBack(_target, _property, value); }
            finally { _busy = false; }
        }

        public void Detach()
        {
            foreach (var (source, handler) in _watched) source.PropertyChanged -= handler;
            _watched.Clear();
        }
    }
}
