// Stand-in for Xamarin.Forms.Xaml (not served here): LoadFromXaml creates only the x:Name'd elements (with the child views of a
// named layout), the app's own XAML controls (with their attributes; outside a created layout they join the root's logical
// children) and the keyed resources.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]
[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms.Shapes")]
[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms.Xaml")]

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.FindByName(name) is T t ? t : default(T);
    }
}

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        /// Loads the XAML the build step stored in the calling type (a private const string __XamlSource).
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = callingType.GetField("__XamlSource", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string
                ?? throw new XamlParseException($"No XAML found for type {callingType.FullName}");
            XamlLoader.Load(view, xaml, callingType.Assembly);
            return view;
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            XamlLoader.Load(view, xaml, view.GetType().Assembly);
            return view;
        }
    }

    internal static class XamlLoader
    {
        internal const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Double"] = typeof(double), ["Int32"] = typeof(int), ["Int64"] = typeof(long), ["Single"] = typeof(float),
            ["Boolean"] = typeof(bool), ["Object"] = typeof(object), ["Decimal"] = typeof(decimal), ["Char"] = typeof(char), ["Byte"] = typeof(byte),
            ["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri), ["Int16"] = typeof(short),
        };
        static readonly ConcurrentDictionary<Assembly, Assembly[]> Reachable = new ConcurrentDictionary<Assembly, Assembly[]>();

        sealed class Context
        {
            public object Root;
            public Assembly Assembly;
            public INameScope Scope;
            public ResourceDictionary Resources;
        }

        public static void Load(object view, string xaml, Assembly assembly)
        {
            var root = XDocument.Parse(xaml).Root;
            var ctx = new Context { Root = view, Assembly = assembly, Resources = view as ResourceDictionary ?? (view as VisualElement)?.Resources ?? (view as Application)?.Resources };
            if (view is BindableObject bindable)
            {
                ctx.Scope = NameScope.GetNameScope(bindable);
                if (ctx.Scope == null) NameScope.SetNameScope(bindable, ctx.Scope = new NameScope());
            }
            else ctx.Scope = new NameScope();
            var rootName = (string)root.Attribute(XName.Get("Name", X));
            if (rootName != null) ctx.Scope.RegisterName(rootName, view);
            if (view is ResourceDictionary) LoadResources(root, ctx);
            else Walk(root, ctx);
        }

        static void Walk(XElement element, Context ctx, IList<View> children = null)
        {
            foreach (var child in element.Elements())
            {
                var local = child.Name.LocalName;
                // Template elements are skipped whole, so nothing inside them is created or named.
                // Xamarin.Forms keeps the template content and builds it each time the template is
                // used.
                if (local == "DataTemplate" || local == "ControlTemplate") continue;
                if (local.EndsWith(".Resources"))
                {
                    if (ctx.Resources != null) LoadResources(child, ctx);
                    continue;
                }
                var name = (string)child.Attribute(XName.Get("Name", X));
                object instance = null;
                var type = local.Contains(".") ? null : ResolveType(child, child.Name, ctx.Assembly);
                var ownXaml = type?.GetField("__XamlSource", BindingFlags.NonPublic | BindingFlags.Static) != null;
                if (name != null || children != null || ownXaml)
                {
                    // A type that fails to construct is left uncreated and its name stays
                    // unregistered. In Xamarin.Forms the exception would make the load fail.
                    try { if (type != null && type.GetConstructor(Type.EmptyTypes) != null) instance = Activator.CreateInstance(type); }
                    catch (Exception) { }
                    if (instance != null && name != null) ctx.Scope.RegisterName(name, instance);
                    if (instance is View view && children != null) children.Add(view);
                    else if (instance is View control && ownXaml && ctx.Root is Element root) root.AddLogicalChild(control);
                    if (instance != null && ownXaml)
                        foreach (var attr in child.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.IsNamespaceDeclaration))
                            SetMember(instance, child, attr.Name.LocalName, attr.Value, ctx);
                }
                Walk(child, ctx, (instance as Layout<View>)?.Children);
            }
        }

        static void LoadResources(XElement holder, Context ctx)
        {
            foreach (var item in holder.Elements())
            {
                // The MergedDictionaries element is passed over, so merged dictionaries add
                // nothing here. Xamarin.Forms merges them into this dictionary.
                if (item.Name.LocalName == "ResourceDictionary" || item.Name.LocalName == "ResourceDictionary.MergedDictionaries")
                {
                    if (item.Name.LocalName == "ResourceDictionary") LoadResources(item, ctx);
                    continue;
                }
                try
                {
                    var key = (string)item.Attribute(XName.Get("Key", X));
                    var value = CreateValue(item, null, ctx);
                    if (key != null) ctx.Resources[key] = value;
                    else if (value is Style style) ctx.Resources.Add(style);
                }
                catch (Exception) { }
            }
        }

        static object CreateValue(XElement el, Type expected, Context ctx)
        {
            var local = el.Name.LocalName;
            if (el.Name.NamespaceName == X && XTypes.TryGetValue(local, out var xtype)) return Convert(el.Value, xtype);
            if (el.Name.NamespaceName == X && local == "Array")
            {
                var itemType = ResolveTypeName(el, ((string)el.Attribute("Type"))?.Trim('{', '}').Replace("x:Type ", "").Trim(), ctx.Assembly) ?? typeof(object);
                var items = el.Elements().Select(e => CreateValue(e, itemType, ctx)).ToArray();
                var array = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            var typeArgs = (string)el.Attribute(XName.Get("TypeArguments", X));
            if ((local == "OnIdiom" || local == "OnPlatform") && typeArgs != null)
            {
                var target = ResolveTypeName(el, typeArgs, ctx.Assembly) ?? expected ?? typeof(object);
                string raw = local == "OnIdiom"
                    ? (string)el.Attribute(Device.Idiom.ToString()) ?? (string)el.Attribute("Default")
                    : el.Elements().FirstOrDefault(o => ((string)o.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == Device.RuntimePlatform))?.Attribute("Value")?.Value
                      ?? (string)el.Attribute("Default");
                return raw == null ? null : ConvertText(raw, target, el, ctx);
            }
            var type = ResolveType(el, el.Name, ctx.Assembly) ?? throw new XamlParseException($"Type {el.Name} not found");
            if (type == typeof(Style)) return CreateStyle(el, ctx);
            if (!el.HasElements && !el.Attributes().Any(a => a.Name.Namespace == XNamespace.None) && !string.IsNullOrWhiteSpace(el.Value))
                return ConvertText(el.Value.Trim(), type, el, ctx);
            var instance = Activator.CreateInstance(type);
            foreach (var attr in el.Attributes())
                if (attr.Name.Namespace == XNamespace.None && !attr.IsNamespaceDeclaration) SetMember(instance, el, attr.Name.LocalName, attr.Value, ctx);
            foreach (var child in el.Elements())
            {
                var name = child.Name.LocalName;
                if (name.StartsWith(local + "."))
                {
                    var propName = name.Substring(local.Length + 1);
                    var prop = type.GetProperty(propName);
                    foreach (var valueEl in child.Elements()) AssignOrAdd(instance, prop, CreateValue(valueEl, prop?.PropertyType, ctx));
                }
                else
                {
                    var content = type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
                    var prop = content == null ? null : type.GetProperty(content);
                    AssignOrAdd(instance, prop, CreateValue(child, prop?.PropertyType, ctx));
                }
            }
            return instance;
        }

        static void AssignOrAdd(object instance, PropertyInfo prop, object value)
        {
            if (prop == null) return;
            if (prop.CanWrite && (value == null || prop.PropertyType.IsInstanceOfType(value))) prop.SetValue(instance, value);
            else if (prop.GetValue(instance) is IList list) list.Add(value);
        }

        static Style CreateStyle(XElement el, Context ctx)
        {
            var targetType = ResolveTypeName(el, ((string)el.Attribute("TargetType"))?.Trim('{', '}').Replace("x:Type ", "").Trim(), ctx.Assembly)
                ?? throw new XamlParseException("Style TargetType not found");
            var style = new Style(targetType);
            var basedOn = (string)el.Attribute("BasedOn");
            if (basedOn != null) style.BasedOn = Evaluate(basedOn, typeof(Style), el, ctx) as Style;
            var setters = el.Elements().Where(e => e.Name.LocalName == "Setter")
                .Concat(el.Elements().Where(e => e.Name.LocalName == "Style.Setters").SelectMany(e => e.Elements()));
            foreach (var s in setters)
            {
                try
                {
                    var property = FindProperty(targetType, (string)s.Attribute("Property"), s, ctx);
                    if (property == null) continue;
                    var raw = (string)s.Attribute("Value");
                    var valueEl = s.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value")?.Elements().FirstOrDefault();
                    var value = raw != null ? ConvertText(raw, property.ReturnType, s, ctx) : valueEl != null ? CreateValue(valueEl, property.ReturnType, ctx) : null;
                    style.Setters.Add(new Setter { Property = property, Value = value, TargetName = (string)s.Attribute("TargetName") });
                }
                catch (Exception) { }
            }
            return style;
        }

        static BindableProperty FindProperty(Type owner, string name, XElement context, Context ctx)
        {
            if (string.IsNullOrEmpty(name)) return null;
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                owner = ResolveTypeName(context, name.Substring(0, dot), ctx.Assembly);
                name = name.Substring(dot + 1);
            }
            return owner?.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
        }

        static void SetMember(object instance, XElement el, string name, string raw, Context ctx)
        {
            try
            {
                if (name.Contains(".") && instance is BindableObject attachedTarget)
                {
                    var bp = FindProperty(null, name, el, ctx);
                    if (bp != null) SetBindable(attachedTarget, bp, ConvertText(raw, bp.ReturnType, el, ctx));
                    return;
                }
                var prop = instance.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                var field = instance.GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
                if (field != null && instance is BindableObject bo) { SetBindable(bo, field, ConvertText(raw, field.ReturnType, el, ctx, prop)); return; }
                if (prop != null && prop.CanWrite) prop.SetValue(instance, BindableObject.ConvertTo(ConvertText(raw, prop.PropertyType, el, ctx, prop), prop.PropertyType));
            }
            catch (Exception) { }
        }

        static void SetBindable(BindableObject target, BindableProperty property, object value)
        {
            if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(property.ReturnType)) target.SetBinding(property, binding);
            else target.SetValue(property, value);
        }

        static object ConvertText(string raw, Type type, XElement el, Context ctx, PropertyInfo prop = null)
        {
            if (raw.StartsWith("{}")) return raw.Substring(2);
            if (raw.StartsWith("{")) return Evaluate(raw, type, el, ctx);
            var converterName = prop?.GetCustomAttribute<TypeConverterAttribute>()?.ConverterTypeName;
            if (converterName != null && Type.GetType(converterName) is Type convType)
                return ((TypeConverter)Activator.CreateInstance(convType)).ConvertFromInvariantString(raw);
            return Convert(raw, type);
        }

        static object Convert(string raw, Type type) => type == null || type == typeof(object) ? raw : XamlValueConverter.FromString(raw, type) ?? raw;

        // {Name positional, Key=Value, Key={Nested}}
        static object Evaluate(string markup, Type expected, XElement el, Context ctx)
        {
            var body = markup.Trim();
            body = body.Substring(1, body.Length - 2).Trim();
            int sp = 0;
            while (sp < body.Length && !char.IsWhiteSpace(body[sp]) && body[sp] != ',') sp++;
            var typeName = body.Substring(0, sp);
            var args = SplitArgs(body.Substring(sp));
            var positional = args.Where(a => a.Key == null).Select(a => a.Value).ToList();
            var named = args.Where(a => a.Key != null).ToDictionary(a => a.Key, a => a.Value);
            string First() => positional.FirstOrDefault() ?? named.Values.FirstOrDefault();

            switch (typeName)
            {
                case "x:Null": return null;
                case "x:Type": return ResolveTypeName(el, First(), ctx.Assembly);
                case "x:Static":
                    {
                        var member = First();
                        int dot = member.LastIndexOf('.');
                        var owner = ResolveTypeName(el, member.Substring(0, dot), ctx.Assembly);
                        var mname = member.Substring(dot + 1);
                        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                        // A missing type or member yields null here. Xamarin.Forms throws a
                        // XamlParseException.
                        return owner?.GetField(mname, flags)?.GetValue(null) ?? owner?.GetProperty(mname, flags)?.GetValue(null);
                    }
                case "StaticResource":
                // DynamicResource is resolved once, exactly like StaticResource, and throws when
                // the key is absent. Xamarin.Forms links the property to the key, so it follows
                // later changes and tolerates a missing key.
                case "DynamicResource":
                    {
                        var key = First();
                        // Only the root's own dictionary and the application's are searched here.
                        // Xamarin.Forms also searches the resources of each enclosing element.
                        if (ctx.Resources != null && ctx.Resources.TryGetValue(key, out var found)) return found;
                        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out found)) return found;
                        throw new XamlParseException($"StaticResource not found for key {key}");
                    }
                case "OnIdiom":
                case "OnPlatform":
                    {
                        var pick = typeName == "OnIdiom" ? Device.Idiom.ToString() : Device.RuntimePlatform;
                        if (!named.TryGetValue(pick, out var raw) && !named.TryGetValue("Default", out raw)) return null;
                        return ConvertText(Unquote(raw), expected ?? typeof(object), el, ctx);
                    }
            }
            var type = ResolveTypeName(el, typeName + "Extension", ctx.Assembly) ?? ResolveTypeName(el, typeName, ctx.Assembly)
                ?? throw new XamlParseException($"Markup extension {typeName} not found");
            var instance = Activator.CreateInstance(type);
            var content = type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
            if (content != null && positional.Count > 0) named[content] = positional[0];
            foreach (var pair in named)
            {
                var prop = type.GetProperty(pair.Key);
                if (prop == null || !prop.CanWrite) continue;
                var v = Unquote(pair.Value);
                prop.SetValue(instance, BindableObject.ConvertTo(v.StartsWith("{") ? Evaluate(v, prop.PropertyType, el, ctx) : Convert(v, prop.PropertyType), prop.PropertyType));
            }
            if (instance is IMarkupExtension ext)
            {
                var provider = new Internals.XamlServiceProvider();
                // Extensions get only the root as their parent chain and no target object. As a
                // result, a StaticResourceExtension reached this way looks only in the root's and
                // the application's resources. Xamarin.Forms passes the target and its full chain
                // of enclosing elements.
                var target = new Internals.SimpleValueTargetProvider(new[] { ctx.Root }, null, ctx.Scope);
                provider.Add(typeof(IProvideValueTarget), target);
                provider.Add(typeof(IReferenceProvider), target);
                return ext.ProvideValue(provider);
            }
            return instance;
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2) : s;

        static List<KeyValuePair<string, string>> SplitArgs(string text)
        {
            var result = new List<KeyValuePair<string, string>>();
            var sb = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            void Flush()
            {
                var part = sb.ToString().Trim();
                sb.Clear();
                if (part.Length == 0) return;
                int eq = -1, d = 0;
                for (int i = 0; i < part.Length; i++)
                {
                    if (part[i] == '{') d++;
                    else if (part[i] == '}') d--;
                    else if (part[i] == '\'' ) break;
                    else if (part[i] == '=' && d == 0) { eq = i; break; }
                }
                result.Add(eq > 0 ? new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim())
                    : new KeyValuePair<string, string>(null, part));
            }
            foreach (var c in text)
            {
                if (c == '\'' && depth == 0) quoted = !quoted;
                if (!quoted && c == '{') depth++;
                if (!quoted && c == '}') depth--;
                if (c == ',' && depth == 0 && !quoted) Flush();
                else sb.Append(c);
            }
            Flush();
            return result;
        }

        internal static Type ResolveTypeName(XElement context, string prefixedName, Assembly assembly)
        {
            if (string.IsNullOrWhiteSpace(prefixedName)) return null;
            prefixedName = prefixedName.Trim();
            int colon = prefixedName.IndexOf(':');
            var ns = colon < 0 ? context?.GetDefaultNamespace() ?? XNamespace.None : context?.GetNamespaceOfPrefix(prefixedName.Substring(0, colon));
            return ns == null ? null : ResolveType(context, ns + prefixedName.Substring(colon + 1), assembly);
        }

        internal static Type ResolveType(XElement context, XName name, Assembly assembly)
        {
            var ns = name.NamespaceName;
            var local = name.LocalName;
            if (ns == X) return XTypes.TryGetValue(local, out var t) ? t : null;
            var candidates = new List<(string clrNs, string asm)>();
            if (ns.StartsWith("clr-namespace:") || ns.StartsWith("using:"))
            {
                var parts = ns.Substring(ns.IndexOf(':') + 1).Split(';');
                var asm = parts.Skip(1).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
                candidates.Add((parts[0], asm));
            }
            else
            {
                foreach (var a in Assemblies(assembly))
                    foreach (var def in SafeAttributes(a).Where(d => d.XmlNamespace == ns))
                        candidates.Add((def.ClrNamespace, def.AssemblyName ?? a.GetName().Name));
            }
            foreach (var (clrNs, asmName) in candidates)
                foreach (var a in Assemblies(assembly).OrderBy(a => a.GetName().Name == asmName ? 0 : 1))
                {
                    var type = a.GetType(clrNs + "." + local, false);
                    if (type != null) return type;
                }
            return null;
        }

        static IEnumerable<XmlnsDefinitionAttribute> SafeAttributes(Assembly a)
        {
            try { return a.GetCustomAttributes<XmlnsDefinitionAttribute>().ToList(); }
            catch (Exception) { return Enumerable.Empty<XmlnsDefinitionAttribute>(); }
        }

        static IEnumerable<Assembly> Assemblies(Assembly start)
        {
            start = start ?? Assembly.GetEntryAssembly() ?? typeof(XamlLoader).Assembly;
            return Reachable.GetOrAdd(start, s =>
            {
                var seen = new Dictionary<string, Assembly>();
                var queue = new Queue<Assembly>(new[] { s, typeof(XamlLoader).Assembly, typeof(object).Assembly });
                while (queue.Count > 0)
                {
                    var a = queue.Dequeue();
                    var n = a.GetName().Name;
                    if (seen.ContainsKey(n)) continue;
                    seen[n] = a;
                    foreach (var r in a.GetReferencedAssemblies())
                    {
                        if (r.Name.StartsWith("System.") || r.Name.StartsWith("Microsoft.") || r.Name == "netstandard" || r.Name == "mscorlib" || seen.ContainsKey(r.Name)) continue;
                        try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                    }
                }
                foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    var n = System.IO.Path.GetFileNameWithoutExtension(file);
                    if (n.StartsWith("System.") || n.StartsWith("Microsoft.") || seen.ContainsKey(n)) continue;
                    try { seen[n] = Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { }
                }
                return seen.Values.ToArray();
            });
        }
    }
}
