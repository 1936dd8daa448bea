// Stand-in for Xamarin.Forms (not served here): data/control templates, image sources, menu items and gesture recognizers.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        public DataTemplate() { }
        /// <summary>
        /// Both constructors drop their argument, so this template holds nothing to create.
        /// Xamarin.Forms keeps the type or factory and builds content from it on CreateContent.
        /// </summary>
        public DataTemplate(Type type) { }
        public DataTemplate(Func<object> loadTemplate) { }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public class ControlTemplate { }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        /// <summary>
        /// Ignores sourceAssembly and keeps only the resource name. Xamarin.Forms returns a source
        /// that opens that manifest resource stream.
        /// </summary>
        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null) => new StreamImageSource { Resource = resource };
        /// <summary>
        /// Always makes a FileImageSource. Xamarin.Forms turns an absolute non-file URI string into
        /// a URI-based source.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override string ToString() => File;
    }

    public class StreamImageSource : ImageSource
    {
        internal string Resource;
        public override string ToString() => Resource;
    }

    public abstract class TypeConverter
    {
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
        public virtual string ConvertToInvariantString(object value) => value?.ToString();
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) => ConverterTypeName = type.AssemblyQualifiedName;
        public string ConverterTypeName { get; }
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => (ImageSource)value;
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

    public class MenuItem : Element
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    }

    public interface IGestureRecognizer { }

    public sealed class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler Tapped;
    }
}
