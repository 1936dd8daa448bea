// Stand-in for Xamarin.Forms (not served here): data/control templates, image sources, menu items and gesture recognizers.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IDataTemplate { Func<object> LoadTemplate { get; set; } }

    public class ElementTemplate : IDataTemplate
    {
        internal ElementTemplate() { }
        internal ElementTemplate(Type type) : this(() => Activator.CreateInstance(type)) { }
        internal ElementTemplate(Func<object> loadTemplate) => LoadTemplate = loadTemplate;
        public Func<object> LoadTemplate { get; set; }
        public object CreateContent() => LoadTemplate?.Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
        public System.Collections.Generic.IDictionary<BindableProperty, BindingBase> Bindings { get; } = new System.Collections.Generic.Dictionary<BindableProperty, BindingBase>();
        public System.Collections.Generic.IDictionary<BindableProperty, object> Values { get; } = new System.Collections.Generic.Dictionary<BindableProperty, object>();
        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
        public void SetValue(BindableProperty property, object value) => Values[property] = value;
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var template = OnSelectTemplate(item, container);
            return template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public class ControlTemplate : ElementTemplate
    {
        public ControlTemplate() { }
        public ControlTemplate(Type type) : base(type) { }
        public ControlTemplate(Func<object> createTemplate) : base(createTemplate) { }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null) => new StreamImageSource { Resource = resource };
        public static ImageSource FromResource(string resource, Type resolvingType) => FromResource(resource, resolvingType?.Assembly);
        public virtual bool IsEmpty => false;
        public virtual Task<bool> Cancel() => Task.FromResult(false);
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public override string ToString() => File;
    }

    public class StreamImageSource : ImageSource
    {
        internal string Resource;
        public override bool IsEmpty => Resource == null;
        public override string ToString() => Resource;
    }

    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
        public virtual string ConvertToInvariantString(object value) => value?.ToString();
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) => ConverterTypeName = type.AssemblyQualifiedName;
        public TypeConverterAttribute(string typeName) => ConverterTypeName = typeName;
        public string ConverterTypeName { get; }
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => (ImageSource)value;
        public override string ConvertToInvariantString(object value) => value?.ToString();
    }

    public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var result = new RowDefinitionCollection();
            foreach (var part in value.Split(',')) result.Add(new RowDefinition { Height = GridLength.Parse(part) });
            return result;
        }
    }

    public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var result = new ColumnDefinitionCollection();
            foreach (var part in value.Split(',')) result.Add(new ColumnDefinition { Width = GridLength.Parse(part) });
            return result;
        }
    }

    public class MenuItem : BaseMenuItem
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public event EventHandler Clicked;
    }

    public abstract class BaseMenuItem : Element { }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler Tapped;
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;
        public object Parameter { get; }
    }
}
