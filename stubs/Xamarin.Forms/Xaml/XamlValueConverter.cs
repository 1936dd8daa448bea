// Stand-in for Xamarin.Forms.Xaml (not served here): turns XAML attribute text into property values.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Converts XAML attribute text to a value of the target type by testing the type against a
    /// fixed chain of cases in order, then falls back to a converter named by a
    /// TypeConverterAttribute on the type; any exception is caught and gives null.
    /// </summary>
    internal static class XamlValueConverter
    {
        static double D(string s) => double.Parse(s.Trim(), CultureInfo.InvariantCulture);

        /// Returns null when the text cannot be turned into the type.
        public static object FromString(string value, Type type)
        {
            try
            {
                type = Nullable.GetUnderlyingType(type) ?? type;
                if (type == typeof(string) || type == typeof(object)) return value;
                if (type.IsEnum)
                {
                    var parts = value.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim());
                    return Enum.Parse(type, string.Join(",", parts), true);
                }
                if (type == typeof(bool)) return bool.Parse(value.Trim());
                if (type == typeof(Color)) return Color.Parse(value);
                if (type == typeof(GridLength)) return GridLength.Parse(value);
                if (type == typeof(Thickness) || type == typeof(CornerRadius) || type == typeof(Rectangle))
                {
                    var n = value.Split(',').Select(D).ToArray();
                    if (type == typeof(CornerRadius)) return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
                    if (type == typeof(Rectangle)) return new Rectangle(n[0], n[1], n[2], n[3]);
                    return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
                }
                if (type == typeof(Point)) { var n = value.Split(',').Select(D).ToArray(); return new Point(n[0], n[1]); }
                if (type == typeof(LayoutOptions) || type == typeof(Keyboard))
                {
                    var f = type.GetField(value.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                    var p = type.GetProperty(value.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                    return f?.GetValue(null) ?? p?.GetValue(null);
                }
                if (type == typeof(RowDefinitionCollection)) return new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(value);
                if (type == typeof(ColumnDefinitionCollection)) return new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString(value);
                if (typeof(ImageSource).IsAssignableFrom(type)) return (ImageSource)value;
                if (type == typeof(Brush) || type == typeof(SolidColorBrush)) return new SolidColorBrush(Color.Parse(value));
                // A Type target always gives null in this stub, whereas Xamarin.Forms XAML
                // resolves a type name to a Type.
                if (type == typeof(Type)) return null;
                if (type == typeof(TimeSpan)) return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                if (type == typeof(Uri)) return new Uri(value, UriKind.RelativeOrAbsolute);
                if (type == typeof(double) && Enum.TryParse<NamedSize>(value.Trim(), out var named)) return Device.GetNamedSize(named, typeof(Label));
                if (typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
                var attr = type.GetCustomAttribute<TypeConverterAttribute>();
                if (attr != null && Type.GetType(attr.ConverterTypeName) is Type convType)
                    return ((TypeConverter)Activator.CreateInstance(convType)).ConvertFromInvariantString(value);
            }
            catch (Exception) { }
            return null;
        }
    }
}
