// Stand-in for Xamarin.Forms.Xaml and Xamarin.Forms.Internals (not served here): attributes, markup extensions, name scopes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace) { XmlNamespace = xmlNamespace; ClrNamespace = clrNamespace; }
        public string XmlNamespace { get; }
        public string ClrNamespace { get; }
        public string AssemblyName { get; set; }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
        readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        object INameScope.FindByName(string name) => _names.TryGetValue(name, out var o) ? o : null;
        /// <summary>
        /// Overwrites a name that is already registered. Xamarin.Forms throws ArgumentException for
        /// a duplicate name.
        /// </summary>
        void INameScope.RegisterName(string name, object scopedElement) => _names[name] = scopedElement;
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }
}

namespace Xamarin.Forms.Xaml
{
    [Flags] public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The options are dropped here. Xamarin.Forms keeps them in the attribute's
        /// XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "") { }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    public interface IMarkupExtension { object ProvideValue(IServiceProvider serviceProvider); }
    public interface IMarkupExtension<out T> : IMarkupExtension { new T ProvideValue(IServiceProvider serviceProvider); }

    /// <summary>
    /// Empty here. In Xamarin.Forms this interface exposes TargetObject and TargetProperty.
    /// </summary>
    public interface IProvideValueTarget { }

    public interface IProvideParentValues : IProvideValueTarget { IEnumerable<object> ParentObjects { get; } }
    public interface IReferenceProvider { object FindByName(string name); }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var parents = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideParentValues)?.ParentObjects ?? Enumerable.Empty<object>();
            foreach (var p in parents)
            {
                var dict = p is VisualElement ve ? ve.Resources : p is Application a ? a.Resources : p as ResourceDictionary;
                if (dict != null && dict.TryGetValue(Key, out var found)) return found;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(Key, out var value)) return value;
            throw new XamlParseException($"StaticResource not found for key {Key}");
        }
    }

    [ContentProperty(nameof(Name))]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
            return provider?.FindByName(Name) ?? throw new XamlParseException($"Can not find the object referenced by `{Name}`");
        }
    }

    public sealed class RelativeSourceExtension : IMarkupExtension<RelativeBindingSource>
    {
        public RelativeBindingSourceMode Mode { get; set; }
        public Type AncestorType { get; set; }

        public RelativeBindingSource ProvideValue(IServiceProvider serviceProvider)
        {
            var mode = AncestorType == null ? Mode : Mode == RelativeBindingSourceMode.FindAncestor || Mode == RelativeBindingSourceMode.FindAncestorBindingContext ? Mode
                : typeof(Element).IsAssignableFrom(AncestorType) ? RelativeBindingSourceMode.FindAncestor : RelativeBindingSourceMode.FindAncestorBindingContext;
            return mode == RelativeBindingSourceMode.Self ? RelativeBindingSource.Self : new RelativeBindingSource(mode, AncestorType);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Path))]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
            => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

}

namespace Xamarin.Forms.Xaml.Internals
{
    public class SimpleValueTargetProvider : IProvideParentValues, IReferenceProvider
    {
        readonly object[] _objectAndParents;
        readonly Forms.Internals.INameScope _scope;

        /// <summary>
        /// targetProperty is ignored and no target object is exposed. The Xamarin.Forms provider
        /// also reports the target object and property to markup extensions.
        /// </summary>
        public SimpleValueTargetProvider(object[] objectAndParents, object targetProperty, Forms.Internals.INameScope scope)
        {
            _objectAndParents = objectAndParents ?? new object[0];
            _scope = scope;
        }

        public IEnumerable<object> ParentObjects => _objectAndParents;

        public object FindByName(string name)
        {
            var found = _scope?.FindByName(name);
            if (found != null) return found;
            foreach (var o in _objectAndParents.OfType<Element>())
                if ((found = o.FindByName(name)) != null) return found;
            return null;
        }
    }

    public class XamlServiceProvider : IServiceProvider
    {
        readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        public void Add(Type type, object service) => _services[type] = service;
        public object GetService(Type serviceType) => _services.TryGetValue(serviceType, out var s) ? s : null;
    }
}
