// Stand-in for the phone's screen: the top popup or current page as text (its view model's properties and commands),
// the paths ("Vendors[1].Name") that `set` and `do` use to reach into the view model, and the named elements that `press`
// and `value` use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Host
{
    public static class Screen
    {
        const int MaxItems = 5;

        /// The top popup, else the top modal page or the MainPage (its CurrentPage when it is a NavigationPage).
        public static Page Top()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null) return popup;
            var main = Xamarin.Forms.Application.Current?.MainPage;
            var top = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            return top is NavigationPage nav ? nav.CurrentPage : top;
        }

        public static object ViewModel => Top()?.BindingContext;

        /// The element of that x:Name in the page or popup on screen, or inside a control it holds (each keeps its own names).
        public static Element Find(string name)
        {
            var pending = new Stack<Element>(new Element[] { Top() });
            while (pending.Count > 0)
            {
                var element = pending.Pop();
                if (element == null) continue;
                if (Xamarin.Forms.Internals.NameScope.GetNameScope(element)?.FindByName(name) is Element found) return found;
                foreach (var child in element.LogicalChildrenInternal) pending.Push(child);
            }
            throw new InvalidOperationException($"nothing named {name} on screen");
        }

        public static bool IsBusy() => Try(() => Resolve(ViewModel, "IsBusy") is true);

        public static string Render()
        {
            var page = Top();
            if (page == null) return "(no page)";
            var vm = page.BindingContext;
            var sb = new StringBuilder();
            var kind = page is Rg.Plugins.Popup.Pages.PopupPage ? "popup" : "page";
            sb.Append($"=== {kind} {page.GetType().Name}");
            if (!string.IsNullOrEmpty(page.Title)) sb.Append($" \"{page.Title}\"");
            sb.AppendLine($"  [{vm?.GetType().Name ?? "no view model"}]");
            if (vm == null || ReferenceEquals(vm, page)) return sb.ToString();
            var commands = new List<string>();
            foreach (var p in Properties(vm.GetType()))
            {
                object value;
                try { value = p.GetValue(vm); }
                catch (Exception ex) { sb.AppendLine($"  {p.Name} = <{ex.GetBaseException().GetType().Name}>"); continue; }
                if (value is ICommand command || typeof(ICommand).IsAssignableFrom(p.PropertyType))
                    commands.Add(p.Name + (value == null ? "(null)" : Try(() => ((ICommand)value).CanExecute(null) ? "" : "(disabled)")));
                else
                    Describe(sb, "  ", p.Name, value, 0);
            }
            if (commands.Count > 0) sb.AppendLine("  commands: " + string.Join(", ", commands));
            return sb.ToString();
        }

        static void Describe(StringBuilder sb, string indent, string name, object value, int depth)
        {
            if (value == null || IsSimple(value.GetType())) { sb.AppendLine($"{indent}{name} = {Simple(value)}"); return; }
            if (value is IEnumerable items)
            {
                var list = Try(() => items.Cast<object>().Take(1000).ToList()) ?? new List<object>();
                sb.AppendLine($"{indent}{name} = [{list.Count}]");
                if (depth == 0)
                    for (int i = 0; i < Math.Min(list.Count, MaxItems); i++)
                        sb.AppendLine($"{indent}  [{i}] {Short(list[i])}");
                return;
            }
            if (depth > 0) { sb.AppendLine($"{indent}{name} = {Short(value)}"); return; }
            sb.AppendLine($"{indent}{name}: {value.GetType().Name}");
            foreach (var p in Properties(value.GetType()).Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
                Describe(sb, indent + "  ", p.Name, Try(() => p.GetValue(value)), 1);
        }

        /// An item in one line: a simple value, its own ToString, or its first simple properties.
        static string Short(object value)
        {
            if (value == null || IsSimple(value.GetType())) return Simple(value);
            if (value.GetType().GetMethod("ToString", Type.EmptyTypes)?.DeclaringType != typeof(object)) return value.ToString();
            if (value is IEnumerable e) return $"[{Try(() => e.Cast<object>().Count())}]";
            var parts = Properties(value.GetType()).Where(p => IsSimple(p.PropertyType)).Take(5)
                .Select(p => $"{p.Name}={Simple(Try(() => p.GetValue(value)))}");
            return $"{value.GetType().Name} {{ {string.Join(", ", parts)} }}";
        }

        static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid);
        }

        static string Simple(object v) => v switch
        {
            null => "null",
            string s => $"\"{s}\"",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v.ToString()
        };

        static IEnumerable<PropertyInfo> Properties(Type t) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name).Select(g => g.OrderBy(p => Depth(p.DeclaringType)).Last())
                .OrderBy(p => p.Name, StringComparer.Ordinal);

        static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

        static T Try<T>(Func<T> f) { try { return f(); } catch { return default; } }

        // ---- paths: Name, Name.Inner, Name[2], Name[2].Inner ----

        static readonly Regex Segment = new Regex(@"^(?<name>\w+)(?:\[(?<index>\d+)\])*$");

        public static object Resolve(object root, string path)
        {
            var value = root;
            foreach (var part in path.Split('.'))
            {
                var m = Segment.Match(part);
                if (!m.Success) throw new ArgumentException($"not a path: {path}");
                value = Property(value, m.Groups["name"].Value).GetValue(value);
                foreach (Capture index in m.Groups["index"].Captures)
                    value = Item(value, int.Parse(index.Value));
            }
            return value;
        }

        public static void Set(object root, string path, string text)
        {
            var dot = path.LastIndexOf('.');
            var owner = dot < 0 ? root : Resolve(root, path.Substring(0, dot));
            var property = Property(owner, path.Substring(dot + 1));
            if (!property.CanWrite) throw new InvalidOperationException($"{path} is read-only");
            property.SetValue(owner, Convert(text, property.PropertyType, root));
        }

        /// Text to the given type: a simple value, or else an object reached by a path from the view model.
        public static object Convert(string text, Type type, object root)
        {
            if (text == null) return null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (text == "null" && (!t.IsValueType || t != type)) return null;
            if (t == typeof(string) || t == typeof(object) && !LooksLikePath(text, root)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(bool)) return text.ToLowerInvariant() is "true" or "yes" or "y" or "1" or "on";
            if (t == typeof(Guid)) return Guid.Parse(text);
            if (IsSimple(t)) return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            return Resolve(root, text);
        }

        static bool LooksLikePath(string text, object root)
        {
            try { Resolve(root, text); return true; }
            catch { return false; }
        }

        static PropertyInfo Property(object owner, string name)
        {
            if (owner == null) throw new NullReferenceException($"no object to read {name} from");
            return Properties(owner.GetType()).FirstOrDefault(p => p.Name == name)
                ?? throw new MissingMemberException($"{owner.GetType().Name} has no property {name}");
        }

        static object Item(object value, int index) => value switch
        {
            IList list => list[index],
            IEnumerable items => items.Cast<object>().ElementAt(index),
            _ => throw new InvalidOperationException($"{value?.GetType().Name ?? "null"} is not a list")
        };
    }
}
