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
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = t => Task.FromResult(stream()) };
        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null) => new StreamImageSource { Resource = resource };
        public static ImageSource FromResource(string resource, Type resolvingType) => FromResource(resource, resolvingType?.Assembly);
        public virtual bool IsEmpty => false;
        public virtual Task<bool> Cancel() => Task.FromResult(false);
        public static implicit operator ImageSource(string source) => source == null ? null
            : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public override string ToString() => File;
        public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
        public static implicit operator string(FileImageSource file) => file?.File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }
        public bool CachingEnabled { get; set; } = true;
        public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
        public override bool IsEmpty => Uri == null;
        public override string ToString() => Uri?.ToString();
    }

    public class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        internal string Resource;
        public override bool IsEmpty => Stream == null && Resource == null;
        public override string ToString() => Resource;
    }

    public sealed class FontImageSource : ImageSource
    {
        public Color Color { get; set; }
        public string FontFamily { get; set; }
        public string Glyph { get; set; }
        public double Size { get; set; } = 30;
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

    public sealed class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => Color.Parse(value);
        public override string ConvertToInvariantString(object value) => value is Color c ? c.ToHex() : null;
    }

    public sealed class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => Xaml.XamlValueConverter.FromString(value, typeof(Thickness));
    }

    public sealed class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => GridLength.Parse(value);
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
        public static readonly BindableProperty IsDestructiveProperty = BindableProperty.Create(nameof(IsDestructive), typeof(bool), typeof(MenuItem), false);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
        public event EventHandler Clicked;
        public void OnClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) ?? false) Command.Execute(CommandParameter);
        }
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
        public void SendTapped(View sender)
        {
            if (Command?.CanExecute(CommandParameter) ?? false) Command.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;
        public object Parameter { get; }
    }
}
